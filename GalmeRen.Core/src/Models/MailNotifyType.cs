namespace GalmeRen.Core.Models;

/// <summary>
/// Controls whether mail goes after each server or once after all finish.
/// </summary>
public enum MailNotifyType
{
    /// <summary>
    /// 各サーバ毎
    /// </summary>
    EachBackup,

    /// <summary>
    /// 全てのサーバへのバックアップが終了した際に通知
    /// </summary>
    AllBackupFinished,
}
