/*
 * Turns a byte-coded formula token stream, stored in postfix order, into infix formula text
 * prefixed with '='. ParseFormula walks the tokens, appends each operand to the shared output
 * builder and pushes the index where that operand began onto a stack. Operator tokens then insert
 * their symbol at the start of the topmost operand and pop it. Function, name, array and reference
 * tokens are handed to other methods of the partial class, some of which get the same stack, while
 * the context field serves workbook lookups for external names. The builder is an instance field
 * reused by every call, so it must be non-null before parsing, and one decoder cannot decode two
 * formulas at once.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaStringDecoder
{
	/// <summary>
	/// this string contains the Rendered suff from the Token list.
	/// </summary>
	private StringBuilder output;

	/// <summary>
	/// Workbook lookup source used only by the 0x39 token family to resolve external names through
	/// its tcx, tdq and tbx members.
	/// </summary>
	private SheetContext3 context;

	/// <summary>
	/// bufferOffset is the length.
	/// </summary>
	private int bufferOffset;

	/// <summary>
	/// Absolute end offset of the token bytes. Zero means no end limit, so decoding runs to the end
	/// of data.
	/// </summary>
	private int bufferLength;

	/// <summary>
	/// When true, reference tokens get extra delimiter text around their rendered form.
	/// </summary>
	internal bool IsEnabled;

	/// <summary>
	/// Returns the formula text, or null on token 0x01 or 0x02, on an unknown token, or on an
	/// external name whose path is not absolute. Row, column and relative are passed on to
	/// reference parsing.
	/// </summary>
	internal string ParseFormula(int position, int length, byte[] data, int row, int column, bool relative)
	{
		// key is passed unchanged to every RecordTableEnumerator.b call.
		int key = 12;
		int insertAt;
		string text = null;
		string sheetName;
		bool isError;
		byte[] buffer;
		int index;
		byte ch;
		byte charCount;
		ushort intValue;
		double number;
		int externIndex;
		int nameIndex;
		int entryIndex;
		PathValue path;
		Formula3 formula;
		DefinedName definedName;

		// If both arguments are -1, data starts with a 2-byte length: a prefix of 10 puts the
		// tokens at offsets 2 to 11 and gives bufferLength 12. If only length is -1, decoding is
		// unbounded. Otherwise the tokens run from position to position+length.
		if (length == -1)
		{
			if (position != -1)
			{
				bufferOffset = 0;
				bufferLength = 0;
			}
			else
			{
				position = 2;
				bufferOffset = BitConverter.ToUInt16(data, 0);
				bufferLength = position + bufferOffset;
			}
		}
		else
		{
			bufferOffset = length;
			bufferLength = position + length;
		}

		// end is copied once, so later changes to bufferLength do not move the loop limit.
		int end = bufferLength;
		// Clearing the shared builder drops the text left by the previous call.
		output.Remove(0, output.Length);
		isError = false;
		// Stack of output indices where each pending operand starts.
		ArrayList operandStarts = new ArrayList();

		while (position < data.Length && (bufferLength == 0 || position < end))
		{
			byte token = data[position];
			switch (token)
			{
			case 0x01:
			case 0x02:
				return null;
			// Binary operator example: output "12" with starts [0,1] for operands 1 and 2 gets '+'
			// at index 1, giving "1+2". Popping leaves [0], the start of the combined operand.
			case 0x03:
				insertAt = (int)operandStarts[operandStarts.Count - 1];
				output.Insert(insertAt, '+');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 0x04:
				insertAt = (int)operandStarts[operandStarts.Count - 1];
				output.Insert(insertAt, '-');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 0x05:
				insertAt = (int)operandStarts[operandStarts.Count - 1];
				output.Insert(insertAt, '*');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 0x06:
				insertAt = (int)operandStarts[operandStarts.Count - 1];
				output.Insert(insertAt, '/');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 0x07:
				insertAt = (int)operandStarts[operandStarts.Count - 1];
				output.Insert(insertAt, '^');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 0x08:
				insertAt = (int)operandStarts[operandStarts.Count - 1];
				output.Insert(insertAt, '&');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 0x09:
				insertAt = (int)operandStarts[operandStarts.Count - 1];
				output.Insert(insertAt, '<');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 0x0B:
				insertAt = (int)operandStarts[operandStarts.Count - 1];
				output.Insert(insertAt, '=');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			case 0x0D:
				insertAt = (int)operandStarts[operandStarts.Count - 1];
				output.Insert(insertAt, '>');
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			// These operators insert a string from RecordTableEnumerator.b in the same way as the
			// symbol cases above.
			case 0x0A:
			case 0x0C:
			case 0x0E:
			case 0x0F:
			case 0x10:
			case 0x11:
				insertAt = (int)operandStarts[operandStarts.Count - 1];
				output.Insert(insertAt, RecordTableEnumerator.b("", key));
				operandStarts.RemoveAt(operandStarts.Count - 1);
				position++;
				break;
			// Unlike the binary cases, the operand start is kept, so the result stays one operand
			// that begins at the same index.
			case 0x12:
			case 0x13:
				insertAt = (int)operandStarts[operandStarts.Count - 1];
				output.Insert(insertAt, RecordTableEnumerator.b("", key));
				position++;
				break;
			// Text is appended after the operand without touching the stack.
			case 0x14:
				output.Append(RecordTableEnumerator.b("", key));
				position++;
				break;
			// Wraps the top operand by inserting text at its start and appending text at its end,
			// keeping its start entry.
			case 0x15:
				insertAt = (int)operandStarts[operandStarts.Count - 1];
				output.Insert(insertAt, RecordTableEnumerator.b("", key));
				output.Append(RecordTableEnumerator.b("", key));
				position++;
				break;
			// Pushes the current end as a new operand start without emitting any text.
			case 0x16:
				operandStarts.Add(output.Length);
				position++;
				break;
			// Layout is a count byte, a flag byte, then the characters. With a nonzero flag each
			// character takes 2 bytes, so a count of 3 consumes 8 bytes after the token byte;
			// otherwise each takes 1 byte and 5 are consumed.
			case 0x17:
				try
				{
					position++;
					charCount = data[position];
					if (data[position + 1] != 0)
					{
						text = Encoding.Unicode.GetString(data, position + 2, 2 * charCount);
						position += 2 * charCount + 2;
					}
					else
					{
						// Single-byte characters are widened to UTF-16 by placing each in an even
						// slot of a zeroed buffer, and a zero byte becomes ','.
						buffer = new byte[2 * charCount];
						for (index = 0; index < 2 * charCount; index++)
						{
							if (index % 2 == 0)
							{
								ch = data[index / 2 + position + 2];
								if (ch == 0)
									buffer[index] = (byte)',';
								else
									buffer[index] = ch;
							}
						}
						text = Encoding.Unicode.GetString(buffer, 0, buffer.Length);
						position += charCount + 2;
					}
					operandStarts.Add(output.Length);
					output.Append(RecordTableEnumerator.b("", key));
					if (text != null && text != "")
					{
						text = text.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
						output.Append(text);
					}
					output.Append(RecordTableEnumerator.b("", key));
				}
				catch
				{
					// Any failure while reading, such as the count running past the data, is
					// reported as an invalid formula.
					throw new RecordException(ErrorCode.InvalidFormula, RecordTableEnumerator.b("", key));
				}
				break;
			// SkipRecordToken advances position itself through the ref argument.
			case 0x19:
				position++;
				SkipRecordToken(data, ref position, operandStarts);
				break;
			// Takes two bytes: the token and a code rendered by RecordCodeLookup.ByteToRecordName.
			case 0x1C:
				operandStarts.Add(output.Length);
				position++;
				output.Append(RecordCodeLookup.ByteToRecordName(data[position]));
				position++;
				break;
			// The byte after the token picks one of two strings, one for nonzero and one for zero.
			case 0x1D:
				position++;
				operandStarts.Add(output.Length);
				if (data[position] != 0)
					output.Append(RecordTableEnumerator.b("", key));
				else
					output.Append(RecordTableEnumerator.b("", key));
				position++;
				break;
			// Unsigned 16-bit integer operand, 3 bytes in all, written in invariant culture.
			case 0x1E:
				intValue = BitConverter.ToUInt16(data, position + 1);
				operandStarts.Add(output.Length);
				output.Append(intValue.ToString(CultureInfo.InvariantCulture));
				position += 3;
				break;
			// An 8-byte double follows the token. Values at or above 1e21, or with magnitude at or
			// below 1e-21 (zero included), use the default ToString; others use a format from
			// RecordTableEnumerator.b.
			case 0x1F:
				number = BitConverter.ToDouble(data, position + 1);
				operandStarts.Add(output.Length);
				if (number >= 1e+21 || Math.Abs(number) <= 1e-21)
					output.Append(number.ToString());
				else
					output.Append(number.ToString(RecordTableEnumerator.b("", key), CultureInfo.InvariantCulture));
				position += 9;
				break;
			// Codes that differ only in bits 5 and 6 are decoded alike here and in the triples
			// below. In unbounded mode, setting bufferLength while end stays 0 makes the loop
			// condition fail after this token.
			case 0x20:
			case 0x40:
			case 0x60:
				if (bufferLength == 0)
					bufferLength = position + 1;
				ParseArrayConstant(data, operandStarts);
				position += 8;
				break;
			// Fixed-argument function, 3 bytes in all.
			case 0x21:
			case 0x41:
			case 0x61:
				position++;
				AppendFunction(data, position, operandStarts);
				position += 2;
				break;
			// Variable-argument function, 4 bytes in all.
			case 0x22:
			case 0x42:
			case 0x62:
				position++;
				AppendVariableFunction(data, position, operandStarts);
				position += 3;
				break;
			// AppendNameReference does not get the stack, so the operand start is pushed here; the
			// token takes 5 bytes.
			case 0x23:
			case 0x43:
			case 0x63:
				operandStarts.Add(output.Length);
				position++;
				AppendNameReference(data, position);
				position += 4;
				break;
			// Single reference of 4 bytes after the token.
			case 0x24:
			case 0x44:
			case 0x64:
				operandStarts.Add(output.Length);
				position++;
				if (IsEnabled)
					output.Append(RecordTableEnumerator.b("", key) + ParseSingleReference(data, position) + RecordTableEnumerator.b("", key));
				else
					output.Append(ParseSingleReference(data, position));
				position += 4;
				break;
			// Area reference of 8 bytes after the token, using the caller's relative flag.
			case 0x25:
			case 0x45:
			case 0x65:
				operandStarts.Add(output.Length);
				position++;
				if (IsEnabled)
					output.Append(RecordTableEnumerator.b("", key) + ParseAreaReference(data, position, row, column, relative) + RecordTableEnumerator.b("", key));
				else
					output.Append(ParseAreaReference(data, position, row, column, relative));
				position += 8;
				break;
			// Skipped without output, 7 bytes.
			case 0x26:
			case 0x46:
			case 0x66:
				position += 7;
				break;
			// Skipped without output, 3 bytes.
			case 0x29:
			case 0x49:
			case 0x69:
				position += 3;
				break;
			// Emits fixed text and reads no payload; the token takes 5 bytes.
			case 0x2A:
			case 0x4A:
			case 0x6A:
				operandStarts.Add(output.Length);
				if (IsEnabled)
					output.Append(RecordTableEnumerator.b("", key));
				else
					output.Append(RecordTableEnumerator.b("", key));
				position += 5;
				break;
			// Same as above, but the token takes 9 bytes.
			case 0x2B:
			case 0x4B:
			case 0x6B:
				operandStarts.Add(output.Length);
				if (IsEnabled)
					output.Append(RecordTableEnumerator.b("", key));
				else
					output.Append(RecordTableEnumerator.b("", key));
				position += 9;
				break;
			// Cell reference resolved against row and column, 5 bytes in all.
			case 0x2C:
			case 0x4C:
			case 0x6C:
				operandStarts.Add(output.Length);
				position++;
				if (IsEnabled)
					output.Append(RecordTableEnumerator.b("", key) + ParseCellReference(data, position, row, column) + RecordTableEnumerator.b("", key));
				else
					output.Append(ParseCellReference(data, position, row, column));
				position += 4;
				break;
			// This area variant always passes relative as true.
			case 0x2D:
			case 0x4D:
			case 0x6D:
				operandStarts.Add(output.Length);
				position++;
				if (IsEnabled)
					output.Append(RecordTableEnumerator.b("", key) + ParseAreaReference(data, position, row, column, true) + RecordTableEnumerator.b("", key));
				else
					output.Append(ParseAreaReference(data, position, row, column, true));
				position += 8;
				break;
			// Layout is the token, a 2-byte index mapped through context.tcx().mef, a 2-byte entry
			// index, then 2 skipped bytes, 7 bytes in all. Entry indices are 1-based, so entry 1
			// reads element 0. A missing or relative path falls back to the tbx formula list.
			case 0x39:
			case 0x59:
			case 0x79:
				operandStarts.Add(output.Length);
				position++;
				externIndex = BitConverter.ToUInt16(data, position);
				nameIndex = context.tcx().mef(externIndex);
				path = null;
				if (context.tdq() != null && nameIndex < context.tdq().Count)
				{
					path = context.tdq().ajxz(nameIndex);
					if (path.IsRelative())
						path = null;
				}
				position += 2;
				entryIndex = BitConverter.ToUInt16(data, position);
				if (path != null)
				{
					// A path that is neither relative nor absolute ends decoding with null.
					if (!path.IsAbsolute())
						return null;
					definedName = (DefinedName)path.Entries()[entryIndex - 1];
					output.Append(definedName.axuc().ToUpper());
				}
				else
				{
					formula = context.tbx().qpo(entryIndex - 1);
					output.Append(formula.aaeo());
				}
				position += 4;
				break;
			case 0x3A:
			case 0x5A:
			case 0x7A:
				operandStarts.Add(output.Length);
				position++;
				if (IsEnabled)
					output.Append(RecordTableEnumerator.b("", key));
				// On success the text is the sheet name, '.', then the reference. On error one
				// fixed string replaces both. The token takes 7 bytes.
				sheetName = ReadExternalReference(data, position, out isError);
				if (!isError)
				{
					output.Append(sheetName);
					output.Append('.');
					position += 2;
					output.Append(ParseSingleReference(data, position));
				}
				else
				{
					position += 2;
					output.Append(RecordTableEnumerator.b("", key));
				}
				if (IsEnabled)
					output.Append(']');
				position += 4;
				break;
			// Same layout with an 8-byte area after the 2-byte index, 11 bytes in all.
			case 0x3B:
			case 0x5B:
			case 0x7B:
				operandStarts.Add(output.Length);
				position++;
				if (IsEnabled)
					output.Append('[');
				sheetName = ReadExternalReference(data, position, out isError);
				if (!isError)
				{
					output.Append(sheetName);
					output.Append('.');
					position += 2;
					output.Append(ParseAreaReference(data, position, row, column, relative));
				}
				else
				{
					position += 2;
					output.Append(RecordTableEnumerator.b("", key));
				}
				if (IsEnabled)
					output.Append(']');
				position += 8;
				break;
			// Rendered as fixed text, 7 bytes consumed.
			case 0x3C:
			case 0x5C:
			case 0x7C:
				operandStarts.Add(output.Length);
				position++;
				if (IsEnabled)
					output.Append('[');
				output.Append(RecordTableEnumerator.b("", key));
				if (IsEnabled)
					output.Append(']');
				position += 6;
				break;
			// Rendered as fixed text, 11 bytes consumed.
			case 0x3D:
			case 0x5D:
			case 0x7D:
				operandStarts.Add(output.Length);
				position++;
				if (IsEnabled)
					output.Append('[');
				output.Append(RecordTableEnumerator.b("", key));
				if (IsEnabled)
					output.Append(']');
				position += 10;
				break;
			default:
				return null;
			}
		}

		// The leading '=' is added only after all tokens are rendered, so the stored operand
		// indices stay valid during the loop.
		output.Insert(0, '=');
		operandStarts = null;
		return output.ToString();
	}
}
