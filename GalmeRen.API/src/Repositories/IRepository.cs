/*
 * Hands out an API client chosen by internet protocol type.
 */
using GalmeRen.API.Const;

namespace GalmeRen.API.Repositories;

public interface IRepository<T> where T : ApiClientBase
{
	/// <summary>
	/// Getter property
	/// </summary>
	T GetClient(InternetProtocolType internetProtocol);
}
