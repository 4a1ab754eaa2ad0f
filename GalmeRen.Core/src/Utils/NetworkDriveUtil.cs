/*
 * Converts a mapped drive path to its UNC form with the Windows WNetGetUniversalName call, using
 * the usual two-call pattern. The first call passes no buffer and only learns the required size.
 * The second call fills unmanaged memory, which is freed on every return path.
 */
using System.Runtime.InteropServices;

namespace GalmeRen.Core.Utils;

/// <summary>
/// ネットワークドライブに関する処理 (Windows の mpr.dll を使う)
/// </summary>
public static class NetworkDriveUtil
{
    private const int UNIVERSAL_NAME_INFO_LEVEL = 1;
    private const int NO_ERROR = 0;
    private const int ERROR_MORE_DATA = 234;

    [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
    private static extern int WNetGetUniversalName(string lpLocalPath, int dwInfoLevel, IntPtr lpBuffer, ref int lpBufferSize);

    /// <summary>
    /// 割り当てられたドライブのパス (例: "Z:\") を UNC パス (例: "\\server\share\") に変換する。
    /// ネットワークドライブでない・切断されている場合は空文字を返す。
    /// </summary>
    public static string GetUniversalName(string localPath)
    {
        int size = 0;
        // ERROR_MORE_DATA is the only expected result of the size probe. Any other code, including
        // success, means there is nothing to convert, and the method returns an empty string.
        if (WNetGetUniversalName(localPath, UNIVERSAL_NAME_INFO_LEVEL, IntPtr.Zero, ref size) != ERROR_MORE_DATA)
        {
            return string.Empty;
        }
        IntPtr buffer = Marshal.AllocHGlobal(size);
        try
        {
            if (WNetGetUniversalName(localPath, UNIVERSAL_NAME_INFO_LEVEL, buffer, ref size) != NO_ERROR)
            {
                return string.Empty;
            }
            // UNIVERSAL_NAME_INFO の先頭はバッファ内の文字列へのポインタ
            return Marshal.PtrToStringUni(Marshal.ReadIntPtr(buffer)) ?? string.Empty;
        }
        finally
        {
            Marshal.FreeHGlobal(buffer);
        }
    }
}
