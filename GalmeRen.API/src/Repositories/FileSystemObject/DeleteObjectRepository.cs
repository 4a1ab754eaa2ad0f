namespace GalmeRen.API.Repositories.FileSystemObject;
public class DeleteObjectRepository : IRepository<DeleteObjectClient>
{
    /// <summary>
    /// Creates a new DeleteObjectClient for the given protocol type each time.
    /// </summary>
    public DeleteObjectClient GetClient(InternetProtocolType internetProtocol) =>
        new(internetProtocol);
}
