/*
 * Writes and reads the per-source restore CSV log. RestoreLogWriter emits the opening header
 * lines, the closing header lines and one CSV line per failed file, capped at MAX_OUTPUT_ERR_CNT;
 * errors also go to the application log. RewriteHeader later rebuilds the file in place, replacing
 * the end time and status lines and possibly prepending an over-cap or not-done line.
 * RestoreLogReader parses the same format: it collects bracketed header lines up to the ID07
 * header, then reads failure lines from that point. Both classes take their format strings and
 * header prefixes from RestoreCsvLogConst.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using System.Diagnostics;
using System.IO;
using System.Text;
using GalmeRen.API.Models.FileSystemObject;
using System.Text.RegularExpressions;

namespace GalmeRen.Core.Repositories
{
    public class RestoreLogWriter : RestoreCsvLogConst
    {
        /// <summary>
        /// Shared output; every write to it happens inside lock(writer) so header blocks and
        /// failure lines from several threads do not interleave, and each block is flushed before
        /// the lock is released.
        /// </summary>
        private readonly TextWriter writer;
        /// <summary>
        /// Number of failure lines written so far. WriteErrorLog stops writing at MAX_OUTPUT_ERR_CNT,
        /// and this goes one past that cap only when a failure line is dropped.
        /// </summary>
        private int errCnt;
        /// <summary>
        /// Path of the log file; only RewriteHeader uses it, to move the file aside and recreate it
        /// at the same path.
        /// </summary>
        private readonly string errCsvlogPath;
        /// <summary>
        /// Set only by WriteHeader_5_6_7; when still false, RewriteHeader prepends the not-done
        /// line.
        /// </summary>
        private bool headerWritten;
        /// <summary>
        /// When true, error statuses written by this writer get the user-retry suffix.
        /// </summary>
        private readonly bool isUserRetry;

        /// <summary>
        /// テストコードから使います
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="errCsvlogPath"></param>
        /// <param name="isUserRetry"></param>
        public RestoreLogWriter(TextWriter writer, string errCsvlogPath, bool isUserRetry)
        {
            errCnt = 0;
            this.writer = writer;
            this.errCsvlogPath = errCsvlogPath;
            headerWritten = false;
            this.isUserRetry = isUserRetry;
        }

        /// <summary>
        /// 各復元元の復元処理開始前に使用し、ヘッダーログを出力します。
        /// </summary>
        /// <param name="beginDateTime"></param>
        /// <param name="endDateTime"></param>
        /// <param name="restoreSrcFolder"></param>
        /// <param name="restoreDestFolder"></param>
        /// <param name="objectId"></param>
        /// <param name="targetDate"></param>
        public void WriteHeader_1_2_3_4(DateTime beginDateTime, DateTime endDateTime, string restoreSrcFolder, string restoreDestFolder, string objectId, string targetDate)
        {
            // The four opening header lines are written under one lock and flushed together, so
            // they stay contiguous.
            lock (writer)
            {
                writer.WriteLine(string.Format(HEADER_ID01, beginDateTime));
                writer.WriteLine(string.Format(HEADER_ID02, endDateTime));
                writer.WriteLine(string.Format(HEADER_ID03, restoreSrcFolder));
                writer.WriteLine(string.Format(HEADER_ID03_1, objectId));
                writer.WriteLine(string.Format(HEADER_ID03_2, targetDate));
                writer.WriteLine(string.Format(HEADER_ID04, restoreDestFolder));
                writer.Flush();
            }
        }

        /// <summary>
        /// 各復元元の復元処理終了時にヘッダーログを出力します。
        /// </summary>
        /// <param name="totalFileCnt"></param>
        /// <param name="resultStatus"></param>
        public void WriteHeader_5_6_7(string totalFileCnt, RestoreResultStatus resultStatus)
        {
            lock (writer)
            {
                // totalFileCnt is already a string, so ToString returns it unchanged.
                writer.WriteLine(string.Format(HEADER_ID05, totalFileCnt.ToString()));
                writer.WriteLine(string.Format(HEADER_ID06, GetRestoreResultStatusStr(resultStatus, isUserRetry)));
                writer.WriteLine(HEADER_ID07);
                writer.Flush();
                // Recorded inside the lock so RewriteHeader can tell whether the closing header
                // ever reached the file.
                headerWritten = true;
            }
        }

        /// <summary>
        /// 終端日時や終了ステータスなどが変わった際に、ファイルに最終的なヘッダーを書き込むために使用されます。
        /// 既存のログファイルを元のファイル名に .1 などを付加して移動し、終了日時や終了ステータスは必要に応じて差し替えて出力します。
        /// ログのファイルパスが変更になった場合は再度ヘッダーログを出力します。
        /// </summary>
        /// <param name="endDateTime"></param>
        /// <param name="resultStatus"></param>
        /// <param name="hasNotDoneFiles"></param>
        public void RewriteHeader(DateTime endDateTime, RestoreResultStatus resultStatus, bool hasNotDoneFiles)
        {
            // Stays empty if the loop below never runs; the finally block relies on that.
            string tmpFile = string.Empty;
            bool rewritten = false;
            try
            {
                int i = 0;
                do
                {
                    // Picks the first unused numbered name: if "<path>.1" and "<path>.2" exist,
                    // the loop stops at "<path>.3".
                    tmpFile = errCsvlogPath + "." + ++i;
                } while (File.Exists(tmpFile));

                // The original is moved away so a fresh file can be written at the same path while
                // the old content is read from the moved copy; if the move throws, the catch
                // swallows it and the log is left as it was.
                File.Move(errCsvlogPath, tmpFile);

                using (StreamReader sr = new StreamReader(tmpFile, Encoding.UTF8))
                using (StreamWriter sw = new StreamWriter(errCsvlogPath, false, Encoding.UTF8))
                {
                    // errCnt goes past MAX_OUTPUT_ERR_CNT in WriteErrorLog only when a line is
                    // dropped, so this strictly-greater test holds only in that case. The over-cap
                    // line is formatted with the literal 200, not with the constant.
                    if (errCnt > MAX_OUTPUT_ERR_CNT)
                    {
                        sw.WriteLine(string.Format(HEADER_ID00_OVER, 200));
                    }
                    else if (!headerWritten || hasNotDoneFiles)
                    {
                        sw.WriteLine(HEADER_ID00_NOTDONE);
                    }

                    string s;
                    // Every line is copied in order; only lines starting with the end-time or
                    // status prefix are regenerated from the new values, so failure lines pass
                    // through unchanged.
                    while ((s = sr.ReadLine()) != null)
                    {
                        if (s.StartsWith(HEADER_ID02_SUBST))
                        {
                            sw.WriteLine(string.Format(HEADER_ID02, endDateTime));
                        }
                        else if (s.StartsWith(HEADER_ID06_SUBST))
                        {
                            sw.WriteLine(string.Format(HEADER_ID06, GetRestoreResultStatusStr(resultStatus, isUserRetry)));
                        }
                        else
                        {
                            sw.WriteLine(s);
                        }
                    }
                    sw.Flush();
                }
                // Set only after the using block has closed both files, so the moved copy is
                // deleted only when the new file is complete.
                rewritten = true;
            }
            catch
            {
                // エラー情報になくてもいい情報を作るので見せる必要なし
            }
            finally
            {
                // tmpFile is still empty if the name loop never ran. File.Exists returns false for
                // an empty path, so nothing is deleted in that case. The moved copy is kept if the
                // rewrite did not finish.
                if (rewritten && File.Exists(tmpFile))
                {
                    File.Delete(tmpFile);
                }
            }
        }

        /// <summary>
        /// 各ファイル単位の復元失敗時に使用します。
        /// </summary>
        /// <param name="ex"></param>
        public void WriteErrorLog(RestoreException ex)
        {
            // Statuses that map to an empty string produce no CSV line, but the application-log
            // steps below still run.
            string statusStr = GetIndivisualStatusStr(ex.status);
            if (!string.IsNullOrEmpty(statusStr))
            {
                lock (writer)
                {
                    if (errCnt < MAX_OUTPUT_ERR_CNT)
                    {
                        RestoreDownloadFile? file = ex.restoreFileInfo;
                        // A failure without file info is neither written nor counted toward the
                        // cap.
                        if (file != null)
                        {
                            string id = file.FileId;
                            string isHidden = file.IsHidden ? "H" : string.Empty;
                            string lastWriteTime = file.Mtime.ToString();
                            // Five fields in the order path, status, file id, "H" or empty,
                            // modification time; RestoreLogReader's failure-line regex expects
                            // exactly this layout.
                            WriteLine(string.Format(ERRMSG, ex.relativeFilePath, statusStr, id, isHidden, lastWriteTime));
                            errCnt++;
                        }
                    }
                    else if (errCnt == MAX_OUTPUT_ERR_CNT && ex.restoreFileInfo != null)
                    {
                        errCnt++;
                    }
                }
            }

            // Application logging is independent of the CSV cap and runs for every call.
            string logMsg = GetLogMessage(ex);
            if (!string.IsNullOrEmpty(logMsg))
            {
                LogSingleton.Instance.Error(logMsg);
            }

            // The inner exception's message is logged as an error and its stack trace only at
            // debug level.
            if (ex.baseException != null)
            {
                LogSingleton.Instance.Error(ex.baseException.Message);
                LogSingleton.Instance.Debug(ex.baseException.StackTrace);
            }
        }

        /// <summary>
        /// Does not lock; callers must already hold lock(writer).
        /// </summary>
        private void WriteLine(string msg)
        {
            writer.WriteLine(msg);
            writer.Flush();
        }

        /// <summary>
        /// An explicit apiLogMsg wins; otherwise the status is mapped. ServerAccessDenied and
        /// unlisted statuses give no message, which yields an empty string, and WriteErrorLog then
        /// writes nothing to the application log.
        /// </summary>
        private static string GetLogMessage(RestoreException ex)
        {
            MessagesForUsers? messageId = null;
            if (ex.apiLogMsg != null)
            {
                messageId = ex.apiLogMsg;
            }
            else
            {
                messageId = ex.status switch
                {
                    RestoreIndivisualStatus.ServerAccessDenied
                        => null,
                    RestoreIndivisualStatus.LocalAccessDenied
                        => MessagesForUsers.E_COMMON_090008__ファイル操作エラー__ファイルおよびフォルダに対するアクセス権限がない,
                    RestoreIndivisualStatus.CommunicationErr
                        => MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生,
                    RestoreIndivisualStatus.OutOfMemory
                        => MessagesForUsers.E_COMMON_090013__システムエラー__メモリ不足が発生,
                    RestoreIndivisualStatus.InvalidSettings
                        => MessagesForUsers.E_SVC_100002__復元__復元元復元先フォルダ不正,
                    RestoreIndivisualStatus.TooLongPath
                        => MessagesForUsers.E_SVC_100009__復元__復元失敗ファイルパス長が260文字を超過,
                    RestoreIndivisualStatus.DeviceMountFailed
                        => MessagesForUsers.E_COMMON_090055__ネットワークドライブ接続__UNC名は取得できたが再接続に失敗,
                    RestoreIndivisualStatus.OtherHttpErrStatus
                        => MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生,
                    _
                        => null,
                };
            }

            string? logMsg = messageId?.GenerateMessage();

            return logMsg == null ? string.Empty : logMsg;
        }

        /// <summary>
        /// 全体のステータスに変換します
        /// </summary>
        /// <param name="resultStatus"></param>
        /// <param name="isUserRetry"></param>
        /// <returns></returns>
        public static string GetRestoreResultStatusStr(RestoreResultStatus resultStatus, bool isUserRetry)
        {
            // Any status not listed here becomes OTHER_ERROR.
            string str = resultStatus switch
            {
                RestoreResultStatus.Preparing => PREPARING,
                RestoreResultStatus.Running => RUNNING,
                RestoreResultStatus.NoErrors => COMPLETED,
                RestoreResultStatus.AccessDenied => ACCESS_DENIED,
                RestoreResultStatus.CommunicationErr => COMM_ERROR,
                RestoreResultStatus.OutOfMemory => OUT_OF_MEMORY,
                RestoreResultStatus.InvalidSettings => INVALID_SETTINGS,
                RestoreResultStatus.TooLongPath => TOO_LONG_PATH,
                RestoreResultStatus.DeviceMountFailed => DEVICE_MOUNT_FAILED,
                RestoreResultStatus.Canceled => CANCELED,
                _ => OTHER_ERROR,
            };

            // エラーが出てる場合のみ文字列を付加
            if (isUserRetry && RestoreResultStatus.Running <= resultStatus && resultStatus <= RestoreResultStatus.DeviceMountFailed)
            {
                // The range test compares underlying enum values, so which statuses get the suffix
                // follows the enum's declared order, not the switch above.
                str += CoreConstFactory.Const.RESTORE_USER_RETRY_SUFFIX;
            }

            return str;
        }

        /// <summary>
        /// 個別のファイルのエラーを文字列に
        /// </summary>
        /// <param name="errStatus"></param>
        /// <returns></returns>
        private static string GetIndivisualStatusStr(RestoreIndivisualStatus errStatus)
        {
            // An empty result is what makes WriteErrorLog skip the CSV line.
            return errStatus switch
            {
                RestoreIndivisualStatus.ServerAccessDenied => ACCESS_DENIED,
                RestoreIndivisualStatus.LocalAccessDenied => ACCESS_DENIED,
                RestoreIndivisualStatus.CommunicationErr => COMM_ERROR,
                RestoreIndivisualStatus.OutOfMemory => OUT_OF_MEMORY,
                RestoreIndivisualStatus.InvalidSettings => INVALID_SETTINGS,
                RestoreIndivisualStatus.TooLongPath => TOO_LONG_PATH,
                RestoreIndivisualStatus.DeviceMountFailed => DEVICE_MOUNT_FAILED,
                RestoreIndivisualStatus.Canceled => CANCELED,
                RestoreIndivisualStatus.OtherErr => OTHER_ERROR,
                RestoreIndivisualStatus.OtherHttpErrStatus => OTHER_ERROR,
                _ => string.Empty,
            };
        }
    }

    /// <summary>
    /// Parses a log written by RestoreLogWriter; the header is read in the constructor, failure
    /// lines on demand, and the file stays open until Dispose.
    /// </summary>
    public class RestoreLogReader : RestoreCsvLogConst, IDisposable
    {
        /// <summary>
        /// Null when header parsing failed; otherwise positioned just after the ID07 header line.
        /// </summary>
        private readonly StreamReader? StreamReader = null;
        /// <summary>
        /// Keyed by the bracketed header number; only the first occurrence of each number is kept.
        /// </summary>
        private readonly Dictionary<string, string> headerInfo = [];
        public readonly string SrcObjectName = string.Empty;
        public readonly string SrcObjectId = string.Empty;
        public readonly string PointId = string.Empty;
        public readonly string DstDolderPath = string.Empty;

        /// <summary>
        /// 復元ログファイルを処理するために使うRestoreLogReaderを作成します。
        /// </summary>
        /// <param name="errCsvFilePath"></param>
        public RestoreLogReader(string errCsvFilePath)
        {
            // Must run before the lookups below, because ReadHeaders fills headerInfo.
            StreamReader = ReadHeaders(errCsvFilePath);

            // Returns the text after the last delimiter. For contents "a,b,c" with ',' the result
            // is "c"; a missing header or missing delimiter gives an empty string.
            Func<string, char, string> GetHeaderStr = (headerNo, delimiter) =>
            {
                if (headerInfo.TryGetValue(headerNo, out string? fullStr))
                {
                    int lastIndex = fullStr.LastIndexOf(delimiter);
                    if (lastIndex != -1)
                    {
                        return fullStr.Substring(lastIndex + 1, fullStr.Length - lastIndex - 1);
                    }
                }

                return string.Empty;
            };

            // '/' is used here, so the source name is the last path segment of the header value.
            SrcObjectName = GetHeaderStr(HEADER_ID03_SUBST, '/');
            SrcObjectId = GetHeaderStr(HEADER_ID03_1_SUBST, ',');
            PointId = GetHeaderStr(HEADER_ID03_2_SUBST, ',');
            DstDolderPath = GetHeaderStr(HEADER_ID04_SUBST, ',');
        }

        /// <summary>
        /// ヘッダー情報の読込を行います。
        /// </summary>
        /// <param name="errCsvFilePath"></param>
        /// <returns></returns>
        private StreamReader? ReadHeaders(string errCsvFilePath)
        {
            StreamReader? streamReader = null;
            try
            {
                streamReader = new StreamReader(errCsvFilePath, Encoding.GetEncoding("utf-8"));
                string? s;
                Match h;
                while ((s = streamReader.ReadLine()) != null)
                {
                    // A line "[*3.1] x,y" gives key "[*3.1]" (brackets included) and contents
                    // "x,y".
                    h = regHeaderLine.Match(s);
                    if (h.Success)
                    {
                        string headerNo = h.Groups[1].Value;
                        string headerContents = h.Groups[2].Value;
                        if (!headerInfo.ContainsKey(headerNo))
                        {
                            headerInfo.Add(headerNo, headerContents);
                        }

                        // Stopping here leaves the reader on the first failure line; a file with
                        // no ID07 line is read to its end and returned with nothing left to read.
                        if (HEADER_ID07_SUBST.Equals(headerNo))
                        {
                            // ヘッダーの開始行位置と終了行位置は固定のため、トピックの開始位置まで来たら読み込みを止める
                            break;
                        }
                    }
                    else
                    {
                        // Any non-header line before ID07 rejects the file: the stream is closed
                        // and IsValidFile will report false.
                        streamReader?.Dispose();
                        return null;
                    }
                }
            }
            catch
            {
                // An open or read error is treated like a malformed header.
                streamReader?.Dispose();
                return null;
            }

            return streamReader;
        }

        /// <summary>
        /// The destination path is not part of this check.
        /// </summary>
        public bool IsValidFile()
        {
            return StreamReader != null
                && !string.IsNullOrEmpty(SrcObjectName)
                && !string.IsNullOrEmpty(SrcObjectId)
                && !string.IsNullOrEmpty(PointId);
        }

        public class FailedRestoreInfo
        {
            public string? FilePath;
            public string? Status;
            public string? FileId;
            public bool IsHidden;
            public DateTime? LastWriteTime;

            /// <summary>
            /// Entries with an empty file id are skipped by ReadFailedFileInfo.
            /// </summary>
            public bool IsFileInfo() => !string.IsNullOrEmpty(FileId);
        }

        /// <summary>
        /// Group 1 is the bracketed number including brackets; group 2 is everything after the
        /// single space.
        /// </summary>
        private static readonly Regex regHeaderLine = new("^(\\[\\*[0-9\\.]+\\]) (.+)$");
        /// <summary>
        /// Five comma fields, and path and status must not be empty. The path may contain commas;
        /// the last four fields may not.
        /// </summary>
        private static readonly Regex regFaiedInfoLine = new("^(.+),([^,]+),([^,]*),([^,]*),([^,]*)$");

        public FailedRestoreInfo? ReadNextFailedInfo()
        {
            lock (this)
            {
                try
                {
                    // Returns null for a missing reader, end of file, a line that does not match,
                    // or an unparsable date; any of these ends ReadFailedFileInfo's loop.
                    string? s = StreamReader?.ReadLine();
                    if (s != null)
                    {
                        Match m = regFaiedInfoLine.Match(s);
                        if (m.Success)
                        {
                            return new FailedRestoreInfo()
                            {
                                FilePath = m.Groups[1].Value,
                                Status = m.Groups[2].Value,
                                FileId = m.Groups[3].Value,
                                IsHidden = "H".Equals(m.Groups[4].Value),
                                LastWriteTime = string.IsNullOrEmpty(m.Groups[5].Value) ? null : DateTime.Parse(m.Groups[5].Value),
                            };
                        }
                    }
                }
                catch
                {
                    Debug.Assert(false, "復元失敗情報ファイルの読込に失敗しました");
                }
            }
            return null;
        }

        /// <summary>
        /// ログファイルの復元に失敗したファイル情報を最大[readNum]までリードします。
        /// </summary>
        /// <param name="readNum"></param>
        /// <returns></returns>
        public List<FailedRestoreInfo> ReadFailedFileInfo(long readNum)
        {
            List<FailedRestoreInfo> list = new List<FailedRestoreInfo>();
            // Monitor locks are reentrant, so the nested lock in ReadNextFailedInfo does not
            // block, and the whole batch is read without other threads interleaving.
            lock (this)
            {
                FailedRestoreInfo? failedInfo;
                while ((failedInfo = ReadNextFailedInfo()) != null)
                {
                    if (failedInfo.IsFileInfo())
                    {
                        list.Add(failedInfo);
                        // The check follows the Add, so a readNum of 0 or less still returns one
                        // entry when one is available.
                        if (list.Count >= readNum)
                        {
                            break;
                        }
                    }
                }
            }
            return list;
        }

        #region IDisposable

        public void Dispose()
        {
            StreamReader?.Dispose();
        }

        #endregion
    }
}
