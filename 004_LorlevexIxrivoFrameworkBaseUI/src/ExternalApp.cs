/*
 * Describes an external application set up from XML: the Start element gives the DLL path, the
 * type of the start screen and the type of the calculation model. The assembly is loaded from that
 * DLL on demand, only once, and kept in SystemAssembly. Both the start control and the calculation
 * model are created from that same loaded assembly. The start control is created lazily when
 * StartControl is first read, but every GetExternalCalcModel call creates a new model. Load
 * failures are logged to the External log domain and give false or null instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Controls;
using Lorlevex.Ixrivo.Framework.Log;
using System.Reflection;
using System.IO;

namespace Lorlevex.Ixrivo.Framework.Base.UI
{
    public class ExternalApp : Element
    {
        public ExternalApp(string id = null, string label = null) : base(id, label)
        {
            // Every instance adds its own handler to the process-wide resolve event, so any
            // assembly the runtime cannot resolve is logged.
            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }

        /// <summary>
        /// The handler only logs; returning null keeps the runtime's resolution failure, so the
        /// load still fails.
        /// </summary>
        private Assembly ResolveAssembly(object obj, ResolveEventArgs eventArgs)
        {
            // Satellite resource lookups are routinely requested and allowed to fail, so they are
            // not logged.
            if (eventArgs.Name.Contains(".resources")) return null;

            LogManager.Log(NLog.LogLevel.Error, string.Format("Не найдена сборка {0}", eventArgs.Name), LogDomain.External);

            return null;
        }

        /// <summary>
        /// Папка внешнего приложения
        /// </summary>
        public DirectoryInfo DirectoryInfo { get; set; }

        /// <summary>
        /// Стартовый файл внешнего приложения
        /// </summary>
        public FileInfo StartDll { get; set; }

        /// <summary>
        /// Название типа стартового контрола
        /// </summary>
        public string StartTypeStr { get; set; }

        /// <summary>
        /// Сборка внешнего приложения
        /// </summary>
        public Assembly SystemAssembly { get; private set; }

        /// <summary>
        /// Строковое обозначение класса внешней расчетной модели
        /// </summary>
        public string CalcModelStr { get; set; }

        #region LoadFromXml

        protected override bool DerivedSetDataByXml(System.Xml.Linq.XElement xroot, System.IO.FileInfo file = null)
        {
            // Base element data is parsed first, and its result is returned unchanged because the
            // Start settings below never affect it.
            Boolean rez = base.DerivedSetDataByXml(xroot, file);
            // ToList takes a snapshot, so attributes and emptied elements can be removed inside
            // the loop.
            foreach (XElement xelem in xroot.Elements().ToList())
            {
                switch (xelem.Name.ToString())
                {
                    case "Start":
                        foreach (XAttribute xatt in xelem.Attributes().ToList())
                        {
                            switch (xatt.Name.ToString())
                            {
                                case "Dll":
                                    // The DLL path is relative to the XML file's folder, so file
                                    // must be given when a Dll attribute is present; e.g. a file
                                    // in folder Apps with Dll "bin\Start.dll" gives
                                    // Apps\bin\Start.dll.
                                    string startPath = string.Format(@"{0}\{1}", file.Directory, xatt.Value);
                                    StartDll = new FileInfo(startPath);
                                    // A missing file is only logged; StartDll is still set, and
                                    // both loaders later fail on its Exists check.
                                    if (!StartDll.Exists)
                                    {
                                        LogManager.Log(NLog.LogLevel.Error, string.Format("Стартовый файл {0} внешнего приложения {1} не найден", StartDll.Name, GetLogId(LogIdType.External)), LogDomain.External);
                                    }
                                    // Each handled attribute is removed from the XML, and unknown
                                    // attributes stay in place.
                                    xatt.Remove();
                                    break;
                                case "Type":
                                    StartTypeStr = xatt.Value;
                                    xatt.Remove();
                                    break;
                                case "CalcModel":
                                    CalcModelStr = xatt.Value;
                                    xatt.Remove();
                                    break;
                            }
                        }
                        break;
                }

                XmlHelper.RemoveIfEmpty(xelem);
            }

            return rez;
        }

        #endregion

        /// <summary>
        /// Стартовый экран внешнего приложения
        /// </summary>
        public UserControl StartControl { get { if (_startControl == null) LoadMainUserControl(); return _startControl; } private set { _startControl = value; } }
        /// <summary>
        /// Stays null while loading fails, so every read of StartControl tries the load again.
        /// </summary>
        UserControl _startControl;

        /// <summary>
        /// Загрузка сборки и стартового контрола из файлов
        /// </summary>
        /// <returns>true, если все нормально</returns>
        private bool LoadMainUserControl()
        {
            // Without an existing DLL and a type name nothing can be loaded, and StartControl
            // stays null.
            if (StartDll == null || !StartDll.Exists || string.IsNullOrEmpty(StartTypeStr)) return false;

            try
            {
                // The assembly is loaded once and shared with GetExternalCalcModel.
                if (SystemAssembly == null)
                    SystemAssembly = Assembly.LoadFile(StartDll.FullName);
                if (SystemAssembly == null) return false;

                // StartTypeStr must be a full type name; an unknown name gives null and the method
                // returns false.
                SystemType = SystemAssembly.GetType(StartTypeStr);
                if (SystemType == null) return false;

                // A type that is not a UserControl or has no public parameterless constructor
                // throws here and is logged by the catch.
                _startControl = (UserControl)Activator.CreateInstance(SystemType);

                return true;
            }
            catch (Exception ex)
            {
                LogManager.Log(ex, string.Format("Ошибка при загрузке внешнего приложения {0}", GetLogId(LogIdType.External)), LogDomain.External);
                return false;
            }
        }

        /// <summary>
        /// Получить внешнюю расчетную модель
        /// </summary>
        /// <returns></returns>
        public IExternalCalcModel GetExternalCalcModel()
        {
            if (StartDll == null || !StartDll.Exists || string.IsNullOrEmpty(StartTypeStr)) return null;

            try
            {
                if (SystemAssembly == null)
                    SystemAssembly = Assembly.LoadFile(StartDll.FullName);
                if (SystemAssembly == null) return null;

                // SystemType is overwritten with the model type, so after this call it no longer
                // holds the start control type.
                SystemType = SystemAssembly.GetType(CalcModelStr);
                if (SystemType == null) return null;
                
                // A new model is created on every call; a type not implementing IExternalCalcModel
                // raises InvalidCastException, which gets its own log message below.
                _externalCalcModel = (IExternalCalcModel)Activator.CreateInstance(SystemType);

                return _externalCalcModel;
            }
            catch (InvalidCastException ex)
            {
                LogManager.Log(ex, string.Format("Ошибка при подключении интерфейса интеграции внешней расчетной модели {0}", GetLogId(LogIdType.External)), LogDomain.External);
                return null;
            }
            catch (Exception ex)
            {
                LogManager.Log(ex, string.Format("Ошибка при загрузке внешнего приложения {0}", GetLogId(LogIdType.External)), LogDomain.External);
                return null;
            }
        }

        /// <summary>
        /// Holds the most recently created model; each GetExternalCalcModel call replaces it.
        /// </summary>
        IExternalCalcModel _externalCalcModel;
    }
}
