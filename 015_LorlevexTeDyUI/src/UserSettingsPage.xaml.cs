/*
 * Lets the user choose a theme and the save-on-exit option, and reports them through ThemeChanged
 * and SaveButtonClick, which the host assigns. The save-on-exit flag is static, so all instances
 * share it, and the checkbox handlers write it directly. Theme must be set before BuildContent.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Syncfusion.Windows.Shared;
using Lorlevex.Ixrivo.Framework.Base.UI;
using Lorlevex.TeDy.UI.Properties;

namespace Lorlevex.TeDy.UI
{
    // ReSharper disable once RedundantExtendsListEntry
    public partial class UserSettingsPage : IxrivoUserControl
    {
        public event Action<string> ThemeChanged;
        public Action SaveButtonClick;

        /// <summary>
        /// Static, so MainUserControl reads and writes it without a page instance.
        /// </summary>
        public static bool SaveSettingsOnExit { get; set; }

        public UserSettingsPage()
        {
            InitializeComponent();
            // The combo box is filled from the Skin enum.
            GuiHelper.FillByEnum(CbTheme, Skin.ShinyBlue);
            ChbSaveSettingsOnExit.Checked += ChbSaveSettingsOnExit_OnChecked;
            ChbSaveSettingsOnExit.Unchecked += ChbSaveSettingsOnExit_OnUnchecked;
        }

        public string Theme { get; set; }

        protected override bool DerivedBuildContent()
        {
            // A Theme that is empty or not a Skin name returns false and leaves the combo box and
            // checkbox unchanged.
            if (string.IsNullOrEmpty(Theme)) return false;
            Skin skin;
            if (!Enum.TryParse(Theme, out skin)) return false;
            GuiHelper.Select(CbTheme, skin);
            ChbSaveSettingsOnExit.IsChecked = SaveSettingsOnExit;
            return true;
        }

        private void CbThemeOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The item's text is the theme name the host compares against the current visual
            // style.
            string themeName = ((ComboBoxItem)e.AddedItems[0]).Content.ToString();
            if(ThemeChanged != null)
                ThemeChanged(themeName);
        }


        private void SaveUserSettingsClick(object sender, RoutedEventArgs e)
        {
            if (SaveButtonClick != null)
                SaveButtonClick();
        }

        private static void ChbSaveSettingsOnExit_OnChecked(object sender, RoutedEventArgs e)
        {
            SaveSettingsOnExit = true;
        }

        private static void ChbSaveSettingsOnExit_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SaveSettingsOnExit = false;
        }
    }
}
