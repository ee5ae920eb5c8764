/*
 * A line segment for the plane sweep, stored with its higher end as Upper. Cross finds where two
 * segments meet and records each pair once in a shared list. GetX gives the segment's X at a given
 * sweep height.
 */
namespace WelsaDex.Geometry.PlaneSweep;

public class Segment
{
    public Data2D Upper { get; }
    public Data2D Lower { get; }
    public string Name { get; set; } = string.Empty;
    public Segment(Data2D point1, Data2D point2)
    {
        List<Data2D> tmpList = new List<Data2D> { point1, point2 };
        // Sorts by Y descending, then X ascending, so on a horizontal segment Upper is the left
        // end; e.g. (3,1) and (1,1) give Upper (1,1) and Lower (3,1).
        tmpList = tmpList.OrderByDescending(obj => obj.Y).ThenBy(obj => obj.X).ToList();
        Upper = tmpList[0];
        Lower = tmpList[1];
    }
    /// <summary>
    ///  SegmentPointを得る。
    /// </summary>
    public SegmentPoint GetSegmentPoint(SegmentPointNames segmentPointName)
    {
        if (segmentPointName == SegmentPointNames.Upper)
        {
            return new SegmentPoint(this, SegmentPointNames.Upper);
        }
        else
        {
            return new SegmentPoint(this, SegmentPointNames.Lower);
        }
    }
    /// <summary>
    /// 線分同士の交差点を得る。
    /// </summary>
    public static CrossPoint? Cross(List<CrossPoint> crossPoints, Segment? left, Segment? right)
    {
        if (left is null) return null;
        if (right is null) return null;
        // A pair already in the list, in either order, returns null, so the same intersection is
        // not queued twice.
        for (int i = 0; i < crossPoints.Count; i++)
        {
            if (crossPoints[i].LeftSegment.Equals(left) && crossPoints[i].RightSegment.Equals(right))
            {
                return null;
            }
            if (crossPoints[i].LeftSegment.Equals(right) && crossPoints[i].RightSegment.Equals(left))
            {
                return null;
            }
        }
        // Solves left.Lower + s·(left.Upper − left.Lower) = right.Lower + t·(right.Upper −
        // right.Lower) as a 2×2 system; result[0,0] is s and result[1,0] is t.
        Matrix matrix = new Matrix(2, 2);
        matrix[0, 0] = left.Upper.X - left.Lower.X;
        matrix[0, 1] = -(right.Upper.X - right.Lower.X);
        matrix[1, 0] = left.Upper.Y - left.Lower.Y;
        matrix[1, 1] = -(right.Upper.Y - right.Lower.Y);
        Matrix matrix0 = new Matrix(2, 1);
        matrix0[0, 0] = right.Lower.X - left.Lower.X;
        matrix0[1, 0] = right.Lower.Y - left.Lower.Y;
        Matrix result = matrix.Inverse() * matrix0;
        // Both parameters in [0,1] means the point lies on both segments, ends included; e.g.
        // (0,0)-(2,2) against (2,0)-(0,2) gives s = t = 0.5 and the point (1,1).
        if (0 <= result[0, 0] && result[0, 0] <= 1 && 0 <= result[1, 0] && result[1, 0] <= 1)
        {
            var crossPoint = new CrossPoint(new Data2D(matrix[0, 0] * result[0, 0] + left.Lower.X, matrix[1, 0] * result[0, 0] + left.Lower.Y), left, right);
            // Recording the pair here is what makes later calls for the same two segments return
            // null.
            crossPoints.Add(crossPoint);
            return crossPoint;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// 線分上のy座標に対するx座標を得る。
    /// </summary>
    public double GetX(double y)
    {
        // The early return keeps a horizontal segment asked at its own height from dividing by
        // zero. Otherwise the method interpolates by height; e.g. for (0,0)-(2,4) at y = 1, rate
        // is 0.25 and X is 0.5.
        if (y == Lower.Y) return Lower.X;
        double rate = (y - Lower.Y) / (Upper.Y - Lower.Y);
        return (Upper.X - Lower.X) * rate + Lower.X;
    }
}
