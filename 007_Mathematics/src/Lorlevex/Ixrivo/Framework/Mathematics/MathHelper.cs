using System;
using System.Collections.Generic;
using System.Linq;

namespace Lorlevex.Ixrivo.Framework.Mathematics {
    /// <summary>
    /// Various math functions.
    /// </summary>
    public static class MathHelper {
        /// <summary>
        /// Average of equality that allowing an epsilon of error.
        /// </summary>
        /// <param name="x">The X.</param>
        /// <param name="y">The Y.</param>
        /// <param name="epsilon">The epsilon.</param>
        /// <returns>true/false.</returns>
        public static bool AEquals(this double x, double y, double epsilon = 0) {
            // An epsilon of zero means "use the default", so callers cannot ask for an exact
            // comparison this way; a negative epsilon always yields false.
            if (epsilon == 0.0) {
                epsilon = Const.Util.Epsilon;
            }
            return Math.Abs(x - y) <= epsilon;
        }

        /// <summary>
        /// Relative compare of equality that allowing an epsilon of error.
        /// </summary>
        /// <returns>true/false.</returns>
        public static bool REquals(this double x, double y) {
            // Strict less-than scaled by the larger magnitude, so two exact zeros compare as not
            // equal (0 < 0 is false).
            return Math.Abs(x - y) < Const.Util.Epsilon * Math.Max(Math.Abs(x), Math.Abs(y));
        }

        /// <summary>
        /// alpha 正规化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="original"></param>
        /// <param name="func">
        /// 参数一：序列的主键；
        /// 参数二：正规化后的序列的一个值
        /// </param>
        public static bool Normalize<T>(this IEnumerable<KeyValuePair<T, double>> original, Func<T, double, bool> func) {
            List<KeyValuePair<T, double>> items = original.ToList();
            // Empty input or a sum near zero returns false without calling func.
            if (items.Count == 0) {
                return false;
            }
            double sum = items.Sum(kvp => kvp.Value);
            if (AEquals(sum, 0)) {
                return false;
            }
            bool result = true;
            // Every item is passed to func even after one fails; the result is false if any call
            // returned false. E.g. values 2 and 6 give 0.25 and 0.75.
            foreach (KeyValuePair<T, double> item in items) {
                if (!func(item.Key, item.Value / sum)) {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 补齐份额
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="original"></param>
        /// <param name="func">
        /// 参数一：序列的主键；
        /// 参数二：序列的一个值
        /// </param>
        /// <param name="warnStr"></param>
        public static bool AlignParts<T>(this IEnumerable<KeyValuePair<T, double>> original, Func<T, double, bool> func, out string warnStr) {
            warnStr = string.Empty;
            List<KeyValuePair<T, double>> items = original.ToList();
            if (!items.Any()) {
                return false;
            }
            KeyValuePair<T, double> first = items.First();
            // A single item always gets share 1, and the result is false whatever func returns.
            if (items.Count() == 1) {
                func(first.Key, 1);
                return false;
            }
            // rest is one minus the sum of all values but the first. If positive, func is called
            // only for the first key; if negative, all items are rescaled with a warning; if near
            // zero, nothing is called and the result is true.
            double rest = 1 - items.Skip(1).Sum(kvp => kvp.Value);
            if (!AEquals(rest, 0)) {
                if (rest > 0) {
                    return func(first.Key, rest);
                }
                warnStr = "сумма долей элементов превышала единицу и была отнормирована";
                return Normalize(items, func);
            }
            return true;
        }
    }
}
