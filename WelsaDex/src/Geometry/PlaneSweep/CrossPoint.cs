/*
 * An intersection event for the sweep. It holds the meeting point and the two segments in the same
 * left-then-right order that Segment.Cross received them.
 */
namespace WelsaDex.Geometry.PlaneSweep;

public class CrossPoint : IEventPoint
{
    public Data2D Coordinate { get; }
    public string Name { get; set; } = string.Empty;
    public Segment LeftSegment { get; }
    public Segment RightSegment { get; }
    public CrossPoint(Data2D coordinate, Segment leftSegment, Segment rightSegment)
    {
        Coordinate = coordinate;
        LeftSegment = leftSegment;
        RightSegment = rightSegment;
    }
}
