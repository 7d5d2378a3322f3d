/*
 * Shows a list of strings in a list box and lets the user pick one or cancel. The host sets
 * DataSource, then DerivedBuildContent binds it and preselects the first entry. Pressing select
 * stores the chosen item in SelectedValue before raising SelectButtonClick, so handlers can read
 * it.
 */
using System.Windows;
using System.Windows.Controls;
using Lorlevex.Ixrivo.Framework.Base.UI;

namespace Lorlevex.TeDy.Base.UI
{
    public partial class SelectValueControl : IxrivoUserControl
    {
        public event System.Action SelectButtonClick;
        public event System.Action CancelButtonClick;

        public SelectValueControl()
        {
            InitializeComponent();
        }

        public System.Collections.Generic.IEnumerable<string> DataSource { get; set; }

        public override void ResetToDefaults()
        {
            lbValues.ItemsSource = null;
        }

        /// <summary>
        /// Reports false and leaves the list untouched while DataSource is null.
        /// </summary>
        protected override bool DerivedBuildContent()
        {
            if (DataSource == null)
                return false;
            lbValues.ItemsSource = DataSource;
            lbValues.SelectedIndex = 0;
            return true;
        }

        public string SelectedValue { get; private set; }

        private void SelectButtonOnClick(object sender, RoutedEventArgs e)
        {
            // With no selection the cast yields null, so handlers may see a null SelectedValue.
            SelectedValue = lbValues.SelectedItem as string;
            if (SelectButtonClick != null)
            {
                SelectButtonClick();
            }
        }

        /// <summary>
        /// Cancel leaves SelectedValue as it was from any earlier select.
        /// </summary>
        private void CancelButtonOnClick(object sender, RoutedEventArgs e)
        {
            if (CancelButtonClick != null)
            {
                CancelButtonClick();
            }
        }
    }
}
