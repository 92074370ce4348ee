/*
 * Parses a record that begins with a version and a list of entries, each holding two ids and an
 * offset from the record start, and keeps the first usable subtable it reaches: either a segment
 * table (aysb through aysj) or a grouped range map loaded into aysk. FindMatchingCells expands
 * whichever form was loaded into one CellRef per code, looking each glyph up in the sheet.
 * LoadIndex can instead build a segment table from an ImageCache, with one single-code segment per
 * entry. WriteRecord always emits one entry followed by the segment form.
 */
using System;

internal partial class BlockOffsetRecord : RecordBase
{
	internal BlockOffsetRecord(RecordReader reader)
	{
		aysk = new ImageCache();
		// Entry offsets are relative to this position, taken before the version is read.
		int start = (int)reader.aivp().Position;
		int version = reader.aivt();
		if (version != 0)
		{
			throw new InvalidOperationException("");
		}
		int tableCount = reader.aivt();
		for (int i = 0; i < tableCount; i++)
		{
			// ayry and ayrz are fields, so they keep the ids of the last entry read, and
			// WriteRecord writes them back out.
			ayry = reader.aivt();
			ayrz = reader.aivt();
			int offset = reader.aivq();
			if (ayry != 3)
			{
				continue;
			}
			if (ayrz != 1 && ayrz != 10 && ayrz != 0)
			{
				continue;
			}
			// The position after the entry is saved so the entry list can be resumed once the
			// subtable is read.
			int saved = (int)reader.aivp().Position;
			int target = start + offset;
			reader.aivp().Position = target;
			int format = reader.aivt();
			if (format == 12)
			{
				reader.aivp().Position = target;
				ReadRangeMap(reader);
				// A range map ends the search at once.
				return;
			}
			if (format == 4)
			{
				reader.aivp().Position = target;
				ReadSegmentTable(reader);
				// A segment table ends the constructor only when it came from the last entry;
				// otherwise scanning continues, and reaching the end of the loop throws.
				if (i >= tableCount - 1)
				{
					return;
				}
			}
			reader.aivp().Position = saved;
		}
		throw new InvalidOperationException("");
	}

	private void ReadSegmentTable(RecordReader reader)
	{
		int start = (int)reader.aivp().Position;
		int format = reader.aivt();
		if (format != 4)
		{
			throw new InvalidOperationException("");
		}
		int length = reader.aivt();
		aysa = reader.aivt();
		aysb = reader.aivt();
		aysc = reader.aivt();
		aysd = reader.aivt();
		ayse = reader.aivt();
		// aysb holds twice the segment count, so each of the four segment arrays gets aysb / 2
		// values.
		int segmentCount = aysb / 2;
		aysf = ReadValues(reader, segmentCount);
		// One value between the first and second segment arrays is read and dropped;
		// WriteSegmentTable writes a 0 there.
		reader.aivt();
		aysg = ReadValues(reader, segmentCount);
		aysh = ReadSignedValues(reader, segmentCount);
		aysi = ReadValues(reader, segmentCount);
		int end = start + length;
		int remaining = end - (int)reader.aivp().Position;
		// Everything left up to start + length goes into aysj. For example, start 100, length 40
		// and position 132 give 4 values, plus 2 more when the stream reaches at least 144, with
		// the count clamped at 0.
		int glyphCount = remaining / 2;
		if (end + 4 <= reader.aivp().Length)
		{
			glyphCount += 2;
		}
		if (glyphCount < 0)
		{
			glyphCount = 0;
		}
		aysj = ReadValues(reader, glyphCount);
	}

	private void ReadRangeMap(RecordReader reader)
	{
		// The leading header values are read only to advance the reader.
		reader.aivp();
		reader.aivt();
		reader.aivt();
		reader.aivq();
		reader.aivq();
		int groupCount = reader.aivq();
		aysk = new ImageCache();
		for (int i = 0; i < groupCount; i++)
		{
			int first = reader.aivq();
			int last = reader.aivq();
			int glyph = reader.aivq();
			if (first > last || first < 0 || glyph < 0)
			{
				throw new InvalidOperationException("");
			}
			// Each group maps consecutive codes to consecutive glyphs, so (65, 67, 10) gives
			// 65→10, 66→11 and 67→12.
			for (int code = first; code <= last; code++)
			{
				aysk.acde(code, glyph++);
			}
		}
		// A final 65535→0 pair is added, which LoadIndex requires as the last entry.
		aysk.acde(65535, 0);
	}

