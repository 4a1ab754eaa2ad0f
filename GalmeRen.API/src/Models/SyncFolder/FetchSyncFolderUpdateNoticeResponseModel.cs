using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.SyncFolder
{
    /// <summary>
    ///     更新通知内容取得コマンドのレスポンスモデルです。
    /// </summary>
    [Serializable]
    [XmlRoot("response")]
    public record FetchSyncFolderUpdateNoticeResponseModel
        : IHttpResponseHeaders
    {
        /// <summary>
        ///     レスポンスヘッダを設定、または取得します。
        /// </summary>
        [XmlIgnore]
        public HttpResponseHeaders? ResponseHeaders { get; set; }

        /// <summary>
        ///     フォルダ情報(新しい更新通知の情報)を設定、または取得します。
        /// </summary>
        [XmlArray("folders")]
        [XmlArrayItem("folder", typeof(SyncFolderUpdateNoticeInfo))]
        public List<SyncFolderUpdateNoticeInfo>? FoldersList { get; set; }
    }
}
