/*
 * Exercises ParallelActionDispatcher through DefaultParallelActionExecuter. The loop is started
 * once with a worker limit and a CancellationTokenSource, and cancelling that source ends
 * DispatchLoopTask. Execute hands the dispatcher a batch and returns only after that batch has
 * run. The second test covers batches that are cancelled while later actions are still queued.
 */
using GalmeRen.Core.Utils;
using Xunit;

namespace GalmeRen.Tests.Core;

public class ParallelActionDispatcherTests
{
    [Fact]
    public async Task RunsQueuedActionsOnAtMostNWorkersAndStopsOnCancel()
    {
        using var cts = new CancellationTokenSource();
        var dispatcher = new ParallelActionDispatcher(2, cts);
        dispatcher.BeginExecLoop();
        // Assert.Throws matches the exact type, so the second start must throw Exception itself,
        // not a subclass.
        Assert.Throws<Exception>(() => dispatcher.BeginExecLoop());

        int running = 0, maxRunning = 0;
        var done = new System.Collections.Concurrent.ConcurrentBag<int>();
        // 実行中のアクションは Action をキーに管理されるので、各アクションは別のクロージャにする
        var actions = Enumerable.Range(0, 6).Select(i => (Action)(() =>
        {
            var now = Interlocked.Increment(ref running);
            // The lock keeps two workers from losing each other's update to maxRunning. The 50 ms
            // sleep gives the actions time to overlap.
            lock (done) maxRunning = Math.Max(maxRunning, now);
            Thread.Sleep(50);
            Interlocked.Decrement(ref running);
            done.Add(i);
        })).ToArray();
        new DefaultParallelActionExecuter(dispatcher).Execute(actions, CancellationToken.None);

        Assert.Equal(Enumerable.Range(0, 6), done.Order());
        // At least one action is always running, so this checks only that no more than 2 ran at
        // once.
        Assert.InRange(maxRunning, 1, 2);
        cts.Cancel();
        await dispatcher.DispatchLoopTask.WaitAsync(TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task LeftoversOfACancelledBatchNeitherRunNorEndTheNextBatch()
    {
        using var cts = new CancellationTokenSource();
        // With one worker, the first action blocking on its gate holds the only worker and keeps
        // the second action queued.
        var dispatcher = new ParallelActionDispatcher(1, cts);
        dispatcher.BeginExecLoop();
        var executer = new DefaultParallelActionExecuter(dispatcher);
        var ran = new System.Collections.Concurrent.ConcurrentQueue<string>();

        // 1件目が止まっている間にキャンセルし、キューに残ったアクションを持つ実行から戻す
        async Task<ManualResetEventSlim> CancelWhileQueued(string leftover)
        {
            using var started = new ManualResetEventSlim();
            var gate = new ManualResetEventSlim();
            using var batch = new CancellationTokenSource();
            var execute = Task.Run(() => executer.Execute(new Action[] { () => { started.Set(); gate.Wait(); }, () => ran.Enqueue(leftover) }, batch.Token));
            Assert.True(started.Wait(TimeSpan.FromSeconds(10)));
            batch.Cancel();
            await execute.WaitAsync(TimeSpan.FromSeconds(10));
            return gate;
        }

        // 新しいトークンで次の実行が始まってから残りが流れても、キャンセルされた "B" は実行されない
        var gate = await CancelWhileQueued("B");
        _ = Task.Delay(200).ContinueWith(_ => gate.Set());
        // The gate opens 200 ms after this batch has been handed over, so the blocked action ends
        // while "C" is waiting.
        await Task.Run(() => executer.Execute(new Action[] { () => ran.Enqueue("C") }, CancellationToken.None)).WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal(new[] { "C" }, ran);

        // 残りが流れ切ってから始まる次の実行も、自分のアクションが終わるまで戻らない
        gate = await CancelWhileQueued("D");
        gate.Set();
        // Execute blocks until its batch is done. With one worker, this empty batch cannot finish
        // before the released action has left the worker.
        new DefaultParallelActionExecuter(dispatcher).Execute(new Action[] { () => { } }, CancellationToken.None);
        // If this call returned early, the 100 ms sleep means "E" would not yet be in ran when the
        // assertion below reads it.
        await Task.Run(() => executer.Execute(new Action[] { () => { Thread.Sleep(100); ran.Enqueue("E"); } }, CancellationToken.None)).WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal(new[] { "C", "E" }, ran);

        cts.Cancel();
        await dispatcher.DispatchLoopTask.WaitAsync(TimeSpan.FromSeconds(10));
    }
}
