/*
 * Tracks which sync folders have updates, to drive an update badge. It keeps a settings file for
 * each account and mirrors it in an in-memory model. The constructor decides once whether the
 * feature is available. When it is not, Load and IsUpdate return false and Remove does nothing.
 * Load must run before IsUpdate gives stored results, because IsUpdate reads only the in-memory
 * model. Remove calls Load again before it changes and saves the list.
 */
using GalmeRen.API.Models;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using MessagePack;
using System;
using Unity;

namespace GalmeRen.UserControls.FolderList.Models
{
    /// <summary>
    /// 同期フォルダ更新情報取得
    /// </summary>
    public class SyncFolderUpdateBadgeModel
    {
        /// <summary>
        /// リポジトリ
        /// </summary>
        private SyncFolderUpdateNoticeRepository repository;

        /// <summary>
        /// モデル
        /// </summary>
        private SyncFolderUpdateNoticeModel model;

        /// <summary>
        /// 利用可否
        /// </summary>
        private bool isAvailable;

        /// <summary>
        /// モデル
        /// </summary>
        [Dependency]
        public CommonInjectionModel InjectionModel { get; set; }

        /// <summary>
        /// The repository and an empty model are created even when the feature is unavailable.
        /// Availability is fixed here and never changes afterwards.
        /// </summary>
        public SyncFolderUpdateBadgeModel(CommonInjectionModel injectionModel)
        {
            InjectionModel = injectionModel;
            repository = SettingFileRepositoryFactory.CreateSyncFolderUpdateNoticeRepository();
            model = new SyncFolderUpdateNoticeModel();

            // 利用プランが無料もしくは未登録の場合は利用不可
            if (InjectionModel.IsRegistration && InjectionModel.Plan != "0")
            {
                isAvailable = true;
            }
            else
            {
                isAvailable = false;
            }
        }

        /// <summary>
        /// データロード
        /// </summary>
        /// <returns></returns>
        public bool Load()
        {
            if (!isAvailable)
            {
                return false;
            }

            try
            {
                try
                {
                    // The loaded settings are copied into the existing model object, so later
                    // IsUpdate calls see them.
                    model.Copy(repository.LoadDefault(InjectionModel.AccountId));
                }
                catch (FileNotExistException e)
                {
                    LogSingleton.Instance.Error(e);

                    // 存在しない場合は保存
                    repository.SaveDefault(model, InjectionModel.AccountId);
                }
                catch (MessagePackSerializationException e)
                {
                    LogSingleton.Instance.Error(e);

                    // 読み込みに失敗した場合は初期化
                    repository.SaveDefault(model, InjectionModel.AccountId);
                }
                catch (Exception)
                {
                    // Any other exception is rethrown here, then logged once by the outer catch
                    // and rethrown again to the caller.
                    throw;
                }
                return true;
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                throw;
            }
        }

        /// <summary>
        /// 指定のフォルダが更新ありかを調べます
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns>更新ありならTrue</returns>
        public bool IsUpdate(string objectId)
        {
            if (!isAvailable)
            {
                return false;
            }

            // Checks only the in-memory list and does not reload the file.
            return model.UpdateSyncFolderIdList.Contains(objectId);
        }

        /// <summary>
        /// 指定のフォルダの更新ありを解除します
        /// </summary>
        /// <param name="objectId"></param>
        public void Remove(string objectId)
        {
            // Reloads first so the removal applies to the latest saved list. It exits quietly when
            // the feature is unavailable.
            if (!Load())
            {
                return;
            }

            try
            {
                // Saves only when the ID was actually in the list, so an unknown ID causes no file
                // write.
                if (model.UpdateSyncFolderIdList.Remove(objectId))
                {
                    // 保存
                    repository.SaveDefault(model, InjectionModel.AccountId);
                }
            }
            catch (Exception e)
            {
                LogSingleton.Instance.Error(e);
                throw;
            }
        }
    }
}
