/*
 * Asks how a paste should save files, then passes the choice back through folderModel.PasteModel
 * rather than through the dialog result, which only carries Yes or No. The constructor wires the
 * OK and Cancel commands and takes the injection model and dialog service from the main window's
 * view model. OnDialogOpened sets both save types on PasteModel to Confirm and disables OK. The OK
 * handler copies the user's choice into PasteModel and closes with Yes, while Cancel restores
 * Confirm and closes with No. An error during OK is logged and shown, and the dialog still closes
 * with Yes.
 */
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Prism.Events;
using GalmeRen.Core.Const;
using static GalmeRen.Core.Utils.CommonUtil;
using GalmeRen.Core.Utils;
using GalmeRen.UserControls.CopySetting.Views;
using GalmeRen.API.Models;
using System.Windows;
using Reactive.Bindings;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.FolderList.Events;
using System.Reactive.Disposables;
using System.Windows.Threading;
using GalmeRen.Controllers.ExclusiveFunction;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.UserControls.FolderList.Models;
using Reactive.Bindings.Extensions;
using Unity;
using GalmeRen.ViewModels;

namespace GalmeRen.UserControls.CopySetting.ViewModels
{
    public class CopySettingConfirmDialogViewModel : BindableBase, IDialogAware
    {
        private FolderModel folderModel;
        private IEventAggregator eventAggregator;
        private Dispatcher dispatcher;
        private CompositeDisposable _disposables = new();
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }
        /// <summary>
        /// Replaced by folderModel's setting in OnDialogOpened, so this initial instance only
        /// stands until the dialog opens.
        /// </summary>
        public Core.Models.CipheredConnectSettingModel ConnectSetting = new Core.Models.CipheredConnectSettingModel();
        public ReactivePropertySlim<string> SourceText { get; set; } = new ReactivePropertySlim<string>(mode: ReactivePropertyMode.Default);
        public ReactivePropertySlim<string> DestinationPath { get; set; } = new ReactivePropertySlim<string>(mode: ReactivePropertyMode.Default);
        public ReactivePropertySlim<Core.Const.FileSaveType> FileSaveType { get; set; } = new ReactivePropertySlim<Core.Const.FileSaveType>(mode: ReactivePropertyMode.Default);
        public ReactivePropertySlim<bool> IsVisibleToNext { get; set; } = new ReactivePropertySlim<bool>(mode: ReactivePropertyMode.Default);
        public ReactiveCommand OnClickOKCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OnClickCancelCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OnRadioCheckCommand { get; } = new ReactiveCommand();
        public ReactivePropertySlim<bool> IsOKButtonEnabled { get; set; } = new ReactivePropertySlim<bool>(mode: ReactivePropertyMode.Default);
        MainWindowViewModel dataContext = null;
        MessageDialogController messageDialogController = null;
        public event Action<IDialogResult> RequestClose;
        private bool canCloseDialog = true;
        public CopySettingConfirmDialogViewModel(IEventAggregator eventAggregator, IDialogService dialogService)
        {
            OnClickOKCommand.Subscribe(OnClickOKButton).AddTo(_disposables);
            OnClickCancelCommand.Subscribe(OnClickCancelButton).AddTo(_disposables);
            // In Default mode the subscription fires at once with the current value and again on
            // every distinct change, so any change of save type enables OK.
            FileSaveType.Subscribe((x) =>
            {
                IsOKButtonEnabled.Value = true;
            });
            dispatcher = Dispatcher.CurrentDispatcher;
            this.eventAggregator = eventAggregator;
            // If the main window's DataContext is not a MainWindowViewModel, dataContext is null
            // and the next line throws; the ! only silences the compiler's null warning.
            dataContext = Application.Current.MainWindow.DataContext as MainWindowViewModel;
            InjectionModel = dataContext!.InjectionModel;
            messageDialogController = new MessageDialogController(InjectionModel);
            folderModel = FolderModel.GetInstance(this.eventAggregator, InjectionModel, dialogService);
        }
        public string Title { get; set; }
        /// <summary>
        /// canCloseDialog starts true and nothing in this class assigns it, so Prism is always
        /// allowed to close the dialog.
        /// </summary>
        public bool CanCloseDialog() => canCloseDialog;
        public void OnDialogOpened(IDialogParameters parameters)
        {
            Title = Application.Current.MainWindow.Title;
            SourceText.Value = parameters.GetValue<string>("SourceText");
            DestinationPath.Value = parameters.GetValue<string>("DestinationPath");
            FileSaveType.Value = Core.Const.FileSaveType.Confirm;
            folderModel.PasteModel.FileSaveType = Core.Const.FileSaveType.Confirm;
            folderModel.PasteModel.TmpFileSaveType = Core.Const.FileSaveType.Confirm;
            // This must come after FileSaveType is set to Confirm, because that assignment can
            // fire the subscription and enable OK. OK then stays disabled until the user picks a
            // different save type.
            IsOKButtonEnabled.Value = false;
            ConnectSetting = folderModel.ConnectSetting;
        }
        public void OnDialogClosed()
        {
            _disposables.Dispose();
        }
        private void OnClickOKButton(object obj)
        {
            try
            {
                //ダイアログから、コピー情報モデルに保存する情報をセットする
                folderModel.PasteModel.FileSaveType = FileSaveType.Value;
                // IsVisibleToNext is always copied, but TmpFileSaveType takes the chosen type only
                // when it is true. Otherwise TmpFileSaveType keeps the Confirm value set at open.
                folderModel.PasteModel.IsVisibleToNext = IsVisibleToNext.Value;
                if (IsVisibleToNext.Value)
                {
                    folderModel.PasteModel.TmpFileSaveType = FileSaveType.Value;
                }
                //元画面を閉じる
                RequestClose?.Invoke(new DialogResult(ButtonResult.Yes));
            }
            catch (Exception ex)
            {
                ExceptionProcess(ex);
            }
        }
        private void OnClickCancelButton(object obj)
        {
            // Any radio change is discarded by resetting to Confirm, and TmpFileSaveType is left
            // as it was set at open.
            folderModel.PasteModel.FileSaveType = Core.Const.FileSaveType.Confirm;
            //元画面を閉じる
            RequestClose?.Invoke(new DialogResult(ButtonResult.No));
        }
        /// <summary>
        /// Logs the exception and shows the generic system-error message, or the out-of-memory
        /// message when the exception is an OutOfMemoryException.
        /// </summary>
        private void ExceptionProcess(Exception ex)
        {
            LogSingleton.Instance.Error(ex);
            MessagesForUsers message = MessagesForUsers.E_COMMON_090012__システムエラー__予期せぬエラーが発生;
            if (ex is OutOfMemoryException)
            {
                message = MessagesForUsers.E_COMMON_090013__システムエラー__メモリ不足が発生;
            }
            messageDialogController.ShowDialogAndWriteLog(dataContext.DialogService, message);
            // Closes with Yes, the same result as a successful OK, so the result alone does not
            // tell the two apart.
            RequestClose?.Invoke(new DialogResult(ButtonResult.Yes));
        }
    }
}
