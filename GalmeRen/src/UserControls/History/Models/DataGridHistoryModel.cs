/*
 * Turns one automatic-backup history record into a data-grid row of display strings, with every
 * field a change-notifying property. The converting constructor copies paths and IDs and derives
 * the status and error texts from enum descriptions. It overrides both when a diff-compare delete
 * was cancelled, then fills times and counts only in the states where they apply and leaves the
 * rest null. Setting GroupId or ClientAutoBackupId rebuilds Id from the current pair. IsLinkable
 * and NewLine are computed from Status and ErrorStatusForView on each read rather than stored.
 */
using System;
using GalmeRen.Core.Const;
using GalmeRen.Core.Extensions;
using GalmeRen.Core.Models;
using Prism.Mvvm;

namespace GalmeRen.UserControls.History.Models
{
    /// <summary>
    /// ビューのバインド対象を保持するモデル
    /// </summary>
    public class DataGridHistoryModel : BindableBase
    {
        #region private fields
        /// <summary>
        /// バックアップ元ディレクトリパス
        /// </summary>
        private string _fullPath;

        /// <summary>
        /// グループID
        /// </summary>
        private string _groupId;

        /// <summary>
        /// ID
        /// </summary>
        private string _id;

        /// <summary>
        /// クライアントのローカルにおける自動バックアップID
        /// </summary>
        private string _clientAutoBackupId;

        /// <summary>
        /// バックアップ状態
        /// </summary>
        private BackupHistoryStatus _status;

        /// <summary>
        /// バックアップ状態（表示コード）
        /// </summary>
        private string _statusForView;

        /// <summary>
        /// バックアップエラー状態
        /// </summary>
        private BackupHistoryErrorStatus _errorStatus;

        /// <summary>
        /// バックアップエラー状態（表示コード）
        /// </summary>
        private string _errorStatusForView;

        /// <summary>
        /// 開始時間
        /// </summary>
        private string _beginTime;

        /// <summary>
        /// 終了時間
        /// </summary>
        private string _endTime;

        /// <summary>
        /// 総オブジェクト数
        /// </summary>
        private string _totalObjectCount;

        /// <summary>
        /// バックアップファイル数
        /// </summary>
        private string _backupFileCount;

        /// <summary>
        /// 総ファイルサイズ(Byte)
        /// </summary>
        private string _totalFileSize;

        /// <summary>
        /// バックアップ先ディレクトリ
        /// </summary>
        private string _backupDestObjectPath;

        /// <summary>
        /// 完了数
        /// </summary>
        private string _completedCount;

        /// <summary>
        /// 差分なし数
        /// </summary>
        private string _noDifferencesCount;

        /// <summary>
        /// 削除されたファイル数
        /// </summary>
        private string _deletedFileCount;

        /// <summary>
        /// 未完了数
        /// </summary>
        private string _incompletedCount;

        /// <summary>
        /// 削除されたファイルサイズ(Byte)
        /// </summary>
        private string _deletedFileSize;

        /// <summary>
        /// エラーCSVファイルパス
        /// </summary>
        private string _errorCSVPath;

        /// <summary>
        /// 削除CSVファイルパス
        /// </summary>
        private string _deleteCSVPath;

        /// <summary>
        /// バックアップ対象のファイルと削除されたファイルの総数
        /// </summary>
        public string _totalObjectAndDeleteObjectCount;

        #endregion

