/*
 * Mutable three-coordinate point with settable X, Y and Z values.
 */
namespace WelsaDex.Geometry.Contour.Core;

public class Point3D
{
    public double X { get; set; }
    public double Y { get; set; }
    public double Z { get; set; }
    public Point3D(double x, double y, double z)
    {
        X = x;
        Y = y;
        Z = z;
    }
}
