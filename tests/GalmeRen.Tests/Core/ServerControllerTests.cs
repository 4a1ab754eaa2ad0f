/*
 * Calls Core's indicator and authentication controllers against the test storage server. All calls
 * share one connection setting that sets only InternetProtocol. The login test chains three calls:
 * it gets a captcha image id, logs in through the API with that id, then registers a terminal key.
 * The TerminalAuthId returned by the registration must then be accepted on a user-information
 * call.
 */
using GalmeRen.API.Models.Authentication;
using GalmeRen.API.Repositories;
using GalmeRen.API.Repositories.User;
using GalmeRen.Core.Controllers.Authentication;
using GalmeRen.Core.Controllers.Indicator;
using GalmeRen.Core.Models;
using GalmeRen.Tests.Api;
using Xunit;

namespace GalmeRen.Tests.Core;

/// <summary>
/// 設定ファイル (WindowsIdentity) に触れない Core のコントローラーを、代役サーバーに対して呼ぶ。
/// </summary>
public class ServerControllerTests(StorageServerFixture server) : StorageServerTestBase(server)
{
    private static readonly CipheredConnectSettingModel Connect = new() { InternetProtocol = Line };

    [Fact]
    public async Task IndicatorGetsMessagesInTermAndUsage()
    {
        var login = await LoginAsync();
        var controller = IndicatorControllerFactory.Create();

        // 掲載期間の過ぎたお知らせは返らない
        var message = Assert.Single((await controller.ExecGetMessage(login, Connect)).Messages);
        Assert.Equal("定期メンテナンスのお知らせ", message.Title);
        var usage = await controller.ExecGetUsage(login, Connect);
        Assert.Equal("90", usage.Threshold);
        // Capacity is only required to be present, not to have a particular value.
        Assert.False(string.IsNullOrEmpty(usage.Capacity));
    }

    [Fact]
    public async Task CaptchaLoginThenTerminalKeyRegistration()
    {
        var controller = AuthenticationControllerFactory.Create();
        var imageId = (await controller.ExecGetCaptchaId(Connect)).ImageId;
        // ExecLogin はログイン設定ファイル (WindowsIdentity) に書くので、ここは 003 のクライアントで画像認証 ID つきのログインをする
        using var loginClient = new LoginRepository().GetClient(Line);
        var login = await loginClient.PostAsync(new LoginRequestModel { LoginId = StorageServerFixture.User, Password = StorageServerFixture.Password, ImageId = imageId });

        var terminal = await controller.ExecRegisterTerminalAuthKey(new TerminalAuthKeyRegisterRequestModel { TerminalAuthKey = "key-2" }, login.SessionId, Connect);

        // 登録された端末認証 ID つきの呼び出しが通る
        using var user = new UserInformationRepository().GetClient(Line);
        var info = await user.GetAsync(new() { SessionId = login.SessionId, TerminalAuthId = terminal.TerminalAuthId, InternetProtocol = Line });
        // A matching AccountId shows the call ran as the logged-in user, carrying both the session
        // id and the terminal auth id.
        Assert.Equal(login.AccountId, info!.AccountId);
    }
}
