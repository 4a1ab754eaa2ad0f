using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.Authentication;
using GalmeRen.API.Models.Upload;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Repositories;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.API.Repositories.Upload;
using Xunit;

namespace GalmeRen.Tests.Api;

/// <summary>
/// 保存サービスの代役 stubs/StorageServer を、テストの実行につき一度、三つのアカウント（member は容量 1GB、small は約 1KB）を与えて子プロセスで立てる。
/// 127.0.0.1:80 がふさがっていれば、その旨の例外で止める。
/// </summary>
public sealed class StorageServerFixture : IDisposable
{
    /// <summary>
    /// Account names and passwords passed to the server at start and used by tests to log in.
    /// </summary>
    public const string User = "tester", Password = "pass-1", Member = "member", MemberPassword = "pass-2";
    public const string Small = "small", SmallPassword = "pass-3";
    private readonly Process _server;
    private readonly StringBuilder _log = new();

    public StorageServerFixture()
    {
        try
        {
            // Binding and releasing the port up front turns a busy port or missing permission into
            // a clear error before any process is started.
            var probe = new TcpListener(IPAddress.Loopback, 80);
            probe.Start();
            probe.Stop();
        }
        catch (SocketException e)
        {
            throw new InvalidOperationException($"cannot listen on 127.0.0.1:80 ({e.SocketErrorCode}): another process holds it (a StorageServer started by hand?) or this user may not use port 80; stop it and run the tests again.", e);
        }
        // テストの出力 bin/<構成>/net10.0-windows と同じ構成でビルドされたサーバーを使う
        var testBin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        var root = testBin;
        while (root != null && !File.Exists(Path.Combine(root.FullName, "GalmeRen.sln"))) root = root.Parent;
        // The test folder's parent name is the build configuration, so in the example above this
        // becomes stubs/StorageServer/bin/Debug/net10.0/StorageServer.dll.
        var dll = Path.Combine(root!.FullName, "stubs", "StorageServer", "bin", testBin.Parent!.Name, "net10.0", "StorageServer.dll");
        if (!File.Exists(dll)) throw new FileNotFoundException("build stubs/StorageServer first", dll);

        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
        // Each account is name:password with an optional quota; member gets 1 and small 0.000001.
        // ArgumentList passes every value as its own argument with no quoting.
        foreach (var arg in new[] { dll, "--account", $"{User}:{Password}", "--account", $"{Member}:{MemberPassword}:1", "--account", $"{Small}:{SmallPassword}:0.000001" }) start.ArgumentList.Add(arg);
        _server = Process.Start(start)!;
        // Output and error events arrive on other threads, so all writes and the Output read share
        // one lock on the builder.
        _server.OutputDataReceived += (_, e) => { lock (_log) _log.AppendLine(e.Data); };
        _server.ErrorDataReceived += (_, e) => { lock (_log) _log.AppendLine(e.Data); };
        _server.BeginOutputReadLine();
        _server.BeginErrorReadLine();
        // Polls every 100 ms for up to 30 seconds until a TCP connection succeeds.
        for (var until = DateTime.Now.AddSeconds(30); ; Thread.Sleep(100))
        {
            // A server that exits during start-up fails at once, with everything it printed.
            if (_server.HasExited) throw new InvalidOperationException("StorageServer exited: " + _log);
            try
            {
                using var client = new TcpClient();
                client.Connect(IPAddress.Loopback, 80);
                break;
            }
            catch (SocketException) when (DateTime.Now < until) { }
        }
    }

    /// <summary>サーバーのコンソール出力（画像 ID の答えもここに出る）。</summary>
    public string Output { get { lock (_log) return _log.ToString(); } }

    public void Dispose()
    {
        // Kill(true) ends the whole process tree, and the wait makes sure port 80 is released
        // before the run ends.
        _server.Kill(true);
        _server.WaitForExit();
    }
}

