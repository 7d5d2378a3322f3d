// Stand-in for OxyPlot.Wpf's ShapesRenderContext, written from the project's callers: an OxyPlot.Core
// render context that draws lines, polygons and text as WPF shapes on a Canvas and measures text with
// WPF's FormattedText (the project passes it to SvgExporter as the text measurer).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace OxyPlot.Wpf
{
    /// <summary>
    /// Рисование графика фигурами WPF на Canvas.
    /// </summary>
    public class ShapesRenderContext : RenderContextBase
    {
        private const string DefaultFont = "Segoe UI";

        private readonly Canvas _canvas;

        private Rect? _clip;

        public ShapesRenderContext(Canvas canvas)
        {
            _canvas = canvas;
        }

        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, double[] dashArray,
                                      LineJoin lineJoin, bool aliased)
        {
            var line = new Polyline { Points = ToPoints(points) };
            SetStroke(line, stroke, thickness, dashArray, lineJoin, aliased);
            AddShape(line);
        }

        public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness,
                                         double[] dashArray, LineJoin lineJoin, bool aliased)
        {
            var polygon = new Polygon { Points = ToPoints(points), Fill = ToBrush(fill) };
            SetStroke(polygon, stroke, thickness, dashArray, lineJoin, aliased);
            AddShape(polygon);
        }

        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize,
                                      double fontWeight, double rotate, HorizontalAlignment halign,
                                      VerticalAlignment valign, OxySize? maxSize)
        {
            var size = MeasureText(text, fontFamily, fontSize, fontWeight);
            if (maxSize.HasValue)
                size = new OxySize(System.Math.Min(size.Width, maxSize.Value.Width), System.Math.Min(size.Height, maxSize.Value.Height));
            var block = new TextBlock
            {
                Text = text,
                Foreground = ToBrush(fill),
                FontFamily = new FontFamily(fontFamily ?? DefaultFont),
                FontSize = fontSize,
                FontWeight = ToFontWeight(fontWeight),
                Width = size.Width,
                Height = size.Height
            };
            double dx = halign == HorizontalAlignment.Center ? -size.Width / 2 : halign == HorizontalAlignment.Right ? -size.Width : 0;
            double dy = valign == VerticalAlignment.Middle ? -size.Height / 2 : valign == VerticalAlignment.Bottom ? -size.Height : 0;
            var transform = new TransformGroup();
            transform.Children.Add(new TranslateTransform(dx, dy));
            transform.Children.Add(new RotateTransform(rotate));
            transform.Children.Add(new TranslateTransform(p.X, p.Y));
            block.RenderTransform = transform;
            // Text is added without the clipping rectangle, so it is never clipped here;
            // OxyPlot.Wpf's ShapesRenderContext clips text as well as shapes.
            _canvas.Children.Add(block);
        }

        public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
        {
            if (string.IsNullOrEmpty(text)) return OxySize.Empty;
            var typeface = new Typeface(new FontFamily(fontFamily ?? DefaultFont), FontStyles.Normal,
                                        ToFontWeight(fontWeight), FontStretches.Normal);
            var formatted = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface,
                                              fontSize > 0 ? fontSize : 12, Brushes.Black);
            return new OxySize(formatted.WidthIncludingTrailingWhitespace, formatted.Height);
        }

        public override bool SetClip(OxyRect clippingRect)
        {
            _clip = new Rect(clippingRect.Left, clippingRect.Top, clippingRect.Width, clippingRect.Height);
            return true;
        }

        public override void ResetClip()
        {
            _clip = null;
        }

        private void AddShape(Shape shape)
        {
            // Shapes are drawn in canvas coordinates, so the clipping rectangle applies as it is.
            if (_clip.HasValue)
                shape.Clip = new RectangleGeometry(_clip.Value);
            _canvas.Children.Add(shape);
        }

        private static FontWeight ToFontWeight(double weight)
        {
            return FontWeight.FromOpenTypeWeight(weight >= 1 && weight <= 999 ? (int)weight : 400);
        }

        private static PointCollection ToPoints(IEnumerable<ScreenPoint> points)
        {
            return new PointCollection(points.Select(p => new Point(p.X, p.Y)));
        }

        private static Brush ToBrush(OxyColor color)
        {
            // Undefined and transparent colours (alpha 0) draw nothing.
            return color.A == 0 ? null : new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        private static void SetStroke(Shape shape, OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin, bool aliased)
        {
            shape.Stroke = ToBrush(stroke);
            shape.StrokeThickness = thickness;
            shape.StrokeLineJoin = lineJoin == LineJoin.Round ? PenLineJoin.Round : lineJoin == LineJoin.Bevel ? PenLineJoin.Bevel : PenLineJoin.Miter;
            if (dashArray != null && thickness > 0)
                shape.StrokeDashArray = new DoubleCollection(dashArray.Select(d => d / thickness));
            if (aliased)
                RenderOptions.SetEdgeMode(shape, EdgeMode.Aliased);
        }
    }
}
