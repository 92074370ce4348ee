/*
 * Reads an indexed lookup table out of a binary record and writes it back. The table is held
 * either as parallel per-segment arrays or as an explicit key-to-value list. The constructor scans
 * a directory of entries, considers only platform 3 with encoding 1, 10 or 0, and hands each
 * matching subtable to ReadIndexType2 (type 12) or ReadIndexType1 (type 4). FindMatchingCells
 * expands both forms into CellReference items, resolving each value through the WorksheetReader.
 * BuildIndex rebuilds the segment arrays from a key list ending in a 0xFFFF sentinel, and
 * WriteSegment emits a one-entry directory followed by the type-4 layout.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SegmentReader : RecordBase
{

private int platformId;
private int encodingId;
private int reserved;
/// <summary>
/// Holds twice the segment count: ReadIndexType1 halves it to size the arrays, and BuildIndex sets
/// it to 2 × count.
/// </summary>
private int rowCount;
private int rowCells;
private int rowLog;
private int stripeTotal;
/// <summary>
/// The four per-segment arrays hold end key, start key, delta and range offset; rowOffsetTable
/// holds the extra values that nonzero range offsets point into.
/// </summary>
private int[] firstRowIndexOffsetTable;
private int[] firstColumnIndexOffsetTable;
private int[] rowCountTable;
private int[] columnOffsetTable;
private int[] rowOffsetTable;
/// <summary>
/// Explicit key-to-value list, filled by ReadIndexType2 or BuildIndex.
/// </summary>
private IndexedValueList columnRowIndicesTable_column;

/// <summary>
/// Initializes a new instance of the <see cref="SegmentReader" /> class.</summary>
/// <param name="record">The  record.</param>
/// <exception cref="System.InvalidOperationException">The record data is invalid.</exception>
internal SegmentReader(BinaryRecordReader record)
{
	columnRowIndicesTable_column = new IndexedValueList();

	var position = (int)record.ahtx().Position;

	if (record.ahub() != 0)
	{
		throw new InvalidOperationException(RecordTableEnumerator.b("", 11));
	}

	var count = record.ahub();

	for (var i = 0; i < count; i++)
	{
		platformId = record.ahub();
		encodingId = record.ahub();

		var offset = record.ahty();

		// Other entries are skipped without moving the reader.
		if (platformId != 3 || (encodingId != 1 && encodingId != 10 && encodingId != 0))
		{
			continue;
		}

		var next = (int)record.ahtx().Position;
		var tablePosition = position + offset;

		record.ahtx().Position = tablePosition;

		var type = record.ahub();

		// A type-12 table ends the scan at once. A type-4 table returns only when it is the last
		// entry; otherwise the reader goes back to the next entry. Leaving the loop throws.
		if (type == 12)
		{
			record.ahtx().Position = tablePosition;

			ReadIndexType2(record);

			return;
		}

		if (type == 4)
		{
			record.ahtx().Position = tablePosition;

			ReadIndexType1(record);

			if (i >= count - 1)
			{
				return;
			}

			record.ahtx().Position = next;
		}
	}

	throw new InvalidOperationException(RecordTableEnumerator.b("", 11));
}

private void ReadIndexType1(BinaryRecordReader record)
{
	var position = (int)record.ahtx().Position;

	if (record.ahub() != 4)
	{
		throw new InvalidOperationException(RecordTableEnumerator.b("", 4));
	}

	var length = record.ahub();

	reserved = record.ahub();
	rowCount = record.ahub();
	rowCells = record.ahub();
	rowLog = record.ahub();
	stripeTotal = record.ahub();

	var byte2count = rowCount / 2;

	firstRowIndexOffsetTable = ReadUInt16IndexArray(record, byte2count);

	// Skips the padding value between the end-key and start-key arrays; WriteIndexType1 writes it
	// as 0.
	record.ahub();

	firstColumnIndexOffsetTable = ReadUInt16IndexArray(record, byte2count);
	rowCountTable = ReadUInt32IndexArray(record, byte2count);
	columnOffsetTable = ReadUInt16IndexArray(record, byte2count);

	var end = position + length;
	// Everything left before position + length fills rowOffsetTable, counted in two-unit steps.
	// Two more values are read when the stream holds at least 4 more past the end.
	var remainingCount = (end - (int)record.ahtx().Position) / 2;

	if (end + 4 <= record.ahtx().Length)
	{
		remainingCount += 2;
	}

	rowOffsetTable = ReadUInt16IndexArray(record, remainingCount);
}

private void ReadIndexType2(BinaryRecordReader record)
{
	record.ahub();
	record.ahub();
	record.ahty();
	record.ahty();

	var columnArrayCount = record.ahty();

	columnRowIndicesTable_column = new IndexedValueList();

	for (var i = 0; i < columnArrayCount; i++)
	{
		var first = record.ahty();
		var last = record.ahty();
		var value = record.ahty();

		// Keys must lie in 0..0x10FFFF, ranges must not run backwards, and values must not be
		// negative.
		if (first > last || first < 0 || value < 0 || last > 0x10FFFF)
		{
			throw new InvalidOperationException(RecordTableEnumerator.b("", 14));
		}

		// Keys in a group map to consecutive values: first 10, last 12, value 5 gives 10→5, 11→6
		// and 12→7.
		for (var key = first; key <= last; key++)
		{
			columnRowIndicesTable_column.abax(key, value++);
		}
	}

	columnRowIndicesTable_column.abax(ushort.MaxValue, 0);
}

internal CellBlock FindMatchingCells(WorksheetReader reader, string name)
{
	var values = new CellBlock();

	if (this.columnRowIndicesTable_column != null && this.columnRowIndicesTable_column.abax() > 0)
	{
		for (var i = 0; i < this.columnRowIndicesTable_column.abax(); i++)
		{
			var key = this.columnRowIndicesTable_column.abba(i);
			var offset = (int)this.columnRowIndicesTable_column.abax(i);
			var record = reader.aqvb(offset);
			var cell = new CellReference(key, offset, record.tyy, record.tyz);

			values.aubd(cell);

			if (cell.ibs() == 0)
			{
				values.aube(cell);
			}
		}
	}

	var columnCount = firstRowIndexOffsetTable.Length;

	for (var column = 0; column < columnCount; column++)
	{
		for (var i = firstColumnIndexOffsetTable[column]; i <= firstRowIndexOffsetTable[column]; i++)
		{
			int offset;

			if (i == ushort.MaxValue)
			{
				offset = 0;
			}
			else
			{
				var rangeOffset = columnOffsetTable[column];

				if (rangeOffset == 0)
				{
					// With a zero range offset the value is key plus delta modulo 65536. For
					// example, key 65 with delta 65500 gives 29, and a result of 0xFFFF maps to 0.
					offset = (i + rowCountTable[column]) & 65535;

					if (offset == ushort.MaxValue)
					{
						offset = 0;
					}
				}
				else if (rangeOffset == ushort.MaxValue)
				{
					offset = 0;
				}
				else
				{
					// The range offset counts from this segment's own slot, so subtracting the
					// remaining segments lands in rowOffsetTable. For example, 3 segments, segment
					// 1, offset 8 and the third key give 4 + 2 - 3 + 1 = 4.
					var index = rangeOffset / 2 + (i - firstColumnIndexOffsetTable[column]) - columnCount + column;

					offset = index >= 0 && index < rowOffsetTable.Length ? rowOffsetTable[index] : 0;

					if (offset != 0)
					{
						offset = (offset + rowCountTable[column]) & 65535;
					}
				}
			}

			var record = reader.aqvb(offset);
			var key = i;

			// With fewer than 255 entries in aquz, keys above 0xF000 keep only their low 12 bits,
			// so 0xF041 becomes 0x41.
			if (reader.aquz.Length < 255 && i > 61440 && i != ushort.MaxValue)
			{
				key &= 4095;
			}

			var row = new CellReference(key, offset, record.tyy, record.tyz);

			values.aubd(row);

			if (row.ibs() == 0)
			{
				values.aube(row);
			}
		}
	}

	return values;
}

/// <summary>
/// Builds the index tables from the specified values.
/// </summary>
/// <param name="values">The values.</param>
/// <exception cref="System.InvalidOperationException">The values are malformed.</exception>
internal void BuildIndex(IndexedValueList values)
{
	// An existing explicit list is simply replaced, and the segment arrays stay unchanged.
	if (columnRowIndicesTable_column != null && columnRowIndicesTable_column.abax() > 0)
	{
		columnRowIndicesTable_column = values;

		return;
	}

	var lastIndex = values.abax() - 1;

	if (values.abba(lastIndex) != ushort.MaxValue || (int)values.abax(lastIndex) != 0)
	{
		throw new InvalidOperationException(RecordTableEnumerator.b("", 8));
	}

	var firstCell = values.abax();

	this.rowCount = firstCell * 2;

	// For example, 5 entries give rowCount 10, rowCells 2 << 2 = 8, rowLog 2 and stripeTotal 2.
	this.rowCells = 2 << (int)System.Math.Floor(System.Math.Log(firstCell) / System.Math.Log(2));
	this.rowLog = (int)(System.Math.Log(rowCells / 2d) / System.Math.Log(2));
	this.stripeTotal = (2 * firstCell) - rowCells;


	this.firstRowIndexOffsetTable = new int[firstCell];
	this.firstColumnIndexOffsetTable = new int[firstCell];
	this.rowCountTable = new int[firstCell];
	this.columnOffsetTable = new int[firstCell];
	this.rowOffsetTable = new int[0];


	for (var i = 0; i < firstCell; i++)
	{
		var firstRow = values.abba(i);

		var lastRow = (int)values.abax(i);

		// Each entry becomes a one-key segment with zero range offset and delta value - key, so
		// FindMatchingCells gets the value back as key + delta.
		this.firstRowIndexOffsetTable[i] = firstRow;


		this.firstColumnIndexOffsetTable[i] = firstRow;

		this.rowCountTable[i] = (lastRow - firstRow);
	}
}

internal override void WriteSegment(BinaryRecordWriter stream)
{
	stream.ahtu(0);
	stream.ahtu(1);
	stream.ahtu(this.platformId);
	stream.ahtu(this.encodingId);

	// Goes in the slot the constructor reads as the entry's table offset, counted from the header
	// start.
	stream.ahtu(12u);

	WriteIndexType1(stream);
}


/// <summary>
/// Writes the index to the specified stream as an index record.
/// </summary>
/// <param name="stream">The stream.</param>
private void WriteIndexType1(BinaryRecordWriter stream)
{
	stream.ahtu(4);

	// For example, 5 segments (rowCount 10) and no extra values give 16 + 40 = 56.
	var length = 16 + this.rowCount * 4 + this.rowOffsetTable.Length * 2;

	stream.ahtu(length);

	stream.ahtu(this.reserved);
	stream.ahtu(this.rowCount);
	stream.ahtu(this.rowCells);
	stream.ahtu(this.rowLog);
	stream.ahtu(this.stripeTotal);

	WriteIntArray(this.firstRowIndexOffsetTable, stream);


	stream.ahtu(0);

	WriteIntArray(this.firstColumnIndexOffsetTable, stream);
	WriteIntArray(this.rowCountTable, stream);
	WriteIntArray(this.columnOffsetTable, stream);
	WriteIntArray(this.rowOffsetTable, stream);
}


/// <summary>
/// Reads the specified number of values with <c>ahub</c>.
/// </summary>
/// <param name="record">The record.</param>
/// <param name="arrayCount">The number of values.</param>
private static int[] ReadUInt16IndexArray(BinaryRecordReader record, int arrayCount)
{
	var result = new int[arrayCount];

	for (var i = 0; i < arrayCount; i++)
	{
		result[i] = record.ahub();
	}

	return result;
}

/// <summary>
/// Reads the specified number of values with <c>ahua</c>.
/// </summary>
/// <param name="record">The record.</param>
/// <param name="arrayCount">The number of values.</param>
private static int[] ReadUInt32IndexArray(BinaryRecordReader record, int arrayCount)
{
	var result = new int[arrayCount];

	for (var i = 0; i < arrayCount; i++)
	{
		result[i] = record.ahua();
	}

	return result;
}



/// <summary>
/// Writes an integer collection to the specified stream.
/// </summary>
/// <param name="values">The values.</param>
/// <param name="stream">The stream.</param>
private static void WriteIntArray(int[] values, BinaryRecordWriter stream)
{
	for (var i = 0; i < values.Length; i++)
	{
		var value = values[i];

		stream.ahtu(value);
	}
}
}
