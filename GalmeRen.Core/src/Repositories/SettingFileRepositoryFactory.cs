/*
 * Hands out repository objects through static methods, most of which pass the company code held by
 * a lazily created single instance. That code is read from a private field that starts as an empty
 * string.
 */
using GalmeRen.Core.Models;

namespace GalmeRen.Core.Repositories
{
    public class SettingFileRepositoryFactory
    {
        /// <summary>
        /// The instance is created on the first read of Instance and reused after that.
        /// </summary>
        private static SettingFileRepositoryFactory _instance;
        private string _companyCode = string.Empty;

        private SettingFileRepositoryFactory()
        {

        }

        /// <summary>
        /// This property is private, so only the static creators below read it.
        /// </summary>
        private string CompanyCode
        {
            get
            {
                return _companyCode;
            }
        }

        /// <summary>
        /// Singletonインスタンス取得
        /// </summary>
        public static SettingFileRepositoryFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SettingFileRepositoryFactory();
                }
                return _instance;

            }
        }

        #region 各リポジトリ作成(会社コードは呼び出し元でインスタンスして設定しているものを使用する)


        public static AutoBackupHistoryListModelRepository CreateAutoBackupHistoryListModelRepository()
        {
            // Each creator builds a new object on every call, so repositories derived from
            // SettingFileRepositoryBase do not share their per-instance lock across separate
            // calls.
            return new AutoBackupHistoryListModelRepository(Instance.CompanyCode);
        }
        /// <summary>
        /// This creator takes the company code from the caller instead of from the singleton.
        /// </summary>
        public static AutoBackupStatusListModelRepository CreateAutoBackupStatusListModelRepository(string accountId, string clientAutoBackupId, string companyCode)
        {
            return new AutoBackupStatusListModelRepository(accountId, clientAutoBackupId, companyCode);
        }
        public static BackupFileSystemObjectListModelRepository CreateBackupFileSystemObjectListModelRepository(FileSystemObjectType fileSystemObjectType, int index)
        {
            return new BackupFileSystemObjectListModelRepository(fileSystemObjectType, index, Instance.CompanyCode);
        }
        public static BackupSettingModelRepository CreateBackupSettingModelRepository()
        {
            return new BackupSettingModelRepository(Instance.CompanyCode);
        }
        public static CipheredConnectSettingModelRepository CreateCipheredConnectSettingModelRepository()
        {
            // Some creators, like this one, pass no company code at all.
            return new CipheredConnectSettingModelRepository();
        }
        public static CipheredLoginSettingModelRepository CreateCipheredLoginSettingModelRepository()
        {
            return new CipheredLoginSettingModelRepository();
        }
        public static CipheredNotifySettingModelRepository CreateCipheredNotifySettingModelRepository()
        {
            return new CipheredNotifySettingModelRepository(Instance.CompanyCode);
        }
        public static AlreadyReadServiceMessageRepository CreateReadMessageModelRepository()
        {
            return new AlreadyReadServiceMessageRepository(Instance.CompanyCode);
        }
        public static CompanySettingModelRepository CreateCompanySettingModelRepository()
        {
            return new CompanySettingModelRepository(Instance.CompanyCode);
        }
        public static OEMCompanyModelRepository CreateOEMCompanyModelRepository()
        {
            return new OEMCompanyModelRepository();
        }
        public static ToolSettingModelRepository CreateToolSettingModelRepository()
        {
            return new ToolSettingModelRepository(Instance.CompanyCode);
        }
        public static AlreadyReadServerNoticeRepository CreateAlreadyReadNoticeModelRepository()
        {
            return new AlreadyReadServerNoticeRepository(Instance.CompanyCode);
        }
        public static GrpcSettingModelRepository CreateGrpcSettingModelRepository()
        {
            return new GrpcSettingModelRepository();
        }
        public static ActiveTimeModelRepository CreateActiveTimeModelRepository()
        {
            return new ActiveTimeModelRepository();
        }
        public static RestoreHistoryModelRepository CreateRestoreHistoryListModelRepository(string accountId)
        {
            // The account id chooses the SQLite database folder; the company code comes from the
            // singleton, as it does for most creators.
            return new RestoreHistoryModelRepository(Instance.CompanyCode, accountId);
        }
        public static WindowSettingModelRepository CreateWindowSettingModelRepository()
        {
            return new WindowSettingModelRepository(Instance.CompanyCode);
        }
        public static SyncFolderUpdateNoticeRepository CreateSyncFolderUpdateNoticeRepository()
        {
            // The returned repository's CompanyCode can still be changed afterwards, because the
            // property has a public setter.
            return new SyncFolderUpdateNoticeRepository(Instance.CompanyCode);
        }
        #endregion
    }
}
