internal partial class PropertyItem : Spire.CompoundFile.XLS.Net.IPropertyData, System.IComparable
{
    /// <summary>
    /// IsVector tests this bit on the value returned by __nd4735e3a265e16eee03f5971, and GetBaseId
    /// removes it. For 0x01000005, IsVector is true and the base is 5.
    /// </summary>
    private const int IdFlag = 0x01000000;

    private const int NoFlag = +0x00000000;

    /// <summary>
    /// Backing field for the explicit IPropertyData.Id property. Within this class it is read and
    /// written only through that interface.
    /// </summary>
    private int id;

    private string name;

    /// <summary>
    /// Type tag that is read from the stream and written to it ahead of the value. Its Vector bit
    /// decides whether Content holds a list or a single value in ReadFrom and Serialize.
    /// </summary>
    public Spire.CompoundFile.XLS.PropertyType Kind;

    /// <summary>
    /// Holds what ReadValue or ReadVector produced, or what SetValue stored. Serialize casts it to
    /// a list, a dictionary or the type named by Kind, depending on the path it takes.
    /// </summary>
    public object Content;

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsVector()
    {
        // Only this one bit is checked, so other high bits in the value do not affect the result.
        return ((this.__nd4735e3a265e16eee03f5971() & PropertyItem.IdFlag) != 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetBaseId()
    {
        if (!this.IsVector())
        {
            return this.__nd4735e3a265e16eee03f5971();
        }
        // Subtracting gives the same result as masking here, because this line is reached only
        // when the bit is set.
        return this.__nd4735e3a265e16eee03f5971() - IdFlag;
    }

    int Spire.CompoundFile.XLS.Net.IPropertyData.Id
    {
        get
        {
            return this.id;
        }

        set
        {
            this.id = value;
        }
    }

    /// <summary>
    /// Leaves id, name, Kind and Content at their default values until they are set through the
    /// setters, the Id property or ReadFrom.
    /// </summary>
    internal PropertyItem()
    {
    }

    /// <summary>
    /// Hands the id to kda. Nothing else is set here, so Kind and Content keep their defaults until
    /// ReadFrom or SetValue runs.
    /// </summary>
    public PropertyItem(int propertyId)
    {
        this.kda(propertyId);
    }

    /// <summary>
    /// Reads the type tag first and then decodes the value that follows from the current stream
    /// position. The length is passed down to the string and object readers.
    /// </summary>
    public void ReadFrom(System.IO.Stream stream, int length)
    {
        byte[] buffer = new byte[4];
        this.Kind =
            (Spire.CompoundFile.XLS.PropertyType)spr2128.orq(stream, buffer);

        // The Vector bit is tested on Kind itself here, unlike IsVector, which looks at the id
        // value.
        if ((this.Kind & Spire.CompoundFile.XLS.PropertyType.Vector) != 0)
        {
            this.Content = this.ReadVector(stream, length);
        }
        else
        {
            this.Content = this.ReadValue(this.Kind, stream, length);
        }
    }

    private System.Collections.IList ReadVector(
        System.IO.Stream stream, int length)
    {
        byte[] buffer = new byte[4];
        int count = spr2128.orq(stream, buffer);

        // Each element takes at least one byte, so a negative count or one larger than the bytes
        // left in the stream cannot be valid. It stops the read before an array of that size is
        // allocated.
        if (count < 0 || count > stream.Length - stream.Position)
        {
            throw new System.Exception();
        }

        // Clearing the Vector bit leaves the element type. ReadValue still compares this.Kind
        // against Vector|Int16 to choose packed 16-bit elements.
        Spire.CompoundFile.XLS.PropertyType itemType
            = this.Kind & ~Spire.CompoundFile.XLS.PropertyType.Vector;

        System.Collections.IList items
            = this.CreateList(itemType, count);

        int index = 0;
        // The four bytes of the count are taken off the length, and every element is then read
        // with this same reduced length.
        length -= 4;
        while (index < count)
        {
            items[index] = this.ReadValue(itemType, stream, length);
            ++index;
        }
        return items;
    }

    /// <summary>
    /// Uses typed arrays for 32-bit integers and strings, so Content keeps a specific element type.
    /// Every other element type, including Int16 and Bool, goes into an object array. The arrays
    /// are already the requested size, so ReadVector fills them by index rather than adding.
    /// </summary>
    private System.Collections.IList CreateList(
        Spire.CompoundFile.XLS.PropertyType itemType, int count)
    {
        switch (itemType)
        {
            case Spire.CompoundFile.XLS.PropertyType.Int32:
            case Spire.CompoundFile.XLS.PropertyType.Int:

                return new int[count];

            case Spire.CompoundFile.XLS.PropertyType.AsciiString:
            case Spire.CompoundFile.XLS.PropertyType.String:

                return new string[count];

            default:

                return new object[count];
        }
    }

    /// <summary>
    /// Decodes one value of the given type at the current position and returns it boxed. The 8-byte
    /// buffer is large enough for Double and DateTime. ReadFrom uses this for single values,
    /// ReadVector for each element, and ReadObject re-enters it with a type read from the stream.
    /// </summary>
    private object ReadValue(
        Spire.CompoundFile.XLS.PropertyType type,
        System.IO.Stream stream, int length)
    {
        byte[] buffer = new byte[8];
        object value = null;

        switch (type)
        {
            case Spire.CompoundFile.XLS.PropertyType.Empty:
            case Spire.CompoundFile.XLS.PropertyType.Null:

                // Empty and Null consume no bytes from the stream.
                value = null;
                break;

            case Spire.CompoundFile.XLS.PropertyType.Int16:

                // A single 16-bit value sits in a 4-byte slot, so after it is read the stream skips
                // the two bytes of padding. Elements of a 16-bit vector are packed at 2 bytes.
                value = spr2128.orp(stream, buffer);
                if (this.Kind != (Spire.CompoundFile.XLS.PropertyType.Vector | Spire.CompoundFile.XLS.PropertyType.Int16))
                {
                    stream.Position += (long)2;
                }
                break;

            case Spire.CompoundFile.XLS.PropertyType.Int32:
            case Spire.CompoundFile.XLS.PropertyType.Int:

                value = spr2128.orq(stream, buffer);
                break;

            case Spire.CompoundFile.XLS.PropertyType.Double:

                value = spr2128.orr(stream, buffer);
                break;

            case Spire.CompoundFile.XLS.PropertyType.Bool:

                value = (spr2128.orq(stream, buffer) != 0);
                break;

            case Spire.CompoundFile.XLS.PropertyType.DateTime:

                value = this.ReadDateTime(stream, buffer);
                break;

            case Spire.CompoundFile.XLS.PropertyType.UInt32:

                // Reads the full 32-bit value with the same routine as the 32-bit integer case,
                // then casts the result to uint.
                value = (uint)spr2128.orq(stream, buffer);
                break;

            case Spire.CompoundFile.XLS.PropertyType.AsciiString:

                // Strings receive the length less four as their byte count instead of the shared
                // buffer.
                value = spr2128.orq(stream, length - 4);
                break;

            case Spire.CompoundFile.XLS.PropertyType.Blob:

                value = this.ReadBlob(stream, buffer);
                break;

            case Spire.CompoundFile.XLS.PropertyType.String:

                value = spr2128.orr(stream, length - 4);
                break;

            case Spire.CompoundFile.XLS.PropertyType.Object:

                value = this.ReadObject(stream, length - 4);
                break;

            case Spire.CompoundFile.XLS.PropertyType.ClipboardData:

                value = this.ReadClipboardData(stream, buffer);
                break;

            // Any tag not listed, including a bare Vector tag or a vector whose element type is
            // itself a vector, ends the read with NotSupportedException.
            default:

                throw new System.NotSupportedException();
        }

        return value;
    }

    /// <summary>
    /// Reads eight bytes as a 64-bit integer in the machine's byte order through BitConverter, adds
    /// a fixed tick offset and builds a DateTime. WriteValue subtracts the same offset, so a value
    /// round-trips.
    /// </summary>
    private object ReadDateTime(System.IO.Stream stream, byte[] buffer)
    {
        stream.Read(buffer, 0, 8);

        long ticks = System.BitConverter.ToInt64(buffer, 0) +
            504911232000000000;

        System.DateTime date = new System.DateTime(ticks);

        // When __nd4735e3a265e16eee03f5971 returns 10, the time stays as decoded. Any other value
        // converts it to local time, which matches the ToUniversalTime call on the write side.
        if (this.__nd4735e3a265e16eee03f5971() != 10)
        {
            date = date.ToLocalTime();
        }
        return date;
    }

    private object ReadBlob(
        System.IO.Stream stream, byte[] buffer)
    {
        int size = spr2128.orq(stream, buffer);

        // Rejects a negative size, or one larger than what remains in the stream, before
        // allocating. This way a bad prefix cannot request a huge array.
        if (size < 0 || size > stream.Length - stream.Position)
        {
            throw new System.Exception();
        }

        byte[] data = new byte[size];

        // A short read throws instead of returning a partly filled array.
        if (stream.Read(data, 0, size) != size)
        {
            throw new System.Exception();
        }
        return data;
    }

    /// <summary>
    /// Parsing is left entirely to ClipboardData.Parse, which starts at the current stream
    /// position.
    /// </summary>
    private object ReadClipboardData(System.IO.Stream stream, byte[] buffer)
    {
        Spire.CompoundFile.XLS.Net.ClipboardData clipboard
            = new Spire.CompoundFile.XLS.Net.ClipboardData();
        clipboard.Parse(stream);
        return clipboard;
    }

    /// <summary>
    /// A nested type tag precedes the value, and the length passed on is cut by four more bytes for
    /// it.
    /// </summary>
    private object ReadObject(System.IO.Stream stream, int length)
    {
        byte[] buffer = new byte[4];

        Spire.CompoundFile.XLS.PropertyType type = (
            Spire.CompoundFile.XLS.PropertyType)spr2128.orq(stream, buffer);

        return this.ReadValue(type, stream, length - 4);
    }

    /// <summary>
    /// Only int, string, double and bool are mapped to a tag; any other value throws
    /// NotSupportedException before anything is written. The tag is written first and 4 is added to
    /// the value's size for it, mirroring the layout ReadObject expects.
    /// </summary>
    private int WriteObject(
        System.IO.Stream stream, object value)
    {
        Spire.CompoundFile.XLS.PropertyType type = default(Spire.CompoundFile.XLS.PropertyType);

        if (value is int)
        {
            type = Spire.CompoundFile.XLS.PropertyType.Int32;
        }
        else if (value is string)
        {
            type = Spire.CompoundFile.XLS.PropertyType.String;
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
            throw new System.NotSupportedException();
        }

        spr2128.orp(stream, (int)type);
        return this.WriteValue(stream, value, type) + 4;
    }

    /// <summary>
    /// Writes the tag and then the content, and returns the running byte count built from the sizes
    /// the write calls report. Kind must match what Content holds, because the write paths cast
    /// Content and unboxing to the wrong type throws InvalidCastException.
    /// </summary>
    public int Serialize(System.IO.Stream stream)
    {
        int size = spr2128.orp(stream, (int)this.Kind);

        // The vector test comes first, so a vector tag takes the list path even when
        // __nd4735e3a265e16eee03f5971 returns 0.
        if ((this.Kind & Spire.CompoundFile.XLS.PropertyType.Vector) ==
            Spire.CompoundFile.XLS.PropertyType.Vector)
        {
            size += this.WriteVector(stream, (System.Collections.IList)this.Content);
        }
        else if (this.__nd4735e3a265e16eee03f5971() == 0)
        {
            // A dictionary entry has no kind field of its own, so the four bytes just written for
            // the kind are overwritten by the count, and those four bytes are not counted in size.
            stream.Position -= 4;
            size = this.WriteDictionary(stream, (System.Collections.Generic.Dictionary<int, string>)this.Content);
        }
        else
        {
            size += this.WriteValue(
                stream, this.Content, this.Kind);
        }

        // Every kind except AsciiString passes the running size by reference to spr2128.orr before
        // it is returned.
        if (this.Kind != Spire.CompoundFile.XLS.PropertyType.AsciiString)
        {
            spr2128.orr(stream, ref size);
        }
        return size;
    }

    /// <summary>
    /// Writes the entry count, then each key followed by its string, written with the false flag as
    /// the AsciiString case does. Pairs are written in the dictionary's enumeration order, and an
    /// empty dictionary writes only the count.
    /// </summary>
    private int WriteDictionary(
        System.IO.Stream stream,
        System.Collections.Generic.Dictionary<int, string> entries)
    {
        int size = 0;
        int count = entries.Count;
        size += spr2128.orp(stream, count);

        foreach (System.Collections.Generic.KeyValuePair<
            int, string> entry in entries)
        {
            size += spr2128.orp(stream, entry.Key);
            size += spr2128.orr(stream, entry.Value, false);
        }
        return size;
    }

    /// <summary>
    /// Ignores the return value of the count write and counts those four bytes by starting size at
    /// 4. Each element is then written with the tag stripped of its Vector bit, so an empty list
    /// writes only the count and returns 4.
    /// </summary>
    private int WriteVector(System.IO.Stream stream, System.Collections.IList items)
    {
        int count = items.Count;
        spr2128.orp(stream, count);

        int size = 4;

        Spire.CompoundFile.XLS.PropertyType itemType
            = this.Kind & ~Spire.CompoundFile.XLS.PropertyType.Vector;

        int index = 0;
        while (index < count)
        {
            size += this.WriteValue(stream, items[index], itemType);
            ++index;
        }
        return size;
    }

    /// <summary>
    /// Each case unboxes value to the exact type for its tag, so an int stored under Int16, for
    /// example, throws InvalidCastException. Empty and Null write nothing and return 0.
    /// </summary>
    private int WriteValue(
        System.IO.Stream stream, object value, Spire.CompoundFile.XLS.PropertyType type)
    {
        int size = 0;
        switch (type)
        {
            case Spire.CompoundFile.XLS.PropertyType.Empty:
            case Spire.CompoundFile.XLS.PropertyType.Null:

                break;

            case Spire.CompoundFile.XLS.PropertyType.Int16:

                size += spr2128.orr(stream, (short)value);
                break;

            case Spire.CompoundFile.XLS.PropertyType.Int32:
            case Spire.CompoundFile.XLS.PropertyType.Int:

                size += spr2128.orp(stream, (int)value);
                break;

            case Spire.CompoundFile.XLS.PropertyType.Bool:

                bool flag = (bool)value;
                size += spr2128.orp(stream, flag ? 1 : 0);
                break;

            case Spire.CompoundFile.XLS.PropertyType.DateTime:

                System.DateTime date = (System.DateTime)value;

                if (this.__nd4735e3a265e16eee03f5971() != 10)
                {
                    date = date.ToUniversalTime();
                }
                // Removes the same tick offset that ReadDateTime adds, and writes the result as
                // eight bytes in the machine's byte order.
                ulong fileTime = (ulong)(date.Ticks - 504911232000000000);
                byte[] bytes = System.BitConverter.GetBytes(fileTime);
                stream.Write(bytes, 0, bytes.Length);
                size += bytes.Length;
                break;

            case Spire.CompoundFile.XLS.PropertyType.UInt32:

                // The uint is reinterpreted rather than range-checked. In an unchecked context,
                // 4000000000 becomes -294967296 with the same 32 bits, and the reader's cast back
                // to uint restores it.
                size += spr2128.orp(stream, (int)(uint)value);
                break;

            case Spire.CompoundFile.XLS.PropertyType.AsciiString:

                size += spr2128.orr(stream, (string)value, false);
                break;

            case Spire.CompoundFile.XLS.PropertyType.Blob:

                byte[] blob = (byte[])value;
                size += this.WriteBlob(stream, blob);
                break;

            case Spire.CompoundFile.XLS.PropertyType.String:

                size += spr2128.orr(stream, (string)value);
                break;

            // Object values carry their own tag through WriteObject, so only int, string, double
            // and bool can be serialized this way.
            case Spire.CompoundFile.XLS.PropertyType.Object:

                size += this.WriteObject(stream, value);
                break;

            case Spire.CompoundFile.XLS.PropertyType.ClipboardData:

                Spire.CompoundFile.XLS.Net.ClipboardData clipboard
                    = (Spire.CompoundFile.XLS.Net.ClipboardData)value;
                size += this.WriteClipboardData(stream, clipboard);
                break;

            case Spire.CompoundFile.XLS.PropertyType.Double:

                size += spr2128.orr(stream, (double)value);
                break;

            default:

                throw new System.NotSupportedException();
        }
        return size;
    }

    private int WriteClipboardData(
        System.IO.Stream stream, Spire.CompoundFile.XLS.Net.ClipboardData clipboard)
    {
        return clipboard.Serialize(stream);
    }

    /// <summary>
    /// Writes a length prefix followed by the raw bytes, the layout ReadBlob expects. The returned
    /// size counts both.
    /// </summary>
    private int WriteBlob(System.IO.Stream stream, byte[] data)
    {
        int size = 0;
        int length = data.Length;
        size += spr2128.orp(stream, length);
        stream.Write(data, 0, length);
        size += length;
        return size;
    }

    /// <summary>
    /// Stores the value and tag without checking that the value fits the tag, so a mismatch only
    /// shows up later when Serialize casts Content. Each listed tag takes the same steps and
    /// returns true. Any unlisted tag, such as ClipboardData, returns false and leaves Content and
    /// Kind unchanged.
    /// </summary>
    public bool SetValue(object value, Spire.CompoundFile.XLS.PropertyType type)
    {
        bool result = false;

        switch (type)
        {
            case Spire.CompoundFile.XLS.PropertyType.Empty:
            case Spire.CompoundFile.XLS.PropertyType.Null:
            case Spire.CompoundFile.XLS.PropertyType.Int16:
            case Spire.CompoundFile.XLS.PropertyType.Int32:
            case Spire.CompoundFile.XLS.PropertyType.Int:
            case Spire.CompoundFile.XLS.PropertyType.Bool:
            case Spire.CompoundFile.XLS.PropertyType.Object:

                this.SetContent(value);
                // The tag goes through VarEnum because SetKind takes that type; the two casts keep
                // its numeric value unchanged.
                this.SetKind((System.Runtime.InteropServices.VarEnum)type);
                result = true;
                break;

            case Spire.CompoundFile.XLS.PropertyType.DateTime:
            case Spire.CompoundFile.XLS.PropertyType.Blob:
            case Spire.CompoundFile.XLS.PropertyType.UInt32:
            case Spire.CompoundFile.XLS.PropertyType.AsciiString:
            case Spire.CompoundFile.XLS.PropertyType.String:

                this.SetContent(value);
                this.SetKind((System.Runtime.InteropServices.VarEnum)type);
                result = true;
                break;

            case Spire.CompoundFile.XLS.PropertyType.Double:

                this.SetContent(value);
                this.SetKind((System.Runtime.InteropServices.VarEnum)type);
                result = true;
                break;

            case Spire.CompoundFile.XLS.PropertyType.AsciiStringArray:
            case Spire.CompoundFile.XLS.PropertyType.StringArray:

                this.SetContent(value);
                this.SetKind((System.Runtime.InteropServices.VarEnum)type);
                result = true;
                break;

            case Spire.CompoundFile.XLS.PropertyType.Vector:

                this.SetContent(value);
                this.SetKind((System.Runtime.InteropServices.VarEnum)type);
                result = true;
                break;

            case Spire.CompoundFile.XLS.PropertyType.ObjectArray:

                this.SetContent(value);
                this.SetKind((System.Runtime.InteropServices.VarEnum)type);
                result = true;
                break;
        }
        return result;
    }

    object Spire.CompoundFile.XLS.Net.IPropertyData.Value
    {
        get
        {
            return this.Content;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetContent(object value)
    {
        this.Content = value;
    }

    /// <summary>
    /// Exposes Kind as a VarEnum by numeric cast, and SetKind performs the reverse cast.
    /// </summary>
    System.Runtime.InteropServices.VarEnum Spire.CompoundFile.XLS.Net.IPropertyData.Type
    {
        get
        {
            return (System.Runtime.InteropServices.VarEnum)this.Kind;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetKind(System.Runtime.InteropServices.VarEnum kind)
    {
        this.Kind = (Spire.CompoundFile.XLS.PropertyType)kind;
    }

    string Spire.CompoundFile.XLS.Net.IPropertyData.Name
    {
        get
        {
            return this.name;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetName(string value)
    {
        this.name = value;
    }

    /// <summary>
    /// Orders items by the value returned by __nd4735e3a265e16eee03f5971. An argument that is not a
    /// PropertyItem throws InvalidCastException at the cast.
    /// </summary>
    public int CompareTo(object obj)
    {
        PropertyItem other = (PropertyItem)obj;
        return this.__nd4735e3a265e16eee03f5971() - other.__nd4735e3a265e16eee03f5971();
    }
}
