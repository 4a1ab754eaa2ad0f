/*
 * Each server test logs in, creates a uniquely named destination folder under the account's own
 * folder and builds files in a fresh temp directory. It then drives UploadController and
 * DownloadController through a ParallelActionDispatcher with three workers, whose loop is started
 * before any controller uses it. Results are checked by listing the destination folder on the
 * server, or by reading the downloaded files back. The token source handed to the dispatcher is
 * cancelled at the end of each test, before the temp directory is deleted. The last two tests
 * check download eligibility and upload error messages without calling the server.
 */
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.Controllers.Download;
using GalmeRen.Controllers.Upload;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Tests.Api;
using Xunit;

namespace GalmeRen.Tests.Gui;

/// <summary>
/// フォルダ一覧のアップロード（UploadController）とダウンロード（DownloadController）を、OperationActionModel と同じ呼び方で代役サーバーに対して行う。
/// 画面側（FolderModel・PasteModel・ダイアログ）は WPF の Dispatcher と Application を作るので、ここでは走らない。
/// </summary>
public class UploadDownloadControllerTests(StorageServerFixture server) : StorageServerTestBase(server)
{
    [Fact]
    public async Task UploadsALocalFolderInPartsAndDownloadsItBack()
    {
        var login = await LoginAsync();
        var dest = await CreateFolderAsync(login, await MyFolderAsync(login), Unique("up"));
        var local = Directory.CreateTempSubdirectory().FullName;
        var top = Directory.CreateDirectory(Path.Combine(local, "top")).FullName;
        // 2 MiB ごとに分けて送られるので、大きいファイルは三つに分かれる
        var big = new byte[5 * 1024 * 1024 + 7];
        // The fixed seed makes the content the same on every run. With a size of 5 MiB + 7 bytes
        // the parts are 2 MiB, 2 MiB and 1 MiB + 7 bytes, so the last part is a short one.
        new Random(8).NextBytes(big);
        File.WriteAllBytes(Path.Combine(top, "big.bin"), big);
        Directory.CreateDirectory(Path.Combine(top, "sub"));
        File.WriteAllText(Path.Combine(top, "sub", "a.txt"), "sample");

        using var cts = new CancellationTokenSource();
        var dispatcher = new ParallelActionDispatcher(3, cts);
        dispatcher.BeginExecLoop();
        List<MessagesForUsers> errors = null;
        // The assertion below expects the callback to have run by the time BeginUpload returns;
        // otherwise errors would still be null and Assert.Empty would fail.
        new UploadController(dispatcher, cts.Token, login, new CipheredConnectSettingModel { InternetProtocol = Line }).BeginUpload(
            new UploadParams { UploadFolderId = dest, ParentLocalFolder = local, UploadItemPathList = [top] }, e => errors = e);
        Assert.Empty(errors);

        // Only the "top" folder was listed for upload, not the temp directory itself, so the
        // destination holds exactly one folder.
        var topOnServer = (await ListAsync(login, dest)).FolderObjects.Single();
        Assert.Equal("top", topOnServer.FolderName);

        var back = Path.Combine(local, "back");
        var downloader = new DownloadController(dispatcher, login, new CipheredConnectSettingModel { InternetProtocol = Line });
        downloader.BeginDownload(new DownloadParams { IsOnline = true, Generation = "", DownloadItems = [new DownloadItem(topOnServer, back)] }, cts.Token);
        // The two counted files are big.bin and sub/a.txt; the folders top and sub do not add to
        // TotalFileCnt in this expectation.
        Assert.Equal((2, 2, 0), (downloader.TotalFileCnt, downloader.SucceededFileCnt, downloader.FailedCnt));
        Assert.Equal(big, File.ReadAllBytes(Path.Combine(back, "top", "big.bin")));
        Assert.Equal("sample", File.ReadAllText(Path.Combine(back, "top", "sub", "a.txt")));
        cts.Cancel();
        Directory.Delete(local, true);
    }

    [Fact]
    public async Task AFileThatIsGoneIsReportedAndTheRestIsUploaded()
    {
        var login = await LoginAsync();
        var dest = await CreateFolderAsync(login, await MyFolderAsync(login), Unique("up"));
        var local = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(local, "here.txt"), "x");

        using var cts = new CancellationTokenSource();
        var dispatcher = new ParallelActionDispatcher(3, cts);
        dispatcher.BeginExecLoop();
        List<MessagesForUsers> errors = null;
        new UploadController(dispatcher, cts.Token, login, new CipheredConnectSettingModel { InternetProtocol = Line }).BeginUpload(
            new UploadParams { UploadFolderId = dest, ParentLocalFolder = local, UploadItemPathList = [Path.Combine(local, "here.txt"), Path.Combine(local, "gone.txt")] }, e => errors = e);

        // The missing gone.txt gives exactly one message, and the assertion on the next line shows
        // that here.txt is still uploaded.
        Assert.Equal([MessagesForUsers.E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定], errors);
        Assert.Equal(["here.txt"], (await ListAsync(login, dest)).FileObjects.Select(f => f.FileName));
        cts.Cancel();
        Directory.Delete(local, true);
    }

    [Fact]
    public void AnItemInsideAFolderIsCheckedByThatFolderType()
    {
        // 一般フォルダの中のアイテムは、自身の種類ではなく親フォルダの種類で判定される
        var back = Path.Combine(Path.GetTempPath(), "back");
        var parent = new DownloadFolderItem(new DownloadItem(new FetchFolderObjectInfoInnerModel { FolderId = "f", FolderName = "top", FolderType = "9" }, back));
        var file = new DownloadItem(new FetchFileObjectInfoInnerModel { FileId = "a", FileName = "a.txt", FileType = "2" }, Path.Combine(back, "top"));
        // Both calls pass false first, so the parent folder argument is the only thing that
        // changes the answer.
        Assert.True(file.IsDownloadble(false, parent));
        Assert.False(file.IsDownloadble(false));
    }

    [Fact]
    public void RepeatedCancelsOfAnUploadAreShownOnceAsAFailure()
    {
        // Each Add of the same cancel message returns true, yet the display list collapses them
        // into one backup-failure message, and SetCancelled clears it.
        var errors = new ErrorMessagesForUpload();
        var cancelled = MessagesForUsers.E_SVC_140002__バックアップ__キャンセルによる中断;
        Assert.True(errors.Add(cancelled));
        Assert.True(errors.Add(cancelled));
        Assert.True(errors.Add(cancelled));
        Assert.Equal([MessagesForUsers.E_PROJ0300_110002__アップロード__バックアップ失敗], errors.GetDispErrorMessage());
        errors.SetCancelled();
        Assert.Empty(errors.GetDispErrorMessage());
    }

    /// <summary>
    /// Lists one server folder with a default request, disposing the client when the call finishes.
    /// </summary>
    private static async Task<FetchObjectInfoResponseModelNew> ListAsync(CommonInjectionModel login, string folderId)
    {
        using var client = new FetchObjectInfoRepositoryNew().GetClient(Line);
        return await client.GetAsync(login, folderId, new FetchObjectInfoRequestModelNew());
    }
}
