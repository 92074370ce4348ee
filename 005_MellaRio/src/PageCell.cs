/// <summary>
/// Keeps one row's cells in a single growable byte buffer: a 10-byte header (a length word, the row
/// id at byte 4 and a 16-bit ItemCount at byte 8) followed by variable-length fields in ascending
/// column order. Each field begins with a tag byte whose low three bits give the type (1 number, 2
/// string, 3 error, 4 boolean). Bit 8 marks an explicit 2-byte column index; otherwise the column
/// is the previous field's column plus one. The high nibble holds an error code or the boolean true
/// bit. Readers walk the fields from offset 10 up to TotalLength with ReadLength, carrying the
/// running column index; writers use FindSlot or append with WriteField, then ResizeBuffer shifts
/// the tail and rewrites the length word before the new bytes are filled in.
/// </summary>
internal class PageCell
{
    /// <summary>
    /// Equals the tag bit the code tests with the literal 8 to mark an explicit column index.
    /// </summary>
    internal const byte KeyFlag = 8;
    /// <summary>
    /// Equals the literal 7 the code uses to take the type code from a tag byte.
    /// </summary>
    internal const byte TypeMask = 7;
    /// <summary>
    /// Equals the initial buffer size set by the constructor and the floor below which ResizeBuffer
    /// never shrinks.
    /// </summary>
    internal const byte CellSize = 80;
    /// <summary>
    /// Equals the header size 10, which is where every field scan starts.
    /// </summary>
    internal const byte InlineLimit = 10;
    /// <summary>
    /// Equals the initial length word written by the constructor, giving TotalLength 6 + 4 = 10 for
    /// an empty row.
    /// </summary>
    internal const int CellTag = 6;
    internal byte[] Data;

    /// <summary>
    /// Allocates a fresh array so the two cells never share one buffer and later edits to either
    /// stay separate.
    /// </summary>
    internal void CopyFrom(PageCell other)
    {
        Data = new byte[other.Data.Length];
        System.Array.Copy(other.Data, Data, Data.Length);
    }

    /// <summary>
    /// Starts an empty row in an 80-byte buffer with length word 6 (TotalLength 10), the row id at
    /// bytes 4 to 7 and ItemCount 0.
    /// </summary>
    internal PageCell(int rowId)
    {
        Data = new byte[80];
        Data[0] = 6;
        System.Array.Copy(System.BitConverter.GetBytes(rowId), 0, Data, 4, 4);
    }

    internal int RowId
    {
        get { return System.BitConverter.ToInt32(Data, 4); }
    }

    /// <summary>
    /// Writers keep this at the highest column stored; it is read back as an unsigned 16-bit value
    /// from bytes 8 and 9.
    /// </summary>
    internal int ItemCount
    {
        get { return System.BitConverter.ToUInt16(Data, 8); }
        set { System.Array.Copy(System.BitConverter.GetBytes(value), 0, Data, 8, 2); }
    }

    /// <summary>
    /// Increments the little-endian 16-bit count byte by byte with a manual carry, e.g. 0x00FF
    /// becomes 0x0100.
    /// </summary>
    private void IncrementItemCount()
    {
        if (Data[8] == 255)
        {
            Data[8] = 0;
            Data[9]++;
            return;
        }
        Data[8]++;
    }

    /// <summary>
    /// The stored word excludes its own 4 bytes, so a stored 6 reads as 10; the setter subtracts 4
    /// again.
    /// </summary>
    internal int TotalLength
    {
        get { return System.BitConverter.ToInt32(Data, 0) + 4; }
        set { System.Array.Copy(System.BitConverter.GetBytes(value - 4), 0, Data, 0, 4); }
    }

    /// <summary>
    /// True once any field follows the 10-byte header.
    /// </summary>
    internal bool IsLarge
    {
        get { return TotalLength > 10; }
    }

    /// <summary>
    /// Returns the column of the first field when it carries an explicit index; an implicit first
    /// field or an empty row gives 0.
    /// </summary>
    internal int ReadPayloadShort()
    {
        if (!IsLarge)
        {
            return 0;
        }
        int offset = 10;
        if ((Data[offset] & 8) == 0)
        {
            return 0;
        }
        return System.BitConverter.ToInt16(Data, offset + 1);
    }

    /// <summary>
    /// Takes the previous field's column and derives this field's column from it: an explicit index
    /// replaces it, otherwise it grows by one.
    /// </summary>
    internal Cell3 ParseRecord(int index, int offset)
    {
        if ((Data[offset] & 8) != 0)
        {
            index = System.BitConverter.ToUInt16(Data, offset + 1);
        }
        else
        {
            index++;
        }
        return ParseRecordFields(index, offset);
    }

