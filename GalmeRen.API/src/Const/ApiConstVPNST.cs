using GalmeRen.Exceptions;
using System;
using System.Reflection;

namespace GalmeRen.API.Const;

/// <summary>
/// factory of URLs to acceptor
/// </summary>
public class ApiConstVPNST : IApiConst
{
	/// <summary>
	/// Api acceptor IPv4 URL
	/// </summary>
	public string BASE_URL_IPv4 => throw new IllegalInternetProtocolException("VPN版でIPv4接続は許容されていません。");

	/// <summary>
	/// Api acceptor IPv6 URL
	/// </summary>
	public string BASE_URL_IPv6 => "https://www.storage-primary.example";
	/// <summary>
	/// These two getters throw instead of returning a URL, the same as IPv4 above, so the VPN build
	/// cannot reach the office or internet endpoints.
	/// </summary>
	public string BASE_URL_AiO_Network => throw new IllegalInternetProtocolException("VPN版でまるらくオフィス接続は許容されていません。");
	public string BASE_URL_AiO_Internet => throw new IllegalInternetProtocolException("VPN版でインターネット利用接続は許容されていません。");

	/// <summary>
	/// Api acceptor WEST Line URL
	/// </summary>
	public string BASE_URL_WestLine => "https://www.storage-secondary.example";
	public string COMPANY_ID => "YOUR_COMPANY_ID";
	public string SERVICE_ID => "YOUR_SERVICE_ID";
	/// <summary>
	/// Evaluated on every access; the assembly version and OS version are read at call time, not
	/// cached.
	/// </summary>
	public string USER_AGENT => $@"azk-pro-large_volumes_bktool_client/{Assembly.GetExecutingAssembly().GetName().Version} (Vendor; Windows {Environment.OSVersion})";
}
