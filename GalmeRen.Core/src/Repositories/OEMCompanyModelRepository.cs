/*
 * Keeps OemCompany.msg per operating-system user: load and save ignore accountId and pass
 * Environment.UserName as the account ID and the fixed folder name Users as the company code.
 */
using GalmeRen.Core.Models;

namespace GalmeRen.Core.Repositories
{
    public class OEMCompanyModelRepository : SettingFileRepositoryBase<OEMCompanyModel>
    {
        private const string _BaseDir = "Users";
        protected internal override string _FileName => "OemCompany.msg";

        internal OEMCompanyModelRepository()
        {
        }

        public override OEMCompanyModel LoadDefault(string accountId="")
        {
            return this._LoadDefault(this._LocalFileBaseDirPath, this._FileName, System.Environment.UserName, _BaseDir);
        }
        public override void SaveDefault(OEMCompanyModel model, string accountId="")
        {
            this._SaveDefault(model, this._LocalFileBaseDirPath, this._FileName, System.Environment.UserName, _BaseDir);
        }
    }
}
