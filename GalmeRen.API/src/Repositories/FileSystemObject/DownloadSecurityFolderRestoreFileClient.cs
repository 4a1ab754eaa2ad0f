/*
 * Points the shared download flow at the securitybackup area; for file id "7" the path is
 * "/service/fbs/securitybackup/7/download".
 */
using GalmeRen.API.Const;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 作成したクラスのREST API呼び出しの前処理、API呼び出し、レスポンスで返ってきたStatusCodeによって処理振り分け、
    /// REST API呼び出しの後処理
    /// </summary>
    public class DownloadSecurityFolderRestoreFileClient : ASecurityOnlineDownloadFileClient
    {
        protected internal override string _UrlPath { get => "/service/fbs/securitybackup/" + fileId + "/download"; }

        public DownloadSecurityFolderRestoreFileClient(InternetProtocolType internetProtocolType)
            : base(internetProtocolType)
        { }
    }
}
