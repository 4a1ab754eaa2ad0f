/*
 * Stores and updates the auto-backup history list, kept per account as the MessagePack file
 * "BackupHistories.msg", on top of the base setting-file repository. LoadDefault and SaveDefault
 * wrap the base class's _LoadDefault and _SaveDefault in up to five attempts, and every
 * higher-level method goes through them. AddAutoBackupHistory opens a new run group and returns
 * its Guid. LoadAutoBackupHistory, LoadAutoBackupIndividualHistory and
 * SaveAutobackupIndividualHistory later find that group by the Guid. A missing or undeserializable
 * file is answered by writing an empty list and carrying on with empty data.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using MessagePack;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalmeRen.Core.Repositories
{
    /// <summary>
    /// 自動バックアップ履歴情報の設定ファイル情報を取得、更新するクラス
    /// </summary>
    public class AutoBackupHistoryListModelRepository : SettingFileRepositoryBase<AutoBackupHistoryListModel>
    {
        /// <summary>
        /// File name the base class uses for every load and save in this repository.
        /// </summary>
        protected internal override string _FileName => "BackupHistories.msg";

        /// <summary>
        /// Feeds the settable CompanyCode into the base class, so changing the property after
        /// construction changes which company folder later calls use.
        /// </summary>
        protected internal override string _CompanyCode => CompanyCode;

        public string CompanyCode { get; set; }

        /// <summary>
        /// Internal, so instances can only be created inside this assembly.
        /// </summary>
        internal AutoBackupHistoryListModelRepository(string companyCode)
        {
            CompanyCode = companyCode;
        }

        /// <summary>
        /// Makes up to five load attempts for the account's file, logging each failure and
        /// rethrowing the fifth. The initial empty model is always replaced, because the loop ends
        /// either by break after a success or by throw.
        /// </summary>
        public override AutoBackupHistoryListModel LoadDefault(string accountId)
        {
            // A null, empty or whitespace-only account id is rejected before any file access.
            if (string.IsNullOrWhiteSpace(accountId))
            {
                throw new ArgumentNullException("アカウントIDの設定は必須です");
            }

            var result = new AutoBackupHistoryListModel();
            int retryCount = 5;
            for (int i = 1; i <= retryCount; i++)
            {
                try
                {
                    result = _LoadDefault(_LocalFileBaseDirPath, _FileName, accountId, CompanyCode);
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                    if (i == retryCount)
                    {
                        throw;
                    }
                    continue;
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// Reads the account's history file through a temporary copy, so the deserializer never
        /// opens the live file. The path is base directory / CompanyCode / accountId /
        /// BackupHistories.msg.
        /// </summary>
        public AutoBackupHistoryListModel LoadFromCarbonCopy(string accountId)
        {
            if (string.IsNullOrWhiteSpace(accountId))
            {
                throw new ArgumentNullException("アカウントIDの設定は必須です");
            }

            var oldBaseDirPath = System.IO.Path.Combine(_LocalFileBaseDirPath, CompanyCode, accountId);
            var oldFilePath = System.IO.Path.Combine(oldBaseDirPath, _FileName);
            if (!System.IO.File.Exists(oldFilePath))
            {
                throw new FileNotExistException(oldFilePath, "file is not exist");
            }
            // GetTempFileName creates an empty file at once. It is deleted here because File.Copy
            // without overwrite throws if the target exists.
            string tempFilePath = System.IO.Path.GetTempFileName();
            if (System.IO.File.Exists(tempFilePath))
            {
                System.IO.File.Delete(tempFilePath);
            }
            System.IO.File.Copy(oldFilePath, tempFilePath);
            string tempBaseDirPath = System.IO.Path.GetDirectoryName(tempFilePath);
            string tempFileName = System.IO.Path.GetFileName(tempFilePath);

            var result = new AutoBackupHistoryListModel();
            int retryCount = 5;
            for (int i = 1; i <= retryCount; i++)
            {
                try
                {
                    // The temp file already carries the full path, so empty account and company
                    // codes are passed to _LoadDefault.
                    result = _LoadDefault(tempBaseDirPath, tempFileName, "", "");
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                    if (i == retryCount)
                    {
                        throw;
                    }
                    continue;
                }
                break;
            }
            // Removes the temp copy once a load attempt has succeeded.
            if (System.IO.File.Exists(tempFilePath))
            {
                System.IO.File.Delete(tempFilePath);
            }
            return result;
        }

        /// <summary>
        /// Writes the whole list with the same five-attempt retry and logging as LoadDefault.
        /// </summary>
        public override void SaveDefault(AutoBackupHistoryListModel model, string accountId)
        {
            if (string.IsNullOrWhiteSpace(accountId))
            {
                throw new ArgumentNullException("アカウントIDの設定は必須です");
            }

            int retryCount = 5;
            for (int i = 1; i <= retryCount; i++)
            {
                try
                {
                    _SaveDefault(model, _LocalFileBaseDirPath, _FileName, accountId, CompanyCode);
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error(ex);
                    if (i == retryCount)
                    {
                        throw;
                    }
                    continue;
                }
                break;
            }
        }


        /// <summary>
        /// Appends one history group for a backup run and returns its new Guid, which callers keep
        /// to look the run up or update it later. Each source becomes one individual entry. Every
        /// entry shares the group id, starts with defaultStatus (Running unless given) and takes
        /// its destination from the account's backup setting.
        /// </summary>
        public Guid AddAutoBackupHistory(IEnumerable<BackupSourceModel> backupSources, string accountId, AutoBackupExecMode mode, BackupHistoryStatus defaultStatus = BackupHistoryStatus.Running)
        {
            var histories = new AutoBackupHistoryListModel();
            // Read before the history file. If the setting file is missing or corrupt, the entries
            // get the destination of a default BackupSettingModel.
            var backupSetting = LoadBackupSetting(accountId);
            try
            {
                try
                {
                    // LoadDefault has already retried five times before one of these exceptions
                    // arrives here.
                    histories.Copy(LoadDefault(accountId));
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    // A missing or corrupt file is replaced by an empty list. The histories
                    // variable stays empty, so only the new group is saved below.
                    SaveDefault(new AutoBackupHistoryListModel(), accountId);
                }
                catch (MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    SaveDefault(new AutoBackupHistoryListModel(), accountId);
                }
                catch (Exception)
                {
                    // Any other failure propagates, and the outer handler logs it a second time.
                    throw;
                }

                var guid = Guid.NewGuid();
                var individualModels = new List<AutoBackupIndividualHistoryModel>();
                foreach (var item in backupSources)
                {
                    individualModels.Add(new AutoBackupIndividualHistoryModel
                    {
                        GroupId = guid,
                        ClientAutoBackupId = item.ClientAutoBackupId,
                        FullPath = item.BackupSourceFolderFullPath,
                        Status = defaultStatus,
                        BackupDestObjectPath = backupSetting.BackupDestObjectPath
                    });
                }
                var versionString = Environment.Version.ToString().Replace(".", "");
                var ver = int.Parse(versionString);
                histories.Models.Add(new AutoBackupHistoryModel
                {
                    GroupId = guid,
                    BeginTime = DateTime.Now,
                    ExecMode = mode,
                    ExecVersion = ver,
                    Models = individualModels
                });
                // The whole list, old groups plus the new one, is written back in a single save.
                SaveDefault(histories, accountId);
                return guid;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the first group whose GroupId matches, or null when none matches. That includes
        /// the case where the file was missing or corrupt and has just been reset to an empty list.
        /// </summary>
        public AutoBackupHistoryModel LoadAutoBackupHistory(string accountId, Guid groupId)
        {
            var result = new AutoBackupHistoryListModel();
            try
            {
                try
                {
                    result.Copy(LoadDefault(accountId));
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    SaveDefault(new AutoBackupHistoryListModel(), accountId);
                }
                catch (MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    SaveDefault(new AutoBackupHistoryListModel(), accountId);
                }
                catch (Exception)
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }

            // Duplicate group ids are not rejected. Only the first match is returned.
            var selected = result.Models.Where(x => x.GroupId == groupId).FirstOrDefault();
            return selected;
        }




        /// <summary>
        /// Finds the group by groupId and then the entry by clientAutoBackupId. The group must be
        /// in the file, because its Models are read without a null check. A missing entry yields
        /// null.
        /// </summary>
        public AutoBackupIndividualHistoryModel LoadAutoBackupIndividualHistory(string accountId, Guid groupId, string clientAutoBackupId)
        {
            var result = new AutoBackupHistoryListModel();
            try
            {
                try
                {
                    result.Copy(LoadDefault(accountId));
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    SaveDefault(new AutoBackupHistoryListModel(), accountId);
                }
                catch (MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    SaveDefault(new AutoBackupHistoryListModel(), accountId);
                }
                catch (Exception)
                {
                    throw;
                }

            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }

            var selected = result.Models.Where(x => x.GroupId == groupId).FirstOrDefault();
            var selected2 = selected.Models.Where(x => x.ClientAutoBackupId == clientAutoBackupId).FirstOrDefault();
            var returnModel = selected2;
            return returnModel;
        }

        /// <summary>
        /// Load, modify, save. The stored entry for groupId and clientAutoBackupId gets the values
        /// of model through Copy, and the whole list is then written back. Both the group and the
        /// entry must already exist, because neither lookup is checked for null before use.
        /// </summary>
        public void SaveAutobackupIndividualHistory(AutoBackupIndividualHistoryModel model, string accountId, Guid groupId, string clientAutoBackupId)
        {
            var result = new AutoBackupHistoryListModel();
            try
            {
                try
                {
                    result.Copy(LoadDefault(accountId));
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    SaveDefault(new AutoBackupHistoryListModel(), accountId);
                }
                catch (MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    SaveDefault(new AutoBackupHistoryListModel(), accountId);
                }
                catch (Exception)
                {
                    throw;
                }

                var selected = result.Models.Where(x => x.GroupId == groupId).FirstOrDefault();
                var selected2 = selected.Models.Where(x => x.ClientAutoBackupId == clientAutoBackupId).FirstOrDefault();
                // Copies into the instance held inside result, so the change is part of the list
                // saved on the next line.
                selected2.Copy(model);

                SaveDefault(result, accountId);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Loads the account's backup setting through a repository built by the factory. A missing
        /// or corrupt setting file is replaced with a default one, and an empty BackupSettingModel
        /// is returned in that case.
        /// </summary>
        private BackupSettingModel LoadBackupSetting(string accountId)
        {
            var repository = SettingFileRepositoryFactory.CreateBackupSettingModelRepository();
            var result = new BackupSettingModel();
            try
            {
                try
                {
                    result.Copy(repository.LoadDefault(accountId));
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    repository.SaveDefault(new BackupSettingModel(), accountId);
                }
                catch (MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    repository.SaveDefault(new BackupSettingModel(), accountId);
                }
                catch (Exception)
                {
                    throw;
                }

                return result;
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }
    }
}
