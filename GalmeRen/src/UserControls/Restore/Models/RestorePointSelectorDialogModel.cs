/*
 * Backs a restore-point picker. Setup stores the object and path being restored and makes sure a
 * connection setting file exists. It then asks the restore-point API for that object's points and
 * keeps each point's target date as a string in RestorePoints. The other properties hold the
 * user's choices and credentials and are not set by Setup. Errors inside its try blocks are logged
 * rather than thrown, and only an ApiErrorException is returned.
 */
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.API.Utils;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using GalmeRen.Core.Utils;
using GalmeRen.Exceptions;
using MessagePack;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GalmeRen.API.Models;

namespace GalmeRen.UserControls.Restore.Models {
    /// <summary>
    /// 復元データ選択ダイアログのモデルクラス
    /// </summary>
    internal class RestorePointSelectorDialogModel {
        /// <summary>
        /// 復元元オブジェクトID
        /// </summary>
        public string RestoreSourceObjectId { get; set; } = string.Empty;
        /// <summary>
        /// 復元元オブジェクト名
        /// </summary>
        public string RestoreSourceObjectName { get; set; } = string.Empty;
        /// <summary>
        /// 復元元パス
        /// </summary>
        public string RestoreSourcePath { get; set; } = string.Empty;
        /// <summary>
        /// 選択された復元対象日時
        /// </summary>
        public string SelectedRestoreTargetDate { get; set; } = string.Empty;
        /// <summary>
        /// 復元先パス
        /// </summary>
        public string RestoreDestinationPath { get; set; } = string.Empty;
        /// <summary>
        /// 復元ポイント一覧
        /// </summary>
        public List<string> RestorePoints { get; set; } = new List<string>();
        /// <summary>
        /// 復元用ネットワークパス
        /// </summary>
        public string RestoreNetworkPath { get; set; } = string.Empty;
        /// <summary>
        /// 復元元ID
        /// </summary>
        public string RestoreSourceId { get; set; } = string.Empty;
        /// <summary>
        /// 復元元パスワード
        /// </summary>
        public string RestoreSourcePassword { get; set; } = string.Empty;

        /// <summary>
        /// 初期化を行います
        /// </summary>
        /// <param name="InjectionModel">共通設定</param>
        /// <returns>エラー情報</returns>
        public async Task<ApiErrorException> Setup(CommonInjectionModel InjectionModel, string RestoreSourceObjectId, string RestoreSourcePath, string RestoreSourceObjectName, System.Threading.CancellationToken? cancelToken) {
            // 復元元情報の取得
            this.RestoreSourceObjectId = RestoreSourceObjectId;
            this.RestoreSourcePath = RestoreSourcePath;
            this.RestoreSourceObjectName = RestoreSourceObjectName;
            // This stays null unless the fetch throws an ApiErrorException, so a null result does
            // not by itself mean that any points were loaded.
            ApiErrorException exception = null;
            // ロード
            CipheredConnectSettingModelRepository connectSettingRepository = SettingFileRepositoryFactory.CreateCipheredConnectSettingModelRepository();
            // This starts as a fresh model, so when loading fails it is this default that gets
            // saved back.
            CipheredConnectSettingModel connectSetting = new CipheredConnectSettingModel();
            try {
                try {
                    // 接続情報を読み出す
                    connectSetting.Copy(connectSettingRepository.LoadDefault());
                } catch (FileNotExistException ex) {
                    LogSingleton.Instance.Error(ex);
                    // 接続情報データファイルが無い場合は、デフォルトを保存
                    connectSettingRepository.SaveDefault(connectSetting);
                } catch (MessagePackSerializationException ex) {
                    LogSingleton.Instance.Error(ex);
                    // バイナリ形式ファイルが壊れていても、デフォルトを保存
                    connectSettingRepository.SaveDefault(connectSetting);
                } catch (Exception) {
                    // Any other load error, and any error from SaveDefault in the catches above,
                    // reaches the outer catch, which only logs it, so Setup still goes on to fetch
                    // restore points.
                    throw;
                }
            } catch (Exception ex) {
                LogSingleton.Instance.Error(ex);
            }

            // Clearing first stops a repeated Setup call from appending dates twice; after a
            // failed fetch the list stays empty.
            RestorePoints.Clear();
            try {
                FetchRestorePointsResponseModel restorePointsInfo = null;
                // 復元ポイント取得情報を取得するためのパラメータを取得する
                GetRestoreFileListInfo restoreParams = GetRestoreFileListInfo.GetInst();
                // The client is chosen by InjectionModel.InternetProtocol.
                IFetchRestorePoints getRestorePointAPI = SecurityOnlineFactory.GetFetchRestorePointsClient(InjectionModel.InternetProtocol);
                // 復元ポイント一覧取得呼び出し
                await CommonUtil.ExecuteApiWithRetryAsync(
                    async () => {
                        restorePointsInfo = await getRestorePointAPI.GetAsync(
                            InjectionModel,
                            this.RestoreSourceObjectId,
                            cancelToken);
                    },
                    restoreParams.maxRetryCount,
                    5
                );

                // If the call ends without assigning a response, or the list in it is null, this
                // line throws and the general catch logs the error while the returned value stays
                // null.
                foreach (RestorePoint point in restorePointsInfo.RestorePointList) {
                    // 復元リストに復元ポイントデータを追加
                    RestorePoints.Add(point.TargetDate);
                }
            }
            catch (ApiErrorException ex) {
                // Only API errors are handed back for the caller to report; any other exception is
                // logged alone.
                exception = ex;
                LogSingleton.Instance.Error(ex);
            }
            catch (Exception ex) {
                LogSingleton.Instance.Error(ex);
            }
            return exception;
        }
    }
}