        #region constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataGridHistoryModel()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model"></param>
        public DataGridHistoryModel(AutoBackupIndividualHistoryModel model)
        {
            // Values are copied first. The cancellation branch below can then replace the status
            // fields, and every later check reads the possibly overridden Status.
            FullPath = model.FullPath;
            // Setting GroupId also sets Id. ClientAutoBackupId is still null here, so a GroupId of
            // 12 gives the Id "12-".
            GroupId = model.GroupId.ToString();
            Status = model.Status;
            // The shown text is the enum's description from GetDescription. It matches Status at
            // construction but is not refreshed if Status changes later.
            StatusForView = model.Status.GetDescription();
            ErrorStatus = model.ErrorStatus;
            BackupDestObjectPath = model.BackupDestObjectPath;
            // With no error, ErrorStatusForView stays null, which makes NewLine return an empty
            // string. Any other error status yields its description in parentheses, such as
            // "(text)".
            if (ErrorStatus != BackupHistoryErrorStatus.None)
            {
                ErrorStatusForView = $"({model.ErrorStatus.GetDescription()})";
            }

            // A cancelled diff-compare delete overrides the copied status: the row is shown as
            // Incompleted with a Cancelled error, whatever Status and ErrorStatus held before.
            if (model.DiffCompareDeleteIsCancelled)
            {
                Status = BackupHistoryStatus.Incompleted;
                StatusForView = Status.GetDescription();
                ErrorStatus = BackupHistoryErrorStatus.Cancelled;
                ErrorStatusForView = $"({ErrorStatus.GetDescription()})";
            }

            // While preparing, BeginTime stays null. Otherwise the stored time is converted to
            // local time and formatted with the current culture.
            if (Status != BackupHistoryStatus.Preparationing)
            {
                BeginTime = model.BeginTime.ToLocalTime().ToString();
            }
            // An end time is shown only for states outside the in-progress, waiting and paused
            // set, and only when the date is later than 1 January 1900. For example, a Running
            // row, or one whose EndTime is DateTime.MinValue, keeps EndTime null.
            if (Status != BackupHistoryStatus.Pausing
                && Status != BackupHistoryStatus.Preparationing
                && Status != BackupHistoryStatus.Running
                && Status != BackupHistoryStatus.Waiting
                && Status != BackupHistoryStatus.Paused
                && Status != BackupHistoryStatus.Waiting
                && model.EndTime > new DateTime(1900, 1, 1))
            {
                EndTime = model.EndTime.ToLocalTime().ToString();
            }

            // Counts and sizes stay null while preparing or waiting, so those rows show blank
            // cells rather than zeros.
            if (Status != BackupHistoryStatus.Preparationing && Status != BackupHistoryStatus.Waiting)
            {
                TotalFileSize = model.TotalFileSize.ToString();
                DeletedFileSize = model.DeletedFileSize.ToString();
                // The displayed total is AllStatusesCountSumForOutput, not the record's
                // TotalObjectCount. The latter only feeds the combined figure on the next line.
                TotalObjectCount = model.AllStatusesCountSumForOutput.ToString();
                // The sum is taken before converting to text: 40 objects and 3 deleted files give
                // "43".
                TotalObjectAndDeleteObjectCount = (model.TotalObjectCount + model.DeletedFileCount).ToString();
                // BackupFileCount and CompletedCount both take CompletedStatusCount, so the two
                // columns match whenever a row is built here.
                BackupFileCount = model.CompletedStatusCount.ToString();
                CompletedCount = model.CompletedStatusCount.ToString();
                NoDifferencesCount = model.NoDifferenceStatusCount.ToString();
                DeletedFileCount = model.DeletedFileCount.ToString();
                IncompletedCount = model.IncompletedCountSumForOutput.ToString();
            }

            // The CSV paths are copied in every state. Whether the link is usable is decided
            // separately by IsLinkable.
            ErrorCSVPath = model.ErrorCSVPath;
            DeleteCSVPath = model.DeleteCSVPath;
        }
        #endregion

        #region properties
        /// <summary>
        /// バックアップ元ディレクトリパス
        /// </summary>
        /// <value>バックアップ元ディレクトリパス</value>
        public string FullPath
        {
            get { return _fullPath; }
            set { _ = SetProperty(ref _fullPath, value); }
        }

        /// <summary>
        /// グループID
        /// </summary>
        /// <value>グループID</value>
        public string GroupId
        {
            get { return _groupId; }
            // Id is rebuilt after GroupId is stored, combining it with the current
            // ClientAutoBackupId. Concatenation turns a null part into an empty one, so either
            // setter can run first, and after both are set Id has the full "group-client" form.
            set {
                _ = SetProperty(ref _groupId, value);
                Id = value + "-" + ClientAutoBackupId;
            }
        }

        /// <summary>
        /// ID
        /// </summary>
        /// <value>ID</value>
        public string Id
        {
            get { return _id; }
            // The setter is internal, so outside this assembly Id changes only through GroupId or
            // ClientAutoBackupId.
            internal set { _ = SetProperty(ref _id, value); }
        }

        /// <summary>
        /// クライアントのローカルにおける自動バックアップID
        /// </summary>
        /// <value>ID</value>
        public string ClientAutoBackupId
        {
            get { return _clientAutoBackupId; }
            set {
                // This mirrors the GroupId setter: with GroupId "12" and value "3", Id becomes
                // "12-3".
                _ = SetProperty(ref _clientAutoBackupId, value);
                Id = GroupId + "-" + value;
            }
        }

        /// <summary>
        /// バックアップ状態
        /// </summary>
        public BackupHistoryStatus Status
        {
            get { return _status; }
            // Changing Status raises notification for Status alone. IsLinkable reads Status on
            // each access but gets no notification of its own here.
            set { _ = SetProperty(ref _status, value); }
        }

        /// <summary>
        /// バックアップ状態(表示コード)
        /// </summary>
        /// <value>バックアップ状態(表示コード)</value>
        public string StatusForView
        {
            get { return _statusForView; }
            // This is kept separately from Status; the constructor's cancellation branch sets both
            // together.
            set { _ = SetProperty(ref _statusForView, value); }
        }

