namespace GalmeRen.Core.Const
{
    /// <summary>
    /// バックアップを実行しているモードの値。
    /// </summary>
    public enum AutoBackupExecMode
    {
        /// <summary>
        /// 通常実行
        /// </summary>
        NormalExec,
        /// <summary>
        /// 強制実行
        /// </summary>
        ForceExec,
    }
}
