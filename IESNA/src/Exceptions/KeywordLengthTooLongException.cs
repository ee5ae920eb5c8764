/*
 * An exception type adding nothing to Exception; it carries only the default message.
 */
namespace IESNA.Exceptions
{
    public class KeywordLengthTooLongException : Exception
    {
    }
}
