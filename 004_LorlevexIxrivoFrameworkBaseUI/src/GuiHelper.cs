using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Util;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using Grid = System.Windows.Controls.Grid;
using Image = System.Windows.Controls.Image;
using Size = System.Windows.Size;
using TextBlock = System.Windows.Controls.TextBlock;

namespace Lorlevex.Ixrivo.Framework.Base.UI
{
    /// <summary>
    ///     Static class with GUI helper extensions.
    /// </summary>
    public static class GuiHelper
    {
        /// <summary>
        ///     Default assembly name, that used for relative path.
        /// </summary>
        public static string DefaultAssemblyName = "Ixrivo";

        /// <summary>
        ///     Default background color of all windows.
        /// </summary>
        public static SolidColorBrush DefaultBackground = new SolidColorBrush(
            new Color {A = 255, R = 192, G = 219, B = 255});


        /// <summary>
        /// Shared frozen-free instances reused by every generated control; changing one changes all
        /// groupboxes, images and labels built here.
        /// </summary>
        private static readonly Thickness Th0 = new Thickness(0);
        private static readonly Thickness Th4 = new Thickness(4);
        private static readonly Thickness Th05 = new Thickness(.5);
        private static readonly DropShadowEffect Dse = new DropShadowEffect {ShadowDepth = 2};

        /// <summary>
        /// Keys are the Russian quantity names as they stand, including their exact spelling; a
        /// lookup with any other spelling or the English name finds nothing.
        /// </summary>
        private static Dictionary<string, string> _unitMapLocal = new Dictionary<string, string>
        {
            {"Поглощенная доза ионизирующего излучения", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_AbsorbedDose},
            {"Ускорение", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Acceleration},
            {"Радиоактивность", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Activity},
            {"Концентрация вещества", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_AmountConcentration},
            {"Количество вещества", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_AmountOfSubstance},
            {"Угловое ускорение", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_AngularAcceleration},
            {"Угловая скорость", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_AngularVelocity},
            {"Площадь", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Area},
            {"Электрическая емкость", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Capacitance},
            {"Каталитическая активность", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_CatalyticActivity},
            {"Плотность элекрического тока", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_CurrentDensity},
            {"Доза ионизирующего излучения", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_DoseEquivalent},
            {"Динамическая вязкость", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_DynamicViscosity},
            {"Электрический заряд", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_ElectricCharge},
            {"Электропроводность", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_ElectricConductance},
            {"Электрического ток", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_ElectricCurrent},
            {"Электрический потенциал", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_ElectricPotential},
            {"Электрическое сопротивление", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_ElectricResistance},
            {"Энергия", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Energy},
            {"Сила", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Force},
            {"Частота", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Frequency},
            {"Теплоёмкость", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_HeatCapacity},
            {"Плотность теплового потока", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_HeatFluxDensity},
            {"Освещённость", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Illuminance},
            {"Индуктивность", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Inductance},
            {"Длина", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Length},
            {"Яркость", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Luminance},
            {"Световой поток", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_LuminousFlux},
            {"Сила света", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_LuminousIntensity},
            {"Напряжённость магнитного поля", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_MagneticFieldStrength},
            {"Магнитный поток", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_MagneticFlux},
            {"Плотность магнитного потока (индукции)", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_MagneticFluxDensity},
            {"Масса", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Mass},
            {"Массовая плотность", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_MassDensity},
            {"Момент силы", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_MomentOfForce},
            {"Безразмерные единицы", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_NonDimensional},
            {"Счетная единица", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Number},
            {"Плоский угол", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_PlaneAngle},
            {"Мощность", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Power},
            {"Давление", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Pressure},
            {"Вероятность", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Probability},
            {"Ионизирующее излучение", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_RadioactiveAbsorbedDoseRate},
            {"Коэффициент преломления", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_RefractiveIndex},
            {"Относительная магнитная проницаемость", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_RelativePermeability},
            {"Телесный угол", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_SolidAngle},
            {"Удельный объём (отнесённый к единице массы)", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_SpecificVolume},
            {"Поверхностная плотность", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_SurfaceDensity},
            {"Поверхностное натяжение", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_SurfaceTension},
            {"Температура", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Temperature},
            {"Время", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Time},
            {"Скорость", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Velocity},
            {"Объём", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_Volume},
            {"Волновое число", Properties.Resources.FrameworkBase_ParameterEditor_UnitMap_WaveNumber}
        };

