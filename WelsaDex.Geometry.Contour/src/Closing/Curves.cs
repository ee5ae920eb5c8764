/*
 * One polygon: its Curve pieces joined in order and closed.
 */
using WelsaDex.Geometry.Contour.Core;

namespace WelsaDex.Geometry.Contour.Closing;

public class Curves : List<Curve>
{
    public void Add(Grids grids, PointerCurve pointerCurve, OrderDirection orderDirection)
    {
        var curve = pointerCurve.ToCurve(grids);
        if (orderDirection == OrderDirection.Reverse)
            curve.Reverse();

        Add(curve);
    }
}
