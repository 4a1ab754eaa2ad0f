/*
 * Loads and saves NotifySetting.msg through SettingFileRepositoryBase, keyed by both the company
 * code given at construction and an account ID.
 */
using System;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;

namespace GalmeRen.Core.Repositories
{
    public class CipheredNotifySettingModelRepository : SettingFileRepositoryBase<CipheredNotifySettingModel>
    {
        protected internal override string _FileName => "NotifySetting.msg";
        protected internal override string _CompanyCode => this.CompanyCode;
        public string CompanyCode { get; set; }

        internal CipheredNotifySettingModelRepository(string companyCode)
        {
            this.CompanyCode = companyCode;
        }

        /// <summary>
        /// A null, empty or whitespace accountId throws ArgumentNullException before any file
        /// access; SaveDefault checks the same way, then passes the stored CompanyCode with the
        /// account ID.
        /// </summary>
        public override CipheredNotifySettingModel LoadDefault(string accountId)
        {
            if (string.IsNullOrWhiteSpace(accountId)) { throw new ArgumentNullException("アカウントIDの設定は必須です"); }
            return this._LoadDefault(this._LocalFileBaseDirPath, this._FileName, accountId, this.CompanyCode);
        }

        public override void SaveDefault(CipheredNotifySettingModel model, string accountId)
        {
            if (string.IsNullOrWhiteSpace(accountId)) { throw new ArgumentNullException("アカウントIDの設定は必須です"); }
            this._SaveDefault(model, this._LocalFileBaseDirPath, this._FileName, accountId, this.CompanyCode);
        }
    }
}
