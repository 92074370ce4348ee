/*
 * Defines binary and XML record types for a presentation file model. SlideTiming is a container
 * that finds its children by type and reads or writes a numeric value kept in FlagRecords inside
 * its RecordList child. BoundsRecord2 stores six integers as a fixed sequence. EffectTypeRegistry
 * maps element names to node types through one static registry that all instances share.
 * ShapeRecord2 encodes optional fields behind a leading 32-bit flag word, and its parse, write and
 * size methods must agree on the same layout.
 */
using System;
using System.IO;

internal class SlideTiming : ComponentContainer
{
    internal SlideTiming()
        : base(0xF004)
    {
    }

    /// <summary>
    /// Returns 0 both when the RecordList child is missing and when slot 128 holds no FlagRecord,
    /// so callers cannot tell an absent value from a stored 0. The uint flags are cast to int, so
    /// 0xFFFFFFFF reads back as -1.
    /// </summary>
    internal int ReadTimingValue()
    {
        if (GetSlide() == null)
            return 0;
        FlagRecord size = GetSlide().GetRecords()[128] as FlagRecord;
        if (size == null)
            return 0;
        return (int)size.Flags;
    }

    /// <summary>
    /// Unlike the read, this method throws when there is no RecordList child. When a RecordList
    /// exists but slot 128 holds no FlagRecord, it creates one there. Negative inputs become large
    /// uint values, and ReadTimingValue casts them back to the same int.
    /// </summary>
    internal void WriteTimingValue(int size)
    {
        if (GetSlide() == null)
            throw new Exception(Spire.Presentation.Collections.AnimationEffectCollection.b("", 18));
        FlagRecord s = GetSlide().GetRecords()[128] as FlagRecord;
        if (s != null)
        {
            s.Flags = (uint)size;
        }
        else
        {
            GetSlide().GetRecords()[128] = new FlagRecord(128, false, (uint)size);
        }
    }

    /// <summary>
    /// Each getter below returns the child that FindByType gives for one type. The "as" cast turns
    /// a missing or mismatched child into null, so callers must check for null.
    /// </summary>
    internal EmbeddedDataRecord GetRenderer()
    {
        return FindByType(typeof(EmbeddedDataRecord)) as EmbeddedDataRecord;
    }

    internal BoundsRecord5 GetTheme()
    {
        return FindByType(typeof(BoundsRecord5)) as BoundsRecord5;
    }

    internal BoundsRecord3 GetLayout()
    {
        return FindByType(typeof(BoundsRecord3)) as BoundsRecord3;
    }

    internal ChildListRecord GetFonts()
    {
        return FindByType(typeof(ChildListRecord)) as ChildListRecord;
    }

    internal RecordList GetSlide()
    {
        return FindByType(typeof(RecordList)) as RecordList;
    }

    internal ShapeIdListRecord GetNotes()
    {
        return FindByType(typeof(ShapeIdListRecord)) as ShapeIdListRecord;
    }

    internal FlaggedRecord2 GetTimeline()
    {
        return FindByType(typeof(FlaggedRecord2)) as FlaggedRecord2;
    }

    internal BoundsRecord4 GetTransition()
    {
        return FindByType(typeof(BoundsRecord4)) as BoundsRecord4;
    }

    /// <summary>
    /// Reads the flags of the RecordList's header record. It returns 0 when either the list or its
    /// header is missing.
    /// </summary>
    internal int ReadSlideEntryValue()
    {
        RecordList slide = GetSlide();
        if (slide == null)
            return 0;
        FlagRecord num = slide.GetHeaderRecord();
        if (num == null)
            return 0;
        return (int)num.Flags;
    }

    /// <summary>
    /// Unlike WriteTimingValue, this method never creates a header record. It does nothing when the
    /// list or its header is absent, so the value is silently dropped.
    /// </summary>
    internal void WriteSlideEntryValue(int value)
    {
        RecordList slide = GetSlide();
        if (slide == null)
            return;
        FlagRecord num = slide.GetHeaderRecord();
        if (num != null)
        {
            num.Flags = (uint)value;
        }
    }
}

/// <summary>
/// Holds six 32-bit integers, read and written as a fixed sequence with no flags or optional parts.
/// </summary>
internal class BoundsRecord2 : RecordBase2
{
    private int left;
    private int top;
    private int width;
    private int height;
    private int depth;
    private int order;

    internal BoundsRecord2()
        : base(0xF012, 0x0)
    {
    }

