/*
 * The cells of a rectangular sample grid. this[a, b] is the cell at x-index a and y-index b
 * (0 at the smallest x and y). Vertical sides V[i, j] run from sample (i, j) to (i, j + 1),
 * horizontal sides H[i, j] from (i, j) to (i + 1, j); cell (i, j) is made of
 * V[i, j], H[i, j], V[i + 1, j] and H[i, j + 1], so neighbouring cells share their sides.
 */
namespace WelsaDex.Geometry.Contour.Core;

public class Grids
{
    private readonly Point3D[,] _samples;
    private readonly Grid[,] _grids;
    private readonly List<Side> _sides = new();

    public int NumOfWidthGrids { get; }
    public int NumOfHeightGrids { get; }

    public Point3D LeftBottom => _samples[0, 0];
    public Point3D LeftTop => _samples[0, NumOfHeightGrids];
    public Point3D RightBottom => _samples[NumOfWidthGrids, 0];
    public Point3D RightTop => _samples[NumOfWidthGrids, NumOfHeightGrids];

    public Grids(List<Point3D> points)
    {
        var xs = points.Select(p => p.X).Distinct().OrderBy(x => x).ToList();
        var ys = points.Select(p => p.Y).Distinct().OrderBy(y => y).ToList();

        NumOfWidthGrids = xs.Count - 1;
        NumOfHeightGrids = ys.Count - 1;

        _samples = new Point3D[xs.Count, ys.Count];
        foreach (var point in points)
            _samples[xs.IndexOf(point.X), ys.IndexOf(point.Y)] = point;

        var verticalSides = new Side[xs.Count, NumOfHeightGrids];
        for (int i = 0; i < xs.Count; i++)
            for (int j = 0; j < NumOfHeightGrids; j++)
            {
                verticalSides[i, j] = new Side(_samples[i, j], _samples[i, j + 1]);
                _sides.Add(verticalSides[i, j]);
            }

        var horizontalSides = new Side[NumOfWidthGrids, ys.Count];
        for (int i = 0; i < NumOfWidthGrids; i++)
            for (int j = 0; j < ys.Count; j++)
            {
                horizontalSides[i, j] = new Side(_samples[i, j], _samples[i + 1, j]);
                _sides.Add(horizontalSides[i, j]);
            }

        _grids = new Grid[NumOfWidthGrids, NumOfHeightGrids];
        for (int i = 0; i < NumOfWidthGrids; i++)
            for (int j = 0; j < NumOfHeightGrids; j++)
                _grids[i, j] = new Grid(
                    verticalSides[i, j],
                    horizontalSides[i, j],
                    verticalSides[i + 1, j],
                    horizontalSides[i, j + 1]);
    }

    public Grid this[int row, int column] => _grids[row, column];

    public Side GetSide(Pointer pointer)
        => _grids[pointer.RowIndex, pointer.ColumnIndex].Sides[(int)pointer.SideName];

    /// <summary>
    /// Gives every side whose ends lie on different signs a new cross point at the linear
    /// crossing of the height; every other side gets none.
    /// </summary>
    public void CalcCrossPoint(double height)
    {
        foreach (var side in _sides)
        {
            if (side.Begin.GetSign(height) == side.End.GetSign(height))
            {
                side.CrossPoint = null;
                continue;
            }

            double t = (height - side.Begin.Z) / (side.End.Z - side.Begin.Z);
            side.CrossPoint = new Point2D(
                side.Begin.X + t * (side.End.X - side.Begin.X),
                side.Begin.Y + t * (side.End.Y - side.Begin.Y));
        }
    }

    public bool IsEdgeAllHigh(double height)
    {
        for (int i = 0; i <= NumOfWidthGrids; i++)
            if (_samples[i, 0].GetSign(height) == Sign.Low
                || _samples[i, NumOfHeightGrids].GetSign(height) == Sign.Low)
                return false;

        for (int j = 0; j <= NumOfHeightGrids; j++)
            if (_samples[0, j].GetSign(height) == Sign.Low
                || _samples[NumOfWidthGrids, j].GetSign(height) == Sign.Low)
                return false;

        return true;
    }
}
