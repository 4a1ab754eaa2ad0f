namespace GalmeRen.Core.Const
{
    /// <summary>
    /// 自動バックアップの実行タイミングを指す値。
    /// </summary>
    public enum AutoBackupTiming
    {
        /// <summary>
        /// 実行しない
        /// </summary>
        NoExec,
        /// <summary>
        /// 警告が出たら実行
        /// </summary>
        ExecOnWarning,
        /// <summary>
        /// 警告が出て実行可能ならすぐに実行
        /// </summary>
        ExecOnLogoff
    }
}
