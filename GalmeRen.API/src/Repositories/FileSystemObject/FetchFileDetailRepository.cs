/*
 * Creates a new FetchFileDetailClient for the given protocol type each time.
 */
namespace GalmeRen.API.Repositories.FileSystemObject;

public class FetchFileDetailRepository : IRepository<FetchFileDetailClient>
{
    public FetchFileDetailClient GetClient(InternetProtocolType internetProtocol) =>
        new(internetProtocol);
}
