using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRecordBuffer : IDisposable, IRecordStorage, IIndexedRecord
{
	#region Search
	/// <summary>
	/// Searches the record that follows the specified one in the same row.
	/// </summary>
	/// <param name="index">The current index.</param>
	/// <param name="record">The starting record.</param>
	/// <param name="offset">The offset to begin with.</param>
	/// <param name="checkLastColumn">if set to <c>true</c> the last column of the record at the offset is read.</param>
	/// <returns>
	/// The found record
	/// </returns>
	private BiffRecord2 FindMatchingRecord(int index, BiffRecord2 record, ref int offset, bool checkLastColumn)
	{
		int lastColumn = index;
		BiffRecord2 result = null;
		if (checkLastColumn)
		{
			lastColumn = this.ReadLastColumnIndex(offset);
		}
		if (lastColumn < index + 1)
		{
			if (record != null)
			{
				offset = offset + (4 + this.dataProvider.ReadInt16(offset + 2));
			}
			if (offset < this.neg && this.ReadRecordCount(offset) == index + 1)
			{
				result = (BiffRecord2)this.GetRecord(offset);
			}
		}
		else
		{
			result = record;
		}
		return result;
	}

	private int ReadLastColumnIndex(int offset)
	{
		int length = this.dataProvider.ReadInt16(offset + 2);
		return this.dataProvider.ReadInt16(offset + 4 + length - 2);
	}
	#endregion

	#region Store
	/// <summary>
	/// Replaces the record at the specified index, together with its trailing Array and String records.
	/// </summary>
	private void WriteRecordBlock(int index, BiffRecord2 record, int position)
	{
		if (record != null && !this.HasRkBlank)
		{
			TBIFFRecord typeCode = record.TypeCode;
			if (typeCode == TBIFFRecord.RK || typeCode == TBIFFRecord.Blank)
			{
				this.HasRkBlank = true;
			}
		}
		bool found;
		int offset = this.FindRecord(index, out found);
		int size = 0;
		if (!found)
		{
			this.cachedOffset = -1;
			this.PendingRow = -1;
		}
		else
		{
			size = this.dataProvider.ReadInt16(offset + 2) + 4;
			int next = offset + size;
			if (next < this.neg)
			{
				TBIFFRecord nextType = (TBIFFRecord)this.dataProvider.ReadInt16(next);
				if (nextType == TBIFFRecord.Array)
				{
					int arrayLength = this.dataProvider.ReadInt16(next + 2);
					int arraySize = arrayLength + 4;
					next += arraySize;
					size += arraySize;
					if (next < this.neg)
					{
						nextType = (TBIFFRecord)this.dataProvider.ReadInt16(next);
					}
				}
				if (nextType == TBIFFRecord.String && (record == null || record.TypeCode != TBIFFRecord.Formula))
				{
					int stringLength = this.dataProvider.ReadInt16(next + 2);
					size += stringLength + 4;
				}
			}
		}
		BiffRecordRaw rawRecord = (BiffRecordRaw)record;
		int newSize;
		if (rawRecord != null)
		{
			newSize = rawRecord.GetStoreSize(this.Version()) + 4;
		}
		else
		{
			newSize = 0;
		}
		this.WriteRecordAt(offset, size, newSize, rawRecord, position);
		this.RegisterRecordRange(index, record);
	}
	#endregion

	#region Read
	/// <summary>
	/// Walks all records, calling the handler that matches each record type.
	/// </summary>
	private int ReadWithCallbacks(KeyComparer onRk, KeyComparer onBlank, KeyComparer onOther, object state)
	{
		int offset = 0;
		while (offset < this.neg)
		{
			TBIFFRecord typeCode = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
			switch (typeCode)
			{
				case TBIFFRecord.RK:
					offset = onRk(state);
					break;
				case TBIFFRecord.Blank:
					offset = onBlank(state);
					break;
				default:
					offset = onOther(state);
					break;
			}
		}
		return offset;
	}

	private int AdvanceRecordCursor(object state)
	{
		IndexPair pair = (IndexPair)state;
		int offset = pair.First;
		int length = this.dataProvider.ReadInt16(offset + 2);
		int size = length + 4;
		pair.Second += size;
		offset = offset + size;
		pair.First = offset;
		return offset;
	}

	/// <summary>
	/// Skips a run of adjacent RK records and adds the size of the MulRK record that replaces them.
	/// </summary>
	private int AdvanceMulRkCursor(object state)
	{
		IndexPair pair = (IndexPair)state;
		int offset = pair.First;
		int firstColumn = this.ReadRecordCount(offset);
		int lastColumn = firstColumn;
		int recordSize = 4 + this.dataProvider.ReadInt16(offset + 2);
		offset += recordSize;
		int total = pair.Second;
		while (offset < this.neg)
		{
			TBIFFRecord typeCode = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
			if (typeCode != TBIFFRecord.RK)
			{
				break;
			}
			int column = this.ReadRecordCount(offset);
			if (lastColumn + 1 != column)
			{
				break;
			}
			offset += 4 + this.dataProvider.ReadInt16(offset + 2);
			lastColumn = column;
		}
		int count = lastColumn - firstColumn + 1;
		if (count <= 1)
		{
			total += recordSize;
		}
		else
		{
			total += 6 * count + 6 + 4;
		}
		pair.Second = total;
		pair.First = offset;
		return offset;
	}

	/// <summary>
	/// Skips a run of adjacent Blank records and adds the size of the MulBlank record that replaces them.
	/// </summary>
	private int AdvanceMulBlankCursor(object state)
	{
		IndexPair pair = (IndexPair)state;
		int offset = pair.First;
		int firstColumn = this.ReadRecordCount(offset);
		int lastColumn = firstColumn;
		int recordSize = 4 + this.dataProvider.ReadInt16(offset + 2);
		offset += recordSize;
		int total = pair.Second;
		while (offset < this.neg)
		{
			TBIFFRecord typeCode = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
			if (typeCode != TBIFFRecord.Blank)
			{
				break;
			}
			int column = this.ReadRecordCount(offset);
			if (lastColumn + 1 != column)
			{
				break;
			}
			lastColumn = column;
			offset += 4 + this.dataProvider.ReadInt16(offset + 2);
		}
		int count = lastColumn - firstColumn + 1;
		if (count <= 1)
		{
			total += recordSize;
		}
		else
		{
			total += 2 * count + 6 + 4;
		}
		pair.Second = total;
		pair.First = offset;
		return offset;
	}
	#endregion

	#region Copy
	private int CopyRecordToBuffer(object state)
	{
		CopyCursor cursor = (CopyCursor)state;
		int offset = cursor.Offset;
		int length = this.dataProvider.ReadInt16(offset + 2);
		int size = length + 4;
		this.dataProvider.MoveMemory(cursor.Length, offset, size);
		cursor.Length += size;
		offset = offset + size;
		cursor.Offset = offset;
		return offset;
	}

	/// <summary>
	/// Copies a record, merging a run of adjacent RK records into one MulRK record.
	/// </summary>
	private int CopyRecordRange(object state)
	{
		CopyCursor cursor = (CopyCursor)state;
		int offset = cursor.Offset;
		int firstColumn = this.ReadRecordCount(offset);
		int lastColumn = firstColumn;
		int recordSize = 4 + this.dataProvider.ReadInt16(offset + 2);
		offset += recordSize;
		while (offset < this.neg)
		{
			TBIFFRecord typeCode = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
			if (typeCode != TBIFFRecord.RK)
			{
				break;
			}
			int column = this.ReadRecordCount(offset);
			if (lastColumn + 1 != column)
			{
				break;
			}
			offset += 4 + this.dataProvider.ReadInt16(offset + 2);
			lastColumn = column;
		}
		int count = lastColumn - firstColumn + 1;
		if (count <= 1)
		{
			offset = this.CopyRecordToBuffer(state);
		}
		else
		{
			this.BuildMulRkRecord(cursor, count);
			this.HasMultiRkBlank = true;
		}
		return offset;
	}

	/// <summary>
	/// Copies a record, merging a run of adjacent Blank records into one MulBlank record.
	/// </summary>
	private int WriteRecordFromBuffer(object state)
	{
		CopyCursor cursor = (CopyCursor)state;
		int offset = cursor.Offset;
		int destination = cursor.Length;
		int firstColumn = this.ReadRecordCount(offset);
		int lastColumn = firstColumn;
		int recordSize = 4 + this.dataProvider.ReadInt16(offset + 2);
		offset += recordSize;
		while (offset < this.neg)
		{
			TBIFFRecord typeCode = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
			if (typeCode != TBIFFRecord.Blank)
			{
				break;
			}
			int column = this.ReadRecordCount(offset);
			if (lastColumn + 1 != column)
			{
				break;
			}
			offset += 4 + this.dataProvider.ReadInt16(offset + 2);
			lastColumn = column;
		}
		int count = lastColumn - firstColumn + 1;
		if (count <= 1)
		{
			offset = this.CopyRecordToBuffer(state);
			return offset;
		}
		int dataSize = 2 * count + 6;
		MulBlankRecord record = this.CreateMulBlankRecord(cursor.Offset, count);
		this.dataProvider.WriteInt16(destination, (short)record.RecordCode);
		destination += 2;
		this.dataProvider.WriteInt16(destination, (short)dataSize);
		destination += 2;
		record.InfillInternalData(this.dataProvider, destination, this.Version());
		dataSize += 4;
		cursor.Length += dataSize;
		cursor.Offset = offset;
		this.HasMultiRkBlank = true;
		return offset;
	}

	/// <summary>
	/// Writes a MulRK record built from the specified number of RK records.
	/// </summary>
	/// <param name="cursor">The source and destination addresses.</param>
	/// <param name="count">Number of RK records.</param>
	private MulRkBlock BuildMulRkRecord(CopyCursor cursor, int count)
	{
		if (this.Version() != ExcelVersion.Version97to2003)
		{
			throw new NotSupportedException(RecordTableEnumerator.b("", 18));
		}
		int source = cursor.Offset;
		int destination = cursor.Length;
		if (source < this.cachedOffset)
		{
			this.cachedOffset = -1;
			this.PendingRow = -1;
		}
		this.dataProvider.WriteInt16(destination, 0x00BD);
		source += 2;
		destination += 2;
		int size = 6 + 6 * count;
		this.dataProvider.WriteInt16(destination, (short)size);
		source += 2;
		destination += 2;
		byte[] buffer = new byte[6];
		this.dataProvider.ReadArray(source, buffer, 4);
		short firstColumn = this.dataProvider.ReadInt16(source + 2);
		short lastColumn = (short)(firstColumn + count - 1);
		this.dataProvider.WriteBytes(destination, buffer, 0, 4);
		destination += 4;
		source = cursor.Offset + 4 + 4;
		for (int i = 0; i < count; i++)
		{
			this.dataProvider.ReadArray(source, buffer);
			this.dataProvider.WriteBytes(destination, buffer, 0, 6);
			source += 14;
			destination += 6;
		}
		this.dataProvider.WriteInt16(destination, lastColumn);
		destination += 2;
		cursor.Length = destination;
		cursor.Offset = source - 4 - 4;
		return null;
	}
	#endregion

	#region Create
	/// <summary>
	/// Creates a MulRK record from the specified number of RK records.
	/// </summary>
	/// <param name="offset">The address of the first RK record.</param>
	/// <param name="count">Number of RK records.</param>
	private MulRkBlock CreateMulRkRecord(int offset, int count)
	{
		if (offset < this.cachedOffset)
		{
			this.cachedOffset = -1;
			this.PendingRow = -1;
		}
		MulRkBlock record = (MulRkBlock)RecordFactory2.GetRecord(TBIFFRecord.MulRK);
		record.Row(this.ReadVersionedValue(offset));
		record.FirstColumn(this.ReadRecordCount(offset));
		record.LastColumn(record.FirstColumn() + count - 1);
		List<MulRkBlock.RkCell> cells = new List<MulRkBlock.RkCell>(count);
		for (int i = 0; i < count; i++)
		{
			ushort xfIndex = this.ReadWordField(offset, false);
			int rkValue = this.dataProvider.ReadInt32(offset + 10);
			MulRkBlock.RkCell cell = new MulRkBlock.RkCell(xfIndex, rkValue);
			cells.Add(cell);
			offset = offset + 14;
		}
		record.Cells(cells);
		return record;
	}

	/// <summary>
	/// Creates a MulBlank record from the specified number of Blank records.
	/// </summary>
	/// <param name="offset">The address of the first Blank record.</param>
	/// <param name="count">Number of Blank records.</param>
	private MulBlankRecord CreateMulBlankRecord(int offset, int count)
	{
		if (offset < this.cachedOffset)
		{
			this.cachedOffset = -1;
			this.PendingRow = -1;
		}
		MulBlankRecord record = (MulBlankRecord)RecordFactory2.GetRecord(TBIFFRecord.MulBlank);
		record.Row(this.ReadVersionedValue(offset));
		record.FirstColumn(this.ReadRecordCount(offset));
		record.LastColumn(record.FirstColumn() + count - 1);
		List<ushort> xfIndexes = new List<ushort>(count);
		for (int i = 0; i < count; i++)
		{
			ushort xfIndex = this.ReadWordField(offset, false);
			xfIndexes.Add(xfIndex);
			offset = offset + 10;
		}
		record.XfIndexes(xfIndexes);
		return record;
	}

	/// <summary>
	/// Collects the addresses of all MulRK and MulBlank records.
	/// </summary>
	/// <param name="blankRecord">The MulBlank record used for parsing.</param>
	/// <param name="rkRecord">The MulRK record used for parsing.</param>
	/// <param name="extraSize">The number of additional bytes needed when the records are expanded.</param>
	/// <returns>
	/// The list of addresses.
	/// </returns>
	private List<int> CollectBlockOffsets(MulBlankRecord blankRecord, MulRkBlock rkRecord, out int extraSize)
	{
		extraSize = 0;
		int offset = 0;
		List<int> offsets = new List<int>();
		while (offset < this.neg)
		{
			int size;
			BiffRecord4 record = this.ParseRecordAt(offset, blankRecord, rkRecord, out size);
			if (record != null)
			{
				extraSize = extraSize + ((record.LastColumn() - record.FirstColumn() + 1) * record.GetCellSize(this.Version()) - size);
				offsets.Add(offset);
			}
			offset += size;
		}
		return offsets;
	}

	/// <summary>
	/// Expands the MulRK and MulBlank records at the specified addresses into single records,
	/// moving the following data to make room.
	/// </summary>
	private void ShiftRecordsInBlock(List<int> offsets, int extraSize, MulBlankRecord blankRecord, MulRkBlock rkRecord, bool shiftLeft)
	{
		this.neg += extraSize;
		int end = this.neg;
		int index = offsets.Count - 1;
		while (index >= 0)
		{
			int offset = offsets[index];
			int size;
			BiffRecord4 record = this.ParseRecordAt(offset, blankRecord, rkRecord, out size);
			int next = offset + size;
			int oldEnd = end - extraSize;
			int moveLength = oldEnd - next;
			if (moveLength > 0)
			{
				this.dataProvider.MoveMemory(next + extraSize, next, moveLength);
			}
			int newSize = (record.LastColumn() - record.FirstColumn() + 1) * record.GetCellSize(this.Version());
			BiffRecordRaw[] records = record.ToRecordArray(shiftLeft);
			this.WriteRawRecords(offset, records);
			end = next + extraSize;
			extraSize -= newSize - size;
			index--;
		}
	}

	/// <summary>
	/// Reads a MulRK or MulBlank record from the specified address.
	/// </summary>
	/// <param name="offset">The address.</param>
	/// <param name="blankRecord">The record that receives MulBlank data.</param>
	/// <param name="rkRecord">The record that receives MulRK data.</param>
	/// <param name="size">The size of the record at the address.</param>
	private BiffRecord4 ParseRecordAt(int offset, MulBlankRecord blankRecord, MulRkBlock rkRecord, out int size)
	{
		BiffRecord4 result = null;
		TBIFFRecord typeCode = (TBIFFRecord)this.dataProvider.ReadInt16(offset);
		int length = this.dataProvider.ReadInt16(offset + 2);
		size = length + 4;
		if (typeCode == TBIFFRecord.MulRK)
		{
			rkRecord.Length = length;
			rkRecord.ParseStructure(this.dataProvider, offset + 4, 0, this.Version());
			result = rkRecord;
		}
		else if (typeCode == TBIFFRecord.MulBlank)
		{
			blankRecord.Length = length;
			blankRecord.ParseStructure(this.dataProvider, offset + 4, 0, this.Version());
			result = blankRecord;
		}
		return result;
	}
	#endregion

	/// <summary>
	/// Writes the single records of a multi-cell record at the specified address.
	/// </summary>
	/// <param name="offset">The address.</param>
	/// <param name="record">The multi-cell record.</param>
	/// <param name="shiftLeft">if set to <c>true</c> [shift left].</param>
	private void WriteCellRecords(int offset, BiffRecord4 record, bool shiftLeft)
	{
		BiffRecordRaw[] records = record.ToRecordArray(shiftLeft);
		this.WriteRawRecords(offset, records);
	}

	public int ReadVersionedValue(int offset)
	{
		switch (this.Version())
		{
			case ExcelVersion.Version97to2003:
				return this.dataProvider.ReadUInt16(offset + 4);
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
			case ExcelVersion.Version2016:
				return this.dataProvider.ReadInt32(offset + 4);
		}
		throw new NotSupportedException();
	}
}
