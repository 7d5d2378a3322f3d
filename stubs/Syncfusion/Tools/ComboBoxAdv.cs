// Stand-in for Syncfusion's ComboBoxAdv and ComboBoxItemAdv (Syncfusion.Tools.Wpf), written from the
// project's callers: a plain WPF ComboBox whose ComboBoxItemAdv items carry their own IsSelected, so
// that several can be selected at once (AllowMultiSelect); SelectedItems follows the items.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Syncfusion.Windows.Tools.Controls
{
    /// <summary>
    /// Выпадающий список с множественным выбором.
    /// </summary>
    public class ComboBoxAdv : ComboBox
    {
        public static readonly DependencyProperty AllowMultiSelectProperty =
            DependencyProperty.Register("AllowMultiSelect", typeof(bool), typeof(ComboBoxAdv), new PropertyMetadata(false));

        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(IEnumerable), typeof(ComboBoxAdv), new PropertyMetadata(null));

        public static readonly DependencyProperty DefaultTextProperty =
            DependencyProperty.Register("DefaultText", typeof(string), typeof(ComboBoxAdv), new PropertyMetadata(null));

        public bool AllowMultiSelect
        {
            get { return (bool)GetValue(AllowMultiSelectProperty); }
            set { SetValue(AllowMultiSelectProperty, value); }
        }

        public IEnumerable SelectedItems
        {
            get { return (IEnumerable)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        /// <summary>
        /// Kept only: the plain ComboBox shows its selected item.
        /// </summary>
        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ComboBoxItemAdv || base.IsItemItsOwnContainerOverride(item);
        }

        internal void OnItemClicked(ComboBoxItemAdv item)
        {
            if (AllowMultiSelect)
            {
                item.IsSelected = !item.IsSelected;
                return;
            }
            SelectedItem = item;
            IsDropDownOpen = false;
        }

        internal void OnItemSelectionChanged(ComboBoxItemAdv item)
        {
            var list = SelectedItems as IList;
            if (list == null || list.IsReadOnly) return;
            if (item.IsSelected && !list.Contains(item)) list.Add(item);
            if (!item.IsSelected) list.Remove(item);
        }
    }

    /// <summary>
    /// Элемент выпадающего списка ComboBoxAdv.
    /// </summary>
    public class ComboBoxItemAdv : ContentControl
    {
        // The callers tell the two events apart by RoutedEvent.Name == "SelectedEvent".
        public static readonly RoutedEvent SelectedEvent =
            EventManager.RegisterRoutedEvent("SelectedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ComboBoxItemAdv));

        public static readonly RoutedEvent UnSelectedEvent =
            EventManager.RegisterRoutedEvent("UnSelectedEvent", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ComboBoxItemAdv));

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(ComboBoxItemAdv),
                                        new PropertyMetadata(false, OnIsSelectedChanged));

        public event RoutedEventHandler Selected
        {
            add { AddHandler(SelectedEvent, value); }
            remove { RemoveHandler(SelectedEvent, value); }
        }

        public event RoutedEventHandler UnSelected
        {
            add { AddHandler(UnSelectedEvent, value); }
            remove { RemoveHandler(UnSelectedEvent, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // Only items declared directly inside a ComboBoxAdv have it as Parent, so items from
            // ItemsSource never toggle; Syncfusion's ComboBoxAdv also selects bound items.
            var owner = Parent as ComboBoxAdv;
            if (owner == null) return;
            owner.OnItemClicked(this);
            e.Handled = true;
        }

        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (ComboBoxItemAdv)d;
            var owner = item.Parent as ComboBoxAdv;
            if (owner != null)
                owner.OnItemSelectionChanged(item);
            item.RaiseEvent(new RoutedEventArgs((bool)e.NewValue ? SelectedEvent : UnSelectedEvent, item));
        }
    }
}
