/*
 * Loads and saves the window setting model in WindowSetting.msg, in the folder for each company
 * and account. A blank account id throws ArgumentNullException before any file access.
 */
using GalmeRen.Core.Models;
using System;

namespace GalmeRen.Core.Repositories
{
    /// <summary>
    /// ウィンドウの位置情報を読み書きする
    /// </summary>
    public class WindowSettingModelRepository : SettingFileRepositoryBase<WindowSettingModel>
    {

        /// <summary>
        /// デフォルトのファイル名
        /// </summary>
        protected internal override string _FileName { get => "WindowSetting.msg"; }
        /// <summary>
        /// The company segment is read from CompanyCode at each call, so it follows any later
        /// change to that property.
        /// </summary>
        protected internal override string _CompanyCode => this.CompanyCode;

        public string CompanyCode { get; set; }

        internal WindowSettingModelRepository(string companyCode)
        {
            CompanyCode = companyCode;
        }

        /// <summary>
        /// 指定されたModelをデフォルトのローカルファイル名で読み込む
        /// </summary>
        /// <param name="accountId"></param>
        /// <returns></returns>
        public override WindowSettingModel LoadDefault(string accountId)
        {
            // Without this check, an empty id would collapse the path to
            // base\company\WindowSetting.msg, because Path.Combine skips empty segments.
            if (string.IsNullOrWhiteSpace(accountId))
            {
                throw new ArgumentNullException("アカウントIDの設定は必須です");
            }
            return _LoadDefault(_LocalFileBaseDirPath, _FileName, accountId: accountId, companyCode: this.CompanyCode);

        }

        /// <summary>
        /// 指定されたModelをデフォルトのローカルファイル名に保存する
        /// </summary>
        /// <param name="accountId"></param>
        /// <returns></returns>
        public override void SaveDefault(WindowSettingModel model, string accountId)
        {
            // The check runs before serialization and before any permission change in the base
            // class.
            if (string.IsNullOrWhiteSpace(accountId))
            {
                throw new ArgumentNullException("アカウントIDの設定は必須です");
            }
            _SaveDefault(model, _LocalFileBaseDirPath, _FileName, accountId: accountId, companyCode: this.CompanyCode);
        }
    }


}
