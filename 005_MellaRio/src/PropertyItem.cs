/*
 * Reads and writes one typed property value as a binary stream record and keeps it together with
 * its numeric id and name. ReadValue reads a 4-byte type word and then sends the rest either to
 * the vector parser or to the single-value parser, and both end up in _ParseValue. WriteTo runs
 * the same steps in reverse: it writes the type word, then a vector, a single value or the id-0
 * dictionary, then padding, and returns the byte count. Both directions share variantType and
 * _value, which SetValue also sets. CompareTo orders items by id.
 */
using Spire.CompoundFile.XLS;
using Spire.CompoundFile.XLS.Net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

internal partial class PropertyItem : IPropertyData, IComparable
{
    /// <summary>
    /// A set 0x1000000 bit in the id marks a user-defined property, and the rest of the id is the
    /// base id.
    /// </summary>
    const int UserDefinedBit = 0x1000000;

    /// <summary>
    /// An item with this id holds an int-to-string dictionary, and WriteTo writes it with no type
    /// prefix.
    /// </summary>
    const int DictionaryId = 0;

    #region Fields

    int _id;
    string _Name;

    /// <summary>
    /// The stored type word, which may carry the Vector flag. WriteTo and the Int16 parser both
    /// test this field, so it must match _value.
    /// </summary>
    public PropertyType variantType;
    /// <summary>
    /// Holds a scalar, a typed array (IList) for vectors, or a Dictionary&lt;int, string&gt; for
    /// the id-0 entry.
    /// </summary>
    public object _value;

    #endregion

    #region Properties

    public bool IsUserDefined()
    {
        return ((GetId() & UserDefinedBit) != 0);
    }

    public int GetBaseId()
    {
        // Example: id 0x1000005 is user-defined, so the base id is 5, and a plain id 5 also
        // returns 5.
        if (IsUserDefined())
            return GetId() - UserDefinedBit;
        return GetId();
    }

    int IPropertyData.Id
    {
        get { return _id; }
        set { _id = value; }
    }

    #endregion

    #region Constructors

    internal PropertyItem()
    {
    }

    public PropertyItem(int id)
    {
        SetId(id);
    }

    #endregion

    #region Methods

    #region Parse

    /// <summary>
    /// Expects the stream at the item's type word. The parsed value goes into _value and the type
    /// into variantType, so this overwrites any value set before.
    /// </summary>
    public void ReadValue(Stream data, int Size)
    {
        byte[] dataBuffer = new byte[4];
        variantType = (PropertyType)PropertyStreamIO.ReadInt(data, dataBuffer);

        // The Vector flag selects element-by-element parsing, and the rest of the type word gives
        // the element type.
        if ((variantType & PropertyType.Vector) != 0)
        {
            _value = _ParseVector(data, Size);
            return;
        }

        _value = _ParseValue(variantType, data, Size);
    }

    /// <summary>
    /// Reads a 4-byte element count and then parses that many elements of the base type into a
    /// typed array.
    /// </summary>
    IList _ParseVector(Stream data, int Size)
    {
        byte[] dataBuffer = new byte[4];
        int Count = PropertyStreamIO.ReadInt(data, dataBuffer);
        // A negative count, or one larger than the bytes left in the stream, throws before any
        // allocation. This keeps a corrupt count from creating a huge array.
        if (Count < 0 || Count > data.Length - data.Position)
            throw new Exception();
        PropertyType VectorType = variantType & ~PropertyType.Vector;
        IList list = _CreateVectorInstance(VectorType, Count);
        for (int i = 0; i < Count; i++)
        {
            list[i] = _ParseValue(VectorType, data, Size - 4);
        }
        return list;
    }

    /// <summary>
    /// Int and string vectors become strongly typed arrays, and every other element type becomes
    /// object[]. The cast to IList works because all arrays implement it.
    /// </summary>
    IList _CreateVectorInstance(PropertyType type, int Count)
    {
        Type ArrayType;
        switch (type)
        {
            case PropertyType.Int32:
            case PropertyType.Int:
                ArrayType = typeof(int);
                break;

            case PropertyType.AsciiString:
            case PropertyType.String:
                ArrayType = typeof(string);
                break;

            default:
                ArrayType = typeof(object);
                break;
        }
        return (IList)Array.CreateInstance(ArrayType, Count);
    }

