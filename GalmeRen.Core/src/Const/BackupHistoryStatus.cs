namespace GalmeRen.Core.Const
{
    /// <summary>
    /// バックアップの履歴の状態を指す値。
    /// </summary>
    public enum BackupHistoryStatus
    {
        /// <summary>
        /// 実行完了
        /// </summary>
        Completed,

        /// <summary>
        /// 未実行ファイル数が多く詳細を記録できない
        /// </summary>
        NotExecutedCompressed,

        /// <summary>
        /// 実行完了したが結果表示できない
        /// </summary>
        CompletedButError,

        /// <summary>
        /// 実行されなかったが結果表示できない
        /// </summary>
        NotExecutedButError,

        /// <summary>
        /// 前回と差分がないため未実行
        /// </summary>
        NoDifference,

        /// <summary>
        /// キャンセル
        /// </summary>
        Cancelled,

        /// <summary>
        /// エラー
        /// </summary>
        Error,
    }
}
