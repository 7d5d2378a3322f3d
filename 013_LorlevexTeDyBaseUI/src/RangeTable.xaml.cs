/*
 * Wraps a DataGrid of RangeTableRow objects whose columns and context-menu items are shown or
 * hidden through boolean properties tied to fixed positions. Assigning DataSource binds the grid
 * to the collection and subscribes to its changes; every change recomputes each row's W1, W2 and
 * W3 widths from the overall Start-to-Finish span. The copy and delete actions change the
 * collection directly and then report the affected rows through CopyToEvent and DeleteEvent.
 * Extrapolation and the database jump only pass the selected rows to ExtrapolationEvent and
 * GoToDB. The constructor attaches number validation to the quantity and coefficient columns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.UI;
using System.Collections;
using Lorlevex.TeDy.Base.UI.Properties;

namespace Lorlevex.TeDy.Base.UI
{
  /// <summary>
  /// Interaction logic for RangeTable.xaml
  /// </summary>
  public partial class RangeTable: IxrivoUserControl
  {
    #region .  PrivateFields .

    /// <summary>
    /// Null until DataSource is assigned; the menu handlers read and change this collection
    /// directly.
    /// </summary>
    private ObservableCollection<RangeTableRow> _dataSource;

    #endregion

    #region .  Constructors  .

    public RangeTable()
    {
      InitializeComponent();
      // Columns 5 to 7 accept zero and fractions; column 8 accepts fractions but rejects zero.
      // Each cast requires these columns to be DataGridTextColumn objects whose Binding is a
      // Binding, otherwise the constructor throws an InvalidCastException.
      var validationRuleForValuesWithZeroAndWithFraction = new NumberStringValidator()
      {
        FractionAcceptable = true,
        ZeroAcceptable = true,
        ErrContent = Properties.Resources.RangeTableError1
      };
      var validationRuleForValuesWithoutZeroAndWithFraction = new NumberStringValidator()
                                                             {
                                                               FractionAcceptable = true,
                                                               ZeroAcceptable = false,
                                                               ErrContent = Properties.Resources.RangeTableError
                                                             };

      ((Binding)((DataGridTextColumn)Table.Columns[5]).Binding).ValidationRules.Add(validationRuleForValuesWithZeroAndWithFraction);
      ((Binding)((DataGridTextColumn)Table.Columns[6]).Binding).ValidationRules.Add(validationRuleForValuesWithZeroAndWithFraction);
      ((Binding)((DataGridTextColumn)Table.Columns[7]).Binding).ValidationRules.Add(validationRuleForValuesWithZeroAndWithFraction);
      ((Binding)((DataGridTextColumn)Table.Columns[8]).Binding).ValidationRules.Add(validationRuleForValuesWithoutZeroAndWithFraction);
    }

    #endregion

    #region .  Properties  .

    public DataGrid Grid
    {
      get { return Table; }
    }

    /// <summary>
    /// Copy old rows (KEY) to new rows (VALUE)
    /// </summary>
    public event Action<Dictionary<RangeTableRow, RangeTableRow>> CopyToEvent;

    public event Action<List<RangeTableRow>> DeleteEvent;

    /// <summary>
    /// Raised with the selected rows; the table itself changes nothing for this action.
    /// </summary>
    public event Action<IEnumerable<RangeTableRow>> GoToDB;

    /// <summary>
    /// The handler returns true when it has changed rows, and that makes the table recompute the
    /// widths.
    /// </summary>
    public event Func<IEnumerable<RangeTableRow>, bool> ExtrapolationEvent;

    /// <summary>
    /// Each Show property is tied to one fixed column index from 0 to 10, so reordering the grid's
    /// columns changes what these properties toggle; a hidden column is Collapsed and takes no
    /// space.
    /// </summary>
    public bool ShowFormulaColumn
    {
      get { return Table.Columns[0].Visibility == Visibility.Visible; }
      set { Table.Columns[0].Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
    }

    public bool ShowPhaseColumn
    {
      get { return Table.Columns[1].Visibility == Visibility.Visible; }
      set { Table.Columns[1].Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
    }

    public bool ShowPhaseGroupColumn
    {
      get { return Table.Columns[2].Visibility == Visibility.Visible; }
      set { Table.Columns[2].Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
    }

    public bool ShowTminColumn
    {
      get { return Table.Columns[3].Visibility == Visibility.Visible; }
      set { Table.Columns[3].Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
    }

    public bool ShowTmaxColumn
    {
      get { return Table.Columns[4].Visibility == Visibility.Visible; }
      set { Table.Columns[4].Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
    }

    public bool ShowQantityColumn
    {
      get { return Table.Columns[5].Visibility == Visibility.Visible; }
      set { Table.Columns[5].Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
    }

    public bool ShowQminColumn
    {
      get { return Table.Columns[6].Visibility == Visibility.Visible; }
      set { Table.Columns[6].Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
    }

    public bool ShowQmaxColumn
    {
      get { return Table.Columns[7].Visibility == Visibility.Visible; }
      set { Table.Columns[7].Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
    }

    public bool ShowCoefsActColumn
    {
      get { return Table.Columns[8].Visibility == Visibility.Visible; }
      set { Table.Columns[8].Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
    }

    public bool ShowLitSourceColumn
    {
      get { return Table.Columns[9].Visibility == Visibility.Visible; }
      set { Table.Columns[9].Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
    }

    public bool ShowRangeColumn
    {
      get { return Table.Columns[10].Visibility == Visibility.Visible; }
      set { Table.Columns[10].Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
    }

    /// <summary>
    /// The four context-menu items are shown and hidden the same way as the columns.
    /// </summary>
    public bool ShowCopyMenu
    {
      get { return MenuItemCopy.Visibility == Visibility.Visible; }
      set { MenuItemCopy.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
    }

    public bool ShowDeleteMenu
    {
      get { return MenuItemDelete.Visibility == Visibility.Visible; }
      set { MenuItemDelete.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
    }

    public bool ShowExtrapolateMenu
    {
      get { return MenuItemExtrapolate.Visibility == Visibility.Visible; }
      set { MenuItemExtrapolate.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
    }

    public bool ShowDetailsMenu
    {
      get { return MenuItemDetails.Visibility == Visibility.Visible; }
      set { MenuItemDetails.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
    }

    public ObservableCollection<RangeTableRow> DataSource
    {
      get { return _dataSource; }
      set
      {
        _dataSource = value;
        // Widths are computed before binding so the grid shows them at once. The handler is
        // removed before it is added, which keeps a single subscription when the same collection
        // is assigned again.
        UpdateWeights();
        Table.ItemsSource = _dataSource;
        _dataSource.CollectionChanged -= DataSourceOnCollectionChanged;
        _dataSource.CollectionChanged += DataSourceOnCollectionChanged;
      }
    }

    /// <summary>
    /// Any change to the collection, whether add, remove, move, replace or reset, triggers a full
    /// recompute over all rows.
    /// </summary>
    private void DataSourceOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
    {
      UpdateWeights();
    }

    #endregion

    #region .  Internal methods  .

    protected override bool DerivedBuildContent()
    {
      // Rebinds the grid to whatever collection is current and always reports success.
      Table.ItemsSource = _dataSource;
      return true;
    }

    /// <summary>
    /// Splits each row into three star widths across the span from the smallest Start to the
    /// largest Finish: the part before the row, the row itself, and the part after it. With rows
    /// 100–300 and 200–500, min is 100 and max is 500, so the first row gets 0*, 200*, 200* and the
    /// second gets 100*, 300*, 0*. Null or empty data leaves the widths as they were. Each row
    /// needs Finish not below Start, because GridLength does not accept negative values.
    /// </summary>
    private void UpdateWeights()
    {
      if (_dataSource == null || _dataSource.Count == 0)
        return;
      var min = _dataSource.Min(t => t.Start);
      var max = _dataSource.Max(t => t.Finish);
      foreach (var row in _dataSource)
      {
        row.W1 = new GridLength(row.Start - min, GridUnitType.Star);
        row.W2 = new GridLength(row.Finish - row.Start, GridUnitType.Star);
        row.W3 = new GridLength(max - row.Finish, GridUnitType.Star);
      }
    }

    #endregion

    #region .  Events handlers  .

    /// <summary>
    /// Copies each selected row's values, except Child and the widths, into a new row; Tag is
    /// shared by reference, not cloned.
    /// </summary>
    private void CopyClick(object sender, RoutedEventArgs e)
    {
      if (Table.SelectedItems.Count == 0)
        return;
      var selectedRows = Table.SelectedItems.Cast<RangeTableRow>().ToList();
      var resultDict = new Dictionary<RangeTableRow, RangeTableRow>();
      foreach (var selectedRow in selectedRows)
      {
        // New Ids follow the current highest Id. With a maximum of 10 and three selected rows they
        // are 11, 12 and 13, because no copy is added before the loop ends and resultDict.Count
        // grows by one per row.
        var newRow = new RangeTableRow
        {
          Start = selectedRow.Start,
          Finish = selectedRow.Finish,
          LitSource = selectedRow.LitSource,
          Name = selectedRow.Name,
          Phase = selectedRow.Phase,
          PhaseGroup = selectedRow.PhaseGroup,
          QuantityMin = selectedRow.QuantityMin,
          QuantityMax = selectedRow.QuantityMax,
          CoefsActivity = selectedRow.CoefsActivity,
          Id = _dataSource.Max(d => d.Id) + 1 + resultDict.Count,
          Tag = selectedRow.Tag
        };
        resultDict.Add(selectedRow, newRow);
      }
      // Each Add also triggers UpdateWeights through the collection handler.
      foreach (var newRow in resultDict.Values)
      {
        _dataSource.Add(newRow);
      }
      UpdateWeights();
      if (CopyToEvent != null)
        CopyToEvent(resultDict);
    }

    private void DeleteClick(object sender, RoutedEventArgs e)
    {
      if (Table.SelectedItems.Count == 0)
        return;
      // The selection is copied to a list first, because removing rows from the bound collection
      // changes Table.SelectedItems while it would still be enumerated.
      var selectedRows = Table.SelectedItems.Cast<RangeTableRow>().ToList();
      foreach (var selectedRow in selectedRows)
      {
        // Widths are recomputed by the collection handler on each removal.
        _dataSource.Remove(selectedRow);
      }
      if (DeleteEvent != null)
        DeleteEvent(selectedRows);
      // Focus returns to the grid so that later key presses, Delete included, reach
      // Table_OnPreviewKeyDown.
      Table.Focus();
    }

    private void ExtrapolationClick(object sender, RoutedEventArgs e)
    {
      var selectedRows = Table.SelectedItems.Cast<RangeTableRow>().ToList();
      if (selectedRows.Count == 0)
        return;
      // Widths are recomputed only when a handler exists and returns true. With several handlers
      // attached, only the last one's result counts.
      if (ExtrapolationEvent != null && ExtrapolationEvent(selectedRows))
        UpdateWeights();
    }

    private void GotoDB(object sender, RoutedEventArgs e)
    {
      var selectedRows = Table.SelectedItems.Cast<RangeTableRow>().ToList();
      if (selectedRows.Count == 0)
        return;
      // Unlike copy and delete, this action leaves the collection unchanged and only passes the
      // rows on.
      if (GoToDB != null)
        GoToDB(selectedRows);
    }

    /// <summary>
    /// PreviewKeyDown is used so the Delete key reaches DeleteClick before the grid handles it; a
    /// Delete typed while a cell's text is edited stays with that cell.
    /// </summary>
    private void Table_OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      if (e.Key == System.Windows.Input.Key.Delete && !(e.OriginalSource is TextBox))
        DeleteClick(sender, e);
    }

    #endregion

    private void Table_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {

    }
  }
}
