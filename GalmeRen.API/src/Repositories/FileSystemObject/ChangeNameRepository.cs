/*
 * Supplies a new ChangeNameClient for the given protocol type on each call.
 */
namespace GalmeRen.API.Repositories.FileSystemObject;

public class ChangeNameRepository : IRepository<ChangeNameClient>
{
    public ChangeNameClient GetClient(InternetProtocolType internetProtocol) =>
        new(internetProtocol);
}
