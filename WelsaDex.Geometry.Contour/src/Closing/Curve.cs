/*
 * One piece of a region's outline: its points in order.
 */
using SkiaSharp;

namespace WelsaDex.Geometry.Contour.Closing;

public class Curve : List<SKPoint>
{
    public PathStatus PathStatus { get; set; }
}
