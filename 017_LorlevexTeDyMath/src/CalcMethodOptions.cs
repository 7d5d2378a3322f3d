using Lorlevex.Ixrivo.Framework.Base;

namespace Lorlevex.TeDy.Math
{
    /// <summary>
    /// Параметры метода расчета: группа параметров, сохраняемая вместе с входными данными задачи
    /// и восстанавливаемая через <see cref="ElementGenerator"/>
    /// </summary>
    public class CalcMethodOptions : ParameterGroup
    {
        public CalcMethodOptions(string id, string label = null)
            : base(id, label)
        {
        }
    }
}
