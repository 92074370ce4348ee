/*
 * Reads a binary formula token stream held in a byte buffer, using two cursors: `aowd` walks the
 * fixed-size tokens and `Flags` walks a trailing area that holds array constants and the strings
 * of array tokens. The buffer method sets both cursors. `ScanRecords` then skips tokens,
 * `__n5feceb66ffc86f38d952786c(ParseContext2)` decodes reference tokens into `BoundsInfo`,
 * `ReadOperand` turns error-reference tokens into `ErrorToken`s, and `Describe` and the array
 * method read strings and arrays. The trailing data is laid out one array after another in token
 * order, so any array token that is skipped or read must also move `Flags` past its data, or later
 * arrays are read from the wrong offset.
 */
using System;
using System.Text;

internal class BinaryFormulaReader : RecordReaderBase
{
	public override void __n5feceb66ffc86f38d952786c(byte[] data, int start, int end)
	{
		this.Buffer = data;
		// A negative end means the data starts with a 4-byte token length. For example, start 0
		// and a length of 20 give `aowd` 4, `aowe` 24 and `Flags` 28, so 4 more bytes sit between
		// the tokens and the trailing data. Otherwise the trailing area begins right at `end`.
		if (end < 0)
		{
			this.aowd = start + 4;
			this.aowe = this.aowd + BitConverter.ToInt32(this.Buffer, start);
			this.Flags = this.aowe + 4;
			return;
		}
		this.aowd = start;
		this.aowe = end;
		this.Flags = this.aowe;
	}

	public override bool ScanRecords()
	{
		// The first byte of each token is its code. Codes that differ by 32 (such as 36, 68 and
		// 100) share one layout here, so they share a case. This method only moves `aowd`, plus
		// `Flags` for array tokens.
		byte code = this.Buffer[this.aowd];
		switch (code)
		{
		case 1:
		case 2:
			this.aowd += 7;
			return true;
		case 23:
			// An inline string holds a 16-bit character count and then 2 bytes per character, so 5
			// characters take 3 + 10 = 13 bytes.
			this.aowd += 3 + 2 * BitConverter.ToUInt16(this.Buffer, this.aowd + 1);
			return true;
		case 32:
		case 64:
		case 96:
			// The array data must be skipped before moving past the 15-byte token, or the next
			// array token would read this array's data.
			this.SkipArray();
			this.aowd += 15;
			return true;
		case 36:
		case 42:
		case 44:
		case 68:
		case 74:
		case 76:
		case 100:
		case 106:
		case 108:
			this.aowd += 7;
			return true;
		case 37:
		case 43:
		case 45:
		case 69:
		case 75:
		case 77:
		case 101:
		case 107:
		case 109:
			this.aowd += 13;
			return true;
		case 58:
		case 60:
		case 90:
		case 92:
		case 122:
		case 124:
			this.aowd += 9;
			return true;
		case 59:
		case 61:
		case 91:
		case 93:
		case 123:
		case 125:
			this.aowd += 15;
			return true;
		default:
			return base.ScanRecords();
		}
	}

