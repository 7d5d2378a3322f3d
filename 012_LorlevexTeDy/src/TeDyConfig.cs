/*
 * Holds system settings read from an XML file or element: language, database path, modules
 * directory, user settings and default projects directories, and per-module entries. Initialize
 * fills the properties from the root's direct children in any order; Save writes them back to the
 * same file, including module entries TeDy added in memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.TeDy.Base;
using NLog;
using LogManager = Lorlevex.Ixrivo.Framework.Log.LogManager;

namespace Lorlevex.TeDy
{
  public class TeDyConfig
  {
    #region Constructors and destructors

    public TeDyConfig(FileInfo fileInfo)
    {
      // Starts empty so entries can be added even when the XML has no ModuleInfos element.
      ModuleInfos = new List<TDModuleInfo>();
      File = fileInfo;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Without an argument it loads File with DTD processing prohibited, so a DOCTYPE makes loading
    /// throw. Unknown elements are ignored, a repeated scalar element keeps its last value, and
    /// calling twice appends module entries again. Returns true whenever it completes.
    /// </summary>
    public bool Initialize(XContainer xmlRoot = null)
    {
      if (xmlRoot == null)
      {
        if (File != null)
        {
          var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
          using (var reader = XmlReader.Create(File.FullName, settings))
            xmlRoot = XElement.Load(reader);
        }
        else
          throw new ArgumentNullException(@"xmlRoot");
      }

      foreach (var element in xmlRoot.Elements())
      {
        string elementName = element.Name.ToString();

        // Matching is case-sensitive on the full element name.
        switch (elementName)
        {
          case @"Lang":
            Language = element.Value;
            break;
          case @"DBPath":
            DbPath = element.Value;
            break;
          case @"ModulesDirectory":
            ModulesDirectory = element.Value;
            break;
          case @"UserSettingsDirectory":
            UserSettingsDirectory = new DirectoryInfo(element.Value);
            break;
          case @"DefaultProjectsDirectory":
            DefaultProjectsDirectory = new DirectoryInfo(element.Value);
            break;
          case @"ModuleInfos":
            foreach (var moduleElement in element.Elements(@"ModuleInfo"))
            {
              var moduleInfo = new TDModuleInfo();
              // Entries that fail to parse are logged and skipped.
              if (moduleInfo.SetDataByXml(moduleElement))
                ModuleInfos.Add(moduleInfo);
              else
              {
                LogManager.Log(LogLevel.Error, string.Format(Lorlevex.TeDy.Properties.Resources.TDCLogMessage, moduleInfo.TDModuleId));
              }
            }
            break;
        }
      }
      return true;
    }

    public string Language { get; set; }

    public string DbPath { get; private set; }

    public string ModulesDirectory { get; private set; }
    
    public DirectoryInfo UserSettingsDirectory { get; private set; }
    
    public DirectoryInfo DefaultProjectsDirectory { get; private set; }

    public List<TDModuleInfo> ModuleInfos { get; private set; }

    public TDModuleInfo GetModuleInfo(string moduleId)
    {
      return ModuleInfos == null ? null :
        ModuleInfos.FirstOrDefault(mi => mi.TDModuleId == moduleId);
    }

    public FileInfo File { get; private set; }

    /// <summary>
    /// Overwrites File with elements in a fixed order. Directories are written through
    /// DirectoryInfo.ToString, the path as originally given; a null Language is written as an empty
    /// element and reads back as an empty string.
    /// </summary>
    public void Save()
    {
			var root = new XElement("Config");

      root.Add(new XElement("Lang", Language));
      root.Add(new XElement("ModulesDirectory", ModulesDirectory));
      root.Add(new XElement("DBPath", DbPath));
      if (UserSettingsDirectory != null)
        root.Add(new XElement("UserSettingsDirectory", UserSettingsDirectory));
      if (DefaultProjectsDirectory != null)
        root.Add(new XElement("DefaultProjectsDirectory", DefaultProjectsDirectory));
      var moduleInfos = new XElement("ModuleInfos");
      foreach (var moduleInfo in ModuleInfos)
      {
        moduleInfos.Add(moduleInfo.SerializeToXml());
      }
      root.Add(moduleInfos);
      root.Save(File.FullName);
    }

    #endregion
  }
}
