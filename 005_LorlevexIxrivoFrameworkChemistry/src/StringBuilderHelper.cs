using System.Text;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
    public static class StringBuilderHelper
    {
        /// <summary>
        /// Форматированная строка с отступом по уровню вложенности (как в Element.GetTraceString)
        /// </summary>
        public static StringBuilder AppendFormat(this StringBuilder sb, int offset, string format, params object[] args)
        {
            return sb.Append(' ', 2 * offset).AppendFormat(format, args);
        }
    }
}
