/*
 * Turns a byte token stream into formula text that starts with '='. Each operand token appends its
 * text to a shared StringBuilder and pushes its start position on a stack. Each binary operator
 * pops the newest position and inserts its symbol there, which yields infix text without building
 * a tree. FormatFormula either decodes a cell's own bytes or follows a shared-formula pointer to
 * another cell and decodes that cell's tokens against the current cell's row and column. Any token
 * code the switch does not handle makes the whole result null.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal partial class ByteRunWriter
{
	/// <summary>
	/// Replaced by a fresh builder on every FormatTokens call, so a previous result is lost once a
	/// new formula is formatted.
	/// </summary>
	private StringBuilder builder;

	private SheetContext3 workbook;

	/// <summary>
	/// Both fields are set at the start of FormatTokens; rangeEnd can also change during the loop.
	/// </summary>
	private int rangeSize;

	private int rangeEnd;

	internal ByteRunWriter(SheetContext3 context)
	{
		builder = new StringBuilder();
		workbook = context;
	}

	/// <summary>
	/// The stored name index is 1-based, so a stored 3 selects entry 2 of qpo. A stored 0 gives -1.
	/// </summary>
	private void AppendNameByIndex(byte[] data, int offset)
	{
		int index = BitConverter.ToUInt16(data, offset) - 1;
		builder.Append(workbook.tbx().qpo(index).aaeo());
	}

	/// <summary>
	/// Byte 2 of the raw data acts as a flag. When it is 1, the next three bytes give a 16-bit row
	/// and an 8-bit column that locate the cell holding the shared tokens.
	/// </summary>
	internal string FormatFormula(CellValue8 cell)
	{
		CellValue8 shared = null;
		int offset = 2;
		byte[] data = cell.GetRawBytes();
		if (data[offset] != 1)
		{
			// Offset -1 selects length-prefix mode in FormatTokens, so the raw bytes must start
			// with a 16-bit token length.
			return FormatArea(-1, data, cell.uac(), cell.Column(), false);
		}
		ushort sharedRow = BitConverter.ToUInt16(data, offset + 1);
		byte sharedColumn = data[offset + 3];
		shared = cell.Sheet().agqe(sharedRow, sharedColumn, false);
		// Returns null when the referenced cell has no ucb() data, instead of formatting anything.
		if (shared.ucb() == null)
		{
			return null;
		}
		// The shared cell's tokens are decoded with this cell's row and column, and relative is
		// the negation of aeeh().
		return FormatTokens(-1, -1, shared.ucb().aeej(), cell.uac(), cell.Column(), !shared.ucb().aeeh());
	}

	internal string FormatArea(int offset, byte[] data, int row, int column, bool relative)
	{
		return FormatTokens(offset, -1, data, row, column, relative);
	}

	/// <summary>
	/// Picks one of three modes for where the tokens stop. With length set, it stops at offset +
	/// length. With only offset set, it runs to the end of data. With both at -1, tokens start at 2
	/// and a 16-bit prefix gives the length, e.g. a prefix of 10 stops the loop before byte 12.
	/// </summary>
	internal string FormatTokens(int offset, int length, byte[] data, int row, int column, bool relative)
	{
		if (length != -1)
		{
			rangeSize = length;
			rangeEnd = offset + length;
		}
		else if (offset != -1)
		{
			rangeSize = 0;
			rangeEnd = 0;
		}
		else
		{
			offset = 2;
			rangeSize = BitConverter.ToUInt16(data, 0);
			rangeEnd = offset + rangeSize;
		}
		// end keeps the starting limit. When it is 0, the loop condition depends only on rangeEnd
		// staying 0.
		int end = rangeEnd;
		builder = new StringBuilder(256);
		ArrayList operands = new ArrayList();
		// Binary operator cases rely on the stack invariant. Entries below the popped one have
		// smaller positions, so inserting text never shifts them. For example, operands A and B
		// push 0 and 1, and '+' inserted at 1 gives "A+B".
		while (offset < data.Length && (rangeEnd == 0 || offset < end))
		{
			byte token = data[offset];
			int position;
			switch (token)
			{
			case 3:
				position = (int)operands[operands.Count - 1];
				builder.Insert(position, '+');
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			case 4:
				position = (int)operands[operands.Count - 1];
				builder.Insert(position, '-');
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			case 5:
				position = (int)operands[operands.Count - 1];
				builder.Insert(position, '*');
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			case 6:
				position = (int)operands[operands.Count - 1];
				builder.Insert(position, '/');
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			case 7:
				position = (int)operands[operands.Count - 1];
				builder.Insert(position, '^');
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			case 8:
				position = (int)operands[operands.Count - 1];
				builder.Insert(position, '&');
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			case 9:
				position = (int)operands[operands.Count - 1];
				builder.Insert(position, '<');
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			case 10:
				position = (int)operands[operands.Count - 1];
				builder.Insert(position, "");
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			case 11:
				position = (int)operands[operands.Count - 1];
				builder.Insert(position, '=');
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			case 12:
				position = (int)operands[operands.Count - 1];
				builder.Insert(position, "");
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			case 13:
				position = (int)operands[operands.Count - 1];
				builder.Insert(position, '>');
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			case 14:
				position = (int)operands[operands.Count - 1];
				builder.Insert(position, "");
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			case 15:
				position = (int)operands[operands.Count - 1];
				builder.Insert(position, "");
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			case 16:
				position = (int)operands[operands.Count - 1];
				builder.Insert(position, "");
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			case 17:
				position = (int)operands[operands.Count - 1];
				builder.Insert(position, "");
				operands.RemoveAt(operands.Count - 1);
				offset++;
				break;
			// Cases 18, 19 and 21 act on the newest operand without popping it, so the operand
			// count stays the same.
			case 18:
				position = (int)operands[operands.Count - 1];
				builder.Insert(position, "");
				offset++;
				break;
			case 19:
				position = (int)operands[operands.Count - 1];
				builder.Insert(position, "");
				offset++;
				break;
			case 20:
				builder.Append("");
				offset++;
				break;
			case 21:
				position = (int)operands[operands.Count - 1];
				builder.Insert(position, "");
				builder.Append("");
				offset++;
				break;
			// Pushes the current end position without adding text, so a later operator or wrapper
			// can insert there.
			case 22:
				operands.Add(builder.Length);
				offset++;
				break;
			// A count byte is followed by a flag byte. A nonzero flag means 2 * count bytes of
			// UTF-16 text. Otherwise there are count single bytes, each widened to two bytes, with
			// zero bytes replaced by 44. For count 3 with flag 0, the offset moves 5 bytes past
			// the count byte.
			case 23:
			{
				offset++;
				byte charCount = data[offset];
				string literal;
				if (data[offset + 1] != 0)
				{
					literal = Encoding.Unicode.GetString(data, offset + 2, 2 * charCount);
					offset += 2 * charCount + 2;
				}
				else
				{
					byte[] buffer = new byte[2 * charCount];
					for (int index = 0; index < 2 * charCount; index++)
					{
						if (index % 2 != 0)
						{
							continue;
						}
						byte value = data[index / 2 + offset + 2];
						buffer[index] = value == 0 ? (byte)44 : value;
					}
					literal = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
					offset += charCount + 2;
				}
				operands.Add(builder.Length);
				builder.Append("");
				if (!string.IsNullOrEmpty(literal))
				{
					literal = literal.Replace('\'' + "" + '\'' + "", '\'' + "" + '\'' + "");
					builder.Append(literal);
				}
				builder.Append("");
				break;
			}
			// SkipArrayConstant advances offset itself through the ref parameter.
			case 25:
				offset++;
				SkipArrayConstant(data, ref offset, operands);
				break;
			case 28:
				operands.Add(builder.Length);
				offset++;
				builder.Append(RecordCodeLookup.ByteToRecordName(data[offset]));
				offset++;
				break;
			case 29:
				offset++;
				operands.Add(builder.Length);
				if (data[offset] != 0)
				{
					builder.Append("");
				}
				else
				{
					builder.Append("");
				}
				offset++;
				break;
			case 30:
			{
				ushort number = BitConverter.ToUInt16(data, offset + 1);
				operands.Add(builder.Length);
				builder.Append(number.ToString(CultureInfo.InvariantCulture));
				offset += 3;
				break;
			}
			case 31:
			{
				double number = BitConverter.ToDouble(data, offset + 1);
				operands.Add(builder.Length);
				// The condition tests the signed value for the upper bound, so large negative
				// numbers take the invariant-culture branch.
				if (number >= 1E+21 || Math.Abs(number) <= 1E-21)
				{
					builder.Append(number.ToString());
				}
				else
				{
					builder.Append(number.ToString("", CultureInfo.InvariantCulture));
				}
				offset += 9;
				break;
			}
			case 32:
			case 64:
			case 96:
				// If end was captured as 0, setting rangeEnd here makes the loop condition fail
				// after this token. Parsing then stops once the next 8 bytes are skipped.
				if (rangeEnd == 0)
				{
					rangeEnd = offset + 1;
				}
				ParseArrayConstant(data, operands);
				offset += 8;
				break;
			case 33:
			case 65:
			case 97:
				offset++;
				ConvertTokens(data, offset, operands);
				offset += 2;
				break;
			case 34:
			case 66:
			case 98:
				offset++;
				ParseTokens(data, offset, operands);
				offset += 3;
				break;
			// The token takes 5 bytes in total: the opcode, a 2-byte index read by
			// AppendNameByIndex, and 2 more bytes that are skipped.
			case 35:
			case 67:
			case 99:
				operands.Add(builder.Length);
				offset++;
				AppendNameByIndex(data, offset);
				offset += 4;
				break;
			case 36:
			case 68:
			case 100:
				operands.Add(builder.Length);
				offset++;
				builder.Append(DecodeCell(data, offset, row, column));
				offset += 4;
				break;
			case 37:
			case 69:
			case 101:
				operands.Add(builder.Length);
				offset++;
				builder.Append(DecodeReference(data, offset, row, column, relative));
				offset += 8;
				break;
			// Cases 38 and 41 only skip bytes (7 and 3 with the opcode) and push no operand.
			case 38:
			case 70:
			case 102:
				offset += 7;
				break;
			case 41:
			case 73:
			case 105:
				offset += 3;
				break;
			// Cases 42 and 43 push a position and skip 5 or 9 bytes without decoding them.
			case 42:
			case 74:
			case 106:
				operands.Add(builder.Length);
				builder.Append("");
				offset += 5;
				break;
			case 43:
			case 75:
			case 107:
				operands.Add(builder.Length);
				builder.Append("");
				offset += 9;
				break;
			case 44:
			case 76:
			case 108:
				operands.Add(builder.Length);
				offset++;
				builder.Append(DecodeRangeReference(data, offset, offset + 2, row, column));
				offset += 4;
				break;
			case 45:
			case 77:
			case 109:
				operands.Add(builder.Length);
				offset++;
				builder.Append(DecodeArea(data, offset, row, column));
				offset += 8;
				break;
			// The sheet index is mapped through tcx().mef to a book index. A path is used only if
			// tdq() has that entry and the path is not relative. Otherwise the name comes from the
			// local qpo list. The token takes 7 bytes.
			case 57:
			case 89:
			case 121:
			{
				operands.Add(builder.Length);
				offset++;
				int sheetIndex = BitConverter.ToUInt16(data, offset);
				int bookIndex = workbook.tcx().mef(sheetIndex);
				PathValue path = null;
				if (workbook.tdq() != null && bookIndex < workbook.tdq().Count)
				{
					path = workbook.tdq().ajxz(bookIndex);
					if (path.IsRelative())
					{
						path = null;
					}
				}
				offset += 2;
				int nameIndex = BitConverter.ToUInt16(data, offset);
				if (path != null)
				{
					// An external path that is neither relative nor absolute abandons the whole
					// formula with null.
					if (!path.IsAbsolute())
					{
						return null;
					}
					DefinedName name = (DefinedName)path.Entries()[nameIndex - 1];
					builder.Append(name.axuc().ToUpper());
				}
				else
				{
					Formula3 formula = workbook.tbx().qpo(nameIndex - 1);
					// A nonzero aaey() is a 1-based sheet index. The sheet name is wrapped when
					// any character test or either helper check matches.
					if (formula.aaey() != 0)
					{
						string sheetName = workbook.tco(formula.aaey() - 1).lns();
						if (sheetName.IndexOf("") != -1 || sheetName.IndexOf("") != -1 || sheetName.IndexOf("") != -1 || NameValidator2.bbjk(sheetName) || StringHelper.qzz(sheetName))
						{
							sheetName = "" + sheetName + "";
						}
						builder.Append(sheetName + "" + formula.aaeo());
					}
					else
					{
						builder.Append(formula.aaeo());
					}
				}
				offset += 4;
				break;
			}
			case 58:
			case 90:
			case 122:
			{
				operands.Add(builder.Length);
				offset++;
				int sheetIndex = BitConverter.ToUInt16(data, offset);
				string reference = ReferenceFormatter.axtn(sheetIndex, workbook, 0, (Hashtable)null);
				builder.Append(reference);
				builder.Append('!');
				// A reference that starts with '#' skips the 4 cell bytes instead of decoding
				// them. Either way the token consumes 7 bytes.
				if (reference[0] == '#')
				{
					offset += 6;
				}
				else
				{
					offset += 2;
					builder.Append(DecodeCell(data, offset, row, column));
					offset += 4;
				}
				break;
			}
			case 59:
			case 91:
			case 123:
			{
				operands.Add(builder.Length);
				offset++;
				int sheetIndex = BitConverter.ToUInt16(data, offset);
				string reference = ReferenceFormatter.axtn(sheetIndex, workbook, 0, (Hashtable)null);
				builder.Append(reference);
				builder.Append('!');
				// Same as the previous case, but with 8 reference bytes, so the token takes 11
				// bytes.
				if (reference[0] == '#')
				{
					offset += 10;
				}
				else
				{
					offset += 2;
					builder.Append(DecodeReference(data, offset, row, column, relative));
					offset += 8;
				}
				break;
			}
			// Cases 60 and 61 write only the sheet reference and never decode the following 4 or 8
			// reference bytes.
			case 60:
			case 92:
			case 124:
			{
				operands.Add(builder.Length);
				offset++;
				int sheetIndex = BitConverter.ToUInt16(data, offset);
				string reference = ReferenceFormatter.axtn(sheetIndex, workbook, 0, (Hashtable)null);
				builder.Append(reference);
				if (reference[0] == '#')
				{
					builder.Append('!');
				}
				else
				{
					builder.Append("");
				}
				offset += 6;
				break;
			}
			case 61:
			case 93:
			case 125:
			{
				operands.Add(builder.Length);
				offset++;
				int sheetIndex = BitConverter.ToUInt16(data, offset);
				string reference = ReferenceFormatter.axtn(sheetIndex, workbook, 0, (Hashtable)null);
				builder.Append(reference);
				if (reference[0] == '#')
				{
					builder.Append('!');
				}
				else
				{
					builder.Append("");
				}
				offset += 10;
				break;
			}
			// An unrecognised token code abandons the whole formula, including any text already
			// built.
			default:
				return null;
			}
		}
		// The operand positions are no longer needed by this point, so inserting at 0 cannot
		// invalidate them.
		builder.Insert(0, '=');
		return builder.ToString();
	}
}
