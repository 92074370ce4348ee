/// <summary>
/// Serializes a 3-D format onto element nodes and keeps fixed-layout name records and ordered lists
/// of colour adjustments. ThreeDFormatSetter passes each node to its FormatThreeD before the base
/// serializer runs. NameRecord reads and writes a 16-byte header followed by a UTF-16 name and a
/// two-byte zero terminator. The element collections keep ColorAdjustment objects in insertion
/// order, apply them in that order to a ColorTransform, and can be copied into new collections.
/// </summary>
internal class ThreeDFormatSetter : EffectSerializerBase
{
    internal override void WriteTo(ElementNode node)
    {
        // The 3-D format writes its part of the node before the base class adds its own output.
        ThreeDFormat.ablv(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", 7));
        base.WriteTo(node);
    }

    internal override void __n5feceb66ffc86f38d952786c(ElementNode node)
    {
        // The format is given the node before the base handler runs.
        ThreeDFormat.abls(node, true);
        base.__n5feceb66ffc86f38d952786c(node);
    }

    /// <summary>
    /// Each setter owns one FormatThreeD, created with a null argument.
    /// </summary>
    internal Spire.Presentation.Drawing.FormatThreeD ThreeDFormat = new Spire.Presentation.Drawing.FormatThreeD(null);

    public ThreeDFormatSetter()
    {
    }
}

internal class NameRecord
{
    public uint FirstValue;
    public uint SecondValue;
    public ushort Size;
    public byte CharCount;
    public byte Attributes;
    public uint ThirdValue;
    public string Name;

    public bool IsEnabled()
    {
        // Only the lowest bit of Attributes decides the result.
        return 1 == (Attributes & 1);
    }

    internal int GetSize()
    {
        // Header of 16 bytes, two bytes per name character, two for the terminator; a name of 2
        // characters gives 16 + 4 + 2 = 22.
        return 16 + (Name.Length * 2 + 2);
    }

    /// <summary>
    /// Writes fields at offsets 0, 4, 8, 10, 11 and 12, then the name from offset 16; the buffer
    /// needs GetSize() bytes from offset.
    /// </summary>
    internal void Write(int offset, byte[] buffer)
    {
        EndianBinaryCodec.WriteInt32At(buffer, offset, (int)FirstValue);
        EndianBinaryCodec.WriteInt32At(buffer, offset + 4, (int)SecondValue);
        EndianBinaryCodec.WriteInt16At(buffer, offset + 8, (short)Size);
        buffer[offset + 10] = CharCount;
        buffer[offset + 11] = Attributes;
        EndianBinaryCodec.WriteInt32At(buffer, offset + 12, (int)ThirdValue);
        System.Text.UnicodeEncoding encoding = new System.Text.UnicodeEncoding();
        // UnicodeEncoding with default settings gives little-endian UTF-16, two bytes per char
        // here.
        byte[] nameBytes = encoding.GetBytes(Name.ToCharArray());
        System.Array.Copy(nameBytes, 0, buffer, offset + 16, nameBytes.Length);
        // The zero terminator goes straight after the name bytes.
        EndianBinaryCodec.WriteInt16At(buffer, offset + 16 + nameBytes.Length, (short)0);
    }

    public static NameRecord Read(System.IO.Stream stream)
    {
        NameRecord record = new NameRecord();
        record.FirstValue = (uint)EndianBinaryCodec.ReadInt32FromStream(stream);
        record.SecondValue = (uint)EndianBinaryCodec.ReadInt32FromStream(stream);
        record.Size = (ushort)EndianBinaryCodec.ReadInt16FromStream(stream);
        record.CharCount = (byte)stream.ReadByte();
        record.Attributes = (byte)stream.ReadByte();
        record.ThirdValue = (uint)EndianBinaryCodec.ReadInt32FromStream(stream);
        System.Text.UnicodeEncoding encoding = new System.Text.UnicodeEncoding();
        // Reads the name and its terminator together; CharCount 3 reads 8 bytes, which decode to 4
        // chars.
        char[] chars = encoding.GetChars(EndianBinaryCodec.ReadBytesFromStream(stream, record.CharCount * 2 + 2), 0, record.CharCount * 2 + 2);
        // Only the first CharCount chars are kept, dropping the terminator.
        record.Name = new string(chars, 0, (int)record.CharCount);
        return record;
    }

    public NameRecord()
    {
    }
}

internal abstract class ElementCollectionBase : System.Collections.IEnumerable
{
    internal System.Collections.ArrayList Items;

    internal ElementCollectionBase()
    {
        Items = new System.Collections.ArrayList();
    }

    internal void Refresh(ElementNode node)
    {
    }

    public int Count
    {
        get
        {
            return Items.Count;
        }
    }

    internal ColorAdjustment this[int index]
    {
        get
        {
            return (ColorAdjustment)Items[index];
        }
        set
        {
            Items[index] = value;
        }
    }

    public int Add(ColorTransformKind kind, float amount)
    {
        // Returns the index of the new adjustment, which is always the last position.
        return Items.Add(new ColorAdjustment(kind, amount));
    }

    public int Add(ColorTransformKind kind)
    {
        // An adjustment added without an amount gets 0.
        return Add(kind, 0f);
    }

    public void Insert(int index, ColorTransformKind kind, float amount)
    {
        Items.Insert(index, new ColorAdjustment(kind, amount));
    }

    public void Insert(int index, ColorTransformKind kind)
    {
        Insert(index, kind, 0f);
    }

    public void RemoveAt(int index)
    {
        Items.RemoveAt(index);
    }

    public void Clear()
    {
        Items.Clear();
    }

    internal void ApplyColorFormat(Spire.Presentation.Drawing.ColorFormat.ColorTransform transform)
    {
        // Adjustments are applied to the same transform in list order, so reordering the list
        // changes the result.
        for (int i = 0; i < Items.Count; i++)
        {
            ColorAdjustment adjustment = (ColorAdjustment)Items[i];
            adjustment.Apply(transform);
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return Items.GetEnumerator();
    }
}

internal sealed class ElementCollection4 : ElementCollectionBase, System.Collections.ICollection, System.ICloneable
{
    internal ElementCollection4()
    {
    }

    public void CopyTo(System.Array array, int index)
    {
        Items.CopyTo(array, index);
    }

    bool System.Collections.ICollection.IsSynchronized
    {
        get
        {
            return false;
        }
    }

    object System.Collections.ICollection.SyncRoot
    {
        get
        {
            return this;
        }
    }

    public object Clone()
    {
        ElementCollection4 clone = new ElementCollection4();
        // The clone gets new ColorAdjustment objects built from each Operation and Amount, in the
        // same order.
        foreach (ColorAdjustment adjustment in Items)
        {
            clone.Add(adjustment.Operation, adjustment.Amount);
        }
        return clone;
    }
}
