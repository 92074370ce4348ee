/*
 * Converts a byte-coded formula token stream into formula text that begins with '='. ReadFormula
 * walks the tokens from a start offset to an end bound and writes operand text into the shared
 * StringBuilder field buffer. For each operand it pushes the buffer index where that operand
 * begins onto a list. An operator token inserts its text at the most recent start and pops it, so
 * the operator lands between the last two operands. Name tokens go through AppendExternalName,
 * which picks local, add-in, workbook or DDE handling. An unknown token code, or a name of an
 * unhandled book kind, makes the whole result null.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder
{
	private const int TextKey = 11;

	internal string ReadFormula(int offset, int size, byte[] data, int row, int column, bool withOrigin)
	{
		// There are three input modes. When size is given, the tokens span offset..offset+size and
		// position points 4 bytes past them. When only offset is given, tokens run to the end of
		// data and position and pendingCount are reset to 0. When both are -1, the first 4 bytes
		// hold the token length: a stored 10 gives tokens at 4..13 and position 18.
		int end = data.Length;
		if (size != -1)
		{
			pendingCount = size;
			position = offset + size + 4;
			end = offset + size;
		}
		else if (offset != -1)
		{
			pendingCount = 0;
			position = 0;
			end = data.Length;
		}
		else
		{
			offset = 4;
			pendingCount = BitConverter.ToInt32(data, 0);
			position = offset + pendingCount + 4;
			end = offset + pendingCount;
		}

		// The buffer is rebuilt on each call, so text from an earlier formula never leaks into
		// this one.
		buffer = new StringBuilder(256);
		// Each entry is the buffer index where a pending operand starts; operator and wrapping
		// tokens read the last entry, so they need at least one operand already pushed.
		ArrayList starts = new ArrayList();
		while (offset < end)
		{
			byte token = data[offset];
			switch (token)
			{
				// Operator tokens are one byte each.
				case 3:
					InsertOperator(starts, "+");
					offset++;
					break;
				case 4:
					InsertOperator(starts, "-");
					offset++;
					break;
				case 5:
					InsertOperator(starts, "*");
					offset++;
					break;
				case 6:
					InsertOperator(starts, "/");
					offset++;
					break;
				case 7:
					InsertOperator(starts, "^");
					offset++;
					break;
				case 8:
					InsertOperator(starts, "&");
					offset++;
					break;
				case 9:
					InsertOperator(starts, "<");
					offset++;
					break;
				case 10:
				case 12:
				case 14:
				case 15:
				case 16:
				case 17:
					InsertOperator(starts, RecordTableEnumerator.b("", TextKey));
					offset++;
					break;
				case 11:
					InsertOperator(starts, "=");
					offset++;
					break;
				case 13:
					InsertOperator(starts, ">");
					offset++;
					break;
				// Inserts text before the latest operand but keeps its start entry, so the operand
				// stays available to the next operator.
				case 18:
				case 19:
					buffer.Insert((int)starts[starts.Count - 1], RecordTableEnumerator.b("", TextKey));
					offset++;
					break;
				case 20:
					buffer.Append(RecordTableEnumerator.b("", TextKey));
					offset++;
					break;
				// Wraps the latest operand with text on both sides; its start index stays valid
				// because the insertion is at that index.
				case 21:
					buffer.Insert((int)starts[starts.Count - 1], RecordTableEnumerator.b("", TextKey));
					buffer.Append(RecordTableEnumerator.b("", TextKey));
					offset++;
					break;
				// Pushes a start without writing anything, so a later operator inserts at the
				// current end.
				case 22:
					starts.Add(buffer.Length);
					offset++;
					break;
				// A 16-bit character count follows the token byte, then UTF-16 text at 2 bytes per
				// character. A count of 3 means 6 text bytes, so offset moves 8 past the token
				// byte. Any read failure is rethrown as InvalidData.
				case 23:
					try
					{
						offset++;
						int length = BitConverter.ToUInt16(data, offset);
						starts.Add(buffer.Length);
						buffer.Append(RecordTableEnumerator.b("", TextKey));
						if (length > 0)
						{
							string text = Encoding.Unicode.GetString(data, offset + 2, 2 * length);
							text = text.Replace(RecordTableEnumerator.b("", TextKey), RecordTableEnumerator.b("", TextKey));
							// With externSheetIndex 1, the literal goes through
							// ValueFormatter.EscapeText before being appended.
							if (externSheetIndex == 1)
							{
								buffer.Append(ValueFormatter.EscapeText(text));
							}
							else
							{
								buffer.Append(text);
							}
						}
						buffer.Append(RecordTableEnumerator.b("", TextKey));
						offset += 2 * length + 2;
					}
					catch
					{
						throw new SpreadsheetException(ErrorCode.InvalidData, RecordTableEnumerator.b("", TextKey));
					}
					break;
				case 24:
				{
					// ReadToken advances offset itself through the ref parameter.
					string text = ReadToken(data, ref offset, row, column);
					starts.Add(buffer.Length);
					buffer.Append(text);
					break;
				}
				case 25:
					// SkipAttributeToken returns the offset after the attribute and may change
					// starts.
					offset++;
					offset = SkipAttributeToken(data, offset, starts);
					break;
				// The error code is the single byte after the token, so the token takes 2 bytes.
				case 28:
					starts.Add(buffer.Length);
					offset++;
					buffer.Append(TextHelper.GetErrorText(data[offset]));
					offset++;
					break;
				// The byte after the token picks one of two texts, nonzero or zero.
				case 29:
					offset++;
					starts.Add(buffer.Length);
					if (data[offset] != 0)
					{
						buffer.Append(RecordTableEnumerator.b("", TextKey));
					}
					else
					{
						buffer.Append(RecordTableEnumerator.b("", TextKey));
					}
					offset++;
					break;
				// A 16-bit unsigned integer follows the token, 3 bytes in all.
				case 30:
				{
					ushort value = BitConverter.ToUInt16(data, offset + 1);
					starts.Add(buffer.Length);
					buffer.Append(value.ToString(CultureInfo.InvariantCulture));
					offset += 3;
					break;
				}
				// An 8-byte double follows, 9 bytes in all. Values of at least 1e21, or with
				// magnitude at most 1e-21 (zero included), use plain ToString. A large negative
				// such as -1e22 still goes to FormatNumber, because only the first test is signed.
				case 31:
				{
					double number = BitConverter.ToDouble(data, offset + 1);
					starts.Add(buffer.Length);
					if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
					{
						buffer.Append(number.ToString());
					}
					else
					{
						buffer.Append(NumberFormatter.FormatNumber(number));
					}
					offset += 9;
					break;
				}
				// Codes 32 apart (32, 64, 96, and likewise below) are handled alike. This token
				// takes 15 bytes, and ReadArrayConstant is not given the offset.
				case 32:
				case 64:
				case 96:
					ReadArrayConstant(data, starts);
					offset += 15;
					break;
				// Three bytes in all: the token byte plus a 16-bit operand read by ParseTokens.
				case 33:
				case 65:
				case 97:
					offset++;
					ParseTokens(data, offset, starts);
					offset += 2;
					break;
				case 34:
				case 66:
				case 98:
					offset++;
					WriteRecord(data, offset, starts);
					offset += 3;
					break;
				case 35:
				case 67:
				case 99:
					starts.Add(buffer.Length);
					offset++;
					AppendNameReference(buffer, data, offset);
					offset += 4;
					break;
				// Seven bytes in all; the reference is read from the 6 bytes after the token.
				case 36:
				case 68:
				case 100:
					starts.Add(buffer.Length);
					offset++;
					buffer.Append(ReadNameReference(data, offset));
					offset += 6;
					break;
				case 37:
				case 69:
				case 101:
					starts.Add(buffer.Length);
					offset++;
					buffer.Append(ReadCellReference(data, offset));
					offset += 12;
					break;
				// These tokens are skipped whole: no text is written and no start is pushed.
				case 38:
				case 70:
				case 102:
				case 39:
				case 71:
				case 103:
				case 40:
				case 72:
				case 104:
					offset += 7;
					break;
				case 41:
				case 73:
				case 105:
					offset += 3;
					break;
				// Writes a fixed text as an operand and skips 7 bytes.
				case 42:
				case 74:
				case 106:
					starts.Add(buffer.Length);
					buffer.Append(RecordTableEnumerator.b("", TextKey));
					offset += 7;
					break;
				case 43:
				case 75:
				case 107:
					starts.Add(buffer.Length);
					buffer.Append(RecordTableEnumerator.b("", TextKey));
					offset += 13;
					break;
				case 44:
				case 76:
				case 108:
					starts.Add(buffer.Length);
					offset++;
					buffer.Append(ReadReferenceWithSheet(data, offset, row, column));
					offset += 6;
					break;
				case 45:
				case 77:
				case 109:
					starts.Add(buffer.Length);
					offset++;
					buffer.Append(ReadAreaReference(data, offset, row, column));
					offset += 12;
					break;
				// A false result from AppendExternalName aborts the formula with null; otherwise
				// the token takes 7 bytes.
				case 57:
				case 89:
				case 121:
					starts.Add(buffer.Length);
					offset++;
					if (!AppendExternalName(data, offset))
					{
						return null;
					}
					offset += 6;
					break;
				// A 16-bit sheet index comes first. A sheet text starting with '#' skips the 6
				// reference bytes unread, so both paths consume 9 bytes. withOrigin picks between
				// the row/column-relative reader and ReadNameReference.
				case 58:
				case 90:
				case 122:
				{
					starts.Add(buffer.Length);
					offset++;
					string sheet = FormulaRefCodec.BuildSheetReference(BitConverter.ToUInt16(data, offset), tokenSource, externSheetIndex, indexMap);
					buffer.Append(sheet);
					buffer.Append('!');
					if (sheet.Length != 0 && sheet[0] == '#')
					{
						offset += 8;
					}
					else
					{
						offset += 2;
						if (withOrigin)
						{
							buffer.Append(ReadReferenceWithSheet(data, offset, row, column));
						}
						else
						{
							buffer.Append(ReadNameReference(data, offset));
						}
						offset += 6;
					}
					break;
				}
				// This is the area form of the token above: both paths consume 15 bytes, with 12
				// reference bytes after the sheet index.
				case 59:
				case 91:
				case 123:
				{
					starts.Add(buffer.Length);
					offset++;
					string sheet = FormulaRefCodec.BuildSheetReference(BitConverter.ToUInt16(data, offset), tokenSource, externSheetIndex, indexMap);
					buffer.Append(sheet);
					buffer.Append('!');
					if (sheet.Length != 0 && sheet[0] == '#')
					{
						offset += 14;
					}
					else
					{
						offset += 2;
						buffer.Append(ReadCellReference(data, offset));
						offset += 12;
					}
					break;
				}
				// Always 9 bytes. Only the separator after the sheet text depends on whether that
				// text starts with '#'.
				case 60:
				case 92:
				case 124:
				{
					starts.Add(buffer.Length);
					offset++;
					string sheet = FormulaRefCodec.BuildSheetReference(BitConverter.ToUInt16(data, offset), tokenSource, externSheetIndex, indexMap);
					buffer.Append(sheet);
					if (sheet[0] == '#')
					{
						buffer.Append('!');
					}
					else
					{
						buffer.Append(RecordTableEnumerator.b("", TextKey));
					}
					offset += 8;
					break;
				}
				case 61:
				case 93:
				case 125:
				{
					starts.Add(buffer.Length);
					offset++;
					string sheet = FormulaRefCodec.BuildSheetReference(BitConverter.ToUInt16(data, offset), tokenSource, externSheetIndex, indexMap);
					buffer.Append(sheet);
					if (sheet[0] == '#')
					{
						buffer.Append('!');
					}
					else
					{
						buffer.Append(RecordTableEnumerator.b("", TextKey));
					}
					offset += 14;
					break;
				}
				default:
					return null;
			}
		}
		// The '=' prefix is added only after every token has been read.
		buffer.Insert(0, '=');
		return buffer.ToString();
	}

	/// <summary>
	/// With buffer "AB" and starts [0,1], inserting "+" at 1 gives "A+B" and leaves starts [0].
	/// </summary>
	private void InsertOperator(ArrayList starts, string text)
	{
		int start = (int)starts[starts.Count - 1];
		buffer.Insert(start, text);
		starts.RemoveAt(starts.Count - 1);
	}

	/// <summary>
	/// Reads two 16-bit values: the extern sheet index and a 1-based name index. entry stays null
	/// when there are no external books, when bookIndex is out of range, or when the book is
	/// internal; those cases fall back to a local name.
	/// </summary>
	private bool AppendExternalName(byte[] data, int offset)
	{
		int index = BitConverter.ToUInt16(data, offset);
		int bookIndex = tokenSource.GetExternSheets().GetBookIndex(index);
		SheetEntry entry = null;
		if (tokenSource.GetExternalBooks() != null && bookIndex < tokenSource.GetExternalBooks().Count)
		{
			entry = tokenSource.GetExternalBooks().GetBook(bookIndex);
			if (entry.IsInternal())
			{
				entry = null;
			}
		}
		int nameIndex = BitConverter.ToUInt16(data, offset + 2);

		if (entry == null)
		{
			AppendLocalName(nameIndex);
			return true;
		}

		// Add-in names are looked up 1-based and written in upper case; with externSheetIndex 1, a
		// prefix is added before names that FormulaToken3 recognises.
		if (entry.IsAddIn())
		{
			CellFormat6 function = (CellFormat6)entry.GetExternalNames()[nameIndex - 1];
			if (externSheetIndex == 1 && FormulaToken3.IsAddInFunction(function.GetName()))
			{
				buffer.Append(RecordTableEnumerator.b("", TextKey));
			}
			buffer.Append(function.GetName().ToUpper());
			return true;
		}

		// Only workbook, path and DDE kinds are handled; any other kind returns false.
		CellKind5 kind = entry.GetKind();
		if (kind == CellKind5.ExternalWorkbook || kind == CellKind5.ExternalPath)
		{
			AppendWorkbookName(entry, index, bookIndex, nameIndex);
			return true;
		}
		if (kind != CellKind5.DdeLink)
		{
			return false;
		}

		// Outside mode 1, the DDE application and topic are written; in mode 1, the bracketed
		// indexMap entry for the book is written. Either way the name follows in single quotes,
		// upper-cased.
		if (externSheetIndex != 1)
		{
			string application;
			string topic;
			entry.GetDdeLink(out application, out topic);
			buffer.Append(application);
			buffer.Append(RecordTableEnumerator.b("", TextKey));
			buffer.Append(topic);
		}
		else
		{
			buffer.Append('[');
			buffer.Append(indexMap[bookIndex]);
			buffer.Append(']');
		}
		buffer.Append(RecordTableEnumerator.b("", TextKey));
		CellFormat6 item = (CellFormat6)entry.GetExternalNames()[nameIndex - 1];
		buffer.Append('\'');
		buffer.Append(item.GetName().ToUpper());
		buffer.Append('\'');
		return true;
	}

	/// <summary>
	/// The name index is 1-based. A nonzero sheet index marks a sheet-scoped name and is itself
	/// 1-based.
	/// </summary>
	private void AppendLocalName(int nameIndex)
	{
		AreaReference name = tokenSource.GetNames().GetName(nameIndex - 1);
		if (name.GetSheetIndex() != 0)
		{
			string sheetName = tokenSource.GetSheet(name.GetSheetIndex() - 1).GetSheetName();
			// The sheet name is wrapped when it contains any of three texts, has special
			// characters, or could be read as a reference.
			if (sheetName.IndexOf(RecordTableEnumerator.b("", TextKey)) != -1
				|| sheetName.IndexOf(RecordTableEnumerator.b("", TextKey)) != -1
				|| sheetName.IndexOf(RecordTableEnumerator.b("", TextKey)) != -1
				|| TextHelper2.HasSpecialCharacters(sheetName)
				|| ReferenceEncoder.IsValidReference(sheetName))
			{
				sheetName = RecordTableEnumerator.b("", TextKey) + sheetName + RecordTableEnumerator.b("", TextKey);
			}
			buffer.Append(sheetName + RecordTableEnumerator.b("", TextKey) + name.GetName());
			return;
		}

		// For a workbook-scoped name, mode 1 writes a fixed prefix. Otherwise the file name is
		// written, quoted if it contains a space, followed by '!'. With no file name, only the
		// name is written.
		if (externSheetIndex == 1)
		{
			buffer.Append(RecordTableEnumerator.b("", TextKey));
		}
		else if (tokenSource.GetWorkbook().GetFileName() != null)
		{
			string fileName = FormatUtil.ExtractFileName(tokenSource.GetWorkbook().GetFileName());
			if (TextHelper2.ContainsSpace(fileName))
			{
				buffer.Append('\'');
				buffer.Append(fileName);
				buffer.Append('\'');
			}
			else
			{
				buffer.Append(fileName);
			}
			buffer.Append('!');
		}
		buffer.Append(name.GetName());
	}

	/// <summary>
	/// The sheet name comes from the first sheet of the extern entry; an index outside the list
	/// leaves it null. Mode 1 writes '[' index ']' plus the sheet, quoted when needed. Other modes
	/// write the path in quotes, as '[path]Sheet' when a sheet is known.
	/// </summary>
	private void AppendWorkbookName(SheetEntry entry, int index, int bookIndex, int nameIndex)
	{
		string sheetName = null;
		if (entry.GetSheetNames() != null)
		{
			int sheetIndex = tokenSource.GetExternSheets().GetFirstSheetIndex(index);
			if (sheetIndex >= 0 && sheetIndex < entry.GetSheetNames().Length)
			{
				sheetName = entry.GetSheetNames()[sheetIndex];
			}
		}

		bool quoteBook = false;
		if (externSheetIndex == 1)
		{
			quoteBook = sheetName != null && TextHelper2.RequiresQuoting(sheetName);
			if (quoteBook)
			{
				buffer.Append('\'');
			}
			buffer.Append('[');
			buffer.Append(indexMap[bookIndex]);
			buffer.Append(']');
			if (sheetName != null)
			{
				buffer.Append(sheetName);
			}
			if (quoteBook)
			{
				buffer.Append('\'');
			}
		}
		else
		{
			buffer.Append('\'');
			if (sheetName != null)
			{
				buffer.Append('[');
			}
			buffer.Append(entry.GetFilePath());
			if (sheetName != null)
			{
				buffer.Append(']');
				buffer.Append(sheetName);
			}
			buffer.Append('\'');
		}

		buffer.Append(RecordTableEnumerator.b("", TextKey));
		CellFormat6 definedName = (CellFormat6)entry.GetExternalNames()[nameIndex - 1];
		// The defined name is quoted only when it contains a space.
		bool quoteName = definedName.GetName() != null && TextHelper2.ContainsSpace(definedName.GetName());
		if (quoteName)
		{
			buffer.Append('\'');
		}
		buffer.Append(definedName.GetName());
		if (quoteName)
		{
			buffer.Append('\'');
		}
	}
}
