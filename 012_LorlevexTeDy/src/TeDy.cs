/*
 * Entry point for running module calculations. CreateInstance checks the licence, builds an
 * instance, appends it to a static list and raises Created; GetOrCreateInstance reuses the most
 * recently created one. Initialize succeeds at most once per instance: it loads the config
 * (system.cfg in the current directory by default), composes ITDModule exports from the modules
 * directory with MEF, adds disabled entries for unconfigured modules, opens the database and
 * reloads literary sources. Calculate then resolves a task, a preprocessor and a postprocessor by
 * name, optionally through a three-level cache, and runs validate, transform, calculate and
 * process in that order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using NLog;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Util;
using Lorlevex.TeDy.Base;
using Lorlevex.TeDy.Database;
using LogManager = Lorlevex.Ixrivo.Framework.Log.LogManager;

namespace Lorlevex.TeDy
{
  public class TeDy
  {
    #region Constructors and destructors

    private TeDy()
    {
      // Both culture and UI culture become invariant on the current thread only, so number
      // formatting there does not follow the machine locale; Initialize may later switch just the
      // UI culture to en-US.
      Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;

      #region Установка статических параметров

      ElementGenerator.FindNotFoundAssemblyInDomain = true;

      #endregion
    }

    #endregion

    #region Fields and Events

    /// <summary>
    /// Keyed by module id, then preprocessor type name, then postprocessor type name; each value is
    /// the array [task, preprocessor, postprocessor], whose order Calculate relies on when casting.
    /// Filled only when Calculate runs with allowCache.
    /// </summary>
    private readonly Dictionary<string, Dictionary<string, Dictionary<string, Object []>>> _taskDataCashe =
      new Dictionary<string, Dictionary<string, Dictionary<string, Object []>>>();

    /// <summary>
    /// Module id to task, used only by CreateTDModuleTask(string, true); Calculate calls that
    /// overload without caching, so it never reads or fills this dictionary.
    /// </summary>
    private readonly Dictionary<string, ITDModuleTask<ITDInputData, ITDOutputData>> _moduleTaskCashe =
      new Dictionary<string, ITDModuleTask<ITDInputData, ITDOutputData>>();

    #endregion

    #region Events

    /// <summary>
    /// Raised only by CreateInstance after the new instance is stored; GetOrCreateInstance
    /// returning an existing instance raises nothing.
    /// </summary>
    static public event Action<TeDy> Created;

    #endregion

    #region Methods

    private static void OnCreated(TeDy tedy)
    {
      if (Created != null) Created(tedy);
    }

    /// <summary>
    /// Every instance CreateInstance returns, in creation order; nothing here removes entries.
    /// </summary>
    private static readonly List<TeDy> Cache = new List<TeDy>();

    /// <summary>
    /// Each successful call makes a new instance even when others exist. On a failed licence check
    /// it logs termination messages and returns null, so callers must handle null.
    /// </summary>
    public static TeDy CreateInstance()
    {
      LogManager.Log(LogLevel.Info, Properties.Resources.TDLogMessage1);

      #region Проверка лицензии

      if (Base.Util.CheckLicenсe())
        LogManager.Log(LogLevel.Info, Properties.Resources.TDLogMessage2);
      else
      {
        LogManager.Log(LogLevel.Error, Properties.Resources.TDLogMessage3);
        LicenceControl.Instance.LogTerminationMessages();
        return null;
      }

      #endregion

      LogManager.Log(LogLevel.Info, Properties.Resources.TDLogMessage4);
      var tedy = new TeDy();
      Cache.Add(tedy);
      // Becomes true on the first successful creation and stays true.
      TeDyInstanceCreated = true;
      OnCreated(tedy);
      return tedy;
    }

    public static TeDy GetOrCreateInstance()
    {
      var count = Cache.Count;
      // With two earlier creations count is 2 and Cache[1], the newer one, is returned; with none,
      // CreateInstance runs and may return null.
      return count > 0
        ? Cache[count - 1] : CreateInstance();
    }

    public static bool TeDyInstanceCreated { get; private set; }

    public bool IsInitialized { get; private set; }

    public TeDyConfig Config { get; private set; }

    /// <summary>
    /// Returns false on any failure. A failed call leaves IsInitialized false so it may be retried,
    /// though Config may already be assigned by then.
    /// </summary>
    public bool Initialize(TeDyConfig config = null)
    {
      if (IsInitialized)
      {
        LogManager.Log(LogLevel.Error, Properties.Resources.TDLogError1);
        return false;
      }
      LogManager.Log(LogLevel.Info, Properties.Resources.TDLogMessage5);
      // Every return path below subtracts this level again, so log indentation stays balanced.
      LogManager.LogIndentLevel += 1;

      #region Инициализация настроек

      // A caller-supplied config is used as is; its Initialize is not called here.
      if (config == null)
      {
        var path = Path.Combine(Directory.GetCurrentDirectory(), @"system.cfg");
        if (!File.Exists(path))
        {
          LogManager.Log(LogLevel.Error, string.Format(Properties.Resources.TDLogError2, path));
          LogManager.LogIndentLevel -= 1;
          return false;
        }
        config = new TeDyConfig(new FileInfo(path));
        // As written, TeDyConfig.Initialize returns true whenever it completes; unreadable or
        // invalid XML throws from within it instead, and that exception leaves this method.
        if (!config.Initialize())
        {
          LogManager.Log(LogLevel.Error, Properties.Resources.TDLogError3);
          LogManager.LogIndentLevel -= 1;
          return false;
        }
      }
      Config = config;

      // Only the exact value en-US changes the UI culture; any other value, null included, keeps
      // the invariant UI culture, and CurrentCulture stays invariant either way.
      if(Config.Language == "en-US")
        Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(Config.Language);

      #endregion



      #region Загрузка модулей


      try
      {
        var containerModules = new CompositionContainer(new AggregateCatalog
        { Catalogs = { new DirectoryCatalog(config.ModulesDirectory) } });
        // ComposeParts fills the ImportMany property _modules with every ITDModule export found in
        // that directory's assemblies; a missing directory or composition error throws and is
        // handled below.
        containerModules.ComposeParts(this);

        LogManager.Log(LogLevel.Info, string.Format(Properties.Resources.TDLogMessage6, Modules.Count()));
        // Modules returning non-null GUI metadata are counted separately; GetGuiMetaData is called
        // on each module for this.
        LogManager.Log(LogLevel.Info, string.Format(Properties.Resources.TDLogMessage7, Modules.Count(m => m.GetGuiMetaData() != null)));
      }
      catch (Exception e)
      {
        LogManager.Log(e, Properties.Resources.TDLogError4);
        LogManager.LogIndentLevel -= 1;
        return false;
      }

      #endregion

      #region Проверка наличия настроек модулей в файле настроек

      // Existing entries are left untouched; each module without one gets a disabled entry, held
      // in memory until TeDyConfig.Save writes it. IsCalcModule tests whether the module's type
      // implements ICalcTDModule, matched by interface name.
      foreach (var tdModule in Modules)
      {
        var tdModuleId = tdModule.Id;
        if (Config.GetModuleInfo(tdModuleId) == null)
        {
          var moduleInfo = new TDModuleInfo
                             {
                               IsEnabled = false,
                               TDModuleId = tdModuleId,
                               IsCalcModule = tdModule.IsCalcModule()
                             };
          Config.ModuleInfos.Add(moduleInfo);
        }
      }

      #endregion

      #region Инициализация БД

      if (!DataManager.Instance.Initialize(config.DbPath))
      {
        // A null or empty DbPath is logged as the literal text null.
        LogManager.Log(LogLevel.Error, Properties.Resources.TDLogError5 + 
          (string.IsNullOrEmpty(config.DbPath) ? @"null" : config.DbPath));
        LogManager.LogIndentLevel -= 1;
        return false;
      }

      #endregion

      #region Инициализация литературных источников

      // Cleared first so the registry holds only the source records of this database.
      LiterarySources.Instance.Clear();
      foreach (var ls in DataManager.Instance.SourceInformSource)
        LiterarySources.Instance.Register(new LiterarySource(ls.SourceId, ls.NameSource) { Comment = ls.Comment });

      #endregion

      // Set only after every step above has succeeded.
      IsInitialized = true;
      LogManager.LogIndentLevel -= 1;
      return true;
    }


    #endregion

    #region Properties

    /// <summary>
    /// Stays null until ComposeParts in Initialize assigns it, so composition must succeed before
    /// CreateTDModuleTask or Calculate, which enumerate Modules, are used.
    /// </summary>
    [ImportMany(typeof(ITDModule))]
    ITDModule[] _modules { get; set; }

    public IEnumerable<ITDModule> Modules
    {
      get { return _modules; }
    }

    /// <summary>
    /// Overwritten by each task creation below and by Calculate once both processors accept their
    /// parameters; a cached-task return from CreateTDModuleTask leaves it unchanged.
    /// </summary>
    public ITDModuleTask<ITDInputData, ITDOutputData> CurrentTask { get; private set; }

    #endregion

    #region Методы

    /// <summary>
    /// Asks the given module directly, with no id lookup and no caching, and makes the result
    /// current.
    /// </summary>
    public ITDModuleTask<ITDInputData, ITDOutputData> CreateTDModuleTask(ICalcTDModule tdModule)
    {
      if (tdModule == null)
        throw new ArgumentNullException(@"tdModule");
      var task = tdModule.CreateTDModuleTask();
      CurrentTask = task;
      return task;
    }

    /// <summary>
    /// Returns null, after a warning, when the id matches no module or the match is not an
    /// ICalcTDModule; also null when no modules are loaded. With allowCache, a second call for the
    /// same id returns the stored task and does not update CurrentTask.
    /// </summary>
    public ITDModuleTask<ITDInputData, ITDOutputData> CreateTDModuleTask(string tdModuleId, bool allowCache = false)
    {
      if (string.IsNullOrEmpty(tdModuleId))
        throw new ArgumentNullException(@"tdModuleId");

      if (!Modules.Any())
        return null;

      ITDModuleTask<ITDInputData, ITDOutputData> task = null;
      if (allowCache && _moduleTaskCashe.ContainsKey(tdModuleId))
        task = _moduleTaskCashe[tdModuleId];

      if (task == null)
      {
        var tdModule = Modules.FirstOrDefault(m => m.Id == tdModuleId);
        if (tdModule == null)
        {
          LogManager.Log(LogLevel.Warn, string.Format(Properties.Resources.TDLogMessage8, tdModuleId));
          return null;
        }

        // A module implementing only ITDModule gives null here.
        var calcModule = tdModule as ICalcTDModule;
        if (calcModule == null)
        {
          LogManager.Log(LogLevel.Warn, string.Format(Properties.Resources.TDLogMessage9, tdModuleId));
          return null;
        }

        task = calcModule.CreateTDModuleTask();
        CurrentTask = task;

        // The ContainsKey check keeps Add from throwing when the key is already present.
        if (allowCache && !_moduleTaskCashe.ContainsKey(tdModuleId))
          _moduleTaskCashe.Add(tdModuleId, task);
      }
      return task;
    }

    /// <summary>
    /// Both processor names must be non-empty or ArgumentNullException is thrown; moduleId is
    /// checked by CreateTDModuleTask on uncached runs. Lookup and creation failures return
    /// CalcResult.FalseResult, later step failures a false result carrying a message. On a cache
    /// hit the stored processors are reused but still reinitialized with this call's parameters.
    /// </summary>
    public CalcResult Calculate(string moduleId, string preprocessorName, string postprocessorName,
      IEnumerable<Parameter> preprocParameters, IEnumerable<Parameter> postprocParameters = null, bool allowCache = false)
    {
      if (string.IsNullOrEmpty(preprocessorName))
        throw new ArgumentNullException(@"preprocessorName");
      if (string.IsNullOrEmpty(postprocessorName))
        throw new ArgumentNullException(@"postprocessorName");

      object[] cachedEntry = null;
      if (allowCache)
        cachedEntry = GetFromCache(moduleId, preprocessorName, postprocessorName);

      ITDModuleTask<ITDInputData, ITDOutputData> tdTask;
      IPreprocessor<ITDInputData> preprocessor;
      BasePostprocessor postprocessor;

      if (cachedEntry != null)
      {
        tdTask = (ITDModuleTask<ITDInputData, ITDOutputData>)cachedEntry[0];
        preprocessor = (IPreprocessor<ITDInputData>)cachedEntry[1];
        postprocessor = (BasePostprocessor)cachedEntry[2];
      }
      else
      {
        // No task caching here, so every uncached run builds a new task.
        tdTask = CreateTDModuleTask(moduleId);
        if (tdTask == null)
          return CalcResult.FalseResult;

        // Processor types are searched only in the assembly defining the task's class, matched by
        // simple name without namespace; when several share a name the first one wins.
        var types = tdTask.GetType().Assembly.GetTypes(); //типы из сборки, где находится tdTask

        try
        {
          // No matching type makes FirstOrDefault return null, and Activator.CreateInstance then
          // throws, as does a type without a public parameterless constructor; both are logged
          // here. A type not implementing IPreprocessor<ITDInputData> instead becomes null through
          // the as cast and is reported below.
          preprocessor = Activator.CreateInstance(types.FirstOrDefault(t => t.Name == preprocessorName)) as IPreprocessor<ITDInputData>;
        }
        catch (Exception e)
        {
          LogManager.Log(e, Properties.Resources.TDLogError6 + preprocessorName);
          return CalcResult.FalseResult;
        }
        try
        {
          // Same lookup for the postprocessor, which must derive from BasePostprocessor or it
          // becomes null.
          postprocessor = Activator.CreateInstance(types.FirstOrDefault(t => t.Name == postprocessorName)) as BasePostprocessor;
        }
        catch (Exception e)
        {
          LogManager.Log(e, Properties.Resources.TDLogError7 + postprocessorName);
          return CalcResult.FalseResult;
        }

        if (preprocessor == null)
        {
          LogManager.Log(LogLevel.Error, string.Format(Properties.Resources.TDLogError8, moduleId, preprocessorName));
          return CalcResult.FalseResult;
        }

        if (postprocessor == null)
        {
          LogManager.Log(LogLevel.Error, string.Format(Properties.Resources.TDLogError9, moduleId, postprocessorName));
          return CalcResult.FalseResult;
        }
      }

      #region Установка параметров

      if (!preprocessor.Initialize(preprocParameters))
      {
        LogManager.Log(LogLevel.Error, string.Format(Properties.Resources.TDLogError10, moduleId, preprocessorName));
        return CalcResult.CreateFalseResult(Properties.Resources.TDLogMessage10);
      }

      if (!postprocessor.Initialize(postprocParameters))
      {
        LogManager.Log(LogLevel.Error, string.Format(Properties.Resources.TDLogError11, moduleId, postprocessorName));
        return CalcResult.CreateFalseResult(Properties.Resources.TDLogMessage11);
      }

      #endregion

      CurrentTask = tdTask;

      // Stored after parameters succeed but before validation, so a combination stays cached even
      // if validation or calculation then fails. AddToCache never replaces an entry, so a cache
      // hit stores nothing new.
      if (allowCache)
        AddToCache(moduleId, tdTask, preprocessor, postprocessor);


      #region Валидация данных

      ErrorCollector error;
      if (!preprocessor.Validate(out error))
      {
        LogManager.Log(LogLevel.Error, string.Format(Properties.Resources.TDLogError12, moduleId, preprocessorName));
        // Validate fills the collector, and its text goes into the false result.
        return CalcResult.CreateFalseResult(Properties.Resources.TDLogMessage12, error.ToString());
      }

      #endregion

      // The preprocessor's transformed output becomes the task's input; a rejected input stops the
      // run before Calculate.
      if (!tdTask.SetInputData(preprocessor.Transform()))
      {
        LogManager.Log(LogLevel.Error, string.Format(Properties.Resources.TDLogError13, moduleId));
        return CalcResult.CreateFalseResult(Properties.Resources.TDLogMessage13);
      }

      if (!tdTask.Calculate())
      {
        LogManager.Log(LogLevel.Error, string.Format(Properties.Resources.TDLogError14, moduleId));
        return CalcResult.CreateFalseResult(Properties.Resources.TDLogMessage14);
      }

      if (!postprocessor.Process(tdTask.OutputData))
      {
        LogManager.Log(LogLevel.Error, string.Format(Properties.Resources.TDLogError15, moduleId, postprocessorName));
        return CalcResult.CreateFalseResult(Properties.Resources.TDLogMessage15);
      }
			// Success carries the postprocessor's output parameters.
			return new CalcResult(true, postprocessor.OutputParameters);
    }

    /// <summary>
    /// Creates missing levels and never overwrites an existing triple; keys are the runtime type
    /// names, which equal the names Calculate looked up. Example: module M with P and Q stores
    /// M→P→Q; a later run with P and R adds M→P→R beside it.
    /// </summary>
    private void AddToCache(string moduleId, ITDModuleTask<ITDInputData, ITDOutputData> tdTask,
                            IPreprocessor<ITDInputData> preprocessor, BasePostprocessor postprocessor)
    {
      if (!_taskDataCashe.ContainsKey(moduleId))
        _taskDataCashe.Add(moduleId, new Dictionary<string, Dictionary<string, Object []>>
                                           {
                                             {
                                               preprocessor.GetType().Name,
                                               new Dictionary<string, object[]>
                                                 {
                                                   { postprocessor.GetType().Name, new Object[] { tdTask, preprocessor, postprocessor }}
                                                 }
                                             }
                                           });
      else
      {
        var tmpDictionary = _taskDataCashe[moduleId];
        var name = preprocessor.GetType().Name;

        if (!tmpDictionary.ContainsKey(name))
          tmpDictionary.Add(name, new Dictionary<string, object[]>
                                    {
                                      { postprocessor.GetType().Name, new Object[] { tdTask, preprocessor, postprocessor }}
                                    });
        else
        {
          var tmpDictionary2 = tmpDictionary[name];
          var postprocessorName = postprocessor.GetType().Name;

          if (!tmpDictionary2.ContainsKey(postprocessorName))
            tmpDictionary2.Add(postprocessorName, new Object[] { tdTask, preprocessor, postprocessor });
        }
      }
    }

    /// <summary>
    /// Returns null when any of the three levels is missing.
    /// </summary>
    private Object[] GetFromCache(string moduleId, string preprocessorName, string postProcessorName)
    {
      if (_taskDataCashe.ContainsKey(moduleId) && _taskDataCashe[moduleId].ContainsKey(preprocessorName) &&
          _taskDataCashe[moduleId][preprocessorName].ContainsKey(postProcessorName))
        return _taskDataCashe[moduleId][preprocessorName][postProcessorName];
      return null;
    }

    public void SetDbCache(bool flag)
    {
      // These two methods act on DataManager's cache only; the task caches of this class are
      // untouched.
      DataManager.Instance.AllowCache = flag;
    }

    public void ClearDbCache()
    {
      DataManager.Instance.ClearCache();
    }

    #endregion
  }
}
