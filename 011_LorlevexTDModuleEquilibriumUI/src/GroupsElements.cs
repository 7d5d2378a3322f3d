namespace Lorlevex.TDModule.Equilibrium.UI
{
    /// <summary>
    /// Перечисление для выделения групп элементов, из которых будут составляться вещества.
    /// </summary>
    public enum GroupsElements
    {
        /// <summary>
        /// Underlying values run 0 to 3 in declaration order; reordering changes them.
        /// </summary>
        S_elements,
        P_elements,
        D_elements,
        F_elements,
    }
}
