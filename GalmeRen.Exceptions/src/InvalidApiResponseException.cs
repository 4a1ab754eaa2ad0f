/*
 * Application exception that carries only a message, passed to its base type.
 */
namespace GalmeRen.Exceptions;

/// <summary>
/// APIの応答が想定した形式でないときに投げる。
/// </summary>
public class InvalidApiResponseException : GalmeRenAppException
{
    public InvalidApiResponseException(string message) : base(message)
    {
    }
}
