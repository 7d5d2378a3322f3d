using System;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Содержит методы расширения для enum типов
    /// <remarks> используйте [Flags]</remarks> 
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// Определяет степень двойки
        /// </summary>
        /// <param name="number">число</param>
        /// <returns>true - да,false - нет</returns>
        public static bool IsPowerOfTwo(int number)
        {
            // Clearing the lowest set bit leaves zero only for a single bit. Zero also returns
            // true, so a value of 0 counts as definite.
            return (number & (number - 1)) == 0;
        }
        /// <summary>
        /// Определен ли максимально/minимально точно
        /// </summary>
        /// <typeparam name="T">Тип enum</typeparam>
        /// <param name="enumValue">Значения</param>
        /// <returns>true - да,false - нет</returns>
        public static bool IsDefinite<T>(this T enumValue) where T : struct
        {
            // Boxing then unboxing to int throws InvalidCastException unless the enum's underlying
            // type is int.
            int value = (int)(object)enumValue;
            return IsPowerOfTwo(value);
        }
        /// <summary>
        /// Совместимо ли значения
        /// </summary>
        /// <typeparam name="T">Тип enum</typeparam>
        /// <param name="checking">Проверяемое значение</param>
        /// <param name="origin">Оригинальное значение</param>
        /// <returns>true - да,false - нет</returns>
        public static bool IsCompatibleWith<T>(this T checking, T origin) where T : struct
        {
            int valueOrigin = (int)(object)origin;
            // An origin of 0 acts as a wildcard and matches any value.
            if (valueOrigin == 0)
                return true;
            int valueChecking = (int)(object)checking;
            // Otherwise only exact equality counts; overlapping flags do not.
            return valueOrigin == valueChecking;
        }
        /// <summary>
        /// Возвращает строковое значение типа enum
        /// </summary>
        /// <typeparam name="T">Тип enum</typeparam>
        /// <param name="enumValue">Значение</param>
        /// <param name="useUndefinedFlag">Использовать как базовое понятие - "Undefined", а не "Any"</param>
        /// <returns>Строковое значение типа enum</returns>
        public static string ToStr<T>(this T enumValue, bool useUndefinedFlag = true) where T : struct
        {
            // For a [Flags] value ToString joins names with ", ", so combined names like "Any, X"
            // become "X".
            var value = enumValue.ToString();
            if (!string.IsNullOrEmpty(value))
                value = value.Replace("Any, ", string.Empty);

            if (!string.IsNullOrEmpty(value))
                value = value.Replace("Undefined, ", string.Empty);

            // A value that was only "Any" or "Undefined" is not removed by the replaces above; the
            // fallback applies only when nothing is left.
            if (string.IsNullOrEmpty(value))
                value = useUndefinedFlag ? "Undefined" : "Any";

            return value;
        }
    }
}
