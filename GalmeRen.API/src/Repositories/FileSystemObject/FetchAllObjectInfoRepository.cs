/*
 * Creates a new FetchAllObjectsClient for the given protocol type on each call.
 */
namespace GalmeRen.API.Repositories.FileSystemObject;
public class FetchAllObjectInfoRepository : IRepository<FetchAllObjectsClient>
{
    public FetchAllObjectsClient GetClient(InternetProtocolType internetProtocol) =>
        new(internetProtocol);
}
