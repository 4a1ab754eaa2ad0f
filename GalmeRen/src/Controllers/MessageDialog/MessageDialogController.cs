/*
 * Holds the controller's shared state and its modal path. The constructor stores the injected
 * account model and decides _isForcedOutputLog, which is forced on when there is no account or
 * when the account's backup settings are not initialized. Loading those settings recreates a
 * default file when it is missing or unreadable, and rethrows any other failure. ShowDialog builds
 * the same parameter model as the non-modal path but opens the dialog through
 * IDialogService.ShowDialog. ShowDialogAndWriteLog follows the same level, log and
 * do-not-redisplay steps as ShowAndWriteLog, and also passes data1 and data2 into the generated
 * text.
 */
using GalmeRen.API.Models;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.UserControls.MessageDialog.Models;
using Prism.Services.Dialogs;
using System;
using System.Management;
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
        /// This field supplies the account id used to pick the per-account settings files. It is
        /// assigned once, in the constructor.
        /// </summary>
        private CommonInjectionModel _injectionModel = null;
        /// <summary>
        /// Every log call in this file's methods passes this flag as isForcedOutputLog.
        /// </summary>
        private bool _isForcedOutputLog = false;

        public MessageDialogController(CommonInjectionModel injectionModel)
        {
            _injectionModel = injectionModel;

            // ログインしていないためログ出力をしない
            if (string.IsNullOrWhiteSpace(injectionModel?.AccountId))
            {
                _isForcedOutputLog = true;
            }
            else
            {
                try
                {
                    var repo = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
                    var loadModel = new BackupSettingModel();

                    try
                    {
                        // The backup settings are loaded only to read IsInitialized at the end.
                        loadModel.Copy(repo.LoadDefault(injectionModel.AccountId));
                    }
                    catch (FileNotExistException ex)
                    {
                        // For a missing file, a default settings file is saved for next time.
                        // loadModel stays freshly constructed, so IsInitialized keeps its
                        // constructor value.
                        LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);

                        // 初期パスワードを使って初期化したファイルを再度作る
                        repo.SaveDefault(new BackupSettingModel(), injectionModel.AccountId);
                    }
                    catch (MessagePack.MessagePackSerializationException ex)
                    {
                        // A deserialization failure is handled like a missing file.
                        LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);

                        // 初期パスワードを使って初期化したファイルを再度作る

                        repo.SaveDefault(new BackupSettingModel(), injectionModel.AccountId);
                    }
                    catch (Exception ex)
                    {
                        // Any other error is logged here and again at the outer catch, and is then
                        // rethrown, so the constructor fails.
                        LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                        throw; // 上位へ通知
                    }

                    // For example, IsInitialized true gives false, so logging is not forced; false
                    // forces it.
                    _isForcedOutputLog = !loadModel.IsInitialized;
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                    throw; // 上位へ通知
                }
            }
        }

        /// <summary>
        /// ダイアログ表示（モーダル、Yes、No等を返却する）
        /// </summary>
        public (ButtonResult, bool) ShowDialog(IDialogService dialog, string Id, string title, string message, bool showDoNotRedisplayCheckBox, 
            MessageDialogLevel level = MessageDialogLevel.Info, DialogButtonType buttonType = DialogButtonType.OnlyOK)
        {
            // As on the non-modal side, only this overload checks dialog for null.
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

            return ShowDialog(dialog, param);
        }

        /// <summary>
        /// ダイアログ表示（モーダル、Yes、No等を返却する）
        /// </summary>
        public (ButtonResult, bool) ShowDialog(IDialogService dialog, MessageDialogParameterModel param)
        {
            // ダイアログ結果取得用の変数
            var result = ButtonResult.None;
            bool isEnabledReadable = false;

            // ダイアログ表示
            DialogParameters dialogParameters = new();
            dialogParameters.Add("params", param);
            // Prism's ShowDialog is modal, so this callback runs when the dialog closes, before
            // the call returns. The locals then hold the user's choice.
            dialog.ShowDialog("MessageDialogView", dialogParameters, x => 
            {
                // A missing or null "isReadable" value counts as false.
                isEnabledReadable = x.Parameters.GetValue<bool?>("isReadable") ?? false;
                result = x.Result;
            });

            return (result, isEnabledReadable);
        }

        /// <summary>
        /// OK／キャンセルあるメッセージダイアログの表示とログへの書き込みを行う
        /// </summary>
        /// <param name="message"></param>
        /// <param name="data1">generateで使用するデータ</param>
        /// <param name="data2">generateで使用するデータ</param>
        /// <returns></returns>
        /// <exception cref="InvalidMessageTypeException"></exception>
        /// <exception cref="NotImplementedException"></exception>
        public ButtonResult ShowDialogAndWriteLog(IDialogService dialog, MessagesForUsers message, string data1 = null, string data2 = null)
        {
            // INFO messages are rejected exactly as in ShowAndWriteLog.
            if (message.MessageType() is MessageType.INFO)
            {
                throw new InvalidMessageTypeException(message.MessageId());
            }

            // ログ出力レベルを決定する
            var dialogLevelKey = message.MessageId().Substring(0, 1).ToLower();
            // The same first-letter mapping is used; for example, "E105" gives Error, and any
            // other prefix throws.
            var level = dialogLevelKey switch
            {
                "e" => MessageDialogLevel.Error,
                "w" => MessageDialogLevel.Warning,
                "i" => MessageDialogLevel.Info,
                _ => throw new NotImplementedException("invalid message id prefix"),
            };

            // data1 and data2, null by default, feed GenerateMessage, so the log and the dialog
            // get the same filled-in text.
            if (message.ShouldWriteToLog())
            {
                switch (level)
                {
                    case MessageDialogLevel.Info:
                        LogSingleton.Instance.Info(message.GenerateMessage(data1, data2), isForcedOutputLog: _isForcedOutputLog);
                        break;
                    case MessageDialogLevel.Warning:
                        LogSingleton.Instance.Warn(message.GenerateMessage(data1, data2), isForcedOutputLog: _isForcedOutputLog);
                        break;
                    case MessageDialogLevel.Error:
                        LogSingleton.Instance.Error(message.GenerateMessage(data1, data2), isForcedOutputLog: _isForcedOutputLog);
                        break;
                    default:
                        break;
                }
            }

            if (message.ShouldShowDialog())
            {
                if (message.ShouldShowDoNotRedisplayCheckBox())
                {
                    // 再表示しないチェックが入っていた場合、処理を継続する
                    var repo = SettingFileRepositoryFactory.CreateReadMessageModelRepository();
                    var loadModel = new AlreadyReadServiceMessageModel();

                    try
                    {
                        try
                        {
                            // A null account id is replaced by an empty string when loading the
                            // read-message list.
                            loadModel.Copy(repo.LoadDefault(_injectionModel.AccountId ?? string.Empty));
                        }
                        catch (FileNotExistException ex)
                        {
                            // The missing-file and corrupt-file cases log at Debug level, save a
                            // default model and go on with the unloaded loadModel.
                            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);

                            // 初期パスワードを使って初期化したファイルを再度作る
                            repo.SaveDefault(new AlreadyReadServiceMessageModel(), _injectionModel.AccountId ?? string.Empty);
                        }
                        catch (MessagePack.MessagePackSerializationException ex)
                        {
                            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);

                            // 初期パスワードを使って初期化したファイルを再度作る

                            repo.SaveDefault(new AlreadyReadServiceMessageModel(), _injectionModel.AccountId ?? string.Empty);
                        }
                        catch (Exception ex)
                        {
                            // Other errors are logged at Debug level here and again by the outer
                            // catch, then rethrown to the caller.
                            LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                            throw; // 上位へ通知
                        }
                    }
                    catch (Exception ex)
                    {
                        LogSingleton.Instance.Debug(ex, isForcedOutputLog: _isForcedOutputLog);
                        throw; // 上位へ通知
                    }

                    // A listed id means the dialog is skipped and None is returned, without a
                    // prompt.
                    if (loadModel.DoNotRedisplayMessageIds.Contains(message.MessageId()))
                    {
                        LogSingleton.Instance.Debug("再表示しないリストに含まれているためメッセージの表示処理をスキップ:" + message.MessageId(), isForcedOutputLog: _isForcedOutputLog);
                        return ButtonResult.None;
                    }
                }

                // The title is taken from Application.Current.MainWindow, which must exist.
                string title = Application.Current.MainWindow.Title;
                // Only the button result is kept; the readable flag from ShowDialog is dropped.
                var (result, _) = ShowDialog(dialog, message.MessageId(), title, message.GenerateMessage(data1, data2), message.ShouldShowDoNotRedisplayCheckBox(), level, message.ButtonType());

                return result;
            }

            // メッセージNoneはダイアログに飛ばない
            return ButtonResult.None;
        }
    }
}
