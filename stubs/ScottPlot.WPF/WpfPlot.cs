// A stand-in for the unserved ScottPlot.WPF plotting control, written from this project's callers.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ScottPlot;

/// <summary>
/// Draws its Plot on a canvas: the axis limits are stretched over the control's size with y up.
/// </summary>
public class WpfPlot : UserControl
{
    private readonly Canvas _canvas = new() { ClipToBounds = true };

    public Plot Plot { get; } = new();

    public WpfPlot()
    {
        Content = _canvas;
        // A plot refreshed before the control was laid out is drawn again once it has a size.
        SizeChanged += (_, _) => Refresh();
    }

    public void Refresh()
    {
        _canvas.Children.Clear();
        double scaleX = _canvas.ActualWidth / (Plot.XMax - Plot.XMin);
        double scaleY = _canvas.ActualHeight / (Plot.YMax - Plot.YMin);
        Point ToCanvas(double x, double y) => new((x - Plot.XMin) * scaleX, (Plot.YMax - y) * scaleY);

        foreach (object item in Plot.Items)
        {
            switch (item)
            {
                case Plot.ScatterLines scatter:
                    var polyline = new Polyline { Stroke = ToBrush(scatter.Color) };
                    for (int i = 0; i < scatter.Xs.Length; i++)
                    {
                        polyline.Points.Add(ToCanvas(scatter.Xs[i], scatter.Ys[i]));
                    }
                    _canvas.Children.Add(polyline);
                    break;

                case Plot.Circle circle:
                    Point center = ToCanvas(circle.X, circle.Y);
                    var ellipse = new Ellipse
                    {
                        Width = 2 * circle.Radius * scaleX,
                        Height = 2 * circle.Radius * scaleY,
                        Stroke = ToBrush(circle.Color),
                    };
                    Canvas.SetLeft(ellipse, center.X - circle.Radius * scaleX);
                    Canvas.SetTop(ellipse, center.Y - circle.Radius * scaleY);
                    _canvas.Children.Add(ellipse);
                    break;

                case Plot.Line line:
                    Point start = ToCanvas(line.X1, line.Y1);
                    Point end = ToCanvas(line.X2, line.Y2);
                    _canvas.Children.Add(new Line { X1 = start.X, Y1 = start.Y, X2 = end.X, Y2 = end.Y, Stroke = ToBrush(line.Color) });
                    break;
            }
        }
    }

    private static SolidColorBrush ToBrush(System.Drawing.Color color)
    {
        return new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
    }
}
