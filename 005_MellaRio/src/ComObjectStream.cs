/*
 * Adapts a COM stream interface to a .NET Stream by forwarding reads, writes, seeks, resizing and
 * commits to it. A local position field mirrors the COM seek pointer, so Position is answered
 * without a COM call. The COM read and write calls take a buffer starting at index 0, so a
 * non-zero offset goes through a temporary array. Dispose commits and releases the COM object, and
 * the stream is unusable afterwards.
 */
using System;
using System.IO;

using MellaRio.Core.Subdocument;

class ComObjectStream : NamedStream
{
    IComStream comStream;
    /// <summary>
    /// Advanced by the byte counts the COM calls report, replaced by each Seek result and set to -1
    /// on disposal.
    /// </summary>
    long position;
    public ComObjectStream(IComStream comStream, string name)
        :
        base(name)
    {
        if (comStream == null)
            throw new ArgumentNullException("omStream");

        this.comStream = comStream;
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        ValidateArguments(buffer, offset, count);

        byte[] target;
        // With offset 10, count 100 and 40 bytes read, only those 40 bytes are copied to
        // buffer[10..49].
        if (offset == 0)
            target = buffer;
        else
            target = new byte[count];

        uint read = 0u;
        comStream.Read(target, (uint)count, ref read);

        int bytesRead = (int)read;

        position += read;

        if (offset != 0)
            Buffer.BlockCopy(target, 0, buffer, offset, bytesRead);

        return bytesRead;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        ValidateArguments(buffer, offset, count);

        byte[] data;
        // A non-zero offset copies the count bytes starting there into a fresh array so the COM
        // call sees them from index 0.
        if (offset != 0)
        {
            data = new byte[count];
            Buffer.BlockCopy(buffer, offset, data, 0, count);
        }
        else
            data = buffer;

        uint written = 0u;
        comStream.Write(data, (uint)count, ref written);

        // Advances by the count the COM stream reports as written, which can be less than count.
        position += written;
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        long newPosition;

        comStream.Seek(offset, origin, out newPosition);

        position = newPosition;


        return newPosition;
    }

    public override void SetLength(long value)
    {
        comStream.SetSize((ulong)value);

    }

    public override long Length
    {
        get
        {
            long length;
            // Seeks to the end to learn the length, then back to the cached position so reading
            // Length does not move the stream.
            comStream.Seek(0L, SeekOrigin.End, out length);
            comStream.Seek(position, SeekOrigin.Begin, out position);
            return length;
        }

    }

    public override long Position
    {
        get
        {

            return position;
        }
        set
        {
            // Goes through Seek so the COM pointer and the cached position stay in step.
            position = Seek(value, SeekOrigin.Begin);
        }
    }

    public override bool CanRead
    {
        get { return true; }
    }

    public override bool CanWrite
    {
        get { return true; }
    }

    public override bool CanSeek
    {
        get { return true; }
    }

    public override void Flush()
    {
        comStream.Commit(0u);
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);

        // A second Dispose finds the reference cleared and returns, so commit and release happen
        // once.
        if (comStream == null)
            return;

        comStream.Commit(0u);


        System.Runtime.InteropServices.Marshal.ReleaseComObject(comStream);
        comStream = null;

        position = -1;
    }

    private void ValidateArguments(byte[] buffer, int offset, int count)
    {
        // Requires offset and count to be non-negative and offset plus count to fit within the
        // buffer.
        if (buffer == null)
            throw new ArgumentNullException("buffer");
        if (offset + count > buffer.Length)
            throw new ArgumentOutOfRangeException("size");
        if (offset < 0)
            throw new ArgumentOutOfRangeException("offset");
        if (count < 0)
            throw new ArgumentOutOfRangeException("size");
    }
}
