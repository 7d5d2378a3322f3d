/*
 * Validates text box input as a number, optionally through caller-supplied checks.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Lorlevex.TeDy.Base.UI
{
	/// <summary>
	/// Проверка корректности ввода числа в TextBox
	/// </summary>
	
	public class NumberStringValidator : ValidationRule
	{
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			string str = value as string;
			// A null value always fails, and when AltFunction is set it replaces the numeric check
			// entirely.
			bool r = str != null && (AltFunction == null ? TestStr(str) : AltFunction(str));
			return new ValidationResult(r, ErrContent);
		}

		private bool TestStr(string str)
		{
			// AddFunction must pass first, then the text must parse as a double, or as an int when
			// fractions are off, and must not be negative, so "0" fails when ZeroAcceptable is
			// false.
			return ((AddFunction == null) || AddFunction(str))
			&& (FractionAcceptable
			? (double.TryParse(str, out double r)
			? (ZeroAcceptable ? r >= 0.0 : r > 0.0)
			: false)
			: int.TryParse(str, out int res)
			? (ZeroAcceptable ? res >= 0 : res > 0)
			: false);
		}

		public object ErrContent { get; set; }

		public delegate bool TestStrFunction(string str);
		public TestStrFunction AltFunction { get; set; }
		public TestStrFunction AddFunction { get; set; }

        public bool FractionAcceptable { get; set; } = true;
        public bool ZeroAcceptable { get; set; } = true;
	}
}
