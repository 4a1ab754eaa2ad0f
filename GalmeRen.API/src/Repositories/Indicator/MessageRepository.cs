/*
 * Creates a new MessageClient for the given protocol type on each call.
 */
namespace GalmeRen.API.Repositories.Indicator;

public class MessageRepository : IRepository<MessageClient>
{
    public MessageClient GetClient(InternetProtocolType internetProtocol) =>
        new(internetProtocol);
}
