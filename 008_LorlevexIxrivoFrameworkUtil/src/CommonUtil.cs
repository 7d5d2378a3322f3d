using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Lorlevex.Ixrivo.Framework.Util
{
    /// <summary>
    /// Общие вспомогательные функции: разбор строковых значений, разделители, работа со строками.
    /// </summary>
    public static class CommonUtil
    {
        /// <summary>
        /// Разделители: пробел и запятая.
        /// </summary>
        public static readonly char[] SpaceCommaSplits = { ' ', ',' };

        /// <summary>
        /// Разделители: пробел и точка с запятой.
        /// </summary>
        public static readonly char[] SpaceSemicolumnSplits = { ' ', ';' };

        /// <summary>
        /// Символы, недопустимые в имени файла.
        /// </summary>
        public static readonly string[] FileNameNotValidChars = { "\\", "/", ":", "*", "?", "\"", "<", ">", "|" };

        /// <summary>
        /// Разбор строки в значение типа <paramref name="type"/> (числа - в инвариантной культуре,
        /// десятичная запятая допускается; перечисления - без учёта регистра; "NULL" или пустая строка
        /// для типа Nullable - null). При неудаче <paramref name="value"/> не меняется.
        /// </summary>
        public static bool TryParse(Type type, string str, ref object value)
        {
            if (type == null || str == null)
                return false;
            if (type == typeof(string))
            {
                value = str;
                return true;
            }
            var underlyingType = Nullable.GetUnderlyingType(type);
            if (underlyingType != null)
            {
                // "NULL" - строка, которой PScalar записывает пустое значение
                if (str.Trim().Length == 0 || str.Trim() == "NULL")
                {
                    value = null;
                    return true;
                }
                type = underlyingType;
            }
            str = str.Trim();
            try
            {
                if (type.IsEnum)
                {
                    value = Enum.Parse(type, str, true);
                    return true;
                }
                if (type == typeof(double) || type == typeof(float) || type == typeof(decimal))
                    str = str.Replace(',', '.');
                var result = TypeDescriptor.GetConverter(type).ConvertFromInvariantString(str);
                if (result == null)
                    return false;
                value = result;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Разбор строки в значение типа <typeparamref name="T"/>; при неудаче <paramref name="value"/> не меняется.
        /// </summary>
        public static bool TryParse<T>(string str, ref T value)
        {
            object result = value;
            if (!TryParse(typeof(T), str, ref result))
                return false;
            value = (T)result;
            return true;
        }

        /// <summary>
        /// Разбор строки в значение типа <typeparamref name="T"/>; при неудаче - <see cref="FormatException"/>.
        /// </summary>
        public static T Parse<T>(this string str)
        {
            var value = default(T);
            if (!TryParse(str, ref value))
                throw new FormatException(str);
            return value;
        }

        /// <summary>
        /// Разбор строки в значение типа <typeparamref name="T"/>; при неудаче - значение по умолчанию.
        /// </summary>
        public static bool TryParseType<T>(string str, out T value)
        {
            value = default(T);
            return TryParse(str, ref value);
        }

        /// <summary>
        /// Преобразует маску со знаками "*" и "?" в регулярное выражение для всей строки.
        /// </summary>
        public static string ConvertWildcardToRegex(string wildcard)
        {
            return "^" + Regex.Escape(wildcard).Replace("\\*", ".*").Replace("\\?", ".") + "$";
        }

        /// <summary>
        /// Удаляет из строки все пробельные символы.
        /// </summary>
        public static string RemoveSpaces(string str)
        {
            return Regex.Replace(str, @"\s+", string.Empty);
        }

        /// <summary>
        /// Удаляет из строки все фрагменты в скобках заданного вида (вместе со скобками),
        /// например "H2O&lt;g&gt;" с '&lt;' даёт "H2O".
        /// </summary>
        /// <param name="str">Строка</param>
        /// <param name="openBrake">Открывающая скобка: '(', '[', '{' или '&lt;'</param>
        public static string RemoveContentInBrakes(string str, char openBrake)
        {
            if (string.IsNullOrEmpty(str))
                return str;
            var closeBrake = openBrake == '(' ? ')' : openBrake == '[' ? ']' : openBrake == '{' ? '}' : '>';
            var sb = new StringBuilder();
            var depth = 0;
            foreach (var ch in str)
            {
                if (ch == openBrake)
                    depth++;
                else if (ch == closeBrake && depth > 0)
                    depth--;
                else if (depth == 0)
                    sb.Append(ch);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Форматирование строки: "{0} [{1}]".FormatWith(a, b).
        /// </summary>
        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
