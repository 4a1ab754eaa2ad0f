/*
 * Uploads one chunk of a file for an auto-backup run as a multipart/form-data POST to a path that
 * embeds the parent folder ID. PostAsync first stores that ID for _UrlPath. It then adds text
 * parts for the relative path, the access and modify times and a hidden flag, followed by the
 * chunk bytes as a file part and a trailing empty part. The offset, the whole file's size and the
 * backup ID go in custom headers, and the caller's timeout is passed through.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Upload;
using System.Net.Http.Headers;

namespace GalmeRen.API.Repositories.Upload
{
    public class AutoBackupFileUploadRepository : IRepository<AutoBackupFileUploadClient>
    {
        public AutoBackupFileUploadClient GetClient(InternetProtocolType internetProtocol) => new AutoBackupFileUploadClient(internetProtocol);
    }

    public class AutoBackupFileUploadClient : ApiClientBase
    {
        /// <summary>
        /// Empty until PostAsync sets it, which gives "/service/fbs/autobackup//upload".
        /// </summary>
        internal string _parentFolderId = "";
        protected internal override string _UrlPath { get => "/service/fbs/autobackup/" + _parentFolderId + "/upload"; }

        public AutoBackupFileUploadClient(InternetProtocolType internetProtocolType) : base(internetProtocolType) { }

        public async Task<AutoBackupFileUploadResponseModel?> PostAsync(CommonInjectionModel? injectionModel, AutoBackupFileUploadRequestModel requestModel, FileInfo fileInfo, byte[] buffer, long offset, int timeout)
        {
            _parentFolderId = requestModel.ParentFolderId;

            var constant = ApiConstFactory.Const;

            // The boundary is a fixed constant, so every body from this client uses the same
            // separator.
            var content = new MultipartContent("form-data", constant.BOUNDARY); ;

            var fileRelativePathSc = new KeyValueContent("file_relative_path", requestModel.RelativeFilePath);
            content.Add(fileRelativePathSc);

            var atimeSc = new KeyValueContent("atime", requestModel.LastAccessUnixTime.ToString());
            content.Add(atimeSc);

            var mtimeSc = new KeyValueContent("mtime", requestModel.LastUpdateUnixTime.ToString());
            content.Add(mtimeSc);

            // Sent as "1" or "0".
            int hiddenFlg = requestModel.IsHidden ? 1 : 0;
            var hiddenSc = new KeyValueContent("hidden_flg", hiddenFlg.ToString());
            content.Add(hiddenSc);

            // ByteArrayContent sends the whole array, so buffer must hold exactly the chunk to
            // upload; e.g. a 1,048,576-byte array gives a Content-Length of "1048576".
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
            // The size header is the whole local file's length from fileInfo, not the buffer
            // length, while offset is sent as given.
            additionalHeaders.Add(constant.HEADER_X_FBS_FILE_SIZE, fileInfo.Length.ToString());
            additionalHeaders.Add(constant.HEADER_X_FBS_AUTO_BACKUP_ID, requestModel.AutoBackupId);


            //アップロード用HTTPリクエスト送信
            return await SendAsync<AutoBackupFileUploadResponseModel>(HttpMethod.Post, content, injectionModel, additionalHeader: additionalHeaders, timeout: timeout);


        }
    }

}
