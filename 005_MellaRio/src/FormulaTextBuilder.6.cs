/*
 * Converts a byte array of formula tokens into formula text that begins with '='.
 * ConvertTokensToFormula reads one token byte at a time and appends operand text to the shared
 * formulaText builder. It also keeps a stack (operands) of the positions in formulaText where each
 * pending operand begins. Operator tokens use that stack to insert their text at the right place,
 * so postfix token order becomes infix text. InsertBinaryOperator, InsertBeforeLastOperand and
 * AppendSheetName all work on formulaText and the stack, so they are only meaningful during a call
 * to ConvertTokensToFormula.
 */
using System;
using System.Text;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaTextBuilder
{
	internal string ConvertTokensToFormula(int offset, int length, byte[] data, int row, int column, bool isShared)
	{
		int key = 10;
		// Three ways to set the range: length -1 with a real offset decodes to the end of data,
		// since readOffset 0 disables the end check. Offset and length both -1 read a 16-bit
		// length at data[0] and start at byte 2, so a stored 5 gives end 7. Otherwise the range is
		// offset to offset+length.
		if (length == -1)
		{
			if (offset != -1)
			{
				xne = 0;
				readOffset = 0;
			}
			else
			{
				offset = 2;
				xne = BitConverter.ToUInt16(data, 0);
				readOffset = offset + xne;
			}
		}
		else
		{
			xne = length;
			readOffset = offset + length;
		}
		// end is captured once, so a later change to readOffset does not move it.
		int end = readOffset;
		formulaText = new StringBuilder(256);
		// Each entry is the formulaText index where an operand starts; operators pop or read the
		// top entry.
		ArrayList operands = new ArrayList();
		// When readOffset is 0 only the array length bounds the loop.
		while (offset < data.Length && (readOffset == 0 || offset < end))
		{
			byte token = data[offset];
			switch (token)
			{
			case 3:
				InsertBinaryOperator(operands, "+");
				offset++;
				break;
			case 4:
				InsertBinaryOperator(operands, "-");
				offset++;
				break;
			case 5:
				InsertBinaryOperator(operands, "*");
				offset++;
				break;
			case 6:
				InsertBinaryOperator(operands, "/");
				offset++;
				break;
			case 7:
				InsertBinaryOperator(operands, "^");
				offset++;
				break;
			case 8:
				InsertBinaryOperator(operands, "&");
				offset++;
				break;
			case 9:
				InsertBinaryOperator(operands, "<");
				offset++;
				break;
			case 10:
				// The operator text comes from RecordTableEnumerator.b; the same call supplies
				// every other fixed string in this method.
				InsertBinaryOperator(operands, RecordTableEnumerator.b("", key));
				offset++;
				break;
			case 11:
				InsertBinaryOperator(operands, "=");
				offset++;
				break;
			case 12:
				InsertBinaryOperator(operands, RecordTableEnumerator.b("", key));
				offset++;
				break;
			case 13:
				InsertBinaryOperator(operands, ">");
				offset++;
				break;
			case 14:
				InsertBinaryOperator(operands, RecordTableEnumerator.b("", key));
				offset++;
				break;
			case 15:
				InsertBinaryOperator(operands, RecordTableEnumerator.b("", key));
				offset++;
				break;
			case 16:
				InsertBinaryOperator(operands, RecordTableEnumerator.b("", key));
				offset++;
				break;
			case 17:
				InsertBinaryOperator(operands, RecordTableEnumerator.b("", key));
				offset++;
				break;
			case 18:
				// Unlike binary operators this does not pop, so the prefixed operand stays one
				// stack entry.
				InsertBeforeLastOperand(operands, RecordTableEnumerator.b("", key));
				offset++;
				break;
			case 19:
				InsertBeforeLastOperand(operands, RecordTableEnumerator.b("", key));
				offset++;
				break;
			case 20:
				// Appends after the last operand, leaving the stack unchanged.
				formulaText.Append(RecordTableEnumerator.b("", key));
				offset++;
				break;
			case 21:
				// Inserts text before the last operand and appends text after it, wrapping that
				// operand without changing the stack.
				InsertBeforeLastOperand(operands, RecordTableEnumerator.b("", key));
				formulaText.Append(RecordTableEnumerator.b("", key));
				offset++;
				break;
			case 22:
				// Pushes a start position with no text, giving an empty operand for later
				// operators to use.
				operands.Add(formulaText.Length);
				offset++;
				break;
			// The string token holds a character-count byte, a flag byte, then the characters. A
			// nonzero flag means 2 bytes per character, otherwise 1. Any failure while reading,
			// such as running past the array, is rethrown as RecordException code 5.
			case 23:
				try
				{
					offset++;
					byte charCount = data[offset];
					string text;
					if (data[offset + 1] != 0)
					{
						text = Encoding.Unicode.GetString(data, offset + 2, 2 * charCount);
						offset += 2 * charCount + 2;
					}
					else
					{
						// Only even buffer slots are filled, so each single byte becomes the low
						// byte of a UTF-16 unit. Zero bytes become ','.
						byte[] buffer = new byte[2 * charCount];
						for (int i = 0; i < 2 * charCount; i++)
						{
							if (i % 2 == 0)
							{
								byte value = data[i / 2 + offset + 2];
								buffer[i] = value == 0 ? (byte)',' : value;
							}
						}
						text = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
						// Advances past the count and flag bytes plus one byte per character. For
						// 3 characters that is 5 bytes.
						offset += charCount + 2;
					}
					operands.Add(formulaText.Length);
					formulaText.Append(RecordTableEnumerator.b("", key));
					if (text != null && text != "")
					{
						text = text.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
						formulaText.Append(text);
					}
					formulaText.Append(RecordTableEnumerator.b("", key));
				}
				catch
				{
					throw new RecordException((ErrorCode)5, RecordTableEnumerator.b("", key));
				}
				break;
			case 24:
			{
				// ReadString moves offset itself through the ref parameter.
				string text = ReadString(data, ref offset, row, column);
				operands.Add(formulaText.Length);
				formulaText.Append(text);
				break;
			}
			case 25:
				offset++;
				offset = SkipToRecordEnd(data, offset, operands);
				break;
			case 28:
				operands.Add(formulaText.Length);
				offset++;
				// The byte after the opcode is turned into text by
				// RecordCodeLookup.ByteToRecordName; the token takes 2 bytes.
				formulaText.Append(RecordCodeLookup.ByteToRecordName(data[offset]));
				offset++;
				break;
			case 29:
				offset++;
				operands.Add(formulaText.Length);
				// The single data byte chooses between two fixed strings: nonzero selects the
				// first.
				if (data[offset] != 0)
				{
					formulaText.Append(RecordTableEnumerator.b("", key));
				}
				else
				{
					formulaText.Append(RecordTableEnumerator.b("", key));
				}
				offset++;
				break;
			case 30:
			{
				ushort value = BitConverter.ToUInt16(data, offset + 1);
				operands.Add(formulaText.Length);
				// Writes a 16-bit unsigned integer with the invariant culture; opcode plus 2
				// bytes.
				formulaText.Append(value.ToString(CultureInfo.InvariantCulture));
				offset += 3;
				break;
			}
			case 31:
			{
				double number = BitConverter.ToDouble(data, offset + 1);
				operands.Add(formulaText.Length);
				// Values of 1e21 or more, or with magnitude at most 1e-21 (zero included), use
				// double.ToString with the current culture. All others go through
				// NumberFormatter2.aube.
				if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
				{
					formulaText.Append(number.ToString());
				}
				else
				{
					formulaText.Append(NumberFormatter2.aube(number));
				}
				offset += 9;
				break;
			}
			// Each group of three opcodes (such as 32, 64, 96) is handled identically.
			case 32:
			case 64:
			case 96:
				// If no end was set, readOffset becomes nonzero here while end stays 0. The loop
				// condition then fails, so decoding stops after this token.
				if (readOffset == 0)
				{
					readOffset = offset + 1;
				}
				ParseRecordBlock(data, operands);
				offset += 8;
				break;
			case 33:
			case 65:
			case 97:
				offset++;
				// Opcode plus 2 bytes are consumed; the helper reads from the byte after the
				// opcode.
				WriteFormulaTokens(data, offset, operands);
				offset += 2;
				break;
			case 34:
			case 66:
			case 98:
				offset++;
				AppendFormulaTokens(data, offset, operands);
				offset += 3;
				break;
			case 35:
			case 67:
			case 99:
				operands.Add(formulaText.Length);
				offset++;
				xni(formulaText, data, offset);
				offset += 4;
				break;
			case 36:
			case 68:
			case 100:
				operands.Add(formulaText.Length);
				offset++;
				formulaText.Append(ReadFlaggedReference(data, offset));
				offset += 4;
				break;
			case 37:
			case 69:
			case 101:
				operands.Add(formulaText.Length);
				offset++;
				formulaText.Append(ReadCellReference(data, offset, row, column, isShared));
				offset += 8;
				break;
			case 38:
			case 70:
			case 102:
			case 39:
			case 71:
			case 103:
			case 40:
			case 72:
			case 104:
				// These tokens take 8 bytes and produce no text and no stack entry.
				offset += 7;
				break;
			case 41:
			case 73:
			case 105:
				offset += 3;
				break;
			case 42:
			case 74:
			case 106:
				operands.Add(formulaText.Length);
				formulaText.Append(RecordTableEnumerator.b("", key));
				offset += 5;
				break;
			case 43:
			case 75:
			case 107:
				operands.Add(formulaText.Length);
				formulaText.Append(RecordTableEnumerator.b("", key));
				offset += 9;
				break;
			case 44:
			case 76:
			case 108:
				operands.Add(formulaText.Length);
				offset++;
				formulaText.Append(ReadAreaReference(data, offset, row, column));
				offset += 4;
				break;
			case 45:
			case 77:
			case 109:
				operands.Add(formulaText.Length);
				offset++;
				// Same 9-byte layout as 37, but relative handling is always requested by passing
				// true.
				formulaText.Append(ReadCellReference(data, offset, row, column, true));
				offset += 8;
				break;
			// Name-reference token of 7 bytes: opcode, 2-byte book index, 2-byte name index, then
			// 2 unread bytes. The name index is 1-based, hence the -1 lookups.
			case 57:
			case 89:
			case 121:
			{
				operands.Add(formulaText.Length);
				offset++;
				int index = BitConverter.ToUInt16(data, offset);
				int bookIndex = context.tcx().mef(index);
				PathValue path = null;
				if (context.tdq() != null && bookIndex < context.tdq().Count)
				{
					path = context.tdq().ajxz(bookIndex);
					// A relative path is discarded, so the name is resolved from the local name
					// table below.
					if (path.IsRelative())
					{
						path = null;
					}
				}
				offset += 2;
				int nameIndex = BitConverter.ToUInt16(data, offset);
				if (path == null)
				{
					Formula3 name = context.tbx().qpo(nameIndex - 1);
					// A nonzero aaey is a 1-based sheet number that qualifies the name. The sheet
					// name is wrapped in fixed strings when it contains any of three fixed strings
					// or when NameValidator2.bbjk or StringHelper.qzz returns true.
					if (name.aaey() != 0)
					{
						string sheetName = context.tco(name.aaey() - 1).lns();
						if (sheetName.IndexOf(RecordTableEnumerator.b("", key)) != -1
							|| sheetName.IndexOf(RecordTableEnumerator.b("", key)) != -1
							|| sheetName.IndexOf(RecordTableEnumerator.b("", key)) != -1
							|| NameValidator2.bbjk(sheetName)
							|| StringHelper.qzz(sheetName))
						{
							sheetName = RecordTableEnumerator.b("", key) + sheetName + RecordTableEnumerator.b("", key);
						}
						formulaText.Append(sheetName + RecordTableEnumerator.b("", key) + name.aaeo());
					}
					else
					{
						formulaText.Append(name.aaeo());
					}
				}
				else if (path.IsAbsolute())
				{
					DefinedName entry = (DefinedName)path.Entries()[nameIndex - 1];
					formulaText.Append(entry.axuc().ToUpper());
				}
				else if (path.Kind() != 0)
				{
					// Only kind 3 is handled; any other nonzero kind abandons the whole conversion
					// with null.
					if (path.Kind() != (ReferenceKind3)3)
					{
						return null;
					}
					// biffVersion 1 writes the book as a bracketed stringTable entry. Other
					// versions split the path value into two parts joined by a fixed string.
					if (biffVersion != 1)
					{
						string first;
						string second;
						path.SplitValue(out first, out second);
						formulaText.Append(first);
						formulaText.Append(RecordTableEnumerator.b("", key));
						formulaText.Append(second);
					}
					else
					{
						formulaText.Append('[');
						formulaText.Append(stringTable[bookIndex]);
						formulaText.Append(']');
					}
					formulaText.Append(RecordTableEnumerator.b("", key));
					DefinedName entry = (DefinedName)path.Entries()[nameIndex - 1];
					formulaText.Append('\'');
					formulaText.Append(entry.axuc().ToUpper());
					formulaText.Append('\'');
				}
				else
				{
					string segment = null;
					if (path.Segments() != null)
					{
						// The segment is used only when meh returns an index inside the Segments
						// array; otherwise only the book part is written.
						int segmentIndex = context.tcx().meh(index);
						if (segmentIndex >= 0 && segmentIndex < path.Segments().Length)
						{
							segment = path.Segments()[segmentIndex];
						}
					}
					if (biffVersion != 1)
					{
						formulaText.Append('\'');
						if (segment != null)
						{
							formulaText.Append('[');
						}
						formulaText.Append(path.Primary());
						if (segment != null)
						{
							formulaText.Append(']');
							formulaText.Append(segment);
						}
						formulaText.Append('\'');
					}
					else
					{
						// The bracketed book and segment are quoted only when a segment exists and
						// NameValidator2.bbjm accepts it.
						bool quoted = segment != null && NameValidator2.bbjm(segment);
						if (quoted)
						{
							formulaText.Append('\'');
						}
						formulaText.Append('[');
						formulaText.Append(stringTable[bookIndex]);
						formulaText.Append(']');
						if (segment != null)
						{
							formulaText.Append(segment);
						}
						if (quoted)
						{
							formulaText.Append('\'');
						}
					}
					formulaText.Append(RecordTableEnumerator.b("", key));
					DefinedName entry = (DefinedName)path.Entries()[nameIndex - 1];
					formulaText.Append(entry.axuc().ToUpper());
				}
				offset += 4;
				break;
			}
			case 58:
			case 90:
			case 122:
			{
				string sheet = AppendSheetName(data, ref offset, operands);
				formulaText.Append('!');
				// A sheet text starting with '#' has no readable reference, so the 6 remaining
				// bytes are skipped. Otherwise the 2-byte index is passed and a 4-byte reference
				// is read.
				if (sheet[0] == '#')
				{
					offset += 6;
				}
				else
				{
					offset += 2;
					// The isShared flag chooses between the two reference readers for the same 4
					// bytes.
					if (!isShared)
					{
						formulaText.Append(ReadFlaggedReference(data, offset));
					}
					else
					{
						formulaText.Append(ReadAreaReference(data, offset, row, column));
					}
					offset += 4;
				}
				break;
			}
			case 59:
			case 91:
			case 123:
			{
				string sheet = AppendSheetName(data, ref offset, operands);
				formulaText.Append('!');
				if (sheet[0] == '#')
				{
					offset += 10;
				}
				else
				{
					offset += 2;
					// The cell form carries an 8-byte reference after the 2-byte index, 11 bytes
					// with the opcode.
					formulaText.Append(ReadCellReference(data, offset, row, column, isShared));
					offset += 8;
				}
				break;
			}
			case 60:
			case 92:
			case 124:
			{
				string sheet = AppendSheetName(data, ref offset, operands);
				// These forms write no reference: '!' after a '#' sheet, otherwise a fixed string.
				if (sheet[0] == '#')
				{
					formulaText.Append('!');
				}
				else
				{
					formulaText.Append(RecordTableEnumerator.b("", key));
				}
				offset += 6;
				break;
			}
			case 61:
			case 93:
			case 125:
			{
				string sheet = AppendSheetName(data, ref offset, operands);
				if (sheet[0] == '#')
				{
					formulaText.Append('!');
				}
				else
				{
					formulaText.Append(RecordTableEnumerator.b("", key));
				}
				offset += 10;
				break;
			}
			default:
				// An unknown opcode returns null and drops the partially built text.
				return null;
			}
		}
		// The '=' prefix is inserted last so that operand positions on the stack stay valid while
		// operators are inserted.
		formulaText.Insert(0, '=');
		return formulaText.ToString();
	}

	/// <summary>
	/// Pops the right operand's start and inserts the operator there, between the two operands. The
	/// left operand's start then marks the combined expression. Example: operands "1" and "2" at
	/// positions 0 and 1 give "12"; inserting "+" at 1 gives "1+2" and leaves the stack holding
	/// [0].
	/// </summary>
	private void InsertBinaryOperator(ArrayList operands, string op)
	{
		// An empty stack makes this index -1 and the lookup throws.
		int start = (int)operands[operands.Count - 1];
		formulaText.Insert(start, op);
		operands.RemoveAt(operands.Count - 1);
	}

	/// <summary>
	/// Prefix insertion that leaves the operand's start unchanged, so the prefixed text counts as
	/// the same operand.
	/// </summary>
	private void InsertBeforeLastOperand(ArrayList operands, string text)
	{
		int start = (int)operands[operands.Count - 1];
		formulaText.Insert(start, text);
	}

	/// <summary>
	/// Pushes the start of a new operand, skips the opcode and appends the sheet text from
	/// ReferenceFormatter.axtn. offset is left on the 2-byte sheet index, which callers step over
	/// themselves.
	/// </summary>
	private string AppendSheetName(byte[] data, ref int offset, ArrayList operands)
	{
		operands.Add(formulaText.Length);
		offset++;
		int index = BitConverter.ToUInt16(data, offset);
		string sheet = ReferenceFormatter.axtn(index, context, biffVersion, stringTable);
		formulaText.Append(sheet);
		return sheet;
	}
}
