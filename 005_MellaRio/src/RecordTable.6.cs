/// <summary>
/// Reads and writes a TrueType/OpenType character-map table that holds one format 4 subtable. The
/// constructor scans the encoding records for platform 3 with encoding 1 or 0 whose subtable is
/// format 4, and Read fills the segment arrays from it. LoadIndexes instead builds the arrays from
/// a one-to-one code list. FindEntry walks every code of every segment and produces its mapped
/// glyph, and WriteBody writes the same fields back as a table with a single record. One of the two
/// filling paths must run before FindEntry or WriteBody is called.
/// </summary>
internal class RecordTable : RecordBase3
{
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

	internal RecordTable(RecordReader A_0)
	{
		// Subtable offsets in the encoding records are relative to this table start.
		int position = (int)A_0.ahpb().Position;
		int version = A_0.ahpf();
		if (version != 0)
		{
			throw new System.InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吊匟峥崝崞崣崴崥埩坥崭峰峡崨崶崠峠", 6));
		}
		int count = A_0.ahpf();
		for (int i = 0; i < count; i++)
		{
			// The fields keep the last record read, so after a match they hold the chosen platform
			// and encoding.
			platformId = A_0.ahpf();
			encodingId = A_0.ahpf();
			int tableOffset = A_0.ahpc();
			if (platformId == 3 && (encodingId == 1 || encodingId == 0))
			{
				int offset = (int)A_0.ahpb().Position;
				int tableStart = position + tableOffset;
				A_0.ahpb().Position = (long)tableStart;
				// Peeks at the subtable format; for a subtable that is not format 4, the reader is
				// put back after the current record so the scan goes on.
				if (A_0.ahpf() != 4)
				{
					A_0.ahpb().Position = (long)offset;
					continue;
				}
				// Rewinds so that Read sees the format word again and checks it itself.
				A_0.ahpb().Position = (long)tableStart;
				Read(A_0);
				return;
			}
		}
		throw new System.InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("吊匟峥崝崞崣崴崥埩坥崭峰峡崨崶崠峠", 6));
	}

	private void Read(RecordReader A_0)
	{
		int start = (int)A_0.ahpb().Position;
		int format = A_0.ahpf();
		if (format != 4)
		{
			throw new System.InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("嘊嘟嘣嘈嘁嗖唳儠怱儶儶儠", 17));
		}
		int length = A_0.ahpf();
		language = A_0.ahpf();
		segCountX2 = A_0.ahpf();
		searchRange = A_0.ahpf();
		entrySelector = A_0.ahpf();
		rangeShift = A_0.ahpf();
		int count = segCountX2 >> 1;
		endCodes = ReadUnsignedArray(A_0, count);
		// Skips the reserved pad word between the end-code and start-code arrays.
		A_0.ahpf();
		startCodes = ReadUnsignedArray(A_0, count);
		idDeltas = ReadSignedArray(A_0, count);
		idRangeOffsets = ReadUnsignedArray(A_0, count);
		int end = start + length;
		// The glyph index array fills the rest of the subtable at two bytes per entry. When at
		// least four more bytes remain in the stream past the declared end, two extra entries are
		// read as well. A declared length shorter than the bytes already consumed yields an empty
		// array.
		int glyphCount = (end - (int)A_0.ahpb().Position) / 2;
		if (end + 4 <= A_0.ahpb().Length)
		{
			glyphCount += 2;
		}
		if (glyphCount < 0)
		{
			glyphCount = 0;
		}
		glyphIds = ReadUnsignedArray(A_0, glyphCount);
	}

	internal ResultSet FindEntry(Sheet A_0, string A_1)
	{
		ResultSet result = new ResultSet();
		int segCount = endCodes.Length;
		for (int i = 0; i < segCount; i++)
		{
			for (int code = startCodes[i]; code <= endCodes[i]; code++)
			{
				int glyph;
				// Code 65535 always maps to glyph 0.
				if (code == 65535)
				{
					glyph = 0;
				}
				else
				{
					int rangeOffset = idRangeOffsets[i];
					if (rangeOffset == 0)
					{
						// With no range offset, the glyph is the code plus the delta modulo 65536,
						// e.g. code 65 with delta -29 gives 36; a result of 65535 is treated as no
						// glyph.
						glyph = code + idDeltas[i] & 65535;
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
						// idRangeOffset counts bytes from its own slot in idRangeOffsets, and
						// glyphIds starts right after that array, so subtracting segCount - i
						// turns it into a glyphIds index. For example, segCount 3, i 1, offset 4
						// and the segment's first code give 2 + 0 - 3 + 1 = 0. Indexes outside the
						// array give glyph 0.
						int index = idRangeOffsets[i] / 2 + (code - startCodes[i]) - segCount + i;
						glyph = (index >= 0 && index < glyphIds.Length) ? glyphIds[index] : 0;
						if (glyph != 0)
						{
							glyph = glyph + idDeltas[i] & 65535;
						}
					}
				}
				CellStyle style = A_0.aqqa(glyph);
				long charCode = code;
				// When A_0.aqpy is shorter than 255, codes above 0xF000 other than 65535 keep only
				// their low 12 bits, e.g. 0xF041 becomes 0x41.
				if (A_0.aqpy.Length < 255 && code > 61440 && code != 65535)
				{
					charCode &= 4095L;
				}
				RecordCell cell = new RecordCell((char)charCode, glyph, style.tut, style.tuu);
				result.atvq(cell);
				if (cell.hxz() == 0)
				{
					result.atvr(cell);
				}
			}
		}
		return result;
	}

	internal void LoadIndexes(IndecydaRel A_0)
	{
		// The last entry must map code 65535 to 0, which gives the terminating segment the format
		// requires.
		int last = A_0.aawa() - 1;
		if (A_0.aawd(last) != 65535)
		{
			throw new System.InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("倫偭伹傚售傛傛侭悸倏倩倧倢備傝", 0));
		}
		if ((int)A_0.aawa(last) != 0)
		{
			throw new System.InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("倫偭伹傚售傛傛侭悸倏倩倧倢備傝", 0));
		}
		int count = A_0.aawa();
		segCountX2 = count << 1;
		// searchRange is twice the largest power of two not above count; for count 5 this gives 8,
		// entrySelector 2 and rangeShift 2.
		searchRange = 2 << (int)System.Math.Floor(System.Math.Log(count) / System.Math.Log(2.0));
		entrySelector = (int)(System.Math.Log((double)searchRange / 2.0) / System.Math.Log(2.0));
		rangeShift = 2 * count - searchRange;
		endCodes = new int[count];
		startCodes = new int[count];
		idDeltas = new int[count];
		idRangeOffsets = new int[count];
		glyphIds = new int[0];
		for (int i = 0; i < A_0.aawa(); i++)
		{
			// Each entry becomes its own one-code segment whose delta maps the code straight to
			// its value, leaving idRangeOffsets zero and glyphIds empty.
			int code = A_0.aawd(i);
			int value = (int)A_0.aawa(i);
			endCodes[i] = code;
			startCodes[i] = code;
			idDeltas[i] = value - code;
		}
	}

	internal override void WriteBody(RecordWriter A_0)
	{
		A_0.ahoy(0);
		A_0.ahoy(1);
		A_0.ahoy(platformId);
		A_0.ahoy(encodingId);
		// Offset 12 is the 4-byte table header plus the single 8-byte encoding record, so the
		// subtable follows immediately.
		A_0.ahoy(12u);
		WriteSubtable(A_0);
	}

	private void WriteSubtable(RecordWriter A_0)
	{
		A_0.ahoy(4);
		// Sixteen bytes cover the seven header words and the pad word, and each of the four
		// segment arrays takes segCountX2 bytes.
		int length = 16 + segCountX2 * 4 + glyphIds.Length * 2;
		A_0.ahoy(length);
		A_0.ahoy(language);
		A_0.ahoy(segCountX2);
		A_0.ahoy(searchRange);
		A_0.ahoy(entrySelector);
		A_0.ahoy(rangeShift);
		WriteArray(endCodes, A_0);
		A_0.ahoy(0);
		WriteArray(startCodes, A_0);
		WriteArray(idDeltas, A_0);
		WriteArray(idRangeOffsets, A_0);
		WriteArray(glyphIds, A_0);
	}

	private static int[] ReadUnsignedArray(RecordReader A_0, int A_1)
	{
		int[] array = new int[A_1];
		for (int i = 0; i < A_1; i++)
		{
			array[i] = A_0.ahpf();
		}
		return array;
	}

	private static int[] ReadSignedArray(RecordReader A_0, int A_1)
	{
		int[] array = new int[A_1];
		for (int i = 0; i < A_1; i++)
		{
			array[i] = A_0.ahpe();
		}
		return array;
	}

	private static void WriteArray(int[] A_0, RecordWriter A_1)
	{
		int[] array = A_0;
		for (int i = 0; i < array.Length; i++)
		{
			int value = array[i];
			A_1.ahoy(value);
		}
	}
}
