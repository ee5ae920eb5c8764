/*
 * Thrown where, in theory, the code cannot get to.
 */
namespace WelsaDex.Geometry.Contour.Exceptions;

public class TheoreticalException : Exception
{
}