    /// <summary>
    /// Skips the tag and any 2-byte index, then decodes by type; strings go through StringCodec,
    /// and blank or unknown codes return null.
    /// </summary>
    internal object ReadValue(int index, int offset)
    {
        int position = 1;
        if ((Data[offset] & 8) != 0)
        {
            position += 2;
        }
        object value = null;
        switch (Data[offset] & 7)
        {
            case 1:
                value = System.BitConverter.ToDouble(Data, offset + position);
                break;
            case 2:
                value = StringCodec.ReadLengthPrefixedString(Data, offset + position);
                break;
            case 3:
                value = FromNibble((byte)((Data[offset] & 240) >> 4));
                break;
            case 4:
                value = !((Data[offset] & 240) == 0);
                break;
        }
        return value;
    }

    /// <summary>
    /// Strings are stored as a 2-byte character count, a flag byte and the text; a nonzero flag
    /// means two bytes per character, zero means one byte per character.
    /// </summary>
    internal Cell3 ParseRecordFields(int index, int offset)
    {
        int position = 1;
        if ((Data[offset] & 8) != 0)
        {
            position += 2;
        }
        object value = null;
        switch (Data[offset] & 7)
        {
            case 1:
                value = System.BitConverter.ToDouble(Data, offset + position);
                break;
            case 2:
                int charCount = System.BitConverter.ToUInt16(Data, offset + position);
                if (charCount == 0)
                {
                    value = "";
                }
                else if (Data[offset + position + 2] != 0)
                {
                    value = System.Text.Encoding.Unicode.GetString(Data, offset + position + 3, charCount * 2);
                }
                else
                {
                    // Widens each single stored byte into the low byte of a UTF-16 unit with a
                    // zero high byte, e.g. 3 bytes become 6 before decoding.
                    byte[] chars = new byte[charCount * 2];
                    offset = offset + position + 3;
                    for (int i = 0; i < charCount; i++)
                    {
                        chars[i * 2] = Data[offset + i];
                    }
                    value = System.Text.Encoding.Unicode.GetString(chars, 0, charCount * 2);
                }
                break;
            case 3:
                value = FromNibble((byte)((Data[offset] & 240) >> 4));
                break;
            case 4:
                value = !((Data[offset] & 240) == 0);
                break;
        }
        return new Cell3(index, value);
    }

    /// <summary>
    /// Scans fields in order and returns true with the field's offset on an exact match; otherwise
    /// offset is where a field for this column would go.
    /// </summary>
    internal bool FindSlot(int index, out int offset, out bool implicitIndex)
    {
        int position = 10;
        int end = TotalLength;
        int size = 0;
        int current = -1;
        int previous = -1;
        offset = end;
        implicitIndex = false;
        while (position < end)
        {
            size = ReadLength(position, ref current);
            if (current == index)
            {
                offset = position;
                // On a hit, implicitIndex reports whether the existing field stores its column
                // implicitly.
                implicitIndex = (Data[position] & 8) == 0;
                return true;
            }
            if (current > index)
            {
                offset = position;
                // Stopping before a higher column, implicitIndex compares that higher column with
                // the one before it.
                implicitIndex = current - previous == 1;
                return false;
            }
            previous = current;
            position += size;
        }
        // Past the end, offset stays at TotalLength; e.g. with columns 0 to 2 stored, index 3
        // gives true and index 5 gives false, so an explicit index is written.
        implicitIndex = index - previous == 1;
        return false;
    }

    /// <summary>
    /// Decodes every field, in storage order, into a Cell3 carrying its column and value.
    /// </summary>
    internal System.Collections.ArrayList CollectRecords()
    {
        int position = 10;
        int end = TotalLength;
        int size = 0;
        int index = -1;
        System.Collections.ArrayList records = new System.Collections.ArrayList();
        while (position < end)
        {
            size = ReadLength(position, ref index);
            records.Add(ParseRecordFields(index, position));
            position += size;
        }
        return records;
    }

    /// <summary>
    /// Slot i holds column first + i; columns with no field or a non-number value stay 0. E.g.
    /// first 2 and last 4 give three slots, and column 3 lands in slot 1.
    /// </summary>
    internal double[] ReadDoubles(int first, int last)
    {
        double[] result = new double[last - first + 1];
        int position = 10;
        int end = TotalLength;
        int size = 0;
        int index = -1;
        while (position < end)
        {
            size = ReadLength(position, ref index);
            // Columns ascend, so the scan can stop at the first one past the range.
            if (index > last)
            {
                break;
            }
            if (index >= first)
            {
                object value = ReadValue(index, position);
                if (value is double)
                {
                    result[index - first] = (double)value;
                }
            }
            position += size;
        }
        return result;
    }

