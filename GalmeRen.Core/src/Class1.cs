/*
 * Declares an empty public class that has no members or behavior.
 */
namespace GalmeRen.Core
{
    public class Class1
    {
    }
}
