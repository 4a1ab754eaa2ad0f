/*
 * Drives the folder operations a file browser needs through the same clients: create, rename,
 * copy, move, search, delete and list, plus the refusals for duplicate names and for moving a
 * folder into its own child. Each test builds its own uniquely named work folder under My Folder
 * so runs against the shared server do not see each other's objects. ListAsync is the common way
 * to read back a folder, sorted by name, after each step.
 */
using System.Net;
using GalmeRen.API.Const;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Models.Upload;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.API.Repositories.Upload;
using GalmeRen.Exceptions;
using Xunit;

namespace GalmeRen.Tests.Api;

/// <summary>フォルダ一覧・作成・名前の変更・削除・コピー・移動・検索を、GUI と同じクライアントで代役サーバーに行う。</summary>
public class FolderTests(StorageServerFixture server) : StorageServerTestBase(server)
{
    private static async Task<FetchObjectInfoResponseModelNew> ListAsync(GalmeRen.API.Models.CommonInjectionModel login, string folderId)
    {
        using var client = new FetchObjectInfoRepositoryNew().GetClient(Line);
        // Sorting by name makes the order of returned folders predictable, so tests can compare
        // sequences directly.
        return await client.GetAsync(login, folderId, new FetchObjectInfoRequestModelNew { SortBy = "name", Limit = 100, Kind = Kind.All });
    }

    [Fact]
    public async Task CreateRenameCopyMoveSearchAndDelete()
    {
        var login = await LoginAsync();
        var work = await CreateFolderAsync(login, await MyFolderAsync(login), Unique("work"));
        var a = await CreateFolderAsync(login, work, "a");
        var b = await CreateFolderAsync(login, work, "b");
        // "hello" is 5 bytes, below the 1024-byte part size, so it goes in one request.
        var file = await UploadAsync(login, a, "report.txt", "hello"u8.ToArray(), 1024);

        // Renaming keeps the folder ID, so a still names the folder now called "docs".
        using (var rename = new ChangeNameRepository().GetClient(Line))
            await rename.PutAsync(login, a, new ChangeNameRequestModel { FileName = "docs" }, null);
        using (var copy = new CopyObjectInfoRepository().GetClient(Line))
        {
            // The copy runs before the move, so the copy of docs inside b still contains
            // report.txt.
            var copied = await copy.PostAsync(login, b, new CopyObjectRequestModel { FileId = a, Overwrite = 1, Recursive = 1 }, CancellationToken.None);
            Assert.Equal("docs", copied!.FilesList!.FilesInfo!.Single().ToFileName);
        }
        using (var move = new MoveObjectInfoRepository().GetClient(Line))
            await move.PostAsync(login, b, new MoveObjectRequestModel { FileId = file }, CancellationToken.None);

        var top = await ListAsync(login, work);
        // Only the two folders remain at the top; the uploaded file has moved out of docs into b.
        Assert.Equal(["b", "docs"], top.FolderObjects.Select(f => f.FolderName));
        Assert.Equal(2, top.ResultAllCount);
        Assert.Empty((await ListAsync(login, a)).FileObjects);
        var inB = await ListAsync(login, b);
        Assert.Equal("docs", inB.FolderObjects.Single().FolderName);
        // The moved file keeps its ID and its 5-byte size.
        Assert.Equal(5, inB.FileObjects.Single(f => f.FileId == file).FileSize);

        // 検索は配下すべてから名前で探す（コピーした docs/report.txt と移した report.txt）
        using (var search = new SearchObjectInfoRepository().GetClient(Line))
        {
            // The uppercase keyword finds lowercase names, so matching ignores case; the search
            // covers every level under work.
            var found = await search.GetAsync(login, new SearchObjectInfoRequestModel { SortBy = "name", Limit = 100, Kind = Kind.All, TargetFolderId = work, Keyword = "REPORT" });
            Assert.Equal(2, found.FileObjects!.Count);
            Assert.Equal(2, found.ResultAllCount);
        }

        using (var delete = new DeleteObjectRepository().GetClient(Line))
            await delete.PostAsync(login, [a, file]);
        Assert.Equal(["b"], (await ListAsync(login, work)).FolderObjects.Select(f => f.FolderName));
        using var again = new FetchFileDetailRepository().GetClient(Line);
        // The moved file was deleted by ID, so its details now return 404.
        Assert.Equal(HttpStatusCode.NotFound, (await Assert.ThrowsAsync<ApiErrorException>(() => again.GetAsync(login, file))).StatusCode);
    }

    [Fact]
    public async Task SameNameAndMoveIntoItselfAreRefused()
    {
        var login = await LoginAsync();
        var work = await CreateFolderAsync(login, await MyFolderAsync(login), Unique("work"));
        var sub = await CreateFolderAsync(login, work, "sub");
        // ExistsFlg 1 は既にあるフォルダを返し、0 は同じ名前を拒む
        Assert.Equal(sub, await CreateFolderAsync(login, work, "sub"));
        using var create = new CreateFolderToServerRepository().GetClient(Line);
        var ex = await Assert.ThrowsAsync<ApiErrorException>(() => create.PostAsync(login, work, new CreateFolderToServerRequestModel { FolderName = "sub", ExistsFlg = 0 }));
        Assert.Equal((HttpStatusCode.Conflict, XFBSErrorCode._21_ResourceExist), (ex.StatusCode, ex.XFBSErrorCode));

        using var move = new MoveObjectInfoRepository().GetClient(Line);
        // Moves the parent work into its own child sub, which the server rejects with code 8.
        ex = await Assert.ThrowsAsync<ApiErrorException>(() => move.PostAsync(login, sub, new MoveObjectRequestModel { FileId = work }, CancellationToken.None));
        Assert.Equal(XFBSErrorCode._8_MovementImpossible, ex.XFBSErrorCode);
    }
}
