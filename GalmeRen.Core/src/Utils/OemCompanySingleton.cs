/*
 * Keeps one process-wide OEMCompanyModel in memory, so company data, such as the company code
 * LogSingleton reads in OEM mode, is available without reading storage. SetCompanyCode only
 * updates the cached model, while SaveCompanyCode also writes it through the settings repository.
 * LoadCompanyCode and GetServiceId read the cache and turn a blank value into an empty string.
 * Until one of the setters runs, the cache holds a newly constructed model.
 */
using GalmeRen.Core.Models;
using GalmeRen.Core.Repositories;
using System;

namespace GalmeRen.Core.Utils
{
    public class OEMCompanySingleton
    {
        private OEMCompanyModelRepository _repository;
        private OEMCompanyModel _companyModel;
        private bool _isStoragePlan;

        private static OEMCompanySingleton _instance;
        public static OEMCompanySingleton Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new OEMCompanySingleton();
                }
                return _instance;
            }
        }

        private OEMCompanySingleton()
        {
            // The repository and the empty model are created once, on the first access to
            // Instance.
            this._repository = SettingFileRepositoryFactory.CreateOEMCompanyModelRepository();
            this._companyModel = new OEMCompanyModel();
        }

        /// <summary>
        /// A plain in-memory flag; neither the setters below nor the repository read or write it.
        /// </summary>
        public bool IsStorageOnlyPlan
        {
            get
            {
                return this._isStoragePlan;
            }
            set
            {
                this._isStoragePlan = value;
            }
        }

        /// <summary>
        /// ServiceIdを返却する
        /// </summary>
        /// <returns></returns>
        public string GetServiceId()
        {
            if (string.IsNullOrWhiteSpace(this._companyModel.ServiceId))
            {
                return string.Empty;
            }
            return this._companyModel.ServiceId;
        }

        /// <summary>
        /// 法人コードを読み込みます。
        /// </summary>
        /// <returns>法人コード</returns>
        public string LoadCompanyCode()
        {
            // Null, empty and whitespace-only codes all come back as an empty string.
            if (string.IsNullOrWhiteSpace(this._companyModel.OemCompanyCode))
            {
                return string.Empty;
            }
            else
                return this._companyModel.OemCompanyCode;
        }

        /// <summary>
        /// SetupMain起動時に取得した法人コードをキャッシュします
        /// Logの参照を正常に行うため
        /// </summary>
        /// <param name="model"></param>
        public void SetCompanyCode(OEMCompanyModel model)
        {
            try
            {
                // Updates the existing cached object through Copy instead of replacing the
                // reference; nothing is written to storage.
                this._companyModel.Copy(model);
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// 接続先情報を保存し、メモリ上のデータを更新します。
        /// </summary>
        /// <param name="model">保存する接続先のインスタンス。</param>
        public void SaveCompanyCode(OEMCompanyModel model)
        {
            try
            {
                this._companyModel.Copy(model);
                // Saves the cached object after the copy, using an empty string as the repository
                // key. If saving throws, the error is logged and rethrown, and the cache already
                // holds the new values.
                this._repository.SaveDefault(this._companyModel, "");
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw;
            }
        }
    }

}
