/*
 * Declares only a repository that returns a new FetchSyncFolderUpdateNoticeClient for the given
 * protocol type on each GetClient call.
 */
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.SyncFolder;

namespace GalmeRen.API.Repositories.SyncFolder
{
    public class FetchSyncFolderUpdateNoticeRepository : IRepository<FetchSyncFolderUpdateNoticeClient>
    {
        public FetchSyncFolderUpdateNoticeClient GetClient(InternetProtocolType internetProtocol) => new FetchSyncFolderUpdateNoticeClient(internetProtocol);
    }
}
