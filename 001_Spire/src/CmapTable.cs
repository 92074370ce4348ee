/*
 * Reads, rebuilds and writes a TrueType/OpenType cmap table, using only the format 4 segment
 * mapping. The reading constructor scans the encoding records for the first platform 3 record with
 * encoding 1 or 0 whose subtable is format 4, and loads that subtable's arrays into fields.
 * GetGlyphs walks those segments to map each character code to a glyph and its metrics. Build
 * replaces the arrays with one single-code segment per map entry. Write then emits a one-record
 * table whose subtable starts right after the 12-byte header.
 */
using System;

internal partial class CmapTable : FontTable
{
	internal CmapTable(BinaryDataReader reader)
	{
		// Subtable offsets in the encoding records are relative to this start position.
		int tableStart = (int)reader.BaseStream().Position;
		if (reader.ReadUInt16() != 0)
		{
			throw new InvalidOperationException(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", 12));
		}
		int tableCount = reader.ReadUInt16();
		for (int i = 0; i < tableCount; i++)
		{
			// These fields are overwritten for every record read, so after a match they hold the
			// chosen record's ids, which Write later emits.
			platformId = reader.ReadUInt16();
			encodingId = reader.ReadUInt16();
			int offset = reader.ReadInt32();
			if (platformId != 3 || (encodingId != 1 && encodingId != 0))
			{
				continue;
			}
			// Saved so that a subtable that is not format 4 can be skipped by returning to the
			// next encoding record.
			int position = (int)reader.BaseStream().Position;
			int subtableStart = tableStart + offset;
			reader.BaseStream().Position = subtableStart;
			int format = reader.ReadUInt16();
			if (format != 4)
			{
				reader.BaseStream().Position = position;
				continue;
			}
			// Rewound because ReadFormat4 reads and checks the format field itself.
			reader.BaseStream().Position = subtableStart;
			ReadFormat4(reader);
			return;
		}
		throw new InvalidOperationException(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", 12));
	}

	private void ReadFormat4(BinaryDataReader reader)
	{
		int start = (int)reader.BaseStream().Position;
		int format = reader.ReadUInt16();
		if (format != 4)
		{
			throw new InvalidOperationException(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", 7));
		}
		int length = reader.ReadUInt16();
		language = reader.ReadUInt16();
		segCountX2 = reader.ReadUInt16();
		searchRange = reader.ReadUInt16();
		entrySelector = reader.ReadUInt16();
		rangeShift = reader.ReadUInt16();
		int segCount = segCountX2 / 2;
		endCodes = ReadUInt16Array(reader, segCount);
		// Skips the reserved pad word that sits between the end code and start code arrays.
		reader.ReadUInt16();
		startCodes = ReadUInt16Array(reader, segCount);
		idDeltas = ReadInt16Array(reader, segCount);
		idRangeOffsets = ReadUInt16Array(reader, segCount);
		int end = start + length;
		// The bytes of the subtable that follow the four segment arrays are read as the glyph id
		// array, two bytes per entry.
		int remaining = end - (int)reader.BaseStream().Position;
		int glyphCount = remaining > 0 ? remaining / 2 : 0;
		if (end + 4 <= reader.BaseStream().Length)
		{
			glyphCount += 2;
		}
		glyphIds = ReadUInt16Array(reader, glyphCount);
	}

	internal GlyphList GetGlyphs(GlyphInfoProvider provider, string name)
	{
		GlyphList glyphs = new GlyphList();
		int segCount = endCodes.Length;
		for (int segment = 0; segment < segCount; segment++)
		{
			// Every code from the segment's start code to its end code inclusive is mapped; a
			// segment whose start exceeds its end yields nothing.
			for (int code = startCodes[segment]; code <= endCodes[segment]; code++)
			{
				int glyphId;
				// Code 65535 maps to glyph 0 whatever the segment says.
				if (code == 65535)
				{
					glyphId = 0;
				}
				else if (idRangeOffsets[segment] == 0)
				{
					// With no range offset, the glyph is the code plus the delta modulo 65536; for
					// example, code 65 with delta -62 gives glyph 3.
					glyphId = (code + idDeltas[segment]) & 65535;
					if (glyphId == 65535)
					{
						glyphId = 0;
					}
				}
				else if (idRangeOffsets[segment] == 65535)
				{
					glyphId = 0;
				}
				else
				{
					int delta = code - startCodes[segment];
					// Converts the offset, which counts bytes from this segment's idRangeOffsets
					// slot, into an index into glyphIds, the array stored right after
					// idRangeOffsets. For segCount 4, segment 2, offset 8 and a code-to-start
					// difference of 1, the index is 4 + 1 - 4 + 2 = 3.
					int index = idRangeOffsets[segment] / 2 + delta - segCount + segment;
					if (index < 0 || index >= glyphIds.Length)
					{
						glyphId = 0;
					}
					else
					{
						glyphId = glyphIds[index];
						// A glyph of 0 taken from the array stays 0; any other value is shifted by
						// the delta modulo 65536.
						if (glyphId != 0)
						{
							glyphId = (glyphId + idDeltas[segment]) & 65535;
						}
					}
				}
				ComponentSet info = provider.GetGlyphInfo(glyphId);
				long charCode = code;
				// For font names under 255 characters, codes above 0xF000 keep only their low 12
				// bits, so 0xF041 is reported as 0x41.
				if (provider.FontName.Length < 255 && code > 61440 && code != 65535)
				{
					charCode &= 4095L;
				}
				GlyphMetrics metrics = new GlyphMetrics((char)charCode, glyphId, info.AdvanceWidth, info.LeftBearing);
				glyphs.Add(metrics);
				// Metrics with a zero ascent are also recorded through AddEmpty, in addition to
				// the normal Add.
				if (metrics.Ascent() == 0)
				{
					glyphs.AddEmpty(metrics);
				}
			}
		}
		return glyphs;
	}

	internal void Build(OffsetMap map)
	{
		int last = map.Count() - 1;
		// The map must end with code 65535 mapped to glyph 0, which is the closing segment a
		// format 4 table requires.
		if (map.GetCode(last) != 65535 || (int)map.GetGlyph(last) != 0)
		{
			throw new InvalidOperationException(Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", 2));
		}
		int segCount = map.Count();
		segCountX2 = segCount * 2;
		// The search fields follow the format 4 header rules: for 5 segments, searchRange is 2 <<
		// 2 = 8, entrySelector is log2(4) = 2 and rangeShift is 10 - 8 = 2.
		searchRange = 2 << (int)Math.Floor(Math.Log(segCount) / Math.Log(2.0));
		entrySelector = (int)(Math.Log((double)searchRange / 2.0) / Math.Log(2.0));
		rangeShift = 2 * segCount - searchRange;
		endCodes = new int[segCount];
		startCodes = new int[segCount];
		idDeltas = new int[segCount];
		idRangeOffsets = new int[segCount];
		// No glyph id array is kept. Each code becomes its own one-code segment whose delta alone
		// yields the glyph, so idRangeOffsets stay zero.
		glyphIds = new int[0];
		for (int i = 0; i < map.Count(); i++)
		{
			int code = map.GetCode(i);
			int glyph = (int)map.GetGlyph(i);
			endCodes[i] = code;
			startCodes[i] = code;
			// For code 65 mapped to glyph 3, the stored delta is -62.
			idDeltas[i] = glyph - code;
		}
	}

	internal override void Write(BigEndianWriter writer)
	{
		writer.WriteUInt16(0);
		writer.WriteUInt16(1);
		writer.WriteUInt16(platformId);
		writer.WriteUInt16(encodingId);
		// Offset 12 is the 4-byte table header plus the single 8-byte encoding record, so the
		// subtable follows directly.
		writer.WriteUInt32(12u);
		WriteFormat4(writer);
	}

	private void WriteFormat4(BigEndianWriter writer)
	{
		writer.WriteUInt16(4);
		// Length in bytes: 16 for the seven header words plus the pad word, then four arrays of
		// segCountX2 bytes each, then two bytes per glyph id. For example, 5 segments with no
		// glyph ids give 56.
		int units = 16 + segCountX2 * 4 + glyphIds.Length * 2;
		writer.WriteUInt16(units);
		writer.WriteUInt16(language);
		writer.WriteUInt16(segCountX2);
		writer.WriteUInt16(searchRange);
		writer.WriteUInt16(entrySelector);
		writer.WriteUInt16(rangeShift);
		WriteArray(endCodes, writer);
		// Reserved pad word between the end and start codes, matching the word ReadFormat4 skips.
		writer.WriteUInt16(0);
		WriteArray(startCodes, writer);
		WriteArray(idDeltas, writer);
		WriteArray(idRangeOffsets, writer);
		WriteArray(glyphIds, writer);
	}

	private static int[] ReadUInt16Array(BinaryDataReader reader, int count)
	{
		int[] array = new int[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = reader.ReadUInt16();
		}
		return array;
	}

	private static int[] ReadInt16Array(BinaryDataReader reader, int count)
	{
		int[] array = new int[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = reader.ReadInt16();
		}
		return array;
	}

	private static void WriteArray(int[] values, BigEndianWriter writer)
	{
		for (int i = 0; i < values.Length; i++)
		{
			int value = values[i];
			writer.WriteUInt16(value);
		}
	}
}
