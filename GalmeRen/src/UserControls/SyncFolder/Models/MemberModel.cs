/*
 * Keeps the member list for a sync folder and resolves members against the server. Member holds
 * the raw reactive fields. MemberViewModel wraps a Member through two-way synchronized properties
 * and can ask the server for an account ID by login ID and e-mail. MemberModel holds a collection
 * of those view models, searches it by account ID and appends recent members fetched from the
 * server's history. Both server calls go through CommonUtil.ExecuteApiWithRetryAsync. Cancellation
 * is rethrown untouched; any other failure is logged, shown in a dialog picked from the HTTP
 * status and server error code, then rethrown.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.SyncFolder;
using GalmeRen.API.Repositories.SyncFolder;
using GalmeRen.Controllers;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Exceptions;
using GalmeRen.ViewModels;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using GalmeRen.Core.Utils;

namespace GalmeRen.UserControls.SyncFolder.Models
{
    /// <summary>
    /// Row-level wrapper for one member. Its dataContext field is read from the main window when
    /// the object is created, so the main window must already exist at that point.
    /// </summary>
    public class MemberViewModel
    {
        /// <summary>メイン画面ViewModel</summary>
        private readonly MainWindowViewModel dataContext = ((FrameworkElement)Application.Current.MainWindow).DataContext as MainWindowViewModel;

        /// <summary>
        /// Set by CheckId and overwritten on each call; nothing else reads it.
        /// </summary>
        private CancellationToken ct;

        /// <summary>ログインID</summary>
        public ReactiveProperty<string> LoginId { get; }
        /// <summary>メールアドレス</summary>
        public ReactiveProperty<string> MailAddress { get; }
        /// <summary>アカウントID</summary>
        public ReactiveProperty<string> AccountId { get; }
        /// <summary>投入先選択ON・OFF</summary>
        public ReactiveProperty<bool> IsChecked { get; }
        /// <summary>ゲストアカウント判定(true→ゲスト、false→ゲスト以外)</summary>
        public ReactiveProperty<bool> IsGuest { get; }
        /// <summary>新規会員判定(true→新規、false→新規以外)</summary>
        public ReactiveProperty<bool> IsNewMember { get; }
        /// <summary>接続設定共通部品</summary>
        public CipheredConnectSettingModel ConnectSetting = new CipheredConnectSettingModel();

        /// <summary>
        /// ToReactivePropertyAsSynchronized links each property two-way to the matching property of
        /// the given Member. Edits made through the view model reach the Member, and changes to the
        /// Member show up here.
        /// </summary>
        public MemberViewModel(Member member)
        {
            LoginId = member.LoginId.ToReactivePropertyAsSynchronized(x => x.Value);
            MailAddress = member.MailAddress.ToReactivePropertyAsSynchronized(x => x.Value);
            AccountId = member.AccountId.ToReactivePropertyAsSynchronized(x => x.Value);
            IsChecked = member.IsChecked.ToReactivePropertyAsSynchronized(x => x.Value);
            IsGuest = member.IsGuest.ToReactivePropertyAsSynchronized(x => x.Value);
            IsNewMember = member.IsNewMember.ToReactivePropertyAsSynchronized(x => x.Value);
        }

        /// <summary>
        /// アカウントIDを検索する
        /// </summary>
        /// <param name="cancellationToken"></param>
        public async Task<string> CheckId(CancellationToken cancellationToken)
        {
            // The caller's token is kept in the field so the retry helper and the cancellation
            // checks use the same one.
            ct = cancellationToken;
            try
            {
                // Fails fast before any client or request is built if cancellation was already
                // requested.
                ct.ThrowIfCancellationRequested();
                // The client is chosen by the protocol setting in ConnectSetting, which starts as
                // a fresh CipheredConnectSettingModel per instance.
                var client = new FetchSyncFolderCheckIdRepository().GetClient(ConnectSetting.InternetProtocol);

                // The e-mail is URL-encoded before sending; for example "a+b@x" becomes
                // "a%2bb%40x". The login ID is sent as is.
                var request = new FetchSyncFolderCheckIdRequestModel()
                {
                    LoginId = LoginId.Value,
                    Email = HttpUtility.UrlEncode(MailAddress.Value),
                };

                // Captured by the retried lambda, so it holds the AccountId from the successful
                // attempt. It stays "" only if the response carried none.
                var accountId = "";
                //=========================
                // ここから処理
                //=========================
                await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                {
                    // Each retry posts the same request object again, together with the main
                    // window's InjectionModel.
                    var response = await client.PostAsync(dataContext.InjectionModel, request);
                    accountId = response.AccountId;
                }, 3, 5, ct);

                // Only reached when the retry helper returns without throwing.
                return accountId;
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown before the general catch, so a cancelled search is
                // neither logged nor shown to the user.
                throw;
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);

                // Default message, kept for any exception that is not an ApiErrorException.
                MessagesForUsers message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                MessageDialogController dialogController = new MessageDialogController(dataContext.InjectionModel);
                if (e is ApiErrorException apiErr)
                {
                    switch (apiErr.StatusCode)
                    {
                        // These statuses are listed explicitly but give the same generic message
                        // as the default branch.
                        case System.Net.HttpStatusCode.BadRequest:          //400
                        case System.Net.HttpStatusCode.Unauthorized:        //401
                        case System.Net.HttpStatusCode.MethodNotAllowed:    //405
                        case System.Net.HttpStatusCode.ServiceUnavailable:  //503
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                        // A 404 is reported to the user as an invalid member rather than a system
                        // error.
                        case System.Net.HttpStatusCode.NotFound:            //404
                            message = MessagesForUsers.E_PROM0000_110012__同期フォルダ__メンバー不正;
                            break;
                        case System.Net.HttpStatusCode.Conflict:            //409
                            // For 409, the message depends on the server's own error code rather
                            // than the HTTP status alone.
                            switch (apiErr.XFBSErrorCode)
                            {
                                case XFBSErrorCode.ERRNUM_AUTH_USER_JUDGE_FOLDER_TOTAL:
                                case XFBSErrorCode.ERRNUM_XFBS_USER_JUDGE_MEMBER_COUNT:
                                case XFBSErrorCode.ERRNUM_XFBS_JUDGE_PHYSICAL:
                                case XFBSErrorCode.ERRNUM_XFBS_JUDGE_CLFOLDER:
                                    message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                                    break;
                                case XFBSErrorCode.ERRNUM_SERVER_OPERATION_AUTH_CHK:
                                    message = MessagesForUsers.E_PROM0000_110004__同期フォルダ__プラン変更無料;
                                    break;
                                case XFBSErrorCode.ERRNUM_SERVER_RPC_GET_TOKEN:
                                    message = MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生;
                                    break;
                                // A "user does not exist" code gets the same invalid-member
                                // message as a 404.
                                case XFBSErrorCode.ERRNUM_AUTH_USER_CHECK_EXIST:
                                    message = MessagesForUsers.E_PROM0000_110012__同期フォルダ__メンバー不正;
                                    break;
                                case XFBSErrorCode.ERRNUM_SERVER_PKI_LICENCE_INFO_GET:
                                    message = MessagesForUsers.MI0129;
                                    break;
                                default:
                                    message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                                    break;
                            }
                            break;
                        default:
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                    }
                }
                // The dialog is shown and logged before rethrowing, so the caller still sees the
                // failure and must not show a second message for it.
                dialogController.ShowDialogAndWriteLog(dataContext.DialogService, message, null, null);
                throw;
            }
        }
    }

    /// <summary>
    /// Owns the member list and the history lookup. Like MemberViewModel, it reads the main
    /// window's DataContext when it is constructed.
    /// </summary>
    public class MemberModel
    {
        /// <summary>メンバーリスト最大値</summary>
        public const int SYNCFOLDER_MEMBER_MAX = 5000;

        /// <summary>
        /// Set by GetHistory on each call and used for its cancellation checks and retries.
        /// </summary>
        private CancellationToken ct;

        /// <summary>メイン画面ViewModel</summary>
        private readonly MainWindowViewModel dataContext = ((FrameworkElement)Application.Current.MainWindow).DataContext as MainWindowViewModel;

        /// <summary>メンバーリスト</summary>
        public ReactiveCollection<MemberViewModel> MemberList { get; set; } = new ReactiveCollection<MemberViewModel>();
        /// <summary>接続設定共通部品</summary>
        public CipheredConnectSettingModel ConnectSetting = new CipheredConnectSettingModel();

        #region メソッド

        /// <summary>
        /// メンバーの検索をおこなう
        /// </summary>
        /// <param name="accountId"></param>
        /// <returns></returns>
        public bool Find(string accountId)
        {
            // A linear scan with ordinal string equality that stops at the first match. A null
            // accountId matches a member whose AccountId is null.
            foreach (MemberViewModel member in MemberList)
            {
                if (member.AccountId.Value == accountId) return true;
            }

            return false;
        }

        /// <summary>
        /// Appends the fetched members to MemberList without clearing it first. Calling this twice
        /// adds the same members again, and Find would still report them once.
        /// </summary>
        public async Task GetHistory(CancellationToken cancellationToken)
        {
            ct = cancellationToken;
            try
            {
                // Throws at once if the token is already cancelled, before any request is made.
                ct.ThrowIfCancellationRequested();
                var client = new FetchSyncFolderGetHistoryRepository().GetClient(ConnectSetting.InternetProtocol);

                //最新メンバーを取得
                FetchSyncFolderGetHistoryResponseModel response = new FetchSyncFolderGetHistoryResponseModel();
                //=========================
                // ここから処理
                //=========================
                await CommonUtil.ExecuteApiWithRetryAsync(async () =>
                {
                    // Requests only the first page, newest first, at most 99 entries; no further
                    // offsets are fetched. Each retry replaces response, so the loop below sees
                    // the last successful result.
                    response = await client.GetAsync(dataContext.InjectionModel, new FetchSyncFolderGetHistoryRequestModel
                    {
                        OrderBy = API.Const.SortOrder.Descending,
                        Limit = 99,
                        Offset = 0,
                    });
                }, 3, 5, ct);

                //変換してリストにセット
                foreach (HistoryMembersList member in response.MembersList)
                {
                    // History members are added unchecked, marked as guests and not new. For
                    // example, an entry (id1, a@x, 123) becomes a row with IsChecked false,
                    // IsGuest true and IsNewMember false.
                    this.MemberList.Add(new MemberViewModel(new Member(member.LoginId, member.Email, member.AccountId, false, true, false)));
                }

                return;
            }
            catch (OperationCanceledException)
            {
                // As in CheckId, cancellation skips logging and the dialog.
                throw;
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);

                MessagesForUsers message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                MessageDialogController dialogController = new MessageDialogController(dataContext.InjectionModel);
                if (e is ApiErrorException apiErr)
                {
                    // Unlike CheckId, 400 is not listed here, but the default branch gives it the
                    // same generic message.
                    switch (apiErr.StatusCode)
                    {
                        case System.Net.HttpStatusCode.Unauthorized:        //401
                        case System.Net.HttpStatusCode.MethodNotAllowed:    //405
                        case System.Net.HttpStatusCode.ServiceUnavailable:  //503
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                        case System.Net.HttpStatusCode.NotFound:            //404
                            message = MessagesForUsers.E_PROM0000_110012__同期フォルダ__メンバー不正;
                            break;
                        case System.Net.HttpStatusCode.Conflict:            //409
                            // A shorter list than in CheckId: member-count, CL-folder and licence
                            // codes fall to the default generic message.
                            switch (apiErr.XFBSErrorCode)
                            {
                                case XFBSErrorCode.ERRNUM_AUTH_USER_JUDGE_FOLDER_TOTAL:
                                case XFBSErrorCode.ERRNUM_XFBS_JUDGE_PHYSICAL:
                                    message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                                    break;
                                case XFBSErrorCode.ERRNUM_SERVER_OPERATION_AUTH_CHK:
                                    message = MessagesForUsers.E_PROM0000_110004__同期フォルダ__プラン変更無料;
                                    break;
                                case XFBSErrorCode.ERRNUM_SERVER_RPC_GET_TOKEN:
                                    message = MessagesForUsers.E_COMMON_090000__通信失敗エラー__通信エラーが発生;
                                    break;
                                case XFBSErrorCode.ERRNUM_AUTH_USER_CHECK_EXIST:
                                    message = MessagesForUsers.E_PROM0000_110012__同期フォルダ__メンバー不正;
                                    break;
                                default:
                                    message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                                    break;
                            }
                            break;
                        default:
                            message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
                            break;
                    }
                }
                // The dialog is shown and the exception rethrown, so members added before the
                // failure stay in the list only if the loop had already run.
                dialogController.ShowDialogAndWriteLog(dataContext.DialogService, message, null, null);
                throw;
            }
        }

        #endregion
    }

    /// <summary>
    /// Plain data holder. Each property is created once, and MemberViewModel binds to these same
    /// instances.
    /// </summary>
    public class Member
    {
        public ReactiveProperty<string> LoginId { get; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> MailAddress { get; } = new ReactiveProperty<string>();

        public ReactiveProperty<string> AccountId { get; } = new ReactiveProperty<string>();

        public ReactiveProperty<bool> IsChecked { get; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsGuest { get; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsNewMember { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// Sets the initial values; later changes come through the bound MemberViewModel properties
        /// or direct writes to Value.
        /// </summary>
        public Member(string loginId, string mailAddress, string accountId, bool isChecked, bool isGuest, bool isNewMember)
        {
            LoginId.Value = loginId;
            MailAddress.Value = mailAddress;
            AccountId.Value = accountId;
            IsChecked.Value = isChecked;
            IsGuest.Value = isGuest;
            IsNewMember.Value = isNewMember;
        }
    }
}
