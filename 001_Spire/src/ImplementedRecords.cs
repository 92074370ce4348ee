/*
 * Defines binary record types that share one pattern. FillFields decodes fields from a byte array
 * starting at index, Serialize writes them back at index and returns the byte count,
 * Get_RecordSize reports that count, and Get_Record_Type returns the class's TypeId.
 * HeaderRecord2, CounterRecord and ExtendedRecord have constant sizes of 16, 4 and 28 bytes.
 * EntryListRecord computes its size from per-entry flag bits, so its size method, reader and
 * writer must stay in step. Every parameterless constructor sets RecordType for a new record, and
 * every buffer constructor passes its position to the base class.
 */
using System;

/// <summary>
/// Fixed-size record of 16 bytes: two 32-bit values, three bytes,
/// a byte of three flags and one further byte.
/// </summary>
internal class HeaderRecord2 : BinaryRecord
{
    internal const int TypeId = 4083;

    #region Fields
    /// <summary>
    /// Field names do not match the property names. StartTime and EndTime use the two 32-bit
    /// values, Mode, Level and Channel use the next three bytes, Enabled, Visible and Locked use
    /// the three Booleans, and Priority uses the last byte.
    /// </summary>
    private uint hmAnchorX;
    private uint vmAnchorY;
    private byte undefined1;
    private byte undefined2;
    private byte undefined3;
    private Boolean recalculateHomes;
    private Boolean preferRelativeResize;
    private Boolean alignGridOrigin;
    private byte undefined4;
    #endregion

    internal HeaderRecord2()
    {
        RecordType = TypeId;
    }

    /// <summary>
    /// The parsing constructor passes null as the parent to the base, so a record built this way
    /// has no parent.
    /// </summary>
    internal HeaderRecord2(int offset, int size, int version, byte[] buffer) :
        base(null, offset, size, version, buffer)
    {
    }

    /// <summary>
    /// Reads bytes 0 to 12 relative to index. Bytes 13 to 15 are not stored, so after a
    /// read-then-write round trip they come back as zero whatever they held.
    /// </summary>
    protected override void FillFields(byte[] data, int index, int size)
    {
        // The 32-bit values are read through the signed reader and stored as uint. Serialize
        // reverses the cast when it writes them.
        hmAnchorX = (uint)EndianBinaryCodec.ReadInt32At(data, 0 + index);
        vmAnchorY = (uint)EndianBinaryCodec.ReadInt32At(data, 4 + index);
        undefined1 = data[8 + index];
        undefined2 = data[9 + index];
        undefined3 = data[10 + index];

        // Only bits 0 to 2 of this byte are kept. For example, 0x05 sets Enabled and Locked and
        // clears Visible. A byte of 0xFF makes all three true, and Serialize later writes 0x07, so
        // the upper five bits are dropped.
        byte attributes = data[11 + index];
        this.recalculateHomes = (attributes & 0x01) > 0;
        this.preferRelativeResize = (attributes & 0x02) > 0;
        this.alignGridOrigin = (attributes & 0x04) > 0;

        undefined4 = data[12 + index];
    }

    internal override int Serialize(int index, byte[] buffer)
    {
        EndianBinaryCodec.WriteInt32At(buffer, index, (int)hmAnchorX);
        EndianBinaryCodec.WriteInt32At(buffer, index + 4, (int)vmAnchorY);
        buffer[index + 8] = undefined1;
        buffer[index + 9] = undefined2;
        buffer[index + 10] = undefined3;
        // Rebuilds the attribute byte from the three Boolean properties, using the same bit
        // positions FillFields reads. A value set through Enabled, Visible or Locked therefore
        // reaches the output.
        byte value = 0x00;
        if (this.Enabled)
        {
            value |= 0x01;
        }
        if (this.Visible)
        {
            value |= 0x02;
        }
        if (this.Locked)
        {
            value |= 0x04;
        }
        buffer[index + 11] = value;
        buffer[index + 12] = undefined4;
        // The following 3 bytes are written as zero.
        buffer[index + 13] = 0;
        buffer[index + 14] = 0;
        buffer[index + 15] = 0;
        // Returns 16, the bytes just written at offsets 0 to 15, so callers can advance their
        // write position by the same amount Get_RecordSize reports.
        return Get_RecordSize();
    }

    internal override int Get_RecordSize()
    {
        return 16;
    }

