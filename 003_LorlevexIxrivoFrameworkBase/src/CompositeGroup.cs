namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Группа, имеющая иерархию
    /// 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class CompositeGroup<T> : Composite<CompositeGroup<T>> where T : Element
    {
        /// <summary>
        /// Содержит коллекцию Items
        /// </summary>
        public readonly Group<T> Items = new Group<T>();

        /// <summary>
        /// Конструктор с параметрами.
        /// </summary>
        /// <param name="id">Идектификатор объекта.</param>
        /// <param name="label">Текстовая метка.</param>
        public CompositeGroup(string id = null, string label = null)
            : base(id, label) { }
    }
}
