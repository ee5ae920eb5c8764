/*
 * Runs the sweep. Segment ends are queued with Add, and Run hands each queued event to Status.
 * Status can append new cross points to the same queue through the delegates wired in the
 * constructor. CrossPoints collects every intersection found.
 */
namespace WelsaDex.Geometry.PlaneSweep;

public class StatusManager
{
    public List<CrossPoint> CrossPoints { get; } = new List<CrossPoint>();
    private readonly Status status;
    private readonly EventQueue eventQueue = new EventQueue();
    public StatusManager()
    {
        status = new Status(eventQueue.Add, eventQueue.Remove, CrossPoints);
    }
    /// <summary>
    /// イベント点をキューに加える。
    /// </summary>
    public void Add(SegmentPoint segmentPoint)
    {
        eventQueue.Add(segmentPoint);
    }
    public void Run()
    {
        // Count is read on every pass, so events added while the loop runs are still handled.
        // Where they land in the queue is up to EventQueue.Add.
        for (int i = 0; i < eventQueue.Count; i++)
        {
            status.HandleEventPoint(eventQueue[i]);
        }
    }
}
