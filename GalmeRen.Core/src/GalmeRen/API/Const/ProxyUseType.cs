namespace GalmeRen.API.Const
{
    /// <summary>
    /// プロキシの使用タイプ
    /// </summary>
    public enum ProxyUseType
    {
        /// <summary>
        /// OSの設定のプロキシを利用
        /// </summary>
        OSDefine,

        /// <summary>
        /// プロキシは利用なし
        /// </summary>
        NoProxy,
        /// <summary>
        /// プロキシの手動設定
        /// </summary>
        ManualProxy
    }
}
