/*
 * Prepares the list of generations a user can pick for a download. Setup stores the item and
 * source, loads the default connection settings, then asks GuiSecurityOnlineFactory for the
 * generations of the item's ObjectId. The factory calls one of two APIs, chosen by the online
 * flag, and retries each call. Every result is reduced to a GenerationInfo pair of display text
 * and generation value.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.Controllers.Download;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GalmeRen.UserControls.Download.Models
{
    internal class DownloadGenerationSelectorDialogModel
    {
        public DownloadItem DownloadItem { get; set; } = null;
        public bool DownloadSourceIsOnline { get; set; } = false;
        public string DownloadSourcePath { get; set; } = string.Empty;
        public GenerationInfo SelectedGeneration { get; set; } = new GenerationInfo();
        public List<GenerationInfo> DownloadPoints { get; set; } = new List<GenerationInfo>();

        public CipheredConnectSettingModel ConnectSetting = null;

        public async Task Setup(CommonInjectionModel InjectionModel, DownloadItem downloadItem, string downloadSourcePath, bool downloadSourceIsOnline)
        {
            DownloadItem = downloadItem;
            DownloadSourcePath = downloadSourcePath;
            DownloadSourceIsOnline = downloadSourceIsOnline;
            var connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();

            // A fresh instance is created before loading, so ConnectSetting is never null after
            // Setup. If loading fails, this default-state instance is what gets saved and used.
            ConnectSetting = new CipheredConnectSettingModel();
            try
            {
                try
                {
                    // Copy fills the existing instance rather than replacing it, so the object
                    // that the fallback saves is the same one the rest of Setup uses.
                    ConnectSetting.Copy(connectSettingRepository.LoadDefault());
                }
                catch (FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    connectSettingRepository.SaveDefault(ConnectSetting);
                }
                catch (MessagePack.MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    connectSettingRepository.SaveDefault(ConnectSetting);
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
            }

            // Clearing first makes a repeated Setup replace the list instead of appending to it.
            // If the fetch throws, the list stays empty and the exception reaches the caller.
            DownloadPoints.Clear();
            DownloadPoints.AddRange(await GuiSecurityOnlineFactory.GetGenerationInfo(InjectionModel, ConnectSetting, DownloadItem.ObjectId, downloadSourceIsOnline));
        }
    }
    public static class GuiSecurityOnlineFactory
    {
        public static async Task<List<GenerationInfo>> GetGenerationInfo(CommonInjectionModel injectionModel, CipheredConnectSettingModel connectSetting, string objectId, bool onlineArea)
        {
            // The retry limit is shared through the GetRestoreFileListInfo instance, so both API
            // paths use the same count.
            int retryCount = GetRestoreFileListInfo.GetInst().maxRetryCount;

            return onlineArea
                ? await GetOnlineGenerationInfo(injectionModel, connectSetting, objectId, retryCount)
                : await GetSecurityGenerationInfo(injectionModel, connectSetting, objectId, retryCount);
        }
        private static async Task<List<GenerationInfo>> GetSecurityGenerationInfo(CommonInjectionModel injectionModel, CipheredConnectSettingModel connectSetting, string objectId, int retryCount)
        {
            FetchRestorePointsResponseModel resp = null;
            var client = new FetchSecurityFolderRestorePointsRepository().GetClient(injectionModel.InternetProtocol);
            // The helper runs an action that returns nothing, so the lambda writes the response
            // into resp through the closure. resp is read only after the task is awaited.
            var apicallTask = CommonUtil.ExecuteApiWithRetryAsync(async () => { resp = await client.GetAsync(injectionModel, objectId); }, retryCount, 5);
            await apicallTask;
            // Restore points carry only a date, so TargetDate serves as both the shown text and
            // the generation value.
            var results = resp.RestorePointList.Select(item => new GenerationInfo()
            {
                DispStr = item.TargetDate,
                GenerationStr = item.TargetDate,
            }).ToList();
            return results;
        }
        private static async Task<List<GenerationInfo>> GetOnlineGenerationInfo(CommonInjectionModel injectionModel, CipheredConnectSettingModel connectSetting, string objectId, int retryCount)
        {
            FetchFileDetailResponseModel resp = null;
            var client = new FetchFileDetailRepository().GetClient(injectionModel.InternetProtocol);
            var apicallTask = CommonUtil.ExecuteApiWithRetryAsync(async () => { resp = await client.GetAsync(injectionModel, objectId); }, retryCount, 5);
            await apicallTask;
            // Online generations keep them apart: the shown text is TargetDate and the value is
            // GenerationNumberStr.
            var results = resp.ObjectInfo.Generations.Select(item => new GenerationInfo()
            {
                DispStr = item.TargetDate,
                GenerationStr = item.GenerationNumberStr,
            }).ToList();
            return results;
        }
    }
    public class GenerationInfo
    {
        public string DispStr { get; set; } = string.Empty;
        public string GenerationStr { get; set; } = string.Empty;
    }
}
