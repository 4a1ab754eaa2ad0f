/*
 * Supplies production VPN connection settings: only the IPv6 and WestLine base URLs return
 * addresses, while reading the IPv4 or either AiO URL throws IllegalInternetProtocolException.
 */
using GalmeRen.Exceptions;
using GalmeRen.API.Models;
using System;

namespace GalmeRen.API.Const;

internal class ApiConstVPNPROD : IApiConst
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
	/// Throws on every read, so callers must not select this protocol under this configuration.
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
	/// Built at each read from the executing assembly's version and the current OS version.
	/// </summary>
	public string USER_AGENT => $@"azk-pro-large_volumes_bktool_client/{System.Reflection.Assembly.GetExecutingAssembly().GetName().Version} (Vendor; Windows {Environment.OSVersion})";
}
