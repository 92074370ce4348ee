/*
 * Decodes a binary formula token stream. Each token starts with a one-byte code at cursor int_0,
 * and its size is set by that code or, for strings, by a length prefix. Array elements and array
 * strings sit in a separate additional-data region that a second cursor, int_2, walks. Load sets
 * both cursors. Each Read or Skip method then decodes the token at int_0 and moves past it, so
 * calls must follow token order, and array tokens consume their elements from int_2 in that same
 * order.
 */
using System;
using System.Text;

internal class BinaryFormulaReader : TokenReaderBase
{
	/// <summary>
	/// A negative length means the buffer carries its own Int32 length prefix at offset. Tokens
	/// then start 4 bytes later, int_1 is their end, and additional data starts 4 bytes past that:
	/// offset 10 with prefix 20 gives int_0 = 14, int_1 = 34 and int_2 = 38. Otherwise length
	/// itself goes into both int_1 and int_2.
	/// </summary>
	public override void Load(byte[] data, int offset, int length)
	{
		byte_0 = data;
		if (length < 0)
		{
			int_0 = offset + 4;
			int_1 = int_0 + BitConverter.ToInt32(byte_0, offset);
			int_2 = int_1 + 4;
		}
		else
		{
			int_0 = offset;
			int_1 = length;
			int_2 = int_1;
		}
	}

