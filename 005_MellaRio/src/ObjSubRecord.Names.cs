using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

/// <summary>
/// The Obj subrecord classes were written against several versions of <see cref="ObjSubRecord"/> and
/// override its steps under other names. Each step hands on to the next name, so the one a class
/// overrides is the one that runs: reading the data (ReadData, ParseData, ...), the size with the
/// 4-byte header (GetSize, GetRecordSize, ...; a subrecord that gives none is a header alone) and
/// writing the whole subrecord (WriteData, Write, WriteRecord, ..., last the header and WriteBody).
/// CloneRecord, Clone2 and CreateDeepCopy are the copy under the names some classes override.
/// </summary>
internal abstract partial class ObjSubRecord
{
    protected virtual void ParseData(byte[] data) { ParseRecordData(data); }
    protected virtual void ParseRecordData(byte[] data) { ReadFromBytes(data); }
    protected virtual void ReadFromBytes(byte[] data) { ReadBody(data); }
    protected virtual void ReadBody(byte[] data) { ReadContent(data); }
    protected virtual void ReadContent(byte[] data) { ParseBody(data); }
    protected virtual void ParseBody(byte[] data) { ReadPayload(data); }
    protected virtual void ReadPayload(byte[] data) { Payload(data); }
    protected virtual void Payload(byte[] data) { LoadData(data); }
    protected virtual void LoadData(byte[] data) { SetPayload(data); }
    protected virtual void SetPayload(byte[] data) { SetRawBytes(data); }
    protected virtual void SetRawBytes(byte[] data) { ReadRecordData(data); }
    protected virtual void ReadRecordData(byte[] data) { SetData(data); }
    protected virtual void SetData(byte[] data) { }

    public virtual int GetRecordSize(MellaRio.ExcelVersion version) { return GetFixedSize(version); }
    public virtual int GetFixedSize(MellaRio.ExcelVersion version) { return GetDataSize(version); }
    public virtual int GetDataSize(MellaRio.ExcelVersion version) { return GetStoreSize(version); }
    public virtual int GetStoreSize(MellaRio.ExcelVersion version) { return HeaderSize; }

    public virtual void Write(DataProvider provider, int offset) { WriteRecord(provider, offset); }
    public virtual void WriteRecord(DataProvider provider, int offset) { WriteTo(provider, offset); }
    public virtual void WriteTo(DataProvider provider, int offset) { WriteRecordData(provider, offset); }
    public virtual void WriteRecordData(DataProvider provider, int offset) { WriteContent(provider, offset); }
    public virtual void WriteContent(DataProvider provider, int offset) { WriteFields(provider, offset); }
    public virtual void WriteFields(DataProvider provider, int offset) { WriteHeaderAndBody(provider, offset); }

    public virtual object CloneRecord() { return Clone(); }
    public virtual object Clone2() { return Clone(); }
    public virtual object CreateDeepCopy() { return Clone(); }
}

/// <summary>
/// The subrecord type and the second value of the (type, value, data) constructor under the names the
/// other versions read them: Type, Id, GetId(), GetRecordType(); the versions that pass the data length
/// there read it as Length, GetLength() and SetLength().
/// </summary>
internal abstract partial class ObjSubRecord
{
    public TObjSubRecordType Type { get { return m_type; } }
    public TObjSubRecordType Id { get { return m_type; } }
    public TObjSubRecordType GetId() { return m_type; }
    public TObjSubRecordType GetRecordType() { return m_type; }
    public TObjSubRecordType GetSubRecordType() { return m_type; }

    public ushort Length { get { return m_flags; } set { m_flags = value; } }
    public ushort GetLength() { return m_flags; }
    public void SetLength(ushort length) { m_flags = length; }
}
