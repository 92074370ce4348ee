/*
 * Walks a byte-coded formula token stream in Data. Offset moves through the tokens up to
 * EndOffset, while ExtraOffset moves separately through a trailing data block that starts at
 * EndOffset. Initialize must run first. SkipToken and the Read methods decode or pass over the
 * token at Offset. Array tokens keep their elements in the trailing block, so arrays must be read
 * or skipped in token order to keep ExtraOffset aligned.
 */
using System;
using System.Text;

internal class BiffFormulaTokenReader : TokenReaderBase
{
	public override void Initialize(byte[] data, int start, int end)
	{
		Data = data;
		// A negative end means a 16-bit length precedes the tokens: start = 10 with a stored
		// length of 20 gives Offset 12 and EndOffset 32.
		if (end < 0)
		{
			Offset = start + 2;
			EndOffset = Offset + global::System.BitConverter.ToUInt16(Data, start);
		}
		else
		{
			Offset = start;
			EndOffset = end;
		}
		// The trailing block begins exactly where the token stream ends.
		ExtraOffset = EndOffset;
	}

	public override bool SkipToken()
	{
		switch (Data[Offset])
		{
		case 1:
		case 2:
			Offset += 5;
			break;
		case 23:
			// A one-byte character count sits at +1 and a width flag at +2; zero means one byte
			// per character. A count of 5 advances 8 bytes, or 13 when the flag is set.
			Offset += 3 + ((Data[Offset + 2] == 0) ? Data[Offset + 1] : (2 * Data[Offset + 1]));
			break;
		case 36:
		case 42:
		case 44:
		case 68:
		case 74:
		case 76:
		case 100:
		case 106:
		case 108:
			Offset += 5;
			break;
		case 58:
		case 60:
		case 90:
		case 92:
		case 122:
		case 124:
			Offset += 7;
			break;
		case 59:
		case 61:
		case 91:
		case 93:
		case 123:
		case 125:
			Offset += 11;
			break;
		case 32:
		case 64:
		case 96:
			// The elements are passed over in the trailing block first, then the token's own 8
			// bytes in the main stream.
			SkipArrayValues();
			Offset += 8;
			break;
		default:
			// Codes not handled here go to the base reader, which returns false and moves Offset
			// to EndOffset for codes it does not know either.
			if (base.SkipToken())
			{
				break;
			}
			return false;
		case 37:
		case 43:
		case 45:
		case 69:
		case 75:
		case 77:
		case 101:
		case 107:
		case 109:
			Offset += 9;
			break;
		}
		return true;
	}

