/*
 * Formula token for area references stored relative to a cell, registered for the three tAreaN
 * token codes. ConvertSharedToken builds an absolute AreaPtg by adding a cell position to each
 * relative coordinate. For the 97–2003 format, ToByteArray writes the coordinates minus the stored
 * cell position. ToString briefly shifts the relative coordinates, formats through the base class,
 * then restores them. Column offsets are exposed as signed 16-bit values so that negative offsets
 * survive.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tAreaN2)]
[FormulaTokenAttribute(FormulaToken.tAreaN1)]
[FormulaTokenAttribute(FormulaToken.tAreaN3)]
internal class RelativeAreaNPtg : AreaPtg
{
    /// <summary>
    /// Cell that the address was parsed against. Only the string-address constructor sets these,
    /// and they stay zero otherwise. ToByteArray subtracts them.
    /// </summary>
    private int cellRow;
    private int cellColumn;
    public RelativeAreaNPtg():base()
    {
    }

    public RelativeAreaNPtg(string strData, IWorkbook book)
        : base(strData, book)
    {
    }

    public RelativeAreaNPtg(int row, int column, string column1,
        string column2, string row1, string row2,
        bool bIsArea, IWorkbook book)
    {
        ParseRangeAddresses(row, column, column1, column2, row1, row2, bIsArea, book);
        cellRow = row;
        cellColumn = column;
    }

    public RelativeAreaNPtg(DataProvider provider, int offset, ExcelVersion version)
        : base(provider, offset, version)
    {
    }

    public short FirstColumnOffset
    {
        get
        {
            // Reads the stored column as a signed 16-bit value, so 65535 becomes -1 and can be
            // added as a left offset. The setter maps -1 back to 65535.
            return (short)(ushort)GetFirstColumn();
        }
        set
        {
            SetFirstColumn((int)(ushort)value);
        }
    }
    public short LastColumnOffset
    {
        get
        {
            return (short)(ushort)GetLastColumn();
        }
        set
        {
            SetLastColumn((int)(ushort)value);
        }
    }

    public override Ptg ConvertSharedToken(IWorkbook book, int row, int column)
    {
        int firstColumn;
        int firstRow;
        int lastColumn;
        int lastRow;

        // Areas covering every column or every row keep their stored coordinates; only the other
        // coordinates are offset.
        bool allColumns = SpansAllColumns(book);
        bool allRows = SpansAllRows(book);

        firstColumn = FirstColumnOffset;
        firstRow = GetFirstRow();
        lastColumn = LastColumnOffset;
        lastRow = GetLastRow();

        // Example: an offset of -1 at column 5 gives column 4. Absolute coordinates keep their
        // stored value.
        if (IsFirstColumnRelative() && !allColumns)
        {
            firstColumn = column + FirstColumnOffset;
        }

        if (IsFirstRowRelative() && !allRows)
        {
            firstRow = row + GetFirstRow();
        }

        if (IsLastColumnRelative() && !allColumns)
        {
            lastColumn = column + LastColumnOffset;
        }

        if (IsLastRowRelative() && !allRows)
        {
            lastRow = row + GetLastRow();
        }

        // The 97–2003 format holds byte columns and ushort rows, so out-of-range results wrap; for
        // example, column 256 becomes 0.
        if (book.Version == ExcelVersion.Version97to2003)
        {
            firstColumn = (byte)firstColumn;
            lastColumn = (byte)lastColumn;
            firstRow = (ushort)firstRow;
            lastRow = (ushort)lastRow;
        }

        AreaPtg result = new AreaPtg(firstRow, firstColumn, lastRow, lastColumn,
                GetFirstFlags(), GetLastFlags());

        // The N variant (1, 2 or 3) is carried over so GetAreaToken picks the matching plain area
        // token. Any other token code makes GetAreaNIndex throw.
        int tokenCode = GetAreaNIndex(TokenCode);

        result.TokenCode = AreaPtg.GetAreaToken(tokenCode);

        return result;
    }

    /// <summary>
    /// Maps tAreaN1 to tAreaN3 onto 1 to 3, and FromAreaNIndex is its inverse. Both throw
    /// ArgumentOutOfRangeException for any other input.
    /// </summary>
    public static int GetAreaNIndex(FormulaToken token)
    {
        switch (token)
        {
            case FormulaToken.tAreaN1:
                return 1;
            case FormulaToken.tAreaN2:
                return 2;
            case FormulaToken.tAreaN3:
                return 3;
        }

        throw new ArgumentOutOfRangeException(Resources.ParsingError);
    }

    public static FormulaToken FromAreaNIndex(int index)
    {
        switch (index)
        {
            case 1:
                return FormulaToken.tAreaN1;
            case 2:
                return FormulaToken.tAreaN2;
            case 3:
                return FormulaToken.tAreaN3;
        }

        throw new ArgumentOutOfRangeException(Resources.ParsingError);
    }

    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] result;
        int pointer;
        int firstRow;
        int firstCol;
        int lastRow;
        int lastCol;
        FormulaToken tokenCode;

        if (version != ExcelVersion.Version97to2003)
        {
            return base.ToByteArray(version);
        }

        result = base.ToByteArray(version);
        // Byte 0 holds the token code. The rows take 2 bytes each at offsets 1 and 3, then come
        // the first column, first flags, last column and last flags at offsets 5 to 8.
        pointer = 1;

        // Example: stored row 10 with cellRow 3 is written as 7.
        firstRow = GetFirstRow() - cellRow;
        lastRow = GetLastRow() - cellRow;
        firstCol = FirstColumnOffset - cellColumn;
        lastCol = LastColumnOffset - cellColumn;

        bool fitsInRecord = (firstRow <= ushort.MaxValue) &&
                                (lastRow <= ushort.MaxValue) &&
                                (firstCol <= byte.MaxValue) &&
                                (lastCol <= byte.MaxValue);

        // If any value exceeds the 16-bit row or 8-bit column limit, the token byte is replaced
        // with GetFormulaToken(). The casts below still write only the low bits.
        if (!fitsInRecord)
        {
            tokenCode = GetFormulaToken();
            result[0] = (byte)tokenCode;
        }

        BitConverter.GetBytes((ushort)firstRow).CopyTo(result, pointer);
        pointer += 2;

        BitConverter.GetBytes((ushort)lastRow).CopyTo(result, pointer);
        pointer += 2;

        result[pointer++] = (byte)firstCol;
        result[pointer++] = firstFlags;
        result[pointer++] = (byte)lastCol;
        result[pointer] = lastFlags;

        return result;
    }

    public override string ToString(FormulaUtil formulaUtil, int row,
        int column, bool isPrefix, System.Globalization.NumberFormatInfo numberFormat,
        bool isR1C1Mode)
    {
        int firstRow, lastRow, value;
        short firstColumn, lastColumn;

        firstRow = GetFirstRow();
        firstColumn = FirstColumnOffset;
        lastRow = GetLastRow();
        lastColumn = LastColumnOffset;

        string res;

        // Bit 128 of a flags byte triggers the row shift and bit 64 the column shift, each by row
        // - 1 or column - 1 with wrap-around. Example: row 65530 at row 10 gives 65539, minus
        // 65536 is 3. Column 250 at column 10 gives 259, minus 256 is 3.
        if ((GetFirstFlags() & 128) != 0)
        {
            value = GetFirstRow() + (row - 1);
            if (value > 65535)
            {
                value = GetFirstRow() + (row - 1) - 65535 - 1;
            }
            SetFirstRow(value);
        }
        if ((GetFirstFlags() & 64) != 0)
        {
            value = FirstColumnOffset + (column - 1);
            if (value > 255)
            {
                value = FirstColumnOffset + (column - 1) - 255 - 1;
            }
            FirstColumnOffset = (short)value;
        }

        if ((GetLastFlags() & 128) != 0)
        {
            value = GetLastRow() + (row - 1);
            if (value > 65535)
            {
                value = GetLastRow() + (row - 1) - 65535 - 1;
            }
            SetLastRow(value);
        }
        if ((GetLastFlags() & 64) != 0)
        {
            value = LastColumnOffset + (column - 1);
            if (value > 255)
            {
                value = LastColumnOffset + (column - 1) - 255 - 1;
            }
            LastColumnOffset = (short)value;
        }

        res = base.ToString(formulaUtil, row, column, isPrefix, numberFormat, isR1C1Mode);
        // Restores the saved coordinates after base.ToString, so formatting leaves the token
        // unchanged.
        SetFirstRow(firstRow);
        FirstColumnOffset = firstColumn;
        SetLastRow(lastRow);
        LastColumnOffset = lastColumn;
        return res;
    }
}
