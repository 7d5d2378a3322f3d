/*
 * Builds a grid of editable parameter rows from Source, with a label in column 0, an editor chosen
 * by the parameter's generic value type in column 1, and, for numeric parameters with a Unit
 * property, a unit text in column 2. The label and editor of each parameter are recorded in _map,
 * so that text box edits can recolour both red or black depending on whether Parameter.SetValue
 * accepted the text. ResetToDefaults clears the map and removes the added elements so the content
 * can be built again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Syncfusion.Windows.Shared;
using Lorlevex.Ixrivo.Framework.Base.UI;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.Units;

namespace Lorlevex.TeDy.Base.UI
{
    /// <summary>
    /// Представляет собой стандартный контролл отображения параметров
    /// </summary>
    public partial class ParameterViewer : IxrivoUserControl
    {
        private static readonly Thickness Th2 = new Thickness(2.0);

        /// <summary>
        /// Максимальная ширина по умолчанию
        /// </summary>
        public static double WidthLimit = 0.0;

        public IEnumerable<Parameter> Source;

        /// <summary>
        /// Если этот метод задан, в отображение движка будут попадать только параметры, удовлетворяющие условию
        /// </summary>
        public Predicate<Parameter> Filter;

        /// <summary>
        /// Показывать бордюр
        /// </summary>
        public bool ShowBorder { get; set; }

        /// <summary>
        /// Заголовок 
        /// (если не задан - не будет отображён)
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Позволяет пользователям редактировать значения параметров
        /// </summary>
        public bool AllowEdit { get; set; }

        /// <summary>
        /// Holds, for each parameter, the elements recoloured by IndicateDataValid and
        /// IndicateDataError: the name TextBlock (not its border) and the editor.
        /// </summary>
        private readonly Dictionary<Element, List<FrameworkElement>> _map = new Dictionary<Element, List<FrameworkElement>>();
        

                

        public ParameterViewer()
        {
            this.InitializeComponent();
            // Editing is allowed by default, and turning AllowEdit off makes the text and time
            // editors read-only and disables check boxes.
            this.ShowBorder = false;
            this.AllowEdit = true;
        }


        public override void ResetToDefaults()
        {
            _map.Clear();
            // Only the first child of mainGrid is kept, and every element placed by
            // DerivedBuildContent is removed.
            this.mainGrid.Children.RemoveRange(1, mainGrid.Children.Count - 1);
        }

        protected override bool DerivedBuildContent()
        {
            if(this.Source == null)
                return false;
            this.tbTitle.Text = Title;
            // A WidthLimit of 0 (the default) leaves the grid's width unlimited.
            this.mainGrid.MaxWidth = WidthLimit > 0 ? WidthLimit : double.PositiveInfinity;
            // Parameter rows start at 1, leaving row 0 to the grid's own content.
            int row = 1;
            foreach (Parameter p in this.Source)
            {
                // A parameter rejected by Filter gets no row and no _map entry, and row is not
                // advanced.
                if(this.Filter != null && !Filter(p))
                    continue;
                this.mainGrid.RowDefinitions.Add(
                    new RowDefinition
                    {
                        Height = GridLength.Auto
                    });
                // название параметра
                TextBlock tbName = new TextBlock
                {
                    Text = p.Label,
                    TextWrapping = TextWrapping.Wrap,
                    TextAlignment = TextAlignment.Justify,
                    Foreground = Brushes.Black
                };
                // With ShowBorder the name is wrapped in a thin gray border, and the border
                // receives the grid placement, margin and tooltip, while _map keeps the inner
                // TextBlock.
                FrameworkElement tbElem = !ShowBorder ? 
                    (FrameworkElement)tbName : 
                    new Border
                {
                    Child = tbName,
                    BorderBrush = Brushes.Gray,
                    BorderThickness = new Thickness(0.5)
                };
                string toolTipText = string.Empty;
                if (!string.IsNullOrEmpty(p.Description))
                {
                    toolTipText = p.Description;
                }
                tbElem.Margin = Th2;
                Grid.SetRow(tbElem, row);
                Grid.SetColumn(tbElem, 0);
                this.mainGrid.Children.Add(tbElem);
                Add(p, tbName);
                // значение
                FrameworkElement editor = GetEditor(p);
                Grid.SetRow(editor, row);
                Grid.SetColumn(editor, 1);
                this.mainGrid.Children.Add(editor);
                // Only numeric parameters whose Unit property holds an IUnit get the third column,
                // and the others leave it empty.
                if (p.Type == ParameterType.Numeric)
                {
                    // единица измерения
                    var u = p.GetPropertyValue("Unit") as IUnit;
                    if (u != null)
                    {
                        TextBlock tbUnit = new TextBlock
                        {
                            Text = u.Quantity.RuName,
                            TextWrapping = TextWrapping.Wrap,
                            TextAlignment = TextAlignment.Justify,
                            Foreground = Brushes.Black,
                            Margin = Th2
                        };
                        Grid.SetRow(tbUnit, row);
                        Grid.SetColumn(tbUnit, 2);
                        this.mainGrid.Children.Add(tbUnit);
                    }
                }

                if (!string.IsNullOrEmpty(toolTipText))
                {
                    // The description is shown as a tooltip on both the label and the editor.
                    editor.ToolTip = tbElem.ToolTip = toolTipText;
                }
                
                Add(p, editor);

                row++;
            }
            return true;
        }

        private FrameworkElement GetEditor(Parameter parameter)
        {
            // The editor is chosen from the first generic type argument of the parameter's runtime
            // type, so every parameter in Source must be of a generic type, and for example a
            // PScalar<bool> yields bool and therefore a CheckBox.
            Type type = parameter.GetType().GetGenericArguments()[0];
            if (type == typeof(TimeSpan))
            {
                TimeSpanEdit dt = new TimeSpanEdit
                {
                    VerticalContentAlignment = VerticalAlignment.Center,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    ShowArrowButtons = true,
                    Format = "d 'д' h 'ч' m 'м' s 'с'",
                    IncrementOnScrolling = true,
                    AllowNull = false,
                    Margin = Th2,
                    IsReadOnly = !AllowEdit
                };
                // The two-way binding on Value writes the chosen time span straight into the
                // parameter.
                Binding binding = new Binding
                {
                    Source = parameter,
                    Path = new PropertyPath("Value"),
                    Mode = BindingMode.TwoWay
                };
                dt.SetBinding(TimeSpanEdit.ValueProperty, binding);
                return dt;
            }
            if(type == typeof(DateTime))
            {
                DateTimeEdit dt = new DateTimeEdit
                {
                    VerticalContentAlignment = VerticalAlignment.Center,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    Pattern = DateTimePattern.LongDate,
                    CultureInfo = new CultureInfo("ru-RU"),
                    Margin = Th2,
                    IsReadOnly = !AllowEdit
                };
                Binding binding = new Binding
                {
                    Source = parameter,
                    Path = new PropertyPath("Value"),
                    Mode = BindingMode.TwoWay
                };
                dt.SetBinding(DateTimeEdit.DateTimeProperty, binding);
                return dt;
            }
            if (type == typeof(bool))
            {
                // A bool parameter is expected to be a PScalar<bool>, and the check box writes
                // back through its Checked and Unchecked handlers instead of a binding.
                PScalar<bool> pb = (PScalar<bool>)parameter;
                CheckBox cbb = new CheckBox
                {
                    VerticalContentAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = Th2,
                    Tag = parameter,
                    IsChecked = pb.Value,
                    IsEnabled = AllowEdit
                };
                // Handlers are attached after IsChecked is set, so the initial state does not
                // write back to the parameter.
                cbb.Checked += OnCheckBoxChecked;
                cbb.Unchecked += OnCheckBoxUnchecked;
                return cbb;
            }
            // All other value types are edited as text, starting from ValueString.
            TextBox tb = new TextBox
            {
                Text = parameter.ValueString(),
                VerticalContentAlignment = VerticalAlignment.Center,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                TextWrapping = TextWrapping.WrapWithOverflow,
                Margin = Th2,
                Tag = parameter,
                IsReadOnly = !AllowEdit
            };
            // The handler is attached after Text is set, so filling the box does not trigger
            // validation, but afterwards every keystroke is sent to SetValue.
            tb.TextChanged += OnTextBoxValueChanged;
            return tb;
        }

        /// <summary>
        /// Appends to an existing list, so the label and the editor of one parameter share an
        /// entry.
        /// </summary>
        private void Add(Element element, FrameworkElement fe)
        {
            if (!_map.ContainsKey(element))
                _map.Add(element, new List<FrameworkElement>{fe});
            else
                _map[element].Add(fe);
        }

        protected virtual void IndicateDataValid(Element element)
        {
            // An element never passed to Add makes the indexer throw KeyNotFoundException.
            List<FrameworkElement> list = _map[element];
            if (list == null) return;
            foreach (FrameworkElement f in list)
            {
                // TextBlock is not a Control, so both casts are tried to reach either kind of
                // element.
                Control c = f as Control;
                Brush brFg = Brushes.Black;
                if (c != null)
                    c.Foreground = brFg;
                TextBlock tbb = f as TextBlock;
                if (tbb != null)
                    tbb.Foreground = brFg;
            }
        }

        protected virtual void IndicateDataError(Element element)
        {
            List<FrameworkElement> list = _map[element];
            if (list == null) return;
            foreach (FrameworkElement f in list)
            {
                Control c = f as Control;
                // Red marks a parameter whose last text was rejected, and IndicateDataValid
                // restores black.
                Brush brFg = Brushes.Red;
                if (c != null)
                    c.Foreground = brFg;
                TextBlock tbb = f as TextBlock;
                if (tbb != null)
                    tbb.Foreground = brFg;
            }
        }

        private void OnTextBoxValueChanged(object sender, TextChangedEventArgs eventArgs)
        {
            TextBox tb = (TextBox)sender;
            string s = tb.Text;
            Parameter p = (Parameter)tb.Tag;
            // SetValue decides validity, and its result only switches the colour, while the text
            // box keeps whatever was typed.
            if (p.SetValue(s))
                IndicateDataValid(p);
            else
                IndicateDataError(p);
        }

        /// <summary>
        /// Checked and Unchecked each set their matching fixed value, so the parameter follows the
        /// box's state.
        /// </summary>
        private static void OnCheckBoxChecked(object sender, RoutedEventArgs eventArgs)
        {
            CheckBox cb = (CheckBox) sender;
            PScalar<bool> pscb = (PScalar<bool>) cb.Tag;
            pscb.Value = true;
        }

        private static void OnCheckBoxUnchecked(object sender, RoutedEventArgs eventArgs)
        {
            CheckBox cb = (CheckBox) sender;
            PScalar<bool> pscb = (PScalar<bool>) cb.Tag;
            pscb.Value = false;
        }
    }
}
