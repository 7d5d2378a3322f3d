namespace Lorlevex.Ixrivo.Framework.Base
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Множество параметрических групп <see cref="ParameterGroup"/>
    /// </summary>
    public class ParameterSet : Element
    {
        #region Private Data

        /// <summary>
        /// Keyed by top-level group Id; a second group with the same Id is ignored on Add.
        /// </summary>
        private readonly Dictionary<string, ParameterGroup> _groups = new Dictionary<string, ParameterGroup>();

        #endregion

        #region Construction

        /// <summary>
        /// Создает экземпляр нового класса  <see cref="ParameterSet"/>
        /// </summary>
        /// <param name="id"> Строка с уникальным в пределах данного <see cref="IElementHost"/> Id</param>
        /// <param name="label"> Строка с именем </param>
        /// <exception cref="ArgumentNullException">Id - пустая строка</exception>
        public ParameterSet(string id, string label = null)
            : base(id, label)
        {
        }

        /// <summary>
        /// Добавляет группу <paramref name="parameterGroup"/> в этот набор параметров
        /// </summary>
        /// <param name="parameterGroup">Параметрическая группа, добавляемая в <see cref="ParameterSet"/></param>
        public void Add(ParameterGroup parameterGroup)
        {
            if (parameterGroup == null)
            {
                throw new ArgumentNullException("parameterGroup");
            }

            // A duplicate Id is silently skipped and the rejected group's ParameterSet stays as it
            // was.
            if (!_groups.ContainsKey(parameterGroup.Id))
            {
                _groups.Add(parameterGroup.Id, parameterGroup);
                // Only the added group gets this set; its subgroups keep a null ParameterSet and
                // reach the set through GetParameterSet via Parent.
                parameterGroup.ParameterSet = this;
            }
        }

        /// <summary>
        /// Добавляет группы из перечиления <paramref name="groupCollection"/>.
        /// </summary>
        /// <param name="groupCollection">Группы для добавления</param>
        public void Add(IEnumerable<ParameterGroup> groupCollection)
        {
            // Each item goes through the single-group Add, so a null item throws after earlier
            // ones were added.
            foreach (ParameterGroup pg in groupCollection)
            {
                Add(pg);
            }
        }

        /// <summary>
        /// Добавляет группы из массива.
        /// </summary>
        /// <param name="groupCollection">Массив параметров для добавления</param>
        public void Add(params ParameterGroup[] groupCollection)
        {
            foreach (ParameterGroup pg in groupCollection)
            {
                Add(pg);
            }
        }

        /// <summary>
        /// Список параметрических групп данного набора параметров
        /// </summary>
        public IEnumerable<ParameterGroup> Groups
        {
            get
            {
                return _groups.Values;
            }
        }

        public Parameter Search(string id)
        {
            // Each top-level group is searched fully, own parameters and then subgroups, before
            // the next; the first match wins even if an Id repeats elsewhere.
            foreach (var pg in this.Groups)
            {
                var res = pg.Search(id);
                if (res != null)
                {
                    return res;
                }
            }

            return null;
        }

        /// <summary>
        /// Определить параметрическую группу по ее <see cref="IElement.Id"/>
        /// </summary>
        /// <param name="parameterGroupId">Id необходимой группы</param>
        /// <returns>Параметрическая группа с заданным <see cref="IElement.Id"/></returns>
        /// <remarks>
        /// Определение параметрической группы по ее <see cref="IElement.Id"/>. Поиск производится в 
        /// <see cref="ParameterGroup.SubGroups"/> всех <see cref="Groups"/> набора параметров. 
        /// Возвращается первый найденный.
        /// </remarks>
        public ParameterGroup GetParameterGroup(string parameterGroupId)
        {
            // Same depth-first order as the group search: a nested match in an earlier group beats
            // a top-level group later in order.
            foreach (var pg in Groups)
            {
                if (pg.Id == parameterGroupId)
                {
                    return pg;
                }

                ParameterGroup res = pg.GetParameterGroup(parameterGroupId);
                if (res != null)
                {
                    return res;
                }
            }

            return null;
        }

        public Int32 TotalParameterCount()
        {
            // Sums over top-level groups, each of which counts its whole subtree, so no parameter
            // is counted twice unless a group sits under two parents.
            return this.Groups.Sum(group => group.TotalParameterCount());
        }

        public Int32 TotalParameterGroupCount()
        {
            // Unlike the group version, this counts the top-level groups themselves as well as
            // every nested one.
            return this.Groups.Count() + this.Groups.Sum(group => group.TotalParameterGroupCount());
        }

        /// <summary>
        /// Получить все вложенные параметры, возможно, удовлетворяющие predicate
        /// </summary>
        /// <param name="predicate">Предикат</param>
        /// <returns>Перечисление всех входящих параметров удовлетворяющих predicate</returns>
        public IEnumerable<Parameter> AllParameters(Predicate<Parameter> predicate = null)
        {
            var list = new List<Parameter>();
            foreach (var pg in Groups)
            {
                // The set holds no parameters of its own, so the result is only what the groups
                // return.
                list.AddRange(pg.AllParameters(predicate));
            }

            return list;
        }

        /// <summary>
        /// Сериализует объект в <paramref name="xRoot"/>
        /// </summary>
        /// <param name="xRoot">Корневой xml-элемент.</param>
        /// <param name="options">Строка с опциями, задаваемыми пользователем.</param>
        /// <param name="fileInfo">Файл, содержащий xml-объект.</param>
        protected override XElement DerivedSerializeToXml(XElement xRoot, string options = null, FileInfo fileInfo = null)
        {
            return base.DerivedSerializeToXml(xRoot, options, fileInfo);
        }
    }
}
#endregion
