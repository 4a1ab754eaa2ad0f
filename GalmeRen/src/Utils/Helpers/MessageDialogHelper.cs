using GalmeRen.API.Models;
using GalmeRen.Core;
using GalmeRen.Core.Attributes;
using System.ComponentModel;
using MessagePack;

namespace GalmeRen.Utils.Helpers
{
    /// <summary>
    /// 繰り返し表示の指定
    /// </summary>
    public enum DontShowNextTime
    {
        /// <summary>
        /// 移動操作のダイアログ
        /// </summary>
        [StringValue("MoveSettings.msg")]
        Move = 0,
        /// <summary>
        /// ダウンロードのダイアログ
        /// </summary>
        [StringValue("DLSettings.msg")]
        Download,
    };
}

namespace GalmeRen.Const
{
    /// <summary>
    /// MessageDialogの重要度
    /// </summary>
    public enum MessageDialogLevel
    {
        /// <summary>
        /// 情報
        /// </summary>
        [Description("情報")]
        Info,

        /// <summary>
        /// 警告
        /// </summary>
        [Description("警告")]
        Warning,

        /// <summary>
        /// エラー
        /// </summary>
        [Description("エラー")]
        Error,
    };

    /// <summary>
    /// フォルダ同期対象のフォルダコンテキストメニュー
    /// </summary>
    public enum SyncFolderMenu
    {
        /// <summary>
        /// 特に指定なし
        /// </summary>
        None,

        /// <summary>
        /// 同期予約の解除
        /// </summary>
        Delete,

        /// <summary>
        /// 新しい設定で同期予約作成
        /// </summary>
        NewCreate,

        /// <summary>
        /// 同期設定の変更
        /// </summary>
        SettingChange,

        /// <summary>
        /// 同期設定詳細の表示
        /// </summary>
        ShowDetail,

        /// <summary>
        /// 同期設定から退会
        /// </summary>
        Withdrawal
    };
}
