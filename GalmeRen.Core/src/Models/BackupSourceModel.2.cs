using System.IO;
using GalmeRen.Core.Utils;
using MessagePack;

namespace GalmeRen.Core.Models;

/// <summary>
/// <para
///     >バックアップソースフォルダ情報クラスです。</para
/// >
/// </summary>
[MessagePackObject]
public record BackupSourceModel : ICopyable<BackupSourceModel>
{
    /// <summary>
    /// <para
    ///     >バックアップソースフォルダの絶対パスの値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("BackupSourceFolderFullPath")]
    public string? BackupSourceFolderFullPath { get; set; }

    /// <summary>
    /// <para
    ///     >バックアップソースフォルダの名前の値を取得します。</para
    /// >
    /// </summary>
    /// <exception cref="System.ArgumentException">
    /// <para
    ///     >プロパティ「BackupSourceFolderFullPath」にnull、空スペースの値が格納されています。</para
    /// >
    /// </exception>
    /// <exception cref="System.ArgumentNullException">
    /// <para
    ///     >プロパティ「BackupSourceFolderFullPath」がnullです。</para
    /// >
    /// </exception>
    /// <exception cref="System.IO.IOException">
    /// <para
    ///     >ファイル名、ディレクトリ名、またはボリューム ラベルの構文が無効です。</para
    /// >
    /// </exception>
    /// <exception cref="System.NotSupportedException">
    /// <para
    ///     >「BackupSourceFolderFullPath」に指定したのパスがUNCパスで指定されています。</para
    /// >
    /// </exception>
    /// <exception cref="System.Security.SecurityException">
    /// <para
    ///     >プロパティ「BackupSourceFolderFullPath 」で指定したディレクトリにアクセスする権限がありません。</para
    /// >
    /// </exception>
    [IgnoreMember]
    public string BackupSourceFolderName => new DirectoryInfo(BackupSourceFolderFullPath!).Name;

    /// <summary>
    /// <para
    ///     >バックアップソースフォルダのドライブ文字を取得します。</para
    /// >
    /// </summary>
    /// <exception cref="System.ArgumentException">
    /// <para
    ///     >プロパティ「BackupSourceFolderFullPath」にnull、空スペースの値が格納されています。</para
    /// >
    /// </exception>
    /// <exception cref="System.ArgumentNullException">
    /// <para
    ///     >プロパティ「BackupSourceFolderFullPath」がnullです。</para
    /// >
    /// </exception>
    /// <exception cref="System.IO.IOException">
    /// <para
    ///     >ファイル名、ディレクトリ名、またはボリューム ラベルの構文が無効です。</para
    /// >
    /// </exception>
    /// <exception cref="System.NotSupportedException">
    /// <para
    ///     >プロパティ「BackupSourceFolderFullPath」に指定したのパスがUNCパスで指定されています。</para
    /// >
    /// </exception>
    /// <exception cref="System.Security.SecurityException">
    /// <para
    ///     >プロパティ「BackupSourceFolderFullPath 」で指定したディレクトリにアクセスする権限がありません。</para
    /// >
    /// </exception>
    [IgnoreMember]
    public string NetworkDriveDriveLetter =>
        new DirectoryInfo(BackupSourceFolderFullPath!).Root.ToString().Substring(0, 1);

    /// <summary>
    /// <para
    ///     >ネットワークドライブの物理パスの値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("NetworkDrivePhysicalPath")]
    public string? NetworkDrivePhysicalPath { get; set; }

    /// <summary>
    /// <para
    ///     >作成日時の値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("CreatedAt")]
    public DateTime CreatedAt { get; set; }

    /// <summary>
    /// <para
    ///     >参照クライアントユーザIDの値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("ClientAutoBackupId")]
    public string? ClientAutoBackupId { get; set; }

    /// <summary>
    /// <para
    ///     >サーバユーザのルートオブジェクトIDの値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("ServerRootObjectId")]
    public string? ServerRootObjectId { get; set; }

    /// <summary>
    /// <para
    ///     >アクセス権がないかどうかの値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("IsNoAuthority")]
    public bool IsNoAuthority { get; set; }

    /// <summary>
    /// <para
    ///     >フォルダ直下系ファイルを含めるかどうかの値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("IsEnableDirectlyUnderTheFolder")]
    public bool IsEnableDirectlyUnderTheFolder { get; set; }

    /// <summary>
    /// <para
    ///     >前回バックアップ差分削除実施日付の値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("LastDiffCompareDeleteDate")]
    public DateTime LastDiffCompareDeleteDate { get; set; } = DateTime.MinValue;

    /// <summary>
    /// <para
    ///     >暗号化したネットワークドライブIDを取得または設定します。</para
    /// >
    /// </summary>
    [Key("CipheredNetworkDriveId")]
    public byte[]? CipheredNetworkDriveId { get; set; }

    /// <summary>
    /// <para
    ///     >暗号化したネットワークドライブアクセスパスワードを取得または設定します。</para
    /// >
    /// </summary>
    [Key("CipheredNetworkDrivePassword")]
    public byte[]? CipheredNetworkDrivePassword { get; set; }

