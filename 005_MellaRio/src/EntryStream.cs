/*
 * Presents one stream entry of a compound document as a readable, writable, seekable Stream. Open
 * fetches the data stream from the owner, and Read, Write, Seek, SetLength and Position all
 * forward to it, so Open must run first. Flush hands the entry and data back to the owner, and
 * Close flushes before releasing the data stream.
 */
using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class EntryStream : NamedStream, IDirectoryEntry
{
    private CompoundDocument owner;
    private DirectoryEntry entry;
    private Stream baseStream;

    public DirectoryEntry Entry
    {
        get { return entry; }
    }

    DirectoryEntry IDirectoryEntry.ᜀ()
    {
        return Entry;
    }

    protected Stream BaseStream
    {
        get { return baseStream; }
        set { baseStream = value; }
    }

    public CompoundDocument Owner
    {
        get { return owner; }
    }

    public EntryStream(CompoundDocument owner, DirectoryEntry entry)
        : base(entry.ᜀ())
    {
        if (owner == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        if (entry == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
        }
        if (entry.ᜄ() != DirectoryEntry.EntryType.Stream)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 4));
        }
        this.owner = owner;
        this.entry = entry;
    }

    /// <summary>
    /// Repeated calls keep the stream already fetched. After Close clears it, the next Open fetches
    /// it again.
    /// </summary>
    public virtual void Open()
    {
        if (baseStream == null)
        {
            baseStream = owner.ᜀ(entry);
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        return baseStream.Read(buffer, offset, count);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        baseStream.Write(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return baseStream.Seek(offset, origin);
    }

    public override void SetLength(long value)
    {
        baseStream.SetLength(value);
    }

    /// <summary>
    /// Stream.Dispose() calls this override, so disposing an EntryStream also flushes its data back
    /// to the owner.
    /// </summary>
    public override void Close()
    {
        Flush();
        baseStream.Dispose();
        baseStream = null;
    }

    public override long Length
    {
        get
        {
            // Before Open, the length comes from the directory entry, so it can be read without
            // fetching any data.
            if (baseStream == null)
            {
                return entry.ᜌ();
            }
            return baseStream.Length;
        }
    }

    public override long Position
    {
        get { return baseStream.Position; }
        set { baseStream.Position = value; }
    }

    /// <summary>
    /// Does nothing before Open or after Close.
    /// </summary>
    public override void Flush()
    {
        if (baseStream != null)
        {
            owner.ᜂ(entry, baseStream);
        }
    }

    public override bool CanRead
    {
        get { return true; }
    }

    public override bool CanSeek
    {
        get { return true; }
    }

    public override bool CanWrite
    {
        get { return true; }
    }

    protected override void Dispose(bool disposing)
    {
        if (baseStream != null)
        {
            base.Dispose(disposing);
            baseStream.Dispose();
            baseStream = null;
            owner = null;
            entry = null;
            GC.SuppressFinalize(this);
        }
    }
}
