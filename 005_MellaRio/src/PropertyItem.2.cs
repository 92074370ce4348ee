/*
 * Reads and writes one typed property entry of a property-set stream, keeping its id, type tag,
 * value and optional name. Load reads a type tag and then either a single value or a counted
 * vector, dispatching each element through ReadValue; Serialize mirrors this through WriteValue,
 * WriteVector or WriteDictionary and returns the byte count it reports. The propertyType field is
 * shared state: ReadVector, WriteVector and the Int16 case of ReadValue consult it, so it must be
 * set before any of them runs. Items sort by id through CompareTo.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Spire.CompoundFile.XLS;
using Spire.CompoundFile.XLS.Net;

internal partial class PropertyItem : IPropertyData, IComparable
{
    /// <summary>
    /// Bit 24 of the id marks an extended id; the remaining bits form the base id.
    /// </summary>
    private const int ExtendedFlag = (1 << 24);
    /// <summary>
    /// Id 0 holds a dictionary of int keys to strings and is serialized without its type tag.
    /// </summary>
    private const int DictionaryId = 0;
    /// <summary>
    /// DateTime values under this id skip the local/UTC conversion on both read and write.
    /// </summary>
    private const int EditingTimeId = 10;

    #region IPropertyData Members
    private int id;

    public bool HasExtendedFlag()
    {
        return (((IPropertyData)this).Id & ExtendedFlag) == ExtendedFlag;
    }

    /// <summary>
    /// For example, id 0x1000005 has bit 24 set, so the base id is 0x1000005 minus 0x1000000, which
    /// is 5; id 5 is returned as is.
    /// </summary>
    public int BaseId()
    {
        if (!HasExtendedFlag())
            return ((IPropertyData)this).Id;

        return (((IPropertyData)this).Id - ExtendedFlag);
    }

    int IPropertyData.Id
    {
        get { return id; }
        set { id = value; }
    }


    internal PropertyItem() { }

    public PropertyItem(int propertyId)
    {
        ((IPropertyData)this).Id = propertyId;
    }

    private string name;
    public PropertyType                     propertyType;
    public object                           propertyValue;

    /// <summary>
    /// The type tag is read first and stored in the field before the value, because vector and
    /// Int16 reading depend on it.
    /// </summary>
    public void Load(Stream stream, int size)
    {
        byte[] buffer = new byte[4];
        propertyType = (PropertyType)StreamHelper.pml(stream, buffer);

        if ((propertyType & PropertyType.Vector) != 0)
        {
            propertyValue = ReadVector(stream, size);
        }
        else
        {
            propertyValue = ReadValue(propertyType, stream, size);
        }
    }
   
    /// <summary>
    /// The element type is the stored tag with the Vector bit cleared. Each element gets size minus
    /// 4, which only the string and variant readers use as a length budget.
    /// </summary>
    private IList ReadVector(Stream stream, int size)
    {
        byte[] buffer = new byte[4];
        int count = StreamHelper.pml(stream, buffer);
        PropertyType itemType = propertyType & ~PropertyType.Vector;

        // A negative count, or one larger than the bytes left in the stream, is rejected before
        // any array is allocated.
        if (count < 0 || count > stream.Length - stream.Position)
        {
            throw new Exception();
        }

        IList items = CreateList(itemType, count);
        for (int i = 0; i < count; i++)
        {
            items[i] = ReadValue(itemType, stream, size - 4);
        }

        return items;
    }

    /// <summary>
    /// Int and string elements get typed arrays so callers can cast the result; every other element
    /// type falls back to object[]. The array already has its final length, so ReadVector fills it
    /// by index.
    /// </summary>
    private IList CreateList(PropertyType itemType, int count)
    {
        switch (itemType)
        {
        case PropertyType.Int32:
        case PropertyType.Int:
            return new int[count];

        case PropertyType.AsciiString:
        case PropertyType.String:
            return new string[count];
        }

        return new object[count];
    }

    /// <summary>
    /// Empty and Null produce null and read nothing further. Any tag without a case here, other
    /// than String, throws NotImplementedException.
    /// </summary>
    private object ReadValue(PropertyType type, Stream stream, int size)
    {
        byte[] buffer = new byte[8];
        object value = null;
        switch (type)
        {
        case PropertyType.Null:
        case PropertyType.Empty:
            return null;

        case PropertyType.UInt32:
            value = (UInt32)StreamHelper.pml(stream, buffer);
            break;

        case PropertyType.DateTime:
            value = ReadDateTime(stream, buffer);
            break;

        case PropertyType.AsciiString:
            value = StreamHelper.pml(stream, size - 4);
            break;

        case PropertyType.Int16:
            value = StreamHelper.pmk(stream, buffer);
            // Elements of a 16-bit vector are packed at 2 bytes; a single value has 2 padding bytes.
            if (propertyType != (PropertyType.Vector | PropertyType.Int16))
                stream.Position += 2;
            break;

        // A variant carries its own type tag ahead of its value, so the budget passed down shrinks
        // by 4.
        case PropertyType.Object:
            value = ReadVariant(stream, size - 4);
            break;

        case PropertyType.Blob:
            value = ReadBlob(stream, buffer);
            break;

        case PropertyType.ClipboardData:
            value = ReadClipboardData(stream, buffer);
            break;

        case PropertyType.Bool:
            value = StreamHelper.pml(stream, buffer) != 0;
            break;

        case PropertyType.Int:
            value = StreamHelper.pml(stream, buffer);
            break;

        case PropertyType.Int32:
            value = StreamHelper.pml(stream, buffer);
            break;

        case PropertyType.Double:
            value = StreamHelper.pmm(stream, buffer);
            break;

        default:
            if (type == PropertyType.String)
            {
                value = StreamHelper.pmm(stream, size - 4);
            }
            else
            {
                throw new NotImplementedException();
            }
            break;
        }

        return value;
    }

    /// <summary>
    /// The stored 64-bit value plus the constant gives DateTime ticks; WriteValue subtracts the
    /// same constant so the two conversions match.
    /// </summary>
    private object ReadDateTime(Stream stream, byte[] buffer)
    {
        stream.Read(buffer, 0, 8);
        long ticks = BitConverter.ToInt64(buffer, 0) + 504911232000000000;
        DateTime dateTime = new DateTime(ticks);
        // Values under other ids are converted to local time here and back to UTC when written.
        if (((IPropertyData)this).Id != EditingTimeId)
            dateTime = dateTime.ToLocalTime();

        return dateTime;
    }

    /// <summary>
    /// The length prefix is checked against the remaining stream so a bad length cannot force a
    /// huge allocation, and a short read also throws.
    /// </summary>
    private object ReadBlob(Stream stream, byte[] buffer)
    {
        int length = StreamHelper.pml(stream, buffer);
        if (length < 0 || length > stream.Length - stream.Position)
        {
            throw new Exception();
        }

        byte[] data = new byte[length];

        if (stream.Read(data, 0, length) != length)
        {
            throw new Exception();
        }

        return data;
    }

    private object ReadClipboardData(Stream stream, byte[] buffer)
    {
        ClipboardData clipboardData = new ClipboardData();
        clipboardData.Parse(stream);
        return clipboardData;
    }

    /// <summary>
    /// Reads the inner type tag and recurses into ReadValue with that tag. The propertyType field
    /// is left unchanged, so an inner Int16 still skips its padding.
    /// </summary>
    private object ReadVariant(Stream stream, int size)
    {
        byte[] buffer = new byte[4];
        PropertyType type = (PropertyType)StreamHelper.pml(stream, buffer);
        return ReadValue(type, stream, size - 4);
    }

    /// <summary>
    /// Only string, bool, int and double can be written as variants; anything else throws. The
    /// returned size is the value's size plus 4 for the tag written before it.
    /// </summary>
    private int WriteVariant(Stream stream, object value)
    {
        PropertyType type = default(PropertyType);

        if (value is string)
        {
            type = PropertyType.String;
        }
        else if (value is bool)
        {
            type = PropertyType.Bool;
        }
        else if (value is int)
        {
            type = PropertyType.Int32;
        }
        else if (value is double)
        {
            type = PropertyType.Double;
        }
        else
        {
            throw new NotImplementedException();
        }

        StreamHelper.pmk(stream, (int)type);
        return WriteValue(stream, value, type) + 4;
    }

    /// <summary>
    /// The returned size starts with whatever the type-tag write reports and grows with the value
    /// written after it.
    /// </summary>
    public int Serialize(Stream stream)
    {
        int size = StreamHelper.pmk(stream, (int)propertyType);

        // Vector is tested before the dictionary id, so a vector stored under id 0 is still
        // written as a vector.
        if ((propertyType & PropertyType.Vector) == PropertyType.Vector)
        {
            size += WriteVector(stream, (IList)propertyValue);
        }
        else if (((IPropertyData)this).Id != DictionaryId)
        {
            size += WriteValue(stream, propertyValue, propertyType);
        }
        else
        {
            // The dictionary has no type tag: the stream steps back over the 4 bytes just written
            // so the entry count overwrites them, and size restarts from the dictionary alone.
            stream.Position -= 4;
            size = WriteDictionary(stream, (Dictionary<int, string>)propertyValue);
        }

        // Every type except AsciiString passes its size by reference to StreamHelper.pmm, and the
        // value left there is what the method returns.
        if (propertyType != PropertyType.AsciiString)
        {
            StreamHelper.pmm(stream, ref size);
        }

        return size;
    }

    /// <summary>
    /// Writes the entry count, then each key followed by its string, adding every reported size;
    /// entries follow the dictionary's enumeration order.
    /// </summary>
    private int WriteDictionary(Stream stream, Dictionary<int, string> dictionary)
    {
        int size = 0;
        int count = dictionary.Count;

        size += StreamHelper.pmk(stream, count);
        foreach (KeyValuePair<int, string> entry in dictionary)
        {
            size += StreamHelper.pmk(stream, entry.Key);
            size += StreamHelper.pmm(stream, entry.Value, false);
        }

        return size;
    }

    /// <summary>
    /// The count takes 4 of the returned bytes; each element is written with the vector's element
    /// type, matching ReadVector.
    /// </summary>
    private int WriteVector(Stream stream, IList items)
    {
        int count = items.Count;

        StreamHelper.pmk(stream, count);
        int size = 4;
        PropertyType itemType = propertyType & ~PropertyType.Vector;
        for (int i = 0; i < count; i++)
        {
            size += WriteValue(stream, items[i], itemType);
        }

        return size;
    }

    /// <summary>
    /// The value must already match the CLR type each case casts to (for example, UInt32 needs a
    /// boxed uint), or the cast throws InvalidCastException.
    /// </summary>
    private int WriteValue(Stream stream, object value, PropertyType type)
    {
        int size = 0;
        PropertyType valueType = type;

        switch (valueType)
        {
        case PropertyType.Empty:
        case PropertyType.Null:
            break;

        case PropertyType.UInt32:
            size += StreamHelper.pmk(stream, (int)(UInt32)value);
            break;

        // The time is converted back to UTC before the constant is subtracted, undoing
        // ReadDateTime's local conversion.
        case PropertyType.DateTime:
            DateTime dateTime = (DateTime)value;
            if (((IPropertyData)this).Id != EditingTimeId)
            {
                dateTime = dateTime.ToUniversalTime();
            }
            // Eight bytes are written here, so size grows by 8.
            UInt64 fileTime = (UInt64)(dateTime.Ticks - 504911232000000000);
            byte[] bytes = BitConverter.GetBytes(fileTime);
            stream.Write(bytes, 0, bytes.Length);
            size += bytes.Length;
            break;

        case PropertyType.AsciiString:
            size += StreamHelper.pmm(stream, (string)value, false);
            break;

        case PropertyType.Int16:
            size += StreamHelper.pmm(stream, (short)value);
            break;

        case PropertyType.Object:
            size += WriteVariant(stream, value);
            break;

        case PropertyType.Blob:
            byte[] blob = (byte[])value;
            size += WriteBlob(stream, blob);
            break;

        case PropertyType.ClipboardData:
            ClipboardData clipboardData = (ClipboardData)value;
            size += WriteClipboardData(stream, clipboardData);
            break;

        case PropertyType.Bool:
            int flag = (bool)value ? 1 : 0;
            size = size + StreamHelper.pmk(stream, flag);
            break;

        case PropertyType.Int:
            size += StreamHelper.pmk(stream, (int)value);
            break;

        case PropertyType.Int32:
            size += StreamHelper.pmk(stream, (int)value);
            break;

        case PropertyType.Double:
            size += StreamHelper.pmm(stream, (double)value);
            break;

        default:
            if (valueType == PropertyType.String)
            {
                size += StreamHelper.pmm(stream, (string)value);
            }
            else
            {
                throw new NotImplementedException();
            }
            break;
        }

        return size;
    }

    private int WriteClipboardData(Stream stream, ClipboardData clipboardData)
    {
        return clipboardData.Serialize(stream);
    }

    /// <summary>
    /// Writes a length prefix and then the raw bytes, the layout ReadBlob expects.
    /// </summary>
    private int WriteBlob(Stream stream, byte[] data)
    {
        int size = 0;
        int length = data.Length;

        size += StreamHelper.pmk(stream, length);
        stream.Write(data, 0, length);
        size += length;
        return size;
    }

    /// <summary>
    /// Listed types set both value and type and return true. Any other tag, ClipboardData among
    /// them, returns false and leaves the item unchanged.
    /// </summary>
    public bool SetValue(object value, PropertyType type)
    {
        bool result = false;

        switch (type)
        {
        case PropertyType.Empty:
        case PropertyType.Null:
        case PropertyType.Int16:
        case PropertyType.Int:
        case PropertyType.Int32:
        case PropertyType.UInt32:
        case PropertyType.Double:
        case PropertyType.Bool:
        case PropertyType.DateTime:
        case PropertyType.Object:
        case PropertyType.Blob:
        case PropertyType.AsciiString:
        case PropertyType.String:
        case PropertyType.Vector:
        case PropertyType.ObjectArray:
        case PropertyType.AsciiStringArray:
        case PropertyType.StringArray:
            SetRawValue(value);
            SetType((VarEnum)type);
            result = true;
            break;
        }

        return result;
    }

    object IPropertyData.Value { get { return propertyValue; } }
    public void SetRawValue(object value) { propertyValue = value; }
    VarEnum IPropertyData.Type { get { return (VarEnum)propertyType; } }
    public void SetType(VarEnum type) { propertyType = (PropertyType)type; }

    string IPropertyData.Name { get { return name; } }
    public void SetName(string value) { name = value; }
    #endregion

    /// <summary>
    /// Orders items by ascending id: ids 5 and 3 give 2, so the first sorts after the second.
    /// Passing an object that is not a PropertyItem throws InvalidCastException.
    /// </summary>
    public int CompareTo(object obj)
    {
        PropertyItem other = (PropertyItem)obj;
        return ((IPropertyData)this).Id - ((IPropertyData)other).Id;
    }


}
