/*
 * Creates a new FetchSyncFolderWithdrawalClient for the given protocol type on every call.
 */
namespace GalmeRen.API.Repositories.SyncFolder;

public class FetchSyncFolderWithdrawalRepository : IRepository<FetchSyncFolderWithdrawalClient>
{
    public FetchSyncFolderWithdrawalClient GetClient(InternetProtocolType internetProtocol) =>
        new(internetProtocol);
}
