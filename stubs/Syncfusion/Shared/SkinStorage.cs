// Stand-in for Syncfusion's SkinStorage and Skin (Syncfusion.Shared.Wpf), written from the project's
// callers: the visual style is kept as an inherited attached property (children read the parent's
// theme name); the stand-in draws no themes.
using System.Windows;

namespace Syncfusion.Windows.Shared
{
    /// <summary>
    /// Названия тем оформления.
    /// </summary>
    public enum Skin
    {
        Default,
        Office2007Blue,
        Office2007Black,
        Office2007Silver,
        Office2010Blue,
        Office2010Black,
        Office2010Silver,
        Blend,
        ShinyRed,
        ShinyBlue,
        SyncOrange,
        VS2010,
        Metro,
        Transparent
    }

    /// <summary>
    /// Хранит тему оформления элемента.
    /// </summary>
    public static class SkinStorage
    {
        public static readonly DependencyProperty VisualStyleProperty =
            DependencyProperty.RegisterAttached("VisualStyle", typeof(string), typeof(SkinStorage),
                                                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static string GetVisualStyle(DependencyObject element)
        {
            return (string)element.GetValue(VisualStyleProperty);
        }

        public static void SetVisualStyle(DependencyObject element, string value)
        {
            element.SetValue(VisualStyleProperty, value);
        }
    }
}
