// Stand-in for Syncfusion's TabItemExt (Syncfusion.Tools.Wpf), written from the project's callers:
// a plain WPF TabItem with a tool tip and an image shown as the header when no header is given.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Syncfusion.Windows.Tools.Controls
{
    /// <summary>
    /// Положение картинки в заголовке вкладки.
    /// </summary>
    public enum ImageAlignment
    {
        Left
    }

    /// <summary>
    /// Вкладка с подсказкой и картинкой в заголовке.
    /// </summary>
    public class TabItemExt : TabItem
    {
        public static readonly DependencyProperty ItemToolTipProperty =
            DependencyProperty.Register("ItemToolTip", typeof(object), typeof(TabItemExt),
                                        new PropertyMetadata(null, (d, e) => ((TabItemExt)d).ToolTip = e.NewValue));

        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Image", typeof(ImageSource), typeof(TabItemExt),
                                        new PropertyMetadata(null, OnImageChanged));

        public static readonly DependencyProperty ImageWidthProperty =
            DependencyProperty.Register("ImageWidth", typeof(double), typeof(TabItemExt), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty ImageHeightProperty =
            DependencyProperty.Register("ImageHeight", typeof(double), typeof(TabItemExt), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty ImageAlignmentProperty =
            DependencyProperty.Register("ImageAlignment", typeof(ImageAlignment), typeof(TabItemExt),
                                        new PropertyMetadata(ImageAlignment.Left));

        public object ItemToolTip
        {
            get { return GetValue(ItemToolTipProperty); }
            set { SetValue(ItemToolTipProperty, value); }
        }

        public ImageSource Image
        {
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        /// <summary>
        /// Only Left is known; the image is the whole header here, so it is kept but not applied.
        /// </summary>
        public ImageAlignment ImageAlignment
        {
            get { return (ImageAlignment)GetValue(ImageAlignmentProperty); }
            set { SetValue(ImageAlignmentProperty, value); }
        }

        private static void OnImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tab = (TabItemExt)d;
            // A header set by the caller wins; otherwise the image is the header.
            if (tab.Header != null && !(tab.Header is Image)) return;
            if (e.NewValue == null)
            {
                tab.Header = null;
                return;
            }
            var image = new Image { Source = (ImageSource)e.NewValue };
            image.SetBinding(WidthProperty, new Binding { Source = tab, Path = new PropertyPath(ImageWidthProperty) });
            image.SetBinding(HeightProperty, new Binding { Source = tab, Path = new PropertyPath(ImageHeightProperty) });
            tab.Header = image;
        }
    }
}
