/*
 * Whether a traced curve runs from border to border (Opened) or closes on itself (Closed).
 */
namespace WelsaDex.Geometry.Contour.Closing;

public enum CurveKind
{
    Opened,
    Closed
}
