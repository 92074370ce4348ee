/*
 * Parses a binary index of code-to-glyph mappings from a RecordReader, writes it back through a
 * RecordWriter2, and expands it into a CellCollection. The constructor scans header entries and
 * jumps to a table at an offset relative to its own start position. It then reads either a group
 * table, which fills the LookupTable axuu, or a segment table, which fills the parallel arrays
 * axup to axut. FindCellsByName reads from both forms. SetLookupTable can rebuild the segment
 * arrays from a table, and WriteContent writes them out as a segment table.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetIndexReader : RecordBase2
{
	internal SheetIndexReader(RecordReader reader)
	{
		axuu = new LookupTable();
		// Entry offsets are measured from this position, so it is saved before the version is
		// read.
		int start = (int)reader.ahxo().Position;
		int version = reader.ahxs();
		if (version != 0)
		{
			throw new InvalidOperationException(RecordTableEnumerator.b("", 0));
		}
		int count = reader.ahxs();
		for (int index = 0; index < count; index++)
		{
			axui = reader.ahxs();
			axuj = reader.ahxs();
			int offset = reader.ahxp();
			if (axui == 3 && (axuj == 1 || axuj == 10 || axuj == 0))
			{
				// Saved so the scan can continue with the next entry after a segment table has
				// been read.
				int resume = (int)reader.ahxo().Position;
				int tablePosition = start + offset;
				reader.ahxo().Position = tablePosition;
				int format = reader.ahxs();
				if (format == 12)
				{
					reader.ahxo().Position = tablePosition;
					this.ReadGroupTable(reader);
					return;
				}
				else if (format == 4)
				{
					reader.ahxo().Position = tablePosition;
					this.ReadSegmentTable(reader);
					// The scan only goes on after a segment table when more entries remain. If
					// none of them matches, the loop ends and the final exception is thrown.
					if (index >= count - 1)
						return;
					reader.ahxo().Position = resume;
				}
			}
		}
		throw new InvalidOperationException(RecordTableEnumerator.b("", 0));
	}
	private void ReadSegmentTable(RecordReader reader)
	{
		int start = (int)reader.ahxo().Position;
		int format = reader.ahxs();
		if (format != 4)
		{
			throw new InvalidOperationException(RecordTableEnumerator.b("", 5));
		}
		int length = reader.ahxs();
		axuk = reader.ahxs();
		axul = reader.ahxs();
		axum = reader.ahxs();
		axun = reader.ahxs();
		axuo = reader.ahxs();
		// The stored value is twice the segment count, so axul 8 gives 4 segments.
		int segmentCount = axul / 2;
		axup = ReadUnsignedArray(reader, segmentCount);
		reader.ahxs();
		axuq = ReadUnsignedArray(reader, segmentCount);
		axur = ReadSignedArray(reader, segmentCount);
		axus = ReadUnsignedArray(reader, segmentCount);
		int end = start + length;
		int remaining = end - (int)reader.ahxo().Position;
		// Whatever remains before the table's declared end is read as trailing values. Two extra
		// values are read when at least 4 more bytes follow that end.
		int valueCount = remaining / 2;
		if (end + 4 <= reader.ahxo().Length)
		{
			valueCount += 2;
		}
		axut = ReadUnsignedArray(reader, valueCount);
	}
	private void ReadGroupTable(RecordReader reader)
	{
		reader.ahxs();
		reader.ahxs();
		reader.ahxp();
		reader.ahxp();
		int groupCount = reader.ahxp();
		axuu = new LookupTable();
		for (int group = 0; group < groupCount; group++)
		{
			int first = reader.ahxp();
			int last = reader.ahxp();
			int value = reader.ahxp();
			if (first > last || first < 0 || value < 0)
			{
				throw new InvalidOperationException(RecordTableEnumerator.b("", 17));
			}
			for (int code = first; code <= last; code++)
			{
				// Each code in the range gets the next value. For example, first 32, last 34 and
				// value 3 map 32, 33 and 34 to 3, 4 and 5.
				axuu.abek(code, value++);
			}
		}
		// The closing entry 65535 to 0 is the one SetLookupTable requires as the last entry.
		axuu.abek(65535, 0);
	}
	internal CellCollection FindCellsByName(Sheet sheet, string name)
	{
		CellCollection cells = new CellCollection();
		if (axuu != null && axuu.abek() > 0)
		{
			for (int index = 0; index < axuu.abek(); index++)
			{
				int code = axuu.aben(index);
				int glyph = (int)axuu.abek(index);
				CellInfo info = sheet.aqzl(glyph);
				CellRef cell = new CellRef(code, glyph, info.ubt, info.ubu);
				cells.aufn(cell);
				if (cell.idw() == 0)
				{
					cells.aufo(cell);
				}
			}
		}
		int segmentCount = axup.Length;
		for (int segment = 0; segment < segmentCount; segment++)
		{
			for (int code = axuq[segment]; code <= axup[segment]; code++)
			{
				int glyph;
				if (code == 65535)
				{
					glyph = 0;
				}
				else
				{
					int rangeOffset = axus[segment];
					if (rangeOffset == 0)
					{
						// The offset is added modulo 65536. Code 10 with axur -20 gives 65526.
						glyph = (code + axur[segment]) & 65535;
						if (glyph == 65535)
							glyph = 0;
					}
					else if (rangeOffset == 65535)
					{
						glyph = 0;
					}
					else
					{
						// The value index is derived from the segment's axus value and the code's
						// distance from the segment start, less the segments that come after this
						// one. An out-of-range index yields glyph 0.
						int position = axus[segment] / 2 + (code - axuq[segment]) - segmentCount + segment;
						if (position < 0 || position >= axut.Length)
						{
							glyph = 0;
						}
						else
						{
							glyph = axut[position];
							if (glyph != 0)
							{
								glyph = (glyph + axur[segment]) & 65535;
							}
						}
					}
				}
				CellInfo info = sheet.aqzl(glyph);
				int key = code;
				// Codes above 61440 are masked to their low 12 bits only when sheet.aqzj has fewer
				// than 255 entries. For example, 61441 becomes 1.
				if (sheet.aqzj.Length < 255 && code > 61440 && code != 65535)
				{
					key &= 4095;
				}
				CellRef cell = new CellRef(key, glyph, info.ubt, info.ubu);
				cells.aufn(cell);
				if (cell.idw() == 0)
				{
					cells.aufo(cell);
				}
			}
		}
		return cells;
	}
	internal void SetLookupTable(LookupTable table)
	{
		// If a lookup table is already loaded, the new one simply replaces it and the segment
		// arrays are left unchanged.
		if (axuu != null && axuu.abek() > 0)
		{
			axuu = table;
			return;
		}
		int last = table.abek() - 1;
		if (table.aben(last) != 65535 || (int)table.abek(last) != 0)
		{
			throw new InvalidOperationException(RecordTableEnumerator.b("", 7));
		}
		int count = table.abek();
		axul = count * 2;
		// For count 5, the floor of log2 is 2, so axum is 8, axun is 2 and axuo is 10 - 8 = 2.
		axum = 2 << (int)Math.Floor(Math.Log(count) / Math.Log(2d));
		axun = (int)(Math.Log(axum / 2d) / Math.Log(2d));
		axuo = 2 * count - axum;
		axup = new int[count];
		axuq = new int[count];
		axur = new int[count];
		axus = new int[count];
		axut = new int[0];
		for (int index = 0; index < table.abek(); index++)
		{
			int code = table.aben(index);
			int glyph = (int)table.abek(index);
			axup[index] = code;
			axuq[index] = code;
			// Each entry becomes a one-code segment with axus 0. FindCellsByName then takes the
			// delta path, where code plus this difference gives back the glyph.
			axur[index] = glyph - code;
		}
	}
	internal override void WriteContent(RecordWriter2 writer)
	{
		writer.ahxl(0);
		writer.ahxl(1);
		writer.ahxl(axui);
		writer.ahxl(axuj);
		writer.ahxl(12u);
		this.WriteSegmentTable(writer);
	}
	private void WriteSegmentTable(RecordWriter2 writer)
	{
		writer.ahxl(4);
		// For example, with axul 10 and no trailing values the length is 16 + 40 = 56.
		int length = 16 + (axul * 4) + (axut.Length * 2);
		writer.ahxl(length);
		writer.ahxl(axuk);
		writer.ahxl(axul);
		writer.ahxl(axum);
		writer.ahxl(axun);
		writer.ahxl(axuo);
		WriteArray(axup, writer);
		// This zero fills the slot between the two arrays, which ReadSegmentTable reads and
		// discards.
		writer.ahxl(0);
		WriteArray(axuq, writer);
		WriteArray(axur, writer);
		WriteArray(axus, writer);
		WriteArray(axut, writer);
	}
	private static int[] ReadUnsignedArray(RecordReader reader, int count)
	{
		int[] values = new int[count];
		for (int index = 0; index < count; index++)
		{
			values[index] = reader.ahxs();
		}
		return values;
	}
	private static int[] ReadSignedArray(RecordReader reader, int count)
	{
		int[] values = new int[count];
		for (int index = 0; index < count; index++)
		{
			values[index] = reader.ahxr();
		}
		return values;
	}
	private static void WriteArray(int[] values, RecordWriter2 writer)
	{
		foreach (int value in values)
		{
			writer.ahxl(value);
		}
	}
}
