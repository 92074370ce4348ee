/*
 * Parses a table whose header lists subtables by two ids and an offset, reading format 12 or
 * format 4 bodies for ids 3 with 1, 10 or 0, and writes the data back as a single format 4 body. A
 * format 12 body ends the search at once, while a format 4 body is read and the search goes on, so
 * a later matching body can replace it. Format 12 groups are expanded into code and glyph pairs in
 * axpe, and format 4 keeps its segment arrays axoz, axpa, axpb, axpc and axpd. FindCellRanges
 * turns both forms into CellReference entries, and LoadIndex rebuilds the segment arrays from a
 * sorted list before WriteTo.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class OffsetTableRecord : RecordTableBase
{
	internal OffsetTableRecord(RecordReader reader)
	{
		axpe = new SortedIndexList();
		// Subtable offsets are relative to this position, so it is captured before the version is
		// read.
		int start = (int)reader.ahsr().Position;
		int version = reader.ahsv();
		if (version != 0)
		{
			throw new InvalidOperationException(RecordTableEnumerator.b("", 8));
		}
		int tableCount = reader.ahsv();
		for (int index = 0; index < tableCount; index++)
		{
			axos = reader.ahsv();
			axot = reader.ahsv();
			int offset = reader.ahss();
			// Entries with other ids are skipped without seeking, since their offset has already
			// been consumed.
			if (axos != 3 || (axot != 1 && axot != 10 && axot != 0))
			{
				continue;
			}
			// The position after this entry is saved so the header scan can resume after a format
			// 4 body.
			int next = (int)reader.ahsr().Position;
			int tablePosition = start + offset;
			reader.ahsr().Position = tablePosition;
			int format = reader.ahsv();
			if (format == 12)
			{
				// Each reader rewinds to the subtable start because it reads the format value
				// again itself.
				reader.ahsr().Position = tablePosition;
				ReadFormat12(reader);
				return;
			}
			if (format == 4)
			{
				reader.ahsr().Position = tablePosition;
				ReadFormat4(reader);
				// Only a format 4 body in the last entry returns here; otherwise the scan goes on,
				// and the exception below is reached if no later entry returns.
				if (index >= tableCount - 1)
				{
					return;
				}
				reader.ahsr().Position = next;
			}
		}
		throw new InvalidOperationException(RecordTableEnumerator.b("", 8));
	}

	private void ReadFormat4(RecordReader reader)
	{
		int start = (int)reader.ahsr().Position;
		int format = reader.ahsv();
		if (format != 4)
		{
			throw new InvalidOperationException(RecordTableEnumerator.b("", 19));
		}
		int length = reader.ahsv();
		axou = reader.ahsv();
		axov = reader.ahsv();
		axow = reader.ahsv();
		axox = reader.ahsv();
		axoy = reader.ahsv();
		// Halving axov gives the segment count, so each of the four segment arrays holds axov / 2
		// values.
		int segmentCount = axov / 2;
		axoz = ReadValues(reader, segmentCount);
		reader.ahsv();
		axpa = ReadValues(reader, segmentCount);
		axpb = ReadSignedValues(reader, segmentCount);
		axpc = ReadValues(reader, segmentCount);
		// The rest of the declared length is read as two-byte values into axpd: length 40 with 30
		// bytes already consumed leaves 5 values, and 7 when at least four more bytes follow the
		// end in the stream.
		int end = start + length;
		int remaining = end - (int)reader.ahsr().Position;
		int glyphCount = remaining / 2;
		if (end + 4 <= reader.ahsr().Length)
		{
			glyphCount += 2;
		}
		axpd = ReadValues(reader, glyphCount);
	}

	private void ReadFormat12(RecordReader reader)
	{
		// The first four values before the group count are read and ignored.
		reader.ahsv();
		reader.ahsv();
		reader.ahss();
		reader.ahss();
		int groupCount = reader.ahss();
		axpe = new SortedIndexList();
		for (int group = 0; group < groupCount; group++)
		{
			int startCode = reader.ahss();
			int endCode = reader.ahss();
			int glyph = reader.ahss();
			if (startCode > endCode || startCode < 0 || glyph < 0 || endCode > 0x10FFFF)
			{
				throw new InvalidOperationException(RecordTableEnumerator.b("", 16));
			}
			// Each group maps consecutive codes to consecutive glyphs, so startCode 65, endCode 67
			// and glyph 10 give 65 to 10, 66 to 11 and 67 to 12.
			for (int code = startCode; code <= endCode; code++)
			{
				axpe.aazn(code, glyph++);
			}
		}
		// The closing pair of 65535 with glyph 0 is the same last entry that LoadIndex requires.
		axpe.aazn(65535, 0);
	}

	internal CellRangeCollection FindCellRanges(RecordTableSource source, string name)
	{
		CellRangeCollection result = new CellRangeCollection();
		if (axpe != null && axpe.aazn() > 0)
		{
			for (int position = 0; position < axpe.aazn(); position++)
			{
				int code = axpe.aazq(position);
				int glyph = (int)axpe.aazn(position);
				RecordEntry entry = source.aqtv(glyph);
				CellReference reference = new CellReference(code, glyph, entry.txo, entry.txp);
				result.atzx(reference);
				if (reference.iai() == 0)
				{
					result.atzy(reference);
				}
			}
		}
		int segmentCount = axoz.Length;
		for (int segment = 0; segment < segmentCount; segment++)
		{
			for (int code = axpa[segment]; code <= axoz[segment]; code++)
			{
				int glyph;
				// Code 65535 maps to glyph 0, as do a computed glyph of 65535 and a range offset
				// of 65535.
				if (code == 65535)
				{
					glyph = 0;
				}
				else
				{
					int rangeOffset = axpc[segment];
					if (rangeOffset == 0)
					{
						// With no range offset the glyph is the code plus the signed delta wrapped
						// to 16 bits, so code 65 with delta -55 gives 10.
						glyph = (code + axpb[segment]) & 65535;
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
						// The range offset counts bytes from this segment's own slot in axpc, so
						// halving it counts values and subtracting segmentCount minus segment
						// moves the origin to the start of axpd; segmentCount 4, segment 1, offset
						// 8 and a code 2 past the start give 4 + 2 - 4 + 1 = 3.
						int glyphIndex = axpc[segment] / 2 + (code - axpa[segment]) - segmentCount + segment;
						glyph = axpd[glyphIndex];
						if (glyph != 0)
						{
							glyph = (glyph + axpb[segment]) & 65535;
						}
					}
				}
				RecordEntry entry = source.aqtv(glyph);
				int key = code;
				// When aqtt has fewer than 255 items, codes above 61440 other than 65535 keep only
				// their low 12 bits, so 61505 becomes 65.
				if (source.aqtt.Length < 255 && code > 61440 && code != 65535)
				{
					key &= 4095;
				}
				CellReference reference = new CellReference(key, glyph, entry.txo, entry.txp);
				result.atzx(reference);
				if (reference.iai() == 0)
				{
					result.atzy(reference);
				}
			}
		}
		return result;
	}

	internal void LoadIndex(SortedIndexList list)
	{
		// When format 12 pairs are present the list just replaces them and the segment arrays are
		// left unchanged.
		if (axpe != null && axpe.aazn() > 0)
		{
			axpe = list;
			return;
		}
		int last = list.aazn() - 1;
		if (list.aazq(last) != 65535)
		{
			throw new InvalidOperationException(RecordTableEnumerator.b("", 12));
		}
		if ((int)list.aazn(last) != 0)
		{
			throw new InvalidOperationException(RecordTableEnumerator.b("", 12));
		}
		int count = list.aazn();
		axov = count * 2;
		// For count 5 this gives axov 10, axow 2 << 2 = 8, axox log2 of 4 = 2 and axoy 10 - 8 = 2.
		axow = 2 << (int)Math.Floor(Math.Log(count) / Math.Log(2d));
		axox = (int)(Math.Log(axow / 2d) / Math.Log(2d));
		axoy = 2 * count - axow;
		axoz = new int[count];
		axpa = new int[count];
		axpb = new int[count];
		axpc = new int[count];
		axpd = new int[0];
		// Each entry becomes a one-code segment with a zero range offset and a delta of glyph
		// minus code, so FindCellRanges computes (code + delta) & 65535 and gets the stored glyph
		// back.
		for (int index = 0; index < list.aazn(); index++)
		{
			int code = list.aazq(index);
			int glyph = (int)list.aazn(index);
			axoz[index] = code;
			axpa[index] = code;
			axpb[index] = glyph - code;
		}
	}

	internal override void WriteTo(RecordWriter writer)
	{
		// The header has one entry, carrying axos and axot and an offset of 12 to the format 4
		// body that follows.
		writer.ahso(0);
		writer.ahso(1);
		writer.ahso(axos);
		writer.ahso(axot);
		writer.ahso(12u);
		WriteFormat4(writer);
	}

	private void WriteFormat4(RecordWriter writer)
	{
		writer.ahso(4);
		// Seven header values and the pad take 16 bytes at two bytes each; four arrays of axov / 2
		// values add axov * 4 bytes, and each axpd value adds two.
		int length = 16 + axov * 4 + axpd.Length * 2;
		writer.ahso(length);
		writer.ahso(axou);
		writer.ahso(axov);
		writer.ahso(axow);
		writer.ahso(axox);
		writer.ahso(axoy);
		WriteValues(axoz, writer);
		// This zero fills the slot that ReadFormat4 reads and drops.
		writer.ahso(0);
		WriteValues(axpa, writer);
		WriteValues(axpb, writer);
		WriteValues(axpc, writer);
		WriteValues(axpd, writer);
	}

	private static int[] ReadValues(RecordReader reader, int count)
	{
		int[] values = new int[count];
		for (int index = 0; index < count; index++)
		{
			values[index] = reader.ahsv();
		}
		return values;
	}

	private static int[] ReadSignedValues(RecordReader reader, int count)
	{
		int[] values = new int[count];
		for (int index = 0; index < count; index++)
		{
			// These values are read with ahsu rather than ahsv and are used as signed deltas in
			// FindCellRanges.
			values[index] = reader.ahsu();
		}
		return values;
	}

	private static void WriteValues(int[] values, RecordWriter writer)
	{
		foreach (int value in values)
		{
			writer.ahso(value);
		}
	}
}
