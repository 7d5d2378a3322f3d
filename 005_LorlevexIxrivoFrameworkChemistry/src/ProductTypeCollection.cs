using System;
using System.Collections.Generic;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    /// <summary>
    /// Набор типов объектов
    /// </summary>
    public class ProductTypeCollection
    {
        #region Конструкторы

        /// <summary>
        /// Создать набор типов объектов
        /// </summary>
        public ProductTypeCollection()
        {
            // Keys are ProductType.Id, so a collection holds at most one product type per Id.
            _Dictionary = new Dictionary<int, ProductType>();
        }

        #endregion

        #region Данные

        Dictionary<int, ProductType> _Dictionary;

        #endregion

        #region Свойства

        /// <summary>
        /// Получить тип объекта по его идентификатору
        /// </summary>
        /// <param name="id">Идентификатор типа объекта</param>
        /// <returns>Тип объекта</returns>
        public ProductType this[int id]
        {
            get
            {
                // Throws KeyNotFoundException for an unknown id. TryGet avoids the exception.
                return _Dictionary[id];
            }
        }

        #endregion

        #region Методы

        /// <summary>
        /// Определить является ли коллекция только для чтения
        /// </summary>
        /// <returns>Истина или ложь</returns>
        public bool IsReadOnly()
        {
            // Always false. Add, Remove and Clear are always allowed.
            return false;
        }

        /// <summary>
        /// Добавить тип объекта в коллекцию
        /// </summary>
        /// <param name="productType">Тип объекта</param>
        public void Add(ProductType productType)
        {
            if (productType == null)
            {
                throw new ArgumentNullException();
            }

            // Dictionary.Add throws ArgumentException when a product type with the same Id is
            // already present.
            _Dictionary.Add(productType.Id, productType);
        }

        /// <summary>
        /// Удалить тип объекта в коллекции
        /// </summary>
        /// <param name="productType">Тип объекта</param>
        /// <returns>Истина или ложь</returns>
        public bool Remove(ProductType productType)
        {
            if (productType == null)
            {
                throw new ArgumentNullException();
            }
            // Removes by Id, so a different instance that has the same Id is removed too.
            return _Dictionary.Remove(productType.Id);

        }

        /// <summary>
        /// Проверить наличие типа объекта в коллекции
        /// </summary>
        /// <param name="productType">Тип объекта</param>
        /// <returns></returns>
        public bool Contains(ProductType productType)
        {
            if (productType == null)
            {
                throw new ArgumentNullException();
            }

            // Matches by Id, not by reference.
            return _Dictionary.ContainsKey(productType.Id);
        }

        /// <summary>
        /// Попытаться получить тип объекта
        /// </summary>
        /// <param name="id">Идентификатор типа объекта</param>
        /// <param name="productType">Тип объекта</param>
        /// <returns>Истина если получилось</returns>
        public bool TryGet(int id, ref ProductType productType)
        {
            // When the id is missing, productType is overwritten with null rather than left as
            // passed.
            return _Dictionary.TryGetValue(id, out productType);
        }

        /// <summary>
        /// Очистить содержимое коллекции
        /// </summary>
        public void Clear()
        {
            // Removes all entries. The product types themselves are not modified.
            _Dictionary.Clear();
        }

        #endregion
    }
}
