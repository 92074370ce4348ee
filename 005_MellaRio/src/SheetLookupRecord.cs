/*
 * Reads and writes a segmented code-to-glyph mapping laid out like an OpenType cmap table, with
 * format 4 and format 12 subtables. The constructor scans the encoding records and fills either
 * the format 4 segment arrays or glyphMap. FindRanges turns both into per-code ranges for a sheet.
 * SetTable rebuilds the segments from an explicit table, and WriteContent always writes one record
 * followed by a format 4 subtable.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetLookupRecord : RecordBase
{
	/// <summary>
	/// Hold the values from the last record the constructor examined; WriteContent writes them back
	/// unchanged.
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

	private LookupTable glyphMap;

	internal SheetLookupRecord(RecordReader2 reader)
	{
		glyphMap = new LookupTable();
		int start = (int)reader.ajlx().Position;
		int version = reader.ajmb();
		if (version != 0)
		{
			throw new InvalidOperationException(RecordTableEnumerator.b("", 5));
		}
		int count = reader.ajmb();
		for (int i = 0; i < count; i++)
		{
			platformId = reader.ajmb();
			encodingId = reader.ajmb();
			int offset = reader.ajly();
			// Only platform 3 records with encoding 1, 10 or 0 are examined; other formats found
			// there are passed over.
			if (platformId != 3 || (encodingId != 1 && encodingId != 10 && encodingId != 0))
			{
				continue;
			}
			int next = (int)reader.ajlx().Position;
			int tablePosition = start + offset;
			reader.ajlx().Position = tablePosition;
			int format = reader.ajmb();
			// A format 12 subtable ends the scan at once.
			if (format == 12)
			{
				reader.ajlx().Position = tablePosition;
				ReadFormat12(reader);
				return;
			}
			if (format == 4)
			{
				reader.ajlx().Position = tablePosition;
				ReadFormat4(reader);
				if (i >= count - 1)
				{
					return;
				}
				// After a format 4 read, the scan goes back to the record list so a later format
				// 12 record can still be picked.
				reader.ajlx().Position = next;
			}
		}
		throw new InvalidOperationException(RecordTableEnumerator.b("", 5));
	}

	private void ReadFormat4(RecordReader2 reader)
	{
		int start = (int)reader.ajlx().Position;
		int format = reader.ajmb();
		if (format != 4)
		{
			throw new InvalidOperationException(RecordTableEnumerator.b("", 5));
		}
		int length = reader.ajmb();
		language = reader.ajmb();
		segCountX2 = reader.ajmb();
		searchRange = reader.ajmb();
		entrySelector = reader.ajmb();
		rangeShift = reader.ajmb();
		int segCount = segCountX2 / 2;
		endCodes = ReadUInt16Array(reader, segCount);
		// A value between the end and start codes is read and discarded; WriteFormat4 writes 0 in
		// its place.
		reader.ajmb();
		startCodes = ReadUInt16Array(reader, segCount);
		idDeltas = ReadInt16Array(reader, segCount);
		idRangeOffsets = ReadUInt16Array(reader, segCount);
		int end = start + length;
		int remaining = end - (int)reader.ajlx().Position;
		// Glyph ids fill the rest of the subtable: if length is 40 and the arrays end at start+32,
		// remaining is 8, giving 4 ids, or 6 when end + 4 still lies within the stream.
		int glyphCount = Math.Max(0, remaining / 2);
		if (end + 4 <= reader.ajlx().Length)
		{
			glyphCount += 2;
		}
		glyphIds = ReadUInt16Array(reader, glyphCount);
	}

	private void ReadFormat12(RecordReader2 reader)
	{
		reader.ajmb();
		reader.ajmb();
		reader.ajly();
		reader.ajly();
		int groupCount = reader.ajly();
		glyphMap = new LookupTable();
		int previousEnd = -1;
		for (int group = 0; group < groupCount; group++)
		{
			int startCode = reader.ajly();
			int endCode = reader.ajly();
			int startGlyph = reader.ajly();
			// Groups must be ascending and non-overlapping, within 0..1114111, or the read fails.
			if (startCode > endCode || startCode < 0 || startGlyph < 0 || endCode > 1114111 || startCode <= previousEnd)
			{
				throw new InvalidOperationException(RecordTableEnumerator.b("", 8));
			}
			previousEnd = endCode;
			// Codes map to consecutive glyphs: group 65..67 with startGlyph 10 gives 65→10, 66→11,
			// 67→12.
			for (int code = startCode; code <= endCode; code++)
			{
				glyphMap.acte(code, startGlyph++);
			}
		}
		// A closing 65535→0 entry is added, which is the entry SetTable requires last.
		glyphMap.acte(65535, 0);
	}

	internal RangeCollection FindRanges(Worksheet3 sheet, string name)
	{
		RangeCollection ranges = new RangeCollection();
		if (glyphMap != null && glyphMap.acte() > 0)
		{
			for (int index = 0; index < glyphMap.acte(); index++)
			{
				int code = glyphMap.acth(index);
				int glyph = (int)glyphMap.acte(index);
				CellLocation2 location = sheet.asow(glyph);
				CellRange6 range = new CellRange6(code, glyph, location.vpd, location.vpe);
				ranges.avus(range);
				if (range.jpt() == 0)
				{
					ranges.avut(range);
				}
			}
		}
		int segmentCount = endCodes.Length;
		for (int segment = 0; segment < segmentCount; segment++)
		{
			for (int code = startCodes[segment]; code <= endCodes[segment]; code++)
			{
				int glyph;
				if (code == 65535)
				{
					glyph = 0;
				}
				else if (idRangeOffsets[segment] == 0)
				{
					// Deltas wrap modulo 65536: code 65 with delta -29 gives glyph 36.
					glyph = (code + idDeltas[segment]) & 65535;
					if (glyph == 65535)
					{
						glyph = 0;
					}
				}
				else if (idRangeOffsets[segment] == 65535)
				{
					glyph = 0;
				}
				else
				{
					int offset = code - startCodes[segment];
					// The range offset counts from the segment's own idRangeOffsets entry, so the
					// index is rebased into glyphIds: offset 8, code start+2, 4 segments, segment
					// 1 gives 4+2-4+1 = 3; out-of-range indexes yield glyph 0.
					int glyphIndex = idRangeOffsets[segment] / 2 + offset - segmentCount + segment;
					glyph = (glyphIndex >= 0 && glyphIndex < glyphIds.Length) ? glyphIds[glyphIndex] : 0;
					if (glyph != 0)
					{
						glyph = (glyph + idDeltas[segment]) & 65535;
					}
				}
				CellLocation2 location = sheet.asow(glyph);
				int charCode = code;
				// For sheets whose asou holds fewer than 255 items, codes above 61440 keep only
				// their low 12 bits, e.g. 61473 becomes 33.
				if (sheet.asou.Length < 255 && code > 61440 && code != 65535)
				{
					charCode &= 4095;
				}
				CellRange6 range = new CellRange6(charCode, glyph, location.vpd, location.vpe);
				ranges.avus(range);
				if (range.jpt() == 0)
				{
					ranges.avut(range);
				}
			}
		}
		return ranges;
	}

	internal void SetTable(LookupTable table)
	{
		// With format 12 data already present, only the map is replaced and the segment arrays
		// stay as they were.
		if (glyphMap != null && glyphMap.acte() > 0)
		{
			glyphMap = table;
			return;
		}
		int last = table.acte() - 1;
		// The table must end with 65535→0, as ReadFormat12 produces.
		if (table.acth(last) != 65535 || (int)table.acte(last) != 0)
		{
			throw new InvalidOperationException(RecordTableEnumerator.b("", 12));
		}
		int count = table.acte();
		segCountX2 = count * 2;
		// For 5 entries: searchRange = 2 << 2 = 8, entrySelector = log2(4) = 2, rangeShift = 10 -
		// 8 = 2.
		searchRange = 2 << (int)Math.Floor(Math.Log(count) / Math.Log(2.0));
		entrySelector = (int)(Math.Log(searchRange / 2.0) / Math.Log(2.0));
		rangeShift = 2 * count - searchRange;
		endCodes = new int[count];
		startCodes = new int[count];
		idDeltas = new int[count];
		idRangeOffsets = new int[count];
		glyphIds = new int[0];
		for (int index = 0; index < table.acte(); index++)
		{
			int code = table.acth(index);
			int glyph = (int)table.acte(index);
			// Each entry becomes a one-code segment whose delta reproduces its glyph: code 65 and
			// glyph 36 give delta -29, which FindRanges maps back to 36.
			endCodes[index] = code;
			startCodes[index] = code;
			idDeltas[index] = glyph - code;
		}
	}

	internal override void WriteContent(RecordWriter writer)
	{
		writer.ajlu(0);
		writer.ajlu(1);
		writer.ajlu(platformId);
		writer.ajlu(encodingId);
		// The constructor adds this offset to the table start, and the format 4 subtable written
		// next must begin there.
		writer.ajlu(12u);
		WriteFormat4(writer);
	}

	private void WriteFormat4(RecordWriter writer)
	{
		writer.ajlu(4);
		// 16 covers the seven header values plus the zero between endCodes and startCodes, at two
		// bytes each; the four segment arrays add segCountX2*4, so 3 segments with no glyph ids
		// give 40.
		int length = 16 + segCountX2 * 4 + glyphIds.Length * 2;
		writer.ajlu(length);
		writer.ajlu(language);
		writer.ajlu(segCountX2);
		writer.ajlu(searchRange);
		writer.ajlu(entrySelector);
		writer.ajlu(rangeShift);
		WriteArray(endCodes, writer);
		writer.ajlu(0);
		WriteArray(startCodes, writer);
		WriteArray(idDeltas, writer);
		WriteArray(idRangeOffsets, writer);
		WriteArray(glyphIds, writer);
	}

	private static int[] ReadUInt16Array(RecordReader2 reader, int count)
	{
		int[] array = new int[count];
		int index = 0;
		while (index < count)
		{
			array[index] = reader.ajmb();
			index++;
		}
		return array;
	}

	private static int[] ReadInt16Array(RecordReader2 reader, int count)
	{
		int[] array = new int[count];
		int index = 0;
		while (index < count)
		{
			array[index] = reader.ajma();
			index++;
		}
		return array;
	}

	private static void WriteArray(int[] values, RecordWriter writer)
	{
		int[] array = values;
		int index = 0;
		while (index < array.Length)
		{
			writer.ajlu(array[index]);
			index++;
		}
	}
}
