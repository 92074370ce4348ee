/*
 * A write-only, non-seekable Stream that hands written bytes to a DeflateWriter built over the
 * target stream with the chosen compression level. Write passes its bytes to the writer's ᜂ with a
 * false final flag. FlushBlock passes a buffer from offset 0 and lets the caller set that flag.
 * Close calls the writer's ᜉ before closing itself. Reading, seeking, Length and Position throw
 * NotSupportedException.
 */
using System;
using System.IO;
using Spire.Compression;

internal class CompressionStream : Stream
{
    private DeflateWriter writer;

    public CompressionStream(CompressionLevel level, Stream stream)
    {
        this.writer = new DeflateWriter(stream, true, level, false);
    }

    public void FlushBlock(byte[] buffer, int count, bool isLast)
    {
        this.writer.ᜂ(buffer, 0, count, isLast);
    }

    public override bool CanRead
    {
        get
        {
            return false;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return false;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Flush sends nothing to the writer; only Write, FlushBlock and Close call into it.
    /// </summary>
    public override void Flush()
    {
    }

    public override long Length
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    public override long Position
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        throw new NotSupportedException();
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException();
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        this.writer.ᜂ(buffer, offset, count, false);
    }

    public override void Close()
    {
        this.writer.ᜉ();
        base.Close();
    }
}