    /// <summary>
    /// Field order here must match Write exactly (left, top, width, height, depth, order).
    /// Reordering one method without the other corrupts round-tripped data.
    /// </summary>
    protected override void Restore(BinaryReader reader)
    {
        left = reader.ReadInt32();
        top = reader.ReadInt32();
        width = reader.ReadInt32();
        height = reader.ReadInt32();
        depth = reader.ReadInt32();
        order = reader.ReadInt32();
    }

    protected override void Write(BinaryWriter writer)
    {
        writer.Write(left);
        writer.Write(top);
        writer.Write(width);
        writer.Write(height);
        writer.Write(depth);
        writer.Write(order);
    }

    internal override int GetLength()
    {
        return 32;
    }

    public int Left
    {
        get
        {
            return left;
        }
        set
        {
            left = value;
        }
    }

    public int Top
    {
        get
        {
            return top;
        }
        set
        {
            top = value;
        }
    }

    public int Width
    {
        get
        {
            return width;
        }
        set
        {
            width = value;
        }
    }

    public int Height
    {
        get
        {
            return height;
        }
        set
        {
            height = value;
        }
    }

    public int Depth
    {
        get
        {
            return depth;
        }
        set
        {
            depth = value;
        }
    }

    public int Order
    {
        get
        {
            return order;
        }
        set
        {
            order = value;
        }
    }
}

internal class EffectTypeRegistry : XmlPart
{
    private static string typeName;
    private static ElementConstructorRegistry registry;

    /// <summary>
    /// Builds the shared registry once per type. Elements without a registered name fall back to
    /// FadeEffect2, and three named labels map to their own node types.
    /// </summary>
    static EffectTypeRegistry()
    {
        typeName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 5);
        registry = new ElementConstructorRegistry(typeName, typeof(ElementNode));
        registry.RegisterDefault(FadeEffect2.FadeLabel, typeof(FadeEffect2));
        registry.RegisterConstructor(typeName, XmlNodeWrapper.DefaultLabel, typeof(XmlNodeWrapper));
        registry.RegisterConstructor(typeName, PresentationNode.ElementName, typeof(PresentationNode));
        registry.RegisterConstructor(typeName, Drawing2.ElementName, typeof(Drawing2));
    }

    /// <summary>
    /// Every instance returns the same static registry, so the registrations above apply to all
    /// EffectTypeRegistry objects.
    /// </summary>
    protected override ElementConstructorRegistry Registry
    {
        get
        {
            return registry;
        }
    }

    public EffectTypeRegistry()
        : base(null)
    {
    }

    /// <summary>
    /// The direct cast throws InvalidCastException if the named child exists but is not a
    /// FadeEffect2, while a null result passes through unchanged.
    /// </summary>
    internal FadeEffect2 GetPreset()
    {
        return (FadeEffect2)this.GetChild(Spire.Presentation.Collections.AnimationEffectCollection.b("", 16), typeName);
    }
}

internal class ShapeRecord2 : BinaryRecord
{
    private static byte[] reserved;
    private ValueCollection entries;
    private short anchor;
    private short[] indices;
    private short[] offsets;
    private ItemContainer2 container;

    /// <summary>
    /// -1 in anchor, indices and offsets means "absent". Such a slot is neither flagged nor
    /// written, so a real value of -1 cannot be stored.
    /// </summary>
    internal ValueCollection Entries
    {
        get
        {
            return entries;
        }
        set
        {
            entries = value;
        }
    }

    internal short Anchor
    {
        get
        {
            return anchor;
        }
        set
        {
            anchor = value;
        }
    }

    internal short[] Indices
    {
        get
        {
            return indices;
        }
    }

    internal short[] Offsets
    {
        get
        {
            return offsets;
        }
    }

    internal ShapeRecord2()
    {
        entries = new ValueCollection();
        anchor = -1;
        indices = new short[] { -1, -1, -1, -1, -1 };
        offsets = new short[] { -1, -1, -1, -1, -1 };
        RecordType = 4006;
    }

    /// <summary>
    /// Parsing runs last so that the -1 defaults are already set. Any field whose flag bit is clear
    /// keeps its default.
    /// </summary>
    internal ShapeRecord2(object owner, int recordType, int start, int length, byte[] data, ItemContainer2 container)
    {
        entries = new ValueCollection();
        anchor = -1;
        indices = new short[] { -1, -1, -1, -1, -1 };
        offsets = new short[] { -1, -1, -1, -1, -1 };
        RecordType = recordType;
        this.container = container;
        Owner = owner;
        Parse(data, start, length);
    }

