/*
 * The way to walk along a side: from its Begin vertex to its End vertex, or back.
 */
namespace WelsaDex.Geometry.Contour.Core;

public enum Direction
{
    BeginToEnd,
    EndToBegin
}
