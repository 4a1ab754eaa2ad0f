/*
 * Ways to save a file: skip, copy under a new name, overwrite, ask, or cancel (99).
 */
namespace GalmeRen.Core.Const
{
    public enum FileSaveType : int
    {
        NoCopy = 0,

        ReNameCopy = 1,

        OverWrite = 2,

        Confirm = 3,

        Cancel = 99
    }
}