	/// <summary>
	/// Moves int_0 past one token by the same sizes the Read methods consume, so skipping and
	/// reading stay in step. Unlisted codes go to the base class, and false is returned only when
	/// the base class also fails.
	/// </summary>
	public override bool SkipToken()
	{
		switch (byte_0[int_0])
		{
		case 1:
		case 2:
			int_0 += 7;
			break;
		case 23:
			// A code byte, a UInt16 character count and two bytes per character, so a count of 5
			// skips 3 + 10 = 13 bytes.
			int_0 += 3 + 2 * BitConverter.ToUInt16(byte_0, int_0 + 1);
			break;
		case 32:
		case 64:
		case 96:
			// The elements live in the additional data, so int_2 must pass them too, or the next
			// array would be read from the wrong place.
			SkipArrayData();
			int_0 += 15;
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
			int_0 += 7;
			break;
		case 37:
		case 43:
		case 45:
		case 69:
		case 75:
		case 77:
		case 101:
		case 107:
		case 109:
			int_0 += 13;
			break;
		case 58:
		case 60:
		case 90:
		case 92:
		case 122:
		case 124:
			int_0 += 9;
			break;
		case 59:
		case 61:
		case 91:
		case 93:
		case 123:
		case 125:
			int_0 += 15;
			break;
		default:
			if (!base.SkipToken())
			{
				return false;
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// Unlisted codes return null without moving the cursor, so the caller can try another Read
	/// method.
	/// </summary>
	public override CellArea ReadReference(EvaluationContext context)
	{
		switch (byte_0[int_0])
		{
		case 1:
		case 2:
		case 36:
		case 68:
		case 100:
		{
			CellArea cell = new CellArea();
			// The column is the low 14 bits of the UInt16 at +5, whose high byte at +6 also holds
			// the flags, hence the 0x3FFF mask. A clear 0x80 bit goes to method_6 as true, and a
			// clear 0x40 bit to method_10.
			cell.method_4(BitConverter.ToInt32(byte_0, int_0 + 1));
			cell.method_8(BitConverter.ToUInt16(byte_0, int_0 + 5) & 0x3FFF);
			byte flags = byte_0[int_0 + 6];
			cell.method_6((flags & 0x80) == 0);
			cell.method_10((flags & 0x40) == 0);
			cell.method_25();
			int_0 += 7;
			return cell;
		}
		case 37:
		case 69:
		case 101:
		{
			CellArea area = new CellArea();
			area.method_4(BitConverter.ToInt32(byte_0, int_0 + 1));
			// The first and last rows sit at +1 and +5 and the first and last columns at +9 and
			// +11, with each column word's high byte carrying that corner's flags.
			area.method_12(BitConverter.ToInt32(byte_0, int_0 + 5));
			area.method_8(BitConverter.ToUInt16(byte_0, int_0 + 9) & 0x3FFF);
			area.method_16(BitConverter.ToUInt16(byte_0, int_0 + 11) & 0x3FFF);
			byte flags = byte_0[int_0 + 10];
			area.method_6((flags & 0x80) == 0);
			area.method_10((flags & 0x40) == 0);
			flags = byte_0[int_0 + 12];
			area.method_14((flags & 0x80) == 0);
			area.method_18((flags & 0x40) == 0);
			area.method_24();
			area.method_23(true);
			int_0 += 13;
			return area;
		}
		case 44:
		case 76:
		case 108:
		{
			CellArea relativeCell = new CellArea();
			byte flags = byte_0[int_0 + 6];
			// Here a set bit makes the stored value an offset from the context's base row (int_0)
			// or column (short_0), wrapped at 1048576 or 16384. For example, stored row 1048575
			// with base 3 gives (1048575 + 3) % 1048576 = 2, flagged false.
			if ((flags & 0x80) != 0)
			{
				relativeCell.method_4((BitConverter.ToInt32(byte_0, int_0 + 1) + context.int_0) % 1048576);
				relativeCell.method_6(false);
			}
			else
			{
				relativeCell.method_4(BitConverter.ToInt32(byte_0, int_0 + 1));
				relativeCell.method_6(true);
			}
			if ((flags & 0x40) != 0)
			{
				relativeCell.method_8(((BitConverter.ToUInt16(byte_0, int_0 + 5) & 0x3FFF) + context.short_0) % 16384);
				relativeCell.method_10(false);
			}
			else
			{
				relativeCell.method_8(BitConverter.ToUInt16(byte_0, int_0 + 5) & 0x3FFF);
				relativeCell.method_10(true);
			}
			relativeCell.method_25();
			int_0 += 7;
			return relativeCell;
		}
		case 45:
		case 77:
		case 109:
		{
			CellArea relativeArea = new CellArea();
			byte flags = byte_0[int_0 + 10];
			if ((flags & 0x80) != 0)
			{
				relativeArea.method_4((BitConverter.ToInt32(byte_0, int_0 + 1) + context.int_0) % 1048576);
				relativeArea.method_6(false);
			}
			else
			{
				relativeArea.method_4(BitConverter.ToInt32(byte_0, int_0 + 1));
				relativeArea.method_6(true);
			}
			if ((flags & 0x40) != 0)
			{
				relativeArea.method_8(((BitConverter.ToUInt16(byte_0, int_0 + 9) & 0x3FFF) + context.short_0) % 16384);
				relativeArea.method_10(false);
			}
			else
			{
				relativeArea.method_8(BitConverter.ToUInt16(byte_0, int_0 + 9) & 0x3FFF);
				relativeArea.method_10(true);
			}
			flags = byte_0[int_0 + 12];
			if ((flags & 0x80) != 0)
			{
				relativeArea.method_12((BitConverter.ToInt32(byte_0, int_0 + 5) + context.int_0) % 1048576);
				relativeArea.method_14(false);
			}
			else
			{
				relativeArea.method_12(BitConverter.ToInt32(byte_0, int_0 + 5));
				relativeArea.method_14(true);
			}
			if ((flags & 0x40) != 0)
			{
				relativeArea.method_16(((BitConverter.ToUInt16(byte_0, int_0 + 11) & 0x3FFF) + context.short_0) % 16384);
				relativeArea.method_18(false);
			}
			else
			{
				relativeArea.method_16(BitConverter.ToUInt16(byte_0, int_0 + 11) & 0x3FFF);
				relativeArea.method_18(true);
			}
			relativeArea.method_24();
			relativeArea.method_23(true);
			int_0 += 13;
			return relativeArea;
		}
		case 58:
		case 90:
		case 122:
		{
			CellArea sheetCell = new CellArea();
			// The UInt16 at +1 is resolved to a sheet through the context, which pushes row,
			// column and flags two bytes later than the plain layout.
			sheetCell.method_2(context.method_3().method_45().method_2(BitConverter.ToUInt16(byte_0, int_0 + 1)));
			sheetCell.method_4(BitConverter.ToInt32(byte_0, int_0 + 3));
			sheetCell.method_8(BitConverter.ToUInt16(byte_0, int_0 + 7) & 0x3FFF);
			byte flags = byte_0[int_0 + 8];
			sheetCell.method_6((flags & 0x80) == 0);
			sheetCell.method_10((flags & 0x40) == 0);
			sheetCell.method_25();
			int_0 += 9;
			return sheetCell;
		}
		case 59:
		case 91:
		case 123:
		{
			CellArea sheetArea = new CellArea();
			sheetArea.method_2(context.method_3().method_45().method_2(BitConverter.ToUInt16(byte_0, int_0 + 1)));
			// A non-zero enum595_0 makes set flag bits mean offsets, wrapped here at 65536 and
			// 256: stored column 255 with base column 2 gives 1. Otherwise the bits only set the
			// absolute markers.
			if (context.enum595_0 != 0)
			{
				byte relativeFlags = byte_0[int_0 + 12];
				if ((relativeFlags & 0x80) != 0)
				{
					sheetArea.method_4((BitConverter.ToInt32(byte_0, int_0 + 3) + context.int_0) % 65536);
					sheetArea.method_6(false);
				}
				else
				{
					sheetArea.method_4(BitConverter.ToInt32(byte_0, int_0 + 3));
					sheetArea.method_6(true);
				}
				if ((relativeFlags & 0x40) != 0)
				{
					sheetArea.method_8(((BitConverter.ToUInt16(byte_0, int_0 + 11) & 0x3FFF) + context.short_0) % 256);
					sheetArea.method_10(false);
				}
				else
				{
					sheetArea.method_8(BitConverter.ToUInt16(byte_0, int_0 + 11) & 0x3FFF);
					sheetArea.method_10(true);
				}
				relativeFlags = byte_0[int_0 + 14];
				if ((relativeFlags & 0x80) != 0)
				{
					sheetArea.method_12((BitConverter.ToInt32(byte_0, int_0 + 7) + context.int_0) % 65536);
					sheetArea.method_14(false);
				}
				else
				{
					sheetArea.method_12(BitConverter.ToInt32(byte_0, int_0 + 7));
					sheetArea.method_14(true);
				}
				if ((relativeFlags & 0x40) != 0)
				{
					sheetArea.method_16(((BitConverter.ToUInt16(byte_0, int_0 + 13) & 0x3FFF) + context.short_0) % 256);
					sheetArea.method_18(false);
				}
				else
				{
					sheetArea.method_16(BitConverter.ToUInt16(byte_0, int_0 + 13) & 0x3FFF);
					sheetArea.method_18(true);
				}
			}
			else
			{
				sheetArea.method_4(BitConverter.ToInt32(byte_0, int_0 + 3));
				sheetArea.method_12(BitConverter.ToInt32(byte_0, int_0 + 7));
				sheetArea.method_8(BitConverter.ToUInt16(byte_0, int_0 + 11) & 0x3FFF);
				sheetArea.method_16(BitConverter.ToUInt16(byte_0, int_0 + 13) & 0x3FFF);
				byte flags = byte_0[int_0 + 12];
				sheetArea.method_6((flags & 0x80) == 0);
				sheetArea.method_10((flags & 0x40) == 0);
				flags = byte_0[int_0 + 14];
				sheetArea.method_14((flags & 0x80) == 0);
				sheetArea.method_18((flags & 0x40) == 0);
			}
			sheetArea.method_24();
			sheetArea.method_23(true);
			int_0 += 15;
			return sheetArea;
		}
		default:
			return null;
		}
	}

	public override string ReadString()
	{
		// Array tokens take their string from int_2 and leave int_0 where it is.
		switch (byte_0[int_0])
		{
		case 23:
			try
			{
				// A count that reaches past the buffer makes GetString throw, and that exception
				// is rethrown as FormulaException.
				int length = BitConverter.ToUInt16(byte_0, int_0 + 1) * 2;
				string result = Encoding.Unicode.GetString(byte_0, int_0 + 3, length);
				int_0 += length + 3;
				return result;
			}
			catch
			{
				throw new FormulaException(ErrorCode2.const_5, "Invalid formula[string node]");
			}
		case 32:
		case 64:
		case 96:
		{
			// Only an element tagged 1 is a string; other tags return null with int_2 unchanged.
			if (byte_0[int_2] != 1)
			{
				return null;
			}
			try
			{
				int dataLength = BitConverter.ToUInt16(byte_0, int_2 + 1) * 2;
				string dataResult = Encoding.Unicode.GetString(byte_0, int_2 + 3, dataLength);
				int_2 += dataLength + 3;
				return dataResult;
			}
			catch
			{
				throw new FormulaException(ErrorCode2.const_5, "Invalid formula[string node]");
			}
		}
		default:
			return null;
		}
	}

	/// <summary>
	/// Each code gives an ErrorNode and advances int_0 by the size of the matching cell, area,
	/// sheet-cell or sheet-area reference (7, 13, 9 or 15 bytes). The sheet variants also attach
	/// the resolved sheet.
	/// </summary>
	public override ErrorNode ReadOperand(EvaluationContext context)
	{
		switch (byte_0[int_0])
		{
		case 42:
		case 74:
		case 106:
		{
			ErrorNode cellError = new ErrorNode(FormulaError.const_6);
			int_0 += 7;
			return cellError;
		}
		case 43:
		case 75:
		case 107:
		{
			ErrorNode areaError = new ErrorNode(FormulaError.const_6);
			int_0 += 13;
			return areaError;
		}
		case 60:
		case 92:
		case 124:
		{
			ErrorNode sheetCellError = new ErrorNode(FormulaError.const_6, context.method_3().method_45().method_2(BitConverter.ToUInt16(byte_0, int_0 + 1)));
			int_0 += 9;
			return sheetCellError;
		}
		case 61:
		case 93:
		case 125:
		{
			ErrorNode sheetAreaError = new ErrorNode(FormulaError.const_6, context.method_3().method_45().method_2(BitConverter.ToUInt16(byte_0, int_0 + 1)));
			int_0 += 15;
			return sheetAreaError;
		}
		default:
			return null;
		}
	}

	/// <summary>
	/// Reads the column count, then the row count, and validates them before allocating. Each
	/// element is a tag byte followed by its value: 0 an 8-byte double, 1 a counted UTF-16 string,
	/// 2 a boolean byte, 4 an error code byte plus three more bytes.
	/// </summary>
	public override IGridRange[][] ReadArrayConstant()
	{
		int columns = BitConverter.ToInt32(byte_0, int_2);
		int_2 += 4;
		int rows = BitConverter.ToInt32(byte_0, int_2);
		int_2 += 4;
		CheckArrayDimensions(columns, rows);
		IGridRange[][] array = new IGridRange[rows][];
		for (int i = 0; i < rows; i++)
		{
			array[i] = new IGridRange[columns];
			for (int j = 0; j < columns; j++)
			{
				switch (byte_0[int_2])
				{
				case 0:
					array[i][j] = new NumberNode(BitConverter.ToDouble(byte_0, int_2 + 1));
					int_2 += 9;
					break;
				case 1:
					try
					{
						int length = BitConverter.ToUInt16(byte_0, int_2 + 1) * 2;
						array[i][j] = new StringNode(Encoding.Unicode.GetString(byte_0, int_2 + 3, length));
						int_2 += length + 3;
						break;
					}
					catch
					{
						throw new FormulaException(ErrorCode2.const_5, "Invalid formula[string node]");
					}
				case 2:
					array[i][j] = new BooleanNode(byte_0[int_2 + 1] != 0);
					int_2 += 2;
					break;
				case 4:
					array[i][j] = new ErrorNode(ErrorCodeConverter.smethod_6(byte_0[int_2 + 1]));
					int_2 += 5;
					break;
				// An unknown tag is logged and that element stays null.
				default:
					DiagnosticLog.smethod_3("Unrecognized token in additional data: " + byte_0[int_2]);
					break;
				}
			}
		}
		// The token itself still occupies 15 bytes of the main stream.
		int_0 += 15;
		return array;
	}

	/// <summary>
	/// Every element takes at least one byte, so rows and rows × columns must both fit in the bytes
	/// left. The product is taken as long, so 100000 × 100000 gives 10^10 without overflow. The
	/// rows check stops a zero column count from allowing a huge outer array.
	/// </summary>
	private void CheckArrayDimensions(int columns, int rows)
	{
		long remaining = byte_0.Length - (long)int_2;
		if (columns < 0 || rows < 0 || rows > remaining || (long)columns * rows > remaining)
		{
			throw new FormulaException(ErrorCode2.const_5, "Invalid formula[array node]");
		}
	}

	/// <summary>
	/// Uses the same tag sizes as ReadArrayConstant but builds nothing.
	/// </summary>
	private void SkipArrayData()
	{
		int columns = BitConverter.ToInt32(byte_0, int_2);
		int_2 += 4;
		int rows = BitConverter.ToInt32(byte_0, int_2);
		int_2 += 4;
		CheckArrayDimensions(columns, rows);
		for (int i = 0; i < rows; i++)
		{
			for (int j = 0; j < columns; j++)
			{
				switch (byte_0[int_2])
				{
				case 0:
					int_2 += 9;
					break;
				case 1:
					int_2 += BitConverter.ToUInt16(byte_0, int_2 + 1) * 2 + 3;
					break;
				case 2:
					int_2 += 2;
					break;
				case 4:
					int_2 += 5;
					break;
				default:
					DiagnosticLog.smethod_3("Unrecognized token in additional data: " + byte_0[int_2]);
					break;
				}
			}
		}
	}
}
