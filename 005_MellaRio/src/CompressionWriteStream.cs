/// <summary>
/// A write-only stream that passes every written byte range to a DeflateEncoder built over the
/// target stream; reading, seeking, Length and Position throw NotSupportedException. Write always
/// passes a false flush flag, while WriteBlock lets the caller choose it. Close calls encoder.ayyk
/// before the base close.
/// </summary>
internal class CompressionWriteStream : System.IO.Stream
{
    private DeflateEncoder encoder;

    public CompressionWriteStream(Spire.Compression.CompressionLevel level, System.IO.Stream stream)
    {
        encoder = new DeflateEncoder(stream, true, level, false);
    }

    /// <summary>
    /// Always writes from offset 0, so count bytes are taken from the start of buffer.
    /// </summary>
    public void WriteBlock(byte[] buffer, int count, bool flush)
    {
        encoder.ayyj(buffer, 0, count, flush);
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
    /// Does nothing; only WriteBlock with flush set to true passes a flush request to the encoder.
    /// </summary>
    public override void Flush()
    {
    }

    public override long Length
    {
        get
        {
            throw new System.NotSupportedException();
        }
    }

    public override long Position
    {
        get
        {
            throw new System.NotSupportedException();
        }
        set
        {
            throw new System.NotSupportedException();
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        throw new System.NotSupportedException();
    }

    public override long Seek(long offset, System.IO.SeekOrigin origin)
    {
        throw new System.NotSupportedException();
    }

    public override void SetLength(long value)
    {
        throw new System.NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        encoder.ayyj(buffer, offset, count, false);
    }

    public override void Close()
    {
        encoder.ayyk();
        base.Close();
    }
}
