/*
 * Feeds restore actions to a ParallelActionDispatcher and lets Execute block until the queued
 * actions have run. AddAction counts each action it hands to the dispatcher, and DispatchAction
 * counts it down, signalling completedEvent at zero; once the run's token is cancelled, new
 * actions are refused and queued ones are skipped. File-list pages are requested with an offset
 * that AddDownloadActions advances. DownloadFileDone tops up the queue from pendingActions and
 * asks for the next page while fewer than ten actions are outstanding. Reset clears this shared
 * state and sets the token for a new run.
 */
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.Core.Utils;

namespace GalmeRen.Service.Controllers.Restore
{
    public class RestoreScheduler : IDispatchTarget
    {
        /// <summary>
        /// Threshold on outstanding actions below which DownloadFileDone releases pending actions
        /// and requests another page.
        /// </summary>
        private const int MINIMUM_QUEUE_ITEM_COUNT = 10; // 取得処理を実施する個数

        private readonly ParallelActionDispatcher dispatcher;
        private readonly RestoreController controller;
        private readonly AutoResetEvent completedEvent;
        /// <summary>
        /// Page size used as Limit in every file-list request.
        /// </summary>
        private readonly long maxCountAtOnce;
        private bool gotTotalFileList;
        /// <summary>
        /// Number of file-list entries received so far, used as the next request's Offset.
        /// </summary>
        private long offset;
        private CancellationTokenSource? cts;
        /// <summary>
        /// Actions handed to the dispatcher and not yet finished; guarded by lock(this).
        /// </summary>
        private ulong addedActionCnt;
        /// <summary>
        /// Actions held back until the queue runs low.
        /// </summary>
        private readonly List<Action> pendingActions;

        // RestoreFileListのAPIを並列処理中かどうか
        private bool gettingFileListNow = false;

        public RestoreScheduler(ParallelActionDispatcher dispatcher, RestoreController controller, long maxCountAtOnce)
        {
            this.dispatcher = dispatcher;
            this.controller = controller;
            // AutoResetEvent releases one waiter per Set; if the count reaches zero before Execute
            // waits, the event stays signalled and WaitOne returns at once.
            this.completedEvent = new AutoResetEvent(false);
            this.maxCountAtOnce = maxCountAtOnce;
            this.pendingActions = new List<Action>();
            Reset(null);
        }

        /// <summary>
        /// Passing null, as the constructor does, leaves IsCancelled false until a source is given.
        /// </summary>
        public void Reset(CancellationTokenSource? cts)
        {
            // ここから
            lock (this)
            {

                this.gettingFileListNow = false;
                this.gotTotalFileList = false;
                this.offset = 0;
                this.addedActionCnt = 0;

                this.cts = cts;
                this.pendingActions.Clear();
            }
            // ここまで、メモリ保護のためロックを行っています
        }

        // reset時点でキャンセルが行われていたら、それ以後のスレッドの処理を行わない
        private bool IsCancelled()
        {
            return cts?.IsCancellationRequested ?? false;
        }

        public void Execute(Action action)
        {
            LogSingleton.Instance.Debug("復元個別処理開始");
            // Nothing is queued after cancellation, so there is nothing to wait for.
            if (!AddAction(action))
            {
                return;
            }
            // Waits until addedActionCnt returns to zero, which includes actions added by other
            // callers, not only this one.
            this.completedEvent.WaitOne();
        }

        /// <summary>
        /// 呼び出し側の排他制御
        /// </summary>
        /// <param name="action"></param>
        /// <returns>false when nothing was queued because the run is cancelled</returns>
        public bool AddAction(Action action)
        {
            // ここから
            lock (this)
            {
                if (IsCancelled())
                {
                    return false;
                }

                // The lock is reentrant, so AddDownloadActions and DownloadFileDone call this
                // while already holding it.
                this.dispatcher.Add(this, action);
                this.addedActionCnt++;
            }
            // ここまで、メモリ保護のためロックを行っています
            return true;
        }

        /// <summary>
        /// 呼び出し側の排他制御
        /// </summary>
        /// <param name="action"></param>
        public void AddPendingAction(Action action)
        {
            if (IsCancelled())
            {
                return;
            }

            // ここから
            lock (this)
            {
                this.pendingActions.Add(action);
            }
            // ここまで、メモリ保護のためロックを行っています
        }

        public void DispatchAction(Action action)
        {
            try
            {
                // A cancelled action is skipped but still reaches the finally, so the count still
                // falls and Execute is released.
                if (IsCancelled())
                {
                    return;
                }

                action();
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so a failing action still lets the count
                // reach zero.
                LogSingleton.Instance.Error(e);
            }
            finally
            {
                lock (this)
                {
                    this.addedActionCnt--;
                    if (this.addedActionCnt == 0)
                    {
                        LogSingleton.Instance.Debug("復元個別処理終了");
                        this.completedEvent.Set();
                    }
                }
            }
        }

        /// <summary>
        /// ロックを掛けながら、次の呼出値を取得する
        /// </summary>
        /// <param name="targetDate"></param>
        /// <returns></returns>
        public FetchRestoreListRequestModel CreateFetchRestoreListRequestModel(string targetDate)
        {
            // ここから
            lock (this)
            {
                // Example: with maxCountAtOnce 100 and two pages of 100 received, the next request
                // has Limit 100 and Offset 200.
                var param = new FetchRestoreListRequestModel()
                {
                    TargetDate = targetDate,
                    Limit = this.maxCountAtOnce,
                    Offset = this.offset,
                };
                return param;
            }
            // ここまで、メモリ保護のためロックを行っています
        }

        /// <summary>
        /// 呼び出し側の排他制御
        /// </summary>
        /// <param name="actions"></param>
        /// <param name="gotAll"></param>
        public void AddDownloadActions(List<Action> actions, bool gotAll)
        {
            if (IsCancelled())
            {
                return;
            }

            // ここから
            lock (this)
            {
                foreach (Action action in actions)
                    AddAction(action);
                // Clearing gettingFileListNow lets DownloadFileDone request the next page.
                offset += actions.Count;
                this.gettingFileListNow = false;
                if (gotAll)
                {
                    // Once a page reports the end, no more pages are requested.
                    gotTotalFileList = gotAll;
                }
            }
            // ここまで、メモリ保護のためロックを行っています
        }

        /// <summary>
        /// 復元一件完了時
        /// </summary>
        /// <param name="getRestoreFileListAction">取得処理</param>
        public void DownloadFileDone(Action getRestoreFileListAction)
        {
            if (IsCancelled())
            {
                return;
            }

            lock (this)
            {
                // キューにジョブ投入
                if (this.addedActionCnt < MINIMUM_QUEUE_ITEM_COUNT)
                {
                    // キューが足りないならば追加処理キューにある分を先に処理する
                    if (this.pendingActions.Count > 0)
                    {
                        foreach (var action in this.pendingActions)
                        {
                            AddAction(action);
                        }
                        this.pendingActions.Clear();
                    }
                }

                // At most one page request is outstanding at a time, guarded by
                // gettingFileListNow, which AddDownloadActions clears when the page arrives.
                if (!this.gotTotalFileList && !this.gettingFileListNow && this.addedActionCnt < MINIMUM_QUEUE_ITEM_COUNT)
                {
                    AddAction(getRestoreFileListAction);
                    this.gettingFileListNow = true;
                }
            }
        }
    }
}
