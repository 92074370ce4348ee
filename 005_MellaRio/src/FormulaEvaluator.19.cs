/*
 * Turns formula argument text into cell addresses and numbers, converts between day serial numbers
 * and dates, looks up cell text, and splits argument lists. ExpandRange rewrites whole-column and
 * whole-row references into corner-to-corner form, then lists every cell of the rectangle.
 * ParseNumbers and ParseValues split an argument list, expand each range through ExpandRange,
 * evaluate each cell or argument with ParseOperand and parse the result as a double. GetCellText
 * finds its sheet name through GetContext, which hands out one shared SheetRegistry while
 * ThreadCounter is zero and otherwise one registry per key found in ahey for the engine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MellaRio.Calculation;

internal partial class FormulaEvaluator : IDisposable
{
    /// <summary>
    /// Returns the individual cell addresses named by a reference. Text without a colon is either
    /// split as a list or returned as a one-element array.
    /// </summary>
    public string[] ExpandRange(string A_0)
    {
        NormalizeRangeSeparators(ref A_0);
        int colon = A_0.IndexOf(':');
        if (colon == -1)
        {
            // Without a colon, any colonReplacement character is turned back into ':' before the
            // separator check.
            A_0 = A_0.Replace(colonReplacement, ':');
            int separator = A_0.IndexOf(GetArgumentSeparator());
            if (separator != -1)
                return SplitArguments(A_0);
            ParseTrailingNumber(A_0);
            ParseColumnIndex(A_0);
            return new string[] { A_0 };
        }

        string sheetPrefix = "";
        // A sheet prefix between two '!' marks is cut out so only coordinates are parsed, and it
        // is put back on every address. For "!Sheet1!A1:B2" the prefix is "!Sheet1!".
        int firstBang = A_0.IndexOf('!');
        if (firstBang > -1)
        {
            int secondBang = A_0.IndexOf('!', firstBang + 1);
            if (secondBang > -1)
            {
                sheetPrefix = A_0.Substring(firstBang, secondBang + 1);
                A_0 = A_0.Replace(sheetPrefix, "");
                colon = A_0.IndexOf(':');
            }
        }

        // A letter just before the colon means a whole-column reference such as "A:C". The left
        // side gets the text from b("", 7) appended. The right side gets a row count appended:
        // columnOffset if positive, else 50, unless the engine supplies its own count. With 50,
        // "C" becomes "C50".
        if (colon > 0 && char.IsLetter(A_0[colon - 1]))
        {
            int rowCount = columnOffset > 0 ? columnOffset : 50;
            if (formulaEngine is IRowCountProvider)
                rowCount = ((IRowCountProvider)formulaEngine).GetRowCount();
            A_0 = A_0.Substring(0, colon) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + A_0.Substring(colon + 1) + rowCount.ToString();
            colon = A_0.IndexOf(':');
        }
        else if (colon > 0 && char.IsDigit(A_0[colon - 1]))
        {
            // Walks back over the digits before the colon. Reaching the start or a non-letter
            // means a whole-row reference such as "1:3".
            int index = colon - 2;
            while (index >= 0 && char.IsDigit(A_0[index]))
                index--;
            if (index == -1 || !char.IsLetter(A_0[index]))
            {
                // For whole rows the last column comes from rowIndex if positive, else 50, unless
                // the engine reports a column count. "1:3" becomes b-text + "1" + b-text +
                // GetColumnName(50) + "3".
                int columnCount = rowIndex > 0 ? rowIndex : 50;
                if (formulaEngine is MellaRio.Calculation.ISupportsColumnCount)
                    columnCount = ((MellaRio.Calculation.ISupportsColumnCount)formulaEngine).GetColumnCount();
                string[] strArray2 = new string[5];
                strArray2[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
                strArray2[1] = A_0.Substring(0, colon);
                strArray2[2] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
                strArray2[3] = CellAddressFormatter2.GetColumnName(columnCount);
                strArray2[4] = A_0.Substring(colon + 1);
                A_0 = string.Concat(strArray2);
                colon = A_0.IndexOf(':');
            }
        }

        int firstRow = ParseTrailingNumber(A_0.Substring(0, colon));
        int firstColumn = ParseColumnIndex(A_0.Substring(0, colon));
        int lastRow = ParseTrailingNumber(A_0.Substring(colon + 1, A_0.Length - colon - 1));
        int lastColumn = ParseColumnIndex(A_0.Substring(colon + 1, A_0.Length - colon - 1));
        int swap;
        // Swapping the corners makes "B5:A1" expand the same as "A1:B5", so the loops below always
        // count upward.
        if (firstRow > lastRow)
        {
            swap = lastRow;
            lastRow = firstRow;
            firstRow = swap;
        }
        if (firstColumn > lastColumn)
        {
            swap = lastColumn;
            lastColumn = firstColumn;
            firstColumn = swap;
        }

        // One slot per cell, filled row by row. "A1:B2" gives 2 × 2 = 4 slots: A1, B1, A2, B2.
        string[] result = new string[(lastRow - firstRow + 1) * (lastColumn - firstColumn + 1)];
        int count = 0;
        for (int row = firstRow; row <= lastRow; row++)
        {
            for (int column = firstColumn; column <= lastColumn; column++)
            {
                try
                {
                    result[count++] = sheetPrefix + CellAddressFormatter2.GetColumnName(column) + row.ToString();
                }
                catch
                {
                }
            }
        }
        return result;
    }


    /// <summary>
    /// Serial 1 maps to EpochDate itself. When UseEpochOffset is set, serials past 60 drop one
    /// extra day. Serial 61 becomes 60, then 59, which is EpochDate plus 59 days.
    /// </summary>
    private DateTime SerialToDate(int A_0)
    {
        A_0--;
        if (UseEpochOffset && A_0 > 59)
            A_0--;
        return EpochDate.AddDays(A_0);
    }


    /// <summary>
    /// Cells from a range that are empty or not numeric are skipped. A standalone argument that
    /// evaluates to empty text counts as 0, and non-numeric text is skipped. TryParse with a null
    /// provider uses the current culture.
    /// </summary>
    private double[] ParseNumbers(string A_0)
    {
        string text = "";
        ArrayList arrayList = new ArrayList();
        PrepareArgumentList(ref A_0);
        string[] array = SplitArguments(A_0);
        foreach (string argument in array)
        {
            double num;
            if (argument.IndexOf(':') > -1)
            {
                string[] cells = ExpandRange(argument);
                foreach (string cell in cells)
                {
                    try
                    {
                        text = ParseOperand(cell);
                    }
                    catch
                    {
                    }
                    if (text.Length > 0 && double.TryParse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out num))
                        arrayList.Add(num);
                }
            }
            else
            {
                try
                {
                    text = ParseOperand(argument);
                }
                catch
                {
                }
                if (text.Length <= 0)
                    arrayList.Add(0d);
                else if (double.TryParse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out num))
                    arrayList.Add(num);
            }
        }
        return (double[])(arrayList.ToArray(typeof(double)));
    }


    /// <summary>
    /// Unlike ParseNumbers, text equal to trueText after upper-casing counts as 1. Any other
    /// non-empty text is added as 0 when TryParse fails. Empty results are skipped both for range
    /// cells and for single arguments.
    /// </summary>
    private double[] ParseValues(string A_0)
    {
        string text = "";
        ArrayList arrayList = new ArrayList();
        PrepareArgumentList(ref A_0);
        string[] array = SplitArguments(A_0);
        foreach (string argument in array)
        {
            double num;
            if (argument.IndexOf(':') > -1)
            {
                string[] cells = ExpandRange(argument);
                foreach (string cell in cells)
                {
                    try
                    {
                        text = ParseOperand(cell);
                    }
                    catch
                    {
                    }
                    if (text.Length <= 0)
                        continue;
                    num = 0d;
                    if (text.ToUpper() == trueText)
                        num = 1d;
                    else
                        double.TryParse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out num);
                    arrayList.Add(num);
                }
            }
            else
            {
                try
                {
                    text = ParseOperand(argument);
                }
                catch
                {
                }
                if (text.Length <= 0)
                    continue;
                num = 0d;
                if (text.ToUpper() == trueText)
                    num = 1d;
                else
                    double.TryParse(text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, null, out num);
                arrayList.Add(num);
            }
        }
        return (double[])(arrayList.ToArray(typeof(double)));
    }


    /// <summary>
    /// The lookup key is GetColumnName(A_2) followed by the row number. When sheets are registered,
    /// the engine's sheet name is put in front of it. A missing key yields "", and a found value is
    /// passed through ResolveText.
    /// </summary>
    public string GetCellText(IFormulaEngine A_0, int A_1, int A_2)
    {
        SheetRegistry num = GetContext(A_0);
        string index = CellAddressFormatter2.GetColumnName(A_2) + A_1.ToString();
        if (num.Sheets != null)
            index = num.SheetNames[A_0] as string + index;
        if (!GetCellEntries().ContainsKey(index))
            return "";
        CellEntry2 num2 = GetCellEntries()[index] as CellEntry2;
        string text = num2.GetValueText();
        ResolveText(ref text);
        return text;
    }


    /// <summary>
    /// A subscribed handler may replace the text through the event arguments. Without a handler the
    /// text is left as it is.
    /// </summary>
    internal void ResolveText(ref string A_0)
    {
        if (textResolvedHandler == null)
            return;
        TextEventArgs eventArgs = new TextEventArgs(A_0);
        textResolvedHandler(this, eventArgs);
        A_0 = eventArgs.GetText();
    }


    /// <summary>
    /// Inverse of SerialToDate. Years below 1900 get 1900 added, so 99 means 1999. EpochDate plus
    /// 59 days gives 1 + 59 = 60, and the offset raises it to 61.
    /// </summary>
    private int DateToSerialDays(int A_0, int A_1, int A_2)
    {
        if (A_0 < 1900)
            A_0 += 1900;
        TimeSpan timeSpan = new DateTime(A_0, A_1, A_2, 0, 0, 0) - EpochDate;
        int num = 1 + timeSpan.Days;
        if (UseEpochOffset && num > 59)
            num++;
        return num;
    }


    private double DateToSerial(DateTime A_0)
    {
        // Unlike DateToSerialDays, this keeps the fraction of a day from ToOADate, so times of day
        // carry through.
        double num = 1 + A_0.ToOADate() - oaOffset;
        if (UseEpochOffset && num > 59)
            num += 1;
        return num;
    }


    /// <summary>
    /// The shared registry and each per-key registry are created on first request and reused
    /// afterwards. The key is the integer that ahey holds for the engine.
    /// </summary>
    internal static SheetRegistry GetContext(IFormulaEngine A_0)
    {
        if (ThreadCounter == 0)
        {
            if (sharedContext == null)
                sharedContext = new SheetRegistry();
            return sharedContext;
        }
        if (ThreadRegistry == null)
            ThreadRegistry = new Hashtable();
        int num = (int)ahey[A_0];
        if (ThreadRegistry[num] == null)
            ThreadRegistry.Add(num, new SheetRegistry());
        return ThreadRegistry[num] as SheetRegistry;
    }


    /// <summary>
    /// Returns -1 when no sheets are registered or the engine's sheet name, with the b("", 1) text
    /// removed, does not parse as a number. Otherwise the number is truncated to an int.
    /// </summary>
    public int GetCellInt(IFormulaEngine A_0)
    {
        double num;
        SheetRegistry num2 = GetContext(A_0);
        if (num2.Sheets == null)
            return -1;
        string text = num2.SheetNames[A_0] as string;
        text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), "");
        if (!double.TryParse(text, NumberStyles.Any, null, out num))
            return -1;
        return (int)num;
    }


    /// <summary>
    /// Needs more than two characters starting with '!'. It copies up to the next '!' and always
    /// closes with one, so "!Data!A1" and "!Data" both give "!Data!". Any other input gives "".
    /// </summary>
    private string NormalizeSheetName(string A_0)
    {
        string text = "";
        if (A_0.Length <= 2 || A_0[0] != '!')
            return text;
        text = '!'.ToString();
        for (int index = 1; index < A_0.Length && A_0[index] != '!'; index++)
            text += A_0[index];
        text += '!';
        return text;
    }


    /// <summary>
    /// Separators between quote marks do not split, and the quotes stay in the pieces. With ',' as
    /// separator, a,"b,c",d gives three pieces. The result always has at least one element, so
    /// empty input gives one empty string and a trailing separator gives a trailing empty piece.
    /// </summary>
    public string[] SplitTopLevel(string A_0)
    {
        char c;
        List<string> list = new List<string>();
        int startPos = 0;
        bool flag = false;
        for (int i = 0; i < A_0.Length; i++)
        {
            c = A_0[i];
            if (c == quoteMark[0])
            {
                flag = !flag;
            }
            else if (!flag && c == GetArgumentSeparator())
            {
                list.Add(A_0.Substring(startPos, i - startPos));
                startPos = i + 1;
            }
        }
        list.Add(A_0.Substring(startPos));
        string[] array = new string[list.Count];
        list.CopyTo(array);
        return array;
    }
}
