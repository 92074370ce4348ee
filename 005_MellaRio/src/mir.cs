/*
 * Parses and writes a font's character-to-glyph table and, separately, formats numbers in
 * scientific notation. The constructor scans the table's directory and keeps the first platform 3
 * subtable with encoding 0, 1 or 10 whose format is 12 or 4. Format 12 groups fill glyphMap, while
 * format 4 fills the parallel segment arrays. axpz(spr740, string) expands either form into glyph
 * entries, and axpz(spr9223) rebuilds the segment arrays that the writer emits as a single format
 * 4 subtable. LiteralNode records where the decimal point and exponent sit in a pattern and picks
 * between two number formats.
 */
using System;
using System.Text;

internal class FontCharacterMap : spr2912
{
	private int platformId;
	private int encodingId;
	private int language;
	private int segmentCountTimesTwo;
	private int searchRange;
	private int entrySelector;
	private int rangeShift;
	private int[] endCodes;
	private int[] startCodes;
	private int[] idDeltas;
	private int[] idRangeOffsets;
	private int[] glyphIds;
	private spr9223 glyphMap;

	internal FontCharacterMap(ExcelBinaryReader A_0)
	{
		glyphMap = new spr9223();
		// Subtable offsets in the directory are relative to this start position.
		int tableStart = (int)A_0.ahtj().Position;
		int version = A_0.ahtn();
		if (version != 0)
		{
			throw new InvalidOperationException("");
		}
		int tableCount = A_0.ahtn();
		for (int index = 0; index < tableCount; index++)
		{
			platformId = A_0.ahtn();
			encodingId = A_0.ahtn();
			int offset = A_0.ahtk();
			if (platformId != 3 || (encodingId != 1 && encodingId != 10 && encodingId != 0))
			{
				continue;
			}
			// Saves the next directory entry so scanning can resume after the seek into the
			// subtable.
			int nextEntry = (int)A_0.ahtj().Position;
			int subtableStart = tableStart + offset;
			A_0.ahtj().Position = subtableStart;
			int format = A_0.ahtn();
			// A format 12 subtable ends the scan at once. A format 4 subtable is read and the scan
			// continues, so a later format 12 subtable can replace it.
			if (format == 12)
			{
				A_0.ahtj().Position = subtableStart;
				ReadSegmentedCoverage(A_0);
				return;
			}
			if (format == 4)
			{
				A_0.ahtj().Position = subtableStart;
				ReadSegmentMapping(A_0);
				if (index >= tableCount - 1)
				{
					return;
				}
				A_0.ahtj().Position = nextEntry;
			}
		}
		throw new InvalidOperationException("");
	}

	private void ReadSegmentMapping(ExcelBinaryReader A_0)
	{
		int subtableStart = (int)A_0.ahtj().Position;
		int format = A_0.ahtn();
		if (format != 4)
		{
			throw new InvalidOperationException("");
		}
		int length = A_0.ahtn();
		language = A_0.ahtn();
		segmentCountTimesTwo = A_0.ahtn();
		searchRange = A_0.ahtn();
		entrySelector = A_0.ahtn();
		rangeShift = A_0.ahtn();
		int segmentCount = segmentCountTimesTwo / 2;
		endCodes = ReadUInt16Array(A_0, segmentCount);
		// Skips the reserved pad word between the end-code and start-code arrays.
		A_0.ahtn();
		startCodes = ReadUInt16Array(A_0, segmentCount);
		idDeltas = ReadInt16Array(A_0, segmentCount);
		idRangeOffsets = ReadUInt16Array(A_0, segmentCount);
		int subtableEnd = subtableStart + length;
		// The glyph id array fills the rest of the declared length. For example, 16 bytes left
		// gives 8 entries, or 10 when at least 4 bytes follow the subtable's end.
		int glyphCount = (subtableEnd - (int)A_0.ahtj().Position) / 2;
		if (subtableEnd + 4 <= A_0.ahtj().Length)
		{
			glyphCount += 2;
		}
		glyphIds = ReadUInt16Array(A_0, glyphCount);
	}

	private void ReadSegmentedCoverage(ExcelBinaryReader A_0)
	{
		// Skips the format, reserved, length and language fields of the format 12 header.
		A_0.ahtn();
		A_0.ahtn();
		A_0.ahtk();
		A_0.ahtk();
		int groupCount = A_0.ahtk();
		// Each group takes 12 bytes, so a count larger than the remaining bytes allow is rejected
		// before any loop runs.
		if (groupCount < 0 || groupCount > (A_0.ahtj().Length - A_0.ahtj().Position) / 12)
		{
			throw new InvalidOperationException("");
		}
		glyphMap = new spr9223();
		for (int group = 0; group < groupCount; group++)
		{
			int startChar = A_0.ahtk();
			int endChar = A_0.ahtk();
			int glyph = A_0.ahtk();
			if (startChar > endChar || startChar < 0 || endChar > 0x10FFFF || glyph < 0)
			{
				throw new InvalidOperationException("");
			}
			for (int code = startChar; code <= endChar; code++)
			{
				// Glyphs rise with the codes. Group 65..67 with glyph 10 maps 65→10, 66→11 and
				// 67→12.
				glyphMap.abag(code, glyph++);
			}
		}
		// Adds the terminal 65535→0 entry, which axpz(spr9223) checks for.
		glyphMap.abag(65535, 0);
	}

