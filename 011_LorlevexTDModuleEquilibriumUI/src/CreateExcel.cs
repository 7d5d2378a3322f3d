using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Lorlevex.Ixrivo.Framework.Base;

namespace Lorlevex.TDModule.Equilibrium.UI
{
    /// <summary>
    /// Выгрузка таблиц результатов в Excel (через <see cref="ExcelFile"/>).
    /// </summary>
    public class CreateExcel
    {
        /// <summary>
        /// Создаёт книгу Excel: каждая таблица - на своём листе (лист называется по имени таблицы),
        /// в первой строке - заголовки столбцов, далее - строки таблицы. Числа пишутся числами.
        /// По окончании книга показывается пользователю.
        /// </summary>
        /// <param name="tables">Таблицы данных</param>
        /// <param name="colHeaders">Заголовки столбцов</param>
        public void CreateXls(List<DataTable> tables, List<string> colHeaders)
        {
            var excel = new ExcelFile(tables.Count);
            for (int page = 1; page <= tables.Count; page++)
            {
                DataTable table = tables[page - 1];
                excel.SetPageName(page, table.TableName);
                for (int col = 0; col < colHeaders.Count; col++)
                {
                    excel.WriteData(colHeaders[col], page, 1, col + 1);
                }

                for (int row = 0; row < table.Rows.Count; row++)
                {
                    for (int col = 0; col < table.Columns.Count; col++)
                    {
                        // Столбцы таблицы строковые: значение, записанное в культуре таблицы, пишется числом.
                        object value = table.Rows[row][col];
                        double number;
                        if (value is string && double.TryParse((string)value, NumberStyles.Float, table.Locale, out number))
                        {
                            excel.WriteData(number, page, row + 2, col + 1);
                        }
                        else if (value != DBNull.Value)
                        {
                            excel.WriteData(Convert.ToString(value, table.Locale), page, row + 2, col + 1);
                        }
                    }
                }
            }

            excel.WidthColumnAutoFit();
            excel.Visible = true;
        }
    }
}
