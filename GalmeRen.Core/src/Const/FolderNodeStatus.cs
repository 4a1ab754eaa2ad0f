/*
 * Whether a folder node has no results (0) or full results (1).
 */
namespace GalmeRen.Core.Const;
public enum FolderNodeStatus
{
    NoResult,

    FullResult,
}
