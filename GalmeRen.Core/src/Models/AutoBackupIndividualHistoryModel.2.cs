/*
 * A MessagePack-serialized history row for one automatic-backup group. It holds identifiers, begin
 * and end times, totals, a coarse Status, a stored OldErrorStatus and a count of objects for each
 * result kind. SetStatusFromBackupDetailStatus maps a detail status onto Status. ErrorStatus then
 * derives one display error, first from OldErrorStatus and otherwise from the counts and Status,
 * so Status should be set before ErrorStatus is read. The sum properties add counts for output,
 * and the two Copy overloads overwrite every Key-tagged property in place from another instance.
 */
using GalmeRen.Core.Const;
using GalmeRen.Exceptions;
using MessagePack;
using System;
using System.Linq;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// Each serialized property is written under the string in its Key attribute. The computed
    /// members carry IgnoreMember so they are left out of the payload and recomputed on every read.
    /// </summary>
    [MessagePackObject(false)]
    public record AutoBackupIndividualHistoryModel : ICopyable, ICopyable<AutoBackupIndividualHistoryModel>
    {
        /// <summary>
        /// 自動バックアップグループ単体のメタデータを保持するDBのテーブルのデータに対応する領域
        /// </summary>

        [Key("GroupId")]
        public Guid GroupId { get; set; } = new Guid();

        [Key("ClientAutoBackupId")]
        public string? ClientAutoBackupId { get; set; }

        [Key("AutoBackupId")]
        public string? AutoBackupId { get; set; }

        [Key("FullPath")]
        public string? FullPath { get; set; }

        [Key("BeginTime")]
        public DateTime BeginTime { get; set; }

        [Key("EndTime")]
        public DateTime EndTime { get; set; }

        [Key("TotalObjectCount")]
        public long TotalObjectCount { get; set; }

        [Key("TotalFileSize")]
        public long TotalFileSize { get; set; }

        /// <summary>
        /// Written by SetStatusFromBackupDetailStatus. ErrorStatus consults it only when
        /// OldErrorStatus is None and every error and not-executed count is zero.
        /// </summary>
        [Key("Status")]
        public BackupHistoryStatus Status { get; set; }

        /// <summary>
        /// When this holds anything other than None, ErrorStatus returns it as is and ignores every
        /// count below.
        /// </summary>
        [Key("OldErrorStatus")]
        public BackupHistoryErrorStatus OldErrorStatus { get; set; }

        [Key("BackupDestObjectPath")]
        public string? BackupDestObjectPath { get; set; }

        /// <summary>
        /// 表示またはユーザー設定用。
        /// AutoBackupHistoryDetailModelBySQLiteクラスの「Status」フィールドと「ErrorStatus」フィールドの組み合わせから得る。
        /// </summary>
        public void SetStatusFromBackupDetailStatus(BackupDetailStatus status)
        {
            // これをたどれば、Statusの値を設定できる
            switch (status)
            {
                // Complete and NoDifference both collapse to Completed, so the two cannot be told
                // apart from Status alone.
                case BackupDetailStatus.Complete:
                case BackupDetailStatus.NoDifference:
                    Status = BackupHistoryStatus.Completed;
                    break;
                // None, Incomplete and Retry become Incompleted. With all error counts at zero,
                // ErrorStatus then reports UnexpectedError instead of None.
                case BackupDetailStatus.None:
                case BackupDetailStatus.Incomplete:
                case BackupDetailStatus.Retry:
                    Status = BackupHistoryStatus.Incompleted;
                    break;
                case BackupDetailStatus.Unexecuted:
                    Status = BackupHistoryStatus.NotExecute;
                    break;
                // Uploading and Wait are both treated as an in-progress run.
                case BackupDetailStatus.Uploading:
                case BackupDetailStatus.Wait:
                    Status = BackupHistoryStatus.Running;
                    break;
                // 基本的に以下は来てはならないケース
                default:
                    // Any other value throws, including an integer cast to BackupDetailStatus that
                    // matches no member. Status keeps its previous value in that case.
                    throw new GalmeRenAppException(
                        "存在しないステータスが選択された");
            }
        }

        /// <summary>
        /// Computed on each get from OldErrorStatus, Status and the counts. No result is stored, so
        /// it always reflects the current property values.
        /// </summary>
        [IgnoreMember]
        /// <summary>
        /// 表示またはユーザー設定用
        /// </summary>
        public BackupHistoryErrorStatus ErrorStatus
        {
            get
            {
                // The stored value has priority over anything the counts would produce.
                if (OldErrorStatus is not BackupHistoryErrorStatus.None)
                {
                    return OldErrorStatus;
                }
                // 旧状態がNoneの場合はここから以降を使用する
                if (CancelledStatusCount == 0 && CapacityShortageStatusCount == 0 && ProhibitedCharacterStatusCount == 0
                    && NoAuthorityStatusCount == 0 && CommunicationErrorStatusCount == 0
                    && MemoryShortageStatusCount == 0 && PreferenceFraudStatusCount == 0
                    && PathLengthTooLongStatusCount == 0 && NetworkDriveInaccessibleStatusCount == 0
                    && PowerOffInterruptionStatusCount == 0 && FileSizeOverStatusCount == 0
                    && TerminalAuthAccessRestrictStatusCount == 0
                    && FolderCreateErrorStatusCount == 0 && UnexpectedErrorStatusCount == 0
                    && NotExecutedCount == 0)
                {
                    // This branch covers the case where all error and not-executed counts are
                    // zero. CompletedStatusCount and NoDifferenceStatusCount are not part of the
                    // check, so finished objects never change the outcome here. For example,
                    // Status Incompleted with all counts zero yields UnexpectedError, while Status
                    // Completed yields None.
                    if (Status is BackupHistoryStatus.Incompleted)
                    {
                        return BackupHistoryErrorStatus.UnexpectedError;
                    }
                    return BackupHistoryErrorStatus.None;
                }
                else if (CancelledStatusCount > 0)
                {
                    // Cancellation wins over every other kind. For example, CancelledStatusCount 1
                    // and CapacityShortageStatusCount 5 yields Cancelled, not MoreThan2Error.
                    return BackupHistoryErrorStatus.Cancelled;
                }
                else
                {
                    // detectCount tallies how many distinct error kinds have a count above zero.
                    // detected keeps whichever match came last in the check order, but its value
                    // is only returned when exactly one kind matched.
                    int detectCount = 0;
                    BackupHistoryErrorStatus detected = BackupHistoryErrorStatus.None;
                    if (CapacityShortageStatusCount > 0)
                    {
                        detectCount++;
                        detected = BackupHistoryErrorStatus.CapacityShortage;
                    }
                    if (ProhibitedCharacterStatusCount > 0)
                    {
                        detectCount++;
                        detected = BackupHistoryErrorStatus.ForbiddenCharacter;
                    }

                    if (NoAuthorityStatusCount > 0)
                    {
                        detectCount++;
                        detected = BackupHistoryErrorStatus.NoAuthority;
                    }
                    if (CommunicationErrorStatusCount > 0)
                    {
                        detectCount++;
                        detected = BackupHistoryErrorStatus.CommunicationError;
                    }
                    if (MemoryShortageStatusCount > 0)
                    {
                        detectCount++;
                        detected = BackupHistoryErrorStatus.MemoryShortage;
                    }
                    if (PreferenceFraudStatusCount > 0)
                    {
                        detectCount++;
                        detected = BackupHistoryErrorStatus.PreferenceFraud;
                    }
                    if (PathLengthTooLongStatusCount > 0)
                    {
                        detectCount++;
                        detected = BackupHistoryErrorStatus.PathLengthTooLong;
                    }
                    if (NetworkDriveInaccessibleStatusCount > 0)
                    {
                        detectCount++;
                        detected = BackupHistoryErrorStatus.NetworkDriveInaccessible;
                    }
                    if (PowerOffInterruptionStatusCount > 0)
                    {
                        detectCount++;
                        detected = BackupHistoryErrorStatus.PowerOffInterruption;
                    }
                    if (FileSizeOverStatusCount > 0)
                    {
                        detectCount++;
                        detected = BackupHistoryErrorStatus.FileSizeOver;
                    }
                    if (TerminalAuthAccessRestrictStatusCount > 0)
                    {
                        detectCount++;
                        detected = BackupHistoryErrorStatus.TerminalAuthAccessRestrict;
                    }
                    if (FolderCreateErrorStatusCount > 0)
                    {
                        detectCount++;
                        detected = BackupHistoryErrorStatus.FolderCreateError;
                    }
                    if (UnexpectedErrorStatusCount > 0)
                    {
                        detectCount++;
                        detected = BackupHistoryErrorStatus.UnexpectedError;
                    }
                    // Two or more kinds present returns MoreThan2Error before NotExecutedCount is
                    // looked at. For example, CapacityShortageStatusCount 3 and
                    // NoAuthorityStatusCount 1 give detectCount 2 and this result.
                    if (detectCount > 1)
                    {
                        return BackupHistoryErrorStatus.MoreThan2Error;
                    }
                    // NotExecutedCount adds nothing to detectCount. A positive value still forces
                    // UnexpectedError, whether one error kind was detected or none at all.
                    if (NotExecutedCount > 0)
                    {
                        return BackupHistoryErrorStatus.UnexpectedError;
                    }
                    // Reached when exactly one error kind is present and nothing was left
                    // unexecuted. For example, only PathLengthTooLongStatusCount 4 returns
                    // PathLengthTooLong.
                    return detected;
                }
            }
        }

        /// <summary>
        /// 合計件数はタイムアウトなどで破綻するため、合計件数については確実に事前取得した値で計算する。
        /// </summary>
        [IgnoreMember]
        public long AllStatusesCountSumForOutput =>
            TotalObjectCount is 0 ?
            0 :
            CompletedStatusCount + NoDifferenceStatusCount + CancelledStatusCount + CapacityShortageStatusCount + ProhibitedCharacterStatusCount + NoAuthorityStatusCount +
            CommunicationErrorStatusCount + MemoryShortageStatusCount + PreferenceFraudStatusCount + PathLengthTooLongStatusCount +
            NetworkDriveInaccessibleStatusCount + PowerOffInterruptionStatusCount + FileSizeOverStatusCount + TerminalAuthAccessRestrictStatusCount +
            FolderCreateErrorStatusCount + UnexpectedErrorStatusCount + NotExecutedCount;

        /// <summary>
        /// Adds every error count plus NotExecutedCount, leaving out CompletedStatusCount and
        /// NoDifferenceStatusCount. It returns 0 whenever TotalObjectCount is 0. For example,
        /// TotalObjectCount 0 with CancelledStatusCount 2 gives 0 here, while IncompletedCountSum,
        /// which has no such guard, gives 2.
        /// </summary>
        [IgnoreMember]
        public long IncompletedCountSumForOutput =>
            TotalObjectCount is 0 ?
            0 :
            CancelledStatusCount + CapacityShortageStatusCount + ProhibitedCharacterStatusCount + NoAuthorityStatusCount +
            CommunicationErrorStatusCount + MemoryShortageStatusCount + PreferenceFraudStatusCount + PathLengthTooLongStatusCount +
            NetworkDriveInaccessibleStatusCount + PowerOffInterruptionStatusCount + FileSizeOverStatusCount + TerminalAuthAccessRestrictStatusCount +
            FolderCreateErrorStatusCount + UnexpectedErrorStatusCount + NotExecutedCount;

        /// <summary>
        /// 件数が0の時に実行した結果はErrorStatus取得にてIncompletedにされるため、
        /// ユーザー設定で使われているBackupDetailStatuses.IncompletedにErrorStatus.Incompletedを置くとここでバグが起きることに注意。
        /// </summary>
        [IgnoreMember]
        public long IncompletedCountSum =>
            CancelledStatusCount + CapacityShortageStatusCount + ProhibitedCharacterStatusCount + NoAuthorityStatusCount +
            CommunicationErrorStatusCount + MemoryShortageStatusCount + PreferenceFraudStatusCount + PathLengthTooLongStatusCount +
            NetworkDriveInaccessibleStatusCount + PowerOffInterruptionStatusCount + FileSizeOverStatusCount + TerminalAuthAccessRestrictStatusCount +
            FolderCreateErrorStatusCount + UnexpectedErrorStatusCount + NotExecutedCount;


        /// <summary>
        /// 差分なしを含むので使い所に注意
        /// </summary>
        [Key("CompletedStatusCount")]
        public long CompletedStatusCount { get; set; }
        /// <summary>
        /// UI表示用
        /// </summary>
        [Key("NoDifferenceStatusCount")]
        public long NoDifferenceStatusCount { get; set; }
        /// <summary>
        /// Any positive value makes ErrorStatus return Cancelled, unless OldErrorStatus is already
        /// set.
        /// </summary>
        [Key("CancelledStatusCount")]
        public long CancelledStatusCount { get; set; }
        /// <summary>
        /// This and each error count down to UnexpectedErrorStatusCount is tested for zero in
        /// ErrorStatus and added into all three sums.
        /// </summary>
        [Key("CapacityShortageStatusCount")]
        public long CapacityShortageStatusCount { get; set; }
        [Key("ProhibitedCharacterStatusCount")]
        public long ProhibitedCharacterStatusCount { get; set; }
        [Key("NoAuthorityStatusCount")]
        public long NoAuthorityStatusCount { get; set; }
        [Key("CommunicationErrorStatusCount")]
        public long CommunicationErrorStatusCount { get; set; }
        [Key("MemoryShortageStatusCount")]
        public long MemoryShortageStatusCount { get; set; }
        [Key("PreferenceFraudStatusCount")]
        public long PreferenceFraudStatusCount { get; set; }
        /// <summary>
        /// Like the other error counts, a positive value here adds one to detectCount in
        /// ErrorStatus.
        /// </summary>
        [Key("PathLengthTooLongStatusCount")]
        public long PathLengthTooLongStatusCount { get; set; }

        /// <summary>
        /// パス未使用なのでいつかここからもステータスはなくなる。
        /// </summary>
        [Key("NetworkDriveInaccessibleStatusCount")]
        public long NetworkDriveInaccessibleStatusCount { get; set; }

        /// <summary>
        /// Part of the same detectCount tally as the counts above it, so a nonzero value alongside
        /// any other kind gives MoreThan2Error.
        /// </summary>
        [Key("PowerOffInterruptionStatusCount")]
        public long PowerOffInterruptionStatusCount { get; set; }
        [Key("FileSizeOverStatusCount")]
        public long FileSizeOverStatusCount { get; set; }
        [Key("TerminalAuthAccessRestrictStatusCount")]
        public long TerminalAuthAccessRestrictStatusCount { get; set; }
        [Key("FolderCreateErrorStatusCount")]
        public long FolderCreateErrorStatusCount { get; set; }
        /// <summary>
        /// Its own count maps to UnexpectedError only when it is the sole kind present. The same
        /// result also comes from NotExecutedCount and from an all-zero Incompleted run.
        /// </summary>
        [Key("UnexpectedErrorStatusCount")]
        public long UnexpectedErrorStatusCount { get; set; }
        /// <summary>
        /// Included in the all-zero test and in the sums, but not in detectCount. See ErrorStatus
        /// for how a positive value overrides a single detected kind.
        /// </summary>
        [Key("NotExecutedCount")]
        public long NotExecutedCount { get; set; }
        /// <summary>
        /// This and DeletedFileSize are not read by ErrorStatus or by any of the sums.
        /// </summary>
        [Key("DeletedFileCount")]
        public long DeletedFileCount { get; set; }
        [Key("DeletedFileSize")]
        public long DeletedFileSize { get; set; }
        [Key("ErrorCSVPath")]
        public string? ErrorCSVPath { get; set; }
        [Key("DeleteCSVPath")]
        public string? DeleteCSVPath { get; set; }
        /// <summary>
        /// Defaults to false and plays no part in the status or count logic of this type.
        /// </summary>
        [Key("DiffCompareDeleteIsCancelled")]
        public bool DiffCompareDeleteIsCancelled { get; set; } = false;

        /// <summary>
        /// A null argument also fails the type pattern, so it throws InvalidCastException rather
        /// than NullReferenceException.
        /// </summary>
        public void Copy(object from)
        {
            if (from is not AutoBackupIndividualHistoryModel model)
            {
                throw new InvalidCastException();
            }
            // model has the static type AutoBackupIndividualHistoryModel, so overload resolution
            // picks the typed Copy and does not recurse into this one.
            Copy(model);
        }

        /// <summary>
        /// OldErrorStatus is copied along with the counts, so the target's ErrorStatus matches the
        /// source's.
        /// </summary>
        public void Copy(AutoBackupIndividualHistoryModel from)
        {
            // Assigns onto this same instance, so existing references see the new values. A null
            // from throws NullReferenceException here, before any property has been changed.
            GroupId = from.GroupId;
            ClientAutoBackupId = from.ClientAutoBackupId;
            AutoBackupId = from.AutoBackupId;
            FullPath = from.FullPath;
            BeginTime = from.BeginTime;
            EndTime = from.EndTime;
            TotalObjectCount = from.TotalObjectCount;
            TotalFileSize = from.TotalFileSize;
            Status = from.Status;
            OldErrorStatus = from.OldErrorStatus;
            BackupDestObjectPath = from.BackupDestObjectPath;
            CompletedStatusCount = from.CompletedStatusCount;
            NoDifferenceStatusCount = from.NoDifferenceStatusCount;
            CancelledStatusCount = from.CancelledStatusCount;
            CapacityShortageStatusCount = from.CapacityShortageStatusCount;
            ProhibitedCharacterStatusCount = from.ProhibitedCharacterStatusCount;
            NoAuthorityStatusCount = from.NoAuthorityStatusCount;
            CommunicationErrorStatusCount = from.CommunicationErrorStatusCount;
            MemoryShortageStatusCount = from.MemoryShortageStatusCount;
            PreferenceFraudStatusCount = from.PreferenceFraudStatusCount;
            PathLengthTooLongStatusCount = from.PathLengthTooLongStatusCount;
            NetworkDriveInaccessibleStatusCount = from.NetworkDriveInaccessibleStatusCount;
            PowerOffInterruptionStatusCount = from.PowerOffInterruptionStatusCount;
            FileSizeOverStatusCount = from.FileSizeOverStatusCount;
            TerminalAuthAccessRestrictStatusCount = from.TerminalAuthAccessRestrictStatusCount;
            FolderCreateErrorStatusCount = from.FolderCreateErrorStatusCount;
            UnexpectedErrorStatusCount = from.UnexpectedErrorStatusCount;
            NotExecutedCount = from.NotExecutedCount;
            DeletedFileCount = from.DeletedFileCount;
            DeletedFileSize = from.DeletedFileSize;
            ErrorCSVPath = from.ErrorCSVPath;
            DeleteCSVPath = from.DeleteCSVPath;
            // Last of the Key-tagged properties. A new serialized property needs its own line
            // here, or Copy will leave the target's old value in place.
            DiffCompareDeleteIsCancelled = from.DiffCompareDeleteIsCancelled;
        }
    }
}