/// <summary>
/// Every class marked with this collection shares one fixture instance, and xUnit does not run
/// tests of one collection in parallel, so only one server ever holds the port.
/// </summary>
[CollectionDefinition(Name)]
public class StorageServerCollection : ICollectionFixture<StorageServerFixture>
{
    public const string Name = "StorageServer";
}

/// <summary>代役サーバーに対するテストの土台: 接続先の設定と、GUI・サービスと同じ呼び方のログインとアップロード。</summary>
[Collection(StorageServerCollection.Name)]
public abstract class StorageServerTestBase
{
    /// <summary>
    /// Every client in these tests is created for the IPv6 line.
    /// </summary>
    protected const InternetProtocolType Line = InternetProtocolType.IPv6;
    protected readonly StorageServerFixture Server;

    /// <summary>
    /// xUnit creates a new instance for each test, so this runs before every test.
    /// </summary>
    protected StorageServerTestBase(StorageServerFixture server)
    {
        Server = server;
        // 他のテストが接続先を変えて戻すことがあるので、テストごとに設定する
        Environment.SetEnvironmentVariable("GALMEREN_API_BASE_URL", "http://127.0.0.1");
        // Turns proxy use off so requests reach the local server directly.
        HttpClientManager.SetProxySetting(new ApiProxySettingModel(ProxyUseType.NotUse, "", 0, "", ""));
    }

    /// <summary>
    /// Appends the first 8 hex digits of a new GUID, e.g. "work-1a2b3c4d", so names never clash
    /// with earlier tests on the same server.
    /// </summary>
    protected static string Unique(string name) => name + "-" + Guid.NewGuid().ToString("N")[..8];

    protected static async Task<CommonInjectionModel> LoginAsync(string user = StorageServerFixture.User, string password = StorageServerFixture.Password)
    {
        using var client = new LoginRepository().GetClient(Line);
        var response = await client.PostAsync(new LoginRequestModel { LoginId = user, Password = password });
        // Builds the model later calls carry; the terminal ID stays unset until a test assigns
        // one.
        return new CommonInjectionModel { LoginId = user, AccountId = response.AccountId, SessionId = response.SessionId, InternetProtocol = Line };
    }

    /// <summary>ルートの一覧に並ぶ一番上のフォルダ（既定はマイフォルダ、"d" は同期フォルダのルート）の ID。</summary>
    protected static async Task<string> MyFolderAsync(CommonInjectionModel login, string type = "1")
    {
        using var client = new FetchRootFolderObjectInfoRepository().GetClient(Line);
        var response = await client.GetAsync(login, new FetchRootObjectInfoRequestModel());
        // Single throws unless exactly one root folder has the requested type.
        return response.FolderObjects.Single(f => f.FolderType == type).FolderId;
    }

    protected static async Task<string> CreateFolderAsync(CommonInjectionModel login, string parentId, string name)
    {
        using var client = new CreateFolderToServerRepository().GetClient(Line);
        // The name is URL-encoded before sending, and ExistsFlg 1 makes an existing folder of the
        // same name return its ID.
        var response = await client.PostAsync(login, parentId, new CreateFolderToServerRequestModel { FolderName = System.Web.HttpUtility.UrlEncode(name), ExistsFlg = 1 });
        return response!.FolderId!;
    }

    /// <summary>GUI の UploadController のように、partSize ごとに分けて送る。</summary>
    protected static async Task<string> UploadAsync(CommonInjectionModel login, string folderId, string name, byte[] data, int partSize)
    {
        string id = "";
        using var client = new FileUploadRepository().GetClient(Line);
        // The offset == 0 clause sends one request even for empty data; each part carries its
        // offset and the total length.
        for (int offset = 0; offset == 0 || offset < data.Length; offset += partSize)
        {
            var part = data.Skip(offset).Take(partSize).ToArray();
            // The FileId of the last response is returned, so the caller gets the ID of the
            // completed file.
            id = (await client.PostAsync(login, new FileUploadRequestModel { FileName = name }, folderId, part, offset, data.Length, 120))!.FileId!;
        }
        return id;
    }
}
