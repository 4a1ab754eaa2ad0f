/*
 * Runs queued actions on a fixed number of worker tasks, and fetches that worker count from a
 * server. Add puts an (IDispatchTarget, Action) pair into a blocking FIFO queue. Once
 * BeginExecLoop has started, each worker takes the next pair and hands the action to its target's
 * DispatchAction. Workers run until the shared CancellationTokenSource is cancelled, because the
 * queue is never closed for adding. APIMultiplicityUtil supplies the worker count and falls back
 * to 3 when no connection setting is given or the request fails.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using GalmeRen.API.Repositories;
using GalmeRen.API.Repositories.UnApi;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;


namespace GalmeRen.Core.Utils
{
    /// <summary>
    /// 並列でアクションを実行させるためのディスパッチャ
    /// 引数で渡されたアクションをキューに溜め込んで、指定された多重度で順次実行する
    /// </summary>
    public class ParallelActionDispatcher
    {
        /// <summary>
        /// Backed by a ConcurrentQueue, so Take hands out items in the order they were added, and
        /// Take blocks while the queue is empty.
        /// </summary>
        private readonly BlockingCollection<Tuple<IDispatchTarget, Action>> Queue;
        public CancellationTokenSource CancelTokenSource { get; private set;}

        /// <summary>
        /// 現在キューに溜まっている個数
        /// </summary>
        public int QueueCount { get => this.Queue.Count; }

        /// <summary>
        /// 配送処理のタスクオブジェクト
        /// </summary>
        public Task DispatchLoopTask { get; private set; }

        /// <summary>
        /// スレッドの多重度
        /// </summary>
        private readonly int multiplicity = 3;

        /// <summary>
        /// The value passed here replaces the field's initial 3. With zero or a negative value no
        /// worker starts, the loop task ends at once and queued items are never taken.
        /// </summary>
        public ParallelActionDispatcher(int multiplicity, CancellationTokenSource cts)
        {
            this.Queue = new BlockingCollection<Tuple<IDispatchTarget, Action>>(new ConcurrentQueue<Tuple<IDispatchTarget, Action>>());
            this.CancelTokenSource = cts;
            this.multiplicity = multiplicity;
            this.DispatchLoopTask = null;
        }

        /// <summary>
        /// 実行するアクションをディスパッチャに登録する。
        /// 登録されたアクションは、Queueが空になるまでdispatchの配送ループによって順次実行される。
        /// </summary>
        /// <param name="target">実行した際に結果通知を行う対象オブジェクト</param>
        /// <param name="action">実行するアクション</param>
        public void Add(IDispatchTarget target, Action action)
        {
            // May be called before BeginExecLoop; items wait in the queue until the workers start.
            Queue.Add(new Tuple<IDispatchTarget, Action>(target, action));
        }

        /// <summary>
        /// ディスパッチループタスクの開始
        /// このメソッドが実行された後にこのオブジェクトでキャンセル要求をするまでStopやPauseの機能は提供されない。
        /// 停止したければCancellationTokenのキャンセル要求で停止してください。
        /// </summary>
        public void BeginExecLoop()
        {
            // The lock and null check make a second call throw instead of starting a second set of
            // workers.
            lock (this)
            {
                if (this.DispatchLoopTask != null)
                {
                    throw new Exception("すでに配送処理は開始されている。");
                }
                this.DispatchLoopTask = Task.Run(() =>
                {
                    var taskList = new List<System.Threading.Tasks.Task>();
                    for (int i = 0; i < multiplicity; i++)
                    {
                        taskList.Add(Task.Run(() =>
                        {
                            while (!CancelTokenSource.IsCancellationRequested)
                            {
                                try
                                {
                                    // Blocks until an item arrives or the token is cancelled.
                                    // Cancellation while waiting throws
                                    // OperationCanceledException, which ends this worker.
                                    var item = Queue.Take(CancelTokenSource.Token);
                                    // アクションをディスパッチする
                                    item.Item1.DispatchAction(item.Item2);
                                }
                                catch (System.OperationCanceledException) // CancelTokenSource経由でスローされた
                                {
                                    return;
                                }
                                catch (Exception ex)
                                {
                                    // Any other exception from the target is logged, and the
                                    // worker goes on to take the next item.
                                    LogSingleton.Instance.Error(ex);
                                    // 例外が発生してもタスクは生存させたい
                                }
                            }
                        }));
                    }
                    // Waits for all workers, which end only after cancellation, and then logs that
                    // dispatching has finished.
                    System.Threading.Tasks.Task.WaitAll(taskList.ToArray());
                    LogSingleton.Instance.Debug("並列アクション配送処理が終了");
                });
            }
        }
    }


    /// <summary>
    /// デフォルト、またサーバーから取得してくるならGetMultiplicity()をつかってください。
    /// </summary>
    public class APIMultiplicityUtil
    {
        /// <summary>
        /// Maps the app mode to the key sent to the server. PRO and VPN share one key, and any
        /// other mode throws NotImplementedException.
        /// </summary>
        public static string GetAppModeStr()
        {
            // APPモードを判定する
            return CoreConstFactory.Const.APP_MODE switch
            {
                AppMode.PRO or AppMode.VPN => "PRO_tool",
                AppMode.PC => "PC_tool",
                AppMode.OEM => "oem/protool",
                _ => throw new NotImplementedException(),
            };
        }
        /// <summary>
        /// デフォルトの多重度
        /// </summary>
        public const int DEFAULT_MULTIPLICITY = 3;
        /// <summary>
        /// サーバーから多重度を取得する。
        /// </summary>
        /// <returns></returns>
        public static async Task<int> GetMultiplicity(CipheredConnectSettingModel connectSetting)
        {
            int multiplicityCnt = DEFAULT_MULTIPLICITY;

            if (connectSetting != null)
            {
                // The client is disposed when the method returns.
                using var client = new UploadMultiplicityRepository().GetClient(connectSetting.InternetProtocol);
                try
                {
                    // GetAppModeStr runs inside the try, but its NotImplementedException does not
                    // match the filter below and propagates, as does any exception type other than
                    // these two.
                    multiplicityCnt = (await client.GetAsync(GetAppModeStr())).Multiplicity;
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is TimeoutException)
                {
                    // On a request failure or a timeout the error is logged and the default of 3
                    // is kept.
                    LogSingleton.Instance.Error(ex);
                }
            }
            LogSingleton.Instance.Debug($"多重度:{multiplicityCnt}");
            return multiplicityCnt;

        }
    }
}
