/*
 * Loads and saves LoginSetting.msg through SettingFileRepositoryBase with an empty company code,
 * and accepts no account ID.
 */
using System;
using GalmeRen.Core.Models;

namespace GalmeRen.Core.Repositories
{
    public class CipheredLoginSettingModelRepository : SettingFileRepositoryBase<CipheredLoginSettingModel>
    {
        protected internal override string _FileName => "LoginSetting.msg";

        internal CipheredLoginSettingModelRepository()
        {
        }

        /// <summary>
        /// A non-blank accountId throws ArgumentOutOfRangeException; a blank one is passed on to
        /// _LoadDefault with an empty company code, and SaveDefault applies the same rule.
        /// </summary>
        public override CipheredLoginSettingModel LoadDefault(string accountId = "")
        {
            if (string.IsNullOrWhiteSpace(accountId))
            {
                return this._LoadDefault(this._LocalFileBaseDirPath, this._FileName, accountId, string.Empty);
            }
            else throw new System.ArgumentOutOfRangeException("引数に不必要なアカウントIDが設定されています");
        }

        public override void SaveDefault(CipheredLoginSettingModel model, string accountId = "")
        {
            if (string.IsNullOrWhiteSpace(accountId))
            {
                this._SaveDefault(model, this._LocalFileBaseDirPath, this._FileName, accountId, string.Empty);
            }
            else throw new System.ArgumentOutOfRangeException("引数に不必要なアカウントIDが設定されています");
        }
    }
}
