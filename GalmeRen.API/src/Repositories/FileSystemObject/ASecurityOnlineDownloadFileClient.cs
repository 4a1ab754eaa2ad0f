/*
 * Downloads one file from the server into memory or onto disk. DownloadAsync stores the file id,
 * target path, image size and range choice in instance fields. It then calls SendAsync with
 * ResponseBodyReaderMethod as the body reader. Subclasses build the URL from fileId, so fileId
 * must be set before the request goes out. These fields hold only the latest call's values, and
 * the reader reads them back when the response arrives.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace GalmeRen.API.Repositories.FileSystemObject
{
    /// <summary>
    /// 作成したクラスのREST API呼び出しの前処理、API呼び出し、レスポンスで返ってきたStatusCodeによって処理振り分け、
    /// REST API呼び出しの後処理
    /// </summary>
    public abstract class ASecurityOnlineDownloadFileClient : ApiClientBase
    {
        /// <summary>
        /// Buffer size in bytes used when copying the response stream into the target file.
        /// </summary>
        private const int BUFF_SIZE_DOWNLOAD = 4096;

        /// <summary>
        /// Holds the body of a thumbnail or ranged download; set to null at the start of each such
        /// read.
        /// </summary>
        public byte[] byteImage { get; set; }

        public MemoryStream memoryStream { get; set; }

        /// <summary>
        /// Forwarded to SendAsync and on to the body reader; it stays None, so the download cannot
        /// be cancelled, unless a caller sets it before DownloadAsync.
        /// </summary>
        public CancellationToken CancelToken { get; set; } = CancellationToken.None;

        protected string fileId;
        private string targetFilePath;
        private ImageSize imageSize;
        private bool isPartialFileDownload;

        public ASecurityOnlineDownloadFileClient(InternetProtocolType internetProtocolType)
            : base(internetProtocolType)
        { }

        /// <summary>
        /// A range adds two headers holding the offset and length as decimal text, e.g. (1024, 512)
        /// sends "1024" and "512", and switches the reader to in-memory mode; with no range, no
        /// extra headers are sent.
        /// </summary>
        public async Task<EmptyBodyResponseModel> DownloadAsync(CommonInjectionModel injectionModel, string fileId, string targetFilePath, IDownloadRestoreFileRequestModel requestModel, (long offset, long length)? partialDownload = null)
        {
            this.fileId = fileId;
            this.targetFilePath = targetFilePath;
            imageSize = requestModel.ImageSize;

            Dictionary<string, string> additionalHeader = null;

            if (partialDownload is not null)
            {
                var (offset, length) = partialDownload.Value;
                additionalHeader = new Dictionary<string, string> { { ApiConstFactory.Const.HEADER_X_FBS_FILE_OFFSET, offset.ToString() }, { ApiConstFactory.Const.HEADER_X_FBS_AUTO_FILEPART_SIZE, length.ToString() } };
                isPartialFileDownload = true;
            }
            else
            {
                isPartialFileDownload = false;
            }

            var res = await SendAsync<EmptyBodyResponseModel>(HttpMethod.Get, null, injectionModel, requestModel.GetDictionary(), additionalHeader, 0, 120, ResponseBodyReaderMethod, CancelToken);

            return res;
        }

        /// <summary>
        /// SendAsync calls this with the response. Only a 200 response is read; any other status
        /// leaves byteImage, memoryStream and the target file untouched.
        /// </summary>
        public async Task ResponseBodyReaderMethod(HttpResponseMessage response, CancellationToken cancelToken)
        {
            if (response.StatusCode == HttpStatusCode.OK)
            {
                try
                {
                    // Thumbnails and ranged parts stay in memory; every other image size is
                    // written to targetFilePath.
                    if (imageSize == ImageSize.Thumb || isPartialFileDownload)
                    {
                        // Both are cleared before the read, so if it throws, callers see null
                        // rather than the previous download's data.
                        byteImage = null;
                        memoryStream = null;
                        byteImage = await response.Content.ReadAsByteArrayAsync(cancelToken);
                        if (byteImage is not null)
                        {
                            memoryStream = new System.IO.MemoryStream(byteImage);
                        }
                    }
                    else
                    {
                        // ディレクトリ生成はここでしか行わない前提なので、
                        // ファイルの書き込みに失敗したり中断されたときなどのエラー処理時のディレクトリ削除は行わない。
                        Directory.CreateDirectory(Path.GetDirectoryName(targetFilePath));

                        // サーバー上のファイルが最新であっても、
                        // 常にファイルのダウンロードを行い、クライアントPC内のファイルを上書きする。

                        // 上書きできるファイルに属性を書き換え
                        if (File.Exists(targetFilePath))
                        {
                            // Clears attributes such as read-only so that FileMode.Create below
                            // can truncate and overwrite the file.
                            File.SetAttributes(targetFilePath, FileAttributes.Normal);
                        }

                        using (var content = response.Content)
                        using (var stream = await content.ReadAsStreamAsync(cancelToken))
                        using (var fileStream = new FileStream(targetFilePath, FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                        {
                            // FileShare.None keeps other readers and writers out of the file until
                            // this copy finishes or fails.
                            await stream.CopyToAsync(fileStream, BUFF_SIZE_DOWNLOAD, cancelToken);
                        }
                    }
                }
                catch
                {
                    try
                    {
                        // On any failure while writing to disk, including cancellation, this removes
                        // the partly written file. Delete errors are swallowed so the original
                        // exception is the one rethrown.
                        if (!(imageSize == ImageSize.Thumb || isPartialFileDownload))
                        {
                            File.Delete(targetFilePath);
                        }
                    }
                    catch
                    {
                        // ファイル削除失敗はスルー
                    }

                    // After the cleanup attempt, the original exception is rethrown with its stack
                    // trace intact.
                    throw;
                }
            }
            else
            {
            }
        }
    }
}
