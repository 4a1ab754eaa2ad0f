/*
 * Points the shared download flow at regular files: the URL is the file path, then the id stored
 * by DownloadAsync, then /download.
 */
using GalmeRen.API.Const;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 作成したクラスのREST API呼び出しの前処理、API呼び出し、レスポンスで返ってきたStatusCodeによって処理振り分け、
    /// REST API呼び出しの後処理
    /// </summary>
    public class DownloadFileClient : ASecurityOnlineDownloadFileClient
    {
        protected internal override string _UrlPath { get => "/service/fbs/file/" + fileId + "/download"; }

        public DownloadFileClient(InternetProtocolType internetProtocolType)
            : base(internetProtocolType)
        { }
    }
}