        /// <summary>
        /// Holds the raw error state. None is the value for which the constructor leaves
        /// ErrorStatusForView empty.
        /// </summary>
        public BackupHistoryErrorStatus ErrorStatus
        {
            get { return _errorStatus; }
            set { _ = SetProperty(ref _errorStatus, value); }
        }

        /// <summary>
        /// エラー状態(表示コード)
        /// </summary>
        /// <value></value>
        public string ErrorStatusForView
        {
            get { return _errorStatusForView; }
            // NewLine reads this value: null or empty gives an empty string, and anything else
            // gives a line break.
            set { _ = SetProperty(ref _errorStatusForView, value); }
        }

        /// <summary>
        /// 開始時間
        /// </summary>
        public string BeginTime
        {
            get { return _beginTime; }
            // Holds local-time text, or null when the record was still preparing at construction.
            set { _ = SetProperty(ref _beginTime, value); }
        }

        /// <summary>
        /// 終了時間
        /// </summary>
        public string EndTime
        {
            get { return _endTime; }
            // Null unless the record was in a finished state with an end date after 1900 when the
            // row was built.
            set { _ = SetProperty(ref _endTime, value); }
        }

        /// <summary>
        /// バックアップ対象オブジェクト数
        /// </summary>
        public string TotalObjectCount
        {
            get { return _totalObjectCount; }
            set { _ = SetProperty(ref _totalObjectCount, value); }
        }

        /// <summary>
        /// バックアップファイル数
        /// </summary>
        public string BackupFileCount
        {
            get { return _backupFileCount; }
            set { _ = SetProperty(ref _backupFileCount, value); }
        }

        /// <summary>
        /// 総ファイルサイズ(Byte)
        /// </summary>
        public string TotalFileSize
        {
            get { return _totalFileSize; }
            set { _ = SetProperty(ref _totalFileSize, value); }
        }

        /// <summary>
        /// バックアップ先ディレクトリ
        /// </summary>
        public string BackupDestObjectPath
        {
            get { return _backupDestObjectPath; }
            set { _ = SetProperty(ref _backupDestObjectPath, value); }
        }

        /// <summary>
        /// 完了数
        /// </summary>
        public string CompletedCount
        {
            get { return _completedCount; }
            set { _ = SetProperty(ref _completedCount, value); }
        }

        /// <summary>
        /// 差分なし数
        /// </summary>
        public string NoDifferencesCount
        {
            get { return _noDifferencesCount; }
            set { _ = SetProperty(ref _noDifferencesCount, value); }
        }

        /// <summary>
        /// 削除されたファイル数
        /// </summary>
        public string DeletedFileCount
        {
            get { return _deletedFileCount; }
            set { _ = SetProperty(ref _deletedFileCount, value); }
        }

        /// <summary>
        /// 未完了数
        /// </summary>
        public string IncompletedCount
        {
            get { return _incompletedCount; }
            set { _ = SetProperty(ref _incompletedCount, value); }
        }

        /// <summary>
        /// 削除されたファイルサイズ(Byte)
        /// </summary>
        public string DeletedFileSize
        {
            get { return _deletedFileSize; }
            set { _ = SetProperty(ref _deletedFileSize, value); }
        }

        /// <summary>
        /// エラーCSVファイルパス
        /// </summary>
        public string ErrorCSVPath
        {
            get { return _errorCSVPath; }
            // IsLinkable, which governs this path's link, is false in the pausing, preparing,
            // paused and waiting states.
            set { _ = SetProperty(ref _errorCSVPath, value); }
        }

        /// <summary>
        /// 削除CSVファイルパス
        /// </summary>
        public string DeleteCSVPath
        {
            get { return _deleteCSVPath; }
            set { _ = SetProperty(ref _deleteCSVPath, value); }
        }

        /// <summary>
        /// 削除・削除対象ファイル数
        /// </summary>
        public string TotalObjectAndDeleteObjectCount
        {
            get { return _totalObjectAndDeleteObjectCount; }
            // The constructor sets this from the record's TotalObjectCount plus DeletedFileCount.
            // It stays null for preparing or waiting rows.
            set { _ = SetProperty(ref _totalObjectAndDeleteObjectCount, value); }
        }
        /// <summary>
        /// エラーCSVファイルパスリンクの状態
        /// </summary>
        /// <value></value>
        public bool IsLinkable { get => Status != BackupHistoryStatus.Pausing
                && Status != BackupHistoryStatus.Preparationing
                && Status != BackupHistoryStatus.Paused
                && Status != BackupHistoryStatus.Waiting
                && Status != BackupHistoryStatus.Waiting; }

        /// <summary>
        /// エラーがない場合に表示する改行（配置調整用）
        /// </summary>
        public string NewLine { get => string.IsNullOrEmpty(ErrorStatusForView) ? string.Empty : "\n"; }

        #endregion
    }
}
