/*
 * Holds the backup settings as a MessagePack-serialized record whose members are keyed by name
 * strings. The default constructor gives a fresh instance a seven-entry weekday flag list, two
 * empty lists and a default diff-delete timing. The copy constructor, which a record `with`
 * expression uses, copies values and shares the three list references with the source.
 * `Copy(object)` type-checks and forwards to `Copy(BackupSettingModel)`. That method overwrites
 * this instance in place and fills its own lists with the source's contents instead of taking the
 * source's lists.
 */
using GalmeRen.Core.Const;
using MessagePack;

namespace GalmeRen.Core.Models;

/// <summary>
/// <para
///     >バックアップ設定クラスです。</para
/// >
/// </summary>
[MessagePackObject]
public record BackupSettingModel : ICopyable<BackupSettingModel>
{
    /// <summary>
    /// <para
    ///     >バックアップ初期化済みフラグの値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("IsInitialized")]
    public bool IsInitialized { get; set; }

    /// <summary>
    /// <para
    ///     >自動バックアップ設定フラグの値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("IsEnableAutoBackup")]
    public bool IsEnableAutoBackup { get; set; }

    /// <summary>
    /// <para
    ///     >自動バックアップのタイミングの値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("AutoBackupTiming")]
    public AutoBackupTiming AutoBackupTiming { get; set; }

    /// <summary>
    /// <para
    ///     >自動バックアップのタイミングが曜日指定の場合に有効にする曜日の値の一覧を取得または設定します。</para
    /// >
    /// </summary>
    [Key("IsEnableBackupTimingOnWeekList")]
    public IList<bool> IsEnableBackupTimingOnWeekList { get; set; }

    /// <summary>
    /// <para
    ///     >自動バックアップのタイミングの間に中断期間を設けるかどうかの値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("IsEnableBackupPause")]
    public bool IsEnableBackupPause { get; set; }

    /// <summary>
    /// <para
    ///     >バックアップする時刻の値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("BackupTimingTime")]
    public TimeSpan BackupTimingTime { get; set; }

    /// <summary>
    /// <para
    ///     >バックアップしない期間の開始時刻の値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("BackupPauseTimingStartTime")]
    public TimeSpan BackupPauseTimingStartTime { get; set; }

    /// <summary>
    /// <para
    ///     >バックアップしない期間の終了時刻の値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("BackupPauseTimingEndTime")]
    public TimeSpan BackupPauseTimingEndTime { get; set; }

    /// <summary>
    /// <para
    ///     >バックアップ差分コピーによる新規ファイルアップロードの設定の値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("IsEnableDiffCompareUpload")]
    public bool IsEnableDiffCompareUpload { get; set; }

    /// <summary>
    /// <para
    ///     >バックアップ差分チェックによる削除ファイルの削除の設定の値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("IsEnableDiffCompareDelete")]
    public bool IsEnableDiffCompareDelete { get; set; }

    /// <summary>
    /// <para
    ///     >隠し属性のフォルダやファイルをバックアップするかどうかの値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("CanBackupHideFileSystemObject")]
    public bool CanBackupHideFileSystemObject { get; set; }

    /// <summary>
    /// <para
    ///     >バックアップデスティネーションフォルダのオブジェクトIDの値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("BackupDestObjectId")]
    public string? BackupDestObjectId { get; set; }

    /// <summary>
    /// <para
    ///     >バックアップデスティネーションフォルダのオブジェクトパスの値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("BackupDestObjectPath")]
    public string? BackupDestObjectPath { get; set; }

    /// <summary>
    /// <para
    ///     >ファイルシステムオブジェクトの最大ブロックサイズの値を取得または設定します。</para
    /// >
    /// </summary>
    [Key("MaxFileSystemObjectBlockSize")]
    public int MaxFileSystemObjectBlockSize { get; set; } = 100000;

    /// <summary>
    /// <para
    ///     >バックアップ対象のフォルダ情報リストを取得または設定します。</para
    /// >
    /// </summary>
    [Key("BackupSourceList")]
    public IList<BackupSourceModel> BackupSourceList { get; set; }

    /// <summary>
    /// <para
    ///     >バックアップを除外する拡張子のリストを取得または設定します。</para
    /// >
    /// </summary>
    [Key("ExcludeExtensionList")]
    public IList<string> ExcludeExtensionList { get; set; }

    /// <summary>
    /// <para
    ///     >差分削除するタイミングを取得または設定します。</para
    /// >
    /// </summary>
    [Key("DiffDeleteTiming")]
    public DiffDeleteTimingMode DiffDeleteTiming { get; set; }

    /// <summary>
    /// <para
    ///     >旧ツールからのレコードコンバート処理を実施したかどうかを取得または設定します。</para
    /// >
    /// </summary>
    [Key("IsConvertedOldTool")]
    public bool IsConvertedOldTool { get; set; }

