/*
 * Edits which file extensions automatic backup skips and whether hidden file system objects are
 * backed up, as a Prism modal view model. On navigation it loads the account's default backup
 * settings. It ticks the checkbox of each of thirteen known extensions found there and joins every
 * other stored extension into one comma-separated text field. On the completed command it checks
 * that the service is running, validates the text, confirms that no backup source is in the middle
 * of an auto backup, then rebuilds the exclusion list from checkboxes and text and saves it. Each
 * bound property also mirrors its value into a local model through its subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GalmeRen.API.Models;
using GalmeRen.Const;
using GalmeRen.Controllers.MessageDialog;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using GalmeRen.Models;
using GalmeRen.Utils;
using GalmeRen.Utils.Extensions;
using MessagePack;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Reactive.Bindings;
using Unity;

namespace GalmeRen.UserControls.Preference.Modal.ViewModels
{
    /// <summary>
    /// Services arrive by Unity property injection, so they are unset while the constructor runs.
    /// The constructor only wires subscriptions and the extension tables; all service use waits for
    /// navigation or a command.
    /// </summary>
    public class ExtensionExclusionPreferenceViewModel : BindableBase, IDisposable, INavigationAware
    {
        /// <summary>
        /// 拡張子の登録最大数
        /// </summary>
        const int MAX_EXTENSION_COUNT = 100;
        /// <summary>
        /// 拡張子の登録文字列長最大長
        /// </summary>
        const int MAX_EXTENSION_LENGTH = 400;

        #region #DependencyInjection
        /// <summary>
        /// Supplies the account id that selects the settings file and is passed to every message
        /// dialog controller; OnNavigatedTo does nothing while it is null.
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// Its delegate is invoked with false to close the modal: on back, when the service is not
        /// running, and at the end of the completed action unless saving failed.
        /// </summary>
        [Dependency]
        public ModalDelegateModel ModalDelegateModel { get; set; }

        [Dependency]
        public IRegionManager RegionManager { get; set; }

        [Dependency]
        public IDialogService DialogService { get; set; }
        #endregion

        #region #Command
        /// <summary>
        /// Back and completed both end up invoking the modal delegate; only completed can write
        /// settings.
        /// </summary>
        public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();
        public ReactiveCommand OnClickCompletedButtonCommand { get; } = new ReactiveCommand();
        #endregion

        #region #ReactiveProperty

        /// <summary>
        /// Loaded from and saved to CanBackupHideFileSystemObject of the backup settings.
        /// </summary>
        public ReactiveProperty<bool> IsEnableHiddenObjectUpload { get; set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsEnableExclusionExtensionXls { get; set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsEnableExclusionExtensionXlsx { get; set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsEnableExclusionExtensionPpt { get; set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsEnableExclusionExtensionPptx { get; set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsEnableExclusionExtensionJpg { get; set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsEnableExclusionExtensionPng { get; set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsEnableExclusionExtensionDoc { get; set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsEnableExclusionExtensionDocx { get; set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsEnableExclusionExtensionTxt { get; set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsEnableExclusionExtensionCsv { get; set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsEnableExclusionExtensionMp4 { get; set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsEnableExclusionExtensionAvi { get; set; } = new ReactiveProperty<bool>();

        public ReactiveProperty<bool> IsEnableExclusionExtensionPdf { get; set; } = new ReactiveProperty<bool>();

        /// <summary>
        /// Free-text, comma-separated extensions that have no checkbox; checked by _Validation,
        /// then stripped of spaces, lowercased and split before saving.
        /// </summary>
        public ReactiveProperty<string> ManuallyInputExcludeListString { get; set; } = new ReactiveProperty<string>();
        #endregion

        #region #Model
        /// <summary>
        /// Receives a copy of every bound value through the constructor's subscriptions; saving
        /// reads the bound properties directly.
        /// </summary>
        private Models.ExtensionExclusionPreferenceModel _model = new Models.ExtensionExclusionPreferenceModel();

        /// <summary>
        /// Index-aligned with _extensionCheckBoxList: entry i is the extension ticked by checkbox
        /// i. _Validation relies on this pairing, so both lists must be appended together and in
        /// the same order.
        /// </summary>
        private List<FileExtensions> _extensionList = new List<FileExtensions>();

        private List<ReactiveProperty<bool>> _extensionCheckBoxList = new List<ReactiveProperty<bool>>();
        #endregion

        #region #Constructor
        public ExtensionExclusionPreferenceViewModel()
        {
            // Each subscription forwards its property's value into the matching member of _model.
            IsEnableHiddenObjectUpload.Subscribe(x => _UpdateIsEnableHiddenObjectUpload(x));
            IsEnableExclusionExtensionXls.Subscribe(x => _ModifyIsEnableExclusionExtensionXls(x));
            IsEnableExclusionExtensionXlsx.Subscribe(x => _ModifyIsEnableExclusionExtensionXlsx(x));
            IsEnableExclusionExtensionPpt.Subscribe(x => _ModifyIsEnableExclusionExtensionPpt(x));
            IsEnableExclusionExtensionPptx.Subscribe(x => _ModifyIsEnableExclusionExtensionPptx(x));
            IsEnableExclusionExtensionDoc.Subscribe(x => _ModifyIsEnableExclusionExtensionDoc(x));
            IsEnableExclusionExtensionDocx.Subscribe(x => _ModifyIsEnableExclusionExtensionDocx(x));
            IsEnableExclusionExtensionTxt.Subscribe(x => _ModifyIsEnableExclusionExtensionTxt(x));
            IsEnableExclusionExtensionCsv.Subscribe(x => _ModifyIsEnableExclusionExtensionCsv(x));
            IsEnableExclusionExtensionJpg.Subscribe(x => _ModifyIsEnableExclusionExtensionJpg(x));
            IsEnableExclusionExtensionPng.Subscribe(x => _ModifyIsEnableExclusionExtensionPng(x));
            IsEnableExclusionExtensionMp4.Subscribe(x => _ModifyIsEnableExclusionExtensionMp4(x));
            IsEnableExclusionExtensionAvi.Subscribe(x => _ModifyIsEnableExclusionExtensionAvi(x));
            IsEnableExclusionExtensionPdf.Subscribe(x => _ModifyIsEnableExclusionExtensionPdf(x));
            ManuallyInputExcludeListString.Subscribe(x => _ModifyManuallyInputExcludeListString(x));
            OnClickBackButtonCommand.Subscribe(_ => _OnClickBackButtonAction());
            OnClickCompletedButtonCommand.Subscribe(_ => _OnClickCompletedButtonAction());
            // Clearing first makes the pairs start at index 0; each Add to one list is followed by
            // the matching Add to the other.
            _extensionList.Clear();
            _extensionCheckBoxList.Clear();
            _extensionList.Add(FileExtensions.XLS);
            _extensionCheckBoxList.Add(IsEnableExclusionExtensionXls);
            _extensionList.Add(FileExtensions.XLSX);
            _extensionCheckBoxList.Add(IsEnableExclusionExtensionXlsx);
            _extensionList.Add(FileExtensions.PPT);
            _extensionCheckBoxList.Add(IsEnableExclusionExtensionPpt);
            _extensionList.Add(FileExtensions.PPTX);
            _extensionCheckBoxList.Add(IsEnableExclusionExtensionPptx);
            _extensionList.Add(FileExtensions.DOC);
            _extensionCheckBoxList.Add(IsEnableExclusionExtensionDoc);
            _extensionList.Add(FileExtensions.DOCX);
            _extensionCheckBoxList.Add(IsEnableExclusionExtensionDocx);
            _extensionList.Add(FileExtensions.TXT);
            _extensionCheckBoxList.Add(IsEnableExclusionExtensionTxt);
            _extensionList.Add(FileExtensions.CSV);
            _extensionCheckBoxList.Add(IsEnableExclusionExtensionCsv);
            _extensionList.Add(FileExtensions.JPG);
            _extensionCheckBoxList.Add(IsEnableExclusionExtensionJpg);
            _extensionList.Add(FileExtensions.PNG);
            _extensionCheckBoxList.Add(IsEnableExclusionExtensionPng);
            _extensionList.Add(FileExtensions.MP4);
            _extensionCheckBoxList.Add(IsEnableExclusionExtensionMp4);
            _extensionList.Add(FileExtensions.AVI);
            _extensionCheckBoxList.Add(IsEnableExclusionExtensionAvi);
            _extensionList.Add(FileExtensions.PDF);
            _extensionCheckBoxList.Add(IsEnableExclusionExtensionPdf);
        }
        #endregion

        #region  #Action
        private void _OnClickBackButtonAction()
        {
            // Back discards edits: nothing is written, the modal just closes.
            ModalDelegateModel.ModalDelegate.Invoke(false);
        }

        /// <summary>
        /// 完了ボタンを押した時のアクション
        /// </summary>
        private async void _OnClickCompletedButtonAction()
        {
            // Runs before validation so that, with the service stopped, the modal closes without
            // validation dialogs or any settings file access.
            if (!GalmeRen.Utils.Helpers.AppServiceControllerHelper.IsRunning(InjectionModel, DialogService, RegionManager))
            {
                // サービスが動いていない場合は何もせず画面を閉じる
                ModalDelegateModel.ModalDelegate.Invoke(false);
                return;
            }

            // _Validation shows its own dialog on failure, so returning here leaves the modal open
            // for correction.
            if (!_Validation()) return;

            BackupSettingModelRepository backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
            var backupSettingModel = new BackupSettingModel();
            var messageDialogController = new MessageDialogController(InjectionModel);
            // A missing or undeserializable file is replaced by defaults and the fresh, empty
            // model is then used, so the save below writes this screen's values over those
            // defaults; any other exception is logged and rethrown.
            try
            {
                backupSettingModel.Copy(backupSettingRepository.LoadDefault(InjectionModel.AccountId));
            }
            catch (FileNotExistException e)
            {
                LogSingleton.Instance.Error(e);
                backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
            }
            catch (MessagePackSerializationException e)
            {
                LogSingleton.Instance.Error(e);
                backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                throw;
            }

            // いずれかのバックアップ先に対して、現在バックアップ処理が実行中ではないことを確認する
            var tasks = new List<Task<EachAutoBackupStatusCode>>();
            // All status requests are started before any is awaited, so they run concurrently and
            // WhenAll returns their results in source order.
            foreach (var backupSource in backupSettingModel.BackupSourceList)
            {
                tasks.Add(backupSource.GetAutoBackupStatusCode());
            }

            var results = await Task.WhenAll(tasks);

            // Settings are written only when every source reports None; with no backup sources All
            // returns true and the save proceeds.
            if (results.All(x => x == EachAutoBackupStatusCode.None))
            {
                // A stored file can carry a null list, which must exist before Clear and Add.
                if (backupSettingModel.ExcludeExtensionList == null)
                {
                    backupSettingModel.ExcludeExtensionList = new List<string>();
                }

                // The list is rebuilt from scratch, so an extension unticked or deleted from the
                // text is dropped from the saved settings.
                backupSettingModel.ExcludeExtensionList.Clear();

                // Ticked extensions go in first, in fixed order and in the form
                // GetNameExcludePeriod returns, which is the form OnNavigatedTo matches when
                // reloading; text entries equal to one of them are skipped below.
                if (IsEnableExclusionExtensionXls.Value) backupSettingModel.ExcludeExtensionList.Add(FileExtensions.XLS.GetNameExcludePeriod());
                if (IsEnableExclusionExtensionXlsx.Value) backupSettingModel.ExcludeExtensionList.Add(FileExtensions.XLSX.GetNameExcludePeriod());
                if (IsEnableExclusionExtensionPpt.Value) backupSettingModel.ExcludeExtensionList.Add(FileExtensions.PPT.GetNameExcludePeriod());
                if (IsEnableExclusionExtensionPptx.Value) backupSettingModel.ExcludeExtensionList.Add(FileExtensions.PPTX.GetNameExcludePeriod());
                if (IsEnableExclusionExtensionDoc.Value) backupSettingModel.ExcludeExtensionList.Add(FileExtensions.DOC.GetNameExcludePeriod());
                if (IsEnableExclusionExtensionDocx.Value) backupSettingModel.ExcludeExtensionList.Add(FileExtensions.DOCX.GetNameExcludePeriod());
                if (IsEnableExclusionExtensionTxt.Value) backupSettingModel.ExcludeExtensionList.Add(FileExtensions.TXT.GetNameExcludePeriod());
                if (IsEnableExclusionExtensionCsv.Value) backupSettingModel.ExcludeExtensionList.Add(FileExtensions.CSV.GetNameExcludePeriod());
                if (IsEnableExclusionExtensionJpg.Value) backupSettingModel.ExcludeExtensionList.Add(FileExtensions.JPG.GetNameExcludePeriod());
                if (IsEnableExclusionExtensionPng.Value) backupSettingModel.ExcludeExtensionList.Add(FileExtensions.PNG.GetNameExcludePeriod());
                if (IsEnableExclusionExtensionMp4.Value) backupSettingModel.ExcludeExtensionList.Add(FileExtensions.MP4.GetNameExcludePeriod());
                if (IsEnableExclusionExtensionAvi.Value) backupSettingModel.ExcludeExtensionList.Add(FileExtensions.AVI.GetNameExcludePeriod());
                if (IsEnableExclusionExtensionPdf.Value) backupSettingModel.ExcludeExtensionList.Add(FileExtensions.PDF.GetNameExcludePeriod());

                if (!string.IsNullOrWhiteSpace(ManuallyInputExcludeListString.Value))
                {
                    ManuallyInputExcludeListString.Value.Trim();
                    // Strips leading commas one at a time; the blank check breaks out before
                    // Value[0] could index an empty string. Writing Value also updates the bound
                    // text field.
                    while (ManuallyInputExcludeListString.Value[0].Equals(','))
                    {
                        ManuallyInputExcludeListString.Value = ManuallyInputExcludeListString.Value.Remove(0, 1);
                        if (string.IsNullOrWhiteSpace(ManuallyInputExcludeListString.Value))
                        {
                            break;
                        }
                    }

                    // Example: " Ab, .CD ,ab" has no leading comma, loses its spaces to become
                    // "Ab,.CD,ab", is lowercased and splits into ab, .cd and ab; the loop adds ab
                    // and .cd and skips the second ab.
                    string[] extensions = ManuallyInputExcludeListString.Value.Replace(" ", "").ToLower().Split(",");                    
                    foreach(string extension in extensions)
                    {
                        // Skips entries already present, whether from a checkbox or an earlier
                        // text entry, and the empty piece a trailing comma leaves.
                        if (!backupSettingModel.ExcludeExtensionList.Contains(extension) && !string.IsNullOrWhiteSpace(extension))
                        {
                            backupSettingModel.ExcludeExtensionList.Add(extension);
                        }
                    }
                }

                backupSettingModel.CanBackupHideFileSystemObject = IsEnableHiddenObjectUpload.Value;
                // If writing fails, an error dialog is shown and the method returns without
                // closing, so the user can retry or go back.
                try
                {
                    backupSettingRepository.SaveDefault(backupSettingModel, InjectionModel.AccountId);
                }
                catch (Exception e)
                {
                    LogSingleton.Instance.Error(e);
                    // エラーメッセージを表示
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090004__ファイル操作エラー__ファイルの書き込みに失敗);
                    return;
                }
            }
            else
            {
                // バックアップ不可能な状態(バックアップ実行中)
                messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090034__自動バックアップ中__自動バックアップ中に自動バックアップの設定変更);
            }

            // Reached after a successful save and after the in-progress warning, so both close the
            // modal; in the second case nothing was saved.
            ModalDelegateModel.ModalDelegate.Invoke(false);
        }
        #endregion

        #region #ModifyReactiveProperty

        /// <summary>
        /// These handlers each copy one bound value into _model; they run when the property's value
        /// changes, whether from the view or from code in this class.
        /// </summary>
        private void _UpdateIsEnableHiddenObjectUpload(bool value)
        {
            _model.IsEnableHiddenObjectUpload = value;
        }

        private void _ModifyIsEnableExclusionExtensionXls(bool value)
        {
            _model.IsEnableExclusionExtensionXls = value;
        }
        private void _ModifyIsEnableExclusionExtensionXlsx(bool value)
        {
            _model.IsEnableExclusionExtensionXlsx = value;
        }
        private void _ModifyIsEnableExclusionExtensionPpt(bool value)
        {
            _model.IsEnableExclusionExtensionPpt = value;
        }
        private void _ModifyIsEnableExclusionExtensionPptx(bool value)
        {
            _model.IsEnableExclusionExtensionPptx = value;
        }
        private void _ModifyIsEnableExclusionExtensionDoc(bool value)
        {
            _model.IsEnableExclusionExtensionDoc = value;
        }
        private void _ModifyIsEnableExclusionExtensionDocx(bool value)
        {
            _model.IsEnableExclusionExtensionDocx = value;
        }
        private void _ModifyIsEnableExclusionExtensionTxt(bool value)
        {
            _model.IsEnableExclusionExtensionTxt = value;
        }
        private void _ModifyIsEnableExclusionExtensionCsv(bool value)
        {
            _model.IsEnableExclusionExtensionCsv = value;
        }
        private void _ModifyIsEnableExclusionExtensionJpg(bool value)
        {
            _model.IsEnableExclusionExtensionJpg = value;
        }
        private void _ModifyIsEnableExclusionExtensionPng(bool value)
        {
            _model.IsEnableExclusionExtensionPng = value;
        }
        private void _ModifyIsEnableExclusionExtensionMp4(bool value)
        {
            _model.IsEnableExclusionExtensionMp4 = value;
        }
        private void _ModifyIsEnableExclusionExtensionAvi(bool value)
        {
            _model.IsEnableExclusionExtensionAvi = value;
        }
        private void _ModifyIsEnableExclusionExtensionPdf(bool value)
        {
            _model.IsEnableExclusionExtensionPdf = value;
        }
        private void _ModifyManuallyInputExcludeListString(string value)
        {
            _model.ManuallyInputExcludeListString = value;
        }
        #endregion

        #region #IDisposable
        /// <summary>
        /// Disposes the commands and checkbox properties, ending the constructor's subscriptions on
        /// them.
        /// </summary>
        public void Dispose()
        {
            OnClickBackButtonCommand.Dispose();
            OnClickCompletedButtonCommand.Dispose();
            IsEnableHiddenObjectUpload.Dispose();
            IsEnableExclusionExtensionXls.Dispose();
            IsEnableExclusionExtensionXlsx.Dispose();
            IsEnableExclusionExtensionPpt.Dispose();
            IsEnableExclusionExtensionPptx.Dispose();
            IsEnableExclusionExtensionDoc.Dispose();
            IsEnableExclusionExtensionDocx.Dispose();
            IsEnableExclusionExtensionTxt.Dispose();
            IsEnableExclusionExtensionCsv.Dispose();
            IsEnableExclusionExtensionJpg.Dispose();
            IsEnableExclusionExtensionPng.Dispose();
            IsEnableExclusionExtensionMp4.Dispose();
            IsEnableExclusionExtensionAvi.Dispose();
            IsEnableExclusionExtensionPdf.Dispose();
        }
        #endregion

        #region #INavigationAware
        /// <summary>
        /// Reloads state on every navigation to this view; since IsNavigationTarget returns true,
        /// the same instance can be shown again and must not keep old values.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (InjectionModel is not null)
            {
                BackupSettingModelRepository backupSettingRepository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
                var backupSettingModel = new BackupSettingModel();
                var messageDialogController = new MessageDialogController(InjectionModel);
                // On a missing or unreadable file the user is told, defaults are saved, and the
                // screen shows the fresh model's values; other exceptions are logged and rethrown.
                try
                {
                    backupSettingModel.Copy(backupSettingRepository.LoadDefault(InjectionModel.AccountId));
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e);
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                }
                catch (MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e);
                    messageDialogController.ShowDialogAndWriteLog(DialogService, MessagesForUsers.E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗);
                    backupSettingRepository.SaveDefault(new BackupSettingModel(), InjectionModel.AccountId);
                }
                catch (Exception e)
                {
                    LogSingleton.Instance.Error(e);
                    throw;
                }

                // The hidden-object option takes the stored value directly, with no reset step.
                IsEnableHiddenObjectUpload.Value = backupSettingModel.CanBackupHideFileSystemObject;

                // Everything is reset before stored values are applied, so ticks or text from an
                // earlier visit do not survive.
                ManuallyInputExcludeListString.Value = string.Empty;
                bool defaultValue = false;
                IsEnableExclusionExtensionXls.Value = defaultValue;
                IsEnableExclusionExtensionXlsx.Value = defaultValue;
                IsEnableExclusionExtensionPpt.Value = defaultValue;
                IsEnableExclusionExtensionPptx.Value = defaultValue;
                IsEnableExclusionExtensionDoc.Value = defaultValue;
                IsEnableExclusionExtensionDocx.Value = defaultValue;
                IsEnableExclusionExtensionTxt.Value = defaultValue;
                IsEnableExclusionExtensionCsv.Value = defaultValue;
                IsEnableExclusionExtensionJpg.Value = defaultValue;
                IsEnableExclusionExtensionPng.Value = defaultValue;
                IsEnableExclusionExtensionMp4.Value = defaultValue;
                IsEnableExclusionExtensionAvi.Value = defaultValue;
                IsEnableExclusionExtensionPdf.Value = defaultValue;

                // Each stored extension either ticks its checkbox or, when no known extension
                // matches, is appended to the text with a leading comma. Example: stored entries x
                // and y with no checkbox give ",x,y", which the step below turns into "x,y".
                foreach(var key in backupSettingModel.ExcludeExtensionList)
                {
                    if (_extensionList.Any(x => x.GetNameExcludePeriod().Equals(key)))
                    {
                        // Any above guarantees a match, so FirstOrDefault finds a real entry here;
                        // the switch has a case for each of the thirteen entries of
                        // _extensionList.
                        switch (_extensionList.FirstOrDefault(x => x.GetNameExcludePeriod().Equals(key)))
                        {
                            case FileExtensions.XLS:
                                IsEnableExclusionExtensionXls.Value = true;
                                break;
                            case FileExtensions.XLSX:
                                IsEnableExclusionExtensionXlsx.Value = true;
                                break;
                            case FileExtensions.PPT:
                                IsEnableExclusionExtensionPpt.Value = true;
                                break;
                            case FileExtensions.PPTX:
                                IsEnableExclusionExtensionPptx.Value = true;
                                break;
                            case FileExtensions.DOC:
                                IsEnableExclusionExtensionDoc.Value = true;
                                break;
                            case FileExtensions.DOCX:
                                IsEnableExclusionExtensionDocx.Value = true;
                                break;
                            case FileExtensions.TXT:
                                IsEnableExclusionExtensionTxt.Value = true;
                                break;
                            case FileExtensions.CSV:
                                IsEnableExclusionExtensionCsv.Value = true;
                                break;
                            case FileExtensions.JPG:
                                IsEnableExclusionExtensionJpg.Value = true;
                                break;
                            case FileExtensions.PNG:
                                IsEnableExclusionExtensionPng.Value = true;
                                break;
                            case FileExtensions.MP4:
                                IsEnableExclusionExtensionMp4.Value = true;
                                break;
                            case FileExtensions.AVI:
                                IsEnableExclusionExtensionAvi.Value = true;
                                break;
                            case FileExtensions.PDF:
                                IsEnableExclusionExtensionPdf.Value = true;
                                break;
                        }
                    }
                    else
                    {
                        ManuallyInputExcludeListString.Value += "," + key;
                    }

                }

                if (!string.IsNullOrWhiteSpace(ManuallyInputExcludeListString.Value))
                {
                    // Removes the comma put before the first appended entry; the text is non-blank
                    // only if at least one entry was appended.
                    ManuallyInputExcludeListString.Value = ManuallyInputExcludeListString.Value.Remove(0, 1);
                }
            }
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance rather than create a new one for each
        /// navigation.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion


        /// <summary>
        /// Checks the text field and the combined totals, stopping at the first failure, which is
        /// shown in a dialog and yields false; the completed action saves only on true.
        /// </summary>
        private bool _Validation()
        {
            // エラー
            MessageDialogController c = new MessageDialogController(InjectionModel);

            // 1. OSで使用禁止のファイル名文字を含む場合
            // [\/:*?"<>|]
            string illegalChars = "\\/:*?\"<>|";
            // Rejects the text if it contains any character in illegalChars, which are characters
            // Windows forbids in file names.
            if (illegalChars.Any(x => ManuallyInputExcludeListString.Value.Contains(x)))
            {
                c.ShowDialogAndWriteLog(DialogService, MessagesForUsers.W_PROF0120_090001__システムエラー__拡張子設定に禁止文字を含む);
                return false;
            }

            // 2. コンマが連続している場合
            Regex testSpaceCommaRegex = new Regex(", *,", RegexOptions.Compiled);
            // Matches two commas with only spaces between, such as "a,,b" or "a, ,b"; a single
            // leading or trailing comma passes this check.
            if (testSpaceCommaRegex.IsMatch(ManuallyInputExcludeListString.Value))
            {
                c.ShowDialogAndWriteLog(DialogService, MessagesForUsers.W_PROF0120_090002__システムエラー__拡張子設定にカンマが連続で続いている);
                return false;
            }

            // 3. ドットが連続している場合
            Regex testConsecutivePeriodRegex = new Regex(@"\. *\.", RegexOptions.Compiled);
            // Same rule for periods: "a..b" and "a. .b" fail, while ".a,.b" passes because a comma
            // separates them.
            if (testConsecutivePeriodRegex.IsMatch(ManuallyInputExcludeListString.Value))
            {
                c.ShowDialogAndWriteLog(DialogService, MessagesForUsers.W_PROF0120_090003__システムエラー__拡張子設定にドットが連続で続いている);
                return false;
            }

            // 4. 登録数チェック
            var registCount = 0;
            var registChars = 0;
            // Counts every comma-separated piece of the raw text, blank ones included, and adds
            // its trimmed length plus one for a separator. An empty text still yields one empty
            // piece, counted as one entry of length 0.
            foreach (var exclusionExtension in ManuallyInputExcludeListString.Value.Split(','))
            {
                var trimmedExtension = exclusionExtension.Trim();

                // Each piece is bounded by the core MAX_PATH_LENGTH constant; the first piece over
                // it fails the whole check.
                if (trimmedExtension.Length > Core.Const.CoreConstFactory.Const.MAX_PATH_LENGTH)
                {
                    c.ShowDialogAndWriteLog(DialogService, MessagesForUsers.W_PROF0120_090004__システムエラー__カンマ間の文字列の文字数が261文字以上存在している);
                    return false;
                }

                registCount++;
                registChars += trimmedExtension.Length + 1;
            }

            // 既存のチェックを含めて登録数をカウントする
            for (int i = 0; i < _extensionCheckBoxList.Count; i++)
            {
                // Uses the index pairing set up in the constructor to count each ticked checkbox
                // and add its extension name's length plus a separator.
                if (_extensionCheckBoxList[i].Value)
                {
                    registCount++;
                    registChars += _extensionList[i].GetNameExcludePeriod().Length + 1;
                }
            }

            // Drops the separator counted for the last entry, so the total equals the length of
            // all entries joined by single commas. Example: text "abc, de" with nothing ticked
            // counts 2 entries and 4 + 3 = 7 characters, then 6, the length of "abc,de".
            registChars--;

            // Limits apply to checkboxes and text together: more than MAX_EXTENSION_COUNT entries
            // or MAX_EXTENSION_LENGTH characters fails.
            if (registCount > MAX_EXTENSION_COUNT || registChars > MAX_EXTENSION_LENGTH)
            {
                c.ShowDialogAndWriteLog(DialogService, MessagesForUsers.W_PROF0120_090005__システムエラー__除外ファイル拡張子設定が登録上限を超えている);
                return false;
            }

            return true;
        }
    }
}
