/*
 * Shows the application's module list in a grid and lets the user edit and save the selected
 * module's configuration. DerivedBuildContent fills the grid and selects the first row, which
 * raises DataGrid_OnSelectionChanged. That handler loads the module's config from its XML file, or
 * creates one for a calculation module, and passes it to ConfigViewer. A module's
 * ProjectsDirectories list is edited through lbTaskPaths. The add and delete handlers change the
 * same PVector the config holds and set _moduleConfigIsChanged, so leaving the row prompts to save
 * and the Save button writes the config, then TeDyConfig.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.UI;
using Lorlevex.TeDy.Base.UI;

namespace Lorlevex.TeDy.UI
{
    public partial class ModuleInfosPage : IxrivoUserControl
    {
        public ModuleInfosPage()
        {
            InitializeComponent();

            ParameterViewer.WidthLimit = 500;
            // Hides the ProjectsDirectories parameter from the generic viewer, because the
            // lbTaskPaths list edits it below.
            ConfigViewer.Filter =
                p => p.Id != "ProjectsDirectories";
        }
        /// <summary>
        /// Must be assigned before the content is built; while it is null, DerivedBuildContent
        /// returns false and nothing is shown.
        /// </summary>
        public TeDyConfig TeDyConfig
        {
            get; set;
        }

        #region --------------------Build --------------------

        /// <summary>
        /// Set only by AddPath and DeletePath, and cleared by SaveModuleConfig or when the save
        /// prompt is declined. Editing in ConfigViewer or adding the default directory on load does
        /// not set it.
        /// </summary>
        bool _moduleConfigIsChanged = false;
        /// <summary>
        /// The same list object held inside _selectedConfig, so adding or deleting paths changes
        /// the config that is later serialized.
        /// </summary>
        PVector<string> _projectsDirectories = null;

        /// <summary>
        /// Config of the row currently shown, the one the save prompt and Save button write out.
        /// </summary>
        TDModuleConfig _selectedConfig = null;
        protected override bool DerivedBuildContent()
        {
            if (TeDyConfig == null)
            {
                return false;
            }
            // A ToList copy is bound, so entries added to ModuleInfos later do not appear until
            // the content is built again.
            DataGrid.ItemsSource = TeDyConfig.ModuleInfos.ToList();
            DataGrid.SelectedIndex = 0;
            // Info: 这句代码会引发 DataGrid.SelectionChanged 事件
            //       用以触发加载配置信息
            //       请勿删除！
            return true;
        }

        private void DataGrid_OnSelectionChanged(object sender,
            SelectionChangedEventArgs e)
        {
            #region  添加或更改路径时，弹框提示是否保存
            // This must run before _selectedConfig is replaced below, since _selectedConfig still
            // holds the config of the row being left.
            if (e.RemovedItems.Count > 0 && _moduleConfigIsChanged)
            {
                TDModuleInfo removedModuleInfo = (TDModuleInfo) e.RemovedItems[0];
                var rlt =
                    MessageBox.Show(
                        string.Format(
                        Properties.Resources.MIPWarningMessage,
                        removedModuleInfo.TDModuleId),
                        Properties.Resources.MIPWarning, MessageBoxButton.YesNo,
                        MessageBoxImage.Warning);
                if (rlt == MessageBoxResult.Yes)
                {
                    SaveModuleConfig(_selectedConfig, removedModuleInfo);
                }
                else
                {
                    // Declining only clears the flag; the edited list stays in the old config
                    // object, which is then dropped when the new row loads.
                    _moduleConfigIsChanged = false;
                }
            }
            #endregion  添加或更改路径时，弹框提示是否保存
            #region  选择模块时，迁移数据

            var moduleInfo = DataGrid.SelectedItem as TDModuleInfo;
            if (moduleInfo != null)
            {
                TDModuleConfig config = null;
                // Three cases: a configured path must point to an existing file, a calculation
                // module without a path gets a newly created config, and any other module just
                // gets an empty viewer.
                if (!string.IsNullOrEmpty(moduleInfo.ConfigPath))
                {
                    if (!File.Exists(moduleInfo.ConfigPath))
                    {
                        MessageBox.Show(
                            string.Format(
                                Properties.Resources.MIPErrorMessage,
                                moduleInfo.TDModuleId, moduleInfo.ConfigPath),
                            Properties.Resources.MIPError, MessageBoxButton.OK,
                            MessageBoxImage.Error);
                        _selectedConfig = null;
                        ConfigViewer.ResetToDefaults();
                        GridProjectsDirectories.Visibility =
                            Visibility.Collapsed;
                        return;
                    }
                    else
                    {
                        var xml = XElement.Load(moduleInfo.ConfigPath);
                        // Calculation modules are parsed into the CalcTDModuleConfig subtype;
                        // other modules use the base type.
                        config = moduleInfo.IsCalcModule
                            ? new CalcTDModuleConfig(xml)
                            : new TDModuleConfig(xml);
                    }
                }
                else if (moduleInfo.IsCalcModule)
                {
                    config = TDModuleConfig.Create(moduleInfo);
                }
                else
                {
                    ConfigViewer.ResetToDefaults();
                    GridProjectsDirectories.Visibility = Visibility.Collapsed;
                }

                if (config != null)
                {
                    var projectsDirectories = config["ProjectsDirectories"]
                        as PVector<string>;
                    if (projectsDirectories != null)
                    {
                        // Example: with DefaultProjectsDirectory as D:\Projects and module id M1,
                        // D:\Projects\M1 is appended if the list lacks it. The path is built from
                        // the DirectoryInfo's string form, and nothing checks that the subfolder
                        // exists.
                        var defaultProjectsDirectory = TeDyConfig.DefaultProjectsDirectory;
                        if (defaultProjectsDirectory != null
                            && defaultProjectsDirectory.Exists)
                        {
                            var defaultDirPath = string.Format(
                                @"{0}\{1}", defaultProjectsDirectory,
                                moduleInfo.TDModuleId);
                            if (!projectsDirectories.Contains(defaultDirPath))
                            {
                                projectsDirectories.Add(defaultDirPath);
                            }
                        }
                        FillListBox(lbTaskPaths, projectsDirectories);
                        GridProjectsDirectories.Visibility = Visibility.Visible;
                        // Kept only when the config has the list; the add and delete buttons do
                        // nothing while this is null.
                        _projectsDirectories = projectsDirectories;
                    }
                    else
                    {
                        GridProjectsDirectories.Visibility = Visibility.Collapsed;
                    }
                    _selectedConfig = config;
                    ConfigViewer.Source = config;
                    ConfigViewer.BuildContent();
                }
            }
            else
            {
                ConfigViewer.ResetToDefaults();
                GridProjectsDirectories.Visibility = Visibility.Collapsed;
            }

            #endregion  选择模块时，迁移数据
        }

        private void BtTaskPathsAddClick(object sender, RoutedEventArgs e)
        {
            if (_projectsDirectories != null)
            {
                AddPath(lbTaskPaths, _projectsDirectories);
            }
        }

        private void BtTaskPathsDelClick(object sender, RoutedEventArgs e)
        {
            if (_projectsDirectories != null)
            {
                DeletePath(lbTaskPaths, _projectsDirectories);
            }
        }

        private static void FillListBox(ListBox listBox, 
            IEnumerable<string> dirPaths)
        {
            // Tag keeps the full path for comparison and removal, while Content shows it relative
            // to the current working directory.
            listBox.Items.Clear();
            foreach (var dirPath in dirPaths)
            {
                var relativePath = PathHelper.GetRelativePath(dirPath,
                    Environment.CurrentDirectory);
                listBox.Items.Add(new ListBoxItem() { Content = relativePath, Tag = dirPath });
            }
            // Preselecting the first entry lets Delete act without a click.
            listBox.SelectedIndex = 0;
        }

        #endregion --------------------Build --------------------

#region --------------------Path  Add & Delete --------------------

        private void AddPath(ListBox listBox, PVector<string> dirList)
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            // Opens the folder dialog at the default projects directory when one is configured.
            if (TeDyConfig.DefaultProjectsDirectory!=null)
            {
                dialog.SelectedPath = TeDyConfig.DefaultProjectsDirectory.FullName;
            }
            var result = dialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                var dirPath = dialog.SelectedPath;
                // Duplicates are found by ordinal, case-sensitive comparison with each item's
                // full-path Tag.
                var isContain = false;
                foreach (var item in listBox.Items)
                {
                    var lbItem = item as ListBoxItem;
                    if (lbItem!=null)
                    {
                        var itemPath = (string)lbItem.Tag;
                        if (itemPath.Equals(dirPath))
                        {
                            isContain = true;
                            break;
                        }
                    }
                }
                if (isContain)
                {
                    MessageBox.Show(
                        Properties.Resources.MIPErrorMessage1,
                        Properties.Resources.MIPError,
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                else
                {
                    // Entries added here show the full path as picked, not the relative form
                    // FillListBox uses.
                    listBox.Items.Add(new ListBoxItem() { Tag = dirPath, Content = dirPath });
                    dirList.Add(dirPath);
                    this._moduleConfigIsChanged = true;
                }
            }
        }

        private void DeletePath(ListBox listBox, PVector<string> dirList)
        {
            var selectItem = listBox.SelectedItem as ListBoxItem;
            if (selectItem == null)
            {
                return;
            }
            var previousDirPath = selectItem.Tag as string;
            if (previousDirPath != null)
            {
                // At least one directory must remain; deleting the last entry shows an error and
                // keeps it.
                if (listBox.Items.Count > 1)
                {
                    listBox.Items.Remove(selectItem);
                    dirList.Remove(previousDirPath);
                    this._moduleConfigIsChanged = true;
                }
                else
                {
                    MessageBox.Show(
                        Properties.Resources.MIPErrorMessage2,
                        Properties.Resources.MIPError,
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        #endregion --------------------Path Add  & Delete --------------------

        #region --------------------SaveButtonClick --------------------

        private void SaveButtonClick(object sender, RoutedEventArgs e)
        {
            if (TeDyConfig != null)
            {
                // The module config is written first, so a ConfigPath chosen in its save dialog is
                // already set on the module info when TeDyConfig.Save runs.
                SaveModuleConfig(_selectedConfig,
                    DataGrid.SelectedItem as TDModuleInfo);
                TeDyConfig.Save();
                MessageBox.Show(
                    Properties.Resources.MIPSettingsSaveMessage,
                    Properties.Resources.MIPInfos,
                    MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void SaveModuleConfig(TDModuleConfig moduleConfig,
            TDModuleInfo moduleInfo)
        {
            // With no loaded config or no selected row there is nothing to write, but the flag is
            // still cleared so no prompt follows.
            if (moduleConfig == null || moduleInfo == null)
            {
                this._moduleConfigIsChanged = false;
                return;
            }
            if (!string.IsNullOrEmpty(moduleInfo.ConfigPath))
            {
                moduleConfig.SerializeToXml().Save(moduleInfo.ConfigPath);
            }
            else if (moduleInfo.IsCalcModule)
            {
                // A calculation module created without a file asks for a location. The default is
                // ModulesDirectory with a .cfg extension added.
                var saveFileDialog = new System.Windows.Forms.SaveFileDialog()
                {
                    DefaultExt = "cfg",
                    InitialDirectory = TeDyConfig.ModulesDirectory,
                    AddExtension = true,
                };
                var rlt = saveFileDialog.ShowDialog();
                if (rlt == System.Windows.Forms.DialogResult.OK)
                {
                    // Recording the chosen path makes the next selection of this row load the file
                    // instead of creating a new config.
                    moduleInfo.ConfigPath = saveFileDialog.FileName;
                    moduleConfig.SerializeToXml().Save(saveFileDialog.FileName);
                }
            }
            // Also cleared when the save dialog is cancelled, so the unsaved edits will not be
            // prompted for again.
            this._moduleConfigIsChanged = false;
        }
        #endregion --------------------SaveButtonClick --------------------
    }
}
