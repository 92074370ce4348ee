/*
 * Turns a byte stream of formula tokens into formula text by walking it once and rebuilding infix
 * expressions in a reused StringBuilder. Each operand token appends its text and pushes its start
 * offset on a local stack. A binary operator pops the last start and inserts its symbol there, so
 * the symbol lands between its two operands. Reference, name and function tokens hand formatting
 * to helpers of the same partial class, and NameX tokens are looked up through the shared
 * externSheets context. Tokens it cannot render make it return null; otherwise the text gets a
 * leading '='.
 */
using System;
using System.Collections;
using System.Text;
using System.Globalization;


/// <summary>
/// Decodes parsed formula tokens into formula text.
/// </summary>
internal partial class FormulaDecoder2
{
	#region Fields
	private StringBuilder formulaText;
	/// <summary>
	/// Sheet and name context that NameX tokens are resolved against.
	/// </summary>
	private SheetContext3 externSheets;
	/// <summary>
	/// Byte count of the token stream, taken from parsedLength or the 2-byte prefix; 0 when
	/// unbounded.
	/// </summary>
	private int offset;
	/// <summary>
	/// End position of the token stream in data; 0 means decoding runs to the end of the array.
	/// </summary>
	private int length;
	/// <summary>
	/// When set, reference tokens get extra text around them, such as the '[' and ']' of the 3-D
	/// cases.
	/// </summary>
	internal bool isEnabled;
	#endregion

	#region Methods

