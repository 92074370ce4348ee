/*
 * Reads a binary formula record: a token stream of opcode bytes with fixed-size operands, followed
 * by a separate area holding constant-array data. The field aovl holds the buffer, aovi is the
 * cursor in the token stream, aovj marks where that stream ends, and aovk is a second cursor into
 * the data that follows it. MoveNext skips one token, while the reading methods decode a cell or
 * area, an error reference, a string or a constant array and then move past it. Constant arrays
 * are stored one after another from aovk, so they must be read or skipped in token order for each
 * one to be found.
 */
using System;
using System.Text;

internal partial class BinaryRecordReader : ByteReader
{
	/// <summary>
	/// Sets up both cursors. With a non-negative end, tokens span start to end and the trailing
	/// data begins at end. With a negative end, the token length is read as a 4-byte prefix at
	/// start.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c(byte[] data, int start, int end)
	{
		aovl = data;
		if (end >= 0)
		{
			aovi = start;
			aovj = end;
			aovk = aovj;
		}
		else
		{
			// Example: start 10 and a stored length 20 give tokens at 14 to 34 and trailing data
			// from 38, since 4 more bytes after the tokens are stepped over.
			aovi = start + 4;
			aovj = aovi + BitConverter.ToInt32(aovl, start);
			aovk = aovj + 4;
		}
	}

	/// <summary>
	/// Advances aovi by one token's encoded size, always returning true for the opcodes listed
	/// here; the base reader handles any other opcode.
	/// </summary>
	public override bool MoveNext()
	{
		byte token = aovl[aovi];
		switch (token)
		{
		case 1:
		case 2:
		case 36:
		case 42:
		case 44:
		case 68:
		case 74:
		case 76:
		case 100:
		case 106:
		case 108:
			// Single cell: opcode, a 4-byte row and a 2-byte column with flags, 7 bytes in all.
			aovi += 7;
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
			// Area: opcode, two 4-byte rows and two 2-byte columns, 13 bytes.
			aovi += 13;
			return true;
		case 58:
		case 60:
		case 90:
		case 92:
		case 122:
		case 124:
			// Cell on another sheet: a 2-byte sheet index is added ahead of the cell operands, 9
			// bytes.
			aovi += 9;
			return true;
		case 59:
		case 61:
		case 91:
		case 93:
		case 123:
		case 125:
			// Area on another sheet: the 2-byte index plus the area operands, 15 bytes.
			aovi += 15;
			return true;
		case 23:
			// Inline string: opcode, a 2-byte character count and two bytes per UTF-16 character;
			// a count of 3 moves 9 bytes.
			aovi += 3 + 2 * BitConverter.ToUInt16(aovl, aovi + 1);
			return true;
		case 32:
		case 64:
		case 96:
			// Array tokens store their values in the trailing data, so aovk must be moved past
			// them as well, so that later arrays can be found.
			SkipConstantArray();
			aovi += 15;
			return true;
		default:
			return base.MoveNext();
		}
	}

