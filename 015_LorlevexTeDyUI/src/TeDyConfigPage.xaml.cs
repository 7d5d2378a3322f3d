using System;
using System.Windows.Controls;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.UI;
using Lorlevex.TeDy.UI.Properties;

namespace Lorlevex.TeDy.UI
{
    /// <summary>
    /// Interaction logic for TeDyConfigPage.xaml
    /// </summary>
    public partial class TeDyConfigPage
    {
        #region Constructors

        public TeDyConfigPage()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        public TeDyConfig TeDyConfig { get; set; }
        #endregion Properties

        #region Methods

        protected override bool DerivedBuildContent()
        {
            // Without a configuration nothing is filled in, and false is returned.
            if (TeDyConfig == null)
                return false;

            // The other paths are shown relative to this working directory.
            TbTeDyDirectory.Text = Environment.CurrentDirectory;
            TbDbPath.Text = TeDyConfig.DbPath;

            if (TeDyConfig.File != null)
                TbConfigPath.Text = PathHelper.GetRelativePath(TeDyConfig.File, TbTeDyDirectory.Text);

            TbLogDirectory.Text = @".\log";

            if (TeDyConfig.DefaultProjectsDirectory != null)
                TbDefaultProjectsDirectory.Text = PathHelper.GetRelativePath(TeDyConfig.DefaultProjectsDirectory, TbTeDyDirectory.Text);

            if (TeDyConfig.UserSettingsDirectory != null)
                TbUserSettingsDirectory.Text = PathHelper.GetRelativePath(TeDyConfig.UserSettingsDirectory, TbTeDyDirectory.Text);

            //select current language type
            GuiHelper.Select(cbLang, TeDyConfig.Language);
            // Remembers the language the running interface uses. Choosing another language and
            // then switching back to this one clears the restart notice, because no restart is
            // needed. Taken on the first build only: later the saved language may differ from it.
            if (_currentSessionLang == null)
                _currentSessionLang = TeDyConfig.Language;
            return true;
        }

        #endregion

        #region Private

        /// <summary>
        /// Language the running interface uses (saved when the page content was first built)
        /// </summary>
        private string _currentSessionLang;
        private void CbLang_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Null when the selection is cleared or the item is not a ComboBoxItem. Either case is
            // ignored.
            var comboBoxItem = cbLang.SelectedItem as ComboBoxItem;
            if (comboBoxItem != null)
            {
                string selectedLang = comboBoxItem.GetTag<string>();
                // Saves only on a real change, so picking the already saved language writes
                // nothing.
                if (TeDyConfig.Language != selectedLang)
                {
                    TeDyConfig.Language = selectedLang;
                    TeDyConfig.Save();
                    // Compared against the session language, not the saved one. The saved language
                    // already changed on the line above.
                    if (selectedLang != _currentSessionLang)
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.MIPChangeLangMessage, Properties.Resources.MIPWarning, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                        TbReloadApp.Text = Properties.Resources.MIPChangeLangMessage;
                    }
                    else
                    {
                        TbReloadApp.Text = string.Empty;
                    }
                }
            }
        }

        #endregion
    }
}
