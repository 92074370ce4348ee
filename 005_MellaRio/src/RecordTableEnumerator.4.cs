using System;
using System.Text;
using System.Globalization;

internal partial class RecordTableEnumerator
{
	/// <summary>
	/// Renders one formula node into builder by switching on the first byte of its data, recursing
	/// into the child nodes from ᜃ() so the whole tree prints in order. Row, column and
	/// isArrayToken are passed unchanged to the children and reference readers, except case 45,
	/// which forces true. pos tracks the offset for cases that read inline bytes.
	/// </summary>
	internal void AppendFormula(StringBuilder builder, FormulaNode token, int row, int column, bool isArrayToken)
	{
		int pos = 0;
		byte[] data = token.ᜁ();
		switch (data[0])
		{
			/// <summary>
			/// Binary operator
			/// </summary>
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
				// Prints the left child, then the operator text from ᜀ(), then the right child. No
				// parentheses are added here; grouping comes only from case 21 nodes.
				AppendFormula(builder, (FormulaNode)token.ᜃ()[0], row, column, isArrayToken);
				builder.Append(token.ᜀ());
				AppendFormula(builder, (FormulaNode)token.ᜃ()[1], row, column, isArrayToken);
				break;

			// Cases 18 and 19 print the operator text before their single child; case 20 prints it
			// after.
			case 18:
			case 19:
				builder.Append(token.ᜀ());
				AppendFormula(builder, (FormulaNode)token.ᜃ()[0], row, column, isArrayToken);
				break;

			case 20:
				AppendFormula(builder, (FormulaNode)token.ᜃ()[0], row, column, isArrayToken);
				builder.Append(token.ᜀ());
				break;

			case 21:
				builder.Append('(');
				AppendFormula(builder, (FormulaNode)token.ᜃ()[0], row, column, isArrayToken);
				builder.Append(')');
				break;

			case 23:
				try
				{
					string rString = null;
					pos++;
					// data[1] is a character count and data[2] a flag. A nonzero flag means UTF-16
					// text at two bytes per character from offset 3. Zero means one byte per
					// character, widened below by putting each byte in the even slot of a UTF-16
					// buffer. For example, count 3 with flag 0 reads bytes 3 to 5 into a 6-byte
					// buffer.
					byte bytesLen = data[pos];
					if (data[pos + 1] != 0)
					{
						rString = Encoding.Unicode.GetString(data, pos + 2, 2 * bytesLen);
					}
					else
					{
						byte[] chars = new byte[2 * bytesLen];
						for (int i = 0; i < 2 * bytesLen; i++)
						{
							if (i % 2 == 0)
							{
								byte val = data[i / 2 + pos + 2];
								// A zero source byte is stored as 44 rather than copied, so the
								// widened text holds no null character at that position.
								if (val == 0)
									chars[i] = 44;
								else
									chars[i] = val;
							}
						}
						rString = Encoding.Unicode.GetString(chars, 0, chars.Length);
					}
					builder.Append("\"");
					if (rString != null && rString != "")
					{
						// Embedded double quotes are doubled inside the quoted literal. Null or
						// empty text still yields the opening and closing quote.
						rString = rString.Replace("\"", "\"\"");
						builder.Append(rString);
					}
					builder.Append("\"");
				}
				catch
				{
					// Any failure while decoding, such as a count that runs past the end of data,
					// is rethrown as FormulaException.
					throw new FormulaException(ErrorCode2.ᜅ, "");
				}
				break;

			case 24:
				// ReadToken advances pos past the bytes it consumed.
				builder.Append(ReadToken(data, ref pos, row, column));
				break;

			case 25:
				// Nothing is written unless the node has text and at least one child.
				if (token.ᜀ() != null && token.ᜃ().Count > 0)
				{
					builder.Append(token.ᜀ());
					builder.Append("");
					for (int i = 0; i < token.ᜃ().Count; i++)
					{
						AppendFormula(builder, (FormulaNode)token.ᜃ()[i], row, column, isArrayToken);
					}
					builder.Append("");
				}
				break;

			case 28:
				pos++;
				// The byte after the type byte is handed to BoolErrorFormatter for its text.
				builder.Append(BoolErrorFormatter.ᜁ(data[pos]));
				break;

			case 29:
				if (data[1] != 0)
					builder.Append("");
				else
					builder.Append("");
				break;

			case 30:
				// Reads an unsigned 16-bit value from bytes 1 and 2 and prints it with invariant
				// culture.
				builder.Append(BitConverter.ToUInt16(data, 1).ToString(CultureInfo.InvariantCulture));
				break;

			case 31:
				{
					double number = BitConverter.ToDouble(data, 1);
					// Reads an 8-byte double at offset 1. Values of at least 1e21, or with
					// magnitude at most 1e-21 (including 0), use the default ToString. All others
					// go through NumberFormatter.ᜇ.
					if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
						builder.Append(number.ToString());
					else
						builder.Append(NumberFormatter.ᜇ(number));
				}
				break;

			case 32:
			case 64:
			case 96:
				{
					object[][] values = null;
					// Child 0 holds a jagged array that is written row by row. A comma goes
					// between columns and a semicolon between rows, so {{1,2},{3}} prints as
					// 1,2;3.
					if (token.ᜃ() != null && token.ᜃ().Count != 0)
						values = (object[][])token.ᜃ()[0];
					for (int rowIndex = 0; rowIndex < values.Length; rowIndex++)
					{
						for (int colIndex = 0; colIndex < values[rowIndex].Length; colIndex++)
						{
							builder.Append(values[rowIndex][colIndex].ToString());
							if (colIndex != values[rowIndex].Length - 1)
								builder.Append(',');
						}
						if (rowIndex != values.Length - 1)
							builder.Append(';');
					}
				}
				break;

			case 33:
			case 34:
			case 65:
			case 66:
			case 97:
			case 98:
				// Prints the function text, then every child in order inside parentheses. No
				// separator is appended between children here.
				builder.Append(token.ᜀ());
				builder.Append('(');
				for (int i = 0; i < token.ᜃ().Count; i++)
				{
					AppendFormula(builder, (FormulaNode)token.ᜃ()[i], row, column, isArrayToken);
				}
				builder.Append(')');
				break;

			case 35:
			case 67:
			case 99:
				AppendTokenText(builder, data, 1);
				break;

			case 36:
			case 68:
			case 100:
				builder.Append(ReadCellReference(data, 1));
				break;

			case 37:
			case 69:
			case 101:
				builder.Append(ReadReferenceText(data, 1, row, column, isArrayToken));
				break;

			case 42:
			case 74:
			case 106:
				builder.Append("");
				break;

			case 44:
			case 76:
			case 108:
				builder.Append(ReadAreaText(data, 1, row, column));
				break;

			case 45:
			case 77:
			case 109:
				builder.Append(ReadReferenceText(data, 1, row, column, true));
				break;

			case 57:
			case 89:
			case 121:
				{
					pos++;
					// The layout is a two-byte book reference at offset 1 and a two-byte,
					// one-based name index at offset 3. bookRef maps through ᜋ().ᜃ to a slot in
					// ᜆ(). An out-of-range slot or a sheet-scoped book leaves externalBook null,
					// so the name is looked up locally.
					int bookRef = BitConverter.ToUInt16(data, pos);
					int bookSlot = recordTable.ᜋ().ᜃ(bookRef);
					var externalBook = recordTable.ᜆ() != null && bookSlot < recordTable.ᜆ().Count ? recordTable.ᜆ().ᜀ(bookSlot) : null;
					if (externalBook != null && externalBook.IsSheetScoped())
						externalBook = null;
					pos += 2;
					int nameIndex = BitConverter.ToUInt16(data, pos);

					if (externalBook == null)
					{
						// For a local name, a nonzero mlf() is a one-based sheet number. That
						// sheet's name is prefixed and gets wrapped when any of the tests below
						// holds.
						ArrayData definedName = recordTable.ᜇ().ᜁ(nameIndex - 1);
						if (definedName.mlf() != 0)
						{
							string sheetName = recordTable.ᜊ(definedName.mlf() - 1).ᜮ();
							if (sheetName.IndexOf("") != -1 || sheetName.IndexOf("") != -1 || sheetName.IndexOf("") != -1
								|| TextHelper.ᜈ(sheetName) || NameValidator.ᜀ(sheetName))
							{
								sheetName = "" + sheetName + "";
							}
							builder.Append(sheetName + "" + definedName.ᜌ());
						}
						else
						{
							builder.Append(definedName.ᜌ());
						}
					}
					else if (externalBook.IsWorkbookScoped())
					{
						// For a workbook-scoped external book, the name is the child at nameIndex
						// - 1, upper-cased.
						CellGroup group = (CellGroup)externalBook.Children()[nameIndex - 1];
						builder.Append(group.ᜋ().ToUpper());
					}
					else if (externalBook.Kind() == default(ValueKind2))
					{
						string sheet = null;
						if (externalBook.Parts() != null)
						{
							// The sheet comes from the same bookRef via ᜂ and is kept only when it
							// indexes inside Parts().
							int sheetIndex = recordTable.ᜋ().ᜂ(bookRef);
							if (sheetIndex >= 0 && sheetIndex < externalBook.Parts().Length)
								sheet = externalBook.Parts()[sheetIndex];
						}

						// When bookIndex is not 1, the output is 'Book', or '[Book]Sheet' when a
						// sheet was found. Otherwise it is [lib entry] plus the sheet, quoted only
						// if TextHelper.ᜆ flags the sheet.
						if (bookIndex != 1)
						{
							builder.Append('\'');
							if (sheet != null)
								builder.Append('[');
							builder.Append(externalBook.WorkbookName());
							if (sheet != null)
							{
								builder.Append(']');
								builder.Append(sheet);
							}
							builder.Append('\'');
						}
						else
						{
							bool quote = sheet != null && TextHelper.ᜆ(sheet);
							if (quote)
								builder.Append('\'');
							builder.Append('[');
							builder.Append(lib[bookSlot]);
							builder.Append(']');
							if (sheet != null)
								builder.Append(sheet);
							if (quote)
								builder.Append('\'');
						}

						builder.Append("");
						CellGroup group = (CellGroup)externalBook.Children()[nameIndex - 1];
						builder.Append(group.ᜋ().ToUpper());
					}
					else if (externalBook.Kind() == ValueKind2.ᜃ)
					{
						// The workbook text comes from SplitReference, or from the lib entry in
						// brackets when bookIndex is 1. The name is then upper-cased and wrapped
						// in single quotes.
						if (bookIndex != 1)
						{
							string filePath;
							string workbook;
							externalBook.SplitReference(out filePath, out workbook);
							builder.Append(filePath);
							builder.Append("");
							builder.Append(workbook);
						}
						else
						{
							builder.Append('[');
							builder.Append(lib[bookSlot]);
							builder.Append(']');
						}

						builder.Append("");
						CellGroup group = (CellGroup)externalBook.Children()[nameIndex - 1];
						builder.Append('\'');
						builder.Append(group.ᜋ().ToUpper());
						builder.Append('\'');
					}
				}
				break;

			case 58:
			case 90:
			case 122:
				{
					pos++;
					int refIndex = BitConverter.ToUInt16(data, pos);
					// BitFieldReader.ᜀ turns refIndex into a sheet prefix. If the prefix starts
					// with '#', the reference after offset 3 is not read, so only the prefix and
					// '!' are written.
					string Ext_Sheets = BitFieldReader.ᜀ(refIndex, recordTable, bookIndex, lib);
					builder.Append(Ext_Sheets);
					builder.Append('!');
					if (Ext_Sheets[0] != '#')
					{
						pos += 2;
						builder.Append(ReadCellReference(data, pos));
					}
				}
				break;

			case 59:
			case 91:
			case 123:
				{
					pos++;
					int refIndex = BitConverter.ToUInt16(data, pos);
					string Ext_Sheets = BitFieldReader.ᜀ(refIndex, recordTable, bookIndex, lib);
					builder.Append(Ext_Sheets);
					builder.Append('!');
					if (Ext_Sheets[0] != '#')
					{
						pos += 2;
						// This follows the same layout as case 58 but reads the trailing bytes
						// with ReadReferenceText instead of ReadCellReference.
						builder.Append(ReadReferenceText(data, pos, row, column, isArrayToken));
					}
				}
				break;

			case 60:
			case 61:
			case 92:
			case 93:
			case 124:
			case 125:
				builder.Append("");
				break;
		}
	}

