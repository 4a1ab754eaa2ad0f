using GalmeRen.API.Models;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Controllers.Service;
using GalmeRen.Core.Const;
using GalmeRen.Core.Utils;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace GalmeRen.Utils.Helpers;

/// <summary>
/// 設定を変更する前にサービスの起動状態を確かめる
/// </summary>
public static class AppServiceControllerHelper
{
    /// <summary>
    /// サービスが起動中ならtrueを返す。
    /// 未登録または停止中なら設定を変更できない旨を表示してメニュー画面へ戻し、falseを返す(メニュー画面は表示時に停止中のサービスを起動する)
    /// </summary>
    public static bool IsRunning(CommonInjectionModel injectionModel, IDialogService dialogService, IRegionManager regionManager)
    {
        try
        {
            var controller = new AppServiceController();
            if (controller.IsRegisteredService() && controller.IsRunning())
            {
                return true;
            }
        }
        catch (Exception ex) when (ex is InvalidOperationException or System.ComponentModel.Win32Exception)
        {
            LogSingleton.Instance.Error(ex);
        }

        new MessageDialogController(injectionModel).ShowDialogAndWriteLog(dialogService, MessagesForUsers.E_COMMON_090043__共通__サービスが停止している為設定変更できない);
        regionManager.RequestNavigate("ContentRegion", "MainMenuView");
        return false;
    }
}
