/*
 * Photometric types. The edition savers write C, B and A as 1, 2 and 3.
 */
namespace IESNA;

public enum PhotometricType
{
    C,
    B,
    A
}
