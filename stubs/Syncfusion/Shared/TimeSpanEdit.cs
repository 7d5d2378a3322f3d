// Stand-in for Syncfusion's TimeSpanEdit (Syncfusion.Shared.Wpf), written from the project's callers:
// a plain WPF TextBox showing Value in the invariant "d.hh:mm:ss" form and parsing it back when the
// box loses focus (Syncfusion's Format mask is kept but not applied).
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Syncfusion.Windows.Shared
{
    /// <summary>
    /// Поле ввода интервала времени.
    /// </summary>
    public class TimeSpanEdit : TextBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(TimeSpan?), typeof(TimeSpanEdit),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      (d, e) => ((TimeSpanEdit)d).ShowValue()));

        public TimeSpan? Value
        {
            get { return (TimeSpan?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public bool ShowArrowButtons { get; set; }

        public string Format { get; set; }

        public bool IncrementOnScrolling { get; set; }

        public bool AllowNull { get; set; }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            TimeSpan value;
            if (string.IsNullOrWhiteSpace(Text) && AllowNull)
                Value = null;
            else if (TimeSpan.TryParse(Text, CultureInfo.InvariantCulture, out value))
                Value = value;
            ShowValue();
        }

        private void ShowValue()
        {
            Text = Value.HasValue ? Value.Value.ToString("c", CultureInfo.InvariantCulture) : string.Empty;
        }
    }
}
