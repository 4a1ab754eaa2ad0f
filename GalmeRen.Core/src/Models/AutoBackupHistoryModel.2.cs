/*
 * Holds one automatic backup run as a MessagePack record whose per-item histories sit in Models.
 * Total counts, sizes, Status and ErrorStatus are computed from those items on each read and are
 * never serialized. Copy takes another run's fields and appends fresh copies of its items, so an
 * exact duplicate needs a target whose Models starts empty.
 */
using MessagePack;
using System.Linq;
using GalmeRen.Core.Const;
using System;
using System.Collections.Generic;

namespace GalmeRen.Core.Models;

/// <summary>
/// 自動バックアップ履歴モデル
/// </summary>
[MessagePackObject()]
public record AutoBackupHistoryModel : ICopyable, ICopyable<AutoBackupHistoryModel>
{

    /// <summary>
    /// 実行バージョン
    /// </summary>
    [Key("ExecVersion")]
    public int ExecVersion { get; set; }

    /// <summary>
    /// Members are keyed by string names, so renaming a property is harmless, but changing a Key
    /// string stops data already written under the old key from being read back into that property.
    /// </summary>
    [Key("GroupId")]
    public Guid GroupId { get; set; }

    [Key("BeginTime")]
    public DateTime BeginTime { get; set; }

    [Key("EndTime")]
    public DateTime EndTime { get; set; }

    [Key("ExecMode")]
    public AutoBackupExecMode ExecMode { get; set; }

    /// <summary>
    /// The stored key differs from the property name; keep this string unchanged so existing
    /// serialized runs still fill Models.
    /// </summary>
    [Key("AutoBackupIndividualHistoryModels")]
    public IList<AutoBackupIndividualHistoryModel> Models { get; set; } = new List<AutoBackupIndividualHistoryModel>();

    #region MessagePack非対応のメンバ

    /// <summary>
    /// 合計オブジェクト数
    /// </summary>
    [IgnoreMember()]
    public long TotalObjectCount => this.Models.Select(x => x.TotalObjectCount).Sum();

    /// <summary>
    /// 合計ファイルサイズ
    /// </summary>
    [IgnoreMember()]
    public long TotalFileSize => this.Models.Select(x => x.TotalFileSize).Sum();

    /// <summary>
    /// ステータス
    /// </summary>
    [IgnoreMember()]
    public BackupHistoryStatus Status
    {
        get
        {
            // This is left as a lazy query, so each Any below walks Models again.
            var statuses = this.Models.Select(x => x.Status);

            // The checks run in a fixed priority, so one Pausing item outranks any number of
            // Running or Incompleted items; for example, statuses {Running, Pausing, Completed}
            // give Pausing.
            if (statuses.Any(x => x == BackupHistoryStatus.Pausing))
            {
                return BackupHistoryStatus.Pausing;
            }

            if (statuses.Any(x => x == BackupHistoryStatus.Paused))
            {
                return BackupHistoryStatus.Paused;
            }

            if (statuses.Any(x => x == BackupHistoryStatus.Preparationing))
            {
                return BackupHistoryStatus.Preparationing;
            }

            if (statuses.Any(x => x == BackupHistoryStatus.Running))
            {
                return BackupHistoryStatus.Running;
            }

            if (statuses.Any(x => x == BackupHistoryStatus.Waiting))
            {
                return BackupHistoryStatus.Waiting;
            }

            if (statuses.Any(x => x == BackupHistoryStatus.NotExecute))
            {
                return BackupHistoryStatus.NotExecute;
            }

            if (statuses.Any(x => x == BackupHistoryStatus.Incompleted))
            {
                return BackupHistoryStatus.Incompleted;
            }

            // This is reached when every item is Completed or has a status not checked above, and
            // also when Models is empty.
            return BackupHistoryStatus.Completed;
        }
    }

    /// <summary>
    /// When the items disagree, a Cancelled item makes the whole run Cancelled, otherwise MoreThan2Error.
    /// When all agree, that shared value is used. With no items, FirstOrDefault gives the enum's
    /// default value.
    /// </summary>
    [IgnoreMember()]
    public BackupHistoryErrorStatus ErrorStatus =>
        this.Models.Select(x => x.ErrorStatus).Distinct().Count() > 1
        ? (this.Models.Any(x => x.ErrorStatus == BackupHistoryErrorStatus.Cancelled) ? BackupHistoryErrorStatus.Cancelled : BackupHistoryErrorStatus.MoreThan2Error)
        : this.Models.Select(x => x.ErrorStatus).Distinct().FirstOrDefault();

    #endregion

    /// <summary>
    /// コピーメソッド
    /// </summary>
    /// <param name="from">コピー元</param>
    /// <exception cref="InvalidCastException">型チェックで失敗</exception>
    public void Copy(object from)
    {
        // A null argument also fails this pattern and so throws InvalidCastException.
        if (from is not AutoBackupHistoryModel src)
        {
            throw new InvalidCastException();
        }
        this.Copy(src);
    }

    /// <summary>
    /// コピーメソッド
    /// </summary>
    /// <param name="from">コピー元</param>
    public void Copy(AutoBackupHistoryModel from)
    {
        this.ExecVersion = from.ExecVersion;
        this.GroupId = from.GroupId;
        this.BeginTime = from.BeginTime;
        this.EndTime = from.EndTime;
        this.ExecMode = from.ExecMode;
        // Each item is deep-copied through its own Copy and added after whatever this.Models
        // already holds; the list is not cleared first.
        foreach (var m in from.Models)
        {
            var model = new AutoBackupIndividualHistoryModel();
            model.Copy(m);
            this.Models.Add(model);
        }
    }
}
