// Stand-in of the Excel host (Microsoft.Office.Interop.Excel): a rectangle of cells on an in-memory
// worksheet, with only the members the program calls.
using System;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>Stand-in of a range: rows Row..LastRow and columns Column..LastColumn, 1-based.</summary>
    public class Range
    {
        private readonly Worksheet _sheet;
        private readonly int _lastRow;
        private readonly int _lastColumn;
        private readonly bool _countRows;
        private Font _font;

        internal Range(Worksheet sheet, int row, int column, int lastRow, int lastColumn, bool countRows = false)
        {
            _sheet = sheet;
            Row = row;
            Column = column;
            _lastRow = lastRow;
            _lastColumn = lastColumn;
            _countRows = countRows;
        }

        public int Row { get; private set; }

        public int Column { get; private set; }

        /// <summary>Number of cells, or of rows for <see cref="Rows"/>.</summary>
        public int Count
        {
            get { return _countRows ? _lastRow - Row + 1 : (_lastRow - Row + 1) * (_lastColumn - Column + 1); }
        }

        public Range Rows
        {
            get { return new Range(_sheet, Row, Column, _lastRow, _lastColumn, true); }
        }

        public Range Cells
        {
            get { return this; }
        }

        public Range EntireRow
        {
            get { return new Range(_sheet, Row, 1, _lastRow, Worksheet.MaxColumn); }
        }

        /// <summary>The cell at (row, column) counted from this range's first cell, 1-based.</summary>
        public object this[object rowIndex, object columnIndex]
        {
            get
            {
                var row = Row + Convert.ToInt32(rowIndex) - 1;
                var column = Column + Convert.ToInt32(columnIndex) - 1;
                return new Range(_sheet, row, column, row, column);
            }
        }

        /// <summary>Value of a single cell; for several cells a 1-based two-dimensional array. Setting fills every cell.</summary>
        public object Value2
        {
            get
            {
                if (Row == _lastRow && Column == _lastColumn)
                    return _sheet.GetCell(Row, Column);
                var values = Array.CreateInstance(typeof(object), new[] { _lastRow - Row + 1, _lastColumn - Column + 1 }, new[] { 1, 1 });
                for (var r = Row; r <= _lastRow; r++)
                    for (var c = Column; c <= _lastColumn; c++)
                        values.SetValue(_sheet.GetCell(r, c), r - Row + 1, c - Column + 1);
                return values;
            }
            set
            {
                for (var r = Row; r <= _lastRow; r++)
                    for (var c = Column; c <= _lastColumn; c++)
                        _sheet.SetCell(r, c, value);
            }
        }

        public object get_Value(object rangeValueDataType = null)
        {
            return Value2;
        }

        public Range get_Offset(object rowOffset = null, object columnOffset = null)
        {
            var dr = rowOffset == null || rowOffset == Type.Missing ? 0 : Convert.ToInt32(rowOffset);
            var dc = columnOffset == null || columnOffset == Type.Missing ? 0 : Convert.ToInt32(columnOffset);
            return new Range(_sheet, Row + dr, Column + dc, _lastRow + dr, _lastColumn + dc);
        }

        /// <summary>Ctrl+arrow from the first cell: the edge of the filled block, or the next filled cell.</summary>
        public Range get_End(XlDirection direction)
        {
            int dr = 0, dc = 0;
            switch (direction)
            {
                case XlDirection.xlDown: dr = 1; break;
                case XlDirection.xlUp: dr = -1; break;
                case XlDirection.xlToRight: dc = 1; break;
                case XlDirection.xlToLeft: dc = -1; break;
            }
            int row = Row, col = Column;
            Func<int, int, bool> inside = (r, c) => r >= 1 && c >= 1 && r <= Worksheet.MaxRow && c <= Worksheet.MaxColumn;
            Func<int, int, bool> filled = (r, c) => _sheet.GetCell(r, c) != null;
            if (filled(row, col) && inside(row + dr, col + dc) && filled(row + dr, col + dc))
            {
                while (inside(row + dr, col + dc) && filled(row + dr, col + dc)) { row += dr; col += dc; }
            }
            else
            {
                do { row += dr; col += dc; } while (inside(row + dr, col + dc) && !filled(row, col));
                if (!inside(row, col)) { row -= dr; col -= dc; }
            }
            return new Range(_sheet, row, col, row, col);
        }

        public object AutoFit()
        {
            return true;
        }

        public object RowHeight { get; set; }

        public Font Font
        {
            get { return _font ?? (_font = new Font()); }
        }
    }

    /// <summary>Stand-in of a range's font; the values are kept and not rendered.</summary>
    public class Font
    {
        public object Color { get; set; }

        public object Size { get; set; }

        public object Bold { get; set; }
    }
}
