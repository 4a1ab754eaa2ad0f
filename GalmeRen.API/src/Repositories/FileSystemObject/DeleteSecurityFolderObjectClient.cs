/*
 * Deletes files from the security backup area. It uses the same file_id[] form body and POST as
 * the regular delete client, but sends them to the securitybackup delete path.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 作成したクラスのREST API呼び出しの前処理、API呼び出し、レスポンスで返ってきたStatusCodeによって処理振り分け、
    /// REST API呼び出しの後処理
    /// </summary>
    public class DeleteSecurityFolderObjectClient : ApiClientBase, IDeleteObjectClient
    {
        /// <summary>
        /// Fixed path, so no per-call state has to be set before sending.
        /// </summary>
        protected internal override string _UrlPath { get; } = "/service/fbs/securitybackup/file/delete";

        public HttpStatusCode StatusCode { get; set; }

        public DeleteSecurityFolderObjectClient(InternetProtocolType internetProtocolType)
            : base(internetProtocolType)
        {
        }

        /// <summary>
        /// With a single id the body is "file_id[]=" followed by the id, with no trailing
        /// separator.
        /// </summary>
        public async Task<EmptyBodyResponseModel> PostAsync(CommonInjectionModel injectionModel, string objectId)
        {
            var content = new StringContent("file_id[]=" + objectId, Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);
            var responseModel = await SendAsync<EmptyBodyResponseModel>(HttpMethod.Post, content, injectionModel);

            return responseModel;
        }
        /// <summary>
        /// Each id adds "file_id[]=&lt;id&gt;&amp;", e.g. ["x", "y"] gives
        /// "file_id[]=x&amp;file_id[]=y&amp;"; an empty list posts an empty body.
        /// </summary>
        public async Task<EmptyBodyResponseModel> PostAsync(CommonInjectionModel injectionModel, List<string> objectIds)
        {
            string fileIds = "";
            foreach (var objectId in objectIds)
            {
                fileIds += "file_id[]=" + objectId + "&";
            }
            var content = new StringContent(fileIds, Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);

            var responseModel = await SendAsync<EmptyBodyResponseModel>(HttpMethod.Post, content, injectionModel);

            return responseModel;
        }
    }
}
