/*
 * Round-trips the restore failure log. RestoreLogWriter writes the header in two calls,
 * WriteHeader_1_2_3_4 then WriteHeader_5_6_7, and then one line per failed file. RestoreLogReader
 * reads the header fields and the failed files back. Each test uses its own GUID-named temporary
 * file and deletes it in finally, whether or not the assertions pass.
 */
using GalmeRen.Core.Const;
using GalmeRen.Core.Repositories;
using Xunit;

namespace GalmeRen.Tests.Core;

/// <summary>
/// 復元失敗ログ: RestoreLogWriter が書いたファイルを RestoreLogReader が読み戻す。
/// </summary>
public class RestoreLogTests
{
    [Fact]
    public void FailedFilesWrittenByWriterAreReadBackByReader()
    {
        var path = Path.Combine(Path.GetTempPath(), $"restore-{Guid.NewGuid()}.csv");
        var mtime = new DateTime(2024, 3, 4, 5, 6, 7);
        try
        {
            // The explicit Dispose below closes the StreamWriter. Its buffered lines are then in
            // the file before RewriteHeader, which was given only the path, sets the final status.
            var stream = new StreamWriter(path);
            var writer = new RestoreLogWriter(stream, path, isUserRetry: true);
            // The reader later gives "docs" as SrcObjectName, the last segment of this source
            // path.
            writer.WriteHeader_1_2_3_4(DateTime.Now, DateTime.Now, "backup/2024/docs", "/restore/to", "SRCID", "POINT1");
            writer.WriteHeader_5_6_7("2", RestoreResultStatus.Running);
            writer.WriteErrorLog(new RestoreException("docs/a.txt", "/restore/to/docs/a.txt", RestoreIndivisualStatus.ServerAccessDenied, null, null,
                new RestoreDownloadFile("FILE-A", "docs/a.txt", mtime, mtime, true, 0)));
            // 状態の文字列が無い失敗は記録されない
            writer.WriteErrorLog(new RestoreException("docs/b.txt", "/restore/to/docs/b.txt", RestoreIndivisualStatus.None, null, null,
                new RestoreDownloadFile("FILE-B", "docs/b.txt", mtime, mtime, false, 0)));
            stream.Dispose();
            writer.RewriteHeader(DateTime.Now, RestoreResultStatus.AccessDenied, hasNotDoneFiles: false);

            Assert.Contains("[*06] 全体ステータス,未完了(アクセス不可)(再)", File.ReadAllLines(path));
            using var reader = new RestoreLogReader(path);
            Assert.True(reader.IsValidFile());
            Assert.Equal("docs", reader.SrcObjectName);
            Assert.Equal("SRCID", reader.SrcObjectId);
            Assert.Equal("POINT1", reader.PointId);
            Assert.Equal("/restore/to", reader.DstDolderPath);
            // Only FILE-A comes back, because the status-less failure for b left nothing the
            // reader counts as a failed file.
            var failed = Assert.Single(reader.ReadFailedFileInfo(10));
            Assert.Equal("docs/a.txt", failed.FilePath);
            Assert.Equal("未完了(アクセス不可)", failed.Status);
            Assert.Equal("FILE-A", failed.FileId);
            Assert.True(failed.IsHidden);
            // The written time has no fraction of a second, so equality shows it is read back in
            // full.
            Assert.Equal(mtime, failed.LastWriteTime);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public void FailedFileWithCommaInPathIsReadBackWithTheLaterOnes()
    {
        var path = Path.Combine(Path.GetTempPath(), $"restore-{Guid.NewGuid()}.csv");
        var mtime = new DateTime(2024, 3, 4, 5, 6, 7);
        try
        {
            // Here the using block closes the writer before the reader opens the file, and no
            // RewriteHeader follows.
            using (var stream = new StreamWriter(path))
            {
                var writer = new RestoreLogWriter(stream, path, isUserRetry: false);
                writer.WriteHeader_1_2_3_4(DateTime.Now, DateTime.Now, "backup/2024/docs", "/restore/to", "SRCID", "POINT1");
                writer.WriteHeader_5_6_7("2", RestoreResultStatus.Running);
                writer.WriteErrorLog(new RestoreException("docs/a,b.txt", "/restore/to/docs/a,b.txt", RestoreIndivisualStatus.CommunicationErr, null, null,
                    new RestoreDownloadFile("FILE-A", "docs/a,b.txt", mtime, mtime, false, 0)));
                writer.WriteErrorLog(new RestoreException("docs/c.txt", "/restore/to/docs/c.txt", RestoreIndivisualStatus.CommunicationErr, null, null,
                    new RestoreDownloadFile("FILE-C", "docs/c.txt", mtime, mtime, false, 0)));
            }

            using var reader = new RestoreLogReader(path);
            var failed = reader.ReadFailedFileInfo(10);
            // The comma inside "docs/a,b.txt" must not split the record. The path comes back
            // whole, and the next record, FILE-C, is still read, in write order.
            Assert.Equal(new[] { ("docs/a,b.txt", "FILE-A"), ("docs/c.txt", "FILE-C") }, failed.Select(x => (x.FilePath, x.FileId)));
        }
        finally
        {
            File.Delete(path);
        }
    }
}
