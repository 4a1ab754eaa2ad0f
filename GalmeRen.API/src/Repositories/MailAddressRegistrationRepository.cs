/*
 * Creates a new mail address registration client for the chosen protocol type on each call.
 */
using GalmeRen.API.Const;

namespace GalmeRen.API.Repositories;

public class MailAddressRegistrationRepository : IRepository<MailAddressRegistrationClient>
{
    public MailAddressRegistrationClient GetClient(InternetProtocolType internetProtocolType) => new MailAddressRegistrationClient(internetProtocolType);
}
