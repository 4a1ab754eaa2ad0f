using System.Net;
using System.Net.Sockets;
using System.Text;
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Repositories;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.Exceptions;
using Xunit;

namespace GalmeRen.Tests.Api;

/// <summary>
/// ApiClientBase.SendAsync を、テストが 127.0.0.2:80 に立てる一回限りの応答サーバーに対して呼ぶ。
/// </summary>
public class ApiClientBaseTests
{
    /// <summary>
    /// Only one connection is accepted, so each call may send only one request. The environment
    /// variable and the listener are reset in finally, even when the call throws.
    /// </summary>
    private static async Task<T> WithServer<T>(string response, int delayMs, Func<Task<T>> call)
    {
        var listener = new TcpListener(IPAddress.Parse("127.0.0.2"), 80);
        listener.Start();
        var serve = Task.Run(async () =>
        {
            using var socket = await listener.AcceptTcpClientAsync();
            var stream = socket.GetStream();
            var buffer = new byte[8192];
            var request = "";
            // Reads only up to the blank line that ends the headers; any request body is ignored.
            // A read of 0 means the client closed first, so the task ends without replying.
            while (!request.Contains("\r\n\r\n"))
            {
                int n = await stream.ReadAsync(buffer);
                if (n == 0) { return; }
                request += Encoding.ASCII.GetString(buffer, 0, n);
            }
            await Task.Delay(delayMs);
            // If the client has already given up and closed the socket, the write fails, and the
            // task still finishes.
            try { await stream.WriteAsync(Encoding.UTF8.GetBytes(response)); } catch (IOException) { }
        });
        Environment.SetEnvironmentVariable("GALMEREN_API_BASE_URL", "http://127.0.0.2");
        try
        {
            HttpClientManager.SetProxySetting(new ApiProxySettingModel(ProxyUseType.NotUse, "", 0, "", ""));
            return await call();
        }
        finally
        {
            Environment.SetEnvironmentVariable("GALMEREN_API_BASE_URL", null);
            listener.Stop();
            // Waits at most 5 s for the server task. WhenAny does not rethrow that task's
            // exception.
            await Task.WhenAny(serve, Task.Delay(5000));
        }
    }

    /// <summary>
    /// Each header passed in must end in \r\n, because one more \r\n ends the headers. With headers
    /// "" the reply ends "Connection: close\r\n\r\n&lt;response/&gt;".
    /// </summary>
    private static string Http(string status, string headers, string body) =>
        $"HTTP/1.1 {status}\r\nContent-Type: application/xml\r\nContent-Length: {Encoding.UTF8.GetByteCount(body)}\r\nConnection: close\r\n{headers}\r\n{body}";

    private static Task<FetchAllObjectInfoResponseModel?> FetchAll(int timeout = -1)
    {
        using var client = new FetchAllObjectInfoRepository().GetClient(InternetProtocolType.IPv6);
        return client.GetAsync(new CommonInjectionModel { SessionId = "s1" }, "10", new FetchAllObjectInfoRequestModel(), CancellationToken.None, timeout);
    }

    [Fact]
    public async Task XmlBodyBecomesResponseModelWithHeaders()
    {
        var body = "<response><total_files_size>300</total_files_size><total_files_count>2</total_files_count><total_folders_count>1</total_folders_count>"
            + "<files><file><file_id>5</file_id></file></files></response>";
        var result = await WithServer(Http("200 OK", "X-FBS-Session-id: s1\r\n", body), 0, () => FetchAll());

        Assert.Equal(300, result!.TotalFileSize);
        Assert.Equal(2, result.TotalFileCount);
        Assert.Single(result.Objects);
        Assert.Equal("s1", result.ResponseHeaders.GetValues("X-FBS-Session-id").Single());
    }

    [Fact]
    public async Task ErrorHeadersBecomeApiErrorException()
    {
        var ex = await Assert.ThrowsAsync<ApiErrorException>(() => WithServer(
            Http("401 Unauthorized", "X-FBS-Error-Code: 12\r\nX-FBS-Error-String: session expired\r\n", "<error/>"), 0, () => FetchAll()));

        Assert.Equal(HttpStatusCode.Unauthorized, ex.StatusCode);
        Assert.Equal(12, ex.XFBSErrorCodeRawCode);
        Assert.Equal(XFBSErrorCode._12_LineAuthenticationFailure, ex.XFBSErrorCode);
        Assert.Equal("session expired", ex.XFBSErrorMessage);
    }

    [Fact]
    public async Task SlowServerGivesTimeoutException()
    {
        // The server waits 3000 ms before replying, far longer than the timeout of 1.
        await Assert.ThrowsAsync<TimeoutException>(() => WithServer(Http("200 OK", "", "<response/>"), 3000, () => FetchAll(timeout: 1)));
    }
}
