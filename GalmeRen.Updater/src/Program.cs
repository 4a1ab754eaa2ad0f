/*
 * Picks a vendor folder and an app folder from the first command-line argument, builds the
 * installer path under ProgramData from them, and starts that installer with quiet switches and
 * the runas verb. Main then blocks until the installer process exits.
 */
using System.Diagnostics;



namespace GalmeRen.Updater
{
    internal class Program
    {
        static void Main(string[] args)
        {
            string installerFileName = "Installer.exe";

            string companyName;
            // args[0] must be PRO, PC, VPN or OEM; with no arguments the indexing throws, and any
            // other value throws NotImplementedException before anything is started.
            switch (args[0])
            {
                case "PRO":
                case "PC":
                case "VPN":
                    companyName = "CALTEVEX east";
                    break;
                case "OEM":
                    companyName = "BackupStorageService_LV";
                    break;
                default:
                    throw new NotImplementedException();
            }

            string appName;
            // Repeats the same split so the two folder names stay paired: PRO, PC and VPN share
            // one app folder, while OEM gets its own.
            switch (args[0])
            {
                case "PRO":
                case "PC":
                case "VPN":
                    appName = "LV_Pro_Backup_Tool";
                    break;
                case "OEM":
                    appName = "LV_Backup_Tool";
                    break;
                default:
                    throw new NotImplementedException();
            }

            // Builds the path under the machine-wide ProgramData folder, so the installer is found
            // the same way for every user; e.g. "PRO" gives ...\CALTEVEX
            // east\LV_Pro_Backup_Tool\Installer\Installer.exe.
            string installerPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), companyName, appName, "Installer", installerFileName);

            Console.WriteLine($"installerPath: {installerPath}");

            Console.WriteLine("最新のアプリをインストール中です。しばらくお待ちください。");

            var process = Process.Start(new ProcessStartInfo(installerPath, "/quiet /instal")
            {
                CreateNoWindow = false,
                // The runas verb needs shell execute, which only Windows offers for it.
                UseShellExecute = OperatingSystem.IsWindows(),
                Verb = "runas"
            });

            // Blocking here keeps the updater running until the installer has finished.
            process.WaitForExit();
        }
    }
}
