using System;

/// <summary>
/// Reads and writes a table that maps codes to indices.
/// </summary>
internal partial class RecordTableReader : RecordTableBase
{
	/// <summary>
	/// Initializes a new instance of <see cref="RecordTableReader"/>.
	/// </summary>
	/// <param name="reader">Records reader.</param>
	internal RecordTableReader(RecordReader reader)
	{
		rankIndex = new RankIndex();

		Int32 iStartPos = (Int32)reader.ahvp().Position;
		Int32 version = reader.ahvt();

		if (version != 0)
			throw new InvalidOperationException("");

		Int32 tableCount = reader.ahvt();

		for (Int32 iIndex = 0; iIndex < tableCount; iIndex++)
		{
			rowType = reader.ahvt();
			rowFlag = reader.ahvt();
			Int32 offset = reader.ahvq();

			if (rowType != 3 || (rowFlag != 1 && rowFlag != 10 && rowFlag != 0))
				continue;

			Int32 nextEntry = (Int32)reader.ahvp().Position;
			Int32 tablePos = iStartPos + offset;
			reader.ahvp().Position = tablePos;
			Int32 kind = reader.ahvt();

			if (kind == 12)
			{
				reader.ahvp().Position = tablePos;
				ReadGroupTable(reader);
				return;
			}

			if (kind == 4)
			{
				reader.ahvp().Position = tablePos;
				ReadSegmentTable(reader);

				if (iIndex >= tableCount - 1)
					return;

				reader.ahvp().Position = nextEntry;
			}
		}

		throw new InvalidOperationException("");
	}

	/// <summary>
	/// Reads a table stored as segments.
	/// </summary>
	/// <param name="reader">Records reader.</param>
	private void ReadSegmentTable(RecordReader reader)
	{
		Int32 start = (Int32)reader.ahvp().Position;
		Int32 kind = reader.ahvt();

		if (kind != 4)
			throw new InvalidOperationException("");

		Int32 length = reader.ahvt();
		firstRow = reader.ahvt();
		doubleCount = reader.ahvt();
		powerOfTwo = reader.ahvt();
		levelCount = reader.ahvt();
		extraBits = reader.ahvt();
		Int32 count = doubleCount / 2;

		valuesA = ReadArray(reader, count);
		reader.ahvt();
		valuesB = ReadArray(reader, count);
		deltas = ReadSignedArray(reader, count);
		offsets = ReadArray(reader, count);

		Int32 end = start + length;
		Int32 overflowCount = (end - (Int32)reader.ahvp().Position) / 2;

		if (end + 4 <= reader.ahvp().Length)
			overflowCount += 2;

		if (overflowCount < 0)
			throw new InvalidOperationException("");

		overflowTable = ReadArray(reader, overflowCount);
	}

	/// <summary>
	/// Reads a table stored as groups.
	/// </summary>
	/// <param name="reader">Records reader.</param>
	private void ReadGroupTable(RecordReader reader)
	{
		reader.ahvt();
		reader.ahvt();
		reader.ahvq();
		reader.ahvq();
		Int32 groupCount = reader.ahvq();

		if (groupCount < 0 || groupCount > (reader.ahvp().Length - reader.ahvp().Position) / 12)
			throw new InvalidOperationException("");

		rankIndex = new RankIndex();

		for (Int32 i = 0; i < groupCount; i++)
		{
			Int32 first = reader.ahvq();
			Int32 last = reader.ahvq();
			Int32 value = reader.ahvq();

			if (first > last || first < 0 || value < 0 || last > 0x10FFFF)
				throw new InvalidOperationException("");

			for (Int32 code = first; code <= last; code++)
				rankIndex.abco(code, value++);
		}

		rankIndex.abco(65535, 0);
	}

