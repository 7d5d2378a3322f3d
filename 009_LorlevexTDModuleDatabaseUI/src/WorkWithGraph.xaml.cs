/*
 * Provides the controls for choosing compounds and axes, starting a plot and saving it as an
 * image. DerivedBuildContent fills the compound selector from the DataManager substances and fills
 * both axis lists with eight quantity labels. button1_Click finds the BildingGraph panel, keeps a
 * reference to it and asks it to rebuild its plot from these selections. button2_Click passes that
 * panel's PlotModel to SavePicture, which keeps the last save directory in _path through its ref
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace Lorlevex.TDModule.Database.UI
{
    using System.Windows.Controls;
    using System.Drawing;
    using System.Drawing.Imaging;

    using Lorlevex.Ixrivo.Framework.Base.UI;
    using Lorlevex.TDModule.Database.UI.Properties;
    using Lorlevex.TeDy.Database;

    using OxyPlot;
    using OxyPlot.Axes;
    using OxyPlot.Series;
    using OxyPlot.Wpf;

    using MessageBox = System.Windows.MessageBox;
    using LinearAxis = OxyPlot.Axes.LinearAxis;
    using LineStyle = OxyPlot.LineStyle;
    using Control = System.Windows.Controls.Control;
    using SvgExporter = OxyPlot.SvgExporter;

    /// <summary>
    /// панелька для организации построения графиков, управления ими и сохранения
    /// </summary>
    public partial class WorkWithGraph : IxrivoUserControl
    {
        /// <summary>
        ///  поле для хранения текущего пути куда сохранять изображения. Если будет выбрана другая директория -- путь автоматически меняется
        /// </summary>
        private string _path;

        private DatabaseMainControl _databaseMainControl;
        /// <summary>
        /// Set on the first build click; until then the save button does nothing.
        /// </summary>
        private BildingGraph _bildingGraph;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="WorkWithGraph" />.
        /// </summary>
        /// <param name="databaseMainControl">основной элемент модуля</param>
        public WorkWithGraph(DatabaseMainControl databaseMainControl)
        {
            this.InitializeComponent();

            this._databaseMainControl = databaseMainControl;
        }

        /// <summary>
        /// Заполняет элементы выбора веществ и осей.
        /// </summary>
        /// <returns>true после заполнения</returns>
        protected override bool DerivedBuildContent()
        {
            this.CompaundsComboBox.DataSource = DataManager.Instance.SubstancesSource;
            // Items are shown by Formula, the value BildingGraph matches against ThermDataSource
            // rows.
            this.CompaundsComboBox.ItemNamePath = "Formula";
            this.CompaundsComboBox.BuildContent();

            var axisQuantities = new List<string>();
            axisQuantities.Add("T");
            axisQuantities.Add("Cp");
            axisQuantities.Add("(G-H298)/T");
            axisQuantities.Add("H");
            axisQuantities.Add("H-H298");
            axisQuantities.Add("G");
            axisQuantities.Add("∆Hf");
            axisQuantities.Add("lg(Kf)");

            // Both axes get the same eight labels, which must equal the case labels in
            // BildingGraph.CreatingGraphs; an unmatched Y label leaves Y at 0, and an unmatched X
            // label adds no point.
            foreach (var quantity in axisQuantities)
            {
                this.axisX.Items.Add(quantity);
                this.axisY.Items.Add(quantity);
            }

            return true;
        }

        /// <summary>
        /// Построение графика
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            // Relies on the order in which DatabaseMainControl.DerivedBuildContent adds the
            // panels: this one first, the graph second.
            var dockingManager = ((this._databaseMainControl.Content as TabControl).Items[1] as TabItem).Content as Syncfusion.Windows.Tools.Controls.DockingManager;
            this._bildingGraph = dockingManager.Children[1] as BildingGraph;

            this._bildingGraph.CreatingGraphs();
        }

        /// <summary>
        /// Сохранить графики
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            if (this._bildingGraph == null)
            {
                return;
            }

            // _path is passed by reference, so after a successful save the next dialog opens in
            // the saved file's folder.
            SavePicture(this._bildingGraph.Plot, ref this._path, "Graphs");
        }

        /// <summary>
        /// Сохранить изображения графиков в выбранную директорию
        /// </summary>
        /// <param name="plotModel">Готовый граффик</param>
        /// <param name="initialDir">Директория, открываемая в диалоге; после сохранения -- директория сохранённого файла</param>
        /// <param name="fileName">Имя файла по умолчанию</param>
        public static void SavePicture(PlotModel plotModel, ref string initialDir, string fileName)
        {
            var sfd = new System.Windows.Forms.SaveFileDialog();
            // FilterIndex below is 1-based and follows this order: 1 for BMP, 2 for PNG, 3 for
            // SVG.
            sfd.Filter = @"BMP (*.bmp)|*.bmp|PNG (*.png)|*.png|SVG (*.svg)|*.svg";
            sfd.RestoreDirectory = true;
            sfd.DefaultExt = ".bmp";
            sfd.AddExtension = true;
            sfd.FileName = fileName;
            sfd.InitialDirectory = initialDir;
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    switch (sfd.FilterIndex)
                    {
                        case 1:
                            // Renders at the model's current Width and Height at 96 dpi on white,
                            // then copies the WPF pixels into a GDI+ bitmap of the same size so it
                            // can be saved as BMP.
                            var bsource = PngExporter.ExportToBitmap(
                                plotModel, (int)plotModel.Width, (int)plotModel.Height, OxyColors.White, 96);
                            var bitmap = new Bitmap(bsource.PixelWidth, bsource.PixelHeight, PixelFormat.Format32bppPArgb);
                            var bdata = bitmap.LockBits(
                                new Rectangle(Point.Empty, bitmap.Size),
                                System.Drawing.Imaging.ImageLockMode.WriteOnly,
                                PixelFormat.Format32bppPArgb);

                            // Int32Rect.Empty copies the whole source into the locked area; for
                            // example, 400 by 300 pixels at 4 bytes each gives a stride of 1600
                            // and a buffer of 480000 bytes.
                            bsource.CopyPixels(System.Windows.Int32Rect.Empty, bdata.Scan0, bdata.Height * bdata.Stride, bdata.Stride);
                            bitmap.UnlockBits(bdata);
                            bitmap.Save(sfd.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
                            break;
                        case 2:
                            using (var stream = sfd.OpenFile())
                            {
                                PngExporter.Export(plotModel, stream, (int)plotModel.Width, (int)plotModel.Height, OxyColor.FromRgb(0xFF, 0xFF, 0xFF), 96);
                            }

                            break;
                        case 3:
                            // File.Create overwrites an existing file; the ShapesRenderContext on
                            // a new Canvas is handed to the exporter for measuring text.
                            using (var stream = File.Create(sfd.FileName))
                            {
                                var renderContext = new ShapesRenderContext(new System.Windows.Controls.Canvas());
                                SvgExporter.Export(plotModel, stream, (int)plotModel.Width, (int)plotModel.Height, false, renderContext);
                            }

                            break;
                    }

                    // Reached only if the export did not throw, so a failed save keeps the
                    // previous directory.
                    initialDir = Path.GetDirectoryName(sfd.FileName);

                    MessageBox.Show(
                        Properties.Resources.FileSavedSystemMessage,
                        Properties.Resources.GraphSavingSystemMessage);
                }
                catch (Exception ex)
                {
                    // Any exception from the export is shown in a message box instead of leaving
                    // the method.
                    MessageBox.Show(ex.Message, Properties.Resources.ErrorSystemMessage);
                }
            }
        }
    }
}
