/*
 * Expands range and list addresses into single cell addresses, reads numeric or true-text values
 * from argument lists, and converts between dates and serial day numbers. It also reads cached
 * cell text, splits text at list separators outside quotes, and selects per-engine registries.
 * ParseArgumentValues and ParseBooleanArguments split their input with SplitArguments, expand each
 * argument containing a colon through ExpandRange, and read each cell through ParseToken.
 * DateFromSerial and ComputeSerialDate both count from the ahat field and shift by one day past
 * serial 59 when DateParsingEnabled is set, so each undoes the other. GetCachedText and
 * GetCellIntValue pick their registry through GetThreadContext, which chooses by BatchDepth.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator5 : IDisposable
{
    #region ExpandRange
    /// <summary>
    /// Expands a range address into the addresses of its single cells.
    /// </summary>
    /// <param name="strRange">Range.</param>
    /// <returns>Return arrays.</returns>
    public string[] ExpandRange(string strRange)
    {
        string[] arrRanges;
        int index;
        int first;
        int second;
        int temp;
        string strSheet;

        const int NODE_TOP = 0;
        const int NODE_LEFT = 1;
        const int NODE_BOTTOM = 2;
        const int NODE_RIGHT = 3;

        int[] arrCells = new int[4];

        // NormalizeColons may rewrite strRange, so the colon is searched only after it runs.
        NormalizeColons(ref strRange);
        index = strRange.IndexOf(':');
        if (index == -1)
        {
            // A text without a colon is never expanded. RangeReplacement characters are turned
            // into colons only in the text that is returned, and a text holding a list separator
            // is split into its arguments instead.
            strRange = strRange.Replace(RangeReplacement, ':');
            index = strRange.IndexOf(ListSeparator());
            if (index != -1)
            {
                return SplitArguments(strRange);
            }
            return new string[] { strRange };
        }

        strSheet = String.Empty;
        // A sheet prefix is recognised only when two '!' characters are present. It is cut out
        // here and put back in front of every produced address, so the corner parsing below sees
        // only the cell part.
        first = strRange.IndexOf('!');
        if (first > -1)
        {
            second = strRange.IndexOf('!', first + 1);
            if (second > -1)
            {
                strSheet = strRange.Substring(first, second + 1);
                strRange = strRange.Replace(strSheet, "");
                index = strRange.IndexOf(':');
            }
        }

        // A letter just before the colon marks a column-only range such as "A:C". It is rebuilt
        // with a row count that is columnTotal when positive, else 50, or whatever
        // ColumnCountSource reports.
        if (index > 0 && char.IsLetter(strRange[index - 1]))
        {
            int rowCount = columnTotal > 0 ? columnTotal : 50;
            if (formulaEngine is ColumnCountSource)
            {
                rowCount = ((ColumnCountSource)formulaEngine).__n5feceb66ffc86f38d952786c();
            }
            // The colon is replaced and rowCount is appended after the second part. The colon
            // index is searched again because the rebuilt text has a different length and layout.
            strRange = strRange.Substring(0, index) + RecordTableEnumerator.b("", 13) + strRange.Substring(index + 1) + rowCount.ToString();
            index = strRange.IndexOf(':');
        }
        else if (index > 0 && char.IsDigit(strRange[index - 1]))
        {
            // This scans left over the digits before the colon. If the scan reaches the start or a
            // non-letter, as in "1:3", the range names whole rows and needs a column bound.
            int pos = index - 2;
            while (pos >= 0 && char.IsDigit(strRange[pos]))
            {
                pos--;
            }
            if (pos == -1 || !char.IsLetter(strRange[pos]))
            {
                // The column bound is sectionCount when positive, else 50, unless the engine
                // implements ISupportsColumnCount.
                int colCount = sectionCount > 0 ? sectionCount : 50;
                if (formulaEngine is ISupportsColumnCount)
                {
                    colCount = ((ISupportsColumnCount)formulaEngine).GetColumnCount();
                }
                strRange = string.Concat(new string[]
                {
                    RecordTableEnumerator.b("", 13),
                    strRange.Substring(0, index),
                    RecordTableEnumerator.b("", 13),
                    CellLabel.agxr(colCount),
                    strRange.Substring(index + 1)
                });
                index = strRange.IndexOf(':');
            }
        }

        // The first part of the text gives the top and left corner and the second part gives the
        // bottom and right corner.
        arrCells[NODE_TOP] = ParseTokenIndex(strRange.Substring(0, index));
        arrCells[NODE_LEFT] = ParseColumnIndex(strRange.Substring(0, index));
        arrCells[NODE_BOTTOM] = ParseTokenIndex(strRange.Substring(index + 1, strRange.Length - index - 1));
        arrCells[NODE_RIGHT] = ParseColumnIndex(strRange.Substring(index + 1, strRange.Length - index - 1));

        // The swaps put the corners in order, so "C3:A1" expands to the same cells as "A1:C3".
        if (arrCells[NODE_TOP] > arrCells[NODE_BOTTOM])
        {
            temp = arrCells[NODE_BOTTOM];
            arrCells[NODE_BOTTOM] = arrCells[NODE_TOP];
            arrCells[NODE_TOP] = temp;
        }
        if (arrCells[NODE_LEFT] > arrCells[NODE_RIGHT])
        {
            temp = arrCells[NODE_RIGHT];
            arrCells[NODE_RIGHT] = arrCells[NODE_LEFT];
            arrCells[NODE_LEFT] = temp;
        }

        // The array holds one slot per cell: A1:B3 spans 3 rows and 2 columns, giving 6 slots.
        arrRanges = new string[(arrCells[NODE_BOTTOM] - arrCells[NODE_TOP] + 1) *
            (arrCells[NODE_RIGHT] - arrCells[NODE_LEFT] + 1)];

        int num2 = 0;
        // Rows are the outer loop, so the order is every column of the first row, then every
        // column of the next row.
        for (int i = arrCells[NODE_TOP]; i <= arrCells[NODE_BOTTOM]; i++)
        {
            for (int j = arrCells[NODE_LEFT]; j <= arrCells[NODE_RIGHT]; j++)
            {
                try
                {
                    // Each address is the sheet prefix, then CellLabel.agxr of the column, then
                    // the row number.
                    arrRanges[num2++] = strSheet + CellLabel.agxr(j) + i.ToString();
                }
                catch { }
            }
        }
        return arrRanges;
    }
    #endregion ExpandRange

    #region DateFromSerial
    /// <summary>
    /// Converts a serial day number to a date.
    /// </summary>
    /// <param name="serial">Serial day number.</param>
    /// <returns>Return date.</returns>
    private DateTime DateFromSerial(int serial)
    {
        // Serial 1 maps to ahat itself. With DateParsingEnabled, serials above 60 lose one more
        // day, so 61 becomes ahat plus 59 days.
        serial--;
        if (DateParsingEnabled && serial > 59)
        {
            serial--;
        }
        return ahat.AddDays((double)serial);
    }
    #endregion DateFromSerial

    #region ParseArgumentValues
    /// <summary>
    /// Reads the numeric values of an argument list.
    /// </summary>
    /// <param name="strArguments">Arguments.</param>
    /// <returns>Return values.</returns>
    private double[] ParseArgumentValues(string strArguments)
    {
        double num;
        string strText = "";
        ArrayList list = new ArrayList();

        // NormalizeName runs before splitting, so the separators are found in the normalized text.
        NormalizeName(ref strArguments);
        string[] strArray2 = SplitArguments(strArguments);
        for (int index = 0; index < strArray2.Length; index++)
        {
            string strArgument = strArray2[index];
            // Inside a range, blank and non-numeric cells are skipped, so they change neither the
            // count nor the sum of the values.
            if (strArgument.IndexOf(':') > -1)
            {
                string[] strArray3 = ExpandRange(strArgument);
                for (int num2 = 0; num2 < strArray3.Length; num2++)
                {
                    try
                    {
                        strText = ParseToken(strArray3[num2]);
                    }
                    catch { }
                    if (strText.Length > 0 && double.TryParse(strText, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out num))
                    {
                        list.Add(num);
                    }
                }
            }
            else
            {
                try
                {
                    strText = ParseToken(strArgument);
                }
                catch { }
                // A single argument that is blank counts as 0, unlike a blank cell inside a range.
                // Non-numeric text is dropped.
                if (strText.Length <= 0)
                {
                    list.Add(0d);
                }
                else if (double.TryParse(strText, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out num))
                {
                    list.Add(num);
                }
            }
        }
        // The ArrayList holds boxed doubles, which ToArray with typeof(double) turns into a typed
        // array.
        return (double[])list.ToArray(typeof(double));
    }
    #endregion ParseArgumentValues

    #region ParseBooleanArguments
    /// <summary>
    /// Reads the values of an argument list, counting the true text as 1.
    /// </summary>
    /// <param name="strArguments">Arguments.</param>
    /// <returns>Return values.</returns>
    private double[] ParseBooleanArguments(string strArguments)
    {
        double num;
        string strText = "";
        ArrayList list = new ArrayList();

        NormalizeName(ref strArguments);
        string[] strArray2 = SplitArguments(strArguments);
        for (int index = 0; index < strArray2.Length; index++)
        {
            string strArgument = strArray2[index];
            if (strArgument.IndexOf(':') > -1)
            {
                string[] strArray3 = ExpandRange(strArgument);
                for (int num2 = 0; num2 < strArray3.Length; num2++)
                {
                    try
                    {
                        strText = ParseToken(strArray3[num2]);
                    }
                    catch { }
                    if (strText.Length > 0)
                    {
                        // The comparison uses the uppercased text, so only a trueText written
                        // without lowercase letters can ever match.
                        if (strText.ToUpper() == trueText)
                        {
                            num = 1d;
                        }
                        else
                        {
                            // When TryParse fails it sets num to 0, so non-numeric, non-true text
                            // is still added as 0 rather than skipped.
                            double.TryParse(strText, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out num);
                        }
                        list.Add(num);
                    }
                }
            }
            else
            {
                try
                {
                    strText = ParseToken(strArgument);
                }
                catch { }
                // Here blank single arguments are skipped, unlike in ParseArgumentValues, where
                // they count as 0.
                if (strText.Length > 0)
                {
                    if (strText.ToUpper() == trueText)
                    {
                        num = 1d;
                    }
                    else
                    {
                        double.TryParse(strText, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out num);
                    }
                    list.Add(num);
                }
            }
        }
        return (double[])list.ToArray(typeof(double));
    }
    #endregion ParseBooleanArguments

    #region GetCachedText
    /// <summary>
    /// Gets the cached text of a cell.
    /// </summary>
    /// <param name="engine">Formula engine.</param>
    /// <param name="row">Row index.</param>
    /// <param name="col">Column index.</param>
    /// <returns>Return cell text.</returns>
    public string GetCachedText(IFormulaEngine engine, int row, int col)
    {
        EngineRegistry cellCalcData;
        string strText;
        string strKey;
        ValueHolder range;

        cellCalcData = GetThreadContext(engine);
        // The key is CellLabel.agxr of the column followed by the row. When the registry's ahnx is
        // set, the string held in ahnt for this engine is put in front of it.
        strKey = CellLabel.agxr(col) + row.ToString();
        if (cellCalcData.ahnx != null)
        {
            strText = cellCalcData.ahnt[engine] as string;
            strKey = strText + strKey;
        }

        // A cell with no cache entry yields an empty string, and the TextRequested handlers are
        // not raised for it.
        if (Cache().ContainsKey(strKey))
        {
            range = Cache()[strKey] as ValueHolder;
            string str3 = range.FirstValue;
            RaiseTextFormatting(ref str3);
            return str3;
        }
        return "";
    }
    #endregion GetCachedText

    #region RaiseTextFormatting
    /// <summary>
    /// Lets subscribers replace the text.
    /// </summary>
    /// <param name="text">Text.</param>
    internal void RaiseTextFormatting(ref string text)
    {
        NotificationArgs preExCalcEventArgs;

        // With no subscribers the text is left as passed in. Otherwise every handler sees the same
        // NotificationArgs, and the text is replaced by what ahob returns after all handlers have
        // run.
        if (TextRequested != null)
        {
            preExCalcEventArgs = new NotificationArgs(text);
            TextRequested.Invoke(this, preExCalcEventArgs);
            text = preExCalcEventArgs.ahob();
        }
    }
    #endregion RaiseTextFormatting

    #region ComputeSerialDate
    /// <summary>
    /// Computes the serial day number of a date.
    /// </summary>
    /// <param name="year">Year.</param>
    /// <param name="month">Month.</param>
    /// <param name="day">Day.</param>
    /// <returns>Return serial day number.</returns>
    private int ComputeSerialDate(int year, int month, int day)
    {
        int num;

        // Two-digit years are taken as years after 1900, so 99 becomes 1999.
        if (year < 1900)
        {
            year += 1900;
        }
        // ahat itself gives serial 1. With DateParsingEnabled, the date 59 days after ahat gives
        // 60, which becomes 61, and DateFromSerial(61) returns that same date.
        num = 1 + (new DateTime(year, month, day, 0, 0, 0) - ahat).Days;
        if (DateParsingEnabled && num > 59)
        {
            num++;
        }
        return num;
    }
    #endregion ComputeSerialDate

    #region ToSerialNumber
    /// <summary>
    /// Converts a date to a serial number.
    /// </summary>
    /// <param name="date">Date.</param>
    /// <returns>Return serial number.</returns>
    private double ToSerialNumber(DateTime date)
    {
        double num;

        // Unlike ComputeSerialDate, this keeps the fractional time of day from ToOADate and
        // offsets by baseSerial rather than by ahat.
        num = 1d + date.ToOADate() - baseSerial;
        if (DateParsingEnabled && num > 59d)
        {
            num++;
        }
        return num;
    }
    #endregion ToSerialNumber

    #region GetThreadContext
    /// <summary>
    /// Gets the registry of the current thread for a formula engine.
    /// </summary>
    /// <param name="engine">Formula engine.</param>
    /// <returns>Return registry.</returns>
    internal static EngineRegistry GetThreadContext(IFormulaEngine engine)
    {
        int num3;

        // Outside a batch, every engine shares one lazily created registry held in ahav.
        if (BatchDepth == 0)
        {
            if (ahav == null)
            {
                ahav = new EngineRegistry();
            }
            return ahav;
        }

        if (PendingCells == null)
        {
            PendingCells = new Hashtable();
        }
        // Inside a batch, the engine must already be registered in CellRegistry: unboxing its
        // missing entry to int throws. Engines that map to the same number share one registry.
        num3 = (int)CellRegistry[engine];
        if (PendingCells[num3] == null)
        {
            PendingCells.Add(num3, new EngineRegistry());
        }
        return PendingCells[num3] as EngineRegistry;
    }
    #endregion GetThreadContext

    #region GetCellIntValue
    /// <summary>
    /// Gets the integer value stored for a formula engine.
    /// </summary>
    /// <param name="engine">Formula engine.</param>
    /// <returns>Return value, or -1.</returns>
    public int GetCellIntValue(IFormulaEngine engine)
    {
        double num;

        EngineRegistry calcVal = GetThreadContext(engine);
        // Without ahnx there is no stored value, and -1 is returned.
        if (calcVal.ahnx == null)
        {
            return -1;
        }

        string strTextFR1 = calcVal.ahnt[engine] as string;
        // The text from RecordTableEnumerator.b is removed before parsing with NumberStyles.Any in
        // the current culture.
        strTextFR1 = strTextFR1.Replace(RecordTableEnumerator.b("", 8), "");

        if (!double.TryParse(strTextFR1, NumberStyles.Any, null, out num))
        {
            return -1;
        }
        // The cast truncates toward zero, so 3.9 gives 3 and -2.5 gives -2.
        return (int)num;
    }
    #endregion GetCellIntValue

    #region NormalizeSheetReference
    /// <summary>
    /// Gets the sheet prefix of an address.
    /// </summary>
    /// <param name="address">Address.</param>
    /// <returns>Return sheet prefix, or an empty string.</returns>
    private string NormalizeSheetReference(string address)
    {
        int num;
        string str;
        str = "";

        // Only an address starting with '!' and longer than two characters has a prefix.
        // "!Sheet1!A1" gives "!Sheet1!".
        if (address.Length <= 2 || address[0] != '!')
        {
            return str;
        }

        str = '!'.ToString();
        // Copying stops at the next '!'. If there is none, the whole rest is copied and '!' is
        // appended, so "!abc" gives "!abc!".
        for (num = 1; num < address.Length; num++)
        {
            if (address[num] == '!')
            {
                break;
            }
            str += address[num];
        }
        str += '!';
        return str;
    }
    #endregion NormalizeSheetReference

    #region SplitArguments2
    /// <summary>
    /// Splits a text at list separators outside of quoted parts.
    /// </summary>
    /// <param name="text">Text.</param>
    /// <returns>Return parts.</returns>
    public string[] SplitArguments2(string text)
    {
        List<string> list = new List<string>();
        int index = 0;
        bool flag = false;
        char ch;

        for (int num2 = 0; num2 < text.Length; num2++)
        {
            ch = text[num2];
            // Each ahed[0] character toggles the quoted state, so separators between a pair of
            // them stay inside the current part.
            if (ch == ahed[0])
            {
                flag = !flag;
            }
            else if (!flag && ch == ListSeparator())
            {
                list.Add(text.Substring(index, num2 - index));
                index = num2 + 1;
            }
        }
        // The last part is always added, so empty text gives one empty string. With ',' as
        // ListSeparator(), "a,,b" gives three parts, the middle one empty.
        list.Add(text.Substring(index));

        string[] result = new string[list.Count];
        list.CopyTo(result);
        return result;
    }
    #endregion SplitArguments2
}
