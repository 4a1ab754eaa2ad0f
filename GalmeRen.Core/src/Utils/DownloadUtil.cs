/*
 * Downloads a file in byte ranges through the client into a local file, asking for at most
 * maxBuffSize bytes per request and appending each chunk in order. Each request goes through
 * ExecuteApiWithRetryAsync and is waited on synchronously, and the chunk is read from the client's
 * byteImage afterwards. With a known size, the loop stops when the remaining count reaches 0; with
 * the default long.MaxValue, it stops at the first chunk shorter than requested. Any failure
 * deletes the partial file and rethrows.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Repositories.FileSystemObject;


namespace GalmeRen.Core.Utils
{
    public static class DownloadUtil
    {
        /// <summary>
        ///     分割DLメソッド
        /// </summary>
        /// <param name="downloadClient">
        ///     ダウンロード用クライアントインスタンス
        /// </param>
        /// <param name="injectionModel">
        ///     共通インジェクションモデル
        /// </param>
        /// <param name="model">
        ///     ダウンロードデータ取得モデル
        /// </param>
        /// <param name="fileId">
        ///     ファイルのアイテムID
        /// </param>
        /// <param name="downloadFilePath">
        ///      ダウンロード先ファイルフルパス
        /// </param>
        /// <param name="maxBuffSize">
        ///     最大バッファサイズ
        /// </param>
        /// <param name="orgFileSize">
        ///     ダウンロード対象ファイル
        ///     設定した値分だけダウンロードする
        ///     デフォルトパラメータは最大サイズ
        /// </param>
        public static void DownloadPartially(
            this ASecurityOnlineDownloadFileClient downloadClient,
            CommonInjectionModel injectionModel,
            IDownloadRestoreFileRequestModel model,
            string fileId,
            string downloadFilePath,
            long maxBuffSize,
            long orgFileSize = long.MaxValue)
        {
            long totalDownloadFileSize = orgFileSize;
            if (!(maxBuffSize > 0)) throw new ArgumentException("バッファサイズが指定されていない");
            if (totalDownloadFileSize < 0) throw new ArgumentException("ファイルサイズが不正");

            #region ファイル存在チェック
            /*存在しない場合、作成する*/
            var fileDir = Path.GetDirectoryName(downloadFilePath);

            Directory.CreateDirectory(fileDir!);

            // The read-only attribute is cleared first because File.Delete refuses read-only
            // files.
            if (File.Exists(downloadFilePath))
            {
                File.SetAttributes(downloadFilePath, FileAttributes.Normal);
                File.Delete(downloadFilePath);
            }
            #endregion

            #region ダウンロード処理
            long offset = 0;
            long readBuffSize = 0;
            try
            {
                using (var writeStream = new FileStream(downloadFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    // Example with orgFileSize 2500 and maxBuffSize 1000: requests (0,1000),
                    // (1000,1000) and (2000,500), after which the remaining count is 0 and the
                    // check below breaks.
                    while (totalDownloadFileSize >= 0)
                    {
                        if (totalDownloadFileSize == 0)
                        {
                            // Reaching 0 from a real size ends the loop. An orgFileSize of 0
                            // instead asks for one full maxBuffSize chunk, after which the count
                            // goes negative or the short-read check ends the loop.
                            if (orgFileSize > 0 && orgFileSize != long.MaxValue) break;
                            readBuffSize = maxBuffSize;
                        }
                        else
                        {
                            // An unknown size stays long.MaxValue, so every request asks for
                            // maxBuffSize.
                            readBuffSize = Math.Min(totalDownloadFileSize, maxBuffSize);
                        }

                        // The lambda captures offset and readBuffSize as variables, so each retry
                        // of this chunk reads the current range, which does not change while Wait
                        // blocks.
                        Task execTask = CommonUtil.ExecuteApiWithRetryAsync(
                            async () =>
                            {
                                /*ダウンロード実行*/
                                await downloadClient.DownloadAsync(
                                    injectionModel,
                                    fileId,
                                    downloadFilePath,
                                    model,
                                    (offset, readBuffSize)
                                    );
                            },
                            token: downloadClient.CancelToken
                        );

                        try
                        {
                            execTask.Wait();
                        }
                        catch (AggregateException ex)
                        {
                            // Unwraps the first inner exception so callers see the
                            // ApiErrorException or OperationCanceledException itself instead of an
                            // AggregateException.
                            throw ex.InnerExceptions[0];
                        }

                        // The length of byteImage after the call is taken as the number of bytes
                        // received for this range.
                        long bufLength = downloadClient.byteImage.Length;
                        if (bufLength > 0)
                        {
                            writeStream.Write(downloadClient.byteImage);
                            offset += bufLength;
                            // long.MaxValue marks an unknown size and is never decremented.
                            if (totalDownloadFileSize != long.MaxValue)
                                totalDownloadFileSize -= bufLength;
                        }
                        // A chunk shorter than requested ends the download. When an unknown size
                        // is an exact multiple of maxBuffSize, the last request yields 0 bytes and
                        // stops here.
                        if (readBuffSize > bufLength)
                        {
                            break;
                        }

                        /*キャンセル操作*/
                        if (downloadClient.CancelToken.IsCancellationRequested) throw new OperationCanceledException();

                        /*メモリチェック*/
                        CommonUtil.MemoryCheckAndGcCollect();
                    }
                }
            }
            catch
            {
                try
                {
                    // Delete errors are ignored so that the original exception is the one rethrown
                    // below.
                    File.Delete(downloadFilePath);
                }
                catch { }

                throw;
            }
            finally
            {
                // Runs on both success and failure, after the file stream has been closed.
                CommonUtil.MemoryCheckAndGcCollect();
            }
            #endregion
        }
    }

}
