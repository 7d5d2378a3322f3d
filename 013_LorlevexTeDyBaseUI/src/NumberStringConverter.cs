/*
 * Formats doubles for display through a composite format string and parses text back to double for
 * WPF bindings.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Lorlevex.TeDy.Base.UI
{
	[ValueConversion(typeof(Double), typeof(String))]
	public class NumberStringConverter : IValueConverter
	{
        private string _fmt = "{0:g3}";

        public string Fmt
        {
            get { return _fmt; }
            set { _fmt = value; }
        }

        /// <summary>
        /// The spec, precision and postfix accessors read fixed positions of the {0:Xn} layout:
        /// with the default "{0:g3}", FmtSpec is 'g', FmtN is 3 and Postfix is empty. Each setter
        /// rebuilds the whole string from the other two getters.
        /// </summary>
        public char FmtSpec
        {
            get { return _fmt[3]; }
            set { _fmt = MakeFormat(value, FmtN, Postfix); }
        }

        public int FmtN
        {
            get
            {
                int res;
                if (int.TryParse(_fmt.Substring(4, 1), out res))
                    return res;
                return 0;
            }
            set
            {
                _fmt = MakeFormat(FmtSpec, value, Postfix);
            }
        }

        public string Postfix
        {
            get { return _fmt.Length <= 6 ? "" : _fmt.Substring(6, _fmt.Length - 6); }
            set { _fmt = MakeFormat(FmtSpec, FmtN, value); }
        }

        private string MakeFormat(char spec, int precision, string postfix)
        {
            return "{0:" + spec + precision + "}" + postfix;
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is double ? string.Format(Fmt, value) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double res;
            // Text that does not parse in the current culture becomes 0 instead of producing a
            // conversion error.
            return double.TryParse(value as string, out res) ? res : 0d;
        }

        #endregion
	}
}
