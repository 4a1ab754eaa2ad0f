/*
 * Runs the add-member dialog of a sync folder. The user types a login id and a mail address, and
 * the address is checked locally. The account is then looked up through MemberViewModel.CheckId.
 * The new member is published as an AddMemberEvent unless its account id is already in the list
 * handed over when the dialog opened. The add button is enabled only while both fields hold
 * non-blank text, and this is recomputed on every change. After each accepted entry the values are
 * shown back and the inputs are cleared for the next one; closing the dialog disposes the
 * subscriptions and cancels any running lookup.
 */
using GalmeRen.API.Const;
using GalmeRen.Const;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.SyncFolder.Models;
using MessagePack;
using Prism.Events;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using Unity;
using GalmeRen.API.Models;
using GalmeRen.ViewModels;

namespace GalmeRen.UserControls.SyncFolder.ViewModels
{
    public class AddMemberDialogViewModel : BindableBase, IDialogAware
    {
        private readonly IEventAggregator eventAggregator;
        private readonly MainWindowViewModel dataContext;
        /// <summary>
        /// Created in the constructor and cancelled in OnDialogClosed, so a CheckId lookup still
        /// awaiting when the dialog closes receives a cancelled token.
        /// </summary>
        private readonly CancellationTokenSource cts;
        /// <summary>
        /// The folder's current members, taken from the "MemberInfo" dialog parameter in
        /// OnDialogOpened; CheckDuplicate and the 5000 limit both read its MemberList, so it must
        /// be set before the add button is used.
        /// </summary>
        private MemberModel memberInfo;
        private bool dispMemberData;
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        public ReactiveProperty<string> LoginId { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> MailAddress { get; } = new ReactiveProperty<string>();
        public ReactiveProperty<bool> IsAddMemberButtonEnabled { get; } = new ReactiveProperty<bool>();
        public ReactiveCommand OnClickCloseButtonCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OnClickAddMemberButtonCommand { get; } = new ReactiveCommand();
        public ReactiveProperty<bool> IsVisibleProgress { get; } = new ReactiveProperty<bool>();
        
        public event Action<IDialogResult> RequestClose;
        public bool CanCloseDialog() => canCloseDialog;
        private readonly CompositeDisposable disposables = new CompositeDisposable();
        private readonly bool canCloseDialog = true;
        public string Title { get; set; }
        public bool DispMemberData
        {
            get => dispMemberData;
            set => SetProperty(ref dispMemberData, value);
        }
        private string loginIdForView;
        public string LoginIdForView
        {
            get => loginIdForView;
            set => SetProperty(ref loginIdForView, value);
        }
        private string mailAddressForView;
        public string MailAddressForView
        {
            get => mailAddressForView;
            set => SetProperty(ref mailAddressForView, value);
        }

        public AddMemberDialogViewModel(IEventAggregator eventAggregator)
        {
            dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;

            InjectionModel = dataContext.InjectionModel;
            cts = new CancellationTokenSource();
            this.eventAggregator = eventAggregator;
            Title = Application.Current.MainWindow.Title;
            // Replaces the command created by the property initializer with one whose CanExecute
            // follows IsAddMemberButtonEnabled, so the button is disabled whenever a field is
            // blank; the subscriptions below attach to this replacement.
            OnClickAddMemberButtonCommand = IsAddMemberButtonEnabled
                .Select(x => x)
                .ToReactiveCommand();
            OnClickAddMemberButtonCommand.Subscribe(_ => OnClickAddMemberButtonAction()).AddTo(disposables);
            OnClickCloseButtonCommand.Subscribe(_ => OnClickCloseButtonAction()).AddTo(disposables);
            // A ReactiveProperty pushes its current value on subscription, so
            // AddMemberButtonEnable already runs once here; afterwards every edit of either field
            // re-evaluates the button.
            LoginId.Subscribe(_ => AddMemberButtonEnable()).AddTo(disposables);
            MailAddress.Subscribe(_ => AddMemberButtonEnable()).AddTo(disposables);
            DispMemberData = false;
            IsAddMemberButtonEnabled.Value = false;
        }

        private void OnClickCloseButtonAction()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.None));
        }
        /// <summary>
        /// Every exit sets IsVisibleProgress back to false. A failed address check, a failed or
        /// null lookup, or the member limit each end the action without publishing.
        /// </summary>
        private async void OnClickAddMemberButtonAction()
        {
            IsVisibleProgress.Value = true;
            var loginId = LoginId.Value;
            var mailAddress = MailAddress.Value;
            if (!MailAddressCheckResult(MailAddress.Value))
            {
                IsVisibleProgress.Value = false;
                return;
            }
            // The account id is unknown at this point. It is filled in only after CheckId succeeds,
            // before the duplicate test.
            var addMemberInfo = new MemberViewModel(new Member(loginId, mailAddress, "",false, true, true));

            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            CipheredConnectSettingModel connectSetting = new CipheredConnectSettingModel();

            try
            {
                try
                {
                    // Loads the saved connection setting into a fresh object. A missing or
                    // undeserialisable file is logged, the empty setting is saved as the new
                    // default, and the lookup still runs. Any other error hides the progress, is
                    // logged by the outer catch and rethrown.
                    connectSetting.Copy(connectSettingRepository.LoadDefault());
                    addMemberInfo.ConnectSetting = connectSetting;
                }catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    connectSettingRepository.SaveDefault(connectSetting);
                }
                catch (MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    connectSettingRepository.SaveDefault(connectSetting);
                }catch (Exception)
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

            string accountId;

            try
            {
                // Any exception from the lookup ends the action silently, as does a null result;
                // the dialog stays open with its input intact.
                accountId = await addMemberInfo.CheckId(cts.Token);
            }
            catch (Exception)
            {
                IsVisibleProgress.Value = false;
                return;
            }
            if (accountId == null)
            {
                IsVisibleProgress.Value = false;
                return;
            }
            addMemberInfo.AccountId.Value = accountId;
            // A member whose account id is already listed is not published again, but the steps
            // below still show the entered values and clear the inputs.
            if (!CheckDuplicate(addMemberInfo))
            {
                // The limit counts the new member: with 4999 members the add is allowed (5000 in
                // all), with 5000 it would make 5001 and the error is shown instead.
                if (memberInfo.MemberList.Count + 1 > 5000)
                {
                    ShowErrorDialog(MessagesForUsers.E_PROM0000_110005__同期フォルダ__メンバー5000超過);
                    IsVisibleProgress.Value = false;
                    return;
                }
                List <MemberViewModel> memberModel= new List<MemberViewModel>();
                memberModel.Add(addMemberInfo);
                eventAggregator.GetEvent<Events.AddMemberEvent>().Publish(memberModel);
            }
            // Keeps the last added values visible while LoginId and MailAddress are emptied;
            // AddMemberButtonEnable is called directly so the button turns off for the now-blank
            // fields.
            LoginIdForView = loginId;
            MailAddressForView = mailAddress;
            DispMemberData = true;
            LoginId.Value = "";
            MailAddress.Value = "";
            AddMemberButtonEnable();
            IsVisibleProgress.Value = false;
        }
        /// <summary>
        /// Both fields need at least one non-whitespace character; null or spaces-only text such as
        /// "  " disables the button.
        /// </summary>
        private void AddMemberButtonEnable()
        {
            string loginIdText = LoginId.Value;
            string mailAddressText = MailAddress.Value;
            if (loginIdText == null || loginIdText.Trim().Length == 0 || mailAddressText == null || mailAddressText.Trim().Length == 0)
            {
                IsAddMemberButtonEnabled.Value = false;
            }
            else
            {
                IsAddMemberButtonEnabled.Value = true;
            }
        }
        /// <summary>
        /// Shows one error dialog for the first failing rule and returns false, or returns true
        /// when all rules pass. Regex.IsMatch is not anchored, so each pattern only has to match
        /// somewhere inside the address.
        /// </summary>
        private bool MailAddressCheckResult(string MailAddress)
        {
            var str = MailAddress;
            var itemName = "メールアドレス";

            // Too-long input is reported with the item label and "256" as the two message
            // arguments.
            if (str.Length > ApiConstFactory.Const.MAIL_ADDRESS_CHARACTER_LIMIT)
            {
                var ByteSize = "256";
                ShowErrorDialog(MessagesForUsers.E_PROM0000_110007__同期フォルダ__文字数エラー, itemName, ByteSize);
                return false;
            }
            if (!Regex.IsMatch(str, @"[^\s]+@[^\s]+"))
            {
                ShowErrorDialog(MessagesForUsers.E_PROM0000_110013__同期フォルダ__メアド形式不正, itemName, null);
                return false;
            }
            if (!Regex.IsMatch(str, @"[a-zA-Z0-9!#$%&'*+/=?^_`{|}~.-]+@[a-zA-Z0-9-]+[.]+[a-z]"))
            {
                ShowErrorDialog(MessagesForUsers.E_PROM0000_110013__同期フォルダ__メアド形式不正, itemName, null);
                return false;
            }
            if (str[0].ToString() == "." || str[str.Length - 1].ToString() == "." || //ピリオドが先頭、または末尾にある場合
                    str[0].ToString() == "-" || str[str.Length - 1].ToString() == "-") // ハイフンが先頭、または末尾にある場合
            {
                ShowErrorDialog(MessagesForUsers.E_PROM0000_110013__同期フォルダ__メアド形式不正, itemName, null);
                return false;
            }
            var DomainName = str.Split("@")[1];
            // Rejects a doubled period or hyphen after the domain's first character, and a domain
            // starting with a period: "mail..com" has ".." at index 4 and fails.
            if (DomainName.IndexOf("..") > 0 || DomainName.IndexOf("--") > 0 || DomainName.IndexOf(".") == 0)
            {
                ShowErrorDialog(MessagesForUsers.E_PROM0000_110013__同期フォルダ__メアド形式不正, itemName, null);
                return false;
            }
            if (!Regex.IsMatch(DomainName, @"[a-zA-Z]"))
            {
                ShowErrorDialog(MessagesForUsers.E_PROM0000_110013__同期フォルダ__メアド形式不正, itemName, null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares account ids only, not login ids or mail addresses, and returns true as soon as
        /// any listed member has the same value.
        /// </summary>
        private bool CheckDuplicate(MemberViewModel addMember)
        {
            foreach(MemberViewModel member in memberInfo.MemberList)
            {
                if(member.AccountId.Value == addMember.AccountId.Value)
                return true;
            }
            return false;
        }
        /// <summary>
        /// Each error uses the main window title as its dialog title and fills the message template
        /// with up to two optional arguments.
        /// </summary>
        private void ShowErrorDialog(MessagesForUsers messageForUsers, string data1 = null, string data2 = null)
        {
            var messageDialogController = new MessageDialogController(InjectionModel);
            var title = Application.Current.MainWindow.Title;
            messageDialogController.ShowDialog(dataContext.DialogService, messageForUsers.MessageId(), title, messageForUsers.GenerateMessage(data1, data2), messageForUsers.ShouldShowDoNotRedisplayCheckBox(), MessageDialogLevel.Error, messageForUsers.ButtonType());
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            memberInfo = parameters.GetValue<MemberModel>("MemberInfo");
        }
        /// <summary>
        /// Disposing first stops further command and field handlers; cancelling then signals the
        /// token passed to any lookup still awaiting.
        /// </summary>
        public void OnDialogClosed()
        {
            disposables.Dispose();
            cts.Cancel();
            cts.Dispose();
        }
    }
}
