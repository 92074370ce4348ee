/*
 * Routes cell-level byte encoding, decoding, validation and record-writing calls to one of two
 * codecs, ModernCodec or LegacyCodec, chosen by the owning workbook's IsCalcAutomatic flag. Most
 * methods only reach that flag through whatever object they were given, then forward their
 * arguments unchanged to the codec method of the same name. The flag is reread on every call and
 * nothing is cached, so a mode change between two calls switches codecs mid-sequence.
 * HasValidHeader and ReadTaggedLength inspect bytes themselves, WriteDictionarySection always uses
 * ModernCodec, CollectEntries only calls LegacyCodec, and DispatchRecord picks a writer from a
 * ShiftDirection.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Has no fields, so every result depends only on the arguments and the objects reachable from
/// them.
/// </summary>
internal class CellUtil
{
	/// <summary>
	/// Nothing records which codec produced the bytes, so a reader such as DeserializeObject picks
	/// its codec from the workbook's mode at read time, not from the data.
	/// </summary>
	internal static byte[] SerializeObject(Workbook3 workbook, object value)
	{
		if (workbook.GetWorkbook().IsCalcAutomatic())
		{
			return ModernCodec.SerializeObject(value);
		}
		return LegacyCodec.SerializeObject(value);
	}

	/// <summary>
	/// The workbook argument only chooses the codec; the offset goes to the codec unchanged.
	/// </summary>
	internal static object DeserializeObject(Workbook3 workbook, byte[] data, int offset)
	{
		if (workbook.GetWorkbook().IsCalcAutomatic())
		{
			return ModernCodec.DeserializeObject(data, offset);
		}
		return LegacyCodec.DeserializeObject(data, offset);
	}

	internal static string ReadString(Workbook3 workbook, byte[] data, int offset)
	{
		if (workbook.GetWorkbook().IsCalcAutomatic())
		{
			return ModernCodec.ReadString(data, offset);
		}
		return LegacyCodec.ReadString(data, offset);
	}

	/// <summary>
	/// The boolean is forwarded untouched; its meaning is decided inside the chosen codec.
	/// </summary>
	internal static bool ReadBool(Workbook3 workbook, byte[] data, int offset, bool flag)
	{
		if (workbook.GetWorkbook().IsCalcAutomatic())
		{
			return ModernCodec.ReadBool(data, offset, flag);
		}
		return LegacyCodec.ReadBool(data, offset, flag);
	}

	/// <summary>
	/// Checks the header itself rather than delegating: the byte at offset must be 25 and the byte
	/// after it must be 1.
	/// </summary>
	internal static bool HasValidHeader(Workbook3 workbook, byte[] data, int offset)
	{
		// An offset of -1 asks for the mode's default start: 4 when calculation is automatic, 2
		// otherwise.
		if (offset == -1)
		{
			if (workbook.GetWorkbook().IsCalcAutomatic())
			{
				offset = 4;
			}
			else
			{
				offset = 2;
			}
		}
		// Requires more than offset + 4 bytes, so with the automatic default of 4 the array needs
		// at least 9 bytes; shorter input returns false instead of throwing.
		if (data.Length > offset + 4 && data[offset] == 25)
		{
			// A matching first byte with any second byte other than 1 is rejected.
			if (data[offset + 1] != 1)
			{
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reads a tag byte at offset and returns the unsigned 16-bit value in the two bytes after it;
	/// the workbook argument is not used. Indexing the tag or reading past the array end throws
	/// instead of returning -1.
	/// </summary>
	internal static int ReadTaggedLength(Workbook3 workbook, byte[] data, int offset)
	{
		// Stays -1 for any tag outside the six listed values, so callers can tell an unrecognised
		// tag from a real length of 0.
		int num = -1;
		switch (data[offset])
		{
		case 58:
		case 90:
		case 122:
		{
			// BitConverter uses the platform byte order; on a little-endian machine the bytes 58,
			// 16, 0 at offset give 16.
			ushort num3 = BitConverter.ToUInt16(data, offset + 1);
			num = num3;
			break;
		}
		case 59:
		case 91:
		case 123:
		{
			ushort num2 = BitConverter.ToUInt16(data, offset + 1);
			num = num2;
			break;
		}
		}
		return num;
	}

	/// <summary>
	/// The codec is chosen from the separate book argument, not from sourceWorkbook or
	/// targetWorkbook, so the record may be written in a mode different from either workbook's own.
	/// </summary>
	internal static void WriteRecord(byte[] data, int offset, int length, Workbook3 sourceWorkbook, Workbook3 targetWorkbook, int index, Cell3 cell, bool flag, Workbook2 book)
	{
		if (book.IsCalcAutomatic())
		{
			ModernCodec.WriteRecord(data, offset, length, sourceWorkbook, targetWorkbook, index, cell, flag);
		}
		else
		{
			LegacyCodec.WriteRecord(data, offset, length, sourceWorkbook, targetWorkbook, index, cell, flag);
		}
	}

	internal static byte[] EncodeSegment(byte[] data, int offset, int length, Worksheet4 sheet)
	{
		if (sheet.Book().GetWorkbook().IsCalcAutomatic())
		{
			return ModernCodec.EncodeSegment(data, offset, length, sheet);
		}
		return LegacyCodec.EncodeSegment(data, offset, length, sheet);
	}

	internal static void WriteBlock(byte[] data, int offset, int length, Cell cell)
	{
		// Reaches the mode flag through the cell's worksheet and that worksheet's workbook, so the
		// cell must already belong to a worksheet.
		if (cell.GetWorksheet().Workbook().GetWorkbook()
			.IsCalcAutomatic())
		{
			ModernCodec.WriteBlock(data, offset, length, cell);
		}
		else
		{
			LegacyCodec.WriteBlock(data, offset, length, cell);
		}
	}

	internal static void WriteHeaderFields(Workbook3 workbook, int value0, int value1, int value2, int value3, int value4, int value5, byte[] data, int offset, int length)
	{
		if (workbook.GetWorkbook().IsCalcAutomatic())
		{
			ModernCodec.WriteHeaderFields(value0, value1, value2, value3, value4, value5, data, offset, length);
		}
		else
		{
			LegacyCodec.WriteHeaderFields(value0, value1, value2, value3, value4, value5, data, offset, length);
		}
	}

	/// <summary>
	/// Only the target sheet's workbook decides the codec; the source sheet's mode is ignored.
	/// </summary>
	internal static bool MatchTables(Hashtable firstTable, Hashtable secondTable, Worksheet4 sourceSheet, Worksheet4 targetSheet, Hashtable thirdTable, int value0, int value1, int value2, byte[] data)
	{
		if (targetSheet.GetWorkbook().IsCalcAutomatic())
		{
			return ModernCodec.MatchTables(firstTable, secondTable, sourceSheet, targetSheet, thirdTable, value0, value1, value2, data);
		}
		return LegacyCodec.MatchTables(firstTable, secondTable, sourceSheet, targetSheet, thirdTable, value0, value1, value2, data);
	}

	internal static void WriteTable(Workbook3 workbook, Hashtable table, bool flag, int value0, int value1, int value2, byte[] data)
	{
		if (workbook.GetWorkbook().IsCalcAutomatic())
		{
			ModernCodec.WriteTable(table, flag, value0, value1, value2, data);
		}
		else
		{
			LegacyCodec.WriteTable(table, flag, value0, value1, value2, data);
		}
	}

	internal static void WriteSection(Worksheet4 sheet, bool flag, int value0, int value1, int value2, int value3, int value4, int value5, byte[] data)
	{
		if (sheet.Book().GetWorkbook().IsCalcAutomatic())
		{
			ModernCodec.WriteSection(sheet, flag, value0, value1, value2, value3, value4, value5, data);
		}
		else
		{
			LegacyCodec.WriteSection(sheet, flag, value0, value1, value2, value3, value4, value5, data);
		}
	}

	/// <summary>
	/// Always calls ModernCodec, whatever mode the sheet's workbook is in.
	/// </summary>
	internal static void WriteDictionarySection(Worksheet4 sheet, bool flag, Dictionary<int, int> map, int value0, int value1, int value2, int value3, byte[] data)
	{
		ModernCodec.WriteDictionarySection(sheet, flag, map, value0, value1, value2, value3, data);
	}

	internal static void WriteRefSection(Worksheet4 sheet, bool flag, int value0, int value1, int value2, int value3, int value4, int value5, byte[] data)
	{
		// Data is passed by reference to the codec, but this wrapper's own parameter is by value:
		// if the codec replaces the array, the caller still holds the old one and sees only writes
		// made into it.
		if (sheet.Book().GetWorkbook().IsCalcAutomatic())
		{
			ModernCodec.WriteRefSection(sheet, flag, value0, value1, value2, value3, value4, value5, ref data);
		}
		else
		{
			LegacyCodec.WriteRefSection(sheet, flag, value0, value1, value2, value3, value4, value5, ref data);
		}
	}

	internal static void WriteSectionBody(Worksheet4 sheet, bool flag, int value0, int value1, int value2, int value3, int value4, int value5, byte[] data)
	{
		if (sheet.Book().GetWorkbook().IsCalcAutomatic())
		{
			ModernCodec.WriteSectionBody(sheet, flag, value0, value1, value2, value3, value4, value5, data);
		}
		else
		{
			LegacyCodec.WriteSectionBody(sheet, flag, value0, value1, value2, value3, value4, value5, data);
		}
	}

	/// <summary>
	/// Returns a new list on every call; under automatic calculation no codec is called and the
	/// list comes back empty.
	/// </summary>
	internal static ArrayList CollectEntries(byte[] data, bool flag, int value0, int value1, int value2, int value3, Workbook3 workbook, Worksheet3 sheet)
	{
		ArrayList result = new ArrayList();
		ArrayList arrayList = new ArrayList();
		if (!workbook.GetWorkbook().IsCalcAutomatic())
		{
			// LegacyCodec receives both lists, but only result is handed back to the caller.
			LegacyCodec.CollectEntries(data, flag, value0, value1, value2, value3, workbook, sheet, result, arrayList);
		}
		return result;
	}

	internal static bool ValidateEntry(byte[] data, int offset, int length, int value0, int value1, Workbook3 workbook, Worksheet3 sheet, ReferenceTracker tracker, bool flag, string firstText, string secondText)
	{
		if (workbook.GetWorkbook().IsCalcAutomatic())
		{
			return ModernCodec.ValidateEntry(data, offset, length, value0, value1, workbook, sheet, tracker, flag, firstText, secondText);
		}
		return LegacyCodec.ValidateEntry(data, offset, length, value0, value1, workbook, sheet, tracker, flag, firstText, secondText);
	}

	internal static bool ValidateRange(int value0, int value1, byte[] data, int value2, int value3, int value4, int value5, int value6, Worksheet3 sheet, bool flag, Hashtable table)
	{
		// Here the flag is reached through sheet.Workbook() rather than a workbook argument.
		if (sheet.Workbook().GetWorkbook().IsCalcAutomatic())
		{
			return ModernCodec.ValidateRange(value0, value1, data, value2, value3, value4, value5, value6, sheet, flag, table);
		}
		return LegacyCodec.ValidateRange(value0, value1, data, value2, value3, value4, value5, value6, sheet, flag, table);
	}

	internal static bool IsValidChunk(byte[] data, int offset, int length, Workbook3 workbook)
	{
		if (workbook.GetWorkbook().IsCalcAutomatic())
		{
			return ModernCodec.IsValidChunk(data, offset, length, workbook);
		}
		return LegacyCodec.IsValidChunk(data, offset, length, workbook);
	}

	internal static bool ValidateWithMaps(byte[] data, int offset, int length, Workbook3 workbook, Hashtable firstMap, Hashtable secondMap)
	{
		if (workbook.GetWorkbook().IsCalcAutomatic())
		{
			return ModernCodec.ValidateWithMaps(data, offset, length, workbook, firstMap, secondMap);
		}
		return LegacyCodec.ValidateWithMaps(data, offset, length, workbook, firstMap, secondMap);
	}

	internal static bool CheckChunk(byte[] data, int offset, int length, Workbook3 workbook)
	{
		if (workbook.GetWorkbook().IsCalcAutomatic())
		{
			return ModernCodec.CheckChunk(data, offset, length, workbook);
		}
		return LegacyCodec.CheckChunk(data, offset, length, workbook);
	}

	/// <summary>
	/// The workbook only selects the codec; the codec call receives data, offset, length and value.
	/// </summary>
	internal static bool CheckSpan(byte[] data, int offset, int length, int value, Workbook3 workbook)
	{
		if (workbook.GetWorkbook().IsCalcAutomatic())
		{
			return ModernCodec.CheckSpan(data, offset, length, value);
		}
		return LegacyCodec.CheckSpan(data, offset, length, value);
	}

	/// <summary>
	/// Returns nothing, so any flags read can reach the caller only through the array it supplied.
	/// </summary>
	internal static void ReadFlags(byte[] data, int offset, int length, bool[] flags, Workbook3 workbook)
	{
		if (workbook.GetWorkbook().IsCalcAutomatic())
		{
			ModernCodec.ReadFlags(data, offset, length, flags);
		}
		else
		{
			LegacyCodec.ReadFlags(data, offset, length, flags);
		}
	}

	/// <summary>
	/// Like ReadFlags, any output can only come back through the caller's SortedList.
	/// </summary>
	internal static void ReadSortedValues(byte[] data, int offset, int length, SortedList values, Workbook3 workbook)
	{
		if (workbook.GetWorkbook().IsCalcAutomatic())
		{
			ModernCodec.ReadSortedValues(data, offset, length, values);
		}
		else
		{
			LegacyCodec.ReadSortedValues(data, offset, length, values);
		}
	}

	internal static ArrayList ReadEntries(byte[] data, int offset, int length, Workbook3 workbook, Worksheet3 sheet)
	{
		if (workbook.GetWorkbook().IsCalcAutomatic())
		{
			return ModernCodec.ReadEntries(data, offset, length, workbook, sheet);
		}
		return LegacyCodec.ReadEntries(data, offset, length, workbook, sheet);
	}

	/// <summary>
	/// Unlike ReadFlags and ReadSortedValues, the workbook is passed on to the codec as well as
	/// used for selection.
	/// </summary>
	internal static void ReadMap(byte[] data, int offset, int length, Hashtable map, Workbook3 workbook)
	{
		if (workbook.GetWorkbook().IsCalcAutomatic())
		{
			ModernCodec.ReadMap(data, offset, length, map, workbook);
		}
		else
		{
			LegacyCodec.ReadMap(data, offset, length, map, workbook);
		}
	}

	internal static void ReadPadding(byte[] data, int offset, int length, int value0, int value1, Workbook3 workbook)
	{
		if (workbook.GetWorkbook().IsCalcAutomatic())
		{
			ModernCodec.ReadPadding(data, offset, length, value0, value1);
		}
		else
		{
			LegacyCodec.ReadPadding(data, offset, length, value0, value1);
		}
	}

	/// <summary>
	/// Chooses a writer by direction; each writer then picks its own codec from the sheet's mode.
	/// Value0 to value3 are used only by the Extended case.
	/// </summary>
	internal static void DispatchRecord(CellArea2 area, int count, ShiftDirection direction, Worksheet4 sheet, bool flag, byte[] data, int offset, int length, int value0, int value1, int value2, int value3)
	{
		switch (direction)
		{
		case ShiftDirection.Primary:
			WritePrimaryRecord(area, count, sheet, flag, data, offset, length);
			break;
		case ShiftDirection.Secondary:
			WriteSecondaryRecord(area, count, sheet, flag, data, offset, length);
			break;
		// Skip writes nothing, and a direction value matching no case also falls through without
		// writing.
		case ShiftDirection.Skip:
			break;
		case ShiftDirection.Extended:
			// Extended is the only direction that forwards the four extra integers.
			WriteExtendedRecord(area, count, sheet, flag, data, offset, length, value0, value1, value2, value3);
			break;
		case ShiftDirection.Tertiary:
			WriteTertiaryRecord(area, count, sheet, flag, data, offset, length);
			break;
		}
	}

	internal static void WritePrimaryRecord(CellArea2 area, int count, Worksheet4 sheet, bool flag, byte[] data, int offset, int length)
	{
		if (sheet.Book().GetWorkbook().IsCalcAutomatic())
		{
			ModernCodec.WritePrimaryRecord(area, count, sheet, flag, data, offset, length);
		}
		else
		{
			LegacyCodec.WritePrimaryRecord(area, count, sheet, flag, data, offset, length);
		}
	}

	internal static void WriteTertiaryRecord(CellArea2 area, int count, Worksheet4 sheet, bool flag, byte[] data, int offset, int length)
	{
		if (sheet.Book().GetWorkbook().IsCalcAutomatic())
		{
			ModernCodec.WriteTertiaryRecord(area, count, sheet, flag, data, offset, length);
		}
		else
		{
			LegacyCodec.WriteTertiaryRecord(area, count, sheet, flag, data, offset, length);
		}
	}

	internal static void WriteExtendedRecord(CellArea2 area, int count, Worksheet4 sheet, bool flag, byte[] data, int offset, int length, int value0, int value1, int value2, int value3)
	{
		if (sheet.Book().GetWorkbook().IsCalcAutomatic())
		{
			ModernCodec.WriteExtendedRecord(area, count, sheet, flag, data, offset, length, value0, value1, value2, value3);
		}
		else
		{
			LegacyCodec.WriteExtendedRecord(area, count, sheet, flag, data, offset, length, value0, value1, value2, value3);
		}
	}

	internal static void WriteSecondaryRecord(CellArea2 area, int count, Worksheet4 sheet, bool flag, byte[] data, int offset, int length)
	{
		if (sheet.Book().GetWorkbook().IsCalcAutomatic())
		{
			ModernCodec.WriteSecondaryRecord(area, count, sheet, flag, data, offset, length);
		}
		else
		{
			LegacyCodec.WriteSecondaryRecord(area, count, sheet, flag, data, offset, length);
		}
	}

	/// <summary>
	/// DispatchRecord never selects this writer, so it must be called directly; it adds an index
	/// that the other record writers do not take.
	/// </summary>
	internal static void WriteIndexedRecord(CellArea2 area, int count, int index, Worksheet4 sheet, bool flag, byte[] data, int offset, int length)
	{
		if (sheet.Book().GetWorkbook().IsCalcAutomatic())
		{
			ModernCodec.WriteIndexedRecord(area, count, index, sheet, flag, data, offset, length);
		}
		else
		{
			LegacyCodec.WriteIndexedRecord(area, count, index, sheet, flag, data, offset, length);
		}
	}

	/// <summary>
	/// Returns whatever the chosen codec reports for the given span; the workbook is used only for
	/// selection.
	/// </summary>
	internal static bool HasFlagSet(Workbook3 workbook, byte[] data, int offset, int length)
	{
		if (workbook.GetWorkbook().IsCalcAutomatic())
		{
			return ModernCodec.HasFlagSet(data, offset, length);
		}
		return LegacyCodec.HasFlagSet(data, offset, length);
	}

	/// <summary>
	/// The returned list is produced by the codec; this wrapper neither copies nor checks it.
	/// </summary>
	internal static ArrayList ReadEntryList(Workbook3 workbook, byte[] data, int offset, int length)
	{
		if (workbook.GetWorkbook().IsCalcAutomatic())
		{
			return ModernCodec.ReadEntryList(data, offset, length);
		}
		return LegacyCodec.ReadEntryList(data, offset, length);
	}

	/// <summary>
	/// AlignFlag is forwarded in its own position between value1 and value2, so argument order must
	/// match the codec signatures exactly.
	/// </summary>
	internal static void WriteAlignedRecord(Worksheet4 sheet, bool flag, int value0, int value1, bool alignFlag, int value2, int value3, int value4, byte[] data)
	{
		if (sheet.Book().GetWorkbook().IsCalcAutomatic())
		{
			ModernCodec.WriteAlignedRecord(sheet, flag, value0, value1, alignFlag, value2, value3, value4, data);
		}
		else
		{
			LegacyCodec.WriteAlignedRecord(sheet, flag, value0, value1, alignFlag, value2, value3, value4, data);
		}
	}
}
