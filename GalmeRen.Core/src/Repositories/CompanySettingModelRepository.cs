/*
 * Loads and saves CompanySetting.msg, keyed by a company code but not by an account.
 */
using GalmeRen.Core.Models;

namespace GalmeRen.Core.Repositories
{
    public class CompanySettingModelRepository : SettingFileRepositoryBase<CompanySettingModel>
    {
        protected internal override string _FileName => "CompanySetting.msg";
        protected internal override string _CompanyCode => this.CompanyCode;
        public string CompanyCode { get; set; }

        internal CompanySettingModelRepository(string companyCode)
        {
            this.CompanyCode = companyCode;
        }

        /// <summary>
        /// Any non-blank accountId throws ArgumentOutOfRangeException. Otherwise the file is read
        /// with the stored CompanyCode and the blank account ID, so each company code maps to one
        /// such file whatever account is active.
        /// </summary>
        public override CompanySettingModel LoadDefault(string accountId="")
        {
            if (string.IsNullOrWhiteSpace(accountId))
            {
                return this._LoadDefault(this._LocalFileBaseDirPath, this._FileName, accountId, this.CompanyCode);
            }
            else throw new System.ArgumentOutOfRangeException("引数に不必要なアカウントIDが設定されています");
        }

        public override void SaveDefault(CompanySettingModel model, string accountId="")
        {
            if (string.IsNullOrWhiteSpace(accountId))
            {
                this._SaveDefault(model, this._LocalFileBaseDirPath, this._FileName, accountId, this.CompanyCode);
            }
            else throw new System.ArgumentOutOfRangeException("引数に不必要なアカウントIDが設定されています");
        }
    }
}
