/*
 * An exception type with no members of its own; it is told apart by type alone.
 */
namespace IESNA.Exceptions
{
    public class LogicException : Exception
    {
    }
}
