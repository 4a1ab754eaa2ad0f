/*
 * Uploads one chunk of a file as a multipart/form-data POST to "/service/fbs/folder/" plus a
 * target folder ID and "/upload". PostAsync stores the ID for _UrlPath, then adds the chunk as a
 * file part and a trailing empty part. The offset and the caller's total file size go in custom
 * headers, and the timeout and cancellation token are passed to SendAsync.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Upload;
using System.Net.Http.Headers;

namespace GalmeRen.API.Repositories.Upload
{
    public class FileUploadRepository : IRepository<FileUploadClient>
    {
        public FileUploadClient GetClient(InternetProtocolType internetProtocol) => new FileUploadClient(internetProtocol);
    }

    public class FileUploadClient : ApiClientBase
    {
        // アップロード用のパス
        protected internal override string _UrlPath { get => "/service/fbs/folder/" + _fileId + "/upload"; }

        #region 利用したい項目を生やす

        /// <summary>
        /// Holds the upLoadTargetFolderId from the latest PostAsync call; e.g. "f1" gives
        /// "/service/fbs/folder/f1/upload".
        /// </summary>
        internal string _fileId { get; set; }

        #endregion

        public FileUploadClient(InternetProtocolType internetProtocolType) : base(internetProtocolType) { }

        public async Task<FileUploadResponseModel?> PostAsync(CommonInjectionModel? injectionModel, FileUploadRequestModel requestModel, string upLoadTargetFolderId, byte[] buffer, long offset, long fileSize, int timeout, CancellationToken? ct = null)
        {
            _fileId = upLoadTargetFolderId;

            var constant = ApiConstFactory.Const;

            var content = new MultipartContent("form-data", constant.BOUNDARY); ;

            // The whole array is sent, so buffer must hold exactly this chunk.
            var byteArrayContent = new ByteArrayContent(buffer);
            byteArrayContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
            {
                Name = "upload_file",
                FileName = requestModel.FileName,
            };
            byteArrayContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            byteArrayContent.Headers.Add("Content-Transfer-Encoding", "binary");
            byteArrayContent.Headers.Add("Content-Length", buffer.Length.ToString());

            content.Add(byteArrayContent);

            // This part has an empty name and an empty value; it closes the form and adds no body
            // bytes.
            var emptySc = new KeyValueContent(string.Empty, string.Empty);
            content.Add(emptySc);

            //拡張ヘッダを追加
            var additionalHeaders = new Dictionary<string, string>();
            additionalHeaders.Add(constant.HEADER_X_FBS_FILE_OFFSET, offset.ToString());
            // Unlike the auto-backup upload, the size comes from the fileSize argument rather than
            // from a FileInfo.
            additionalHeaders.Add(constant.HEADER_X_FBS_FILE_SIZE, fileSize.ToString());


            //アップロード用HTTPリクエスト送信
            return await SendAsync<FileUploadResponseModel>(HttpMethod.Post, content, injectionModel, additionalHeader: additionalHeaders, timeout: timeout, ct: ct);

        }
    }
}
