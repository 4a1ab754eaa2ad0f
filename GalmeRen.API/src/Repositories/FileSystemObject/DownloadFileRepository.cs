/*
 * Hands out a new DownloadFileClient, typed as the shared download base, for the given protocol.
 */
namespace GalmeRen.API.Repositories.FileSystemObject;

public class DownloadFileRepository : IRepository<ASecurityOnlineDownloadFileClient>
{
    public ASecurityOnlineDownloadFileClient GetClient(InternetProtocolType internetProtocol) =>
        new DownloadFileClient(internetProtocol);
}
