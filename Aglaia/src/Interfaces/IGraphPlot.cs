/*
 * Abstracts a 2D plot so view models can clear it, add scatter lines, circles and segments in a
 * given colour, set axis limits and redraw it.
 */
using System.Drawing;

namespace Aglaia.Interfaces
{
    public interface IGraphPlot
    {
        void Clear();
        void Refresh();
        void AddScatterLines(double[] xs, double[] ys, Color color);
        void AddCircle(double x, double y, double radius, Color color);
        void AddLine(double x1, double y1, double x2, double y2, Color color);
        void SetXAxis(double min, double max);
        void SetYAxis(double min, double max);
    }
}
