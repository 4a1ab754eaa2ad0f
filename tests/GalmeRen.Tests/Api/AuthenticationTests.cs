using System.Net;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Authentication;
using GalmeRen.API.Models.EMail;
using GalmeRen.API.Repositories;
using GalmeRen.API.Repositories.Authentication;
using GalmeRen.API.Repositories.Indicator;
using GalmeRen.API.Repositories.ImportantMatterDescription;
using GalmeRen.API.Repositories.User;
using GalmeRen.Exceptions;
using Xunit;

namespace GalmeRen.Tests.Api;

/// <summary>ログイン・セッション確認・ログアウトと会員情報を、代役サーバーに対して 003 のクライアントで行う。</summary>
public class AuthenticationTests(StorageServerFixture server) : StorageServerTestBase(server)
{
    [Fact]
    public async Task LoginCheckSessionAndLogout()
    {
        var login = await LoginAsync();
        Assert.False(string.IsNullOrEmpty(login.SessionId));

        using (var check = new LoginSessionCheckRepository().GetClient(Line))
            Assert.Equal(login.SessionId, (await check.GetAsync(login))!.SessionId);
        using (var logout = new LogoutRepository().GetClient(Line))
            await logout.DeleteAsync(login);

        // ログアウトしたセッションはもう通らない
        using var again = new LoginSessionCheckRepository().GetClient(Line);
        var ex = await Assert.ThrowsAsync<ApiErrorException>(() => again.GetAsync(login));
        Assert.Equal(HttpStatusCode.Unauthorized, ex.StatusCode);
        Assert.Equal(XFBSErrorCode._3_InvalidUserACL, ex.XFBSErrorCode);
    }

    [Fact]
    public async Task WrongPasswordIsRefused()
    {
        var ex = await Assert.ThrowsAsync<ApiErrorException>(() => LoginAsync(password: "wrong"));
        Assert.Equal(HttpStatusCode.Unauthorized, ex.StatusCode);
        Assert.Equal(XFBSErrorCode._68_PasswordWrong, ex.XFBSErrorCode);
    }

    [Fact]
    public async Task CallWithoutSessionIsRefused()
    {
        using var client = new UsageRepository().GetClient(Line);
        var ex = await Assert.ThrowsAsync<ApiErrorException>(() => client.GetAsync(new CommonInjectionModel { InternetProtocol = Line }));
        Assert.Equal(HttpStatusCode.Unauthorized, ex.StatusCode);
        Assert.Equal(XFBSErrorCode._3_InvalidUserACL, ex.XFBSErrorCode);
    }

    [Fact]
    public async Task TerminalKeyMailAddressAgreementAndUserInformation()
    {
        var login = await LoginAsync();
        using (var terminal = new TerminalAuthKeyRegisterRepository().GetClient(Line))
            login.TerminalAuthId = (await terminal.PostAsync(new TerminalAuthKeyRegisterRequestModel { TerminalAuthKey = "key-1" }, login))!.TerminalAuthId;
        using (var mail = new MailAddressRegistrationRepository().GetClient(Line))
            Assert.Equal("tester@example.com", (await mail.PostAsync(new MailAddressRegistrationRequestModel { MailAddress = "tester@example.com" }, login))!.MailAddress);
        using (var agreement = ImportantMatterDescriptionRepositoryFactory.Repository.GetClient(Line))
            Assert.Equal(1, (await agreement.PostAsync(login)).Registration);

        // 登録した端末認証 ID つきの呼び出しが通り、登録したメールアドレスと同意が会員情報に出る
        using var user = new UserInformationRepository().GetClient(Line);
        var info = (await user.GetAsync(login))!;
        Assert.Equal(login.AccountId, info.AccountId);
        Assert.Equal("tester@example.com", info.Email);
        Assert.True(info.IsAgreedImportantSubject);

        var ex = await Assert.ThrowsAsync<ApiErrorException>(() => user.GetAsync(login with { TerminalAuthId = "unknown" }));
        Assert.Equal(XFBSErrorCode._4_InvalidTerminal, ex.XFBSErrorCode);
    }
}
