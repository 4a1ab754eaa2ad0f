/*
 * Drives a Prism dialog that loads a member history list, lets the user tick entries, and hands
 * the ticked ones back as new members. The dialog parameter "MemberInfo" supplies the opener's
 * current member list in OnDialogOpened. The view's loaded command then reads the stored
 * connection settings, fetches the history with the dialog's token, and builds the bindable list
 * and the add command. Clicking add verifies each ticked entry, drops any whose account ID is
 * already present, enforces the 5000-member ceiling and publishes the result through
 * AddMemberEvent before closing. Closing disposes every subscription and cancels the token.
 */
using GalmeRen.Const;
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.ViewModels;
using GalmeRen.UserControls.SyncFolder.Events;
using GalmeRen.UserControls.SyncFolder.Models;
using MessagePack;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using Unity;

namespace GalmeRen.UserControls.SyncFolder.ViewModels
{
    public class GetHistoryDialogViewModel : BindableBase, IDialogAware
    {
        private readonly MainWindowViewModel dataContext;
        /// <summary>
        /// Connection settings loaded in OnLoadedAction and reused for every member check in the
        /// add action.
        /// </summary>
        private CipheredConnectSettingModel connectSetting;
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// One token source for the dialog's whole lifetime; OnDialogClosed cancels and disposes
        /// it.
        /// </summary>
        private readonly CancellationTokenSource cts;
        /// <summary>
        /// Member list passed in by the opener. The duplicate check and the 5000 limit both read
        /// it, so OnDialogOpened must have run before the add button is used.
        /// </summary>
        private MemberModel memberInfo;

        [Dependency]
        public GalmeRen.API.Models.CommonInjectionModel InjectionModel { get; set; }

        [Dependency]
        public IDialogService? DialogService { get; set; }

        public event Action<IDialogResult>? RequestClose;

        public string Title { get; set; }

        public ReadOnlyReactiveCollection<MemberViewModel> MemberList { get; set; }

        public ReadOnlyReactiveProperty<bool> AnyChecked { get; set; }

        public MemberModel historyMemberModel = new MemberModel();

        private readonly CompositeDisposable disposables = new CompositeDisposable();

        public ReactiveCommand OnClickAddMemberButtonCommand { get; set; }

