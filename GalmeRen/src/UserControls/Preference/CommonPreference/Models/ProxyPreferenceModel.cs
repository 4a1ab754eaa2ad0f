/*
 * Holds the proxy inputs as bindable values that notify through SetProperty. The port is kept as
 * text, so non-numeric input can be held until the view model validates it.
 */
using GalmeRen.API.Const;
using Prism.Mvvm;

namespace GalmeRen.UserControls.Preference.CommonPreference.Models;

internal class ProxyPreferenceModel : BindableBase
{
    public ProxyUseType ProxyUseType
    {
        get => _proxyUseType;
        set => SetProperty(ref _proxyUseType, value);
    }

    public string Address
    {
        get => _address;
        set => SetProperty(ref _address, value);
    }

    public string Port
    {
        get => _port;
        set => SetProperty(ref _port, value);
    }

    public string UserName
    {
        get => _userName;
        set => SetProperty(ref _userName, value);
    }

    public string Password
    {
        get => _password;
        set => SetProperty(ref _password, value);
    }

    /// <summary>
    /// Starts with the proxy switched off and every text field empty.
    /// </summary>
    private ProxyUseType _proxyUseType = ProxyUseType.NotUse;

    private string _address = string.Empty;

    private string _port = string.Empty;

    private string _userName = string.Empty;

    private string _password = string.Empty;
}
