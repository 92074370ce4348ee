/*
 * Passes every stream property and every read, write, seek, flush and length call on to the
 * SourceStream given to the constructor, and builds the base from that stream's swg() result.
 */
using System.IO;

internal class StreamWrapper : SourceStream
{
    private SourceStream inner;

    public override bool CanRead => inner.CanRead;

    public override bool CanSeek => inner.CanSeek;

    public override bool CanWrite => inner.CanWrite;

    public override long Length => inner.Length;

    public override long Position
    {
        get
        {
            return inner.Position;
        }

        set
        {
            inner.Position = value;
        }
    }

    public StreamWrapper(SourceStream source)
        : base(source.swg())
    {
        inner = source;
    }

    public override void Flush()
    {
        inner.Flush();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        return inner.Read(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return inner.Seek(offset, origin);
    }

    public override void SetLength(long value)
    {
        inner.SetLength(value);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        inner.Write(buffer, offset, count);
    }

    /// <summary>
    /// A second call finds inner already cleared and returns at once, so base disposal runs only
    /// once. This method releases inner but does not dispose it.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (inner == null)
        {
            return;
        }

        base.Dispose(disposing);
        inner = null;
        System.GC.SuppressFinalize(this);
    }
}
