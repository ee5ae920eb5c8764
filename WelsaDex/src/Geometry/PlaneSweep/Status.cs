/*
 * Keeps the sweep-line status, the segments the sweep currently crosses, ordered left to right.
 * HandleEventPoint dispatches each event: an upper end inserts its segment between its neighbours,
 * a lower end removes it, and a cross point swaps its two segments. After each change, only the
 * newly adjacent pairs are tested with Segment.Cross, and any new intersection goes back to the
 * queue owner through AddEventPoint. CrossPoints is the list Segment.Cross uses to skip pairs
 * already found, so each pair is reported once. Events must arrive in sweep order, with a
 * segment's upper end before its lower end.
 */
namespace WelsaDex.Geometry.PlaneSweep;

public class Status
{
    public delegate void AddEventPointDelegate(IEventPoint eventPoint);
    public delegate bool RemoveEventPointDelegate(IEventPoint eventPoint);
    /// <summary>
    /// Callbacks into whoever owns the event queue; Status itself never touches the queue directly.
    /// </summary>
    public AddEventPointDelegate AddEventPoint;
    public RemoveEventPointDelegate RemoveEventPoint;

    public List<CrossPoint> CrossPoints { get; }
    /// <summary>
    /// Segments crossed by the sweep at the current height, ordered by their X there from left to
    /// right.
    /// </summary>
    private readonly List<Segment> eventStatus = new List<Segment>();
    public Status(AddEventPointDelegate addEventPoint, RemoveEventPointDelegate removeEventPoint, List<CrossPoint> crossPoints)
    {
        AddEventPoint = addEventPoint;
        RemoveEventPoint = removeEventPoint;
        CrossPoints = crossPoints;
    }
    /// <summary>
    /// 与えられたイベントに対する処理を実行する。
    /// </summary>
    public void HandleEventPoint(IEventPoint eventPoint)
    {
        if (eventPoint is SegmentPoint segmentPoint)
        {
            if(segmentPoint.SegmentPointName == SegmentPointNames.Lower)
            {
                HandleLowerPoint(segmentPoint);
            }
            else 
            {
                HandleUpperPoint(segmentPoint);
            }
        }
        else
        {
            // Any event that is not a SegmentPoint is taken to be a CrossPoint; any other
            // IEventPoint type fails this cast.
            var crossPoint = (CrossPoint)eventPoint;
            HandleCrossPoint(crossPoint);
        }
    }
    /// <summary>
    /// LowerPointを処理する。
    /// </summary>
    private void HandleLowerPoint(SegmentPoint segmentPoint)
    {
        // The index is read before removal, because afterwards the former neighbours sit at index
        // − 1 and index; e.g. [A,B,C] without B becomes [A,C] and A is tested against C.
        int index = eventStatus.IndexOf(segmentPoint.Segment);
        eventStatus.Remove(segmentPoint.Segment);
        // Removing the first or the last segment leaves only one former neighbour, so there is no
        // new pair to test.
        if (index == 0 || index == eventStatus.Count) return;
        var crossPoint = Segment.Cross(CrossPoints, eventStatus[index - 1], eventStatus[index]);
        if (crossPoint is not null)
        {
            AddEventPoint(crossPoint);
        }
    }
    /// <summary>
    /// UpperPointを処理する。
    /// </summary>
    private void HandleUpperPoint(SegmentPoint segmentPoint)
    {
        // Finds the neighbours at the event's height; which of them exist decides where the new
        // segment goes and which pairs are tested.
        Segment? left = LeftSegment(segmentPoint);
        Segment? right = RightSegment(segmentPoint);
        if (left is null && right is null)
        {
            eventStatus.Add(segmentPoint.Segment);
        }
        else if (left is null && right is not null)
        {
            // With only a right neighbour the point lies left of every segment, so the segment
            // goes to the front and only its pair with that neighbour is tested.
            eventStatus.Insert(0, segmentPoint.Segment);
            var crossPoint = Segment.Cross(CrossPoints, segmentPoint.Segment, right);
            if (crossPoint is not null)
            {
                AddEventPoint(crossPoint);
            }
        }
        else if (left is not null && right is null)
        {
            // With only a left neighbour the point lies right of every segment, so the segment is
            // appended.
            eventStatus.Add(segmentPoint.Segment);
            var crossPoint = Segment.Cross(CrossPoints, left, segmentPoint.Segment);
            if (crossPoint is not null)
            {
                AddEventPoint(crossPoint);
            }
        }
        else if (left is not null && right is not null)
        {
            // Inserted just after its left neighbour, which puts it directly before its right
            // neighbour, so both new pairs are tested.
            int indexOfLeft = eventStatus.IndexOf(left);
            eventStatus.Insert(indexOfLeft + 1, segmentPoint.Segment);
            var crossPointLeft = Segment.Cross(CrossPoints, left, segmentPoint.Segment);
            if (crossPointLeft is not null)
            {
                AddEventPoint(crossPointLeft);
            }
            var crossPointRight = Segment.Cross(CrossPoints, segmentPoint.Segment, right);
            if (crossPointRight is not null)
            {
                AddEventPoint(crossPointRight);
            }
        }
    }
    /// <summary>
    /// CrossPointを処理する。
    /// </summary>
    private void HandleCrossPoint(CrossPoint crossPoint)
    {
        // Removing the left segment and reinserting it one place later swaps it with the segment
        // that followed it; e.g. [A,L,R,B] becomes [A,R,L,B].
        int indexOfLeft = eventStatus.IndexOf(crossPoint.LeftSegment);
        eventStatus.Remove(crossPoint.LeftSegment);
        if (indexOfLeft + 1 == eventStatus.Count)
        {
            eventStatus.Add(crossPoint.LeftSegment);
        }
        else
        {
            eventStatus.Insert(indexOfLeft + 1, crossPoint.LeftSegment);
        }
        // After the swap the segment now at indexOfLeft has a new left neighbour; in the example
        // this tests A against R.
        if (indexOfLeft > 0)
        {
            var left = eventStatus[indexOfLeft - 1];
            var right = eventStatus[indexOfLeft];
            var newCrossPoint = Segment.Cross(CrossPoints, left, right);
            if (newCrossPoint is not null)
            {
                AddEventPoint(newCrossPoint);
            }
        }
        // The segment moved to indexOfLeft + 1 has a new right neighbour if one exists; in the
        // example 1 ≤ 4 − 3, so L is tested against B.
        if (indexOfLeft <= eventStatus.Count - 3)
        {
            var left = eventStatus[indexOfLeft + 1];
            var right = eventStatus[indexOfLeft + 2];
            var newCrossPoint = Segment.Cross(CrossPoints, left, right);
            if (newCrossPoint is not null)
            {
                AddEventPoint(newCrossPoint);
            }
        }

    }
    /// <summary>
    /// イベント点の左側にある線分を得る。存在しない場合はnullを返す。
    /// </summary>
    private Segment? LeftSegment(IEventPoint eventPoint)
    {
        // Scans left to right for the first segment lying right of the point at its height; the
        // segment before that one is the left neighbour. With segments at X 1 and 3 and a point at
        // X 2, this returns the first segment. A segment at exactly the point's X counts as left.
        if (eventStatus.Count == 0) return null;
        for (int i = 0; i < eventStatus.Count; i++)
        {
            if (eventPoint.Coordinate.X < eventStatus[i].GetX(eventPoint.Coordinate.Y))
            {
                if (i == 0)
                    return null;
                else
                    return eventStatus[i - 1];
            }
        }
        return eventStatus[^1];
    }
    /// <summary>
    /// イベント点の右側にある線分を得る。存在しない場合はnullを返す。
    /// </summary>
    private Segment? RightSegment(IEventPoint eventPoint)
    {
        // Scans right to left for the first segment lying left of the point; the one after it is
        // the right neighbour. A segment at exactly the point's X counts as right.
        if (eventStatus.Count == 0) return null;
        for (int i = eventStatus.Count - 1; i >= 0; i--)
        {
            if (eventStatus[i].GetX(eventPoint.Coordinate.Y) < eventPoint.Coordinate.X)
            {
                if (i == eventStatus.Count - 1)
                {
                    return null;
                }
                else
                {
                    return eventStatus[i + 1];
                }
            }
        }
        return eventStatus[0];
    }

}