    /// <summary>
    /// Reads one value of the given type from the current position. Size minus the 4-byte type word
    /// is passed to the string readers and the object parser. Unknown types throw
    /// NotSupportedException.
    /// </summary>
    object _ParseValue(PropertyType type, Stream data, int Size)
    {
        byte[] buffer = new byte[8];
        switch (type)
        {
            case PropertyType.Int16:
                object shortValue = PropertyStreamIO.ReadInt16(data, buffer);
                // A single 2-byte value fills a 4-byte slot, so the two trailing bytes are skipped
                // to keep the next read aligned. Elements of a 16-bit vector are packed at 2 bytes.
                if (variantType != (PropertyType.Vector | PropertyType.Int16))
                    data.Position += 2;
                return shortValue;

            case PropertyType.Int32:
            case PropertyType.Int:
                return PropertyStreamIO.ReadInt(data, buffer);

            case PropertyType.UInt32:
                return (uint)PropertyStreamIO.ReadUInt32(data, buffer);

            case PropertyType.Double:
                return PropertyStreamIO.ReadDouble(data, buffer);

            case PropertyType.Bool:
                // Booleans take a full 4-byte word, and any nonzero value reads as true.
                return PropertyStreamIO.ReadInt(data, buffer) != 0;

            case PropertyType.Blob:
                return _ParseBlob(data, buffer);

            case PropertyType.Object:
                // A nested object carries its own type word, so 4 more bytes are taken off the
                // remaining size.
                return _ParseObject(data, Size - 4);

            case PropertyType.Null:
                // Null and Empty read no bytes and give null.
                return null;

            case PropertyType.ClipboardData:
                return _ParseClipboard(data, buffer);

            case PropertyType.DateTime:
                return _ReadDate(data, buffer);

            case PropertyType.AsciiString:
                return PropertyStreamIO.ReadAsciiString(data, Size - 4);

            case PropertyType.String:
                return PropertyStreamIO.ReadUnicodeString(data, Size - 4);

            case PropertyType.Empty:
                return null;

            default:
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Reads an 8-byte tick count and adds a fixed offset to get .NET ticks. _Write for DateTime
    /// subtracts the same offset, so the two round-trip.
    /// </summary>
    object _ReadDate(Stream data, byte[] buffer)
    {
        data.Read(buffer, 0, 8);
        long refTicks = BitConverter.ToInt64(buffer, 0);
        refTicks += 504911232000000000L;
        DateTime result = new DateTime(refTicks);
        // Property id 10 is kept as stored, and every other date is converted to local time. The
        // write path mirrors this with ToUniversalTime.
        if (GetId() != 10)
            result = result.ToLocalTime();

        return result;
    }

    /// <summary>
    /// A length-prefixed byte array: a 4-byte count followed by that many bytes. A short read
    /// throws.
    /// </summary>
    object _ParseBlob(Stream data, byte[] buffer)
    {
        int count = PropertyStreamIO.ReadInt(data, buffer);
        if (count < 0 || count > data.Length - data.Position)
            throw new Exception();
        byte[] resBytes = new byte[count];
        if (data.Read(resBytes, 0, count) != count)
            throw new Exception();

        return resBytes;
    }

    object _ParseClipboard(Stream data, byte[] buffer)
    {
        ClipboardData clipboard = new ClipboardData();
        clipboard.Parse(data);
        return clipboard;
    }

    /// <summary>
    /// Reads the inner type word and parses the payload with that type. The outer variantType is
    /// left unchanged.
    /// </summary>
    object _ParseObject(Stream data, int Length)
    {
        byte[] Buffer = new byte[4];
        PropertyType type = (PropertyType)PropertyStreamIO.ReadInt(data, Buffer);
        return _ParseValue(type, data, Length - 4);
    }

    /// <summary>
    /// Chooses the inner type from the value's runtime type: int, double, bool or string. Any other
    /// type throws. The result counts the 4-byte prefix.
    /// </summary>
    int _WriteObject(Stream data, object value)
    {
        PropertyType dataType = default(PropertyType);
        if (value is int)
            dataType = PropertyType.Int32;
        else if (value is double)
            dataType = PropertyType.Double;
        else if (value is bool)
            dataType = PropertyType.Bool;
        else if (value is string)
            dataType = PropertyType.String;
        else
            throw new NotSupportedException();

        PropertyStreamIO.WriteInt(data, (int)dataType);
        return _Write(data, value, dataType) + 4;
    }

    #endregion

    #region Write

    /// <summary>
    /// Returns the bytes counted for this item. Except for ASCII strings, AddPadding may extend
    /// both the stream and res.
    /// </summary>
    public int WriteTo(Stream data)
    {
        int res = PropertyStreamIO.WriteInt(data, (int)variantType);
        if ((variantType & PropertyType.Vector) == PropertyType.Vector)
        {
            res += _Write(data, (IList)_value);
        }
        else if (GetId() != DictionaryId)
        {
            res += _Write(data, _value, variantType);
        }
        else
        {
            // The dictionary entry has no type prefix, so the four type bytes just written are
            // rewound and overwritten, so they are not counted in res.
            data.Position -= 4;
            // Example: a dictionary with one entry (key 2, "A") gives res = 4 for the count plus 4
            // for the key plus whatever WriteUnicodeString returns for "A".
            res = _Write(data, (Dictionary<int, string>)_value);
        }

        if (variantType != PropertyType.AsciiString)
        {
            PropertyStreamIO.AddPadding(data, ref res);
        }
        return res;
    }

    /// <summary>
    /// Writes the entry count and then, for each pair, the key and the string. The false argument
    /// passed to WriteUnicodeString is the same one used for AsciiString values.
    /// </summary>
    int _Write(Stream data, Dictionary<int, string> list)
    {
        int res = 0;
        int Count = list.Count;
        res += PropertyStreamIO.WriteInt(data, (int)Count);
        foreach (var pair in list)
        {
            res += PropertyStreamIO.WriteInt(data, pair.Key);
            res += PropertyStreamIO.WriteUnicodeString(data, pair.Value, false);
        }
        return res;
    }

    int _Write(Stream data, IList list)
    {
        int res = 0;
        int Count = list.Count;
        // The return value of WriteInt is ignored here, and the fixed 4 added below counts the
        // count field instead.
        PropertyStreamIO.WriteInt(data, (int)Count);
        PropertyType t = variantType & ~PropertyType.Vector;
        res += 4;
        for (int i = 0; i < Count; i++)
        {
            res += _Write(data, list[i], t);
        }
        return res;
    }

    /// <summary>
    /// Writes one value in the layout _ParseValue reads back. Each case casts value, so a value
    /// whose runtime type does not match dataType throws InvalidCastException.
    /// </summary>
    int _Write(Stream data, object value, PropertyType dataType)
    {
        int res = 0;
        switch (dataType)
        {
            case PropertyType.UInt32:
                // The uint is reinterpreted as int so the same 4 bytes are written. For example,
                // 0xFFFFFFFF is written as -1.
                res += PropertyStreamIO.WriteInt(data, (int)(uint)value);
                break;

            case PropertyType.Int:
            case PropertyType.Int32:
                res += PropertyStreamIO.WriteInt(data, (int)value);
                break;

            case PropertyType.Int16:
                // Unlike the reader, this writes no 2-byte skip after a single Int16.
                res += PropertyStreamIO.WriteInt16(data, (short)value);
                break;

            case PropertyType.Bool:
                bool bValue = (bool)value;
                res += PropertyStreamIO.WriteInt(data, bValue ? 1 : 0);
                break;

            case PropertyType.AsciiString:
                // AsciiString values go through WriteUnicodeString with false.
                res += PropertyStreamIO.WriteUnicodeString(data, (string)value, false);
                break;

            case PropertyType.String:
                res += PropertyStreamIO.WriteUnicodeString(data, (string)value);
                break;

            case PropertyType.Double:
                res += PropertyStreamIO.WriteDouble(data, (double)value);
                break;

            case PropertyType.DateTime:
                DateTime dateValue = (DateTime)value;
                if (GetId() != 10)
                    dateValue = dateValue.ToUniversalTime();
                // Example: a UTC DateTime with ticks equal to the offset is written as eight zero
                // bytes.
                UInt64 ticks = (ulong)(dateValue.Ticks - 504911232000000000L);
                byte[] bytes = BitConverter.GetBytes(ticks);
                data.Write(bytes, 0, bytes.Length);
                res += bytes.Length;
                break;

            case PropertyType.Blob:
                byte[] blob = (byte[])value;
                res += _Write(data, blob);
                break;

            case PropertyType.Object:
                res += _WriteObject(data, value);
                break;

            case PropertyType.ClipboardData:
                ClipboardData clipboarddata = (ClipboardData)value;
                res += _Write(data, clipboarddata);
                break;

            case PropertyType.Null:
            case PropertyType.Empty:
                // Null and Empty write no payload, so only the type word counts.
                break;

            default:
                throw new NotSupportedException();
        }
        return res;
    }

    int _Write(Stream data, ClipboardData clipboard)
    {
        return clipboard.Serialize(data);
    }

    /// <summary>
    /// Writes the length first and then the raw bytes, which matches _ParseBlob. An empty array
    /// writes only the 4-byte length.
    /// </summary>
    int _Write(Stream data, byte[] bytes)
    {
        int res = 0;
        int Length = bytes.Length;
        res += PropertyStreamIO.WriteInt(data, Length);
        data.Write(bytes, 0, Length);
        res += Length;
        return res;
    }

    #endregion

    #region SetValue

    /// <summary>
    /// Stores the value and type only for the listed types and returns true. Any other type returns
    /// false and leaves the item unchanged. The value's runtime type is not checked here, so a
    /// mismatch shows up only when it is written.
    /// </summary>
    public bool SetValue(object Value, PropertyType DataType)
    {
        bool res = false;

        switch (DataType)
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
                StoreValue(Value);
                SetType((VarEnum)DataType);
                res = true;
                break;
        }
        return res;
    }

    #endregion

    #endregion

    #region Properties

    object IPropertyData.Value
    {
        get { return _value; }
    }

    public void StoreValue(object value)
    {
        _value = value;
    }

    VarEnum IPropertyData.Type
    {
        get { return (VarEnum)variantType; }
    }

    public void SetType(VarEnum type)
    {
        variantType = (PropertyType)type;
    }

    string IPropertyData.Name
    {
        get { return _Name; }
    }

    public void SetName(string name)
    {
        _Name = name;
    }

    #endregion

    #region IComparable Members

    /// <summary>
    /// Example: ids 3 and 7 give -4, so sorting puts lower ids first. obj must be a PropertyItem or
    /// the cast throws.
    /// </summary>
    public int CompareTo(object obj)
    {
        PropertyItem p = (PropertyItem)obj;
        return GetId() - p.GetId();
    }

    #endregion
}
