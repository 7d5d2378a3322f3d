using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Lorlevex.TDModule.Database.UI
{
    /// <summary>
    /// Коллекция пунктов меню заголовка
    /// </summary>
    internal class HeaderMenuItems : ObservableCollection<MenuItem>
    {
    }
}
