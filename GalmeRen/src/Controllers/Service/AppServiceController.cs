/*
 * Checks and controls the Windows service named by CoreConstFactory.Const.SERVICE_NAME on the
 * local machine. The two checks read the service through ServiceController. Start and Stop run
 * PowerShell's Start-Service or Stop-Service in a hidden, elevated process and block until it
 * exits. IsRegisteredService logs errors and answers false, whereas IsRunning lets exceptions
 * reach its caller, so asking IsRegisteredService first avoids the unregistered-service case
 * there.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using System;

namespace GalmeRen.Controllers.Service
{
    public class AppServiceController
    {
        /// <summary>
        /// GalmeRenServiceWorkerのサービスが登録されているか
        /// </summary>
        public bool IsRegisteredService()
        {
            try
            {
                // "." means the local machine. Reading ServiceName makes ServiceController look
                // the service up, and an InvalidOperationException or Win32Exception from that
                // lookup is logged and answered as false below.
                using (var sc = new System.ServiceProcess.ServiceController(CoreConstFactory.Const.SERVICE_NAME, "."))
                {
                    return !String.IsNullOrWhiteSpace(sc?.ServiceName);
                }
            }
            catch (InvalidOperationException e)
            {
                LogSingleton.Instance.Error(e);
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                LogSingleton.Instance.Error(e);
            }
            return false;
        }

        /// <summary>
        /// GalmeRenServiceWorkerのサービスが起動中か
        /// </summary>
        public bool IsRunning()
        {
            using (var sc = new System.ServiceProcess.ServiceController(CoreConstFactory.Const.SERVICE_NAME, "."))
            {
                if (String.IsNullOrWhiteSpace(sc?.ServiceName))
                    throw new ApplicationException(CoreConstFactory.Const.SERVICE_NAME + "のサービスが登録されていません");

                // Any status other than Running, including StartPending and StopPending, counts as
                // not running.
                return sc.Status == System.ServiceProcess.ServiceControllerStatus.Running;
            }
        }

        /// <summary>
        /// GalmeRenServiceWorkerのサービスを起動する
        /// </summary>
        public void Start()
        {
            // UseShellExecute must be true for the "runas" verb to raise the elevation prompt.
            // WaitForExit blocks the calling thread until PowerShell finishes.
            var psi = new System.Diagnostics.ProcessStartInfo("powershell", "Start-Service -Name " + CoreConstFactory.Const.SERVICE_NAME);
            psi.UseShellExecute = true;
            psi.Verb = "runas";
            psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            try
            {
                var p = System.Diagnostics.Process.Start(psi);
                p.WaitForExit();
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                // A declined elevation prompt throws here; the service is left as it was.
                LogSingleton.Instance.Error(e);
            }
        }

        /// <summary>
        /// GalmeRenServiceWorkerのサービスを停止する
        /// </summary>
        public void Stop()
        {
            // This is the same hidden, elevated PowerShell launch as Start, only with
            // Stop-Service.
            var psi = new System.Diagnostics.ProcessStartInfo("powershell", "Stop-Service -Name " + CoreConstFactory.Const.SERVICE_NAME);
            psi.UseShellExecute = true;
            psi.Verb = "runas";
            psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            try
            {
                var p = System.Diagnostics.Process.Start(psi);
                p.WaitForExit();
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                // A declined elevation prompt throws here; the service is left as it was.
                LogSingleton.Instance.Error(e);
            }
        }
    }
}
