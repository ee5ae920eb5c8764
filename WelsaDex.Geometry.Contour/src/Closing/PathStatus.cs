/*
 * What a Curve piece is: part of an open contour, a whole closed contour, or border points.
 */
namespace WelsaDex.Geometry.Contour.Closing;

public enum PathStatus
{
    OpenCurve,
    ClosedCurve,
    Line
}
