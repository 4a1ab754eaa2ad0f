/*
 * Plain exception holding only a message; unlike the others here, it does not derive from
 * GalmeRenAppException.
 */
using System;

namespace GalmeRen.Exceptions;

public class IllegalInternetProtocolException : Exception
{
    public IllegalInternetProtocolException(string message) : base(message)
    {
    }
}
