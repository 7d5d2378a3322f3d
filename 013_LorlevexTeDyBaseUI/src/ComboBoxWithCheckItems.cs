/*
 * Shows a drop-down whose items are check boxes, one per DataSource element, and keeps three
 * things in step: the SelectedItems list, the display texts of the checked items, and the combo
 * box text that joins those texts with ", ". DerivedBuildContent builds the boxes and hooks
 * ItemChecked and ItemUnchecked to them, so Title, DataSource and ItemNamePath must be set before
 * it runs. User clicks then add to or remove from SelectedItems and raise SelectedItemsChanged
 * through UpdateCbText. Assigning SelectedItems from code ticks the matching boxes with those
 * handlers detached. ResetToDefaults tears the boxes down again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.UI;

namespace Lorlevex.TeDy.Base.UI
{
  /// <summary>
  /// Interaction logic for ComboBoxWithCheckItems.xaml
  /// </summary>
  public partial class ComboBoxWithCheckItems : IxrivoUserControl
  {
    /// <summary>
    /// Holds the list the caller assigned, not a copy, so later checking and unchecking adds to and
    /// removes from that same list; it stays null until assigned or until the first box is checked.
    /// </summary>
    private IList<object> _selectedItems;
    /// <summary>
    /// Display texts of the checked items in the order they were checked; UpdateCbText joins them
    /// into the combo text.
    /// </summary>
    private readonly List<string> _selectionsStrings = new List<string>();

    public ComboBoxWithCheckItems()
    {
      InitializeComponent();
    }

    public string Title { get; set;}

    public IEnumerable<object> DataSource { get; set;}

    /// <summary>
    /// Коллекция отмеченных объектов в выпадающем списке
    /// </summary>
    public IList<object> SelectedItems
    {
      get { return _selectedItems; }
      set
      {
        // The old boxes are unticked with Unchecked detached, so ItemUnchecked neither removes
        // items from the outgoing list nor raises SelectedItemsChanged.
        if (_selectedItems != null && _selectedItems.Count > 0)
        {
          foreach (var selectedItem in _selectedItems.ToList())
          {
            // Boxes are matched to items by reference equality on DataContext; an item with no box
            // is skipped.
            var cb = _checkBoxes.FirstOrDefault(chb => chb.DataContext == selectedItem);
            if (cb != null)
            {
              cb.Unchecked -= ItemUnchecked;
              cb.IsChecked = false;
              cb.Unchecked += ItemUnchecked;
            }
          }
        }
        _selectedItems = value;
        _selectionsStrings.Clear();
        // With a null or empty value, the text is set from the strings list that was just emptied,
        // and SelectedItemsChanged is not raised.
        if (value != null && value.Count > 0)
        {
          foreach (var selectedItem in _selectedItems.ToList())
          {
            var cb = _checkBoxes.FirstOrDefault(chb => chb.DataContext == selectedItem);
            if (cb != null)
            {
              // Checked is detached so that ItemChecked does not add the item a second time to the
              // list being assigned; items with no matching box stay in the list but add no text.
              cb.Checked -= ItemChecked;
              cb.IsChecked = true;
              _selectionsStrings.Add(cb.Content.ToString());
              cb.Checked += ItemChecked;
            }
          }
          UpdateCbText();
        }
        else
          Cb.Text = GenericHelper.GetSequence(_selectionsStrings, ", ");
      }
    }

    /// <summary>
    /// Имя свойства, которое необходимо отображать как элемент выпадающего списка (если не задано, то берётся ToString()
    /// </summary>
    public string ItemNamePath { get; set; }

    #region Event
    /// <summary>
    /// Событие об изменении свойства SelectedItems (выбор элементов в выпадающем списке)
    /// </summary>
    public event Action SelectedItemsChanged;
    #endregion

    /// <summary>
    /// Detaches the handlers, drops all boxes and combo items, and empties SelectedItems in place,
    /// which also empties the caller's list; DerivedBuildContent must run again to rebuild the
    /// boxes.
    /// </summary>
    public override void ResetToDefaults()
    {
      _selectionsStrings.Clear();
      foreach (var checkBox in _checkBoxes)
      {
        checkBox.Checked -= ItemChecked;
        checkBox.Unchecked -= ItemUnchecked;
      }
      _checkBoxes.Clear();
      Cb.Items.Clear();
      if (SelectedItems != null)
        SelectedItems.Clear();
    }

    /// <summary>
    /// Returns false without building any boxes when DataSource is null.
    /// </summary>
    protected override bool DerivedBuildContent()
    {
      TbTitle.Text = Title;
      if (DataSource == null)
        return false;
      
      // For this one title every item must be a LiterarySource, because each item is cast, and
      // only sources with Id 6 or 7 get a box.
      if (TbTitle.Text == "Литературные источники")
      {
        foreach (var item in DataSource)
        {
          LiterarySource ls = (LiterarySource)item;

          if (ls.Id == 6 || ls.Id == 7)
          {
            var chb = new CheckBox();
            // Without ItemNamePath the box shows the item itself; with it, the box shows the named
            // property of the item.
            var binding = new Binding { Source = item };
            if (!string.IsNullOrEmpty(ItemNamePath))
              binding.Path = new PropertyPath(ItemNamePath);
            chb.SetBinding(ContentProperty, binding);
            chb.DataContext = item;
            chb.Checked += ItemChecked;
            chb.Unchecked += ItemUnchecked;
            _checkBoxes.Add(chb);
            Cb.Items.Add(chb);
          }
        }
      }
      else
      {
        foreach (var item in DataSource)
        {
          var chb = new CheckBox();
          var binding = new Binding { Source = item };
          if (!string.IsNullOrEmpty(ItemNamePath))
            binding.Path = new PropertyPath(ItemNamePath);
          chb.SetBinding(ContentProperty, binding);
          chb.DataContext = item;
          chb.Checked += ItemChecked;
          chb.Unchecked += ItemUnchecked;
          _checkBoxes.Add(chb);
          Cb.Items.Add(chb);
        }
      }
      
      return true;
    }

    private void ItemChecked(object sender, RoutedEventArgs e)
    {
      var chBox = (CheckBox)sender;
      // SelectedItems is created on the first check, so the list can start out null.
      if (SelectedItems == null)
        SelectedItems = new List<object>();
      SelectedItems.Add(chBox.DataContext);
      _selectionsStrings.Add(chBox.Content.ToString());
      UpdateCbText();
    }

    private void ItemUnchecked(object sender, RoutedEventArgs e)
    {
      var chBox = (CheckBox)sender;
      SelectedItems.Remove(chBox.DataContext);
      // Removes the first equal text, so two items with the same display text share matching
      // entries.
      _selectionsStrings.Remove(chBox.Content.ToString());
      UpdateCbText();
    }

    private readonly List<CheckBox> _checkBoxes = new List<CheckBox>();

    private void UpdateCbText()
    {
      Cb.Text = GenericHelper.GetSequence(_selectionsStrings, ", ");
      if (SelectedItemsChanged != null)
        SelectedItemsChanged();
    }
  }
}
