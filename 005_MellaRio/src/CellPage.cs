/// <summary>
/// Keeps one row's cells in a single growable byte buffer: a 10-byte header holds the content
/// length minus 4, the row id and a 16-bit entry count, followed by variable-length entries kept in
/// ascending index order. Each entry opens with a tag byte whose low three bits give the kind and
/// whose bit 8 says a 2-byte explicit index follows; without it the index is the previous entry's
/// plus one, so every walker starts at offset 10 with a running index of -1 and steps with
/// MeasureField. WriteValue finds a slot with TryFindNext and shifts the tail through ResizeBuffer,
/// while WriteEntry only appends.
/// </summary>
internal class CellPage
{
	/// <summary>
	/// Tag bit meaning a 2-byte explicit index follows the tag; the methods below test the literal
	/// 8.
	/// </summary>
	internal const byte FlagBit = 8;

	/// <summary>
	/// Low tag bits holding the value kind: 1 double, 2 string, 3 error code in the high nibble, 4
	/// boolean in the high nibble.
	/// </summary>
	internal const byte TypeMask = 7;

	/// <summary>
	/// Initial buffer size, and the floor below which ResizeBuffer never shrinks.
	/// </summary>
	internal const byte PageSize = 80;

	/// <summary>
	/// Header size; entries start at this offset, and a Length above it means at least one entry
	/// exists.
	/// </summary>
	internal const byte SmallLimit = 10;

	/// <summary>
	/// Stored length of an empty page: 6 plus the 4 uncounted bytes gives the 10-byte header.
	/// </summary>
	internal const int HeaderTag = 6;

	/// <summary>
	/// Page buffer; its capacity can exceed Length, and bytes past Length are slack.
	/// </summary>
	internal byte[] Data;

	internal void CopyFrom(CellPage source)
	{
		// Copies the whole array, slack included, so the two pages share no buffer afterwards.
		Data = new byte[source.Data.Length];
		System.Array.Copy(source.Data, Data, Data.Length);
	}

	internal CellPage(int rowId)
	{
		Data = new byte[80];
		Data[0] = 6;
		System.Array.Copy(System.BitConverter.GetBytes(rowId), 0, Data, 4, 4);
	}

	internal int RowId
	{
		get
		{
			return System.BitConverter.ToInt32(Data, 4);
		}
	}

	internal int EntryCount
	{
		get
		{
			return System.BitConverter.ToUInt16(Data, 8);
		}
		set
		{
			System.Array.Copy(System.BitConverter.GetBytes(value), 0, Data, 8, 2);
		}
	}

	/// <summary>
	/// Adds one to the little-endian count in bytes 8–9 by hand, carrying into byte 9 when byte 8
	/// wraps from 255 to 0.
	/// </summary>
	private void IncrementEntryCount()
	{
		if (Data[8] == byte.MaxValue)
		{
			Data[8] = 0;
			Data[9]++;
		}
		else
		{
			Data[8]++;
		}
	}

	/// <summary>
	/// The first four bytes store the length minus 4, so the empty page's stored 6 reads as 10.
	/// </summary>
	internal int Length
	{
		get
		{
			return System.BitConverter.ToInt32(Data, 0) + 4;
		}
		set
		{
			System.Array.Copy(System.BitConverter.GetBytes(value - 4), 0, Data, 0, 4);
		}
	}

	internal bool IsLarge
	{
		get
		{
			return Length > 10;
		}
	}

	/// <summary>
	/// Returns the first entry's explicit index, or 0 when the page is empty or the first entry is
	/// implicit; an implicit first entry is index 0, because walks start from -1.
	/// </summary>
	internal int ReadLeadingInt16
	{
		get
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
	}

	/// <summary>
	/// The index argument is the previous entry's index; an implicit entry takes that plus one.
	/// </summary>
	internal Cell3 FindCell(int index, int offset)
	{
		if ((Data[offset] & 8) != 0)
		{
			index = System.BitConverter.ToUInt16(Data, offset + 1);
		}
		else
		{
			index++;
		}
		return ReadCell(index, offset);
	}

