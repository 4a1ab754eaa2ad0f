/*
 * Declares a Copy method that takes a source, either untyped or of type T.
 */
namespace GalmeRen.Core.Models;

public interface ICopyable
{
    public void Copy(object from);
}

public interface ICopyable<T>
{
    public void Copy(T from);
}
