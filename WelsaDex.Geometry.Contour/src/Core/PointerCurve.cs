/*
 * Holds the ordered pointers that make up one traced curve and turns them into a drawable Curve.
 * ToCurve looks up each pointer's cross point in the given Grids, in list order. Every pointer
 * must reach a side that has a cross point, or the conversion throws. Kind then sets whether the
 * path is open or closed.
 */
using WelsaDex.Geometry.Contour.Closing;
using WelsaDex.Geometry.Contour.Exceptions;

using SkiaSharp;

namespace WelsaDex.Geometry.Contour.Core;

public class PointerCurve
{

    private readonly List<Pointer> _points = new();
    public int Count => _points.Count;

    public CurveKind Kind { get; set; }


    /// <summary>
    /// Both ends come from the list, so an empty curve throws here. A one-point curve returns the
    /// same pointer twice.
    /// </summary>
    public Pointer[] EndPoints
        => new Pointer[2] { _points[0], _points[^1] };

    public bool IsUsed { get; set; }



    public Pointer this[int index] => _points[index];


    public void Add(Pointer point)
    {
        _points.Add(point);
    }


    public Curve ToCurve(Grids grids)
    {
        Curve curve = new();

        for (int i = 0; i < Count; i++)
        {
            SKPoint? nullablePoint = _points[i].GetSKPoint(grids);

            if (!nullablePoint.HasValue)
                throw new TheoreticalException();

            curve.Add(nullablePoint.Value);
        }

        // Any other Kind value leaves the curve's PathStatus unset.
        switch (Kind)
        {
            case CurveKind.Opened:
                curve.PathStatus = PathStatus.OpenCurve;
                break;

            case CurveKind.Closed:
                curve.PathStatus = PathStatus.ClosedCurve;
                break;
        }

        return curve;
    }
}