	/// <summary>
	/// Unlike ReadCell, strings are decoded by StringHelper instead of by the inline narrow/wide
	/// branch.
	/// </summary>
	internal object ReadValue(int index, int offset)
	{
		object result = null;
		int position = 1;
		if ((Data[offset] & 8) != 0)
		{
			position += 2;
		}
		switch (Data[offset] & 7)
		{
		case 1:
			result = System.BitConverter.ToDouble(Data, offset + position);
			break;
		case 2:
			result = StringHelper.ᜀ(Data, offset + position);
			break;
		case 3:
			result = DecodeKindCode((byte)((Data[offset] & 0xF0) >> 4));
			break;
		case 4:
			result = (Data[offset] & 0xF0) != 0;
			break;
		}
		return result;
	}

	internal Cell3 ReadCell(int index, int offset)
	{
		object value = null;
		int position = 1;
		if ((Data[offset] & 8) != 0)
		{
			position += 2;
		}
		switch (Data[offset] & 7)
		{
		case 1:
			value = System.BitConverter.ToDouble(Data, offset + position);
			break;
		case 2:
		{
			int charCount = System.BitConverter.ToUInt16(Data, offset + position);
			if (charCount == 0)
			{
				value = "";
			}
			else if (Data[offset + position + 2] != 0)
			{
				// A nonzero flag byte means UTF-16 text at two bytes per character.
				value = System.Text.Encoding.Unicode.GetString(Data, offset + position + 3, charCount * 2);
			}
			else
			{
				// A zero flag means one byte per character; each byte becomes the low byte of a
				// UTF-16 unit and the high byte stays 0.
				byte[] buffer = new byte[charCount * 2];
				int start = offset + position + 3;
				for (int i = 0; i < charCount; i++)
				{
					buffer[i * 2] = Data[start + i];
				}
				value = System.Text.Encoding.Unicode.GetString(buffer, 0, charCount * 2);
			}
			break;
		}
		case 3:
			value = DecodeKindCode((byte)((Data[offset] & 0xF0) >> 4));
			break;
		case 4:
			value = (Data[offset] & 0xF0) != 0;
			break;
		}
		return new Cell3(index, value);
	}

	/// <summary>
	/// Returns true with the entry's offset when index exists; otherwise offset is where it would
	/// be inserted, and implicitIndex says whether it can go without an explicit index. Example:
	/// entries 0, 1, 2 and index 3 run off the end, so offset is Length and 3 − 2 = 1 makes it
	/// implicit.
	/// </summary>
	internal bool TryFindNext(int index, out int offset, out bool implicitIndex)
	{
		int position = 10;
		int length = Length;
		int size = 0;
		int current = -1;
		int previous = -1;
		offset = length;
		implicitIndex = false;
		while (position < length)
		{
			size = MeasureField(position, ref current);
			if (current == index)
			{
				offset = position;
				implicitIndex = (Data[position] & 8) == 0;
				return true;
			}
			// Passed the target: offset points at the first larger entry, and the flag comes from
			// the gap between that entry and the one before it.
			if (current > index)
			{
				offset = position;
				implicitIndex = current - previous == 1;
				return false;
			}
			previous = current;
			position += size;
		}
		implicitIndex = index - previous == 1;
		return false;
	}

	internal System.Collections.ArrayList ReadAllCells()
	{
		int position = 10;
		int length = Length;
		int size = 0;
		int index = -1;
		System.Collections.ArrayList cells = new System.Collections.ArrayList();
		while (position < length)
		{
			size = MeasureField(position, ref index);
			cells.Add(ReadCell(index, position));
			position += size;
		}
		return cells;
	}

	/// <summary>
	/// Returns last − first + 1 slots; indices with no entry, or holding a non-double, stay 0.
	/// Example: first 2, last 4 gives three slots, and index 3 fills slot 1.
	/// </summary>
	internal double[] ReadDoubles(int first, int last)
	{
		double[] values = new double[last - first + 1];
		int position = 10;
		int length = Length;
		int size = 0;
		int index = -1;
		while (position < length)
		{
			size = MeasureField(position, ref index);
			// Entries are in ascending order, so nothing past last can follow.
			if (index > last)
			{
				break;
			}
			if (index >= first)
			{
				object value = ReadValue(index, position);
				if (value is double)
				{
					values[index - first] = (double)value;
				}
			}
			position += size;
		}
		return values;
	}