    /// <summary>
    /// Same walk as ReadDoubles, but missing columns stay null and values of any type are kept.
    /// </summary>
    internal object[] ReadObjects(int first, int last)
    {
        object[] result = new object[last - first + 1];
        int position = 10;
        int end = TotalLength;
        int size = 0;
        int index = -1;
        while (position < end)
        {
            size = ReadLength(position, ref index);
            if (index > last)
            {
                break;
            }
            if (index >= first)
            {
                result[index - first] = ReadValue(index, position);
            }
            position += size;
        }
        return result;
    }

    /// <summary>
    /// Returns null when no field exists for the column.
    /// </summary>
    internal object ReadObjectAt(int index)
    {
        int offset;
        bool implicitIndex;
        if (FindSlot(index, out offset, out implicitIndex))
        {
            return ParseRecordFields(index, offset).Value;
        }
        return null;
    }

    /// <summary>
    /// Booleans and any other types fall through to Blank here.
    /// </summary>
    private CellValueType GetValueType(object value)
    {
        if (value == null)
        {
            return CellValueType.Blank;
        }
        if (value is ErrorValue)
        {
            return CellValueType.Error;
        }
        System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
        if (typeCode == System.TypeCode.Double)
        {
            return CellValueType.Number;
        }
        if (typeCode == System.TypeCode.String)
        {
            return CellValueType.String;
        }
        return CellValueType.Blank;
    }

    /// <summary>
    /// On null it returns the boxed Blank enum; WriteValue reads no value bytes for Blank, so only
    /// the type matters there.
    /// </summary>
    private object NormalizeValue(object value, out CellValueType type)
    {
        type = CellValueType.Blank;
        if (value == null)
        {
            return type;
        }
        if (value is ErrorValue)
        {
            type = CellValueType.Error;
            return value;
        }
        System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
        if (typeCode == System.TypeCode.Boolean)
        {
            type = CellValueType.Boolean;
            return value;
        }
        switch (typeCode)
        {
            case System.TypeCode.Double:
                type = CellValueType.Number;
                break;
            case System.TypeCode.DateTime:
                type = CellValueType.Number;
                // Dates are stored as numbers produced by DateConverter.ToSerial.
                value = DateConverter.ToSerial((System.DateTime)value, false);
                break;
            case System.TypeCode.String:
                type = CellValueType.String;
                bool isError = false;
                // A string that ErrorConverter recognizes as an error is stored as an error rather
                // than as text.
                ErrorValue error = ErrorConverter.Parse((string)value, out isError);
                if (isError)
                {
                    value = error;
                    type = CellValueType.Error;
                }
                break;
        }
        return value;
    }

    /// <summary>
    /// Updates a field in place or inserts it at the slot FindSlot reports, resizing the buffer by
    /// the size difference first.
    /// </summary>
    internal void WriteValue(int index, object value)
    {
        int offset;
        bool implicitIndex;
        int oldSize = 0;
        if (!FindSlot(index, out offset, out implicitIndex))
        {
            // On a miss past the last column, ItemCount is set to the target column.
            if (index > ItemCount)
            {
                ItemCount = index;
            }
        }
        else
        {
            // The old field's byte size is needed so ResizeBuffer can move the tail by exactly the
            // difference.
            oldSize = GetFieldSize(offset);
        }
        CellValueType type = CellValueType.Blank;
        value = NormalizeValue(value, out type);
        // E.g. a number with an explicit index takes 1 + 2 + 8 = 11 bytes; an implicit
        // three-character single-byte string takes 1 + 2 + 1 + 3 = 7.
        int newSize = GetValueSize(implicitIndex, type, value);
        ResizeBuffer(offset, oldSize, newSize);
        // Casting the type straight into the tag relies on CellValueType values matching the codes
        // the readers switch on.
        Data[offset] = (byte)type;
        int position = 1;
        if (!implicitIndex)
        {
            Data[offset] |= 8;
            System.Array.Copy(System.BitConverter.GetBytes(index), 0, Data, offset + position, 2);
            position += 2;
        }
        switch (type)
        {
            case CellValueType.Number:
                System.Array.Copy(System.BitConverter.GetBytes((double)value), 0, Data, offset + position, 8);
                return;
            case CellValueType.String:
                string text = (string)value;
                System.Array.Copy(System.BitConverter.GetBytes(text.Length), 0, Data, offset + position, 2);
                position += 2;
                byte[] bytes = NameValidator.GetCompressedBytes(text);
                if (bytes == null)
                {
                    // GetValueSize reserved only the 3 string header bytes in this case, so the
                    // flag byte stays as ResizeBuffer left it.
                    return;
                }
                // More bytes than characters means the text was stored at two bytes per character,
                // so the flag is set to 1.
                if (bytes.Length != text.Length)
                {
                    Data[offset + position] = 1;
                }
                else
                {
                    Data[offset + position] = 0;
                }
                System.Array.Copy(bytes, 0, Data, offset + position + 1, bytes.Length);
                return;
            case CellValueType.Error:
                // Masking with 15 keeps the type bits and the index flag while clearing any old
                // high-nibble code.
                Data[offset] &= 15;
                Data[offset] |= (byte)(ToNibble((ErrorValue)value) << 4);
                return;
            case CellValueType.Boolean:
                if (!(bool)value)
                {
                    // False is an empty high nibble; true sets bit 16.
                    Data[offset] &= 15;
                    return;
                }
                Data[offset] |= 16;
                return;
        }
    }