	public override BoundsInfo __n5feceb66ffc86f38d952786c(ParseContext2 context)
	{
		// Each case reads fields at fixed offsets from the code byte and then moves `aowd` by the
		// same size `ScanRecords` uses. Codes without a case return null without moving the
		// cursor.
		switch (this.Buffer[this.aowd])
		{
		case 1:
		case 2:
		case 36:
		case 68:
		case 100:
		{
			BoundsInfo reference = new BoundsInfo();
			reference.adtw(BitConverter.ToInt32(this.Buffer, this.aowd + 1));
			// Only the low 14 bits of the 16-bit value at offset 5 are kept. The flag bits come
			// from the byte at offset 6, which is that value's high byte on a little-endian
			// machine. For example, 0xC005 gives 5, and both flags are false.
			reference.adtt(BitConverter.ToUInt16(this.Buffer, this.aowd + 5) & 16383);
			byte bits = this.Buffer[this.aowd + 6];
			reference.adtt((bits & 128) == 0);
			reference.adua((bits & 64) == 0);
			reference.adtu();
			this.aowd += 7;
			return reference;
		}
		case 37:
		case 69:
		case 101:
		{
			BoundsInfo area = new BoundsInfo();
			area.adtw(BitConverter.ToInt32(this.Buffer, this.aowd + 1));
			area.adtu(BitConverter.ToInt32(this.Buffer, this.aowd + 5));
			area.adtt(BitConverter.ToUInt16(this.Buffer, this.aowd + 9) & 16383);
			area.adua(BitConverter.ToUInt16(this.Buffer, this.aowd + 11) & 16383);
			// The two 16-bit values at offsets 9 and 11 each carry their own flag bits in their
			// high bytes, at offsets 10 and 12.
			byte bits = this.Buffer[this.aowd + 10];
			area.adtt((bits & 128) == 0);
			area.adua((bits & 64) == 0);
			bits = this.Buffer[this.aowd + 12];
			area.adud((bits & 128) == 0);
			area.adtu((bits & 64) == 0);
			area.adui();
			area.adtw(true);
			this.aowd += 13;
			return area;
		}
		case 44:
		case 76:
		case 108:
		{
			BoundsInfo relative = new BoundsInfo();
			byte bits = this.Buffer[this.aowd + 6];
			// When a flag bit is set, the stored value is an offset from the context position and
			// is wrapped. For example, a row of 1048575 with `gyi` 2 gives 1048577 % 1048576 = 1,
			// and a column of 16383 with `gyj` 3 gives 2.
			if ((bits & 128) == 0)
			{
				relative.adtw(BitConverter.ToInt32(this.Buffer, this.aowd + 1));
				relative.adtt(true);
			}
			else
			{
				// A set bit 0x80 makes the first `adtt` call false; a clear bit makes it true, as
				// in the absolute case.
				relative.adtw((BitConverter.ToInt32(this.Buffer, this.aowd + 1) + context.gyi) % 1048576);
				relative.adtt(false);
			}
			if ((bits & 64) == 0)
			{
				relative.adtt(BitConverter.ToUInt16(this.Buffer, this.aowd + 5) & 16383);
				relative.adua(true);
			}
			else
			{
				relative.adtt(((BitConverter.ToUInt16(this.Buffer, this.aowd + 5) & 16383) + context.gyj) % 16384);
				relative.adua(false);
			}
			relative.adtu();
			this.aowd += 7;
			return relative;
		}
		case 45:
		case 77:
		case 109:
		{
			BoundsInfo relativeArea = new BoundsInfo();
			// This uses the same relative rule as the single reference, applied to both corners.
			// Flags for the first corner are at offset 10 and for the second at offset 12.
			byte bits = this.Buffer[this.aowd + 10];
			if ((bits & 128) == 0)
			{
				relativeArea.adtw(BitConverter.ToInt32(this.Buffer, this.aowd + 1));
				relativeArea.adtt(true);
			}
			else
			{
				relativeArea.adtw((BitConverter.ToInt32(this.Buffer, this.aowd + 1) + context.gyi) % 1048576);
				relativeArea.adtt(false);
			}
			if ((bits & 64) == 0)
			{
				relativeArea.adtt(BitConverter.ToUInt16(this.Buffer, this.aowd + 9) & 16383);
				relativeArea.adua(true);
			}
			else
			{
				relativeArea.adtt(((BitConverter.ToUInt16(this.Buffer, this.aowd + 9) & 16383) + context.gyj) % 16384);
				relativeArea.adua(false);
			}
			bits = this.Buffer[this.aowd + 12];
			if ((bits & 128) == 0)
			{
				relativeArea.adtu(BitConverter.ToInt32(this.Buffer, this.aowd + 5));
				relativeArea.adud(true);
			}
			else
			{
				relativeArea.adtu((BitConverter.ToInt32(this.Buffer, this.aowd + 5) + context.gyi) % 1048576);
				relativeArea.adud(false);
			}
			if ((bits & 64) == 0)
			{
				relativeArea.adua(BitConverter.ToUInt16(this.Buffer, this.aowd + 11) & 16383);
				relativeArea.adtu(true);
			}
			else
			{
				relativeArea.adua(((BitConverter.ToUInt16(this.Buffer, this.aowd + 11) & 16383) + context.gyj) % 16384);
				relativeArea.adtu(false);
			}
			relativeArea.adui();
			relativeArea.adtw(true);
			this.aowd += 13;
			return relativeArea;
		}
		case 58:
		case 90:
		case 122:
		{
			BoundsInfo sheetReference = new BoundsInfo();
			// The 16-bit value at offset 1 goes through `context.gyt().tds().mfb`, and the result
			// is passed to `adtu`. The reference fields therefore start 2 bytes later than in the
			// plain reference.
			sheetReference.adtu(context.gyt().tds().mfb((int)BitConverter.ToUInt16(this.Buffer, this.aowd + 1)));
			sheetReference.adtw(BitConverter.ToInt32(this.Buffer, this.aowd + 3));
			sheetReference.adtt(BitConverter.ToUInt16(this.Buffer, this.aowd + 7) & 16383);
			byte bits = this.Buffer[this.aowd + 8];
			sheetReference.adtt((bits & 128) == 0);
			sheetReference.adua((bits & 64) == 0);
			sheetReference.adtu();
			this.aowd += 9;
			return sheetReference;
		}
		case 59:
		case 91:
		case 123:
		{
			BoundsInfo sheetArea = new BoundsInfo();
			sheetArea.adtu(context.gyt().tds().mfb((int)BitConverter.ToUInt16(this.Buffer, this.aowd + 1)));
			// When `gyd` is zero, the fields are taken as stored. Otherwise flagged fields are
			// offsets added to `gyi` or `gyj`, wrapped at 65536 for the int fields and 256 for the
			// 16-bit fields, unlike the 1048576 and 16384 used by the non-sheet relative codes.
			if (context.gyd == 0)
			{
				sheetArea.adtw(BitConverter.ToInt32(this.Buffer, this.aowd + 3));
				sheetArea.adtu(BitConverter.ToInt32(this.Buffer, this.aowd + 7));
				sheetArea.adtt(BitConverter.ToUInt16(this.Buffer, this.aowd + 11) & 16383);
				sheetArea.adua(BitConverter.ToUInt16(this.Buffer, this.aowd + 13) & 16383);
				byte bits = this.Buffer[this.aowd + 12];
				sheetArea.adtt((bits & 128) == 0);
				sheetArea.adua((bits & 64) == 0);
				bits = this.Buffer[this.aowd + 14];
				sheetArea.adud((bits & 128) == 0);
				sheetArea.adtu((bits & 64) == 0);
			}
			else
			{
				byte bits = this.Buffer[this.aowd + 12];
				if ((bits & 128) == 0)
				{
					sheetArea.adtw(BitConverter.ToInt32(this.Buffer, this.aowd + 3));
					sheetArea.adtt(true);
				}
				else
				{
					sheetArea.adtw((BitConverter.ToInt32(this.Buffer, this.aowd + 3) + context.gyi) % 65536);
					sheetArea.adtt(false);
				}
				if ((bits & 64) == 0)
				{
					sheetArea.adtt(BitConverter.ToUInt16(this.Buffer, this.aowd + 11) & 16383);
					sheetArea.adua(true);
				}
				else
				{
					sheetArea.adtt(((BitConverter.ToUInt16(this.Buffer, this.aowd + 11) & 16383) + context.gyj) % 256);
					sheetArea.adua(false);
				}
				bits = this.Buffer[this.aowd + 14];
				if ((bits & 128) == 0)
				{
					sheetArea.adtu(BitConverter.ToInt32(this.Buffer, this.aowd + 7));
					sheetArea.adud(true);
				}
				else
				{
					sheetArea.adtu((BitConverter.ToInt32(this.Buffer, this.aowd + 7) + context.gyi) % 65536);
					sheetArea.adud(false);
				}
				if ((bits & 64) == 0)
				{
					sheetArea.adua(BitConverter.ToUInt16(this.Buffer, this.aowd + 13) & 16383);
					sheetArea.adtu(true);
				}
				else
				{
					sheetArea.adua(((BitConverter.ToUInt16(this.Buffer, this.aowd + 13) & 16383) + context.gyj) % 256);
					sheetArea.adtu(false);
				}
			}
			sheetArea.adui();
			sheetArea.adtw(true);
			this.aowd += 15;
			return sheetArea;
		}
		default:
			return null;
		}
	}

