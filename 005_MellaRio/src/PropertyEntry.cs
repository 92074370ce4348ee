/*
 * Reads and writes one typed property value: Load reads a 4-byte type word and then either a
 * single value or a counted vector, and Serialize writes the same layout back and returns the
 * number of bytes it wrote. ReadValue and WriteValue are the per-type switches both directions
 * share, and ReadVariant and WriteVariant handle values that carry their own nested type word.
 * VariantType and StoredValue are the shared state: Load and SetValue fill them, and Serialize and
 * the IPropertyData members read them. The id selects two special cases: id 0 is written as a
 * dictionary, and id 10 keeps DateTime values without local or UTC conversion. CompareTo sorts
 * entries by id.
 */
using ClipboardData = Spire.CompoundFile.XLS.Net.ClipboardData;

internal partial class PropertyEntry : Spire.CompoundFile.XLS.Net.IPropertyData,System.IComparable
{
    /// <summary>
    /// This flag is tested against the id, not against VariantType; vector detection while loading
    /// and saving uses the PropertyType.Vector bit of the type word instead.
    /// </summary>
    private const int VectorFlag=0x1000000;
    private const int NoFlags=0;
    /// <summary>
    /// The property identifier. It decides the dictionary case in Serialize, the time-zone handling
    /// of dates and the sort order.
    /// </summary>
    private int id;
    private string name;
    public Spire.CompoundFile.XLS.PropertyType VariantType;
    public object StoredValue;
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsVector()
    {
        // Example: an id of VectorFlag + 3 gives true here, and GetBaseType then returns 3.
        return (id & VectorFlag) != NoFlags;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetBaseType()
    {
        if (!IsVector())
        {
            return id;
        }
        return id - VectorFlag;
    }
    /// <summary>
    /// Setting Id through the interface changes everything that depends on id, including IsVector,
    /// date conversion and the dictionary branch of Serialize.
    /// </summary>
    int Spire.CompoundFile.XLS.Net.IPropertyData.Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }
    /// <summary>
    /// Leaves id at 0, so a non-vector entry built this way is serialized as a dictionary unless Id
    /// is set first.
    /// </summary>
    internal PropertyEntry()
        : base()
    {
    }
    public PropertyEntry(int propertyId)
        : base()
    {
        id = propertyId;
    }
    /// <summary>
    /// Expects the stream to be positioned at the entry's type word. The size is passed down so
    /// that string readers can use size minus 4 as their length.
    /// </summary>
    public void Load(System.IO.Stream stream, int size)
    {
        byte[] buffer = new byte[4];
        VariantType = (Spire.CompoundFile.XLS.PropertyType)StreamPrimitives.ReadInt32(stream, buffer);
        // Any type word with the Vector bit set is read as a count followed by elements; every
        // other type is read as one value.
        if ((VariantType & Spire.CompoundFile.XLS.PropertyType.Vector) != 0)
        {
            StoredValue = ReadVector(stream, size);
        }
        else
        {
            StoredValue = ReadValue(VariantType, stream, size);
        }
    }
    private System.Collections.IList ReadVector(System.IO.Stream stream, int size)
    {
        byte[] buffer = new byte[4];
        int count = StreamPrimitives.ReadInt32(stream, buffer);
        // Rejects a negative count, or a count larger than the remaining bytes, before allocating
        // the array.
        if (count < 0 || count > stream.Length - stream.Position)
        {
            throw new System.Exception();
        }
        // Clearing the Vector bit gives the element type, which drives both the array kind and the
        // per-element read.
        Spire.CompoundFile.XLS.PropertyType baseType = VariantType & ~Spire.CompoundFile.XLS.PropertyType.Vector;
        System.Collections.IList list = CreateArray(baseType, count);
        for (int i = 0; i < count; i++)
        {
            // Each element is read with size minus 4, so string elements all get the same length
            // budget.
            list[i] = ReadValue(baseType, stream, size - 4);
        }
        return list;
    }
    /// <summary>
    /// Int and string element types get typed arrays; every other type, Int16 included, gets an
    /// object[] of boxed values.
    /// </summary>
    private System.Collections.IList CreateArray(Spire.CompoundFile.XLS.PropertyType type, int length)
    {
        switch (type)
        {
            case Spire.CompoundFile.XLS.PropertyType.Int:
            case Spire.CompoundFile.XLS.PropertyType.Int32:
                return new int[length];
            case Spire.CompoundFile.XLS.PropertyType.AsciiString:
            case Spire.CompoundFile.XLS.PropertyType.String:
                return new string[length];
            default:
                return new object[length];
        }
    }
    /// <summary>
    /// Each case must consume exactly the bytes its type occupies, because the next value or entry
    /// is read from wherever this one leaves the stream.
    /// </summary>
    private object ReadValue(Spire.CompoundFile.XLS.PropertyType type, System.IO.Stream stream, int size)
    {
        byte[] buffer = new byte[8];
        object result = null;
        switch (type)
        {
            case Spire.CompoundFile.XLS.PropertyType.Int16:
                result = StreamPrimitives.ReadInt16(stream, buffer);
                // A single 16-bit value sits in a 4-byte slot, so the two high bytes are skipped to
                // keep the stream aligned for the next value. Elements of a 16-bit vector are packed
                // at 2 bytes.
                if (VariantType != (Spire.CompoundFile.XLS.PropertyType.Vector | Spire.CompoundFile.XLS.PropertyType.Int16))
                {
                    stream.Position+=2;
                }
                break;
            case Spire.CompoundFile.XLS.PropertyType.Int:
            case Spire.CompoundFile.XLS.PropertyType.Int32:
                result = StreamPrimitives.ReadInt32(stream, buffer);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Double:
                result = StreamPrimitives.ReadDouble(stream, buffer);
                break;
            case Spire.CompoundFile.XLS.PropertyType.UInt32:
                // The full 4 bytes are read for UInt32, matching what WriteValue writes.
                result = (uint)StreamPrimitives.ReadInt32(stream, buffer);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Bool:
                // Any non-zero 4-byte value reads as true; WriteValue writes only 1 or 0.
                result = StreamPrimitives.ReadInt32(stream, buffer) != 0;
                break;
            case Spire.CompoundFile.XLS.PropertyType.AsciiString:
                // The string length comes from the size handed down from Load, reduced by the
                // 4-byte type word.
                result = StreamPrimitives.ReadAsciiString(stream, size - 4);
                break;
            case Spire.CompoundFile.XLS.PropertyType.String:
                result = StreamPrimitives.ReadUnicodeString(stream, size - 4);
                break;
            case Spire.CompoundFile.XLS.PropertyType.DateTime:
                result = ReadDateTime(stream, buffer);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Object:
                result = ReadVariant(stream, size - 4);
                break;
            // Empty and Null consume no bytes and produce a null StoredValue.
            case Spire.CompoundFile.XLS.PropertyType.Empty:
            case Spire.CompoundFile.XLS.PropertyType.Null:
                result = null;
                break;
            case Spire.CompoundFile.XLS.PropertyType.ClipboardData:
                result = ReadClipboardData(stream, buffer);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Blob:
                result = ReadBlob(stream, buffer);
                break;
            // Type words outside these cases stop the load with NotImplementedException.
            default:
                throw new System.NotImplementedException();
        }
        return result;
    }
    private object ReadDateTime(System.IO.Stream stream, byte[] buffer)
    {
        stream.Read(buffer, 0, 8);
        // Reads 8 bytes in the machine byte order used by BitConverter and adds a fixed tick
        // offset. WriteValue subtracts the same offset, so the two stay inverse.
        long ticks = System.BitConverter.ToInt64(buffer, 0) + 504911232000000000L;
        System.DateTime dateTime = new System.DateTime(ticks);
        // For every id except 10, the stored value is treated as UTC and converted to local time.
        if (id != 10)
        {
            dateTime = dateTime.ToLocalTime();
        }
        return dateTime;
    }
    /// <summary>
    /// The blob is a 4-byte length followed by that many raw bytes.
    /// </summary>
    private object ReadBlob(System.IO.Stream stream, byte[] buffer)
    {
        int length = StreamPrimitives.ReadInt32(stream, buffer);
        // A negative length, or one larger than the bytes left in the stream, throws before the
        // buffer is allocated.
        if (length < 0 || length > stream.Length - stream.Position)
        {
            throw new System.Exception();
        }
        byte[] array = new byte[length];
        // A short read also throws, so a truncated blob is never returned.
        if (stream.Read(array, 0, length) != length)
        {
            throw new System.Exception();
        }
        return array;
    }
    /// <summary>
    /// ClipboardData.Parse reads its own layout from the stream, so the buffer argument is not used
    /// here.
    /// </summary>
    private object ReadClipboardData(System.IO.Stream stream, byte[] buffer)
    {
        ClipboardData clipboardData = new ClipboardData();
        clipboardData.Parse(stream);
        return clipboardData;
    }
    /// <summary>
    /// A variant holds its own type word in front of its value, which is read by recursing into
    /// ReadValue.
    /// </summary>
    private object ReadVariant(System.IO.Stream stream, int size)
    {
        byte[] buffer = new byte[4];
        Spire.CompoundFile.XLS.PropertyType type = (Spire.CompoundFile.XLS.PropertyType)StreamPrimitives.ReadInt32(stream, buffer);
        // The size is reduced by another 4 for the nested type word.
        return ReadValue(type, stream, size - 4);
    }
    /// <summary>
    /// Chooses the nested type from the runtime type of the value. Only int, double, bool and
    /// string are accepted; anything else, null included, throws NotImplementedException.
    /// </summary>
    private int WriteVariant(System.IO.Stream stream, object value)
    {
        Spire.CompoundFile.XLS.PropertyType type;
        if (value is int)
        {
            type = Spire.CompoundFile.XLS.PropertyType.Int32;
        }
        else if (value is double)
        {
            type = Spire.CompoundFile.XLS.PropertyType.Double;
        }
        else if (value is bool)
        {
            type = Spire.CompoundFile.XLS.PropertyType.Bool;
        }
        else
        {
            if (!(value is string))
            {
                throw new System.NotImplementedException();
            }
            type = Spire.CompoundFile.XLS.PropertyType.String;
        }
        StreamPrimitives.WriteInt32(stream, (int)type);
        // The 4 bytes of the nested type word are added to the byte count that WriteValue returns.
        return WriteValue(stream, value, type) + 4;
    }
    /// <summary>
    /// Returns the total bytes written for this entry, including any padding that WritePadding
    /// adds.
    /// </summary>
    public int Serialize(System.IO.Stream stream)
    {
        // Both the vector and scalar paths start by writing the type word, and its 4 bytes seed
        // the size.
        int size = StreamPrimitives.WriteInt32(stream, (int)VariantType);
        if ((VariantType & Spire.CompoundFile.XLS.PropertyType.Vector) == Spire.CompoundFile.XLS.PropertyType.Vector)
        {
            size += WriteVector(stream, (System.Collections.IList)StoredValue);
        }
        else if (id == 0)
        {
            // Id 0 holds the dictionary, which has no type word of its own. Stepping back over the
            // 4 bytes just written lets the entry count overwrite them, so they are not counted in
            // size.
            stream.Position-=4;
            size = WriteDictionary(stream, (System.Collections.Generic.Dictionary<int, string>)StoredValue);
        }
        else
        {
            size += WriteValue(stream, StoredValue, VariantType);
        }
        // Only AsciiString entries skip the padding step. WritePadding receives size by reference,
        // so any padding it writes is counted in the result.
        if (VariantType != Spire.CompoundFile.XLS.PropertyType.AsciiString)
        {
            StreamPrimitives.WritePadding(stream, ref size);
        }
        return size;
    }
    /// <summary>
    /// Writes a 4-byte count, then a key and an ASCII string for each pair, in the dictionary's
    /// enumeration order.
    /// </summary>
    private int WriteDictionary(System.IO.Stream stream, System.Collections.Generic.Dictionary<int, string> dictionary)
    {
        int size = 0;
        int count = dictionary.Count;
        size += StreamPrimitives.WriteInt32(stream, count);
        System.Collections.Generic.Dictionary<int, string>.Enumerator enumerator = dictionary.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                System.Collections.Generic.KeyValuePair<int, string> current = enumerator.Current;
                size += StreamPrimitives.WriteInt32(stream, current.Key);
                size += StreamPrimitives.WriteAsciiString(stream, current.Value, false);
            }
        }
        finally
        {
            enumerator.Dispose();
        }
        return size;
    }
    private int WriteVector(System.IO.Stream stream, System.Collections.IList list)
    {
        int count = list.Count;
        StreamPrimitives.WriteInt32(stream, count);
        // The count word is counted as 4 bytes directly instead of using WriteInt32's return
        // value.
        int size = 4;
        Spire.CompoundFile.XLS.PropertyType baseType = VariantType & ~Spire.CompoundFile.XLS.PropertyType.Vector;
        int i = 0;
        while (i < count)
        {
            size += WriteValue(stream, list[i], baseType);
            i++;
        }
        return size;
    }
    /// <summary>
    /// The casts from object need the exact boxed type, for example a boxed short for Int16, or
    /// they throw InvalidCastException.
    /// </summary>
    private int WriteValue(System.IO.Stream stream, object value, Spire.CompoundFile.XLS.PropertyType type)
    {
        int size = 0;
        bool flag;
        System.DateTime dateTime;
        switch (type)
        {
            case Spire.CompoundFile.XLS.PropertyType.Int16:
                // Only 2 bytes are written here; ReadValue skips 2 extra bytes only for a scalar
                // Int16.
                size += StreamPrimitives.WriteInt16(stream, (short)value);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Int:
            case Spire.CompoundFile.XLS.PropertyType.Int32:
                size += StreamPrimitives.WriteInt32(stream, (int)value);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Double:
                size += StreamPrimitives.WriteDouble(stream, (double)value);
                break;
            case Spire.CompoundFile.XLS.PropertyType.UInt32:
                // Under default unchecked conversion the bit pattern is kept, so 4294967295u is
                // written as -1, and ReadValue casts it back to 4294967295u.
                size += StreamPrimitives.WriteInt32(stream, (int)(uint)value);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Bool:
                flag = (bool)value;
                size += StreamPrimitives.WriteInt32(stream, flag ? 1 : 0);
                break;
            case Spire.CompoundFile.XLS.PropertyType.AsciiString:
                size += StreamPrimitives.WriteAsciiString(stream, (string)value, false);
                break;
            case Spire.CompoundFile.XLS.PropertyType.String:
                size += StreamPrimitives.WriteUnicodeString(stream, (string)value);
                break;
            case Spire.CompoundFile.XLS.PropertyType.DateTime:
                dateTime = (System.DateTime)value;
                // Mirrors ReadDateTime: every id except 10 is converted to UTC before the fixed
                // tick offset is subtracted.
                if (id != 10)
                {
                    dateTime = dateTime.ToUniversalTime();
                }
                long fileTime = dateTime.Ticks - 504911232000000000L;
                byte[] bytes = System.BitConverter.GetBytes(fileTime);
                stream.Write(bytes, 0, bytes.Length);
                size += bytes.Length;
                break;
            case Spire.CompoundFile.XLS.PropertyType.Object:
                size += WriteVariant(stream, value);
                break;
            case Spire.CompoundFile.XLS.PropertyType.Empty:
            case Spire.CompoundFile.XLS.PropertyType.Null:
                break;
            case Spire.CompoundFile.XLS.PropertyType.ClipboardData:
                {
                    ClipboardData clipboardData = (ClipboardData)value;
                    size += WriteClipboardData(stream, clipboardData);
                    break;
                }
            case Spire.CompoundFile.XLS.PropertyType.Blob:
                {
                    byte[] array = (byte[])value;
                    size += WriteBlob(stream, array);
                    break;
                }
            default:
                throw new System.NotImplementedException();
        }
        return size;
    }
    private int WriteClipboardData(System.IO.Stream stream, ClipboardData clipboardData)
    {
        return clipboardData.Serialize(stream);
    }
    /// <summary>
    /// Writes the same length-prefixed layout that ReadBlob expects and counts 4 plus the data
    /// length.
    /// </summary>
    private int WriteBlob(System.IO.Stream stream, byte[] data)
    {
        int size = 0;
        int length = data.Length;
        size += StreamPrimitives.WriteInt32(stream, length);
        stream.Write(data, 0, length);
        size += length;
        return size;
    }
    /// <summary>
    /// Returns true and stores the value and type only for the listed types. Other types, such as
    /// ClipboardData, leave the entry unchanged and return false.
    /// </summary>
    public bool SetValue(object value, Spire.CompoundFile.XLS.PropertyType type)
    {
        bool result = false;
        switch (type)
        {
            case Spire.CompoundFile.XLS.PropertyType.Int16:
            case Spire.CompoundFile.XLS.PropertyType.Int:
            case Spire.CompoundFile.XLS.PropertyType.Int32:
            case Spire.CompoundFile.XLS.PropertyType.Double:
            case Spire.CompoundFile.XLS.PropertyType.UInt32:
            case Spire.CompoundFile.XLS.PropertyType.Bool:
            case Spire.CompoundFile.XLS.PropertyType.AsciiString:
            case Spire.CompoundFile.XLS.PropertyType.String:
            case Spire.CompoundFile.XLS.PropertyType.DateTime:
            case Spire.CompoundFile.XLS.PropertyType.Vector:
            case Spire.CompoundFile.XLS.PropertyType.AsciiStringArray:
            case Spire.CompoundFile.XLS.PropertyType.StringArray:
            case Spire.CompoundFile.XLS.PropertyType.ObjectArray:
            case Spire.CompoundFile.XLS.PropertyType.Blob:
            case Spire.CompoundFile.XLS.PropertyType.Object:
            case Spire.CompoundFile.XLS.PropertyType.Empty:
            case Spire.CompoundFile.XLS.PropertyType.Null:
                SetStoredValue(value);
                // The type goes through VarEnum and SetVariantType casts it back, so the stored
                // number is unchanged.
                SetVariantType((System.Runtime.InteropServices.VarEnum)type);
                result = true;
                break;
        }
        return result;
    }
    object Spire.CompoundFile.XLS.Net.IPropertyData.Value
    {
        get
        {
            return StoredValue;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetStoredValue(object value)
    {
        StoredValue = value;
    }
    System.Runtime.InteropServices.VarEnum Spire.CompoundFile.XLS.Net.IPropertyData.Type
    {
        get
        {
            // Exposes the same numeric type word as a VarEnum with no mapping.
            return (System.Runtime.InteropServices.VarEnum)VariantType;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetVariantType(System.Runtime.InteropServices.VarEnum type)
    {
        VariantType = (Spire.CompoundFile.XLS.PropertyType)type;
    }
    string Spire.CompoundFile.XLS.Net.IPropertyData.Name
    {
        get
        {
            return name;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetName(string value)
    {
        name = value;
    }
    /// <summary>
    /// Throws InvalidCastException if obj is not a PropertyEntry. Example: ids 2 and 5 give -3, so
    /// entries sort by ascending id.
    /// </summary>
    public int CompareTo(object obj)
    {
        PropertyEntry other = (PropertyEntry)obj;
        return id - other.id;
    }
}