    /// <summary>
    /// Returns the byte size of the field at offset and advances the caller's running column the
    /// same way ParseRecord does; blank, error and boolean fields are 1 byte, or 3 with an explicit
    /// index.
    /// </summary>
    internal int ReadLength(int offset, ref int index)
    {
        int size = 1;
        if ((Data[offset] & 8) != 0)
        {
            index = System.BitConverter.ToInt16(Data, offset + size);
            size += 2;
        }
        else
        {
            index = index + 1;
        }
        switch (Data[offset] & 7)
        {
            case 1:
                size += 8;
                break;
            case 2:
                int length = System.BitConverter.ToUInt16(Data, offset + size);
                if (Data[offset + size + 2] == 1)
                {
                    length *= 2;
                }
                size += 3 + length;
                break;
        }
        return size;
    }

    /// <summary>
    /// Same size rule as ReadLength without touching a running column.
    /// </summary>
    internal int GetFieldSize(int offset)
    {
        int size = 1;
        if ((Data[offset] & 8) != 0)
        {
            size += 2;
        }
        switch (Data[offset] & 7)
        {
            case 1:
                size += 8;
                break;
            case 2:
                int length = System.BitConverter.ToUInt16(Data, offset + size);
                if (Data[offset + size + 2] == 1)
                {
                    length *= 2;
                }
                size += 3 + length;
                break;
        }
        return size;
    }

    /// <summary>
    /// Calls GetCompressedBytes exactly as WriteValue does, so the reserved size matches the bytes
    /// written later.
    /// </summary>
    internal int GetValueSize(bool implicitIndex, CellValueType type, object value)
    {
        int size = 1;
        if (!implicitIndex)
        {
            size += 2;
        }
        switch (type)
        {
            case CellValueType.Number:
                size += 8;
                break;
            case CellValueType.String:
                byte[] bytes = NameValidator.GetCompressedBytes((string)value);
                size += 3;
                if (bytes != null)
                {
                    size += bytes.Length;
                }
                break;
        }
        return size;
    }

    /// <summary>
    /// Appends one field at the end from raw bytes laid out like the string, number, error or
    /// boolean payloads here; previousIndex decides whether the column can be implicit.
    /// </summary>
    internal void WriteField(int previousIndex, int index, CellValueType type, byte[] source, int sourceOffset)
    {
        int size = 1;
        if (index - previousIndex != 1)
        {
            size += 2;
        }
        switch (type)
        {
            case CellValueType.Number:
                size += 8;
                break;
            case CellValueType.String:
                int charCount = System.BitConverter.ToUInt16(source, sourceOffset);
                if (source[sourceOffset + 2] != 0)
                {
                    size += 3 + charCount + charCount;
                }
                else
                {
                    size += 3 + charCount;
                }
                break;
        }
        int offset = TotalLength;
        ResizeBuffer(offset, 0, size);
        Data[offset] = (byte)type;
        int position = 1;
        // An implicit field bumps ItemCount, except for column 0, which leaves the count at 0.
        if (index - previousIndex == 1)
        {
            if (index != 0)
            {
                IncrementItemCount();
            }
        }
        else
        {
            Data[offset] |= 8;
            System.Array.Copy(System.BitConverter.GetBytes(index), 0, Data, offset + position, 2);
            // An explicit field sets ItemCount to its column directly.
            ItemCount = index;
            position += 2;
        }
        switch (type)
        {
            case CellValueType.Number:
                System.Array.Copy(source, sourceOffset, Data, offset + position, 8);
                return;
            case CellValueType.String:
                int byteCount = System.BitConverter.ToUInt16(source, sourceOffset);
                if (source[sourceOffset + 2] != 0)
                {
                    byteCount = 3 + byteCount + byteCount;
                }
                else
                {
                    byteCount = 3 + byteCount;
                }
                // Copies the count, flag and character bytes unchanged, e.g. 5 wide characters
                // take 3 + 10 = 13 bytes.
                System.Array.Copy(source, sourceOffset, Data, offset + position, byteCount);
                return;
            case CellValueType.Error:
                // The source byte is an error code that is turned into an ErrorValue and then into
                // the 4-bit tag code.
                Data[offset] |= (byte)(ToNibble(ErrorConverter.FromCode(source[sourceOffset])) << 4);
                return;
            case CellValueType.Boolean:
                if (source[sourceOffset] != 1)
                {
                    return;
                }
                Data[offset] |= 16;
                return;
        }
    }

