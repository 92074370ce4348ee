/*
 * Fills a record payload for one value, either a stored value through WriteValue or a cell through
 * WriteCell. Each method chooses a layout from the runtime type of the value. Where byte 0 is set,
 * it tags the layout, and byte 1 holds a type or kind code. The value itself follows from byte 2,
 * or a string from a later offset. Each call replaces _data.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal class ValueRecordWriter : BiffRecordBase
{
	internal ValueRecordWriter()
	{
		base.Id = 174;
	}

	internal void WriteValue(BorderRecord2 record)
	{
		// The fixed part is a tag byte, a type byte and eight value bytes, and strings add to it.
		int num = 10;
		byte currentToBiff = ByteConverter.ToByte(record.GetDataType());
		object value = record.GetValue();
		if (value == null)
		{
			this._data = new byte[num];
			return;
		}
		// Int32 and Double share the 8-byte double layout at offset 2, and unlisted types get a
		// zero payload apart from byte 1.
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		switch (typeCode)
		{
		case TypeCode.Boolean:
			this._data = new byte[num];
			this._data[0] = 8;
			if ((bool)value)
			{
				this._data[2] = 1;
			}
			break;
		case TypeCode.Int32:
		case TypeCode.Double:
			this._data = new byte[num];
			this._data[0] = 4;
			Array.Copy(BitConverter.GetBytes(Convert.ToDouble(value)), 0, this._data, 2, 8);
			break;
		case TypeCode.String:
		{
			string text = (string)value;
			// For example, "abc" gives 10 + 3*2 + 4 = 20 bytes, and the string is written starting
			// at offset 10.
			num += text.Length * 2 + 4;
			this._data = new byte[num];
			this._data[0] = 6;
			int num2 = 10;
			BinaryHelper2.WriteShortUnicodeStringNoFormattings(this._data, ref num2, text);
			break;
		}
		default:
			this._data = new byte[num];
			break;
		}
		// Every non-null path sets byte 1, while a null value returned early with it left zero.
		this._data[1] = currentToBiff;
	}

	internal void WriteCell(CellContext context, CellKind3 kind, bool isFormula, object value)
	{
		int index = 14;
		int num = 12;
		// A null value writes only the tag and kind bytes, and only for Empty or Error. Other
		// kinds leave 12 zero bytes, and the kind switch below is skipped.
		if (value == null)
		{
			this._data = new byte[num];
			if (kind == CellKind3.Empty)
			{
				this._data[0] = 12;
				this._data[1] = 2;
			}
			else if (kind == CellKind3.Error)
			{
				this._data[0] = 14;
				this._data[1] = 5;
			}
			return;
		}
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		switch (typeCode)
		{
		case TypeCode.Boolean:
			this._data = new byte[num];
			if ((bool)value)
			{
				this._data[2] = 1;
			}
			break;
		case TypeCode.Int32:
			this._data = new byte[num];
			this._data[0] = 4;
			Array.Copy(BitConverter.GetBytes((double)(int)value), 0, this._data, 2, 8);
			break;
		case TypeCode.Double:
			this._data = new byte[num];
			this._data[0] = 4;
			Array.Copy(BitConverter.GetBytes((double)value), 0, this._data, 2, 8);
			break;
		case TypeCode.String:
		{
			string text = (string)value;
			int errorValue = -1;
			if (text.Length != 0 && text[0] == '#')
			{
				// The lookup is built once on first use and cached in a shared static field, and
				// it maps text to an index from 0 to 6.
				if (LookupTables.ErrorCodes == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
					dictionary.Add(RecordTableEnumerator.b("", index), 0);
					dictionary.Add(RecordTableEnumerator.b("", index), 1);
					dictionary.Add(RecordTableEnumerator.b("", index), 2);
					dictionary.Add(RecordTableEnumerator.b("", index), 3);
					dictionary.Add(RecordTableEnumerator.b("", index), 4);
					dictionary.Add(RecordTableEnumerator.b("", index), 5);
					dictionary.Add(RecordTableEnumerator.b("", index), 6);
					LookupTables.ErrorCodes = dictionary;
				}
				int code;
				if (LookupTables.ErrorCodes.TryGetValue(text, out code))
				{
					// Each index is translated to the byte stored at offset 2, and text with no
					// match keeps -1 and falls through to the string layout.
					switch (code)
					{
					case 0:
						errorValue = 7;
						break;
					case 1:
						errorValue = 42;
						break;
					case 2:
						errorValue = 29;
						break;
					case 3:
						errorValue = 0;
						break;
					case 4:
						errorValue = 36;
						break;
					case 5:
						errorValue = 23;
						break;
					case 6:
						errorValue = 15;
						break;
					}
				}
			}
			// A matched error keeps byte 0 at zero and puts its code in byte 2 of a 12-byte
			// payload.
			if (errorValue >= 0)
			{
				this._data = new byte[num];
				this._data[2] = (byte)errorValue;
				break;
			}
			// For example, an unmatched "#x" gives 12 + 4 + 2*2 = 20 bytes, with the string
			// written from offset 4.
			num += 4 + text.Length * 2;
			this._data = new byte[num];
			this._data[0] = 6;
			// Byte 2 marks that the string came from a formula.
			if (isFormula)
			{
				this._data[2] = 1;
			}
			int num2 = 4;
			BinaryHelper2.WriteShortUnicodeStringNoFormattings(this._data, ref num2, text);
			break;
		}
		}
		// Byte 1 is set from the kind here, and kinds not listed leave it zero.
		switch (kind)
		{
		case CellKind3.Number:
			this._data[1] = 3;
			break;
		case CellKind3.String:
			this._data[1] = 1;
			break;
		case CellKind3.Empty:
			this._data[1] = 2;
			break;
		case CellKind3.Boolean:
			this._data[1] = 4;
			break;
		case CellKind3.Error:
			this._data[1] = 5;
			break;
		case CellKind3.Formula:
			this._data[1] = 6;
			break;
		}
	}
}
