namespace GalmeRen.API.Const;

/// <summary>
/// main factory that includes initial internet protocol
/// </summary>
public static class InitialInternetProtocolTypeFactory
{
	/// <summary>
	/// <para><c>InternetProtocolType</c></para><para>IPv6 AccessToken取得</para>
	/// </summary>
	/// <returns>IPv6に関する type</returns>
	public static InternetProtocolType Create() => InternetProtocolType.IPv6;
}