        #region Image

        /// <summary>
        ///     Gets the BitmapImage, stored in assembly resource with relative path to image.
        /// </summary>
        /// <param name="imageName">Relative path to image inside assembly (example: "/QualifierFrames/Icons/DocumentImg.ico"). May be null for exploring internal image structure of inheritors.</param>
        /// <param name="cacheOption">Cache option for the bitmap image.</param>
        /// <returns>Loaded image or null.</returns>
        public static BitmapImage GetBitmapImage(string imageName, BitmapCacheOption cacheOption = BitmapCacheOption.OnLoad)
        {
            // Builds a pack-style relative URI into the DefaultAssemblyName assembly, e.g.
            // "/Ixrivo;component/QualifierFrames/Icons/DocumentImg.ico"; imageName must start
            // with "/" or the component path is malformed.
            var uriStr = string.Format("/{0};component{1}", DefaultAssemblyName, imageName);

            // With the default OnLoad cache the image is fully decoded when first loaded, so the
            // resource stream is not held afterwards.
            return new BitmapImage(new Uri(uriStr, UriKind.Relative)) {CacheOption = cacheOption};
        }

        #endregion

        #region FrameworkElement

        /// <summary>
        ///     Generates groupbox as parent of incoming UI element.
        /// </summary>
        /// <param name="frameworkElement">incomming UI element.</param>
        /// <param name="header">Header of groupbox.</param>
        /// <returns>Resulting groupbox.</returns>
        public static GroupBox GenerateGroupbox(this FrameworkElement frameworkElement, string header)
        {
            // A transparent, zero-width border leaves only the header text visible, so the
            // groupbox acts as a captioned wrapper.
            var groupBox = new GroupBox
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                BorderBrush = Brushes.Transparent,
                BorderThickness = Th0
            };

            // White 18pt text with the shared drop shadow, so the header stays readable on the
            // light default background.
            var headerBlock = new TextBlock
            {
                Text = header, Foreground = Brushes.White, FontSize = 18, Effect = Dse
            };

            groupBox.Header = headerBlock;
            groupBox.Content = frameworkElement;

            return groupBox;
        }

        /// <summary>
        ///     Detaches UI element from its parent.
        /// </summary>
        /// <param name="fe">Incoming element.</param>
        /// <returns>Success flag.</returns>
        public static bool Detach(this FrameworkElement fe)
        {
            // An element without a parent already counts as detached, so this returns true.
            if (fe.Parent == null)
            {
                return true;
            }

            // Only ItemsControl, Panel and Window parents are handled; any other parent type falls
            // through to the final check, which then returns false.
            var ic = fe.Parent as ItemsControl;
            if (ic != null)
            {
                ic.Items.Remove(fe);
                return true;
            }

            var panel = fe.Parent as Panel;
            if (panel != null)
            {
                panel.Children.Remove(fe);
                return true;
            }

            var window = fe.Parent as Window;
            if (window != null)
            {
                // Clearing Content is how a Window releases its single child; the window itself
                // stays open.
                window.Content = null;
                return true;
            }

            // Reached only for an unhandled parent type, where Parent is still set, so this yields
            // false.
            return fe.Parent == null;
        }

