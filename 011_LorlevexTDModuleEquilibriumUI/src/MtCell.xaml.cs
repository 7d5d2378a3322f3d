/*
 * Builds one element cell of a table-like grid, typically with a periodic-table look, from the
 * element assigned to ChSource. DerivedBuildContent fills GridCell with the proton number, the ID,
 * a strip coloured by element group and the label. For the cell whose proton count is 1 it also
 * adds H, D and T indicators and shows CheckGrid. The H, D and T check boxes write static fields
 * shared by every cell. Callers must set ChSource and GrElement before the content is built. They
 * must also let the build succeed before calling NotifyScaleChanged, which only changes the text
 * blocks made during the build.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Lorlevex.Ixrivo.Framework.Base.UI;
using Lorlevex.Ixrivo.Framework.Chemistry;

namespace Lorlevex.TDModule.Equilibrium.UI
{
    /// <summary>
    ///     Ячейка таблицы.
    /// </summary>
    public partial class MtCell
    {
        /// <summary>
        /// Th1 and Th2 are shared by all cells: Th1 is the border of the group strip, and Th2 is
        /// the margin around the label.
        /// </summary>
        private static readonly Thickness Th1 = new Thickness(1);
        private static readonly Thickness Th2 = new Thickness(2);

        public System.Windows.Controls.Image ImgAtom;
        private TextBlock _lid;
        private TextBlock _lname;
        private TextBlock _textH;
        private TextBlock _textD;
        private TextBlock _textT;
        private TextBlock _lnum;

        /// <summary>
        /// These fields are static, so every cell shares them. Each holds the selected hydrogen
        /// isotope, or null after its check box is cleared.
        /// </summary>
        public static Ch CkH;
        public static Ch CkD;
        public static Ch CkT;

        #region Construct

        public MtCell()
        {
            // Each new cell resets the shared CkH to Ch.H, which matches the "H" text the hydrogen
            // cell shows at first. CkD and CkT keep whatever value they already had.
            CkH = Ch.H;
            InitializeComponent();
        }

        #endregion

        #region Ch source

        /// <summary>
        ///     Источник строения ячейки.
        /// </summary>
        public Ch ChSource { set; get; }

        public GroupsElements GrElement { set; get; }

        #endregion

        #region IxrivoObject overrides

        /// <summary>
        /// Returns false and adds nothing when ChSource is unset. Otherwise it fills column 1, rows
        /// 0 to 3, with the number, ID, group strip and label, in that order.
        /// </summary>
        protected override Boolean DerivedBuildContent()
        {
            if (ChSource == null)
            {
                return false;
            }

            _lnum = new TextBlock
                    {
                        Text = ChSource.ProtonCount.ToString(CultureInfo.InvariantCulture),
                        HorizontalAlignment = HorizontalAlignment.Right,
                        FontWeight = FontWeights.Bold,
                        FontSize = 14
                    };
            Grid.SetRow(_lnum, 0);
            Grid.SetColumn(_lnum, 1);
            GridCell.Children.Add(_lnum);

            // The cast throws InvalidCastException if ChSource is not a Nucleus.
            _lid = new TextBlock
                   {
                       Text = ((Nucleus)ChSource).ChId.ToString(),
                       FontSize = 24,
                       FontWeight = FontWeights.Bold,
                       HorizontalAlignment = HorizontalAlignment.Center,
                       VerticalAlignment = VerticalAlignment.Center
                   };
            Grid.SetRow(_lid, 1);
            Grid.SetColumn(_lid, 1);
            GridCell.Children.Add(_lid);

            // A 50 by 10 strip whose fill comes from GetBrush for GrElement.
            var rect = new Border
                       {
                           BorderBrush = Brushes.LightGray,
                           BorderThickness = Th1,
                           Width = 50,
                           Height = 10,
                           Background = GetBrush(GrElement),
                       };
            Grid.SetRow(rect, 2);
            Grid.SetColumn(rect, 1);
            GridCell.Children.Add(rect);

            _lname = new TextBlock
                     {
                         Text = ChSource.Label,
                         HorizontalAlignment = HorizontalAlignment.Left,
                         VerticalAlignment = VerticalAlignment.Center,
                         FontSize = 16,
                         Margin = Th2,
                     };
            Grid.SetRow(_lname, 3);
            Grid.SetColumn(_lname, 1);
            GridCell.Children.Add(_lname);

            // The toggle button holds the element in Tag, so handlers attached through
            // AttachHandlers can reach it through the sender.
            toggleButton.Tag = ChSource;

            ToolTip = ChSource.Label;

            // The number text comes from ProtonCount formatted with the invariant culture, so "1"
            // matches a proton count of exactly 1. Only then does the cell get the indicators in
            // column 0, rows 0 to 2, and show the check box panel.
            if (_lnum.Text == "1")
            {
                _textH = new TextBlock
                {
                    Text = "H",
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Center,
                    FontSize = 12,
                };

                _textD = new TextBlock
                {
                    Text = "",
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Center,
                    FontSize = 12,
                };

                _textT = new TextBlock
                {
                    Text = "",
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Center,
                    FontSize = 12,
                };

                Grid.SetRow(_textH, 0);
                Grid.SetColumn(_textH, 0);
                GridCell.Children.Add(_textH);

                Grid.SetRow(_textD, 1);
                Grid.SetColumn(_textD, 0);
                GridCell.Children.Add(_textD);

                Grid.SetRow(_textT, 2);
                Grid.SetColumn(_textT, 0);
                GridCell.Children.Add(_textT);

                CheckGrid.Visibility = Visibility.Visible;
            }

            return true;
        }

        /// <summary>
        /// Maps the S, P, D and F groups to yellow, green, blue and orange-red. Any other value
        /// falls through to White.
        /// </summary>
        internal static Brush GetBrush(GroupsElements groups)
        {
            switch (groups)
            {
                case GroupsElements.S_elements:
                    return Brushes.Yellow;
                case GroupsElements.P_elements:
                    return Brushes.Green;
                    
                case GroupsElements.D_elements:
                    return Brushes.Blue;
                    
                case GroupsElements.F_elements:
                    return Brushes.OrangeRed;
            }

            return Brushes.White;

        }

        /// <summary>
        /// Attach and detach must receive the same delegate instances, because removing a delegate
        /// that was never added does nothing.
        /// </summary>
        internal void AttachHandlers(RoutedEventHandler toggleButtonChecked,
            RoutedEventHandler toggleButtonUnchecked)
        {
            toggleButton.Checked += toggleButtonChecked;
            toggleButton.Unchecked += toggleButtonUnchecked;
        }

        internal void DetachHandlers(RoutedEventHandler toggleButtonChecked,
            RoutedEventHandler toggleButtonUnchecked)
        {

            toggleButton.Checked -= toggleButtonChecked;
            toggleButton.Unchecked -= toggleButtonUnchecked;
        }

        /// <summary>
        /// The three check box handlers write the shared static fields, so a choice made here is
        /// seen by every cell. They use _textH, _textD and _textT, which exist only after the
        /// hydrogen cell has been built. An IsChecked of false or null clears both the text and the
        /// field.
        /// </summary>
        private void _checkH_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as CheckBox).IsChecked == true)
            {
                CkH = Ch.H;
                _textH.Text = "H";
            }
            else
            {
                _textH.Text = null;
                CkH = null;
            }
            
        }

        private void _checkD_OnClick(object sender, RoutedEventArgs e)
        {
            if ((sender as CheckBox).IsChecked == true)
            {
                CkD = Ch.D;
                _textD.Text = "D";
            }
            else
            {
                _textD.Text = null;
                CkD = null;
            }
        }

        private void _checkT_OnClick(object sender, RoutedEventArgs e)
        {
            if ((sender as CheckBox).IsChecked == true)
            {
                CkT = Ch.T;
                _textT.Text = "T";
            }
            else
            {
                _textT.Text = null;
                CkT = null;
            }
        }
        #endregion

        /// <summary>
        /// Only SY decides the layout. For example, SY 0.5 hides the label and number and enlarges
        /// the ID to 36; SY 0.55 or more shows them again at ID size 24. DerivedBuildContent must
        /// have returned true first, since these text blocks are created there.
        /// </summary>
        public void NotifyScaleChanged(double SX, double SY)
        {
            if (SY < 0.55)
            {
                _lname.Visibility = Visibility.Collapsed;
                _lnum.Visibility = Visibility.Collapsed;
                _lid.FontSize = 36;
            }
            else
            {
                _lname.Visibility = Visibility.Visible;
                _lnum.Visibility = Visibility.Visible;
                _lid.FontSize = 24;
            }
        }
    }
}