	/// <summary>
	/// Same walk as ReadDoubles; missing indices stay null.
	/// </summary>
	internal object[] ReadObjects(int first, int last)
	{
		object[] values = new object[last - first + 1];
		int position = 10;
		int length = Length;
		int size = 0;
		int index = -1;
		while (position < length)
		{
			size = MeasureField(position, ref index);
			if (index > last)
			{
				break;
			}
			if (index >= first)
			{
				values[index - first] = ReadValue(index, position);
			}
			position += size;
		}
		return values;
	}

	internal object GetValueAt(int index)
	{
		int offset;
		bool implicitIndex;
		if (TryFindNext(index, out offset, out implicitIndex))
		{
			return ReadCell(index, offset).ixi;
		}
		return null;
	}

	/// <summary>
	/// Booleans and DateTimes fall through to the same kind as null.
	/// </summary>
	private CellValueType GetValueKind(object value)
	{
		if (value == null)
		{
			return CellValueType.ᜀ;
		}
		if (value is ErrorValue)
		{
			return CellValueType.ᜃ;
		}
		System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
		if (typeCode == System.TypeCode.Double)
		{
			return CellValueType.ᜁ;
		}
		if (typeCode == System.TypeCode.String)
		{
			return CellValueType.ᜂ;
		}
		return CellValueType.ᜀ;
	}

	/// <summary>
	/// DateTimes are stored as doubles via DateConverter, and strings that ErrorCodeText recognizes
	/// become error values; other types keep the null kind.
	/// </summary>
	private object NormalizeValue(object value, out CellValueType kind)
	{
		kind = CellValueType.ᜀ;
		if (value == null)
		{
			return value;
		}
		if (value is ErrorValue)
		{
			kind = CellValueType.ᜃ;
			return value;
		}
		switch (System.Type.GetTypeCode(value.GetType()))
		{
		case System.TypeCode.Boolean:
			kind = CellValueType.ᜄ;
			break;
		case System.TypeCode.Double:
			kind = CellValueType.ᜁ;
			break;
		case System.TypeCode.DateTime:
			kind = CellValueType.ᜁ;
			value = DateConverter.ᜀ((System.DateTime)value, false);
			break;
		case System.TypeCode.String:
		{
			kind = CellValueType.ᜂ;
			bool isError = false;
			ErrorValue error = ErrorCodeText.ᜁ((string)value, out isError);
			if (isError)
			{
				value = error;
				kind = CellValueType.ᜃ;
			}
			break;
		}
		}
		return value;
	}

	internal void WriteValue(int index, object value)
	{
		int offset;
		bool implicitIndex;
		int oldSize = 0;
		// A hit replaces the entry in place, so its old size is what ResizeBuffer must remove.
		if (TryFindNext(index, out offset, out implicitIndex))
		{
			oldSize = MeasureEntry(offset);
		}
		else
		{
			// On a miss past the last column the counter takes the index being written.
			if (index > EntryCount)
			{
				EntryCount = index;
			}
		}
		CellValueType kind = CellValueType.ᜀ;
		value = NormalizeValue(value, out kind);
		// On a hit implicitIndex reflects the existing entry, so the rewritten entry keeps its
		// explicit or implicit form.
		int newSize = MeasureValue(implicitIndex, kind, value);
		ResizeBuffer(offset, oldSize, newSize);
		Data[offset] = (byte)kind;
		int position = 1;
		if (!implicitIndex)
		{
			// Stores the low two bytes of index after the tag.
			Data[offset] |= 8;
			System.Array.Copy(System.BitConverter.GetBytes(index), 0, Data, offset + position, 2);
			position += 2;
		}
		switch (kind)
		{
		case CellValueType.ᜁ:
			System.Array.Copy(System.BitConverter.GetBytes((double)value), 0, Data, offset + position, 8);
			break;
		case CellValueType.ᜂ:
		{
			string text = (string)value;
			System.Array.Copy(System.BitConverter.GetBytes(text.Length), 0, Data, offset + position, 2);
			position += 2;
			byte[] bytes = TextHelper.ᜌ(text);
			if (bytes == null)
			{
				break;
			}
			Data[offset + position] = 0;
			// A byte count differing from the character count marks wide text, and
			// ReadCell/MeasureField then read two bytes per character.
			if (bytes.Length != text.Length)
			{
				Data[offset + position] = 1;
			}
			System.Array.Copy(bytes, 0, Data, offset + position + 1, bytes.Length);
			break;
		}
		case CellValueType.ᜃ:
			// Clears the high nibble before inserting the 4-bit error code.
			Data[offset] &= 15;
			Data[offset] |= (byte)(EncodeKindCode((ErrorValue)value) << 4);
			break;
		case CellValueType.ᜄ:
			if ((bool)value)
			{
				Data[offset] |= 16;
			}
			else
			{
				Data[offset] &= 15;
			}
			break;
		}
	}

