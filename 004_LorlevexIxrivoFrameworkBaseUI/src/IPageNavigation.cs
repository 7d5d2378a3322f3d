namespace Lorlevex.Ixrivo.Framework.Base.UI
{
    using System.Windows.Controls;
    using System.Collections.Generic;
    
    /// <summary>
    /// Возможность иметь внутреннюю навигацию
    /// </summary>
    public interface IPageNavigation
    {

        /// <summary>
        /// Возвращает коллекцию страниц
        /// </summary>
        IEnumerable<Page> Pages { get; }
    }
}
