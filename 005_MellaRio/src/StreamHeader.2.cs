/*
 * Reads and writes a stream header that holds a version, a name, a tag, flags, an offset and a
 * size, after a four-byte length. WriteTo fills in that length last by seeking back, and the
 * stream constructor reads the fields in the same order, skipping the length.
 */
using System;

internal partial class StreamHeader {
    private string name;
    private string tag;
    /// <summary>
    /// Each integer field defaults to 1 when the parameterless constructor is used.
    /// </summary>
    private int version = 1;
    private int flags = 1;
    private int offset = 1;
    private int size = 1;

    public int Version {
        get { return version; }
        set { version = value; }
    }

    public string Name {
        get { return name; }
        set { name = value; }
    }

    public string Tag {
        get { return tag; }
        set { tag = value; }
    }

    public int Flags {
        get { return flags; }
        set { flags = value; }
    }

    public int Offset {
        get { return offset; }
        set { offset = value; }
    }

    public int Size {
        get { return size; }
        set { size = value; }
    }

    public StreamHeader() {
    }

    public StreamHeader(System.IO.Stream stream) {
        if (stream == null) {
            throw new ArgumentNullException("stream");
        }

        byte[] buffer = new byte[4];
        // This first value is the length prefix written by WriteTo; it is read and discarded.
        BinaryIo.ReadInt32(stream, buffer);
        this.version = BinaryIo.ReadInt32(stream, buffer);
        this.name = BinaryIo.ReadString(stream);
        this.tag = BinaryIo.ReadString(stream);
        this.flags = BinaryIo.ReadInt32(stream, buffer);
        this.offset = BinaryIo.ReadInt32(stream, buffer);
        this.size = BinaryIo.ReadInt32(stream, buffer);
    }

    public void WriteTo(System.IO.Stream stream) {
        if (stream == null) {
            throw new ArgumentNullException("stream");
        }

        // The stream must support seeking, because the length is written after the fields, by
        // going back to this position.
        long pos = stream.Position;
        stream.Position += 4;
        BinaryIo.WriteInt32(stream, this.version);
        BinaryIo.WriteString(stream, this.name);
        BinaryIo.WriteString(stream, this.tag);
        BinaryIo.WriteInt32(stream, this.flags);
        BinaryIo.WriteInt32(stream, this.offset);
        BinaryIo.WriteInt32(stream, this.size);
        long end = stream.Position;
        // The length is counted from the start of the prefix, so it includes its own four bytes:
        // fields taking 30 bytes give 34.
        int length = (int)(end - pos);
        stream.Position = pos;
        BinaryIo.WriteInt32(stream, length);
        stream.Position = end;

        BinaryIo.WriteString(stream, this.tag);
        BinaryIo.WriteInt32(stream, this.flags);
        BinaryIo.WriteInt32(stream, this.offset);
        BinaryIo.WriteInt32(stream, this.size);
    }
}
