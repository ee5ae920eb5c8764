/*
 * Tilt modes. LM632019 lists NONE and INCLUDE, and the other edition classes also list FILE.
 */
namespace IESNA;

public enum TiltStatus
{
    NONE,
    INCLUDE,
    FILE
}
