/*
 * Reads cell values from an Excel workbook through Office interop into a two-dimensional string
 * array. ReadRows checks that the file exists, starts an Excel application, opens the workbook,
 * checks the requested sheet number and copies every row up to the last used row over a column
 * range. Failures come back as a null result with a message in the out parameter, not as
 * exceptions. The private routine opens a file and walks the first sheet's rows over columns A to
 * E.
 */
using System;
using System.IO;
using Lorlevex.Ixrivo.Framework.Log;
using Excel = Microsoft.Office.Interop.Excel;


namespace Lorlevex.Ixrivo.Framework.Base
{
    /// <summary>
    /// Класс помощник для построения таблиц Excel 
    /// </summary>
    public static class ExcelHelper
    {

        /// <summary>
        /// Reads the first sheet's rows from row 1 down to the cell that Excel's End(xlDown)
        /// reaches from the sheet's cells, five columns at a time.
        /// </summary>
        private static void OutputExcelData( string fileName)
        {
            var excelApplication = new Excel.Application();
            var workbook = excelApplication.Workbooks.Open(fileName,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing);

            var sheets = workbook.Worksheets;
            var excelWorksheet = (Excel.Worksheet)sheets.get_Item(1); 

            var lastCells = excelWorksheet.Cells;
            var last = lastCells.get_End(Excel.XlDirection.xlDown);
            var lastRow = last.Row;
            for (int i=1;i<=lastRow;i++)
            {
                var range = excelWorksheet.get_Range("A" + i.ToString(), "E" + i.ToString());
                var array = (Array)range.Cells.get_Value(Type.Missing);
                if (i == 1)
                {
                    for (int j = 1; j < array.Length + 1; j++)
                    {
                        if (array.GetValue(1, j) != null)
                        {
                            var x = array.GetValue(1, j).GetType().Name == "String";
                        }
                    }
                }
            }
            excelApplication.Application.Quit();
        }

        /// <summary>
        /// Считывает данные из Эксель файла и возвращает массив строк 
        /// </summary>
        /// <param name="fileName">Путь к эксель файлу</param>
        /// <param name="nPage">Номер страницы для чтения</param>
        /// <param name="firstCol">Первая колонка для чтения</param>
        /// <param name="lastCol">Последняя колонка для чтения</param>
        /// <param name="errorStr">Описание ошибки в случае если не получилось загрузить данные</param>
        /// <returns>Массив строк данных из таблицы</returns>
        public static string[,] ReadRows(string fileName,int nPage,int firstCol,int lastCol, out string errorStr)
        {
            errorStr = string.Empty;
            // A missing file is reported before any Excel instance is started, so nothing needs to
            // be quit on this path.
            if (!File.Exists(fileName))
            {
                errorStr = "Файл :" + fileName + "не найден";
                return null;

            }
            var excelApplication = new Excel.Application();
            try
            {
                var workbook = excelApplication.Workbooks.Open(fileName,
                    System.Reflection.Missing.Value, System.Reflection.Missing.Value,
                    System.Reflection.Missing.Value, System.Reflection.Missing.Value,
                    System.Reflection.Missing.Value, System.Reflection.Missing.Value,
                    System.Reflection.Missing.Value, System.Reflection.Missing.Value,
                    System.Reflection.Missing.Value, System.Reflection.Missing.Value,
                    System.Reflection.Missing.Value, System.Reflection.Missing.Value,
                    System.Reflection.Missing.Value, System.Reflection.Missing.Value);

                if (workbook.Worksheets.Count == 0)
                {
                    errorStr = string.Format("Эксель файл: {0} не содержит книг",fileName);
                    return null;
                }
                // Sheet numbers are 1-based in the Worksheets collection, so nPage equal to Count
                // selects the last sheet.
                if (workbook.Worksheets.Count < nPage)
                {
                    errorStr = string.Format("Эксель файл: {0} не содержит книгу с номером {1}", fileName,nPage);
                    return null;
                }

                var sheets = workbook.Worksheets;
                var excelWorksheet = (Excel.Worksheet)sheets.get_Item(nPage);
                // The last used row is the used range's first row plus its row count, minus one.
                var lastRow = excelWorksheet.UsedRange.Row + excelWorksheet.UsedRange.Rows.Count - 1;
                // One array row per sheet row from row 1 to lastRow, including empty leading rows;
                // for example, firstCol 1 and lastCol 3 give 3 columns.
                var data = new string[lastRow, lastCol - firstCol+1];

                var excelCells = excelWorksheet.get_Range("A1"); 
                for (var i=0;i<lastRow;i++)
                {
                    for (var j=firstCol;j<=lastCol;j++)
                    {
                        // Offsets are zero-based from A1, so i 0 is row 1 and j 0 is column A;
                        // firstCol 1 therefore starts at column B, stored at array column 0.
                        var cell = excelCells.get_Offset(i,j);
                        // Empty cells have a null Value2, which Convert.ToString turns into an
                        // empty string.
                        data[i, j-firstCol] = Convert.ToString(cell.Value2);
                    }
                }
                return data;
            }
            catch (Exception ex)
            {
                // The error text carries the file name and exception message; control then falls
                // through to the null return after finally.
                errorStr = string.Format("Ошибка при чтении файла {0}: {1}", fileName, ex.Message);
            }
            finally
            {
                // Runs on every path through the try, including the early null returns and the
                // successful return.
                excelApplication.Application.Quit();
            }
            return null;
        }
    }
}
