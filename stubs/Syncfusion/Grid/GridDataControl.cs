// Stand-in for Syncfusion's GridDataControl (Syncfusion.Grid.Wpf), written from the project's callers:
// a plain WPF DataGrid whose columns come from VisibleColumns (one text column per MappingName).
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Syncfusion.Windows.Controls.Grid
{
    /// <summary>
    /// Столбец таблицы: заголовок и имя свойства строки.
    /// </summary>
    public class GridDataVisibleColumn
    {
        public string HeaderText { get; set; }

        public string MappingName { get; set; }

        public bool IsReadOnly { get; set; }
    }

    /// <summary>
    /// Связь таблиц (в проекте только объявляется в XAML).
    /// </summary>
    public class GridDataRelation : DependencyObject
    {
    }

    /// <summary>
    /// Таблица данных.
    /// </summary>
    public class GridDataControl : DataGrid
    {
        private readonly ObservableCollection<GridDataVisibleColumn> _visibleColumns = new ObservableCollection<GridDataVisibleColumn>();

        private readonly ObservableCollection<GridDataRelation> _relations = new ObservableCollection<GridDataRelation>();

        public GridDataControl()
        {
            AutoGenerateColumns = false;
            _visibleColumns.CollectionChanged += VisibleColumnsChanged;
        }

        public ObservableCollection<GridDataVisibleColumn> VisibleColumns
        {
            get { return _visibleColumns; }
        }

        public ObservableCollection<GridDataRelation> Relations
        {
            get { return _relations; }
        }

        /// <summary>
        /// Kept only: the plain DataGrid has no filter row.
        /// </summary>
        public bool ShowFilters { get; set; }

        private void VisibleColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Columns.Clear();
            foreach (var column in VisibleColumns)
            {
                Columns.Add(new DataGridTextColumn
                {
                    Header = column.HeaderText,
                    Binding = new Binding(column.MappingName),
                    IsReadOnly = column.IsReadOnly
                });
            }
        }
    }
}
