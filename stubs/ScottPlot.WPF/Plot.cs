// A stand-in for the unserved ScottPlot.WPF plotting control, written from this project's callers.
namespace ScottPlot;

/// <summary>
/// Holds what is to be drawn, in data coordinates and in the order it was added, and the axis
/// limits; WpfPlot.Refresh draws it.
/// </summary>
public class Plot
{
    internal record ScatterLines(double[] Xs, double[] Ys, System.Drawing.Color Color);

    internal record Circle(double X, double Y, double Radius, System.Drawing.Color Color);

    internal record Line(double X1, double Y1, double X2, double Y2, System.Drawing.Color Color);

    internal List<object> Items { get; } = [];

    internal double XMin { get; private set; }

    internal double XMax { get; private set; }

    internal double YMin { get; private set; }

    internal double YMax { get; private set; }

    public void Clear()
    {
        Items.Clear();
    }

    public void AddScatterLines(double[] xs, double[] ys, System.Drawing.Color color)
    {
        Items.Add(new ScatterLines(xs, ys, color));
    }

    public void AddCircle(double x, double y, double radius, System.Drawing.Color color)
    {
        Items.Add(new Circle(x, y, radius, color));
    }

    public void AddLine(double x1, double y1, double x2, double y2, System.Drawing.Color color)
    {
        Items.Add(new Line(x1, y1, x2, y2, color));
    }

    public void SetAxisLimitsX(double min, double max)
    {
        XMin = min;
        XMax = max;
    }

    public void SetAxisLimitsY(double min, double max)
    {
        YMin = min;
        YMax = max;
    }
}
