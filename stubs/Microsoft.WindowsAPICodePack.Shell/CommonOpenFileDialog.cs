// Stand-in for Microsoft.WindowsAPICodePack-Shell (Microsoft.WindowsAPICodePack.Dialogs:
// CommonOpenFileDialog, CommonFileDialogResult), not served by any registry here. The dialog itself is
// WPF's Microsoft.Win32.OpenFolderDialog (or OpenFileDialog when not picking a folder).
using System.Windows;
using Microsoft.Win32;

namespace Microsoft.WindowsAPICodePack.Dialogs;

public enum CommonFileDialogResult
{
    Ok,
    Cancel,
}

public sealed class CommonOpenFileDialog(string title) : IDisposable
{
    public bool IsFolderPicker { get; set; }

    /// <summary>Puts the process's current directory back after the dialog closes.</summary>
    public bool RestoreDirectory { get; set; }

    public string InitialDirectory { get; set; }

    /// <summary>The chosen folder or file.</summary>
    public string FileName { get; private set; }

    public CommonFileDialogResult ShowDialog() => ShowDialog(null);

    public CommonFileDialogResult ShowDialog(Window owner)
    {
        var currentDirectory = Environment.CurrentDirectory;
        try
        {
            CommonItemDialog dialog = IsFolderPicker ? new OpenFolderDialog() : new OpenFileDialog();
            dialog.Title = title;
            dialog.InitialDirectory = InitialDirectory;
            var chosen = owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
            if (chosen != true) return CommonFileDialogResult.Cancel;
            FileName = dialog is OpenFolderDialog folderDialog ? folderDialog.FolderName : ((OpenFileDialog)dialog).FileName;
            return CommonFileDialogResult.Ok;
        }
        finally
        {
            if (RestoreDirectory) Environment.CurrentDirectory = currentDirectory;
        }
    }

    public void Dispose() { }
}
