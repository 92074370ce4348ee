/*
 * Dispatches each record-buffer operation to one of two static backends, BinaryRecordParser or
 * RecordPatcher, by asking an evaluation context whether the binary parser is in use. The class
 * holds no state. Every routing method re-reads that setting at call time, so if the setting
 * changes, consecutive calls can reach different backends. Most methods reach the setting through
 * a SheetContext3. Others go through a workbook's sheet context, a cell's sheet, a grid or the
 * workbook itself, and one takes the EvaluationContext directly. HasMarker and ReadUInt16At
 * inspect bytes themselves, while CollectFrames and WritePhased add their own branching around the
 * dispatch.
 */
using System;
using System.Collections;

/// <summary>
/// Routes record buffer operations to the binary parser or to the record patcher,
/// depending on the parser mode of the owning context.
/// </summary>
internal class MessageRouter
{
	/// <summary>
	/// Pair this with Deserialize under the same mode. The backend is chosen separately on each
	/// call, so a mode change between writing and reading hands the bytes to the other backend.
	/// </summary>
	internal static byte[] Serialize(SheetContext3 context, object value)
	{
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			return BinaryRecordParser.Serialize(value);
		}
		return RecordPatcher.Serialize(value);
	}

	/// <summary>
	/// The offset is forwarded untouched, so where the value starts inside data is decided entirely
	/// by the chosen backend.
	/// </summary>
	internal static object Deserialize(SheetContext3 context, byte[] data, int offset)
	{
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			return BinaryRecordParser.Deserialize(data, offset);
		}
		return RecordPatcher.Deserialize(data, offset);
	}

	/// <summary>
	/// Both backends receive the same data and offset, and the string returned is whatever the
	/// chosen backend produces.
	/// </summary>
	internal static string DecodeText(SheetContext3 context, byte[] data, int offset)
	{
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			return BinaryRecordParser.FindUnicodeString(data, offset);
		}
		return RecordPatcher.ReadStringAt(data, offset);
	}

	/// <summary>
	/// The flag is forwarded as-is to the chosen backend, and its boolean result is returned
	/// unchanged.
	/// </summary>
	internal static bool ReadFlagged(SheetContext3 context, byte[] data, int offset, bool flag)
	{
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			return BinaryRecordParser.MatchesValueAt(data, offset, flag);
		}
		return RecordPatcher.ValidateRecord(data, offset, flag);
	}

	/// <summary>
	/// Compares two fixed byte values itself rather than calling a backend, so the mode matters
	/// only when choosing a default offset.
	/// </summary>
	internal static bool HasMarker(SheetContext3 context, byte[] data, int offset)
	{
		// An offset of -1 selects a default position that depends on the mode: 4 under the binary
		// parser and 2 otherwise.
		if (offset == -1)
		{
			offset = context.GetEvaluationContext().UseBinaryParser() ? 4 : 2;
		}
		// The buffer must hold more than offset + 4 bytes, even though only two bytes are
		// compared. For example, with offset -1 in binary mode the offset becomes 4, so a buffer
		// of 8 bytes returns false and one of 9 or more is checked.
		if (data.Length <= offset + 4)
		{
			return false;
		}
		// Both bytes must match. A mismatch in the first byte returns false before the second byte
		// is read.
		if (data[offset] != 25)
		{
			return false;
		}
		return data[offset + 1] == 1;
	}

	/// <summary>
	/// Reads an unsigned 16-bit value that follows a one-byte code, without consulting the context
	/// or the mode. Only the six listed codes carry a value. Any other code returns -1, which
	/// cannot collide with a real result because ToUInt16 yields 0 to 65535.
	/// </summary>
	internal static int ReadUInt16At(SheetContext3 context, byte[] data, int offset)
	{
		int value = -1;
		// The caller must keep offset inside data. For a listed code, offset + 2 must also be
		// inside data, or BitConverter throws.
		byte code = data[offset];
		switch (code)
		{
			case 58:
			case 59:
			case 90:
			case 91:
			case 122:
			case 123:
				// BitConverter follows the machine's byte order. On a little-endian machine, code
				// 58 followed by the bytes 0x34, 0x12 gives 0x1234, which is 4660.
				value = BitConverter.ToUInt16(data, offset + 1);
				break;
		}
		return value;
	}

	/// <summary>
	/// The mode comes from the evaluation argument rather than from source or target, so the caller
	/// decides which context governs the backend choice.
	/// </summary>
	internal static void WriteFrameWithFlags(byte[] data, int start, int end, SheetContext3 source, SheetContext3 target, int index, PathValue path, bool flag, EvaluationContext evaluation)
	{
		if (evaluation.UseBinaryParser())
		{
			BinaryRecordParser.ParseEntries(data, start, end, source, target, index, path, flag);
			return;
		}
		RecordPatcher.ScanRecords(data, start, end, source, target, index, path, flag);
	}

	/// <summary>
	/// The mode is taken from the workbook's sheet context. The returned buffer is whatever the
	/// chosen backend builds from data between start and end.
	/// </summary>
	internal static byte[] EncodeSession(byte[] data, int start, int end, WorkbookContext workbook)
	{
		if (workbook.GetSheetContext().GetEvaluationContext().UseBinaryParser())
		{
			return BinaryRecordParser.RebuildContainer(data, start, end, workbook);
		}
		return RecordPatcher.RebuildBuffer(data, start, end, workbook);
	}

	/// <summary>
	/// The mode is taken from the sheet that owns the cell, reached through that sheet's context.
	/// </summary>
	internal static void WriteConnection(byte[] data, int start, int end, CellValue8 cell)
	{
		if (cell.Sheet().GetSheetContext().GetEvaluationContext().UseBinaryParser())
		{
			BinaryRecordParser.WalkRecords(data, start, end, cell);
			return;
		}
		RecordPatcher.WalkRecords(data, start, end, cell);
	}

	/// <summary>
	/// The block bounds and row and column offsets are passed on exactly as given. Any validation
	/// of the rectangle is left to the backend.
	/// </summary>
	internal static void WriteBlock(SheetContext3 context, int firstRow, int firstColumn, int lastRow, int lastColumn, int rowOffset, int columnOffset, byte[] data, int start, int end)
	{
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			BinaryRecordParser.ParseRecords(firstRow, firstColumn, lastRow, lastColumn, rowOffset, columnOffset, data, start, end);
			return;
		}
		RecordPatcher.RebaseRecords(firstRow, firstColumn, lastRow, lastColumn, rowOffset, columnOffset, data, start, end);
	}

	/// <summary>
	/// The mode is read from targetWorkbook's own evaluation context, not from a sheet context. The
	/// target side therefore decides the backend even when source and target workbooks differ.
	/// </summary>
	internal static bool ValidateSessions(Hashtable sourceTable, Hashtable targetTable, WorkbookContext sourceWorkbook, WorkbookContext targetWorkbook, Hashtable links, int sheetIndex, int rowOffset, int columnOffset, byte[] data)
	{
		if (targetWorkbook.GetEvaluationContext().UseBinaryParser())
		{
			return BinaryRecordParser.ResolveLinks(sourceTable, targetTable, sourceWorkbook, targetWorkbook, links, sheetIndex, rowOffset, columnOffset, data);
		}
		return RecordPatcher.TryRelocate(sourceTable, targetTable, sourceWorkbook, targetWorkbook, links, sheetIndex, rowOffset, columnOffset, data);
	}

	/// <summary>
	/// The table, flag, range and offset go to the backend unchanged. Any changes to data or table
	/// are made there.
	/// </summary>
	internal static void WriteTable(SheetContext3 context, Hashtable table, bool flag, int start, int end, int offset, byte[] data)
	{
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			BinaryRecordParser.RewriteOffsets(table, flag, start, end, offset, data);
			return;
		}
		RecordPatcher.Relocate(table, flag, start, end, offset, data);
	}

	/// <summary>
	/// This method and the next two share one signature and the same workbook-based mode lookup.
	/// They differ only in which pair of backend methods they call.
	/// </summary>
	internal static void WriteSessionPayload(WorkbookContext workbook, bool flag, int firstRow, int firstColumn, int lastRow, int lastColumn, int rowOffset, int columnOffset, byte[] data)
	{
		if (workbook.GetSheetContext().GetEvaluationContext().UseBinaryParser())
		{
			BinaryRecordParser.RewriteInstructions(workbook, flag, firstRow, firstColumn, lastRow, lastColumn, rowOffset, columnOffset, data);
			return;
		}
		RecordPatcher.PatchRecords(workbook, flag, firstRow, firstColumn, lastRow, lastColumn, rowOffset, columnOffset, data);
	}

	/// <summary>
	/// Data is handed to the backend by ref, so the backend may assign a different array. That
	/// assignment only replaces this method's local parameter and does not reach the caller's
	/// variable.
	/// </summary>
	internal static void WriteSessionPayloadRef(WorkbookContext workbook, bool flag, int firstRow, int firstColumn, int lastRow, int lastColumn, int rowOffset, int columnOffset, byte[] data)
	{
		if (workbook.GetSheetContext().GetEvaluationContext().UseBinaryParser())
		{
			BinaryRecordParser.PatchBranchOffsets(workbook, flag, firstRow, firstColumn, lastRow, lastColumn, rowOffset, columnOffset, ref data);
			return;
		}
		RecordPatcher.PatchBranchTargets(workbook, flag, firstRow, firstColumn, lastRow, lastColumn, rowOffset, columnOffset, ref data);
	}

	internal static void WriteSessionChecked(WorkbookContext workbook, bool flag, int firstRow, int firstColumn, int lastRow, int lastColumn, int rowOffset, int columnOffset, byte[] data)
	{
		if (workbook.GetSheetContext().GetEvaluationContext().UseBinaryParser())
		{
			BinaryRecordParser.RewriteRecords(workbook, flag, firstRow, firstColumn, lastRow, lastColumn, rowOffset, columnOffset, data);
			return;
		}
		RecordPatcher.PatchInstructions(workbook, flag, firstRow, firstColumn, lastRow, lastColumn, rowOffset, columnOffset, data);
	}

	/// <summary>
	/// The binary mode has no counterpart here. Frames are collected only through the patcher.
	/// </summary>
	internal static ArrayList CollectFrames(byte[] data, bool flag, int firstRow, int firstColumn, int lastRow, int lastColumn, SheetContext3 context, CellGrid grid)
	{
		ArrayList frames = new ArrayList();
		// The patcher fills both lists, but only frames is returned to the caller.
		ArrayList extra = new ArrayList();
		// Under the binary parser nothing is parsed, and the empty list is returned, so callers
		// receive zero frames rather than null.
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			return frames;
		}
		RecordPatcher.CollectRanges(data, flag, firstRow, firstColumn, lastRow, lastColumn, context, grid, frames, extra);
		return frames;
	}

	/// <summary>
	/// Row, column, sink and both names are forwarded unchanged. The boolean result comes from
	/// whichever backend runs.
	/// </summary>
	internal static bool ProcessFrameOptions(byte[] data, int start, int end, int row, int column, SheetContext3 context, CellGrid grid, RecordSink2 sink, bool flag, string sheetName, string bookName)
	{
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			return BinaryRecordParser.ReadRecords(data, start, end, row, column, context, grid, sink, flag, sheetName, bookName);
		}
		return RecordPatcher.DecodeRecords(data, start, end, row, column, context, grid, sink, flag, sheetName, bookName);
	}

	/// <summary>
	/// Here the mode is read through the grid's sheet context, because no separate context
	/// parameter is passed.
	/// </summary>
	internal static bool ProcessFrameTable(int row, int column, byte[] data, int start, int end, int firstRow, int firstColumn, int count, CellGrid grid, bool flag, Hashtable table)
	{
		if (grid.GetSheetContext().GetEvaluationContext().UseBinaryParser())
		{
			return BinaryRecordParser.ScanMethodBody(row, column, data, start, end, firstRow, firstColumn, count, grid, flag, table);
		}
		return RecordPatcher.TryParseSection(row, column, data, start, end, firstRow, firstColumn, count, grid, flag, table);
	}

	internal static bool HasTrailingMarker(byte[] data, int start, int end, SheetContext3 context)
	{
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			return BinaryRecordParser.ScanMetadataRefs(data, start, end, context);
		}
		return RecordPatcher.ValidateTokens(data, start, end, context);
	}

	/// <summary>
	/// In binary mode this calls the IsValidRecord overload that also takes the two tables.
	/// ReadFlag below calls the overload without them.
	/// </summary>
	internal static bool ReadTables(byte[] data, int start, int end, SheetContext3 context, Hashtable first, Hashtable second)
	{
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			return BinaryRecordParser.IsValidRecord(data, start, end, context, first, second);
		}
		return RecordPatcher.ValidateRecordWithTables(data, start, end, context, first, second);
	}

	internal static bool ReadFlag(byte[] data, int start, int end, SheetContext3 context)
	{
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			return BinaryRecordParser.IsValidRecord(data, start, end, context);
		}
		return RecordPatcher.ValidateRecordWithSchema(data, start, end, context);
	}

	/// <summary>
	/// The index is forwarded to the backend, which decides what counts as containing it within
	/// start to end.
	/// </summary>
	internal static bool ReadFlagAt(byte[] data, int start, int end, int index, SheetContext3 context)
	{
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			return BinaryRecordParser.ContainsTargetIndex(data, start, end, index);
		}
		return RecordPatcher.ValidateRecordAtOffset(data, start, end, index);
	}

	/// <summary>
	/// The flags array is updated in place by the backend, and nothing is returned.
	/// </summary>
	internal static void ReadBoolArray(byte[] data, int start, int end, bool[] flags, SheetContext3 context)
	{
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			BinaryRecordParser.MarkReferencedIndices(data, start, end, flags);
			return;
		}
		RecordPatcher.MarkReferencedItems(data, start, end, flags);
	}

	/// <summary>
	/// The list is updated in place. The patcher uses the same MarkReferencedItems name as for the
	/// bool array, but with the SortedList overload.
	/// </summary>
	internal static void ReadSortedList(byte[] data, int start, int end, SortedList list, SheetContext3 context)
	{
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			BinaryRecordParser.MarkReferencedKeys(data, start, end, list);
			return;
		}
		RecordPatcher.MarkReferencedItems(data, start, end, list);
	}

	/// <summary>
	/// The returned list comes straight from the backend, so its contents and whether it may be
	/// empty depend on that backend.
	/// </summary>
	internal static ArrayList ReadFrames(byte[] data, int start, int end, SheetContext3 context, CellGrid grid)
	{
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			return BinaryRecordParser.ReadRecords(data, start, end, context, grid);
		}
		return RecordPatcher.ReadRanges(data, start, end, context, grid);
	}

	internal static void ReadTable(byte[] data, int start, int end, Hashtable table, SheetContext3 context)
	{
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			BinaryRecordParser.UpdateIndices(data, start, end, table, context);
			return;
		}
		RecordPatcher.UpdateRanges(data, start, end, table, context);
	}

	/// <summary>
	/// Both indices are passed through unchanged, and any rewriting of data happens inside the
	/// backend.
	/// </summary>
	internal static void ReadRange(byte[] data, int start, int end, int oldIndex, int newIndex, SheetContext3 context)
	{
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			BinaryRecordParser.PatchReferences(data, start, end, oldIndex, newIndex);
			return;
		}
		RecordPatcher.RelocateInstructions(data, start, end, oldIndex, newIndex);
	}

	/// <summary>
	/// Chooses a write routine by alignment. Right performs no write, and an align value outside
	/// the five listed cases also does nothing. Only Justify passes on the first and last row and
	/// column arguments; the other cases ignore them.
	/// </summary>
	internal static void WritePhased(CellRange4 range, int index, Align align, WorkbookContext workbook, bool flag, byte[] data, int start, int end, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		switch (align)
		{
			case Align.Left:
				WriteSessionSegment(range, index, workbook, flag, data, start, end);
				break;
			case Align.Center:
				WriteSessionBasic(range, index, workbook, flag, data, start, end);
				break;
			case Align.Right:
				break;
			case Align.Justify:
				WriteSessionFull(range, index, workbook, flag, data, start, end, firstRow, firstColumn, lastRow, lastColumn);
				break;
			case Align.Distributed:
				WriteSessionSegmentRef(range, index, workbook, flag, data, start, end);
				break;
		}
	}

	/// <summary>
	/// The mode is read through the workbook's sheet context, in the same way as the other
	/// range-based writers below.
	/// </summary>
	internal static void WriteSessionSegment(CellRange4 range, int index, WorkbookContext workbook, bool flag, byte[] data, int start, int end)
	{
		if (workbook.GetSheetContext().GetEvaluationContext().UseBinaryParser())
		{
			BinaryRecordParser.PatchRangeFixups(range, index, workbook, flag, data, start, end);
			return;
		}
		RecordPatcher.PatchRecords(range, index, workbook, flag, data, start, end);
	}

	internal static void WriteSessionSegmentRef(CellRange4 range, int index, WorkbookContext workbook, bool flag, byte[] data, int start, int end)
	{
		if (workbook.GetSheetContext().GetEvaluationContext().UseBinaryParser())
		{
			BinaryRecordParser.RewriteStream(range, index, workbook, flag, data, start, end);
			return;
		}
		RecordPatcher.RewriteRecord(range, index, workbook, flag, data, start, end);
	}

	internal static void WriteSessionFull(CellRange4 range, int index, WorkbookContext workbook, bool flag, byte[] data, int start, int end, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		if (workbook.GetSheetContext().GetEvaluationContext().UseBinaryParser())
		{
			BinaryRecordParser.DecodeCommands(range, index, workbook, flag, data, start, end, firstRow, firstColumn, lastRow, lastColumn);
			return;
		}
		RecordPatcher.DecodeRecords(range, index, workbook, flag, data, start, end, firstRow, firstColumn, lastRow, lastColumn);
	}

	internal static void WriteSessionBasic(CellRange4 range, int index, WorkbookContext workbook, bool flag, byte[] data, int start, int end)
	{
		if (workbook.GetSheetContext().GetEvaluationContext().UseBinaryParser())
		{
			BinaryRecordParser.RewriteNode(range, index, workbook, flag, data, start, end);
			return;
		}
		RecordPatcher.RewriteOperands(range, index, workbook, flag, data, start, end);
	}

	/// <summary>
	/// The extra offset is forwarded after index. Otherwise the arguments follow the same order as
	/// the other range-based writers.
	/// </summary>
	internal static void WriteSessionOffset(CellRange4 range, int index, int offset, WorkbookContext workbook, bool flag, byte[] data, int start, int end)
	{
		if (workbook.GetSheetContext().GetEvaluationContext().UseBinaryParser())
		{
			BinaryRecordParser.TranslateRecords(range, index, offset, workbook, flag, data, start, end);
			return;
		}
		RecordPatcher.RewriteCommands(range, index, offset, workbook, flag, data, start, end);
	}

	/// <summary>
	/// The boolean result from the backend is returned unchanged.
	/// </summary>
	internal static bool HasMarkerAt(SheetContext3 context, byte[] data, int start, int end)
	{
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			return BinaryRecordParser.ValidateRecords(data, start, end);
		}
		return RecordPatcher.CheckHeaderChain(data, start, end);
	}

	/// <summary>
	/// The backend builds and returns the list. This method adds nothing to it.
	/// </summary>
	internal static ArrayList ReadFrameRange(SheetContext3 context, byte[] data, int start, int end)
	{
		if (context.GetEvaluationContext().UseBinaryParser())
		{
			return BinaryRecordParser.ReadIntegerList(data, start, end);
		}
		return RecordPatcher.CollectValues(data, start, end);
	}

	/// <summary>
	/// Unlike the other workbook writers, this one takes an extend flag and a count in place of the
	/// last row and last column.
	/// </summary>
	internal static void WriteSessionFlagged(WorkbookContext workbook, bool flag, int firstRow, int firstColumn, bool extend, int rowOffset, int columnOffset, int count, byte[] data)
	{
		if (workbook.GetSheetContext().GetEvaluationContext().UseBinaryParser())
		{
			BinaryRecordParser.PatchRecordFields(workbook, flag, firstRow, firstColumn, extend, rowOffset, columnOffset, count, data);
			return;
		}
		RecordPatcher.PatchRecords(workbook, flag, firstRow, firstColumn, extend, rowOffset, columnOffset, count, data);
	}
}
