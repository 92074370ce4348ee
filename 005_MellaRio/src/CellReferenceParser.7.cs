/*
 * Checks a length-prefixed byte record and turns A1-style cell text into row and column indexes.
 * It also encodes cell, area and name references into byte tokens. EncodeReferenceList splits a
 * comma list and passes each piece to EncodeFormulaToken. EncodeFormulaToken uses
 * TryParseCellReference, which calls getCellRef for the letter part. IsValidAddress repeats the
 * TryParseCellReference scan without the '$' flags.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellReferenceParser
{
	internal static bool ValidateSizedRecord(byte[] arr, int start)
	{
		// With start == -1 the first four bytes give the expected length and the record starts at
		// offset 4; otherwise the whole array length is expected. A record passes only if the byte
		// at start is 0x17 and the ushort after it, n, gives expectedLen == 2n + 3; for n = 5 the
		// length must be 13.
		int endOfGroup = 0;
		int expectedLen = arr.Length;
		if (start == -1)
		{
			expectedLen = BitConverter.ToInt32(arr, 0);
			start = 4;
		}
		if (arr[start] == (byte)0x17)
		{
			endOfGroup = BitConverter.ToUInt16(arr, start + 1);
			return expectedLen == 2 * endOfGroup + 3;
		}
		return false;
	}

	private static bool getCellRef(string strCell, out int col)
	{
		// Letters are read as base-26 digits with 'A' = 1, then reduced by one to zero-based: "AB"
		// gives 1*26 + 2 = 28, then 27. At most three letters are accepted, and results above
		// 16383 fail.
		col = 0;
		if (strCell == null || strCell.Length > 3)
		{
			return false;
		}
		foreach (char c in strCell)
		{
			if (char.IsLetter(c))
			{
				col = col * 26 + (c - 65 + 1);
			}
			else
			{
				return false;
			}
		}
		if (col > 0)
		{
			col--;
		}
		if (col > 16383)
		{
			return false;
		}
		return col >= 0;
	}

	/// <summary>
	/// Parses a cell reference such as "$A$1", "A" or "1" into zero-based row and column indexes.
	/// </summary>
	internal static bool TryParseCellReference(string strCell, out int idxRow, out int idxCol, ref bool forceFlagRow, ref bool forceFlagCol, ref bool relFlagRow, ref bool relFlagCol)
	{
		// The scan allows at most one letter run, then at most one digit run, and the digits must
		// end the text, so "1A" fails. A '$' may not be last or doubled, and it marks the run
		// after it as absolute. After the digits, end is pushed past the length to leave the loop.
		int start = 0;
		int end = 0;
		char[] charArray;
		idxRow = -1;
		idxCol = -1;
		forceFlagRow = false;
		forceFlagCol = false;
		if (strCell == null)
		{
			return false;
		}
		strCell = strCell.ToUpper();
		charArray = strCell.ToCharArray();
		while (end < charArray.Length)
		{
			if (char.IsLetter(charArray[end]))
			{
				if (idxCol != -1)
				{
					return false;
				}
				start = end;
				if (end != 0 && charArray[end - 1] == '$')
				{
					forceFlagCol = true;
				}
				while (end < charArray.Length && char.IsLetter(charArray[end]))
				{
					end++;
				}
				if (!getCellRef(strCell.Substring(start, end - start), out idxCol))
				{
					return false;
				}
			}
			else if (char.IsDigit(charArray[end]))
			{
				if (idxRow != -1)
				{
					return false;
				}
				start = end;
				if (end != 0 && charArray[end - 1] == '$')
				{
					forceFlagRow = true;
				}
				while (end < charArray.Length && char.IsDigit(charArray[end]))
				{
					end++;
				}
				// The row is made zero-based; int.Parse throws OverflowException on a digit run
				// too long for an int, and rows above 1048575 fail.
				idxRow = int.Parse(strCell.Substring(start, end - start)) - 1;
				if (idxRow > 1048575)
				{
					return false;
				}
				if (end != charArray.Length)
				{
					return false;
				}
				end++;
			}
			else if (charArray[end] != '$')
			{
				return false;
			}
			else
			{
				if (end == charArray.Length - 1)
				{
					return false;
				}
				if (end != 0 && charArray[end - 1] == '$')
				{
					return false;
				}
				end++;
			}
		}
		// relFlagCol is set when no row was read, as in "A", and relFlagRow when no column was
		// read, as in "1". Empty text returns true with both indexes -1 and both flags set.
		// Example: "$B$3" gives row 2 and column 1, with both force flags set.
		relFlagCol = idxRow == -1;
		relFlagRow = idxCol == -1;
		return true;
	}

	/// <summary>
	/// Determines whether the specified text is a valid cell address.
	/// </summary>
	public static bool IsValidAddress(string strCell)
	{
		// Follows the same scan as TryParseCellReference, but a letter run that ends the text
		// fails. So "A" is rejected while "5" and "$C$7" pass, and null or empty text fails.
		int start = 0;
		int end = 0;
		int idxRow = -1;
		int idxCol = -1;
		char[] charArray;
		if (strCell == null || strCell == "")
		{
			return false;
		}
		strCell = strCell.ToUpper();
		charArray = strCell.ToCharArray();
		while (end < charArray.Length)
		{
			if (char.IsLetter(charArray[end]))
			{
				if (idxCol != -1)
				{
					return false;
				}
				start = end;
				while (end < charArray.Length && char.IsLetter(charArray[end]))
				{
					end++;
				}
				if (!getCellRef(strCell.Substring(start, end - start), out idxCol))
				{
					return false;
				}
				if (end == charArray.Length)
				{
					return false;
				}
			}
			else if (char.IsDigit(charArray[end]))
			{
				if (idxRow != -1)
				{
					return false;
				}
				start = end;
				while (end < charArray.Length && char.IsDigit(charArray[end]))
				{
					end++;
				}
				idxRow = int.Parse(strCell.Substring(start, end - start)) - 1;
				if (idxRow > 1048575)
				{
					return false;
				}
				if (end != charArray.Length)
				{
					return false;
				}
				end++;
			}
			else if (charArray[end] != '$')
			{
				return false;
			}
			else
			{
				if (end == charArray.Length - 1)
				{
					return false;
				}
				if (end != 0 && charArray[end - 1] == '$')
				{
					return false;
				}
				end++;
			}
		}
		return true;
	}

	/// <summary>
	/// Encodes a comma separated list of references as one union expression.
	/// </summary>
	internal static byte[] EncodeReferenceList(WorkbookContext sheet, int rowIdx, string strFormula, bool fDefineName, bool bNoProd, out bool needRecalc)
	{
		ArrayList arrZalnenor;
		int lenRgce;
		byte[] byteArray;
		byte[] retArray;
		int pIndex;
		string[] arrCells;
		// Each piece is encoded with force3D and useNameTokens on and bNoProd as allowNames, and
		// rowIdx is passed as the sheet index. The first piece that comes back invalid makes the
		// method return null, with needRecalc false.
		needRecalc = true;
		arrCells = strFormula.Split(',');
		for (int i = 0; i < arrCells.Length; i++)
		{
			arrCells[i] = arrCells[i].Trim();
		}
		if (arrCells.Length > 0 && arrCells[0][0] == '=')
		{
			arrCells[0] = arrCells[0].Substring(1);
		}
		arrZalnenor = new ArrayList();
		lenRgce = 0;
		for (int i = 0; i < arrCells.Length; ++i)
		{
			byteArray = EncodeFormulaToken(sheet, rowIdx, arrCells[i], true, bNoProd, true, out needRecalc);
			if (!needRecalc)
			{
				return null;
			}
			arrZalnenor.Add(byteArray);
			lenRgce += byteArray.Length;
			// One extra byte is counted for each piece after the first, for the 0x10 byte written
			// after it below.
			if (i > 0)
			{
				lenRgce++;
			}
		}
		// Layout: 0x29, a ushort giving the count of bytes that follow, the tokens with
		// separators, and an optional trailing 0x15 that the count leaves out. Two 9-byte tokens
		// give a count of 19 and an array of 22 bytes, or 23 with fDefineName.
		retArray = new byte[3 + lenRgce + (fDefineName ? 1 : 0)];
		retArray[0] = 0x29;
		Array.Copy(BitConverter.GetBytes((ushort)lenRgce), 0, retArray, 1, 2);
		pIndex = 3;
		for (int i = 0; i < arrZalnenor.Count; i++)
		{
			byte[] token = (byte[])arrZalnenor[i];
			Array.Copy(token, 0, retArray, pIndex, token.Length);
			pIndex += token.Length;
			if (i > 0)
			{
				retArray[pIndex++] = 0x10;
			}
		}
		if (fDefineName)
		{
			retArray[pIndex] = 0x15;
		}
		return retArray;
	}

	/// <summary>
	/// Encodes a single cell, area or defined name reference as a formula token.
	/// </summary>
	internal static byte[] EncodeFormulaToken(WorkbookContext sheet, int sheetIndex, string strFormula, bool force3D, bool allowNames, bool useNameTokens, out bool isValid)
	{
		int stringKey = 14;
		int bookIndex = -1;
		int refIndex = -1;
		bool hasSheet = false;
		string sheetName;
		byte[] retArray = null;
		Regex regex;
		Match match;
		Match rangeMatch;
		isValid = true;
		if (strFormula[0] == '=')
		{
			strFormula = strFormula.Substring(1);
		}
		// If the pattern matches, the text before the match is the sheet name and the text after
		// the match character is the reference. A quoted name that is empty once unquoted, or one
		// ResolveCellRange cannot resolve (refIndex -1), throws FormulaException.
		regex = new Regex(RecordTableEnumerator.b("", stringKey));
		match = regex.Match(strFormula);
		if (match.Success)
		{
			hasSheet = true;
			sheetName = strFormula.Substring(0, match.Index).Trim();
			if (sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
			{
				sheetName = sheetName.Substring(1, sheetName.Length - 2);
				if (sheetName == null || sheetName == "")
				{
					throw new FormulaException(ErrorCode2.InvalidSheetName, RecordTableEnumerator.b("", stringKey));
				}
			}
			int[] cellInfo = SpreadsheetFormulaHelpers.ResolveCellRange(sheet, sheetName);
			refIndex = cellInfo[0];
			bookIndex = cellInfo[1];
			if (refIndex == -1)
			{
				throw new FormulaException(ErrorCode2.InvalidSheetName, RecordTableEnumerator.b("", stringKey));
			}
			sheetIndex = cellInfo[2];
			strFormula = strFormula.Substring(match.Index + 1).Trim();
		}
		else
		{
			// With no sheet prefix, the book index comes from sheet.sfx() and the ref index from
			// lkz on the given sheetIndex.
			bookIndex = sheet.sfx();
			refIndex = sheet.sft().lkz(sheet.sfx(), sheetIndex);
		}
		regex = new Regex(RecordTableEnumerator.b("", stringKey));
		rangeMatch = regex.Match(strFormula);
		if (rangeMatch.Success)
		{
			int firstRow = 0;
			int firstCol = 0;
			int lastRow = 0;
			int lastCol = 0;
			bool firstRowAbs = false;
			bool firstColAbs = false;
			bool firstNoCol = false;
			bool firstNoRow = false;
			bool lastRowAbs = false;
			bool lastColAbs = false;
			bool lastNoCol = false;
			bool lastNoRow = false;
			int offset;
			string firstCell = strFormula.Substring(0, rangeMatch.Index).Trim();
			string lastCell = strFormula.Substring(rangeMatch.Index + 1).Trim();
			// TryParseCellReference's relFlagRow lands in firstNoCol (row-only, as "1") and
			// relFlagCol in firstNoRow (column-only, as "A"). Both endpoints must be of the same
			// kind, or FormulaException is thrown.
			if (!TryParseCellReference(firstCell, out firstRow, out firstCol, ref firstRowAbs, ref firstColAbs, ref firstNoCol, ref firstNoRow))
			{
				throw new FormulaException(ErrorCode2.InvalidReference, RecordTableEnumerator.b("", stringKey));
			}
			if (!TryParseCellReference(lastCell, out lastRow, out lastCol, ref lastRowAbs, ref lastColAbs, ref lastNoCol, ref lastNoRow))
			{
				throw new FormulaException(ErrorCode2.InvalidReference, RecordTableEnumerator.b("", stringKey));
			}
			if (firstNoCol != lastNoCol || firstNoRow != lastNoRow)
			{
				throw new FormulaException(ErrorCode2.InvalidReference, RecordTableEnumerator.b("", stringKey));
			}
			// The 3D form puts the ushort refIndex at bytes 1-2 and moves the fields to offset 3.
			// Fields are first row at offset, last row at +4, first column at +8 and last column
			// at +10, with fields left unwritten staying zero.
			offset = 1;
			if (hasSheet || force3D)
			{
				retArray = new byte[15];
				retArray[0] = 0x3B;
				Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, retArray, 1, 2);
				offset = 3;
			}
			else
			{
				retArray = new byte[13];
				retArray[0] = 0x25;
			}
			if (firstNoCol)
			{
				// For a row-only range the first column stays 0 and the last column is 16383, so
				// the area spans every column.
				BitFieldWriter.andh(retArray, offset, firstRow, 0, firstRowAbs, false);
				BitFieldWriter.andh(retArray, offset + 4, lastRow, 0, lastRowAbs, false);
				BitFieldWriter.andf(retArray, offset + 10, 16383, 0, lastColAbs, false);
			}
			else if (firstNoRow)
			{
				// For a column-only range the first row stays 0 and the last row is 1048575, so
				// the area spans every row.
				BitFieldWriter.andh(retArray, offset + 4, 1048575, 0, lastRowAbs, false);
				BitFieldWriter.andf(retArray, offset + 8, firstCol, 0, firstColAbs, false);
				BitFieldWriter.andf(retArray, offset + 10, lastCol, 0, lastColAbs, false);
			}
			else
			{
				BitFieldWriter.andh(retArray, offset, firstRow, 0, firstRowAbs, false);
				BitFieldWriter.andh(retArray, offset + 4, lastRow, 0, lastRowAbs, false);
				BitFieldWriter.andf(retArray, offset + 8, firstCol, 0, firstColAbs, false);
				BitFieldWriter.andf(retArray, offset + 10, lastCol, 0, lastColAbs, false);
			}
			return retArray;
		}
		int idxRow = 0;
		int idxCol = 0;
		bool forceFlagRow = false;
		bool forceFlagCol = false;
		bool relFlagRow = false;
		bool relFlagCol = false;
		bool isCell = TryParseCellReference(strFormula, out idxRow, out idxCol, ref forceFlagRow, ref forceFlagCol, ref relFlagRow, ref relFlagCol);
		// Only a reference that has both a row and a column becomes a cell token: 9 bytes with
		// refIndex for the 3D form, or 7 bytes, with the row written before the column.
		if (isCell && !relFlagRow && !relFlagCol)
		{
			if (hasSheet || force3D)
			{
				retArray = new byte[9];
				retArray[0] = 0x3A;
				Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, retArray, 1, 2);
				BitFieldWriter.andh(retArray, 3, idxRow, 0, forceFlagRow, false);
				BitFieldWriter.andf(retArray, 7, idxCol, 0, forceFlagCol, false);
			}
			else
			{
				retArray = new byte[7];
				retArray[0] = 0x24;
				BitFieldWriter.andh(retArray, 1, idxRow, 0, forceFlagRow, false);
				BitFieldWriter.andf(retArray, 5, idxCol, 0, forceFlagCol, false);
			}
			return retArray;
		}
		// Text that is not a plain cell is treated as a name. Without allowNames it is reported
		// invalid rather than throwing.
		if (!allowNames)
		{
			isValid = false;
			return null;
		}
		if (strFormula.Length > 0 && strFormula[0] == '\'')
		{
			// Takes off the first and last characters, so the text is expected to end with the
			// closing quote too.
			strFormula = strFormula.Substring(1, strFormula.Length - 2);
		}
		// A name from a book other than sheet.sfx() is encoded by FormulaBuilder.lhq instead.
		if (bookIndex != sheet.sfx())
		{
			return FormulaBuilder.lhq(sheet, bookIndex, refIndex, sheetIndex, strFormula, BiffRecordType.Reference, BorderStyle.None);
		}
		// Without a sheet prefix the lookup gets -1 in place of a sheet index. A missing name or a
		// name with no range from ywf() is reported invalid.
		sheetIndex = hasSheet ? sheetIndex : -1;
		int nameIndex = sheet.ses().ptx(strFormula, sheetIndex);
		if (nameIndex == -1)
		{
			isValid = false;
			return null;
		}
		ChunkNode nameNode = sheet.ses().pty(nameIndex);
		CellRange2 nameRange = nameNode.ywf();
		if (nameRange == null)
		{
			isValid = false;
			return null;
		}
		// Tokens written here store the name index one-based (nameIndex + 1). A sheet-qualified
		// name also stores refIndex. useNameTokens returns the bytes from ywc() as they are.
		if (hasSheet)
		{
			retArray = new byte[7];
			retArray[0] = 0x39;
			Array.Copy(BitConverter.GetBytes((ushort)refIndex), 0, retArray, 1, 2);
			Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, retArray, 3, 2);
		}
		else if (useNameTokens)
		{
			retArray = nameNode.ywc();
		}
		else
		{
			retArray = new byte[5];
			retArray[0] = 0x23;
			Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, retArray, 1, 2);
		}
		return retArray;
	}

	public CellReferenceParser()
	{
	}
}
