/*
 * Holds a temperature range and a pressure range plus a point count, and commits them as the
 * values other code reads. Edits stay in the two Range controls and in QuantityPointsTmp until
 * Apply validates all of them and copies the T and P point lists and the count into the committed
 * fields. The mode handlers and the PropertyChanged handler keep one rule: turning on range mode
 * for one variable turns it off for the other, and a count above 1 turns it off for both.
 * SerializeToXml writes the current ranges and the committed count; SetDataByXml loads ranges and
 * count into the controls and then runs Apply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Util;
using Lorlevex.TeDy.Base;
using Lorlevex.TDModule.Equilibrium.UI.Properties;

namespace Lorlevex.TDModule.Equilibrium.UI
{
    /// <summary>
    /// Логика взаимодействия для RangesPanel.xaml
    /// </summary>
    public partial class RangesPanel : UserControl, IXmlSerializable, INotifyPropertyChanged
    {
        /// <summary>
        /// The committed values stay null until the first successful Apply, so Temperatures and
        /// Pressures return null before that.
        /// </summary>
        private List<double> _actualTRange;
        private List<double> _actualPRange;
        /// <summary>
        /// The committed count, changed only by Apply; _quantityPointsTmp is the edited value it is
        /// copied from.
        /// </summary>
        private int _actualQuantitiyPoints = 1;
        private int _quantityPointsTmp = 1;
        
        /// <summary>
        /// Raised with this panel as argument only after Apply succeeds, so a handler can read the
        /// new Temperatures, Pressures and QuantityPoints.
        /// </summary>
        public event Action<object> OnApplyClick;

        public IEnumerable<double> Temperatures
        {
            get { return _actualTRange; }
        }

        public IEnumerable<double> Pressures
        {
            get { return _actualPRange; }
        }

        public int QuantityPoints
        {
            get { return _actualQuantitiyPoints; }
        }

        public int QuantityPointsTmp
        {
            get { return _quantityPointsTmp; }
            set
            {
                _quantityPointsTmp = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("QuantityPointsTmp"));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public RangesPanel()
        {
            InitializeComponent();
            // Bindings declared on that element resolve against this panel, where
            // QuantityPointsTmp lives.
            TbQuantityPoinsCount.DataContext = this;

            PropertyChanged += (sender, args) =>
                                   {
                                       // A count above 1 cannot be combined with a range, so both
                                       // variables drop to single-point mode. A count of exactly 1
                                       // changes nothing, and the mode handlers below depend on
                                       // that when they reset it to 1.
                                       if (args.PropertyName == "QuantityPointsTmp" && QuantityPointsTmp > 1)
                                       {
                                           if (TRange != null)
                                           {
                                               TRange.RangeMode = false;
                                           }

                                           if (PRange != null)
                                           {
                                               PRange.RangeMode = false;
                                           }
                                       }
                                   };

        }

        /// <summary>
        /// Проверка корректности н.у.
        /// </summary>
        public bool Validate(out ErrorCollector errorCollector)
        {
            errorCollector = new ErrorCollector();

            ErrorCollector subErrorCollector;

            // This checks pressure before temperature and stops at the first failure. Unlike
            // Apply, it tests the committed QuantityPoints and not the edited one.
            if (!PRange.Validate(out subErrorCollector))
            {
                errorCollector.Add(subErrorCollector.ToString());
                return false;
            }

            if (!TRange.Validate(out subErrorCollector))
            {
                errorCollector.Add(subErrorCollector.ToString());
                return false;
            }

            if (QuantityPoints < 1)
            {
                errorCollector.Add(Properties.Resources.ErrorMessage13);
                return false;
            }

            return true;
        }

        private void TRange_OnModeChanged(bool rMode)
        {
            // Only one variable may be a range: switching T to range mode resets the count to 1
            // and forces P to a single point. The count is set first, and its value of 1 does not
            // trigger the handler in the constructor.
            if (rMode)
            {
                if (PRange != null)
                {
                    QuantityPointsTmp = 1;
                    PRange.RangeMode = false;
                }
            }

            // Showing this image marks changes that are not applied yet; Apply collapses it again.
            // The null checks guard against a named element that is not yet assigned.
            if (ApplyBtnImage != null)
            {
                ApplyBtnImage.Visibility = Visibility.Visible;
            }
        }

        private void PRange_OnModeChanged(bool rMode)
        {
            // Mirrors the T handler: a P range forces T to a single point and the count back to 1.
            if (rMode)
            {
                if (TRange != null)
                {
                    QuantityPointsTmp = 1;
                    TRange.RangeMode = false;
                }
            }

            if (ApplyBtnImage != null)
            {
                ApplyBtnImage.Visibility = Visibility.Visible;
            }
        }

        private void ApplyButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (Apply())
            {
                if (OnApplyClick != null)
                {
                    OnApplyClick(this);
                }
            }
        }

        private bool Apply()
        {
            ErrorCollector error;
            // All three checks run before anything is committed, so a failure shows a message and
            // keeps the previous committed values whole.
            if (!TRange.Validate(out error))
            {
                GuiMessage.Instance.ShowError(error.ToString(), Properties.Resources.ErrorMessage6Title);
                return false;
            }

            if (!PRange.Validate(out error))
            {
                GuiMessage.Instance.ShowError(error.ToString(), Properties.Resources.ErrorMessage6Title);
                return false;
            }

            if (QuantityPointsTmp < 1)
            {
                GuiMessage.Instance.ShowError(Properties.Resources.ErrorMessage14, Properties.Resources.ErrorMessage6Title);
                return false;
            }

            // Both ranges were just validated, so GetPointsRange does not throw here. The three
            // values are committed together.
            _actualTRange = TRange.GetPointsRange();
            _actualPRange = PRange.GetPointsRange();
            _actualQuantitiyPoints = QuantityPointsTmp;

            ApplyBtnImage.Visibility = Visibility.Collapsed;

            return true;
        }

        public XElement SerializeToXml(string options = null, FileInfo fileInfo = null)
        {
            var xInitcondition = new XElement("InitialData");
            var xTemp = new XElement("VariationT");
            var xPress = new XElement("VariationP");
            var xQuantity = new XElement("QuantityPoints");

            double tmin = TRange.Min;
            double tmax = TRange.Max;
            // Outside range mode the step is written as 0. RangeMode is taken from step > 0, not
            // from the control, so RangeMode=true with Step=0 is saved as false.
            double step = TRange.RangeMode ? TRange.Step : 0;
            xTemp.Add(new XAttribute("RangeMode", step > 0));
            // Invariant culture writes 1.5 as "1.5" whatever the user's locale; SetDataByXml
            // parses the same way.
            xTemp.Add(
                new XAttribute("Tmin",
                               tmin.ToString(CultureInfo.InvariantCulture)),
                new XAttribute("Tmax",
                               tmax.ToString(CultureInfo.InvariantCulture)),
                new XAttribute("Step",
                               step.ToString(CultureInfo.InvariantCulture)));

            double pmin = PRange.Min;
            double pmax = PRange.Max;
            double stepP = PRange.RangeMode ? PRange.Step : 0;
            xPress.Add(new XAttribute("RangeMode", stepP > 0));
            // The pressure element uses the attribute names Tmin and Tmax as well, and
            // SetDataByXml reads those same names, so both sides must change together.
            xPress.Add(
                new XAttribute("Tmin",
                               pmin.ToString(CultureInfo.InvariantCulture)),
                new XAttribute("Tmax",
                               pmax.ToString(CultureInfo.InvariantCulture)),
                new XAttribute("Step",
                               stepP.ToString(CultureInfo.InvariantCulture)));

            // The committed count is written, so an edited but unapplied count is not saved.
            xQuantity.Add(new XAttribute("Count", QuantityPoints));

            xInitcondition.Add(xTemp);
            xInitcondition.Add(xPress);
            xInitcondition.Add(xQuantity);

            return xInitcondition;
        }

        public bool SetDataByXml(XElement xElement, FileInfo file = null)
        {
            // An element or attribute that is missing leaves these defaults (0, false), and names
            // that are not recognised are skipped.
            double tmin = 0, tmax = 0, step = 0;
            double pmin = 0, pmax = 0, pstep = 0;
            bool tmode = false, pmode = false;

            int quantity = 0;

            foreach (var el in xElement.Elements())
            {
                switch (el.Name.ToString())
                {
                    case "VariationT":
                        foreach (var @val in el.Attributes())
                        {
                            switch (@val.Name.ToString())
                            {
                                case "RangeMode":
                                    // Any value that fails to parse returns false at once, before
                                    // any control is changed, so a bad file leaves the panel as it
                                    // was.
                                    if (!CommonUtil.TryParse(@val.Value, ref tmode)) return false;
                                    break;
                                case "Tmin":
                                    if (!Double.TryParse(@val.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out tmin)) return false;
                                    break;
                                case "Tmax":
                                    if (!Double.TryParse(@val.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out tmax)) return false;
                                    break;
                                case "Step":
                                    if (!Double.TryParse(@val.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out step)) return false;
                                    break;
                            }
                        }
                        break;
                    case "VariationP":
                        foreach (var @val in el.Attributes())
                        {
                            switch (@val.Name.ToString())
                            {
                                case "RangeMode":
                                    if (!CommonUtil.TryParse(@val.Value, ref pmode)) return false;
                                    break;
                                case "Tmin":
                                    if (!Double.TryParse(@val.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out pmin)) return false;
                                    break;
                                case "Tmax":
                                    if (!Double.TryParse(@val.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out pmax)) return false;
                                    break;
                                case "Step":
                                    if (!Double.TryParse(@val.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out pstep)) return false;
                                    break;
                            }
                        }
                        break;
                    case "QuantityPoints":
                        foreach (var @val in el.Attributes())
                        {
                            var name = @val.Name.ToString();
                            if (Equals(name, "Count"))
                            {
                                if (!Int32.TryParse(@val.Value, out quantity)) return false;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            // Min, Max and Step are set before RangeMode, so the fields already hold their values
            // when the mode switches.
            TRange.Min = tmin;
            TRange.Max = tmax;
            TRange.Step = step;
            TRange.RangeMode = tmode;

            PRange.Min = pmin;
            PRange.Max = pmax;
            PRange.Step = pstep;
            PRange.RangeMode = pmode;

            // A missing, zero or negative count becomes 1. A count above 1 also fires the
            // PropertyChanged handler, which turns off both ranges: a file with RangeMode=true and
            // Count=3 loads with both variables as single points.
            QuantityPointsTmp = quantity > 0 ? quantity : 1;

            // The result is Apply's, so data that fails validation shows an error message, returns
            // false and commits nothing, even though the controls keep the loaded values.
            return Apply();
        }
    }
}
