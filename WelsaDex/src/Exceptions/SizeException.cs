/*
 * An exception type adding nothing to Exception; callers recognise it by its type.
 */
namespace WelsaDex.Exceptions;

public class SizeException : Exception
{
}
