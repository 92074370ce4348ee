/*
 * Keeps an object sub-record's payload as an opaque byte block: loading copies DataLen bytes,
 * writing emits the type and DataLen as 16-bit words and then the block, and cloning duplicates
 * the block.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[CLSCompliant(false)]
internal partial class ObjDataSubRecord : ObjSubRecord, ICloneable
{
    [CLSCompliant(false)]
    public ObjDataSubRecord(TObjSubRecordType type, UInt16 dataLen, byte[] data )
        :base(type, dataLen, data)
    {
    }

    public byte[] Data
    {
        get
        {
            return this.m_data;
        }
    }

    protected override void LoadData(byte[] data)
    {
        this.m_data = new byte[this.DataLen];
        // Array.Copy throws if data holds fewer than DataLen bytes.
        Array.Copy(data, 0, this.m_data, 0, this.DataLen);
    }

    public override void Write(DataProvider data, int iOffset)
    {
        // sid
        data.WriteInt16(iOffset, (Int16)(UInt16)this.Type);
        iOffset += 2;
        data.WriteInt16(iOffset, (Int16)this.DataLen);
        iOffset += 2;
        data.WriteBytes(iOffset, m_data, 0, this.m_data.Length);
    }

    public override Object Clone()
    {
        ObjDataSubRecord button = (ObjDataSubRecord)base.Clone();
        // The clone gets its own buffer, so changing one record's bytes leaves the other
        // unchanged.
        button.m_data = ArrayCopyHelper.CloneArray(this.m_data);
        return button;
    }

    public override int GetSize(ExcelVersion version)
    {
        // The four extra bytes are the type and length words that Write puts before the payload;
        // for example, a DataLen of 6 gives 10.
        return this.DataLen + 4;
    }
}
