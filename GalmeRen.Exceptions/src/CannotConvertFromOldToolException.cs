/*
 * Carries no details; its empty caller arguments make the base message ': (0) - '.
 */
namespace GalmeRen.Exceptions;

public class CannotConvertFromOldToolException : GalmeRenAppException
{
    public CannotConvertFromOldToolException() : base("", "", "", 0)
    {
    }
}
