/*
 * Hosts the substance table of the database window, sets up the two plotting panels and exports
 * selected substances to a spreadsheet. DerivedBuildContent binds the grid to the DataManager
 * singleton and adds the columns. It then builds a WorkWithGraph and a BildingGraph and adds them
 * to dm in that order, and the two panels find each other by that child index.
 * DatabaseModuleUI.GetGui calls SetupConstractions right after construction. That call either
 * enables the export button or arms the static Ctrl+C interceptor, whose handler shows the demo
 * warning.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Syncfusion.Windows.Controls.Grid;
using Syncfusion.Windows.Tools.Controls;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Base.UI;
using Lorlevex.TDModule.Database.UI.Properties;
using Lorlevex.TeDy.Base.UI;
using Lorlevex.TeDy.Database;
using Lorlevex.TeDy.Database.EDM;
using MessageBox = System.Windows.MessageBox;

namespace Lorlevex.TDModule.Database.UI
{
    /// <summary>
    /// Основной элемент пользовательской формы при открытии окна "База данных"
    /// </summary>
    /// <seealso cref="Lorlevex.Ixrivo.Framework.Base.UI.IxrivoUserControl" />
    public partial class DatabaseMainControl : IxrivoUserControl
    {
        /// <summary>
        /// Static, so every instance of this control shares one Ctrl+C interceptor; it is
        /// initialized on the main window only in SetupConstractions when not all functions are
        /// active.
        /// </summary>
        private static readonly HotKeyInterceptor Hk = new HotKeyInterceptor(global::System.Windows.Forms.Keys.C, ModifierKeys.Control);

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseMainControl" /> class.
        /// </summary>
        public DatabaseMainControl()
        {
            this.InitializeComponent();

            // Hk is static, so each construction of this control adds one more subscription to the
            // same event.
            Hk.HotKeyPressed += Hk_HotKeyPressed;
        }

        /// <summary>
        /// Создаёт столбцы таблицы веществ.
        /// </summary>
        private void TableMake()
        {
            var formula = new GridDataVisibleColumn { HeaderText = Properties.Resources.FormulaHeader, MappingName = "Formula" };
            var nameSubstances = new GridDataVisibleColumn { HeaderText = Properties.Resources.CompoundHeader, MappingName = "SubstanceName" };
            var idSubstances = new GridDataVisibleColumn()
                                   {
                                       HeaderText = "Идентификатор",
                                       MappingName = "SubstanceId",
                                       IsReadOnly = true
                                   };

            datagrid.VisibleColumns.Add(formula);
            datagrid.VisibleColumns.Add(nameSubstances);
            // Any UI culture other than en-US, including other English cultures, gets a third
            // column with the Russian substance name.
            if (Thread.CurrentThread.CurrentUICulture.Name != "en-US")
            {
                var nameSubstancesRu = new GridDataVisibleColumn { HeaderText = "Вещество рус.", MappingName = "SubstanceNameRu" };
                datagrid.VisibleColumns.Add(nameSubstancesRu);
            }

            this.datagrid.ShowFilters = true;
        }

        /// <summary>
        /// Содержит конструктор, который выптывается при загрузе пользовательской формы
        /// </summary>
        /// <returns>Возвращает какое-ла значение симулирующее результат конструктора</returns>
        protected override bool DerivedBuildContent()
        {
            // The grid uses the same SubstancesSource that WorkWithGraph gives its compound
            // selector, so both list the same substances.
            this.datagrid.DataContext = DataManager.Instance;
            this.datagrid.ItemsSource = DataManager.Instance.SubstancesSource;

            this.TableMake();

            // BuildContent fills the compound and axis selectors before the panel is added.
            var workWithGraph = new WorkWithGraph(this);
            workWithGraph.BuildContent();
            this.dm.Children.Add(workWithGraph);

            // The order of these Add calls matters for index lookups: BildingGraph's constructor
            // reads Children[0] of the docking manager in the second tab as its WorkWithGraph, and
            // WorkWithGraph.button1_Click reads Children[1] there as the BildingGraph.
            this.dm.Children.Add(new BildingGraph(this));
            this.dm.DockFill = true;

            return true;
        }

        #region Добавленное гс поведение

        /// <summary>
        /// Выгружает выбранные вещества в таблицу xls
        /// </summary>
        private void ToExcel_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is exported when no row is selected.
            if (this.datagrid.SelectedItems.Count == 0)
            {
                return;
            }

            try
            {
                var excel = new ExcelFile();

                // Row 1 holds three column titles; each substance then takes one line for its
                // names, one header line for its data and one line per ThermData row.
                int rowiter = 2;

                // In these calls the row is the third argument and the column the fourth.
                excel.WriteData("Хим.формула", 1, 1, 1);
                excel.WriteData("Вещество", 1, 1, 2);
                excel.WriteData("Вещество рус.", 1, 1, 3);

                int count = 0;

                foreach (Substances subst in this.datagrid.SelectedItems)
                {
                    // count is checked before it is increased, so the first ten selected
                    // substances are written and the eleventh ends the loop.
                    if (count++ >= 10)
                    {
                        break; //ограничение на вывод 10 веществ
                    }
                    excel.WriteData(subst.Formula, 1, rowiter, 1);
                    excel.WriteData(subst.SubstanceName, 1, rowiter, 2);
                    excel.WriteData(subst.SubstanceNameRu, 1, rowiter, 3);
                    rowiter++;

                    // Column 3 is reused: it holds the Russian name on the substance line and the
                    // phase on the header and data lines below it.
                    excel.WriteData("Фазовое состояние", 1, rowiter, 3);
                    excel.WriteData("T, K", 1, rowiter, 4);
                    excel.WriteData("Cp, Дж/(моль К)", 1, rowiter, 5);
                    excel.WriteData("S, Дж/(моль К)", 1, rowiter, 6);
                    excel.WriteData("(G-H298)/T, кДж/(моль К)", 1, rowiter, 7);
                    excel.WriteData("H, кДж/моль", 1, rowiter, 8);
                    excel.WriteData("H-H298, кДж/моль", 1, rowiter, 9);
                    excel.WriteData("G, кДж/моль, kJ/mol", 1, rowiter, 10);
                    excel.WriteData("∆Hf, кДж/моль", 1, rowiter, 11);
                    excel.WriteData("∆Gf, кДж/моль", 1, rowiter, 12);
                    excel.WriteData("lg(Kf)", 1, rowiter, 13);
                    excel.WriteData("Источник", 1, rowiter, 14);

                    rowiter++;

                    // Example: with two selected substances of three data rows each, the first
                    // uses row 2 for names, row 3 for headers and rows 4 to 6 for data, and the
                    // second starts at row 7.
                    foreach (var val in subst.ThermData)
                    {
                        excel.WriteData(val.PhaseState.PhaseName, 1, rowiter, 3);
                        excel.WriteData(Math.Round(val.T, 3), 1, rowiter, 4);

                        // A missing value leaves its cell empty, while T, phase and source are
                        // written on every row; numbers are rounded to three decimals.
                        if (val.Cp.HasValue)
                        {
                            excel.WriteData(Math.Round(val.Cp.Value, 3), 1, rowiter, 5);
                        }

                        if (val.S.HasValue)
                        {
                            excel.WriteData(Math.Round(val.S.Value, 3), 1, rowiter, 6);
                        }

                        if (val.GibbsEnergyFunction.HasValue)
                        {
                            excel.WriteData(Math.Round(val.GibbsEnergyFunction.Value, 3), 1, rowiter, 7);
                        }

                        if (val.H.HasValue)
                        {
                            excel.WriteData(Math.Round(val.H.Value, 3), 1, rowiter, 8);
                        }

                        if (val.EnthalpyIncrement.HasValue)
                        {
                            excel.WriteData(Math.Round(val.EnthalpyIncrement.Value, 3), 1, rowiter, 9);
                        }

                        if (val.G.HasValue)
                        {
                            excel.WriteData(Math.Round(val.G.Value, 3), 1, rowiter, 10);
                        }

                        if (val.DeltaHf.HasValue)
                        {
                            excel.WriteData(Math.Round(val.DeltaHf.Value, 3), 1, rowiter, 11);
                        }

                        if (val.DeltaGf.HasValue)
                        {
                            excel.WriteData(Math.Round(val.DeltaGf.Value, 3), 1, rowiter, 12);
                        }

                        if (val.logKf.HasValue)
                        {
                            excel.WriteData(Math.Round(val.logKf.Value, 3), 1, rowiter, 13);
                        }

                        excel.WriteData(val.SourceInform.NameSource, 1, rowiter, 14);
                        rowiter++;
                    }
                    excel.Visible = true;
                }
            }
            catch (System.IO.IOException fileE)
            {
                // Only IOException is caught and shown as a message; other exceptions leave the
                // click handler.
                System.Windows.MessageBox.Show(fileE.Message);
            }
        }

        private void Datagrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape clears the grid selection, which also empties what ToExcel_Click would
            // export.
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                this.datagrid.SelectedItems.Clear();
            }
        }

        #endregion

        #region Реализация контракта под функции

        /// <summary>
        /// Активация функций, которые разрешены лицензией
        /// </summary>
        /// <param name="allFunctionActive">параметр о активности всех функций</param>
        internal void SetupConstractions(bool allFunctionActive)
        {
            // With every function active the export button is enabled; otherwise the button is not
            // touched here and the Ctrl+C interceptor is armed instead.
            if (allFunctionActive)
            {
                this.ToExcel.IsEnabled = true;
            }
            else
            {
                // Without a main window the interceptor is not initialized here; when it is, it is
                // disposed on application exit.
                if (Application.Current.MainWindow != null)
                {
                    Hk.Initialize(Application.Current.MainWindow);
                    Application.Current.Exit += (sender, args) => Hk.Dispose();
                }
            }
        }

        private static void Hk_HotKeyPressed(HotKeyInterceptor obj)
        {
            // Shows the demo-version warning each time the interceptor raises HotKeyPressed.
            MessageBox.Show(Properties.Resources.DemoVersionWarning, "Licence Manager", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        #endregion
    }
}
