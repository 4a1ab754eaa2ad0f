/*
 * Uploads two generations of one file to the test server, then calls
 * RestorePointSelectorDialogModel.Setup and checks the restore points it fills in. Setup returns
 * the API error instead of throwing, and null on success.
 */
using System.Net;
using GalmeRen.Exceptions;
using GalmeRen.Tests.Api;
using GalmeRen.UserControls.Restore.Models;
using Xunit;

namespace GalmeRen.Tests.Gui;

/// <summary>
/// 復元の世代選択ダイアログのモデルが、代役サーバーから復元ポイント（世代の時刻）を読む。
/// 接続設定の読み込み（設定リポジトリ）は Windows でしか読めないが、モデルはその失敗を記録して先へ進む。
/// </summary>
public class RestorePointSelectorTests(StorageServerFixture server) : StorageServerTestBase(server)
{
    [Fact]
    public async Task ReadsTheGenerationsOfAFileNewestFirst()
    {
        var login = await LoginAsync();
        var folder = await CreateFolderAsync(login, await MyFolderAsync(login), Unique("gen"));
        var file = await UploadAsync(login, folder, "a.txt", [1], 1 << 20);
        // The generation times have one-second resolution. The pause makes the second upload a
        // distinct restore point.
        await Task.Delay(1100);
        await UploadAsync(login, folder, "a.txt", [1, 2], 1 << 20);

        var model = new RestorePointSelectorDialogModel();
        Assert.Null(await model.Setup(login, file, "/gen/a.txt", "a.txt", null));
        Assert.Equal(2, model.RestorePoints.Count);
        // The first point must sort after the second in ordinal order, that is, the newest comes
        // first.
        Assert.True(string.CompareOrdinal(model.RestorePoints[0], model.RestorePoints[1]) > 0);
    }

    [Fact]
    public async Task AnUnknownObjectGivesTheApiErrorAndNoPoints()
    {
        var login = await LoginAsync();
        // The list is pre-filled, so the test can show that a failed Setup clears stale points.
        var model = new RestorePointSelectorDialogModel { RestorePoints = ["left over"] };
        var error = await model.Setup(login, "no-such-object", "", "", null);
        // The unknown object id comes back as a 404 error object.
        Assert.Equal(HttpStatusCode.NotFound, error.StatusCode);
        Assert.Empty(model.RestorePoints);
    }
}