    internal override int Get_Record_Type()
    {
        return TypeId;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal uint StartTime
    {
        get { return this.hmAnchorX; }
        set { this.hmAnchorX = value; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal uint EndTime
    {
        get { return this.vmAnchorY; }
        set { this.vmAnchorY = value; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte Mode
    {
        get { return this.undefined1; }
        set { this.undefined1 = value; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte Level
    {
        get { return this.undefined2; }
        set { this.undefined2 = value; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte Channel
    {
        get { return this.undefined3; }
        set { this.undefined3 = value; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Boolean Enabled
    {
        get { return this.recalculateHomes; }
        set { this.recalculateHomes = value; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Boolean Visible
    {
        get { return this.preferRelativeResize; }
        set { this.preferRelativeResize = value; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Boolean Locked
    {
        get { return this.alignGridOrigin; }
        set { this.alignGridOrigin = value; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte Priority
    {
        get { return this.undefined4; }
        set { this.undefined4 = value; }
    }
}

/// <summary>
/// Container record that holds a style record and a status record.
/// </summary>
internal class RootRecord : RecordBase, IEffectOwner
{
    internal const int TypeId = 4111;

    /// <summary>
    /// A new record gets version 15 and two children in fixed order, a StyleRecord2 then a
    /// PairRecord. Config and Status find them by type number, not by position.
    /// </summary>
    internal RootRecord()
    {
        RecordType = TypeId;
        Version = 15;
        Children.Add(new StyleRecord2());
        Children.Add(new PairRecord());
    }

    /// <summary>
    /// Unlike the parameterless constructor, this one adds no default children itself.
    /// </summary>
    internal RootRecord(object parent, int offset, int size, int version, byte[] buffer)
        : base(parent, offset, size, version, buffer)
    {
    }

    internal override int Get_Record_Type()
    {
        return TypeId;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public StyleRecord2 Config
    {
        // Looks up the child by type number 4100 rather than by index, so the result does not
        // depend on child order.
        get { return (StyleRecord2)FindChildByType(4100); }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PairRecord Status
    {
        // Uses the same lookup by type number, here 4115, for the PairRecord child.
        get { return (PairRecord)FindChildByType(4115); }
    }
}

/// <summary>
/// Record holding a list of entries whose optional fields depend on flag bits.
/// </summary>
internal class EntryListRecord : EffectNode3
{
    internal const int TypeId = 4013;

    internal EntryListRecord()
    {
        RecordType = TypeId;
    }

    internal EntryListRecord(object parent, int offset, int size, int version, byte[] buffer)
        : base(parent, offset, size, version, buffer)
    {
    }

    /// <summary>
    /// The layout is a 16-bit entry count, then for each entry a 32-bit Index, optional 16-bit
    /// fields chosen by bits in Index, a 32-bit Count, and an optional 32-bit Gap chosen by a bit
    /// in Count. Offset is relative to index.
    /// </summary>
    protected override void FillFields(byte[] data, int index, int size)
    {
        int offset = 0;
        int count = EndianBinaryCodec.ReadInt16At(data, index + offset);
        offset += 2;
        // Stops at whichever comes first, the stated count or size. A zero or negative count reads
        // no entries. Size is checked only before each entry, so an entry that starts inside size
        // is read whole.
        while (offset < size && 0 < count--)
        {
            BindingKey key = new BindingKey();
            key.Index = EndianBinaryCodec.ReadInt32At(data, index + offset);
            offset += 4;
            // Bits are tested in the order 0x800000, 0x2000000, 0x1000000, which is the byte order
            // of the optional fields, not numeric order. Serialize and Get_RecordSize test them in
            // the same order and must stay aligned with this.
            if ((key.Index & 0x800000) != 0)
            {
                key.Flags = EndianBinaryCodec.ReadInt16At(data, index + offset);
                offset += 2;
            }
            if ((key.Index & 0x2000000) != 0)
            {
                key.Weight = EndianBinaryCodec.ReadInt16At(data, index + offset);
                offset += 2;
            }
            if ((key.Index & 0x1000000) != 0)
            {
                // This single bit controls two fields, Scale then Rank, four bytes in all.
                key.Scale = EndianBinaryCodec.ReadInt16At(data, index + offset);
                offset += 2;
                key.Rank = EndianBinaryCodec.ReadInt16At(data, index + offset);
                offset += 2;
            }
            key.Count = EndianBinaryCodec.ReadInt32At(data, index + offset);
            offset += 4;
            // Whether Gap follows depends on a bit inside Count itself, so Count has to be read
            // before this test.
            if ((key.Count & 0x100000) != 0)
            {
                key.Gap = EndianBinaryCodec.ReadInt32At(data, index + offset);
                offset += 4;
            }
            Entries.Add(key);
        }
    }

    internal override int Serialize(int index, byte[] buffer)
    {
        int offset = 0;
        // Writes the current number of entries rather than the count read in FillFields, so
        // entries added or removed since parsing are reflected.
        EndianBinaryCodec.WriteInt16At(buffer, index + offset, (short)Entries.Count);
        offset += 2;
        for (int i = 0; i < Entries.Count; i++)
        {
            // Which optional fields are written depends on each entry's own Index and Count bits,
            // so changing those bits changes the byte layout.
            BindingKey key = Entries[i] as BindingKey;
            EndianBinaryCodec.WriteInt32At(buffer, index + offset, key.Index);
            offset += 4;
            if ((key.Index & 0x800000) != 0)
            {
                EndianBinaryCodec.WriteInt16At(buffer, index + offset, key.Flags);
                offset += 2;
            }
            if ((key.Index & 0x2000000) != 0)
            {
                EndianBinaryCodec.WriteInt16At(buffer, index + offset, key.Weight);
                offset += 2;
            }
            if ((key.Index & 0x1000000) != 0)
            {
                EndianBinaryCodec.WriteInt16At(buffer, index + offset, key.Scale);
                offset += 2;
                EndianBinaryCodec.WriteInt16At(buffer, index + offset, key.Rank);
                offset += 2;
            }
            EndianBinaryCodec.WriteInt32At(buffer, index + offset, key.Count);
            offset += 4;
            if ((key.Count & 0x100000) != 0)
            {
                EndianBinaryCodec.WriteInt32At(buffer, index + offset, key.Gap);
                offset += 4;
            }
        }
        // Returns the bytes written, which matches Get_RecordSize for the same entries.
        return offset;
    }

    internal override int Get_RecordSize()
    {
        // Worked example: one entry whose Index has bits 0x800000 and 0x1000000 set and whose
        // Count lacks 0x100000 gives 2 + 4 + 2 + 4 + 4 = 16 bytes.
        int size = 2;
        for (int i = 0; i < Entries.Count; i++)
        {
            BindingKey key = Entries[i] as BindingKey;
            size += 4;
            if ((key.Index & 0x800000) != 0)
            {
                size += 2;
            }
            if ((key.Index & 0x2000000) != 0)
            {
                size += 2;
            }
            if ((key.Index & 0x1000000) != 0)
            {
                // Four bytes here because this bit covers both Scale and Rank.
                size += 4;
            }
            size += 4;
            if ((key.Count & 0x100000) != 0)
            {
                size += 4;
            }
        }
        return size;
    }

    internal override int Get_Record_Type()
    {
        return TypeId;
    }
}

/// <summary>
/// Record holding a single 32-bit counter.
/// </summary>
internal class CounterRecord : BinaryRecord
{
    internal const int TypeId = 11008;

    private uint counter;

    internal CounterRecord()
    {
        RecordType = TypeId;
    }

    internal CounterRecord(object parent, int offset, int size, int version, byte[] buffer)
        : base(parent, offset, size, version, buffer)
    {
    }

    /// <summary>
    /// Reads exactly four bytes at index, whatever the size argument holds.
    /// </summary>
    protected override void FillFields(byte[] data, int index, int size)
    {
        counter = (uint)EndianBinaryCodec.ReadUInt32At(data, index);
    }

    internal override int Serialize(int index, byte[] buffer)
    {
        // Writes the counter unsigned and returns the fixed four-byte size.
        EndianBinaryCodec.WriteUInt32At(buffer, index, counter);
        return Get_RecordSize();
    }

    internal override int Get_RecordSize()
    {
        return 4;
    }

    internal override int Get_Record_Type()
    {
        return TypeId;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal uint Counter
    {
        get { return this.counter; }
        set { this.counter = value; }
    }
}

/// <summary>
/// Adds no fields of its own. Apart from type number 61765, all behaviour comes from RecordBase.
/// </summary>
internal class PaddingRecordA : RecordBase
{
    internal const int TypeId = 61765;

    internal PaddingRecordA()
    {
        RecordType = TypeId;
    }

    internal PaddingRecordA(object parent, int offset, int size, int version, byte[] buffer)
        : base(parent, offset, size, version, buffer)
    {
    }

    internal override int Get_Record_Type()
    {
        return TypeId;
    }
}

/// <summary>
/// Like PaddingRecordA, it adds no fields, differing only in its type number, 61746.
/// </summary>
internal class PaddingRecordB : RecordBase
{
    internal const int TypeId = 61746;

    internal PaddingRecordB()
    {
        RecordType = TypeId;
    }

    internal PaddingRecordB(object parent, int offset, int size, int version, byte[] buffer)
        : base(parent, offset, size, version, buffer)
    {
    }

    internal override int Get_Record_Type()
    {
        return TypeId;
    }
}

/// <summary>
/// Fixed-size record of 28 bytes: three unsigned 32-bit values, a signed 32-bit value,
/// a 16-bit value, an unsigned 16-bit value and eight bytes.
/// </summary>
internal class ExtendedRecord : BinaryRecord
{
    #region Fields
    /// <summary>
    /// The byte layout is unsigned 32-bit values at 0, 4 and 8, a signed 32-bit value at 12, a
    /// signed 16-bit value at 16, an unsigned 16-bit value at 18, and single bytes at 20 through
    /// 27. The properties follow this order, not the field names.
    /// </summary>
    private uint left;
    private uint top;
    private uint right;
    private int bottom;
    private short flag;
    /// <summary>
    /// Held as an int, but only 16 bits are read and written. UnsignedShortValue narrows it to
    /// ushort on get.
    /// </summary>
    private int extraFlags;
    private byte reserved1;
    private byte reserved2;
    private byte reserved3;
    private byte unused;
    private byte reserved;
    private byte reserved4;
    private byte reserved5;
    private byte reserved6;
    #endregion

    /// <summary>
    /// This value specifies the record type.
    /// </summary>
    internal const int TypeId = 4081;

    internal ExtendedRecord()
    {
        RecordType = TypeId;
    }

    internal ExtendedRecord(object parent, int offset, int size, int version, byte[] buffer)
        : base(parent, offset, size, version, buffer)
    {
    }

    /// <summary>
    /// Reads all 28 bytes at fixed offsets from index. The size argument is not consulted.
    /// </summary>
    protected override void FillFields(byte[] data, int index, int size)
    {
        left = (uint)EndianBinaryCodec.ReadUInt32At(data, 0 + index);
        top = (uint)EndianBinaryCodec.ReadUInt32At(data, 4 + index);
        right = (uint)EndianBinaryCodec.ReadUInt32At(data, 8 + index);
        bottom = EndianBinaryCodec.ReadInt32At(data, 12 + index);
        flag = EndianBinaryCodec.ReadInt16At(data, 16 + index);
        extraFlags = EndianBinaryCodec.ReadUInt16At(data, 18 + index);
        reserved1 = data[20 + index];
        reserved2 = data[21 + index];
        reserved3 = data[22 + index];
        unused = data[23 + index];
        reserved = data[24 + index];
        reserved4 = data[25 + index];
        reserved5 = data[26 + index];
        reserved6 = data[27 + index];
    }

    /// <summary>
    /// Writes each field at the offset FillFields reads it from and returns the fixed 28.
    /// </summary>
    internal override int Serialize(int index, byte[] buffer)
    {
        EndianBinaryCodec.WriteUInt32At(buffer, index, left);
        EndianBinaryCodec.WriteUInt32At(buffer, index + 4, top);
        EndianBinaryCodec.WriteUInt32At(buffer, index + 8, right);
        EndianBinaryCodec.WriteInt32At(buffer, index + 12, bottom);
        EndianBinaryCodec.WriteInt16At(buffer, index + 16, flag);
        EndianBinaryCodec.WriteUInt16At(buffer, index + 18, extraFlags);

        buffer[index + 20] = reserved1;
        buffer[index + 21] = reserved2;
        buffer[index + 22] = reserved3;
        buffer[index + 23] = unused;
        buffer[index + 24] = reserved;
        buffer[index + 25] = reserved4;
        buffer[index + 26] = reserved5;
        buffer[index + 27] = reserved6;
        return Get_RecordSize();
    }

    internal override int Get_RecordSize()
    {
        return 28;
    }

    internal override int Get_Record_Type()
    {
        return TypeId;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal uint FirstValue
    {
        set { this.left = value; }
        get { return this.left; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal uint SecondValue
    {
        set { this.top = value; }
        get { return this.top; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal uint ThirdValue
    {
        set { this.right = value; }
        get { return this.right; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int SignedValue
    {
        set { this.bottom = value; }
        get { return this.bottom; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal short ShortValue
    {
        set { this.flag = value; }
        get { return this.flag; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ushort UnsignedShortValue
    {
        // The setter widens the ushort into the int field, so values set here stay within 0 to
        // 65535.
        set { this.extraFlags = value; }
        get { return (ushort)this.extraFlags; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte ByteA
    {
        set { this.reserved1 = value; }
        get { return this.reserved1; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte ByteB
    {
        set { this.reserved2 = value; }
        get { return this.reserved2; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte ByteC
    {
        set { this.reserved3 = value; }
        get { return this.reserved3; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte ByteD
    {
        set { this.unused = value; }
        get { return this.unused; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte ByteE
    {
        set { this.reserved = value; }
        get { return this.reserved; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte ByteF
    {
        set { this.reserved4 = value; }
        get { return this.reserved4; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte ByteG
    {
        set { this.reserved5 = value; }
        get { return this.reserved5; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal byte ByteH
    {
        set { this.reserved6 = value; }
        get { return this.reserved6; }
    }
}
