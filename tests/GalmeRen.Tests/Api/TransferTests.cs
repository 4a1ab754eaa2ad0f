/*
 * Runs uploads and downloads against the storage server from StorageServerFixture, and each test
 * works in a freshly created, uniquely named folder under the user's own folder. A whole download
 * writes to a temporary path. A download given an offset and a length leaves its bytes in the
 * client's byteImage, which the assertions compare with slices of the uploaded data. The last test
 * sends parts straight through FileUploadRepository and checks that the server refuses a part that
 * does not continue the upload.
 */
using System.Net;
using GalmeRen.API.Models.FileSystemObject;
using GalmeRen.API.Models.Upload;
using GalmeRen.API.Repositories.FileSystemObject;
using GalmeRen.API.Repositories.Upload;
using GalmeRen.Exceptions;
using Xunit;

namespace GalmeRen.Tests.Api;

/// <summary>分割アップロードと、全体・範囲のダウンロード、世代を代役サーバーに対して行う。</summary>
public class TransferTests(StorageServerFixture server) : StorageServerTestBase(server)
{
    [Fact]
    public async Task UploadInPartsAndDownloadWholeAndByOffset()
    {
        var login = await LoginAsync();
        var folder = await CreateFolderAsync(login, await MyFolderAsync(login), Unique("transfer"));
        var data = new byte[25_000];
        // A fixed seed gives the same 25,000 bytes on every run, so a failure can be reproduced.
        new Random(1).NextBytes(data);
        var id = await UploadAsync(login, folder, "data.bin", data, 10_000);

        var path = Path.Combine(Path.GetTempPath(), Unique("data.bin"));
        using (var whole = new DownloadFileRepository().GetClient(Line))
            await whole.DownloadAsync(login, id, path, new DownloadFileRequestModel());
        Assert.Equal(data, File.ReadAllBytes(path));
        File.Delete(path);

        using var part = new DownloadFileRepository().GetClient(Line);
        // The range asks for 10,000 bytes at offset 20,000, but only 5,000 remain. The expected
        // value is that 5,000-byte tail, so a range that runs past the end is cut at the end of
        // the file.
        await part.DownloadAsync(login, id, path, new DownloadFileRequestModel(), (20_000, 10_000));
        Assert.Equal(data[20_000..], part.byteImage);

        // 同じ名前でまた送ると次の世代になり、世代番号でどちらも読める
        Assert.Equal(id, await UploadAsync(login, folder, "data.bin", "v2"u8.ToArray(), 10_000));
        using (var detail = new FetchFileDetailRepository().GetClient(Line))
            Assert.Equal(["1", "2"], (await detail.GetAsync(login, id))!.ObjectInfo.Generations.Select(g => g.GenerationNumberStr));
        await part.DownloadAsync(login, id, path, new DownloadFileRequestModel { GenerationNumber = "1" }, (0, 100));
        Assert.Equal(data[..100], part.byteImage);
        // Without GenerationNumber the newest generation is read. It holds only the 2 bytes of
        // "v2", so the 100-byte range returns just those 2 bytes.
        await part.DownloadAsync(login, id, path, new DownloadFileRequestModel(), (0, 100));
        Assert.Equal("v2"u8.ToArray(), part.byteImage);
    }

    [Fact]
    public async Task CancelledPartLeavesFileAtTargetPath()
    {
        var login = await LoginAsync();
        var folder = await CreateFolderAsync(login, await MyFolderAsync(login), Unique("transfer"));
        var id = await UploadAsync(login, folder, "data.bin", new byte[100], 10_000);
        var path = Path.Combine(Path.GetTempPath(), Unique("kept.bin"));
        using var part = new DownloadFileRepository().GetClient(Line);
        await part.DownloadAsync(login, id, path, new DownloadFileRequestModel(), (0, 100));

        // 範囲の読み込みはメモリに取るだけなので、中断されても、そのパスにあるファイルは残る
        File.WriteAllText(path, "local");
        // The response is built by hand and the token is already cancelled, so cancellation is
        // certain and does not depend on timing.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => part.ResponseBodyReaderMethod(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StreamContent(new MemoryStream(new byte[100])) }, new CancellationToken(true)));
        Assert.Equal("local", File.ReadAllText(path));
        File.Delete(path);
    }

    [Fact]
    public async Task PartAtWrongOffsetIsRefused()
    {
        var login = await LoginAsync();
        var folder = await CreateFolderAsync(login, await MyFolderAsync(login), Unique("transfer"));
        using var client = new FileUploadRepository().GetClient(Line);
        // After this 10-byte part at offset 0, the upload can only continue at 10. The next call
        // claims offset 20 with the same file name and folder.
        await client.PostAsync(login, new FileUploadRequestModel { FileName = "x.bin" }, folder, new byte[10], 0, 30, 120);
        var ex = await Assert.ThrowsAsync<ApiErrorException>(() => client.PostAsync(login, new FileUploadRequestModel { FileName = "x.bin" }, folder, new byte[10], 20, 30, 120));
        // Comparing a tuple checks the HTTP status and the server error code in one assertion, and
        // a failure shows both.
        Assert.Equal((HttpStatusCode.BadRequest, XFBSErrorCode._92_NotMatchResume), (ex.StatusCode, ex.XFBSErrorCode));
    }
}