	/// <summary>
	/// Decodes the reference token at Offset into a CellArea and advances past it, or returns null
	/// without moving for any other code. Each corner has a 16-bit value and a byte value, and a
	/// flag byte whose bits 0x80 and 0x40 belong to them in that order.
	/// </summary>
	public override CellArea ReadReference(EvaluationContext context)
	{
		switch (Data[Offset])
		{
		case 1:
		case 2:
		case 36:
		case 68:
		case 100:
		{
			CellArea area = new CellArea();
			area.method_4(global::System.BitConverter.ToUInt16(Data, Offset + 1));
			area.method_8(Data[Offset + 3]);
			// A clear bit is passed as true, a set bit as false.
			byte flags = Data[Offset + 4];
			area.method_6((flags & 0x80) == 0);
			area.method_10((flags & 0x40) == 0);
			area.method_25();
			Offset += 5;
			return area;
		}
		case 44:
		case 76:
		case 108:
		{
			CellArea area = new CellArea();
			byte flags = Data[Offset + 4];
			// Here a set bit means the stored value is an offset: it is added to context.int_0 and
			// wrapped to 16 bits, so a stored 65535 with int_0 = 3 gives 2.
			if ((flags & 0x80) != 0)
			{
				area.method_4((global::System.BitConverter.ToUInt16(Data, Offset + 1) + context.int_0) % 65536);
				area.method_6(false);
			}
			else
			{
				area.method_4(global::System.BitConverter.ToUInt16(Data, Offset + 1));
				area.method_6(true);
			}
			if ((flags & 0x40) != 0)
			{
				// The byte value wraps to 8 bits instead: a stored 255 with short_0 = 10 gives 9.
				area.method_8((Data[Offset + 3] + context.short_0) % 256);
				area.method_10(false);
			}
			else
			{
				area.method_8(Data[Offset + 3]);
				area.method_10(true);
			}
			area.method_25();
			Offset += 5;
			return area;
		}
		case 37:
		case 69:
		case 101:
		{
			CellArea area = new CellArea();
			area.method_4(global::System.BitConverter.ToUInt16(Data, Offset + 1));
			area.method_12(global::System.BitConverter.ToUInt16(Data, Offset + 3));
			area.method_8(Data[Offset + 5]);
			area.method_16(Data[Offset + 7]);
			byte flags = Data[Offset + 6];
			area.method_6((flags & 0x80) == 0);
			area.method_10((flags & 0x40) == 0);
			flags = Data[Offset + 8];
			area.method_14((flags & 0x80) == 0);
			area.method_18((flags & 0x40) == 0);
			// Area codes finish with method_24 and method_23(true), while single-cell codes finish
			// with method_25.
			area.method_24();
			area.method_23(true);
			Offset += 9;
			return area;
		}
		case 45:
		case 77:
		case 109:
		{
			CellArea area = new CellArea();
			byte firstFlags = Data[Offset + 6];
			if ((firstFlags & 0x80) != 0)
			{
				area.method_4((global::System.BitConverter.ToUInt16(Data, Offset + 1) + context.int_0) % 65536);
				area.method_6(false);
			}
			else
			{
				area.method_4(global::System.BitConverter.ToUInt16(Data, Offset + 1));
				area.method_6(true);
			}
			if ((firstFlags & 0x40) != 0)
			{
				area.method_8((Data[Offset + 5] + context.short_0) % 256);
				area.method_10(false);
			}
			else
			{
				area.method_8(Data[Offset + 5]);
				area.method_10(true);
			}
			byte lastFlags = Data[Offset + 8];
			if ((lastFlags & 0x80) != 0)
			{
				area.method_12((global::System.BitConverter.ToUInt16(Data, Offset + 3) + context.int_0) % 65536);
				area.method_14(false);
			}
			else
			{
				area.method_12(global::System.BitConverter.ToUInt16(Data, Offset + 3));
				area.method_14(true);
			}
			if ((lastFlags & 0x40) != 0)
			{
				area.method_16((Data[Offset + 7] + context.short_0) % 256);
				area.method_18(false);
			}
			else
			{
				area.method_16(Data[Offset + 7]);
				area.method_18(true);
			}
			area.method_24();
			area.method_23(true);
			Offset += 9;
			return area;
		}
		case 58:
		case 90:
		case 122:
		{
			CellArea area = new CellArea();
			// A 16-bit index at +1 is resolved through the context first, which shifts the row,
			// column and flag fields two bytes later than in the plain form.
			area.method_2(context.method_3().method_45().method_2(global::System.BitConverter.ToUInt16(Data, Offset + 1)));
			area.method_4(global::System.BitConverter.ToUInt16(Data, Offset + 3));
			area.method_8(Data[Offset + 5]);
			byte flags = Data[Offset + 6];
			area.method_6((flags & 0x80) == 0);
			area.method_10((flags & 0x40) == 0);
			area.method_25();
			Offset += 7;
			return area;
		}
		case 59:
		case 91:
		case 123:
		{
			CellArea area = new CellArea();
			area.method_2(context.method_3().method_45().method_2(global::System.BitConverter.ToUInt16(Data, Offset + 1)));
			// Offset arithmetic applies only when enum595_0 differs from const_0; otherwise the
			// stored values are kept and the bits only recorded.
			if (context.enum595_0 != Enum595.const_0)
			{
				byte firstFlags = Data[Offset + 8];
				if ((firstFlags & 0x80) != 0)
				{
					area.method_4((global::System.BitConverter.ToUInt16(Data, Offset + 3) + context.int_0) % 65536);
					area.method_6(false);
				}
				else
				{
					area.method_4(global::System.BitConverter.ToUInt16(Data, Offset + 3));
					area.method_6(true);
				}
				if ((firstFlags & 0x40) != 0)
				{
					area.method_8((Data[Offset + 7] + context.short_0) % 256);
					area.method_10(false);
				}
				else
				{
					area.method_8(Data[Offset + 7]);
					area.method_10(true);
				}
				byte lastFlags = Data[Offset + 10];
				if ((lastFlags & 0x80) != 0)
				{
					area.method_12((global::System.BitConverter.ToUInt16(Data, Offset + 5) + context.int_0) % 65536);
					area.method_14(false);
				}
				else
				{
					area.method_12(global::System.BitConverter.ToUInt16(Data, Offset + 5));
					area.method_14(true);
				}
				if ((lastFlags & 0x40) != 0)
				{
					area.method_16((Data[Offset + 9] + context.short_0) % 256);
					area.method_18(false);
				}
				else
				{
					area.method_16(Data[Offset + 9]);
					area.method_18(true);
				}
			}
			else
			{
				area.method_4(global::System.BitConverter.ToUInt16(Data, Offset + 3));
				area.method_12(global::System.BitConverter.ToUInt16(Data, Offset + 5));
				area.method_8(Data[Offset + 7]);
				area.method_16(Data[Offset + 9]);
				byte flags = Data[Offset + 8];
				area.method_6((flags & 0x80) == 0);
				area.method_10((flags & 0x40) == 0);
				flags = Data[Offset + 10];
				area.method_14((flags & 0x80) == 0);
				area.method_18((flags & 0x40) == 0);
			}
			area.method_24();
			area.method_23(true);
			Offset += 11;
			return area;
		}
		default:
			return null;
		}
	}

