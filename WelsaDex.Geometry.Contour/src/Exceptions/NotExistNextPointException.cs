/*
 * Thrown when tracing finds no side to go on to.
 */
namespace WelsaDex.Geometry.Contour.Exceptions;

public class NotExistNextPointException : Exception
{
}
