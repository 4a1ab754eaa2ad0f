/*
 * Checks notices, usage and quota for the 1GB member account, and that each client reading a file
 * under /etc receives the expected content. Usage is read before and after one upload so only the
 * difference is asserted, then an oversized upload is refused first for an unknown folder and then
 * for the quota. The second test reads each /etc resource with its own repository and reads the
 * mail templates and important-matter pages as raw text through CommonHttpRepository.
 */
using System.Globalization;
using System.Net;
using GalmeRen.API.Models.Upload;
using GalmeRen.API.Repositories.ExternalInformation;
using GalmeRen.API.Repositories.ImportantMatterDescription;
using GalmeRen.API.Repositories.Indicator;
using GalmeRen.API.Repositories.UnApi;
using GalmeRen.API.Repositories.Upload;
using GalmeRen.Exceptions;
using Xunit;
using static GalmeRen.Tests.Api.StorageServerFixture;

namespace GalmeRen.Tests.Api;

/// <summary>お知らせ・使用量と、/etc のファイル（版、会社情報、回線確認、URL 一覧、多重度、プラン、メールの雛形、重要事項のページ）。</summary>
public class IndicatorAndEtcTests(StorageServerFixture server) : StorageServerTestBase(server)
{
    [Fact]
    public async Task MessagesInTheirPeriodAndUsageOfStoredFiles()
    {
        var login = await LoginAsync(Member, MemberPassword);
        using (var messages = new MessageRepository().GetClient(Line))
            Assert.Equal("2", (await messages.GetAsync(login)).Messages.Single().MessageId);

        using var usage = new UsageRepository().GetClient(Line);
        var before = await usage.GetAsync(login);
        // 1,610,613 bytes is 0.15% of 2^30 (1,073,741,824) bytes; with 1 MiB parts it goes in two
        // requests, the second carrying 562,037 bytes.
        await UploadAsync(login, await MyFolderAsync(login), Unique("big.bin"), new byte[1_610_613], 1 << 20);
        var after = await usage.GetAsync(login);
        // "1GB" matches the quota of 1 the fixture gives the member account.
        Assert.Equal("1GB", after.Capacity);
        // 1GB の 0.15% を足した
        Assert.InRange(double.Parse(after.MyUsedRate!, CultureInfo.InvariantCulture) - double.Parse(before.MyUsedRate!, CultureInfo.InvariantCulture), 0.14, 0.16);

        using var upload = new FileUploadRepository().GetClient(Line);
        // 2L << 30 announces a 2 GiB file; with folder "0" the answer is 404, so the folder is
        // checked before the quota.
        var ex = await Assert.ThrowsAsync<ApiErrorException>(() => upload.PostAsync(login, new FileUploadRequestModel { FileName = "huge.bin" }, "0", [], 0, 2L << 30, 120));
        Assert.Equal(HttpStatusCode.NotFound, ex.StatusCode);
        var folder = await MyFolderAsync(login);
        // In an existing folder the same 2 GiB size exceeds the 1GB quota and is refused with code
        // 13.
        ex = await Assert.ThrowsAsync<ApiErrorException>(() => upload.PostAsync(login, new FileUploadRequestModel { FileName = "huge.bin" }, folder, new byte[10], 0, 2L << 30, 120));
        Assert.Equal(XFBSErrorCode._13_QuotalimitOver, ex.XFBSErrorCode);
    }

    [Fact]
    public async Task EtcFilesAreReadByTheirClients()
    {
        var login = await LoginAsync();
        const string tool = "LV_VPN_PRO_tool";
        using (var version = new VersionCheckXmlRepository().GetClient(Line))
            Assert.Equal("1.0.0.0", (await version.GetAsync(login, tool))!.Version);
        using (var company = new AzkExternalInformationRepository().GetClient(Line))
            Assert.StartsWith("https://", (await company.GetAsync(login, tool)).ToolGuideUrl);
        using (var ngn = new IPv6CheckXmlRepository().GetClient(Line))
            Assert.NotNull(await ngn.GetAsync(login, tool));
        using (var urls = new WestLineActorUrlListRepository().GetClient(Line))
            Assert.StartsWith("https://", (await urls.GetAsync(login, false))!.SuccessUrlPro);
        // The multiplicity lookup takes "PRO_tool" and no login, unlike the other /etc clients,
        // which take the full tool name and a login.
        using (var multiplicity = new UploadMultiplicityRepository().GetClient(Line))
            Assert.Equal(3, (await multiplicity.GetAsync("PRO_tool"))!.Multiplicity);
        using (var plan = new OEMStoragePlanRepository().GetClient(Line))
            Assert.False(string.IsNullOrEmpty((await plan.GetAsync(login, "sample"))!.Memo));

        // メールの雛形と重要事項のページは本文のまま読む（MailNotifyController・GUI と同じパス）
        foreach (var (path, expected) in new[] { ($"/etc/{tool}/eachFolderMail.tpl", "{rval path}"), ($"/etc/{tool}/bulkMail.tpl", "{rval err_num}"), ($"/etc/{tool}/testMail.tpl", "テストメール"),
            (ImportantMatterDescriptionRepositoryFactory.Repository.GetAttentionUrlPath(), "<html"), (ImportantMatterDescriptionRepositoryFactory.Repository.GetUserpolicyUrlPath(), "<html") })
        {
            using var client = new CommonHttpRepository().GetClient(Line);
            // The client reads whatever path is set here; each path is set before that client's
            // only call.
            client.UrlPath = path;
            Assert.Contains(expected, (await client.GetAsync())!.Body);
        }
        using var missing = new VersionCheckXmlRepository().GetClient(Line);
        // An unknown tool name has no version file, which surfaces as 404.
        Assert.Equal(HttpStatusCode.NotFound, (await Assert.ThrowsAsync<ApiErrorException>(() => missing.GetAsync(login, "no_such_tool"))).StatusCode);
    }
}
