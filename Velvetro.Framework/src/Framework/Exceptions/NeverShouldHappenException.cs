/*
 * Thrown where the code reaches a state that its own logic rules out.
 */
namespace Velvetro.Framework.Exceptions;

public class NeverShouldHappenException : Exception
{
    public NeverShouldHappenException()
    {
    }

    public NeverShouldHappenException(string message) : base(message)
    {
    }
}
