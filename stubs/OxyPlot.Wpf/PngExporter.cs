// Stand-in for OxyPlot.Wpf's PngExporter, written from the project's callers: renders a PlotModel with
// ShapesRenderContext on an off-screen Canvas of the given size and background, to a bitmap
// (RenderTargetBitmap, Pbgra32) or to a PNG stream.
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OxyPlot.Wpf
{
    /// <summary>
    /// Вывод графика в растровое изображение.
    /// </summary>
    public static class PngExporter
    {
        public static BitmapSource ExportToBitmap(IPlotModel model, int width, int height, OxyColor background, int resolution = 96)
        {
            var canvas = new Canvas { Width = width, Height = height };
            if (background.A != 0)
                canvas.Background = new SolidColorBrush(Color.FromArgb(background.A, background.R, background.G, background.B));
            model.Update(true);
            model.Render(new ShapesRenderContext(canvas), width, height);
            canvas.Measure(new Size(width, height));
            canvas.Arrange(new Rect(0, 0, width, height));
            canvas.UpdateLayout();

            double scale = resolution / 96.0;
            var bitmap = new RenderTargetBitmap((int)(width * scale), (int)(height * scale), resolution, resolution, PixelFormats.Pbgra32);
            bitmap.Render(canvas);
            bitmap.Freeze();
            return bitmap;
        }

        public static void Export(IPlotModel model, Stream stream, int width, int height, OxyColor background, int resolution = 96)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(ExportToBitmap(model, width, height, background, resolution)));
            encoder.Save(stream);
        }
    }
}
