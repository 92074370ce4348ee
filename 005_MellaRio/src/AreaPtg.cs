/*
 * Models a rectangular cell-range token in a formula: two corners, each with a row and a column
 * index, plus one flags byte per corner whose 128 and 64 masks mark the row and the column as
 * relative. The token is read from and written to 97-2003 records (16-bit rows, 8-bit columns, 9
 * bytes) and to 2007-and-later records (32-bit fields, 19 bytes), or it is built from an A1 or
 * R1C1 text reference. When cells are copied or moved, both Offset overloads lead through
 * OffsetInSourceSheet into the row and column shifting helpers. Those helpers either change this
 * instance in place or return a new 3D area, or a token that FormulaUtil builds from
 * GetFormulaToken. Other members render the area as text, convert it to an NAreaPtg or an
 * Area3dPtg, and clip it between the legacy and current sheet limits.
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
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Represents area reference structure.
/// </summary>
[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tArea2)]
[FormulaTokenAttribute(FormulaToken.tArea3)]
[FormulaTokenAttribute(FormulaToken.tArea1)]
internal class AreaPtg : Ptg, IFormulaProvider, ICloneableRange
{
    #region Fields

    /// <summary>
    /// Zero-based row of the first corner; AsXlsRange adds 1 to it when it indexes a worksheet.
    /// </summary>
    private int m_firstRow;
    /// <summary>
    /// Zero-based row of the second corner; the shifting helpers keep it at or above m_firstRow
    /// when they refuse a move that would cross it.
    /// </summary>
    private int m_lastRow;
    private int m_firstColumn;
    /// <summary>
    /// Relativity flags of the first corner: mask 128 marks the row as relative and mask 64 the
    /// column, through the accessors below.
    /// </summary>
    protected byte FirstFlags;
    private int m_lastColumn;
    /// <summary>
    /// Relativity flags of the second corner, with the same 128 row and 64 column masks as
    /// FirstFlags.
    /// </summary>
    protected byte LastFlags;

    #endregion

    #region Constructors

    /// <summary>
    /// Leaves every coordinate and flag at zero; callers fill them in through the setters or
    /// InfillPTG.
    /// </summary>
    public AreaPtg()
    {
    }

    public AreaPtg(string reference, IWorkbook book)
    {
        // The row and column group values are read before the success check but are only used once
        // the match has succeeded; a string that doesn't match throws ArgumentException.
        Match match = FormulaUtil.CellRangeRegex.Match(reference);
        string column1 = match.Groups[RecordTableEnumerator.b("", 15)].Value;
        string row1 = match.Groups[RecordTableEnumerator.b("", 15)].Value;
        string column2 = match.Groups[RecordTableEnumerator.b("", 15)].Value;
        string row2 = match.Groups[RecordTableEnumerator.b("", 15)].Value;

        if (!match.Success)
            throw new ArgumentException();

        // The base cell is passed as 0,0 with isR1C1 false, so only A1-style text is understood
        // here, and absolute and relative parts are taken from the text itself.
        InitializeFromReference(0, 0, row1, column1, row2, column2, false, book);
    }

    public AreaPtg(DataProvider provider, int offset, ExcelVersion version)
        : base(provider, offset, version)
    {
    }

    /// <summary>
    /// Copies the four coordinates and both flag bytes; the token code is left to the base
    /// constructor.
    /// </summary>
    public AreaPtg(AreaPtg area)
    {
        m_firstRow = area.m_firstRow;
        m_lastRow = area.m_lastRow;
        m_firstColumn = area.m_firstColumn;
        FirstFlags = area.FirstFlags;
        m_lastColumn = area.m_lastColumn;
        LastFlags = area.LastFlags;
    }

    /// <summary>
    /// Stores the arguments exactly as given, with no bounds check and no swap when the first
    /// corner lies after the last.
    /// </summary>
    public AreaPtg(int firstRow, int firstColumn, int lastRow, int lastColumn, byte firstFlags, byte lastFlags)
    {
        m_firstRow = firstRow;
        m_lastRow = lastRow;
        m_firstColumn = firstColumn;
        m_lastColumn = lastColumn;
        FirstFlags = firstFlags;
        LastFlags = lastFlags;
    }

    /// <summary>
    /// The row and column give the base cell that R1C1 relative parts are measured from when isR1C1
    /// is true.
    /// </summary>
    public AreaPtg(int row, int column, string firstRow, string firstColumn, string lastRow, string lastColumn, bool isR1C1, IWorkbook book)
    {
        InitializeFromReference(row, column, firstRow, firstColumn, lastRow, lastColumn, isR1C1, book);
    }

    #endregion

    #region Accessors

    public int GetFirstRow()
    {
        return m_firstRow;
    }

    public void SetFirstRow(int value)
    {
        m_firstRow = value;
    }

    /// <summary>
    /// True when mask 128 is set in FirstFlags. Offset then moves this row by the row offset, and
    /// ConvertPtgToNPtg turns it into a distance from the base row.
    /// </summary>
    public bool GetFirstRowRelative()
    {
        return BitFlagHelper.__n4e07408562bedb8b60ce05c1(FirstFlags, (byte)128);
    }

    public void SetFirstRowRelative(bool value)
    {
        // Rewrites only mask 128 of FirstFlags, so the column bit under mask 64 is kept.
        FirstFlags = BitFlagHelper.__n4e07408562bedb8b60ce05c1(FirstFlags, (byte)128, value);
    }

    /// <summary>
    /// Mask 64 of FirstFlags marks the first column as relative.
    /// </summary>
    public bool GetFirstColumnRelative()
    {
        return BitFlagHelper.__n4e07408562bedb8b60ce05c1(FirstFlags, (byte)64);
    }

    public void SetFirstColumnRelative(bool value)
    {
        FirstFlags = BitFlagHelper.__n4e07408562bedb8b60ce05c1(FirstFlags, (byte)64, value);
    }

    public int GetFirstColumn()
    {
        return m_firstColumn;
    }

    public void SetFirstColumn(int value)
    {
        m_firstColumn = value;
    }

    public int GetLastRow()
    {
        return m_lastRow;
    }

    public void SetLastRow(int value)
    {
        m_lastRow = value;
    }

    /// <summary>
    /// Mask 128 of LastFlags; IsFullRowSpan requires it to equal the first row's flag.
    /// </summary>
    public bool GetLastRowRelative()
    {
        return BitFlagHelper.__n4e07408562bedb8b60ce05c1(LastFlags, (byte)128);
    }

    public void SetLastRowRelative(bool value)
    {
        LastFlags = BitFlagHelper.__n4e07408562bedb8b60ce05c1(LastFlags, (byte)128, value);
    }

    /// <summary>
    /// Mask 64 of LastFlags; IsFullColumnSpan requires it to equal the first column's flag.
    /// </summary>
    public bool GetLastColumnRelative()
    {
        return BitFlagHelper.__n4e07408562bedb8b60ce05c1(LastFlags, (byte)64);
    }

    public void SetLastColumnRelative(bool value)
    {
        LastFlags = BitFlagHelper.__n4e07408562bedb8b60ce05c1(LastFlags, (byte)64, value);
    }

    public int GetLastColumn()
    {
        return m_lastColumn;
    }

    public void SetLastColumn(int value)
    {
        m_lastColumn = value;
    }

    /// <summary>
    /// Gives subclasses and conversions the raw flags byte, so both masks move together, as in
    /// ConvertPtgToNPtg and ToArea3d.
    /// </summary>
    protected byte GetFirstFlags()
    {
        return FirstFlags;
    }

    protected void SetFirstFlags(byte value)
    {
        FirstFlags = value;
    }

    protected byte GetLastFlags()
    {
        return LastFlags;
    }

    protected void SetLastFlags(byte value)
    {
        LastFlags = value;
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Each side is parsed by a BitFlagHelper overload that returns an index and reports through
    /// isRelative whether it was relative. The flag is stored right after each parse because
    /// isRelative is reused for the next part.
    /// </summary>
    protected void InitializeFromReference(int row, int column, string firstRow, string firstColumn, string lastRow, string lastColumn, bool isR1C1, IWorkbook book)
    {
        bool isRelative;

        int firstColumnIndex = BitFlagHelper.__n4b227777d4dd1fc61c6f884f(column, firstColumn, isR1C1, out isRelative);
        SetFirstColumnRelative(isRelative);

        int firstRowIndex = BitFlagHelper.__n4e07408562bedb8b60ce05c1(row, firstRow, isR1C1, out isRelative);
        SetFirstRowRelative(isRelative);

        int lastColumnIndex = BitFlagHelper.__n4b227777d4dd1fc61c6f884f(column, lastColumn, isR1C1, out isRelative);
        SetLastColumnRelative(isRelative);

        int lastRowIndex = BitFlagHelper.__n4e07408562bedb8b60ce05c1(row, lastRow, isR1C1, out isRelative);
        SetLastRowRelative(isRelative);

        // When both row parts come back as -1, the reference names whole columns and is widened to
        // rows 0 through MaxRowCount - 1. For example, with MaxRowCount 65536 the range becomes
        // rows 0 to 65535. When both column parts are -1 instead, the columns are widened the same
        // way. The row case is checked first, so only one of the two widenings can apply.
        if (firstRowIndex == -1 && lastRowIndex == -1)
        {
            firstRowIndex = 0;
            lastRowIndex = book.MaxRowCount - 1;
        }
        else if (firstColumnIndex == -1 && lastColumnIndex == -1)
        {
            firstColumnIndex = 0;
            lastColumnIndex = book.MaxColumnCount - 1;
        }

        m_firstRow = firstRowIndex;
        m_lastRow = lastRowIndex;
        m_firstColumn = firstColumnIndex;
        m_lastColumn = lastColumnIndex;
    }

    /// <summary>
    /// True only for a single row that also covers every column, as decided by IsFullRowSpan.
    /// </summary>
    protected bool IsSingleRowSpan(IWorkbook book)
    {
        if (GetFirstRow() == GetLastRow())
            return IsFullRowSpan(book);

        return false;
    }

    /// <summary>
    /// A full-row span needs a workbook for its limits, matching row relativity on both corners,
    /// and columns running from 0 to MaxColumnCount - 1. With no workbook it returns false, which
    /// sends ToString to the general corner-pair format.
    /// </summary>
    protected bool IsFullRowSpan(IWorkbook book)
    {
        if (book == null)
            return false;

        if (GetFirstRowRelative() != GetLastRowRelative())
            return false;

        if (GetFirstColumn() != 0)
            return false;

        return GetLastColumn() == book.MaxColumnCount - 1;
    }

    /// <summary>
    /// Mirror of IsFullRowSpan: matching column relativity, and rows from 0 to MaxRowCount - 1.
    /// </summary>
    protected bool IsFullColumnSpan(IWorkbook book)
    {
        if (book == null)
            return false;

        if (GetFirstColumnRelative() != GetLastColumnRelative())
            return false;

        if (GetFirstRow() != 0)
            return false;

        return GetLastRow() == book.MaxRowCount - 1;
    }

    /// <summary>
    /// True only for a single column that also spans every row.
    /// </summary>
    protected bool IsSingleColumnSpan(IWorkbook book)
    {
        if (GetFirstColumn() == GetLastColumn())
            return IsFullColumnSpan(book);

        return false;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Maps TokenCode back to 1, 2 or 3 and throws ArgumentOutOfRangeException for any token other
    /// than tArea1, tArea2 or tArea3.
    /// </summary>
    public virtual int GetAreaIndex()
    {
        return AreaIndexFromToken(TokenCode);
    }

    /// <summary>
    /// Converts the area index into the matching token through AreaErrorPtg. ToByteArray, both
    /// Offset paths and WrapAsFormula use that token when the coordinates can't be kept as they
    /// are.
    /// </summary>
    public virtual FormulaToken GetFormulaToken()
    {
        int index = GetAreaIndex();
        return AreaErrorPtg.__n4e07408562bedb8b60ce05c1(index);
    }

    /// <summary>
    /// Returns a new AreaErrorPtg copied from this area rather than a plain AreaPtg;
    /// ClipToSheetBounds returns it when an area won't fit the legacy limits.
    /// </summary>
    public virtual AreaPtg CloneArea()
    {
        return new AreaErrorPtg(this);
    }

    /// <summary>
    /// Reads the fields in the order the record stores them and advances offset past what it
    /// consumed. That is 8 bytes for 97-2003 (two 16-bit rows, then column, flags, column and flags
    /// bytes) and 18 bytes for the newer formats, which use 32-bit rows and columns. The token byte
    /// itself is not read here. Any other version throws NotImplementedException.
    /// </summary>
    public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
    {
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                m_firstRow = provider.ReadUInt16(offset);
                offset += 2;
                m_lastRow = provider.ReadUInt16(offset);
                offset += 2;
                m_firstColumn = provider.ReadByte(offset++);
                FirstFlags = provider.ReadByte(offset++);
                m_lastColumn = provider.ReadByte(offset++);
                LastFlags = provider.ReadByte(offset++);
                break;

            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                m_firstRow = provider.ReadInt32(offset);
                offset += 4;
                m_lastRow = provider.ReadInt32(offset);
                offset += 4;
                m_firstColumn = provider.ReadInt32(offset);
                offset += 4;
                FirstFlags = provider.ReadByte(offset++);
                m_lastColumn = provider.ReadInt32(offset);
                offset += 4;
                LastFlags = provider.ReadByte(offset++);
                break;

            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Inverse of AreaIndexFromToken: 1, 2 and 3 map to tArea1, tArea2 and tArea3, and any other
    /// index throws.
    /// </summary>
    public static FormulaToken AreaTokenFromIndex(int index)
    {
        switch (index)
        {
            case 1:
                return FormulaToken.tArea1;
            case 2:
                return FormulaToken.tArea2;
            case 3:
                return FormulaToken.tArea3;
        }

        throw new ArgumentOutOfRangeException("rwTop");
    }

    public static int AreaIndexFromToken(FormulaToken token)
    {
        switch (token)
        {
            case FormulaToken.tArea1:
                return 1;
            case FormulaToken.tArea2:
                return 2;
            case FormulaToken.tArea3:
                return 3;
        }

        throw new ArgumentOutOfRangeException("token");
    }

    /// <summary>
    /// The size includes the one-byte token code. For 97-2003 that is 1 + 2 + 2 + 1 + 1 + 1 + 1 =
    /// 9; for 2007 and later it is 1 + 4 + 4 + 4 + 1 + 4 + 1 = 19. Versions outside these throw.
    /// </summary>
    public override int GetSize(ExcelVersion version)
    {
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                return 9;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                return 19;
        }

        throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 6));
    }

    public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isR1C1, NumberFormatInfo numberInfo, bool isForSerialization)
    {
        // A null formulaUtil leaves book null, so both span tests fail and the general corner-pair
        // form below is used.
        XlsWorkbook book = formulaUtil != null ? (XlsWorkbook)formulaUtil.ParentWorkbook : null;
        bool fullRow = IsFullRowSpan(book);
        bool fullColumn = IsFullColumnSpan(book);

        // The full-row check comes before the full-column check, so an area that covers the whole
        // sheet is written as a full-row range.
        if (fullRow && isR1C1)
        {
            // Both row parts are formatted with the first row's relativity flag, for the last row
            // as well as the first.
            return BitFlagHelper.__n4e07408562bedb8b60ce05c1(row, RecordTableEnumerator.b("", 13), GetFirstRow(), GetFirstRowRelative())
                + RecordTableEnumerator.b("", 13)
                + BitFlagHelper.__n4e07408562bedb8b60ce05c1(row, RecordTableEnumerator.b("", 13), GetLastRow(), GetFirstRowRelative());
        }

        if (fullColumn && isR1C1)
        {
            return BitFlagHelper.__n4e07408562bedb8b60ce05c1(column, RecordTableEnumerator.b("", 13), GetFirstColumn(), GetFirstColumnRelative())
                + RecordTableEnumerator.b("", 13)
                + BitFlagHelper.__n4e07408562bedb8b60ce05c1(column, RecordTableEnumerator.b("", 13), GetLastColumn(), GetFirstColumnRelative());
        }

        // In A1 style, rows are written 1-based. For example, rows 0 to 4 give the numbers 1 and
        // 5, each placed after the separator piece.
        if (fullRow)
        {
            return RecordTableEnumerator.b("", 13) + (GetFirstRow() + 1).ToString()
                + RecordTableEnumerator.b("", 13) + (GetLastRow() + 1).ToString();
        }

        if (fullColumn)
        {
            // Columns are passed 1-based to CellReference.kr.
            return RecordTableEnumerator.b("", 13) + CellReference.kr(GetFirstColumn() + 1)
                + RecordTableEnumerator.b("", 13) + CellReference.kr(GetLastColumn() + 1);
        }

        // In the general case each corner is formatted from its own row, column and two relativity
        // flags, relative to the base cell given by row and column, and the two corners are joined
        // by the separator piece.
        return BitFlagHelper.__n4e07408562bedb8b60ce05c1(row, column, GetFirstRow(), GetFirstColumn(), GetFirstRowRelative(), GetFirstColumnRelative(), isR1C1)
            + RecordTableEnumerator.b("", 13)
            + BitFlagHelper.__n4e07408562bedb8b60ce05c1(row, column, GetLastRow(), GetLastColumn(), GetLastRowRelative(), GetLastColumnRelative(), isR1C1);
    }

    public override byte[] ToByteArray(ExcelVersion version)
    {
        // The base array already has the token code at index 0 and is sized by GetSize, so the
        // fields start at offset 1.
        byte[] result = base.ToByteArray(version);
        int offset = 1;

        switch (version)
        {
            case ExcelVersion.Version97to2003:
                // Coordinates too large for 16-bit rows or 8-bit columns replace the token byte
                // with GetFormulaToken. The casts below still truncate the stored values, for
                // example row 70000 is written as 4464.
                if (m_firstRow > 65535 || m_lastRow > 65535 || m_firstColumn > 255 || m_lastColumn > 255)
                {
                    FormulaToken token = GetFormulaToken();
                    result[0] = (byte)token;
                }

                BitConverter.GetBytes((ushort)m_firstRow).CopyTo(result, offset);
                offset += 2;
                BitConverter.GetBytes((ushort)m_lastRow).CopyTo(result, offset);
                offset += 2;
                result[offset++] = (byte)m_firstColumn;
                result[offset++] = FirstFlags;
                result[offset++] = (byte)m_lastColumn;
                break;

            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                BitConverter.GetBytes(m_firstRow).CopyTo(result, offset);
                offset += 4;
                BitConverter.GetBytes(m_lastRow).CopyTo(result, offset);
                offset += 4;
                BitConverter.GetBytes(m_firstColumn).CopyTo(result, offset);
                offset += 4;
                result[offset++] = FirstFlags;
                BitConverter.GetBytes(m_lastColumn).CopyTo(result, offset);
                offset += 4;
                break;
        }

        // LastFlags goes in the final byte for both formats, which is index 8 of 9 or index 18 of
        // 19. A version that matches neither case writes only this byte at offset 1.
        result[offset] = LastFlags;
        return result;
    }

    /// <summary>
    /// Moves only the parts whose relativity flag is set. For example, relative A1:B2 (rows 0 to 1)
    /// moved by 3 rows becomes rows 3 to 4, while an absolute row stays where it is. If any
    /// resulting index falls outside 0 to Max - 1, a token built from GetFormulaToken and this area
    /// is returned instead. Otherwise the moved coordinates are written into the copy returned by
    /// the base call.
    /// </summary>
    public override Ptg Offset(int rowOffset, int colOffset, XlsWorkbook book)
    {
        AreaPtg result = (AreaPtg)base.Offset(rowOffset, colOffset, book);

        int firstRow = GetFirstRowRelative() ? GetFirstRow() + rowOffset : GetFirstRow();
        int firstColumn = GetFirstColumnRelative() ? GetFirstColumn() + colOffset : GetFirstColumn();
        int lastRow = GetLastRowRelative() ? GetLastRow() + rowOffset : GetLastRow();
        int lastColumn = GetLastColumnRelative() ? GetLastColumn() + colOffset : GetLastColumn();

        if (firstRow < 0 || firstRow > book.MaxRowCount - 1 ||
            firstColumn < 0 || firstColumn > book.MaxColumnCount - 1 ||
            lastRow < 0 || lastRow > book.MaxRowCount - 1 ||
            lastColumn < 0 || lastColumn > book.MaxColumnCount - 1)
        {
            FormulaToken token = GetFormulaToken();
            object[] args = new object[] { this };
            return FormulaUtil.cmz(token, args);
        }

        result.SetFirstRow(firstRow);
        result.SetFirstColumn(firstColumn);
        result.SetLastRow(lastRow);
        result.SetLastColumn(lastColumn);
        return result;
    }

    /// <summary>
    /// The base call supplies the starting result and the changed flag. A formula on the source
    /// sheet is handled by OffsetInSourceSheet. A formula moved into destRect on another sheet gets
    /// a 3D area that points back at the source sheet. Any other case returns the base result
    /// unchanged.
    /// </summary>
    public override Ptg Offset(int currentSheetIndex, int row, int column, int sourceSheetIndex, Rectangle sourceRect, int destSheetIndex, Rectangle destRect, out bool changed, XlsWorkbook book)
    {
        AreaPtg result = (AreaPtg)base.Offset(currentSheetIndex, row, column, sourceSheetIndex, sourceRect, destSheetIndex, destRect, out changed, book);

        if (currentSheetIndex == sourceSheetIndex)
            return OffsetInSourceSheet(sourceSheetIndex, sourceRect, destSheetIndex, destRect, ref changed, book);

        if (currentSheetIndex != destSheetIndex || sourceSheetIndex == destSheetIndex)
            return result;

        if (!Ptg.RectangleContains(destRect, row, column))
            return result;

        // The move distance is the shift between the top-left corners of the two rectangles; for
        // example, a source top of 2 and a destination top of 7 give rowOffset 5.
        int rowOffset = destRect.Top - sourceRect.Top;
        int colOffset = destRect.Left - sourceRect.Left;
        changed = true;
        return result.ToSheetArea(result, sourceSheetIndex, sourceRect, destSheetIndex, rowOffset, colOffset);
    }

    /// <summary>
    /// Builds an NAreaPtg whose relative parts are stored as distances from the base cell. For
    /// example, a relative first row of 5 with base row 2 becomes 3. Row parts of a full-column
    /// span and column parts of a full-row span stay absolute, so whole-row and whole-column
    /// references keep their extent. Columns are narrowed to short, and both flag bytes are copied
    /// unchanged.
    /// </summary>
    public override Ptg ConvertPtgToNPtg(IWorkbook book, int row, int column)
    {
        FormulaToken token = NAreaPtg.ajqe(GetAreaIndex());
        NAreaPtg result = (NAreaPtg)FormulaUtil.cmy(token);
        bool fullRow = IsFullRowSpan(book);
        bool fullColumn = IsFullColumnSpan(book);

        int firstRow = GetFirstRowRelative() && !fullColumn ? GetFirstRow() - row : GetFirstRow();
        short firstColumn = GetFirstColumnRelative() && !fullRow ? (short)(GetFirstColumn() - column) : (short)GetFirstColumn();
        int lastRow = GetLastRowRelative() && !fullColumn ? GetLastRow() - row : GetLastRow();
        short lastColumn = GetLastColumnRelative() && !fullRow ? (short)(GetLastColumn() - column) : (short)GetLastColumn();

        result.SetFirstRow(firstRow);
        result.ajqc(firstColumn);
        result.SetLastRow(lastRow);
        result.ajqe(lastColumn);
        result.SetFirstFlags(GetFirstFlags());
        result.SetLastFlags(GetLastFlags());
        return result;
    }

    /// <summary>
    /// Converts the limits between the 97-2003 grid and the 2007 grid, changing this instance in
    /// place. Going to legacy, an area spanning every current column or every current row is shrunk
    /// to the legacy last index; an area with an index beyond the legacy limits is replaced by
    /// CloneArea; any other area is returned as is. Going the other way, an area spanning every
    /// legacy column or row is widened to the current last index. Columns are tested before rows,
    /// and only one of them is adjusted.
    /// </summary>
    public AreaPtg ClipToSheetBounds(bool toLegacy)
    {
        int maxRows, maxColumns, legacyMaxRows, legacyMaxColumns;
        UtilityMethods.bur(out maxRows, out maxColumns, ExcelVersion.Version2007);
        UtilityMethods.bur(out legacyMaxRows, out legacyMaxColumns, ExcelVersion.Version97to2003);

        if (toLegacy)
        {
            if (GetFirstColumn() == 0 && GetLastColumn() == maxColumns - 1)
            {
                SetLastColumn(legacyMaxColumns - 1);
                return this;
            }

            if (GetFirstRow() == 0 && GetLastRow() == maxRows - 1)
            {
                SetLastRow(legacyMaxRows - 1);
                return this;
            }

            if (GetFirstColumn() > legacyMaxColumns || GetLastColumn() > legacyMaxColumns ||
                GetFirstRow() > legacyMaxRows || GetLastRow() > legacyMaxRows)
                return CloneArea();

            return this;
        }

        if (GetFirstColumn() == 0 && GetLastColumn() == legacyMaxColumns - 1)
        {
            SetLastColumn(maxColumns - 1);
            return this;
        }

        if (GetFirstRow() == 0 && GetLastRow() == legacyMaxRows - 1)
            SetLastRow(maxRows - 1);

        return this;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Always builds a 3D area through FormulaUtil. If this area lies wholly inside sourceRect, it
    /// is moved by the offsets and placed on the destination sheet; otherwise it keeps its
    /// coordinates and the given sheet index. The flags come from this instance.
    /// </summary>
    private Ptg ToSheetArea(AreaPtg area, int sheetIndex, Rectangle sourceRect, int destSheetIndex, int rowOffset, int colOffset)
    {
        int targetSheet = sheetIndex;
        bool inside = ContainsArea(sourceRect);
        int firstRow = area.GetFirstRow();
        int firstColumn = area.GetFirstColumn();
        int lastRow = area.GetLastRow();
        int lastColumn = area.GetLastColumn();

        if (inside)
        {
            targetSheet = destSheetIndex;
            firstRow += rowOffset;
            firstColumn += colOffset;
            lastRow += rowOffset;
            lastColumn += colOffset;
        }

        FormulaToken token = Area3dPtg.__n4e07408562bedb8b60ce05c1(GetAreaIndex());
        object[] args = new object[]
        {
            targetSheet, firstRow, firstColumn, lastRow, lastColumn, FirstFlags, LastFlags
        };
        return FormulaUtil.cmz(token, args);
    }

    /// <summary>
    /// True only when both the first corner and the last corner lie in rect, which for a rectangle
    /// means the whole area does.
    /// </summary>
    private bool ContainsArea(Rectangle rect)
    {
        if (Ptg.RectangleContains(rect, GetFirstRow(), GetFirstColumn()))
            return Ptg.RectangleContains(rect, GetLastRow(), GetLastColumn());

        return false;
    }

    /// <summary>
    /// Checks only the first row and column against 0 and the last row and column against the upper
    /// limit. An area that would leave the sheet becomes a token built from GetFormulaToken and
    /// this area's text. On the same sheet the four coordinates move in place; on another sheet a
    /// new 3D area is built at the moved position. Both of these successful paths set changed.
    /// </summary>
    private Ptg MoveArea(int sheetIndex, int destSheetIndex, int rowOffset, int colOffset, ref bool changed, XlsWorkbook book)
    {
        if (m_firstRow + rowOffset < 0 ||
            m_firstColumn + colOffset < 0 ||
            m_lastRow + rowOffset > book.MaxRowCount - 1 ||
            m_lastColumn + colOffset > book.MaxColumnCount - 1)
        {
            FormulaToken errorToken = GetFormulaToken();
            return FormulaUtil.cmz(errorToken, ToString(book.FormulaUtil), (IWorkbook)book);
        }

        if (sheetIndex == destSheetIndex)
        {
            m_firstRow += rowOffset;
            m_lastRow += rowOffset;
            m_firstColumn += colOffset;
            m_lastColumn += colOffset;
            changed = true;
            return this;
        }

        changed = true;
        FormulaToken token = Area3dPtg.__n4e07408562bedb8b60ce05c1(GetAreaIndex());
        object[] args = new object[]
        {
            destSheetIndex,
            m_firstRow + rowOffset,
            m_firstColumn + colOffset,
            m_lastRow + rowOffset,
            m_lastColumn + colOffset,
            FirstFlags,
            LastFlags
        };
        return FormulaUtil.cmz(token, args);
    }

    /// <summary>
    /// Moves only the first corner. If the new corner is off the sheet, a token is built from this
    /// area's text. If it would pass the last corner, the area and changed are left as they were.
    /// For example, first row 2 and last row 5 with offset 4 gives 6, which is more than 5, so
    /// nothing changes.
    /// </summary>
    private Ptg OffsetFirstCell(int sheetIndex, int destSheetIndex, int rowOffset, int colOffset, ref bool changed, IWorkbook book)
    {
        int firstRow = m_firstRow + rowOffset;
        int firstColumn = m_firstColumn + colOffset;

        if (firstRow < 0 || firstColumn < 0 ||
            firstRow > book.MaxRowCount - 1 || firstColumn > book.MaxColumnCount - 1)
        {
            FormulaToken errorToken = GetFormulaToken();
            return FormulaUtil.cmz(errorToken, ToString());
        }

        // This check stops the corners from crossing, which keeps first at or before last after a
        // move.
        if (firstRow > m_lastRow || firstColumn > m_lastColumn)
            return this;

        if (sheetIndex == destSheetIndex)
        {
            m_firstRow = firstRow;
            m_firstColumn = firstColumn;
            changed = true;
            return this;
        }

        changed = true;
        FormulaToken token = Area3dPtg.__n4e07408562bedb8b60ce05c1(GetAreaIndex());
        object[] args = new object[]
        {
            destSheetIndex, firstRow, firstColumn, m_lastRow, m_lastColumn, FirstFlags, LastFlags
        };
        return FormulaUtil.cmz(token, args);
    }

    /// <summary>
    /// Mirror of OffsetFirstCell for the last corner: it refuses to move the last corner above or
    /// left of the first, and builds a 3D area when the sheets differ.
    /// </summary>
    private Ptg OffsetLastCell(int sheetIndex, int destSheetIndex, int rowOffset, int colOffset, ref bool changed, IWorkbook book)
    {
        int lastRow = m_lastRow + rowOffset;
        int lastColumn = m_lastColumn + colOffset;

        if (lastRow < 0 || lastColumn < 0 ||
            lastRow > book.MaxRowCount - 1 || lastColumn > book.MaxColumnCount - 1)
        {
            FormulaToken errorToken = GetFormulaToken();
            return FormulaUtil.cmz(errorToken, ToString());
        }

        if (lastRow < m_firstRow || lastColumn < m_firstColumn)
            return this;

        if (sheetIndex == destSheetIndex)
        {
            m_lastRow = lastRow;
            m_lastColumn = lastColumn;
            changed = true;
            return this;
        }

        changed = true;
        FormulaToken token = Area3dPtg.__n4e07408562bedb8b60ce05c1(GetAreaIndex());
        object[] args = new object[]
        {
            destSheetIndex, m_firstRow, m_firstColumn, lastRow, lastColumn, FirstFlags, LastFlags
        };
        return FormulaUtil.cmz(token, args);
    }

    /// <summary>
    /// The following four tests each check both end cells of one edge of the area: top, bottom,
    /// left or right.
    /// </summary>
    private bool ContainsFirstRow(Rectangle rect)
    {
        if (Ptg.RectangleContains(rect, GetFirstRow(), GetFirstColumn()))
            return Ptg.RectangleContains(rect, GetFirstRow(), GetLastColumn());

        return false;
    }

    private bool ContainsLastRow(Rectangle rect)
    {
        if (Ptg.RectangleContains(rect, GetLastRow(), GetFirstColumn()))
            return Ptg.RectangleContains(rect, GetLastRow(), GetLastColumn());

        return false;
    }

    private bool ContainsFirstColumn(Rectangle rect)
    {
        if (Ptg.RectangleContains(rect, GetFirstRow(), GetFirstColumn()))
            return Ptg.RectangleContains(rect, GetLastRow(), GetFirstColumn());

        return false;
    }

    private bool ContainsLastColumn(Rectangle rect)
    {
        if (Ptg.RectangleContains(rect, GetFirstRow(), GetLastColumn()))
            return Ptg.RectangleContains(rect, GetLastRow(), GetLastColumn());

        return false;
    }

    /// <summary>
    /// Handles a formula that lives on the sheet the cells move from. A zero move within the same
    /// sheet returns this untouched. Which corner is tested against which rectangle depends on
    /// direction: moving up tests the first corner in sourceRect and the last in destRect, and any
    /// other move swaps them.
    /// </summary>
    private Ptg OffsetInSourceSheet(int sheetIndex, Rectangle sourceRect, int destSheetIndex, Rectangle destRect, ref bool changed, XlsWorkbook book)
    {
        int rowOffset = destRect.Top - sourceRect.Top;
        int colOffset = destRect.Left - sourceRect.Left;

        if (rowOffset == 0 && colOffset == 0 && sheetIndex == destSheetIndex)
            return this;

        bool firstInside = rowOffset < 0
            ? Ptg.RectangleContains(sourceRect, GetFirstRow(), GetFirstColumn())
            : Ptg.RectangleContains(destRect, GetFirstRow(), GetFirstColumn());
        bool lastInside = rowOffset < 0
            ? Ptg.RectangleContains(destRect, GetLastRow(), GetLastColumn())
            : Ptg.RectangleContains(sourceRect, GetLastRow(), GetLastColumn());

        // When neither corner is affected, a full-height area is left alone. Otherwise it changes
        // only if destRect's top row at the area's left column, or its bottom row at the area's
        // right column, falls inside the area.
        if (!firstInside && !lastInside)
        {
            if (book.MaxRowCount - 1 == GetLastRow() && GetFirstRow() == 0)
                return this;

            Rectangle area = Rectangle.FromLTRB(GetFirstColumn(), GetFirstRow(), GetLastColumn(), GetLastRow());
            bool topInside = Ptg.RectangleContains(area, destRect.Top, area.Left);
            bool bottomInside = Ptg.RectangleContains(area, destRect.Bottom, area.Right);
            if (!topInside && !bottomInside)
                return this;
        }

        // Dispatch: a purely horizontal move on one sheet goes to ShiftColumns, and any move with
        // no column change on one sheet goes to ShiftRows. Diagonal and cross-sheet moves fall
        // through to MoveArea, but only when a corner was found inside.
        if (colOffset != 0)
        {
            if (rowOffset == 0 && sheetIndex == destSheetIndex)
                return ShiftColumns(sheetIndex, sourceRect, colOffset, destRect, ref changed, book);
        }
        else if (sheetIndex == destSheetIndex)
        {
            return ShiftRows(sheetIndex, sourceRect, rowOffset, destRect, ref changed, book);
        }

        if (firstInside || lastInside)
            return MoveArea(sheetIndex, destSheetIndex, rowOffset, colOffset, ref changed, book);

        return this;
    }

    /// <summary>
    /// The first row counts as inside whenever it is at or below sourceRect's top row, with no
    /// column test. The last row uses the same direction rule as OffsetInSourceSheet. Both inside
    /// moves the whole area. One inside stretches or shrinks that edge. Neither inside but
    /// overlapping destRect moves only the last row, and only when sourceRect ends at or above it.
    /// </summary>
    private Ptg ShiftRows(int sheetIndex, Rectangle sourceRect, int rowOffset, Rectangle destRect, ref bool changed, XlsWorkbook book)
    {
        bool firstRowInside = m_firstRow >= sourceRect.Y;
        bool lastRowInside = rowOffset < 0 ? ContainsLastRow(destRect) : ContainsLastRow(sourceRect);
        Rectangle area = Rectangle.FromLTRB(GetFirstColumn(), GetFirstRow(), GetLastColumn(), GetLastRow());

        if (firstRowInside)
        {
            if (lastRowInside)
                return MoveArea(sheetIndex, sheetIndex, rowOffset, 0, ref changed, book);

            return ShiftFirstRow(sheetIndex, rowOffset, sourceRect, destRect, ref changed, (IWorkbook)book);
        }

        if (lastRowInside)
            return ShiftLastRow(sheetIndex, rowOffset, sourceRect, destRect, ref changed, (IWorkbook)book);

        Rectangle intersection = Rectangle.Intersect(area, destRect);
        if (intersection.IsEmpty)
            return this;

        if (sourceRect.Bottom <= GetLastRow())
            SetLastRow(GetLastRow() + rowOffset);

        return this;
    }

    /// <summary>
    /// Moving up sends both corners through OffsetFirstCell and OffsetLastCell, which update this
    /// instance in place when they succeed and discard anything else they return. Moving down
    /// shifts both rows together unless the first row would pass the last row, and that path
    /// doesn't set changed.
    /// </summary>
    private Ptg ShiftFirstRow(int sheetIndex, int rowOffset, Rectangle sourceRect, Rectangle destRect, ref bool changed, IWorkbook book)
    {
        if (rowOffset < 0)
        {
            OffsetFirstCell(sheetIndex, sheetIndex, rowOffset, 0, ref changed, book);
            OffsetLastCell(sheetIndex, sheetIndex, rowOffset, 0, ref changed, book);
            return this;
        }

        if (GetFirstRow() + rowOffset > GetLastRow())
            return this;

        SetFirstRow(GetFirstRow() + rowOffset);
        SetLastRow(GetLastRow() + rowOffset);
        return this;
    }

    /// <summary>
    /// Moving down uses OffsetLastCell and returns its result, which can be a replacement token.
    /// Moving up shrinks the last row only while it stays at or below the first row, for example
    /// last 10, offset -3, first 2 gives 7. The ushort cast keeps the low 16 bits.
    /// </summary>
    private Ptg ShiftLastRow(int sheetIndex, int rowOffset, Rectangle sourceRect, Rectangle destRect, ref bool changed, IWorkbook book)
    {
        if (rowOffset > 0)
            return OffsetLastCell(sheetIndex, sheetIndex, rowOffset, 0, ref changed, book);

        if (GetLastRow() + rowOffset >= GetFirstRow())
            SetLastRow((int)(ushort)(GetLastRow() + rowOffset));

        return this;
    }

    /// <summary>
    /// Both edge tests use sourceRect. If neither edge is inside, an area starting at or right of
    /// sourceRect's left edge moves whole. Otherwise, if sourceRect's right edge is at or left of
    /// the area's last column, only the last column moves.
    /// </summary>
    private Ptg ShiftColumns(int sheetIndex, Rectangle sourceRect, int colOffset, Rectangle destRect, ref bool changed, XlsWorkbook book)
    {
        bool firstColumnInside = ContainsFirstColumn(sourceRect);
        bool lastColumnInside = ContainsLastColumn(sourceRect);

        if (firstColumnInside)
        {
            if (lastColumnInside)
                return MoveArea(sheetIndex, sheetIndex, 0, colOffset, ref changed, book);

            return ShiftFirstColumn(sheetIndex, colOffset, sourceRect, destRect, ref changed, (IWorkbook)book);
        }

        if (lastColumnInside)
            return ShiftLastColumn(sheetIndex, colOffset, sourceRect, destRect, ref changed, (IWorkbook)book);

        if (sourceRect.Left <= GetFirstColumn())
        {
            SetFirstColumn(GetFirstColumn() + colOffset);
            SetLastColumn(GetLastColumn() + colOffset);
            return this;
        }

        if (sourceRect.Right <= GetLastColumn())
            SetLastColumn(GetLastColumn() + colOffset);

        return this;
    }

    /// <summary>
    /// Moving left goes through OffsetFirstCell. Moving right does nothing if the first column
    /// would pass the last column. Otherwise the first column shifts by the offset when destRect
    /// starts right of sourceRect, and is otherwise set just past sourceRect's right edge. The byte
    /// cast keeps values within 0 to 255.
    /// </summary>
    private Ptg ShiftFirstColumn(int sheetIndex, int colOffset, Rectangle sourceRect, Rectangle destRect, ref bool changed, IWorkbook book)
    {
        if (colOffset < 0)
            return OffsetFirstCell(sheetIndex, sheetIndex, 0, colOffset, ref changed, book);

        if (GetFirstColumn() + colOffset > GetLastColumn())
            return this;

        if (destRect.Left > sourceRect.Right)
            SetFirstColumn((int)(byte)(GetFirstColumn() + colOffset));
        else
            SetFirstColumn((int)(byte)(sourceRect.Right + 1));

        return this;
    }

    /// <summary>
    /// Moving right goes through OffsetLastCell. Moving left does nothing if the last column would
    /// fall before the first column. Otherwise the last column shifts by the offset when destRect's
    /// right edge is past sourceRect's left edge, and is otherwise set to one past sourceRect's
    /// left edge, truncated to a byte.
    /// </summary>
    private Ptg ShiftLastColumn(int sheetIndex, int colOffset, Rectangle sourceRect, Rectangle destRect, ref bool changed, IWorkbook book)
    {
        if (colOffset > 0)
            return OffsetLastCell(sheetIndex, sheetIndex, 0, colOffset, ref changed, book);

        if (GetLastColumn() + colOffset < GetFirstColumn())
            return this;

        if (destRect.Right > sourceRect.Left)
            SetLastColumn((int)(byte)(GetLastColumn() + colOffset));
        else
            SetLastColumn((int)(byte)(sourceRect.Left + 1));

        return this;
    }

    #endregion

    #region Interface implementations

    /// <summary>
    /// Throws ArgumentNullException for a null sheet. Reversed columns are swapped in this instance
    /// before use, but reversed rows are not. The worksheet indexer takes 1-based corners, so
    /// zero-based (0,0) to (1,2) becomes sheet[1, 1, 2, 3].
    /// </summary>
    public IXLSRange AsXlsRange(IWorkbook book, IWorksheet sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        if (GetFirstColumn() > GetLastColumn())
        {
            int lastColumn = GetLastColumn();
            SetLastColumn(GetFirstColumn());
            SetFirstColumn(lastColumn);
        }

        return sheet[GetFirstRow() + 1, GetFirstColumn() + 1, GetLastRow() + 1, GetLastColumn() + 1];
    }

    /// <summary>
    /// FromLTRB stores the last column and last row as Right and Bottom, so Width is lastColumn -
    /// firstColumn and a single cell has zero width and height.
    /// </summary>
    public Rectangle AsRectangle()
    {
        return Rectangle.FromLTRB(GetFirstColumn(), GetFirstRow(), GetLastColumn(), GetLastRow());
    }

    /// <summary>
    /// Inverse of AsRectangle, applied to a clone so this instance is unchanged. Right and Bottom
    /// are taken as the last column and last row, for example a rectangle from AsRectangle of (2,1)
    /// to (4,3) gives back columns 2 to 4 and rows 1 to 3.
    /// </summary>
    public Ptg SetFromRectangle(Rectangle rectangle)
    {
        AreaPtg clone = (AreaPtg)Clone();
        clone.SetFirstColumn(rectangle.Left);
        clone.SetLastColumn(rectangle.Right);
        clone.SetFirstRow(rectangle.Top);
        clone.SetLastRow(rectangle.Bottom);
        return clone;
    }

    /// <summary>
    /// Builds the same FormulaUtil token from GetFormulaToken and this area that Offset returns
    /// when a move leaves the sheet.
    /// </summary>
    public virtual Ptg WrapAsFormula()
    {
        FormulaToken token = GetFormulaToken();
        object[] args = new object[] { this };
        return FormulaUtil.cmz(token, args);
    }

    /// <summary>
    /// Copies the coordinates and both flag bytes into an Area3dPtg on the given sheet. A token
    /// that is already tArea3d1, tArea3d2 or tArea3d3 is kept. Otherwise tArea1 to tArea3 is mapped
    /// through its index, and any other token makes AreaIndexFromToken throw.
    /// </summary>
    public Ptg ToArea3d(int sheetIndex)
    {
        Ptg result = new Area3dPtg(sheetIndex, GetFirstRow(), GetFirstColumn(), GetLastRow(), GetLastColumn(), GetFirstFlags(), GetLastFlags());

        if (TokenCode == FormulaToken.tArea3d1 ||
            TokenCode == FormulaToken.tArea3d2 ||
            TokenCode == FormulaToken.tArea3d3)
        {
            result.TokenCode = TokenCode;
            return result;
        }

        int index = AreaIndexFromToken(TokenCode);
        result.TokenCode = Area3dPtg.__n4e07408562bedb8b60ce05c1(index);
        return result;
    }

    #endregion
}
