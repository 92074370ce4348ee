/*
 * Keeps an object sub-record's raw payload in a private byte array, copied when set and read.
 * WriteTo emits a 16-bit value from base.fat(), a 16-bit payload length, then the payload bytes.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[CLSCompliant(false)]
internal partial class ObjDataSubRecord : ObjSubRecord, ICloneable
{

    // Fields
    private byte[] field_1_prefs;

    // Methods
    [CLSCompliant(false)]
    public ObjDataSubRecord(TObjSubRecordType A_0, ushort A_1, byte[] A_2)
        : base(A_0, A_1, A_2)
    {
    }

    protected override void SetPayload(byte[] A_0)
    {
        // Copying means later edits to the caller's array leave the stored payload unchanged.
        this.field_1_prefs = (byte[])A_0.Clone();
    }

    public override void WriteTo(DataProvider A_0, int A_1)
    {
        A_0.WriteInt16(A_1, (short)base.fat());
        // Offsets step by 2 after each 16-bit write: starting at 10, the length goes at 12 and the
        // bytes at 14.
        A_1 += 2;
        A_0.WriteInt16(A_1, (short)this.field_1_prefs.Length);
        A_1 += 2;
        A_0.WriteBytes(A_1, this.field_1_prefs, 0, this.field_1_prefs.Length);
    }

    public override object Clone()
    {
        ObjDataSubRecord record = (ObjDataSubRecord)base.Clone();
        record.field_1_prefs = ListCopier.slc(this.field_1_prefs);
        return record;
    }

    public override int GetRecordSize(ExcelVersion A_0)
    {
        // The 2-byte type and the 2-byte length come before the payload.
        return this.field_1_prefs.Length + 4;
    }

    // Properties
    [CLSCompliant(false)]
    public byte[] Payload
    {
        get
        {
            // A copy is returned so callers cannot alter the stored bytes.
            return (byte[])this.field_1_prefs.Clone();
        }
    }
}
