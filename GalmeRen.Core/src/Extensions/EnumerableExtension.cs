/*
 * Provides a throttled async ForEach and two enum parsing helpers. ForEachAsync starts one task
 * per item, with a semaphore allowing at most concurrency actions at once; each task's
 * continuation returns its permit and records faults, and once a fault is recorded, no more items
 * start. It then awaits every started task, so a fault surfaces from that await. TryParse accepts
 * only named enum members, and TryParseFolderType looks strings up in a static map filled on first
 * call.
 */
using GalmeRen.Core.Attributes;
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using System.ComponentModel;

namespace GalmeRen.Core.Extensions
{
    public static class EnumerableExtension
    {
        /// <summary>
        /// 非同期処理を指定した並列数で実行する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <param name="concurrency"></param>
        /// <param name="action"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public static async Task ForEachAsync<T>(
            this IEnumerable<T> source
            , int concurrency
            , Func<T, Task> action
            , CancellationToken cancellationToken = default
            , bool configureAwait = false
            )
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            if (concurrency <= 0)
            {
                throw new ArgumentOutOfRangeException("concurrencyは1以上の必要があります");
            }

            // With concurrency 2 and five items, the third item waits in WaitAsync until a running
            // action's continuation releases a permit.
            using (var semaphore = new SemaphoreSlim(concurrency, concurrency))
            {
                var exceptionCount = 0;
                var tasks = new List<Task>();
                foreach (var item in source)
                {
                    // 例外発生時にはそれ以上の新規タスクを開始しない
                    if (exceptionCount > 0)
                    {
                        // Tasks already started keep running and are still awaited by WhenAll
                        // below.
                        break;
                    }

                    cancellationToken.ThrowIfCancellationRequested();

                    // タスク開始制限
                    await semaphore.WaitAsync(cancellationToken)
                        .ConfigureAwait(configureAwait);

                    // タスクの保存
                    var task = action(item)
                        .ContinueWith(
                            t =>
                            {
                                // タスク終了
                                semaphore.Release();

                                // 例外のインクリメント
                                if (t.IsFaulted)
                                {
                                    // Counts the fault for the loop check and rethrows, so this
                                    // continuation task, and therefore Task.WhenAll, faults; a
                                    // cancelled action task is not faulted and is not counted.
                                    Interlocked.Increment(ref exceptionCount);
                                    LogSingleton.Instance.Error(t.Exception!);
                                    throw t.Exception!;
                                }
                            }
                        );

                    tasks.Add(task);
                }

                // 全タスクの終了待機
                await Task.WhenAll(tasks.ToArray())
                    .ConfigureAwait(configureAwait);
            }
        }

        public static bool TryParse<TEnum>(string s, out TEnum wd) where TEnum : struct
        {
            // Enum.TryParse also accepts numeric text such as "99" for an enum without that value;
            // IsDefined rejects such results, so only named members pass.
            return Enum.TryParse(s, out wd) && Enum.IsDefined(typeof(TEnum), wd);
        }

        private static readonly Dictionary<string, FolderType> strToFolderType = new();
        public static FolderType TryParseFolderType(string folderStr)
        {
            if (strToFolderType.Count == 0)
            {
                // Built once from every FolderType member; two members sharing a string value
                // would make Add throw ArgumentException.
                foreach (FolderType item in Enum.GetValues(typeof(FolderType)))
                {
                    strToFolderType.Add(CommonAttribute.GetStringValue(item), item);
                }
            }

            if (!strToFolderType.ContainsKey(folderStr))
            {
                // Unknown strings throw rather than returning a fallback value.
                throw new InvalidEnumArgumentException("フォルダタイプが無効です。(" + folderStr + ")");
            }

            return strToFolderType[folderStr];
        }
    }
}