    /// <summary>
    /// Rewrites the length word, then opens or closes a gap at offset by shifting the tail. Bytes
    /// inside a new gap are left for the caller to fill.
    /// </summary>
    internal void ResizeBuffer(int offset, int oldSize, int newSize)
    {
        int delta = newSize - oldSize;
        if (delta == 0)
        {
            return;
        }
        int length = TotalLength;
        int required = length + delta;
        System.Array.Copy(System.BitConverter.GetBytes(required - 4), 0, Data, 0, 4);
        if (required <= Data.Length)
        {
            // Shrinks to half capacity when the content needs more than 80 bytes but under a third
            // of the buffer, e.g. 120 bytes in 400 gives a 200-byte buffer, which always still
            // fits.
            if (required > 80 && required < Data.Length / 3)
            {
                int capacity = Data.Length / 2;
                byte[] smaller = new byte[capacity];
                int tail = offset + oldSize;
                System.Array.Copy(Data, 0, smaller, 0, offset);
                if (tail < length)
                {
                    System.Array.Copy(Data, tail, smaller, offset + newSize, length - tail);
                }
                Data = smaller;
                return;
            }
            // Array.Copy handles the overlap within one array; after a shrink, stale bytes past
            // the new end are ignored because scans stop at TotalLength.
            System.Array.Copy(Data, offset + oldSize, Data, offset + newSize, length - (offset + oldSize));
            return;
        }
        // Grows to at least double capacity, e.g. 86 bytes needed in an 80-byte buffer gives 160.
        if (required < Data.Length * 2)
        {
            required = Data.Length * 2;
        }
        byte[] larger = new byte[required];
        int rest = offset + oldSize;
        System.Array.Copy(Data, 0, larger, 0, offset);
        if (rest < length)
        {
            System.Array.Copy(Data, rest, larger, offset + newSize, length - rest);
        }
        Data = larger;
    }

    /// <summary>
    /// Maps each error to the 4-bit code kept in the tag's high nibble; FromNibble is its inverse,
    /// and values it does not list map to 0.
    /// </summary>
    internal static byte ToNibble(ErrorValue error)
    {
        switch (error)
        {
            case ErrorValue.Div0:
                return 1;
            case ErrorValue.Unknown:
                return 8;
            case ErrorValue.NA:
                return 6;
            case ErrorValue.Name:
                return 4;
            case ErrorValue.Null:
                return 0;
            case ErrorValue.Num:
                return 5;
            case ErrorValue.Ref:
                return 3;
            case ErrorValue.GettingData:
                return 7;
            case ErrorValue.Value:
                return 2;
        }
        return 0;
    }

    /// <summary>
    /// Codes 9 to 15 and any other unlisted value decode as Unknown.
    /// </summary>
    internal static ErrorValue FromNibble(byte nibble)
    {
        switch (nibble)
        {
            case 0:
                return ErrorValue.Null;
            case 1:
                return ErrorValue.Div0;
            case 2:
                return ErrorValue.Value;
            case 3:
                return ErrorValue.Ref;
            case 4:
                return ErrorValue.Name;
            case 5:
                return ErrorValue.Num;
            case 6:
                return ErrorValue.NA;
            case 7:
                return ErrorValue.GettingData;
            case 8:
                return ErrorValue.Unknown;
        }
        return ErrorValue.Unknown;
    }
}
