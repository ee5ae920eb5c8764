/*
 * Plane-sweep event points: a 2D coordinate with a settable name.
 */
namespace WelsaDex.Geometry.PlaneSweep
{
    public interface IEventPoint
    {
        public Data2D Coordinate { get; }
        public string Name { get; set; }
    }
    public enum SegmentPointNames
    {
        Upper,
        Lower
    }
}
