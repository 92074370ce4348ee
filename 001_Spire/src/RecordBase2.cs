using System.IO;

// RecordBase2: the base of the drawing records that ElementFactory reads from a stream (containers and atoms
// behind an 8-byte PackedHeader). Its subclasses give its steps many names: the body read (ReadBody, Read,
// ReadFrom, OnRead, ...), the body write (WriteBody, WriteTo, OnWrite, ...), the full size with the header (GetSize,
// GetRecordLen, TotalLength, ...) and the record type (GetKind, GetRecordId, TypeCode, ...). Each name is virtual
// and hands on to the next name of its step; a subclass overrides one of them, which ends the chain. A record with
// no read step of its own keeps its body bytes and writes them back unchanged.
internal abstract class RecordBase2
{
    private PackedHeader header = new PackedHeader();
    private byte[] body;

    protected RecordBase2()
    {
    }

    /// <summary>A new record of the given type and version (the 4-bit version of its header).</summary>
    protected RecordBase2(int recordType, int version)
    {
        header.SetRecordType(recordType);
        header.SetVersion(version);
    }

    internal PackedHeader GetHeader() => header;
    internal PackedHeader GetHead() => header;
    internal PackedHeader bxg() => header;

    /// <summary>Takes the header that was read, and reads the body that follows it.</summary>
    internal void bxe(PackedHeader readHeader, BinaryReader reader)
    {
        header = readHeader;
        ReadBody(reader);
    }

    /// <summary>Writes the header, with the body length set from the size, and the body.</summary>
    internal void WriteRecord(BinaryWriter writer)
    {
        header.SetLength(GetSize() - 8);
        header.Write(writer);
        WriteBody(writer);
    }

    internal void ApplyTo(object owner)
    {
        header.Owner = owner;
        SetOwner(owner);
    }

    internal virtual void SetOwner(object owner)
    {
    }

    internal virtual void OnAttach()
    {
    }

    internal virtual void OnRefresh()
    {
    }

    public virtual string Describe() => header.ToString();

    public override string ToString() => Describe();

    internal virtual void Accept(RecordVisitor visitor) => Accept((object)visitor);
    internal virtual void Accept(object visitor) => __n5feceb66ffc86f38d952786c(visitor);
    internal virtual void __n5feceb66ffc86f38d952786c(object visitor) => AcceptChildren(visitor as RecordVisitor);
    internal virtual void AcceptChildren(RecordVisitor visitor)
    {
    }

    // The body read.
    protected virtual void ReadBody(BinaryReader reader) => Read(reader);
    protected virtual void Read(BinaryReader reader) => ReadFrom(reader);
    protected virtual void ReadFrom(BinaryReader reader) => OnRead(reader);
    protected virtual void OnRead(BinaryReader reader) => Restore(reader);
    protected virtual void Restore(BinaryReader reader) => ReadFields(reader);
    protected virtual void ReadFields(BinaryReader reader) => ReadRecordContent(reader);
    protected virtual void ReadRecordContent(BinaryReader reader) => ReadPayload(reader);
    protected virtual void ReadPayload(BinaryReader reader) => __n5feceb66ffc86f38d952786c(reader);
    protected virtual void __n5feceb66ffc86f38d952786c(BinaryReader reader) => body = reader.ReadBytes(header.GetLength());

    // The body write.
    protected virtual void WriteBody(BinaryWriter writer) => Write(writer);
    protected virtual void Write(BinaryWriter writer) => WriteTo(writer);
    protected virtual void WriteTo(BinaryWriter writer) => OnWrite(writer);
    protected virtual void OnWrite(BinaryWriter writer) => WriteFields(writer);
    protected virtual void WriteFields(BinaryWriter writer) => WriteRecordContent(writer);
    protected virtual void WriteRecordContent(BinaryWriter writer) => WritePayload(writer);
    protected virtual void WritePayload(BinaryWriter writer) => __n5feceb66ffc86f38d952786c(writer);
    protected virtual void __n5feceb66ffc86f38d952786c(BinaryWriter writer)
    {
        if (body != null)
        {
            writer.Write(body);
        }
    }

    // The record's full size, its 8-byte header included.
    internal virtual int GetSize() => GetRecordLen();
    internal virtual int GetRecordLen() => TotalLength();
    internal virtual int TotalLength() => GetByteLength();
    internal virtual int GetByteLength() => GetLength();
    internal virtual int GetLength() => GetDataLength();
    internal virtual int GetDataLength() => GetRecordSize();
    internal virtual int GetRecordSize() => ComputeSize();
    internal virtual int ComputeSize() => __nef2d127de37b942baad06145();
    internal virtual int __nef2d127de37b942baad06145() => 8 + (body != null ? body.Length : 0);

    // The record type.
    internal virtual int GetKind() => GetRecordId();
    internal virtual int GetRecordId() => GetSignature();
    internal virtual int GetSignature() => TypeCode();
    internal virtual int TypeCode() => GetElementId();
    internal virtual int GetElementId() => header.GetRecordType();
}
