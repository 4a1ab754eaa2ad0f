/*
 * Renames a file on the server with a PUT to the file path plus its id, sending the new name as a
 * form field.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 作成したクラスのREST API呼び出しの前処理、API呼び出し、レスポンスで返ってきたStatusCodeによって処理振り分け、
    /// REST API呼び出しの後処理
    /// </summary>
    public class ChangeNameClient : ApiClientBase
    {
        /// <summary>
        /// This reads _objectId each time it is accessed, so PutAsync sets the field before
        /// SendAsync builds the request.
        /// </summary>
        protected internal override string _UrlPath { get => "/service/fbs/file/" + _objectId; }

        internal string _objectId { get; set; }

        public ChangeNameClient(InternetProtocolType internetProtocolType)
            : base(internetProtocolType)
        { }

        public async Task<EmptyBodyResponseModel> PutAsync(CommonInjectionModel injectionModel, string objectId, ChangeNameRequestModel queryParams
            , CancellationToken? cancelToken)
        {
            _objectId = objectId;
            // The name is appended as given, e.g. FileName "a.txt" produces the body
            // "file_name=a.txt".
            var content = new StringContent("file_name=" + queryParams.FileName, Encoding.UTF8, ApiConstFactory.Const.CONTENT_TYPE_URLENCODED);

            var responseModel = await SendAsync<EmptyBodyResponseModel>(HttpMethod.Put, content, injectionModel
                , null, null, 0, 0, null, cancelToken);

            return responseModel;
        }
    }
}
