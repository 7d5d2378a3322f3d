// Stand-in for Syncfusion's TabControlExt (Syncfusion.Tools.Wpf), written from the project's callers:
// a plain WPF TabControl that also raises SelectedItemChangedEvent with the newly selected TabItemExt.
using System;
using System.Windows.Controls;

namespace Syncfusion.Windows.Tools.Controls
{
    /// <summary>
    /// Обработчик смены выбранной вкладки.
    /// </summary>
    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);

    /// <summary>
    /// Данные о смене выбранной вкладки.
    /// </summary>
    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(TabItemExt newSelectedItem)
        {
            NewSelectedItem = newSelectedItem;
        }

        public TabItemExt NewSelectedItem { get; private set; }
    }

    /// <summary>
    /// Панель вкладок.
    /// </summary>
    public class TabControlExt : TabControl
    {
        public event SelectedItemChangedEventHandler SelectedItemChangedEvent;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // Called for this control's own selection only; nested selectors do not come here.
            var handler = SelectedItemChangedEvent;
            if (handler != null)
                handler(this, new SelectedItemChangedEventArgs(SelectedItem as TabItemExt));
        }
    }
}