	/// <summary>
	/// row and column are the cell that owns the formula; they resolve RefN and AreaN tokens, and
	/// Area tokens when relative is true.
	/// </summary>
	internal string DecompileFormula(int pos, int parsedLength, byte[] data, int row, int column, bool relative)
	{
		// Three ways to bound the stream: an explicit parsedLength ends it at pos + parsedLength;
		// pos == -1 reads a 2-byte length prefix and starts tokens at byte 2; otherwise it runs to
		// the end of data.
		if (parsedLength != -1)
		{
			offset = parsedLength;
			length = pos + parsedLength;
		}
		else if (pos == -1)
		{
			pos = 2;
			// E.g. a prefix of 5 gives offset 5 and length 7, so tokens occupy bytes 2 to 6.
			offset = BitConverter.ToUInt16(data, 0);
			length = pos + offset;
		}
		else
		{
			offset = 0;
			length = 0;
		}

		// Captured once, so a later change to length does not move the stop position.
		int end = length;
		formulaText.Remove(0, formulaText.Length);
		bool isExternal = false;
		// Stack of start offsets in formulaText, one per operand not yet consumed by a binary
		// operator.
		ArrayList items = new ArrayList();
		int tmp;

		while (pos < data.Length && (length == 0 || pos < end))
		{
			switch (data[pos])
			{
				case 0x01: //Exp
				case 0x02: //Tbl
					return null;
				// E.g. tokens Integer 1, Integer 2, Add: text "12" with stack [0,1]; Add pops 1
				// and inserts '+' there, giving "1+2" and stack [0].
				case 0x03: //Add
					tmp = (int)items[items.Count - 1];
					formulaText.Insert(tmp, '+');
					items.RemoveAt(items.Count - 1);
					pos++;
					break;
				case 0x04: //Sub
					tmp = (int)items[items.Count - 1];
					formulaText.Insert(tmp, '-');
					items.RemoveAt(items.Count - 1);
					pos++;
					break;
				case 0x05: //Mul
					tmp = (int)items[items.Count - 1];
					formulaText.Insert(tmp, '*');
					items.RemoveAt(items.Count - 1);
					pos++;
					break;
				case 0x06: //Div
					tmp = (int)items[items.Count - 1];
					formulaText.Insert(tmp, '/');
					items.RemoveAt(items.Count - 1);
					pos++;
					break;
				case 0x07: //Power
					tmp = (int)items[items.Count - 1];
					formulaText.Insert(tmp, '^');
					items.RemoveAt(items.Count - 1);
					pos++;
					break;
				case 0x08: //Concat
					tmp = (int)items[items.Count - 1];
					formulaText.Insert(tmp, '&');
					items.RemoveAt(items.Count - 1);
					pos++;
					break;
				case 0x09: //Lt
					tmp = (int)items[items.Count - 1];
					formulaText.Insert(tmp, '<');
					items.RemoveAt(items.Count - 1);
					pos++;
					break;
				case 0x0a: //Le
					tmp = (int)items[items.Count - 1];
					formulaText.Insert(tmp, "=");
					items.RemoveAt(items.Count - 1);
					pos++;
					break;
				case 0x0b: //Equal
					tmp = (int)items[items.Count - 1];
					formulaText.Insert(tmp, '=');
					items.RemoveAt(items.Count - 1);
					pos++;
					break;
				case 0x0c: //Ge
					tmp = (int)items[items.Count - 1];
					formulaText.Insert(tmp, ">");
					items.RemoveAt(items.Count - 1);
					pos++;
					break;
				case 0x0d: //Gt
					tmp = (int)items[items.Count - 1];
					formulaText.Insert(tmp, '>');
					items.RemoveAt(items.Count - 1);
					pos++;
					break;
				case 0x0e: //Ne
					tmp = (int)items[items.Count - 1];
					formulaText.Insert(tmp, "");
					items.RemoveAt(items.Count - 1);
					pos++;
					break;
				case 0x0f: //Isect
					tmp = (int)items[items.Count - 1];
					formulaText.Insert(tmp, "");
					items.RemoveAt(items.Count - 1);
					pos++;
					break;
				case 0x10: //Union
					tmp = (int)items[items.Count - 1];
					formulaText.Insert(tmp, "");
					items.RemoveAt(items.Count - 1);
					pos++;
					break;
				case 0x11: //Range
					tmp = (int)items[items.Count - 1];
					formulaText.Insert(tmp, " ");
					items.RemoveAt(items.Count - 1);
					pos++;
					break;
				// Unary signs insert before the last operand without popping, so the sign stays
				// part of that operand for any outer operator.
				case 0x12: //Uplus
					tmp = (int)items[items.Count - 1];
					formulaText.Insert(tmp, "+");
					pos++;
					break;
				case 0x13: //Uminus
					tmp = (int)items[items.Count - 1];
					formulaText.Insert(tmp, "-");
					pos++;
					break;
				case 0x14: //Percent
					formulaText.Append("+");
					pos++;
					break;
				case 0x15: //Paren
					tmp = (int)items[items.Count - 1];
					formulaText.Insert(tmp, "");
					formulaText.Append("[");
					pos++;
					break;
				// An absent argument pushes a start offset but appends no text.
				case 0x16: //Miss
					items.Add(formulaText.Length);
					pos++;
					break;
				case 0x17: //STRING constant
					try
					{
						pos++;
						// count is the number of characters; the next byte is a flag that selects
						// one or two bytes per character.
						byte count = data[pos];
						string str;
						if (data[pos + 1] == 0)
						{
							// One byte per character: each byte is widened into the low byte of a
							// UTF-16 code unit, with zero bytes turned into ','.
							byte[] temp = new byte[2 * count];
							for (int i = 0; i < 2 * count; i++)
							{
								if (i % 2 == 0)
								{
									byte ch = data[i / 2 + pos + 2];
									if (ch == 0)
									{
										temp[i] = (byte)',';
									}
									else
									{
										temp[i] = ch;
									}
								}
							}
							str = Encoding.Unicode.GetString(temp, 0, temp.Length);
							// Advances past the count byte, the flag byte and count data bytes;
							// e.g. count 3 moves pos forward by 5.
							pos += count + 2;
						}
						else
						{
							// Two bytes per character, decoded directly from data.
							str = Encoding.Unicode.GetString(data, pos + 2, 2 * count);
							pos += 2 * count + 2;
						}
						items.Add(formulaText.Length);
						formulaText.Append("");
						if (str != null)
						{
							if (str != string.Empty)
							{
								str = str.Replace("\0", " ");
								formulaText.Append(str);
							}
						}
						formulaText.Append(" ");
					}
					catch
					{
						// Any failure here, including reading past the end of data, is reported as
						// InvalidFormula.
						throw new SpreadsheetException(ErrorCode.InvalidFormula, "");
					}
					break;
				case 0x18: //Extend
					return null;
				case 0x19: //Attr
					pos++;
					// SkipOperandGroup advances pos itself and may touch the operand stack.
					SkipOperandGroup(data, ref pos, items);
					break;
				case 0x1c: //Err
					items.Add(formulaText.Length);
					pos++;
					formulaText.Append(TextHelper.yhe(data[pos]));
					pos++;
					break;
				case 0x1d: //Bool
					pos++;
					items.Add(formulaText.Length);
					if (data[pos] != 0)
					{
						formulaText.Append("");
					}
					else
					{
						formulaText.Append("");
					}
					pos++;
					break;
				case 0x1e: //Integer
					{
						// Two-byte unsigned value; the token byte plus two data bytes give the
						// advance of 3.
						ushort value = BitConverter.ToUInt16(data, pos + 1);
						items.Add(formulaText.Length);
						formulaText.Append(value.ToString(CultureInfo.InvariantCulture));
						pos += 3;
						break;
					}
				case 0x1f: //Number
					{
						double num = BitConverter.ToDouble(data, pos + 1);
						items.Add(formulaText.Length);
						// Very large or near-zero values use the current-culture default format;
						// others use "#.##", which rounds to two decimals and drops a zero integer
						// part, e.g. 0.5 becomes ".5" and 3.14159 becomes "3.14"; 0 itself takes
						// the first branch.
						if (num >= 1e+21 || Math.Abs(num) <= 1e-21)
						{
							formulaText.Append(num.ToString());
						}
						else
							formulaText.Append(num.ToString("#.##", CultureInfo.InvariantCulture));
						pos += 9;
						break;
					}
				case 0x20: //Array
				case 0x40:
				case 0x60:
					// In unbounded mode this makes length nonzero while end stays 0, so the loop
					// stops after this token.
					if (length == 0)
					{
						length = pos + 1;
					}
					ParseArrayConstant(data, items);
					// ParseArrayConstant is not given pos; the token and its seven data bytes are
					// skipped here.
					pos += 8;
					break;
				case 0x21: //Func
				case 0x41:
				case 0x61:
					pos++;
					// ConvertTokens reads the two bytes at pos; the token byte plus those two are
					// consumed.
					ConvertTokens(data, pos, items);
					pos += 2;
					break;
				case 0x22: //FuncVar
				case 0x42:
				case 0x62:
					pos++;
					// DecodeFormulaTokens reads three bytes at pos, which are skipped afterwards.
					DecodeFormulaTokens(data, pos, items);
					pos += 3;
					break;
				case 0x23: //Name
				case 0x43:
				case 0x63:
					items.Add(formulaText.Length);
					pos++;
					AppendSymbol(data, pos);
					// The symbol spans four bytes after the token byte.
					pos += 4;
					break;
				case 0x24: //Ref
				case 0x44:
				case 0x64:
					items.Add(formulaText.Length);
					pos++;
					if (isEnabled)
					{
						formulaText.Append("" + FormatAbsoluteCell(data, pos) + "");
					}
					else
					{
						formulaText.Append(FormatAbsoluteCell(data, pos));
					}
					pos += 4;
					break;
				case 0x25: //Area
				case 0x45:
				case 0x65:
					items.Add(formulaText.Length);
					pos++;
					if (isEnabled)
					{
						formulaText.Append("" + FormatAreaReference(data, pos, row, column, relative) + "");
					}
					else
					{
						formulaText.Append(FormatAreaReference(data, pos, row, column, relative));
					}
					pos += 8;
					break;
				case 0x26: //MemArea
				case 0x46:
				case 0x66:
					// Skipped with no text: the token byte plus six data bytes.
					pos += 7;
					break;
				case 0x27: //MemErr
				case 0x28: //MemNoMem
					return null;
				case 0x29: //MemFunc
				case 0x49:
				case 0x69:
					pos += 3;
					break;
				case 0x2a: //RefErr
				case 0x4a:
				case 0x6a:
					items.Add(formulaText.Length);
					if (isEnabled)
					{
						formulaText.Append("");
					}
					else
					{
						formulaText.Append("");
					}
					// The token and its four data bytes are consumed without being read.
					pos += 5;
					break;
				case 0x2b: //AreaErr
				case 0x4b:
				case 0x6b:
					items.Add(formulaText.Length);
					if (isEnabled)
					{
						formulaText.Append("");
					}
					else
					{
						formulaText.Append("");
					}
					pos += 9;
					break;
				case 0x2c: //RefN
				case 0x4c:
				case 0x6c:
					items.Add(formulaText.Length);
					pos++;
					if (isEnabled)
					{
						// RefN offsets are resolved against the owning cell's row and column.
						formulaText.Append("" + FormatCellReference(data, pos, row, column) + "");
					}
					else
					{
						formulaText.Append(FormatCellReference(data, pos, row, column));
					}
					pos += 4;
					break;
				case 0x2d: //AreaN
				case 0x4d:
				case 0x6d:
					items.Add(formulaText.Length);
					pos++;
					if (isEnabled)
					{
						// AreaN always passes true, so its offsets are resolved against the owning
						// cell whatever relative says.
						formulaText.Append("" + FormatAreaReference(data, pos, row, column, true) + "");
					}
					else
					{
						formulaText.Append(FormatAreaReference(data, pos, row, column, true));
					}
					pos += 8;
					break;
				case 0x39: //NameX
				case 0x59:
				case 0x79:
					{
						items.Add(formulaText.Length);
						pos++;
						// Two-byte sheet index, mapped to an entry index; an entry is used only
						// when the list exists, the index is in range and aoin() is false.
						int sheetIndex = BitConverter.ToUInt16(data, pos);
						int entryIndex = externSheets.tci().mdq(sheetIndex);
						SheetEntry entry = null;
						if (externSheets.tdb() != null && entryIndex < externSheets.tdb().Count)
						{
							entry = externSheets.tdb().ajxj(entryIndex);
							if (entry.aoin())
							{
								entry = null;
							}
						}
						pos += 2;
						// Name index is one-based, hence the -1 on both lookups below.
						int nameIndex = BitConverter.ToUInt16(data, pos);
						if (entry != null)
						{
							// A usable entry whose aoio() is false makes the whole formula
							// undecodable.
							if (!entry.aoio())
							{
								return null;
							}
							CellFormat6 name = (CellFormat6)entry.aoii()[nameIndex - 1];
							formulaText.Append(name.axtk().ToUpper());
						}
						else
						{
							AreaReference reference = externSheets.tbi().qoz(nameIndex - 1);
							formulaText.Append(reference.aadz());
						}
						// Skips the two-byte name index and two more bytes, 7 bytes in all for
						// this token.
						pos += 4;
						break;
					}
				case 0x3a: //Ref3d
				case 0x5a:
				case 0x7a:
					{
						items.Add(formulaText.Length);
						pos++;
						if (isEnabled)
						{
							formulaText.Append("");
						}
						// Reads the two-byte sheet index at pos and reports whether it refers
						// outside the workbook; external references get fixed text instead of a
						// cell.
						string sheetName = ResolveExternalReference(data, pos, out isExternal);
						if (isExternal)
						{
							pos += 2;
							formulaText.Append("");
						}
						else
						{
							formulaText.Append(sheetName);
							formulaText.Append('.');
							pos += 2;
							formulaText.Append(FormatAbsoluteCell(data, pos));
						}
						if (isEnabled)
						{
							formulaText.Append(']');
						}
						// Ref3d uses 7 bytes: token, two-byte sheet index and four-byte cell.
						pos += 4;
						break;
					}
				case 0x3b: //Area3d
				case 0x5b:
				case 0x7b:
					{
						items.Add(formulaText.Length);
						pos++;
						if (isEnabled)
						{
							formulaText.Append('[');
						}
						string sheetName = ResolveExternalReference(data, pos, out isExternal);
						if (isExternal)
						{
							pos += 2;
							formulaText.Append("");
						}
						else
						{
							formulaText.Append(sheetName);
							formulaText.Append('.');
							pos += 2;
							formulaText.Append(FormatAreaReference(data, pos, row, column, relative));
						}
						if (isEnabled)
						{
							formulaText.Append(']');
						}
						// Area3d uses 11 bytes: token, two-byte sheet index and eight-byte area.
						pos += 8;
						break;
					}
				case 0x3c: //RefErr3d
				case 0x5c:
				case 0x7c:
					items.Add(formulaText.Length);
					pos++;
					if (isEnabled)
					{
						formulaText.Append('[');
					}
					formulaText.Append("");
					if (isEnabled)
					{
						formulaText.Append(']');
					}
					// Token plus six unread bytes.
					pos += 6;
					break;
				case 0x3d: //AreaErr3d
				case 0x5d:
				case 0x7d:
					items.Add(formulaText.Length);
					pos++;
					if (isEnabled)
					{
						formulaText.Append('[');
					}
					formulaText.Append("");
					if (isEnabled)
					{
						formulaText.Append(']');
					}
					// Token plus ten unread bytes.
					pos += 10;
					break;
				default:
					// Any token byte not listed ends decoding with null.
					return null;
			}
		}
		// The '=' prefix is added only once the whole stream has decoded.
		formulaText.Insert(0, '=');
		return formulaText.ToString();
	}

	#endregion
}
