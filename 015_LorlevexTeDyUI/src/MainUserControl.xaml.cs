/*
 * Hosts a tab control with one tab per enabled module, plus a details area that shows the
 * configuration, module list or user settings page. DerivedBuildContent checks the TeDy instance,
 * adds a tab for each enabled module with the module in its Tag, subscribes to enablement changes,
 * then loads the current user's settings file (or the default one) and applies the theme and tab
 * order. A module's GUI is built only when its tab is first selected: its config file is loaded,
 * the module is initialized, its control goes into the tab, and the Tag is cleared so later
 * selections skip the work. USLoad fills the fields that ApplyUserSettings reads, so it must run
 * first; USSave writes the same three settings to a per-user file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.UI;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Util;
using Lorlevex.TeDy.Base.UI;
using NLog;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using Lorlevex.TeDy.UI.Properties;
using LogManager = Lorlevex.Ixrivo.Framework.Log.LogManager;

namespace Lorlevex.TeDy.UI
{
    public partial class MainUserControl : IxrivoUserControl, IUserSettings
    {
        private TeDyConfigPage _tedyConfigPage;
        private ModuleInfosPage _tedyModuleInfosPage;
        private UserSettingsPage _userSettingsPage;

        /// <summary>
        /// Tab names in the order read by USLoad; AddRange appends, so each load adds to what is
        /// already here.
        /// </summary>
        private readonly List<string> _tabSequence = new List<string>();
        /// <summary>
        /// Theme read by USLoad; stays null until a settings file with a Theme element is loaded.
        /// </summary>
        private string _themeName;

        public MainUserControl()
        {
            InitializeComponent();
        }

        public TeDy TeDyInstance { get; set; }

        /// <summary>
        /// Builds a module's GUI the first time its tab is selected.
        /// </summary>
        private void TcModulesSelectionChanged(object sender, SelectedItemChangedEventArgs e)
        {
            var ti = e.NewSelectedItem;
            // A successful build clears the Tag, so a tab that already holds its GUI returns at
            // the null Tag check.
            if (ti == null) return;
            var tdModule = ti.Tag as ITDModule;
            if (tdModule == null) return;
            // The wait window is closed in finally, whether the build succeeds, fails or throws.
            WaitWindowApi.ShowWaitWindow();
            // Computed before the try so the catch block can name the module in its log message.
            string header = tdModule.GetGuiMetaData()?.Header ?? tdModule.Label;
            try
            {
                TDModuleConfig tdModuleConfig = null;
                XElement xElement = null;
                tdModule.SetupConstractions();
                string tabName = ti.Name;
                // The tab's Name equals the module Id set when the tab was created, so it also
                // serves as the module info key.
                var tdModuleInfo = TeDyInstance.Config.GetModuleInfo(tabName);
                if (tdModuleInfo != null && !String.IsNullOrEmpty(tdModuleInfo.ConfigPath))
                {
                    // A missing file is only logged; xElement stays null and the branches below
                    // fall back accordingly.
                    if (!System.IO.File.Exists(tdModuleInfo.ConfigPath))
                    {
                        LogManager.Log(LogLevel.Error, String.Format(Properties.Resources.MUCError, tabName, tdModuleInfo.ConfigPath));
                    }
                    else
                        xElement = XElement.Load(tdModuleInfo.ConfigPath);
                }
                // A calc module uses the config file when one was loaded, and otherwise its
                // existing Config; that cast throws into the catch if Config is not a
                // CalcTDModuleConfig.
                if (tdModule is ICalcTDModule)
                {
                    var tdcm = (CalcTDModuleConfig)tdModule.Config;
                    if (xElement != null)
                    {
                        tdcm = new CalcTDModuleConfig(xElement);
                        tdModuleConfig = tdcm;
                    }
                    else
                        tdModuleConfig = tdcm;
                    // E.g. DefaultProjectsDirectory "C:\Proj" and tab "Calc1" give
                    // "C:\Proj\Calc1"; the folder is created if missing and added once, since
                    // Contains compares exact strings.
                    string defaultProjectDir = String.Format(@"{0}\{1}", TeDyInstance.Config.DefaultProjectsDirectory, tabName);
                    if (!tdcm.ProjectsDirectories.Contains(defaultProjectDir))
                    {
                        if (!System.IO.Directory.Exists(defaultProjectDir))
                            System.IO.Directory.CreateDirectory(defaultProjectDir);

                        tdcm.ProjectsDirectories.Add(defaultProjectDir);
                    }
                }
                else
                {
                    // Other modules are initialized only when a config file was loaded.
                    if (xElement != null)
                    {
                        tdModuleConfig = new TDModuleConfig(xElement);
                    }
                }
                if (tdModuleConfig != null)
                    tdModule.Initialize(tdModuleConfig);
                var userControl = tdModule.GetGui();
                if (userControl != null)
                {
                    // Clearing the Tag marks the tab as built.
                    userControl.BuildContent();
                    ti.Content = userControl;
                    ti.Tag = null;
                }
                else
                    ti.Content = Lorlevex.TeDy.UI.Properties.Resources.MUCError1;
            }
            catch (Exception exception)
            {
                // On any exception the tab shows the error text and keeps its Tag, so a later
                // selection tries again.
                LogManager.Log(exception, String.Format(Properties.Resources.MUCError2, header));
                ti.Content = (Properties.Resources.MUCError3 + exception.Message);
            }
            finally
            {
                WaitWindowApi.CloseWaitWindow();
            }
        }

        /// <summary>
        /// Returns false and builds nothing when there is no instance or it is not initialized.
        /// </summary>
        protected override bool DerivedBuildContent()
        {
            if (TeDyInstance == null)
            {
                LogManager.Log(LogLevel.Error, "TeDyInstance == NULL");
                return false;
            }
            if (!TeDyInstance.IsInitialized)
            {
                LogManager.Log(LogLevel.Error, Properties.Resources.MUCError4);
                return false;
            }

            foreach (var tdm in TeDyInstance.Modules)
            {
                string tmId = tdm.Id;
                var tdmi = TeDyInstance.Config.GetModuleInfo(tmId);
                // Subscribed for disabled modules too, so enabling one later adds its tab through
                // ModuleInfoIsEnabledPropertyChanged.
                tdmi.IsEnabledPropertyChanged += ModuleInfoIsEnabledPropertyChanged;
                if (!tdmi.IsEnabled) continue;
                ITDModuleMetaData moduleGuiMetaData = tdm.GetGuiMetaData();
                var tabItem = new TabItemExt
                {
                    Name = tmId,
                    ItemToolTip = moduleGuiMetaData != null ? moduleGuiMetaData.Header : tdm.Label,
                    Image = GetImage(moduleGuiMetaData),
                    ImageWidth = 64,
                    ImageHeight = 64,
                    ImageAlignment = ImageAlignment.Left,
                    Tag = tdm
                };
                // Without metadata there is no image, so the label becomes a text header instead.
                if (tabItem.Image == null)
                    tabItem.Header = tdm.Label;
                TcModules.Items.Add(tabItem);
            }
            // E.g. user "user1" looks for "user1.userSettings" and falls back to
            // "default.userSettings"; if neither exists, nothing is applied and the method still
            // returns true.
            string currUserSettingsName = System.Environment.UserName + ".userSettings";
            var usfiArr = TeDyInstance.Config.UserSettingsDirectory.GetFiles("*.userSettings");
            var usfi = usfiArr.FirstOrDefault(fi => fi.Name == currUserSettingsName);
            if (usfi == null)
            {
                usfi = usfiArr.FirstOrDefault(fi => fi.Name == "default.userSettings");
            }
            if (usfi != null)
            {
                // Settings are applied only when USLoad accepts the root element.
                if (!USLoad(XElement.Load(usfi.FullName)))
                {
                    LogManager.Log(LogLevel.Warn, String.Format(Properties.Resources.MUCError5, usfi.FullName));
                }
                else
                {
                    ApplyUserSettings();
                }
            }
            return true;
        }

        /// <summary>
        /// Enabling appends a tab at the end, not at its saved position; disabling removes the
        /// matching tab, and First throws if there is none.
        /// </summary>
        private void ModuleInfoIsEnabledPropertyChanged(TDModuleInfo tdModuleInfo)
        {
            if (tdModuleInfo.IsEnabled)
            {
                var tdm = TeDyInstance.Modules.First(tdm1 => tdm1.Id == tdModuleInfo.TDModuleId);

                var guiMetaData = tdm.GetGuiMetaData();
                TabItemExt tabItem = new TabItemExt
                {
                    Name = tdModuleInfo.TDModuleId,
                    ItemToolTip = guiMetaData != null ? guiMetaData.Header : tdm.Label,
                    Image = GetImage(guiMetaData),
                    ImageWidth = 64,
                    ImageHeight = 64,
                    ImageAlignment = ImageAlignment.Left,
                    Tag = tdm
                };
                if (tabItem.Image == null)
                    tabItem.Header = tdm.Label;
                TcModules.Items.Add(tabItem);
            }
            else
            {
                TabItemExt tabItem =
                    TcModules.Items.OfType<TabItemExt>().First(ti => ti.Name == tdModuleInfo.TDModuleId);
                TcModules.Items.Remove(tabItem);
            }
        }

        /// <summary>
        /// E.g. assembly "Mod.Calc, Version=…" and icon "Images/icon.png" give
        /// "/Mod.Calc;component/Images/icon.png", a relative pack URI into that assembly.
        /// </summary>
        private static ImageSource GetImage(ITDModuleMetaData itdModuleMetaData)
        {
            if (itdModuleMetaData == null) return null;
            string assemblyName = itdModuleMetaData.SystemType.Assembly.FullName.Split(',')[0];
            return new BitmapImage(new Uri(String.Format("/{0};component/{1}", assemblyName, itdModuleMetaData.IconPath), UriKind.Relative));
        }

        private void BtConfigClick(object sender, RoutedEventArgs e)
        {
            ShowConfig();
        }

        private void ShowConfig()
        {
            if (TeDyInstance == null) return;
            // The page is created once and reused; each call gives it the current config and
            // rebuilds it.
            _tedyConfigPage = _tedyConfigPage != null ? _tedyConfigPage : new TeDyConfigPage();
            _tedyConfigPage.TeDyConfig = TeDyInstance.Config;
            _tedyConfigPage.BuildContent();
            Details.Content = _tedyConfigPage;
        }

        private void BtModuleInfosClick(object sender, RoutedEventArgs e)
        {
            if (TeDyInstance == null) return;
            var tdConfig = TeDyInstance.Config;

            // Adds a disabled entry to the config for every loaded module without one, so the page
            // can list all modules.
            var mi = tdConfig.ModuleInfos;
            var mis = mi.Select(mi1 => mi1.TDModuleId).ToList();
            foreach (var tdm in TeDyInstance.Modules)
            {
                string tmId = tdm.Id;
                if (!mis.Contains(tmId))
                {
                    TDModuleInfo tdModuleInfo = new TDModuleInfo
                    {
                        IsEnabled = false,
                        TDModuleId = tmId
                    };
                    mi.Add(tdModuleInfo);
                }
            }

            _tedyModuleInfosPage = _tedyModuleInfosPage != null ? _tedyModuleInfosPage : new ModuleInfosPage();
            _tedyModuleInfosPage.TeDyConfig = tdConfig;
            _tedyModuleInfosPage.BuildContent();
            Details.Content = _tedyModuleInfosPage;
        }

        private void BtUserSettingClick(object sender, RoutedEventArgs e)
        {
            // Handlers are attached only when the page is created; attaching them on every click
            // would fire theme changes and saves more than once.
            if (_userSettingsPage == null)
            {
                _userSettingsPage = new UserSettingsPage();
                _userSettingsPage.ThemeChanged += UserSettingsPageThemeChanged;
                _userSettingsPage.SaveButtonClick += () => USSave();
            }
            // The current theme is passed in each time so the page's combo box matches the live
            // style.
            _userSettingsPage.Theme = SkinStorage.GetVisualStyle(this);
            _userSettingsPage.BuildContent();
            Details.Content = _userSettingsPage;
        }

        private void UserSettingsPageThemeChanged(string themeName)
        {
            if (SkinStorage.GetVisualStyle(this) != themeName)
                SkinStorage.SetVisualStyle(this, themeName);
        }

        /// <summary>
        /// The settings tab opens on the configuration page.
        /// </summary>
        private void TiSettingsOnLoaded(object sender, RoutedEventArgs e)
        {
            ShowConfig();
        }

        #region Implementation of IUserSettings

        public bool USLoad(XElement xElement)
        {
            // A wrong root returns false and leaves the fields untouched; unknown child elements
            // are ignored.
            if (xElement.Name != "UserSettings") return false;
            foreach (XElement xeUserSetting in xElement.Elements())
            {
                string name = xeUserSetting.Name.ToString();
                switch (name)
                {
                    case "Theme":
                        _themeName = xeUserSetting.Value;
                        break;
                    case "TabSequence":
                        _tabSequence.AddRange(xeUserSetting.Value.Split(CommonUtil.SpaceSemicolumnSplits, StringSplitOptions.RemoveEmptyEntries));
                        break;
                    case "SaveUserSettingsOnExit":
                        bool boolValue = false;
                        // An unparsable value leaves the static flag unchanged.
                        if (CommonUtil.TryParse(xeUserSetting.Value, ref boolValue))
                        {
                            UserSettingsPage.SaveSettingsOnExit = boolValue;
                        }
                        break;
                }
            }
            return true;
        }

        public XElement USSave()
        {
            XElement result = new XElement("UserSettings");
            result.Add(new XElement("Theme", SkinStorage.GetVisualStyle(this)));
            // Tab names are joined with ";", which USLoad splits again with
            // CommonUtil.SpaceSemicolumnSplits.
            result.Add(new XElement("TabSequence", GenericHelper.GetSequence(TcModules.Items.OfType<TabItem>().Select(ti => ti.Name), ";")));
            result.Add(new XElement("SaveUserSettingsOnExit", UserSettingsPage.SaveSettingsOnExit));
            // Uses the same per-user file name that DerivedBuildContent looks for on the next
            // start.
            result.Save(TeDyInstance.Config.UserSettingsDirectory.FullName + "\\" + System.Environment.UserName + ".userSettings");
            return result;
        }

        public bool ApplyUserSettings()
        {
            if (SkinStorage.GetVisualStyle(this) != _themeName)
                SkinStorage.SetVisualStyle(this, _themeName);
            // Saved names come first in saved order, unknown names are skipped, and the remaining
            // tabs follow in their current order; e.g. tabs A,B,C with sequence C;X;A become
            // C,A,B.
            if (_tabSequence.Count > 0)
            {
                var list = TcModules.Items.OfType<TabItem>().ToList();
                TcModules.Items.Clear();
                foreach (string tabName in _tabSequence)
                {
                    var tabItem = list.FirstOrDefault(ti => ti.Name == tabName);
                    if (tabItem != null)
                    {
                        TcModules.Items.Add(tabItem);
                        list.Remove(tabItem);
                    }
                }
                foreach (TabItem tabItem in list)
                {
                    TcModules.Items.Add(tabItem);
                }
            }
            return true;
        }
        #endregion
    }
}
