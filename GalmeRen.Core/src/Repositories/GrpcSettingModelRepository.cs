/*
 * Loads and saves GrpcSetting.msg with no account ID and an empty company code, and reports when
 * that file was last written.
 */
using System;
using System.IO;
using GalmeRen.Core.Models;
using GalmeRen.Exceptions;

namespace GalmeRen.Core.Repositories
{
    public class GrpcSettingModelRepository : SettingFileRepositoryBase<GrpcSettingModel>
    {
        protected internal override string _FileName => "GrpcSetting.msg";

        internal GrpcSettingModelRepository()
        {
        }

        /// <summary>
        /// A non-blank accountId throws ArgumentOutOfRangeException; SaveDefault applies the same
        /// rule.
        /// </summary>
        public override GrpcSettingModel LoadDefault(string accountId="")
        {
            if (string.IsNullOrWhiteSpace(accountId))
            {
                return this._LoadDefault(this._LocalFileBaseDirPath, this._FileName, accountId, string.Empty);
            }
            else throw new System.ArgumentOutOfRangeException("引数に不必要なアカウントIDが設定されています");
        }

        /// <summary>
        /// Builds the path from _LocalFileBaseDirPath, _CompanyCode and _FileName, with no account
        /// part. It throws FileNotExistException if no file is there. Otherwise it returns
        /// FileInfo.LastWriteTime, which is local time.
        /// </summary>
        public DateTime GetDefaultFileLastUpdateDateTime()
        {
            var path = Path.Combine(this._LocalFileBaseDirPath, this._CompanyCode, this._FileName);
            if (!File.Exists(path))
            {
                throw new FileNotExistException(path, "File not exist: " + path);
            }
            var info = new FileInfo(path);
            return info.LastWriteTime;
        }

        public override void SaveDefault(GrpcSettingModel model, string accountId="")
        {
            if (string.IsNullOrWhiteSpace(accountId))
            {
                this._SaveDefault(model, this._LocalFileBaseDirPath, this._FileName, accountId, string.Empty);
            }
            else throw new System.ArgumentOutOfRangeException("引数に不必要なアカウントIDが設定されています");
        }
    }
}
