using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// Key texts are stored data, so renaming a Key orphans saved sources. The two credential
    /// arrays have no initializer and stay null when absent.
    /// </summary>
    [MessagePackObject]
    public class BackupSourceModel
    {
        /// <summary>
        /// バックアップ保存を手動復元を行う時のバックアップ元のフォルダ名
        /// </summary>
        [Key("BackupSourceFolderFullPath")]
        public string BackupSourceFolderFullPath { get; set; } = string.Empty;
        /// <summary>
        /// ネットワークドライブの物理パス
        /// </summary>
        [Key("NetworkDrivePhysicalPath")]
        public string NetworkDrivePhysicalPath { get; set; } = string.Empty;

        /// <summary>
        /// 登録日
        /// </summary>
        [Key("CreatedAt")]
        public System.DateTime CreatedAt { get; set; } = System.DateTime.MinValue;

        /// <summary>
        /// (利用変更あり)バックアップ元フォルダ情報に生成されたユーザー唯一のid
        /// </summary>
        [Key("ClientAutoBackupId")]
        public string ClientAutoBackupId { get; set; } = string.Empty;

        /// <summary>
        /// (利用変更あり)バックアップ元のルートフォルダ情報となるサーバにあるフォルダの自動生成オブジェクトID
        /// </summary>
        [Key("ServerRootObjectId")]
        public string ServerRootObjectId { get; set; } = string.Empty;

        /// <summary>
        /// フォルダが存在しない場合、Trueそうでない場合、Falseである。
        /// </summary>
        [Key("IsNoAuthority")]
        public bool IsNoAuthority { get; set; } = false;

        /// <summary>
        /// フォルダ直下のみを有効にするかどうか
        /// </summary>
        [Key("IsEnableDirectlyUnderTheFolder")]
        public bool IsEnableDirectlyUnderTheFolder { get; set; } = false;


        /// <summary>
        /// 最後の差分比較でのファイル削除が行われた時刻
        /// </summary>
        [Key("LastDiffCompareDeleteDate")]
        public System.DateTime LastDiffCompareDeleteDate { get; set; } = System.DateTime.MinValue;


        /// <summary>
        /// 暗号化ネットワークドライブのID
        /// </summary>
        [Key("CipheredNetworkDriveId")]
        public byte[] CipheredNetworkDriveId { get; set; }

        /// <summary>
        /// 暗号化ネットワークドライブのパスワード
        /// </summary>
        [Key("CipheredNetworkDrivePassword")]
        public byte[] CipheredNetworkDrivePassword { get; set; }
    }
}
