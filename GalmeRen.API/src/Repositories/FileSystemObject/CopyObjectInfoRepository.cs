/*
 * Creates a new CopyObjectClient for the given protocol type each time.
 */
namespace GalmeRen.API.Repositories.FileSystemObject;
public class CopyObjectInfoRepository : IRepository<CopyObjectClient>
{
    public CopyObjectClient GetClient(InternetProtocolType internetProtocol) =>
        new(internetProtocol);
}
