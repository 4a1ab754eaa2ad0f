/*
 * Forwards every member to the wrapped stream, so a wrapper behaves exactly like its inner stream
 * while carrying a distinct type that callers can test for.
 */
namespace GalmeRen.Core.Utils;

/// <summary>
/// 別のストリームを包み、読み書きをそのまま渡すストリーム。破棄すると包んだストリームも破棄する。
/// （画像キャッシュは StreamSource がこの型かどうかで自分が作ったストリームを見分ける）
/// </summary>
public class WrapperStream(Stream inner) : Stream
{
    public override bool CanRead => inner.CanRead;
    public override bool CanSeek => inner.CanSeek;
    public override bool CanWrite => inner.CanWrite;
    public override long Length => inner.Length;
    public override long Position { get => inner.Position; set => inner.Position = value; }
    public override void Flush() => inner.Flush();
    public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, count);
    public override long Seek(long offset, SeekOrigin origin) => inner.Seek(offset, origin);
    public override void SetLength(long value) => inner.SetLength(value);
    public override void Write(byte[] buffer, int offset, int count) => inner.Write(buffer, offset, count);

    protected override void Dispose(bool disposing)
    {
        // The inner stream is disposed only on explicit disposal, not on a finalizer pass, so
        // disposing the wrapper also releases the stream it wraps.
        if (disposing) inner.Dispose();
        base.Dispose(disposing);
    }
}
