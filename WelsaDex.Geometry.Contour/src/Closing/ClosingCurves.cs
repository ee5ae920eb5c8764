/*
 * The regions of every height, in the order of the heights.
 */
namespace WelsaDex.Geometry.Contour.Closing;

public class ClosingCurves : List<ClosingCurve>
{
}
