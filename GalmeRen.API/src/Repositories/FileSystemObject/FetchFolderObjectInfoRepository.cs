/*
 * Creates a new FetchFolderObjectsClient from the given protocol type on every call.
 */
namespace GalmeRen.API.Repositories.FileSystemObject;
public class FetchFolderObjectInfoRepository : IRepository<FetchFolderObjectsClient>
{
    public FetchFolderObjectsClient GetClient(InternetProtocolType internetProtocol) =>
        new(internetProtocol);
}
