/*
 * The regions of one height: its polygons, to be filled together with the even-odd rule so that
 * pits become holes.
 */
namespace WelsaDex.Geometry.Contour.Closing;

public class ClosingCurve : List<Curves>
{
}
