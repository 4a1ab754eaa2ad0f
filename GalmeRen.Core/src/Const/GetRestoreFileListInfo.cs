/*
 * Holds the retry and batch limits for fetching the restore file list, shared through the one
 * instance GetInst returns.
 */
using System.Runtime.CompilerServices;

namespace GalmeRen.Core.Const;

/// <summary>
/// 復元対象取得時での定義
/// </summary>
public class GetRestoreFileListInfo
{
    /// <summary>
    /// 最大リトライ数
    /// </summary>
    public readonly int maxRetryCount;

    /// <summary>
    /// 最大取得件数
    /// </summary>
    public readonly long maxCountAtOnce;

    private GetRestoreFileListInfo()
    {
        // Fixed at 10 retries and 300 items per fetch.
        maxRetryCount = 10;
        maxCountAtOnce = 300;
    }

    public static GetRestoreFileListInfo GetInst()
    {
        return Inst;
    }

    private static readonly GetRestoreFileListInfo Inst = new GetRestoreFileListInfo();
}
