/*
 * Stores, per account and per company, which service messages have been read, in
 * "ReadMessage.msg". It works the same way as the server-notice repository but uses its own file
 * name. Both load and save reject a blank account id before reaching the base helpers.
 */
using GalmeRen.Core.Models;

namespace GalmeRen.Core.Repositories
{
    /// <summary>
    /// サーバー掲示板のお知らせモデルの既読を保持するリポジトリ
    /// </summary>
    public class AlreadyReadServiceMessageRepository : SettingFileRepositoryBase<AlreadyReadServiceMessageModel>
    {
        internal AlreadyReadServiceMessageRepository(string companyCode) : base()
        {
            this.CompanyCode = companyCode;
        }

        /// <summary>
        /// Can be set after construction. The _CompanyCode override reads it live, so later loads
        /// and saves follow the new value.
        /// </summary>
        public string CompanyCode { get; set; }

        protected internal override string _FileName =>
            "ReadMessage.msg";

        protected internal override string _CompanyCode =>
            this.CompanyCode;

        public override AlreadyReadServiceMessageModel LoadDefault(string accountId)
        {
            if(string.IsNullOrWhiteSpace(accountId)) 
            {
                // Whitespace-only ids are rejected too, so no file is ever keyed by a blank
                // account.
                throw new System.ArgumentNullException("アカウントIDの設定は必須です");
            }
            return _LoadDefault(this._LocalFileBaseDirPath, this._FileName, accountId, this.CompanyCode);
        }

        public override void SaveDefault(AlreadyReadServiceMessageModel model, string accountId)
        {
            if(string.IsNullOrWhiteSpace(accountId)) 
            {
                throw new System.ArgumentNullException("アカウントIDの設定は必須です");
            }
            // The account id has already been checked, and the company code is read at call time.
            _SaveDefault(model, this._LocalFileBaseDirPath, this._FileName, accountId, this.CompanyCode);
        }
    }
}
