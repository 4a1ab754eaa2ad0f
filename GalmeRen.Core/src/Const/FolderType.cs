using GalmeRen.Core.Attributes;

namespace GalmeRen.Core.Const
{
    /// <summary>
    /// Each label is a one-character code, separate from the member number, and read with
    /// GetStringValue.
    /// </summary>
    public enum FolderType
    {
        /// <summary>
        /// ルートフォルダ
        /// </summary>
        [StringValue("0")]
        RootFolder,

        /// <summary>
        /// マイフォルダ
        /// </summary>
        [StringValue("1")]
        MyFolder,

        /// <summary>
        /// グループフォルダ
        /// </summary>
        [StringValue("2")]
        GroupFolder,

        /// <summary>
        /// 自動バックアップ保存場所
        /// </summary>
        [StringValue("3")]
        AutoBackUpFolder,

        /// <summary>
        /// 外部端末アップロード
        /// </summary>
        [StringValue("4")]
        SmartPhoneFolder,

        /// <summary>
        /// メールアップロード
        /// </summary>
        [StringValue("5")]
        MailUploadFolder,

        /// <summary>
        /// 端末フォルダ
        /// </summary>
        [StringValue("8")]
        DeviceFolder = 8,

        /// <summary>
        /// 一般フォルダ or ファイル
        /// </summary>
        [StringValue("9")]
        NormalFolderOrFile,

        /// <summary>
        /// ハイスピードフォルダ
        /// </summary>
        [StringValue("a")]
        HighSpeedFolder,

        /// <summary>
        /// あずけるの情報
        /// </summary>
        [StringValue("b")]
        AzukeruInfo,

        /// <summary>
        /// FTP 利用時の保存場所
        /// </summary>
        [StringValue("c")]
        FTPFolder,

        /// <summary>
        /// 同期フォルダ
        /// </summary>
        [StringValue("d")]
        SyncFolder,

        /// <summary>
        /// 不明
        /// </summary>
        [StringValue("")]
        Unknown = 99
    }
}
