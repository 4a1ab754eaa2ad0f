/*
 * Drives a general message dialog shown through Prism's dialog service. OnDialogOpened reads a
 * MessageDialogParameterModel under the key "params", picks an icon by level and fills the
 * reactive properties, and subscriptions copy each of those values into a private
 * MessageDialogModel. The Yes, No and Cancel commands each close the dialog by raising
 * RequestClose with the matching ButtonResult. If the checkbox is ticked when the dialog closes,
 * OnDialogClosed loads the account's already-read message record, appends this dialog's ID to
 * DoNotRedisplayMessageIds and saves it back. InjectionModel must be set by the container before
 * closing, because its AccountId keys that record.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Media.Imaging;

using Prism.Mvvm;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Unity;

using GalmeRen.API.Models;
using GalmeRen.Exceptions;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.UserControls.MessageDialog.Models;

namespace GalmeRen.UserControls.MessageDialog.ViewModels
{
    /// <summary>
    /// メッセージダイアログのViewModel
    /// </summary>
    public class MessageDialogViewModel : BindableBase, IDialogAware
    {
        /// <summary>
        /// システム内変数: ID
        /// </summary>
        private string _id;

        /// <summary>
        /// 注入モデル
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        // ウインドウを閉じる際に発火させるイベント。
        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// ダイアログタイトル(DialogTitle.Valueのゲッター)
        /// </summary>
        public string Title { get => DialogTitle.Value; }

        /// <summary>
        /// システム内変数: メッセージダイアログモデル
        /// </summary>
        private MessageDialogModel _model = new MessageDialogModel();

        /// <summary>
        /// システム内変数: デタッチ用
        /// </summary>
        private CompositeDisposable _disposables = new CompositeDisposable();

        /// <summary>
        /// ダイアログのタイトルテキスト
        /// </summary>
        public ReactiveProperty<string> DialogTitle { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// インフォメーションアイコン画像
        /// </summary>
        public ReactiveProperty<BitmapSource> IconImage { get; } = new ReactiveProperty<BitmapSource>();

        /// <summary>
        /// メッセージ
        /// </summary>
        public ReactiveProperty<string> Message { get; } = new ReactiveProperty<string>();

        /// <summary>
        /// チェックボックスが選択されているかどうか
        /// </summary>
        public ReactiveProperty<bool> IsAcceptedDoNotShow { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// ShowDoNotRedisplayCheckBox: 再表示しないチェックボックスを表示するか
        /// </summary>
        public ReactiveProperty<bool> ShowDoNotRedisplayCheckBox { get; } = new ReactiveProperty<bool>();

        /// <summary>
        /// ボタンのタイプ
        /// </summary>
        public ReactiveProperty<DialogButtonType> Type { get; } = new ReactiveProperty<DialogButtonType>();

        /// <summary>
        /// はい/更新ボタンコマンド
        /// </summary>
        public ReactiveCommand YesCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// いいえボタンコマンド
        /// </summary>
        public ReactiveCommand NoCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// キャンセルボタンコマンド
        /// </summary>
        public ReactiveCommand CancelCommand { get; } = new ReactiveCommand();

        /// <summary>
        /// システム内メソッド: コンストラクタ
        /// </summary>
        public MessageDialogViewModel()
        {
            // バインド
            DialogTitle.Subscribe(x => _model.Title = x).AddTo(_disposables);
            // ReactiveProperty emits its current value on subscription, so the model receives the
            // default values at once and then every later change.
            IconImage.Subscribe(x => _model.IconImage = x).AddTo(_disposables);
            Message.Subscribe(x => _model.Message = x).AddTo(_disposables);
            IsAcceptedDoNotShow.Subscribe(x => _model.IsAcceptedDoNotShow = x).AddTo(_disposables);
            Type.Subscribe(x => _model.Type = x).AddTo(_disposables);

            // はい/更新ボタン
            YesCommand.Subscribe(x =>
            {
                // RequestClose stays null until the dialog service attaches its handler. The
                // null-conditional call makes a click before that point do nothing.
                RequestClose?.Invoke(new DialogResult(ButtonResult.Yes));
            }).AddTo(_disposables);

            // いいえボタン
            NoCommand.Subscribe(x =>
            {
                RequestClose?.Invoke(new DialogResult(ButtonResult.No));
            }).AddTo(_disposables);

            // キャンセルボタン
            CancelCommand.Subscribe(x =>
            {
                RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
            }).AddTo(_disposables);
        }

        #region [Prism, IDialogAwareインターフェイスからのメソッド]

        /// <summary>
        /// ダイアログを閉じていいかの判定
        /// </summary>
        /// <returns></returns>
        public bool CanCloseDialog()
        {
            // Closing is never vetoed, so the window's own close button also ends the dialog
            // without any of the three commands running.
            return true;
        }

        /// <summary>
        /// 処理終了時の処理
        /// </summary>
        public void OnDialogClosed()
        {
            // チェックボックスが選択されている場合はそれを保存しておく
            if (IsAcceptedDoNotShow.Value)
            {
                // The record is written whichever way the dialog was closed; only the checkbox
                // state decides it.
                var repositogy = SettingFileRepositoryFactory.CreateReadMessageModelRepository();
                var model = new AlreadyReadServiceMessageModel();
                try
                {
                    try
                    {
                        // Copy fills the fresh model from the stored record. If loading fails
                        // below, the model keeps its newly constructed contents, and the ID is
                        // added to those instead.
                        model.Copy(repositogy.LoadDefault(InjectionModel.AccountId));
                    }
                    catch (FileNotExistException fneEx)
                    {
                        // ファイルが存在しない場合はデフォルトで作成
                        LogSingleton.Instance.Error(fneEx);
                        // A missing file is logged and replaced with a default record. Execution
                        // then continues, so the ID is still added and saved below.
                        repositogy.SaveDefault(new AlreadyReadServiceMessageModel(), InjectionModel.AccountId);
                    }
                    catch (MessagePack.MessagePackSerializationException msEx)
                    {
                        // ファイルが壊れてる場合もデフォルトで作成
                        LogSingleton.Instance.Error(msEx);
                        // Unreadable MessagePack data is handled the same way. Because the model
                        // was never filled, IDs stored in the damaged file are not carried over
                        // into the new save.
                        repositogy.SaveDefault(new AlreadyReadServiceMessageModel(), InjectionModel.AccountId);
                    }
                    catch (Exception)
                    {
                        // 未知のエラーはエラー
                        throw;
                    }

                    // 再表示しないIDを追加
                    model.DoNotRedisplayMessageIds.Add(_id);

                    // 保存
                    repositogy.SaveDefault(model, InjectionModel.AccountId);
                }
                catch (Exception ex)
                {
                    // Unknown load errors are rethrown by the inner block and arrive here, as do
                    // save failures. They are logged once and rethrown out of OnDialogClosed.
                    LogSingleton.Instance.Error(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// 開くダイアログ情報を渡す
        /// </summary>
        /// <param name="parameters"></param>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            // パラメータを渡す
            var param = parameters.GetValue<MessageDialogParameterModel>("params");
            // Only these three levels set an icon. Any other level leaves IconImage unchanged,
            // which is null on a fresh instance.
            switch (param.Level)
            {
                case Const.MessageDialogLevel.Info:
                    IconImage.Value = new BitmapImage(new Uri($"pack://application:,,,/Resources/Dialog/info.png", UriKind.Absolute));
                    break;

                case Const.MessageDialogLevel.Warning:
                    IconImage.Value = new BitmapImage(new Uri($"pack://application:,,,/Resources/Dialog/warnig.png", UriKind.Absolute));
                    break;

                case Const.MessageDialogLevel.Error:
                    IconImage.Value = new BitmapImage(new Uri($"pack://application:,,,/Resources/Dialog/error.png", UriKind.Absolute));
                    // Error dialogs find their own DialogWindow by matching its DataContext to
                    // this view model and make the main window its owner. If no such window is
                    // found, the owner is left as it was.
                    var window = Application.Current.Windows.OfType<DialogWindow>().Where(x => x.DataContext == this).FirstOrDefault();

                    // ウィンドウ
                    if (window != null)
                    {
                        // オーナーをメインウィンドウにする
                        window.Owner = Application.Current.MainWindow;
                    }

                    break;
            }

            // 渡された値を表示する
            Type.Value = param.DialogButtonType;
            Message.Value = param.Message;
            DialogTitle.Value = param.Title;
            // This only controls whether the checkbox is visible. IsAcceptedDoNotShow is not set
            // here, so it starts false on a new instance.
            ShowDoNotRedisplayCheckBox.Value = param.ShowDoNotRedisplayCheckBox;
            // The ID is stored only here. OnDialogClosed reads it to record which message should
            // not be shown again.
            _id = param.Id;
        }

        #endregion
    }
}
