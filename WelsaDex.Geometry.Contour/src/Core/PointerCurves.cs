/*
 * The traced curves of one height, in the order they were traced. The Get... methods return new
 * collections holding the same PointerCurve objects, so IsUsed set through one is seen by all.
 */
using WelsaDex.Geometry.Contour.Closing;

namespace WelsaDex.Geometry.Contour.Core;

public class PointerCurves
{
    private readonly List<PointerCurve> _curves = new();

    public double Height { get; }
    public int Count => _curves.Count;

    public PointerCurves(double height)
    {
        Height = height;
    }

    public PointerCurve this[int index] => _curves[index];

    public void Add(PointerCurve curve)
    {
        _curves.Add(curve);
    }

    public PointerCurves GetClosedCurves() => Where(c => c.Kind == CurveKind.Closed);

    public PointerCurves GetOpenedCurves() => Where(c => c.Kind == CurveKind.Opened);

    public PointerCurves GetUnusedCurves() => Where(c => !c.IsUsed);

    public bool IsContainsUnused() => _curves.Exists(c => !c.IsUsed);

    public PointerCurve? GetUnusedCurve() => _curves.Find(c => !c.IsUsed);

    private PointerCurves Where(Predicate<PointerCurve> match)
    {
        var result = new PointerCurves(Height);
        result._curves.AddRange(_curves.FindAll(match));
        return result;
    }
}
