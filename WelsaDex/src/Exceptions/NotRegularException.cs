/*
 * An exception type with no members of its own; only its type carries meaning.
 */
namespace WelsaDex.Exceptions;

public class NotRegularException : Exception
{
}
