/*
 * An exception type adding nothing to Exception; callers tell it apart by type alone.
 */
namespace DraroNia.Exceptions;

public class LogicException : Exception
{
}
