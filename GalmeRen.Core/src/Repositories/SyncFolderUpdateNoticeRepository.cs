/*
 * Reads and writes the sync-folder update notice in SyncFolderUpdateNotice.msg, under the company
 * code and an account id that must be given.
 */
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using System;
using System.Security.Principal;

namespace GalmeRen.Core.Repositories
{
    public class SyncFolderUpdateNoticeRepository : SettingFileRepositoryBase<SyncFolderUpdateNoticeModel>
    {

        protected internal override string _FileName { get => "SyncFolderUpdateNotice.msg"; }
        /// <summary>
        /// Reads the public property on every call, so changing CompanyCode later redirects every
        /// later load and save.
        /// </summary>
        protected internal override string _CompanyCode => this.CompanyCode;

        public string CompanyCode { get; set; }

        internal SyncFolderUpdateNoticeRepository(string companyCode)
        {
            CompanyCode = companyCode;

        }

        /// <summary>
        /// The account id is required here even though the base method declares it optional. A call
        /// through a base-class reference that leaves it out passes "" and throws.
        /// </summary>
        public override SyncFolderUpdateNoticeModel LoadDefault(string accountId)
        {
            if (string.IsNullOrWhiteSpace(accountId))
            {
                throw new ArgumentNullException("アカウントIDの設定は必須です");
            }
            return _LoadDefault(_LocalFileBaseDirPath, _FileName, accountId: accountId, companyCode: this.CompanyCode);

        }

        public override void SaveDefault(SyncFolderUpdateNoticeModel model, string accountId)
        {

            if (string.IsNullOrWhiteSpace(accountId))
            {
                throw new ArgumentNullException("アカウントIDの設定は必須です");
            }
            _SaveDefault(model, _LocalFileBaseDirPath, _FileName, accountId: accountId, companyCode: this.CompanyCode);
        }


    }
}