	/// <summary>
	/// Decodes the reference token at aovi into a CellRange12 and moves past it; null comes back
	/// for other opcodes, with aovi left as it was.
	/// </summary>
	public override CellRange12 __n5feceb66ffc86f38d952786c(CellContext2 context)
	{
		byte token = aovl[aovi];
		switch (token)
		{
		case 1:
		case 2:
		case 36:
		case 68:
		case 100:
		{
			CellRange12 cell = new CellRange12();
			cell.StartRow(BitConverter.ToInt32(aovl, aovi + 1));
			// Only the low 14 bits of the column are kept; the top two bits act as flags.
			cell.StartColumn2(BitConverter.ToUInt16(aovl, aovi + 5) & 0x3FFF);
			// Byte aovi+6 is the high byte of the little-endian column at aovi+5, so it holds
			// those two flag bits.
			byte flags = aovl[aovi + 6];
			cell.Visible((flags & 0x80) == 0);
			cell.Active((flags & 0x40) == 0);
			cell.Collapse();
			aovi += 7;
			return cell;
		}
		case 37:
		case 69:
		case 101:
		{
			CellRange12 area = new CellRange12();
			area.StartRow(BitConverter.ToInt32(aovl, aovi + 1));
			area.EndRow(BitConverter.ToInt32(aovl, aovi + 5));
			area.StartColumn2(BitConverter.ToUInt16(aovl, aovi + 9) & 0x3FFF);
			area.EndColumn(BitConverter.ToUInt16(aovl, aovi + 11) & 0x3FFF);
			byte flags = aovl[aovi + 10];
			area.Visible((flags & 0x80) == 0);
			area.Active((flags & 0x40) == 0);
			flags = aovl[aovi + 12];
			area.Editable((flags & 0x80) == 0);
			area.Expandable((flags & 0x40) == 0);
			area.Swap();
			area.Dirty(true);
			aovi += 13;
			return area;
		}
		case 44:
		case 76:
		case 108:
		{
			CellRange12 cell = new CellRange12();
			byte flags = aovl[aovi + 6];
			if ((flags & 0x80) == 0)
			{
				cell.StartRow(BitConverter.ToInt32(aovl, aovi + 1));
				cell.Visible(true);
			}
			else
			{
				// A set flag marks an offset from the context cell, wrapped to 1048576 rows: a
				// stored 5 with RowIndex 1048574 gives row 3.
				cell.StartRow((BitConverter.ToInt32(aovl, aovi + 1) + context.RowIndex) % 1048576);
				cell.Visible(false);
			}
			if ((flags & 0x40) == 0)
			{
				cell.StartColumn2(BitConverter.ToUInt16(aovl, aovi + 5) & 0x3FFF);
				cell.Active(true);
			}
			else
			{
				// Column offsets wrap at 16384 the same way: a stored 10 with ColumnIndex 16380
				// gives column 6.
				cell.StartColumn2(((BitConverter.ToUInt16(aovl, aovi + 5) & 0x3FFF) + context.ColumnIndex) % 16384);
				cell.Active(false);
			}
			cell.Collapse();
			aovi += 7;
			return cell;
		}
		case 45:
		case 77:
		case 109:
		{
			CellRange12 area = new CellRange12();
			// Here flags are read per field, so each of the four coordinates can be absolute or
			// relative on its own.
			byte flags = aovl[aovi + 10];
			if ((flags & 0x80) == 0)
			{
				area.StartRow(BitConverter.ToInt32(aovl, aovi + 1));
				area.Visible(true);
			}
			else
			{
				area.StartRow((BitConverter.ToInt32(aovl, aovi + 1) + context.RowIndex) % 1048576);
				area.Visible(false);
			}
			if ((flags & 0x40) == 0)
			{
				area.StartColumn2(BitConverter.ToUInt16(aovl, aovi + 9) & 0x3FFF);
				area.Active(true);
			}
			else
			{
				area.StartColumn2(((BitConverter.ToUInt16(aovl, aovi + 9) & 0x3FFF) + context.ColumnIndex) % 16384);
				area.Active(false);
			}
			flags = aovl[aovi + 12];
			if ((flags & 0x80) == 0)
			{
				area.EndRow(BitConverter.ToInt32(aovl, aovi + 5));
				area.Editable(true);
			}
			else
			{
				area.EndRow((BitConverter.ToInt32(aovl, aovi + 5) + context.RowIndex) % 1048576);
				area.Editable(false);
			}
			if ((flags & 0x40) == 0)
			{
				area.EndColumn(BitConverter.ToUInt16(aovl, aovi + 11) & 0x3FFF);
				area.Expandable(true);
			}
			else
			{
				area.EndColumn(((BitConverter.ToUInt16(aovl, aovi + 11) & 0x3FFF) + context.ColumnIndex) % 16384);
				area.Expandable(false);
			}
			area.Swap();
			area.Dirty(true);
			aovi += 13;
			return area;
		}
		case 58:
		case 90:
		case 122:
		{
			CellRange12 cell = new CellRange12();
			// The 2-byte sheet index is turned into the reference key through the book; the cell
			// flags are then stored as read, without a relative branch.
			cell.Key(context.GetBook().tcx().meg(BitConverter.ToUInt16(aovl, aovi + 1)));
			cell.StartRow(BitConverter.ToInt32(aovl, aovi + 3));
			cell.StartColumn2(BitConverter.ToUInt16(aovl, aovi + 7) & 0x3FFF);
			byte flags = aovl[aovi + 8];
			cell.Visible((flags & 0x80) == 0);
			cell.Active((flags & 0x40) == 0);
			cell.Collapse();
			aovi += 9;
			return cell;
		}
		case 59:
		case 91:
		case 123:
		{
			CellRange12 area = new CellRange12();
			area.Key(context.GetBook().tcx().meg(BitConverter.ToUInt16(aovl, aovi + 1)));
			// A context Kind of 0 reads all four coordinates as stored. Any other Kind resolves
			// set flags against the context cell, wrapping at 65536 rows and 256 columns.
			if (context.Kind == 0)
			{
				area.StartRow(BitConverter.ToInt32(aovl, aovi + 3));
				area.EndRow(BitConverter.ToInt32(aovl, aovi + 7));
				area.StartColumn2(BitConverter.ToUInt16(aovl, aovi + 11) & 0x3FFF);
				area.EndColumn(BitConverter.ToUInt16(aovl, aovi + 13) & 0x3FFF);
				byte b = aovl[aovi + 12];
				area.Visible((b & 0x80) == 0);
				area.Active((b & 0x40) == 0);
				b = aovl[aovi + 14];
				area.Editable((b & 0x80) == 0);
				area.Expandable((b & 0x40) == 0);
			}
			else
			{
				byte flags = aovl[aovi + 12];
				if ((flags & 0x80) == 0)
				{
					area.StartRow(BitConverter.ToInt32(aovl, aovi + 3));
					area.Visible(true);
				}
				else
				{
					area.StartRow((BitConverter.ToInt32(aovl, aovi + 3) + context.RowIndex) % 65536);
					area.Visible(false);
				}
				if ((flags & 0x40) == 0)
				{
					area.StartColumn2(BitConverter.ToUInt16(aovl, aovi + 11) & 0x3FFF);
					area.Active(true);
				}
				else
				{
					area.StartColumn2(((BitConverter.ToUInt16(aovl, aovi + 11) & 0x3FFF) + context.ColumnIndex) % 256);
					area.Active(false);
				}
				flags = aovl[aovi + 14];
				if ((flags & 0x80) == 0)
				{
					area.EndRow(BitConverter.ToInt32(aovl, aovi + 7));
					area.Editable(true);
				}
				else
				{
					area.EndRow((BitConverter.ToInt32(aovl, aovi + 7) + context.RowIndex) % 65536);
					area.Editable(false);
				}
				if ((flags & 0x40) == 0)
				{
					area.EndColumn(BitConverter.ToUInt16(aovl, aovi + 13) & 0x3FFF);
					area.Expandable(true);
				}
				else
				{
					area.EndColumn(((BitConverter.ToUInt16(aovl, aovi + 13) & 0x3FFF) + context.ColumnIndex) % 256);
					area.Expandable(false);
				}
			}
			area.Swap();
			area.Dirty(true);
			aovi += 15;
			return area;
		}
		default:
			return null;
		}
	}

