/*
 * Routes binary encode, decode, scan and patch requests to one of two parallel implementations,
 * RecordPatcher or InstructionPatcher. The choice is made on every call by whether the owning
 * workbook's tdi().afpr() is true. The class has no fields, so calls need no order and share no
 * state. Each method reaches the context through the object it is given: a workbook, a sheet via
 * loe(), a cell via uay().Book(), a table via Book(), or a context passed in. Only IsMarked and
 * ReadTag inspect bytes themselves, and WritePhased first picks a packet writer by item kind.
 */
using System;
using System.Collections;

internal class BinaryCodecHelper {
	/// <summary>
	/// ToBytes and FromBytes each read the mode again, so bytes written under one afpr() result go
	/// to the other codec if the mode changes before they are read back.
	/// </summary>
	internal static byte[] ToBytes(Workbook2 workbook, object value) {
		if(workbook.tdi().afpr() != false) {
			return RecordPatcher.Encode(value);
		}
		return InstructionPatcher.Serialize(value);
	}
	internal static object FromBytes(Workbook2 workbook, byte[] data, int offset) {
		if(workbook.tdi().afpr() != false) {
			return RecordPatcher.Decode(data, offset);
		}
		return InstructionPatcher.Deserialize(data, offset);
	}
	internal static string ReadString(Workbook2 workbook, byte[] data, int offset) {
		if(workbook.tdi().afpr() != false) {
			return RecordPatcher.ReadUnicodeString(data, offset);
		}
		return InstructionPatcher.ReadString(data, offset);
	}
	/// <summary>
	/// flag is forwarded unchanged; this method gives it no meaning of its own.
	/// </summary>
	internal static bool ReadFlag(Workbook2 workbook, byte[] data, int offset, bool flag) {
		if(workbook.tdi().afpr() != false) {
			return RecordPatcher.IsSegmentValid(data, offset, flag);
		}
		return InstructionPatcher.IsRecordAt(data, offset, flag);
	}
	internal static bool IsMarked(Workbook2 workbook, byte[] data, int offset) {
		// -1 asks for the default start position, 4 when afpr() is true and 2 otherwise; any other
		// offset is used as given.
		if(offset == -1) {
			offset = (workbook.tdi().afpr() != false) ? 4 : 2;
		}
		// Requires at least offset + 5 bytes, so the default offset 2 needs a 7-byte array;
		// shorter data counts as unmarked rather than raising an error.
		if(data.Length <= offset + 4) {
			return false;
		}
		if(data[offset] != 25) {
			return false;
		}
		// Marked means byte 25 at offset followed by byte 1; e.g. data[2] = 25 and data[3] = 1
		// with length 7 or more returns true for offset -1 when afpr() is false.
		return data[offset + 1] == 1;
	}
	/// <summary>
	/// Returns the 16-bit value after the tag byte for the six listed tags and -1 for any other,
	/// which cannot clash with a UInt16 result of 0 to 65535. E.g. bytes 59, 0x34, 0x12 give 0x1234
	/// = 4660 on a little-endian machine, since BitConverter uses the platform byte order. offset
	/// must index data, and for a listed tag two more bytes must follow or BitConverter throws.
	/// </summary>
	internal static int ReadTag(Workbook2 workbook, byte[] data, int offset) {
		int result = -1;
		byte tag = data[offset];
		switch(tag) {
			case 58:
			case 59:
			case 90:
			case 91:
			case 122:
			case 123:
				result = BitConverter.ToUInt16(data, offset + 1);
				break;
		}
		return result;
	}
	/// <summary>
	/// The mode comes from the passed context rather than from source or target, so the caller
	/// decides which setting applies when the two workbooks differ.
	/// </summary>
	internal static void WriteFrame(byte[] data, int offset, int length, Workbook2 source, Workbook2 target, int index, FilePath path, bool flag, WorkbookContext3 context) {
		if(context.afpr() != false) {
			RecordPatcher.ReplayRecords(data, offset, length, source, target, index, path, flag);
			return;
		}
		InstructionPatcher.ParseRecords(data, offset, length, source, target, index, path, flag);
	}
	internal static byte[] ReadSession(byte[] data, int offset, int length, Worksheet2 sheet) {
		if(sheet.loe().tdi().afpr() != false) {
			return RecordPatcher.RebuildTable(data, offset, length, sheet);
		}
		return InstructionPatcher.RebuildRecords(data, offset, length, sheet);
	}
	/// <summary>
	/// The mode is found through cell.uay().Book(), the longest lookup chain in this class.
	/// </summary>
	internal static void WriteMessage(byte[] data, int offset, int length, Cell4 cell) {
		if(cell.uay().Book().tdi().afpr() != false) {
			RecordPatcher.ScanRecords(data, offset, length, cell);
			return;
		}
		InstructionPatcher.WalkBytecode(data, offset, length, cell);
	}
	/// <summary>
	/// The six ints are forwarded positionally, so callers and both callees must agree on their
	/// order.
	/// </summary>
	internal static void WriteBlock(Workbook2 workbook, int value1, int value2, int value3, int value4, int value5, int value6, byte[] data, int offset, int length) {
		if(workbook.tdi().afpr() != false) {
			RecordPatcher.WalkRecords(value1, value2, value3, value4, value5, value6, data, offset, length);
			return;
		}
		InstructionPatcher.PatchRecords(value1, value2, value3, value4, value5, value6, data, offset, length);
	}
	/// <summary>
	/// Unlike the other sheet-based routes, this tests targetSheet.lof() directly instead of
	/// loe().tdi(), so the target sheet alone decides the branch and sourceSheet is only forwarded.
	/// </summary>
	internal static bool ProcessTable(Hashtable first, Hashtable second, Worksheet2 sourceSheet, Worksheet2 targetSheet, Hashtable third, int value1, int value2, int value3, byte[] data) {
		if(targetSheet.lof().afpr() != false) {
			return RecordPatcher.TryPatchBranches(first, second, sourceSheet, targetSheet, third, value1, value2, value3, data);
		}
		return InstructionPatcher.TryRewriteRecords(first, second, sourceSheet, targetSheet, third, value1, value2, value3, data);
	}
	internal static void WriteTable(Workbook2 workbook, Hashtable table, bool flag, int value1, int value2, int value3, byte[] data) {
		if(workbook.tdi().afpr() != false) {
			RecordPatcher.PatchInstructions(table, flag, value1, value2, value3, data);
			return;
		}
		InstructionPatcher.WriteRecords(table, flag, value1, value2, value3, data);
	}
	internal static void WriteSessionData(Worksheet2 sheet, bool flag, int value1, int value2, int value3, int value4, int value5, int value6, byte[] data) {
		if(sheet.loe().tdi().afpr() != false) {
			RecordPatcher.Rewrite(sheet, flag, value1, value2, value3, value4, value5, value6, data);
			return;
		}
		InstructionPatcher.RewriteOperands(sheet, flag, value1, value2, value3, value4, value5, value6, data);
	}
	/// <summary>
	/// Takes the same arguments as WriteSessionData but hands data to the overloads that take it by
	/// ref.
	/// </summary>
	internal static void WriteSessionRef(Worksheet2 sheet, bool flag, int value1, int value2, int value3, int value4, int value5, int value6, byte[] data) {
		if(sheet.loe().tdi().afpr() != false) {
			RecordPatcher.RelocateBranches(sheet, flag, value1, value2, value3, value4, value5, value6, ref data);
			return;
		}
		InstructionPatcher.DecodeBlock(sheet, flag, value1, value2, value3, value4, value5, value6, ref data);
	}
	/// <summary>
	/// Falls back to the same InstructionPatcher.DecodeBlock name as WriteSessionRef and
	/// WriteSessionFlags; the by-value array here, and the bool in fifth place for
	/// WriteSessionFlags, decide which overload runs.
	/// </summary>
	internal static void WriteSessionPlain(Worksheet2 sheet, bool flag, int value1, int value2, int value3, int value4, int value5, int value6, byte[] data) {
		if(sheet.loe().tdi().afpr() != false) {
			RecordPatcher.PatchRecordStream(sheet, flag, value1, value2, value3, value4, value5, value6, data);
			return;
		}
		InstructionPatcher.DecodeBlock(sheet, flag, value1, value2, value3, value4, value5, value6, data);
	}
	/// <summary>
	/// When afpr() is true a new empty list comes back without any call. Otherwise trh receives
	/// both new lists, and only entries is returned to the caller.
	/// </summary>
	internal static ArrayList CollectEntries(byte[] data, bool flag, int value1, int value2, int value3, int value4, Workbook2 workbook, RecordTable3 table) {
		ArrayList entries = new ArrayList();
		ArrayList extra = new ArrayList();
		if(workbook.tdi().afpr() != false) {
			return entries;
		}
		InstructionPatcher.trh(data, flag, value1, value2, value3, value4, workbook, table, entries, extra);
		return entries;
	}
	internal static bool ReadHeaderOptions(byte[] data, int offset, int length, int value1, int value2, Workbook2 workbook, RecordTable3 table, RuleCollection rules, bool flag, string first, string second) {
		if(workbook.tdi().afpr() != false) {
			return RecordPatcher.DecodeEntries(data, offset, length, value1, value2, workbook, table, rules, flag, first, second);
		}
		return InstructionPatcher.ParseChunk(data, offset, length, value1, value2, workbook, table, rules, flag, first, second);
	}
	/// <summary>
	/// The mode is read through table.Book(); workbook is not a parameter here.
	/// </summary>
	internal static bool ReadHeaderTable(int value1, int value2, byte[] data, int value3, int value4, int value5, int value6, int value7, RecordTable3 table, bool flag, Hashtable map) {
		if(table.Book().tdi().afpr() != false) {
			return RecordPatcher.DecodeRecords(value1, value2, data, value3, value4, value5, value6, value7, table, flag, map);
		}
		return InstructionPatcher.TryScanRecords(value1, value2, data, value3, value4, value5, value6, value7, table, flag, map);
	}
	internal static bool CheckMarker(byte[] data, int offset, int length, Workbook2 workbook) {
		if(workbook.tdi().afpr() != false) {
			return RecordPatcher.ValidateRecords(data, offset, length, workbook);
		}
		return InstructionPatcher.TryScanTableRows(data, offset, length, workbook);
	}
	internal static bool ReadTableData(byte[] data, int offset, int length, Workbook2 workbook, Hashtable first, Hashtable second) {
		if(workbook.tdi().afpr() != false) {
			return RecordPatcher.ParseRecord(data, offset, length, workbook, first, second);
		}
		return InstructionPatcher.ValidateEntries(data, offset, length, workbook, first, second);
	}
	internal static bool ReadChecked(byte[] data, int offset, int length, Workbook2 workbook) {
		if(workbook.tdi().afpr() != false) {
			return RecordPatcher.SkipRecord(data, offset, length, workbook);
		}
		return InstructionPatcher.ValidateEntriesWithContext(data, offset, length, workbook);
	}
	/// <summary>
	/// workbook serves only to pick the branch and is not passed to either callee.
	/// </summary>
	internal static bool ReadCheckedSized(byte[] data, int offset, int length, int index, Workbook2 workbook) {
		if(workbook.tdi().afpr() != false) {
			return RecordPatcher.ContainsIndex(data, offset, length, index);
		}
		return InstructionPatcher.ValidateEntriesAt(data, offset, length, index);
	}
	/// <summary>
	/// Arrays are reference types, so anything the callee writes into flags is visible to the
	/// caller after return; the same holds for the SortedList and Hashtable in ReadSorted and
	/// ReadHashtable.
	/// </summary>
	internal static void ReadFlags(byte[] data, int offset, int length, bool[] flags, Workbook2 workbook) {
		if(workbook.tdi().afpr() != false) {
			RecordPatcher.MarkFlags(data, offset, length, flags);
			return;
		}
		InstructionPatcher.MarkEntries(data, offset, length, flags);
	}
	internal static void ReadSorted(byte[] data, int offset, int length, SortedList list, Workbook2 workbook) {
		if(workbook.tdi().afpr() != false) {
			RecordPatcher.MarkEntries(data, offset, length, list);
			return;
		}
		InstructionPatcher.MarkSortedEntries(data, offset, length, list);
	}
	internal static ArrayList ReadList(byte[] data, int offset, int length, Workbook2 workbook, RecordTable3 table) {
		if(workbook.tdi().afpr() != false) {
			return RecordPatcher.ParseRecords(data, offset, length, workbook, table);
		}
		return InstructionPatcher.ParseRanges(data, offset, length, workbook, table);
	}
	internal static void ReadHashtable(byte[] data, int offset, int length, Hashtable table, Workbook2 workbook) {
		if(workbook.tdi().afpr() != false) {
			RecordPatcher.RenumberRecords(data, offset, length, table, workbook);
			return;
		}
		InstructionPatcher.ShiftRangeIndices(data, offset, length, table, workbook);
	}
	/// <summary>
	/// value1 and value2 are forwarded in order, and workbook only selects the branch.
	/// </summary>
	internal static void ReadSized(byte[] data, int offset, int length, int value1, int value2, Workbook2 workbook) {
		if(workbook.tdi().afpr() != false) {
			RecordPatcher.PatchRecords(data, offset, length, value1, value2);
			return;
		}
		InstructionPatcher.RelocateRecords(data, offset, length, value1, value2);
	}
	/// <summary>
	/// value1 to value4 reach only the Full writer, and a kind outside the four cases writes
	/// nothing. Each chosen writer re-reads the sheet's mode itself, so the kind and the mode
	/// together pick one of eight targets.
	/// </summary>
	internal static void WritePhased(CellBounds bounds, int index, ItemKind kind, Worksheet2 sheet, bool flag, byte[] data, int offset, int length, int value1, int value2, int value3, int value4) {
		switch(kind) {
			case ItemKind.Data:
				WritePacketData(bounds, index, sheet, flag, data, offset, length);
				break;
			case ItemKind.Simple:
				WritePacketSimple(bounds, index, sheet, flag, data, offset, length);
				break;
			case ItemKind.Full:
				WritePacketFull(bounds, index, sheet, flag, data, offset, length, value1, value2, value3, value4);
				break;
			case ItemKind.Reference:
				WritePacketRef(bounds, index, sheet, flag, data, offset, length);
				break;
		}
	}
	internal static void WritePacketData(CellBounds bounds, int index, Worksheet2 sheet, bool flag, byte[] data, int offset, int length) {
		if(sheet.loe().tdi().afpr() != false) {
			RecordPatcher.ValidateRecords(bounds, index, sheet, flag, data, offset, length);
			return;
		}
		InstructionPatcher.Patch(bounds, index, sheet, flag, data, offset, length);
	}
	internal static void WritePacketRef(CellBounds bounds, int index, Worksheet2 sheet, bool flag, byte[] data, int offset, int length) {
		if(sheet.loe().tdi().afpr() != false) {
			RecordPatcher.RewriteRecord2(bounds, index, sheet, flag, data, offset, length);
			return;
		}
		InstructionPatcher.PatchRecords2(bounds, index, sheet, flag, data, offset, length);
	}
	internal static void WritePacketFull(CellBounds bounds, int index, Worksheet2 sheet, bool flag, byte[] data, int offset, int length, int value1, int value2, int value3, int value4) {
		if(sheet.loe().tdi().afpr() != false) {
			RecordPatcher.RunStateMachine(bounds, index, sheet, flag, data, offset, length, value1, value2, value3, value4);
			return;
		}
		InstructionPatcher.DecodeRecord(bounds, index, sheet, flag, data, offset, length, value1, value2, value3, value4);
	}
	internal static void WritePacketSimple(CellBounds bounds, int index, Worksheet2 sheet, bool flag, byte[] data, int offset, int length) {
		if(sheet.loe().tdi().afpr() != false) {
			RecordPatcher.RewriteRecord(bounds, index, sheet, flag, data, offset, length);
			return;
		}
		InstructionPatcher.PatchRecords(bounds, index, sheet, flag, data, offset, length);
	}
	/// <summary>
	/// WritePhased never reaches this writer; it is the only packet route that carries a shift
	/// value.
	/// </summary>
	internal static void WritePacketOffset(CellBounds bounds, int index, int shift, Worksheet2 sheet, bool flag, byte[] data, int offset, int length) {
		if(sheet.loe().tdi().afpr() != false) {
			RecordPatcher.RelocateRecords(bounds, index, shift, sheet, flag, data, offset, length);
			return;
		}
		InstructionPatcher.RelocateInstructions(bounds, index, shift, sheet, flag, data, offset, length);
	}
	/// <summary>
	/// This calls the three-argument RecordPatcher.ValidateRecords overload, separate from the
	/// four-argument one used by CheckMarker and the seven-argument one used by WritePacketData.
	/// </summary>
	internal static bool CheckRange(Workbook2 workbook, byte[] data, int offset, int length) {
		if(workbook.tdi().afpr() != false) {
			return RecordPatcher.ValidateRecords(data, offset, length);
		}
		return InstructionPatcher.IsWellFormed(data, offset, length);
	}
	/// <summary>
	/// Returns whatever ArrayList the chosen reader builds, with no post-processing.
	/// </summary>
	internal static ArrayList ReadRange(Workbook2 workbook, byte[] data, int offset, int length) {
		if(workbook.tdi().afpr() != false) {
			return RecordPatcher.ParseInt32Records(data, offset, length);
		}
		return InstructionPatcher.ReadEntries(data, offset, length);
	}
	internal static void WriteSessionFlags(Worksheet2 sheet, bool flag, int value1, int value2, bool secondFlag, int value3, int value4, int value5, byte[] data) {
		if(sheet.loe().tdi().afpr() != false) {
			RecordPatcher.WalkRecordOffsets(sheet, flag, value1, value2, secondFlag, value3, value4, value5, data);
			return;
		}
		InstructionPatcher.DecodeBlock(sheet, flag, value1, value2, secondFlag, value3, value4, value5, data);
	}
}
