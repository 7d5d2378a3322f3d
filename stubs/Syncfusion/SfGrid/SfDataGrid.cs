// Stand-in for Syncfusion's SfDataGrid (Syncfusion.SfGrid.WPF), written from the project's callers:
// a plain read-only WPF DataGrid whose SelectedItems is an ObservableCollection<object> that follows
// the selection.
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Syncfusion.UI.Xaml.Grid
{
    /// <summary>
    /// Таблица данных.
    /// </summary>
    public class SfDataGrid : DataGrid
    {
        private readonly ObservableCollection<object> _selectedItems = new ObservableCollection<object>();

        public SfDataGrid()
        {
            IsReadOnly = true;
        }

        public new ObservableCollection<object> SelectedItems
        {
            get { return _selectedItems; }
        }

        /// <summary>
        /// The stand-in sets up no grouping, so there is no group to expand.
        /// </summary>
        public void ExpandAllGroup()
        {
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            foreach (var item in e.RemovedItems)
                _selectedItems.Remove(item);
            foreach (var item in e.AddedItems)
                if (!_selectedItems.Contains(item))
                    _selectedItems.Add(item);
            base.OnSelectionChanged(e);
        }
    }
}
