/*
 * Keeps an object sub-record as an opaque copy of its bytes and exposes only the first 16-bit
 * value as SubRecordId. WriteBody emits the sub-record type, a length of 2 and then the stored
 * bytes, and GetRecordSize reports a fixed 6.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[CLSCompliant(false)]
internal partial class OpaqueObjSubRecord : ObjSubRecord, ICloneable
{
    public short SubRecordId
    {
        get { return this.m_subRecordId; }
    }

    [CLSCompliant(false)]
    public OpaqueObjSubRecord(TObjSubRecordType type, ushort length, byte[] data) : base(type, length, data)
    {
    }

    protected override void ReadBody(byte[] data)
    {
        // A zero-length body is replaced with 2 zero bytes so the ID read below always has data,
        // and SubRecordId becomes 0.
        if (this.Length == 0)
        {
            this.Length = 2;
            data = new byte[(int) this.Length];
        }
        this.m_data = (byte[]) data.Clone();
        this.m_subRecordId = BiffRecordRaw.GetInt16(data, 0);
    }

    public override void WriteBody(DataProvider provider, int offset)
    {
        provider.WriteInt16(offset, (short) (int) this.SubRecordType);
        offset += 2;
        provider.WriteInt16(offset, 2);
        offset += 2;
        provider.WriteBytes(offset, this.m_data, 0, this.m_data.Length);
    }

    public override object Clone()
    {
        OpaqueObjSubRecord record = (OpaqueObjSubRecord) base.Clone();
        // The byte array is copied so the clone does not share it with the original.
        record.m_data = ListCopier.CloneArray(this.m_data);
        return record;
    }

    public override int GetRecordSize(ExcelVersion version)
    {
        return 6;
    }
}
