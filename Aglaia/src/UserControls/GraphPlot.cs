/*
 * Adapts a ScottPlot WpfPlot control to IGraphPlot so view models can draw without touching the
 * control. Each method forwards to the control's Plot model, or to the control itself for Refresh.
 * Adding items and setting axis limits change only the model; the control redraws on Refresh, so
 * callers add everything first and then call Refresh once.
 */
using System.Drawing;

using Aglaia.Interfaces;

using ScottPlot;

namespace Aglaia.UserControls
{
    public class GraphPlot : IGraphPlot
    {
        /// <summary>
        /// Supplied by the view; this adapter keeps no other state.
        /// </summary>
        private readonly WpfPlot _wpfPlot;

        public GraphPlot(WpfPlot wpfPlot)
        {
            _wpfPlot = wpfPlot;
        }

        public void Clear()
        {
            _wpfPlot.Plot.Clear();
        }
        public void Refresh()
        {
            _wpfPlot.Refresh();
        }
        public void AddScatterLines(double[] xs, double[] ys, Color color)
        {
            _wpfPlot.Plot.AddScatterLines(xs, ys, color);
        }
        public void AddCircle(double x, double y, double radius, Color color)
        {
            _wpfPlot.Plot.AddCircle(x, y, radius, color);
        }
        public void AddLine(double x1, double y1, double x2, double y2, Color color)
        {
            _wpfPlot.Plot.AddLine(x1, y1, x2, y2, color);
        }
        public void SetXAxis(double min, double max)
        {
            _wpfPlot.Plot.SetAxisLimitsX(min, max);
        }
        public void SetYAxis(double min, double max)
        {
            _wpfPlot.Plot.SetAxisLimitsY(min, max);
        }
    }
}
