internal partial class FormulaParser
{
	/// <summary>
	/// Selects the reference text style: 1 writes external books as a bracketed entry from
	/// nameTable, and any other value writes the book's own text (andg()) or DDE application and
	/// topic.
	/// </summary>
	private int refStyle;

	/// <summary>
	/// Keyed by the book index from srz().lwg(), and used only when refStyle is 1.
	/// </summary>
	private System.Collections.Hashtable nameTable;

	/// <summary>
	/// Rebuilt on each call. Each operand's text is appended here, and operator tokens then edit it
	/// in place at recorded positions.
	/// </summary>
	private System.Text.StringBuilder FormulaText;

	private RowCollection bookContext;

	/// <summary>
	/// Length in bytes of the token block for the current call, or 0 when the block has no explicit
	/// bound.
	/// </summary>
	private int arrayLength;

	/// <summary>
	/// One past the last token byte when the block is bounded; 0 means tokens are read until the
	/// end of data.
	/// </summary>
	private int ReadOffset;

	/// <summary>
	/// Turns a postfix token stream into infix formula text prefixed with '='. Returns null when a
	/// token byte is unknown or names an external item of an unhandled kind.
	/// </summary>
	internal string ParseFormula(int offset, int length, byte[] data, int row, int column, bool relative)
	{
		int stringKey = 17;
		// Explicit length: tokens span offset..offset+length-1. For example, offset 10 and length
		// 5 read bytes 10 through 14.
		if (length != -1)
		{
			arrayLength = length;
			ReadOffset = offset + length;
		}
		else if (offset == -1)
		{
			// Both arguments are -1, so the ushort at data[0] gives the token length and tokens
			// begin at byte 2.
			offset = 2;
			arrayLength = System.BitConverter.ToUInt16(data, 0);
			ReadOffset = offset + arrayLength;
		}
		else
		{
			// No bound is given, so the loop runs to the end of data.
			arrayLength = 0;
			ReadOffset = 0;
		}
		// Captured once, so later writes to ReadOffset do not move the loop limit. In unbounded
		// mode end stays 0, so once a 32/64/96 token sets ReadOffset, the loop stops after that
		// token.
		int end = ReadOffset;
		FormulaText = new System.Text.StringBuilder(256);
		// A stack of positions in FormulaText where each pending operand's text begins. Operand
		// tokens push and binary operators pop.
		System.Collections.ArrayList operandStarts = new System.Collections.ArrayList();
		while (offset < data.Length && (ReadOffset == 0 || offset < end))
		{
			int start;
			switch (data[offset])
			{
			// A binary operator inserts its symbol at the start of the second operand and pops
			// that start. For example, "A1" then "B1" gives "A1B1" with starts [0,2]. '+' inserted
			// at 2 gives "A1+B1", leaving [0] as the start of the whole expression.
			case 3:
				start = (int)operandStarts[operandStarts.Count - 1];
				FormulaText.Insert(start, '+');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				offset++;
				break;
			case 4:
				start = (int)operandStarts[operandStarts.Count - 1];
				FormulaText.Insert(start, '-');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				offset++;
				break;
			case 5:
				start = (int)operandStarts[operandStarts.Count - 1];
				FormulaText.Insert(start, '*');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				offset++;
				break;
			case 6:
				start = (int)operandStarts[operandStarts.Count - 1];
				FormulaText.Insert(start, '/');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				offset++;
				break;
			case 7:
				start = (int)operandStarts[operandStarts.Count - 1];
				FormulaText.Insert(start, '^');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				offset++;
				break;
			case 8:
				start = (int)operandStarts[operandStarts.Count - 1];
				FormulaText.Insert(start, '&');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				offset++;
				break;
			case 9:
				start = (int)operandStarts[operandStarts.Count - 1];
				FormulaText.Insert(start, '<');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				offset++;
				break;
			case 10:
				start = (int)operandStarts[operandStarts.Count - 1];
				FormulaText.Insert(start, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				operandStarts.RemoveAt(operandStarts.Count - 1);
				offset++;
				break;
			case 11:
				start = (int)operandStarts[operandStarts.Count - 1];
				FormulaText.Insert(start, '=');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				offset++;
				break;
			case 12:
				start = (int)operandStarts[operandStarts.Count - 1];
				FormulaText.Insert(start, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				operandStarts.RemoveAt(operandStarts.Count - 1);
				offset++;
				break;
			case 13:
				start = (int)operandStarts[operandStarts.Count - 1];
				FormulaText.Insert(start, '>');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				offset++;
				break;
			case 14:
				start = (int)operandStarts[operandStarts.Count - 1];
				FormulaText.Insert(start, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				operandStarts.RemoveAt(operandStarts.Count - 1);
				offset++;
				break;
			case 15:
				start = (int)operandStarts[operandStarts.Count - 1];
				FormulaText.Insert(start, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				operandStarts.RemoveAt(operandStarts.Count - 1);
				offset++;
				break;
			case 16:
				start = (int)operandStarts[operandStarts.Count - 1];
				FormulaText.Insert(start, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				operandStarts.RemoveAt(operandStarts.Count - 1);
				offset++;
				break;
			case 17:
				start = (int)operandStarts[operandStarts.Count - 1];
				FormulaText.Insert(start, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				operandStarts.RemoveAt(operandStarts.Count - 1);
				offset++;
				break;
			// Inserts in front of the last operand without popping, so the operand keeps its start
			// and can still be combined.
			case 18:
				start = (int)operandStarts[operandStarts.Count - 1];
				FormulaText.Insert(start, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				offset++;
				break;
			case 19:
				start = (int)operandStarts[operandStarts.Count - 1];
				FormulaText.Insert(start, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				offset++;
				break;
			// Appends after the text so far and leaves the stack unchanged.
			case 20:
				FormulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				offset++;
				break;
			// Wraps the last operand: one text is inserted at its start and another is appended at
			// the end. The operand start is kept.
			case 21:
				start = (int)operandStarts[operandStarts.Count - 1];
				FormulaText.Insert(start, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				FormulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				offset++;
				break;
			// Pushes the current end of the text as an operand start without writing anything.
			case 22:
				operandStarts.Add(FormulaText.Length);
				offset++;
				break;
			// Inline string: a count byte, a flag byte, then the characters. Any failure, such as
			// reading past the data, becomes FormulaException with InvalidFormula.
			case 23:
				try
				{
					offset++;
					byte charCount = data[offset];
					string text;
					// A nonzero flag means two bytes per character, so 2*charCount bytes are read.
					// For example, charCount 3 consumes 3*2+2 = 8 bytes from the count byte.
					if (data[offset + 1] != 0)
					{
						text = System.Text.Encoding.Unicode.GetString(data, offset + 2, 2 * charCount);
						offset += 2 * charCount + 2;
					}
					else
					{
						// One byte per character: each byte goes into an even slot of a UTF-16
						// buffer with a zero high byte, and a zero byte is stored as 44. For
						// example, charCount 3 consumes 3+2 = 5 bytes.
						byte[] buffer = new byte[2 * charCount];
						for (int index = 0; index < 2 * charCount; index++)
						{
							if (index % 2 == 0)
							{
								byte value = data[index / 2 + offset + 2];
								if (value == 0)
								{
									buffer[index] = 44;
								}
								else
								{
									buffer[index] = value;
								}
							}
						}
						text = System.Text.Encoding.Unicode.GetString(buffer, 0, buffer.Length);
						offset += charCount + 2;
					}
					// The string's start is pushed before its surrounding texts are appended, so
					// an operator inserted later lands in front of the whole string.
					operandStarts.Add(FormulaText.Length);
					FormulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
					if (text != null && text != "")
					{
						text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
						FormulaText.Append(text);
					}
					FormulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				}
				catch
				{
					throw new FormulaException(ErrorCode3.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				}
				break;
			case 24:
			{
				// ReadTokenText moves offset itself through the ref argument.
				string tokenText = ReadTokenText(data, ref offset, row, column);
				operandStarts.Add(FormulaText.Length);
				FormulaText.Append(tokenText);
				break;
			}
			case 25:
				offset++;
				// SkipRecordBlock returns the offset where reading resumes.
				offset = SkipRecordBlock(data, offset, operandStarts);
				break;
			// The single byte after the token is formatted by ValueConverter.xmd. The token takes
			// 2 bytes in all.
			case 28:
				operandStarts.Add(FormulaText.Length);
				offset++;
				FormulaText.Append(ValueConverter.xmd(data[offset]));
				offset++;
				break;
			// The byte after the token picks one of two texts; nonzero picks the first. The token
			// takes 2 bytes.
			case 29:
				offset++;
				operandStarts.Add(FormulaText.Length);
				if (data[offset] != 0)
				{
					FormulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				}
				else
				{
					FormulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				}
				offset++;
				break;
			// A 16-bit unsigned integer written with invariant digits. The token takes 3 bytes.
			case 30:
			{
				ushort number = System.BitConverter.ToUInt16(data, offset + 1);
				operandStarts.Add(FormulaText.Length);
				FormulaText.Append(number.ToString(System.Globalization.CultureInfo.InvariantCulture));
				offset += 3;
				break;
			}
			case 31:
			{
				double number = System.BitConverter.ToDouble(data, offset + 1);
				operandStarts.Add(FormulaText.Length);
				// 8-byte double. Values of at least 1E+21, or with magnitude up to 1E-21 (which
				// includes 0), use default ToString in the current culture. All others, including
				// large negatives such as -1E+22, go through NumberFormatter3.asti. The token
				// takes 9 bytes.
				if (number >= 1E+21 || System.Math.Abs(number) <= 1E-21)
				{
					FormulaText.Append(number.ToString());
				}
				else
				{
					FormulaText.Append(NumberFormatter3.asti(number));
				}
				offset += 9;
				break;
			}
			// Each group of three token values, 32 apart, shares one handling. When no bound was
			// given, ReadOffset is set just past this token before ReadArrayConstant runs. The
			// token takes 8 bytes.
			case 32:
			case 64:
			case 96:
				if (ReadOffset == 0)
				{
					ReadOffset = offset + 1;
				}
				ReadArrayConstant(data, operandStarts);
				offset += 8;
				break;
			// The two bytes after the token are handled by RenderFormulaTokens. The token takes 3
			// bytes in all.
			case 33:
			case 65:
			case 97:
				offset++;
				RenderFormulaTokens(data, offset, operandStarts);
				offset += 2;
				break;
			// DecodeTokens reads from the byte after the token. The token takes 4 bytes.
			case 34:
			case 66:
			case 98:
				offset++;
				DecodeTokens(data, offset, operandStarts);
				offset += 3;
				break;
			// An operand whose text AppendNameText writes straight into FormulaText. The token
			// takes 5 bytes.
			case 35:
			case 67:
			case 99:
				operandStarts.Add(FormulaText.Length);
				offset++;
				AppendNameText(FormulaText, data, offset);
				offset += 4;
				break;
			case 36:
			case 68:
			case 100:
				operandStarts.Add(FormulaText.Length);
				offset++;
				FormulaText.Append(ReadAreaText(data, offset));
				offset += 4;
				break;
			// Cell range text using row, column and the caller's relative flag. The token takes 9
			// bytes.
			case 37:
			case 69:
			case 101:
				operandStarts.Add(FormulaText.Length);
				offset++;
				FormulaText.Append(ReadCellRangeText(data, offset, row, column, relative));
				offset += 8;
				break;
			// Tokens 38 through 41 add no text and push no operand. They are stepped over as 7, 7,
			// 7 and 3 bytes, counting the token byte.
			case 38:
			case 70:
			case 102:
				offset += 7;
				break;
			case 39:
			case 71:
			case 103:
				offset += 7;
				break;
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
			// A fixed text stands in for the operand, and the payload is skipped. The token takes
			// 5 bytes here and 9 bytes for the next group.
			case 42:
			case 74:
			case 106:
				operandStarts.Add(FormulaText.Length);
				FormulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				offset += 5;
				break;
			case 43:
			case 75:
			case 107:
				operandStarts.Add(FormulaText.Length);
				FormulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				offset += 9;
				break;
			// Cell text using row and column. The token takes 5 bytes.
			case 44:
			case 76:
			case 108:
				operandStarts.Add(FormulaText.Length);
				offset++;
				FormulaText.Append(ReadCellAddressText(data, offset, row, column));
				offset += 4;
				break;
			// Same layout as 37, except relative is forced to true.
			case 45:
			case 77:
			case 109:
				operandStarts.Add(FormulaText.Length);
				offset++;
				FormulaText.Append(ReadCellRangeText(data, offset, row, column, true));
				offset += 8;
				break;
			// Name reference: a 2-byte reference index followed by a 1-based name number. The
			// token takes 7 bytes.
			case 57:
			case 89:
			case 121:
			{
				operandStarts.Add(FormulaText.Length);
				offset++;
				// srz().lwg() maps the reference index to a book index. A book is used only when
				// that index is within sro() and andd() is false.
				ushort referenceIndex = System.BitConverter.ToUInt16(data, offset);
				int bookIndex = bookContext.srz().lwg(referenceIndex);
				CellBlock3 book = null;
				if (bookContext.sro() != null && bookIndex < bookContext.sro().Count)
				{
					book = bookContext.sro().aiuq(bookIndex);
					if (book.andd())
					{
						book = null;
					}
				}
				offset += 2;
				int nameNumber = System.BitConverter.ToUInt16(data, offset);
				if (book != null)
				{
					// When ande() is true, the book's ancy() entry is written uppercased, with no
					// book or sheet prefix.
					if (book.ande())
					{
						DefinedName addInName = (DefinedName)book.ancy()[nameNumber - 1];
						FormulaText.Append(addInName.awle().ToUpper());
					}
					else if (book.ancw() == BlockKind.ExternalWorkbook)
					{
						// The sheet comes from srz().lwf() and is used only when it is within
						// anda(). Otherwise the prefix has no sheet part.
						string sheetName = null;
						if (book.anda() != null)
						{
							int sheetIndex = bookContext.srz().lwf(referenceIndex);
							if (sheetIndex >= 0 && sheetIndex < book.anda().Length)
							{
								sheetName = book.anda()[sheetIndex];
							}
						}
						// Style 1 writes [entry]Sheet, wrapped in apostrophes only when the sheet
						// needs quoting. Other styles always use apostrophes, around [book]Sheet
						// or around the bare book text when there is no sheet.
						if (refStyle == 1)
						{
							bool quoted = sheetName != null && SpreadsheetMetrics.NeedsQuoting(sheetName);
							if (quoted)
							{
								FormulaText.Append('\'');
							}
							FormulaText.Append('[');
							FormulaText.Append(nameTable[bookIndex]);
							FormulaText.Append(']');
							if (sheetName != null)
							{
								FormulaText.Append(sheetName);
							}
							if (quoted)
							{
								FormulaText.Append('\'');
							}
						}
						else
						{
							FormulaText.Append('\'');
							if (sheetName != null)
							{
								FormulaText.Append('[');
							}
							FormulaText.Append(book.andg());
							if (sheetName != null)
							{
								FormulaText.Append(']');
								FormulaText.Append(sheetName);
							}
							FormulaText.Append('\'');
						}
						FormulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
						DefinedName externalName = (DefinedName)book.ancy()[nameNumber - 1];
						FormulaText.Append(externalName.awle().ToUpper());
					}
					else if (book.ancw() == BlockKind.DdeLink)
					{
						// DDE link: style 1 writes the bracketed nameTable entry. Other styles
						// write application and topic around a separator, then the name inside
						// apostrophes.
						if (refStyle == 1)
						{
							FormulaText.Append('[');
							FormulaText.Append(nameTable[bookIndex]);
							FormulaText.Append(']');
						}
						else
						{
							string application, topic;
							book.ancy(out application, out topic);
							FormulaText.Append(application);
							FormulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
							FormulaText.Append(topic);
						}
						FormulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
						DefinedName linkName = (DefinedName)book.ancy()[nameNumber - 1];
						FormulaText.Append('\'');
						FormulaText.Append(linkName.awle().ToUpper());
						FormulaText.Append('\'');
					}
					else
					{
						// Any other book kind abandons the whole formula, and the partly built
						// text is discarded.
						return null;
					}
				}
				else
				{
					// No usable book, so the name is looked up locally at index nameNumber-1.
					AreaReference area = bookContext.src().qfm(nameNumber - 1);
					// A nonzero ziw() is a 1-based sheet index, and that sheet's name prefixes the
					// area. When it is 0, only zik() is written.
					if (area.ziw() != 0)
					{
						string sheet = bookContext.sru(area.ziw() - 1).lft();
						// The sheet name is wrapped when it contains any of three texts, reads as
						// a number, or is valid reference text.
						if (sheet.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) != -1 || sheet.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) != -1 || sheet.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) != -1 || SpreadsheetMetrics.IsNumberText(sheet) || FormulaEncoder.IsValidReferenceText(sheet))
						{
							sheet = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + sheet + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
						}
						FormulaText.Append(sheet + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey) + area.zik());
					}
					else
					{
						FormulaText.Append(area.zik());
					}
				}
				offset += 4;
				break;
			}
			// FormatExternalReference gives the sheet prefix. A prefix starting with '#' skips the
			// cell bytes unread. Both paths advance 7 bytes in all, so the stream stays aligned.
			case 58:
			case 90:
			case 122:
			{
				operandStarts.Add(FormulaText.Length);
				offset++;
				string sheetPrefix = ExternalReferenceFormatter.FormatExternalReference(System.BitConverter.ToUInt16(data, offset), bookContext, refStyle, nameTable);
				FormulaText.Append(sheetPrefix);
				FormulaText.Append('!');
				if (sheetPrefix[0] == '#')
				{
					offset += 6;
				}
				else
				{
					offset += 2;
					if (relative)
					{
						FormulaText.Append(ReadCellAddressText(data, offset, row, column));
					}
					else
					{
						FormulaText.Append(ReadAreaText(data, offset));
					}
					offset += 4;
				}
				break;
			}
			// Same as the group above, with an 8-byte range. Both paths advance 11 bytes in all.
			case 59:
			case 91:
			case 123:
			{
				operandStarts.Add(FormulaText.Length);
				offset++;
				string sheetPrefix = ExternalReferenceFormatter.FormatExternalReference(System.BitConverter.ToUInt16(data, offset), bookContext, refStyle, nameTable);
				FormulaText.Append(sheetPrefix);
				FormulaText.Append('!');
				if (sheetPrefix[0] == '#')
				{
					offset += 10;
				}
				else
				{
					offset += 2;
					FormulaText.Append(ReadCellRangeText(data, offset, row, column, relative));
					offset += 8;
				}
				break;
			}
			// No cell text is written. '!' follows only a '#' prefix, and a fixed text follows any
			// other prefix. The token takes 7 bytes here and 11 bytes for the next group.
			case 60:
			case 92:
			case 124:
			{
				operandStarts.Add(FormulaText.Length);
				offset++;
				string sheetPrefix = ExternalReferenceFormatter.FormatExternalReference(System.BitConverter.ToUInt16(data, offset), bookContext, refStyle, nameTable);
				FormulaText.Append(sheetPrefix);
				if (sheetPrefix[0] == '#')
				{
					FormulaText.Append('!');
				}
				else
				{
					FormulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				}
				offset += 6;
				break;
			}
			case 61:
			case 93:
			case 125:
			{
				operandStarts.Add(FormulaText.Length);
				offset++;
				string sheetPrefix = ExternalReferenceFormatter.FormatExternalReference(System.BitConverter.ToUInt16(data, offset), bookContext, refStyle, nameTable);
				FormulaText.Append(sheetPrefix);
				if (sheetPrefix[0] == '#')
				{
					FormulaText.Append('!');
				}
				else
				{
					FormulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				}
				offset += 10;
				break;
			}
			// An unknown token byte makes the whole parse return null.
			default:
				return null;
			}
		}
		// The leading '=' is added only after every token has been placed, so the operand start
		// positions recorded during the loop stay valid.
		FormulaText.Insert(0, '=');
		return FormulaText.ToString();
	}
}
