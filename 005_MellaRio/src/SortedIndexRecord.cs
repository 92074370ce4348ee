/*
 * Reads, builds and writes a TrueType 'cmap' table that holds a single Windows-platform format 4
 * (segment mapping) subtable. The constructor scans the encoding records for platform 3 with
 * encoding 1 or 0 and parses the first one whose subtable is format 4. LoadOffsetTable builds the
 * same arrays from a sink of code/glyph pairs instead. FindMatchingEntries turns the segments into
 * a GlyphTable of per-character glyphs with bearings. WriteRecord serialises whichever array state
 * is current, so one of the two loaders must run before it.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

internal class SortedIndexRecord : RecordParserBase
{
	private int m_platformId;

	private int m_encodingId;

	private int m_language;

	private int m_segCountX2;

	private int m_searchRange;

	private int m_entrySelector;

	private int m_rangeShift;

	private int[] m_endCodes;

	private int[] m_startCodes;

	private int[] m_idDeltas;

	private int[] m_idRangeOffsets;

	private int[] m_glyphIds;

	internal SortedIndexRecord(BigEndianReader iStream)
	{
		// Subtable offsets in the encoding records are relative to the start of the table, so this
		// position is saved as the base.
		int num = (int)iStream.akil().Position;
		int num2 = iStream.akip();
		if (num2 != 0)
		{
			throw new InvalidOperationException(FilePassRecord.b("\u0086\u009c\u0096\u008d\u008c㚏㚍㚚㚎㚀㚊㚊㗁㗌㗆㗑㗇㗣㗅㗡㗇㗝㗋㗟㗍㜒㜈㜞㜈㜍㜋", 5));
		}
		int num3 = iStream.akip();
		for (int i = 0; i < num3; i++)
		{
			m_platformId = iStream.akip();
			m_encodingId = iStream.akip();
			// Subtable offsets are 32-bit, unlike the 16-bit fields around them.
			int offset = iStream.akim();
			if (m_platformId != 3 || (m_encodingId != 1 && m_encodingId != 0))
			{
				continue;
			}
			int current = (int)iStream.akil().Position;
			int subtableStart = num + offset;
			iStream.akil().Position = subtableStart;
			int format = iStream.akip();
			if (format != 4)
			{
				// The position is restored so the loop reads the next encoding record, not bytes
				// inside the rejected subtable.
				iStream.akil().Position = current;
				continue;
			}
			iStream.akil().Position = subtableStart;
			ReadSegmentMapping(iStream);
			return;
		}
		throw new InvalidOperationException(FilePassRecord.b("", 5));
	}

	private void ReadSegmentMapping(BigEndianReader iStream)
	{
		int start = (int)iStream.akil().Position;
		int format = iStream.akip();
		if (format != 4)
		{
			throw new InvalidOperationException(FilePassRecord.b("", 16));
		}
		int length = iStream.akip();
		m_language = iStream.akip();
		m_segCountX2 = iStream.akip();
		m_searchRange = iStream.akip();
		m_entrySelector = iStream.akip();
		m_rangeShift = iStream.akip();
		int segmentCount = m_segCountX2 / 2;
		m_endCodes = ReadUInt16Array(iStream, segmentCount);
		// Skips the reserved pad word that sits between the end-code and start-code arrays.
		iStream.akip();
		m_startCodes = ReadUInt16Array(iStream, segmentCount);
		m_idDeltas = ReadInt16Array(iStream, segmentCount);
		m_idRangeOffsets = ReadUInt16Array(iStream, segmentCount);
		int end = start + length;
		// The glyph-id array fills whatever is left of the subtable after the four segment arrays.
		// Two extra entries are read when at least four bytes lie past the subtable end, and a
		// negative count is clamped to zero.
		int glyphCount = (end - (int)iStream.akil().Position) / 2;
		if (end + 4 <= iStream.akil().Length)
		{
			glyphCount += 2;
		}
		if (glyphCount < 0)
		{
			glyphCount = 0;
		}
		m_glyphIds = ReadUInt16Array(iStream, glyphCount);
	}

	internal GlyphTable FindMatchingEntries(RenderContext2 context, string fontName)
	{
		GlyphTable table = new GlyphTable();
		int segmentCount = m_endCodes.Length;
		for (int segment = 0; segment < segmentCount; segment++)
		{
			for (int code = m_startCodes[segment]; code <= m_endCodes[segment]; code++)
			{
				int glyphIndex;
				// Code 0xFFFF, the terminating segment's code, always maps to glyph 0.
				if (code == 65535)
				{
					glyphIndex = 0;
				}
				else
				{
					int rangeOffset = m_idRangeOffsets[segment];
					if (rangeOffset == 0)
					{
						glyphIndex = (code + m_idDeltas[segment]) & 65535;
						if (glyphIndex == 65535)
						{
							glyphIndex = 0;
						}
					}
					else if (rangeOffset == 65535)
					{
						glyphIndex = 0;
					}
					else
					{
						// This turns the idRangeOffset byte offset into an index into m_glyphIds,
						// which starts right after the idRangeOffset array. For example, with
						// segmentCount 4, segment 1, rangeOffset 8 and code two past the start,
						// the index is 4 + 2 - 4 + 1 = 3. Indexes out of range give glyph 0.
						int index = rangeOffset / 2 + (code - m_startCodes[segment]) - segmentCount + segment;
						glyphIndex = (index >= 0 && index < m_glyphIds.Length) ? m_glyphIds[index] : 0;
						if (glyphIndex != 0)
						{
							glyphIndex = (glyphIndex + m_idDeltas[segment]) & 65535;
						}
					}
				}
				Bearings bearings = context.ytm(glyphIndex);
				long charCode = code;
				// When context.ytk has fewer than 255 entries, codes above 0xF000 keep only their
				// low 12 bits, so 0xF041 becomes 0x041.
				if (context.ytk.Length < 255 && code > 61440 && code != 65535)
				{
					charCode &= 4095L;
				}
				Glyph glyph = new Glyph((char)charCode, glyphIndex, bearings.iha, bearings.ihb);
				table.aife(glyph);
				if (glyph.aryv() == 0)
				{
					table.aiff(glyph);
				}
			}
		}
		return table;
	}

	internal void LoadOffsetTable(IRenderSink source)
	{
		// The last entry must map code 0xFFFF to glyph 0, the terminating segment that format 4
		// requires.
		int last = source.aiho() - 1;
		if (source.aihw(last) != 65535)
		{
			throw new InvalidOperationException(FilePassRecord.b("", 13));
		}
		if ((int)source.aihv(last) != 0)
		{
			throw new InvalidOperationException(FilePassRecord.b("", 13));
		}
		int count = source.aiho();
		m_segCountX2 = count * 2;
		// searchRange is twice the largest power of two not above count. For count 5, that is 2 <<
		// 2 = 8, entrySelector is log2(4) = 2 and rangeShift is 10 - 8 = 2.
		m_searchRange = 2 << (int)Math.Floor(Math.Log((double)count) / Math.Log(2d));
		m_entrySelector = (int)(Math.Log(m_searchRange / 2d) / Math.Log(2d));
		m_rangeShift = 2 * count - m_searchRange;
		m_endCodes = new int[count];
		m_startCodes = new int[count];
		m_idDeltas = new int[count];
		m_idRangeOffsets = new int[count];
		m_glyphIds = new int[0];
		for (int i = 0; i < source.aiho(); i++)
		{
			int code = source.aihw(i);
			int glyph = (int)source.aihv(i);
			// Each pair becomes a one-code segment whose delta maps the code straight to its
			// glyph. Because m_idRangeOffsets stays all zero, the glyph-id array is not needed.
			m_endCodes[i] = code;
			m_startCodes[i] = code;
			m_idDeltas[i] = glyph - code;
		}
	}

	internal override void WriteRecord(RecordWriter2 iStream)
	{
		iStream.akij(0);
		iStream.akij(1);
		iStream.akij(m_platformId);
		iStream.akij(m_encodingId);
		// Twelve bytes is the 4-byte table header plus the single 8-byte encoding record, so the
		// subtable follows right after them.
		iStream.akij(12u);
		WriteSubtable(iStream);
	}

	private void WriteSubtable(RecordWriter2 iStream)
	{
		iStream.akij(4);
		// This is 16 bytes of header and reserved pad, plus four arrays of segCountX2 bytes each,
		// plus 2 bytes per glyph id.
		int length = 16 + m_segCountX2 * 4 + m_glyphIds.Length * 2;
		iStream.akij(length);
		iStream.akij(m_language);
		iStream.akij(m_segCountX2);
		iStream.akij(m_searchRange);
		iStream.akij(m_entrySelector);
		iStream.akij(m_rangeShift);
		WriteArray(m_endCodes, iStream);
		iStream.akij(0);
		WriteArray(m_startCodes, iStream);
		WriteArray(m_idDeltas, iStream);
		WriteArray(m_idRangeOffsets, iStream);
		WriteArray(m_glyphIds, iStream);
	}

	private static int[] ReadUInt16Array(BigEndianReader iStream, int count)
	{
		int[] values = new int[count];
		for (int i = 0; i < count; i++)
		{
			values[i] = iStream.akip();
		}
		return values;
	}

	private static int[] ReadInt16Array(BigEndianReader iStream, int count)
	{
		int[] values = new int[count];
		for (int i = 0; i < count; i++)
		{
			values[i] = iStream.akio();
		}
		return values;
	}

	private static void WriteArray(int[] values, RecordWriter2 iStream)
	{
		foreach (int value in values)
		{
			iStream.akij(value);
		}
	}
}
