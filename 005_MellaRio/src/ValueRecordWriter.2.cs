/*
 * Encodes one value into the inherited hjb buffer: byte 0 holds a kind tag (4 number, 8 boolean, 6
 * string), byte 1 a type byte, and byte 2 onward a double or a boolean. WriteTypedValue uses a
 * 10-byte layout with strings appended at offset 10. WriteOperandValue uses 12 bytes, writes
 * strings from offset 4 and can turn some '#' strings into error codes.
 */
using System;
using System.Collections.Generic;

internal class ValueRecordWriter : MessageBase
{
	internal ValueRecordWriter()
	{
		hjc = 174;
	}

	internal void WriteTypedValue(ByteNode node)
	{
		int length = 10;
		int offset = 0;
		byte typeByte = TypeCodeMapper.azlq(node.joa());
		object obj = node.jnz();
		// A null value leaves every byte zero except the type byte set at the end.
		if (obj == null)
		{
			hjb = new byte[length];
		}
		else
		{
			TypeCode typeCode = Type.GetTypeCode(obj.GetType());
			switch (typeCode)
			{
			case TypeCode.Double:
				hjb = new byte[length];
				hjb[0] = 4;
				Array.Copy(BitConverter.GetBytes((double)obj), 0, hjb, 2, 8);
				break;
			case TypeCode.Int32:
				hjb = new byte[length];
				hjb[0] = 4;
				// Integers are widened to double, so 5 is stored as the eight bytes of 5.0.
				Array.Copy(BitConverter.GetBytes((double)(int)obj), 0, hjb, 2, 8);
				break;
			case TypeCode.Boolean:
				hjb = new byte[length];
				hjb[0] = 8;
				if ((bool)obj)
				{
					hjb[2] = 1;
				}
				break;
			case TypeCode.String:
			{
				string text = (string)obj;
				// Strings grow the buffer by 4 plus 2 per character, so "abc" needs 20 bytes.
				length += text.Length * 2 + 4;
				hjb = new byte[length];
				hjb[0] = 6;
				offset = 10;
				BinaryHelper.atjh(hjb, ref offset, text);
				break;
			}
			default:
				hjb = new byte[length];
				break;
			}
		}
		hjb[1] = typeByte;
	}

	internal void WriteOperandValue(OperandInfo operand, CellType2 cellType, bool flag, object value)
	{
		int length = 12;
		// With no value, only imc and ime get a preset tag and type byte; other types stay all
		// zero, and the return skips the type switch below.
		if (value == null)
		{
			hjb = new byte[length];
			if (cellType == CellType2.imc)
			{
				hjb[0] = 12;
				hjb[1] = 2;
			}
			else if (cellType == CellType2.ime)
			{
				hjb[0] = 14;
				hjb[1] = 5;
			}
			return;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		switch (typeCode)
		{
		case TypeCode.Double:
			hjb = new byte[length];
			hjb[0] = 4;
			Array.Copy(BitConverter.GetBytes((double)value), 0, hjb, 2, 8);
			break;
		case TypeCode.Int32:
			hjb = new byte[length];
			hjb[0] = 4;
			Array.Copy(BitConverter.GetBytes((double)(int)value), 0, hjb, 2, 8);
			break;
		case TypeCode.Boolean:
			hjb = new byte[length];
			hjb[0] = 8;
			if ((bool)value)
			{
				hjb[2] = 1;
			}
			break;
		case TypeCode.String:
		{
			string text = (string)value;
			bool isError = false;
			byte errorCode = 0;
			if (text.Length != 0 && text[0] == '#')
			{
				if (ElementIndexTable.bael == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
					dictionary.Add("", 0);
					dictionary.Add("", 1);
					dictionary.Add("", 2);
					dictionary.Add("", 3);
					dictionary.Add("", 4);
					dictionary.Add("", 5);
					dictionary.Add("", 6);
					ElementIndexTable.bael = dictionary;
				}
				int index;
				// A matched string becomes an error value: byte 0 stays 0 and byte 2 holds the
				// code chosen by the table index; unmatched text is encoded as an ordinary string.
				if (ElementIndexTable.bael.TryGetValue(text, out index))
				{
					isError = true;
					switch (index)
					{
					case 0:
						errorCode = 7;
						break;
					case 1:
						errorCode = 42;
						break;
					case 2:
						errorCode = 29;
						break;
					case 3:
						errorCode = 0;
						break;
					case 4:
						errorCode = 36;
						break;
					case 5:
						errorCode = 23;
						break;
					case 6:
						errorCode = 15;
						break;
					default:
						isError = false;
						break;
					}
				}
			}
			if (isError)
			{
				hjb = new byte[length];
				hjb[2] = errorCode;
			}
			else
			{
				// Text starts at offset 4, so "abc" makes a 22-byte buffer.
				length += 4 + text.Length * 2;
				hjb = new byte[length];
				hjb[0] = 6;
				if (flag)
				{
					hjb[2] = 1;
				}
				int offset = 4;
				BinaryHelper.atjh(hjb, ref offset, text);
			}
			break;
		}
		}
		// Any cellType outside these six leaves byte 1 at zero.
		switch (cellType)
		{
		case CellType2.ima:
			hjb[1] = 3;
			break;
		case CellType2.imb:
			hjb[1] = 1;
			break;
		case CellType2.imc:
			hjb[1] = 2;
			break;
		case CellType2.imd:
			hjb[1] = 4;
			break;
		case CellType2.ime:
			hjb[1] = 5;
			break;
		case CellType2.imf:
			hjb[1] = 6;
			break;
		}
	}
}
