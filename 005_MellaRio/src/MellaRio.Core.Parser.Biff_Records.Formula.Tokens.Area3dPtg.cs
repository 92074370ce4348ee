/*
 * Models a three-dimensional area reference in a formula: a cell rectangle plus a 16-bit index
 * into the workbook's sheet reference table. AreaPtg handles the rectangle, and this class adds
 * the index in three places. InfillPTG reads the index before the base fields when parsing,
 * ToByteArray slides the base bytes right to make room for it after the token byte when writing,
 * and ToString turns it into a quoted sheet name for display. A reference built from text
 * registers its sheet name with the workbook, and GetCellRange can later turn it into a live range
 * on a local or an external sheet.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false), FormulaTokenAttribute(FormulaToken.tArea3d3), FormulaTokenAttribute(FormulaToken.tArea3d1), FormulaTokenAttribute(FormulaToken.tArea3d2)]
internal class Area3dPtg : AreaPtg, ExternSheetPtg, IRangeResolver
{
	/// <summary>
	/// Index into the workbook's sheet reference table; both external and local sheets are looked
	/// up through it.
	/// </summary>
	private ushort m_usExternSheet;
	public Area3dPtg()
	{
	}
	public Area3dPtg(DataProvider arrData, int iOffset, ExcelVersion version) : base(arrData, iOffset, version)
	{
	}
	public Area3dPtg(string value, IWorkbook workbook)
	{
		Match match = FormulaUtil.CellRange3DRegex.Match(value);
		// The first pattern must match the whole string. Otherwise the second pattern is tried,
		// and it is accepted only if it matches the whole string and its second and third captures
		// are identical, so any partial match throws ArgumentException.
		if (!match.Success || match.Value != value)
		{
			match = FormulaUtil.CellRange3DRegex2.Match(value);
			if (!match.Success || match.Value != value || match.Groups[2].Value != match.Groups[3].Value)
			{
				throw new ArgumentException("外部引用的表达式无效");
			}
		}
		this.InitSheetNameAndRange(match, workbook);
	}
	public Area3dPtg(Area3dPtg value) : base((AreaPtg)value)
	{
		this.m_usExternSheet = value.m_usExternSheet;
	}
	public Area3dPtg(int usExternSheet, int usFirstRow, int usLastRow, int ucFirstColumn, int ucLastColumn, byte grBit, byte eowa) : base(usFirstRow, usLastRow, ucFirstColumn, ucLastColumn, grBit, eowa)
	{
		this.m_usExternSheet = (ushort)usExternSheet;
	}
	public Area3dPtg(int iFirstRow, int iLastRow, int iSheetIndex, string sFirstColumn, string sLastColumn, string sSheetName, string sBookName, bool isRelativeAddress, IWorkbook workbook) : base(iFirstRow, iLastRow, sFirstColumn, sLastColumn, sSheetName, sBookName, isRelativeAddress, workbook)
	{
		this.m_usExternSheet = (ushort)iSheetIndex;
	}
	public ushort SheetIndex
	{
		get
		{
			return this.m_usExternSheet;
		}
		set
		{
			this.m_usExternSheet = value;
		}
	}
	/// <summary>
	/// Two extra bytes for the sheet index that precedes the area fields.
	/// </summary>
	public override int GetSize(ExcelVersion version)
	{
		return base.GetSize(version) + 2;
	}
	public override byte[] ToByteArray(ExcelVersion version)
	{
		byte[] array = base.ToByteArray(version);
		// Bytes 1 to Length-3 move to 3 to Length-1, which overwrites the last two bytes of the
		// base output; the index then fills bytes 1 and 2, and the token byte at index 0 stays in
		// place.
		Buffer.BlockCopy(array, 1, array, 3, array.Length - 3);
		BitConverter.GetBytes(this.m_usExternSheet).CopyTo(array, 1);
		return array;
	}
	public override string ToString(FormulaUtil formulaUtil, int firstRow, int firstColumn, bool isR1C1Mode, NumberFormatInfo numberInfo, bool includeColon)
	{
		string str = base.ToString(formulaUtil, firstRow, firstColumn, isR1C1Mode, numberInfo, includeColon);
		string text;
		// Without a FormulaUtil no names can be looked up, so the raw index is shown: index 5 puts
		// "#5!" before the base text.
		if (formulaUtil == null)
		{
			text = "#" + this.m_usExternSheet.ToString() + "!";
			return text + str;
		}
		text = ((XlsWorkbook)formulaUtil.ParentWorkbook).GetSheetNameByReference((int)this.m_usExternSheet, false);
		// An index with no resolvable sheet name falls back to the bare area text.
		if (text == null)
		{
			return str;
		}
		// Embedded apostrophes are doubled before quoting, so Q1's becomes 'Q1''s'.
		text = text.Replace("'", "''");
		text = "'" + text + "'";
		return text + str;
	}
	public override int CalculateBinarySize()
	{
		return ConvertToSubType(base.TokenCode);
	}
	public override FormulaToken GetBaseToken()
	{
		int token = this.GetAreaIndex();
		return AreaErr3dPtg.ConvertToToken(token);
	}
	public override Ptg Offset(int row, int col, int row1, int col1, Rectangle rangeBefore, int row2, Rectangle rangeAfter, out bool isModify, XlsWorkbook book)
	{
		Area3dPtg result;
		isModify = false;
		if (this.m_usExternSheet != (ushort)col1)
		{
			return (Ptg)this.Clone();
		}
		result = (Area3dPtg)base.Offset(row2, col, row1, row2, rangeBefore, row2, rangeAfter, out isModify, book);
		if (isModify)
		{
			result.m_usExternSheet = (ushort)row2;
		}
		return result;
	}
	public override AreaPtg CloneToken()
	{
		return new AreaErr3dPtg(this);
	}
	public string ToStringWithoutSheetName(FormulaUtil formulaUtil, int firstRow, int firstColumn, bool isR1C1Mode)
	{
		return base.ToString(formulaUtil, firstRow, firstColumn, isR1C1Mode);
	}
	/// <summary>
	/// Captures 1, 2, 5 and 7 carry the area coordinates and capture 4 carries the sheet part; the
	/// area is initialized first, then the sheet is registered.
	/// </summary>
	protected void InitSheetNameAndRange(Match match, IWorkbook workbook)
	{
		string value = match.Groups[1].Value;
		string value2 = match.Groups[2].Value;
		string value3 = match.Groups[4].Value;
		string value4 = match.Groups[5].Value;
		string value5 = match.Groups[7].Value;
		this.InitializeFromReference(0, 0, value, value2, value5, value4, false, workbook);
		this.InitSheetNameAndRange(value3, workbook);
	}
	protected void InitSheetNameAndRange(string sSheetSectionName, IWorkbook workbook)
	{
		XlsWorkbook book = (XlsWorkbook)workbook;
		// Surrounding apostrophes are stripped only when both ends have one; an empty name throws
		// IndexOutOfRangeException at the first-character check.
		if (sSheetSectionName[0] == '\'' && sSheetSectionName[sSheetSectionName.Length - 1] == '\'')
		{
			sSheetSectionName = sSheetSectionName.Substring(1, sSheetSectionName.Length - 2);
		}
		try
		{
			// AddSheetReference returns the table index, which is truncated to 16 bits; an
			// ArgumentException from it is rethrown as InvalidPtgException.
			this.m_usExternSheet = (ushort)book.AddSheetReference(sSheetSectionName);
		}
		catch (ArgumentException)
		{
			throw new InvalidPtgException();
		}
	}
	public override void InfillPTG(DataProvider arrData, ref int iOffset, ExcelVersion version)
	{
		// The sheet index comes first in the binary layout, so it is read and the offset advanced
		// by two before the base reads the area.
		this.m_usExternSheet = arrData.ReadUInt16(iOffset);
		iOffset += 2;
		base.InfillPTG(arrData, ref iOffset, version);
	}
	/// <summary>
	/// Maps sub-type 1, 2 or 3 to the matching tArea3d token; ConvertToSubType is its inverse, and
	/// both throw ArgumentOutOfRangeException for any other input.
	/// </summary>
	public static FormulaToken ConvertToToken(int token)
	{
		if (token == 1)
		{
			return FormulaToken.tArea3d1;
		}
		if (token == 2)
		{
			return FormulaToken.tArea3d2;
		}
		if (token != 3)
		{
			throw new ArgumentOutOfRangeException("usToken", "不是Range3d系列的表达式符号");
		}
		return FormulaToken.tArea3d3;
	}
	public static int ConvertToSubType(FormulaToken token)
	{
		if (token == FormulaToken.tArea3d1)
		{
			return 1;
		}
		if (token == FormulaToken.tArea3d2)
		{
			return 2;
		}
		if (token != FormulaToken.tArea3d3)
		{
			throw new ArgumentOutOfRangeException(token.ToString());
		}
		return 3;
	}
	public IXLSRange GetCellRange(IWorkbook sourceBook, IWorksheet sheet)
	{
		IXLSRange iXLSRange = null;
		if (sourceBook == null)
		{
			throw new ArgumentNullException("parentBook");
		}
		XlsWorkbook xlsWorkbook = (XlsWorkbook)sourceBook;
		// External references become an ExternSheetArea; stored coordinates are zero-based, so
		// each is shifted by one, and first row 0 becomes row 1.
		if (xlsWorkbook.IsExternalReference(this.m_usExternSheet))
		{
			XlsExternWorksheet externWorksheetByIndex = xlsWorkbook.GetExternWorksheetByIndex((int)this.m_usExternSheet);
			iXLSRange = new ExternSheetArea(externWorksheetByIndex, this.GetFirstRow() + 1, this.GetFirstColumn() + 1, this.GetLastRow() + 1, this.GetLastColumn() + 1);
		}
		else
		{
			// The passed sheet is replaced by the one the index points to; if none exists the
			// method returns null.
			sheet = xlsWorkbook.GetSheetByReference((int)this.m_usExternSheet, false);
			if (sheet != null)
			{
				// Reversed bounds are swapped in place on this token itself, so after the call
				// first never exceeds last: columns 5 to 2 become 2 to 5 and yield range columns 3
				// to 6.
				if (this.GetFirstColumn() > this.GetLastColumn())
				{
					int firstColumn = this.GetFirstColumn();
					this.SetFirstColumn(this.GetLastColumn());
					this.SetLastColumn(firstColumn);
				}
				if (this.GetFirstRow() > this.GetLastRow())
				{
					int firstRow = this.GetFirstRow();
					this.SetFirstRow(this.GetLastRow());
					this.SetLastRow(firstRow);
				}
				iXLSRange = sheet[this.GetFirstRow() + 1, this.GetFirstColumn() + 1, this.GetLastRow() + 1, this.GetLastColumn() + 1];
			}
		}
		return iXLSRange;
	}
}
