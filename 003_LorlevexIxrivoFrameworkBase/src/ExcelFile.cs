using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Interop.Excel;
using System.Drawing;
using Lorlevex.Ixrivo.Framework.Log;

namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Wraps one Excel instance and its first workbook. Page, row and column numbers are 1-based in
    /// the write methods; the current sheet and cell fields are overwritten by each call.
    /// </summary>
    public class ExcelFile
    {
        #region Закрытые переменные

        /// <summary>
        /// Excel приложение
        /// </summary>
        protected Application excelapp;

        /// <summary>
        /// Excel файл
        /// </summary>
        private Workbook excelappworkbook;

        /// <summary>
        /// Соллекция файлов Excel
        /// </summary>
        private Workbooks excelappworkbooks;

        /// <summary>
        /// Область ячеек в тиблице
        /// </summary>
        private Range excelcells;

        /// <summary>
        /// Листы в Excel
        /// </summary>
        private Sheets excelsheets;

        /// <summary>
        /// Текущий лист в экселе
        /// </summary>
        private Worksheet excelworksheet;

        #endregion Закрытые переменные

        /// <summary>
        /// Устанавливает ширину колонки по размеру данных
        /// </summary>
        public void WidthColumnAutoFit()
        {
            excelworksheet.Columns.AutoFit();
        }

        /// <summary>
        /// конструктор Excel файла
        /// </summary>
        public ExcelFile()
        {
            // CreateExcel already set excelappworkbook; this re-reads the first workbook from the
            // collection.
            CreateExcel();
            excelappworkbooks = excelapp.Workbooks;
            excelappworkbook = excelappworkbooks[1];
        }

        /// <summary>
        /// конструктор Excel файла
        /// </summary>
        public ExcelFile(int numOfPages, bool isVisible = false)
        {
            CreateExcel(numOfPages, isVisible);
            excelappworkbooks = excelapp.Workbooks;
            excelappworkbook = excelappworkbooks[1];
        }



        /// <summary>
        /// Установка стиля ячейки эксель таблицы
        /// </summary>
        /// <param name="numOfPage">номер листа</param>
        /// <param name="row">строки</param>
        /// <param name="col">столбец</param>
        public void SetStyle(int numOfPage, int row, int col, bool useBlodFont = false, Color color = default(Color), int fontSize = 11, int rowHeight = 0)
        {
            SetStyleWithReturnRange(numOfPage, row, col, useBlodFont, color, fontSize, rowHeight);
        }

        /// <summary>
        /// Установка стиля ячейки эксель таблицы
        /// </summary>
        /// <param name="numOfPage">номер листа</param>
        /// <param name="row">строки</param>
        /// <param name="col">столбец</param>
        public Range SetStyleWithReturnRange(int numOfPage, int row, int col, bool useBlodFont = false, Color color = default(Color), int fontSize = 11, int rowHeight = 0)
        {
            // Selecting the sheet here also changes the sheet WidthColumnAutoFit works on.
            excelsheets = excelappworkbook.Worksheets;
            excelworksheet = (Worksheet)excelsheets.get_Item(numOfPage);
           
            Range currentCell = (Range)excelworksheet.Cells[row, col];
            if (rowHeight > 0)
            {
                currentCell.EntireRow.RowHeight = rowHeight;
            }
            // The default Color is empty, which converts to black, so the font color is always
            // set.
            currentCell.Font.Color = ColorTranslator.ToOle(color);
            // Font size applies to the entire row, not just the cell.
            currentCell.EntireRow.Font.Size = fontSize;
            if (useBlodFont)
            {
                currentCell.Font.Bold = true;
            }
            return currentCell;
        }

        /// <summary>
        /// Назначить имя данному листу
        /// </summary>
        /// <param name="numOfPage">номер листа</param>
        /// <param name="pageName">номер листа</param>
        /// <returns></returns>
        public bool SetPageName(int numOfPage, string pageName)
        {
            if (string.IsNullOrEmpty(pageName))
                return false;
            excelsheets = excelappworkbook.Worksheets;
            // Sheet indices are 1-based; out-of-range numbers return false instead of throwing.
            if (numOfPage < 1 || excelsheets.Count < numOfPage)
                return false;

            excelworksheet = (Worksheet)excelsheets.get_Item(numOfPage);
            excelworksheet.Name = pageName;
            return true;
        }

        /// <summary>
        /// Сохраняет файл в указанном пути
        /// </summary>
        /// <param name="path"> путь </param>
        /// <returns> Сохранен или нет </returns>
        public bool Save( string path)
        {
            try
            {
                if (excelapp != null)
                {
                    // If the workbook was never created, this call throws and the failure is
                    // returned as false.
                    excelappworkbook.SaveAs(path, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, XlSaveAsAccessMode.xlExclusive, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                }
            }
            catch (Exception ex)
            {

                LogManager.Log(ex, "ошибка при сохрании в Excel");
                return false;
            }
            return true;
        }

        /// <summary>
        /// конструктор Excel файла
        /// </summary>
        public ExcelFile(string adr)
        {
            OpenExcel(adr);
        }

        /// <summary>
        /// Показать или скрыть Excel файл
        /// </summary>
        public bool Visible
        {
            // Setting this before construction completes is impossible, so excelapp is always set
            // here.
            set { excelapp.Visible = value; }
        }
        #region УПРАВЛЕНИЕ ФАйЛОМ

        /// <summary>
        /// Создание нового Excel файла
        /// </summary>
        /// <param name="numOfPages">Количество страниц</param>
        /// <param name="isVisible">отображение файла</param>
        protected void CreateExcel(int numOfPages, bool isVisible)
        {
            excelapp = new Application { Visible = isVisible };
            // The new workbook already has Excel's default sheets, so the final count is that
            // default plus numOfPages.
            excelappworkbook = excelapp.Workbooks.Add(Type.Missing);
            for (var i = 0; i < numOfPages; i++)
                excelappworkbook.Sheets.Add(Missing.Value, Missing.Value, Missing.Value, Missing.Value);
        }

        /// <summary>
        /// Создание нового Excel файла
        /// </summary>
        protected void CreateExcel()
        {
            CreateExcel(3, false);
        }
        /// <summary>
        /// Открыть существующий Excel файл
        /// </summary>
        /// <param name="address">Полный адрес файла</param>
        protected void OpenExcel(string address)
        {
            excelapp = new Application { Visible = false };
            excelappworkbooks = excelapp.Workbooks;

            // Only the workbook at index 1 is used afterward, so this assumes the new instance has
            // no other workbook open.
            excelapp.Workbooks.Open(address, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

            excelappworkbook = excelappworkbooks.get_Item(1);
            // The read and find methods rely on excelsheets being set here; in the creating
            // constructors it is set only after a write or style call.
            excelsheets = excelappworkbook.Worksheets;
        }
        #endregion

        #region Запись данных

        /// <summary>
        /// Запись целочисленной информации в определенную ячейку
        /// </summary>
        /// <param name="data">значение</param>
        /// <param name="numOfPage">номер страницы</param>
        /// <param name="numOfRow">номер строки</param>
        /// <param name="numOfCol">номер колонки</param>
        public void WriteData(int data, int numOfPage, int numOfRow, int numOfCol)
        {
            excelsheets = excelappworkbook.Worksheets;
            excelworksheet = (Worksheet)excelsheets.get_Item(numOfPage);
            excelcells = (Range)excelworksheet.Cells[numOfRow, numOfCol];
            excelcells.Value2 = data;
        }

        /// <summary>
        /// Запись строковой информации в определенную ячейку
        /// </summary>
        /// <param name="data">значение</param>
        /// <param name="numOfPage">номер страницы</param>
        /// <param name="numOfRow">номер строки</param>
        /// <param name="numOfCol">номер колонки</param>
        public void WriteData(String data, int numOfPage, int numOfRow, int numOfCol)
        {
            excelsheets = excelappworkbook.Worksheets;
            excelworksheet = (Worksheet)excelsheets[numOfPage];
            excelcells = (Range)excelworksheet.Cells[numOfRow, numOfCol];
            excelcells.Value2 = data;
        }

        /// <summary>
        /// Запись вещественной информации в определенную ячейку
        /// </summary>
        /// <param name="data">значение</param>
        /// <param name="numOfPage">номер страницы</param>
        /// <param name="numOfRow">номер строки</param>
        /// <param name="numOfCol">номер колонки</param>
        public void WriteData(float data, int numOfPage, int numOfRow, int numOfCol)
        {
            excelsheets = excelappworkbook.Worksheets;
            excelworksheet = (Worksheet)excelsheets.get_Item(numOfPage);
            excelcells = (Range)excelworksheet.Cells[numOfRow, numOfCol];
            excelcells.Value2 = data;
        }

        /// <summary>
        /// Запись вещественной информации в определенную ячейку
        /// </summary>
        /// <param name="data">значение</param>
        /// <param name="numOfPage">номер страницы</param>
        /// <param name="numOfRow">номер строки</param>
        /// <param name="numOfCol">номер колонки</param>
        public void WriteData(double data, int numOfPage, int numOfRow, int numOfCol)
        {
            excelsheets = excelappworkbook.Worksheets;
            excelworksheet = (Worksheet)excelsheets.get_Item(numOfPage);
            excelcells = (Range)excelworksheet.Cells[numOfRow, numOfCol];
            excelcells.Value2 = data;
        }

        /// <summary>
        /// Запись целочисленной информации в определенную колонку
        /// </summary>
        /// <param name="vector">значение</param>
        /// <param name="numOfPage">номер страницы</param>
        /// <param name="numOfRow">номер первой строки</param>
        /// <param name="numOfCol">номер колонки</param>
        public void WriteCol(int[] vector, int numOfPage, int numOfRow, int numOfCol)
        {
            excelsheets = excelappworkbook.Worksheets;
            excelworksheet = (Worksheet)excelsheets.get_Item(numOfPage);

            // Writes vector[0] at numOfRow and continues downward one cell per element; an empty
            // array writes nothing.
            for (int row = numOfRow; row < numOfRow + vector.Length; ++row)
            {
                excelcells = (Range)excelworksheet.Cells[row, numOfCol];
                excelcells.Value2 = vector[row - numOfRow];
            }
        }

        /// <summary>
        /// Запись вещественной информации в определенную колонку
        /// </summary>
        /// <param name="vector">значение</param>
        /// <param name="numOfPage">номер страницы</param>
        /// <param name="numOfRow">номер первой строки</param>
        /// <param name="numOfCol">номер колонки</param>
        public void WriteCol(float[] vector, int numOfPage, int numOfRow, int numOfCol)
        {
            excelsheets = excelappworkbook.Worksheets;
            excelworksheet = (Worksheet)excelsheets.get_Item(numOfPage);

            for (int row = numOfRow; row < numOfRow + vector.Length; ++row)
            {
                excelcells = (Range)excelworksheet.Cells[row, numOfCol];
                excelcells.Value2 = vector[row - numOfRow];
            }
        }

        /// <summary>
        /// Запись вещественной информации в определенную колонку
        /// </summary>
        /// <param name="vector">значение</param>
        /// <param name="numOfPage">номер страницы</param>
        /// <param name="numOfRow">номер первой строки</param>
        /// <param name="numOfCol">номер колонки</param>
        public void WriteCol(double[] vector, int numOfPage, int numOfRow, int numOfCol)
        {
            excelsheets = excelappworkbook.Worksheets;
            excelworksheet = (Worksheet)excelsheets.get_Item(numOfPage);

            for (int row = numOfRow; row < numOfRow + vector.Length; ++row)
            {
                excelcells = (Range)excelworksheet.Cells[row, numOfCol];
                excelcells.Value2 = vector[row - numOfRow];
            }
        }

        /// <summary>
        /// Запись текстовой информации в определенную колонку
        /// </summary>
        /// <param name="vector">значение</param>
        /// <param name="numOfPage">номер страницы</param>
        /// <param name="numOfRow">номер первой строки</param>
        /// <param name="numOfCol">номер колонки</param>
        public void WriteCol(String[] vector, int numOfPage, int numOfRow, int numOfCol)
        {
            excelsheets = excelappworkbook.Worksheets;

            excelworksheet = (Worksheet)excelsheets.get_Item(numOfPage);
            for (int row = numOfRow; row < numOfRow + vector.Length; ++row)
            {
                excelcells = (Range)excelworksheet.Cells[row, numOfCol];
                excelcells.Value2 = vector[row - numOfRow];
            }
        }

        /// <summary>
        /// Запись целочисленной информации в определенную строку
        /// </summary>
        /// <param name="vector">значение</param>
        /// <param name="numOfPage">номер страницы</param>
        /// <param name="numOfRow">номер строки</param>
        /// <param name="numOfCol">номер первой колонки</param>
        public void WriteRow(int[] vector, int numOfPage, int numOfRow, int numOfCol)
        {
            excelsheets = excelappworkbook.Worksheets;

            excelworksheet = (Worksheet)excelsheets.get_Item(numOfPage);

            // Writes vector[0] at numOfCol and continues right one cell per element.
            for (int col = numOfCol; col < numOfCol + vector.Length; ++col)
            {
                excelcells = (Range)excelworksheet.Cells[numOfRow, col];
                excelcells.Value2 = vector[col - numOfCol];
            }
        }

        /// <summary>
        /// Запись вещественной информации в определенную строку
        /// </summary>
        /// <param name="vector">значение</param>
        /// <param name="numOfPage">номер страницы</param>
        /// <param name="numOfRow">номер строки</param>
        /// <param name="numOfCol">номер первой колонки</param>
        public void WriteRow(float[] vector, int numOfPage, int numOfRow, int numOfCol)
        {
            excelsheets = excelappworkbook.Worksheets;
            excelworksheet = (Worksheet)excelsheets.get_Item(numOfPage);

            for (int col = numOfCol; col < numOfCol + vector.Length; ++col)
            {
                excelcells = (Range)excelworksheet.Cells[numOfRow, col];
                excelcells.Value2 = vector[col - numOfCol];
            }
        }

        /// <summary>
        /// Запись вещественной информации в определенную строку
        /// </summary>
        /// <param name="vector">значение</param>
        /// <param name="numOfPage">номер страницы</param>
        /// <param name="numOfRow">номер строки</param>
        /// <param name="numOfCol">номер первой колонки</param>
        public void WriteRow(double[] vector, int numOfPage, int numOfRow, int numOfCol)
        {
            excelsheets = excelappworkbook.Worksheets;

            excelworksheet = (Worksheet)excelsheets.get_Item(numOfPage);
            for (int col = numOfCol; col < numOfCol + vector.Length; ++col)
            {
                excelcells = (Range)excelworksheet.Cells[numOfRow, col];
                excelcells.Value2 = vector[col - numOfCol];
            }
        }

        /// <summary>
        /// Запись текстовой информации в определенную строку
        /// </summary>
        /// <param name="vector">значение</param>
        /// <param name="numOfPage">номер страницы</param>
        /// <param name="numOfRow">номер строки</param>
        /// <param name="numOfCol">номер первой колонки</param>
        public void WriteRow(String[] vector, int numOfPage, int numOfRow, int numOfCol)
        {
            excelsheets = excelappworkbook.Worksheets;
            string a = "aaa";
            excelworksheet = (Worksheet)excelsheets[numOfPage];
            for (int col = numOfCol; col < numOfCol + vector.Length; ++col)
            {
                a = (string)vector.GetValue(col - numOfCol);
                excelcells = (Range)excelworksheet.Cells[numOfRow, col];
                excelcells.Value2 = "kkk";
                excelcells.Value2 = a;
            }
        }

        #endregion
        #region Чтение данных 
        /// <summary>
        /// Возвращает адрес по имени базы данных в формате mda или mdb
        /// </summary>
        /// <param name="dbName">Имя БД</param>
        /// <returns></returns>
        public static string GetAddress(string dbName)
        {
            var levelUp = new System.IO.DirectoryInfo(@".");
            var path = levelUp.FullName;
            // Cuts the last nine characters of the current directory path before appending dbName,
            // so the result depends on that directory's name length.
            path = path.Remove(path.Length - 9) + dbName;

            return path;
        }

        /// <summary>
        /// Чтение данных из колонки
        /// </summary>
        /// <param name="nPage">номер листа</param>
        /// <param name="col">колонка</param>
        /// <param name="firstRow">первая строка</param>
        /// <param name="lastRow">последняя строка</param>
        public string[] ReadCol(int nPage, int col, int firstRow, int lastRow)
        {
            string[] vector = new string[0];
            excelworksheet = (Worksheet)excelsheets.get_Item(nPage);
            // Reads use offsets from A1, so row and col are 0-based here, unlike the 1-based write
            // methods. Example: ReadCell(1, 2, 1) reads B3.
            excelcells = excelworksheet.get_Range("A1", Type.Missing);

            // lastRow is inclusive.
            for (int i = firstRow; i < lastRow + 1; i++)
            {
                Range cell = excelcells.get_Offset(i, col);
                Array.Resize(ref vector, vector.Length + 1);
                vector.SetValue(Convert.ToString(cell.Value2), vector.Length - 1);
            }
            return vector;
        }

        /// <summary>
        /// Чтение данных из колонки
        /// </summary>
        /// <param name="nPage">номер листа</param>
        /// <param name="col">колонка</param>
        /// <param name="firstRow">первая строка</param>
        public string[] ReadCol(int nPage, int col, int firstRow)
        {
            string[] vector = new string[0];
            excelworksheet = (Worksheet) excelsheets.get_Item(nPage);
            excelcells = excelworksheet.get_Range("A1", Type.Missing);
            int i = firstRow;
            Range cell = excelcells.get_Offset(i, col);
            // The first non-empty cell is read twice, and the empty cell ending the loop is also
            // appended; the final shrink removes that empty entry.
            while (cell.Value2 != null)
            {
                cell = excelcells.get_Offset(i, col);
                Array.Resize(ref vector, vector.Length + 1);
                vector.SetValue(Convert.ToString(cell.Value2), vector.Length - 1);
                i++;
            }
            // An empty start cell gives an empty array.
            if (vector.Length > 0) Array.Resize(ref vector, vector.Length - 1);
            return vector;
        }

        /// <summary>
        /// Чтение данных из строки
        /// </summary>
        /// <param name="nPage">номер листа</param>
        /// <param name="row">строка</param>
        /// <param name="firstCol">первый столбец</param>
        /// <param name="lastCol">последняя столбец</param>
        public string[] ReadRow(int nPage, int row, int firstCol, int lastCol)
        {
            string[] vector = new string[0];
            excelworksheet = (Worksheet)excelsheets.get_Item(nPage);
            excelcells = excelworksheet.get_Range("A1", Type.Missing);

            for (int i = firstCol; i < lastCol + 1; i++)
            {
                Range cell = excelcells.get_Offset(row, i);
                Array.Resize(ref vector, vector.Length + 1);
                vector.SetValue(Convert.ToString(cell.Value2), vector.Length - 1);
            }
            return vector;
        }

        /// <summary>
        /// Чтение данных из строки
        /// </summary>
        /// <param name="nPage">номер листа</param>
        /// <param name="row">строка</param>
        /// <param name="firstCol">первый столбец</param>
        public string[] ReadRow(int nPage, int row, int firstCol)
        {
            string[] vector = new string[0];
            excelworksheet = (Worksheet)excelsheets.get_Item(nPage);
            excelcells = excelworksheet.get_Range("A1", Type.Missing);
            int i = firstCol;
            Range cell = excelcells.get_Offset(row, i);
            while (cell.Value2 != null)
            {
                cell = excelcells.get_Offset(row, i);
                Array.Resize(ref vector, vector.Length + 1);
                vector.SetValue(Convert.ToString(cell.Value2), vector.Length - 1);
                i++;
            }
            if (vector.Length > 0) Array.Resize(ref vector, vector.Length - 1);
            return vector;
        }

        /// <summary>
        /// Чтение данных из ячейки
        /// </summary>
        /// <param name="nPage">номер листа</param>
        /// <param name="row">строка</param>
        /// <param name="col">столбец</param>
        public string ReadCell(int nPage, int row, int col)
        {
            excelworksheet = (Worksheet)excelsheets.get_Item(nPage);
            excelcells = excelworksheet.get_Range("A1", Type.Missing);
            return Convert.ToString(excelcells.get_Offset(row, col).Value2);
        }

        /// <summary>
        /// Номер строки, где хранится указанная информация
        /// </summary>
        /// <param name="s">Содержание ячейки</param>
        /// <param name="nPage">Номер страницы</param>
        /// <param name="firstRow">Первая строка для поиска</param>
        /// <param name="col">Колонка для поиска</param>
        public int FindInCol(string s, int nPage, int firstRow, int col)
        {
            excelworksheet = (Worksheet)excelsheets.get_Item(nPage);
            excelcells = excelworksheet.get_Range("A1", Type.Missing);
            int i = firstRow;
            Range cell = excelcells.get_Offset(i, col);
            // Stops at the first match or the first empty cell; comparison is exact on the string
            // form of the value.
            while (cell.Value2 != null && Convert.ToString(cell.Value2) != s)
            {
                i++;
                cell = excelcells.get_Offset(i, col);
            }
            // -1 means not found before an empty cell; a found index is a 0-based offset from A1.
            if (cell.Value2 == null) return -1;
            return i;
        }

        /// <summary>
        /// Номер колонки, где хранится указанная информация
        /// </summary>
        /// <param name="s">Содержание ячейки</param>
        /// <param name="nPage">Номер страницы</param>
        /// <param name="row">Строка для поиска</param>
        /// <param name="firstCol">Первая колонка для поиска</param>
        public int FindInRow(string s, int nPage, int row, int firstCol)
        {
            excelworksheet = (Worksheet)excelsheets.get_Item(nPage);
            excelcells = excelworksheet.get_Range("A1", Type.Missing);

            int i = firstCol;
            Range cell = excelcells.get_Offset(row, i);
            while (cell.Value2 != null && Convert.ToString(cell.Value2) != s)
            {
                i++;
                cell = excelcells.get_Offset(row, i);
            }

            if (cell.Value2 == null) return -1;
            return i;
        }

        /// <summary>
        /// Сохранение и закрытие Excel файла
        /// </summary>
        public void Close()
        {
            // Closes with default arguments, so Excel may prompt about unsaved changes when
            // visible.
            excelappworkbook.Close(Missing.Value, Missing.Value, Missing.Value);
            excelapp.Quit();
        }
        #endregion
    }
}