	/// <summary>
	/// Dispatches on the byte after startPos and advances startPos by a fixed width per subtype: 6
	/// for 7 and 29, 14 for 25, and 1 otherwise. Empty text is returned whenever a lookup is
	/// missing.
	/// </summary>
	private string ReadToken(byte[] data, ref int startPos, int row, int column)
	{
		byte type = data[startPos + 1];
		if (type == 7)
		{
			startPos += 6;
			if (context == null)
				return "";
			// After the advance, startPos - 4 is the two-byte value at the original startPos + 2,
			// and startPos - 2 is the byte at startPos + 4. Only string results are returned.
			EvaluationContext value = context.ᜤ().gxf().ᜄ(BitConverter.ToUInt16(data, startPos - 4), data[startPos - 2] & 255);
			if (value == null)
				return "";
			object text = value.keu();
			if (!(text is string))
				return "";
			return (string)text;
		}
		if (type == 25)
		{
			string rString = ArrayReader.ᜀ(recordTable, context, data, startPos, row, column);
			// ArrayReader reads from the original position before startPos moves past its 14
			// bytes.
			startPos += 14;
			return rString;
		}
		if (type == 29)
		{
			// A 32-bit index at startPos + 2 is resolved through CacheSource first, then
			// CacheField, or gives empty text if neither applies.
			int index = BitConverter.ToInt32(data, startPos + 2);
			startPos += 6;
			if (recordTable.jvq() == null)
				return "";
			CacheSource source = recordTable.jvq() as CacheSource;
			if (source != null)
				return source.ᜀ(index, bookIndex);
			CacheField field = recordTable.jvq() as CacheField;
			if (field == null)
				return "";
			return field.ᜁ(index);
		}
		startPos += 1;
		return "";
	}
}
