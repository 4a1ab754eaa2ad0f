/*
 * Creates a new UsageClient for the given protocol type on each call.
 */
namespace GalmeRen.API.Repositories.Indicator;

public class UsageRepository : IRepository<UsageClient>
{
    public UsageClient GetClient(InternetProtocolType internetProtocol) =>
        new(internetProtocol);
}
