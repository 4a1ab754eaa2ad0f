/*
 * Returns a new DownloadRestoreFileClient through the shared download base type, one per call.
 */
namespace GalmeRen.API.Repositories.FileSystemObject;

public class DownloadRestoreFileRepository : IRepository<ASecurityOnlineDownloadFileClient>
{
    public ASecurityOnlineDownloadFileClient GetClient(InternetProtocolType internetProtocol) =>
        new DownloadRestoreFileClient(internetProtocol);
}