	internal CellRangeResult FindMatchingCells(SheetReader sheet, string fontName)
	{
		CellRangeResult result = new CellRangeResult();
		if (aysk != null && aysk.acdf() > 0)
		{
			for (int i = 0; i < aysk.acdf(); i++)
			{
				int code = aysk.acdn(i);
				int glyph = (int)aysk.acdm(i);
				CellInfo info = sheet.arxj(glyph);
				CellRef entry = new CellRef(code, glyph, info.vaj, info.vak);
				result.avdb(entry);
				if (entry.jcz() == 0)
				{
					result.avdc(entry);
				}
			}
		}
		int segmentCount = aysf.Length;
		for (int segment = 0; segment < segmentCount; segment++)
		{
			for (int code = aysg[segment]; code <= aysf[segment]; code++)
			{
				int glyph;
				if (code == 65535)
				{
					glyph = 0;
				}
				else
				{
					int rangeOffset = aysi[segment];
					if (rangeOffset == 0)
					{
						// The addition happens before the mask, so code 65 with delta -29 gives
						// 36, and the sum wraps within 16 bits.
						glyph = code + aysh[segment] & 0xFFFF;
						if (glyph == 65535)
						{
							glyph = 0;
						}
					}
					else if (rangeOffset == 65535)
					{
						glyph = 0;
					}
					else
					{
						int delta = code - aysg[segment];
						// This index points into aysj, counted from this segment's aysi slot: aysi
						// / 2 plus the code's distance from the segment start, minus the segments
						// remaining after this one.
						int index = aysi[segment] / 2 + delta - segmentCount + segment;
						glyph = (index >= 0 && index < aysj.Length) ? aysj[index] : 0;
						if (glyph != 0)
						{
							glyph = glyph + aysh[segment] & 0xFFFF;
						}
					}
				}
				CellInfo info = sheet.arxj(glyph);
				int key = code;
				// For small sheets, codes above 61440 keep only their low 12 bits, so 61473
				// becomes 33.
				if (sheet.arxh.Length < 255 && code > 61440 && code != 65535)
				{
					key &= 4095;
				}
				CellRef entry = new CellRef(key, glyph, info.vaj, info.vak);
				result.avdb(entry);
				if (entry.jcz() == 0)
				{
					result.avdc(entry);
				}
			}
		}
		return result;
	}

	internal void LoadIndex(ImageCache index)
	{
		// When a range map is already loaded, the index simply replaces it and the segment arrays
		// are left unchanged.
		if (aysk != null && aysk.acdf() > 0)
		{
			aysk = index;
			return;
		}
		int last = index.acdf() - 1;
		if (index.acdn(last) != 65535)
		{
			throw new InvalidOperationException("");
		}
		if ((int)index.acdm(last) != 0)
		{
			throw new InvalidOperationException("");
		}
		int count = index.acdf();
		aysb = count * 2;
		// aysc is twice the largest power of two not above count. For count 5 that gives aysc 8,
		// aysd 2 and ayse 2.
		aysc = 2 << (int)Math.Floor(Math.Log(count) / Math.Log(2.0));
		aysd = (int)(Math.Log(aysc / 2.0) / Math.Log(2.0));
		ayse = 2 * count - aysc;
		aysf = new int[count];
		aysg = new int[count];
		aysh = new int[count];
		aysi = new int[count];
		// Each segment gets start = end = code and delta = glyph - code, so aysi stays all zeros
		// and no aysj values are needed.
		aysj = new int[0];
		for (int i = 0; i < count; i++)
		{
			int code = index.acdn(i);
			int glyph = (int)index.acdm(i);
			aysf[i] = code;
			aysg[i] = code;
			aysh[i] = glyph - code;
		}
	}

	internal override void WriteRecord(RecordWriter4 writer)
	{
		writer.aivn(0);
		writer.aivn(1);
		writer.aivn(ayry);
		writer.aivn(ayrz);
		// The constant 12 sits where the reader expects the entry's offset from the record start.
		writer.aivn(12u);
		WriteSegmentTable(writer);
	}

	private void WriteSegmentTable(RecordWriter4 writer)
	{
		writer.aivm();
		writer.aivn(4);
		// aysb * 4 covers the four segment arrays of aysb / 2 values each.
		int length = 16 + aysb * 4 + aysj.Length * 2;
		writer.aivn(length);
		writer.aivn(aysa);
		writer.aivn(aysb);
		writer.aivn(aysc);
		writer.aivn(aysd);
		writer.aivn(ayse);
		WriteValues(aysf, writer);
		writer.aivn(0);
		WriteValues(aysg, writer);
		WriteValues(aysh, writer);
		WriteValues(aysi, writer);
		WriteValues(aysj, writer);
	}

	private static int[] ReadValues(RecordReader reader, int count)
	{
		int[] array = new int[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = reader.aivt();
		}
		return array;
	}

	private static int[] ReadSignedValues(RecordReader reader, int count)
	{
		int[] array = new int[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = reader.aivs();
		}
		return array;
	}

	private static void WriteValues(int[] values, RecordWriter4 writer)
	{
		int[] array = values;
		for (int i = 0; i < array.Length; i++)
		{
			int value = array[i];
			writer.aivn(value);
		}
	}
}
