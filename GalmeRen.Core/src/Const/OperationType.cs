/*
 * Names the clipboard operation: none, copy or cut.
 */
namespace GalmeRen.Core.Const;

public enum OperationType
{
    None,
    Copy,
    Cut
}