	/// <summary>
	/// Collects the ranges of all mapped codes.
	/// </summary>
	/// <param name="sheet">Data that describes each index.</param>
	/// <param name="name">Name of the data.</param>
	/// <returns>Collected ranges.</returns>
	internal RangeCollection FindCells(SheetData sheet, string name)
	{
		RangeCollection ranges = new RangeCollection();

		if (rankIndex != null && rankIndex.abco() > 0)
		{
			for (Int32 i = 0; i < rankIndex.abco(); i++)
			{
				Int32 code = rankIndex.abcr(i);
				Int32 index = (Int32)rankIndex.abco(i);
				CellInfo info = sheet.aqxj(index);
				CellRange range = new CellRange(code, index, info.uad, info.uae);
				ranges.audl(range);

				if (range.icf() == 0)
					ranges.audm(range);
			}
		}

		Int32 segmentCount = valuesA.Length;

		for (Int32 segment = 0; segment < segmentCount; segment++)
		{
			for (Int32 code = valuesB[segment]; code <= valuesA[segment]; code++)
			{
				Int32 index;

				if (code == 65535)
				{
					index = 0;
				}
				else
				{
					Int32 offset = offsets[segment];

					if (offset == 0)
					{
						index = (code + deltas[segment]) & 65535;

						if (index == 65535)
							index = 0;
					}
					else if (offset == 65535)
					{
						index = 0;
					}
					else
					{
						Int32 position = offsets[segment] / 2 + (code - valuesB[segment]) - segmentCount + segment;
						index = (position >= 0 && position < overflowTable.Length) ? overflowTable[position] : 0;

						if (index != 0)
							index = (index + deltas[segment]) & 65535;
					}
				}

				CellInfo info = sheet.aqxj(index);
				Int32 column = code;

				if (sheet.aqxh.Length < 255 && code > 61440 && code != 65535)
					column &= 4095;

				CellRange range = new CellRange(column, index, info.uad, info.uae);
				ranges.audl(range);

				if (range.icf() == 0)
					ranges.audm(range);
			}
		}

		return ranges;
	}

	/// <summary>
	/// Builds the segment table from the given index.
	/// </summary>
	/// <param name="index">Index of codes.</param>
	internal void BuildRankIndex(RankIndex index)
	{
		if (rankIndex != null && rankIndex.abco() > 0)
		{
			rankIndex = index;
			return;
		}

		Int32 last = index.abco() - 1;

		if (index.abcr(last) != 65535 || (Int32)index.abco(last) != 0)
			throw new InvalidOperationException("");

		Int32 count = index.abco();
		doubleCount = count * 2;
		powerOfTwo = 2 << (Int32)Math.Floor(Math.Log(count) / Math.Log(2d));
		levelCount = (Int32)(Math.Log(powerOfTwo / 2d) / Math.Log(2d));
		extraBits = 2 * count - powerOfTwo;
		valuesA = new Int32[count];
		valuesB = new Int32[count];
		deltas = new Int32[count];
		offsets = new Int32[count];
		overflowTable = new Int32[0];

		for (Int32 i = 0; i < index.abco(); i++)
		{
			Int32 code = index.abcr(i);
			Int32 value = (Int32)index.abco(i);
			valuesA[i] = code;
			valuesB[i] = code;
			deltas[i] = value - code;
		}
	}

	/// <summary>
	/// Writes the table.
	/// </summary>
	/// <param name="writer">Records writer.</param>
	internal override void WriteTo(RecordWriter writer)
	{
		writer.ahvm(0);
		writer.ahvm(1);
		writer.ahvm(rowType);
		writer.ahvm(rowFlag);
		writer.ahvm(12u);
		WriteSegmentTable(writer);
	}

	/// <summary>
	/// Writes the table as segments.
	/// </summary>
	/// <param name="writer">Records writer.</param>
	private void WriteSegmentTable(RecordWriter writer)
	{
		writer.ahvm(4);
		Int32 length = 16 + doubleCount * 4 + overflowTable.Length * 2;
		writer.ahvm(length);
		writer.ahvm(firstRow);
		writer.ahvm(doubleCount);
		writer.ahvm(powerOfTwo);
		writer.ahvm(levelCount);
		writer.ahvm(extraBits);
		WriteArray(valuesA, writer);
		writer.ahvm(0);
		WriteArray(valuesB, writer);
		WriteArray(deltas, writer);
		WriteArray(offsets, writer);
		WriteArray(overflowTable, writer);
	}

	/// <summary>
	/// Reads an array of values.
	/// </summary>
	/// <param name="reader">Records reader.</param>
	/// <param name="length">Array length.</param>
	/// <returns>New array.</returns>
	private static Int32[] ReadArray(RecordReader reader, Int32 length)
	{
		Int32[] values = new Int32[length];

		for (Int32 i = 0; i < length; i++)
			values[i] = reader.ahvt();

		return values;
	}

	/// <summary>
	/// Reads an array of signed values.
	/// </summary>
	/// <param name="reader">Records reader.</param>
	/// <param name="length">Array length.</param>
	/// <returns>New array.</returns>
	private static Int32[] ReadSignedArray(RecordReader reader, Int32 length)
	{
		Int32[] values = new Int32[length];

		for (Int32 i = 0; i < length; i++)
			values[i] = reader.ahvs();

		return values;
	}

	/// <summary>
	/// Writes an array of values.
	/// </summary>
	/// <param name="values">Values to write.</param>
	/// <param name="writer">Records writer.</param>
	private static void WriteArray(Int32[] values, RecordWriter writer)
	{
		foreach (Int32 value in values)
			writer.ahvm(value);
	}
}