    /// <summary>
    /// Layout after the flag word: bit 0 marks the anchor, and bit 2 marks a count followed by
    /// four-byte (value, kind) pairs. Bits 3–7 mark indices[0..4] and bits 8–12 mark offsets[0..4],
    /// read interleaved as index i then offset i. Example: flags 0x10D (1|4|8|256) with count 2
    /// gives 4+2+2+8+2+2 = 20 bytes.
    /// </summary>
    protected override void ParseFrom(byte[] data, int start, int length)
    {
        int offset = 0;
        // The offset advances only for fields that are present, so a field's position depends on
        // every earlier flag bit.
        int flags = EndianBinaryCodec.ReadInt32At(data, start + offset);
        offset += 4;
        if ((flags & 1) != 0)
        {
            anchor = EndianBinaryCodec.ReadInt16At(data, start + offset);
            offset += 2;
        }
        if ((flags & 4) != 0)
        {
            short count = EndianBinaryCodec.ReadInt16At(data, start + offset);
            offset += 2;
            for (int j = 0; j < count; j++)
            {
                int item = EndianBinaryCodec.ReadInt16At(data, start + offset);
                int item2 = EndianBinaryCodec.ReadInt16At(data, start + 2 + offset);
                offset += 4;
                entries.Add(new FieldEntry(item, (EntryKind)item2));
            }
        }
        for (int i = 0; i < 5; i++)
        {
            if ((flags & (8 << i)) != 0)
            {
                indices[i] = EndianBinaryCodec.ReadInt16At(data, start + offset);
                offset += 2;
            }
            if ((flags & (256 << i)) != 0)
            {
                offsets[i] = EndianBinaryCodec.ReadInt16At(data, start + offset);
                offset += 2;
            }
        }
    }

    /// <summary>
    /// Four bytes are reserved at the start, and the flag word is written there last, because it is
    /// known only after each field has been checked.
    /// </summary>
    internal override int WriteTo(int offset, byte[] data)
    {
        int start = offset;
        int flags = 0;
        offset += 4;
        if (anchor != -1)
        {
            EndianBinaryCodec.WriteInt16At(data, offset, anchor);
            flags |= 1;
            offset += 2;
        }
        if (entries.Count > 0)
        {
            flags |= 4;
            // The entry count is cast to short, so it must stay within short range to survive the
            // round trip.
            EndianBinaryCodec.WriteInt16At(data, offset, (short)entries.Count);
            offset += 2;
            for (int j = 0; j < entries.Count; j++)
            {
                EndianBinaryCodec.WriteInt16At(data, offset, (short)entries.GetItem(j).GetValue());
                EndianBinaryCodec.WriteInt16At(data, 2 + offset, (short)(int)entries.GetItem(j).GetKind());
                offset += 4;
            }
        }
        // This loop keeps the same interleaved index/offset order as ParseFrom, so bit i+3 and bit
        // i+8 line up with the parsed slots.
        for (int i = 0; i < 5; i++)
        {
            if (indices[i] != -1)
            {
                flags |= 8 << i;
                EndianBinaryCodec.WriteInt16At(data, offset, indices[i]);
                offset += 2;
            }
            if (offsets[i] != -1)
            {
                flags |= 256 << i;
                EndianBinaryCodec.WriteInt16At(data, offset, offsets[i]);
                offset += 2;
            }
        }
        EndianBinaryCodec.WriteInt32At(data, start, flags);
        // The return value is the computed size rather than the bytes actually written, so
        // GetEncodeSize must mirror every branch above.
        return GetEncodeSize();
    }

    /// <summary>
    /// Counts the same fields WriteTo emits, using four bytes per entry plus two for the count.
    /// Callers can use it to size the buffer before writing.
    /// </summary>
    internal override int GetEncodeSize()
    {
        int size = 4;
        if (anchor != -1)
        {
            size += 2;
        }
        if (entries.Count > 0)
        {
            size += 2;
            for (int j = 0; j < entries.Count; j++)
            {
                size += 4;
            }
        }
        for (int i = 0; i < 5; i++)
        {
            if (indices[i] != -1)
            {
                size += 2;
            }
            if (offsets[i] != -1)
            {
                size += 2;
            }
        }
        return size;
    }

    /// <summary>
    /// Always returns 4006, even when the parsing constructor set RecordType to some other value.
    /// </summary>
    internal override int GetRecordType()
    {
        return 4006;
    }

    static ShapeRecord2()
    {
        reserved = new byte[4];
    }
}
