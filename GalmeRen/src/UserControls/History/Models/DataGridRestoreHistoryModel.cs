/*
 * Turns one restore history record into a grid row of display strings, with each property raising
 * change notification. The converting constructor takes the row ID from the caller and appends a
 * retry suffix to the status text when the record reports a completed user retry. It sets
 * CanUserRetry from the record's model version and fills EndTime only once the restore has left
 * the preparing and running states. IsLinkable is computed from Status on each read and is false
 * while preparing or running.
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
    public class DataGridRestoreHistoryModel : BindableBase
    {
        #region private fields
        /// <summary>
        /// 復元ID
        /// </summary>
        private string _restoreId;

        /// <summary>
        /// 開始時間
        /// </summary>
        private string _beginTime;

        /// <summary>
        /// 終了時間
        /// </summary>
        private string _endTime;

        /// <summary>
        /// 復元元のパス
        /// </summary>
        private string _srcPath;

        /// <summary>
        /// 復元先のパス
        /// </summary>
        private string _dstPath;

        /// <summary>
        /// 復元の状態
        /// </summary>
        private RestoreResultStatus _status;

        /// <summary>
        /// ID
        /// </summary>
        private string _id;

        /// <summary>
        /// 状態表示用のメッセージ
        /// </summary>
        private string _statusForView;

        /// <summary>
        /// 総ファイル数
        /// </summary>
        private string _totalFileCount;

        /// <summary>
        /// 復元完了数
        /// </summary>
        private string _succeededFileCount;

        /// <summary>
        /// 復元エラー数
        /// </summary>
        private string _failedFileCount;

        /// <summary>
        /// エラーCSVファイルパス
        /// </summary>
        private string _errorCSVPath;

        /// <summary>
        /// This is a plain field, so it raises no change notification. The converting constructor
        /// sets it; the parameterless constructor leaves it false.
        /// </summary>
        public bool CanUserRetry;
        #endregion

        #region properties
        /// <summary>
        /// 復元ID
        /// </summary>
        /// <value>復元ID</value>
        public string RestoreId
        {
            get { return _restoreId; }
            set { _ = SetProperty(ref _restoreId, value); }
        }

        /// <summary>
        /// 開始時間
        /// </summary>
        /// <value>開始時間</value>
        public string BeginTime
        {
            get { return _beginTime; }
            set { _ = SetProperty(ref _beginTime, value); }
        }

        /// <summary>
        /// 終了時間
        /// </summary>
        /// <value>終了時間</value>
        public string EndTime
        {
            get { return _endTime; }
            set { _ = SetProperty(ref _endTime, value); }
        }

        /// <summary>
        /// 復元元のパス
        /// </summary>
        /// <value>復元元のパス</value>
        public string SrcPath
        {
            get { return _srcPath; }
            set { _ = SetProperty(ref _srcPath, value); }
        }

        /// <summary>
        /// 復元先のパス
        /// </summary>
        /// <value>復元先のパス</value>
        public string DstPath
        {
            get { return _dstPath; }
            set { _ = SetProperty(ref _dstPath, value); }
        }

        /// <summary>
        /// 復元の状態
        /// </summary>
        /// <value>復元の状態</value>
        public RestoreResultStatus Status
        {
            get { return _status; }
            // Changing Status here does not refresh StatusForView or raise notification for
            // IsLinkable.
            set { _ = SetProperty(ref _status, value); }
        }

        /// <summary>
        /// ID
        /// </summary>
        /// <value></value>
        public string Id
        {
            get { return _id; }
            // The setter is internal. The converting constructor fills Id with the six-digit
            // number the caller passes, such as "000101".
            internal set { _ = SetProperty(ref _id, value); }
        }

        /// <summary>
        /// 状態表示用のメッセージ
        /// </summary>
        public string StatusForView
        {
            get { return _statusForView; }
            // The constructor builds this once, from the status description plus the optional
            // retry suffix.
            set { _ = SetProperty(ref _statusForView, value); }
        }

        /// <summary>
        /// 総ファイル数
        /// </summary>
        public string TotalFileCount
        {
            get { return _totalFileCount; }
            set { _ = SetProperty(ref _totalFileCount, value); }
        }

        /// <summary>
        /// 復元完了数
        /// </summary>
        public string SucceededFileCount
        {
            get { return _succeededFileCount; }
            set { _ = SetProperty(ref _succeededFileCount, value); }
        }

        /// <summary>
        /// 復元エラー数
        /// </summary>
        public string FailedFileCount
        {
            get { return _failedFileCount; }
            set { _ = SetProperty(ref _failedFileCount, value); }
        }

        /// <summary>
        /// エラーCSVファイルパス
        /// </summary>
        public string ErrorCSVPath
        {
            get { return _errorCSVPath; }
            set { _ = SetProperty(ref _errorCSVPath, value); }
        }

        /// <summary>
        /// エラーCSVファイルパスリンクの状態
        /// </summary>
        public bool IsLinkable { get => Status != RestoreResultStatus.Preparing && Status != RestoreResultStatus.Running; }
        #endregion

        #region constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataGridRestoreHistoryModel()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="model"></param>
        public DataGridRestoreHistoryModel(RestoreIndivisualHistoryModel model,string id)
        {
            // The copies come first, so Status is known before the end-time check at the bottom.
            RestoreId = model.RestoreId.ToString();
            SrcPath = model.SrcFolder;
            DstPath = model.DstFolder;
            Status = model.ResultStatus;
            // The row number comes from the caller, not from the record.
            Id = id;
            TotalFileCount = model.TotalFileCount.ToString();
            SucceededFileCount = model.SucceededFileCount.ToString();
            FailedFileCount = model.FailedFileCount.ToString();
            ErrorCSVPath = model.ErrCsvFilePath;
            // GetInfo returns the record's model version and whether a user retry has completed.
            // The pair drives the status suffix and CanUserRetry below.
            var (version, isUserRetryComplete) = (model.GetInfo());
            var stateString = model.ResultStatus.GetDescription();
            if (isUserRetryComplete)
            {
                // The suffix is a shared constant appended to the enum description.
                stateString += CoreConstFactory.Const.RESTORE_USER_RETRY_SUFFIX;
            }
            StatusForView = stateString;
            // Retry is offered for every model version except Phase1 (the initial history).
            CanUserRetry = version != RestoreIndivisualHistoryModel.ModelVersion.Phase1;
            // BeginTime is formatted as stored with the current culture, without the local-time
            // conversion the backup row applies.
            BeginTime = model.BeginTime.ToString();
            // While preparing or running there is no end time yet, so EndTime stays null.
            if (Status != RestoreResultStatus.Preparing && Status != RestoreResultStatus.Running)
            {
                // Dates on or before 1 January 1900, such as DateTime.MinValue, also leave EndTime
                // null.
                if (model.EndTime > new DateTime(1900, 1, 1))
                {
                    EndTime = model.EndTime.ToString();
                }
            }
        }
        #endregion
    }
}
