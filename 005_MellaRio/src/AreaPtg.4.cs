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
/// Represents a reference to a rectangular cell area.
/// </summary>
[FormulaTokenAttribute(FormulaToken.tArea1)]
[FormulaTokenAttribute(FormulaToken.tArea3)]
[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tArea2)]
internal class AreaPtg : Ptg, IRectangleApplicable, IReference3DConvertible
{
	private int _firstRow1;
	private int _lastRow2;
	private int _firstColumn1;
	protected byte firstFlags;
	private int _lastColumn2;
	protected byte lastFlags;

	/// <summary>
	/// Initializes a new instance of the <see cref="AreaPtg"/> class.
	/// </summary>
	public AreaPtg()
		:base()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="AreaPtg"/> class from a range address.
	/// </summary>
	public AreaPtg(string sAddress,IWorkbook book)
		:base()
	{
		Match rangeMatch = FormulaUtil.CellRangeRegex.Match(sAddress);

		string firstColumn = rangeMatch.Groups["first_column"].Value;
		string firstRow = rangeMatch.Groups["first_row"].Value;
		string lastColumn = rangeMatch.Groups["last_column"].Value;
		string lastRow = rangeMatch.Groups["last_row"].Value;

		if (!rangeMatch.Success)
		{
			throw new ArgumentException();
		}
		Init(0, 0 , firstRow , firstColumn , lastRow , lastColumn , false, book );
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="AreaPtg"/> class.
	/// </summary>
	/// <param name="dataProvider">The data provider.</param>
	/// <param name="offset">The offset.</param>
	/// <param name="version">The version.</param>
	public AreaPtg(DataProvider dataProvider, int offset, ExcelVersion version)
		: base(dataProvider, offset, version) { }

	/// <summary>
	/// Initializes a new instance of the <see cref="AreaPtg"/> class.
	/// </summary>
	/// <param name="doublePtg">The PTG to copy.</param>
	public AreaPtg(AreaPtg doublePtg)
	{
		_firstRow1 = doublePtg._firstRow1;
		_lastRow2 = doublePtg._lastRow2;
		_firstColumn1 = doublePtg._firstColumn1;
		firstFlags = doublePtg.firstFlags;
		_lastColumn2 = doublePtg._lastColumn2;
		lastFlags = doublePtg.lastFlags;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="AreaPtg"/> class.
	/// </summary>
	/// <param name="firstRow">The first row.</param>
	/// <param name="firstCol">The first col.</param>
	/// <param name="lastRow">The last row.</param>
	/// <param name="lastCol">The last col.</param>
	/// <param name="firstOptions">The options of the first cell.</param>
	/// <param name="lastOptions">The options of the last cell.</param>
	public AreaPtg(int firstRow, int firstCol, int lastRow, int lastCol, byte firstOptions, byte lastOptions)
	{
		_firstRow1 = firstRow;
		_lastRow2 = lastRow;
		_firstColumn1 = firstCol;
		_lastColumn2 = lastCol;
		firstFlags = firstOptions;
		lastFlags = lastOptions;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="AreaPtg"/> class.
	/// </summary>
	/// <param name="row">The row of the cell holding the formula.</param>
	/// <param name="column">The column of the cell holding the formula.</param>
	/// <param name="firstRow">The first row text.</param>
	/// <param name="firstCol">The first column text.</param>
	/// <param name="lastRow">The last row text.</param>
	/// <param name="lastCol">The last column text.</param>
	/// <param name="isR1C1">if set to <c>true</c> the texts are in R1C1 notation.</param>
	/// <param name="book">The workbook.</param>
	public AreaPtg(int row, int column,
			string firstRow, string firstCol, string lastRow, string lastCol,
			bool isR1C1, IWorkbook book)
	{
		Init(row, column,
			firstRow, firstCol, lastRow, lastCol,
			isR1C1, book);
	}

	#region Properties

	/// <summary>
	/// Gets or sets the first row of the range.
	/// </summary>
	/// <value>The first row.</value>
	public int FirstRow
	{
		get { return _firstRow1; }
		set { _firstRow1 = value; }
	}

	/// <summary>
	/// Gets or sets a value indicating whether the first row is considered in a relative manner.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if row is relative; otherwise, <c>false</c>.
	/// </value>
	public bool FirstRowRelative
	{
		get { return Ptg3D.GetFlag(firstFlags, 0x80); }
		set { firstFlags = Ptg3D.SetFlag(firstFlags, 0x80, value); }
	}

	/// <summary>
	/// Gets or sets a value indicating whether the first column is considered in a relative manner.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if column is relative; otherwise, <c>false</c>.
	/// </value>
	public bool FirstColumnRelative
	{
		get { return Ptg3D.GetFlag(firstFlags, 0x40); }
		set { firstFlags = Ptg3D.SetFlag(firstFlags, 0x40, value); }
	}

	/// <summary>
	/// Gets or sets the first column of the range.
	/// </summary>
	/// <value>The first col.</value>
	public int FirstCol
	{
		get { return _firstColumn1; }
		set { _firstColumn1 = value; }
	}

	/// <summary>
	/// Gets or sets the last row of the range.
	/// </summary>
	/// <value>The last row.</value>
	public int LastRow
	{
		get { return _lastRow2; }
		set { _lastRow2 = value; }
	}

	/// <summary>
	/// Gets or sets a value indicating whether the last row is considered in a relative manner.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if row is relative; otherwise, <c>false</c>.
	/// </value>
	public bool LastRowRelative
	{
		get { return Ptg3D.GetFlag(lastFlags, 0x80); }
		set { lastFlags = Ptg3D.SetFlag(lastFlags, 0x80, value); }
	}

	/// <summary>
	/// Gets or sets a value indicating whether the last column is considered in a relative manner.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if column is relative; otherwise, <c>false</c>.
	/// </value>
	public bool LastColumnRelative
	{
		get { return Ptg3D.GetFlag(lastFlags, 0x40); }
		set { lastFlags = Ptg3D.SetFlag(lastFlags, 0x40, value); }
	}

	/// <summary>
	/// Gets or sets the last column of the range.
	/// </summary>
	/// <value>The last col.</value>
	public int LastCol
	{
		get { return _lastColumn2; }
		set { _lastColumn2 = value; }
	}

	/// <summary>
	/// Gets or sets the options byte of the first cell.
	/// </summary>
	protected byte FirstFlags
	{
		get { return firstFlags; }
		set { firstFlags = value; }
	}

	/// <summary>
	/// Gets or sets the options byte of the last cell.
	/// </summary>
	protected byte LastFlags
	{
		get { return lastFlags; }
		set { lastFlags = value; }
	}

	#endregion

	#region Methods

	/// <summary>
	/// Fills the area from its address parts.
	/// </summary>
	protected void Init(int row, int column,
		string firstRow, string firstCol, string lastRow, string lastCol,
		bool isR1C1, IWorkbook book)
	{
		bool isRelative;

		int iColumn1 = Ptg3D.ParseColumn(column, firstCol, isR1C1, out isRelative);
		FirstColumnRelative = isRelative;

		int iRow1 = Ptg3D.ParseRow(row, firstRow, isR1C1, out isRelative);
		FirstRowRelative = isRelative;

		int iColumn2 = Ptg3D.ParseColumn(column, lastCol, isR1C1, out isRelative);
		LastColumnRelative = isRelative;

		int iRow2 = Ptg3D.ParseRow(row, lastRow, isR1C1, out isRelative);
		LastRowRelative = isRelative;

		if (iRow1 == -1 && iRow2 == -1)
		{
			iRow1 = 0;
			iRow2 = book.MaxRowCount - 1;
		}
		else if (iColumn1 == -1 && iColumn2 == -1)
		{
			iColumn1 = 0;
			iColumn2 = book.MaxColumnCount - 1;
		}

		_firstRow1 = iRow1;
		_lastRow2 = iRow2;
		_firstColumn1 = iColumn1;
		_lastColumn2 = iColumn2;
	}

	/// <summary>
	/// Gets the index of the token code of this area.
	/// </summary>
	public virtual int GetTokenIndex()
	{
		return TokenToIndex(TokenCode);
	}

	/// <summary>
	/// Gets the token used when the area becomes invalid.
	/// </summary>
	public virtual FormulaToken GetErrorToken()
	{
		int index = GetTokenIndex();
		return AreaCopyPtg.IndexToToken(index);
	}

	/// <summary>
	/// Indicates whether the area is one single row spanning all columns.
	/// </summary>
	protected bool IsSingleWholeRow(IWorkbook book)
	{
		if (FirstRow == LastRow)
		{
			return IsWholeRows(book);
		}
		return false;
	}

	/// <summary>
	/// Indicates whether the area spans all columns.
	/// </summary>
	protected bool IsWholeRows(IWorkbook book)
	{
		if (book == null)
			return false;
		if (FirstRowRelative != LastRowRelative)
			return false;
		if (FirstCol != 0)
			return false;
		return LastCol == book.MaxColumnCount - 1;
	}

	/// <summary>
	/// Indicates whether the area spans all rows.
	/// </summary>
	protected bool IsWholeColumns(IWorkbook book)
	{
		if (book == null)
			return false;
		if (FirstColumnRelative != LastColumnRelative)
			return false;
		if (FirstRow != 0)
			return false;
		return LastRow == book.MaxRowCount - 1;
	}

	/// <summary>
	/// Indicates whether the area is one single column spanning all rows.
	/// </summary>
	protected bool IsSingleWholeColumn(IWorkbook book)
	{
		if (FirstCol == LastCol)
		{
			return IsWholeColumns(book);
		}
		return false;
	}

	/// <summary>
	/// Creates the invalid form of this area.
	/// </summary>
	/// <returns></returns>
	public virtual AreaPtg CreateErrorCopy()
	{
		return new AreaCopyPtg(this);
	}

	#endregion

	#region Ptg members

	/// <summary>
	/// Infills the PTG.
	/// </summary>
	/// <param name="provider">The provider.</param>
	/// <param name="iOffset">The offset.</param>
	/// <param name="version">The version.</param>
	public override void InfillPTG(DataProvider provider, ref int iOffset, ExcelVersion version)
	{
		if (version == ExcelVersion.Version97to2003)
		{
			_firstRow1 = provider.ReadUInt16(iOffset);
			iOffset += 2;
			_lastRow2 = provider.ReadUInt16(iOffset);
			iOffset += 2;
			_firstColumn1 = provider.ReadByte(iOffset++);
			firstFlags = provider.ReadByte(iOffset++);
			_lastColumn2 = provider.ReadByte(iOffset++);
			lastFlags = provider.ReadByte(iOffset++);
		}
		else if (version == ExcelVersion.Version2007 || version == ExcelVersion.Version2010 || version == ExcelVersion.Version2013)
		{
			_firstRow1 = provider.ReadInt32(iOffset);
			iOffset += 4;
			_lastRow2 = provider.ReadInt32(iOffset);
			iOffset += 4;
			_firstColumn1 = provider.ReadInt32(iOffset);
			iOffset += 4;
			firstFlags = provider.ReadByte(iOffset++);
			_lastColumn2 = provider.ReadInt32(iOffset);
			iOffset += 4;
			lastFlags = provider.ReadByte(iOffset++);
		}
		else
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Converts a token index to the formula token.
	/// </summary>
	public static FormulaToken IndexToToken(int index)
	{
		switch (index)
		{
			case 1:
				return FormulaToken.tArea1;
			case 2:
				return FormulaToken.tArea2;
			case 3:
				return FormulaToken.tArea3;
			default:
				throw new ArgumentOutOfRangeException("FormulaToken");
		}
	}

	/// <summary>
	/// Converts a formula token to the token index.
	/// </summary>
	public static int TokenToIndex(FormulaToken token)
	{
		switch (token)
		{
			case FormulaToken.tArea1:
				return 1;
			case FormulaToken.tArea2:
				return 2;
			case FormulaToken.tArea3:
				return 3;
			default:
				throw new ArgumentOutOfRangeException("FormulaToken");
		}
	}

	/// <summary>
	/// Gets the size of this Expression.
	/// </summary>
	/// <returns></returns>
	public override int GetSize(ExcelVersion version)
	{
		switch (version)
		{
			case ExcelVersion.Version97to2003:
				return 9;
			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
				return 19;
			default:
				throw new ArgumentOutOfRangeException("version");
		}
	}

	/// <summary>
	/// To the string.
	/// </summary>
	/// <param name="converter">The converter.</param>
	/// <param name="row">The row.</param>
	/// <param name="column">The column.</param>
	/// <param name="isR1C1">if set to <c>true</c> the R1C1 notation is used.</param>
	/// <param name="nfi">The NFI.</param>
	/// <param name="isLink">if set to <c>true</c> [is link].</param>
	/// <returns></returns>
	public override string ToString(FormulaUtil converter, int row, int column, bool isR1C1, NumberFormatInfo nfi, bool isLink)
	{
		XlsWorkbook book = converter == null ? null : (XlsWorkbook)converter.ParentWorkbook;
		bool isWholeRows = IsWholeRows(book);
		bool isWholeColumns = IsWholeColumns(book);

		if (isWholeRows && isR1C1)
		{
			return Ptg3D.GetR1C1Part(row, "R", FirstRow, FirstRowRelative) + ":" + Ptg3D.GetR1C1Part(row, "R", LastRow, FirstRowRelative);
		}
		if (isWholeColumns && isR1C1)
		{
			return Ptg3D.GetR1C1Part(column, "C", FirstCol, FirstColumnRelative) + ":" + Ptg3D.GetR1C1Part(column, "C", LastCol, FirstColumnRelative);
		}
		if (isWholeRows)
		{
			return (FirstRow + 1).ToString() + ":" + (LastRow + 1).ToString();
		}
		if (isWholeColumns)
		{
			return CellAddressHelper.GetColumnName(FirstCol + 1) + ":" + CellAddressHelper.GetColumnName(LastCol + 1);
		}
		return Ptg3D.GetCellName(row, column, FirstRow, FirstCol, FirstRowRelative, FirstColumnRelative, isR1C1) + ":" + Ptg3D.GetCellName(row, column, LastRow, LastCol, LastRowRelative, LastColumnRelative, isR1C1);
	}

	/// <summary>
	/// To the array of bytes.
	/// </summary>
	/// <param name="book">The version.</param>
	/// <returns></returns>
	public override byte[] ToByteArray(ExcelVersion book)
	{
		byte[] pData = base.ToByteArray(book);
		int iOffset = 1;

		switch (book)
		{
			case ExcelVersion.Version97to2003:
				if (_firstRow1 > 65535 || _lastRow2 > 65535 || _firstColumn1 > 255 || _lastColumn2 > 255)
				{
					pData[0] = (byte)GetErrorToken();
				}
				BitConverter.GetBytes((ushort)_firstRow1).CopyTo(pData, iOffset);
				iOffset += 2;
				BitConverter.GetBytes((ushort)_lastRow2).CopyTo(pData, iOffset);
				iOffset += 2;
				pData[iOffset++] = (byte)_firstColumn1;
				pData[iOffset++] = firstFlags;
				pData[iOffset++] = (byte)_lastColumn2;
				break;

			case ExcelVersion.Version2007:
			case ExcelVersion.Version2010:
			case ExcelVersion.Version2013:
				BitConverter.GetBytes(_firstRow1).CopyTo(pData, iOffset);
				iOffset += 4;
				BitConverter.GetBytes(_lastRow2).CopyTo(pData, iOffset);
				iOffset += 4;
				BitConverter.GetBytes(_firstColumn1).CopyTo(pData, iOffset);
				iOffset += 4;
				pData[iOffset++] = firstFlags;
				BitConverter.GetBytes(_lastColumn2).CopyTo(pData, iOffset);
				iOffset += 4;
				break;
		}
		pData[iOffset] = lastFlags;
		return pData;
	}

	/// <summary>
	/// Offsets the relative parts of the area.
	/// </summary>
	/// <param name="rowOffset">Number to add to the relative rows.</param>
	/// <param name="columnOffset">Number to add to the relative columns.</param>
	/// <param name="book">The workbook.</param>
	/// <returns>
	/// New value of Ptg.
	/// </returns>
	public override Ptg Offset(int rowOffset, int columnOffset, XlsWorkbook book)
	{
		AreaPtg result = (AreaPtg)base.Offset(rowOffset, columnOffset, book);

		int firstRow = FirstRowRelative ? FirstRow + rowOffset : FirstRow;
		int firstColumn = FirstColumnRelative ? FirstCol + columnOffset : FirstCol;
		int lastRow = LastRowRelative ? LastRow + rowOffset : LastRow;
		int lastColumn = LastColumnRelative ? LastCol + columnOffset : LastCol;

		if (firstRow < 0 || firstRow > book.MaxRowCount - 1 ||
			firstColumn < 0 || firstColumn > book.MaxColumnCount - 1 ||
			lastRow < 0 || lastRow > book.MaxRowCount - 1 ||
			lastColumn < 0 || lastColumn > book.MaxColumnCount - 1)
		{
			FormulaToken token = GetErrorToken();
			return FormulaUtil.CreatePtg(token, new object[] { this });
		}

		result.FirstRow = firstRow;
		result.FirstCol = firstColumn;
		result.LastRow = lastRow;
		result.LastCol = lastColumn;
		return result;
	}

	/// <summary>
	/// Offsets the Ptg after a block of cells was moved.
	/// </summary>
	/// <param name="currentSheetIndex">Index of the sheet holding the formula.</param>
	/// <param name="tokenRow">Row of the cell holding the formula.</param>
	/// <param name="tokenColumn">Column of the cell holding the formula.</param>
	/// <param name="sourceSheetIndex">Index of the source sheet.</param>
	/// <param name="sourceRect">The moved block.</param>
	/// <param name="destSheetIndex">Index of the destination sheet.</param>
	/// <param name="destRect">The destination block.</param>
	/// <param name="changed">Set to <c>true</c> when the Ptg was changed.</param>
	/// <param name="book">The workbook.</param>
	/// <returns>
	/// New value of Ptg.
	/// </returns>
	public override Ptg Offset(int currentSheetIndex, int tokenRow, int tokenColumn, int sourceSheetIndex, Rectangle sourceRect, int destSheetIndex, Rectangle destRect, out bool changed, XlsWorkbook book)
	{
		AreaPtg result = (AreaPtg)base.Offset(currentSheetIndex, tokenRow, tokenColumn, sourceSheetIndex, sourceRect, destSheetIndex, destRect, out changed, book);

		if (currentSheetIndex == sourceSheetIndex)
		{
			return OffsetMovedArea(sourceSheetIndex, sourceRect, destSheetIndex, destRect, ref changed, book);
		}

		if (currentSheetIndex == destSheetIndex && sourceSheetIndex != destSheetIndex &&
			RectangleContains(destRect, tokenRow, tokenColumn))
		{
			int rowOffset = destRect.Top - sourceRect.Top;
			int columnOffset = destRect.Left - sourceRect.Left;
			changed = true;
			return result.CreateReference3D(result, sourceSheetIndex, sourceRect, destSheetIndex, rowOffset, columnOffset);
		}
		return result;
	}

	/// <summary>
	/// Converts to NPTG from any PTG.<br />
	/// When the PTG can't convert to an NPTG, it will return itself.
	/// </summary>
	/// <param name="creator">The workbook.</param>
	/// <param name="row">The row.</param>
	/// <param name="column">The column.</param>
	/// <returns></returns>
	public override Ptg ConvertPtgToNPtg(IWorkbook creator, int row, int column)
	{
		FormulaToken token = AreaNPtg.IndexToToken(GetTokenIndex());
		AreaNPtg ptg = (AreaNPtg)FormulaUtil.GetPtg(token);

		bool isWholeRows = IsWholeRows(creator);
		bool isWholeColumns = IsWholeColumns(creator);

		int firstRow = (FirstRowRelative && !isWholeColumns) ? FirstRow - row : FirstRow;
		short firstColumn = (FirstColumnRelative && !isWholeRows) ? (short)(FirstCol - column) : (short)FirstCol;
		int lastRow = (LastRowRelative && !isWholeColumns) ? LastRow - row : LastRow;
		short lastColumn = (LastColumnRelative && !isWholeRows) ? (short)(LastCol - column) : (short)LastCol;

		ptg.FirstRow = firstRow;
		ptg.FirstCol = firstColumn;
		ptg.LastRow = lastRow;
		ptg.LastCol = lastColumn;
		ptg.FirstFlags = FirstFlags;
		ptg.LastFlags = LastFlags;

		return ptg;
	}

	/// <summary>
	/// Adapts references to whole rows or columns to the limits of the target version.
	/// </summary>
	/// <param name="toExcel97">if set to <c>true</c> the area is converted to the 97-2003 limits; otherwise to the 2007 limits.</param>
	/// <returns>This area, or its invalid form when it does not fit into the 97-2003 limits.</returns>
	public AreaPtg ConvertFullReferences(bool toExcel97)
	{
		int maxRow2007, maxColumn2007;
		int maxRow97, maxColumn97;
		UtilityMethods.GetMaxRowColumn(out maxRow2007, out maxColumn2007, ExcelVersion.Version2007);
		UtilityMethods.GetMaxRowColumn(out maxRow97, out maxColumn97, ExcelVersion.Version97to2003);

		if (toExcel97)
		{
			if (FirstCol == 0 && LastCol == maxColumn2007 - 1)
			{
				LastCol = maxColumn97 - 1;
				return this;
			}
			if (FirstRow == 0 && LastRow == maxRow2007 - 1)
			{
				LastRow = maxRow97 - 1;
				return this;
			}
			if (FirstCol > maxColumn97 || LastCol > maxColumn97 || FirstRow > maxRow97 || LastRow > maxRow97)
			{
				return CreateErrorCopy();
			}
			return this;
		}

		if (FirstCol == 0 && LastCol == maxColumn97 - 1)
		{
			LastCol = maxColumn2007 - 1;
			return this;
		}
		if (FirstRow == 0 && LastRow == maxRow97 - 1)
		{
			LastRow = maxRow2007 - 1;
		}
		return this;
	}

	#endregion

	#region Moving

	private Ptg CreateReference3D(AreaPtg source, int sheetIndex, Rectangle sourceRect, int destSheetIndex, int rowOffset, int columnOffset)
	{
		int sheet = sheetIndex;
		bool isInside = IsContainedIn(sourceRect);
		int firstRow = source.FirstRow;
		int firstColumn = source.FirstCol;
		int lastRow = source.LastRow;
		int lastColumn = source.LastCol;

		if (isInside)
		{
			sheet = destSheetIndex;
			firstRow += rowOffset;
			firstColumn += columnOffset;
			lastRow += rowOffset;
			lastColumn += columnOffset;
		}

		FormulaToken token = NameTokenPtg.IndexToToken(GetTokenIndex());
		return FormulaUtil.CreatePtg(token, new object[] { sheet, firstRow, firstColumn, lastRow, lastColumn, firstFlags, lastFlags });
	}

	private bool IsContainedIn(Rectangle rect)
	{
		if (RectangleContains(rect, FirstRow, FirstCol))
		{
			return RectangleContains(rect, LastRow, LastCol);
		}
		return false;
	}

	private Ptg OffsetRange(int sourceSheetIndex, int destSheetIndex, int rowOffset, int columnOffset, ref bool changed, XlsWorkbook book)
	{
		if (_lastRow2 + rowOffset < 0 ||
			_firstColumn1 + columnOffset < 0 ||
			_lastRow2 + rowOffset > book.MaxRowCount - 1 ||
			_lastColumn2 + columnOffset > book.MaxColumnCount - 1)
		{
			FormulaToken errorToken = GetErrorToken();
			return FormulaUtil.CreatePtg(errorToken, ToString(book.FormulaUtil), book);
		}

		if (sourceSheetIndex != destSheetIndex)
		{
			changed = true;
			FormulaToken token = NameTokenPtg.IndexToToken(GetTokenIndex());
			return FormulaUtil.CreatePtg(token, new object[] { destSheetIndex, _firstRow1 + rowOffset, _firstColumn1 + columnOffset, _lastRow2 + rowOffset, _lastColumn2 + columnOffset, firstFlags, lastFlags });
		}

		_firstRow1 += rowOffset;
		_lastRow2 += rowOffset;
		_firstColumn1 += columnOffset;
		_lastColumn2 += columnOffset;
		changed = true;
		return this;
	}

	private Ptg OffsetFirstCell(int sourceSheetIndex, int destSheetIndex, int rowOffset, int columnOffset, ref bool changed, IWorkbook book)
	{
		int row = _firstRow1 + rowOffset;
		int column = _firstColumn1 + columnOffset;

		if (row < 0 || column < 0 || row > book.MaxRowCount - 1 || column > book.MaxColumnCount - 1)
		{
			FormulaToken errorToken = GetErrorToken();
			return FormulaUtil.CreatePtg(errorToken, ToString());
		}

		if (row > _lastRow2 || column > _lastColumn2)
			return this;

		if (sourceSheetIndex != destSheetIndex)
		{
			changed = true;
			FormulaToken token = NameTokenPtg.IndexToToken(GetTokenIndex());
			return FormulaUtil.CreatePtg(token, new object[] { destSheetIndex, row, column, _lastRow2, _lastColumn2, firstFlags, lastFlags });
		}

		_firstRow1 = row;
		_firstColumn1 = column;
		changed = true;
		return this;
	}

	private Ptg OffsetLastCell(int sourceSheetIndex, int destSheetIndex, int rowOffset, int columnOffset, ref bool changed, IWorkbook book)
	{
		int row = _lastRow2 + rowOffset;
		int column = _lastColumn2 + columnOffset;

		if (row < 0 || column < 0 || row > book.MaxRowCount - 1 || column > book.MaxColumnCount - 1)
		{
			FormulaToken errorToken = GetErrorToken();
			return FormulaUtil.CreatePtg(errorToken, ToString());
		}

		if (row < _firstRow1 || column < _firstColumn1)
			return this;

		if (sourceSheetIndex != destSheetIndex)
		{
			changed = true;
			FormulaToken token = NameTokenPtg.IndexToToken(GetTokenIndex());
			return FormulaUtil.CreatePtg(token, new object[] { destSheetIndex, _firstRow1, _firstColumn1, row, column, firstFlags, lastFlags });
		}

		_lastRow2 = row;
		_lastColumn2 = column;
		changed = true;
		return this;
	}

	private bool IsLastRowIn(Rectangle rect)
	{
		if (RectangleContains(rect, LastRow, FirstCol))
		{
			return RectangleContains(rect, LastRow, LastCol);
		}
		return false;
	}

	private bool IsFirstColumnIn(Rectangle rect)
	{
		if (RectangleContains(rect, FirstRow, FirstCol))
		{
			return RectangleContains(rect, LastRow, FirstCol);
		}
		return false;
	}

	private bool IsLastColumnIn(Rectangle rect)
	{
		if (RectangleContains(rect, FirstRow, LastCol))
		{
			return RectangleContains(rect, LastRow, LastCol);
		}
		return false;
	}

	private Ptg OffsetMovedArea(int sourceSheetIndex, Rectangle sourceRect, int destSheetIndex, Rectangle destRect, ref bool changed, XlsWorkbook book)
	{
		int rowOffset = destRect.Top - sourceRect.Top;
		int columnOffset = destRect.Left - sourceRect.Left;

		if (rowOffset == 0 && columnOffset == 0 && sourceSheetIndex == destSheetIndex)
			return this;

		bool firstInside = rowOffset < 0
			? RectangleContains(sourceRect, FirstRow, FirstCol)
			: RectangleContains(destRect, FirstRow, FirstCol);
		bool lastInside = rowOffset < 0
			? RectangleContains(destRect, LastRow, LastCol)
			: RectangleContains(sourceRect, LastRow, LastCol);

		if (!firstInside && !lastInside)
		{
			if (book.MaxRowCount - 1 == LastRow && FirstRow == 0)
				return this;

			Rectangle bounds = Rectangle.FromLTRB(FirstCol, FirstRow, LastCol, LastRow);
			bool topInside = RectangleContains(bounds, destRect.Top, bounds.Left);
			bool bottomInside = RectangleContains(bounds, destRect.Bottom, bounds.Right);
			if (!topInside || !bottomInside)
				return this;
		}

		if (columnOffset == 0 && sourceSheetIndex == destSheetIndex)
			return MoveRows(sourceSheetIndex, sourceRect, rowOffset, destRect, ref changed, book);

		if (rowOffset == 0 && sourceSheetIndex == destSheetIndex)
			return MoveColumns(sourceSheetIndex, sourceRect, columnOffset, destRect, ref changed, book);

		if (firstInside || lastInside)
			return OffsetRange(sourceSheetIndex, destSheetIndex, rowOffset, columnOffset, ref changed, book);

		return this;
	}

	private Ptg MoveRows(int sheetIndex, Rectangle sourceRect, int rowOffset, Rectangle destRect, ref bool changed, XlsWorkbook book)
	{
		bool firstRowInside = FirstRow >= sourceRect.Y;
		bool lastRowInside = rowOffset < 0 ? IsLastRowIn(destRect) : IsLastRowIn(sourceRect);
		Rectangle bounds = Rectangle.FromLTRB(FirstCol, FirstRow, LastCol, LastRow);

		if (firstRowInside && lastRowInside)
			return OffsetRange(sheetIndex, sheetIndex, rowOffset, 0, ref changed, book);

		if (firstRowInside)
			return MoveFirstRow(sheetIndex, rowOffset, sourceRect, destRect, ref changed, book);

		if (lastRowInside)
			return MoveLastRow(sheetIndex, rowOffset, sourceRect, destRect, ref changed, book);

		Rectangle intersection = Rectangle.Intersect(bounds, destRect);
		if (intersection.IsEmpty || LastRow == destRect.Bottom || FirstRow == destRect.Top)
			return this;

		if (rowOffset >= 0)
			FirstRow = (ushort)(destRect.Bottom + 1);
		else
			LastRow = (ushort)(destRect.Top - 1);
		return this;
	}

	private Ptg MoveFirstRow(int sheetIndex, int rowOffset, Rectangle sourceRect, Rectangle destRect, ref bool changed, IWorkbook book)
	{
		if (rowOffset < 0)
			return OffsetFirstCell(sheetIndex, sheetIndex, rowOffset, 0, ref changed, book);

		if (FirstRow + rowOffset > LastRow)
			return this;

		if (destRect.Top > sourceRect.Bottom)
			FirstRow = (ushort)(FirstRow + rowOffset);
		else
			FirstRow = (ushort)(sourceRect.Top + rowOffset);
		return this;
	}

	private Ptg MoveLastRow(int sheetIndex, int rowOffset, Rectangle sourceRect, Rectangle destRect, ref bool changed, IWorkbook book)
	{
		if (rowOffset > 0)
			return OffsetLastCell(sheetIndex, sheetIndex, rowOffset, 0, ref changed, book);

		if (LastRow + rowOffset < FirstRow)
			return this;

		LastRow = (ushort)(LastRow + rowOffset);
		return this;
	}

	private Ptg MoveColumns(int sheetIndex, Rectangle sourceRect, int columnOffset, Rectangle destRect, ref bool changed, XlsWorkbook book)
	{
		bool firstColumnInside = IsFirstColumnIn(sourceRect);
		bool lastColumnInside = IsLastColumnIn(sourceRect);

		if (firstColumnInside && lastColumnInside)
			return OffsetRange(sheetIndex, sheetIndex, 0, columnOffset, ref changed, book);

		if (firstColumnInside)
			return MoveFirstColumn(sheetIndex, columnOffset, sourceRect, destRect, ref changed, book);

		if (lastColumnInside)
			return MoveLastColumn(sheetIndex, columnOffset, sourceRect, destRect, ref changed, book);

		return this;
	}

	private Ptg MoveFirstColumn(int sheetIndex, int columnOffset, Rectangle sourceRect, Rectangle destRect, ref bool changed, IWorkbook book)
	{
		if (columnOffset < 0)
			return OffsetFirstCell(sheetIndex, sheetIndex, 0, columnOffset, ref changed, book);

		if (FirstCol + columnOffset > LastCol)
			return this;

		if (destRect.Left > sourceRect.Right)
			FirstCol = (byte)(FirstCol + columnOffset);
		else
			FirstCol = (byte)(sourceRect.Right + 1);
		return this;
	}

	private Ptg MoveLastColumn(int sheetIndex, int columnOffset, Rectangle sourceRect, Rectangle destRect, ref bool changed, IWorkbook book)
	{
		if (columnOffset > 0)
			return OffsetLastCell(sheetIndex, sheetIndex, 0, columnOffset, ref changed, book);

		if (LastCol + columnOffset < FirstCol)
			return this;

		if (destRect.Right > sourceRect.Left)
			LastCol = (byte)(LastCol + columnOffset);
		else
			LastCol = (byte)(sourceRect.Left + 1);
		return this;
	}

	#endregion

	#region Range and rectangle

	/// <summary>
	/// Gets the range of the sheet covered by this area.
	/// </summary>
	/// <param name="book">The workbook.</param>
	/// <param name="sheet">The worksheet.</param>
	/// <returns></returns>
	public IXLSRange GetRange(IWorkbook book, IWorksheet sheet)
	{
		if (sheet == null)
			throw new ArgumentNullException("sheet");

		if (FirstCol > LastCol)
		{
			int column = LastCol;
			LastCol = FirstCol;
			FirstCol = column;
		}
		return sheet[FirstRow + 1, FirstCol + 1, LastRow + 1, LastCol + 1];
	}

	/// <summary>
	/// Gets the rectangle covered by this area.
	/// </summary>
	public Rectangle GetRectangle()
	{
		return Rectangle.FromLTRB(FirstCol, FirstRow, LastCol, LastRow);
	}

	Rectangle IRectangleProvider.GetBounds()
	{
		return GetRectangle();
	}

	/// <summary>
	/// Creates a copy of this area that covers the given rectangle.
	/// </summary>
	public Ptg ApplyRectangle(Rectangle rect)
	{
		AreaPtg ptg = (AreaPtg)Clone();
		ptg.FirstCol = rect.Left;
		ptg.LastCol = rect.Right;
		ptg.FirstRow = rect.Top;
		ptg.LastRow = rect.Bottom;
		return ptg;
	}

	Ptg IRectangleApplicable.ApplyRectangle(Rectangle rect)
	{
		return ApplyRectangle(rect);
	}

	/// <summary>
	/// Converts this area to its invalid form.
	/// </summary>
	public virtual Ptg ConvertToErrorPtg()
	{
		FormulaToken token = GetErrorToken();
		return FormulaUtil.CreatePtg(token, new object[] { this });
	}

	Ptg IRectangleApplicable.ConvertToErrorPtg()
	{
		return ConvertToErrorPtg();
	}

	/// <summary>
	/// Converts this area to a reference on the given sheet.
	/// </summary>
	public Ptg ConvertTo3D(int sheetIndex)
	{
		int index = TokenToIndex(TokenCode);
		FormulaToken token = NameTokenPtg.IndexToToken(index);
		Ptg ptg = new NameTokenPtg(sheetIndex, FirstRow, FirstCol, LastRow, LastCol, FirstFlags, LastFlags);
		ptg.TokenCode = token;
		return ptg;
	}

	Ptg IReference3DConvertible.ConvertTo3D(int sheetIndex)
	{
		return ConvertTo3D(sheetIndex);
	}

	#endregion
}
