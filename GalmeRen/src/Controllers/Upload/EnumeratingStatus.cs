namespace GalmeRen.Controllers.Upload
{
    /// <summary>
    /// 列挙状態
    /// </summary>
    public enum EnumeratingStatus
    {
        /// <summary>
        /// 列挙中
        /// </summary>
        Enumerating = 0,

        /// <summary>
        /// 列挙完了
        /// </summary>
        EnumerateCompleted,
    }
}
