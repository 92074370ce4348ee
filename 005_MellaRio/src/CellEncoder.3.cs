/*
 * Turns the text of cell and area references into fixed-layout byte tokens for a binary formula
 * stream. BuildValueBytes splits a reference on ':' and '!' and sends each shape to a matching
 * encoder: BuildCombinedBytes for a plain two-ended area, and EncodeReference, EncodeFormula or
 * EncodeRecord for the rest. It joins chained parts with a byte 17. Rows and columns are written
 * as raw indices, or, when IsArray() holds and the part is relative, as offsets from FirstRowIndex
 * and ColumnIndex wrapped into 16 and 8 bits. ParseIndexPair and UnquoteName are text helpers for
 * single reference parts and sheet names.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellEncoder
{
	/// <summary>
	/// Writes a cell reference into a byte buffer in the format needed for binary spreadsheets.
	/// </summary>
	/// <param name="A_0">Output byte buffer.</param>
	/// <param name="A_1">Position to store in the buffer.</param>
	/// <param name="A_2">Index of the row in the spreadsheet.</param>
	/// <param name="A_3">Index of the column in the spreadsheet.</param>
	/// <param name="A_4">Whether the row is absolute.</param>
	/// <param name="A_5">Whether the column is absolute.</param>
	internal void EncodeMatchHeader(byte[] A_0, int A_1, int A_2, int A_3, bool A_4, bool A_5)
	{
		// An absolute row, or any row outside array mode, is stored as is; otherwise the offset
		// from FirstRowIndex is stored.
		if (!this.IsArray() || A_4)
		{
			// Only the first two of the four BitConverter bytes are copied, which on little-endian
			// platforms are the row's low 16 bits.
			Array.Copy(BitConverter.GetBytes(A_2), 0, A_0, A_1, 2);
		}
		else if (A_2 >= this.FirstRowIndex)
		{
			Array.Copy(BitConverter.GetBytes((ushort)(A_2 - this.FirstRowIndex)), 0, A_0, A_1, 2);
		}
		else
		{
			// A row above FirstRowIndex wraps to a negative 16-bit offset: with FirstRowIndex 10
			// and row 7 this gives 65535 - 10 + 7 + 1 = 65533.
			Array.Copy(BitConverter.GetBytes((ushort)(65535 - this.FirstRowIndex + A_2 + 1)), 0, A_0, A_1, 2);
		}
		if (!this.IsArray() || A_5)
		{
			A_0[A_1 + 2] = (byte)A_3;
		}
		else if (A_3 < this.ColumnIndex)
		{
			// The column wraps in 8 bits the same way: with ColumnIndex 5 and column 3 this gives
			// 255 - 5 + 3 + 1 = 254.
			A_0[A_1 + 2] = (byte)(255 - this.ColumnIndex + A_3 + 1);
		}
		else
		{
			A_0[A_1 + 2] = (byte)(A_3 - this.ColumnIndex);
		}
		// The flags are OR-ed in, so the byte at A_1 + 3 must be clear beforehand; 64 marks a
		// relative column and 128 a relative row.
		if (!A_5)
		{
			A_0[A_1 + 3] |= 64;
		}
		if (!A_4)
		{
			A_0[A_1 + 3] |= 128;
		}
	}

	/// <summary>
	/// Transforms a reference into a byte array.
	/// </summary>
	/// <param name="A_0">Formula being processed.</param>
	/// <param name="A_1">Token class of the result.</param>
	/// <returns>Passed reference in a byte buffer.</returns>
	private byte[] BuildValueBytes(FormulaNode A_0, TokenKind6 A_1)
	{
		int num = A_0.GetText().IndexOf(':');
		if (num != -1)
		{
			int num3 = A_0.GetText().LastIndexOf(':');
			// If a backslash follows the first colon, that colon is not used as the split point
			// and the last colon takes its place.
			if (num != A_0.GetText().Length - 1 && A_0.GetText()[num + 1] == '\\')
			{
				num = num3;
			}
			int num2 = A_0.GetText().LastIndexOf('!');
			if (num3 == num)
			{
				// With a single split colon, the text is cut into a left and a right end, and
				// trailing whitespace is trimmed from the right end.
				string text = A_0.GetText().Substring(0, num);
				string text6 = A_0.GetText().Substring(num + 1).TrimEnd(new char[0]);
				if (text == null || text6 == null)
				{
					return null;
				}
				num2 = text.LastIndexOf('!');
				// A '!' in the left part means a sheet-qualified area, which goes to EncodeFormula
				// with the position of that '!'.
				if (num2 != -1)
				{
					return this.EncodeFormula(A_0, text, text6, num2, A_1);
				}
				return this.BuildCombinedBytes(A_0, text, text6, A_1);
			}
			if (num2 != -1)
			{
				// With several colons and a '!', the text is cut into four pieces: "S1:S3!A1:B2"
				// yields "S1", "S3", "A1" and "B2" for EncodeRecord.
				string text2 = A_0.GetText().Substring(0, num);
				string text3 = A_0.GetText().Substring(num + 1, num2 - num - 1);
				string text4 = A_0.GetText().Substring(num2 + 1, num3 - num2 - 1);
				string text5 = A_0.GetText().Substring(num3 + 1);
				return this.EncodeRecord(A_0, text2, text3, text4, text5, A_1);
			}
			// Otherwise colon-separated parts are taken in pairs as areas, and a trailing odd part
			// is encoded as a single reference.
			string[] parts = A_0.GetText().Split(new char[] { ':' });
			ArrayList arrayList = new ArrayList();
			int num4 = 0;
			for (int i = 0; i < parts.Length; i += 2)
			{
				byte[] array = null;
				if (i + 1 < parts.Length)
				{
					array = this.BuildCombinedBytes(A_0, parts[i], parts[i + 1], A_1);
				}
				else
				{
					array = this.EncodeReference(A_0, parts[i], A_1);
				}
				arrayList.Add(array);
				num4 += array.Length;
				// The size is the sum of all part lengths plus one joining byte for every part
				// after the first.
				if (i != 0)
				{
					num4++;
				}
			}
			byte[] result = new byte[num4];
			int num5 = 0;
			for (int j = 0; j < arrayList.Count; j++)
			{
				byte[] array2 = (byte[])arrayList[j];
				Array.Copy(array2, 0, result, num5, array2.Length);
				num5 += array2.Length;
				if (j != 0)
				{
					// For "A1:B2:C3" the output is the A1:B2 area bytes, then the C3 bytes, then
					// 17.
					result[num5++] = 17;
				}
			}
			return result;
		}
		// Text with no colon is encoded as a single reference.
		return this.EncodeReference(A_0, A_0.GetText(), A_1);
	}

	/// <summary>
	/// Fills a 9-byte area token: byte 0 is the kind, bytes 1–2 the first row, bytes 3–4 the last
	/// row, byte 5 the first column, byte 6 the first corner's flags, byte 7 the last column and
	/// byte 8 the second corner's flags.
	/// </summary>
	internal byte[] BuildCombinedBytes(FormulaNode A_0, string A_1, string A_2, TokenKind6 A_3)
	{
		byte[] array = new byte[9];
		bool flag = false;
		bool flag2 = false;
		bool flag3 = false;
		bool flag4 = false;
		bool flag5 = false;
		bool flag6 = false;
		bool flag7 = false;
		bool flag8 = false;
		try
		{
			int num;
			int num2;
			// As used below, the four flags are: absolute row, absolute column, row-only reference
			// and column-only reference.
			bool flag9 = this.ParseReference(A_1, out num, out num2, true, ref flag, ref flag2, ref flag3, ref flag4);
			int num3;
			int num4;
			bool flag10 = this.ParseReference(A_2, out num3, out num4, true, ref flag5, ref flag6, ref flag7, ref flag8);
			// If either end fails to parse, or the two ends differ in row-only or column-only
			// form, each end is encoded alone and the two encodings are joined by byte 17.
			if (!flag9 || !flag10 || flag3 != flag7 || flag4 != flag8)
			{
				if (A_3 != TokenKind6.Array)
				{
					A_3 = TokenKind6.Reference;
				}
				// This overwrites the node's text and clears its tokens, so after the fallback the
				// node holds A_2's text.
				A_0.SetText(A_1);
				A_0.SetTokens(null);
				byte[] array2 = this.EncodeReference(A_0, A_0.GetText(), A_3);
				A_0.SetText(A_2);
				A_0.SetTokens(null);
				byte[] array3 = this.EncodeReference(A_0, A_0.GetText(), A_3);
				array = new byte[array2.Length + array3.Length + 1];
				Array.Copy(array2, 0, array, 0, array2.Length);
				Array.Copy(array3, 0, array, array2.Length, array3.Length);
				array[array.Length - 1] = 17;
				return array;
			}
			// A row-only area spans all columns: byte 5 stays 0 and byte 7 is set to 255.
			if (flag3)
			{
				if (!this.IsArray() || flag)
				{
					Array.Copy(BitConverter.GetBytes(num), 0, array, 1, 2);
				}
				else if (num < this.FirstRowIndex)
				{
					Array.Copy(BitConverter.GetBytes((ushort)(65535 - this.FirstRowIndex + num + 1)), 0, array, 1, 2);
				}
				else
				{
					Array.Copy(BitConverter.GetBytes((ushort)(num - this.FirstRowIndex)), 0, array, 1, 2);
				}
				array[7] = 255;
				if (!flag)
				{
					array[6] |= 128;
				}
			}
			else if (flag4)
			{
				// A column-only area spans all rows, from row 0 to row 65535.
				array[3] = 255;
				array[4] = 255;
				if (!this.IsArray() || flag2)
				{
					array[5] = (byte)num2;
				}
				else if (num2 < this.ColumnIndex)
				{
					array[5] = (byte)(255 - this.ColumnIndex + num2 + 1);
				}
				else
				{
					array[5] = (byte)(num2 - this.ColumnIndex);
				}
				if (!flag2)
				{
					array[6] |= 64;
				}
			}
			else
			{
				if (!this.IsArray() || flag)
				{
					Array.Copy(BitConverter.GetBytes(num), 0, array, 1, 2);
				}
				else if (num < this.FirstRowIndex)
				{
					Array.Copy(BitConverter.GetBytes((ushort)(65535 - this.FirstRowIndex + num + 1)), 0, array, 1, 2);
				}
				else
				{
					Array.Copy(BitConverter.GetBytes((ushort)(num - this.FirstRowIndex)), 0, array, 1, 2);
				}
				if (!this.IsArray() || flag2)
				{
					array[5] = (byte)num2;
				}
				else if (num2 < this.ColumnIndex)
				{
					array[5] = (byte)(255 - this.ColumnIndex + num2 + 1);
				}
				else
				{
					array[5] = (byte)(num2 - this.ColumnIndex);
				}
				if (!flag)
				{
					array[6] |= 128;
				}
				if (!flag2)
				{
					array[6] |= 64;
				}
			}
			// The check above makes the second end's form match the first, so the 255 in byte 7
			// from a row-only first end is never overwritten.
			if (flag7)
			{
				if (!this.IsArray() || flag5)
				{
					Array.Copy(BitConverter.GetBytes(num3), 0, array, 3, 2);
				}
				else if (num3 < this.FirstRowIndex)
				{
					Array.Copy(BitConverter.GetBytes((ushort)(65535 - this.FirstRowIndex + num3 + 1)), 0, array, 3, 2);
				}
				else
				{
					Array.Copy(BitConverter.GetBytes((ushort)(num3 - this.FirstRowIndex)), 0, array, 3, 2);
				}
				if (!flag5)
				{
					array[8] |= 128;
				}
			}
			else if (flag8)
			{
				if (!this.IsArray() || flag6)
				{
					array[7] = (byte)num4;
				}
				else if (num4 < this.ColumnIndex)
				{
					array[7] = (byte)(255 - this.ColumnIndex + num4 + 1);
				}
				else
				{
					array[7] = (byte)(num4 - this.ColumnIndex);
				}
				if (!flag6)
				{
					array[8] |= 64;
				}
			}
			else
			{
				if (!this.IsArray() || flag5)
				{
					Array.Copy(BitConverter.GetBytes(num3), 0, array, 3, 2);
				}
				else if (num3 < this.FirstRowIndex)
				{
					Array.Copy(BitConverter.GetBytes((ushort)(65535 - this.FirstRowIndex + num3 + 1)), 0, array, 3, 2);
				}
				else
				{
					Array.Copy(BitConverter.GetBytes((ushort)(num3 - this.FirstRowIndex)), 0, array, 3, 2);
				}
				if (!this.IsArray() || flag6)
				{
					array[7] = (byte)num4;
				}
				else if (num4 < this.ColumnIndex)
				{
					array[7] = (byte)(255 - this.ColumnIndex + num4 + 1);
				}
				else
				{
					array[7] = (byte)(num4 - this.ColumnIndex);
				}
				if (!flag5)
				{
					array[8] |= 128;
				}
				if (!flag6)
				{
					array[8] |= 64;
				}
			}
		}
		catch (Exception)
		{
			// Any failure while parsing or encoding is reported as an invalid reference.
			throw new FormulaException(ErrorCode2.InvalidReference, CellEncoder.ErrorMessage);
		}
		// In array mode, when the second corner's row or column is relative, the kind byte is 45
		// whatever A_3 is.
		if (this.IsArray() && (!flag6 || !flag5))
		{
			array[0] = 45;
			return array;
		}
		// A token kind not listed here leaves byte 0 at zero.
		switch (A_3)
		{
		case TokenKind6.Reference:
			array[0] = 37;
			break;
		case TokenKind6.Value:
			array[0] = 69;
			break;
		case TokenKind6.Array:
			array[0] = 101;
			break;
		}
		return array;
	}

	/// <summary>
	/// Gets the row and column indices from an excel expression.
	/// </summary>
	/// <param name="A_0">The expression in format 'RC'.</param>
	/// <param name="A_1">The row index.</param>
	/// <param name="A_2">The column index.</param>
	/// <param name="A_3">Whether the first index of a whole row or column is wanted.</param>
	private void ParseIndexPair(string A_0, out int A_1, out int A_2, bool A_3)
	{
		// Only uppercase letters start a column name; "B7" is passed whole to ParseCellName.
		if (A_0[0] >= 'A' && A_0[0] <= 'Z')
		{
			if (A_0[A_0.Length - 1] >= '0' && A_0[A_0.Length - 1] <= '9')
			{
				DateConverter.ParseCellName(A_0, out A_1, out A_2);
				return;
			}
			A_2 = DateConverter.ColumnIndexFromName(A_0);
			if (A_3)
			{
				A_1 = 0;
				return;
			}
			// A letters-only part such as "C" gets row 0 for a first end and 65535 for a last end.
			A_1 = 65535;
		}
		else
		{
			// Digits are a 1-based row, so "5" gives row 4; text that is not numeric makes
			// int.Parse throw.
			A_1 = int.Parse(A_0);
			A_1--;
			if (A_3)
			{
				A_2 = 0;
				return;
			}
			A_2 = 255;
		}
	}

	/// <summary>
	/// Removes the quotes around the given sheet name.
	/// Supported formats: SheetName, 'Sheet Name'
	/// </summary>
	/// <param name="A_0">The sheetname string to be converted.</param>
	/// <returns>The sheet name without the surrounding quotes.</returns>
	private string UnquoteName(string A_0)
	{
		// An empty name throws here, and a lone "'" passes this check, so the Substring below
		// throws for it.
		if (A_0[0] != '\'' || A_0[A_0.Length - 1] != '\'')
		{
			return A_0;
		}
		A_0 = A_0.Substring(1, A_0.Length - 2);
		A_0 = A_0.Replace(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		return A_0;
	}
}
