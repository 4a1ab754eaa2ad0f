/*
 * Shows the message dialog without blocking, through Prism's IDialogService.Show and the view
 * registered as "MessageDialogView". The first Show overload packs its arguments into a
 * MessageDialogParameterModel and hands it to the second, which passes the model under the key
 * "params" and collects the button result and an "isReadable" flag from the close callback.
 * ShowAndWriteLog turns a MessagesForUsers value into a level taken from the first letter of its
 * id and writes a log entry. It then checks the account's do-not-redisplay list, and only after
 * that calls Show.
 */
using GalmeRen.Const;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.MessageDialog.Models;
using Prism.Services.Dialogs;
using System;
using System.Windows;
using MessageDialogLevel = GalmeRen.Const.MessageDialogLevel;

namespace GalmeRen.Controllers.MessageDialog
{
    /// <summary>
    /// MessageDialogControllerクラス
    /// </summary>
    public partial class MessageDialogController
    {
        /// <summary>
        /// ダイアログ表示（ノンモーダル、OK）
        /// </summary>
        public (ButtonResult, bool) Show(IDialogService dialog, string Id, string title, string message, bool showDoNotRedisplayCheckBox,
            MessageDialogLevel level = MessageDialogLevel.Info, DialogButtonType buttonType = DialogButtonType.OnlyOK)
        {
            // Only this overload checks for null; the model overload calls dialog.Show directly.
            if (dialog == null)
            {
                throw new ArgumentNullException(nameof(dialog));
            }

            // パラメータの生成
            var param = new MessageDialogParameterModel()
            {
                DialogButtonType = buttonType,
                Level = level,
                Id = Id,
                Title = title,
                Message = message,
                ShowDoNotRedisplayCheckBox = showDoNotRedisplayCheckBox,
            };

            return Show(dialog, param);
        }

        /// <summary>
        /// ダイアログ表示（ノンモーダル、OK）
        /// </summary>
        public (ButtonResult, bool) Show(IDialogService dialog, MessageDialogParameterModel param)
        {
            // ダイアログ結果取得用の変数
            var result = ButtonResult.None;
            bool isEnabledReadable = false;

            // ダイアログ表示
            DialogParameters dialogParameters = new();
            // The whole model travels under the single key "params" in the Prism DialogParameters.
            dialogParameters.Add("params", param);
            dialog.Show("MessageDialogView", dialogParameters, x =>
            {
                // A missing or null "isReadable" value in the close parameters reads as false.
                isEnabledReadable = x.Parameters.GetValue<bool?>("isReadable") ?? false;
                result = x.Result;
            });

            // Both locals start as None and false, and the tuple returns whatever they hold at
            // this point.
            return (result, isEnabledReadable);
        }

        /// <summary>
        /// OKのみなメッセージダイアログの表示とログへの書き込みを行う
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        /// <exception cref="InvalidMessageTypeException"></exception>
        /// <exception cref="NotImplementedException"></exception>
        public ButtonResult ShowAndWriteLog(IDialogService dialog, MessagesForUsers message)
        {
            // Messages of type INFO are rejected with their id, so only the other types go on to
            // pick a level.
            if (message.MessageType() is MessageType.INFO)
            {
                throw new InvalidMessageTypeException(message.MessageId());
            }

            // ログ出力レベルを決定する
            var dialogLevelKey = message.MessageId().Substring(0, 1).ToLower();
            // The level comes from the id's first letter, lowercased; for example, "W012" gives
            // "w" and so Warning. Any other letter throws NotImplementedException, and an empty id
            // makes Substring throw before this switch is reached.
            var level = dialogLevelKey switch
            {
                "e" => MessageDialogLevel.Error,
                "w" => MessageDialogLevel.Warning,
                "i" => MessageDialogLevel.Info,
                _ => throw new NotImplementedException("invalid message id prefix"),
            };

            // The log text comes from GenerateMessage() with no data arguments, and
            // isForcedOutputLog is passed as false here, not the controller's _isForcedOutputLog
            // field.
            if (message.ShouldWriteToLog())
            {
                switch (level)
                {
                    case MessageDialogLevel.Info:
                        LogSingleton.Instance.Info(message.GenerateMessage(), isForcedOutputLog: false);
                        break;
                    case MessageDialogLevel.Warning:
                        LogSingleton.Instance.Warn(message.GenerateMessage(), isForcedOutputLog: false);
                        break;
                    case MessageDialogLevel.Error:
                        LogSingleton.Instance.Error(message.GenerateMessage(), isForcedOutputLog: false);
                        break;
                    default:
                        break;
                }
            }

            if (message.ShouldShowDialog())
            {
                // The per-account list is consulted only for messages that offer the checkbox; all
                // other messages go straight to the dialog.
                if (message.ShouldShowDoNotRedisplayCheckBox())
                {
                    // 再表示しないチェックが入っていた場合、処理を継続する
                    var repo = SettingFileRepositoryFactory.CreateReadMessageModelRepository();
                    var loadModel = new AlreadyReadServiceMessageModel();

                    try
                    {
                        try
                        {
                            // A null account id becomes an empty string before it is used to load
                            // the read-message settings.
                            loadModel.Copy(repo.LoadDefault(_injectionModel.AccountId ?? string.Empty));
                        }
                        catch (FileNotExistException ex)
                        {
                            // For a missing file, the error is logged and a fresh default file is
                            // saved so a later load finds one. loadModel keeps its constructor
                            // state for this call.
                            LogSingleton.Instance.Error(ex, isForcedOutputLog: false);

                            // 初期パスワードを使って初期化したファイルを再度作る
                            repo.SaveDefault(new AlreadyReadServiceMessageModel(), _injectionModel.AccountId ?? string.Empty);
                        }
                        catch (MessagePack.MessagePackSerializationException ex)
                        {
                            // Content that cannot be deserialized is handled the same way as a
                            // missing file.
                            LogSingleton.Instance.Error(ex, isForcedOutputLog: false);

                            // 初期パスワードを使って初期化したファイルを再度作る

                            repo.SaveDefault(new AlreadyReadServiceMessageModel(), _injectionModel.AccountId ?? string.Empty);
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                    catch (Exception ex)
                    {
                        // This catch also receives failures from SaveDefault in the handlers
                        // above. It logs them at Error and rethrows, so no dialog is shown.
                        LogSingleton.Instance.Error(ex, isForcedOutputLog: false);
                        throw; // 上位へ通知
                    }

                    // For an id already on the list, the dialog is skipped and None is returned.
                    if (loadModel.DoNotRedisplayMessageIds.Contains(message.MessageId()))
                    {
                        LogSingleton.Instance.Debug("再表示しないリストに含まれているためメッセージの表示処理をスキップ:" + message.MessageId(), isForcedOutputLog: false);
                        return ButtonResult.None;
                    }
                }

                // Application.Current.MainWindow must be set here, because its title becomes the
                // dialog title.
                string title = Application.Current.MainWindow.Title;
                // The readable flag from Show is discarded, and only the button result reaches the
                // caller.
                var (result, _) = Show(dialog, message.MessageId(), title, message.GenerateMessage(), message.ShouldShowDoNotRedisplayCheckBox(), level, message.ButtonType());

                return result;
            }

            // メッセージNoneはダイアログに飛ばない
            return ButtonResult.None;
        }
    }
}
