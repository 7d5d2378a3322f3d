using System;
using System.Collections.Generic;
using Lorlevex.Ixrivo.Framework.Base.Info;
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Log;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Параметр
    /// </summary>
    /// <remarks>
    /// Результаты выполнения всех функциональных блоков содержатся в наборе параметров.
    /// </remarks>
    public interface IParameter : IElement,
                                  IId,
                                  IInitializeable,
                                  IWriteProtectable,
                                  IParameterized,
                                  IXmlSerializable,
                                  INotifyPropertyChanged,
                                  IGetHyperCubeCoordinates,
                                  IMultiLanguageLabelDescription,
                                  ICloneable
    {
        /// <summary>
        /// Группы параметров
        /// </summary>
        ICollection<CompositeGroup<Parameter>> ParameterGroups { get; }

        /// <summary>
        /// Тип параметра
        /// </summary>
        ParameterType Type { get; }

        /// <summary>
        /// Категория
        /// </summary>
        ParameterCategory Category { get; }

        /// <summary>
        /// Устанавливает значение (не будет работать если есть установленные собственные дочерние параметры)
        /// </summary>
        /// <param name="val">Значение параметра</param>
        /// <returns>Статус выполнения</returns>
        bool SetValue(string val);

        /// <summary>
        /// Устанавливает значение по умолчанию
        /// </summary>
        /// <param name="val">Значение параметра</param>
        /// <returns>Статус выполнения</returns>
        bool SetDefaultValue(string val);
    }

    /// <summary>
    /// Интерфейс параметризованных компонентов
    /// </summary>
    public interface IParameterized
    {
        /// <summary>
        /// Параметры
        /// </summary>
        Group<Parameter> Parameters { get; }

        /// <summary>
        /// Загружает/перезагружает параметры 
        /// </summary>
        /// <returns>Количество обнаруженных параметров</returns>
        int LoadParameters();

        /// <summary>
        /// Получает непосредственный параметр по <paramref name="id"/>
        /// </summary>
        /// <param name="id">Описатель</param>
        Parameter GetParameter(string id);

        /// <summary>
        /// Получает параметр по <paramref name="id"/> с указанием его типа <typeparamref name="TParameter"/>
        /// </summary>
        /// <typeparam name="TParameter">Тип параметра</typeparam>
        /// <param name="id">Описатель</param>
        TParameter GetParameter<TParameter>(string id) where TParameter : Parameter;
    }

    /// <summary>
    /// Элемент с возможностью установки доли участия
    /// </summary>
    /// <typeparam name="T">Тип элемента</typeparam>
    public interface ISetPart<T> : IGetPart<T>
    {
        /// <summary>
        /// Устанавливает долю участия для <paramref name="item"/>
        /// </summary>
        /// <param name="item">Значение, для которого устанавливается доля участия</param>
        /// <param name="part">Значение доли участия</param>
        /// <returns>Результат выполнения</returns>
        bool SetPart(T item, double part);
    }

    /// <summary>
    /// Запись статистики
    /// </summary>
    public interface IStatisticsRecord<T>
            : IElement,
              IId,
              IInitializeable,
              IWriteProtectable,
              IParameterized,
              IXmlSerializable,
              INotifyPropertyChanged,
              IGetHyperCubeCoordinates
        where T : IElement, ICloneable
    {
        /// <summary>
        /// Элемент, для которого выполняется статистическая запись
        /// </summary>
        /// <remarks>Элемент следует клонировать для отвязки от первоисточника</remarks>
        T Element { get; }

        /// <summary>
        /// Дата и время выполнения статистической записи
        /// </summary>
        DateTime DateTime { get; }

        /// <summary>
        /// Тип записываемого события 
        /// </summary>
        EventType EventType { get; }
    }

    /// <summary>
    /// Интерфейс окна ожидания
    /// </summary>
    public interface IWaitWindow
    {
        /// <summary>
        /// Показывает окно ожидания
        /// </summary>
        void ShowWaitWindow();

        /// <summary>
        /// Показывает окно ожидания, 
        /// если в нем нет iteration bar'а, прогрессирующую полоску
        /// </summary>
        /// <param name="message">Статусное сообщение</param>
        /// <returns>
        /// Информация о том, есть ли в окне какие-либо полоски прогресса
        /// </returns>
        bool ShowIteration(string message);

        /// <summary>
        /// Показывает окно ожидания,
        /// если в нем нет progress bar'а, движущиеся зубцы
        /// </summary>
        /// <param name="message">Статусное сообщение</param>
        /// <returns>
        /// Информация о том, есть ли в окне какие-либо динамические элементы отображения процесса
        /// </returns>
        bool ShowTime(string message);

        /// <summary>
        /// Показывает статусное сообщение
        /// </summary>
        /// <param name="statusMessage">Текст сообщения</param>
        /// <returns>Есть ли статусная строка в окне</returns>
        bool ShowStatusMessage(string statusMessage);

        /// <summary>
        /// Закрывает окно ожидания
        /// </summary>
        void CloseWaitWindow();
    }

    /// <summary>
    /// Элемент, который может защищать себя от редактирования
    /// </summary>
    public interface IWriteProtectable
    {
        /// <summary>
        /// Состояние только для чтения
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// Устанавливает состояние "только для чтения"
        /// </summary>
        void EnableDataProtection();

        /// <summary>
        /// Режим защиты от редактирования из-вне
        /// </summary>
        bool IsWriteProtect { get; }

        /// <summary>
        /// задать режим защиты для редактирования из-вне
        /// </summary>
        /// <param name="value">значение</param>
        /// <param name="recursively">присвоить значение всем вложенным элементам (если они поддерживают этот интерфейс, иначе - бросается исключение)</param>
        void SetWriteProtect(bool value, bool recursively = false);
    }

    /// <summary>
    /// Интерфейс элементов, которые возможно сериализовать
    /// </summary>
    public interface IXmlSerializable
    {
        /// <summary>
        /// Предоставляет XML-элемент, описывающий текущий объект
        /// </summary>
        /// <param name="options">Опции</param>
        XElement SerializeToXml(string options = null, FileInfo fileInfo = null);

        /// <summary>
        /// Производит присвоение данных из XML-элемента
        /// </summary>
        /// <param name="xElement"><see cref="XElement"/></param>
        /// <param name="file"><see cref="FileInfo"/></param>
        bool SetDataByXml(XElement xElement, FileInfo file = null);
    }
}
