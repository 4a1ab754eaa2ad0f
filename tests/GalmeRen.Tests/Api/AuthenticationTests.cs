/*
 * Exercises the login lifecycle against the local StorageServer process through the same
 * repository clients the app uses: a session is issued, checked and ended, failed logins switch
 * the account into image-authentication mode, calls without a session are refused, and terminal
 * key, mail address and agreement registrations show up in the user information. Every error case
 * is asserted through the ApiErrorException the clients raise, checking both the HTTP status and
 * the server's XFBSErrorCode. Each test starts from LoginAsync in the base class, which returns
 * the CommonInjectionModel that later calls carry.
 */
using System.Net;
using System.Text.RegularExpressions;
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

/// <summary>ログイン・画像認証・セッション確認・ログアウトと会員情報を、代役サーバーに対して 003 のクライアントで行う。</summary>
public class AuthenticationTests(StorageServerFixture server) : StorageServerTestBase(server)
{
    [Fact]
    public async Task LoginCheckSessionAndLogout()
    {
        var login = await LoginAsync();
        Assert.False(string.IsNullOrEmpty(login.SessionId));

        // The check echoes the session it was given, so equal IDs show the server still knows this
        // session.
        using (var check = new LoginSessionCheckRepository().GetClient(Line))
            Assert.Equal(login.SessionId, (await check.GetAsync(login))!.SessionId);
        using (var logout = new LogoutRepository().GetClient(Line))
            await logout.DeleteAsync(login);

        // ログアウトしたセッションはもう通らない
        using var again = new LoginSessionCheckRepository().GetClient(Line);
        // The same CommonInjectionModel is reused after logout, so the refusal comes only from the
        // server having dropped the session.
        var ex = await Assert.ThrowsAsync<ApiErrorException>(() => again.GetAsync(login));
        Assert.Equal(HttpStatusCode.Unauthorized, ex.StatusCode);
        Assert.Equal(XFBSErrorCode._3_InvalidUserACL, ex.XFBSErrorCode);
    }

    [Fact]
    public async Task WrongPasswordsTurnOnCaptchaUntilItIsAnswered()
    {
        // 空のログイン ID は 409 と 27 で返る
        var blank = await Assert.ThrowsAsync<ApiErrorException>(() => LoginAsync(user: ""));
        // Status and code are compared as one tuple so a failure message shows both values
        // together.
        Assert.Equal((HttpStatusCode.Conflict, XFBSErrorCode._27_Uninputted), (blank.StatusCode, blank.XFBSErrorCode));
        // Three wrong passwords in a row are the count that turns on image authentication in the
        // assertions below.
        for (int i = 0; i < 3; i++)
        {
            var ex = await Assert.ThrowsAsync<ApiErrorException>(() => LoginAsync(password: "wrong"));
            Assert.Equal((HttpStatusCode.Unauthorized, XFBSErrorCode._68_PasswordWrong), (ex.StatusCode, ex.XFBSErrorCode));
        }

        // 3 回誤ると、正しいパスワードでも、答えの違う画像 ID でも、画像認証を求められる
        using var login = new LoginRepository().GetClient(Line);
        using var captcha = new CaptchaAuthIdRepository().GetClient(Line);
        // Logs in as the fixture's default user with the correct password plus a captcha image ID
        // and answer, which plain LoginAsync never sends.
        Task<LoginResponseModel> With(string imageId, string answer) =>
            login.PostAsync(new LoginRequestModel { LoginId = StorageServerFixture.User, Password = StorageServerFixture.Password, ImageId = imageId, ImageAuthentication = answer });
        // The correct password alone is now refused with code 39.
        Assert.Equal(XFBSErrorCode._39_ImageAuthenticationMode, (await Assert.ThrowsAsync<ApiErrorException>(() => LoginAsync())).XFBSErrorCode);
        var first = (await captcha.GetAsync())!;
        // An issued image ID with a wrong answer is also refused, so only a matching answer clears
        // image mode.
        Assert.Equal(XFBSErrorCode._39_ImageAuthenticationMode, (await Assert.ThrowsAsync<ApiErrorException>(() => With(first.ImageId!, "x"))).XFBSErrorCode);

        // GUI が見せる画像を取り、サーバーがコンソールに書いた答えを送ると通る。続いてサービスが同じ画像 ID と答えでログインしても通る
        var image = (await captcha.GetAsync())!;
        // Fetches the image the same way a browser-based GUI would and checks that it is served as
        // PNG.
        using (var http = new HttpClient())
            Assert.Equal("image/png", (await http.GetAsync(image.CaptchaUrl)).EnsureSuccessStatusCode().Content.Headers.ContentType!.MediaType);
        string answer = "";
        // The server prints each answer to its console as "image id <id>: <digits>"; this polls
        // the captured output every 50 ms for up to 10 seconds, and the answer stays empty if the
        // line never appears.
        for (var until = DateTime.Now.AddSeconds(10); answer == "" && DateTime.Now < until; await Task.Delay(50))
            answer = Regex.Match(Server.Output, $"image id {image.ImageId}: (\\d+)").Groups[1].Value;
        Assert.False(string.IsNullOrEmpty((await With(image.ImageId!, answer)).SessionId));
        // The second login with the same image ID and answer also succeeds, so an answered image
        // is not consumed by the first login.
        Assert.False(string.IsNullOrEmpty((await With(image.ImageId!, answer)).SessionId));
    }

    [Fact]
    public async Task CallWithoutSessionIsRefused()
    {
        using var client = new UsageRepository().GetClient(Line);
        // The model carries only the line type and no session or account, which the server answers
        // with 401 and code 3.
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

        // The with-expression makes a copy with an unregistered terminal ID, leaving login
        // untouched; a session that is valid on its own is still refused with code 4.
        var ex = await Assert.ThrowsAsync<ApiErrorException>(() => user.GetAsync(login with { TerminalAuthId = "unknown" }));
        Assert.Equal(XFBSErrorCode._4_InvalidTerminal, ex.XFBSErrorCode);
    }
}
