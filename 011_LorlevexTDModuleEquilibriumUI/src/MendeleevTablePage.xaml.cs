/*
 * Draws a periodic table as a WPF grid of selectable element cells in a short or long layout,
 * records which elements the user toggles, and hands that selection, together with the chosen
 * literature sources, to the caller as page output. InitializePage draws the table through
 * DrawMendeleevTable, which caches one MtCell per element in _cellMap and wires each cell's toggle
 * handlers to OnToggleButton; that handler adds or removes the element in _chSelected and sets
 * IsChanged. One static ScaleTransform scales the grid: redraws and Ctrl+wheel change it and raise
 * OnScaleChanged, which every created cell subscribes to. SerializeToXml and SetDataByXml
 * round-trip the selection and literature ids, and PrepareToEndWork fills Out.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.UI;
using Lorlevex.Ixrivo.Framework.Chemistry;
using Lorlevex.TeDy.Base;
using Lorlevex.TeDy.Base.UI;
using Lorlevex.TeDy.Database;
using Lorlevex.TeDy.Database.EDM;

// ReSharper disable EmptyConstructor

namespace Lorlevex.TDModule.Equilibrium.UI
{
    public partial class MendeleevTablePage : IxrivoUserControl, ITDPage<EquilibriumInputData>
    {
        /// <summary>
        /// Shared thicknesses reused by every border and text block the page builds; Th48 is 4
        /// horizontal and 8 vertical, and Th84 is the reverse.
        /// </summary>
        private static readonly Thickness Th1 = new Thickness(1.0);
        private static readonly Thickness Th2 = new Thickness(2.0);
        private static readonly Thickness Th48 = new Thickness(4, 8, 4, 8);
        private static readonly Thickness Th84 = new Thickness(8, 4, 8, 4);
        /// <summary>
        /// One RotateTransform shared by all rotated period and row labels, turning them -90
        /// degrees about the point (10, 12); as a RenderTransform it does not change the space that
        /// layout reserves for each label.
        /// </summary>
        private static readonly RotateTransform Rt = new RotateTransform(-90.0, 10, 12);
        /// <summary>
        /// Tooltips for the 18 group headers of the long layout, read as GroupTooltips[j - 1] for
        /// header column j from 1 to 18, so their order must follow the group columns.
        /// </summary>
        public static readonly string[] GroupTooltips = {
                                                            "щелочные металлы", "щелочноземельные металлы",
                                                            "подгруппа скандия", "подгруппа титана", "подгруппа ванадия",
                                                            "подгруппа хрома", "подгруппа марганца", "подгруппа железа",
                                                            "подгруппа кобальта", "подгруппа никеля", "подгруппа меди",
                                                            "подгруппа цинка",
                                                            "подгруппа бора", "подгруппа углерода", "пниктогены",
                                                            "халькогены",
                                                            "галогены", "инертные газы"
                                                        };

        /// <summary>
        /// Element-to-cell cache for the current drawing; it is cleared at the start of every
        /// DrawMendeleevTable, so after a layout switch it holds only the cells of the new layout.
        /// PressedCell, OnToggleRemoveButton and ResetToDefaults act through it.
        /// </summary>
        private readonly Dictionary<Ch, MtCell> _cellMap = new Dictionary<Ch, MtCell>();
        /// <summary>
        /// Name text block of each legend entry, keyed by block; filled by GetLegend in the long
        /// layout and emptied on every redraw.
        /// </summary>
        private readonly Dictionary<GroupsElements, TextBlock> _chFamiliesNames = new Dictionary<GroupsElements, TextBlock>();
        /// <summary>
        /// Block of each element, assigned by proton count; it is filled on the first draw only,
        /// because it is rebuilt only when empty.
        /// </summary>
        private readonly Dictionary<Ch, GroupsElements> _elementsGroups = new Dictionary<Ch, GroupsElements>();
        /// <summary>
        /// Current selection in toggle order; the list object itself is exposed through ChSelected
        /// and placed into Out.
        /// </summary>
        private readonly List<Ch> _chSelected = new List<Ch>();
        private readonly ObservableCollection<Substances> _selectedSubstances = new ObservableCollection<Substances>();
        /// <summary>
        /// Layout used by the next draw; it starts as Long and changes only in
        /// ViewModeSelectionChanged. Any value other than Short is drawn by the long-layout branch.
        /// </summary>
        private ClassificationSystemType _viewMode = ClassificationSystemType.Long;

        // ReSharper restore EmptyConstructor

        private static readonly ScaleTransform ScaleTransform =
            new ScaleTransform {ScaleX = 0.5, ScaleY = 0.5};

        public static List<int> IndexLiterat = new List<int>();

        /// <summary>
        /// The table is not drawn here; InitializePage does that once the XAML tree exists.
        /// </summary>
        public MendeleevTablePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Carries the new X and Y scale factors; every MtCell created by DrawMendeleevTable
        /// subscribes its NotifyScaleChanged to OnScaleChanged.
        /// </summary>
        public delegate void ScaleChanged(double SX, double SY);

        public event ScaleChanged OnScaleChanged;

        /// <summary>
        /// Sets the starting zoom for a layout from the primary screen's pixel width, which is read
        /// through Windows Forms. It writes the static ScaleTransform, which starts at 0.5 and is
        /// shared by every instance of this page, so a factor set for one page is seen by all.
        /// </summary>
        private static void SetScaleTransform(ClassificationSystemType classificationSystemType)
        {
            System.Drawing.Rectangle size = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            
            // Example: a 1920-pixel-wide screen gets 0.6 for the long layout and 0.52 for the
            // short one; a 1280-wide screen gets 0.5625 or 0.5; a screen narrower than 1024 keeps
            // whatever factor was last set, including any Ctrl+wheel zoom.
            if (size.Width >= 1920)
            {
                if (classificationSystemType == ClassificationSystemType.Long)
                {
                    ScaleTransform.ScaleX = ScaleTransform.ScaleY = 0.6;
                    return;
                }
                ScaleTransform.ScaleX = ScaleTransform.ScaleY = 0.52;
            }
            else if (size.Width >= 1024)
            {
                if (classificationSystemType == ClassificationSystemType.Long)
                {
                    ScaleTransform.ScaleX = ScaleTransform.ScaleY = 0.5625;
                    return;
                }
                ScaleTransform.ScaleX = ScaleTransform.ScaleY = 0.5;
            }
        }

        /// <summary>
        /// Returns the live selection list, not a copy; editing it directly does not set IsChanged.
        /// </summary>
        public List<Ch> ChSelected
        {
            get { return _chSelected; }
        }

        /// <summary>
        /// Handler attached to every cell's toggle button. It flips membership of the element
        /// stored in the button's Tag, so the first toggle adds the element to _chSelected and the
        /// next one removes it. A Tag that is not a Ch is ignored. IsChanged is raised only outside
        /// SetDataByXml's replay of a saved selection.
        /// </summary>
        private void OnToggleButton(object sender, RoutedEventArgs eventArgs)
        {
            Ch chSelected = ((ToggleButton) (sender)).Tag as Ch;

            if (chSelected == null)
                return;

            if (_chSelected.Contains(chSelected))
            {
                _chSelected.Remove(chSelected);
                if (!_isSetData) IsChanged = true;
            }
            else
            {
                _chSelected.Add(chSelected);
                if (!_isSetData) IsChanged = true;
            }
        }
        /// <summary>
        /// True only while SetDataByXml runs PressedCell; OnToggleButton checks it so that
        /// restoring a saved selection does not mark the page as changed.
        /// </summary>
        private bool _isSetData;

        /// <summary>
        /// Makes the checked state of the cells match a list of elements: it first unchecks every
        /// checked cell, then checks each cell whose element has the same ChId as a listed one.
        /// Matching by ChId rather than by object lets elements built elsewhere, such as those
        /// parsed from XML, find their cells. Only IsChecked is written here; _chSelected changes
        /// only through the handlers attached to the buttons. With an empty cache, as before the
        /// table is drawn, nothing gets checked.
        /// </summary>
        public void PressedCell(List<Ch> elements)
        {
            //Отжать все кнопки
            foreach (var cell in _cellMap.Values.Where(cell => cell.toggleButton.IsChecked == true))
                cell.toggleButton.IsChecked = false;

            //Нажать кнопки из списка
            foreach (var ch in from el in elements
                               from cell in _cellMap.Keys
                               where cell.ChId == el.ChId
                               select cell)
            {
                // An element listed twice is simply checked twice; a listed element with no cell
                // in the current layout is skipped.
                _cellMap[ch].toggleButton.IsChecked = true;
            }
        }

        /// <summary>
        /// Clears the selection by unchecking every cell and then emptying _chSelected explicitly,
        /// so the list ends up empty whatever the uncheck handlers did.
        /// </summary>
        public void OnToggleRemoveButton()
        {
            //Отжать все кнопки
            foreach (var cell in _cellMap.Values.Where(cell => cell.toggleButton.IsChecked == true))
                cell.toggleButton.IsChecked = false;
            _chSelected.Clear();
        }

        /// <summary>
        /// Builds the block legend used by the long layout. Each GroupsElements value gets a 38×38
        /// square coloured by MtCell.GetBrush with its name beside it, laid out in pairs of
        /// auto-width columns holding up to four entries each.
        /// </summary>
        private UIElement GetLegend()
        {
            //Прямоугольник внутри которого все легенды и кнопки будем рисовать
            var legendGrid = new Grid();

            //Количество строчек
            for (int i = 0; i < 6; i++)
            {
                legendGrid.RowDefinitions.Add(new RowDefinition());
            }

            //Количество столбцов
            legendGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            legendGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            legendGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            legendGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            legendGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            legendGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });


            //Перечислитель всех значений перечисления
            var chemFamilies = Enum.GetValues(typeof(GroupsElements));
            // i1 is the row within the current column pair, j1 is the column of its colour square,
            // and counter records whether the first wrap has already happened.
            int i1 = 0, j1 = 0;
            int counter = 0;
            //Цикл выбирает  обрабатывают каждое значение перечислителя
            foreach (GroupsElements family in chemFamilies)
            {
                var rect = new Border
                    {
                        BorderBrush = Brushes.LightYellow,
                        BorderThickness = Th1,
                        Width = 38,
                        Height = 38,
                        Background = MtCell.GetBrush(family),
                        Margin = Th2,
                        Tag = family,
                    };

                //Установка Grid.Row и Grid.Column для размещения контента
                Grid.SetRow(rect, i1);
                Grid.SetColumn(rect, j1);

                legendGrid.Children.Add(rect);

                // The label shows the enum value's name exactly as written in code.
                var tb = new TextBlock
                             {
                                 Text = family.ToString(),
                                 MaxWidth = 220,
                                 FontSize = 16,
                                 FontStyle = FontStyles.Italic,
                                 HorizontalAlignment = HorizontalAlignment.Left,
                                 VerticalAlignment = VerticalAlignment.Center,
                                 Margin = Th84,
                             };


                // The name sits one column right of its square, and the row index advances here
                // for the next entry.
                Grid.SetRow(tb, i1++);
                Grid.SetColumn(tb, j1 + 1);

                legendGrid.Children.Add(tb);

                // The name block is stored per family; the dictionary is emptied on each redraw.
                _chFamiliesNames[family] = tb;

                //Переход к следующей паре столбцов
                if (i1 == 4)
                {
                    // After four entries the next ones move to a new column pair: the first wrap
                    // goes to columns 2–3 and every later wrap to columns 4–5. Example: entries
                    // 0–3 fill rows 0–3 of columns 0–1, entries 4–7 columns 2–3, and entries 8–11
                    // columns 4–5.
                    i1 = 0;
                    j1 = counter == 0 ? 2 : 4; // хак
                    counter = 1;
                }
            }
            return legendGrid;
        }

        /// <summary>
        /// Ctrl+wheel zoom for the table. The base handler runs first, and e.Handled is left unset,
        /// so the wheel event keeps routing whether or not a zoom step happens.
        /// </summary>
        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            base.OnPreviewMouseWheel(e);

            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                // Each notch changes the scale by 1/1024 (0.009765625) in the wheel's direction,
                // whatever the size of e.Delta.
                double step = e.Delta > 0 ? 0.009765625 : -0.009765625; // set wanted scrolling / zooming factor here
                //Накладываеться ограничение на уменьшение размеров окна, но пока без ограничения на увеличения
                if (ScaleTransform.ScaleX + step < 0.375 && step < 0)
                {
                    // Zooming out stops before the factor would fall below 0.375, and zooming in
                    // has no upper limit. Example: at 0.38 a step down would give about 0.3702, so
                    // it is ignored; at 0.3848 it gives about 0.3750 and is applied.
                    return;
                }
                // Both axes change together so the table keeps its proportions; subscribed cells
                // are then told the new factors.
                ScaleTransform.ScaleX += step;
                ScaleTransform.ScaleY += step;
                if (OnScaleChanged != null)
                    OnScaleChanged(ScaleTransform.ScaleX, ScaleTransform.ScaleY);
            }
        }

        /// <summary>
        /// Unchecks every cell and clears the selection, as the framework's reset override.
        /// </summary>
        public override void ResetToDefaults()
        {
            foreach (var cell in _cellMap.Values)
                cell.toggleButton.IsChecked = false;
            if (ChSelected != null)
                ChSelected.Clear();
        }

#region implemented abstract members of IxrivoUserControl

        /// <summary>
        /// Генерирует контент, отображающий базовые функциональные элементы управления.
        /// </summary>
        /// <returns>
        /// Значение <c>true</c>, если контент был успешно построен; иначе <c>false</c>.
        /// </returns>
        /// <remarks>
        /// Переопределите данный метод в классах наследниках для добавления в визуальное дерево пользовательского контрола
        /// элементов управления в момент построения контента.<para/>
        /// Вызов метода осуществляется вызовом <see cref="IxrivoUserControl.BuildContent"/> метода объекта  IxrivoUserControl.
        /// </remarks>
        /// <seealso cref="IxrivoUserControl.BuildContent"/>
        /// <seealso cref="IxrivoUserControl.RebuildContent"/>
        /// <seealso cref="IxrivoUserControl.DestroyContent"/>
        protected override bool DerivedBuildContent()
        {
            // No content is built here; the table is drawn by InitializePage and again on every
            // layout change.
            return true;
        }

#endregion

#region Draw MendeleevTable methods

        /// <summary>
        /// Rebuilds the whole table in MtGrid for _viewMode. It empties the grid and the cell
        /// cache, sets the zoom for the layout and assigns each element its block once. It then
        /// draws header labels and one MtCell per element, placed by that element's period and
        /// group for the layout; the long layout also gets lanthanide and actinide markers and the
        /// legend. Each redraw creates fresh cells, and their checked state is taken from
        /// ChSelected, so the selection survives a layout switch.
        /// </summary>
        private void DrawMendeleevTable()
        {
            //Чистим все дочерние элементы grid'a
            _cellMap.Clear();
            _chFamiliesNames.Clear();
            MtGrid.Children.Clear();
            MtGrid.RowDefinitions.Clear();
            MtGrid.ColumnDefinitions.Clear();

            // The zoom is reset to the layout's default on every redraw, which discards any
            // Ctrl+wheel zoom. Listeners are notified now and again at the end, once the new cells
            // have subscribed.
            SetScaleTransform(_viewMode);

            if (OnScaleChanged != null)
                OnScaleChanged(ScaleTransform.ScaleX, ScaleTransform.ScaleY);

            // Blocks by proton count: s for 1–4 and 11/12, 19/20, 37/38, 55/56, 87/88; p for 5–10,
            // 13–18, 31–36, 49–54, 81–86, 113–118; d for 21–30, 39–48, 72–80, 104–112 plus 57 and
            // 89; f for 58–71 and 90–103. The ranges don't overlap, so each proton count matches
            // at most one block. For example, 57 lands in d and 58 in f. Any other count gets no
            // entry and later falls back to S_elements.
            if (_elementsGroups.Count == 0)
            {
                foreach (Ch chem in Ch.All)
                {
                    if (chem.ProtonCount >= 1 && chem.ProtonCount <= 4 ||
                        chem.ProtonCount == 11 || chem.ProtonCount == 12 ||
                        chem.ProtonCount == 19 || chem.ProtonCount == 20 ||
                        chem.ProtonCount == 37 || chem.ProtonCount == 38 ||
                        chem.ProtonCount == 55 || chem.ProtonCount == 56 ||
                        chem.ProtonCount == 87 || chem.ProtonCount == 88
                        )
                    {
                        _elementsGroups.Add(chem, GroupsElements.S_elements);
                    }

                    if (chem.ProtonCount >= 5 && chem.ProtonCount <= 10 ||
                        chem.ProtonCount >= 13 && chem.ProtonCount <= 18 ||
                        chem.ProtonCount >= 31 && chem.ProtonCount <= 36 ||
                        chem.ProtonCount >= 49 && chem.ProtonCount <= 54 ||
                        chem.ProtonCount >= 81 && chem.ProtonCount <= 86 ||
                        chem.ProtonCount >= 113 && chem.ProtonCount <= 118
                        )
                    {
                        _elementsGroups.Add(chem, GroupsElements.P_elements);
                    }

                    if (chem.ProtonCount >= 21 && chem.ProtonCount <= 30 ||
                        chem.ProtonCount >= 39 && chem.ProtonCount <= 48 ||
                        chem.ProtonCount >= 72 && chem.ProtonCount <= 80 ||
                        chem.ProtonCount >= 104 && chem.ProtonCount <= 112 ||
                        chem.ProtonCount == 57 ||
                        chem.ProtonCount == 89
                        )
                    {
                        _elementsGroups.Add(chem, GroupsElements.D_elements);
                    }

                    if (chem.ProtonCount >= 58 && chem.ProtonCount <= 71 ||
                        chem.ProtonCount >= 90 && chem.ProtonCount <= 103
                        )
                    {
                        _elementsGroups.Add(chem, GroupsElements.F_elements);
                    }
                }
            }

            // Short is handled explicitly; Long and any other value go to the default branch.
            switch (_viewMode)
            {
                case ClassificationSystemType.Short:
                {
                    // A LayoutTransform, unlike a RenderTransform, scales the size the grid takes
                    // up in layout, so zooming also resizes the space around the table.
                    MtGrid.LayoutTransform = ScaleTransform;

                    //Добавляем нулевую строку.
                    MtGrid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(50)});

                    // Short-layout grid: a 50-pixel header row plus 13 rows of 100 pixels, and 15
                    // equal star columns that are each at least 110 pixels wide.
                    GridLength rowHeight = new GridLength(100);
                    GridLength columnWidth = new GridLength(1, GridUnitType.Star);

                    //Количество строчек
                    //В MtGrid они ограничены по 13(всего 14, т.к. плюс нулевая) штук - т.к. у нас только 13 периодов. 
                    for (int i = 1; i < 14; i++)
                    {
                        MtGrid.RowDefinitions.Add(new RowDefinition {Height = rowHeight});
                    }

                    //Количество столбцов
                    for (int i = 0; i < 15; i++)
                    {
                        MtGrid.ColumnDefinitions.Add(new ColumnDefinition
                            {
                                Width = columnWidth,
                                MinWidth = 110,
                            });
                    }

                    //Рассматривает все элементы точка-столбец
                    for (int i = 0; i < 14; i++)
                    {
                        // Header skeleton: for rows 1–10 it adds a rotated period label in column
                        // 0, with periods repeating as 1, 2, 3, 4, 4, 5, 5, 6, 6, 7, and a rotated
                        // row label I–X in column 1. For columns 0–12 it adds a group header from
                        // cl_arr, placed in the row that rw_arr gives at the same index.
                        for (int j = 0; j < 14; j++)
                        {
                            string[] str_per = {"1", "2", "3", "4", "4", "5", "5", "6", "6", "7", "7"};
                            string[] str_grp = {"I", "II", "III", "IV", "V", "VI", "VII", "VIII", "IX", "X", "XI"};
                            int[] rw_arr = {0, 0, 0, 1, 1, 1, 1, 1, 1, 3, 3, 3, 0};
                            string[] cl_arr = {
                                                  "период", "ряд", "I", "II", "III", "IV", "V", "VI", "VII", "VIII",
                                                  "VIII",
                                                  "VIII", "VIII"
                                              };

                            //Заполнение скелета
                            if (i >= 1 && i <= 10)
                            {
                                var tb1 = new TextBlock
                                              {
                                                  Text = str_per[i - 1],
                                                  VerticalAlignment = VerticalAlignment.Center,
                                                  HorizontalAlignment = HorizontalAlignment.Center,
                                                  Width = 24,
                                                  Height = 24,
                                                  FontSize = 20,
                                                  RenderTransform = Rt
                                              };

                                var rect1 = new Border
                                                {
                                                    BorderBrush = Brushes.LightYellow,
                                                    BorderThickness = Th1,
                                                    Background = Brushes.LightBlue,
                                                    Width = 30,
                                                    Child = tb1,
                                                    Margin = Th84,
                                                    ToolTip = "период " + i,
                                                    HorizontalAlignment = HorizontalAlignment.Right
                                                };

                                if (i == 0)
                                    rect1.ToolTip = "период";

                                Grid.SetRow(rect1, i);
                                Grid.SetColumn(rect1, 0);
                                MtGrid.Children.Add(rect1);
                            }

                            if (i >= 1 && i <= 10)
                            {
                                var tb1 = new TextBlock
                                              {
                                                  Text = str_grp[i - 1],
                                                  VerticalAlignment = VerticalAlignment.Center,
                                                  HorizontalAlignment = HorizontalAlignment.Center,
                                                  Height = 24,
                                                  FontSize = 20,
                                                  RenderTransform = Rt
                                              };

                                if (i == 0)
                                    tb1.VerticalAlignment = VerticalAlignment.Bottom;

                                var rect1 = new Border
                                                {
                                                    BorderBrush = Brushes.LightYellow,
                                                    BorderThickness = Th1,
                                                    Background = Brushes.LightBlue,
                                                    Child = tb1,
                                                    Margin = Th84,
                                                    ToolTip = "ряд " + i
                                                };

                                if (i == 0)
                                {
                                    rect1.ToolTip = "";
                                    rect1.Height = 60;
                                    rect1.VerticalAlignment = VerticalAlignment.Bottom;
                                }

                                Grid.SetRow(rect1, i);
                                Grid.SetColumn(rect1, 1);
                                MtGrid.Children.Add(rect1);
                            }

                            if (j >= 0 && j <= 12)
                            {
                                var tb2 = new TextBlock
                                              {
                                                  Text = cl_arr[j],
                                                  Foreground = Brushes.LightYellow,
                                                  VerticalAlignment = VerticalAlignment.Center,
                                                  HorizontalAlignment = HorizontalAlignment.Center,
                                                  FontSize = 22,
                                              };

                                var rect2 = new Border
                                                {
                                                    BorderBrush = Brushes.LightYellow,
                                                    BorderThickness = Th1,
                                                    Background = Brushes.Thistle,
                                                    Child = tb2,
                                                    Margin = Th48,
                                                    VerticalAlignment = VerticalAlignment.Bottom
                                                };

                                // Example: j = 3 puts "II" in row 1 of column 3, j = 9 puts "VIII"
                                // in row 3, and j = 12 puts the last "VIII" in row 0.
                                Grid.SetRow(rect2, rw_arr[j]);
                                Grid.SetColumn(rect2, j);
                                MtGrid.Children.Add(rect2);
                            }
                        }
                    }

                    // Element cells for the short layout; elements whose ChId value is above 111
                    // get no cell here.
                    foreach (Ch chem in Ch.All)
                    {
                        if ((int) chem.ChId > 111)
                            continue;

                        // ri and ci shift the period/group position. Ordinary elements move one
                        // column right, lanthanides (58–71) move four rows down and three columns
                        // left, and actinides (90–103) move three rows down and three columns
                        // left. Example: with short period p, group g and offset o, an ordinary
                        // element lands at row p and column g + o + 1, and a lanthanide at row p +
                        // 4 and column g + o − 3.
                        int ri = 0;
                        int ci = 1;

                        if (chem.ProtonCount >= 58 && chem.ProtonCount <= 71)
                        {
                            ri = 4;
                            ci = -3;
                        }
                        else if (chem.ProtonCount >= 90 && chem.ProtonCount <= 103)
                        {
                            ri = 3;
                            ci = -3;
                        }

                        MtCell tButton;
                        // Because the cache was emptied at the start of this draw, an entry is
                        // found only if Ch.All yields the same element twice in one pass.
                        if (_cellMap.ContainsKey(chem))
                        {
                            tButton = _cellMap[chem];
                        }
                        else
                        {
                            // The block falls back to S_elements when _elementsGroups has no entry
                            // for the element; the scan keeps the last matching pair.
                            GroupsElements groupElement = GroupsElements.S_elements;
                            foreach (var pair in _elementsGroups)
                            {
                                if (pair.Key == chem)
                                    groupElement = pair.Value;
                            }

                            tButton = new MtCell
                                          {
                                              ChSource = chem,
                                              GrElement = groupElement
                                          };

                            // BuildContent runs before toggleButton is touched. The new cell takes
                            // its checked state from ChSelected and is subscribed to scale changes
                            // before it is cached.
                            tButton.BuildContent();
                            tButton.toggleButton.IsChecked = ChSelected.Contains(chem);
                            OnScaleChanged += tButton.NotifyScaleChanged;
                            _cellMap.Add(chem, tButton);

                            // Handlers are attached only after the initial IsChecked is set, so
                            // restoring the checked state from ChSelected does not reach
                            // OnToggleButton and cannot add the element to the list a second time.
                            tButton.AttachHandlers(OnToggleButton, OnToggleButton);
                        }


                        Grid.SetRow(tButton, chem.Categories.Period[ClassificationSystemType.Short] + ri);
                        Grid.SetColumn(tButton, chem.Categories.ChGroup[ClassificationSystemType.Short]
                                                + chem.Categories.Offset + ci);

                        // Proton counts 109 and 115 are disabled in every case. Every other cell
                        // is enabled only when DataManager reports data for the element's Id, so
                        // elements without data cannot be clicked.
                        if (chem.ProtonCount == 109 || chem.ProtonCount == 115)
                        {
                            tButton.toggleButton.IsEnabled = false;
                        }

                        if ((chem.ProtonCount != 109) && (chem.ProtonCount != 115))
                        {
                            tButton.toggleButton.IsEnabled = DataManager.Instance.ExistDataContainsChId(chem.Id);
                        }

                        MtGrid.Children.Add(tButton);
                    }
                    break;
                }

                default:
                {
                    // Long-layout grid: a 55-pixel header row plus 10 rows of 110 pixels, a narrow
                    // star column 0 for period labels, and 18 group columns of weight 3 that are
                    // each at least 110 pixels wide.
                    MtGrid.LayoutTransform = ScaleTransform;

                    //Добавляем нулевую строку.
                    MtGrid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(55)});

                    GridLength rowHeight = new GridLength(110);
                    GridLength columnWidth = new GridLength(3, GridUnitType.Star);

                    //Количество строчек
                    //В MtGrid они ограничены по 10(всего 11, т.к. плюс нулевая) штук. 
                    for (int i = 1; i < 11; i++)
                    {
                        MtGrid.RowDefinitions.Add(new RowDefinition {Height = rowHeight});
                    }

                    //Количество столбцов
                    //В MtGrid они ограничены по 19 штук - т.к. у нас только 18 групп.
                    MtGrid.ColumnDefinitions.Add(new ColumnDefinition
                        {
                            Width = new GridLength(1, GridUnitType.Star)
                        });

                    for (int i = 1; i < 19; i++)
                    {
                        MtGrid.ColumnDefinitions.Add(new ColumnDefinition
                            {
                                Width = columnWidth,
                                MinWidth = 110
                            });
                    }

                    //Рассматривает все элементы точка-столбец
                    for (int i = 0; i < 11; i++)
                    {
                        // Header skeleton: only row 0 and column 0 produce labels, so each label
                        // is added once. Column 0 gets rotated period numbers 1–7 in rows 1–7. Row
                        // 0 drives the 18 group headers, each placed in column j and in row
                        // rw_arr[j − 1], with tooltip GroupTooltips[j − 1].
                        for (int j = 0; j < 19; j++)
                        {

                            //Заполнение скелета
                            if (i == 0 || j == 0)
                            {
                                int[] rw_arr = {0, 1, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 1, 1, 1, 1, 1, 0};
                                string[] cl_arr =
                                    {
                                        " ",
                                        "IA", "IIA",
                                        "IIIB", "IVB", "VB", "VIB", "VIIB",
                                        "VIIIB", "VIIIB", "VIIIB", "IB", "IIB",
                                        "IIIA", "IVA", "VA", "VIA", "VIIA", "VIIIA"
                                    };
                                if (i >= 1 && i <= 7)
                                {
                                    var tb1 = new TextBlock
                                                  {
                                                      Text = i.ToString(CultureInfo.InvariantCulture),
                                                      VerticalAlignment = VerticalAlignment.Center,
                                                      HorizontalAlignment = HorizontalAlignment.Center,
                                                      Width = 24,
                                                      FontSize = 20,
                                                      RenderTransform = Rt
                                                  };

                                    var rect1 = new Border
                                                    {
                                                        BorderBrush = Brushes.LightYellow,
                                                        BorderThickness = Th1,
                                                        Background = Brushes.LightBlue,
                                                        Width = 30,
                                                        Child = tb1,
                                                        Margin = Th84,
                                                        ToolTip = "период " + i
                                                    };

                                    Grid.SetRow(rect1, i);
                                    Grid.SetColumn(rect1, 0);
                                    MtGrid.Children.Add(rect1);
                                }

                                if (j >= 1 && j <= 18)
                                {
                                    var tb2 = new TextBlock
                                                  {
                                                      Text = cl_arr[j],
                                                      Foreground = Brushes.LightYellow,
                                                      VerticalAlignment = VerticalAlignment.Center,
                                                      HorizontalAlignment = HorizontalAlignment.Center,
                                                      FontSize = 22
                                                  };

                                    var rect2 = new Border
                                                    {
                                                        BorderBrush = Brushes.LightYellow,
                                                        BorderThickness = Th1,
                                                        Background = Brushes.Thistle,
                                                        Child = tb2,
                                                        Margin = Th48,
                                                        VerticalAlignment = VerticalAlignment.Bottom,
                                                        ToolTip = GroupTooltips[j - 1]
                                                    };

                                    // Example: j = 1 ("IA") and j = 18 ("VIIIA") sit in row 0, j =
                                    // 2 ("IIA") and j = 13–17 in row 1, and j = 3–12 in row 3.
                                    Grid.SetRow(rect2, rw_arr[j - 1]);
                                    Grid.SetColumn(rect2, j);
                                    MtGrid.Children.Add(rect2);
                                }
                            }
                        }
                    }

                    // Flags that let the red read-only "L" and "A" markers be added once each, at
                    // the first lanthanide (58–71) and the first actinide (90–103) that Ch.All
                    // yields.
                    int lanthanideMarkerAdded = 0, actinideMarkerAdded = 0;
                    foreach (Ch chem in Ch.All)
                    {
                        int ri = 0;

                        if (chem.ProtonCount >= 58 && chem.ProtonCount <= 71)
                        {
                            // Lanthanides are drawn three rows below their long-layout period, and
                            // the marker goes one column left of the first lanthanide met.
                            ri = 3;
                            if (lanthanideMarkerAdded == 0)
                            {
                                TextBox textBox = new TextBox();
                                textBox.Text = "L";
                                textBox.TextAlignment = TextAlignment.Center;
                                textBox.Background = Brushes.Lavender;
                                textBox.FontSize = 26;
                                textBox.VerticalAlignment = VerticalAlignment.Center;
                                textBox.Foreground = Brushes.Red;
                                textBox.IsReadOnly = true;
                                Grid.SetRow(textBox, chem.Categories.Period[ClassificationSystemType.Long] + ri);
                                Grid.SetColumn(textBox, chem.Categories.ChGroup[ClassificationSystemType.Long] +
                                                            chem.Categories.Offset - 1);

                                MtGrid.Children.Add(textBox);
                                lanthanideMarkerAdded++;
                            }
                        }
                        else if (chem.ProtonCount >= 90 && chem.ProtonCount <= 103)
                        {
                            // Actinides get the same three-row shift, and their "A" marker goes
                            // one column left of the first actinide met.
                            ri = 3;
                            if (actinideMarkerAdded == 0)
                            {
                                TextBox textBox = new TextBox();
                                textBox.Text = "A";
                                textBox.TextAlignment = TextAlignment.Center;
                                textBox.Background = Brushes.Lavender;
                                textBox.FontSize = 26;
                                textBox.Foreground = Brushes.Red;
                                textBox.VerticalAlignment = VerticalAlignment.Center;
                                textBox.IsReadOnly = true;
                                Grid.SetRow(textBox, chem.Categories.Period[ClassificationSystemType.Long] + ri);
                                Grid.SetColumn(textBox, chem.Categories.ChGroup[ClassificationSystemType.Long] +
                                                            chem.Categories.Offset - 1);
                                MtGrid.Children.Add(textBox);
                                actinideMarkerAdded++;
                            }
                        }

                        MtCell tButton;
                        if (_cellMap.ContainsKey(chem))
                        {
                            tButton = _cellMap[chem];
                        }
                        else
                        {
                            GroupsElements groupElement = GroupsElements.S_elements;
                            foreach (var pair in _elementsGroups)
                            {
                                if (pair.Key == chem)
                                    groupElement = pair.Value;
                            }

                            tButton = new MtCell
                                          {
                                              ChSource = chem,
                                              GrElement = groupElement
                                          };

                            tButton.BuildContent();
                            tButton.toggleButton.IsChecked = ChSelected.Contains(chem);
                            OnScaleChanged += tButton.NotifyScaleChanged;
                            _cellMap.Add(chem, tButton);

                            tButton.AttachHandlers(OnToggleButton, OnToggleButton);
                        }

                        // The long-layout position is period + ri by group + offset. Ordinary
                        // elements get no column shift, and no ChId cut-off applies here.
                        Grid.SetRow(tButton, chem.Categories.Period[ClassificationSystemType.Long] + ri);
                        Grid.SetColumn(tButton, chem.Categories.ChGroup[ClassificationSystemType.Long]
                                                + chem.Categories.Offset);
                        
                        if (chem.ProtonCount == 109 || chem.ProtonCount == 115)
                        {
                            tButton.toggleButton.IsEnabled = false;
                        }

                        if ((chem.ProtonCount != 109) && (chem.ProtonCount != 115))
                        {
                            tButton.toggleButton.IsEnabled = DataManager.Instance.ExistDataContainsChId(chem.Id);
                        }

                        MtGrid.Children.Add(tButton);
                    }

                    // The legend is laid over rows 1–2 and columns 4–9 of the table.
                    UIElement legend = GetLegend();

                    Grid.SetRow(legend, 1);
                    Grid.SetRowSpan(legend, 2);
                    Grid.SetColumn(legend, 4);
                    Grid.SetColumnSpan(legend, 6);
                    MtGrid.Children.Add(legend);
                    break;
                }
            }

            // Second notification, so that the cells created in this draw receive the current
            // factors.
            if (OnScaleChanged != null)
                OnScaleChanged(ScaleTransform.ScaleX, ScaleTransform.ScaleY);
        }

#endregion

        //Обработка события смены типа отображения таблицы
        private void ViewModeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Проверка объекта, если ссылка не указывает на объект, выходим
            var cb = sender as ComboBox;
            // Events from anything other than a ComboBox with a ComboBoxItem selected are ignored.
            if (cb == null)
                return;

            //Считываем текущий Item
            var item = cb.SelectedItem as ComboBoxItem;
            if (item == null)
                return;

            // The item's Tag must be the exact, case-sensitive name of a ClassificationSystemType
            // value, or Enum.Parse throws; a missing or empty Tag leaves the layout unchanged.
            string mode = item.Tag as string;
            if (!string.IsNullOrEmpty(mode))
            {
                //Парсим строку
                _viewMode = (ClassificationSystemType) Enum.Parse(typeof (ClassificationSystemType), mode);
                // If the event arrives before the named grid has been assigned, the new mode is
                // only stored and takes effect at the next draw.
                if (MtGrid != null) DrawMendeleevTable();
            }
        }

        #region ITDPage

        /// <summary>
        /// Получает или задает входные данные страницу.
        /// </summary>
        public EquilibriumInputData InputData { get; set; }

        /// <summary>
        /// Выолняет первоначальную инициализацию страницы.
        /// </summary>
        /// <returns>
        /// Значение <c>true</c>, если при выполенении инициализации ошибок в данных не возникло, иначе <c>false</c>.
        /// </returns>
        public bool InitializePage()
        {
            // Draws the table, binds the literature list to LiterarySources.Instance, builds it
            // and preselects the entry at index 6, assigning the selection after the data source
            // and BuildContent calls. Returns true whenever it completes.
            DrawMendeleevTable();
            this.LiteraturesComboBox.DataSource = LiterarySources.Instance;
            LiteraturesComboBox.BuildContent();
            LiteraturesComboBox.SelectedItems = new List<object>
                {
                    LiterarySources.Instance[6]
                };
            PageIsInitialized = true;

            return true;
        }

        /// <summary>
        /// Получает, признак того, что данная страница была инициализирована (запускался вызов метода Initialization).
        /// </summary>
        public bool PageIsInitialized { get; private set; }

        /// <summary>
        /// Возвращает, определяет, что данная страница определяет свой механизм навигации по страницам.
        /// </summary>
        public bool DefineCustomScrolling { get; protected set; }

        /// <summary>
        /// Возвращает или задает признак ленивой загрузки объекта страницы с помощью механизма переноса отрисовки в потоке User-а.
        /// </summary>
        public bool LazyLoading { get; private set; }
        /// <summary>
        /// Выполняет валидацию данных страницы.
        /// </summary>
        /// <param name="errorCollector">Объект, проверяющий ошибки.</param>
        /// <returns>
        /// Значение <c>true</c>, если данные корректны, иначе <c>false</c>. При этом все найденные ошибки собираются в объекте <see cref="ErrorCollector"/>.
        /// </returns>
        public bool Validate(out ErrorCollector errorCollector)
        {
            // No checks are made: validation succeeds with an empty collector.
            errorCollector = new ErrorCollector();
            return true;
        }

        /// <summary>
        /// Поулчает, определяет, что данные на странице были изменены.
        /// </summary>
        public bool IsChanged { get; private set; }

        /// <summary>
        /// Получает, входные данные для страницы.
        /// </summary>
        public object In { get; set; }

        /// <summary>
        /// Получает, выходные данные со страницы.
        /// </summary>
        public object Out { get; private set; }
        /// <summary>
        /// Выполняет крайние преобразования на странице перед окончанием работы страницы.
        /// </summary>
        public void PrepareToEndWork()
        {
            // When the selection holds an element with ChId H, that entry is replaced by
            // whichever of MtCell.CkD, CkT and CkH are set. Out then carries the selected
            // literature and this adjusted list.
            var chSelected = _chSelected.FirstOrDefault(ch1 => ch1.ChId == ChId.H);
            if (chSelected != null)
            {
                _chSelected.Remove(chSelected);
                if (MtCell.CkD != null) _chSelected.Add(MtCell.CkD);
                if (MtCell.CkT != null) _chSelected.Add(MtCell.CkT);
                if (MtCell.CkH != null) _chSelected.Add(MtCell.CkH);
            }
            // Out becomes a two-element array: the literature combo box's selected items and the
            // _chSelected list object itself, not a copy, so later edits to the selection show
            // through Out.
            Out = new object[] { LiteraturesComboBox.SelectedItems, _chSelected };
        }
        /// <summary>
        /// Создает структуру XML-элементов на основании представленных данных.
        /// </summary>
        /// <param name="options">Параметры сериализации.</param>
        /// <param name="fileInfo">Информация о файле.</param>
        /// <returns>
        /// Объект <see cref="XElement"/> , представляющий собой структуру Xml-элементов.
        /// </returns>
        public override XElement SerializeToXml(string options = null, FileInfo fileInfo = null)
        {
            // Writes the selection as element ids joined by ";" inside an xChSelected child. The
            // Id of each selected LiterarySource, formatted with the invariant culture, is joined
            // by ", " into a LiterarySources attribute, and selected items of other types are left
            // out. Example: sources with ids 3 and 7 give LiterarySources="3, 7". SetDataByXml
            // reads back these same names.
            var xPage = new XElement("MendeleevTablePage");
            var xChems = new XElement("xChSelected");
            var ids = Util.GetChIds(ChSelected);
            xChems.Add(GenericHelper.GetSequence(ids, ";"));
            var strIndexes = from ls in LiteraturesComboBox.SelectedItems.OfType<LiterarySource>()
                                     select ls.Id.ToString(CultureInfo.InvariantCulture);

            xPage.Add(xChems);
            xPage.Add(new XAttribute("LiterarySources", GenericHelper.GetSequence(strIndexes, ", ")));
            return xPage;
        }
        /// <summary>
        /// Метод для восстановления объекта из структуры XML-элементов.
        /// </summary>
        /// <param name="xElement">Xml-объект с информацией о десериализуемом объекте.</param>
        /// <param name="file">Информация о файле передаваемом в метод.</param>
        /// <returns>
        /// Значение <c>true</c>, если десериализация произошла без ошибок, иначе <c>false</c>.
        /// </returns>
        public override bool SetDataByXml(XElement xElement, FileInfo file = null)
        {
            // Restores a page written by SerializeToXml. A root whose name is not
            // MendeleevTablePage is ignored. Each ';'-separated id in xChSelected is parsed with
            // Ch.Parse, given standard isotopic concentrations and collected; the cells are then
            // checked through PressedCell. The method returns true whenever it completes.
            var chems = new List<Ch>();
            string tag = xElement.Name.ToString();
            Ch tempCh = default(Ch);
            if (tag == "MendeleevTablePage")
            {
                foreach (var xRoot in xElement.Elements())
                {
                    tag = xRoot.Name.ToString();
                    if (tag == "xChSelected")
                    {
                        // RemoveEmptyEntries drops empty pieces, such as the one after a trailing
                        // ';' or the one from an empty element.
                        var ss = xRoot.Value.Split(new[]{';'}, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var strId in ss)
                        {
                            Ch.Parse(strId, out tempCh);
                            tempCh.SetStandardIsotopicConcentrations();
                            chems.Add(tempCh);
                        }
                    }
                }
                
                // _isSetData brackets only the PressedCell call, so toggles raised while the
                // restored cells are checked do not count as user changes.
                _isSetData = true;
                PressedCell(chems);
                _isSetData = false;

                foreach (var xAttrib in xElement.Attributes())
                {
                    tag = xAttrib.Name.ToString();
                    if (tag == "LiterarySources")
                    {
                        // Ids are split on ','. int.TryParse with its default style accepts the
                        // leading space left by the ", " separator, so "3, 7" yields 3 and 7.
                        // Pieces that are not integers are skipped, and each parsed id is looked
                        // up by Id among LiterarySources.Instance.
                        var indexesString = xAttrib.Value.Split(new[]{','}, StringSplitOptions.RemoveEmptyEntries);
                        List<object> objects = new List<object>();
                        foreach (string index in indexesString)
                        {
                            int i;
                            if (int.TryParse(index, out i))
                            {
                                objects.Add(LiterarySources.Instance.FirstOrDefault(li => li.Id == i));
                            }
                        }
                        LiteraturesComboBox.SelectedItems = objects;
                    }
                }
                // The page is reported unchanged after a restore, whatever the toggles did.
                IsChanged = false;
            }
            return true;
        }
        #endregion
    }
}
