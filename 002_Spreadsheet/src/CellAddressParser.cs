/*
 * Converts spreadsheet cell addresses into zero-based row and column indices and checks them
 * against the sheet limits. ParseReference sends a letter-led address either to the
 * letters-and-number parser or to the R1C1 parser. ParseRangeBounds splits a colon range into its
 * corner positions. Failures surface as plain exceptions whose text comes from CellFormatException
 * with a numeric message code.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet;

internal class CellAddressParser
{
    /// <summary>
    /// Largest allowed zero-based row index, giving 1048576 rows.
    /// </summary>
    internal const Int32 MaxRowIndex = 1048575;
    /// <summary>
    /// Largest allowed zero-based column index, giving 1024 columns.
    /// </summary>
    internal const Int32 MaxColumnIndex = 1023;

    /// <summary>
    /// To get the row and column index from a cell reference made of column letters and a row number
    /// </summary>
    /// <param name="range">Cell reference</param>
    /// <param name="row">Row index</param>
    /// <param name="column">Column index</param>
    public static void ParseCellReference(string range, out Int32 row, out Int32 column)
    {
        Int32 j;
        int resType = 3;

        // Shape check before any parsing: the reference must start with a letter and end with a
        // digit, otherwise message code 3 is thrown.
        if (range == null || !char.IsLetter(range, 0) || !char.IsDigit(range, range.Length - 1))
            throw new System.Exception(CellFormatException.GenerateMessage("", resType));

        range = range.ToUpper();
        column = 0;
        for (j = 0; j < range.Length; j++)
        {
            if (char.IsLetter(range[j]) == false)
                break;
            // Reads the leading letters as a base-26 number with A=1, so "AA" gives 1*26+1 = 27.
            // The loop leaves j on the first non-letter.
            column = column * 26 + range[j] - 'A' + 1;
        }
        // Converts to zero-based: for "B3" the column is 2 here and ends as 1.
        if (column > 0)
            column--;

        try
        {
            // Everything after the letters must parse as an integer. "B3" gives row 3, stored as
            // 2, while a row of 0 stays 0. A parse failure is rethrown as the same format error.
            row = Int32.Parse(range.Substring(j));
            if (row > 0)
                row--;
        }
        catch (System.Exception)
        {
            throw new System.Exception(CellFormatException.GenerateMessage("", resType));
        }

        // Bounds are checked on the zero-based values.
        if (row > MaxRowIndex || column > MaxColumnIndex)
            throw new System.Exception(CellFormatException.GenerateMessage("", resType));
    }

    /// <summary>
    /// Picks the parser by shape. When both R and C appear and C is at least two positions after R,
    /// as in "R2C3", the R1C1 parser runs. Otherwise, as in "RC5" or "B7", the letters-and-number
    /// parser runs. Null, or a first character that is not a letter, throws message code 13.
    /// </summary>
    internal static void ParseReference(string addr, out Int32 i, out Int32 j)
    {
        int a, b;

        if (addr == null)
            throw new System.Exception(CellFormatException.GenerateMessage("", 13));
        if (char.IsLetter(addr, 0))
        {
            addr = addr.ToUpper();
            a = addr.IndexOf('R');
            b = addr.IndexOf('C');
            if (b < 0 || a < 0)
                ParseCellReference(addr, out i, out j);
            else if (b > a + 1)
                ParseRowColumnPair(addr, out i, out j);
            else
                ParseCellReference(addr, out i, out j);
        }
        else
        {
            throw new System.Exception(CellFormatException.GenerateMessage("", 13));
        }
    }

    /// <summary>
    /// To get the row and column index from string format
    /// </summary>
    /// <param name="addr">Represnt R1C1 format string</param>
    /// <param name="i">Row index</param>
    /// <param name="j">Column index</param>
    public static void ParseRowColumnPair(string addr, out Int32 i, out Int32 j)
    {
        int res_type = 7;
        // The address must end in digits, otherwise message code 7 is thrown.
        System.Text.RegularExpressions.Regex reg = new Regex(@"\d+$", RegexOptions.IgnoreCase);
        System.Text.RegularExpressions.Match m = reg.Match(addr);

        if (m.Success == false)
            throw new System.Exception(CellFormatException.GenerateMessage("", res_type));

        reg = new Regex(@"\d+$");
        System.Text.RegularExpressions.MatchCollection mc = reg.Matches(addr);
        i = System.Convert.ToInt32(mc[0].Value);
        j = System.Convert.ToInt32(mc[1].Value);


        // Both numbers are one-based here and must be at least 1. The limits are compared before
        // the decrement below, so "R3C2" yields row 2 and column 1.
        if (j < 1 || i < 1 || i > MaxRowIndex || j > MaxColumnIndex)
            throw new System.Exception(CellFormatException.GenerateMessage("", res_type));
        --i;
        --j;
    }

    /// <summary>
    /// Gets row and column
    /// </summary>
    /// <param name="range">Range</param>
    /// <param name="firstRow">Out: Frist row</param>
    /// <param name="firstColumn">Out: First column</param>
    /// <param name="lastRow">Out: Last row</param>
    /// <param name="lastColumn">Out: Last column</param>
    public static int ParseRangeBounds(string range, out Int32 firstRow,
        out Int32 firstColumn, out Int32 lastRow, out Int32 lastColumn)
    {
        // All four outputs start at -1 so they are set before any branch returns.
        firstRow = firstColumn = lastRow = lastColumn = -1;

        // The parts count is the return value: 1 for a single cell, 2 for a range.
        string[] rows = range.Split(':');
        int count = rows.Length;

        Match rangeMatch = FormulaUtil.FullColumnRangeRegex.Match(range);
        // The pattern counts only when it covers the whole string from index 0. This branch spans
        // the columns from 1 to MaxColumnIndex and reads the rows from the named groups after
        // RemoveOdd processes them.
        if (rangeMatch.Success && rangeMatch.Index == 0 && rangeMatch.Length == range.Length)
        {
            firstColumn = 1;
            lastColumn = MaxColumnIndex;
            string firstindex
                = UtilityMethods.RemoveOdd(rangeMatch.Groups["XLModel.Addr.IndexFrom"].Value);
            string lastidxindex
                = UtilityMethods.RemoveOdd(rangeMatch.Groups["XLModel.Addr.IndexTo"].Value);
            firstRow = Convert.ToInt32(firstindex);
            lastRow = Convert.ToInt32(lastidxindex);
            return count;
        }

        rangeMatch = FormulaUtil.FullColumnRangeRegex.Match(range);
        if (rangeMatch.Success && rangeMatch.Index == 0 && rangeMatch.Length == range.Length)
        {
            string firstindex
                = UtilityMethods.RemoveOdd(rangeMatch.Groups["XLModel.Addr.IndexFrom"].Value);
            string lastidxindex
                = UtilityMethods.RemoveOdd(rangeMatch.Groups["XLModel.Addr.IndexTo"].Value);
            // Here the group values are turned into column indices, and the rows span from 1 to
            // MaxRowIndex.
            firstColumn = CellIndexUtility.GetColumnIndex(firstindex);
            lastColumn = CellIndexUtility.GetColumnIndex(lastidxindex);
            firstRow = 1;
            lastRow = MaxRowIndex;
            return count;
        }

        long firstCellIndex = -1;
        if (count >= 1)
        {
            // A single cell sets both corners to the same position.
            firstCellIndex = CellIndexUtility.GetCellIndex(rows[0]);
            firstRow = lastRow = CellIndexUtility.GetRowIndex(firstCellIndex);
            firstColumn = lastColumn = CellIndexUtility.GetColumnIndex(firstCellIndex);
        }

        // Three or more parts, such as "A1:B2:C3", throw ArgumentException.
        if (count == 2)
        {
            long lastCellIndex = CellIndexUtility.GetCellIndex(rows[1]);
            // The second cell replaces the last row and column only when its index differs from
            // the first cell's.
            if (firstCellIndex != lastCellIndex)
            {
                lastRow = CellIndexUtility.GetRowIndex(lastCellIndex);
                lastColumn = CellIndexUtility.GetColumnIndex(lastCellIndex);
            }
        }
        else if (count > 2)
            throw new System.ArgumentException();

        return count;
    }
}
