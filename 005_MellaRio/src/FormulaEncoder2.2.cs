/*
 * Turns the text of one formula node into its binary token bytes and stores them in node.Data.
 * WriteValue tries its cases in a fixed order: a quoted string literal, a number, text that passes
 * IsSheetNameValid, bracketed text when the workbook has no external links, and finally cell, area
 * or name references. EncodeReference splits colon-separated text and passes the parts to
 * EncodeArea and EncodeCell. Those two write row and column fields through
 * ExternalReferenceFormatter using the shared map, colBase and IsVolatile state, and fall back to
 * EncodeName when parsing fails. The descriptor picks one of three lead token bytes in each case.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal partial class FormulaEncoder2
{
	private void WriteValue(FormulaNode node, ElementDescriptor descriptor)
	{
		// node.Text must be non-empty, since text[0] is read before any length check.
		string text = node.Text;
		if (text[0] == '\"' && text[text.Length - 1] == '\"')
		{
			try
			{
				// length counts the characters between the quotes. For "\"ab\"" it is 2, so
				// node.Data becomes 7 bytes: 0x17, the count 02 00, then 'a' 00 'b' 00.
				int length = text.Length - 2;
				// Any exception inside this try block, including this length check, reaches the
				// caller as the RecordException thrown by the catch below.
				if (length > 0xff)
					throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
				// An empty literal still gets a 3-byte token whose count bytes stay zero.
				if (length == 0)
				{
					node.Data = new byte[3];
					node.Data[0] = 0x17;
					return;
				}
				if (workbook.Book.Settings.EscapeQuotes)
				{
					text = ValueFormatter.EscapeQuotes(text);
					// length is taken again after escaping, so the buffer size and the copy below
					// follow the escaped text.
					length = text.Length - 2;
				}
				byte[] data = Encoding.Unicode.GetBytes(text);
				node.Data = new byte[3 + length * 2];
				node.Data[0] = 0x17;
				// Only the low two bytes of the int count are copied, which are the low-order
				// bytes on a little-endian platform.
				Array.Copy(BitConverter.GetBytes(length), 0, node.Data, 1, 2);
				// Skipping the first 2 bytes drops the opening quote's UTF-16 code unit, and
				// copying 2*length bytes stops before the closing quote.
				Array.Copy(data, 2, node.Data, 3, length + length);
			}
			catch
			{
				throw new RecordException(ErrorCode.InvalidFormula, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
			}
			return;
		}

		if (NameValidator2.IsNumeric(text))
		{
			double number = double.Parse(text, CultureInfo.InvariantCulture);
			// Negative values, values above 65535 and values with a fractional part take the
			// 9-byte double form. "2.5" and "-1" go this way, while "42" falls through to the
			// 3-byte form 0x1e 2A 00.
			if (number < 0d || number > 65535d || number - (ushort)number > double.Epsilon)
			{
				node.Data = new byte[9];
				node.Data[0] = 0x1f;
				Array.Copy(BitConverter.GetBytes(number), 0, node.Data, 1, 8);
				return;
			}
			ushort val = (ushort)number;
			node.Data = new byte[3];
			node.Data[0] = 0x1e;
			Array.Copy(BitConverter.GetBytes(val), 0, node.Data, 1, 2);
			return;
		}

		if (IsSheetNameValid(node.Text))
		{
			// ParseReference returns two ints, which are written as ushorts at offsets 1 and 3.
			// Bytes 5 and 6 stay zero.
			int[] reference = DefinedNameCollection.ParseReference(workbook, node.Text);
			node.Data = new byte[7];
			switch (descriptor)
			{
				case ElementDescriptor.Reference:
					node.Data[0] = 0x39;
					break;
				case ElementDescriptor.Value:
					node.Data[0] = 0x59;
					break;
				case ElementDescriptor.Array:
					node.Data[0] = 0x79;
					break;
			}
			Array.Copy(BitConverter.GetBytes((ushort)reference[0]), 0, node.Data, 1, 2);
			Array.Copy(BitConverter.GetBytes((ushort)reference[1]), 0, node.Data, 3, 2);
			return;
		}

		if (workbook.ExternalLinks == null && IsBracketed(node.Text))
		{
			int sheetIndex = -1;
			// Without a cell context, -1 is passed as the sheet index.
			if (cellContext != null)
				sheetIndex = cellContext.Sheet().Container.Index;
			bool isReference;
			node.Data = ArrayConstantReader.Read(workbook, sheetIndex, map, colBase, node.Text, descriptor, out isReference);
			// IsReference is only ever set to true here, never cleared, so it stays set for the
			// rest of the encoding.
			if (isReference)
				IsReference = true;
			return;
		}

		if (IsValidReference(node.Text))
			node.Data = EncodeCell(node, node.Text, descriptor);
		else
			node.Data = EncodeReference(node, descriptor);
	}

	/// <summary>
	/// Encodes one cell reference, optionally prefixed by "sheet!". Text that does not parse as a
	/// cell, and any exception, falls back to EncodeName.
	/// </summary>
	internal byte[] EncodeCell(FormulaNode node, string text, ElementDescriptor descriptor)
	{
		byte[] result;
		int row = 0;
		int column = 0;
		bool rowAbsolute = false;
		bool columnAbsolute = false;
		bool wholeRow = false;
		bool wholeColumn = false;
		try
		{
			int separator = ValueConverter.IndexOfUnquoted(text, '!');
			// Text ending in '!' gives a fixed 2-byte result.
			if (separator == text.Length - 1)
			{
				result = new byte[2];
				result[0] = 0x1c;
				result[1] = 0x17;
			}
			else if (separator == -1)
			{
				if (TryParseCellReference(text, out row, out column, false, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn))
				{
					result = new byte[7];
					// Local cell layout: the row occupies bytes 1 to 4 and the column bytes 5 to
					// 6. Byte 6 also carries the flags: 64 when the column is relative and 128
					// when the row is relative. Plain "A1" therefore gets both bits.
					ExternalReferenceFormatter.WriteInt32Biased(result, 1, row, map, rowAbsolute, IsVolatile);
					ExternalReferenceFormatter.WriteInt16Flagged(result, 5, column, colBase, columnAbsolute, IsVolatile);
					if (!columnAbsolute)
						result[6] |= 64;
					if (!rowAbsolute)
						result[6] |= 128;
					if (IsVolatile)
					{
						switch (descriptor)
						{
							case ElementDescriptor.Reference:
								result[0] = 0x2c;
								break;
							case ElementDescriptor.Value:
								result[0] = 0x4c;
								break;
							case ElementDescriptor.Array:
								result[0] = 0x6c;
								break;
						}
					}
					else
					{
						switch (descriptor)
						{
							case ElementDescriptor.Reference:
								result[0] = 0x24;
								break;
							case ElementDescriptor.Value:
								result[0] = 0x44;
								break;
							case ElementDescriptor.Array:
								result[0] = 0x64;
								break;
						}
					}
				}
				else
				{
					result = EncodeName(node, text, descriptor);
				}
			}
			else
			{
				string sheetName = "";
				// A leading '!' leaves the sheet name empty.
				if (separator != 0)
					sheetName = text.Substring(0, separator);
				// ResolveSheet returns the sheet index, the book index and the last sheet index,
				// in that order. A sheet index of -1 sends the whole text to EncodeName.
				int[] sheet = ValueConverter.ResolveSheet(workbook, sheetName);
				int sheetIndex = sheet[0];
				int bookIndex = sheet[1];
				int lastSheetIndex = sheet[2];
				string cell = text.Substring(separator + 1);
				if (sheetIndex == -1)
				{
					result = EncodeName(node, text, descriptor);
				}
				else if (TryParseCellReference(cell, out row, out column, false, ref rowAbsolute, ref columnAbsolute, ref wholeRow, ref wholeColumn))
				{
					// Sheet-qualified layout: the sheet index is at bytes 1 to 2, the row at 3 to
					// 6 and the column at 7 to 8, with the relative flags in byte 8.
					result = new byte[9];
					ExternalReferenceFormatter.WriteInt32Biased(result, 3, row, map, rowAbsolute, IsVolatile);
					ExternalReferenceFormatter.WriteInt16Flagged(result, 7, column, colBase, columnAbsolute, IsVolatile);
					if (!columnAbsolute)
						result[8] |= 64;
					if (!rowAbsolute)
						result[8] |= 128;
					switch (descriptor)
					{
						case ElementDescriptor.Reference:
							result[0] = 0x3a;
							break;
						case ElementDescriptor.Value:
							result[0] = 0x5a;
							break;
						case ElementDescriptor.Array:
							result[0] = 0x7a;
							break;
					}
					Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, result, 1, 2);
				}
				else if (cell == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
				{
					// This form fills only the token byte and the sheet index. Bytes 3 to 8 stay
					// zero.
					result = new byte[9];
					switch (descriptor)
					{
						case ElementDescriptor.Reference:
							result[0] = 0x3c;
							break;
						case ElementDescriptor.Value:
							result[0] = 0x5c;
							break;
						case ElementDescriptor.Array:
							result[0] = 0x7c;
							break;
					}
					Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, result, 1, 2);
				}
				else
				{
					result = EncodeExternalName(workbook, bookIndex, sheetIndex, lastSheetIndex, cell, node.Scope, descriptor);
				}
			}
		}
		catch (Exception)
		{
			// Any failure above, including errors from ResolveSheet or EncodeExternalName, falls
			// back to encoding the text as a name.
			result = EncodeName(node, text, descriptor);
		}
		return result;
	}

	/// <summary>
	/// Splits node.Text on colons and encodes either a single cell, one area (optionally with a
	/// sheet prefix), or a chain of operands joined by 0x11 bytes.
	/// </summary>
	private byte[] EncodeReference(FormulaNode node, ElementDescriptor descriptor)
	{
		int colon = node.Text.IndexOf(':');
		if (colon == -1)
			return EncodeCell(node, node.Text, descriptor);

		int lastColon = node.Text.LastIndexOf(':');
		// When the character right after the first colon is '\\', the last colon is used as the
		// split point instead.
		if (colon != node.Text.Length - 1 && node.Text[colon + 1] == '\\')
			colon = lastColon;

		if (colon == lastColon)
		{
			string first = node.Text.Substring(0, colon);
			// TrimEnd with an empty array trims trailing whitespace from the second part.
			string last = node.Text.Substring(colon + 1).TrimEnd(new char[0]);
			int sheetEnd = first.LastIndexOf('!');
			if (sheetEnd != -1)
				return EncodeReference(node, first, last, sheetEnd, descriptor);
			return EncodeArea(node, first, last, descriptor);
		}

		int exclamation = node.Text.LastIndexOf('!');
		if (exclamation != -1)
		{
			string prefix = node.Text.Substring(0, exclamation);
			string first = node.Text.Substring(exclamation + 1, lastColon - exclamation - 1);
			string last = node.Text.Substring(lastColon + 1);
			return EncodeFormulaPair(node, prefix, first, last, descriptor);
		}

		// With several colons and no '!', the parts are consumed in pairs as areas, and a trailing
		// odd part becomes a single cell.
		string[] parts = node.Text.Split(new char[] { ':' });
		ArrayList tokens = new ArrayList();
		int total = 0;
		for (int i = 0; i < parts.Length; i += 2)
		{
			byte[] token;
			if (i + 1 < parts.Length)
				token = EncodeArea(node, parts[i], parts[i + 1], descriptor);
			else
				token = EncodeCell(node, parts[i], descriptor);
			tokens.Add(token);
			total += token.Length;
			// Each token after the first adds one byte for the 0x11 that follows it. For
			// "A1:B2:C3", the area takes 13 bytes, the cell takes 7 if it parses, and one more
			// byte gives 21 in total.
			if (i != 0)
				total++;
		}

		byte[] result = new byte[total];
		int offset = 0;
		for (int i = 0; i < tokens.Count; i++)
		{
			byte[] token = (byte[])tokens[i];
			Array.Copy(token, 0, result, offset, token.Length);
			offset += token.Length;
			if (i != 0)
				result[offset++] = 0x11;
		}
		return result;
	}

	/// <summary>
	/// Encodes a first:last range as a 13-byte area token. The rows sit at bytes 1 and 5 (4 bytes
	/// each) and the columns at bytes 9 and 11 (2 bytes each). Bytes 10 and 12 carry the relative
	/// flags for the first and last endpoint.
	/// </summary>
	internal byte[] EncodeArea(FormulaNode node, string first, string last, ElementDescriptor descriptor)
	{
		byte[] data = new byte[13];
		bool firstRowAbsolute = false;
		bool firstColumnAbsolute = false;
		bool firstWholeRow = false;
		bool firstWholeColumn = false;
		bool lastRowAbsolute = false;
		bool lastColumnAbsolute = false;
		bool lastWholeRow = false;
		bool lastWholeColumn = false;
		try
		{
			int firstRow, firstColumn, lastRow, lastColumn;
			bool firstParsed = TryParseCellReference(first, out firstRow, out firstColumn, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstWholeRow, ref firstWholeColumn);
			bool lastParsed = TryParseCellReference(last, out lastRow, out lastColumn, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastWholeRow, ref lastWholeColumn);
			// If either endpoint fails to parse, or the endpoints disagree on being a whole row or
			// a whole column, each side is encoded separately by EncodeCell and joined with 0x11.
			// This overwrites node.Text with last and node.Data with null.
			if (!firstParsed || !lastParsed || firstWholeRow != lastWholeRow || firstWholeColumn != lastWholeColumn)
			{
				// In that fallback, only the Array descriptor is kept. Value is turned into
				// Reference.
				if (descriptor != ElementDescriptor.Array)
					descriptor = ElementDescriptor.Reference;
				node.Text = first;
				node.Data = null;
				byte[] firstData = EncodeCell(node, node.Text, descriptor);
				node.Text = last;
				node.Data = null;
				byte[] lastData = EncodeCell(node, node.Text, descriptor);
				data = new byte[firstData.Length + lastData.Length + 1];
				Array.Copy(firstData, 0, data, 0, firstData.Length);
				Array.Copy(lastData, 0, data, firstData.Length, lastData.Length);
				data[data.Length - 1] = 0x11;
				return data;
			}

			if (firstWholeRow)
			{
				ExternalReferenceFormatter.WriteInt32Biased(data, 1, firstRow, map, firstRowAbsolute, IsVolatile);
				ExternalReferenceFormatter.WriteInt32Biased(data, 5, lastRow, map, lastRowAbsolute, IsVolatile);
				// Whole-row ranges write the constant 16383 into the last-column field and leave
				// the first-column field zero.
				Array.Copy(BitConverter.GetBytes(16383), 0, data, 11, 2);
				if (!firstRowAbsolute)
					data[10] |= 128;
				if (!lastRowAbsolute)
					data[12] |= 128;
			}
			else if (firstWholeColumn)
			{
				// Whole-column ranges write the constant 1048575 into the last-row field and leave
				// the first-row field zero.
				Array.Copy(BitConverter.GetBytes(1048575), 0, data, 5, 4);
				ExternalReferenceFormatter.WriteInt16Flagged(data, 9, firstColumn, colBase, firstColumnAbsolute, IsVolatile);
				ExternalReferenceFormatter.WriteInt16Flagged(data, 11, lastColumn, colBase, lastColumnAbsolute, IsVolatile);
				if (!firstColumnAbsolute)
					data[10] |= 64;
				if (!lastColumnAbsolute)
					data[12] |= 64;
			}
			else
			{
				ExternalReferenceFormatter.WriteInt32Biased(data, 1, firstRow, map, firstRowAbsolute, IsVolatile);
				ExternalReferenceFormatter.WriteInt32Biased(data, 5, lastRow, map, lastRowAbsolute, IsVolatile);
				ExternalReferenceFormatter.WriteInt16Flagged(data, 9, firstColumn, colBase, firstColumnAbsolute, IsVolatile);
				ExternalReferenceFormatter.WriteInt16Flagged(data, 11, lastColumn, colBase, lastColumnAbsolute, IsVolatile);
				if (!firstRowAbsolute)
					data[10] |= 128;
				if (!firstColumnAbsolute)
					data[10] |= 64;
				if (!lastRowAbsolute)
					data[12] |= 128;
				if (!lastColumnAbsolute)
					data[12] |= 64;
			}
		}
		catch (Exception)
		{
			// Any exception here, including one from the EncodeCell fallback above, becomes an
			// InvalidFormula RecordException.
			throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
		}

		if (IsVolatile)
		{
			switch (descriptor)
			{
				case ElementDescriptor.Reference:
					data[0] = 0x2d;
					break;
				case ElementDescriptor.Value:
					data[0] = 0x4d;
					break;
				case ElementDescriptor.Array:
					data[0] = 0x6d;
					break;
			}
		}
		else
		{
			switch (descriptor)
			{
				case ElementDescriptor.Reference:
					data[0] = 0x25;
					break;
				case ElementDescriptor.Value:
					data[0] = 0x45;
					break;
				case ElementDescriptor.Array:
					data[0] = 0x65;
					break;
			}
		}
		return data;
	}

	/// <summary>
	/// Expects non-empty text, since text[0] is read first. Only text that both starts and ends
	/// with a single quote is changed, by dropping those quotes before the Replace.
	/// </summary>
	private static string UnquoteText(string text)
	{
		if (text[0] == '\'' && text[text.Length - 1] == '\'')
		{
			text = text.Substring(1, text.Length - 2);
			text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}
		return text;
	}
}
