/*
 * Static helpers that turn raw cell data into typed CellValue5 items and strings. ValidateRows
 * judges a record list first by the bounds RangeResolver computes from its tokens, and otherwise
 * by looking for multi-line cached strings. TransposeGrid splits multi-line entries into one row
 * list per line and falls back to ParseCells when no entry has more than one line. FormatList
 * writes a list as a brace-wrapped, comma-separated string, and SplitCsv splits such text while
 * keeping commas inside single quotes. FindBlock looks up a workbook block by key and returns its
 * series.
 */
using System;
using System.Text;
using System.Globalization;
using System.Collections;

internal partial class CellValueHelper
{
    /// <summary>
    /// When the tokens yield bounds, the answer comes only from those bounds; the cached values are
    /// read only when there are no tokens or GetBounds returns null.
    /// </summary>
    internal static bool ValidateRows(IRecordList A_0, WorkbookContext4 A_1)
    {
        int[] iArr;
        object obj2;
        string str;
        IEnumerator enumerator;
        if (A_0.GetTokens() != null)
        {
            iArr = RangeResolver.GetBounds(A_1, A_0.GetTokens(), -1, true, 0, 0);
            if (iArr != null)
            {
                // A bounds array whose element 1 equals element 3, or whose element 2 equals
                // element 4, gives false; both pairs must differ for true.
                if (iArr[1] == iArr[3])
                {
                    return false;
                }
                if (iArr[2] == iArr[4])
                {
                    return false;
                }
                return true;
            }
        }
        // With no usable bounds and no cached values the result is false.
        if (A_0.GetCachedValues() == null)
        {
            return false;
        }
        enumerator = A_0.GetCachedValues().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                obj2 = enumerator.Current;
                if (obj2 == null)
                {
                    continue;
                }
                if (!(obj2 is string))
                {
                    continue;
                }
                str = (string)obj2;
                // Only string values are inspected; the first one containing a line feed ends the
                // scan with true, and numbers or nulls never count.
                if (str.IndexOf('\n') == -1)
                {
                    continue;
                }
                return true;
            }
        }
        finally
        {
            if (enumerator is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }
        return false;

    }

    /// <summary>
    /// Appends one CellValue5 to A_1 per element of A_0, in order, so A_1 grows by A_0.Count; a
    /// null A_0 leaves A_1 untouched. A_2 turns on numeric parsing of strings and sets NumberValue
    /// to zero for errors.
    /// </summary>
    internal static void ParseCells(ArrayList A_0, ArrayList A_1, bool A_2)
    {
        object obj2;
        CellValue5 item;
        string text;
        IEnumerator enumerator;
        if (A_0 == null)
        {
            return;
        }
        enumerator = A_0.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                obj2 = enumerator.Current;
                item = new CellValue5(obj2, 0, null);
                // The item is added before its kind is set, so every element yields a cell
                // whichever branch follows.
                A_1.Add(item);
                if (obj2 is double || obj2 is int)
                {
                    item.Kind = CellKind6.Number;
                    continue;
                }
                // Elements must be double, int or string; any other non-null type makes this cast
                // throw InvalidCastException.
                text = (string)obj2;
                if (ErrorConverter.IsError(text))
                {
                    item.Kind = CellKind6.Error;
                    if (A_2)
                    {
                        item.NumberValue = 0;
                    }
                    continue;
                }
                // With A_2 set, a numeric string such as "2.5" is parsed with invariant culture to
                // 2.5 and marked Number; with A_2 clear it stays Text.
                if (A_2 && NameValidator.IsNumber(text))
                {
                    item.NumberValue = double.Parse(text, CultureInfo.InvariantCulture);
                    item.Kind = CellKind6.Number;
                    continue;
                }
                item.Kind = CellKind6.Text;
            }
        }
        finally
        {
            if (enumerator is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }

    }

    /// <summary>
    /// Returns null when the key A_1 is not among the workbook's blocks or when the matching block
    /// has no series.
    /// </summary>
    internal static ChartSeries FindBlock(Workbook3 A_0, int A_1, int A_2)
    {
        BlockRecord blockRecord;
        int index;
        index = A_0.GetBlocks().IndexOf(A_1);
        if (index == -1)
        {
            return null;
        }
        blockRecord = A_0.GetBlocks().GetAt(index);
        if (!blockRecord.HasSeries())
        {
            return null;
        }
        return blockRecord.GetSeries();

    }

    /// <summary>
    /// Writes each element followed by a comma, then drops the final comma and closes the brace:
    /// 3.0, "A1" and 2.5 become "{3,A1,2.5}".
    /// </summary>
    internal static string FormatList(ArrayList A_0)
    {
        StringBuilder stringBuilder;
        int num;
        object obj2;
        double num2;
        stringBuilder = new StringBuilder();
        stringBuilder.Append('{');
        num = 0;
        while (num < A_0.Count)
        {
            obj2 = A_0[num];
            if (!(obj2 is double))
            {
                stringBuilder.Append((string)obj2);
            }
            else
            {
                num2 = (double)obj2;
                // A whole-valued double is written as an integer, so 3.0 prints as "3"; other
                // doubles use G15 with invariant culture, so the decimal separator is always a
                // period.
                if (num2 == (int)num2)
                {
                    stringBuilder.Append((int)num2);
                }
                else
                {
                    stringBuilder.Append(num2.ToString("G15", CultureInfo.InvariantCulture));
                }
            }
            stringBuilder.Append(',');
            num++;
        }
        return stringBuilder.ToString(0, stringBuilder.Length - 1) + "}";

    }

    /// <summary>
    /// Splits on commas outside single quotes; each quote toggles the quoted state and stays in the
    /// piece, so "a,'b,c',d" gives "a", "'b,c'" and "d".
    /// </summary>
    internal static string[] SplitCsv(string A_0)
    {
        ArrayList arrayList;
        char[] charArray;
        bool flag;
        int num;
        int num2;
        string[] strArray;
        int num3;
        char chr;
        arrayList = new ArrayList();
        charArray = A_0.ToCharArray();
        flag = false;
        num = 0;
        num2 = 0;
        while (num2 < charArray.Length)
        {
            chr = charArray[num2];
            // A comma inside quotes takes this branch and is kept as text; only an unquoted comma
            // ends a piece.
            if (chr != ',' || (flag && chr != '\''))
            {
                if (chr == '\'')
                {
                    flag = !flag;
                }
            }
            else
            {
                arrayList.Add(new string(charArray, num, num2 - num));
                num = num2 + 1;
            }
            num2++;
        }
        // With no splitting comma the input comes back whole as the only element.
        if (arrayList.Count == 0)
        {
            return new string[1]
            {
                A_0
            };
        }
        // The text after the last comma becomes the final piece, so "a," yields "a" and an empty
        // string.
        arrayList.Add(new string(charArray, num, charArray.Length - num));
        strArray = new string[arrayList.Count];
        num3 = 0;
        while (num3 < arrayList.Count)
        {
            strArray[num3] = (string)arrayList[num3];
            num3++;
        }
        return strArray;

    }

    /// <summary>
    /// A_3 receives the largest line count over the non-null elements, at least 1. When it is above
    /// 1 the result holds A_3 row lists, each with exactly one cell per element of A_0; otherwise
    /// it is the flat list ParseCells builds with numeric parsing on.
    /// </summary>
    internal static ArrayList TransposeGrid(ArrayList A_0, bool A_1, bool A_2, ref int A_3)
    {
        int num;
        string[][] strArray;
        int num2;
        ArrayList arrayList;
        ArrayList arrayList2;
        int num5;
        int num6;
        int num7;
        int num8;
        string text;
        CellValue5 ddVar;
        string item;
        A_3 = 1;
        strArray = new string[A_0.Count][];
        for (num2 = 0; num2 < A_0.Count; num2++)
        {
            if (A_0[num2] == null)
            {
                continue;
            }
            item = A_0[num2].ToString();
            strArray[num2] = TextComparer.Split(item, '\n');
            if (strArray[num2] == null)
            {
                continue;
            }
            if (A_3 >= strArray[num2].Length)
            {
                continue;
            }
            A_3 = strArray[num2].Length;
        }
        if (A_3 != 1)
        {
            arrayList = new ArrayList();
            num5 = 0;
            while (num5 < A_3)
            {
                arrayList.Add(new ArrayList());
                num5++;
            }
            num7 = 0;
            while (num7 < strArray.Length)
            {
                if (strArray[num7] == null)
                {
                    // A null element adds an empty cell to every row list so the columns stay
                    // aligned.
                    for (num8 = 0; num8 < A_3; num8++)
                    {
                        ((ArrayList)arrayList[num8]).Add(new CellValue5(null, 0, null));
                    }
                }
                else
                {
                    for (num6 = A_3 - 1; num6 >= 0; num6--)
                    {
                        // Line num of the element goes to row A_3-1-num, so the first line lands
                        // in the last row list. With A_3 = 3 and "x\ny", row 2 gets x, row 1 gets
                        // y and row 0 an empty cell, so shorter entries are padded at the top.
                        num = A_3 - 1 - num6;
                        if (num >= strArray[num7].Length)
                        {
                            ((ArrayList)arrayList[num6]).Add(new CellValue5(null, 0, null));
                            continue;
                        }
                        text = strArray[num7][num];
                        ddVar = new CellValue5(text, 0, null);
                        ((ArrayList)arrayList[num6]).Add(ddVar);
                        // A null line keeps the cell's default kind.
                        if (text == null)
                        {
                            continue;
                        }
                        // Split lines are only marked Error or Text, never parsed as numbers as
                        // ParseCells does.
                        if (ErrorConverter.IsError(text))
                        {
                            ddVar.Kind = CellKind6.Error;
                        }
                        else
                        {
                            ddVar.Kind = CellKind6.Text;
                        }
                    }
                }
                num7++;
            }
            return arrayList;
        }
        arrayList2 = new ArrayList();
        ParseCells(A_0, arrayList2, true);
        return arrayList2;

    }
}
