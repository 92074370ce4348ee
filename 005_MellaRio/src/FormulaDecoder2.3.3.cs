/*
 * Renders a formula token tree as text by recursing through AppendFormula, which picks a branch
 * from the first byte of each token's pcv() bytes. Operator and grouping branches recurse into the
 * children from pcx() and place pcu() text around them. Literal branches decode a string, number
 * or other value from the bytes after the opcode. Reference and name branches resolve sheets and
 * workbooks through the shared workbookContext, externalSheetIndex and externalNameTable fields.
 * ReadOperand decodes the operand kinds at a byte position and moves that position past the bytes
 * it used.
 */
using System;
using System.Text;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder2
{
	internal void AppendFormula(System.Text.StringBuilder builder, FormulaToken token, int row, int column, bool relative)
	{
		int textKey = 19;
		int position = 0;
		byte[] data = token.pcv();
		byte opcode = data[0];
		// Opcodes grouped as 32/64/96, 33/65/97 and so on share one branch, so each family is
		// rendered the same at all three values; an unlisted opcode appends nothing.
		switch (opcode)
		{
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
				// Opcodes 3 to 17 render infix: the first child, then pcu(), then the second
				// child, so each needs at least two children.
				AppendFormula(builder, (FormulaToken)token.pcx()[0], row, column, relative);
				builder.Append(token.pcu());
				AppendFormula(builder, (FormulaToken)token.pcx()[1], row, column, relative);
				return;
			// Opcodes 18 and 19 put pcu() before their single child; opcode 20 puts it after.
			case 18:
			case 19:
				builder.Append(token.pcu());
				AppendFormula(builder, (FormulaToken)token.pcx()[0], row, column, relative);
				return;
			case 20:
				AppendFormula(builder, (FormulaToken)token.pcx()[0], row, column, relative);
				builder.Append(token.pcu());
				return;
			case 21:
				builder.Append(RecordTableEnumerator.b("", textKey));
				AppendFormula(builder, (FormulaToken)token.pcx()[0], row, column, relative);
				builder.Append(RecordTableEnumerator.b("", textKey));
				return;
			case 23:
				try
				{
					string text = null;
					// Layout is a length byte at offset 1, a flag byte at offset 2, then the
					// characters from offset 3; a nonzero flag means two bytes per character.
					position++;
					byte length = data[position];
					if (data[position + 1] != 0)
					{
						text = Encoding.Unicode.GetString(data, position + 2, 2 * length);
					}
					else
					{
						// One byte per character is widened into UTF-16LE by writing each byte to
						// an even index and leaving the odd index zero, e.g. length 2 with bytes
						// 0x41 0x42 gives {0x41,0,0x42,0}, which is "AB"; a zero source byte
						// becomes ','.
						byte[] expanded = new byte[2 * length];
						for (int index = 0; index < 2 * length; index++)
						{
							if (index % 2 != 0)
							{
								continue;
							}
							byte value = data[index / 2 + position + 2];
							expanded[index] = value != 0 ? value : (byte)',';
						}
						text = Encoding.Unicode.GetString(expanded, 0, expanded.Length);
					}
					builder.Append(RecordTableEnumerator.b("", textKey));
					if (!string.IsNullOrEmpty(text))
					{
						text = text.Replace(RecordTableEnumerator.b("", textKey), RecordTableEnumerator.b("", textKey));
						builder.Append(text);
					}
					builder.Append(RecordTableEnumerator.b("", textKey));
				}
				catch
				{
					// Any failure while decoding, such as a length running past the end of data,
					// surfaces as FormulaParseException with ErrorCode.vqg.
					throw new FormulaParseException(ErrorCode.vqg, RecordTableEnumerator.b("", textKey));
				}
				return;
			case 24:
				// position is still 0 here, so ReadOperand takes its kind from data[1].
				builder.Append(ReadOperand(data, ref position, row, column));
				return;
			case 25:
				{
					// When pcu() is null or there are no children, nothing at all is appended;
					// otherwise the children follow one another with no separator.
					if (token.pcu() == null || token.pcx().Count <= 0)
					{
						return;
					}
					builder.Append(token.pcu());
					builder.Append(RecordTableEnumerator.b("", textKey));
					for (int index = 0; index < token.pcx().Count; index++)
					{
						AppendFormula(builder, (FormulaToken)token.pcx()[index], row, column, relative);
					}
					builder.Append(RecordTableEnumerator.b("", textKey));
					return;
				}
			case 28:
				builder.Append(ByteTextFormatter.vxk(data[1]));
				return;
			case 29:
				if (data[1] != 0)
				{
					builder.Append(RecordTableEnumerator.b("", textKey));
				}
				else
				{
					builder.Append(RecordTableEnumerator.b("", textKey));
				}
				return;
			case 30:
				{
					// Reads the two bytes after the opcode as an unsigned value, so output runs
					// from 0 to 65535, formatted without culture-specific separators.
					ushort value = System.BitConverter.ToUInt16(data, 1);
					builder.Append(value.ToString(CultureInfo.InvariantCulture));
					return;
				}
			case 31:
				{
					double number = System.BitConverter.ToDouble(data, 1);
					// A value of 1E+21 or more, or with magnitude at most 1E-21 (zero included),
					// uses the default ToString under the current culture; any other value goes
					// through FormatDoubleWithPatternC.
					if (number >= 1E+21 || Math.Abs(number) <= 1E-21)
					{
						builder.Append(number.ToString());
						return;
					}
					builder.Append(TextValueConverter.FormatDoubleWithPatternC(number));
					return;
				}
			case 32:
			case 64:
			case 96:
				{
					object[][] rows = null;
					if (token.pcx() != null && token.pcx().Count != 0)
					{
						// pcx()[0] holds the rows as a jagged object array; cells join with ','
						// and rows with ';', so {{1,2},{3}} becomes "1,2;3".
						rows = (object[][])token.pcx()[0];
					}
					for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
					{
						for (int cellIndex = 0; cellIndex < rows[rowIndex].Length; cellIndex++)
						{
							builder.Append(rows[rowIndex][cellIndex]);
							if (cellIndex != rows[rowIndex].Length - 1)
							{
								builder.Append(',');
							}
						}
						if (rowIndex != rows.Length - 1)
						{
							builder.Append(';');
						}
					}
					return;
				}
			case 33:
			case 34:
			case 65:
			case 66:
			case 97:
			case 98:
				{
					// pcu() comes first and the children are appended one after another inside the
					// same opening and closing text.
					builder.Append(token.pcu());
					builder.Append(RecordTableEnumerator.b("", textKey));
					for (int index = 0; index < token.pcx().Count; index++)
					{
						AppendFormula(builder, (FormulaToken)token.pcx()[index], row, column, relative);
					}
					builder.Append(RecordTableEnumerator.b("", textKey));
					return;
				}
			case 35:
			case 67:
			case 99:
				AppendOperand(builder, data, 1);
				return;
			case 36:
			case 68:
			case 100:
				builder.Append(ReadCellReference(data, 1));
				return;
			case 37:
			case 69:
			case 101:
				builder.Append(ReadReference(data, 1, row, column, relative));
				return;
			case 42:
			case 74:
			case 106:
				builder.Append(RecordTableEnumerator.b("", textKey));
				return;
			case 44:
			case 76:
			case 108:
				builder.Append(ReadAreaReference(data, 1, row, column));
				return;
			case 45:
			case 77:
			case 109:
				// Unlike opcode 37, this branch always passes true for the relative flag, whatever
				// the caller passed.
				builder.Append(ReadReference(data, 1, row, column, true));
				return;
			case 57:
			case 89:
			case 121:
				{
					position++;
					// Bytes 1-2 give a sheet index that rcy().kjb maps to a workbook index; a
					// workbook is used only when that index is within rcr() and almd() is false.
					int sheetIndex = System.BitConverter.ToUInt16(data, position);
					int bookIndex = workbookContext.rcy().kjb(sheetIndex);
					FormulaRecord book = null;
					if (workbookContext.rcr() != null && bookIndex < workbookContext.rcr().Count)
					{
						book = workbookContext.rcr().ahem(bookIndex);
						if (book.almd())
						{
							book = null;
						}
					}
					position += 2;
					// Bytes 3-4 hold a name index that is used one-based, hence each lookup at
					// nameIndex - 1.
					int nameIndex = System.BitConverter.ToUInt16(data, position);
					if (book == null)
					{
						AreaReference definedName = workbookContext.rcb().orp(nameIndex - 1);
						// An xth() of 0 renders the name alone; otherwise xth() - 1 selects the
						// sheet whose jsq() text prefixes the name, wrapped when any of the listed
						// checks match.
						if (definedName.xth() == 0)
						{
							builder.Append(definedName.xsv());
							return;
						}
						string localSheetName = workbookContext.rcq(definedName.xth() - 1).jsq();
						if (localSheetName.IndexOf(RecordTableEnumerator.b("", textKey)) != -1
							|| localSheetName.IndexOf(RecordTableEnumerator.b("", textKey)) != -1
							|| localSheetName.IndexOf(RecordTableEnumerator.b("", textKey)) != -1
							|| AreaFormatter.ayhi(localSheetName)
							|| QuotedNameValidator.pca(localSheetName))
						{
							localSheetName = RecordTableEnumerator.b("", textKey) + localSheetName + RecordTableEnumerator.b("", textKey);
						}
						builder.Append(localSheetName + RecordTableEnumerator.b("", textKey) + definedName.xsv());
						return;
					}
					if (book.alme())
					{
						// When alme() is true, only the name from ally() is written, in upper
						// case, with no workbook prefix.
						CellSource addInName = (CellSource)book.ally()[nameIndex - 1];
						builder.Append(addInName.autl().ToUpper());
						return;
					}
					if (book.allw() != 0)
					{
						// A nonzero allw() other than CellValueKind.Link writes nothing for this
						// token.
						if (book.allw() != CellValueKind.Link)
						{
							return;
						}
						// With externalSheetIndex 1 the prefix is the bracketed externalNameTable
						// entry; otherwise it is the application and topic returned by ally(out,
						// out).
						if (externalSheetIndex != 1)
						{
							string application;
							string topic;
							book.ally(out application, out topic);
							builder.Append(application);
							builder.Append(RecordTableEnumerator.b("", textKey));
							builder.Append(topic);
						}
						else
						{
							builder.Append('[');
							builder.Append(externalNameTable[bookIndex]);
							builder.Append(']');
						}
						builder.Append(RecordTableEnumerator.b("", textKey));
						CellSource linkName = (CellSource)book.ally()[nameIndex - 1];
						builder.Append('\'');
						builder.Append(linkName.autl().ToUpper());
						builder.Append('\'');
						return;
					}
					string sheetName = null;
					// The sheet name is taken only when kja maps the sheet index into the bounds
					// of alma(); otherwise sheetName stays null and the brackets are left out.
					if (book.alma() != null)
					{
						int nameSheetIndex = workbookContext.rcy().kja(sheetIndex);
						if (nameSheetIndex >= 0 && nameSheetIndex < book.alma().Length)
						{
							sheetName = book.alma()[nameSheetIndex];
						}
					}
					// With externalSheetIndex other than 1 the whole prefix is single-quoted, e.g.
					// '[book]Sheet' with a sheet name or 'book' without; otherwise quotes are
					// added only when ayhk accepts the sheet name.
					if (externalSheetIndex != 1)
					{
						builder.Append('\'');
						if (sheetName != null)
						{
							builder.Append('[');
						}
						builder.Append(book.almg());
						if (sheetName != null)
						{
							builder.Append(']');
							builder.Append(sheetName);
						}
						builder.Append('\'');
					}
					else
					{
						bool quoted = sheetName != null && AreaFormatter.ayhk(sheetName);
						if (quoted)
						{
							builder.Append('\'');
						}
						builder.Append('[');
						builder.Append(externalNameTable[bookIndex]);
						builder.Append(']');
						if (sheetName != null)
						{
							builder.Append(sheetName);
						}
						if (quoted)
						{
							builder.Append('\'');
						}
					}
					builder.Append(RecordTableEnumerator.b("", textKey));
					CellSource externalName = (CellSource)book.ally()[nameIndex - 1];
					builder.Append(externalName.autl().ToUpper());
					return;
				}
			case 58:
			case 90:
			case 122:
				{
					position++;
					// Bytes 1-2 index the sheet prefix; the cell reference starts at offset 3.
					int referenceIndex = System.BitConverter.ToUInt16(data, position);
					string sheetPrefix = ReferenceFormatter.ausu(referenceIndex, workbookContext, externalSheetIndex, externalNameTable);
					builder.Append(sheetPrefix);
					builder.Append('!');
					// A prefix starting with '#' is written with its '!' and no cell part.
					if (sheetPrefix[0] == '#')
					{
						return;
					}
					position += 2;
					builder.Append(ReadCellReference(data, position));
					return;
				}
			case 59:
			case 91:
			case 123:
				{
					position++;
					int referenceIndex = System.BitConverter.ToUInt16(data, position);
					string sheetPrefix = ReferenceFormatter.ausu(referenceIndex, workbookContext, externalSheetIndex, externalNameTable);
					builder.Append(sheetPrefix);
					builder.Append('!');
					if (sheetPrefix[0] == '#')
					{
						return;
					}
					// Same layout as opcodes 58/90/122, but the part after the prefix goes through
					// ReadReference with the caller's relative flag.
					position += 2;
					builder.Append(ReadReference(data, position, row, column, relative));
					return;
				}
			case 60:
			case 61:
			case 92:
			case 93:
			case 124:
			case 125:
				builder.Append(RecordTableEnumerator.b("", textKey));
				return;
			default:
				return;
		}
	}

	private string ReadOperand(byte[] data, ref int position, int row, int column)
	{
		int textKey = 6;
		// The operand kind is the byte after position; each branch moves position past its bytes:
		// 6 for kinds 7 and 29, 14 for kind 25 and 1 otherwise.
		byte kind = data[position + 1];
		if (kind == 7)
		{
			position += 6;
			if (context == null)
			{
				return RecordTableEnumerator.b("", textKey);
			}
			// After the advance, position - 4 addresses the two bytes at the original position + 2
			// and position - 2 the byte at the original position + 4, which together locate the
			// cell.
			ColumnInfo cell = context.sal().jsj().adyj(System.BitConverter.ToUInt16(data, position - 4), data[position - 2] & 255);
			if (cell == null)
			{
				return RecordTableEnumerator.b("", textKey);
			}
			object value = cell.sco();
			// Only a string cell value is returned; a null context, a missing cell or a value of
			// another type gives the fixed text instead.
			if (!(value is string))
			{
				return RecordTableEnumerator.b("", textKey);
			}
			return (string)value;
		}
		if (kind == 25)
		{
			// axoa gets the position from before the advance, so it reads the operand from its
			// start.
			string result = ExternalNameReader.axoa(workbookContext, context, data, position, row, column);
			position += 14;
			return result;
		}
		if (kind == 29)
		{
			// The four bytes at position + 2 form the index; which token type rbv() holds decides
			// whether ahob or ajka turns it into text.
			int index = System.BitConverter.ToInt32(data, position + 2);
			position += 6;
			if (workbookContext.rbv() == null)
			{
				return RecordTableEnumerator.b("", textKey);
			}
			if (workbookContext.rbv() is ReferenceToken)
			{
				ReferenceToken reference = (ReferenceToken)workbookContext.rbv();
				return reference.ahob(index, externalSheetIndex);
			}
			if (workbookContext.rbv() is ArrayToken)
			{
				ArrayToken array = (ArrayToken)workbookContext.rbv();
				return array.ajka(index);
			}
			return RecordTableEnumerator.b("", textKey);
		}
		position += 1;
		return RecordTableEnumerator.b("", textKey);
	}
}
