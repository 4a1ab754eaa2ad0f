/*
 * Creates a new DeleteSecurityFolderObjectClient for the requested protocol type on every call.
 */
namespace GalmeRen.API.Repositories.FileSystemObject;
public class DeleteSecurityFolderObjectRepository : IRepository<DeleteSecurityFolderObjectClient>
{
    public DeleteSecurityFolderObjectClient GetClient(InternetProtocolType internetProtocol) =>
        new(internetProtocol);
}
