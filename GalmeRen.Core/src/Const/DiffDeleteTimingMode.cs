namespace GalmeRen.Core.Const
{
    /// <summary>
    /// 差分比較での差分削除するタイミングを指す値。
    /// </summary>
    public enum DiffDeleteTimingMode
    {
        /// <summary>
        /// 週に1回
        /// </summary>
        Weekly,
        /// <summary>
        /// 月に1回
        /// </summary>
        Monthly,
    }
}
