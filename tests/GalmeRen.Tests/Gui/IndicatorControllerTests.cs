/*
 * Logs in to the test storage server, reads the notices through a fresh IndicatorControllerFactory
 * controller, then compares the usage before and after an upload. Every call passes an empty
 * CipheredConnectSettingModel.
 */
using System.Globalization;
using GalmeRen.Core.Controllers.Indicator;
using GalmeRen.Core.Models;
using GalmeRen.Tests.Api;
using Xunit;
using static GalmeRen.Tests.Api.StorageServerFixture;

namespace GalmeRen.Tests.Gui;

/// <summary>使用量インジケーターとお知らせ: ToastController・MainWindowEventController と同じく IndicatorControllerFactory から読む。</summary>
public class IndicatorControllerTests(StorageServerFixture server) : StorageServerTestBase(server)
{
    [Fact]
    public async Task UsageGrowsWithUploadsAndMessagesAreRead()
    {
        var login = await LoginAsync(Member, MemberPassword);
        var messages = await IndicatorControllerFactory.Create().ExecGetMessage(login, new CipheredConnectSettingModel());
        // The test server's notice list is expected to include the message with id "2".
        Assert.Contains(messages.Messages, m => m.MessageId == "2");

        var before = await IndicatorControllerFactory.Create().ExecGetUsage(login, new CipheredConnectSettingModel());
        // Unique gives the file a name that cannot clash with earlier runs, so the upload always
        // adds usage.
        await UploadAsync(login, await MyFolderAsync(login), Unique("usage.bin"), new byte[2_000_000], 1 << 20);
        var after = await IndicatorControllerFactory.Create().ExecGetUsage(login, new CipheredConnectSettingModel());
        // トーストの円グラフは MyUsedRate を数に読み、表は容量の文字列をそのまま出す
        Assert.True(double.Parse(after.MyUsedRate!, CultureInfo.InvariantCulture) > double.Parse(before.MyUsedRate!, CultureInfo.InvariantCulture));
        Assert.Equal("1GB", after.Capacity);
    }
}
