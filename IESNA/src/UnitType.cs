/*
 * Unit types. The edition savers write FEET as 1 and METER as 2.
 */
namespace IESNA;

public enum UnitType
{
    FEET,
    METER
}
