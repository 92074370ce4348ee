/*
 * Turns a tokenized formula byte stream into formula text that starts with '='. DecodeExpression
 * reads one token byte at a time. Operand tokens append text and push their start offset onto a
 * list. Operator tokens insert their symbol at the last operand's start offset and pop it, which
 * rebuilds infix order from operands that come before their operator. Reference, name and function
 * tokens hand formatting to rbc, ConvertTokens, ParseTokens and the workbook's name and
 * external-book tables. The text buffer and the size fields are instance state reset on every
 * call, so one instance can run only one decode at a time.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaTextBuilder
{
	/// <summary>
	/// Key passed with every RecordTableEnumerator.b lookup that supplies the fixed text pieces of
	/// the output.
	/// </summary>
	private const int StringKey = 17;
	/// <summary>
	/// Output buffer shared by all decode steps; it is cleared at the start of each
	/// DecodeExpression call rather than reallocated.
	/// </summary>
	private StringBuilder formulaText;
	/// <summary>
	/// Workbook that supplies the defined-name table (tcs), the reference table (tds) and the
	/// external-book list (tel) for name tokens.
	/// </summary>
	private Workbook2 context;
	private int expressionSize;
	/// <summary>
	/// End offset of the token stream; zero means no bound, so decoding runs to the end of the
	/// array.
	/// </summary>
	private int expressionEnd;
	/// <summary>
	/// When true, reference and name tokens are wrapped in extra text (such as '[' and ']'); when
	/// false, only the bare reference text is written.
	/// </summary>
	internal bool dispatchEnabled = true;
	internal FormulaTextBuilder(Workbook2 workbook)
	{
		this.formulaText = new StringBuilder();
		this.context = workbook;
	}
	/// <summary>
	/// Reads a 1-based 16-bit name index at position and appends that name's text; for example, a
	/// stored 3 selects entry 2 of the name table.
	/// </summary>
	private void AppendNameReference(byte[] data, int position)
	{
		int index = BitConverter.ToUInt16(data, position) - 1;
		this.formulaText.Append(this.context.tcs().qqj(index).aafj());
	}
	/// <summary>
	/// Passes length -1, so the stream either sizes itself (position -1) or has no end bound.
	/// </summary>
	internal string DecodeExpression(int position, byte[] data, int baseRow, int baseColumn, bool isRelative)
	{
		return this.DecodeExpression(position, -1, data, baseRow, baseColumn, isRelative);
	}
	/// <summary>
	/// Chooses the bounds in one of three ways. With length -1 and position -1, a 16-bit size at
	/// offset 0 gives the length, so size 10 decodes bytes 2 to 11. With length -1 and another
	/// position, there is no bound. With an explicit length, decoding stops at position + length.
	/// </summary>
	internal string DecodeExpression(int position, int length, byte[] data, int baseRow, int baseColumn, bool isRelative)
	{
		if (length == -1)
		{
			if (position == -1)
			{
				position = 2;
				this.expressionSize = BitConverter.ToUInt16(data, 0);
				this.expressionEnd = position + this.expressionSize;
			}
			else
			{
				this.expressionSize = 0;
				this.expressionEnd = 0;
			}
		}
		else
		{
			this.expressionSize = length;
			this.expressionEnd = position + length;
		}
		// Captured before the loop, so a later change to expressionEnd alters only the zero test
		// in the loop condition, not this bound.
		int end = this.expressionEnd;
		this.formulaText.Remove(0, this.formulaText.Length);
		bool isInvalid = false;
		// Start offsets in formulaText of each pending operand, innermost last; an operator token
		// arriving while this list is empty throws ArgumentOutOfRangeException.
		ArrayList operandStarts = new ArrayList();
		string text = null;
		int start;
		while (position < data.Length && (this.expressionEnd == 0 || position < end))
		{
			byte token = data[position];
			switch (token)
			{
			// Binary operators insert their symbol at the second operand's start and pop once, so
			// the first operand's start now marks the combined expression. Example: tokens 30 01
			// 00, 30 02 00, 3 give "1" at 0 and "2" at 1; '+' goes in at offset 1, giving "1+2"
			// with [0] left.
			case 3:
				start = (int)operandStarts[operandStarts.Count - 1];
				this.formulaText.Insert(start, '+');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 4:
				start = (int)operandStarts[operandStarts.Count - 1];
				this.formulaText.Insert(start, '-');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 5:
				start = (int)operandStarts[operandStarts.Count - 1];
				this.formulaText.Insert(start, '*');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 6:
				start = (int)operandStarts[operandStarts.Count - 1];
				this.formulaText.Insert(start, '/');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 7:
				start = (int)operandStarts[operandStarts.Count - 1];
				this.formulaText.Insert(start, '^');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 8:
				start = (int)operandStarts[operandStarts.Count - 1];
				this.formulaText.Insert(start, '&');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 9:
				start = (int)operandStarts[operandStarts.Count - 1];
				this.formulaText.Insert(start, '<');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 10:
				start = (int)operandStarts[operandStarts.Count - 1];
				this.formulaText.Insert(start, RecordTableEnumerator.b("", StringKey));
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 11:
				start = (int)operandStarts[operandStarts.Count - 1];
				this.formulaText.Insert(start, '=');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 12:
				start = (int)operandStarts[operandStarts.Count - 1];
				this.formulaText.Insert(start, RecordTableEnumerator.b("", StringKey));
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 13:
				start = (int)operandStarts[operandStarts.Count - 1];
				this.formulaText.Insert(start, '>');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 14:
				start = (int)operandStarts[operandStarts.Count - 1];
				this.formulaText.Insert(start, RecordTableEnumerator.b("", StringKey));
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 15:
				start = (int)operandStarts[operandStarts.Count - 1];
				this.formulaText.Insert(start, RecordTableEnumerator.b("", StringKey));
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 16:
				start = (int)operandStarts[operandStarts.Count - 1];
				this.formulaText.Insert(start, RecordTableEnumerator.b("", StringKey));
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 17:
				start = (int)operandStarts[operandStarts.Count - 1];
				this.formulaText.Insert(start, RecordTableEnumerator.b("", StringKey));
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			// Tokens 18 and 19 insert text before the last operand but do not pop, so the result
			// still counts as one operand.
			case 18:
				start = (int)operandStarts[operandStarts.Count - 1];
				this.formulaText.Insert(start, RecordTableEnumerator.b("", StringKey));
				position++;
				break;
			case 19:
				start = (int)operandStarts[operandStarts.Count - 1];
				this.formulaText.Insert(start, RecordTableEnumerator.b("", StringKey));
				position++;
				break;
			// Appends text after whatever is already built, without touching the operand list.
			case 20:
				this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				position++;
				break;
			// Wraps the last operand with text before and after; its start offset stays on the
			// list, so the wrapped text is still one operand.
			case 21:
				start = (int)operandStarts[operandStarts.Count - 1];
				this.formulaText.Insert(start, RecordTableEnumerator.b("", StringKey));
				this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				position++;
				break;
			// Pushes the current length without writing text, so an empty operand begins here.
			case 22:
				operandStarts.Add(this.formulaText.Length);
				position++;
				break;
			// String literal: a character-count byte, then a flag byte. A nonzero flag means 2
			// bytes per character; zero means 1 byte per character, widened here. Any failure
			// while reading, including reads past the end of the array, becomes a
			// FormulaException.
			case 23:
				try
				{
					position++;
					byte charCount = data[position];
					if (data[position + 1] != 0)
					{
						text = Encoding.Unicode.GetString(data, position + 2, 2 * charCount);
						position += 2 * charCount + 2;
					}
					else
					{
						// Widens each single byte into the even slot of a 2-byte character,
						// leaving the odd slot zero, and stores a zero byte as 44. For example, 3
						// characters read bytes position+2 to position+4, and position then moves
						// on by 5.
						byte[] chars = new byte[2 * charCount];
						for (int i = 0; i < 2 * charCount; i++)
						{
							if (i % 2 == 0)
							{
								byte character = data[i / 2 + position + 2];
								if (character == 0)
								{
									chars[i] = 44;
								}
								else
								{
									chars[i] = character;
								}
							}
						}
						text = Encoding.Unicode.GetString(chars, 0, chars.Length);
						position += charCount + 2;
					}
					operandStarts.Add(this.formulaText.Length);
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
					// A replacement runs over the text before it is appended between the two fixed
					// pieces of text; an empty string appends only those two pieces.
					if (text != null && text != "")
					{
						text = text.Replace(RecordTableEnumerator.b("", StringKey), RecordTableEnumerator.b("", StringKey));
						this.formulaText.Append(text);
					}
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				}
				catch
				{
					throw new FormulaException(ErrorCode3.InvalidFormula, RecordTableEnumerator.b("", StringKey));
				}
				break;
			// rbc takes position by ref here, so it advances past this token's payload itself.
			case 25:
				position++;
				this.rbc(data, ref position, operandStarts);
				break;
			case 28:
				operandStarts.Add(this.formulaText.Length);
				position++;
				// The single byte after the opcode is formatted by CodeConverter.FormatByteKind;
				// the token is 2 bytes long.
				this.formulaText.Append(CodeConverter.FormatByteKind(data[position]));
				position++;
				break;
			case 29:
				position++;
				operandStarts.Add(this.formulaText.Length);
				// A one-byte flag chooses between two fixed texts; the token is 2 bytes long.
				if (data[position] != 0)
				{
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				}
				else
				{
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				}
				position++;
				break;
			case 30:
				// Unsigned 16-bit integer after the opcode, written in invariant culture; the
				// token is 3 bytes long.
				ushort integer = BitConverter.ToUInt16(data, position + 1);
				operandStarts.Add(this.formulaText.Length);
				this.formulaText.Append(integer.ToString(CultureInfo.InvariantCulture));
				position += 3;
				break;
			case 31:
				double number = BitConverter.ToDouble(data, position + 1);
				operandStarts.Add(this.formulaText.Length);
				// Values of at least 1E+21, and values whose magnitude is at most 1E-21 (zero
				// included), use the default invariant format; all others use the format string
				// from b. The token is 9 bytes long.
				if (number >= 1E+21 || Math.Abs(number) <= 1E-21)
				{
					this.formulaText.Append(number.ToString(CultureInfo.InvariantCulture));
				}
				else
				{
					this.formulaText.Append(number.ToString(RecordTableEnumerator.b("", StringKey), CultureInfo.InvariantCulture));
				}
				position += 9;
				break;
			// Each group of three codes shares one handling. In unbounded mode, setting
			// expressionEnd to nonzero while the captured end is 0 makes the loop condition false,
			// so this token is the last one decoded.
			case 32:
			case 64:
			case 96:
				if (this.expressionEnd == 0)
				{
					this.expressionEnd = position + 1;
				}
				this.rbc(data, operandStarts);
				position += 8;
				break;
			// No operand is pushed here; the operand list is handed to ConvertTokens and
			// ParseTokens, and this method only skips their 2 or 3 payload bytes.
			case 33:
			case 65:
			case 97:
				position++;
				this.ConvertTokens(data, position, operandStarts);
				position += 2;
				break;
			case 34:
			case 66:
			case 98:
				position++;
				this.ParseTokens(data, position, operandStarts);
				position += 3;
				break;
			case 35:
			case 67:
			case 99:
				// The token is 5 bytes, of which only the first 2 after the opcode (the name
				// index) are read.
				operandStarts.Add(this.formulaText.Length);
				position++;
				this.AppendNameReference(data, position);
				position += 4;
				break;
			case 36:
			case 68:
			case 100:
				operandStarts.Add(this.formulaText.Length);
				position++;
				if (this.dispatchEnabled)
				{
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey) + this.rbc(data, position) + RecordTableEnumerator.b("", StringKey));
				}
				else
				{
					this.formulaText.Append(this.rbc(data, position));
				}
				position += 4;
				break;
			case 37:
			case 69:
			case 101:
				operandStarts.Add(this.formulaText.Length);
				position++;
				if (this.dispatchEnabled)
				{
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey) + this.rbc(data, position, baseRow, baseColumn, isRelative) + RecordTableEnumerator.b("", StringKey));
				}
				else
				{
					this.formulaText.Append(this.rbc(data, position, baseRow, baseColumn, isRelative));
				}
				position += 8;
				break;
			// These tokens write nothing and push nothing; only their 8 or 4 bytes are skipped.
			case 38:
			case 70:
			case 102:
				position += 7;
				break;
			case 41:
			case 73:
			case 105:
				position += 3;
				break;
			// Fixed text with no payload read; the tokens are 5 and 9 bytes long.
			case 42:
			case 74:
			case 106:
				operandStarts.Add(this.formulaText.Length);
				if (this.dispatchEnabled)
				{
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				}
				else
				{
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				}
				position += 5;
				break;
			case 43:
			case 75:
			case 107:
				operandStarts.Add(this.formulaText.Length);
				if (this.dispatchEnabled)
				{
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				}
				else
				{
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				}
				position += 9;
				break;
			case 44:
			case 76:
			case 108:
				operandStarts.Add(this.formulaText.Length);
				position++;
				if (this.dispatchEnabled)
				{
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey) + this.rbc(data, position, baseRow, baseColumn) + RecordTableEnumerator.b("", StringKey));
				}
				else
				{
					this.formulaText.Append(this.rbc(data, position, baseRow, baseColumn));
				}
				position += 4;
				break;
			// Same as the 37 group, except true is always passed instead of the caller's
			// isRelative.
			case 45:
			case 77:
			case 109:
				operandStarts.Add(this.formulaText.Length);
				position++;
				if (this.dispatchEnabled)
				{
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey) + this.rbc(data, position, baseRow, baseColumn, true) + RecordTableEnumerator.b("", StringKey));
				}
				else
				{
					this.formulaText.Append(this.rbc(data, position, baseRow, baseColumn, true));
				}
				position += 8;
				break;
			// External name token: a 16-bit reference index maps through tds().mfa to a book
			// index, which is looked up in tel() only when that list exists and the index is in
			// range. A book for which IsRelative is true is dropped, and the name is then taken
			// from the workbook's own table. The token is 7 bytes long.
			case 57:
			case 89:
			case 121:
				operandStarts.Add(this.formulaText.Length);
				position++;
				int referenceIndex = BitConverter.ToUInt16(data, position);
				int bookIndex = this.context.tds().mfa(referenceIndex);
				FilePath externalBook = null;
				if (this.context.tel() != null && bookIndex < this.context.tel().Count)
				{
					externalBook = this.context.tel().ajyu(bookIndex);
					if (externalBook.IsRelative())
					{
						externalBook = null;
					}
				}
				position += 2;
				int nameIndex = BitConverter.ToUInt16(data, position);
				// A kept book that is not absolute ends the whole decode with null; otherwise the
				// 1-based name index selects its entry, and the text is uppercased.
				if (externalBook != null)
				{
					if (!externalBook.IsAbsolute())
					{
						return null;
					}
					ExternalName externalName = (ExternalName)externalBook.Entries()[nameIndex - 1];
					this.formulaText.Append(externalName.axux().ToUpper());
				}
				else
				{
					CellReference4 name = this.context.tcs().qqj(nameIndex - 1);
					this.formulaText.Append(name.aafj());
				}
				position += 4;
				break;
			case 58:
			case 90:
			case 122:
				operandStarts.Add(this.formulaText.Length);
				position++;
				if (this.dispatchEnabled)
				{
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				}
				// rbc reports through isInvalid whether the sheet index could be resolved. If it
				// could not, fixed text replaces both the sheet and the reference, and position
				// still moves on by the same amount, so token lengths (7 here, 11 for the 59
				// group) do not depend on the outcome.
				string referenceSheet = this.rbc(data, position, out isInvalid);
				if (isInvalid)
				{
					position += 2;
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				}
				else
				{
					this.formulaText.Append(referenceSheet);
					this.formulaText.Append('.');
					position += 2;
					this.formulaText.Append(this.rbc(data, position));
				}
				if (this.dispatchEnabled)
				{
					this.formulaText.Append(']');
				}
				position += 4;
				break;
			case 59:
			case 91:
			case 123:
				operandStarts.Add(this.formulaText.Length);
				position++;
				if (this.dispatchEnabled)
				{
					this.formulaText.Append('[');
				}
				string areaSheet = this.rbc(data, position, out isInvalid);
				if (isInvalid)
				{
					position += 2;
					this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				}
				else
				{
					this.formulaText.Append(areaSheet);
					this.formulaText.Append('.');
					position += 2;
					this.formulaText.Append(this.rbc(data, position, baseRow, baseColumn, isRelative));
				}
				if (this.dispatchEnabled)
				{
					this.formulaText.Append(']');
				}
				position += 8;
				break;
			// Fixed text replaces both sheet and reference; the payload is skipped unread, giving
			// tokens of 7 and 11 bytes.
			case 60:
			case 92:
			case 124:
				operandStarts.Add(this.formulaText.Length);
				position++;
				if (this.dispatchEnabled)
				{
					this.formulaText.Append('[');
				}
				this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				if (this.dispatchEnabled)
				{
					this.formulaText.Append(']');
				}
				position += 6;
				break;
			case 61:
			case 93:
			case 125:
				operandStarts.Add(this.formulaText.Length);
				position++;
				if (this.dispatchEnabled)
				{
					this.formulaText.Append('[');
				}
				this.formulaText.Append(RecordTableEnumerator.b("", StringKey));
				if (this.dispatchEnabled)
				{
					this.formulaText.Append(']');
				}
				position += 10;
				break;
			// An unknown token code ends the whole decode with null instead of partial text.
			default:
				return null;
			}
		}
		// The '=' is added only after every token is decoded, so none of the stored operand
		// offsets needs shifting.
		this.formulaText.Insert(0, '=');
		return this.formulaText.ToString();
	}
}
