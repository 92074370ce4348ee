/*
 * Models a formula token for a rectangular cell area: two corners, each stored as a zero-based row
 * and column plus a flag byte that marks the row and column as relative. The area can be built
 * from A1 or R1C1 text, read from and written to two binary layouts, and rendered back to text,
 * including whole-row and whole-column forms. When a formula is copied, Offset shifts only the
 * relative coordinates. When cells are moved, Offset goes through MoveRange, which dispatches to
 * MoveRows or MoveColumns and then to OffsetArea, OffsetFirstCell or OffsetLastCell. Other methods
 * convert the area to its relative N form or to a 3-D form tied to a sheet index.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// One class serves all three tArea codes; GetAreaIndex maps them to 1, 2 and 3, and that index
/// selects the matching code in the 3-D and N token families.
/// </summary>
[FormulaTokenAttribute(FormulaToken.tArea2)]
[FormulaTokenAttribute(FormulaToken.tArea1)]
[FormulaTokenAttribute(FormulaToken.tArea3)]
[CLSCompliant(false)]
internal class AreaPtg : Ptg, IPtgOffset, IRangeBounded
{
	#region Variables

	/// <summary>
	/// Zero-based corner indices; GetCells and the A1 text forms add one to them.
	/// </summary>
	private int FirstRow;
	private int LastRow;
	private int FirstColumn;
	/// <summary>
	/// Bit 0x80 marks the first corner's row as relative and bit 0x40 its column; lastFlags carries
	/// the same bits for the last corner.
	/// </summary>
	protected byte firstFlags = 0;
	private int LastColumn;
	protected byte lastFlags = 0;

	#endregion

	#region cTor

	public AreaPtg()
	{
	}

	/// <summary>
	/// Parses text such as a two-cell range through CellRangeRegex, whose groups 1 to 4 are the
	/// first column, first row, last column and last row, in A1 notation with origin 0,0.
	/// </summary>
	public AreaPtg(string cellRange, IWorkbook book)
	{			
		Match match = FormulaUtil.CellRangeRegex.Match(cellRange);
		string column1 = match.Groups[1].Value;
		string row1 = match.Groups[2].Value;
		string column2 = match.Groups[3].Value;
		string row2 = match.Groups[4].Value;
		// Text that does not match the range pattern ends in ArgumentException.
		if(!match.Success)
		{
			throw new System.ArgumentException();
		}

		ParseRangeAddresses( 0, 0, row1, column1, row2, column2,false, book );
	}

	public AreaPtg(DataProvider data, int arraySize, ExcelVersion version)
		: base(data, arraySize, version)
	{

	}

	/// <summary>
	/// Copy Constructor
	/// </summary>
	public AreaPtg(AreaPtg ptg)
	{

		this.FirstRow = ptg.FirstRow;
		this.LastRow = ptg.LastRow;
		this.FirstColumn = ptg.FirstColumn;
		this.firstFlags = ptg.firstFlags;
		this.LastColumn = ptg.LastColumn;
		this.lastFlags = ptg.lastFlags;
	}

	/// <summary>
	/// The arguments come in first row, first column, last row, last column order, which differs
	/// from the field declaration order.
	/// </summary>
	public AreaPtg(int firstRow, int firstColumn, int lastRow,
			int lastColumn, byte firstFlags, byte lastFlags)
	{
		this.FirstRow = firstRow;
		this.LastRow = lastRow;
		this.FirstColumn = firstColumn;
		this.LastColumn = lastColumn;
		this.firstFlags = firstFlags;
		this.lastFlags = lastFlags;
	}

	/// <summary>
	/// firstRow and firstCol are handed unchanged to ParseRow and ParseColumn together with each
	/// text part.
	/// </summary>
	public AreaPtg(int firstRow, int firstCol, string row1, string column1,
			string row2, string column2 , bool isR1C1Reference, IWorkbook book )
	{
		this.ParseRangeAddresses( firstRow, firstCol, row1, column1, row2, column2, isR1C1Reference, book );
	}

	#endregion

	#region Properties

	public int GetFirstRow()
	{
		return FirstRow;
	}

	public void SetFirstRow(int value)
	{
		FirstRow = value;
	}

	public bool IsFirstRowRelative()
	{
		return BaseFormulaToken.HasFlag(firstFlags, 0x80);
	}

	public void SetFirstRowRelative(bool value)
	{
		firstFlags = BaseFormulaToken.SetFlag(firstFlags, 0x80, value);
	}

	public bool IsFirstColumnRelative()
	{
		return BaseFormulaToken.HasFlag(firstFlags, 0x40);
	}

	public void SetFirstColumnRelative(bool value)
	{
		firstFlags = BaseFormulaToken.SetFlag(firstFlags, 0x40, value);
	}

	public int GetFirstColumn()
	{
		return FirstColumn;
	}

	public void SetFirstColumn(int value)
	{
		FirstColumn = value;
	}

	public int GetLastRow()
	{
		return LastRow;
	}

	public void SetLastRow(int value)
	{
		LastRow = value;
	}

	public bool IsLastRowRelative()
	{
		return BaseFormulaToken.HasFlag(lastFlags, 0x80);
	}

	public void SetLastRowRelative(bool value)
	{
		lastFlags = BaseFormulaToken.SetFlag(lastFlags, 0x80, value);
	}

	public bool IsLastColumnRelative()
	{
		return BaseFormulaToken.HasFlag(lastFlags, 0x40);
	}

	public void SetLastColumnRelative(bool value)
	{
		lastFlags = BaseFormulaToken.SetFlag(lastFlags, 0x40, value);
	}

	public int GetLastColumn()
	{
		return LastColumn;
	}

	public void SetLastColumn(int value)
	{
		LastColumn = value;
	}

	/// <summary>
	/// Raw flag bytes, used when copying both corners' flags into another token kind, as
	/// ConvertPtgToNPtg and ConvertToArea3d do.
	/// </summary>
	protected byte GetFirstFlags()
	{
		return firstFlags;
	}

	protected void SetFirstFlags(byte value)
	{
		firstFlags = value;
	}

	protected byte GetLastFlags()
	{
		return lastFlags;
	}

	protected void SetLastFlags(byte value)
	{
		lastFlags = value;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Each of the four parts is parsed separately, and each parse sets its own relative bit, so
	/// the two corners may differ in which parts are relative.
	/// </summary>
	protected void ParseRangeAddresses( int firstRow , int firstColumn ,
		string row1, string column1, string row2, string column2
			 ,bool isR1C1Reference, IWorkbook book )
	{
		bool isRelative;
		int row1Index;
		int row2Index;
		int col1Index;
		int col2Index;

		col1Index = BaseFormulaToken.ParseColumn(firstColumn, column1, isR1C1Reference, out isRelative);
		SetFirstColumnRelative(isRelative);
		row1Index = BaseFormulaToken.ParseRow(firstRow, row1, isR1C1Reference, out isRelative);
		SetFirstRowRelative(isRelative);
		col2Index = BaseFormulaToken.ParseColumn(firstColumn, column2, isR1C1Reference, out isRelative);
		SetLastColumnRelative(isRelative);
		row2Index = BaseFormulaToken.ParseRow(firstRow, row2, isR1C1Reference, out isRelative);
		SetLastRowRelative(isRelative);

		// When both row parts parse to -1, the rows are widened to the whole sheet; for example,
		// with MaxRowCount 65536 the rows become 0 to 65535. Only if the rows were not both -1 are
		// two -1 columns widened the same way.
		if (row1Index == -1 && row2Index == -1)
		{
			row1Index = 0;
			row2Index = book.MaxRowCount - 1;
		}
		else if (col1Index == -1 && col2Index == -1)
		{
			col1Index = 0;
			col2Index = book.MaxColumnCount - 1;
		}

		FirstRow = row1Index;
		LastRow = row2Index;
		FirstColumn = col1Index;
		LastColumn = col2Index;
	}

	/// <summary>
	/// Returns 1, 2 or 3 for the current token code; any other code throws
	/// ArgumentOutOfRangeException from GetAreaIndex.
	/// </summary>
	public virtual int GetTokenId()
	{
		return GetAreaIndex(this.TokenCode);
	}

	public virtual FormulaToken GetFormulaToken()
	{
		return TokenPtg.GetTokenByIndex(this.GetTokenId());
	}

	/// <summary>
	/// True only for a single-row area that also passes SpansAllColumns.
	/// </summary>
	protected bool IsWholeRow( IWorkbook book )
	{
		if (FirstRow != LastRow)
			return false;
		return SpansAllColumns( book );
	}

	/// <summary>
	/// True when the columns run from 0 to MaxColumnCount - 1 and both row flags agree; a null book
	/// always gives false.
	/// </summary>
	protected bool SpansAllColumns( IWorkbook book )
	{
		if (book == null)
			return false;
		if (IsFirstRowRelative() != IsLastRowRelative())
			return false;
		if (FirstColumn != 0)
			return false;
		return LastColumn == book.MaxColumnCount - 1;
	}

	/// <summary>
	/// True when the rows run from 0 to MaxRowCount - 1 and both column flags agree; a null book
	/// always gives false.
	/// </summary>
	protected bool SpansAllRows( IWorkbook book )
	{
		if (book == null)
			return false;
		if (IsFirstColumnRelative() != IsLastColumnRelative())
			return false;
		if (FirstRow != 0)
			return false;
		return LastRow == book.MaxRowCount - 1;
	}

	protected bool IsWholeColumn( IWorkbook book )
	{
		if (FirstColumn == LastColumn)
			return SpansAllRows( book );
		return false;
	}

	public virtual AreaPtg CopyPtg()
	{
		return new TokenPtg(this);
	}

	/// <summary>
	/// Inverse of GetAreaIndex: 2 gives tArea2 and back; any value outside 1 to 3 throws.
	/// </summary>
	public static FormulaToken GetAreaToken(int index)
	{
		if (index == 1) return FormulaToken.tArea1;
		if (index == 2) return FormulaToken.tArea2;
		if (index == 3) return FormulaToken.tArea3;
		throw new ArgumentOutOfRangeException(Resources.InvalidPtgCode);
	}

	public static int GetAreaIndex(FormulaToken token)
	{
		if (token == FormulaToken.tArea1) return 1;
		if (token == FormulaToken.tArea2) return 2;
		if (token == FormulaToken.tArea3) return 3;
		throw new ArgumentOutOfRangeException(Resources.InvalidPtgCode);
	}

	#region BaseClass Members

	/// <summary>
	/// Reads the fields in on-disk order and advances offset past them. The 97-2003 layout takes 8
	/// bytes: rows as unsigned 16-bit, then column and flags as single bytes. The 2007 to 2016
	/// layout takes 18 bytes: 32-bit rows and columns, with each flag byte right after its column.
	/// Any other version leaves offset and the fields untouched.
	/// </summary>
	public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
	{
		if (version == ExcelVersion.Version97to2003)
		{
			FirstRow = provider.ReadUInt16(offset);
			offset += 2;
			LastRow = provider.ReadUInt16(offset);
			offset += 2;
			FirstColumn = provider.ReadByte(offset++);
			firstFlags = provider.ReadByte(offset++);
			LastColumn = provider.ReadByte(offset++);
			lastFlags = provider.ReadByte(offset++);
		}
		else if (version == ExcelVersion.Version2007 || version == ExcelVersion.Version2010 ||
			version == ExcelVersion.Version2013 || version == ExcelVersion.Version2016)
		{
			FirstRow = provider.ReadInt32(offset);
			offset += 4;
			LastRow = provider.ReadInt32(offset);
			offset += 4;
			FirstColumn = provider.ReadInt32(offset);
			offset += 4;
			firstFlags = provider.ReadByte(offset++);
			LastColumn = provider.ReadInt32(offset);
			offset += 4;
			lastFlags = provider.ReadByte(offset++);
		}
	}

	/// <summary>
	/// The totals are one byte more than InfillPTG consumes (9 = 1 + 8, 19 = 1 + 18), which matches
	/// ToByteArray filling from index 1.
	/// </summary>
	public override int GetSize(ExcelVersion version)
	{
		if (version == ExcelVersion.Version97to2003) return 9;
		if (version == ExcelVersion.Version2007 || version == ExcelVersion.Version2010 || 
			version == ExcelVersion.Version2013 || version == ExcelVersion.Version2016)
			return 19;
		throw new ArgumentOutOfRangeException("Excel Version");
	}

	/// <summary>
	/// A null converter gives a null book, so both span tests fail and the plain two-corner form is
	/// used.
	/// </summary>
	public override string ToString(FormulaUtil converter, int row, int column,
				bool isR1C1, NumberFormatInfo numberFormat, bool isForSerialization)
	{
		XlsWorkbook book  = converter == null ? null : (XlsWorkbook) converter.ParentWorkbook;
		bool isWholeRows = SpansAllColumns( book );
		bool isWholeColumns = SpansAllRows( book );

		// Whole-row and whole-column forms are tested in this order, so an area that spans the
		// full sheet in both directions prints as rows.
		if ( isWholeRows && isR1C1 )
		{
			return
				BaseFormulaToken.GetReferencePart(row, "R", FirstRow, IsFirstRowRelative())
				+ ":" +
				BaseFormulaToken.GetReferencePart(row, "R", LastRow, IsFirstRowRelative());
		}
		if ( isWholeColumns && isR1C1 )
		{
			return
				BaseFormulaToken.GetReferencePart(column, "C", FirstColumn, IsFirstColumnRelative())
				+ ":" +
				BaseFormulaToken.GetReferencePart(column, "C", LastColumn, IsFirstColumnRelative());
		}
		// A1 whole rows print as 1-based numbers; rows 2 to 4 give "3:5".
		if ( isWholeRows )
		{
			return (FirstRow + 1).ToString() + ":" + (LastRow + 1).ToString();
		}
		if ( isWholeColumns )
		{
			// Column indices are made 1-based before naming, so FirstColumn 0 is passed as 1.
			return CellReferenceHelper.GetColumnName(FirstColumn + 1)
				+ ":" +
				CellReferenceHelper.GetColumnName(LastColumn + 1);
		}

		return BaseFormulaToken.GetCellReference(row, column, FirstRow, FirstColumn,
				IsFirstRowRelative(), IsFirstColumnRelative(), isR1C1)
			+ ":" +
			BaseFormulaToken.GetCellReference(row, column, LastRow, LastColumn,
				IsLastRowRelative(), IsLastColumnRelative(), isR1C1);
	}

	/// <summary>
	/// Byte 0 comes from the base array and the fields are written from index 1 in the same order
	/// InfillPTG reads them.
	/// </summary>
	public override byte[] ToByteArray(ExcelVersion version)
	{
		byte[] retArray = base.ToByteArray(version);
		int counter = 1;
		
		if (version == ExcelVersion.Version97to2003)
		{ 
			// If any row is above 65535 or any column above 255, byte 0 is replaced with the code
			// from GetFormulaToken before the values are narrowed to 16 and 8 bits.
			if(FirstRow > ushort.MaxValue || LastRow > ushort.MaxValue)
			{
				FormulaToken token = GetFormulaToken();
				retArray[0] = (byte)token;
			}
			else if(FirstColumn > byte.MaxValue || LastColumn > byte.MaxValue)
			{
				FormulaToken token = GetFormulaToken();
				retArray[0] = (byte)token;
			}

			BitConverter.GetBytes((UInt16)FirstRow).CopyTo(retArray, counter);
			counter += 2;
			BitConverter.GetBytes((UInt16)LastRow).CopyTo(retArray, counter);
			counter += 2;
			retArray[counter++] = (byte)FirstColumn;
			retArray[counter++] = firstFlags;
			retArray[counter++] = (byte)LastColumn;
		}
		else if (version == ExcelVersion.Version2007 || version == ExcelVersion.Version2010 ||
			version == ExcelVersion.Version2013 || version == ExcelVersion.Version2016)
		{
			BitConverter.GetBytes(FirstRow).CopyTo(retArray, counter);
			counter += 4;
			BitConverter.GetBytes(LastRow).CopyTo(retArray, counter);
			counter += 4;
			BitConverter.GetBytes(FirstColumn).CopyTo(retArray, counter);
			counter += 4;
			retArray[counter++] = firstFlags;
			BitConverter.GetBytes(LastColumn).CopyTo(retArray, counter);
			counter += 4;
		}

		// After the 97-2003 branch counter is 8 and after the 2007-and-later branch it is 18, so
		// lastFlags lands in the final byte of the sizes that GetSize reports.
		retArray[counter] = lastFlags;
		return retArray;
	}

	/// <summary>
	/// Shifts only coordinates whose relative bit is set; absolute ones keep their value. For
	/// example, a relative first row 5 with rowOffset 3 becomes 8, while an absolute last row stays
	/// as it is.
	/// </summary>
	public override Ptg Offset(int rowOffset, int columnOffset, XlsWorkbook book)
	{
		AreaPtg area = (AreaPtg)base.Offset(rowOffset, columnOffset, book);

		int firstRow = IsFirstRowRelative() ? FirstRow + rowOffset : FirstRow;
		int firstColumn = IsFirstColumnRelative() ? FirstColumn + columnOffset : FirstColumn;
		int lastRow = IsLastRowRelative() ? LastRow + rowOffset : LastRow;
		int lastColumn = IsLastColumnRelative() ? LastColumn + columnOffset : LastColumn;

		// If any shifted corner falls outside the book's row or column limits, the shifted area is
		// discarded and FormulaUtil.CreatePtg builds a replacement token from GetFormulaToken and
		// this area.
		if (firstRow < 0 || firstRow > book.MaxRowCount - 1 ||
			firstColumn < 0 || firstColumn > book.MaxColumnCount - 1 ||
			lastRow < 0 || lastRow > book.MaxRowCount - 1 ||
			lastColumn < 0 || lastColumn > book.MaxColumnCount - 1)
		{
			return FormulaUtil.CreatePtg(GetFormulaToken(), this);
		}

		area.SetFirstRow(firstRow);
		area.SetFirstColumn(firstColumn);
		area.SetLastRow(lastRow);
		area.SetLastColumn(lastColumn);
		return area;
	}

	/// <summary>
	/// Handles a cell move from sourceRect on one sheet to destRect on another sheet or the same
	/// sheet. Formulas on the source sheet go through MoveRange. Formulas whose own cell lies in
	/// destRect on a different destination sheet get a 3-D reference. All other cases return the
	/// base result unchanged.
	/// </summary>
	public override Ptg Offset(int curSheetIndex, int tokenRow, int tokenColumn, int sourceSheetIndex,
		Rectangle sourceRect, int destSheetIndex, Rectangle destRect, out bool changed, XlsWorkbook book)
	{
		AreaPtg area = (AreaPtg)base.Offset(curSheetIndex, tokenRow, tokenColumn, sourceSheetIndex, 
			sourceRect, destSheetIndex, destRect, out changed, book);

		if (curSheetIndex == sourceSheetIndex)
			return MoveRange(sourceSheetIndex, sourceRect, destSheetIndex, destRect, ref changed, book);

		// rowOffset and columnOffset are the shift of the moved block's top-left corner, measured
		// between the two rectangles.
		if (curSheetIndex == destSheetIndex && sourceSheetIndex != destSheetIndex &&
			RectangleContains(destRect, tokenRow, tokenColumn))
		{
			int rowOffset = destRect.Top - sourceRect.Top;
			int columnOffset = destRect.Left - sourceRect.Left;
			changed = true;
			return area.CreateSheetReference(area, sourceSheetIndex, sourceRect, destSheetIndex, rowOffset, columnOffset);
		}

		return area;
	}

	/// <summary>
	/// Builds the RelativeAreaNPtg counterpart with the same 1 to 3 index. Relative coordinates
	/// become offsets from (row, column); for example, relative FirstRow 10 with row 4 stores 6.
	/// </summary>
	public override Ptg ConvertPtgToNPtg(IWorkbook book, int row, int column)
	{
		FormulaToken token = RelativeAreaNPtg.FromAreaNIndex(this.GetTokenId());
		RelativeAreaNPtg nArea = (RelativeAreaNPtg)FormulaUtil.CreatePtgByToken(token);
		bool isWholeRows = this.SpansAllColumns(book);
		bool isWholeColumns = this.SpansAllRows(book);

		// Rows of a whole-column area and columns of a whole-row area are kept absolute even if
		// flagged relative, so the full span is preserved.
		int relFirstRow = (this.IsFirstRowRelative() && !isWholeColumns) ? this.FirstRow - row : this.FirstRow;
		short relFirstCol = (this.IsFirstColumnRelative() && !isWholeRows) ? (short)(this.FirstColumn - column) : (short)this.FirstColumn;
		int relLastRow = (this.IsLastRowRelative() && !isWholeColumns) ? this.LastRow - row : this.LastRow;
		short relLastCol = (this.IsLastColumnRelative() && !isWholeRows) ? (short)(this.LastColumn - column) : (short)this.LastColumn;

		nArea.SetFirstRow(relFirstRow);
		nArea.FirstColumnOffset = relFirstCol;
		nArea.SetLastRow(relLastRow);
		nArea.LastColumnOffset = relLastCol;
		nArea.SetFirstFlags(this.GetFirstFlags());
		nArea.SetLastFlags(this.GetLastFlags());
		return nArea;
	}

	#endregion

	/// <summary>
	/// Converts full-width or full-height areas between the 97-2003 and 2007 limits and changes
	/// this instance in place. Columns are tested before rows, so an area covering the whole sheet
	/// has only its last column adjusted.
	/// </summary>
	public AreaPtg ClampToLimits(bool toBiff8)
	{
		int maxRows2007;
		int maxColumns2007;
		int maxRows97;
		int maxColumns97;
		UtilityMethods.GetMaxRowColumnCount(out maxRows2007, out maxColumns2007, ExcelVersion.Version2007);
		UtilityMethods.GetMaxRowColumnCount(out maxRows97, out maxColumns97, ExcelVersion.Version97to2003);

		if (toBiff8)
		{
			if (FirstColumn == 0 && LastColumn == maxColumns2007 - 1)
			{
				SetLastColumn(maxColumns97 - 1);
				return this;
			}
			if (FirstRow == 0 && LastRow == maxRows2007 - 1)
			{
				SetLastRow(maxRows97 - 1);
				return this;
			}
			// An area that exceeds the 97-2003 limits and is not a full span is returned as the
			// result of CopyPtg in place of this area.
			if (FirstColumn > maxColumns97 || LastColumn > maxColumns97 ||
				FirstRow > maxRows97 || LastRow > maxRows97)
				return CopyPtg();
			return this;
		}

		// In the other direction, a span that ends exactly at the 97-2003 maximum is stretched to
		// the 2007 maximum.
		if (FirstColumn == 0 && LastColumn == maxColumns97 - 1)
		{
			SetLastColumn(maxColumns2007 - 1);
			return this;
		}
		if (FirstRow == 0 && LastRow == maxRows97 - 1)
		{
			SetLastRow(maxRows2007 - 1);
		}
		return this;
	}

	/// <summary>
	/// Builds a 3-D area with the same 1 to 3 index. If this area lies wholly inside sourceRect, it
	/// points at the destination sheet and is shifted by the offsets; otherwise it keeps its
	/// coordinates and points at the source sheet.
	/// </summary>
	private Ptg CreateSheetReference(AreaPtg area, int sourceSheetIndex, Rectangle sourceRect,
		int destSheetIndex, int rowOffset, int columnOffset)
	{
		int sheetIndex = sourceSheetIndex;
		bool isInside = ContainsArea(sourceRect);
		int firstRow = area.GetFirstRow();
		int firstColumn = area.GetFirstColumn();
		int lastRow = area.GetLastRow();
		int lastColumn = area.GetLastColumn();

		if (isInside)
		{
			sheetIndex = destSheetIndex;
			firstRow += rowOffset;
			firstColumn += columnOffset;
			lastRow += rowOffset;
			lastColumn += columnOffset;
		}

		FormulaToken token = Area3dPtg.GetTokenByIndex(this.GetTokenId());
		return FormulaUtil.CreatePtg(token, sheetIndex, firstRow, firstColumn, lastRow, lastColumn, firstFlags, lastFlags);
	}

	private bool ContainsArea(Rectangle range)
	{
		return RectangleContains(range, FirstRow, FirstColumn) &&
			RectangleContains(range, LastRow, LastColumn);
	}

	/// <summary>
	/// Shifts the whole area by the offsets. On the same sheet it changes this instance; on another
	/// sheet it returns a new 3-D area. The bounds test checks the last row and column against the
	/// maximum and the first column and last row against zero.
	/// </summary>
	private Ptg OffsetArea(int curSheetIndex, int destSheetIndex, int rowOffset, int columnOffset,
		ref bool changed, XlsWorkbook book)
	{
		if (LastRow + rowOffset < 0 || FirstColumn + columnOffset < 0 ||
			LastRow + rowOffset > book.MaxRowCount - 1 || LastColumn + columnOffset > book.MaxColumnCount - 1)
		{
			// When the move would leave the sheet, the token is rebuilt from the area's current
			// text, which is rendered through the book's FormulaUtil.
			return FormulaUtil.CreatePtg(GetFormulaToken(), ToString(book.FormulaUtil), book);
		}

		if (curSheetIndex != destSheetIndex)
		{
			changed = true;
			FormulaToken token = Area3dPtg.GetTokenByIndex(this.GetTokenId());
			return FormulaUtil.CreatePtg(token, destSheetIndex, FirstRow + rowOffset, FirstColumn + columnOffset,
				LastRow + rowOffset, LastColumn + columnOffset, firstFlags, lastFlags);
		}

		FirstRow += rowOffset;
		LastRow += rowOffset;
		FirstColumn += columnOffset;
		LastColumn += columnOffset;
		changed = true;
		return this;
	}

	/// <summary>
	/// Moves only the top-left corner. A result outside the sheet rebuilds the token from its text.
	/// A result that would cross the last corner leaves the area unchanged and does not set
	/// changed.
	/// </summary>
	private Ptg OffsetFirstCell(int curSheetIndex, int destSheetIndex, int rowOffset, int columnOffset,
		ref bool changed, IWorkbook book)
	{
		int firstRow = FirstRow + rowOffset;
		int firstColumn = FirstColumn + columnOffset;

		if (firstRow < 0 || firstColumn < 0 ||
			firstRow > book.MaxRowCount - 1 || firstColumn > book.MaxColumnCount - 1)
		{
			return FormulaUtil.CreatePtg(GetFormulaToken(), ToString());
		}

		if (firstRow > LastRow || firstColumn > LastColumn)
			return this;

		if (curSheetIndex != destSheetIndex)
		{
			changed = true;
			FormulaToken token = Area3dPtg.GetTokenByIndex(this.GetTokenId());
			return FormulaUtil.CreatePtg(token, destSheetIndex, firstRow, firstColumn,
				LastRow, LastColumn, firstFlags, lastFlags);
		}

		FirstRow = firstRow;
		FirstColumn = firstColumn;
		changed = true;
		return this;
	}

	/// <summary>
	/// Mirror of OffsetFirstCell for the bottom-right corner; a result that would move before the
	/// first corner leaves the area unchanged.
	/// </summary>
	private Ptg OffsetLastCell(int curSheetIndex, int destSheetIndex, int rowOffset, int columnOffset,
		ref bool changed, IWorkbook book)
	{
		int lastRow = LastRow + rowOffset;
		int lastColumn = LastColumn + columnOffset;

		if (lastRow < 0 || lastColumn < 0 ||
			lastRow > book.MaxRowCount - 1 || lastColumn > book.MaxColumnCount - 1)
		{
			return FormulaUtil.CreatePtg(GetFormulaToken(), ToString());
		}

		if (lastRow < FirstRow || lastColumn < FirstColumn)
			return this;

		if (curSheetIndex != destSheetIndex)
		{
			changed = true;
			FormulaToken token = Area3dPtg.GetTokenByIndex(this.GetTokenId());
			return FormulaUtil.CreatePtg(token, destSheetIndex, FirstRow, FirstColumn,
				lastRow, lastColumn, firstFlags, lastFlags);
		}

		LastRow = lastRow;
		LastColumn = lastColumn;
		changed = true;
		return this;
	}

	/// <summary>
	/// This and the three helpers below test whether both ends of one edge of the area lie inside
	/// the given rectangle.
	/// </summary>
	private bool ContainsFirstRow(Rectangle range)
	{
		return RectangleContains(range, FirstRow, FirstColumn) &&
			RectangleContains(range, FirstRow, LastColumn);
	}

	private bool ContainsLastRow(Rectangle range)
	{
		return RectangleContains(range, LastRow, FirstColumn) &&
			RectangleContains(range, LastRow, LastColumn);
	}

	private bool ContainsFirstColumn(Rectangle range)
	{
		return RectangleContains(range, FirstRow, FirstColumn) &&
			RectangleContains(range, LastRow, FirstColumn);
	}

	private bool ContainsLastColumn(Rectangle range)
	{
		return RectangleContains(range, FirstRow, LastColumn) &&
			RectangleContains(range, LastRow, LastColumn);
	}

	/// <summary>
	/// A move with zero offsets on the same sheet changes nothing.
	/// </summary>
	private Ptg MoveRange(int sourceSheetIndex, Rectangle sourceRect, int destSheetIndex, Rectangle destRect,
		ref bool changed, XlsWorkbook book)
	{
		int rowOffset = destRect.Top - sourceRect.Top;
		int columnOffset = destRect.Left - sourceRect.Left;

		if (rowOffset == 0 && columnOffset == 0 && sourceSheetIndex == destSheetIndex)
			return this;

		// When moving up, the first corner is tested against the source and the last against the
		// destination; when moving down or not at all, the rectangles swap roles.
		bool isFirstInside = rowOffset < 0
			? RectangleContains(sourceRect, FirstRow, FirstColumn)
			: RectangleContains(destRect, FirstRow, FirstColumn);
		bool isLastInside = rowOffset < 0
			? RectangleContains(destRect, LastRow, LastColumn)
			: RectangleContains(sourceRect, LastRow, LastColumn);

		// If neither corner is affected, an area spanning every row is left alone, and so is one
		// that contains neither the destination's top edge at its left column nor its bottom edge
		// at its right column.
		if (!isFirstInside && !isLastInside)
		{
			if (book.MaxRowCount - 1 == LastRow && FirstRow == 0)
				return this;

			Rectangle area = Rectangle.FromLTRB(FirstColumn, FirstRow, LastColumn, LastRow);
			bool containsTop = RectangleContains(area, destRect.Top, area.Left);
			bool containsBottom = RectangleContains(area, destRect.Bottom, area.Right);
			if (!containsTop && !containsBottom)
				return this;
		}

		// A pure row move or a pure column move on one sheet is handled edge by edge; any other
		// move shifts the whole area only when a corner was inside.
		if (columnOffset == 0 && sourceSheetIndex == destSheetIndex)
			return MoveRows(sourceSheetIndex, sourceRect, rowOffset, destRect, ref changed, book);

		if (rowOffset == 0 && sourceSheetIndex == destSheetIndex)
			return MoveColumns(sourceSheetIndex, sourceRect, columnOffset, destRect, ref changed, book);

		if (isFirstInside || isLastInside)
			return OffsetArea(sourceSheetIndex, destSheetIndex, rowOffset, columnOffset, ref changed, book);

		return this;
	}

	/// <summary>
	/// The first row counts as inside if it is at or below the source top. The last row counts as
	/// inside if its whole edge lies in the destination when moving up, or in the source when
	/// moving down.
	/// </summary>
	private Ptg MoveRows(int sheetIndex, Rectangle sourceRect, int rowOffset, Rectangle destRect,
		ref bool changed, XlsWorkbook book)
	{
		bool isFirstRowInside = FirstRow >= sourceRect.Y;
		bool isLastRowInside = rowOffset < 0 ? ContainsLastRow(destRect) : ContainsLastRow(sourceRect);
		Rectangle area = Rectangle.FromLTRB(FirstColumn, FirstRow, LastColumn, LastRow);

		if (isFirstRowInside && isLastRowInside)
			return OffsetArea(sheetIndex, sheetIndex, rowOffset, 0, ref changed, book);

		if (isFirstRowInside)
			return MoveFirstRow(sheetIndex, rowOffset, sourceRect, destRect, ref changed, book);

		if (isLastRowInside)
			return MoveLastRow(sheetIndex, rowOffset, sourceRect, destRect, ref changed, book);

		// With neither edge inside, only an area overlapping destRect is adjusted. If the source
		// starts below FirstRow, only the last row moves, and only when the source bottom is
		// within the area; otherwise both rows move.
		Rectangle intersection = Rectangle.Intersect(area, destRect);
		if (intersection.IsEmpty)
			return this;

		if (sourceRect.Top > FirstRow)
		{
			if (sourceRect.Bottom <= LastRow)
				SetLastRow(LastRow + rowOffset);
			return this;
		}

		SetFirstRow(FirstRow + rowOffset);
		SetLastRow(LastRow + rowOffset);
		return this;
	}

	/// <summary>
	/// Moving up shifts the first corner and then the last through the cell helpers. Their returned
	/// tokens are not used, so only their in-place changes on this instance take effect.
	/// </summary>
	private Ptg MoveFirstRow(int sheetIndex, int rowOffset, Rectangle sourceRect, Rectangle destRect,
		ref bool changed, IWorkbook book)
	{
		if (rowOffset < 0)
		{
			OffsetFirstCell(sheetIndex, sheetIndex, rowOffset, 0, ref changed, book);
			OffsetLastCell(sheetIndex, sheetIndex, rowOffset, 0, ref changed, book);
			return this;
		}

		// Moving down keeps the area's height; the shift is skipped if the new first row would
		// pass LastRow.
		if (FirstRow + rowOffset > LastRow)
			return this;

		SetFirstRow(FirstRow + rowOffset);
		SetLastRow(LastRow + rowOffset);
		return this;
	}

	/// <summary>
	/// Moving down extends the last corner through OffsetLastCell; moving up pulls LastRow back
	/// unless it would end above FirstRow.
	/// </summary>
	private Ptg MoveLastRow(int sheetIndex, int rowOffset, Rectangle sourceRect, Rectangle destRect,
		ref bool changed, IWorkbook book)
	{
		if (rowOffset > 0)
			return OffsetLastCell(sheetIndex, sheetIndex, rowOffset, 0, ref changed, book);

		if (LastRow + rowOffset < FirstRow)
			return this;

		SetLastRow((ushort)(LastRow + rowOffset));
		return this;
	}

	/// <summary>
	/// Same scheme as MoveRows, but both column edges are tested against sourceRect only.
	/// </summary>
	private Ptg MoveColumns(int sheetIndex, Rectangle sourceRect, int columnOffset, Rectangle destRect,
		ref bool changed, XlsWorkbook book)
	{
		bool isFirstColumnInside = ContainsFirstColumn(sourceRect);
		bool isLastColumnInside = ContainsLastColumn(sourceRect);

		if (isFirstColumnInside && isLastColumnInside)
			return OffsetArea(sheetIndex, sheetIndex, 0, columnOffset, ref changed, book);

		if (isFirstColumnInside)
			return MoveFirstColumn(sheetIndex, columnOffset, sourceRect, destRect, ref changed, book);

		if (isLastColumnInside)
			return MoveLastColumn(sheetIndex, columnOffset, sourceRect, destRect, ref changed, book);

		if (sourceRect.Left > FirstColumn)
		{
			if (sourceRect.Right <= LastColumn)
				SetLastColumn(LastColumn + columnOffset);
			return this;
		}

		SetFirstColumn(FirstColumn + columnOffset);
		SetLastColumn(LastColumn + columnOffset);
		return this;
	}

	/// <summary>
	/// Moving left goes through OffsetFirstCell. Moving right shifts the first column by the offset
	/// only when the destination starts past the source's right edge; otherwise it puts it just
	/// after that edge. For example, a source Right of 4 with destination Left 3 sets the first
	/// column to 5.
	/// </summary>
	private Ptg MoveFirstColumn(int sheetIndex, int columnOffset, Rectangle sourceRect, Rectangle destRect,
		ref bool changed, IWorkbook book)
	{
		if (columnOffset < 0)
			return OffsetFirstCell(sheetIndex, sheetIndex, 0, columnOffset, ref changed, book);

		if (FirstColumn + columnOffset > LastColumn)
			return this;

		if (destRect.Left > sourceRect.Right)
			SetFirstColumn((byte)(FirstColumn + columnOffset));
		else
			SetFirstColumn((byte)(sourceRect.Right + 1));
		return this;
	}

	/// <summary>
	/// Moving right goes through OffsetLastCell. Moving left shifts the last column when the
	/// destination's right edge lies past the source's left edge; otherwise it sets the last column
	/// to sourceRect.Left + 1.
	/// </summary>
	private Ptg MoveLastColumn(int sheetIndex, int columnOffset, Rectangle sourceRect, Rectangle destRect,
		ref bool changed, IWorkbook book)
	{
		if (columnOffset > 0)
			return OffsetLastCell(sheetIndex, sheetIndex, 0, columnOffset, ref changed, book);

		if (LastColumn + columnOffset < FirstColumn)
			return this;

		if (destRect.Right > sourceRect.Left)
			SetLastColumn((byte)(LastColumn + columnOffset));
		else
			SetLastColumn((byte)(sourceRect.Left + 1));
		return this;
	}

	/// <summary>
	/// Reversed columns are swapped in place before the lookup; rows are not reordered. The sheet
	/// indexer receives 1-based row and column bounds.
	/// </summary>
	public IXLSRange GetCells(IWorkbook book, IWorksheet sheet)
	{
		if (sheet == null)
			throw new ArgumentNullException("sheet");

		if (FirstColumn > LastColumn)
		{
			int tmp = LastColumn;
			SetLastColumn(FirstColumn);
			SetFirstColumn(tmp);
		}
		return sheet[FirstRow + 1, FirstColumn + 1, LastRow + 1, LastColumn + 1];
	}

	/// <summary>
	/// X and Left hold the first column and Y and Top the first row; Right and Bottom equal
	/// LastColumn and LastRow.
	/// </summary>
	public Rectangle GetRange()
	{
		return Rectangle.FromLTRB(FirstColumn, FirstRow, LastColumn, LastRow);
	}

	/// <summary>
	/// Inverse of GetRange, applied to the object returned by Clone, which is then returned.
	/// </summary>
	public Ptg SetRange(Rectangle range)
	{
		AreaPtg newObj = (AreaPtg)this.Clone();
		newObj.SetFirstColumn(range.Left);
		newObj.SetLastColumn(range.Right);
		newObj.SetFirstRow(range.Top);
		newObj.SetLastRow(range.Bottom);
		return newObj;
	}

	/// <summary>
	/// Builds a token through FormulaUtil.CreatePtg from this area and its GetFormulaToken code.
	/// </summary>
	public virtual Ptg GetWrappedToken()
	{
		FormulaToken token = GetFormulaToken();
		return FormulaUtil.CreatePtg(token, this);
	}

	/// <summary>
	/// Keeps coordinates and flags, and gives the result a 3-D area code.
	/// </summary>
	public Ptg ConvertToArea3d(int sheetIndex)
	{
		Ptg result = new Area3dPtg(sheetIndex, FirstRow, FirstColumn, LastRow, LastColumn, GetFirstFlags(), GetLastFlags());

		// An existing 3-D area code is copied as it is; any other code is mapped through its 1 to
		// 3 index, so a code outside both sets throws from GetAreaIndex.
		if (TokenCode == FormulaToken.tArea3d1 || TokenCode == FormulaToken.tArea3d2 ||
			TokenCode == FormulaToken.tArea3d3)
		{
			result.TokenCode = TokenCode;
		}
		else
		{
			int index = GetAreaIndex(TokenCode);
			result.TokenCode = Area3dPtg.GetTokenByIndex(index);
		}

		return result;
	}

	#endregion
}
