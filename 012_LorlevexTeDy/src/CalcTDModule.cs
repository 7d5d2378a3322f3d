using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.TeDy.Base;
using System.IO;

namespace Lorlevex.TeDy
{
    /// <summary>
    /// Вычислительный модуль.
    /// </summary>
    public abstract class CalcTDModule : TDModuleBase, ICalcTDModule
    {
        #region constructors

        /// <summary>
        /// В конце конструктора обязательно добавить выходные параметры.
        /// В конце конструктора обязательно добавить инициализацию Config!!!
        /// </summary>
        /// <param name="moduleGui">Не null для расчетного модуля.</param>
        [ImportingConstructor]
        protected CalcTDModule([Import(typeof(ITDModuleGui), AllowDefault = true)] Lazy<ITDModuleGui, ITDModuleMetaData> moduleGui)
            : base(moduleGui)
        {
            // Variants must exist before Initialize, which clears and refills it, and before
            // CreateTDModuleTask enumerates it.
            Variants = new ObservableCollection<VariantTDTask>();
            // Replaces the plain TDModuleConfig set by the base constructor, so Initialize here
            // accepts only a CalcTDModuleConfig.
            Config = new CalcTDModuleConfig() { ModuleId = Id };
        }

        #endregion

        public ObservableCollection<VariantTDTask> Variants { get; protected set; }


        /// <summary>
        /// Создается новая задача на основе конфигурации.
        /// Для вычислительного модуля загружает варианты и добавляет их в задачу.
        /// </summary>
        /// <param name="id">Не обязателен. Задает идентификатор задачи ! Так же используется как начало каталога для создания фактической рабочей папки</param>
        /// <param name="label">Не обязателен. Задает имя задачи !</param>
        public ITDModuleTask<ITDInputData, ITDOutputData> CreateTDModuleTask(string id = null, string label = null)
        {
            // Empty or null id and label fall back to the module's own Id and Label.
            string createId = Id;
            string createlabel = Label;
            if (!string.IsNullOrEmpty(id))
            {
                createId = id;
            }
            if (!string.IsNullOrEmpty(label))
            {
                createlabel = label;
            }

            ITDModuleTask<ITDInputData, ITDOutputData> task = DerivedCreateTDModuleTask(createId, createlabel);
            // Every found variant is added to each new task; the same instances are shared across
            // tasks.
            foreach (var variant in Variants)
            {
                task.Variantes.Add(variant);
            }

            return task;
        }

        /// <summary>
        /// Создает объект работы с интерфейсом ввода. В случае расчетного модуля это Gui-часть в случае однопетлевого.
        /// Ответственность за создание объекта предпроцессора несет вычислительный модуль.Для расчетного модуля объект предпроцессора должен быть в GUI-части модуля.
        /// Если нужно только введение, то для обычного вычислительного модуля предпроцессор тоже нужен.
        /// Кроме случаев, когда Variants==null.
        /// Все параметры, которые выложены в предпроцессор (если Variants!=null), в расчете будут проигнорированы.
        /// </summary>
        /// <remarks>
        /// Основной Gui создается для однопетлевого запуска. Предпроцессор создается так же и для многопетлевого запуска. 
        /// </remarks>
        public ITDGuiPreprocessor<ITDInputData> GetGuiPreprocessor()
        {
            // ModuleGui may be null when no GUI export was found, so null is returned instead of a
            // preprocessor.
            var gui = ModuleGui?.Value;
            if (gui != null)
            {
                // The licence state is pushed into the GUI before each use, so the GUI reflects
                // the current state.
                gui.SetupConstractions(CheckLicenceResult, AllFunctionIsActive);
                return gui.GetGuiPreprocessor();
            }
            return null;
        }

        /// <summary>
        /// Если null, то постпроцессора нет
        /// </summary>
        public ITDGuiPostprocessor GetGuiPostprocessor()
        {
            var gui = ModuleGui?.Value;
            if (gui != null)
            {
                gui.SetupConstractions(CheckLicenceResult, AllFunctionIsActive);
                return gui.GetGuiPostprocessor();
            }
            return null;
        }


        /// <summary>
        /// static Func - замена статически реализуемого метода GetDefaultGui.
        /// Формирует Gui по умолчанию ТолькоЧТениея.
        /// Вынидено в static для поддержки системой менджмента модулей.
        /// </summary>
        public static Func<CalcTDModule, IIxrivoUserControl> GetDefaultGui { get; set; }


        /// <summary>
        /// Если Gui модуля не переопределяет Gui по умолчанию и свойство Func GetDefaultGui не null - возвращает c его помощью.
        /// Если GetDefaultGui null, то возвращает Gui модуля (или null, если его нет).
        /// Сделано для возможности назначение разработчиком одного для всего IIxrivoUserControl
        /// по умолчанию ТолькоЧтение.
        /// </summary>
        public override IIxrivoUserControl GetGui()
        {
            // ModuleGui may be null when a module is created without a GUI import; then gui is
            // null.
            var gui = ModuleGui?.Value;
            if (gui != null)
            {
                gui.SetupConstractions(CheckLicenceResult, AllFunctionIsActive);
                // Only a GUI that sets OverrideDefaultGui bypasses the shared GetDefaultGui
                // factory.
                if (gui.OverrideDefaultGui)//если установлена возможность для переопределения
                {
                    return gui.GetGui();
                }
            }
            // With no factory assigned, the module's own GUI is used, or null if the GUI part is
            // absent.
            if (GetDefaultGui == null)
            {
                return gui?.GetGui();
            }
            return GetDefaultGui(this);
        }


        public override bool Initialize(TDModuleConfig config)
        {
            // A non-calc config or one for another module is rejected without changing Config or
            // Variants.
            CalcTDModuleConfig cfg = config as CalcTDModuleConfig;
            if (cfg == null)
            {
                return false;
            }
            if(cfg.ModuleId != Id)
            {
                return false;
            }
            Config = cfg;

            // Variants are rebuilt from scratch, so a second Initialize does not duplicate earlier
            // entries.
            Variants.Clear();
            foreach (var projDir in cfg.ProjectsDirectories)
            {
                // Missing folders are skipped silently rather than failing initialization.
                if (Directory.Exists(projDir))
                {
                    // The filter drops variants whose Id, ignoring case, is already in Variants,
                    // so the first folder listing an Id wins.
                    var foundVariants = Util.SearchVariantInfos(new DirectoryInfo(projDir), vi => Variants.FirstOrDefault(vi2 => vi2.Id.ToLower() == vi.Id.ToLower()) == null);
                    foreach (var v in foundVariants)
                    {
                        Variants.Add(v);
                    }
                }
            }
          
            return true;
        }


        protected abstract ITDModuleTask<ITDInputData, ITDOutputData> DerivedCreateTDModuleTask(string id, string label);

    }
}
