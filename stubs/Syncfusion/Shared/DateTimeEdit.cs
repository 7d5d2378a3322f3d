// Stand-in for Syncfusion's DateTimeEdit (Syncfusion.Shared.Wpf), written from the project's callers:
// a plain WPF TextBox showing DateTime in the Pattern of its CultureInfo and parsing it back when the
// box loses focus.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Syncfusion.Windows.Shared
{
    /// <summary>
    /// Шаблон показа даты.
    /// </summary>
    public enum DateTimePattern
    {
        LongDate
    }

    /// <summary>
    /// Поле ввода даты.
    /// </summary>
    public class DateTimeEdit : TextBox
    {
        public static readonly DependencyProperty DateTimeProperty =
            DependencyProperty.Register("DateTime", typeof(DateTime?), typeof(DateTimeEdit),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      (d, e) => ((DateTimeEdit)d).ShowValue()));

        private CultureInfo _cultureInfo = CultureInfo.CurrentCulture;

        public DateTime? DateTime
        {
            get { return (DateTime?)GetValue(DateTimeProperty); }
            set { SetValue(DateTimeProperty, value); }
        }

        public DateTimePattern Pattern { get; set; }

        public CultureInfo CultureInfo
        {
            get { return _cultureInfo; }
            set
            {
                _cultureInfo = value ?? CultureInfo.CurrentCulture;
                ShowValue();
            }
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            System.DateTime value;
            if (System.DateTime.TryParse(Text, _cultureInfo, DateTimeStyles.None, out value))
                DateTime = value;
            ShowValue();
        }

        private void ShowValue()
        {
            // LongDate is the culture's long date pattern ("D").
            Text = DateTime.HasValue ? DateTime.Value.ToString("D", _cultureInfo) : string.Empty;
        }
    }
}
