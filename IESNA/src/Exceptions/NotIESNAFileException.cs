/*
 * An exception type adding nothing to Exception; callers recognise it by its type.
 */
namespace IESNA.Exceptions
{
    public class NotIESNAFileException : Exception
    {
    }
}
