/*
 * An exception type with no members of its own; it is told apart by type alone.
 */
namespace WelsaDex.Exceptions;

public class DimensionException : Exception
{
}
