/*
 * Defines two binary record types. The first keeps a sub-record's body as an opaque byte array and
 * writes it back behind a four-byte type-and-length header. The second, registered for
 * TBIFFRecord.ExternName, holds a flag word, two reserved words, a name and a trailing data block.
 * ExternNameRecord.ReadData parses the record body into these fields, and the option flags decide
 * how much of the remaining bytes become data. WriteData serialises the fields back, with a
 * separate path for records that are neither built-in nor OLE links.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using System;

[CLSCompliant(false)]
internal class RawObjSubRecord : ObjSubRecord, ICloneable
{
    private byte[] payload;

    public byte[] GetPayload()
    {
        return payload;
    }

    [CLSCompliant(false)]
    public RawObjSubRecord(TObjSubRecordType type, ushort length, byte[] buffer)
        : base(type, length, buffer)
    {
    }

    protected override void SetPayload(byte[] value)
    {
        // The incoming array is cloned, so later changes to the caller's buffer do not reach the
        // stored payload.
        payload = (byte[])value.Clone();
    }

    public override void WriteTo(DataProvider provider, int offset)
    {
        // The type word comes from faw() and is followed by the length word, then the payload
        // bytes; a 10-byte payload therefore occupies 14 bytes starting at offset.
        provider.WriteInt16(offset, (short)faw());
        offset += 2;
        // The length field is written as payload.Length. GetRecordSize likewise reports the
        // 4-byte header plus the payload length.
        provider.WriteInt16(offset, (short)payload.Length);
        offset += 2;
        provider.WriteBytes(offset, payload, 0, payload.Length);
    }

    public override object Clone()
    {
        // The base clone is taken first, then its payload field is reassigned from
        // ArrayCopyHelper.sle.
        RawObjSubRecord clone = (RawObjSubRecord)base.Clone();
        clone.payload = ArrayCopyHelper.sle(payload);
        return clone;
    }

    public override int GetRecordSize(ExcelVersion version)
    {
        return 4 + payload.Length;
    }
}

[CLSCompliant(false)]
[RecordType(TBIFFRecord.ExternName)]
internal class ExternNameRecord : BiffRecordBase2
{
    /// <summary>
    /// Each option is a separate bit, so several can be set at once; SetFlag sets or clears one bit
    /// without touching the others.
    /// </summary>
    [Flags]
    private enum OptionFlags
    {
        None = 0,
        BuiltIn = 1,
        WantAdvise = 2,
        WantPicture = 4,
        Ole = 8,
        OleLink = 16
    }

    private OptionFlags flags;
    private ushort reserved1;
    private ushort reserved2;
    private string name;
    private ushort dataLength;
    private byte[] data;

    public ushort GetFlags()
    {
        return (ushort)flags;
    }

    public void SetFlags(ushort value)
    {
        flags = (OptionFlags)value;
    }

    public ushort GetReserved1()
    {
        return reserved1;
    }

    public ushort GetReserved2()
    {
        return reserved2;
    }

    public byte[] GetOleData()
    {
        return data;
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string value)
    {
        name = value;
    }

    public override int GetExtraSize()
    {
        return 0;
    }

    public ushort GetDataLength()
    {
        return dataLength;
    }

    public void SetDataLength(ushort value)
    {
        dataLength = value;
    }

    /// <summary>
    /// True only when some bit is set and the value is not exactly BuiltIn: 0 gives false, 1 gives
    /// false, and 3 (BuiltIn with WantAdvise) gives true.
    /// </summary>
    public override bool IsUserDefined()
    {
        if (flags != OptionFlags.None)
        {
            return flags != OptionFlags.BuiltIn;
        }
        return false;
    }

    public bool IsBuiltIn()
    {
        return (flags & OptionFlags.BuiltIn) != 0;
    }

    public void SetBuiltIn(bool value)
    {
        SetFlag(OptionFlags.BuiltIn, value);
    }

    public bool WantsAdvise()
    {
        return (flags & OptionFlags.WantAdvise) != 0;
    }

    public void SetWantAdvise(bool value)
    {
        SetFlag(OptionFlags.WantAdvise, value);
    }

    public bool WantsPicture()
    {
        return (flags & OptionFlags.WantPicture) != 0;
    }

    public void SetWantPicture(bool value)
    {
        SetFlag(OptionFlags.WantPicture, value);
    }

    public bool IsOle()
    {
        return (flags & OptionFlags.Ole) != 0;
    }

    public void SetOle(bool value)
    {
        SetFlag(OptionFlags.Ole, value);
    }

    public bool IsOleLink()
    {
        return (flags & OptionFlags.OleLink) != 0;
    }

    public void SetOleLink(bool value)
    {
        SetFlag(OptionFlags.OleLink, value);
    }

    private void SetFlag(OptionFlags flag, bool value)
    {
        if (value)
        {
            flags |= flag;
            return;
        }
        // Masking with the complement clears just this bit, so clearing Ole on a value of 9 leaves
        // 1.
        flags = (OptionFlags)((int)flags & ~(int)flag);
    }

    public ExternNameRecord()
    {
        name = string.Empty;
    }

    public ExternNameRecord(int reserve)
        : base(reserve)
    {
        name = string.Empty;
    }

    public override void ReadData()
    {
        // The layout is the flags at 0, reserved1 at 2, reserved2 at 4 and the name from 6;
        // nameSize comes back through the out parameter.
        int offset = 0;
        int nameSize;
        flags = (OptionFlags)__n6b51d431df5d7f141cbececc(offset);
        offset += 2;
        reserved1 = __n6b51d431df5d7f141cbececc(offset);
        offset += 2;
        reserved2 = __n6b51d431df5d7f141cbececc(offset);
        offset += 2;
        name = this.__n5feceb66ffc86f38d952786c(offset, out nameSize);
        offset += nameSize + 2;
        // Built-in names carry an explicit length word. Other names, unless they are OLE links,
        // take everything left in the record, so with m_iLength 20 and the data starting at offset
        // 16 the length is 4. An OLE link keeps whatever dataLength it already held.
        if (IsBuiltIn())
        {
            dataLength = __n6b51d431df5d7f141cbececc(offset);
            offset += 2;
        }
        else if (!IsOleLink())
        {
            dataLength = (ushort)(m_iLength - offset);
        }
        data = new byte[dataLength];
        Buffer.BlockCopy(fba, offset, data, 0, dataLength);
    }

    /// <summary>
    /// Names that are neither OLE links nor built-in go to WriteUserDefinedData. Of the rest, only
    /// a record whose flags are exactly BuiltIn with dataLength 0 reaches the writes below; any
    /// other combination returns and leaves the buffer as it was.
    /// </summary>
    public override void WriteData(ExcelVersion version)
    {
        if (!IsOleLink() && !IsBuiltIn())
        {
            WriteUserDefinedData();
            return;
        }
        if (flags != OptionFlags.None)
        {
            if (flags != OptionFlags.BuiltIn || dataLength != 0)
            {
                return;
            }
        }
        // AutoGrowData is switched on so the writes may extend the buffer, and the caller's
        // setting is restored at the end.
        bool autoGrow = AutoGrowData;
        AutoGrowData = true;
        this.__n5feceb66ffc86f38d952786c(0, (ushort)flags);
        this.__n5feceb66ffc86f38d952786c(2, reserved1);
        this.__n5feceb66ffc86f38d952786c(4, reserved2);
        m_iLength = 6;
        this.__n5feceb66ffc86f38d952786c(ref m_iLength, name);
        if (flags == OptionFlags.None || flags == OptionFlags.BuiltIn)
        {
            this.__n5feceb66ffc86f38d952786c(m_iLength, dataLength);
            m_iLength += 2;
            if (dataLength > 0)
            {
                this.__n5feceb66ffc86f38d952786c(m_iLength, data, 0, dataLength);
                m_iLength += dataLength;
            }
        }
        AutoGrowData = autoGrow;
    }

    private void WriteUserDefinedData()
    {
        bool autoGrow = AutoGrowData;
        AutoGrowData = true;
        m_iLength = 0;
        this.__n5feceb66ffc86f38d952786c(m_iLength, (ushort)flags);
        m_iLength += 2;
        // The offset advances four bytes past the flags, the span ReadData reads as reserved1 and
        // reserved2.
        fbs(m_iLength, 0);
        m_iLength += 4;
        // This overload returns the number of bytes written for the name, which is added to the
        // running offset.
        m_iLength += this.__n5feceb66ffc86f38d952786c(m_iLength, name);
        // The data block is appended only when it holds bytes, so a null or empty array ends the
        // record after the name.
        if (data != null && data.Length > 0)
        {
            __n6b86b273ff34fce19d6b804e(m_iLength, data);
            m_iLength += data.Length;
        }
        AutoGrowData = autoGrow;
    }
}