	internal spr7482 axpz(spr740 A_0, string A_1)
	{
		spr7482 result = new spr7482();
		if (glyphMap != null && glyphMap.abag() > 0)
		{
			for (int index = 0; index < glyphMap.abag(); index++)
			{
				int code = glyphMap.abaj(index);
				int glyph = (int)glyphMap.abag(index);
				spr6546 glyphInfo = A_0.aqun(glyph);
				spr2280 entry = new spr2280(code, glyph, glyphInfo.tyh, glyphInfo.tyi);
				result.auap(entry);
				if (entry.iax() == 0)
				{
					result.auaq(entry);
				}
			}
		}
		int segmentCount = endCodes.Length;
		for (int segment = 0; segment < segmentCount; segment++)
		{
			// A segment's codes run from its start code to its end code, inclusive.
			for (int code = startCodes[segment]; code <= endCodes[segment]; code++)
			{
				int glyph;
				if (code == 65535)
				{
					glyph = 0;
				}
				else if (idRangeOffsets[segment] == 0)
				{
					// The delta is added modulo 65536. For example, code 65 with delta -29 gives
					// glyph 36.
					glyph = code + idDeltas[segment] & 0xFFFF;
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
					// Turns the idRangeOffset word offset into an index into glyphIds, which
					// follows that array. With 4 segments, segment 2, offset 8 and code-start 1,
					// the index is 4+1-4+2 = 3.
					int glyphIndex = idRangeOffsets[segment] / 2 + (code - startCodes[segment]) - segmentCount + segment;
					if (glyphIndex < 0 || glyphIndex >= glyphIds.Length)
					{
						glyph = 0;
					}
					else
					{
						glyph = glyphIds[glyphIndex];
						if (glyph != 0)
						{
							glyph = glyph + idDeltas[segment] & 0xFFFF;
						}
					}
				}
				spr6546 glyphInfo = A_0.aqun(glyph);
				int charCode = code;
				// When aqul has fewer than 255 elements, codes above 0xF000 keep only their low 12
				// bits, so 0xF041 becomes 0x041.
				if (A_0.aqul.Length < 255 && code > 61440 && code != 65535)
				{
					charCode &= 4095;
				}
				spr2280 entry = new spr2280(charCode, glyph, glyphInfo.tyh, glyphInfo.tyi);
				result.auap(entry);
				if (entry.iax() == 0)
				{
					result.auaq(entry);
				}
			}
		}
		return result;
	}

	internal void axpz(spr9223 A_0)
	{
		// If group data was loaded, the map simply replaces it and no segments are built.
		if (glyphMap != null && glyphMap.abag() > 0)
		{
			glyphMap = A_0;
			return;
		}
		int last = A_0.abag() - 1;
		// The last pair must be 65535→0, the terminating segment.
		if (A_0.abaj(last) != 65535 || (int)A_0.abag(last) != 0)
		{
			throw new InvalidOperationException("");
		}
		int segmentCount = A_0.abag();
		segmentCountTimesTwo = segmentCount * 2;
		// Gives twice the largest power of two not above the segment count. For 5 segments,
		// searchRange is 8, entrySelector is 2 and rangeShift is 10-8 = 2.
		searchRange = 2 << (int)Math.Floor(Math.Log(segmentCount) / Math.Log(2.0));
		entrySelector = (int)(Math.Log(searchRange / 2.0) / Math.Log(2.0));
		rangeShift = 2 * segmentCount - searchRange;
		endCodes = new int[segmentCount];
		startCodes = new int[segmentCount];
		idDeltas = new int[segmentCount];
		idRangeOffsets = new int[segmentCount];
		glyphIds = new int[0];
		for (int index = 0; index < A_0.abag(); index++)
		{
			int code = A_0.abaj(index);
			int glyph = (int)A_0.abag(index);
			endCodes[index] = code;
			startCodes[index] = code;
			// Each code gets its own segment with a zero range offset, so code plus delta equals
			// the glyph. Negative deltas are masked when the segments are read.
			idDeltas[index] = glyph - code;
		}
	}

	internal override void axpz(ExcelBinaryWriter A_0)
	{
		A_0.ahtg(0);
		A_0.ahtg(1);
		A_0.ahtg(platformId);
		A_0.ahtg(encodingId);
		// Offset 12 skips the 4-byte table header and the one 8-byte directory entry.
		A_0.ahtg(12u);
		WriteSegmentMapping(A_0);
	}

