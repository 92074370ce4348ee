/*
 * Represents a rectangular cell area inside a formula token stream as first and last row and
 * column indices, each corner with its own relative/absolute flag byte. Instances come from
 * reference text resolved against a workbook's row and column limits, from explicit coordinates,
 * or from binary data through InfillPTG. They go back out through ToString, ToByteArray and
 * GetSize, whose per-version layouts must agree with InfillPTG. The Offset and move methods adjust
 * the area when formulas are copied or cells are moved: relative parts shift, out-of-grid results
 * become a different token through FormulaUtil, and moves across sheets produce 3-D area tokens.
 * Several paths change this instance in place instead of returning a new object, so anyone sharing
 * the instance sees the change.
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
/// The three area token codes registered here are the same three that GetAreaKind and TokenFromCode
/// map to the kinds 1, 2 and 3; any other token code makes those methods throw.
/// </summary>
[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tArea1)]
[FormulaTokenAttribute(FormulaToken.tArea2)]
[FormulaTokenAttribute(FormulaToken.tArea3)]
internal class ReferenceFactory : Ptg, FormulaRecord, ArrayIndexPtg
{
    /// <summary>
    /// Zero-based top row; GetRange and the A1 text in ToString add 1 for the one-based row. Kept
    /// as int so both the 16-bit 97-2003 layout and the 32-bit later layout fit.
    /// </summary>
    private int firstRow;
    private int lastRow;
    /// <summary>
    /// Zero-based left column; serialized as one byte in the 97-2003 layout and as four bytes
    /// otherwise.
    /// </summary>
    private int firstColumn;
    /// <summary>
    /// Relativity of the first corner: the row accessors use mask 128 and the column accessors mask
    /// 64, both through the Ref3DPtg helper. Serialized unchanged as its own byte in both layouts.
    /// </summary>
    protected byte firstFlags;
    private int lastColumn;
    /// <summary>
    /// Same mask use as firstFlags, for the last corner.
    /// </summary>
    protected byte lastFlags;

    public ReferenceFactory()
    {
    }

    /// <summary>
    /// Matches the text against FormulaUtil.CellRangeRegex and passes the four captured parts to
    /// InitializeFromReference with anchor row and column 0 and isR1C1 false. Text the pattern does
    /// not match throws ArgumentException.
    /// </summary>
    public ReferenceFactory(string reference, IWorkbook book)
    {
        Match match = FormulaUtil.CellRangeRegex.Match(reference);
        string firstColumnText = match.Groups[RecordTableEnumerator.b("", 13)].Value;
        string firstRowText = match.Groups[RecordTableEnumerator.b("", 13)].Value;
        string lastColumnText = match.Groups[RecordTableEnumerator.b("", 13)].Value;
        string lastRowText = match.Groups[RecordTableEnumerator.b("", 13)].Value;
        if (!match.Success)
        {
            throw new ArgumentException();
        }
        InitializeFromReference(0, 0, firstRowText, firstColumnText, lastRowText, lastColumnText, false, book);
    }

    /// <summary>
    /// Construction from a data provider at an offset is handed entirely to the base class.
    /// </summary>
    public ReferenceFactory(DataProvider provider, int offset, ExcelVersion version)
        : base(provider, offset, version)
    {
    }

    /// <summary>
    /// Copies the four coordinates and both flag bytes from source; nothing else of source is read
    /// here.
    /// </summary>
    public ReferenceFactory(ReferenceFactory source)
    {
        firstRow = source.firstRow;
        lastRow = source.lastRow;
        firstColumn = source.firstColumn;
        firstFlags = source.firstFlags;
        lastColumn = source.lastColumn;
        lastFlags = source.lastFlags;
    }

    /// <summary>
    /// Parameter order is first row, first column, last row, last column, then the two flag bytes,
    /// which differs from the field declaration order.
    /// </summary>
    public ReferenceFactory(int firstRow, int firstColumn, int lastRow, int lastColumn, byte firstFlags, byte lastFlags)
    {
        this.firstRow = firstRow;
        this.lastRow = lastRow;
        this.firstColumn = firstColumn;
        this.lastColumn = lastColumn;
        this.firstFlags = firstFlags;
        this.lastFlags = lastFlags;
    }

    /// <summary>
    /// Passes the anchor cell, the four text parts and the R1C1 switch straight to
    /// InitializeFromReference.
    /// </summary>
    public ReferenceFactory(int row, int column, string firstRowText, string firstColumnText, string lastRowText, string lastColumnText, bool isR1C1, IWorkbook book)
    {
        InitializeFromReference(row, column, firstRowText, firstColumnText, lastRowText, lastColumnText, isR1C1, book);
    }

    public int FirstRow()
    {
        return firstRow;
    }

    public void SetFirstRow(int value)
    {
        firstRow = value;
    }

    public bool IsFirstRowRelative()
    {
        return Ref3DPtg.__n4e07408562bedb8b60ce05c1(firstFlags, (byte)128);
    }

    public void SetFirstRowRelative(bool value)
    {
        firstFlags = Ref3DPtg.__n4e07408562bedb8b60ce05c1(firstFlags, (byte)128, value);
    }

    public bool IsFirstColumnRelative()
    {
        return Ref3DPtg.__n4e07408562bedb8b60ce05c1(firstFlags, (byte)64);
    }

    public void SetFirstColumnRelative(bool value)
    {
        firstFlags = Ref3DPtg.__n4e07408562bedb8b60ce05c1(firstFlags, (byte)64, value);
    }

    public int FirstColumn()
    {
        return firstColumn;
    }

    public void SetFirstColumn(int value)
    {
        firstColumn = value;
    }

    public int LastRow()
    {
        return lastRow;
    }

    public void SetLastRow(int value)
    {
        lastRow = value;
    }

    public bool IsLastRowRelative()
    {
        return Ref3DPtg.__n4e07408562bedb8b60ce05c1(lastFlags, (byte)128);
    }

    public void SetLastRowRelative(bool value)
    {
        lastFlags = Ref3DPtg.__n4e07408562bedb8b60ce05c1(lastFlags, (byte)128, value);
    }

    public bool IsLastColumnRelative()
    {
        return Ref3DPtg.__n4e07408562bedb8b60ce05c1(lastFlags, (byte)64);
    }

    public void SetLastColumnRelative(bool value)
    {
        lastFlags = Ref3DPtg.__n4e07408562bedb8b60ce05c1(lastFlags, (byte)64, value);
    }

    public int LastColumn()
    {
        return lastColumn;
    }

    public void SetLastColumn(int value)
    {
        lastColumn = value;
    }

    protected byte FirstFlags()
    {
        return firstFlags;
    }

    protected void SetFirstFlags(byte value)
    {
        firstFlags = value;
    }

    protected byte LastFlags()
    {
        return lastFlags;
    }

    protected void SetLastFlags(byte value)
    {
        lastFlags = value;
    }

    /// <summary>
    /// Each of the four parts is resolved against the anchor cell through a Ref3DPtg helper (one
    /// for column text, one for row text), and its relativity is stored right after. isRelative is
    /// reused by every call, so each setter must follow its own parse and not be moved.
    /// </summary>
    protected void InitializeFromReference(int row, int column, string firstRowText, string firstColumnText, string lastRowText, string lastColumnText, bool isR1C1, IWorkbook book)
    {
        bool isRelative;
        int firstColumnIndex = Ref3DPtg.__n4b227777d4dd1fc61c6f884f(column, firstColumnText, isR1C1, out isRelative);
        SetFirstColumnRelative(isRelative);
        int firstRowIndex = Ref3DPtg.__n4e07408562bedb8b60ce05c1(row, firstRowText, isR1C1, out isRelative);
        SetFirstRowRelative(isRelative);
        int lastColumnIndex = Ref3DPtg.__n4b227777d4dd1fc61c6f884f(column, lastColumnText, isR1C1, out isRelative);
        SetLastColumnRelative(isRelative);
        int lastRowIndex = Ref3DPtg.__n4e07408562bedb8b60ce05c1(row, lastRowText, isR1C1, out isRelative);
        SetLastRowRelative(isRelative);
        // A result of -1 for both rows makes the area whole columns: rows become 0 to MaxRowCount
        // - 1, so with a limit of 65536 the last row is 65535. Because of the else, if rows and
        // columns are all -1 only the rows are filled in, and a -1 on only one side is stored as
        // is.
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
        // The coordinate fields are assigned only here, after parsing and the -1 handling; the
        // relativity flags were already set above.
        firstRow = firstRowIndex;
        lastRow = lastRowIndex;
        firstColumn = firstColumnIndex;
        lastColumn = lastColumnIndex;
    }

    /// <summary>
    /// Reduces the current TokenCode to its area kind 1, 2 or 3 through GetAreaKind, so this throws
    /// ArgumentOutOfRangeException when TokenCode is not one of the three plain area tokens.
    /// </summary>
    public virtual int GetBaseTokenCode()
    {
        return GetAreaKind(TokenCode);
    }

    /// <summary>
    /// Maps the area kind through the AreaPtgCopy helper. Offset, MoveArea, MoveFirstCell,
    /// MoveLastCell and CopyAsTokenPtg pass the result to FormulaUtil.cmh, and ToByteArray writes
    /// it over byte 0 when coordinates exceed the 97-2003 limits.
    /// </summary>
    public virtual FormulaToken GetFormulaToken()
    {
        int code = GetBaseTokenCode();
        return AreaPtgCopy.__n4e07408562bedb8b60ce05c1(code);
    }

    /// <summary>
    /// True only for a single-row area that also passes IsFullColumnRange.
    /// </summary>
    protected bool IsFullRowRange(IWorkbook book)
    {
        if (FirstRow() == LastRow())
        {
            return IsFullColumnRange(book);
        }
        return false;
    }

    /// <summary>
    /// Tests the column extent: true when columns run from 0 to MaxColumnCount - 1 and both row
    /// parts share the same relativity, meaning the area covers whole rows, which ToString writes
    /// as a row-only range. With MaxColumnCount 256, columns 0..255 pass and 0..254 do not. A null
    /// book gives false.
    /// </summary>
    protected bool IsFullColumnRange(IWorkbook book)
    {
        if (book == null)
        {
            return false;
        }
        if (IsFirstRowRelative() != IsLastRowRelative())
        {
            return false;
        }
        if (FirstColumn() != 0)
        {
            return false;
        }
        return LastColumn() == book.MaxColumnCount - 1;
    }

    /// <summary>
    /// Row-extent counterpart: true when rows run from 0 to MaxRowCount - 1 and both column parts
    /// share the same relativity, meaning the area covers whole columns. A null book gives false.
    /// </summary>
    protected bool ReachesLastRow(IWorkbook book)
    {
        if (book == null)
        {
            return false;
        }
        if (IsFirstColumnRelative() != IsLastColumnRelative())
        {
            return false;
        }
        if (FirstRow() != 0)
        {
            return false;
        }
        return LastRow() == book.MaxRowCount - 1;
    }

    /// <summary>
    /// True only for a single column that also passes ReachesLastRow.
    /// </summary>
    protected bool IsSingleFullColumn(IWorkbook book)
    {
        if (FirstColumn() == LastColumn())
        {
            return ReachesLastRow(book);
        }
        return false;
    }

    /// <summary>
    /// Wraps this area in a new AreaPtgCopy; ClampToBounds returns this when coordinates exceed the
    /// 97-2003 limits.
    /// </summary>
    public virtual ReferenceFactory CopyPtg()
    {
        return new AreaPtgCopy(this);
    }

    /// <summary>
    /// Reads fields in the order ToByteArray writes them and advances offset past them; the token
    /// byte is not read here. The 97-2003 branch consumes 8 bytes (two unsigned 16-bit rows, then
    /// column, flags, column, flags bytes), which with the token byte gives GetSize's 9.
    /// </summary>
    public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
    {
        if (version == ExcelVersion.Version97to2003)
        {
            firstRow = provider.ReadUInt16(offset);
            offset += 2;
            lastRow = provider.ReadUInt16(offset);
            offset += 2;
            firstColumn = provider.ReadByte(offset++);
            firstFlags = provider.ReadByte(offset++);
            lastColumn = provider.ReadByte(offset++);
            lastFlags = provider.ReadByte(offset++);
            return;
        }
        // Later formats use 32-bit rows and columns and consume 18 bytes (4 + 4 + 4, first flags,
        // 4, last flags), giving GetSize's 19 with the token byte. Any version not listed throws
        // NotImplementedException.
        if (version != ExcelVersion.Version2007 && version != ExcelVersion.Version2010 && version != ExcelVersion.Version2013 && version != ExcelVersion.Version2016)
        {
            throw new NotImplementedException();
        }
        firstRow = provider.ReadInt32(offset);
        offset += 4;
        lastRow = provider.ReadInt32(offset);
        offset += 4;
        firstColumn = provider.ReadInt32(offset);
        offset += 4;
        firstFlags = provider.ReadByte(offset++);
        lastColumn = provider.ReadInt32(offset);
        offset += 4;
        lastFlags = provider.ReadByte(offset++);
    }

    /// <summary>
    /// Inverse of GetAreaKind: 1, 2 and 3 give tArea1, tArea2 and tArea3; any other code throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static FormulaToken TokenFromCode(int code)
    {
        switch (code)
        {
            case 1:
                return FormulaToken.tArea1;
            case 2:
                return FormulaToken.tArea2;
            case 3:
                return FormulaToken.tArea3;
        }
        throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));
    }

    public static int GetAreaKind(FormulaToken token)
    {
        if (token == FormulaToken.tArea1)
        {
            return 1;
        }
        if (token == FormulaToken.tArea2)
        {
            return 2;
        }
        if (token == FormulaToken.tArea3)
        {
            return 3;
        }
        throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 17));
    }

    /// <summary>
    /// Byte count including the leading token byte: 1 + 2 + 2 + 1 + 1 + 1 + 1 = 9 for 97-2003, and
    /// 1 + 4 + 4 + 4 + 1 + 4 + 1 = 19 for the later versions; any other version throws.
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
        throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 7));
    }

    /// <summary>
    /// Chooses one of five text forms. The workbook comes from formulaUtil, so with a null
    /// formulaUtil both span tests are false and the general corner-to-corner form is used.
    /// </summary>
    public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isR1C1, NumberFormatInfo numberInfo, bool isForSerialization)
    {
        XlsWorkbook book = formulaUtil != null ? (XlsWorkbook)formulaUtil.ParentWorkbook : null;
        bool spansAllColumns = IsFullColumnRange(book);
        bool spansAllRows = ReachesLastRow(book);
        // Whole-row area in R1C1 mode: only the two row parts are written, each through the
        // Ref3DPtg helper against the anchor row.
        if (spansAllColumns && isR1C1)
        {
            return Ref3DPtg.__n4e07408562bedb8b60ce05c1(row, RecordTableEnumerator.b("", 7), FirstRow(), IsFirstRowRelative()) + RecordTableEnumerator.b("", 7) + Ref3DPtg.__n4e07408562bedb8b60ce05c1(row, RecordTableEnumerator.b("", 7), LastRow(), IsFirstRowRelative());
        }
        // Whole-column area in R1C1 mode: only the two column parts are written, against the
        // anchor column.
        if (spansAllRows && isR1C1)
        {
            return Ref3DPtg.__n4e07408562bedb8b60ce05c1(column, RecordTableEnumerator.b("", 7), FirstColumn(), IsFirstColumnRelative()) + RecordTableEnumerator.b("", 7) + Ref3DPtg.__n4e07408562bedb8b60ce05c1(column, RecordTableEnumerator.b("", 7), LastColumn(), IsFirstColumnRelative());
        }
        // Whole-row area in A1 mode prints one-based row numbers only: rows 2..4 print as 3 and 5
        // around the separator string.
        if (spansAllColumns)
        {
            return RecordTableEnumerator.b("", 7) + (FirstRow() + 1).ToString() + RecordTableEnumerator.b("", 7) + (LastRow() + 1).ToString();
        }
        // Whole-column area in A1 mode: the one-based column numbers are passed to
        // AddressHelper.kr.
        if (spansAllRows)
        {
            return RecordTableEnumerator.b("", 7) + AddressHelper.kr(FirstColumn() + 1) + RecordTableEnumerator.b("", 7) + AddressHelper.kr(LastColumn() + 1);
        }
        // General case: each corner is formatted with its own row and column relativity against
        // the anchor cell, and the two results are joined.
        return Ref3DPtg.__n4e07408562bedb8b60ce05c1(row, column, FirstRow(), FirstColumn(), IsFirstRowRelative(), IsFirstColumnRelative(), isR1C1) + RecordTableEnumerator.b("", 7) + Ref3DPtg.__n4e07408562bedb8b60ce05c1(row, column, LastRow(), LastColumn(), IsLastRowRelative(), IsLastColumnRelative(), isR1C1);
    }

    /// <summary>
    /// Starts from the base class's bytes with the token at index 0, so that array must hold at
    /// least 9 or 19 bytes for the branch taken; fields are written from offset 1 in the order
    /// InfillPTG reads them.
    /// </summary>
    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] result = base.ToByteArray(version);
        int offset = 1;
        if (version == ExcelVersion.Version97to2003)
        {
            // Rows above 65535 or columns above 255 do not fit this layout; the token byte is
            // replaced by GetFormulaToken's token, and the casts below still write the low bits,
            // so row 70000 is stored as 4464.
            if (firstRow > 65535 || lastRow > 65535 || firstColumn > 255 || lastColumn > 255)
            {
                result[0] = (byte)GetFormulaToken();
            }
            BitConverter.GetBytes((ushort)firstRow).CopyTo(result, offset);
            offset += 2;
            BitConverter.GetBytes((ushort)lastRow).CopyTo(result, offset);
            offset += 2;
            result[offset++] = (byte)firstColumn;
            result[offset++] = firstFlags;
            result[offset++] = (byte)lastColumn;
        }
        else if (version == ExcelVersion.Version2007 || version == ExcelVersion.Version2010 || version == ExcelVersion.Version2013 || version == ExcelVersion.Version2016)
        {
            BitConverter.GetBytes(firstRow).CopyTo(result, offset);
            offset += 4;
            BitConverter.GetBytes(lastRow).CopyTo(result, offset);
            offset += 4;
            BitConverter.GetBytes(firstColumn).CopyTo(result, offset);
            offset += 4;
            result[offset++] = firstFlags;
            BitConverter.GetBytes(lastColumn).CopyTo(result, offset);
            offset += 4;
        }
        // lastFlags is written after either branch, landing at offset 8 or 18; for an unlisted
        // version only this byte is written, at offset 1.
        result[offset] = lastFlags;
        return result;
    }

    /// <summary>
    /// Shifts a copied formula's area: only parts flagged relative move, absolute parts keep their
    /// value. The new values go onto the object returned by base.Offset, not onto this.
    /// </summary>
    public override Ptg Offset(int rowOffset, int columnOffset, XlsWorkbook book)
    {
        ReferenceFactory result = (ReferenceFactory)base.Offset(rowOffset, columnOffset, book);
        int newFirstRow = IsFirstRowRelative() ? FirstRow() + rowOffset : FirstRow();
        int newFirstColumn = IsFirstColumnRelative() ? FirstColumn() + columnOffset : FirstColumn();
        int newLastRow = IsLastRowRelative() ? LastRow() + rowOffset : LastRow();
        int newLastColumn = IsLastColumnRelative() ? LastColumn() + columnOffset : LastColumn();
        // If any shifted part leaves 0..Max - 1, the area is replaced by FormulaUtil.cmh with
        // GetFormulaToken's token and this instance; for example, a relative first row 2 shifted
        // by -5 gives -3 and takes this path.
        if (newFirstRow < 0 || newFirstRow > book.MaxRowCount - 1
            || newFirstColumn < 0 || newFirstColumn > book.MaxColumnCount - 1
            || newLastRow < 0 || newLastRow > book.MaxRowCount - 1
            || newLastColumn < 0 || newLastColumn > book.MaxColumnCount - 1)
        {
            FormulaToken token = GetFormulaToken();
            return FormulaUtil.cmh(token, new object[] { this });
        }
        result.SetFirstRow(newFirstRow);
        result.SetFirstColumn(newFirstColumn);
        result.SetLastRow(newLastRow);
        result.SetLastColumn(newLastColumn);
        return result;
    }

    /// <summary>
    /// Adjusts the area for a block of cells moved from sourceRect to destRect. Formulas on the
    /// source sheet go to MoveWithinRectangle, which works on this instance rather than on the base
    /// result.
    /// </summary>
    public override Ptg Offset(int currentSheetIndex, int tokenRow, int tokenColumn, int sourceSheetIndex, Rectangle sourceRect, int destSheetIndex, Rectangle destRect, out bool changed, XlsWorkbook book)
    {
        ReferenceFactory result = (ReferenceFactory)base.Offset(currentSheetIndex, tokenRow, tokenColumn, sourceSheetIndex, sourceRect, destSheetIndex, destRect, out changed, book);
        if (currentSheetIndex == sourceSheetIndex)
        {
            return MoveWithinRectangle(sourceSheetIndex, sourceRect, destSheetIndex, destRect, ref changed, book);
        }
        // Otherwise only a formula sitting inside destRect on a destination sheet other than the
        // source is rewritten; every other case returns the base result with changed as the base
        // set it.
        if (currentSheetIndex != destSheetIndex || sourceSheetIndex == destSheetIndex || !RectangleContains(destRect, tokenRow, tokenColumn))
        {
            return result;
        }
        // The offset is the distance between the rectangles' top-left corners; for example, source
        // top 3 and dest top 10 give rowOffset 7.
        int rowOffset = destRect.Top - sourceRect.Top;
        int columnOffset = destRect.Left - sourceRect.Left;
        changed = true;
        return result.CreateMovedPtg(result, sourceSheetIndex, sourceRect, destSheetIndex, rowOffset, columnOffset);
    }

    /// <summary>
    /// Produces a relative-area token chosen by RelativeAreaNToken.IndexToToken from the area kind.
    /// Relative parts become offsets from (row, column), so a relative first row 10 with row 4
    /// becomes 6. Rows stay as stored when the area covers every row, columns when it covers every
    /// column. Both flag bytes are copied unchanged.
    /// </summary>
    public override Ptg ConvertPtgToNPtg(IWorkbook book, int row, int column)
    {
        FormulaToken token = RelativeAreaNToken.IndexToToken(GetBaseTokenCode());
        RelativeAreaNToken result = (RelativeAreaNToken)FormulaUtil.cmg(token);
        bool spansAllColumns = IsFullColumnRange(book);
        bool spansAllRows = ReachesLastRow(book);
        int newFirstRow = IsFirstRowRelative() && !spansAllRows ? FirstRow() - row : FirstRow();
        // Column values are narrowed to short before they are stored on the result.
        short newFirstColumn = IsFirstColumnRelative() && !spansAllColumns ? (short)(FirstColumn() - column) : (short)FirstColumn();
        int newLastRow = IsLastRowRelative() && !spansAllRows ? LastRow() - row : LastRow();
        short newLastColumn = IsLastColumnRelative() && !spansAllColumns ? (short)(LastColumn() - column) : (short)LastColumn();
        result.SetFirstRow(newFirstRow);
        result.SetFirstColumn(newFirstColumn);
        result.SetLastRow(newLastRow);
        result.SetLastColumn(newLastColumn);
        result.SetFirstFlags(FirstFlags());
        result.SetLastFlags(LastFlags());
        return result;
    }

    /// <summary>
    /// Converts whole-row and whole-column areas between the 97-2003 and 2007 grid sizes by
    /// changing this instance in place; both versions' limits come from UtilityMethods.buc.
    /// </summary>
    public ReferenceFactory ClampToBounds(bool toExcel97)
    {
        int maxRows2007;
        int maxColumns2007;
        int maxRows97;
        int maxColumns97;
        UtilityMethods.buc(out maxRows2007, out maxColumns2007, ExcelVersion.Version2007);
        UtilityMethods.buc(out maxRows97, out maxColumns97, ExcelVersion.Version97to2003);
        if (toExcel97)
        {
            // Toward 97-2003: an area covering all 2007 columns is cut to the last 97-2003 column,
            // or one covering all 2007 rows to the last 97-2003 row; the column case is tested
            // first and only one applies.
            if (FirstColumn() == 0 && LastColumn() == maxColumns2007 - 1)
            {
                SetLastColumn(maxColumns97 - 1);
                return this;
            }
            if (FirstRow() == 0 && LastRow() == maxRows2007 - 1)
            {
                SetLastRow(maxRows97 - 1);
                return this;
            }
            // Any other area past the 97-2003 limits comes back as a new AreaPtgCopy from CopyPtg,
            // and this instance keeps its values.
            if (FirstColumn() > maxColumns97 || LastColumn() > maxColumns97 || FirstRow() > maxRows97 || LastRow() > maxRows97)
            {
                return CopyPtg();
            }
            return this;
        }
        // Toward 2007: a full 97-2003 column span or row span is widened to the 2007 maximum; any
        // other area is returned unchanged.
        if (FirstColumn() == 0 && LastColumn() == maxColumns97 - 1)
        {
            SetLastColumn(maxColumns2007 - 1);
            return this;
        }
        if (FirstRow() == 0 && LastRow() == maxRows97 - 1)
        {
            SetLastRow(maxRows2007 - 1);
        }
        return this;
    }

    /// <summary>
    /// Builds the 3-D area for a formula on the destination sheet. If the area lies inside rect it
    /// is shifted and pointed at destSheetIndex, otherwise it keeps its coordinates and points at
    /// sheetIndex. Containment is tested on this instance while coordinates are read from source.
    /// </summary>
    private Ptg CreateMovedPtg(ReferenceFactory source, int sheetIndex, Rectangle rect, int destSheetIndex, int rowOffset, int columnOffset)
    {
        int index = sheetIndex;
        bool isInside = IsContainedIn(rect);
        int newFirstRow = source.FirstRow();
        int newFirstColumn = source.FirstColumn();
        int newLastRow = source.LastRow();
        int newLastColumn = source.LastColumn();
        if (isInside)
        {
            index = destSheetIndex;
            newFirstRow += rowOffset;
            newFirstColumn += columnOffset;
            newLastRow += rowOffset;
            newLastColumn += columnOffset;
        }
        // The 3-D token comes from the same area kind 1..3; the argument array order is sheet,
        // first row, first column, last row, last column, first flags, last flags, as in the other
        // 3-D constructions below.
        FormulaToken token = Area3dPtg.__n4e07408562bedb8b60ce05c1(GetBaseTokenCode());
        return FormulaUtil.cmh(token, new object[] { index, newFirstRow, newFirstColumn, newLastRow, newLastColumn, firstFlags, lastFlags });
    }

    /// <summary>
    /// Contained when both the first and last corners pass RectangleContains; the other two corners
    /// are not tested.
    /// </summary>
    private bool IsContainedIn(Rectangle rect)
    {
        return RectangleContains(rect, FirstRow(), FirstColumn()) && RectangleContains(rect, LastRow(), LastColumn());
    }

    /// <summary>
    /// Before moving, the last row must stay within 0..MaxRowCount - 1, the first column at or
    /// above 0 and the last column at or below MaxColumnCount - 1; otherwise the area is replaced
    /// using its current ToString text, and changed is not set.
    /// </summary>
    private Ptg MoveArea(int sheetIndex, int destSheetIndex, int rowOffset, int columnOffset, ref bool changed, XlsWorkbook book)
    {
        if (lastRow + rowOffset < 0
            || firstColumn + columnOffset < 0
            || lastRow + rowOffset > book.MaxRowCount - 1
            || lastColumn + columnOffset > book.MaxColumnCount - 1)
        {
            FormulaToken errorToken = GetFormulaToken();
            return FormulaUtil.cmh(errorToken, ToString(book.FormulaUtil), (IWorkbook)book);
        }
        // Across sheets a new 3-D area is built on destSheetIndex and this instance stays as is;
        // on the same sheet the fields shift in place and this is returned. Both paths set
        // changed.
        if (sheetIndex != destSheetIndex)
        {
            changed = true;
            FormulaToken token = Area3dPtg.__n4e07408562bedb8b60ce05c1(GetBaseTokenCode());
            return FormulaUtil.cmh(token, new object[] { destSheetIndex, firstRow + rowOffset, firstColumn + columnOffset, lastRow + rowOffset, lastColumn + columnOffset, firstFlags, lastFlags });
        }
        firstRow += rowOffset;
        lastRow += rowOffset;
        firstColumn += columnOffset;
        lastColumn += columnOffset;
        changed = true;
        return this;
    }

    /// <summary>
    /// Moves only the top-left corner. Outside the grid it returns the token built from ToString();
    /// if the new corner would pass the last row or column it does nothing and leaves changed
    /// alone. For example, rows 5..7 with rowOffset 3 give new row 8 &gt; 7, so the area stays.
    /// </summary>
    private Ptg MoveFirstCell(int sheetIndex, int destSheetIndex, int rowOffset, int columnOffset, ref bool changed, IWorkbook book)
    {
        int newRow = firstRow + rowOffset;
        int newColumn = firstColumn + columnOffset;
        if (newRow < 0 || newColumn < 0 || newRow > book.MaxRowCount - 1 || newColumn > book.MaxColumnCount - 1)
        {
            FormulaToken errorToken = GetFormulaToken();
            return FormulaUtil.cmh(errorToken, ToString());
        }
        if (newRow > lastRow || newColumn > lastColumn)
        {
            return this;
        }
        if (sheetIndex != destSheetIndex)
        {
            changed = true;
            FormulaToken token = Area3dPtg.__n4e07408562bedb8b60ce05c1(GetBaseTokenCode());
            return FormulaUtil.cmh(token, new object[] { destSheetIndex, newRow, newColumn, lastRow, lastColumn, firstFlags, lastFlags });
        }
        firstRow = newRow;
        firstColumn = newColumn;
        changed = true;
        return this;
    }

    /// <summary>
    /// Mirror of MoveFirstCell for the bottom-right corner: a move that would put it above the
    /// first row or left of the first column is ignored, as with rows 5..7 and rowOffset -3, which
    /// gives 4 &lt; 5.
    /// </summary>
    private Ptg MoveLastCell(int sheetIndex, int destSheetIndex, int rowOffset, int columnOffset, ref bool changed, IWorkbook book)
    {
        int newRow = lastRow + rowOffset;
        int newColumn = lastColumn + columnOffset;
        if (newRow < 0 || newColumn < 0 || newRow > book.MaxRowCount - 1 || newColumn > book.MaxColumnCount - 1)
        {
            FormulaToken errorToken = GetFormulaToken();
            return FormulaUtil.cmh(errorToken, ToString());
        }
        if (newRow < firstRow || newColumn < firstColumn)
        {
            return this;
        }
        if (sheetIndex != destSheetIndex)
        {
            changed = true;
            FormulaToken token = Area3dPtg.__n4e07408562bedb8b60ce05c1(GetBaseTokenCode());
            return FormulaUtil.cmh(token, new object[] { destSheetIndex, firstRow, firstColumn, newRow, newColumn, firstFlags, lastFlags });
        }
        lastRow = newRow;
        lastColumn = newColumn;
        changed = true;
        return this;
    }

    /// <summary>
    /// These four edge tests are each true only when both ends of the named edge lie in rect, so an
    /// edge partly inside counts as outside.
    /// </summary>
    private bool IsFirstRowInRectangle(Rectangle rect)
    {
        return RectangleContains(rect, FirstRow(), FirstColumn()) && RectangleContains(rect, FirstRow(), LastColumn());
    }

    private bool IsLastRowInRectangle(Rectangle rect)
    {
        return RectangleContains(rect, LastRow(), FirstColumn()) && RectangleContains(rect, LastRow(), LastColumn());
    }

    private bool IsFirstColumnInRectangle(Rectangle rect)
    {
        return RectangleContains(rect, FirstRow(), FirstColumn()) && RectangleContains(rect, LastRow(), FirstColumn());
    }

    private bool IsLastColumnInRectangle(Rectangle rect)
    {
        return RectangleContains(rect, FirstRow(), LastColumn()) && RectangleContains(rect, LastRow(), LastColumn());
    }

    /// <summary>
    /// Used for formulas on the sheet the block leaves. The offset comes from the rectangles'
    /// top-left corners, and a zero move on the same sheet returns at once.
    /// </summary>
    private Ptg MoveWithinRectangle(int sheetIndex, Rectangle source, int destSheetIndex, Rectangle dest, ref bool changed, XlsWorkbook book)
    {
        int rowOffset = dest.Top - source.Top;
        int columnOffset = dest.Left - source.Left;
        if (rowOffset == 0 && columnOffset == 0 && sheetIndex == destSheetIndex)
        {
            return this;
        }
        // Which rectangle each corner is tested against depends on direction: moving up, the first
        // corner is tested against source and the last against dest; otherwise the first against
        // dest and the last against source.
        bool firstCellInside = rowOffset < 0
            ? RectangleContains(source, FirstRow(), FirstColumn())
            : RectangleContains(dest, FirstRow(), FirstColumn());
        bool lastCellInside = rowOffset < 0
            ? RectangleContains(dest, LastRow(), LastColumn())
            : RectangleContains(source, LastRow(), LastColumn());
        // When neither corner qualifies, an area running over every row is left alone; any other
        // area is kept unless it contains dest's top at its left column or dest's bottom at its
        // right column.
        if (!firstCellInside && !lastCellInside)
        {
            if (book.MaxRowCount - 1 == LastRow() && FirstRow() == 0)
            {
                return this;
            }
            Rectangle area = Rectangle.FromLTRB(FirstColumn(), FirstRow(), LastColumn(), LastRow());
            bool topInside = RectangleContains(area, dest.Top, area.Left);
            bool bottomInside = RectangleContains(area, dest.Bottom, area.Right);
            if (!topInside && !bottomInside)
            {
                return this;
            }
        }
        // A same-sheet move along one axis goes to ShiftRows or ShiftColumns; a diagonal or
        // cross-sheet move goes to MoveArea only when a corner qualified.
        if (columnOffset == 0 && sheetIndex == destSheetIndex)
        {
            return ShiftRows(sheetIndex, source, rowOffset, dest, ref changed, book);
        }
        if (rowOffset == 0 && sheetIndex == destSheetIndex)
        {
            return ShiftColumns(sheetIndex, source, columnOffset, dest, ref changed, book);
        }
        if (firstCellInside || lastCellInside)
        {
            return MoveArea(sheetIndex, destSheetIndex, rowOffset, columnOffset, ref changed, book);
        }
        return this;
    }

    /// <summary>
    /// Vertical move on one sheet. The top edge counts as moving when firstRow is at or below
    /// source.Y; the bottom edge is tested against dest when moving up and source when moving down.
    /// Both moving shifts the whole area; one moving adjusts just that end.
    /// </summary>
    private Ptg ShiftRows(int sheetIndex, Rectangle source, int rowOffset, Rectangle dest, ref bool changed, XlsWorkbook book)
    {
        bool firstRowMoves = firstRow >= source.Y;
        bool lastRowMoves = rowOffset < 0 ? IsLastRowInRectangle(dest) : IsLastRowInRectangle(source);
        Rectangle area = Rectangle.FromLTRB(FirstColumn(), FirstRow(), LastColumn(), LastRow());
        if (firstRowMoves && lastRowMoves)
        {
            return MoveArea(sheetIndex, sheetIndex, rowOffset, 0, ref changed, book);
        }
        if (firstRowMoves)
        {
            return MoveFirstRows(sheetIndex, rowOffset, source, dest, ref changed, book);
        }
        if (lastRowMoves)
        {
            return MoveLastRows(sheetIndex, rowOffset, source, dest, ref changed, book);
        }
        // When neither edge moves, an area not overlapping dest is untouched; Rectangle.Intersect
        // yields an empty rectangle when there is no overlap.
        Rectangle intersection = Rectangle.Intersect(area, dest);
        if (intersection.IsEmpty)
        {
            return this;
        }
        // An area starting above the block only moves its end, and only when the block's bottom is
        // at or above LastRow; an area starting at or below source.Top shifts entirely.
        if (source.Top > FirstRow())
        {
            if (source.Bottom <= LastRow())
            {
                SetLastRow(LastRow() + rowOffset);
            }
            return this;
        }
        SetFirstRow(FirstRow() + rowOffset);
        SetLastRow(LastRow() + rowOffset);
        return this;
    }

    /// <summary>
    /// Top-edge move. Moving up, both corners go in place through MoveFirstCell and MoveLastCell,
    /// each with its own bounds and crossing checks, and their return values are not used. Moving
    /// down, the whole area shifts unless the new first row would pass LastRow.
    /// </summary>
    private Ptg MoveFirstRows(int sheetIndex, int rowOffset, Rectangle source, Rectangle dest, ref bool changed, IWorkbook book)
    {
        if (rowOffset < 0)
        {
            MoveFirstCell(sheetIndex, sheetIndex, rowOffset, 0, ref changed, book);
            MoveLastCell(sheetIndex, sheetIndex, rowOffset, 0, ref changed, book);
            return this;
        }
        if (FirstRow() + rowOffset > LastRow())
        {
            return this;
        }
        SetFirstRow(FirstRow() + rowOffset);
        SetLastRow(LastRow() + rowOffset);
        return this;
    }

    /// <summary>
    /// Bottom-edge move: moving down goes through MoveLastCell; moving up lowers LastRow unless it
    /// would fall below FirstRow, so rows 5..7 with -3 give 4 and the area stays.
    /// </summary>
    private Ptg MoveLastRows(int sheetIndex, int rowOffset, Rectangle source, Rectangle dest, ref bool changed, IWorkbook book)
    {
        if (rowOffset > 0)
        {
            return MoveLastCell(sheetIndex, sheetIndex, rowOffset, 0, ref changed, book);
        }
        if (LastRow() + rowOffset < FirstRow())
        {
            return this;
        }
        SetLastRow((ushort)(LastRow() + rowOffset));
        return this;
    }

    /// <summary>
    /// Horizontal counterpart of ShiftRows, but both edges are tested against source in either
    /// direction. When neither edge lies in source, an area starting at or right of source.Left
    /// shifts entirely; one starting left of it moves only its last column, and only when
    /// source.Right is at or left of LastColumn.
    /// </summary>
    private Ptg ShiftColumns(int sheetIndex, Rectangle source, int columnOffset, Rectangle dest, ref bool changed, XlsWorkbook book)
    {
        bool firstColumnInside = IsFirstColumnInRectangle(source);
        bool lastColumnInside = IsLastColumnInRectangle(source);
        if (firstColumnInside && lastColumnInside)
        {
            return MoveArea(sheetIndex, sheetIndex, 0, columnOffset, ref changed, book);
        }
        if (firstColumnInside)
        {
            return MoveFirstColumns(sheetIndex, columnOffset, source, dest, ref changed, book);
        }
        if (lastColumnInside)
        {
            return MoveLastColumns(sheetIndex, columnOffset, source, dest, ref changed, book);
        }
        if (source.Left <= FirstColumn())
        {
            SetFirstColumn(FirstColumn() + columnOffset);
            SetLastColumn(LastColumn() + columnOffset);
            return this;
        }
        if (source.Right <= LastColumn())
        {
            SetLastColumn(LastColumn() + columnOffset);
        }
        return this;
    }

    /// <summary>
    /// Left-edge move: moving left goes through MoveFirstCell; moving right is ignored if it would
    /// pass LastColumn. If dest starts past source.Right the first column shifts by the offset,
    /// otherwise it becomes source.Right + 1, so source.Right 4 gives column 5. Values pass through
    /// a byte cast.
    /// </summary>
    private Ptg MoveFirstColumns(int sheetIndex, int columnOffset, Rectangle source, Rectangle dest, ref bool changed, IWorkbook book)
    {
        if (columnOffset < 0)
        {
            return MoveFirstCell(sheetIndex, sheetIndex, 0, columnOffset, ref changed, book);
        }
        if (FirstColumn() + columnOffset > LastColumn())
        {
            return this;
        }
        if (dest.Left > source.Right)
        {
            SetFirstColumn((byte)(FirstColumn() + columnOffset));
        }
        else
        {
            SetFirstColumn((byte)(source.Right + 1));
        }
        return this;
    }

    /// <summary>
    /// Right-edge mirror of MoveFirstColumns: moving right goes through MoveLastCell; moving left
    /// is ignored if it would cross FirstColumn. Otherwise the last column shifts by the offset
    /// when dest.Right is past source.Left, or becomes source.Left + 1.
    /// </summary>
    private Ptg MoveLastColumns(int sheetIndex, int columnOffset, Rectangle source, Rectangle dest, ref bool changed, IWorkbook book)
    {
        if (columnOffset > 0)
        {
            return MoveLastCell(sheetIndex, sheetIndex, 0, columnOffset, ref changed, book);
        }
        if (LastColumn() + columnOffset < FirstColumn())
        {
            return this;
        }
        if (dest.Right > source.Left)
        {
            SetLastColumn((byte)(LastColumn() + columnOffset));
        }
        else
        {
            SetLastColumn((byte)(source.Left + 1));
        }
        return this;
    }

    /// <summary>
    /// Returns the sheet range using one-based indices, so row 0 column 0 maps to sheet[1, 1, ...].
    /// A null sheet throws ArgumentNullException; book is not used.
    /// </summary>
    public IXLSRange GetRange(IWorkbook book, IWorksheet sheet)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        // Reversed columns are swapped on this instance itself, so it stays left-to-right after
        // the call; rows are not reordered.
        if (FirstColumn() > LastColumn())
        {
            int column = LastColumn();
            SetLastColumn(FirstColumn());
            SetFirstColumn(column);
        }
        return sheet[FirstRow() + 1, FirstColumn() + 1, LastRow() + 1, LastColumn() + 1];
    }

    /// <summary>
    /// Left and Top are the first column and row, Right and Bottom the last; with FromLTRB the
    /// width is last minus first, so columns 2..5 give Width 3.
    /// </summary>
    public Rectangle GetRectangle()
    {
        return Rectangle.FromLTRB(FirstColumn(), FirstRow(), LastColumn(), LastRow());
    }

    /// <summary>
    /// Inverse of GetRectangle, applied to the object returned by Clone: Left and Right become the
    /// columns, Top and Bottom the rows.
    /// </summary>
    public Ptg UpdateRectangle(Rectangle rect)
    {
        ReferenceFactory result = (ReferenceFactory)Clone();
        result.SetFirstColumn(rect.Left);
        result.SetLastColumn(rect.Right);
        result.SetFirstRow(rect.Top);
        result.SetLastRow(rect.Bottom);
        return result;
    }

    /// <summary>
    /// Passes GetFormulaToken's token and this instance to FormulaUtil.cmh, the same call Offset
    /// makes for an out-of-grid result.
    /// </summary>
    public virtual Ptg CopyAsTokenPtg()
    {
        FormulaToken token = GetFormulaToken();
        return FormulaUtil.cmh(token, new object[] { this });
    }

    /// <summary>
    /// Builds an Area3dPtg on sheetIndex from these coordinates and flags. A token already among
    /// the three 3-D area codes is kept; any other goes through GetAreaKind, which throws unless it
    /// is a plain area token, and the kind is passed to the Area3dPtg helper for the token.
    /// </summary>
    public Ptg ConvertToNPtg(int sheetIndex)
    {
        Ptg result = new Area3dPtg(sheetIndex, FirstRow(), FirstColumn(), LastRow(), LastColumn(), FirstFlags(), LastFlags());
        if (TokenCode == FormulaToken.tArea3d1 || TokenCode == FormulaToken.tArea3d2 || TokenCode == FormulaToken.tArea3d3)
        {
            result.TokenCode = TokenCode;
            return result;
        }
        int code = GetAreaKind(TokenCode);
        result.TokenCode = Area3dPtg.__n4e07408562bedb8b60ce05c1(code);
        return result;
    }
}