	public override string Describe()
	{
		byte code = this.Buffer[this.aowd];
		// Code 23 reads a string from the token stream and moves `aowd`. The array codes instead
		// read from the trailing area and move only `Flags`, leaving the token for the caller to
		// skip.
		if (code == 23)
		{
			try
			{
				// The length is a character count doubled into bytes for UTF-16. A count that runs
				// past the buffer makes `GetString` throw, which the catch below turns into a
				// `FormulaException`.
				int length = BitConverter.ToUInt16(this.Buffer, this.aowd + 1) * 2;
				string text = Encoding.Unicode.GetString(this.Buffer, this.aowd + 3, length);
				this.aowd += length + 3;
				return text;
			}
			catch
			{
				throw new FormulaException(ErrorCode3.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4004.tds, 16));
			}
		}
		if (code == 32 || code == 64 || code == 96)
		{
			// A string is read only when the trailing area's tag byte is 1. Any other tag returns
			// null and leaves `Flags` unchanged.
			if (this.Buffer[this.Flags] != 1)
			{
				return null;
			}
			try
			{
				int length = BitConverter.ToUInt16(this.Buffer, this.Flags + 1) * 2;
				string text = Encoding.Unicode.GetString(this.Buffer, this.Flags + 3, length);
				this.Flags += length + 3;
				return text;
			}
			catch
			{
				throw new FormulaException(ErrorCode3.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4004.tds, 16));
			}
		}
		return null;
	}

	public override ErrorToken ReadOperand(ParseContext2 context)
	{
		// These codes use the same token sizes as the reference codes in `ScanRecords`. Each
		// returns a `Ref` error token, and the 60 and 125 families also resolve a sheet from the
		// 16-bit value at offset 1.
		switch (this.Buffer[this.aowd])
		{
		case 42:
		case 74:
		case 106:
		{
			ErrorToken token = new ErrorToken(ErrorValue.Ref);
			this.aowd += 7;
			return token;
		}
		case 43:
		case 75:
		case 107:
		{
			ErrorToken token = new ErrorToken(ErrorValue.Ref);
			this.aowd += 13;
			return token;
		}
		case 60:
		case 92:
		case 124:
		{
			ErrorToken token = new ErrorToken(ErrorValue.Ref, context.gyt().tds().mfb((int)BitConverter.ToUInt16(this.Buffer, this.aowd + 1)));
			this.aowd += 9;
			return token;
		}
		case 61:
		case 93:
		case 125:
		{
			ErrorToken token = new ErrorToken(ErrorValue.Ref, context.gyt().tds().mfb((int)BitConverter.ToUInt16(this.Buffer, this.aowd + 1)));
			this.aowd += 15;
			return token;
		}
		default:
			return null;
		}
	}

	public override IWorkbookNode[][] __n5feceb66ffc86f38d952786c()
	{
		// The trailing data gives the column count first and the row count second, and the result
		// is indexed as `[row][column]`.
		int columnCount = BitConverter.ToInt32(this.Buffer, this.Flags);
		this.Flags += 4;
		int rowCount = BitConverter.ToInt32(this.Buffer, this.Flags);
		this.Flags += 4;
		this.CheckArraySize(columnCount, rowCount);
		IWorkbookNode[][] values = new IWorkbookNode[rowCount][];
		for (int row = 0; row < rowCount; row++)
		{
			values[row] = new IWorkbookNode[columnCount];
			for (int column = 0; column < columnCount; column++)
			{
				// Each element starts with a tag byte. Tag 0 is an 8-byte double (9 bytes in all),
				// 1 is a counted UTF-16 string, 2 is a boolean byte, and 4 is an error byte
				// followed by 3 more bytes (5 in all). Unknown tags are logged and leave the
				// element null.
				switch (this.Buffer[this.Flags])
				{
				case 0:
					values[row][column] = new ConstantExpression(BitConverter.ToDouble(this.Buffer, this.Flags + 1));
					this.Flags += 9;
					break;
				case 1:
					try
					{
						int length = BitConverter.ToUInt16(this.Buffer, this.Flags + 1) * 2;
						values[row][column] = new StringOperand(Encoding.Unicode.GetString(this.Buffer, this.Flags + 3, length));
						this.Flags += length + 3;
					}
					catch
					{
						throw new FormulaException(ErrorCode3.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4004.tds, 17));
					}
					break;
				case 2:
					values[row][column] = new BoolToken(this.Buffer[this.Flags + 1] != 0);
					this.Flags += 2;
					break;
				case 4:
					values[row][column] = new ErrorToken(CodeConverter.ByteToKind(this.Buffer[this.Flags + 1]));
					this.Flags += 5;
					break;
				default:
					ErrorLog.akom(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4004.tds, 17) + this.Buffer[this.Flags]);
					break;
				}
			}
		}
		// Only after the array data is consumed does `aowd` move past the 15-byte array token
		// itself.
		this.aowd += 15;
		return values;
	}

	private void CheckArraySize(int columnCount, int rowCount)
	{
		// Every element needs at least its tag byte, so a row count or cell count above the bytes
		// left cannot fit. The product is computed in long, so for example 70000 × 70000 does not
		// overflow before the comparison.
		long available = (long)this.Buffer.Length - this.Flags;
		if (columnCount < 0 || rowCount < 0 || rowCount > available || (long)columnCount * rowCount > available)
		{
			throw new FormulaException(ErrorCode3.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4004.tds, 17));
		}
	}

	private void SkipArray()
	{
		int columnCount = BitConverter.ToInt32(this.Buffer, this.Flags);
		this.Flags += 4;
		int rowCount = BitConverter.ToInt32(this.Buffer, this.Flags);
		this.Flags += 4;
		this.CheckArraySize(columnCount, rowCount);
		// This walks the elements with the same tag sizes as the array reader, without building
		// values, so `Flags` ends at the same place either way.
		for (int row = 0; row < rowCount; row++)
		{
			for (int column = 0; column < columnCount; column++)
			{
				switch (this.Buffer[this.Flags])
				{
				case 0:
					this.Flags += 9;
					break;
				case 1:
					this.Flags += BitConverter.ToUInt16(this.Buffer, this.Flags + 1) * 2 + 3;
					break;
				case 2:
					this.Flags += 2;
					break;
				case 4:
					this.Flags += 5;
					break;
				default:
					ErrorLog.akom(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(spr4004.tds, 12) + this.Buffer[this.Flags]);
					break;
				}
			}
		}
	}
}
