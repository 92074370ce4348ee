/*
 * Turns a parsed formula expression tree back into formula text, appending every piece to one
 * shared StringBuilder. AppendFormula reads the token bytes of each node from qrf and picks the
 * output by the first byte. Operator, parenthesis and function nodes recurse into their children
 * from qrh and insert the node's own text from qre. Literal, name and reference tokens are decoded
 * from the bytes or through helper readers that look things up in context, externalBook,
 * ReferenceMode and NameTable. A_2, A_3 and A_4 are passed unchanged to every recursive call.
 */
using System;
using System.Globalization;
using System.Text;

internal partial class FormulaDecoder
{
	internal void AppendFormula(System.Text.StringBuilder A_0, ExpressionNode A_1, int A_2, int A_3, bool A_4)
	{
		int a = 0;
		// b[0] is the token kind and a starts at 0, so each payload read below starts at b[1].
		byte[] b = A_1.qrf();
		switch (b[0])
		{
		// Infix operators emit left child, operator text, right child with no spacing added:
		// children A1 and B1 under text "+" give "A1+B1".
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
		case 11:
		case 12:
		case 13:
		case 14:
		case 15:
		case 16:
		case 17:
			AppendFormula(A_0, (ExpressionNode)A_1.qrh()[0], A_2, A_3, A_4);
			A_0.Append(A_1.qre());
			AppendFormula(A_0, (ExpressionNode)A_1.qrh()[1], A_2, A_3, A_4);
			break;
		case 18:
		case 19:
			A_0.Append(A_1.qre());
			AppendFormula(A_0, (ExpressionNode)A_1.qrh()[0], A_2, A_3, A_4);
			break;
		case 20:
			AppendFormula(A_0, (ExpressionNode)A_1.qrh()[0], A_2, A_3, A_4);
			A_0.Append(A_1.qre());
			break;
		// Parentheses from the source are kept as their own node and reproduced here.
		case 21:
			A_0.Append("(");
			AppendFormula(A_0, (ExpressionNode)A_1.qrh()[0], A_2, A_3, A_4);
			A_0.Append(")");
			break;
		// String constant: b[1] is the character count and b[2] a flag. A nonzero flag means
		// 2*length UTF-16 bytes start at b[3]. Otherwise there is one byte per character.
		case 23:
			try
			{
				string text = null;
				a++;
				byte length = b[a];
				if (b[a + 1] != 0)
				{
					text = Encoding.Unicode.GetString(b, a + 2, 2 * length);
				}
				else
				{
					// Each single byte is widened to UTF-16 with a zero high byte, and a zero byte
					// becomes 44 (','). For length 2 with bytes 0x41 0x42 the array is
					// {0x41,0,0x42,0}, which gives "AB".
					byte[] array = new byte[2 * length];
					for (int j = 0; j < 2 * length; j++)
					{
						switch (j % 2)
						{
						case 0:
							{
								byte b2 = b[j / 2 + a + 2];
								switch (b2)
								{
								case 0:
									array[j] = 44;
									break;
								default:
									array[j] = b2;
									break;
								}
								break;
							}
						case 1:
							array[j] = 0;
							break;
						}
					}
					text = Encoding.Unicode.GetString(array, 0, array.Length);
				}
				A_0.Append("\"");
				if (text != null && text != "")
				{
					// Embedded quotes are doubled, so a"b is written as "a""b".
					text = text.Replace("\"", "\"\"");
					A_0.Append(text);
				}
				A_0.Append("\"");
			}
			catch
			{
				// Any failure, such as a count running past the end of b, surfaces as a
				// FormulaException and the inner exception is dropped.
				throw new FormulaException(ErrorCode.FormulaParseError, "Parsing of the formulas with string constant was unsuccessful.");
			}
			break;
		case 24:
			A_0.Append(ReadOperandText(b, ref a, A_2, A_3));
			break;
		// A node with null text or no children writes nothing. The children are appended in order,
		// and this code puts nothing between them.
		case 25:
			{
				if (A_1.qre() == null)
				{
					break;
				}
				if (A_1.qrh().Count <= 0)
				{
					break;
				}
				A_0.Append(A_1.qre());
				A_0.Append("(");
				for (int i = 0; i < A_1.qrh().Count; i++)
				{
					AppendFormula(A_0, (ExpressionNode)A_1.qrh()[i], A_2, A_3, A_4);
				}
				A_0.Append(")");
				break;
			}
		case 28:
			a++;
			A_0.Append(ByteToChar.xmt(b[a]));
			break;
		case 29:
			if (b[1] == 0)
			{
				A_0.Append("CELL(");
			}
			else
			{
				A_0.Append("ERROR(");
			}
			break;
		case 30:
			{
				// Two bytes at b[1] are read as an unsigned integer and written with invariant
				// culture, for example 0x0A 0x00 gives "10" on little-endian machines.
				ushort num4 = BitConverter.ToUInt16(b, 1);
				A_0.Append(num4.ToString(CultureInfo.InvariantCulture));
				break;
			}
		case 31:
			{
				double value = BitConverter.ToDouble(b, 1);
				// Values of at least 1E+21, or with magnitude at most 1E-21 (zero included), use
				// the default culture-dependent ToString. Everything else, including -1E+22
				// because the first test is not absolute, goes through DoubleFormatter.astx.
				if (value >= 1E+21)
				{
					A_0.Append(value.ToString());
				}
				else if (Math.Abs(value) <= 1E-21)
				{
					A_0.Append(value.ToString());
				}
				else
				{
					A_0.Append(DoubleFormatter.astx(value));
				}
				break;
			}
		// Kinds 32 apart (32/64/96) are rendered alike. The first child is a jagged array: cells
		// are joined by ',' and rows by ';', so {{1,2},{3}} gives "1,2;3" with no braces.
		case 32:
		case 64:
		case 96:
			{
				object[][] rows = null;
				if (A_1.qrh() != null && A_1.qrh().Count != 0)
				{
					rows = (object[][])A_1.qrh()[0];
				}
				for (int t = 0; t < rows.Length; t++)
				{
					for (int w = 0; w < rows[t].Length; w++)
					{
						A_0.Append(rows[t][w]);
						if (w != rows[t].Length - 1)
						{
							A_0.Append(',');
						}
					}
					if (t != rows.Length - 1)
					{
						A_0.Append(';');
					}
				}
				break;
			}
		case 33:
		case 34:
		case 65:
		case 66:
		case 97:
		case 98:
			{
				// Unlike kind 25 there is no null or empty check, so zero children still give
				// "text()".
				A_0.Append(A_1.qre());
				A_0.Append("(");
				for (int i = 0; i < A_1.qrh().Count; i++)
				{
					AppendFormula(A_0, (ExpressionNode)A_1.qrh()[i], A_2, A_3, A_4);
				}
				A_0.Append(")");
				break;
			}
		case 35:
		case 67:
		case 99:
			AppendName(A_0, b, 1);
			break;
		case 36:
		case 68:
		case 100:
			A_0.Append(ReadCellAddress(b, 1));
			break;
		case 37:
		case 69:
		case 101:
			A_0.Append(ReadCellReference(b, 1, A_2, A_3, A_4));
			break;
		// All of these kinds render as the literal #REF!.
		case 42:
		case 60:
		case 61:
		case 74:
		case 92:
		case 93:
		case 106:
		case 124:
		case 125:
			A_0.Append("#REF!");
			break;
		case 44:
		case 76:
		case 108:
			A_0.Append(ReadRelativeRef(b, 1, A_2, A_3));
			break;
		case 45:
		case 77:
		case 109:
			// Same reader as the kinds above it, but with the last flag forced to true whatever
			// A_4 holds.
			A_0.Append(ReadCellReference(b, 1, A_2, A_3, true));
			break;
		case 57:
		case 89:
		case 121:
			{
				// Name token: a 16-bit index at b[1] and a 1-based name number at b[3]. The index
				// maps through lwv to a record position, and a record flagged by andu() is
				// ignored.
				a++;
				int index = BitConverter.ToUInt16(b, a);
				int nameIndex = context.sso().lwv(index);
				FormulaRecord2 record = null;
				if (context.ssh() != null && nameIndex < context.ssh().Count)
				{
					record = context.ssh().aivh(nameIndex);
					if (record.andu())
					{
						record = null;
					}
				}
				a += 2;
				int nameNumber = BitConverter.ToUInt16(b, a);
				if (record == null)
				{
					// No usable record, so the name comes from the external reference list. If
					// that reference has a nonzero sheet number, the sheet name goes before it,
					// wrapped in a delimiter when the checks below match.
					ExternalReference reference = context.srr().qgb(nameNumber - 1);
					if (reference.zjm() != 0)
					{
						string sheetName = context.ssg(reference.zjm() - 1).lgi();
						if (sheetName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⠇", 7)) != -1
							|| sheetName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("┇", 7)) != -1
							|| sheetName.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⸇", 7)) != -1
							|| NameValidator.azzz(sheetName)
							|| QuotedNameRules.qql(sheetName))
						{
							sheetName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⼇", 7) + sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⼇", 7);
						}
						A_0.Append(sheetName + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⤇", 7) + reference.zja());
					}
					else
					{
						A_0.Append(reference.zja());
					}
				}
				else if (record.andv())
				{
					DefinedName definedName = (DefinedName)record.andp()[nameNumber - 1];
					A_0.Append(definedName.awlv().ToUpper());
				}
				else if (record.andn() != 0)
				{
					if (record.andn() != CellKind2.External)
					{
						// A nonzero andn() other than External returns without appending anything.
						return;
					}
					if (ReferenceMode != 1)
					{
						string bookName;
						string bookSheetName;
						record.andp(out bookName, out bookSheetName);
						A_0.Append(bookName);
						A_0.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("琇", 7));
						A_0.Append(bookSheetName);
					}
					else
					{
						// In ReferenceMode 1 the bracketed NameTable entry replaces the book and
						// sheet names.
						A_0.Append('[');
						A_0.Append(NameTable[nameIndex]);
						A_0.Append(']');
					}
					A_0.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⤇", 7));
					DefinedName externalName = (DefinedName)record.andp()[nameNumber - 1];
					A_0.Append('\'');
					A_0.Append(externalName.awlv().ToUpper());
					A_0.Append('\'');
				}
				else
				{
					// The sheet name is used only when lwu(index) falls inside andr(). Otherwise
					// the sheet and bracket parts are left out, so mode 0 writes 'X' or '[X]S'.
					string sheetName = null;
					if (record.andr() != null)
					{
						int sheetIndex = context.sso().lwu(index);
						if (sheetIndex >= 0 && sheetIndex < record.andr().Length)
						{
							sheetName = record.andr()[sheetIndex];
						}
					}
					if (ReferenceMode != 1)
					{
						A_0.Append('\'');
						if (sheetName != null)
						{
							A_0.Append('[');
						}
						A_0.Append(record.andx());
						if (sheetName != null)
						{
							A_0.Append(']');
							A_0.Append(sheetName);
						}
						A_0.Append('\'');
					}
					else
					{
						// In mode 1, quotes are added only when there is a sheet name and baab
						// approves it, giving [n]S or '[n]S'.
						bool quoted = sheetName != null && NameValidator.baab(sheetName);
						if (quoted)
						{
							A_0.Append('\'');
						}
						A_0.Append('[');
						A_0.Append(NameTable[nameIndex]);
						A_0.Append(']');
						if (sheetName != null)
						{
							A_0.Append(sheetName);
						}
						if (quoted)
						{
							A_0.Append('\'');
						}
					}
					A_0.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("⤇", 7));
					DefinedName localName = (DefinedName)record.andp()[nameNumber - 1];
					A_0.Append(localName.awlv().ToUpper());
				}
				break;
			}
		case 58:
		case 90:
		case 122:
			{
				// A 16-bit sheet index at b[1] is formatted by awle and '!' is appended. Text
				// starting with '#' stops there; otherwise the cell address is read from b[3].
				a++;
				ushort num6 = BitConverter.ToUInt16(b, a);
				string text3 = CellAddressFormatter.awle(num6, context, ReferenceMode, NameTable);
				A_0.Append(text3);
				A_0.Append('!');
				if (text3[0] == '#')
				{
					break;
				}
				a += 2;
				A_0.Append(ReadCellAddress(b, a));
				break;
			}
		case 59:
		case 91:
		case 123:
			{
				a++;
				ushort num7 = BitConverter.ToUInt16(b, a);
				string text4 = CellAddressFormatter.awle(num7, context, ReferenceMode, NameTable);
				A_0.Append(text4);
				A_0.Append('!');
				if (text4[0] == '#')
				{
					break;
				}
				a += 2;
				A_0.Append(ReadCellReference(b, a, A_2, A_3, A_4));
				break;
			}
		default:
			break;
		}
	}

	/// <summary>
	/// Reads a sub-token whose kind is at A_0[A_1+1] and moves A_1 past the bytes it used: 6 for
	/// kinds 7 and 29, 14 for kind 25, and 1 for anything else, which returns #REF!.
	/// </summary>
	private string ReadOperandText(byte[] A_0, ref int A_1, int A_2, int A_3)
	{
		switch (A_0[A_1 + 1])
		{
		case 7:
			A_1 += 6;
			break;
		case 25:
			{
				string text = ResolveAreaReference.azgq(context, externalBook, A_0, A_1, A_2, A_3);
				A_1 += 14;
				return text;
			}
		case 29:
			{
				// A 32-bit value at A_1+2 is handed to whichever of ExpressionFormatter or
				// BookModel srl() turns out to be. A null or any other type gives #REF!.
				int num = BitConverter.ToInt32(A_0, A_1 + 2);
				A_1 += 6;
				if (context.srl() == null)
				{
					return "#REF!";
				}
				if (context.srl() is ExpressionFormatter)
				{
					return ((ExpressionFormatter)context.srl()).ajey(num, ReferenceMode);
				}
				if (context.srl() is BookModel)
				{
					return ((BookModel)context.srl()).albj(num);
				}
				return "#REF!";
			}
		default:
			A_1 += 1;
			return "#REF!";
		}
		if (externalBook == null)
		{
			return "#REF!";
		}
		// Kind 7 ends up here after A_1 += 6. A_1-4 is the 16-bit value at the start offset plus
		// 2, and A_1-2 is the byte at the start plus 4; together they locate the cell in
		// externalBook.
		Cell cell = externalBook.tqa().lgb().afoy((int)BitConverter.ToUInt16(A_0, A_1 - 4), A_0[A_1 - 2] & 0xFF);
		if (cell == null)
		{
			return "#REF!";
		}
		object obj2 = cell.tsf();
		// Only a string cell value is returned. A missing cell, a null value or a non-string value
		// gives #REF!.
		if (obj2 != null)
		{
			if (!(obj2 is string))
			{
				return "#REF!";
			}
			return (string)obj2;
		}
		return "#REF!";
	}
}
