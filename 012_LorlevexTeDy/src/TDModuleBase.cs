/*
 * Provides the base that computation modules derive from, the attribute carrying their GUI export
 * metadata, a module configuration held as a list of parameters with unique Ids and written to and
 * read from XML, and a module info record stored as XML attributes. A module gets its Id from its
 * runtime type name, builds a default config and licence flag in its constructor, and keeps the
 * optionally imported lazy GUI. Initialize accepts a config only when its ModuleId equals that Id.
 * Before a GUI control is returned, the licence flag and the full-function flag are pushed into
 * the GUI. TDModuleConfig.Create picks CalcTDModuleConfig when the info says IsCalcModule.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.Linq;
using System.Linq;

using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Util;

using Lorlevex.TeDy.Database;
using Lorlevex.TeDy.Base;

namespace Lorlevex.TeDy
{
    /// <summary>
    /// Все вычислительные модули должны быть наследниками этого класса.
    /// В конце конструктора обязательно задавать Config.
    /// </summary>
    public abstract class TDModuleBase : ITDModule
    {
        #region constructors

        /// <summary>
        /// В конце конструктора обязательно добавить выходные параметры. И в конце конструктора обязательно добавить инициализацию Config!
        /// </summary>
        /// <param name="moduleGui">Может быть null</param>
        [ImportingConstructor]
        protected TDModuleBase([Import(typeof(ITDModuleGui), AllowDefault = true)] Lazy<ITDModuleGui, ITDModuleMetaData> moduleGui)
        {
            // The concrete class name becomes the Id, so a subclass named Foo gets Id "Foo";
            // configs are matched against this value in Initialize.
            Id = GetType().Name;
            // A placeholder so Config is not null; derived constructors replace it, as
            // CalcTDModule does with a CalcTDModuleConfig.
            Config = new TDModuleConfig() { ModuleId = Id };
            CheckLicenceResult = CheckLicenсeModule(); //Это нужно в конце, т.к. Id используется в потомках!
            if (moduleGui != null)
            {
                // With AllowDefault the import can be null when no GUI is exported; ModuleGui then
                // stays null and the GUI getters return null.
                ModuleGui = moduleGui;
            }
        }

        #endregion

        #region fields

        /// <summary>
        /// Computed once in the constructor and passed unchanged to every GUI setup call.
        /// </summary>
        protected readonly bool CheckLicenceResult;


        /// <summary>
        /// When false, the licence check is skipped and every function counts as active.
        /// </summary>
        private readonly bool ProtEnabled = true; //вариант инициализации

        private string _activationCode;

        private XElement _xlic;

        #region ixrivo lic fields

        private string _email = string.Empty;
        private DateTime _lastDate = DateTime.Now;
        private string _org = string.Empty;
        private string _post = string.Empty;
        private string _phone = string.Empty;
        private DateTime _serialNumberGenerationDate = DateTime.Now;
        private string _sn = string.Empty;
        private DateTime _trialPeriodEnd = DateTime.Now;
        private string _userName = string.Empty;

        #endregion

        #endregion

        public string Id { get; private set; }

        public string Label { get; set; }

        protected Lazy<ITDModuleGui, ITDModuleMetaData> ModuleGui { get; set; }

        /// <summary>
        /// Определяет представление вычислительного модуля
        /// </summary>
        public virtual IIxrivoUserControl GetGui()
        {
            var gui = ModuleGui?.Value;
            if (gui != null)
            {
                // The second argument is the same expression as AllFunctionIsActive.
                gui.SetupConstractions(CheckLicenceResult, (!ProtEnabled) || (!Equals(_xlic, null)));
                return (gui.GetGui());
            }
            return null;
        }


        /// <summary>
        /// Должен быть отдельным параметром, т.к. используется ПЕРЕД запуском расчетов, на основании введеных до этого документов.
        /// Всегда не null
        /// </summary>
        public TDModuleConfig Config { get; protected set; }

        /// <summary>
        /// Вычислительный модуль принимает конфигурацию, если она предназначена для него (совпадает ModuleId), и возвращает true, иначе - false.
        /// </summary>
        /// <param name="config">Не может быть null.</param>
        public virtual bool Initialize(TDModuleConfig config)
        {
            if (config == null)
            {
                // Unlike the CalcTDModule override, which returns false for a null or wrong-typed
                // config, this throws.
                throw new ArgumentNullException("config");
            }
            if (config.ModuleId != Id)
            {
                // A config meant for another module is refused and the current Config is kept.
                return false;
            }
            Config = config;
            return true;
        }


        public void SetupConstractions()
        {
            // Gives derived classes the same two flags the GUI receives, via the overridable hook
            // below, which does nothing by default.
            DerivedSetupConstractions(CheckLicenceResult, (!ProtEnabled) || (!Equals(_xlic, null)));
        }

        protected virtual void DerivedSetupConstractions(bool checkLicenceResult, bool allFunctionActive)
        { }


        public ITDModuleMetaData GetGuiMetaData()
        {
            // Null when no GUI was imported.
            return ModuleGui?.Metadata;
        }

        /// <summary>
        /// With ProtEnabled true it clears the activation code and licence XML, so _xlic is null
        /// and AllFunctionIsActive is false; both branches return true.
        /// </summary>
        private bool CheckLicenсeModule()
        {
            if (!ProtEnabled)
            {
                return true;
            }
            _activationCode = string.Empty;
            _xlic = null;
            return true;
        }

        /// <summary>
        /// Признак того, все ли можно в данном модуле есть
        /// </summary>
        protected bool AllFunctionIsActive => (!ProtEnabled) || (!Equals(_xlic, null));
    }

    /// <summary>
    /// How to import: [Import(typeof(ITDModuleGui), AllowDefault = true)] Lazy<ITDModuleGui, ITDModuleMetaData> moduleGui
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class TDModuleMetaData : ExportAttribute, ITDModuleMetaData
    {
        /// <summary>
        /// Header
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// Full path to icon, when used.
        /// </summary>
        public string IconPath { get; set; }

        public Type SystemType { get; set; }
    }

    /// <summary>
    /// Конфигурация вычислительного модуля: набор параметров с идентификатором модуля.
    /// Конфигурация может быть создана конструктором без параметров (через static Create)
    /// или из XElement.
    /// </summary>
    public class TDModuleConfig : IEnumerable<Parameter>
    {
        #region constructors

        /// <summary>
        /// Keeps parameters in insertion order; Add refuses a second parameter with an Id already
        /// present, so the first one wins.
        /// </summary>
        private readonly List<Parameter> _map = new List<Parameter>();
        /// <summary>
        /// If SetDataByXml rejects the element, ModuleId stays null and the list stays empty.
        /// </summary>
        public TDModuleConfig(XElement xe)
        {
            SetDataByXml(xe);
        }

        internal TDModuleConfig() { }

        #endregion

        public string ModuleId { get; internal set; }

        protected bool Add(Parameter parameter)
        {
            if (_map.Exists(p => p.Id == parameter.Id))
                return false;
            _map.Add(parameter);
            return true;
        }

        /// <summary>
        /// Returns null when no parameter has that Id.
        /// </summary>
        public Parameter this[string parameterId] => _map.FirstOrDefault(p => p.Id == parameterId);

        /// <summary>
        /// Все такие параметры независимо от иерархии сериализуются на один уровень.
        /// </summary>
        public XElement SerializeToXml(string options = null, FileInfo fileInfo = null)
        {
            var result = XmlHelper.SerializeToXml(_map, "TDModuleConfig", null, options);
            // ModuleId is written as an attribute of the root; a null ModuleId makes the
            // XAttribute constructor throw.
            result.Add(new XAttribute("ModuleId", ModuleId));
            return result;
        }


        protected bool SetDataByXml(XElement xElement, FileInfo file = null)
        {
            // Returns false without changes for a foreign element name or a missing or empty
            // ModuleId.
            if (xElement.Name != "TDModuleConfig")
            {
                return false;
            }
            XAttribute moduleIdAttribute = xElement.Attribute("ModuleId");
            if (moduleIdAttribute == null || String.IsNullOrEmpty(moduleIdAttribute.Value))
            {
                return false;
            }
            ModuleId = moduleIdAttribute.Value;
            
            foreach (Parameter element in XmlHelper.ExtractSequence<Parameter>(xElement, file))
            {
                // Parameters already defined by a derived constructor, such as ProjectsDirectories
                // in CalcTDModuleConfig, receive the stored value as a string; unknown ones are
                // logged as a warning and appended.
                var p = _map.FirstOrDefault(p2 => p2.Id == element.Id);
                if (p == null)
                {
                    LogManager.Log(NLog.LogLevel.Warn, String.Format(Properties.Resources.TDMCLogMessage, ModuleId, element.GetLogId()), LogDomain.ParseXml);
                    Add(element);
                }
                else
                    p.SetValue(element.ValueString());
            }
            return true;
        }


        public IEnumerator<Parameter> GetEnumerator()
        {
            return _map.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        public static TDModuleConfig Create(TDModuleInfo mi)
        {
            // Calc modules need CalcTDModuleConfig so that its ProjectsDirectories parameter
            // exists; ModuleId is set here because the parameterless constructors leave it null.
            TDModuleConfig result = mi.IsCalcModule ? new CalcTDModuleConfig() : new TDModuleConfig();
            result.ModuleId = mi.TDModuleId;
            return result;
        }
    }

    public class TDModuleInfo : IXmlSerializable
    {
        #region properties

        public string TDModuleId { get; set; }

        /// <summary>
        /// Путь к файлу конфигурации.
        /// </summary>
        public string ConfigPath { get; set; }

        #endregion 

        /// <summary>
        /// Расчетные модули - отдельный случай. Они могут читать спец конфигурацию.
        /// Поэтому нужно разбивать на несколько этапов.
        /// </summary>
        public bool IsCalcModule { get; set; }

        #region IsEnabled
        private bool _isEnabled;

        public event Action<TDModuleInfo> IsEnabledPropertyChanged;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                // The event fires only on an actual change, so setting the same value twice
                // notifies once.
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    IsEnabledPropertyChanged?.Invoke(this);
                }
            }
        }
        #endregion

        public XElement SerializeToXml(string options = null, FileInfo fileInfo = null)
        {
            var moduleInfo = new XElement("ModuleInfo");
            // A null TDModuleId makes the XAttribute constructor throw, while a null ConfigPath is
            // simply left out.
            moduleInfo.Add(new XAttribute("TDModuleId", TDModuleId));
            if (ConfigPath != null)
            {
                moduleInfo.Add(new XAttribute("ConfigPath", ConfigPath));
            }
            if (IsCalcModule)
            {
                // Written only when true; reading leaves the default false when the attribute is
                // absent.
                moduleInfo.Add(new XAttribute("IsCalcModule", IsCalcModule));
            }
            moduleInfo.Add(new XAttribute("IsEnabled", IsEnabled));
            return moduleInfo;
        }

        public bool SetDataByXml(XElement xElement, FileInfo file = null)
        {
            if (xElement.Name != "ModuleInfo")
            {
                return false;
            }
            // Unknown attributes are ignored, and missing ones leave the current property values
            // as they are.
            foreach (XAttribute atr in xElement.Attributes())
            {
                switch (atr.Name.ToString())
                {
                    case "TDModuleId":
                        TDModuleId = atr.Value;
                        break;
                    case "ConfigPath":
                        ConfigPath = atr.Value;
                        break;
                    case "IsCalcModule":
                        IsCalcModule = atr.Value.Parse<bool>();
                        break;
                    case "IsEnabled":
                        IsEnabled = atr.Value.Parse<bool>();
                        break;
                }
            }
            return true;
        }
    }
}
