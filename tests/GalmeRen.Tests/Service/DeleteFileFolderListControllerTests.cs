/*
 * Two tests drive DeleteFileFolderListController against the fixture's storage server. The first
 * builds a small folder tree, starts a delete of one subfolder and one file, then polls ExecStatus
 * until it returns to None or 30 seconds pass. It then checks the counters, what is left in the
 * top folder, and that the executing state was released. The second claims NowDeletingItems on the
 * process-wide ExecutingServiceFunction singleton itself, so the controller must refuse a new
 * request, and reads the private errStateList by reflection to confirm the refusal leaves earlier
 * errors in place.
 */
using System.Reflection;
using GalmeRen.API.Const;
using GalmeRen.API.Models;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Models;
using GalmeRen.Service.Controllers.Delete;
using GalmeRen.Tests.Api;
using Xunit;

namespace GalmeRen.Tests.Service;

/// <summary>DeleteFileFolderListController が選ばれたフォルダ（中身ごと）とファイルを代役サーバーから消す。</summary>
public class DeleteFileFolderListControllerTests(StorageServerFixture server) : StorageServerTestBase(server)
{
    [Fact]
    public async Task DeletesTheSelectedFolderWithItsContentsAndTheSelectedFile()
    {
        var login = await LoginAsync();
        var top = await CreateFolderAsync(login, await MyFolderAsync(login), Unique("delete"));
        await UploadAsync(login, top, "keep.txt", [1, 2, 3], 1024);
        var folder = await CreateFolderAsync(login, top, "gone");
        await UploadAsync(login, folder, "inner.txt", [4, 5], 1024);
        await CreateFolderAsync(login, folder, "inner-folder");
        // The tree is top holding keep.txt, gone.txt and folder gone, which holds inner.txt and
        // inner-folder.
        var file = await UploadAsync(login, top, "gone.txt", [6], 1024);

        // 削除した結果のエラー通知でしかワーカーを使わない
        var controller = new DeleteFileFolderListController(null!, new CancellationTokenSource());
        // The call only reports acceptance; the delete itself finishes later, so the loop below
        // has to poll.
        var result = controller.DeleteFileFolderListAsync(login, Task.FromResult(new CipheredConnectSettingModel { InternetProtocol = Line }),
        [
            new DeleteObjectModel { ObjectId = folder, ObjectName = "gone", ObjectType = EnumObjectType.Folder },
            new DeleteObjectModel { ObjectId = file, ObjectName = "gone.txt", ObjectType = EnumObjectType.File },
        ]);
        Assert.True(result.IsAccepted);
        // The loop also stops after 30 seconds, and the assert after it then fails if the status
        // never reached None.
        for (var until = DateTime.Now.AddSeconds(30); controller.ExecStatus != CurrentDeleteResult.Types.EnumDeleteStatusCode.None && DateTime.Now < until;)
        {
            await Task.Delay(100);
        }

        Assert.Equal(CurrentDeleteResult.Types.EnumDeleteStatusCode.None, controller.ExecStatus);
        // Both counts are 2 because only the two selected entries are counted, not the items
        // inside folder gone.
        Assert.Equal((2, 2, 0), (controller.MaxDeletedTargetCount, controller.CurrentDeletedTargetCount, controller.CurrentDeletedFailureCount));
        using var client = new FetchSecurityFolderObjectInfoRepository().GetClient(Line);
        var left = await client.GetAsync(login, top, new FetchObjectInfoRequestModel { Limit = 300, Kind = Kind.All });
        // keep.txt was never selected, so it must be the only file that survives.
        Assert.Equal("keep.txt", Assert.Single(left.Files!).FileName);
        Assert.Empty(left.Folders!);
        // 削除の実行権は手放されている
        Assert.Equal(0UL, ExecutingServiceFunction.Instance.GetCurrentExcutingServiceFunctionState().Status);
    }

    [Fact]
    public void ARejectedRequestKeepsTheErrorsOfTheRunningDelete()
    {
        var controller = new DeleteFileFolderListController(null!, new CancellationTokenSource());
        var errors = typeof(DeleteFileFolderListController).GetField("errStateList", BindingFlags.Instance | BindingFlags.NonPublic)!;
        // 実行中の削除が記録したエラー
        errors.SetValue(controller, new List<(string, DeleteResultStatus, bool)> { ("gone", DeleteResultStatus.InvalidSettings, true) });
        // A null return means the state was taken, so the controller sees a delete already
        // running.
        Assert.Null(ExecutingServiceFunction.Instance.TryChangeState(ExecutingServiceState.NowDeletingItems));
        try
        {
            // An empty list and blank models are enough because the request is refused.
            var result = controller.DeleteFileFolderListAsync(new CommonInjectionModel(), Task.FromResult<CipheredConnectSettingModel?>(new CipheredConnectSettingModel()), []);
            Assert.False(result.IsAccepted);
            // A single entry means the refused request did not clear the running delete's errors.
            Assert.Single((List<(string, DeleteResultStatus, bool)>)errors.GetValue(controller)!);
        }
        finally
        {
            // The singleton state is released even on failure so later tests can start a delete.
            ExecutingServiceFunction.Instance.RemoveExecutingState(ExecutingServiceState.NowDeletingItems);
        }
    }
}