	/// <summary>
	/// Returns text for an inline string token, or for an array token whose next trailing element
	/// is a string. In every other case it returns null and leaves both cursors unchanged.
	/// </summary>
	public override string ReadString()
	{
		byte b;
		switch (Data[Offset])
		{
		case 23:
		{
			try
			{
				byte length = Data[Offset + 1];
				if (Data[Offset + 2] == 0)
				{
					string result = BlobReader.smethod_3(Data, Offset + 3, length);
					Offset += length + 3;
					return result;
				}
				string @string = Encoding.Unicode.GetString(Data, Offset + 3, 2 * length);
				Offset += 2 * length + 3;
				return @string;
			}
			catch
			{
				// Any failure while reading, such as a length running past the end of Data,
				// surfaces as this formula error.
				throw new FormulaException(ErrorCode2.const_5, "Invalid formula[string node]");
			}
		}
		case 32:
		case 64:
		case 96:
			// Only ExtraOffset moves on this path.
			b = Data[ExtraOffset];
			if (b == 2)
			{
				return ReadExtraString();
			}
			break;
		}
		return null;
	}

	/// <summary>
	/// These codes are consumed as FormulaError.const_6 error nodes. The forms with a 16-bit index
	/// at +1 resolve it as ReadReference does, and other codes return null without moving.
	/// </summary>
	public override ErrorNode ReadValue(EvaluationContext context)
	{
		switch (Data[Offset])
		{
		case 42:
		case 74:
		case 106:
			Offset += 5;
			return new ErrorNode(FormulaError.const_6);
		case 43:
		case 75:
		case 107:
			Offset += 9;
			return new ErrorNode(FormulaError.const_6);
		case 60:
		case 92:
		case 124:
		{
			ErrorNode result = new ErrorNode(FormulaError.const_6, context.method_3().method_45().method_2(global::System.BitConverter.ToUInt16(Data, Offset + 1)));
			Offset += 7;
			return result;
		}
		case 61:
		case 93:
		case 125:
		{
			ErrorNode result = new ErrorNode(FormulaError.const_6, context.method_3().method_45().method_2(global::System.BitConverter.ToUInt16(Data, Offset + 1)));
			Offset += 11;
			return result;
		}
		default:
			return null;
		}
	}

