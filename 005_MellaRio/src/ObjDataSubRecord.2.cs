/*
 * Keeps an OBJ sub record's body as raw bytes. ReadFromBytes copies the first fdp() bytes into the
 * payload. Write emits fdo() and fdp() as two 16-bit values followed by the payload, and GetSize
 * counts those four header bytes plus fdp().
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

/// <summary>
/// OBJ sub record that keeps its data as raw bytes.
/// </summary>
[CLSCompliant(false)]
internal partial class ObjDataSubRecord : ObjSubRecord, ICloneable
{
    #region Fields
    private byte[] payload;
    #endregion

    #region Constructors
    [CLSCompliant(false)]
    public ObjDataSubRecord(TObjSubRecordType ObjSubRecordType, UInt16 DataSize,
        byte[] bytes)
        : base(ObjSubRecordType, DataSize, bytes)
    {
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets the raw data of the sub record.
    /// </summary>
    public byte[] Payload
    {
        get { return payload; }
    }
    #endregion

    #region Methods
    protected override void ReadFromBytes(byte[] DataBytes)
    {
        // Sized by fdp() rather than DataBytes.Length, so Array.Copy throws when DataBytes holds
        // fewer than fdp() bytes.
        payload = new byte[fdp()];
        Array.Copy(DataBytes, 0, payload, 0, fdp());
    }

    public override void Write(DataProvider Provider, int Offset)
    {
        Provider.WriteInt16(Offset, (short)fdo());
        Offset += 2;
        Provider.WriteInt16(Offset, (short)fdp());
        Offset += 2;
        Provider.WriteBytes(Offset, payload, 0, payload.Length);
    }

    public override object Clone()
    {
        ObjDataSubRecord result = (ObjDataSubRecord)base.Clone();
        // Replaces whatever payload base.Clone left on the result with the value returned by
        // ArrayCopier.snz.
        result.payload = ArrayCopier.snz(payload);
        return result;
    }

    public override int GetSize(ExcelVersion version)
    {
        // Example: an fdp() of 10 gives 14, which is the two 2-byte values plus the ten payload
        // bytes that Write emits when payload.Length equals fdp().
        return fdp() + 4;
    }
    #endregion
}
