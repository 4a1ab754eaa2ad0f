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
        Assert.Throws<Exception>(() => dispatcher.BeginExecLoop());

        int running = 0, maxRunning = 0;
        var done = new System.Collections.Concurrent.ConcurrentBag<int>();
        // 実行中のアクションは Action をキーに管理されるので、各アクションは別のクロージャにする
        var actions = Enumerable.Range(0, 6).Select(i => (Action)(() =>
        {
            var now = Interlocked.Increment(ref running);
            lock (done) maxRunning = Math.Max(maxRunning, now);
            Thread.Sleep(50);
            Interlocked.Decrement(ref running);
            done.Add(i);
        })).ToArray();
        new DefaultParallelActionExecuter(dispatcher).Execute(actions, CancellationToken.None);

        Assert.Equal(Enumerable.Range(0, 6), done.Order());
        Assert.InRange(maxRunning, 1, 2);
        cts.Cancel();
        await dispatcher.DispatchLoopTask.WaitAsync(TimeSpan.FromSeconds(10));
    }
}
