// Stand-in for Syncfusion's DockingManager (Syncfusion.Tools.Wpf), written from the project's callers:
// a plain WPF TabControl that shows each child as a document tab headed by DockingManager.Header.
// Closing a child hides its tab (State = Hidden); setting State back to Document shows it again.
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Syncfusion.Windows.Tools.Controls
{
    /// <summary>
    /// Состояние окна в DockingManager.
    /// </summary>
    public enum DockState
    {
        Dock,
        Hidden,
        Document
    }

    /// <summary>
    /// Менеджер окон: дочерние элементы показываются вкладками-документами.
    /// </summary>
    public class DockingManager : TabControl
    {
        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.RegisterAttached("Header", typeof(object), typeof(DockingManager), new PropertyMetadata(null));

        public static readonly DependencyProperty StateProperty =
            DependencyProperty.RegisterAttached("State", typeof(DockState), typeof(DockingManager), new PropertyMetadata(DockState.Dock));

        public static readonly DependencyProperty CanCloseProperty =
            DependencyProperty.RegisterAttached("CanClose", typeof(bool), typeof(DockingManager), new PropertyMetadata(true));

        public static object GetHeader(DependencyObject element) { return element.GetValue(HeaderProperty); }

        public static void SetHeader(DependencyObject element, object value) { element.SetValue(HeaderProperty, value); }

        public static DockState GetState(DependencyObject element) { return (DockState)element.GetValue(StateProperty); }

        public static void SetState(DependencyObject element, DockState value) { element.SetValue(StateProperty, value); }

        public static bool GetCanClose(DependencyObject element) { return (bool)element.GetValue(CanCloseProperty); }

        public static void SetCanClose(DependencyObject element, bool value) { element.SetValue(CanCloseProperty, value); }

        /// <summary>
        /// Дочерние окна (в XAML - содержимое элемента).
        /// </summary>
        public ItemCollection Children
        {
            get { return Items; }
        }

        /// <summary>
        /// Kept only: every child fills the tab area here.
        /// </summary>
        public bool DockFill { get; set; }

        /// <summary>
        /// Kept only: every child is a document tab here.
        /// </summary>
        public bool UseDocumentContainer { get; set; }

        /// <summary>
        /// Kept only, not shown: the callers also place the same control elsewhere, and a WPF element
        /// has one parent.
        /// </summary>
        public FrameworkElement ClientControl { get; set; }

        /// <summary>
        /// Закрывает (скрывает) окно, если его можно закрыть.
        /// </summary>
        public void ExecuteClose(UIElement element)
        {
            if (element == null || !GetCanClose(element)) return;
            SetState(element, DockState.Hidden);
            if (ReferenceEquals(SelectedItem, element))
                SelectedItem = Children.OfType<UIElement>().FirstOrDefault(c => GetState(c) != DockState.Hidden);
        }

        /// <summary>
        /// Делает активным окно с заданным именем.
        /// </summary>
        public void ActivateWindow(string name)
        {
            var element = Children.OfType<FrameworkElement>().FirstOrDefault(c => c.Name == name);
            if (element != null)
                SelectedItem = element;
        }

        /// <summary>
        /// Делает активным заданное окно.
        /// </summary>
        public void SelectItem(UIElement element)
        {
            if (Children.Contains(element))
                SelectedItem = element;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var child = item as DependencyObject;
            if (child == null) return;
            var tab = (TabItem)element;
            tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding { Source = child, Path = new PropertyPath(HeaderProperty) });
            tab.SetBinding(VisibilityProperty, new Binding
            {
                Source = child,
                Path = new PropertyPath(StateProperty),
                Converter = new HiddenStateConverter()
            });
        }

        private sealed class HiddenStateConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return (DockState)value == DockState.Hidden ? Visibility.Collapsed : Visibility.Visible;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}
