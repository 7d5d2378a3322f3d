// Stand-in of the Excel host (Microsoft.Office.Interop.Excel): a plain in-memory workbook with only the
// members the program calls. Written cells can be read back; SaveAs writes each sheet's cells as
// tab-separated text (sheets separated by a form-feed line) and Workbooks.Open reads such a file back.
// Fonts, row heights and column widths are accepted and not rendered.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1,
        xlShared = 2,
        xlExclusive = 3
    }

    public enum XlDirection
    {
        xlUp = -4162,
        xlDown = -4121,
        xlToLeft = -4159,
        xlToRight = -4161
    }

    /// <summary>Stand-in of the application interface part that names the application itself.</summary>
    public class _Application
    {
        public Application Application
        {
            get { return (Application)this; }
        }
    }

    /// <summary>Stand-in of the Excel application.</summary>
    public class Application : _Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
        }

        public bool Visible { get; set; }

        public Workbooks Workbooks { get; private set; }

        public void Quit()
        {
            Workbooks.Items.Clear();
        }
    }

    /// <summary>Stand-in of the workbook collection.</summary>
    public class Workbooks
    {
        internal readonly List<Workbook> Items = new List<Workbook>();

        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public Workbook this[object index]
        {
            get { return get_Item(index); }
        }

        /// <summary>
        /// Only a 1-based number works as the index in this stub; Excel's Workbooks also accepts a
        /// workbook name.
        /// </summary>
        public Workbook get_Item(object index)
        {
            return Items[Convert.ToInt32(index) - 1];
        }

        public Workbook Add(object template = null)
        {
            var workbook = new Workbook();
            workbook.Worksheets.Add();
            Items.Add(workbook);
            return workbook;
        }

        /// <summary>Reads a file written by <see cref="Workbook.SaveAs"/> (tab-separated text).</summary>
        public Workbook Open(string filename, object updateLinks = null, object readOnly = null, object format = null,
            object password = null, object writeResPassword = null, object ignoreReadOnlyRecommended = null,
            object origin = null, object delimiter = null, object editable = null, object notify = null,
            object converter = null, object addToMru = null, object local = null, object corruptLoad = null)
        {
            var workbook = new Workbook();
            var sheet = workbook.Worksheets.AddSheet();
            var row = 0;
            foreach (var line in File.ReadAllLines(filename))
            {
                if (line == "\f")
                {
                    sheet = workbook.Worksheets.AddSheet();
                    row = 0;
                    continue;
                }
                row++;
                var fields = line.Split('\t');
                for (var col = 0; col < fields.Length; col++)
                {
                    if (fields[col].Length == 0) continue;
                    double number;
                    sheet.SetCell(row, col + 1, double.TryParse(fields[col], NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                        ? (object)number : fields[col]);
                }
            }
            Items.Add(workbook);
            return workbook;
        }
    }

    /// <summary>Stand-in of a workbook.</summary>
    public class Workbook
    {
        public Workbook()
        {
            Worksheets = new Sheets();
        }

        public Sheets Worksheets { get; private set; }

        public Sheets Sheets
        {
            get { return Worksheets; }
        }

        /// <summary>Writes the cells of every sheet up to the last one holding data as tab-separated text.</summary>
        public void SaveAs(object filename, object fileFormat = null, object password = null, object writeResPassword = null,
            object readOnlyRecommended = null, object createBackup = null, XlSaveAsAccessMode accessMode = XlSaveAsAccessMode.xlNoChange,
            object conflictResolution = null, object addToMru = null, object textCodepage = null, object textVisualLayout = null,
            object local = null)
        {
            // The file is always written as tab-separated text, and fileFormat, password, access
            // mode and the other arguments are ignored, unlike Excel, which saves in the format
            // given.
            var sheets = Worksheets.Items;
            var last = sheets.FindLastIndex(s => s.CellValues.Count > 0);
            var text = new StringBuilder();
            for (var i = 0; i <= last; i++)
            {
                if (i > 0) text.Append("\f\n");
                var cells = sheets[i].CellValues;
                if (cells.Count == 0) continue;
                var lastRow = cells.Keys.Max(k => k.Key);
                for (var row = 1; row <= lastRow; row++)
                {
                    var lastCol = cells.Keys.Where(k => k.Key == row).Select(k => k.Value).DefaultIfEmpty(0).Max();
                    for (var col = 1; col <= lastCol; col++)
                    {
                        if (col > 1) text.Append('\t');
                        object value;
                        if (cells.TryGetValue(new KeyValuePair<int, int>(row, col), out value))
                            text.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
                    }
                    text.Append('\n');
                }
            }
            File.WriteAllText(Convert.ToString(filename), text.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// Empty in this stub, so the workbook stays in its Workbooks list; Excel's Close removes
        /// it from the collection.
        /// </summary>
        public void Close(object saveChanges = null, object filename = null, object routeWorkbook = null)
        {
        }
    }

    /// <summary>Stand-in of the sheet collection (1-based).</summary>
    public class Sheets
    {
        internal readonly List<Worksheet> Items = new List<Worksheet>();

        public int Count
        {
            get { return Items.Count; }
        }

        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public object this[object index]
        {
            get { return get_Item(index); }
        }

        public object get_Item(object index)
        {
            return Items[Convert.ToInt32(index) - 1];
        }

        /// <summary>
        /// Before, after, count and type are ignored and one sheet is appended at the end; Excel,
        /// given no before or after, inserts the new sheet ahead of the active sheet.
        /// </summary>
        public object Add(object before = null, object after = null, object count = null, object type = null)
        {
            return AddSheet();
        }

        internal Worksheet AddSheet()
        {
            var sheet = new Worksheet { Name = "Sheet" + (Items.Count + 1) };
            Items.Add(sheet);
            return sheet;
        }
    }

    /// <summary>Stand-in of a worksheet: cells keyed by (row, column), both 1-based.</summary>
    public class Worksheet
    {
        internal const int MaxRow = 1048576;
        internal const int MaxColumn = 16384;

        internal readonly Dictionary<KeyValuePair<int, int>, object> CellValues = new Dictionary<KeyValuePair<int, int>, object>();

        public string Name { get; set; }

        /// <summary>All cells of the sheet.</summary>
        public Range Cells
        {
            get { return new Range(this, 1, 1, MaxRow, MaxColumn); }
        }

        /// <summary>
        /// Gives the same all-cells range as Cells, so its Count counts cells; in Excel, Columns is
        /// a collection of columns whose Count is the number of columns.
        /// </summary>
        public Range Columns
        {
            get { return new Range(this, 1, 1, MaxRow, MaxColumn); }
        }

        /// <summary>The rectangle from the first to the last used row and column.</summary>
        public Range UsedRange
        {
            get
            {
                var keys = CellValues.Keys;
                if (keys.Count == 0) return new Range(this, 1, 1, 1, 1);
                return new Range(this, keys.Min(k => k.Key), keys.Min(k => k.Value), keys.Max(k => k.Key), keys.Max(k => k.Value));
            }
        }

        /// <summary>A cell ("B3") or the rectangle between two cells.</summary>
        public Range get_Range(object cell1, object cell2 = null)
        {
            // A single address with a colon, such as "A1:B3", is not split here, whereas Excel
            // accepts it as cell1.
            int row1, col1, row2, col2;
            ParseAddress(Convert.ToString(cell1), out row1, out col1);
            var second = cell2 as string;
            if (second == null)
                return new Range(this, row1, col1, row1, col1);
            ParseAddress(second, out row2, out col2);
            return new Range(this, row1, col1, row2, col2);
        }

        internal object GetCell(int row, int col)
        {
            object value;
            return CellValues.TryGetValue(new KeyValuePair<int, int>(row, col), out value) ? value : null;
        }

        internal void SetCell(int row, int col, object value)
        {
            var key = new KeyValuePair<int, int>(row, col);
            if (value == null || (value is string && ((string)value).Length == 0))
                CellValues.Remove(key);
            else
                CellValues[key] = value;
        }

        private static void ParseAddress(string address, out int row, out int col)
        {
            col = 0;
            var i = 0;
            for (; i < address.Length && char.IsLetter(address[i]); i++)
                col = col * 26 + (char.ToUpperInvariant(address[i]) - 'A' + 1);
            row = int.Parse(address.Substring(i), CultureInfo.InvariantCulture);
        }
    }
}
