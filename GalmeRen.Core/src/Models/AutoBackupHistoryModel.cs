using System;
using System.Collections.Generic;
using GalmeRen.Core.Const;
using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// One run. A missing key keeps its default, so times stay at MinValue and the mode stays
    /// NormalExec.
    /// </summary>
    [MessagePackObject]
    public class AutoBackupHistoryModel
    {
        /// <summary>
        /// メモリにある本モデルのバージョン
        /// </summary>
        [Key("ExecVersion")]
        public int ExecVersion { get; set; }

        /// <summary>
        /// 実行中の自動バックアップのグループID
        /// </summary>
        [Key("GroupId")]
        public Guid GroupId { get; set; }

        /// <summary>
        /// バックアップ開始時間
        /// </summary>
        [Key("BeginTime")]
        public System.DateTime BeginTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// バックアップ終了時間
        /// </summary>
        [Key("EndTime")]
        public System.DateTime EndTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// バックアップ処理中のモード(強制実行とか)
        /// </summary>
        [Key("ExecMode")]
        public AutoBackupExecMode ExecMode { get; set; } = AutoBackupExecMode.NormalExec;

        /// <summary>
        /// 履歴情報の一覧
        /// </summary>
        [Key("AutoBackupIndividualHistoryModels")]
        public IList<AutoBackupIndividualHistoryModel> Models { get; set; } = new List<AutoBackupIndividualHistoryModel>();
    }
}
