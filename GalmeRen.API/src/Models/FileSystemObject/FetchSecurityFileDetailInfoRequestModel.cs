namespace GalmeRen.API.Models.FileSystemObject
{
    /// <summary>
    /// 変更中のファイルとかの情報を取得するParams
    /// </summary>
    /// <remarks>
    /// 注: Secutirtyなのはドキュメント通りです。たぶんID系です。
    /// </remarks>
    public class FetchSecurityFileDetailInfoRequestModel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public FetchSecurityFileDetailInfoRequestModel()
        {
        }
    }
}
