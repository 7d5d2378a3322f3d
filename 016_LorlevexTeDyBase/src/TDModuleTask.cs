/*
 * Base calculation task of a module. It keeps validated input, runs the derived calculation, saves
 * and loads input variants as XML, and writes each successful result into a fresh numbered
 * subfolder beside the current variant. Usual order: BindPreprocessor, which creates empty input
 * if there is none so GUI pages can fill it. Then Save with setCurrent, or Load a variant, to make
 * it current. Then Calculate, which needs InputData and stores OutputData next to that variant.
 * Within this class, CurrentVariant is set only by Save and LoadVariant. Disk and calculation
 * errors are logged and returned as false rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Log;

namespace Lorlevex.TeDy.Base
{
    /// <summary>
    /// Базовая расчетная задача модуля: хранит проверенные входные данные, выполняет расчет
    /// (<see cref="DerivedCalculate"/>) и ведет варианты задачи на диске.
    /// </summary>
    /// <remarks>
    /// Вариант - XML-файл в собственной папке: входные данные и состояние связанного GUI-препроцессора.
    /// Расчет при текущем варианте записывает результат в подпапку "_NNN" папки варианта.
    /// </remarks>
    public abstract class TDModuleTask<TIn, TOut> : ITDModuleTask<TIn, TOut>
        where TIn : class, ITDInputData, IXmlSerializable, new()
        where TOut : class, ITDOutputData, IXmlSerializable, new()
    {
        /// <summary>
        /// Set only after a successful Bind. Save writes its page state, and LoadVariant restores
        /// the state and rebinds it.
        /// </summary>
        private ITDGuiPreprocessor<ITDInputData> _preprocessor;

        protected TDModuleTask(string id, string label = null)
        {
            Id = id;
            // Without a label, the id is used as the label.
            Label = label ?? id;
            Variantes = new ObservableCollection<VariantTDTask>();
        }

        public string Id { get; private set; }

        public string Label { get; set; }

        public TIn InputData { get; protected set; }

        public TOut OutputData { get; protected set; }

        public ICollection<VariantTDTask> Variantes { get; private set; }

        public VariantTDTask CurrentVariant { get; private set; }

        /// <summary>
        /// Собственно расчет по <see cref="InputData"/>; заполняет <see cref="OutputData"/>
        /// </summary>
        protected abstract bool DerivedCalculate();

        public bool SetInputData(ITDInputData inputData)
        {
            var data = inputData as TIn;
            // Input of another type, or input that fails validation, is rejected and the previous
            // InputData is kept.
            if (data == null || !data.Validate())
                return false;
            InputData = data;
            return true;
        }

        /// <summary>
        /// Расчет. Исключения расчета записываются в журнал, расчет считается неудачным.
        /// Если задан текущий вариант, результат записывается рядом с ним.
        /// </summary>
        public bool Calculate()
        {
            // Without input nothing runs, and OutputData and the variant folders stay untouched.
            if (InputData == null)
                return false;
            try
            {
                if (!DerivedCalculate())
                    return false;
            }
            catch (Exception ex)
            {
                LogManager.Log(ex, string.Format("Ошибка расчета задачи {0}", Id));
                return false;
            }
            // Ошибка записи результата попадает в журнал и не отменяет выполненный расчет
            if (CurrentVariant != null && OutputData != null)
                SaveResult(CurrentVariant);
            return true;
        }

        public bool BindPreprocessor(ITDGuiPreprocessor<ITDInputData> preprocessor)
        {
            if (preprocessor == null)
                return false;
            // An empty TIn (hence the new() constraint) gives the preprocessor an object to fill
            // before any data has been loaded.
            if (InputData == null)
                InputData = new TIn();
            // If Bind fails, the previous preprocessor stays bound, but InputData may already be
            // the new empty object.
            if (!preprocessor.Bind(InputData))
                return false;
            _preprocessor = preprocessor;
            return true;
        }

        public bool Save(string filePath, string label, string description, bool setCurrent)
        {
            if (InputData == null || string.IsNullOrEmpty(filePath))
                return false;
            // The same timestamp goes into the file header and into the variant entry in the list.
            var creationTime = DateTime.Now;
            var xRoot = TDTaskFile.CreateXml(VariantTDTask.XmlName, label, description, creationTime);
            var fileInfo = new FileInfo(filePath);
            try
            {
                // The input goes under an "InputData" element, and LoadVariant later reads its
                // first child element back.
                xRoot.Add(new XElement("InputData", InputData.SerializeToXml(null, fileInfo)));
                if (_preprocessor != null)
                    xRoot.Add(new XElement("Preprocessor", _preprocessor.SerializeToXml(null, fileInfo)));
                // Creates the variant's folder if it is missing; SaveResult later puts its "_NNN"
                // subfolders there.
                if (fileInfo.Directory != null)
                    fileInfo.Directory.Create();
                xRoot.Save(fileInfo.FullName);
            }
            catch (Exception ex)
            {
                // On failure, neither Variantes nor CurrentVariant changes.
                LogManager.Log(ex, string.Format("Ошибка сохранения варианта {0}", filePath), LogDomain.VariantLoadingAndSaving);
                return false;
            }

            // Перезапись существующего варианта обновляет его, новый вариант добавляется в список
            var variant = Variantes.FirstOrDefault(v => string.Equals(v.FileInfo.FullName, fileInfo.FullName, StringComparison.OrdinalIgnoreCase));
            // Variants are matched by full path, ignoring case, so saving under the same path
            // updates the entry instead of duplicating it.
            if (variant == null)
            {
                variant = new VariantTDTask(fileInfo, label, description, creationTime);
                Variantes.Add(variant);
            }
            else
            {
                variant.Label = label;
                variant.Description = description;
                variant.CreationTime = creationTime;
            }
            // With setCurrent false, the current variant stays as it was, even when the saved one
            // is new.
            if (setCurrent)
                CurrentVariant = variant;
            return true;
        }

        public bool Load(ITDTaskFile taskFile)
        {
            try
            {
                var variant = taskFile as VariantTDTask;
                if (variant != null)
                    return LoadVariant(variant);
                var result = taskFile as ResultTDTask;
                if (result != null)
                    return LoadResult(result);
            }
            catch (Exception ex)
            {
                // A null taskFile matches neither cast and returns false without reaching this
                // handler.
                LogManager.Log(ex, string.Format("Ошибка загрузки {0}", taskFile.FileInfo), LogDomain.VariantLoadingAndSaving);
            }
            return false;
        }

        private bool LoadVariant(VariantTDTask variant)
        {
            var xRoot = XElement.Load(variant.FileInfo.FullName);
            // Only the first child of InputData is read; if it is missing, the method returns
            // false and keeps the previous InputData.
            var xInput = xRoot.Element("InputData")?.Elements().FirstOrDefault();
            var input = new TIn();
            if (xInput == null || !input.SetDataByXml(xInput, variant.FileInfo))
                return false;
            InputData = input;
            if (_preprocessor != null)
            {
                // Страницы восстанавливают свое состояние и продолжают редактировать загруженные данные
                var xPre = xRoot.Element("Preprocessor")?.Elements().FirstOrDefault();
                if (xPre != null)
                    _preprocessor.SetDataByXml(xPre, variant.FileInfo);
                // InputData is now a new object, so rebinding is needed for the pages to edit the
                // loaded data rather than the old one.
                _preprocessor.Bind(InputData);
            }
            // From now on, Calculate writes results under this variant's folder.
            CurrentVariant = variant;
            return true;
        }

        private bool LoadResult(ResultTDTask result)
        {
            // Unlike input, the output is handed its enclosing "OutputData" element itself, not
            // that element's first child.
            var xOutput = XElement.Load(result.FileInfo.FullName).Element("OutputData");
            var output = new TOut();
            // Выходные данные читают себя из содержащего их элемента
            if (xOutput == null || !output.SetDataByXml(xOutput, result.FileInfo))
                return false;
            OutputData = output;
            return true;
        }

        private void SaveResult(VariantTDTask variant)
        {
            var dir = variant.FileInfo.Directory;
            try
            {
                // Takes the lowest unused number. With _000 and _001 present, n becomes 2 and the
                // folder is "_002". If _001 is deleted while _002 exists, the gap is reused. Past
                // 999 the name grows to four digits.
                int n = 0;
                while (Directory.Exists(Path.Combine(dir.FullName, string.Format("_{0:000}", n))))
                    n++;
                var resultDir = dir.CreateSubdirectory(string.Format("_{0:000}", n));
                // The result file keeps the variant file's name, inside the new subfolder.
                var fileInfo = new FileInfo(Path.Combine(resultDir.FullName, variant.FileInfo.Name));
                var creationTime = DateTime.Now;
                var xRoot = TDTaskFile.CreateXml(ResultTDTask.XmlName, variant.Label, variant.Description, creationTime);
                xRoot.Add(new XElement("OutputData", OutputData.SerializeToXml(null, fileInfo)));
                xRoot.Save(fileInfo.FullName);
                // The result is listed only after its file has been written; a failure leaves
                // Results unchanged.
                variant.Results.Add(new ResultTDTask(fileInfo, variant.Label, variant.Description, creationTime));
            }
            catch (Exception ex)
            {
                LogManager.Log(ex, string.Format("Ошибка сохранения результата варианта {0}", variant.FileInfo), LogDomain.VariantLoadingAndSaving);
            }
        }
    }
}
