/*
 * Collects shared helpers: whether a security-folder permission check applies for the app mode and
 * protocol type, a forced garbage collection once the working set reaches 800 MiB, two retry loops
 * for async API calls, conversion to Tokyo time, and CSV field quoting. CallApiWithRetryAsync
 * retries any exception after a fixed 5-second pause. ExecuteApiWithRetryAsync adds a configurable
 * pause, cancellation checks and a choice of which errors to retry. Both log every failed attempt
 * and rethrow the error that ends them, and MemoryCheckAndGcCollect keeps the static isRunningGC
 * flag between calls.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.Core.Const;
using GalmeRen.Exceptions;
using System.Diagnostics;
using System.Net;

namespace GalmeRen.Core.Utils
{
    /// <summary>
    /// 汎用的な関数群
    /// </summary>
    public static class CommonUtil
    {
        #region パブリックメソッド群
        /// <summary>
        /// セキュリティフォルダへのアクセス権チェックが必要か
        /// </summary>
        /// <param name="internetProtocolType">インターネットプロトコル種別</param>
        /// <returns>true:必要 / false:不要</returns>
        public static bool IsNeedSecurityFolderAuthorityCheck(InternetProtocolType internetProtocolType)
        {
            // PC mode never needs the check, whatever the protocol type.
            if (CoreConstFactory.Const.APP_MODE == AppMode.PC)
            {
                return false;
            }
            else
            {
                // Only the two HTTPS states listed skip the check; every other protocol type falls
                // through to the true below.
                switch (internetProtocolType)
                {
                    case InternetProtocolType.FULL_HTTPS:            /*フルhttps化対象時*/
                    case InternetProtocolType.FILER_ONLY_HTTPS_STAND_BY:     /*フィルタのみhttps化対象時 待機系*/
                        return false;
                    default:  /*フルhttps化対象外時*/
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// メモリチェックが実行中かどうか
        /// </summary>
        private static bool isRunningGC = false;

        /// <summary>
        /// メモリ使用量が一定を超えると強制的にガベージコレクションを実行する
        /// </summary>
        public static void MemoryCheckAndGcCollect()
        {
            // Skips the check while a forced collection started by an earlier call is still in
            // progress.
            if (isRunningGC) return;

            var process = Process.GetCurrentProcess();

            // Process values are a cached snapshot, so Refresh is needed for WorkingSet64 to
            // reflect current memory use.
            process.Refresh();

            // 実装上、精度はこれで十分であるためConverterは使用しない
            const long WORKING_SET_64_LIMIT = 800 * 1024 * 1024;

            // The limit is 800 × 1024 × 1024 = 838,860,800 bytes; that product still fits in an
            // int before it is stored as a long.
            if (process.WorkingSet64 >= WORKING_SET_64_LIMIT)
            {
                isRunningGC = true;

                RamPerformanceMonitorSingleton.Instance.RecordPerformance("強制的にガベージコレクションを実行しました");
                LogSingleton.Instance.Debug("強制的にガベージコレクションを実行しました");

                GC.Collect();

                isRunningGC = false;
            }
        }

        /// <summary>
        /// 非同期処理をリトライ付きで実行するメソッド
        /// </summary>
        /// <param name="accessAsync">非同期処理を行うデリゲート</param>
        /// <param name="maxRetryCount">リトライ上限回数</param>
        /// <returns></returns>
        public static async Task CallApiWithRetryAsync(Func<Task> accessAsync, int maxRetryCount = 3)
        {
            // With the default of 3, the delegate runs at most three times, with two 5-second
            // waits between runs. A count of 0 or less runs nothing and returns at once.
            for (int count = 1; count <= maxRetryCount; count++)
            {
                try
                {
                    await accessAsync(); //●非同期処理の実行

                    break; //成功したらループを抜ける
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Debug(ex); //●呼出し元に伝播しないため、ログを記録

                    // On the last attempt the exception, already logged, is rethrown unchanged to
                    // the caller.
                    if (count == maxRetryCount)
                    {
                        //リトライ回数を超えたら例外送出
                        throw;
                    }

                    //5秒停止
                    await Task.Delay(TimeSpan.FromSeconds(5));
                    // After attempt 1 fails this logs 2, the number of the attempt about to run.
                    LogSingleton.Instance.Debug($"APIアクセス リトライ実行 {count + 1} 回目"); //リトライ回数が足りたないときだけ実行するのでカウントは+1しておく
                }
            }
        }

        /// <summary>
        /// 引数の日時を日本時間に変換する。
        /// APIから受け取ったデータは、UTCの日時のため、日本時間に変換する必要がある
        /// </summary>
        /// <param name="value">本来の日時</param>
        /// <returns>日本時間に変換した日時</returns>
        public static DateTime ConvertToJST(DateTime value)
        {
            // The source zone comes from value.Kind: Utc converts from UTC, while Local and
            // Unspecified are read as the machine's local time. For a UTC value, 03:00 becomes
            // 12:00 because Tokyo is UTC+9 with no daylight saving. FindSystemTimeZoneById throws
            // if this Windows zone id is not found.
            return TimeZoneInfo.ConvertTime(
                                    value,
                                    TimeZoneInfo.FindSystemTimeZoneById("Tokyo Standard Time")
                                   );

        }

        /// <summary>
        /// APIアクセス処理を待機、リトライ付きで実行するメソッド
        /// </summary>
        /// <param name="accessAsync">非同期処理を行うデリゲート</param>
        /// <param name="maxRetryCount">リトライ上限回数</param>
        /// <param name="waitSec">処理試行間で挿入する待機時間</param>
        /// <param name="jugeForRetry">リトライの要否判定を行うデリゲート</param>
        public static async Task ExecuteApiWithRetryAsync(
                                                            Func<Task> accessAsync,
                                                            int maxRetryCount = 3,
                                                            int waitSec = 5,
                                                            CancellationToken? token = null,
                                                            Func<Exception, bool>? jugeForRetry = null
                                                          )
        {
            // This is the same loop as CallApiWithRetryAsync, but attempts stop early on
            // cancellation or on errors judged not worth retrying.
            for (int count = 1; count <= maxRetryCount; count++)
            {
                try
                {
                    await accessAsync(); //●非同期処理の実行

                    break; //成功したらループを抜ける
                }
                catch (OperationCanceledException)
                {
                    /*キャンセル操作による例外はそのままスローする*/
                    throw;
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Debug(ex); //●呼出し元に伝播しないため、ログを記録

                    if (count == maxRetryCount)
                    {
                        //リトライ回数を超えたら例外送出
                        throw;
                    }

                    // The token is checked before the retry decision, so cancelling after a failed
                    // attempt ends the call with OperationCanceledException instead of the API
                    // error.
                    token?.ThrowIfCancellationRequested();//キャンセル操作による停止

                    bool doRetry;
                    // A supplied jugeForRetry fully replaces the default rules below.
                    if (jugeForRetry != null)
                    {
                        doRetry = jugeForRetry(ex); //呼出し側が設定したリトライ判定デリゲートを使用してリトライ要否を判定
                    }
                    else
                    {
                        //リトライ判定デリゲートがない場合、TaskCanceledException 以外はリトライするようにする

                        if (ex is TaskCanceledException)
                        {
                            doRetry = false;
                        }
                        else if (ex is ApiErrorException apiEx)
                        {
                            // For example, a 500 or 502 is retried, while a 404 or 503 is rethrown
                            // at once.
                            switch (apiEx.StatusCode)
                            {
                                case HttpStatusCode.BadRequest:
                                case HttpStatusCode.Unauthorized:
                                case HttpStatusCode.NotFound:
                                case HttpStatusCode.MethodNotAllowed:
                                case HttpStatusCode.Conflict:
                                case HttpStatusCode.ServiceUnavailable:
                                    // 明示的に正常レスポンスでサーバー側で処理エラーが発生したとみなせるケース
                                    doRetry = false;
                                    break;
                                default:
                                    doRetry = true;
                                    break;
                            }
                        }
                        else
                        {
                            // Any other exception type is retried.
                            doRetry = true;
                        }
                    }

                    if (!doRetry)
                    {
                        throw;
                    }

                    //waitSec秒停止
                    await Task.Delay(TimeSpan.FromSeconds(waitSec));
                    // Task.Delay is not given the token, so a cancellation during the wait is
                    // noticed only here, after the full waitSec.
                    token?.ThrowIfCancellationRequested();//キャンセル操作による停止
                    LogSingleton.Instance.Debug($"APIアクセス リトライ {count + 1} 回目の実行"); //リトライ回数が足りたないときだけ実行するのでカウントは+1しておく
                }
            }
        }

        /// <summary>
        /// CSV の 1 項目: カンマ、引用符、改行を含む値だけを引用符で囲む
        /// </summary>
        internal static string EscapeCsvField(object item)
        {
            // A null item becomes an empty field.
            var value = item == null ? string.Empty : item.ToString();
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
            {
                return value;
            }
            // Embedded quotes are doubled before wrapping, so a,b becomes "a,b" and say "hi"
            // becomes "say ""hi""", while values without those characters are returned as they
            // are.
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
        #endregion
    }
}
