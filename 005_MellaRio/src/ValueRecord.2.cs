/// <summary>
/// Builds the byte payload hqu for a record whose type field hqv is set to 174 on construction,
/// from a single value. WriteValue takes the value and a kind from a ValueSource, while
/// WriteTypedValue takes them as arguments and also matches strings starting with '#' against a
/// lookup table. Both pick a layout from the value's runtime TypeCode: byte 0 holds a type marker,
/// byte 1 a kind code, and the data starts at byte 2. Numbers are stored as 8-byte doubles, and
/// strings are appended through BiffStringWriter.atys, growing the buffer by two bytes per
/// character plus four.
/// </summary>
internal class ValueRecord : RecordBase
{
	internal ValueRecord()
	{
		hqv = 174;
	}

	internal void WriteValue(ValueSource source)
	{
		System.TypeCode typeCode = default(System.TypeCode);
		int length, offset;
		byte kindByte;
		object value;
		string text;
		length = 10;
		offset = 0;
		kindByte = ByteEncoder2.babk(source.jyq());
		value = source.jyr();
		// A null value returns early, so unlike the other cases its kind byte at index 1 stays
		// zero.
		if (value == null)
		{
			hqu = new byte[length];
			return;
		}
		typeCode = System.Type.GetTypeCode(value.GetType());
		switch (typeCode)
		{
		case System.TypeCode.Int32:
			hqu = new byte[length];
			hqu[0] = 4;
			// Int32 is widened to double so it shares the Double layout; for example, 5 is stored
			// as 5.0 in bytes 2 to 9.
			System.Array.Copy(System.BitConverter.GetBytes((double)(int)value), 0, hqu, 2, 8);
			break;
		case System.TypeCode.Boolean:
			hqu = new byte[length];
			hqu[0] = 8;
			if ((bool)value)
			{
				hqu[2] = 1;
			}
			break;
		case System.TypeCode.Double:
			hqu = new byte[length];
			hqu[0] = 4;
			System.Array.Copy(System.BitConverter.GetBytes((double)value), 0, hqu, 2, 8);
			break;
		case System.TypeCode.String:
			text = (string)value;
			// For "ab" the buffer becomes 10 + 4 + 4 = 18 bytes, and the string is written from
			// offset 10.
			length += text.Length * 2 + 4;
			hqu = new byte[length];
			hqu[0] = 6;
			offset = 10;
			BiffStringWriter.atys(hqu, ref offset, text);
			break;
		default:
			hqu = new byte[length];
			break;
		}
		hqu[1] = kindByte;
	}

	internal void WriteTypedValue(CellContext context, ValueKind3 kind, bool flag, object value)
	{
		string text = default(string);
		System.TypeCode typeCode = default(System.TypeCode);
		int errorIndex = default(int);
		bool isError = false;
		int length, offset;
		length = 12;
		if (value == null)
		{
			hqu = new byte[length];
			// A null value gets markers only for these two kinds, and any other kind returns all
			// zeros.
			if (kind == ValueKind3.lapt)
			{
				hqu[0] = 12;
				hqu[1] = 2;
				return;
			}
			if (kind == ValueKind3.cwpf)
			{
				hqu[0] = 14;
				hqu[1] = 5;
			}
			return;
		}
		typeCode = System.Type.GetTypeCode(value.GetType());
		switch (typeCode)
		{
		case System.TypeCode.Int32:
			hqu = new byte[length];
			hqu[0] = 4;
			System.Array.Copy(System.BitConverter.GetBytes((double)(int)value), 0, hqu, 2, 8);
			break;
		case System.TypeCode.Boolean:
			hqu = new byte[length];
			hqu[0] = 0;
			if ((bool)value)
			{
				hqu[2] = 1;
			}
			break;
		case System.TypeCode.Double:
			hqu = new byte[length];
			hqu[0] = 4;
			System.Array.Copy(System.BitConverter.GetBytes((double)value), 0, hqu, 2, 8);
			break;
		case System.TypeCode.String:
			text = (string)value;
			if (text.Length != 0 && text[0] == '#')
			{
				// The table is built on first use and then shared through LookupTables.
				if (LookupTables.bauz == null)
				{
					LookupTables.bauz = new System.Collections.Generic.Dictionary<string, int>(7)
					{
						{ "", 0 },
						{ "", 1 },
						{ "", 2 },
						{ "", 3 },
						{ "", 4 },
						{ "", 5 },
						{ "", 6 }
					};
				}
				// A matching string is stored as a code in byte 2 instead of as text, with byte 0
				// left at zero.
				if (LookupTables.bauz.TryGetValue(text, out errorIndex))
				{
					isError = true;
					switch (errorIndex)
					{
					case 0:
						hqu = new byte[length];
						hqu[2] = 7;
						break;
					case 1:
						hqu = new byte[length];
						hqu[2] = 42;
						break;
					case 2:
						hqu = new byte[length];
						hqu[2] = 29;
						break;
					case 3:
						hqu = new byte[length];
						hqu[2] = 0;
						break;
					case 4:
						hqu = new byte[length];
						hqu[2] = 36;
						break;
					case 5:
						hqu = new byte[length];
						hqu[2] = 23;
						break;
					case 6:
						hqu = new byte[length];
						hqu[2] = 15;
						break;
					default:
						isError = false;
						break;
					}
				}
			}
			if (!isError)
			{
				// Non-matching strings, including ones that start with '#', are written as text:
				// for "ab" the length is 12 + 4 + 4 = 20, written from offset 4.
				length += 4 + text.Length * 2;
				hqu = new byte[length];
				hqu[0] = 6;
				if (flag)
				{
					hqu[2] = 1;
				}
				offset = 4;
				BiffStringWriter.atys(hqu, ref offset, text);
			}
			break;
		default:
			break;
		}
		// Byte 1 is set last, after the buffer has been allocated, and kinds not listed here leave
		// it at zero.
		switch (kind)
		{
		case ValueKind3.ape:
			hqu[1] = 3;
			return;
		case ValueKind3.late:
			hqu[1] = 4;
			return;
		case ValueKind3.lapt:
			hqu[1] = 2;
			return;
		case ValueKind3.laqi:
			hqu[1] = 1;
			return;
		case ValueKind3.cwpf:
			hqu[1] = 5;
			return;
		case ValueKind3.laqr:
			hqu[1] = 6;
			return;
		}
	}
}
