/*
 * Sends the controller's test mail to a local SMTP server that python3 runs as a child process,
 * then checks what that server received. The script prints "ready" once it is listening, and after
 * that one JSON line per message with the envelope recipients and the raw message in base64. The
 * test therefore reads standard output line by line: first to wait for readiness, then to get the
 * mail. The same controller is then called with a wrong password, and the finally block stops the
 * server whatever the outcome.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using GalmeRen.Core.Controllers.Notify;
using GalmeRen.Core.Models;
using GalmeRen.Tests.Api;
using MimeKit;
using Xunit;

namespace GalmeRen.Tests.Core;

/// <summary>
/// テストメール: 代役サーバーの /etc/LV_VPN_PRO_tool/testMail.tpl を本文にして、127.0.0.1 の SMTP サーバー
/// (Debian の python3-aiosmtpd、AUTH つき) へ送る。サーバーは受けたメールを 1 行の JSON で標準出力に書く。
/// </summary>
public class MailNotifyControllerTests(StorageServerFixture server) : StorageServerTestBase(server)
{
    /// <summary>
    /// The script reads its arguments by position as user, password, host and port, the order in
    /// which ArgumentList adds them. auth_require_tls=False lets the client log in over a plain
    /// connection.
    /// </summary>
    private const string SmtpServer = """
        import base64, json, sys
        from aiosmtpd.controller import Controller
        from aiosmtpd.smtp import AuthResult
        user, password, host, port = sys.argv[1:5]
        class Handler:
            async def handle_DATA(self, server, session, envelope):
                print(json.dumps({"to": envelope.rcpt_tos, "data": base64.b64encode(envelope.original_content).decode()}), flush=True)
                return "250 OK"
        def auth(server, session, envelope, mechanism, data):
            return AuthResult(success=(data.login, data.password) == (user.encode(), password.encode()), handled=False)
        Controller(Handler(), hostname=host, port=int(port), authenticator=auth, auth_require_tls=False).start()
        print("ready", flush=True)
        sys.stdin.read()
        """;

    [Fact]
    public async Task TestMailWithServerTemplateReachesSmtpServer()
    {
        // Listening on port 0 makes the OS pick a free port. The listener is stopped right away so
        // the Python server can bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        // Standard input stays an open pipe, so sys.stdin.read() in the script blocks and keeps
        // the server alive until it is killed.
        var start = new ProcessStartInfo("/usr/bin/python3") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var arg in new[] { "-c", SmtpServer, "smtp-user", "smtp-pass", IPAddress.Loopback.ToString(), port.ToString() }) start.ArgumentList.Add(arg);
        using var smtp = Process.Start(start)!;
        try
        {
            // If the script fails to start, the first line is not "ready" (or is null at end of
            // stream), and its error output becomes the failure message. The 30-second wait keeps
            // a silent process from hanging the test.
            if (await smtp.StandardOutput.ReadLineAsync().WaitAsync(TimeSpan.FromSeconds(30)) != "ready")
                Assert.Fail(await smtp.StandardError.ReadToEndAsync());

            var notify = new CipheredNotifySettingModel { Port = port };
            notify.SetServerNameWithCipher(IPAddress.Loopback.ToString());
            notify.SetUserNameWithCipher("smtp-user");
            notify.SetPasswordWithCipher("smtp-pass");
            notify.SetSendFromAddressWithCipher("tool@example.com");
            notify.SetSendToAddress1WithCipher("user1@example.com");
            notify.SetSendToAddress2WithCipher("user2@example.com");
            var controller = new MailNotifyController();
            Assert.True(await controller.SendTestMail(notify, new CipheredConnectSettingModel { InternetProtocol = Line }));

            var received = JsonDocument.Parse((await smtp.StandardOutput.ReadLineAsync().WaitAsync(TimeSpan.FromSeconds(30)))!).RootElement;
            Assert.Equal(["user1@example.com", "user2@example.com"], received.GetProperty("to").EnumerateArray().Select(e => e.GetString()));
            var mail = MimeMessage.Load(new MemoryStream(received.GetProperty("data").GetBytesFromBase64()));
            Assert.Equal(controller._NOTIFY_TEST_MAIL_TEMPLATE_SUBJECT, mail.Subject);
            Assert.Equal("tool@example.com", mail.From.Mailboxes.Single().Address);
            Assert.Contains("メール通知の設定は正しく行われています", mail.TextBody);

            // SMTP 認証に失敗した送信は例外のまま呼び出し元へ返る
            notify.SetPasswordWithCipher("wrong");
            await Assert.ThrowsAsync<MailKit.Security.AuthenticationException>(() => controller.SendTestMail(notify, new CipheredConnectSettingModel { InternetProtocol = Line }));
        }
        finally
        {
            // WaitForExit after Kill lets the process end fully before it is disposed.
            smtp.Kill();
            smtp.WaitForExit();
        }
    }
}
