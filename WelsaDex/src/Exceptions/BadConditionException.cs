/*
 * An exception type whose only addition is a constructor taking the message text.
 */
namespace WelsaDex.Exceptions;

public class BadConditionException : Exception
{
    public BadConditionException(string message) : base(message)
    {
    }
}
