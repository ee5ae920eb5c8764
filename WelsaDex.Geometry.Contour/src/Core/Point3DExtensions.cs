/*
 * Compares a sample's value with a height.
 */
namespace WelsaDex.Geometry.Contour.Core;

public static class Point3DExtensions
{
    public static Sign GetSign(this Point3D point, double height)
        => point.Z >= height ? Sign.High : Sign.Low;
}
