/*
 * Loads and saves ConnectSetting.msg with no account ID and an empty company code, and keeps
 * HttpClientManager's proxy setting in step with the model on every load and save.
 */
using System;
using GalmeRen.API.Repositories;
using GalmeRen.Core.Models;

namespace GalmeRen.Core.Repositories
{
    public class CipheredConnectSettingModelRepository : SettingFileRepositoryBase<CipheredConnectSettingModel>
    {
        protected internal override string _FileName => "ConnectSetting.msg";

        internal CipheredConnectSettingModelRepository()
        {
        }

        /// <summary>
        /// Only a blank accountId is accepted; any other throws ArgumentOutOfRangeException. After
        /// loading, the model's proxy setting is pushed to HttpClientManager so later API requests
        /// use it.
        /// </summary>
        public override CipheredConnectSettingModel LoadDefault(string accountId = "")
        {
            if (string.IsNullOrWhiteSpace(accountId))
            {
                var model = this._LoadDefault(this._LocalFileBaseDirPath, this._FileName, accountId, string.Empty);
                HttpClientManager.SetProxySetting(model.GenerateApiProxySetting());
                return model;
            }
            else throw new System.ArgumentOutOfRangeException("引数に不必要なアカウントIDが設定されています");
        }

        public override void SaveDefault(CipheredConnectSettingModel model, string accountId = "")
        {
            if (string.IsNullOrWhiteSpace(accountId))
            {
                // The proxy is applied before the file is written, so it is already in effect even
                // if the save throws.
                HttpClientManager.SetProxySetting(model.GenerateApiProxySetting());
                this._SaveDefault(model, this._LocalFileBaseDirPath, this._FileName, accountId, string.Empty);
            }
            else throw new System.ArgumentOutOfRangeException("引数に不必要なアカウントIDが設定されています");
        }
    }
}
