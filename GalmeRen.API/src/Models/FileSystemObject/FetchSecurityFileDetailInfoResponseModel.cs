using System;
using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject
{
    /// <summary>
    /// 指定したデータの詳細情報を返す
    /// </summary>
    /// <remarks>
    /// 注: Secutirtyなのはドキュメント通りです。たぶんID系です。
    /// </remarks>
    [Serializable]
    [XmlRoot("response")]
    public record FetchSecurityFileDetailInfoResponseModel : IHttpResponseHeaders
    {
        /// <summary>
        /// レスポンスの詳細情報を返す
        /// </summary>
        /// <remarks>
        /// 注: Secutirtyなのはドキュメント通りです。たぶんID系です。
        /// </remarks>
        [XmlElement("file")]
        public FileSecurityFileDetailInfoResponseInnerModel ObjectInfo { get; set; }

        /// <summary>
        /// 返るはずだけど使われないレスポンスヘッダー
        /// </summary>
        [XmlIgnore]
        public HttpResponseHeaders ResponseHeaders { get; set; }
    }
}
