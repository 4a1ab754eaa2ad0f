/*
 * Returns a new DownloadSecurityFolderRestoreFileClient, typed as the shared download base, for
 * the given protocol type.
 */
namespace GalmeRen.API.Repositories.FileSystemObject;

public class DownloadSecurityFolderRestoreFileRepository : IRepository<ASecurityOnlineDownloadFileClient>
{
    public ASecurityOnlineDownloadFileClient GetClient(InternetProtocolType internetProtocol) =>
        new DownloadSecurityFolderRestoreFileClient(internetProtocol);
}