        /// <summary>
        ///     Selects ComboBoxItem, which have <see cref="FrameworkElement.Tag" /> equal to incoming selectValue.
        /// </summary>
        /// <typeparam name="T">Type of objects inside ComboBox.</typeparam>
        /// <param name="comboBox">Target ComboBox.</param>
        /// <param name="selectValue">Value to check ComboBoxItems.Tag property.</param>
        public static void SelectItem<T>(this ComboBox comboBox, T selectValue)
        {
            foreach (var item in comboBox.Items)
            {
                var cbi = item as ComboBoxItem;
                if (cbi != null)
                {
                    // The cast throws InvalidCastException if a Tag holds a type that is not T;
                    // null tags cast fine for reference types.
                    var tag = (T) cbi.Tag;
                    // Reference check first so a null tag matches a null selectValue and identical
                    // instances match without calling Equals.
                    if (ReferenceEquals(tag, selectValue))
                    {
                        cbi.IsSelected = true;
                        break;
                    }
                    // Falls back to value equality; the null guard keeps Equals from being called
                    // on a null tag.
                    if ((!ReferenceEquals(tag, null)) && tag.Equals(selectValue))
                    {
                        cbi.IsSelected = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        ///     Fills ItemsControl by collection of values. Use toString() or label resolver to create ComboBoxItem contents.
        /// </summary>
        /// <typeparam name="T">Type of values to be loaded into ItemsControl.</typeparam>
        /// <param name="itemsControl">Target ItemsControl.</param>
        /// <param name="collection">Collection of values to be loaded.</param>
        /// <param name="labelProvider">Function to obtain readable string for item in collection.</param>
        public static void FillByCollection<T>(this ItemsControl itemsControl, IEnumerable<T> collection,
            Func<T, string> labelProvider = null)
        {
            // Only the first item in enumeration order is pre-selected, even though items are
            // sorted before adding, so the selected item may not be the first shown.
            var isStart = true;
            var buffer = new List<ComboBoxItem>();
            foreach (var o in collection)
            {
                // Throws NullReferenceException on a null item, even when labelProvider would
                // supply the name.
                var name = o.ToString();
                if (labelProvider == null)
                {
                    var element = o as IElement;
                    if (element != null)
                    {
                        // IElement items without a label show their Id instead.
                        name = (string.IsNullOrEmpty(element.Label) ? element.Id : element.Label);
                    }
                }
                else
                {
                    name = labelProvider(o);
                }

                var comboBoxItem = new ComboBoxItem {Content = name, Tag = o};
                if (isStart)
                {
                    comboBoxItem.IsSelected = true;
                    isStart = false;
                }
                buffer.Add(comboBoxItem);
            }
            // Sorted by Content, which is always the string name here, so the list is
            // alphabetical; existing items in the control are kept and not sorted with these.
            foreach (var cbi in buffer.OrderBy(cbi => cbi.Content))
            {
                itemsControl.Items.Add(cbi);
            }
        }

        /// <summary>
        ///     Selects item from combobox.
        /// </summary>
        /// <typeparam name="T">Type of object to be selected.</typeparam>
        /// <param name="combobox">Target combobox.</param>
        /// <param name="select">Object to be selected.</param>
        /// <returns></returns>
        public static bool Select<T>(this ComboBox combobox, T select)
        {
            // Every item must be a ComboBoxItem with a non-null Tag of type T, otherwise the cast
            // or Equals call throws.
            foreach (ComboBoxItem item in combobox.Items)
            {
                var t = (T) item.Tag;
                if (t.Equals(select))
                {
                    item.IsSelected = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        ///     Fills incoming itemsControl (combobox hopefully) by values of enum TEnum and sets default selection.
        /// </summary>
        /// <typeparam name="T">Enumeration to be loaded into itemsControl.</typeparam>
        /// <param name="itemsControl">Incoming Itemscontrol (probably ComboBox).</param>
        /// <param name="defaultValue">Default enum value to make it selected in combobox.</param>
        /// <param name="nameConverter">Function to be used as name generator of enum constants.</param>
        public static void FillByEnum<T>(this ItemsControl itemsControl, T defaultValue, Func<T, string> nameConverter = null)
            where T : struct
        {
            var t = typeof (T);

            // Public static members of an enum are its constants, so each constant name is tried
            // once.
            var members = t.GetMembers(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);

            var processed = new List<T>();
            foreach (var mem in members)
            {
                string name = mem.Name;
                T res;
                // Names are parsed case-sensitively back into values to get the typed constant.
                if (Enum.TryParse(name, false, out res))
                {
                    // Enum constants sharing a numeric value parse to the same value, so only the
                    // first name for each value is added.
                    if (!processed.Contains(res))
                    {
                        processed.Add(res);
                        var cbi = new ComboBoxItem {Content = nameConverter == null ? mem.Name : nameConverter(res), Tag = res};

                        if (res.Equals(defaultValue))
                        {
                            cbi.IsSelected = true;
                        }

                        itemsControl.Items.Add(cbi);
                    }
                }
            }
        }

        #endregion

        #region object

        /// <summary>
        ///     Gets tag from object.
        /// </summary>
        /// <typeparam name="T">Type of tag.</typeparam>
        /// <param name="obj">Object.</param>
        /// <returns>Tag or null.</returns>
        public static T GetTag<T>(this object obj)
            where T : class
        {
            // Null objects and non-FrameworkElement objects both yield null, as does a Tag of
            // another type.
            if (obj == null)
            {
                return null;
            }
            var fe = obj as FrameworkElement;
            if (fe == null)
            {
                return null;
            }
            return fe.Tag as T;
        }

        /// <summary>
        ///     Gets tag of any type (e.g. enum value) from object.
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <returns>Tag or null.</returns>
        public static object GetTag(this object obj)
        {
            var fe = obj as FrameworkElement;
            return fe == null ? null : fe.Tag;
        }

        #endregion

        #region ItemsControl

        /// <summary>
        ///     Fills incoming ItemsControl by list of types.
        /// </summary>
        /// <param name="itemsControl">Target ItemsControl.</param>
        /// <param name="types">Types to be added.</param>
        public static void FillByTypes(this ItemsControl itemsControl, params Type[] types)
        {
            // Items keep the order of the types argument, and the first one is pre-selected; an
            // empty array adds nothing.
            var isStart = true;
            foreach (var type in types)
            {
                var comboBoxItem = new ComboBoxItem {Content = type.Name, Tag = type};
                if (isStart)
                {
                    comboBoxItem.IsSelected = true;
                    isStart = false;
                }
                itemsControl.Items.Add(comboBoxItem);
            }
        }

        #endregion

        #region Bitmap

        /// <summary>
        ///     Converts WPF control to System.Drawing.Bitmap.
        /// </summary>
        /// <param name="fe">WPF control to be converted.</param>
        /// <returns>System.Drawing.Bitmap</returns>
        public static Bitmap GetBitmap(this FrameworkElement fe)
        {
            // Save current canvas transform
            var transform = fe.LayoutTransform;
            // The layout transform is removed so rendering uses the untransformed size; it is put
            // back after Render.
            fe.LayoutTransform = null;

            // fix size issue if parent control defines size
            var size = new Size(fe.ActualWidth, fe.ActualHeight);
            // Re-measuring at the current actual size keeps a parent-imposed size from being lost
            // during the render pass.
            fe.Measure(size);
            fe.Arrange(new Rect(size));

            // Pixel size is the actual size truncated to whole pixels at 96 DPI, e.g. 200.7 ×
            // 100.2 gives 200 × 100; a zero size makes RenderTargetBitmap throw.
            var renderBitmap =
                new RenderTargetBitmap(
                    (int) fe.ActualWidth,
                    (int) fe.ActualHeight,
                    96,
                    96, PixelFormats.Pbgra32);

            renderBitmap.Render(fe);

            // revert to current canvas transform
            fe.LayoutTransform = transform;

            Bitmap bitmap;
            using (var outStream = new MemoryStream())
            {
                // Round-trip through PNG to hand WPF pixels to System.Drawing.
                BitmapEncoder enc = new PngBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(renderBitmap));
                enc.Save(outStream);
                // System.Drawing.Bitmap built from a stream expects the stream to stay open for
                // the bitmap's lifetime, so an independent copy is returned instead.
                using (var streamBitmap = new System.Drawing.Bitmap(outStream))
                {
                    bitmap = new System.Drawing.Bitmap(streamBitmap);
                }
            }

            return bitmap;
        }

        /// <summary>
        ///     Converts System.Drawing.Bitmap to BitmapImage needed by WPF controls
        /// </summary>
        /// <param name="bitmap">Incoming System.Drawing.Bitmap.</param>
        /// <param name="resizeFactor">Resize factor (1 is no resize).</param>
        /// <returns>Imade for ImageSource of WPF control.</returns>
        public static BitmapImage Bitmap2BitmapImage(this Bitmap bitmap, int resizeFactor = 1)
        {
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                // Rewinds after Save so the decoder reads from the start of the PNG data.
                memory.Position = 0;
                memory.Seek(0, SeekOrigin.Begin);
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                // Factors of 1 or less keep full size; e.g. a 640 × 480 bitmap with factor 4
                // decodes as 160 × 120 using integer division.
                if (resizeFactor > 1)
                {
                    bitmapImage.DecodePixelHeight = bitmap.Height/resizeFactor;
                    bitmapImage.DecodePixelWidth = bitmap.Width/resizeFactor;
                }
                bitmapImage.StreamSource = memory;
                // OnLoad decodes the whole stream during EndInit, which is required because the
                // stream is disposed when this method returns.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();

                return bitmapImage;
            }
        }

        /// <summary>
        ///     Loads image to BitmapImage from file.
        /// </summary>
        /// <param name="fi">Image file.</param>
        /// <returns>Loaded image or null.</returns>
        public static BitmapImage LoadBitmapImage(FileInfo fi)
        {
            // A missing file gives null rather than an exception.
            if (!fi.Exists)
            {
                return null;
            }
            var iBitmap = new BitmapImage();
            iBitmap.BeginInit();
            iBitmap.UriSource = new Uri(fi.FullName, UriKind.Absolute);
            // OnLoad reads the file fully at EndInit so the file is not left locked.
            iBitmap.CacheOption = BitmapCacheOption.OnLoad;
            iBitmap.EndInit();

            return iBitmap;
        }

        #endregion

        #region Building window

        /// <summary>
        ///     Builds window to be showed with owner-independence or with modal.
        /// </summary>
        /// <param name="frameworkElement">UI element to be shown into window.</param>
        /// <param name="windowTitle">Window title.</param>
        /// <param name="fontSize">Font size of all UI elements.</param>
        /// <param name="windowStartupLocation"></param>
        /// <param name="resizeMode"></param>
        /// <param name="sizeToContent"></param>
        /// <returns>Built window.</returns>
        public static Window BuildWindow(this FrameworkElement frameworkElement,
                                                string windowTitle = null,
                                                double fontSize = 18,
                                                WindowStartupLocation windowStartupLocation = WindowStartupLocation.CenterScreen,
                                                ResizeMode resizeMode = ResizeMode.NoResize,
                                                SizeToContent sizeToContent = SizeToContent.WidthAndHeight)
        {
            // The window is always topmost; the minimum of 800 × 600 and maximum height of 768
            // hold even with SizeToContent.
            var wnd = new Window
            {
                Content = frameworkElement,
                SizeToContent = sizeToContent,
                WindowStartupLocation = windowStartupLocation,
                ResizeMode = resizeMode,
                Topmost = true,
                Background = Brushes.LightGray,
                FontSize = fontSize,
                MinHeight = 600,
                MinWidth = 800,
                MaxHeight = 768
            };

            // With no title given, a IxrivoUserControl's Label is used; other content leaves the
            // title empty.
            if (string.IsNullOrEmpty(windowTitle))
            {
                var ucf = frameworkElement as IxrivoUserControl;
                if (ucf != null)
                {
                    wnd.Title = ucf.Label;
                }
            }
            else
            {
                wnd.Title = windowTitle;
            }

            return wnd;
        }

        #endregion

        #region Generating button grid

        /// <summary>
        ///     Generates grid of buttons.
        /// </summary>
        /// <typeparam name="T">Type of elements inside IEnumerable.</typeparam>
        /// <param name="elements">Set of elements, that mast be visualized as buttons.</param>
        /// <param name="clickHanlder">Event handler for all buttons. Use <see cref="FrameworkElement.Tag" /> to find corresponding object from incoming elements, if needed.</param>
        /// <param name="labelProvider">Lambda method to form label for incoming element to be used as button content. If not used - toString method is used.</param>
        /// <param name="predicate">Lambda method to select or not the incoming element to be build as button.</param>
        /// <param name="isEnabled">Grid button enabled state.</param>
        /// <param name="bitmapImage">Bitmap to be loaded before element label. Null if not used.</param>
        /// <param name="imageSize">Bitmap Image size.</param>
        /// <returns>Grid of buttons.</returns>
        public static Grid GenerateButtonGrid<T>(this IEnumerable<T> elements, RoutedEventHandler clickHanlder,
            Func<T, string> labelProvider = null, Predicate<T> predicate = null, bool isEnabled = true, BitmapImage bitmapImage = null,
            int imageSize = 48)
        {
            // Counts only the elements that pass the predicate, so row indexes stay contiguous.
            var i = 0;

            var grid = new Grid {IsEnabled = isEnabled};

            foreach (var element in elements)
            {
                if ((predicate == null) || predicate(element))
                {
                    grid.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});

                    Grid pGrid = new Grid {HorizontalAlignment = HorizontalAlignment.Stretch};
                    pGrid.ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Auto});
                    pGrid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});

                    // An element implementing IBitmapImage overrides the shared image, even with a
                    // null image, which then shows no picture.
                    var bi = bitmapImage;
                    var image = element as IBitmapImage;
                    if (image != null)
                    {
                        bi = image.BitmapImage;
                    }

                    if (bi != null)
                    {
                        var curImage = new Image
                        {
                            Margin = Th4,
                            Source = bi,
                            Width = imageSize,
                            Height = imageSize,
                            VerticalAlignment = VerticalAlignment.Center
                        };

                        Grid.SetRow(curImage, 0);
                        Grid.SetColumn(curImage, 0);
                        pGrid.Children.Add(curImage);
                    }

                    var id = element as IId;
                    // IId elements show their Label; others fall back to ToString. labelProvider,
                    // if given, takes precedence over both.
                    var name = id == null ? element.ToString() : id.Label;

                    var label = new TextBlock
                    {
                        Text = labelProvider == null ? name : labelProvider(element),
                        Margin = Th4,
                        MaxWidth = 260,
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        TextWrapping = TextWrapping.Wrap
                    };

                    Grid.SetRow(label, 0);
                    Grid.SetColumn(label, 1);
                    pGrid.Children.Add(label);

                    var bt = new Button
                    {
                        Content = pGrid,
                        Tag = element
                    };
                    // One handler serves every button; the source element is recovered from the
                    // button's Tag.
                    bt.Click += clickHanlder;

                    Grid.SetRow(bt, i);
                    Grid.SetColumn(bt, 0);
                    grid.Children.Add(bt);

                    i++;
                }
            }

