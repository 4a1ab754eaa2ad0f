/*
 * Loads and saves BackupSetting.msg through SettingFileRepositoryBase, keyed by both the company
 * code given at construction and an account ID.
 */
using System;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;

namespace GalmeRen.Core.Repositories
{
    public class BackupSettingModelRepository : SettingFileRepositoryBase<BackupSettingModel>
    {
        protected internal override string _FileName => "BackupSetting.msg";
        protected internal override string _CompanyCode => this.CompanyCode;
        public string CompanyCode { get; set; }

        internal BackupSettingModelRepository(string companyCode)
        {
            this.CompanyCode = companyCode;
        }

        /// <summary>
        /// An account ID is required here: a null, empty or whitespace one throws
        /// ArgumentNullException before any file is touched, and the same check guards SaveDefault.
        /// </summary>
        public override BackupSettingModel LoadDefault(string accountId)
        {
            if (string.IsNullOrWhiteSpace(accountId)) { throw new ArgumentNullException("アカウントIDの設定は必須です"); }
            return this._LoadDefault(this._LocalFileBaseDirPath, this._FileName, accountId, this.CompanyCode);
        }

        public override void SaveDefault(BackupSettingModel model, string accountId)
        {
            if (string.IsNullOrWhiteSpace(accountId)) { throw new ArgumentNullException("アカウントIDの設定は必須です"); }
            this._SaveDefault(model, this._LocalFileBaseDirPath, this._FileName, accountId, this.CompanyCode);
        }
    }
}
