/*
 * Reads a character-to-glyph map laid out as a TrueType/OpenType cmap table, using the first
 * platform 3 subtable with encoding 0, 1 or 10 that is in format 12, or a format 4 one that
 * settles the scan. It keeps either a format 12 code-to-glyph map in groups or the format 4
 * segment arrays. FindMatchingRecords turns whichever map was loaded into CellAddress2 entries,
 * sizing each glyph through the SheetContext2. InitializeBuckets replaces the loaded map with a
 * supplied code-to-glyph list, and WriteRecord writes the segment arrays back as a one-record
 * table holding a single format 4 subtable.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class PackedRangeTableReader : RecordBase4
{
	/// <summary>
	/// Overwritten by every encoding record scanned, so together with encodingId it holds the ids
	/// of the record the constructor stopped on, which WriteRecord writes back out.
	/// </summary>
	private int platformId;
	private int encodingId;
	private int language;
	private int segCountX2;
	private int searchRange;
	private int entrySelector;
	private int rangeShift;
	private int[] endCodes;
	private int[] startCodes;
	private int[] idDeltas;
	private int[] idRangeOffsets;
	private int[] glyphIds;
	private IndexedList groups;

	internal PackedRangeTableReader(BinaryDataReader reader)
	{
		groups = new IndexedList();
		// Subtable offsets in the encoding records are relative to this position.
		int tableStart = (int)reader.BaseStream().Position;
		int version = reader.ReadUInt16();
		if (version != 0)
		{
			throw new InvalidOperationException(RecordTableEnumerator.GetString("nPNNDEF„LIGGEB\0}EA@GHF@~qtupszym{~sv{}w~xk", 1));
		}
		int tableCount = reader.ReadUInt16();
		for (int index = 0; index < tableCount; index++)
		{
			platformId = reader.ReadUInt16();
			encodingId = reader.ReadUInt16();
			int offset = reader.ReadInt32();
			if (platformId != 3 || (encodingId != 1 && encodingId != 10 && encodingId != 0))
			{
				continue;
			}
			// Saved so scanning can resume at the next encoding record after a format 4 subtable
			// has been read.
			int nextEntry = (int)reader.BaseStream().Position;
			int subtableStart = tableStart + offset;
			reader.BaseStream().Position = subtableStart;
			int format = reader.ReadUInt16();
			// A format 12 subtable ends the scan at once, while a format 4 one ends it only from
			// the last record; otherwise scanning goes on so a later matching subtable can replace
			// it.
			if (format == 12)
			{
				reader.BaseStream().Position = subtableStart;
				ReadFormat12(reader);
				return;
			}
			if (format == 4)
			{
				reader.BaseStream().Position = subtableStart;
				ReadFormat4(reader);
				if (index >= tableCount - 1)
				{
					return;
				}
				reader.BaseStream().Position = nextEntry;
			}
		}
		// Reached only when the scan finishes without returning.
		throw new InvalidOperationException(RecordTableEnumerator.GetString("?Ô\u001bq\u0098¥ŸFæŽwÿŽñ‰", 1));
	}

	private void ReadFormat4(BinaryDataReader reader)
	{
		int start = (int)reader.BaseStream().Position;
		int format = reader.ReadUInt16();
		if (format != 4)
		{
			throw new InvalidOperationException(RecordTableEnumerator.GetString("", 2));
		}
		int length = reader.ReadUInt16();
		language = reader.ReadUInt16();
		segCountX2 = reader.ReadUInt16();
		searchRange = reader.ReadUInt16();
		entrySelector = reader.ReadUInt16();
		rangeShift = reader.ReadUInt16();
		// segCountX2 holds twice the segment count, so it is halved to size the arrays.
		int segCount = segCountX2 / 2;
		endCodes = ReadUInt16Array(reader, segCount);
		// Skips the 16-bit pad that sits between endCodes and startCodes.
		reader.ReadUInt16();
		startCodes = ReadUInt16Array(reader, segCount);
		// Read signed so negative deltas keep their sign for the lookup arithmetic.
		idDeltas = ReadInt16Array(reader, segCount);
		idRangeOffsets = ReadUInt16Array(reader, segCount);
		// glyphIds takes what is left of the subtable: with length 40 and segCount 2, 14 header
		// bytes, 16 bytes of arrays and the 2-byte pad use 32, leaving 8 bytes, or 4 ids; two more
		// ids are read when at least four bytes follow the subtable.
		int end = start + length;
		int remaining = end - (int)reader.BaseStream().Position;
		int glyphCount = Math.Max(remaining, 0) / 2;
		if (end + 4 <= reader.BaseStream().Length)
		{
			glyphCount += 2;
		}
		glyphIds = ReadUInt16Array(reader, glyphCount);
	}

	private void ReadFormat12(BinaryDataReader reader)
	{
		// Skips the format, reserved, length and language fields.
		reader.ReadUInt16();
		reader.ReadUInt16();
		reader.ReadInt32();
		reader.ReadInt32();
		int groupCount = reader.ReadInt32();
		// Each group is three 32-bit values, 12 bytes, so the count cannot exceed the bytes left
		// divided by 12.
		long available = reader.BaseStream().Length - reader.BaseStream().Position;
		if (groupCount < 0 || groupCount > available / 12)
		{
			throw new InvalidOperationException(RecordTableEnumerator.GetString("", 16));
		}
		groups = new IndexedList();
		int previousEnd = -1;
		for (int i = 0; i < groupCount; i++)
		{
			int startCode = reader.ReadInt32();
			int endCode = reader.ReadInt32();
			int glyphId = reader.ReadInt32();
			// Groups must ascend without overlapping, stay within code points up to 0x10FFFF, and
			// have glyph ids that do not overflow int when incremented across the group.
			if (startCode > endCode || startCode < 0 || glyphId < 0 || startCode <= previousEnd || endCode > 0x10FFFF || glyphId > int.MaxValue - (endCode - startCode))
			{
				throw new InvalidOperationException(RecordTableEnumerator.GetString("", 16));
			}
			previousEnd = endCode;
			// Each group becomes one entry per code with consecutive glyphs: start 0x41, end 0x43
			// and glyph 10 give 0x41→10, 0x42→11 and 0x43→12.
			for (int code = startCode; code <= endCode; code++)
			{
				groups.Add(code, glyphId++);
			}
		}
		// Ends the map with 65535→0, the same shape as the terminating format 4 segment that
		// InitializeBuckets checks for.
		groups.Add(65535, 0);
	}

	/// <summary>
	/// Emits the format 12 entries first and then every code of every format 4 segment; each entry
	/// is added to the result, and those whose GetValue is 0 also go to AddEmpty.
	/// </summary>
	internal CellRecordSet FindMatchingRecords(SheetContext2 context, string name)
	{
		CellRecordSet result = new CellRecordSet();
		if (groups != null && groups.Count() > 0)
		{
			for (int i = 0; i < groups.Count(); i++)
			{
				int code = groups.GetKey(i);
				int glyphId = (int)groups.GetByIndex(i);
				CellInfo2 info = context.GetCellInfo(glyphId);
				CellAddress2 address = new CellAddress2(code, glyphId, info.Width, info.Height);
				result.Add(address);
				if (address.GetValue() == 0)
				{
					result.AddEmpty(address);
				}
			}
		}
		int segCount = endCodes.Length;
		for (int segment = 0; segment < segCount; segment++)
		{
			for (int code = startCodes[segment]; code <= endCodes[segment]; code++)
			{
				int glyphId;
				if (code == 65535)
				{
					glyphId = 0;
				}
				else
				{
					int rangeOffset = idRangeOffsets[segment];
					if (rangeOffset == 0)
					{
						// With range offset 0 the glyph is the code plus delta modulo 65536, e.g.
						// code 0x41 with delta -29 gives 36; a result of 65535 is treated as glyph
						// 0.
						glyphId = code + idDeltas[segment] & 65535;
						if (glyphId == 65535)
						{
							glyphId = 0;
						}
					}
					else if (rangeOffset == 65535)
					{
						glyphId = 0;
					}
					else
					{
						int offset = code - startCodes[segment];
						// The offset counts from this segment's idRangeOffsets entry, so
						// subtracting the entries left in that array gives a glyphIds index:
						// segCount 2, segment 0, offset 4, code at start gives 2 + 0 - 2 + 0 = 0;
						// out-of-range indexes give glyph 0.
						int index = idRangeOffsets[segment] / 2 + offset - segCount + segment;
						glyphId = (index >= 0 && index < glyphIds.Length) ? glyphIds[index] : 0;
						if (glyphId != 0)
						{
							glyphId = glyphId + idDeltas[segment] & 65535;
						}
					}
				}
				CellInfo2 info = context.GetCellInfo(glyphId);
				int key = code;
				// When the context has fewer than 255 items, codes above 0xF000 other than 65535
				// are keyed by their low 12 bits, e.g. 0xF041 becomes 0x41.
				if (context.Items.Length < 255 && code > 61440 && code != 65535)
				{
					key &= 4095;
				}
				CellAddress2 address = new CellAddress2(key, glyphId, info.Width, info.Height);
				result.Add(address);
				if (address.GetValue() == 0)
				{
					result.AddEmpty(address);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// When a format 12 map is loaded, the list simply replaces it; otherwise the list must be
	/// non-empty and end with 65535→0, and each entry becomes a single-code segment with range
	/// offset 0 and no glyphIds, so every glyph is reached through idDeltas alone.
	/// </summary>
	internal void InitializeBuckets(IndexedList list)
	{
		if (groups != null && groups.Count() > 0)
		{
			groups = list;
			return;
		}
		int last = list.Count() - 1;
		if (list.GetKey(last) != 65535 || (int)list.GetByIndex(last) != 0)
		{
			throw new InvalidOperationException(RecordTableEnumerator.GetString("", 10));
		}
		int count = list.Count();
		segCountX2 = count * 2;
		// searchRange is twice the largest power of two not above count: count 5 gives floor(log2
		// 5) = 2 and 2 << 2 = 8, then entrySelector = log2 4 = 2 and rangeShift = 10 - 8 = 2.
		searchRange = 2 << (int)Math.Floor(Math.Log((double)count) / Math.Log(2d));
		entrySelector = (int)(Math.Log(searchRange / 2d) / Math.Log(2d));
		rangeShift = 2 * count - searchRange;
		endCodes = new int[count];
		startCodes = new int[count];
		idDeltas = new int[count];
		idRangeOffsets = new int[count];
		glyphIds = new int[0];
		for (int i = 0; i < list.Count(); i++)
		{
			int code = list.GetKey(i);
			int glyphId = (int)list.GetByIndex(i);
			endCodes[i] = code;
			startCodes[i] = code;
			idDeltas[i] = glyphId - code;
		}
	}

	internal override void WriteRecord(PrimitiveWriter writer)
	{
		// Version 0 with one encoding record; offset 12 is the 4-byte header plus the single
		// 8-byte record, so the format 4 subtable follows directly.
		writer.WriteInt16(0);
		writer.WriteInt16(1);
		writer.WriteInt16(platformId);
		writer.WriteInt16(encodingId);
		writer.WriteUInt32(12u);
		WriteFormat4(writer);
	}

	private void WriteFormat4(PrimitiveWriter writer)
	{
		writer.WriteInt16(4);
		// 14 header bytes plus the 2-byte pad make 16, and four arrays of segCount 16-bit values
		// take segCountX2 * 4 bytes: 5 segments without glyph ids give 16 + 40 = 56.
		int length = 16 + segCountX2 * 4 + glyphIds.Length * 2;
		writer.WriteInt16(length);
		writer.WriteInt16(language);
		writer.WriteInt16(segCountX2);
		writer.WriteInt16(searchRange);
		writer.WriteInt16(entrySelector);
		writer.WriteInt16(rangeShift);
		WriteArray(endCodes, writer);
		writer.WriteInt16(0);
		WriteArray(startCodes, writer);
		WriteArray(idDeltas, writer);
		WriteArray(idRangeOffsets, writer);
		WriteArray(glyphIds, writer);
	}

	private static int[] ReadUInt16Array(BinaryDataReader reader, int count)
	{
		int[] values = new int[count];
		for (int i = 0; i < count; i++)
		{
			values[i] = reader.ReadUInt16();
		}
		return values;
	}

	private static int[] ReadInt16Array(BinaryDataReader reader, int count)
	{
		int[] values = new int[count];
		for (int i = 0; i < count; i++)
		{
			values[i] = reader.ReadInt16();
		}
		return values;
	}

	private static void WriteArray(int[] values, PrimitiveWriter writer)
	{
		foreach (int value in values)
		{
			writer.WriteInt16(value);
		}
	}
}