    /// <summary>
    /// <para
    ///     >新しいインスタンスを初期化します。</para
    /// >
    /// </summary>
    public BackupSettingModel()
    {
        // One flag per weekday, all off. `Copy` indexes positions 0 through 6 on both instances,
        // so every instance it touches needs at least seven entries here. A shorter list, for
        // example one read back from serialized data, makes that loop throw
        // ArgumentOutOfRangeException.
        IsEnableBackupTimingOnWeekList = new List<bool>(7)
        {
            false,
            false,
            false,
            false,
            false,
            false,
            false
        };

        // The lists start empty rather than null, so `Copy` can call `Clear` and `Add` on them
        // without a null check.
        BackupSourceList = new List<BackupSourceModel>();
        ExcludeExtensionList = new List<string>();
        DiffDeleteTiming = DiffDeleteTimingMode.AutoBackup;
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
    protected BackupSettingModel(BackupSettingModel original)
    {
        // Shallow copy. The three lists are assigned by reference, so adding to `BackupSourceList`
        // on a copy made with `with` also changes it on the original. The `BackupSourceModel`
        // items inside are shared too.
        IsInitialized = original.IsInitialized;
        IsEnableAutoBackup = original.IsEnableAutoBackup;
        AutoBackupTiming = original.AutoBackupTiming;
        IsEnableBackupTimingOnWeekList = original.IsEnableBackupTimingOnWeekList;
        IsEnableBackupPause = original.IsEnableBackupPause;
        BackupTimingTime = original.BackupTimingTime;
        BackupPauseTimingStartTime = original.BackupPauseTimingStartTime;
        BackupPauseTimingEndTime = original.BackupPauseTimingEndTime;
        IsEnableDiffCompareUpload = original.IsEnableDiffCompareUpload;
        IsEnableDiffCompareDelete = original.IsEnableDiffCompareDelete;
        CanBackupHideFileSystemObject = original.CanBackupHideFileSystemObject;
        BackupDestObjectId = original.BackupDestObjectId;
        BackupDestObjectPath = original.BackupDestObjectPath;
        MaxFileSystemObjectBlockSize = original.MaxFileSystemObjectBlockSize;
        BackupSourceList = original.BackupSourceList;
        ExcludeExtensionList = original.ExcludeExtensionList;
        DiffDeleteTiming = original.DiffDeleteTiming;
        IsConvertedOldTool = original.IsConvertedOldTool;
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
        // A null `from` also fails this pattern, so null produces InvalidCastException rather than
        // NullReferenceException.
        if (from is not BackupSettingModel original)
        {
            throw new InvalidCastException();
        }

        // With `original` typed as `BackupSettingModel`, overload resolution picks the strongly
        // typed `Copy` rather than recursing into this one.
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
    public void Copy(BackupSettingModel from)
    {
        // Assigns into the existing instance instead of returning a new one, so every holder of a
        // reference to this object sees the copied values.
        this.IsInitialized = from.IsInitialized;
        this.IsEnableAutoBackup = from.IsEnableAutoBackup;
        this.AutoBackupTiming = from.AutoBackupTiming;

        // Copies values into this instance's own list, so afterwards the two instances can change
        // their weekday flags independently. Entries past index 6 are ignored on `from` and left
        // unchanged on `this`.
        for (int i = 0; i < 7; i++)
        {
            this.IsEnableBackupTimingOnWeekList[i] = from.IsEnableBackupTimingOnWeekList[i];
        }

        this.IsEnableBackupPause = from.IsEnableBackupPause;
        this.BackupTimingTime = from.BackupTimingTime;
        this.BackupPauseTimingStartTime = from.BackupPauseTimingStartTime;
        this.BackupPauseTimingEndTime = from.BackupPauseTimingEndTime;
        this.IsEnableDiffCompareUpload = from.IsEnableDiffCompareUpload;
        this.IsEnableDiffCompareDelete = from.IsEnableDiffCompareDelete;
        this.CanBackupHideFileSystemObject = from.CanBackupHideFileSystemObject;
        this.BackupDestObjectId = from.BackupDestObjectId;
        this.BackupDestObjectPath = from.BackupDestObjectPath;
        this.MaxFileSystemObjectBlockSize = from.MaxFileSystemObjectBlockSize;
        this.IsConvertedOldTool = from.IsConvertedOldTool;

        // The reference check matters when both instances share one list, for example after the
        // copy constructor. Without it, `Clear` would empty the source list too, the loop would
        // then add nothing, and the list would end up empty. With a shared list the contents are
        // already equal, so skipping the block is correct.
        if (!ReferenceEquals(this.BackupSourceList, from.BackupSourceList))
        {
            this.BackupSourceList.Clear();

            // Only the references are added, so both instances then hold the same
            // `BackupSourceModel` objects, and a change to an item is visible through either one.
            foreach (var item in from.BackupSourceList)
            {
                this.BackupSourceList.Add(item);
            }
        }

        // Same shared-list guard as above, here applied to the excluded extension strings.
        // Replacing the contents, rather than assigning the list, keeps any outside reference to
        // this instance's list valid.
        if (!ReferenceEquals(this.ExcludeExtensionList, from.ExcludeExtensionList))
        {
            this.ExcludeExtensionList.Clear();

            foreach (var item in from.ExcludeExtensionList)
            {
                this.ExcludeExtensionList.Add(item);
            }
        }

        this.DiffDeleteTiming = from.DiffDeleteTiming;
    }
}