	/// <summary>
	/// Returns the byte size of the entry at offset and advances the running index; error and
	/// boolean entries are the tag alone.
	/// </summary>
	internal int MeasureField(int offset, ref int index)
	{
		int size = 1;
		if ((Data[offset] & 8) == 0)
		{
			index = index + 1;
		}
		else
		{
			index = System.BitConverter.ToInt16(Data, offset + size);
			size += 2;
		}
		switch (Data[offset] & 7)
		{
		case 1:
			size += 8;
			break;
		case 2:
		{
			int byteCount = System.BitConverter.ToUInt16(Data, offset + size);
			// Only a flag equal to 1 doubles the byte count, whereas ReadCell treats any nonzero
			// flag as wide.
			if (Data[offset + size + 2] == 1)
			{
				byteCount *= 2;
			}
			size += 3 + byteCount;
			break;
		}
		}
		return size;
	}

	/// <summary>
	/// Same size rule as MeasureField without touching an index.
	/// </summary>
	internal int MeasureEntry(int offset)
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
		{
			int byteCount = System.BitConverter.ToUInt16(Data, offset + size);
			if (Data[offset + size + 2] == 1)
			{
				byteCount *= 2;
			}
			size += 3 + byteCount;
			break;
		}
		}
		return size;
	}

	/// <summary>
	/// Must give the same size WriteValue then writes, since ResizeBuffer opens exactly this many
	/// bytes.
	/// </summary>
	internal int MeasureValue(bool implicitIndex, CellValueType kind, object value)
	{
		int size = 1;
		if (!implicitIndex)
		{
			size += 2;
		}
		switch (kind)
		{
		case CellValueType.ᜁ:
			size += 8;
			break;
		case CellValueType.ᜂ:
		{
			byte[] bytes = TextHelper.ᜌ((string)value);
			size += 3;
			if (bytes != null)
			{
				size += bytes.Length;
			}
			break;
		}
		}
		return size;
	}

	/// <summary>
	/// Appends an entry whose payload is already serialized in source: 8 bytes for a double, count
	/// + flag + bytes for a string, one code byte for an error or boolean. Example: previousIndex
	/// 0, index 1 is implicit and bumps the count; previousIndex 1, index 5 stores 5 explicitly and
	/// sets the count to 5.
	/// </summary>
	internal void WriteEntry(int previousIndex, int index, CellValueType kind, byte[] source, int sourceOffset)
	{
		int size = 1;
		if (index - previousIndex != 1)
		{
			size += 2;
		}
		switch (kind)
		{
		case CellValueType.ᜁ:
			size += 8;
			break;
		case CellValueType.ᜂ:
		{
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
		}
		int offset = Length;
		ResizeBuffer(offset, 0, size);
		Data[offset] = (byte)kind;
		int position = 1;
		if (index - previousIndex == 1)
		{
			// The first implicit entry at index 0 leaves the count unchanged, so EntryCount tracks
			// the last index written.
			if (index != 0)
			{
				IncrementEntryCount();
			}
		}
		else
		{
			Data[offset] |= 8;
			System.Array.Copy(System.BitConverter.GetBytes(index), 0, Data, offset + position, 2);
			EntryCount = index;
			position += 2;
		}
		switch (kind)
		{
		case CellValueType.ᜁ:
			System.Array.Copy(source, sourceOffset, Data, offset + position, 8);
			break;
		case CellValueType.ᜂ:
		{
			int byteCount = System.BitConverter.ToUInt16(source, sourceOffset);
			if (source[sourceOffset + 2] != 0)
			{
				byteCount = 3 + byteCount + byteCount;
			}
			else
			{
				byteCount = 3 + byteCount;
			}
			System.Array.Copy(source, sourceOffset, Data, offset + position, byteCount);
			break;
		}
		case CellValueType.ᜃ:
			Data[offset] |= (byte)(EncodeKindCode(ErrorCodeText.ᜂ(source[sourceOffset])) << 4);
			break;
		case CellValueType.ᜄ:
			if (source[sourceOffset] == 1)
			{
				Data[offset] |= 16;
			}
			break;
		}
	}

	/// <summary>
	/// Updates the stored length, then moves everything after offset + oldSize to offset + newSize.
	/// Example: an 80-byte buffer with Length 78 gaining 11 bytes needs 89, which is under 160, so
	/// it doubles to 160.
	/// </summary>
	internal void ResizeBuffer(int offset, int oldSize, int newSize)
	{
		int delta = newSize - oldSize;
		if (delta == 0)
		{
			return;
		}
		int length = Length;
		int newLength = length + delta;
		System.Array.Copy(System.BitConverter.GetBytes(newLength - 4), 0, Data, 0, 4);
		if (newLength > Data.Length)
		{
			int capacity = newLength;
			// Doubling keeps repeated appends from reallocating every time.
			if (newLength < Data.Length * 2)
			{
				capacity = Data.Length * 2;
			}
			byte[] grown = new byte[capacity];
			int tail = offset + oldSize;
			System.Array.Copy(Data, 0, grown, 0, offset);
			if (tail < length)
			{
				System.Array.Copy(Data, tail, grown, offset + newSize, length - tail);
			}
			Data = grown;
			return;
		}
		// Halves the array once content falls below a third of capacity, e.g. 90 bytes in a
		// 300-byte array shrinks it to 150.
		if (newLength > 80 && newLength < Data.Length / 3)
		{
			byte[] shrunk = new byte[Data.Length / 2];
			int tail = offset + oldSize;
			System.Array.Copy(Data, 0, shrunk, 0, offset);
			if (tail < length)
			{
				System.Array.Copy(Data, tail, shrunk, offset + newSize, length - tail);
			}
			Data = shrunk;
			return;
		}
		// Array.Copy copies overlapping ranges within one array correctly, so the tail can move
		// either way in place.
		System.Array.Copy(Data, offset + oldSize, Data, offset + newSize, length - (offset + oldSize));
	}

	/// <summary>
	/// Maps each error value to a 4-bit code from 0 to 8 stored in the tag's high nibble;
	/// DecodeKindCode reverses the mapping.
	/// </summary>
	internal static byte EncodeKindCode(ErrorValue value)
	{
		switch (value)
		{
		case ErrorValue.ᜀ:
			return 1;
		case ErrorValue.ᜁ:
			return 8;
		case ErrorValue.ᜂ:
			return 6;
		case ErrorValue.ᜃ:
			return 4;
		case ErrorValue.ᜄ:
			return 0;
		case ErrorValue.ᜅ:
			return 5;
		case ErrorValue.ᜆ:
			return 3;
		case ErrorValue.ᜇ:
			return 7;
		case ErrorValue.ᜈ:
			return 2;
		default:
			return 0;
		}
	}

	internal static ErrorValue DecodeKindCode(byte code)
	{
		switch (code)
		{
		case 0:
			return ErrorValue.ᜄ;
		case 1:
			return ErrorValue.ᜀ;
		case 2:
			return ErrorValue.ᜈ;
		case 3:
			return ErrorValue.ᜆ;
		case 4:
			return ErrorValue.ᜃ;
		case 5:
			return ErrorValue.ᜅ;
		case 6:
			return ErrorValue.ᜂ;
		case 7:
			return ErrorValue.ᜇ;
		case 8:
			return ErrorValue.ᜁ;
		// Codes outside 0–8 decode to the same value as code 8.
		default:
			return ErrorValue.ᜁ;
		}
	}
}
