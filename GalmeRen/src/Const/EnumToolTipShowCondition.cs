namespace GalmeRen.Const
{
    /// <summary>
    /// ツールチップの表示条件
    /// </summary>
    public enum EnumToolTipShowCondition
    {
        /// <summary>
        /// 表示しない
        /// </summary>
        None = 0,

        /// <summary>
        /// 常に表示
        /// </summary>
        Always,

        /// <summary>
        /// はみ出した時に表示
        /// </summary>
        Overflow,
    }
}
