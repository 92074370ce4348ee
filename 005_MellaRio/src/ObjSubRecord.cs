/*
 * Forms the base for object sub-records, each holding a type and a 16-bit flags word. The
 * constructor that takes data stores both and then calls the virtual ReadData, whose default hands
 * the bytes to ParseData. Sizes come from GetSize, and writing goes through WriteData.
 */
using System;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

internal abstract partial class ObjSubRecord : ICloneable
{
    protected const int HeaderSize = 4;
    protected virtual void ReadData(byte[] data) { ParseData(data); }
    public virtual int GetSize(MellaRio.ExcelVersion version) { return GetRecordSize(version); }

    private ObjSubRecord()
    {
    }

    protected ObjSubRecord(TObjSubRecordType type)
    {m_type= type;
    }

    [CLSCompliant(false)]
    protected ObjSubRecord(TObjSubRecordType type, ushort flags, byte[] data)
    {
        m_type = type;
        m_flags = flags;
        // ReadData is virtual and runs inside this constructor, so a derived override runs before
        // the derived constructor body.
        ReadData(data);
    }
    public virtual void WriteData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset)
    {
        Write(provider, offset);
    }

    /// <summary>The last of the write names: the header (type, size less the header) and then the body.</summary>
    private void WriteHeaderAndBody(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset)
    {
        provider.WriteInt16(offset, (short)SubRecordType); offset += 2;
        // The size field leaves out the 4-byte header: a GetSize of 12 writes 8, and the body
        // starts at offset + 4.
        ushort size = 0; size = (ushort)(GetSize(MellaRio.ExcelVersion. Version97to2003) - 4);
        provider.WriteUInt16(offset, size); offset += 2;
        WriteBody(provider, offset);
    }
    protected virtual void WriteBody(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset)
    { }

    public virtual object Clone()
    {
        // MemberwiseClone makes a shallow copy, so reference fields are shared with the original.
        return base.MemberwiseClone();
    }
    private TObjSubRecordType m_type;

    public TObjSubRecordType SubRecordType
    {
        get
        {

            return m_type;
        }
    }
    private ushort m_flags;
    public ushort Flags
    {
        get { return m_flags; }
    }
    protected void SetFlags(ushort flags)
    {
        m_flags = flags;
    }
}
