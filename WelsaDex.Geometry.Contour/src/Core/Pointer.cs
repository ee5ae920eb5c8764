/*
 * Names one side of one grid cell by row, column and side name, and reads that side's cross point
 * from a Grids instance. Equality checks all three fields, so two pointers to the same side
 * compare equal.
 */
using SkiaSharp;

namespace WelsaDex.Geometry.Contour.Core;

public struct Pointer
{

    public int RowIndex { get; set; }
    public int ColumnIndex { get; set; }
    public SideNames SideName { get; set; }

    public Pointer(int rowIndex, int columnIndex, SideNames sideName)
    {
        RowIndex = rowIndex;
        ColumnIndex = columnIndex;
        SideName = sideName;
    }

    public static bool operator ==(Pointer left, Pointer right)
    {
        if (left.RowIndex != right.RowIndex)
            return false;

        if (left.ColumnIndex != right.ColumnIndex)
            return false;

        if (left.SideName != right.SideName)
            return false;

        return true;
    }


    public static bool operator !=(Pointer left, Pointer right) => !(left == right);

    public readonly Point2D? GetCrossPoint(Grids grids)
    {
        // The numeric value of SideName indexes the cell's Sides array directly, so it must lie
        // within that array.
        Side side = grids[RowIndex, ColumnIndex].Sides[(int)SideName];
        return side.CrossPoint;
    }

    public readonly SKPoint? GetSKPoint(Grids grids)
    {
        // A side with no cross point gives a null SKPoint instead of throwing.
        if (GetCrossPoint(grids) is not Point2D point)
            return default;

        return new((float)point.X, (float)point.Y);

    }


    public override readonly bool Equals(object? obj)
    {
        if (obj is Pointer pointer)
            if (pointer.RowIndex == RowIndex
            && pointer.ColumnIndex == ColumnIndex
            && pointer.SideName == SideName)
                return true;

        return false;
    }

    /// <summary>
    /// XOR of the three hashes. Row 2 and column 2 cancel to 0, so only the side counts.
    /// </summary>
    public override readonly int GetHashCode()
        => RowIndex.GetHashCode()
         ^ ColumnIndex.GetHashCode()
         ^ SideName.GetHashCode();
}
