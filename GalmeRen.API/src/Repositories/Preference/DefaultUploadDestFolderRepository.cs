/*
 * Creates a new DefaultUploadDestFolderClient for the given protocol type on every call.
 */
namespace GalmeRen.API.Repositories.Preference;

public class DefaultUploadDestFolderRepository : IRepository<DefaultUploadDestFolderClient>
{
    public DefaultUploadDestFolderClient GetClient(InternetProtocolType internetProtocol) =>
        new(internetProtocol);
}
