using System;
using System.Collections.Generic;
using System.IO;
using Lorlevex.Ixrivo.Framework.Base;

namespace Lorlevex.TeDy.Base
{
    /// <summary>
    /// Входные данные задачи модуля
    /// </summary>
    public interface ITDInputData
    {
        /// <summary>
        /// Проверка полноты входных данных
        /// </summary>
        bool Validate();
    }

    /// <summary>
    /// Выходные данные (результат расчета) задачи модуля
    /// </summary>
    public interface ITDOutputData
    {
    }

    /// <summary>
    /// Расчетная задача модуля: входные и выходные данные, расчет и варианты задачи на диске.
    /// Ковариантна, чтобы задача любого модуля приводилась к ITDModuleTask{ITDInputData,ITDOutputData}.
    /// </summary>
    public interface ITDModuleTask<out TIn, out TOut> : IId, ICalculateable
        where TIn : ITDInputData
        where TOut : ITDOutputData
    {
        TIn InputData { get; }

        TOut OutputData { get; }

        /// <summary>
        /// Принимает входные данные, если они нужного типа и проходят проверку
        /// </summary>
        bool SetInputData(ITDInputData inputData);

        /// <summary>
        /// Варианты задачи (входные данные, сохраненные на диске)
        /// </summary>
        ICollection<VariantTDTask> Variantes { get; }

        /// <summary>
        /// Текущий вариант: результаты расчета записываются рядом с ним. null - вариант не сохранен.
        /// </summary>
        VariantTDTask CurrentVariant { get; }

        /// <summary>
        /// Загружает вариант (входные данные) или результат (выходные данные)
        /// </summary>
        bool Load(ITDTaskFile taskFile);

        /// <summary>
        /// Сохраняет входные данные как вариант в файл <paramref name="filePath"/>
        /// </summary>
        /// <param name="setCurrent">сделать сохраненный вариант текущим</param>
        bool Save(string filePath, string label, string description, bool setCurrent);

        /// <summary>
        /// Связывает задачу с GUI-препроцессором: страницы редактируют входные данные задачи
        /// </summary>
        bool BindPreprocessor(ITDGuiPreprocessor<ITDInputData> preprocessor);
    }

    /// <summary>
    /// Препроцессор: из параметров формирует входные данные задачи.
    /// Ковариантен (TeDy.Calculate приводит препроцессор модуля к IPreprocessor{ITDInputData}).
    /// </summary>
    public interface IPreprocessor<out T> where T : ITDInputData
    {
        bool Initialize(IEnumerable<Parameter> parameters);

        bool Validate(out ErrorCollector errorCollector);

        T Transform();
    }

    /// <summary>
    /// GUI-препроцессор: ввод данных пользователем. Состояние страниц сохраняется в варианте задачи.
    /// </summary>
    public interface ITDGuiPreprocessor<out T> : IPreprocessor<T>, IXmlSerializable where T : ITDInputData
    {
        /// <summary>
        /// Передает препроцессору входные данные задачи, которые он будет заполнять
        /// </summary>
        bool Bind(ITDInputData inputData);
    }

    /// <summary>
    /// GUI-постпроцессор: отображение результата расчета
    /// </summary>
    public interface ITDGuiPostprocessor
    {
        bool Process(ITDOutputData outputData);
    }

    /// <summary>
    /// Файл задачи (вариант или результат)
    /// </summary>
    public interface ITDTaskFile
    {
        string Label { get; }

        string Description { get; }

        DateTime CreationTime { get; }

        FileInfo FileInfo { get; }
    }
}
