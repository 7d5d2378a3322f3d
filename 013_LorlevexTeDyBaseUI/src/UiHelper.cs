/*
 * Two extension helpers. One shows a list of strings in a modal picker window and returns the
 * chosen value. The other saves a plot view as BMP, PNG or SVG through a save dialog, at the
 * view's current on-screen pixel size, and remembers the chosen folder for the next call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using OxyPlot;
using OxyPlot.Wpf;
using Lorlevex.Ixrivo.Framework.Base.UI;

namespace Lorlevex.TeDy.Base.UI
{
    public static class UiHelper
    {
        public static string ShowSelectDialog(this IEnumerable<string> values, string title = null)
        {
            // The control is built before the window is created, so the list is already filled
            // when the dialog opens.
            var control = new SelectValueControl {DataSource = values};
            control.BuildContent();
            var window = GuiHelper.BuildWindow(control, title);
           
            // Setting DialogResult closes the modal window and sets what ShowDialog returns.
            control.SelectButtonClick += () => window.DialogResult = true;
            control.CancelButtonClick += () =>
                {
                    window.DialogResult = false;
                };
            // Any close other than the select button, including the window's own close box,
            // returns null.
            return window.ShowDialog() == true
                                 ? control.SelectedValue
                                 : null;
        }

        public static void SavePicture(this PlotView plotView, ref string initialDir, string fileName)
        {
            var saveDialog = new System.Windows.Forms.SaveFileDialog
                                 {
                                     Filter = "BMP (*.bmp)|*.bmp|PNG (*.png)|*.png|SVG (*.svg)|*.svg",
                                     RestoreDirectory = true,
                                     AddExtension = true,
                                     FileName = fileName,
                                     InitialDirectory = initialDir
                                 };
            if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // FilterIndex is 1-based and follows the filter order: 1 is BMP, 2 is PNG and 3 is
                // SVG.
                switch (saveDialog.FilterIndex)
                {
                    case 1:
                        var bitmapSource = PngExporter.ExportToBitmap(plotView.ActualModel,
                            (int)plotView.ActualWidth,
                            (int)plotView.ActualHeight,
                            OxyColors.White, 96);

                        // The OxyPlot exporter produces a WPF bitmap. Its pixels are copied into a
                        // GDI+ Bitmap of the same size and the same premultiplied 32-bit format,
                        // which can then be saved as BMP.
                        var bitmap = new Bitmap(bitmapSource.PixelWidth, bitmapSource.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

                        var data = bitmap.LockBits(new Rectangle(System.Drawing.Point.Empty, bitmap.Size),
                                                   ImageLockMode.WriteOnly,
                                                   System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

                        // Int32Rect.Empty copies the whole image. The buffer size is the locked
                        // bitmap's row count times its stride.
                        bitmapSource.CopyPixels(System.Windows.Int32Rect.Empty, data.Scan0, data.Height * data.Stride, data.Stride);

                        bitmap.UnlockBits(data);
                        bitmap.Save(saveDialog.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
                        break;
                    case 2:
                        // OpenFile creates the chosen file, or overwrites it if it exists, and the
                        // PNG is written straight to that stream.
                        using (var s = saveDialog.OpenFile())
                        {
                            PngExporter.Export(plotView.ActualModel, s,
                                               (int)plotView.ActualWidth,
                                               (int)plotView.ActualHeight, OxyColors.White, 96);
                        }
                        break;
                    case 3:
                        using (Stream stream = File.Create(saveDialog.FileName))
                        {
                            // The render context on a new Canvas is passed to the SVG exporter to
                            // measure text.
                            var rc = new ShapesRenderContext(new Canvas());

                            SvgExporter.Export(plotView.ActualModel, stream,
                                               (int)plotView.ActualWidth,
                                               (int)plotView.ActualHeight
                                , false, rc);
                        }
                        break;
                }
                // initialDir becomes the folder of the saved file, so the next call opens there.
                // For example, D:\plots\chart.png gives D:\plots. A cancelled dialog leaves
                // initialDir unchanged.
                initialDir = saveDialog.FileName.Substring(0, saveDialog.FileName.LastIndexOfAny(new[] { '\\', '/' }));
            }
        }
    }
}
