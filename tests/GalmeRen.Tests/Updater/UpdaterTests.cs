/*
 * Each test runs the Updater assembly as a separate dotnet process with an edition argument and
 * checks the exit code and side effects. The first test places a shell script at a fixed path
 * under the common application data folder and reads back the arguments it recorded. The second
 * expects an unknown edition to fail with NotImplementedException on stderr.
 */
using System.Diagnostics;
using Xunit;

namespace GalmeRen.Tests.Updater;

/// <summary>
/// Updater を別プロセスで起動し、インストーラ（stubs/Installer.exe の代わりにテストが置くスクリプト）が起動されることを確かめる。
/// </summary>
public class UpdaterTests
{
    private static Process RunUpdater(string edition)
    {
        var updater = Path.Combine(AppContext.BaseDirectory, "Updater.dll");
        var process = Process.Start(new ProcessStartInfo("dotnet", $"\"{updater}\" {edition}") { RedirectStandardOutput = true, RedirectStandardError = true })!;
        // Waits at most 60 seconds; if the process is still running, reading ExitCode afterwards
        // throws.
        process.WaitForExit(60000);
        return process;
    }

    [Fact]
    public void StartsInstallerWithArgumentsAndWaits()
    {
        var dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "CALTEVEX east", "LV_Pro_Backup_Tool", "Installer");
        Directory.CreateDirectory(dir);
        var installer = Path.Combine(dir, "Installer.exe");
        // A GUID in the file name keeps concurrent or repeated runs from sharing one record file.
        var record = Path.Combine(Path.GetTempPath(), $"installer-args-{Guid.NewGuid()}.txt");
        // The one-second sleep before writing means the record only exists on exit if the updater
        // waited.
        File.WriteAllText(installer, $"#!/bin/sh\nsleep 1\necho \"$@\" > '{record}'\n");
        // SetUnixFileMode is unsupported on Windows, so this test needs a Unix host.
        File.SetUnixFileMode(installer, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        try
        {
            var process = RunUpdater("VPN");
            Assert.Equal(0, process.ExitCode);
            // Updater が待ってから終わるので、インストーラの書いた記録はこの時点で揃っている。
            Assert.Equal("/quiet /instal", File.ReadAllText(record).Trim());
        }
        finally
        {
            File.Delete(installer);
            File.Delete(record);
        }
    }

    [Fact]
    public void UnknownEditionIsRefused()
    {
        var process = RunUpdater("XYZ");
        Assert.NotEqual(0, process.ExitCode);
        Assert.Contains("NotImplementedException", process.StandardError.ReadToEnd());
    }
}
