/*
 * An exception type adding nothing to Exception; it carries only the default message.
 */
namespace WelsaDex.Exceptions;

public class PrincipalMinorIsZeroException : Exception
{
}