	public override IGridRange[][] ReadArrayValues()
	{
		// Both dimensions are stored minus one: bytes 2, 3, 0 give 3 columns and 4 rows, so 12
		// elements follow row by row.
		int columns = Data[ExtraOffset] + 1;
		ExtraOffset++;
		int rows = global::System.BitConverter.ToUInt16(Data, ExtraOffset) + 1;
		ExtraOffset += 2;
		IGridRange[][] array = new IGridRange[rows][];
		for (int i = 0; i < rows; i++)
		{
			array[i] = new IGridRange[columns];
			for (int j = 0; j < columns; j++)
			{
				switch (Data[ExtraOffset])
				{
				// Fixed elements take a type byte plus 8 data bytes; type 0 and unrecognized types
				// leave their cell null.
				case 0:
					ExtraOffset += 9;
					break;
				case 16:
					array[i][j] = new ErrorNode(ErrorCodeConverter.smethod_6(Data[ExtraOffset + 1]));
					ExtraOffset += 9;
					break;
				case 1:
					array[i][j] = new NumberNode(global::System.BitConverter.ToDouble(Data, ExtraOffset + 1));
					ExtraOffset += 9;
					break;
				case 2:
					array[i][j] = new StringNode(ReadExtraString());
					break;
				case 4:
					array[i][j] = new BooleanNode(Data[ExtraOffset + 1] != 0);
					ExtraOffset += 9;
					break;
				default:
					DiagnosticLog.smethod_3("Unrecognized token in additional data: " + Data[ExtraOffset]);
					break;
				}
			}
		}
		// The token's own 8 bytes are consumed only after its trailing elements.
		Offset += 8;
		return array;
	}

	/// <summary>
	/// Walks the same element layout as ReadArrayValues without building nodes, taking every
	/// non-string element as 9 bytes.
	/// </summary>
	private void SkipArrayValues()
	{
		int columns = Data[ExtraOffset] + 1;
		ExtraOffset++;
		int rows = global::System.BitConverter.ToUInt16(Data, ExtraOffset) + 1;
		ExtraOffset += 2;
		for (int i = 0; i < rows; i++)
		{
			for (int j = 0; j < columns; j++)
			{
				if (Data[ExtraOffset] == 2)
				{
					int length = global::System.BitConverter.ToUInt16(Data, ExtraOffset + 1);
					// A string element is a type byte, a 16-bit count, a width flag, then the
					// characters: a count of 4 takes 8 bytes single-byte or 12 two-byte.
					ExtraOffset += 4 + ((Data[ExtraOffset + 3] == 0) ? length : (2 * length));
					continue;
				}
				ExtraOffset += 9;
			}
		}
	}

	/// <summary>
	/// Single-byte text goes through BlobReader.smethod_3; two-byte text is decoded as UTF-16
	/// little-endian.
	/// </summary>
	private string ReadExtraString()
	{
		try
		{
			int length = global::System.BitConverter.ToUInt16(Data, ExtraOffset + 1);
			if (Data[ExtraOffset + 3] == 0)
			{
				string result = BlobReader.smethod_3(Data, ExtraOffset + 4, length);
				ExtraOffset += length + 4;
				return result;
			}
			string @string = Encoding.Unicode.GetString(Data, ExtraOffset + 4, 2 * length);
			ExtraOffset += 2 * length + 4;
			return @string;
		}
		catch
		{
			throw new FormulaException(ErrorCode2.const_5, "Invalid formula[string node]");
		}
	}
}
