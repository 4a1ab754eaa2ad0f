using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using GalmeRen.ViewModels;
using System.Windows;
using MessageDialogLevel = GalmeRen.Const.MessageDialogLevel;

namespace GalmeRen.Utils.Helpers;

/// <summary>
/// 複数のエラーを1つのダイアログにまとめて表示する
/// </summary>
public static class MultiErrorShowDialogHelper
{
    /// <summary>
    /// message の {0} に各エラーの本文を「・」区切りで入れて表示し、ログへ書き出す
    /// </summary>
    public static void ShowErrorDialog(MessagesForUsers message, List<MessagesForUsers> errorMessages)
    {
        var text = message.GenerateMessage(string.Join("\n・", errorMessages.Distinct().Select(x => x.GenerateMessage())));
        LogSingleton.Instance.Error(text);

        var dataContext = (MainWindowViewModel)Application.Current.MainWindow.DataContext;
        new MessageDialogController(dataContext.InjectionModel).ShowDialog(dataContext.DialogService, message.MessageId(),
            Application.Current.MainWindow.Title, text, false, MessageDialogLevel.Error, DialogButtonType.OnlyOK);
    }
}
