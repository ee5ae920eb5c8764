/*
 * Mutable 2D point with an extra flag; it serves as a side's cross point.
 */
namespace WelsaDex.Geometry.Contour.Core;

public class Point2D
{
    public double X { get; set; }
    public double Y { get; set; }
    public bool IsChosen { get; set; }
    public Point2D(double x, double y)
    {
        X = x;
        Y = y;
    }
}