	private void WriteSegmentMapping(ExcelBinaryWriter A_0)
	{
		A_0.ahtg(4);
		// 16 header bytes include the pad word. Four segment arrays take segmentCountTimesTwo
		// bytes each, and each glyph id takes 2 bytes.
		int length = 16 + segmentCountTimesTwo * 4 + glyphIds.Length * 2;
		A_0.ahtg(length);
		A_0.ahtg(language);
		A_0.ahtg(segmentCountTimesTwo);
		A_0.ahtg(searchRange);
		A_0.ahtg(entrySelector);
		A_0.ahtg(rangeShift);
		WriteArray(endCodes, A_0);
		A_0.ahtg(0);
		WriteArray(startCodes, A_0);
		WriteArray(idDeltas, A_0);
		WriteArray(idRangeOffsets, A_0);
		WriteArray(glyphIds, A_0);
	}

	private static int[] ReadUInt16Array(ExcelBinaryReader A_0, int A_1)
	{
		int[] array = new int[A_1];
		for (int i = 0; i < A_1; i++)
		{
			array[i] = A_0.ahtn();
		}
		return array;
	}

	private static int[] ReadInt16Array(ExcelBinaryReader A_0, int A_1)
	{
		int[] array = new int[A_1];
		for (int i = 0; i < A_1; i++)
		{
			array[i] = A_0.ahtm();
		}
		return array;
	}

	private static void WriteArray(int[] A_0, ExcelBinaryWriter A_1)
	{
		foreach (int value in A_0)
		{
			A_1.ahtg(value);
		}
	}
}
internal class LiteralNode: FormatNode
{
	internal LiteralNode(ColorParser A_0, string A_1)
		: base(A_0, A_1)
	{
		ApplyFormatSettings(etg.Source);
	}

	protected override void __n5feceb66ffc86f38d952786c(char[] A_0, int A_1, int A_2)
	{
		// -1 means no decimal point or exponent has been seen yet.
		axre = -1;
		StringBuilder val = new StringBuilder(A_2 - A_1 + 1);
		idq(A_0, A_1, A_2, val);
		axrd = val.ToString();
		// A value above 1 means an exponent followed at least two leading pattern characters,
		// which enables the alternate pattern.
		if (axre <= 1)
		{
			return;
		}
		if (ido.aavr() <= -1)
		{
			axrg = "0.00E" + axrd.Substring(axrd.IndexOf('E'));
			return;
		}
		axrg = "0.00" + axrd.Substring(axrd.IndexOf('.'));
	}

	protected override int __n5feceb66ffc86f38d952786c(char[] A_0, int A_1, int A_2, StringBuilder A_3)
	{
		char current = A_0[A_1];
		if (current == '.')
		{
			if (axre == -1)
			{
				// Stores the point's position as -(length)-2. A point at length 1 becomes -3.
				axre = -A_3.Length - 2;
			}
			return base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3);
		}
		if (current == 'E' || current == 'e')
		{
			if (axre >= 0)
			{
				return base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3);
			}
			if (axre != -1)
			{
				// Decodes the stored point position, so -3 becomes 1. Without a point, the
				// exponent's own position is kept instead.
				axre = -axre - 2;
			}
			else
			{
				axre = A_3.Length;
			}
			A_3.Append('E');
			A_1++;
			return A_1;
		}
		return base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3);
	}

	protected override double __n5feceb66ffc86f38d952786c(double A_0)
	{
		// Zero skips the helper and stays zero.
		if (A_0 == 0.0)
		{
			return 0.0;
		}
		return NumericHelper.ydy(A_0, ido.aavq());
	}

	internal override void __n5feceb66ffc86f38d952786c(FormatContext2 A_0, double A_1, FormatBuffer A_2)
	{
		string text = null;
		if (axre > 1 && A_1 != 0.0)
		{
			// The cast truncates toward zero, so 12345 gives 4. The alternate pattern is used only
			// while that exponent is within axre.
			int num = (int)Math.Log10(Math.Abs(A_1));
			if (Math.Abs(num) <= axre)
			{
				text = A_1.ToString(axrg, (IFormatProvider)axrc);
			}
		}
		if (text == null)
		{
			text = A_1.ToString(axrd, (IFormatProvider)axrc);
		}
		// Adds axrf when the text lacks it, placing it before the exponent when one is present.
		if (ido.aavr() > -1 && text.IndexOf(axrf) < 0)
		{
			if (axre <= -1)
			{
				text += axrf;
			}
			else
			{
				int num2 = text.IndexOf('E');
				text = text.Substring(0, num2) + axrf + text.Substring(num2);
			}
		}
		A_2.adez(NumberKind.Scientific, text);
	}

	/// <summary>
	/// Runs from the constructor and on every visit, so the provider and axrf follow the latest
	/// settings.
	/// </summary>
	private void ApplyFormatSettings(FormatVisitor A_0)
	{
		axrc = A_0.mky();
		axrf = A_0.mld().ahqi();
	}

	public override void __n6b86b273ff34fce19d6b804e(FormatVisitor A_0)
	{
		ApplyFormatSettings(A_0);
	}
}
