/*
 * Prism dialog that hosts "SyncFolderRegion" for the sync folder screens. OnDialogOpened stores
 * the requested page and object id and creates a new cancellation source, which the region views
 * read and pass along. Any view can close the dialog by publishing CloseDialogEvent; its bool goes
 * back to the opener as "ReloadFlg". On close the region is removed and the event subscription is
 * dropped. The source is then cancelled, disposed and cleared.
 */
using GalmeRen.ViewModels;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Disposables;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Unity;
using System.Threading.Channels;
using System.Collections.Generic;
using System.Data.SqlTypes;
using GalmeRen.Const;
using Prism.Common;
using GalmeRen.Core.Utils;
using GalmeRen.Core.Const;
using GalmeRen.UserControls.SyncFolder.Events;
using static System.Char;
using System.Windows.Threading;
using GalmeRen.UserControls.FolderList.Events;
using GalmeRen.UserControls.FolderList.Models;

namespace GalmeRen.UserControls.SyncFolder.ViewModels
{
    public class SyncFolderDialogViewModel : BindableBase, IDialogAware
    {
        public event Action<IDialogResult>? RequestClose;

        private readonly IEventAggregator eventAggregator;


        private readonly CompositeDisposable disposables = new CompositeDisposable();


        [Dependency]
        public IRegionManager SyncFolderRegionManager { get; set; }


        public string Title { get; set; }

        /// <summary>
        /// Public field read by SwitchingScreenViewModel; created anew on each opening and set to
        /// null after close.
        /// </summary>
        public CancellationTokenSource Cts;

        public SyncFolderMenu Page;

        public string ObjectId;


        private readonly System.Windows.Threading.Dispatcher dispatcher;


        private readonly bool canCloseDialog = true;


        public SyncFolderDialogViewModel(IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            this.SyncFolderRegionManager = regionManager;

            this.eventAggregator = eventAggregator;

            // Captured on the constructing thread so that the close handler can raise RequestClose
            // there even when the event is published from a worker thread, as the withdrawal does.
            this.dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;


            this.Title = Application.Current.MainWindow.Title;

            #region ダイアログを閉じるイベントの登録
            this.eventAggregator.GetEvent<CloseDialogEvent>()
                                            .Subscribe(HandleCloseDialogEvent)
                                             .AddTo(this.disposables);
            #endregion
        }


        /// <summary>
        /// ダイアログを閉じる
        /// </summary>
        /// <param name="reloadFlg"></param>
        private void HandleCloseDialogEvent(bool reloadFlg)
        {
            var param = new DialogParameters();
            // The flag rides in the dialog result so the opener can decide whether to reload;
            // withdrawal sends true, and back or a failed load sends false.
            param.Add("ReloadFlg", reloadFlg);

            dispatcher.Invoke(() =>
            {
                RequestClose?.Invoke(new DialogResult(ButtonResult.None, param));
            });
        }


        #region IDialogAware

        public void OnDialogOpened(IDialogParameters parameters)
        {
            this.Page = parameters.GetValue<SyncFolderMenu>("Page");

            this.ObjectId = parameters.GetValue<string>("ObjectId");

            this.Cts = new CancellationTokenSource();
        }

        public void OnDialogClosed()
        {
            //遷移関連をリセット
            SyncFolderRegionManager.Regions.Remove("SyncFolderRegion");

            this.disposables.Dispose();

            // Cancel comes before Dispose so that a detail fetch still awaiting this token stops.
            this.Cts.Cancel();
            this.Cts.Dispose();
            this.Cts = null;

        }

        /// <summary>
        /// Always true, so the dialog closes whenever it is asked to.
        /// </summary>
        public bool CanCloseDialog() => this.canCloseDialog;

        #endregion
    }
}
