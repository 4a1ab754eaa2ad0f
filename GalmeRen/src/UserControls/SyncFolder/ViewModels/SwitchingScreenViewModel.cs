/*
 * Entry view of the sync folder dialog. When the view loads, it reads which page the dialog was
 * opened for and forwards navigation in "SyncFolderRegion" to that page's view. It passes the
 * dialog's object id and cancellation source, with PreviousScreen set to None.
 */
using GalmeRen.Const;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.UserControls.FolderList.Events;
using GalmeRen.UserControls.SyncFolder.ViewModels;
using GalmeRen.ViewModels;
using Prism.Commands;
using Prism.Common;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Reactive.Bindings;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using Unity;

namespace GalmeRen.UserControls.SyncFolder.ViewModels
{
    public class SwitchingScreenViewModel : BindableBase, INavigationAware
    {

        [Dependency]
        public IRegionManager? RegionManager { get; set; }


        public ReactiveCommand OnLoadedCommand { get; } = new ReactiveCommand();


        public SwitchingScreenViewModel()
        {


            // Takes the last DialogWindow among the application windows and casts its DataContext
            // to SyncFolderDialogViewModel; the cast throws if that window hosts another view
            // model. The values are copied once here, so later changes to the dialog's fields are
            // not seen.
            var dialogWindows = (Application.Current.Windows).OfType<Prism.Services.Dialogs.DialogWindow>().ToList();
            var viewModel = (SyncFolderDialogViewModel)dialogWindows[dialogWindows.Count - 1].DataContext;
            var page = viewModel.Page;
            var objectId = viewModel.ObjectId;
            var Cts = viewModel.Cts;

            // Navigation waits for the loaded command, so the region exists before RequestNavigate
            // runs.
            this.OnLoadedCommand
                .Subscribe(_ =>
                {
                    var parameters = new NavigationParameters();
                    parameters.Add("ObjectId", objectId);
                    parameters.Add("PreviousScreen", SyncFolderMenu.None);
                    parameters.Add("Cts", Cts);

                    // Any page without a case here, such as None or Withdrawal, leaves the region
                    // empty.
                    switch (page)
                    {
                        case (SyncFolderMenu.Delete):
                            this.RegionManager?.RequestNavigate("SyncFolderRegion", "DeleteView", parameters);

                            break;

                        case (SyncFolderMenu.NewCreate):
                            this.RegionManager?.RequestNavigate("SyncFolderRegion", "NewCreateView", parameters);

                            break;

                        case (SyncFolderMenu.SettingChange):

                            // Only the settings change entry adds this flag, telling that view to
                            // fetch the folder detail.
                            parameters.Add("GetDetailInfoFlg", true); //詳細情報の取得フラグ
                            this.RegionManager?.RequestNavigate("SyncFolderRegion", "SettingChangeView", parameters);

                            break;

                        case (SyncFolderMenu.ShowDetail):
                            this.RegionManager?.RequestNavigate("SyncFolderRegion", "ShowDetailView", parameters);

                            break;
                    };
                });

        }

        #region INavigationAware

        public void OnNavigatedTo(NavigationContext navigationContext)
        {

        }

        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        public void OnNavigatedFrom(NavigationContext navigationContext) { }

        #endregion
    }
}
