/*
 * Holds the upload part size as a one-way switch. It starts at the large part size and can only be
 * lowered to the small one, never raised again. Both methods lock on the instance, so a read and a
 * concurrent lowering see one consistent flag.
 */
using GalmeRen.API.Const;
using GalmeRen.Core.Utils;

namespace GalmeRen.Service.Controllers;

/// <summary>
/// 自動バックアップバッファサイズの制御クラス
/// </summary>
public class AutoBackupBufferSize
{
    /// <summary>
    /// サイズ増減制御用のフラグ
    /// </summary>
    /// <remarks>
    /// falseの場合は、ファイルアップロードバッファサイズを100MBから2MBにする。
    /// </remarks>
    private bool isMaxSize = true;

    /// <summary>
    /// バッファサイズを取得する。
    /// </summary>
    /// <returns>バッファサイズ<br />
    /// 現在のフラグがtrueの場合は100MBを、<br />
    /// 現在のフラグがfalseの場合は2MBを返す。</returns>
    public long GetSize()
    {
        lock (this)
        {
            // The constant pair decides the two possible sizes; only the flag picks between them.
            var result = isMaxSize ? ApiConstFactory.Const.FILE_UPLOAD_PART_UNIT_BYTES : ApiConstFactory.Const.FILE_PART_UNIT_BYTES_SMALL;
            return result;
        }
    }

    /// <summary>
    /// バッファサイズを小さくする。
    /// </summary>
    public void SetSizeLower()
    {
        lock (this)
        {
            // trueだった場合のみ、ファイルアップロードバッファサイズ変更の旨を記録したログを出力する。
            if (isMaxSize)
            {
                LogSingleton.Instance.Info("ファイルアップロード分割サイズ100MB⇒2MBへ変更");
                isMaxSize = false;
            }
        }
    }
}
