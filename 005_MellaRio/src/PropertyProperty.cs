/*
 * Holds one typed property value and converts it to and from its binary stream form. ReadValue
 * reads a 4-byte type word and then either a counted vector or a single scalar; SerializeTo writes
 * the type word and value back and returns the number of bytes written. DoMain is the write-side
 * mirror of ParseScalar, and both are shared by the scalar, vector and nested-variant paths.
 * Property 0 is written as a numbered-name dictionary rather than a typed value. CompareTo orders
 * instances by Id.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Runtime.InteropServices;
using Spire.CompoundFile.XLS;
using System.IO;
using Spire.CompoundFile.XLS.Net;

partial class PropertyProperty : IPropertyData, IComparable
{
    /// <summary>
    /// Bit that HasFlag tests in Id. For example, an Id of 0x1000005 has it set, and
    /// GetIdWithoutFlag returns 5.
    /// </summary>
    const int CodePageMsk = 0x100_0000;
    const int LanguageMsk = 0x000_0000;

    int _id;
    string _name;
    public PropertyType VariantType;
    /// <summary>
    /// Holds a boxed scalar, an IList for vector types, or, when SerializeTo runs for Id 0, a
    /// Dictionary&lt;int, string&gt;.
    /// </summary>
    public object RawValue;

    public bool HasFlag() { return (Id & CodePageMsk) != 0; }

    /// <summary>
    /// Subtraction equals clearing the bit here, because HasFlag has confirmed the bit is set.
    /// </summary>
    public int GetIdWithoutFlag() { if (HasFlag()) return Id - CodePageMsk; else return Id; }

    #region IPropertyData Members

    int IPropertyData.Id
    {
        get { return _id; }
        set { _id = value; }
    }

    internal PropertyProperty() { }

    public PropertyProperty(int id)
    {
        SetId(id);
    }

    #endregion

    #region Serialization/Deserialization

    /// <summary>
    /// Reads the type word first, because it selects the parse path. maxLength is passed down so
    /// that string reads are limited to the bytes left after each 4-byte header.
    /// </summary>
    public void ReadValue(Stream stream, int maxLength)
    {
        byte[] buff = new byte[4];

        VariantType = (PropertyType)StreamHelper.ReadInt32(stream, buff);
        if ((VariantType & PropertyType.Vector) != 0)
            RawValue = ParseVector(stream, maxLength);
        else
            RawValue = ParseScalar(VariantType, stream, maxLength);
    }

    private IList ParseVector(Stream stream, int maxLength)
    {
        byte[] buff = new byte[4];

        int count = StreamHelper.ReadInt32(stream, buff);
        // A negative count, or a count larger than the bytes left in the stream, is rejected
        // before the array is allocated. This keeps a corrupt count from causing a huge
        // allocation.
        if (count < 0 || count > stream.Length - stream.Position)
            throw new Exception();
        // Clearing the Vector bit leaves the element type, which is then parsed once per element.
        PropertyType type = VariantType & ~PropertyType.Vector;
        IList list = ParseVectorCore(type, count);
        for(int i = 0; i < count; i++)
            list[i] = ParseScalar(type, stream, maxLength - 4);
        return list;
    }

    /// <summary>
    /// Int32 and Int get int[], and both string kinds get string[]. Every other type, including
    /// Bool and Int16, falls back to object[]. Assigning a parsed element into an int[] through
    /// IList unboxes it, so the element's runtime type must match the array.
    /// </summary>
    private IList ParseVectorCore(PropertyType type, int count)
    {
        switch (type)
        {
            case PropertyType.Int32: return new int[count];
            case PropertyType.Int: return new int[count];
            case PropertyType.AsciiString: return new string[count];
            case PropertyType.String: return new string[count];
            case PropertyType.Object: return new object[count];
            default:
                return new object[count];
        }
    }

    /// <summary>
    /// Reads one value whose type is already known. Types without a case, such as a type word that
    /// still carries the Vector bit inside a variant, throw NotImplementedException.
    /// </summary>
    private object ParseScalar(PropertyType type, Stream stream, int maxLength)
    {
        byte[] buff = new byte[8];
        object o = null;
        switch (type)
        {
            case PropertyType.Empty:
            case PropertyType.Null:
                o = null;
                break;
            case PropertyType.Int16:
                o = StreamHelper.ReadInt16(stream, buff);
                // A single 16-bit value sits in a 4-byte slot, so the two padding bytes are skipped
                // to keep the next value aligned. Elements of a 16-bit vector are packed at 2 bytes.
                if (VariantType != (PropertyType.Vector | PropertyType.Int16))
                    stream.Position += 2;
                break;
            case PropertyType.Bool:
                // Booleans take a full 4-byte word, and any nonzero value reads as true.
                o = (StreamHelper.ReadInt32(stream, buff) != 0);
                break;
            case PropertyType.UInt32:
                // The signed read is reinterpreted bit for bit, so 0xFFFFFFFF becomes 4294967295.
                o = (uint)StreamHelper.ReadInt32(stream, buff);
                break;
            case PropertyType.Int32:
            case PropertyType.Int:
                o = StreamHelper.ReadInt32(stream, buff);
                break;
            case PropertyType.Double:
                o = StreamHelper.ReadDouble(stream, buff);
                break;
            case PropertyType.Object:
                // An Object value carries its own 4-byte type word, which ParseVariant reads
                // before the value itself.
                o = ParseVariant(stream, maxLength - 4);
                break;
            case PropertyType.AsciiString:
                o = StreamHelper.ReadStringA(stream, maxLength - 4);
                break;
            case PropertyType.String:
                o = StreamHelper.ReadStringW(stream, maxLength - 4);
                break;
            case PropertyType.ClipboardData:
                o = ParseClipboardData(stream, buff);
                break;
            case PropertyType.Blob:
                o = ParseBlob(stream, buff);
                break;
            case PropertyType.DateTime:
                o = ParseDateTime(stream, buff);
                break;
            default:
                throw new System.NotImplementedException();
        }

        return o;
    }

    /// <summary>
    /// Reads 8 bytes and adds the constant to get DateTime ticks. DoMain subtracts the same
    /// constant when writing, so the value round-trips. Property 10 keeps the resulting time as is,
    /// and all other properties are converted to local time.
    /// </summary>
    private object ParseDateTime(Stream stream, byte[] buff)
    {
        stream.Read(buff, 0, 8);
        long num = BitConverter.ToInt64(buff, 0) + 504911232000000000;
        DateTime date = new DateTime(num);
        if (Id != 10)
            date = date.ToLocalTime();
        return date;
    }
    
    /// <summary>
    /// The blob is a 4-byte length followed by that many bytes. A length beyond the remaining
    /// stream, or a short read, throws before the partial array is returned.
    /// </summary>
    private object ParseBlob(Stream stream, byte[] buff)
    {
        int len = StreamHelper.ReadInt32(stream, buff);
        if (len < 0 || len > stream.Length - stream.Position)
            throw new Exception();
        byte[] o = new byte[len];
        int read = stream.Read(o, 0, len);
        if (read != len)
            throw new Exception();
        return o;
    }

    private object ParseClipboardData(Stream stream, byte[] buff)
    {
        ClipboardData data = new ClipboardData();
        data.Parse(stream);
        return data;
    }

    private object ParseVariant(Stream stream, int maxLength)
    {
        byte[] buff = new byte[4];
        PropertyType type = (PropertyType)StreamHelper.ReadInt32(stream, buff);
        return ParseScalar(type, stream, maxLength - 4);
    }

    /// <summary>
    /// Checks int, double, bool and string in that order and stops at the first match. A value of
    /// any other type leaves type2 at its default and throws. The returned size adds 4 for the type
    /// word written ahead of the value.
    /// </summary>
    private int SerializeVariant(Stream stream, object value)
    {
        PropertyType type2 = default(PropertyType);
        bool found = false;
        for (int i = 0; (i < 4) && !found; i++)
        {
            switch (i)
            {
                case 0:
                    if (value is int)
                    {
                        type2 = PropertyType.Int32;
                        found = true;
                    }
                    break;
                case 1:
                    if (value is double)
                    {
                        type2 = PropertyType.Double;
                        found = true;
                    }
                    break;
                case 2:
                    if (value is bool)
                    {
                        type2 = PropertyType.Bool;
                        found = true;
                    }
                    break;
                case 3:
                    if (value is string)
                    {
                        type2 = PropertyType.String;
                        found = true;
                    }
                    break;
            }
        }
        if (type2 == default(PropertyType))
            throw new NotImplementedException();

        StreamHelper.WriteInt32(stream, (int)type2);
        return DoMain(stream, value, type2) + 4;
    }

    private int SerializeScalar(Stream stream, ClipboardData source)
    {
        int len = source.Serialize(stream);
        return len;
    }

    /// <summary>
    /// Writes a length word and then the raw bytes. The return value is the size the length write
    /// reports plus the byte count.
    /// </summary>
    private int SerializeScalar(Stream stream, byte[] source)
    {
        int len = 0;
        int count = source.Length;
        len += StreamHelper.WriteInt32(stream, count);
        stream.Write(source, 0, count);
        len += count;
        return len;
    }

    /// <summary>
    /// Stores the value and type only for the listed types, and returns false without changing
    /// anything otherwise. ClipboardData, for example, is not accepted. The value is not checked
    /// against the type, so a mismatch shows up only later as a cast failure in DoMain.
    /// </summary>
    public bool SetValue(object val, PropertyType propType)
    {
        bool success = false;
        switch (propType)
        {
            case PropertyType.Empty:
            case PropertyType.Null:
            case PropertyType.Int16:
            case PropertyType.Int32:
            case PropertyType.Double:
            case PropertyType.Bool:
            case PropertyType.Object:
            case PropertyType.UInt32:
            case PropertyType.Int:
            case PropertyType.AsciiString:
            case PropertyType.String:
            case PropertyType.DateTime:
            case PropertyType.Blob:
            case PropertyType.Vector:
            case PropertyType.ObjectArray:
            case PropertyType.AsciiStringArray:
            case PropertyType.StringArray:
                SetRawValue(val);
                SetVariantType((System.Runtime.InteropServices.VarEnum)propType);
                success = true;
                break;
        }

        return success;
    }

    object IPropertyData.Value
    {
        get { return RawValue; }
    }

    public void SetRawValue(object value)
    {
        RawValue = value;
    }
    VarEnum IPropertyData.Type
    {
        get { return (VarEnum)VariantType; }
    }

    public void SetVariantType(VarEnum varEnum)
    {
        VariantType = (PropertyType)varEnum;
    }

    string IPropertyData.Name
    {
        get { return _name; }
    }

    public void SetPropertyName(string name)
    {
        _name = name;
    }

    #endregion


    #region IComparable Members

    /// <summary>
    /// Orders properties by ascending Id. For example, Ids 2 and 5 give -3. Passing an object that
    /// is not a PropertyProperty throws an InvalidCastException.
    /// </summary>
    public int CompareTo(object obj)
    {
        PropertyProperty right = (PropertyProperty)obj;
        return this.Id - right.Id;
    }

    #endregion

    /// <summary>
    /// The type word is always written first and counted in num. The vector, scalar and dictionary
    /// branches then add their own bytes.
    /// </summary>
    public int SerializeTo(Stream dataStream)
    {
        int num = StreamHelper.WriteInt32(dataStream, (int)VariantType);

        if ((VariantType & PropertyType.Vector) == PropertyType.Vector) 
        {
            num += BytesVectorCount(dataStream, (IList)RawValue);
        }
        else if (Id != 0)
        {
            num += DoMain(dataStream, RawValue, VariantType);
        }
        else
        {
            // Property number 0 holds the numbered-name dictionary, which has no type word.
            // Rewinding over the four bytes just written lets the count overwrite them, so num
            // counts only the dictionary bytes.
            dataStream.Position -= 4;
            num = BytesStringsVecorCount(dataStream, (Dictionary<int, string>)RawValue);
        }

        // num is passed by reference so that AddPadding can adjust the size that is returned.
        // AsciiString values skip this step.
        if (VariantType != PropertyType.AsciiString)
            StreamHelper.AddPadding(dataStream, ref num);

        return num;
    }

    /// <summary>
    /// Writes the entry count, then each key followed by its name in the same string form used for
    /// AsciiString. Entries are written in the dictionary's enumeration order.
    /// </summary>
    private int BytesStringsVecorCount(Stream dataStream, Dictionary<int, string> toStore)
    {
        int size = 0;
        int count = toStore.Count;
        size = StreamHelper.WriteInt32(dataStream, count);
        foreach (KeyValuePair<int, string> pair in toStore)
        {
            size += StreamHelper.WriteInt32(dataStream, pair.Key);
            size += StreamHelper.WriteStringC(dataStream, pair.Value, false);
        }

        return size;
    }


    /// <summary>
    /// The count word is written but its size is added as a fixed 4, because the return value of
    /// that write is ignored. Each element is then written with the Vector bit cleared.
    /// </summary>
    private int BytesVectorCount(Stream dataStream, IList toStore)
    {
        int size = 0;
        int count = toStore.Count;
        StreamHelper.WriteInt32(dataStream, count);

        size = 4;

        PropertyType masked = this.VariantType & ~PropertyType.Vector;

        for (int i = 0; i < count; i++)
        {
            size += DoMain(dataStream, toStore[i], masked);
        }

        return size;
    }

    /// <summary>
    /// Returns only the bytes of the value itself, never a type word. Empty and Null write nothing
    /// and return 0. Each case unboxes val to one exact type, so an int passed with a Double type,
    /// for example, throws an InvalidCastException.
    /// </summary>
    private int DoMain(Stream dataStream, object val, PropertyType type)
    {
        int valSize = 0;
        switch (type)
        {
            case PropertyType.Empty:
            case PropertyType.Null:
                break;
            case PropertyType.Int32:
            case PropertyType.Int:
                {
                    valSize += StreamHelper.WriteInt32(dataStream, (int)val);
                    break;
                }
            case PropertyType.Bool:
                {
                    bool v = (bool)val;
                    // Booleans are written as a full word of 1 or 0, which matches ParseScalar's
                    // nonzero test.
                    valSize += StreamHelper.WriteInt32(dataStream, v ? 1 : 0);
                    break;
                }
            case PropertyType.Double:
                valSize += StreamHelper.WriteDouble(dataStream, (double)val);
                break;
            case PropertyType.Object:
                valSize += SerializeVariant(dataStream, val);
                break;
            case PropertyType.AsciiString:
                {
                    valSize += StreamHelper.WriteStringC(dataStream, (string)val, false);
                    break;
                }
            case PropertyType.String:
                {
                    valSize += StreamHelper.WriteStringC(dataStream, (string)val);
                    break;
                }
            case PropertyType.DateTime:
                {
                    DateTime dateTime = (DateTime)val;

                    // Property 10 is written without conversion to universal time, which matches
                    // ParseDateTime leaving that property unconverted.
                    if (Id != 10)
                        dateTime = dateTime.ToUniversalTime();

                    ulong num = (ulong)(dateTime.Ticks - 504911232000000000);
                    byte[] buff = BitConverter.GetBytes(num);
                    dataStream.Write(buff, 0, buff.Length);
                    valSize += buff.Length;
                }
                break;
            case PropertyType.Blob:
                {
                    byte[] bytes = (byte[])val;

                    valSize += SerializeScalar(dataStream, bytes);
                }
                break;
            case PropertyType.ClipboardData:
                {
                    ClipboardData cData = (ClipboardData)val;

                    valSize += SerializeScalar(dataStream, cData);
                }
                break;
            case PropertyType.Int16:
                // Writes only the 2 value bytes. Any padding for a single Int16 is added
                // afterwards by SerializeTo.
                valSize += StreamHelper.WriteInt16(dataStream, (short)val);
                break;
            case PropertyType.UInt32:
                // The cast through int keeps the bit pattern, so 4294967295 is written as
                // 0xFFFFFFFF.
                valSize += StreamHelper.WriteInt32(dataStream, (int)(uint)val);
                break;

            default:
                throw new System.NotImplementedException();
        }

        return valSize;
    }
}
