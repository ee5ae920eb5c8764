/*
 * Whether a sample lies at or above a height (High) or below it (Low).
 */
namespace WelsaDex.Geometry.Contour.Core;

public enum Sign
{
    High,
    Low
}
