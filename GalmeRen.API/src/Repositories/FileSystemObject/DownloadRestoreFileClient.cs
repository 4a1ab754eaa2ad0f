/*
 * Points the shared download flow at the autobackup area, with the id stored by DownloadAsync
 * placed between autobackup/ and /download.
 */
using GalmeRen.API.Const;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 作成したクラスのREST API呼び出しの前処理、API呼び出し、レスポンスで返ってきたStatusCodeによって処理振り分け、
    /// REST API呼び出しの後処理
    /// </summary>
    public class DownloadRestoreFileClient : ASecurityOnlineDownloadFileClient
    {
        protected internal override string _UrlPath { get => "/service/fbs/autobackup/" + fileId + "/download"; }

        public DownloadRestoreFileClient(InternetProtocolType internetProtocolType)
            : base(internetProtocolType)
        { }
    }
}
