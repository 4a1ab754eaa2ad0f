using System.Net.Http.Headers;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.SyncFolder
{
    /// <summary>
    ///     フォルダ新規作成コマンドのレスポンスモデルです。
    /// </summary>
    [Serializable]
    [XmlRoot("response")]
    public record FetchSyncFolderNewCreateResponseModel
        : IHttpResponseHeaders
    {
        /// <summary>
        ///     レスポンスヘッダを設定、または取得します。
        /// </summary>
        [XmlIgnore]
        public HttpResponseHeaders? ResponseHeaders { get; set; }

        /// <summary>
        ///     ファイル情報のオブジェクトを設定、または取得します。
        /// </summary>
        [XmlElement("file")]
        public FileInfo? File { get; set; }
    }
}
