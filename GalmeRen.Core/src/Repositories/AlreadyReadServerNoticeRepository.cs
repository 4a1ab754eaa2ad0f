/*
 * Stores, per account and per company, which server notices have been read, in
 * "AlreadyReadNotice.msg". Load and save both require a non-blank account id and pass the current
 * CompanyCode to the base helpers. The base class decides where the file goes.
 */
using GalmeRen.Core.Models;

namespace GalmeRen.Core.Repositories
{
    public class AlreadyReadServerNoticeRepository : SettingFileRepositoryBase<AlreadyReadServerNoticeModel>
    {
        internal AlreadyReadServerNoticeRepository(string companyCode) : base()
        {
            this.CompanyCode = companyCode;
        }

        /// <summary>
        /// _CompanyCode reads this property on every call. Changing it after construction sends
        /// later loads and saves to another company.
        /// </summary>
        public string CompanyCode { get; set; }

        protected internal override string _FileName =>
            "AlreadyReadNotice.msg";

        protected internal override string _CompanyCode =>
            this.CompanyCode;

        public override AlreadyReadServerNoticeModel LoadDefault(string accountId)
        {
            if (string.IsNullOrWhiteSpace(accountId))
            {
                // Whitespace-only ids are rejected the same way as null.
                throw new System.ArgumentNullException("アカウントIDの設定は必須です");
            }
            return _LoadDefault(this._LocalFileBaseDirPath, this._FileName, accountId, this.CompanyCode);
        }

        public override void SaveDefault(AlreadyReadServerNoticeModel model, string accountId)
        {
            if (string.IsNullOrWhiteSpace(accountId))
            {
                throw new System.ArgumentNullException("アカウントIDの設定は必須です");
            }
            // Saving uses the same account id and company code as loading, so a save followed by a
            // load with the same id finds the same file.
            _SaveDefault(model, this._LocalFileBaseDirPath, this._FileName, accountId, this.CompanyCode);
        }
    }
}
