/*
 * Builds a record holding a cell value followed by a formula. The constructor reserves a 20-byte
 * header, sets byte 19 to 0xFF and appends the formula bytes. WriteCellValue fills row, column,
 * format index and option bits, then stores the value in bytes 6 to 13, either as an 8-byte double
 * or as a tag in byte 6 with 0xFF in bytes 12 and 13.
 */
using System;
using System.Collections.Generic;

internal class CellValueRecord : PacketBase
{
	internal CellValueRecord(byte[] formula)
	{
		SetType((short)6);
		SetLength((short)(20 + formula.Length));
		Data = new byte[(int)GetLength()];
		Data[19] = byte.MaxValue;
		Array.Copy(formula, 0, Data, 20, formula.Length);
	}

	internal void WriteCellValue(ushort row, byte column, ushort formatIndex, object value, bool isShared, byte options, bool date1904)
	{
		Array.Copy(BitConverter.GetBytes(row), Data, 2);
		Data[2] = column;
		Array.Copy(BitConverter.GetBytes(formatIndex), 0, Data, 4, 2);
		// Bits are only ORed in and never cleared, so repeated calls accumulate options.
		Data[14] |= options;
		if (isShared)
		{
			Data[14] |= 8;
		}
		if (value == null)
		{
			Data[6] = 3;
			Data[12] = byte.MaxValue;
			Data[13] = byte.MaxValue;
			return;
		}
		// Types not listed here, such as CellReference3, leave the switch and reach the check at
		// the end; any other type leaves the value bytes unchanged.
		TypeCode typeCode = Type.GetTypeCode(value.GetType());
		switch (typeCode)
		{
		case TypeCode.Boolean:
			Data[6] = 1;
			Data[8] = (byte)((bool)value ? 1 : 0);
			Data[12] = byte.MaxValue;
			Data[13] = byte.MaxValue;
			return;
		case TypeCode.Int32:
			Array.Copy(BitConverter.GetBytes((double)(int)value), 0, Data, 6, 8);
			return;
		case TypeCode.Double:
			Array.Copy(BitConverter.GetBytes((double)value), 0, Data, 6, 8);
			return;
		case TypeCode.DateTime:
			Array.Copy(BitConverter.GetBytes(DateConverter.ToSerial((DateTime)value, date1904)), 0, Data, 6, 8);
			return;
		case TypeCode.String:
		{
			Data[6] = 0;
			Data[12] = byte.MaxValue;
			Data[13] = byte.MaxValue;
			string text = (string)value;
			if (LookupTables.ValueIndices == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
				dictionary.Add("General", 0);
				dictionary.Add("0", 1);
				dictionary.Add("0.00", 2);
				dictionary.Add("#,##0", 3);
				dictionary.Add("#,##0.00", 4);
				dictionary.Add("0%", 5);
				dictionary.Add("0.00%", 6);
				dictionary.Add("0.00E+00", 7);
				LookupTables.ValueIndices = dictionary;
			}
			int num;
			// A string outside these keys keeps tag 0; "0.00", for example, maps to index 2,
			// giving byte 6 = 2 and byte 8 = 29.
			if (!LookupTables.ValueIndices.TryGetValue(text, out num))
			{
				return;
			}
			switch (num)
			{
			case 0:
				Data[6] = 2;
				Data[8] = 7;
				break;
			case 1:
				Data[6] = 2;
				Data[8] = 42;
				break;
			case 2:
				Data[6] = 2;
				Data[8] = 29;
				break;
			case 3:
				Data[6] = 2;
				Data[8] = 0;
				break;
			case 4:
				Data[6] = 2;
				Data[8] = 36;
				break;
			case 5:
				Data[6] = 2;
				Data[8] = 23;
				break;
			case 6:
				Data[6] = 2;
				Data[8] = 15;
				break;
			// Only the tag changes here, and byte 8 keeps its earlier value.
			case 7:
				Data[6] = 3;
				break;
			}
			return;
		}
		}
		if (value is CellReference3)
		{
			Data[6] = 0;
			Data[12] = byte.MaxValue;
			Data[13] = byte.MaxValue;
		}
	}
}
