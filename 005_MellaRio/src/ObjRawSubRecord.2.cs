/*
 * Holds an object sub-record as an opaque byte payload, serialized as a 2-byte type, a 2-byte
 * length and the payload bytes.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

[CLSCompliant(false)]
internal class ObjRawSubRecord : ObjectRecordBase, ICloneable
{
    public byte[] GetPayload()
    {
        // Returns the stored array itself, so changes by the caller affect what WriteTo emits.
        return m_ReservedValue;
    }
    #region Private members
    private byte[] m_ReservedValue;
    #endregion

    #region .ctor
    [CLSCompliant(false)]
    public ObjRawSubRecord(TObjSubRecordType type, ushort size, byte[] reserved)
        : base(type, size, reserved)
    {}
    #endregion

    protected override void SetPayload(byte[] Values)
    {
        // Copies the incoming bytes so that later changes to the caller's array do not alter this
        // record.
        m_ReservedValue = (byte[])Values.Clone();
    }

    public override void WriteTo(DataProvider provider, int offset)
    {
        provider.WriteInt16(offset, (Int16)GetRecordType());
        offset += 2;
        // The length is cast to Int16, so payloads over 32767 bytes do not keep their length.
        provider.WriteInt16(offset, (Int16)m_ReservedValue.Length);
        offset += 2;
        provider.WriteBytes(offset, m_ReservedValue, 0, m_ReservedValue.Length);
    }

    #region ICloneable Members

    public override object CloneDeep()
    {
        ObjRawSubRecord obj = (ObjRawSubRecord)base.Clone();
        // The payload is copied so the clone and the source never share one array.
        obj.m_ReservedValue = ArrayCloner.CloneArray(m_ReservedValue);

        return obj;
    }

    #endregion

    public override int GetRecordSize(ExcelVersion version)
    {
        // Four header bytes plus the payload, matching what WriteTo writes.
        return 4 + m_ReservedValue.Length;
    }
}
