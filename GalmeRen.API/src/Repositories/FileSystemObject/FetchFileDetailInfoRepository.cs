/*
 * Creates a new FetchFileDetailInfoClient for the given protocol type on every call.
 */
namespace GalmeRen.API.Repositories.FileSystemObject;
public class FetchFileDetailInfoRepository : IRepository<FetchFileDetailInfoClient>
{
    public FetchFileDetailInfoClient GetClient(InternetProtocolType internetProtocol) =>
        new(internetProtocol);
}
