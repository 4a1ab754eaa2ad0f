/*
 * Lets a caller run a batch of actions on a shared ParallelActionDispatcher and block until the
 * batch is done. Execute records each action in executingActions with a caller-chosen tag and
 * queues it with this object as the IDispatchTarget. Worker threads then call DispatchAction,
 * which runs the action unless its token is cancelled and then removes it from both dictionaries.
 * When executingActions becomes empty, completedEvent wakes the waiting Execute call, which also
 * returns when its own token is cancelled. Actions are dictionary keys, so two equal delegates
 * cannot be pending at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GalmeRen.Core.Models;

namespace GalmeRen.Core.Utils
{
    /// <summary>
    /// 並列アクションさせるためのインターフェース。
    /// 実際のディスパッチ処理は、ParallelActionDispatcherクラスが行って、主にパラメータのやり取りに使用するために作られている。
    /// </summary>
    public interface IDispatchTarget
    {
        /// <summary>
        /// アクションを実行する
        /// </summary>
        /// <param name="action"></param>
        public void DispatchAction(Action action);
    }

    /// <summary>
    /// 並列実行を生庫するクラス
    /// </summary>
    public class ParallelActionExecuter<T> : IDispatchTarget
    {
        /// <summary>
        /// 実行タスクイベント
        /// </summary>
        private readonly AutoResetEvent completedEvent;
        /// <summary>
        /// 現在実行中のアクションたち
        /// アクション名と、管理用タグで管理しておく。
        /// </summary>
        private readonly Dictionary<Action, T> executingActions;
        private readonly ParallelActionDispatcher dispatcher;
        /// <summary>
        /// The token of the latest Execute call; later AddAction calls and DispatchAction's
        /// fallback both use it.
        /// </summary>
        private CancellationToken cancellationToken;
        /// <summary>
        /// Keeps the token each action was queued with, so a later Execute with a new token does
        /// not change whether an earlier action runs.
        /// </summary>
        private readonly Dictionary<Action, CancellationToken> actionTokens = new Dictionary<Action, CancellationToken>();

        public ParallelActionExecuter(ParallelActionDispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
            completedEvent = new AutoResetEvent(false);
            executingActions = new Dictionary<Action, T>();
        }


        /// <summary>
        /// 動作を実行する
        /// </summary>
        /// <param name="actionList">実行する処理のリスト。 管理用のIDは任意の情報を引き継がすことができる。</param>
        /// <param name="cancellationToken">キャンセルするためのトークン</param>
        /// <exception cref="ArgumentException">実行するアクションがない</exception>
        public void Execute((T t, Action action)[] actionList, CancellationToken cancellationToken)
        {
            // With no actions nothing would ever set completedEvent, and the wait below would last
            // until cancellation.
            if (actionList.Length == 0)
            {
                throw new ArgumentException("実行するアクションがない");
            }
            this.cancellationToken = cancellationToken;
            // Holding the lock across all additions stops DispatchAction from removing finished
            // entries until every action is registered, so the event cannot fire while the batch
            // is still being added. The lock is re-entrant, so AddAction can take it again on this
            // thread.
            lock (this)
            {
                completedEvent.Reset();
                foreach (var action in actionList)
                {
                    AddAction(action);
                }
            }
            // Returns once every pending action has finished or the token is cancelled. If the
            // token is already cancelled, AddAction queues nothing and this returns at once.
            WaitHandle.WaitAny(new[] { completedEvent, cancellationToken.WaitHandle });
        }

        /// <summary>
        /// アクションを追加する
        /// </summary>
        /// <param name="data"></param>
        public void AddAction((T t, Action action) data)
        {
            lock (this)
            {
                // After cancellation, new actions are dropped without notice: they are neither
                // tracked nor queued.
                if (!cancellationToken.IsCancellationRequested)
                {
                    // Dictionary.Add throws ArgumentException if an equal delegate is still
                    // pending.
                    this.executingActions.Add(data.action, data.t);
                    actionTokens[data.action] = cancellationToken;
                    this.dispatcher.Add(this, data.action);
                }
            }
        }

        /// <summary>
        /// 管理辞書に対して直接的に操作する。
        /// ActionとT型の辞書に対して操作する必要があるケースのみ使用すること。
        /// </summary>
        /// <param name="actionAdder"></param>
        public void AddAction(Action<Dictionary<Action, T>> actionAdder)
        {
            lock (this)
            {
                // Entries added here get no token and are not queued. They keep completion pending
                // until DispatchAction is called with that same delegate.
                actionAdder(this.executingActions);
            }
        }

        /// <summary>
        /// ディスパッチャに作られているアクションのディスパッチ処理。
        /// 実行開始したいときは、ParallelActionDispatcher.Addメソッドを通してください。
        /// </summary>
        /// <param name="action"></param>
        public void DispatchAction(Action action)
        {
            CancellationToken token;
            lock (this)
            {
                // Actions with no recorded token, such as those added through the dictionary
                // overload, use the latest Execute token.
                if (!actionTokens.TryGetValue(action, out token))
                {
                    token = cancellationToken;
                }
            }
            try
            {
                // A cancelled action is skipped but still removed below, so the pending count can
                // still reach zero.
                if (!token.IsCancellationRequested)
                {
                    action();
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged here, so the dispatcher's worker loop never receives them.
                LogSingleton.Instance.Error(ex);
            }
            finally
            {
                lock (this)
                {
                    executingActions.Remove(action);
                    actionTokens.Remove(action);
                    if (executingActions.Count == 0)
                    {
                        // AutoResetEvent releases one waiting thread and then resets itself.
                        completedEvent.Set();
                    }
                }
            }
        }

        /// <summary>
        /// キルトークンを取得する
        /// </summary>
        public CancellationToken GetDispatcherCancellationToken()
        {
            // This is the dispatcher's token, which stops all of its workers, not the token passed
            // to Execute.
            return dispatcher.CancelTokenSource.Token;
        }

        /// <summary>
        /// ディスパッチャが同じものであるか判定する。
        /// </summary>
        /// <param name="currentDispatcher">カレントディスパッチャ</param>
        /// <returns>同一であればTrue, 同一でなければFalse</returns>
        public bool IsSameDispatcher(ParallelActionDispatcher currentDispatcher) => this.dispatcher == currentDispatcher;
    }

    public class DefaultParallelActionExecuter : ParallelActionExecuter<int>
    {
        public DefaultParallelActionExecuter(ParallelActionDispatcher dispatcher) : base(dispatcher)
        {
        }
        public void Execute(Action[] actionList, CancellationToken cancellationToken)
        {
            // OfType<Action> drops null entries, and every tag is 0: [a, null, b] becomes [(0, a),
            // (0, b)]. An array holding only nulls ends up empty, and base.Execute throws
            // ArgumentException.
            base.Execute(actionList.OfType<Action>().Select(item => (0, item)).ToArray(), cancellationToken);
        }

        public void AddAction(Action action)
        {
            // Every action added this way carries the tag 0, the same tag Execute uses.
            base.AddAction((0, action));
        }
    }
}
