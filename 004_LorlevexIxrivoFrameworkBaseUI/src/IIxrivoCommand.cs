namespace Lorlevex.Ixrivo.Framework.Base.UI
{
    using System.Windows;

    /// <summary>
    /// Интерфейс команд из ленты
    /// </summary>
    public interface IIxrivoCommand : IId
    {
        /// <summary>
        /// Возвращает визуальный компонент, в котором вызывается метод Execute
        /// </summary>
        FrameworkElement FrameworkElement { get; }

        /// <summary>
        /// Выполняет команду
        /// </summary>
        /// <returns>Возвращает true, если все базовые условия, для выполнения команды выполняется 
        /// (т.е. CanExecuteBase=true), и команда выполнена, иначе, false</returns>
        bool Execute();

        /// <summary>
        /// Возвращает true, если все базовые условия выполнены для выполнения команды
        /// </summary>         
        bool CanExecute { get;}
    }
}