    /// <summary>
    /// <para
    ///     >平文のネットワークドライブIDの値を取得します。</para
    /// >
    /// </summary>
    [IgnoreMember]
    public string UncipheredNetworkDriveId => EncryptionUtil.GetDecryptedString(CipheredNetworkDriveId);

    /// <summary>
    /// <para
    ///     >平文のネットワークドライブ接続パスワードの値を取得します。</para
    /// >
    /// </summary>
    [IgnoreMember]
    public string UncipheredNetworkDrivePassword => EncryptionUtil.GetDecryptedString(CipheredNetworkDrivePassword);

    /// <summary>
    /// <para
    ///     >新しいインスタンスを初期化します。</para
    /// >
    /// </summary>
    public BackupSourceModel()
    {
    }

    /// <summary>
    /// <para
    ///     >コピー用コンストラクタです。</para
    /// >
    /// </summary>
    /// <param name="original"
    ///     ><para
    ///         >コピー元インスタンス。</para
    ///     ></param>
    protected BackupSourceModel(BackupSourceModel original)
    {
        // Used by with-expressions. The two ciphered byte arrays are shared by reference, not
        // cloned, so changing their bytes in place affects both instances.
        BackupSourceFolderFullPath = original.BackupSourceFolderFullPath;
        NetworkDrivePhysicalPath = original.NetworkDrivePhysicalPath;
        CreatedAt = original.CreatedAt;
        ClientAutoBackupId = original.ClientAutoBackupId;
        ServerRootObjectId = original.ServerRootObjectId;
        IsNoAuthority = original.IsNoAuthority;
        IsEnableDirectlyUnderTheFolder = original.IsEnableDirectlyUnderTheFolder;
        LastDiffCompareDeleteDate = original.LastDiffCompareDeleteDate;
        CipheredNetworkDriveId = original.CipheredNetworkDriveId;
        CipheredNetworkDrivePassword = original.CipheredNetworkDrivePassword;
    }

    /// <summary>
    /// <para
    ///     >指定したインスタンスの内容を自クラスにコピーします。</para
    /// >
    /// </summary>
    /// <param name="from"
    ///     ><para
    ///         >コピー元のインスタンス。</para
    ///     ></param>
    /// <exception cref="InvalidCastException">
    /// <para
    ///     >fromのインスタンスのキャストに失敗しました。</para
    /// >
    /// </exception>
    public void Copy(object from)
    {
        // Any other type, including null, gets InvalidCastException instead of a partial copy.
        if (from is not BackupSourceModel original)
        {
            throw new InvalidCastException();
        }

        this.Copy(original);
    }

    /// <summary>
    /// <para
    ///     >指定したインスタンスの内容を自クラスにコピーします。</para
    /// >
    /// </summary>
    /// <param name="from"
    ///     ><para
    ///         >コピー元のインスタンス。</para
    ///     ></param>
    public void Copy(BackupSourceModel from)
    {
        // Overwrites this instance in place. The ciphered arrays are shared with the source rather
        // than cloned.
        this.BackupSourceFolderFullPath = from.BackupSourceFolderFullPath;
        this.NetworkDrivePhysicalPath = from.NetworkDrivePhysicalPath;
        this.CreatedAt = from.CreatedAt;
        this.ClientAutoBackupId = from.ClientAutoBackupId;
        this.ServerRootObjectId = from.ServerRootObjectId;
        this.IsNoAuthority = from.IsNoAuthority;
        this.IsEnableDirectlyUnderTheFolder = from.IsEnableDirectlyUnderTheFolder;
        this.LastDiffCompareDeleteDate = from.LastDiffCompareDeleteDate;
        this.CipheredNetworkDriveId = from.CipheredNetworkDriveId;
        this.CipheredNetworkDrivePassword = from.CipheredNetworkDrivePassword;
    }

    /// <summary>
    /// <para
    ///     >ネットワークドライブ接続IDを暗号化して設定します。</para
    /// >
    /// </summary>
    /// <param name="plainNetworkDriveId"
    ///     ><para
    ///         >暗号化するネットワークドライブ接続ID。</para
    /// ></param>
    public void SetLoginIdWithCipher(string plainNetworkDriveId)
    {
        // Only the encrypted bytes are stored and serialized. The plain text is not held by this
        // model and is produced again through UncipheredNetworkDriveId when it is read.
        CipheredNetworkDriveId = EncryptionUtil.GetEncryptedString(plainNetworkDriveId);
    }

    /// <summary>
    /// <para
    ///     >ネットワークドライブ接続パスワードを暗号化して設定します。</para
    /// >
    /// </summary>
    /// <param name="plainNetworkDrivePassword"
    ///     ><para
    ///         >暗号化するネットワークドライブ接続パスワード。</para
    /// ></param>
    public void SetPasswordWithCipher(string plainNetworkDrivePassword)
    {
        // Only the encrypted bytes are stored and serialized. The plain password is recovered on
        // each read of UncipheredNetworkDrivePassword.
        CipheredNetworkDrivePassword = EncryptionUtil.GetEncryptedString(plainNetworkDrivePassword);
    }
}