	/// <summary>
	/// Returns the string for the token at aovi. A token 23 string is read inline and moves aovi;
	/// an array-token string comes from aovk and moves only aovk.
	/// </summary>
	public override string ReadString()
	{
		byte b = aovl[aovi];
		switch (b)
		{
		case 23:
			try
			{
				int num = BitConverter.ToUInt16(aovl, aovi + 1) * 2;
				string text = Encoding.Unicode.GetString(aovl, aovi + 3, num);
				aovi += num + 3;
				return text;
			}
			catch
			{
				// Decoding past the end of the buffer throws, and that error is raised again as
				// invalid data.
				throw new RecordException(ErrorCode.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
			}
		case 32:
		case 64:
		case 96:
			// A marker byte other than 1 at aovk gives null and leaves aovk unchanged.
			if (aovl[aovk] != 1)
			{
				return null;
			}
			try
			{
				int num2 = BitConverter.ToUInt16(aovl, aovk + 1) * 2;
				string result = Encoding.Unicode.GetString(aovl, aovk + 3, num2);
				aovk += num2 + 3;
				return result;
			}
			catch
			{
				throw new RecordException(ErrorCode.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
			}
		default:
			return null;
		}
	}

	/// <summary>
	/// Decodes tokens whose reference resolves to an error; each token is moved past using the same
	/// sizes as MoveNext.
	/// </summary>
	public override FormulaErrorValue ReadToken(CellContext2 context)
	{
		byte token = aovl[aovi];
		switch (token)
		{
		case 42:
		case 74:
		case 106:
		{
			FormulaErrorValue result = new FormulaErrorValue(ErrorValue.Ref);
			aovi += 7;
			return result;
		}
		case 43:
		case 75:
		case 107:
		{
			FormulaErrorValue result = new FormulaErrorValue(ErrorValue.Ref);
			aovi += 13;
			return result;
		}
		case 60:
		case 92:
		case 124:
		{
			// The sheet-scoped forms keep the key resolved from the 2-byte index together with the
			// error.
			FormulaErrorValue result = new FormulaErrorValue(ErrorValue.Ref, context.GetBook().tcx().meg(BitConverter.ToUInt16(aovl, aovi + 1)));
			aovi += 9;
			return result;
		}
		case 61:
		case 93:
		case 125:
		{
			FormulaErrorValue result = new FormulaErrorValue(ErrorValue.Ref, context.GetBook().tcx().meg(BitConverter.ToUInt16(aovl, aovi + 1)));
			aovi += 15;
			return result;
		}
		default:
			return null;
		}
	}

	/// <summary>
	/// Reads the constant array at aovk as columns then rows, building one inner array for each
	/// row.
	/// </summary>
	public override Expression[][] __n5feceb66ffc86f38d952786c()
	{
		int num = BitConverter.ToInt32(aovl, aovk);
		aovk += 4;
		int num2 = BitConverter.ToInt32(aovl, aovk);
		aovk += 4;
		CheckConstantArraySize(num, num2);
		Expression[][] array = new Expression[num2][];
		for (int num3 = 0; num3 < num2; num3++)
		{
			array[num3] = new Expression[num];
			for (int num4 = 0; num4 < num; num4++)
			{
				byte b = aovl[aovk];
				switch (b)
				{
				case 0:
					// Element tags and their sizes: 0 is an 8-byte double, 1 a counted UTF-16
					// string, 2 a one-byte boolean, and 4 an error code byte followed by 3 more
					// bytes.
					array[num3][num4] = new ConstantExpression(BitConverter.ToDouble(aovl, aovk + 1));
					aovk += 9;
					break;
				case 1:
					try
					{
						int num5 = BitConverter.ToUInt16(aovl, aovk + 1) * 2;
						array[num3][num4] = new TextMatchValue(Encoding.Unicode.GetString(aovl, aovk + 3, num5));
						aovk += num5 + 3;
					}
					catch
					{
						throw new RecordException(ErrorCode.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
					}
					break;
				case 2:
					array[num3][num4] = new BoolValue(aovl[aovk + 1] != 0);
					aovk += 2;
					break;
				case 4:
					array[num3][num4] = new FormulaErrorValue(RecordCodeLookup.ByteToRecordKind(aovl[aovk + 1]));
					aovk += 5;
					break;
				default:
					// An unknown tag is only logged, and that slot stays null.
					ExceptionHelper.LogMessage("FormulaConstant: unknown constant type 0x" + aovl[aovk]);
					break;
				}
			}
		}
		// The array token itself is 15 bytes in the token stream, the same size MoveNext skips.
		aovi += 15;
		return array;
	}

	/// <summary>
	/// Rejects negative counts, and also rejects a cell count larger than the bytes left after
	/// aovk, taking each element as at least one byte.
	/// </summary>
	private void CheckConstantArraySize(int columns, int rows)
	{
		// The long product keeps large counts such as 70000 by 70000 from overflowing int and
		// slipping past the check.
		if (columns < 0 || rows < 0 || (long)columns * rows > aovl.Length - aovk)
		{
			throw new RecordException(ErrorCode.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		}
	}

	/// <summary>
	/// Walks one constant array with the same tag sizes as the reader, advancing only aovk and
	/// building nothing.
	/// </summary>
	private void SkipConstantArray()
	{
		int num = BitConverter.ToInt32(aovl, aovk);
		aovk += 4;
		int num2 = BitConverter.ToInt32(aovl, aovk);
		aovk += 4;
		CheckConstantArraySize(num, num2);
		for (int num3 = 0; num3 < num2; num3++)
		{
			for (int num4 = 0; num4 < num; num4++)
			{
				byte b = aovl[aovk];
				switch (b)
				{
				case 0:
					aovk += 9;
					break;
				case 1:
					// Strings take 3 header bytes plus two per character: a count of 4 moves aovk
					// by 11.
					aovk += BitConverter.ToUInt16(aovl, aovk + 1) * 2 + 3;
					break;
				case 2:
					aovk += 2;
					break;
				case 4:
					aovk += 5;
					break;
				default:
					ExceptionHelper.LogMessage("FormulaConstant: unknown constant type 0x" + aovl[aovk]);
					break;
				}
			}
		}
	}
}
