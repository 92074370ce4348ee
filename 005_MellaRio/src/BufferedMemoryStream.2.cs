/*
 * Gives stream access to one directory entry of a compound file, choosing between two modes.
 * Entries under 32768 bytes open an inner stream through the base class, while larger ones are
 * read and written straight through the storage at streamPosition. A write that grows the inner
 * stream past 32768 bytes moves its whole content into storage and drops it, so later calls go to
 * storage directly. streamPosition is kept in both modes.
 */
using System.IO;

internal class BufferedMemoryStream : EntryStream2, IEntryStream
{
    public BufferedMemoryStream(CompoundFile2 storage, DirectoryEntry entry)
        : base(storage, entry)
    {
    }

    public override void Open()
    {
        // Entries of 32768 bytes or more never get an inner stream.
        if (GetEntry().GetSize() < 32768u)
        {
            base.Open();
        }
        streamPosition = 0L;
    }

    public override long Length
    {
        get
        {
            if (GetInnerStream() == null)
            {
                return GetEntry().GetSize();
            }
            return GetInnerStream().Length;
        }
    }

    public override long Position
    {
        get
        {
            return streamPosition;
        }
        set
        {
            streamPosition = value;
            if (GetInnerStream() != null)
            {
                GetInnerStream().Position = value;
            }
        }
    }

    public override void Flush2()
    {
        if (GetInnerStream() != null)
        {
            base.Flush2();
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int res;
        if (GetInnerStream() != null)
        {
            res = base.Read(buffer, offset, count);
        }
        else
        {
            // With offset 0 the caller's buffer is filled directly. Otherwise a temporary array
            // receives the data and only the res bytes read are copied in, e.g. offset 10 and res
            // 5 fill buffer[10..14].
            byte[] target = offset == 0 ? buffer : new byte[count];
            res = GetStorage().ReadEntryBytes(GetEntry(), streamPosition, target, count);
            if (target != buffer && res > 0)
            {
                System.Array.Copy(target, 0, buffer, offset, res);
            }
        }

        streamPosition += res;
        return res;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (GetInnerStream() != null)
        {
            base.Write(buffer, offset, count);
            // From here on, Read, Write, Seek and SetLength take their direct-storage branches.
            if (GetInnerStream().Length > 32768L)
            {
                GetStorage().WriteEntryContent(GetEntry(), GetInnerStream());
                SetInnerStream(null);
            }
        }
        else
        {
            GetStorage().WriteEntryBytes(GetEntry(), streamPosition, buffer, offset, count);
        }

        // Advances by count in both modes, since the direct write returns no byte count.
        streamPosition += count;
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        if (GetInnerStream() != null)
        {
            GetInnerStream().Seek(offset, origin);
        }

        switch (origin)
        {
            case SeekOrigin.Begin:
                streamPosition = offset;
                break;

            case SeekOrigin.Current:
                streamPosition += offset;
                break;

            case SeekOrigin.End:
                // End is measured from the entry's recorded size, not the inner stream's length.
                streamPosition = GetEntry().GetSize() + offset;
                break;
        }

        return streamPosition;
    }

    public override void SetLength(long value)
    {
        if (GetInnerStream() != null)
        {
            base.SetLength(value);
        }
        // The entry size is updated in both modes and narrowed to uint.
        GetEntry().SetSize((uint)value);
    }
}
