/*
 * Whether a traced curve is added in its own order or reversed.
 */
namespace WelsaDex.Geometry.Contour.Closing;

public enum OrderDirection
{
    Forward,
    Reverse
}
