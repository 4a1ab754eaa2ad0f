/*
 * Restarts either the background service or the GUI. It runs the caller's kill action, waits a
 * fixed time, then starts the target again.
 */
using System.Diagnostics;
using GalmeRen.Core.Const;

namespace GalmeRen.Core.Controllers.AppRestart
{
    public class AppRestartController
    {
        /// <summary>
        /// Runs entirely on the calling thread: Delay(1000).Wait() and WaitForExit both block, and
        /// the returned task is already complete. The kill action runs first, so the service is
        /// started again only after it has been told to stop.
        /// </summary>
        public Task ExecRestartService(Action killSelfAction)
        {
            // このプロセスが終了後に再起動処理を実施するため、Service側のKill処理を呼び出す
            killSelfAction.Invoke();

            // 待機
            Task.Delay(1000).Wait();

            // サービス起動(wscriptの権限が不足しているためpowershellを利用)
            ProcessStartInfo info = new ProcessStartInfo("powershell", "Start-Service -Name " + CoreConstFactory.Const.SERVICE_NAME);
            info.UseShellExecute = false;
            info.Verb = "runas";
            info.CreateNoWindow = true;
            Process process = Process.Start(info);

            process.WaitForExit();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Waits three seconds, longer than the service path, before launching appPath. It does not
        /// wait for the new process.
        /// </summary>
        public Task ExecRestartGui(string appPath, Action killSelfAction)
        {
            killSelfAction.Invoke();

            // 待機
            Task.Delay(3000).Wait();

            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = appPath;
            Process.Start(info);
            return Task.CompletedTask;
        }
    }

}
