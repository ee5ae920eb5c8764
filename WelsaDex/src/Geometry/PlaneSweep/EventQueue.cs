/*
 * Holds a plane sweep's event points in a list; Add finds the slot by a linear scan, and Remove
 * drops an event using the list's default equality.
 */
namespace WelsaDex.Geometry.PlaneSweep;

/// <summary>
/// 掃引順（Yの大きい順、同じYではXの小さい順）に並んだイベント点の列。
/// 処理済みのイベントも残す（StatusManager.Runが添字で走査するため）。
/// </summary>
public class EventQueue
{
    private readonly List<IEventPoint> events = new List<IEventPoint>();
    public int Count => events.Count;
    public IEventPoint this[int index] => events[index];
    /// <summary>
    /// 同じ位置のイベントの後ろに挿入する。
    /// </summary>
    public void Add(IEventPoint eventPoint)
    {
        // Finds the first event that must come after the new one. E.g. events at Y 5 and 3 and a
        // new one at Y 3 with the same X: no match, index −1, so it is appended.
        int index = events.FindIndex(e => e.Coordinate.Y < eventPoint.Coordinate.Y
            || (e.Coordinate.Y == eventPoint.Coordinate.Y && e.Coordinate.X > eventPoint.Coordinate.X));
        events.Insert(index < 0 ? events.Count : index, eventPoint);
    }
    public bool Remove(IEventPoint eventPoint)
    {
        return events.Remove(eventPoint);
    }
}
