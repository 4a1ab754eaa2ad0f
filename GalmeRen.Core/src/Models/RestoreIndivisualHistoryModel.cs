/*
 * Represents one individual restore job as a row of the RestoreStatuses table, keyed by a GUID the
 * caller supplies rather than one the database generates. Besides copying all ten columns, it
 * works out from the error CSV file name whether the record has the Phase1 or Phase2 format and,
 * for Phase2, whether the CSV lists files not yet retried. The two file-name patterns are built
 * once per type from CoreConstFactory constants and shared by every instance.
 */
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Exceptions;
using log4net;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace GalmeRen.Core.Models;

/// <summary>
/// 個別復元履歴のEntity
/// </summary>
[Table("RestoreStatuses")]
public record RestoreIndivisualHistoryModel : ICopyable, ICopyable<RestoreIndivisualHistoryModel>
{
    /// <summary>
    /// restore_phase2 用の csv ファイル名の正規表現
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex regPhase2Csv = new System.Text.RegularExpressions.Regex(CoreConstFactory.Const.ERROR_LIST_RESTORE_CSV_FILENAME_REGEX);

    /// <summary>
    /// restore_phase2 の未リトライ用 csv ファイル名の正規表現
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex regPhase2URetryCsv = new System.Text.RegularExpressions.Regex(CoreConstFactory.Const.ERROR_LIST_RESTORE_CSV_FILENAME_URETRY_REGEX);

    /// <summary>
    /// Format of a history record as GetInfo infers it; the numeric values are given explicitly, so
    /// reordering the members does not change them.
    /// </summary>
    public enum ModelVersion
    {
        /// <summary>
        /// Phase1の初期履歴
        /// </summary>
        Phase1 = 0,

        /// <summary>
        /// Phase2(カスタム復元)の初期履歴
        /// </summary>
        Phase2 = 1
    }

    /// <summary>
    /// 復元ジョブを管理するプライマリキー
    /// 通常はClientManagerからGUIDを渡される。
    /// </summary>
    [Key]
    [Column(Order = 0)]
    [DatabaseGenerated(DatabaseGeneratedOption.None)]
    public Guid RestoreId { get; set; }

    /// <summary>
    /// 開始時間
    /// </summary>
    [Column(Order = 1)]
    public DateTime BeginTime { get; set; }

    /// <summary>
    /// 終了時間
    /// </summary>
    [Column(Order = 2)]
    public DateTime EndTime { get; set; }

    /// <summary>
    /// 復元元のフォルダパス
    /// </summary>
    [Column(Order = 3)]
    public string? SrcFolder { get; set; }

    /// <summary>
    /// リストアするフォルダ。
    /// </summary>
    [Column(Order = 4)]
    public string? DstFolder { get; set; }

    /// <summary>
    /// リストア実行結果。
    /// </summary>
    [Column(Order = 5)]
    public RestoreResultStatus ResultStatus { get; set; }

    /// <summary>
    /// リストアジョブの総ファイル数。　ResultStatusがSucceeded or Failed以外の場合は0
    /// </summary>
    [Column(Order = 6)]
    public Int64 TotalFileCount { get; set; }

    /// <summary>
    /// リストアジョブの成功ファイル数。　ResultStatusがSucceeded or Failed以外の場合は0
    /// </summary>
    [Column(Order = 7)]
    public Int64 SucceededFileCount { get; set; }

    /// <summary>
    /// リストアジョブの失敗ファイル数。　ResultStatusがSucceeded or Failed以外の場合は0
    /// </summary>
    [Column(Order = 8)]
    public Int64 FailedFileCount { get; set; }

    /// <summary>
    /// リストアジョブでエラーが発生したファイルのパスが書かれたcsvを格納したパス。
    /// Phase1で格納されたファイルは0バイトだが、パスは存在する。
    /// Phase2でリストアジョブのファイル数が0件の場合は、csvは存在しないがパスが存在する。
    /// リストアジョブの総ファイル数が0件もしくはcsvが空でかつ、ResultStatusがSucceededの場合はnull。
    /// </summary>
    [Column(Order = 9)]
    public string? ErrCsvFilePath { get; set; }

    /// <summary>
    /// Creates an empty record to be filled through the setters; without it the copy constructor
    /// would be the only constructor.
    /// </summary>
    public RestoreIndivisualHistoryModel()
    {
    }

    /// <summary>
    /// エラーcsvのファイル名から、個別復元履歴のバージョンと未リトライ分かどうかを取得する
    /// </summary>
    /// <returns>(バージョン, 未リトライ分のcsvならtrue)</returns>
    public (ModelVersion, bool) GetInfo()
    {
        // ErrCsvFilePath must be set when this is called: Path.GetFileName returns null for a null
        // path, and Regex.IsMatch throws ArgumentNullException on null input.
        string? fileName = Path.GetFileName(ErrCsvFilePath);

        // The plain Phase2 pattern is tried first, so a name matching both patterns is reported as
        // Phase2 with the not-retried flag false.
        if (regPhase2Csv.IsMatch(fileName))
        {
            return (ModelVersion.Phase2, false);
        }
        else if (regPhase2URetryCsv.IsMatch(fileName))
        {
            return (ModelVersion.Phase2, true);
        }
        else
        {
            // Phase1のcsv名は regPhase2Csv にhitしないのが正常なので、Phase1を返却
            return (ModelVersion.Phase1, false);
        }
    }

    /// <summary>
    /// Rejects null and any other type with InvalidCastException before forwarding to the typed
    /// overload.
    /// </summary>
    public void Copy(object from)
    {
        if (from is not RestoreIndivisualHistoryModel otherObj) throw new InvalidCastException();
        Copy(otherObj);
    }
    /// <summary>
    /// Because the type is a record, with-expressions also use this copy constructor, so every
    /// clone goes through Copy.
    /// </summary>
    public RestoreIndivisualHistoryModel(RestoreIndivisualHistoryModel copyFrom)
    {
        Copy(copyFrom);
    }

    /// <summary>
    /// Copies all ten mapped columns, including the key RestoreId, so the result describes the same
    /// restore job.
    /// </summary>
    public void Copy(RestoreIndivisualHistoryModel from)
    {
        RestoreId = from.RestoreId;
        BeginTime = from.BeginTime;
        EndTime = from.EndTime;
        SrcFolder = from.SrcFolder;
        DstFolder = from.DstFolder;
        ResultStatus = from.ResultStatus;
        TotalFileCount = from.TotalFileCount;
        SucceededFileCount = from.SucceededFileCount;
        FailedFileCount = from.FailedFileCount;
        ErrCsvFilePath = from.ErrCsvFilePath;
    }
}
