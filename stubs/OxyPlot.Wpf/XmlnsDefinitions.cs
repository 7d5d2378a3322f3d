// Stand-in for OxyPlot.Wpf, written from the project's callers (not OxyPlot's code): maps the XAML
// namespace http://oxyplot.org/wpf to the stand-in's CLR namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://oxyplot.org/wpf", "OxyPlot.Wpf")]
