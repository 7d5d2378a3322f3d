/*
 * Wraps a TextBox and a ComboBox laid over each other, so that typing offers matching entries from
 * AutoCompletionList in the combo's drop-down. On each user edit, TextBox_TextChanged takes the
 * text after the last '+' or '=', trims it, strips a leading number with StripNumericPrefix and
 * stores the result in _formula. InnerTbTextChanged then fills the drop-down with entries starting
 * with _formula, either at once or after DelayTime milliseconds through the timer. Picking an
 * entry runs ComboBox_SelectionChanged, which rewrites that last segment and sets _insertText so
 * the resulting TextChanged starts no new search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Lorlevex.TeDy.Base.UI {
  /// <summary>
  /// Логика взаимодействия для AutoCompleteTextBox.xaml
  /// </summary>
  public partial class AutoCompleteTextBox {


    /// <summary>
    /// Holds the two child visuals in drawing order, so the text box, added last, is drawn above
    /// the combo box.
    /// </summary>
    readonly VisualCollection _controls;
    readonly TextBox _textBox;
    readonly ComboBox _comboBox;
    /// <summary>
    /// System.Timers.Timer raises Elapsed on a worker thread, which is why OnTimedEvent hands the
    /// search to the Dispatcher.
    /// </summary>
    readonly Timer _keypressTimer;
    /// <summary>
    /// Set before a change made from code and cleared by the next TextChanged, so that one change
    /// skips the search.
    /// </summary>
    bool _insertText;
    int _delayTime;
    int _searchStartCharCount;
    /// <summary>
    /// Number of characters StripNumericPrefix removed at the last search;
    /// ComboBox_SelectionChanged keeps that many characters of the segment.
    /// </summary>
    int _numericPrefixLength;
    public int SelectionStart {
      get => _textBox.SelectionStart;
      set => _textBox.SelectionStart = value;
    }

    public int SelectionLength {
      get => _textBox.SelectionLength;
      set => _textBox.SelectionLength = value;
    }

    public List<string> AutoCompletionList { get; private set; }

    public delegate bool VariantSelected(object sender, string str);
    public event VariantSelected OnVariantSelected;

    public AutoCompleteTextBox() {
      _controls = new VisualCollection(this);
      InitializeComponent();
      AutoCompletionList = new List<string>();
      // With the default of 1, an empty segment closes the drop-down; 0 would list every entry for
      // empty text.
      _searchStartCharCount = 1;
      _keypressTimer = new Timer();
      _keypressTimer.Elapsed += OnTimedEvent;
      _comboBox = new ComboBox { IsSynchronizedWithCurrentItem = true, IsTabStop = true };
      _comboBox.SelectionChanged += ComboBox_SelectionChanged;
      _textBox = new TextBox();
      _textBox.PreviewKeyDown += _textBox_PreviewKeyDown;
      _textBox.TextChanged += TextBox_TextChanged;
      _textBox.VerticalContentAlignment = VerticalAlignment.Center;
      _textBox.FontSize = 12;
      _controls.Add(_comboBox);
      _controls.Add(_textBox);
    }

    void _textBox_PreviewKeyDown(object sender, KeyEventArgs e) {
      // Down while the list is open moves focus into the combo box, so the arrow keys walk the
      // entries.
      if ((e.Key == Key.Down) && _comboBox.IsDropDownOpen) {
        _comboBox.Focus();
      }
    }

    public string Text {
      get => _textBox.Text;
      set {
        // Text set from code must not open suggestions.
        _insertText = true;
        _textBox.Text = value;
      }
    }

    private string _formula = string.Empty;

    public int DelayTime {
      set => _delayTime = value;
      get => _delayTime;
    }

    public int StartCharCount {
      set => _searchStartCharCount = value;
      get => _searchStartCharCount;
    }

    /// <summary>
    /// Rebuilds the text so that everything before the last '+' or '=', plus the numeric prefix
    /// counted by StripNumericPrefix, is kept and the chosen item follows it.
    /// </summary>
    void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      // Returning early when nothing is selected means that emptying the item list writes nothing
      // into the text.
      if (_comboBox.SelectedItem != null) {
        var item = (ComboBoxItem)_comboBox.SelectedItem;

        // A subscriber that returns false vetoes the insertion and leaves the text untouched.
        if ((OnVariantSelected != null) && (!OnVariantSelected(this, item.Content as string))) {
          return;
        }
        _insertText = true;
        // Example: with text "x = 2.5ab" and "abc" chosen, the separator is at 2, rest " 2.5ab"
        // gives leading 1, and the last search left a prefix length of 3. Substring(0, 7) keeps "x
        // = 2.5", a space is added because a prefix exists, and the result is "x = 2.5 abc".
        int lastSeparatorPos = LastIndexOfPlusOrEqual();
        string separator = (_numericPrefixLength == 0) ? string.Empty : " ";
        string rest = _textBox.Text.Substring(lastSeparatorPos + 1);
        int leading = rest.Length - rest.TrimStart().Length;
        if (lastSeparatorPos == -1) {
          _textBox.Text = _textBox.Text.Substring(0, leading + _numericPrefixLength) + separator + item.Content;
        }
        else {
          _textBox.Text = _textBox.Text.Substring(0, lastSeparatorPos + 1 + leading + _numericPrefixLength) + separator + item.Content;
        }
        _textBox.Focus();
        // Puts the caret after the inserted entry with nothing selected.
        _textBox.Select(_textBox.Text.Length, 0);
      }
    }

    private delegate void TextChangedCallback();
    void InnerTbTextChanged() {
      _comboBox.Items.Clear();
      if (_formula.Length >= _searchStartCharCount) {
        // Case-insensitive prefix test under the current culture, e.g. "ab" matches "ABC" and
        // "abs" but not "cab".
        foreach (var item in AutoCompletionList.Where(e => e.StartsWith(_formula, StringComparison.CurrentCultureIgnoreCase))) {
          _comboBox.Items.Add(new ComboBoxItem { Content = item });
        }
        _comboBox.IsDropDownOpen = _comboBox.HasItems;
      } else {
        _comboBox.IsDropDownOpen = false;
      }
    }
    private void OnTimedEvent(object source, ElapsedEventArgs e) {
      // Stopping here makes each Start produce a single search.
      _keypressTimer.Stop();
      // Runs the search on the UI thread, the only thread allowed to touch the combo box.
      Dispatcher.BeginInvoke(DispatcherPriority.Normal, new TextChangedCallback(InnerTbTextChanged));
    }

    public event TextChangedEventHandler TextChanged;

    void TextBox_TextChanged(object sender, TextChangedEventArgs e) {
      if (TextChanged != null) {
        // Subscribers see every change, including changes made from code, because this runs before
        // the _insertText check.
        TextChanged(this, e);
      }
      if (_insertText) { _insertText = false; return; }
      int lastSeparatorPos = LastIndexOfPlusOrEqual();
      if (_delayTime > 0) {
        _keypressTimer.Interval = _delayTime;
        _keypressTimer.Start();
        // The delayed search uses whatever _formula holds when the timer fires.
        _formula = (lastSeparatorPos == -1) ? _textBox.Text.Trim() : _textBox.Text.Substring(lastSeparatorPos + 1, _textBox.Text.Length - (lastSeparatorPos + 1)).Trim();
        StripNumericPrefix();
      }
      else {
        _formula = (lastSeparatorPos == -1) ? _textBox.Text.Trim() : _textBox.Text.Substring(lastSeparatorPos + 1, _textBox.Text.Length - (lastSeparatorPos + 1)).Trim();
        StripNumericPrefix();
        InnerTbTextChanged();
      }
    }

    /// <summary>
    /// Returns the position of whichever of '+' or '=' occurs last, or -1 when neither occurs; e.g.
    /// "a=b+c" gives 3.
    /// </summary>
    private int LastIndexOfPlusOrEqual() {
      int pos = -1;
      int plusPos = _textBox.Text.LastIndexOf('+');
      int equalPos = _textBox.Text.LastIndexOf('=');
      if ((plusPos != -1) || (equalPos != -1)) {
        pos = System.Math.Max(plusPos, equalPos);
      }
      return pos;
    }

    /// <summary>
    /// Removes leading digits, commas, dots and spaces from _formula and stores how many were
    /// removed in _numericPrefixLength. For example, "2.5ab" becomes "ab" with
    /// _numericPrefixLength 3. When the text is only such characters, _formula is unchanged and
    /// _numericPrefixLength is 0.
    /// </summary>
    private void StripNumericPrefix() {
      _numericPrefixLength = 0;
      for (int i = 0; i < _formula.Length; i++) {
        // Digits are recognised by parsing one character at a time; commas, dots and spaces also
        // count as prefix.
        if ((int.TryParse(_formula.Substring(i, 1), out _)) || (_formula.Substring(i, 1) == ",") || (_formula.Substring(i, 1) == ".") || (_formula.Substring(i, 1) == " ")) {
        }
        else {
          _formula = _formula.Substring(i, _formula.Length - i);
          _numericPrefixLength = i;
          break;
        }
      }
    }

    protected override Size ArrangeOverride(Size arrangeSize) {
      // Both children fill the whole area, so the text box covers the combo box, whose list drops
      // down from the same place.
      _textBox.Arrange(new Rect(arrangeSize));
      _comboBox.Arrange(new Rect(arrangeSize));
      return base.ArrangeOverride(arrangeSize);
    }

    protected override Visual GetVisualChild(int index) {
      // Index 0 is the combo box and index 1 the text box, in the order the constructor added
      // them.
      return _controls[index];
    }

    protected override int VisualChildrenCount {
      get { return _controls.Count; }
    }


  }
}
