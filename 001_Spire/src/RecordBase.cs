using System;
using System.Collections;

// RecordBase: the base of the binary records that a slide's record tree holds (atoms and containers). Its
// subclasses give its four steps many names: the record type (GetRecordType, Kind, GetTypeId, ...), the read step
// (Decode, ReadFrom, FillFields, ...), the write step (Encode, WriteTo, Serialize, ...) and the body size (Size,
// GetSize, PayloadSize, ...). Each name is virtual and hands on to the next name of its step; a subclass overrides
// one of them, which ends the chain. Where none is overridden, the record is a container: its children (bfk) are
// written one after another, each behind its 8-byte header. A read record that has no read step of its own keeps
// its body bytes as they are and writes them back unchanged: the record factory that would turn a container's body
// into typed child records is not part of this fragment.
internal abstract class RecordBase : BinaryRecord
{
    internal ArrayList bfk = new ArrayList();
    internal int ber;

    internal RecordBase()
    {
    }

    internal RecordBase(object owner, int recordType, int offset, int length, byte[] data)
        : base(owner, recordType, offset, length, data)
    {
    }

    internal ArrayList Children => bfk;

    internal object Parent { get => Owner; set => Owner = value; }

    // The record type under the names other records set it by (FixedIntegerCodec, TypedRecordCodec, HeaderRecord, ...).
    internal int RecordId { get => RecordType; set => RecordType = value; }
    internal int recordType { get => RecordType; set => RecordType = value; }
    // The record type and the owner under the hashed names IntegerBox, UIntPairBox, PairedUIntBox and FixedRecord set them by.
    internal int dxc { get => RecordType; set => RecordType = value; }
    internal object ᜈ { get => Owner; set => Owner = value; }

    internal BinaryRecord bfl(int type)
    {
        foreach (BinaryRecord child in bfk)
        {
            if (child.__n5feceb66ffc86f38d952786c() == type)
            {
                return child;
            }
        }
        return null;
    }

    internal BinaryRecord FindChild(int type) => bfl(type);

    internal virtual void Accept(RecordVisitor visitor) => __n5feceb66ffc86f38d952786c(visitor);

    // The record type.
    internal override int __n5feceb66ffc86f38d952786c() => Kind();
    internal virtual int Kind() => GetTypeId();
    internal virtual int GetTypeId() => GetTypeCode();
    internal virtual int GetTypeCode() => getRecordId();
    internal virtual int getRecordId() => GetRecordId();
    internal virtual int GetRecordId() => GetRecordType();
    internal virtual int GetRecordType() => Get_Record_Type();
    internal virtual int Get_Record_Type() => n5feceb66ffc86f38d952786c();
    internal virtual int n5feceb66ffc86f38d952786c() => Signature();
    internal virtual int Signature() => GetFormatCode();
    internal virtual int GetFormatCode() => RecordType;

    // The read step: the body of length bytes at offset.
    protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int length) => Decode(data, offset, length);
    protected virtual void Decode(byte[] data, int offset, int length) => Load(data, offset, length);
    protected virtual void Load(byte[] data, int offset, int length) => ReadFrom(data, offset, length);
    protected virtual void ReadFrom(byte[] data, int offset, int length) => FillFields(data, offset, length);
    protected virtual void FillFields(byte[] data, int offset, int length) => ReadFields(data, offset, length);
    protected virtual void ReadFields(byte[] data, int offset, int length) => ReadData(data, offset, length);
    protected virtual void ReadData(byte[] data, int offset, int length) => ParseData(data, offset, length);
    protected virtual void ParseData(byte[] data, int offset, int length) => ReadBody(data, offset, length);
    protected virtual void ReadBody(byte[] data, int offset, int length) => ReadHeader(data, offset, length);
    protected virtual void ReadHeader(byte[] data, int offset, int length) => WriteValue(data, offset, length);
    protected virtual void WriteValue(byte[] data, int offset, int length) => ReadValue(data, offset, length);
    protected virtual void ReadValue(byte[] data, int offset, int length) => n5feceb66ffc86f38d952786c(data, offset, length);
    protected virtual void n5feceb66ffc86f38d952786c(byte[] data, int offset, int length)
    {
        Data = new byte[length];
        Array.Copy(data, offset, Data, 0, length);
        DataLength = length;
    }

    // The write step: writes the body at offset and returns the bytes written.
    internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer) => Encode(offset, buffer);
    internal virtual int Encode(int offset, byte[] data) => Save(offset, data);
    internal virtual int Save(int offset, byte[] data) => WriteTo(offset, data);
    internal virtual int WriteTo(int offset, byte[] data) => Serialize(offset, data);
    internal virtual int Serialize(int offset, byte[] data) => WriteFields(offset, data);
    internal virtual int WriteFields(int offset, byte[] data) => WriteData(offset, data);
    internal virtual int WriteData(int offset, byte[] data) => ReadValue(offset, data);
    internal virtual int ReadValue(int offset, byte[] data) => WriteValue(offset, data);
    internal virtual int WriteValue(int offset, byte[] data) => n5feceb66ffc86f38d952786c(offset, data);
    internal virtual int n5feceb66ffc86f38d952786c(int offset, byte[] data)
    {
        if (bfk.Count == 0 && Data != null)
        {
            Array.Copy(Data, 0, data, offset, Data.Length);
            return Data.Length;
        }
        int start = offset;
        foreach (BinaryRecord child in bfk)
        {
            int size = child.__n4e07408562bedb8b60ce05c1();
            EndianBinaryCodec.WriteUInt16At(data, offset, child.Packed & 0xFFFF);
            EndianBinaryCodec.WriteUInt16At(data, offset + 2, child.__n5feceb66ffc86f38d952786c());
            EndianBinaryCodec.WriteInt32At(data, offset + 4, size);
            offset += 8;
            offset += child.__n5feceb66ffc86f38d952786c(offset, data);
        }
        return offset - start;
    }

    // The body size in bytes (without the record's own 8-byte header).
    internal override int __n4e07408562bedb8b60ce05c1() => Size();
    internal virtual int Size() => GetSize();
    internal virtual int GetSize() => GetDefaultSize();
    internal virtual int GetDefaultSize() => RecordSize();
    internal virtual int RecordSize() => GetRecordSize();
    internal virtual int GetRecordSize() => Get_RecordSize();
    internal virtual int Get_RecordSize() => PayloadSize();
    internal virtual int PayloadSize() => GetDataLength();
    internal virtual int GetDataLength() => GetDataSize();
    internal virtual int GetDataSize() => GetFieldSize();
    internal virtual int GetFieldSize() => GetHeaderSize();
    internal virtual int GetHeaderSize() => ComputeLength();
    internal virtual int ComputeLength() => GetValueSize();
    internal virtual int GetValueSize() => n4e07408562bedb8b60ce05c1();
    internal virtual int n4e07408562bedb8b60ce05c1()
    {
        if (bfk.Count == 0 && Data != null)
        {
            return Data.Length;
        }
        int size = 0;
        foreach (BinaryRecord child in bfk)
        {
            size += 8 + child.__n4e07408562bedb8b60ce05c1();
        }
        return size;
    }
}