            return grid;
        }

        #endregion

        #region Xml Model

        /// <summary>
        ///     Tries to overwrite xml definition file by the data of incoming element. If file is null - does nothing.
        /// </summary>
        /// <param name="element">Element to be saved.</param>
        /// <param name="skipDialog">Do not report user by dialog.</param>
        /// <returns>Success flag.</returns>
        public static bool OverwriteXmlModel(this IElement element, bool skipDialog = false)
        {
            // A null or missing definition file returns false without any dialog, so this never
            // creates a new file.
            if ((element.DefinitionFile == null) || (!element.DefinitionFile.Exists))
            {
                return false;
            }

            if (!skipDialog)
            {
                // Anything other than Yes, including Cancel or closing the dialog, aborts the
                // save; No is the default button.
                if ((MessageBox.Show(string.Format(Properties.Resources.FrameworkBase_GuiHelper_MessageBox01 + "\n{0},\n" + Properties.Resources.FrameworkBase_GuiHelper_MessageBox02 + "\n{1}?",
                    element.GetLogId(LogIdType.IdType), element.DefinitionFile.FullName), Properties.Resources.FrameworkBase_GuiHelper_MessageBox03,
                    MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.No)
                    != MessageBoxResult.Yes))
                {
                    return false;
                }
            }

            try
            {
                // The string passed here is a format spec understood by SerializeToXml.
                var el = element.SerializeToXml("Order- Id- Type+ ParameterCategory-", null);
                var doc = new XDocument();
                doc.Add(el);
                // Overwrites the whole file as UTF-8 text.
                File.WriteAllText(element.DefinitionFile.FullName, doc.ToString(), Encoding.UTF8);
            }
            catch (Exception ex)
            {
                // Any serialization or write error is shown to the user even when skipDialog is
                // true, then reported as false.
                MessageBox.Show(string.Format(
                    Properties.Resources.FrameworkBase_GuiHelper_MessageBox04 + "\n{0},\n" + Properties.Resources.FrameworkBase_GuiHelper_MessageBox02 + "\n{1}:{2}",
                    element.GetLogId(LogIdType.IdType), element.DefinitionFile.FullName, ex.Message),
                    Properties.Resources.FrameworkBase_GuiHelper_MessageBox05, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                return false;
            }
            return true;
        }

        #endregion

        #region Builders

        /// <summary>
        ///     Default highlighter for Smart Lists.
        /// </summary>
        /// <param name="elements">Incoming elements.</param>
        /// <param name="element">Element to be analyzed.</param>
        /// <returns>Solid color brush (vollor in the future).</returns>
        public static SolidColorBrush DefaultHighlighter(this IEnumerable<IElement> elements, IElement element)
        {
            // Elements not in the collection are black; contained read-only ones are blue-violet,
            // others blue.
            if ((elements == null) || (!elements.Contains(element)))
            {
                return Brushes.Black;
            }

            return element.IsReadOnly ? Brushes.BlueViolet : Brushes.Blue;
        }

        #endregion

        #region Input dialogs

        /// <summary>
        ///     Collect data from textbox.
        /// </summary>
        /// <typeparam name="T">Type to be extracted.</typeparam>
        /// <param name="textBox">TextBox Incoming textbox.</param>
        /// <param name="val">Data extracted from textbox.</param>
        /// <returns>success flag.</returns>
        public static bool CollectData<T>(this TextBox textBox, ref T val)
        {
            var text = textBox.Text;
            if (string.IsNullOrEmpty(text))
            {
                // An empty text box is reported but parsing still runs, so the return value comes
                // from TryParse.
                ReportError("Исходные данные заданы не полностью");
            }

            return CommonUtil.TryParse(text, ref val);
        }

        /// <summary>
        ///     Report error with modal icon.
        /// </summary>
        /// <param name="message">Message to be shown.</param>
        public static void ReportError(string message)
        {
            MessageBox.Show(message,
                Properties.Resources.FrameworkBase_GuiHelper_MessageBox_Error, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        ///     Collect data array from textbox.
        /// </summary>
        /// <param name="textBox">TextBox Incoming textbox.</param>
        /// <param name="array">Data extracted from textbox.</param>
        /// <returns>success flag.</returns>
        public static bool CollectDoubleArray(this TextBox textBox, ref double[] array)
        {
            var text = textBox.Text;
            // Commas become dots, and parsing uses the invariant culture whose decimal separator
            // is a dot.
            text = text.Replace(',', '.');

            // Null text would already have thrown on Replace.
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            var res = true;
            var strVals = text.Split(CommonUtil.SpaceSemicolumnSplits, StringSplitOptions.RemoveEmptyEntries);
            var i = 0;
            var ll = new List<double>();
            foreach (var str in strVals)
            {
                double val = 0;
                if (double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
                {
                    ll.Add(val);
                }
                else
                {
                    // Each bad token is reported separately with its position, e.g. "name[2]='x'";
                    // parsing carries on for the rest.
                    MessageBox.Show(string.Format(Properties.Resources.FrameworkBase_GuiHelper_MessageBox06 + " {0}[{1}]='{2}'", textBox.Name, i, str),
                        Properties.Resources.FrameworkBase_GuiHelper_MessageBox07, MessageBoxButton.OK, MessageBoxImage.Hand);
                    res = false;
                }
                i++;
            }

            // Array holds only the valid values, so on partial failure it is shorter than the
            // token count and indexes shift.
            array = new double[ll.Count];
            for (i = 0; i < ll.Count; i++)
            {
                array[i] = ll[i];
            }

            return res;
        }

        #endregion

        #region Error handling

        /// <summary>
        /// Generates error banner (colored strip with bold message centered on it).
        /// </summary>
        /// <param name="message">Message to show on banner.</param>
        /// <param name="brush">Background of the banner.</param>
        /// <returns>User control with banner build.</returns>
        public static IxrivoUserControl GetErrorBanner(string message, Brush brush = null)
        {
            // Red is the default banner colour.
            if (brush == null)
                brush = Brushes.Red;

            var g = new Grid {Background = brush};
            UIElementCollection ch = g.Children;
            var label = new Label {Content = message, FontSize = 16, FontWeight = FontWeights.Bold, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center};

            ch.Add(label);

            return new IxrivoUserControl {Content = g};
        }

        #endregion
    }
}
