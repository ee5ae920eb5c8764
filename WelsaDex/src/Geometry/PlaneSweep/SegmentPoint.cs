/*
 * A sweep event for one end of a segment. The constructor picks Coordinate from the segment's
 * Upper or Lower end, so Status can tell whether the segment enters or leaves the sweep.
 */
namespace WelsaDex.Geometry.PlaneSweep;

public class SegmentPoint : IEventPoint
{
    public Data2D Coordinate { get; }
    public string Name { get; set; } = string.Empty;
    public SegmentPointNames SegmentPointName { get; }
    public Segment Segment { get; }
    public SegmentPoint(Segment segment, SegmentPointNames segmentPointNames)
    {
        Segment = segment;
        SegmentPointName = segmentPointNames;
        Coordinate = SegmentPointName == SegmentPointNames.Upper ? segment.Upper : segment.Lower;
    }
}