        public ReactiveProperty<bool> IsVisibleProgress { get; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsAddMemberButtonEnabled { get; } = new ReactiveProperty<bool>();

        public ReactiveCommand OnClickCloseButtonCommand { get; } = new ReactiveCommand();

        public ReactiveCommand OnLoadedCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// Wires only the loaded and close commands; MemberList, AnyChecked and the add command
        /// stay null until loading finishes.
        /// </summary>
        public GetHistoryDialogViewModel(IEventAggregator eventAggregator)
        {
            dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            InjectionModel = dataContext.InjectionModel;
            cts = new CancellationTokenSource();
            this.eventAggregator = eventAggregator;
            Title = Application.Current.MainWindow.Title;
            OnLoadedCommand.Subscribe(_ => OnLoadedAction())
                .AddTo(disposables);
            OnClickCloseButtonCommand.Subscribe(_ => OnClickCloseButtonAction())
                .AddTo(disposables);
        }

        /// <summary>
        /// Because this is async void, no task is returned to await, so an exception rethrown here
        /// surfaces on the dispatcher rather than in the command.
        /// </summary>
        private async void OnLoadedAction()
        {
            IsVisibleProgress.Value = true;
            CipheredConnectSettingModelRepository connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            connectSetting = new CipheredConnectSettingModel();
            try
            {
                try
                {
                    connectSetting.Copy(connectSettingRepository.LoadDefault());
                    historyMemberModel.ConnectSetting = connectSetting;
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch(MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (Exception)
                {
                    IsVisibleProgress.Value = false;
                    throw;
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                IsVisibleProgress.Value = false;
                throw;
            }
            try
            {
                // If the fetch throws or is cancelled, the dialog closes with an empty result and
                // nothing below runs.
                await historyMemberModel.GetHistory(cts.Token);
            }
            catch (Exception)
            {
                RequestClose?.Invoke(new DialogResult());
                return;
            }

            // These members are assigned only after the history arrives.
            // RaisePropertyChanged(null) below therefore tells the view that every property may
            // have changed.
            MemberList = historyMemberModel.MemberList.ToReadOnlyReactiveCollection()
                .AddTo(disposables);
            // Merges the IsChecked values of all entries into one flag that is true when any entry
            // is ticked, e.g. ticks [false, true, false] give true.
            AnyChecked = historyMemberModel.MemberList.Select(y => y.IsChecked)
                .CombineLatest(y => y.Any(z => z))
                .ToReadOnlyReactiveProperty()
                .AddTo(disposables);
            // The add command's CanExecute follows AnyChecked, so the button is disabled while
            // nothing is ticked.
            OnClickAddMemberButtonCommand = AnyChecked.ToReactiveCommand();
            OnClickAddMemberButtonCommand.Subscribe(_ => OnClickAddMemberButtonAction())
                .AddTo(disposables);
            RaisePropertyChanged(null);
            IsAddMemberButtonEnabled.Value = false;
            IsVisibleProgress.Value = false;
        }

        private async void OnClickAddMemberButtonAction()
        {
            IsVisibleProgress.Value = true;
            List<MemberViewModel> addList = new List<MemberViewModel>();
            MemberViewModel addMemberInfo;
            try
            {
                // Entries are checked one at a time, each awaiting the server before the next
                // starts.
                foreach (MemberViewModel member in MemberList)
                {
                    if (member.IsChecked.Value)
                    {
                        member.ConnectSetting = connectSetting;
                        // Verifies the entry with the dialog's token before its login ID, mail
                        // address and account ID are copied into a fresh member.
                        await member.CheckId(cts.Token);
                        addMemberInfo = new MemberViewModel(new Member(member.LoginId.Value, member.MailAddress.Value, member.AccountId.Value, false, true, true));
                        if (CheckDuplicate(addMemberInfo))
                        {
                            continue;
                        }
                        addList.Add(addMemberInfo);
                    }
                }
            }
            catch (Exception)
            {
                IsVisibleProgress.Value = false;
                return;
            }

            // Counts existing plus new members. For example, 4995 existing and 6 new give 5001,
            // which shows the error and keeps the dialog open; a total of exactly 5000 passes.
            if (memberInfo.MemberList.Count + addList.Count > 5000)
            {
                ShowErrorDialog(MessagesForUsers.E_PROM0000_110005__同期フォルダ__メンバー5000超過);
                IsVisibleProgress.Value = false;
                return;
            }

            // Publishes only when at least one non-duplicate entry remains, but the dialog closes
            // either way.
            if(addList.Count > 0)
            {
                eventAggregator.GetEvent<AddMemberEvent>().Publish(addList);
            }
            RequestClose?.Invoke(new DialogResult());
        }

        private void OnClickCloseButtonAction()
        {
            RequestClose?.Invoke(new DialogResult());
        }

        /// <summary>
        /// Compares only AccountId values against the opener's member list and returns true on the
        /// first match.
        /// </summary>
        private bool CheckDuplicate(MemberViewModel addMember)
        {
            //メンバーの重複チェック
            foreach (MemberViewModel member in memberInfo.MemberList)
            {
                if (member.AccountId.Value == addMember.AccountId.Value) return true;
            }
            return false;
        }

        private void ShowErrorDialog(MessagesForUsers messageForUsers, string? data1 = null, string? data2 = null)
        {
            MessageDialogController messageDialogController = new MessageDialogController(InjectionModel);
            string title = Application.Current.MainWindow.Title;
            messageDialogController.ShowDialog(dataContext.DialogService
                , messageForUsers.MessageId()
                , title
                , messageForUsers.GenerateMessage(data1, data2)
                , messageForUsers.ShouldShowDoNotRedisplayCheckBox()
                , MessageDialogLevel.Error, messageForUsers.ButtonType());
            return;
        }
        public void OnDialogOpened(IDialogParameters parameters)
        {
            memberInfo = parameters.GetValue<MemberModel>("MemberInfo");
        }

        /// <summary>
        /// Subscriptions are disposed first, then the token is cancelled for any history fetch or
        /// ID check still running.
        /// </summary>
        public void OnDialogClosed()
        {
            disposables.Dispose();
            cts.Cancel();
            cts.Dispose();
        }

        private readonly bool canCloseDialog = true;
        public bool CanCloseDialog() => canCloseDialog;
    }
}
