/*
 * Provides an input for one variable that is either a single point or a Min–Max–Step range, and
 * turns it into a list of values. The constructor binds the labels, the three text boxes and the
 * check box to this control's own properties, so the properties are the state and the controls
 * mirror them. Checked and Unchecked switch the layout between the two modes, set RangeMode and
 * raise ModeChanged so a host can react. Validate checks the range only in range mode, and
 * GetPointsRange calls it before it builds the points.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Lorlevex.TeDy.Base;
using Lorlevex.TeDy.Math;
using Lorlevex.TDModule.Equilibrium.UI.Properties;

namespace Lorlevex.TDModule.Equilibrium.UI
{
    /// <summary>
    /// Логика взаимодействия для Range.xaml
    /// </summary>
    public partial class Range : UserControl, INotifyPropertyChanged
    {
        public Range()
        {
            InitializeComponent();
            // TbMin starts on SinglePointLabel because the control starts in single-point mode;
            // Checked and Unchecked rebind it later. PropertyChanged as the trigger matters only
            // for the two-way bindings below.
            TbMin.SetBinding(TextBlock.TextProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath("SinglePointLabel"),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            TbMax.SetBinding(TextBlock.TextProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath("MaxLabel"),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            TbStep.SetBinding(TextBlock.TextProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath("StepLabel"),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            ChbRangeMode.SetBinding(ContentProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath("RangeModeLabel"),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            // TextBox.Text binds two-way by default, so each keystroke writes back to Min; text
            // that fails to convert to double leaves Min at its last good value.
            TbMinV.SetBinding(TextBox.TextProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath("Min"),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            TbMaxV.SetBinding(TextBox.TextProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath("Max"),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            TbStepV.SetBinding(TextBox.TextProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath("Step"),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            // IsChecked binds two-way by default, so setting RangeMode in code also moves the
            // check box, and ticking the box writes RangeMode.
            ChbRangeMode.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath("RangeMode"),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
        }

        private void Checked(object sender, RoutedEventArgs e)
        {
            // In range mode the first field becomes the lower bound, so its caption changes from
            // the single-point label to MinLabel.
            TbMin.SetBinding(TextBlock.TextProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath("MinLabel"),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            TbMax.Visibility = TbMaxV.Visibility =
                TbStep.Visibility = TbStepV.Visibility = Visibility.Visible;

            // RangeMode is set before ModeChanged is raised, so handlers already read the new mode
            // from this control.
            RangeMode = true;

            if (ModeChanged != null)
            {
                ModeChanged(true);
            }
        }

        private void Unchecked(object sender, RoutedEventArgs e)
        {
            TbMin.SetBinding(TextBlock.TextProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath("SinglePointLabel"),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            // Collapsed rather than Hidden removes the Max and Step rows from layout, so the
            // control shrinks in single-point mode.
            TbMax.Visibility =
                TbMaxV.Visibility =
                TbStep.Visibility =
                TbStepV.Visibility = Visibility.Collapsed;

            RangeMode = false;

            if (ModeChanged != null)
            {
                ModeChanged(false);
            }
        }

        private bool _rangeMode;
        private double _min;
        private double _max;
        private double _step;
        private string _singlePointLabel;
        private string _minLabel;
        private string _maxLabel;
        private string _stepLabel;
        private string _rangeModeLabel;

        /// <summary>
        /// Raised with the new mode after the layout and RangeMode are updated; the host uses it to
        /// react to a mode switch.
        /// </summary>
        public event Action<bool> ModeChanged;
        
        public bool RangeMode
        {
            get { return _rangeMode; }
            set
            {
                _rangeMode = value;
                OnPropertyChanged("RangeMode");
            }
        }

        public double Min
        {
            get { return _min; }
            set
            {
                _min = value;
                OnPropertyChanged("Min");
            }
        }

        public double Max
        {
            get { return _max; }
            set
            {
                _max = value;
                OnPropertyChanged("Max");
            }
        }

        public double Step
        {
            get { return _step; }
            set
            {
                _step = value;
                OnPropertyChanged("Step");
            }
        }

        public string SinglePointLabel
        {
            get { return _singlePointLabel; }
            set
            {
                _singlePointLabel = value;
                OnPropertyChanged("SinglePointLabel");
            }
        }
        public string MinLabel
        {
            get { return _minLabel; }
            set
            {
                _minLabel = value;
                OnPropertyChanged("MinLabel");
            }
        }
        public string MaxLabel
        {
            get { return _maxLabel; }
            set
            {
                _maxLabel = value;
                OnPropertyChanged("MaxLabel");
            }
        }
        public string StepLabel
        {
            get { return _stepLabel; }
            set
            {
                _stepLabel = value;
                OnPropertyChanged("StepLabel");
            }
        }
        public string RangeModeLabel
        {
            get { return _rangeModeLabel; }
            set
            {
                _rangeModeLabel = value;
                OnPropertyChanged("RangeModeLabel");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers are copied to a local before the null check, so one that unsubscribes at that
        /// moment causes no null call.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Проверка корректности н.у.
        /// </summary>
        public bool Validate(out ErrorCollector errorCollector)
        {
            // A new collector is made on each call, so errors from earlier calls never carry over.
            errorCollector = new ErrorCollector();

            // Each check applies only in range mode; a single point is always valid. Example:
            // Min=10, Max=5, Step=1 fails twice, for max < min and for 5−10 = −5 < 1.
            if (Max < Min && RangeMode)
            {
                errorCollector.Add("max < min");
            }

            if (Step <= 0 && RangeMode)
            {
                errorCollector.Add("step <= 0");
            }

            // This requires room for at least one full step: Min=10, Max=15, Step=10 fails because
            // 5 < 10, even though Max ≥ Min.
            if (Max - Min < Step && RangeMode)
            {
                errorCollector.Add("max - min < step");
            }

            return errorCollector.IsEmpty;
        }

        public List<double> GetPointsRange()
        {
            if (RangeMode)
            {
                ErrorCollector error;
                if (!Validate(out error))
                {
                    // The exception text joins the collected errors; callers that validate first
                    // never reach this throw.
                    throw new Exception(error.ToString());
                }

                return Utils.GetPointsRange(Min, Max, Step, true);
            }
            // In single-point mode Max and Step are ignored and the list holds only Min.
            return new List<double>() { Min };
        }
    }
}
