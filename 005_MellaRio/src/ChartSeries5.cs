/*
 * Turns a chart series source text into either a list of literal values or a framed array of
 * reference tokens, and records in accessMode which form it found. The token array starts with a
 * 4-byte Int32 length and ends with 4 trailing bytes. Every reader walks it from offset 4 and
 * steps over each token by the size its code implies. Each reference is resolved through the
 * workbook's sheet-reference table, and cells are read into ReadResult lists by BuildResult, or by
 * AddExternalValues for other books. ReadItems can split a two-dimensional area into several
 * series. Apply and CreateCopy duplicate the state, with Apply remapping sheet and name indices
 * for a paste, and Reset falls back to literal values.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;


/// <summary>
/// Most IRecordBuffer members are implemented explicitly, so they are reachable only through the
/// interface. That is why GetEndIndex and GetLabel reach GetDepth, GetFlags, GetOwner and the
/// others through an IRecordBuffer reference to this object.
/// </summary>
internal class ChartSeries5 : IRecordBuffer
{
    /// <summary>
    /// Book that resolves every index read from tokens: sheet-ref entries through method_45,
    /// defined names through method_13 and sheets through method_35. Its method_52 value is the
    /// own-book index that tokens are compared with to tell local references from external ones.
    /// </summary>
    private Workbook3 workbook;
    /// <summary>
    /// Owning sheet. Its method_56 value is the default sheet index when a reference has no sheet
    /// qualifier or tokens are null, and its method_127 value scopes the lookup of unqualified
    /// names in ParseReference.
    /// </summary>
    private Worksheet4 worksheet;
    /// <summary>
    /// Frame layout: an Int32 length at 0, token bytes from 4, and 4 trailing bytes. Codes
    /// 57/89/121 take 7 bytes. Codes 58/90/122 take 9: a sheet-ref ushort at +1, the row Int32 at
    /// +3 and the column at +7. Codes 59/91/123 take 15: the sheet-ref at +1, the first and last
    /// row at +3 and +7, and the first and last column at +11 and +13. The field is null when the
    /// series holds only literal values.
    /// </summary>
    private byte[] tokens;
    /// <summary>
    /// Literal values parsed from a braced array or supplied through SetItems. They are read
    /// directly in the const_1 and const_6 modes, and they serve as the fallback whenever a
    /// reference cannot be read.
    /// </summary>
    private ArrayList values;
    private string name;
    /// <summary>
    /// The parsers set const_1 for literal values, const_6 for literal text, const_2 for a single
    /// cell, const_3 for an area, const_4 for a name token and const_5 for a union. GetEndIndex,
    /// GetDescription and the readers branch on this value.
    /// </summary>
    private AccessMode3 accessMode;

    /// <summary>
    /// Default sheet index, used when a reference has no sheet qualifier and by GetSize and
    /// GetStartIndex when tokens are null.
    /// </summary>
    private int GetSheetIndex()
    {
        return worksheet.method_56();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Worksheet4 GetSheet()
    {
        return worksheet;
    }

    /// <summary>
    /// Replacing the worksheet changes the default sheet for later parses, and for GetSize and
    /// GetStartIndex while tokens are null. Tokens that are already built keep their sheet-ref
    /// indices.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSheet(Worksheet4 sheet)
    {
        worksheet = sheet;
    }

    /// <summary>
    /// Parsing fills either values or tokens and sets accessMode; a null or empty source leaves the
    /// series empty. A malformed source surfaces as a FormulaException thrown from ParseSource,
    /// ParseReference or ParseExternalReference.
    /// </summary>
    internal ChartSeries5(Workbook3 book, Worksheet4 sheet, string source)
    {
        workbook = book;
        worksheet = sheet;
        // ParseValues assigns values as well. For reference sources ParseSource returns null, so
        // values stays null and the data lives in tokens.
        values = ParseValues(source);
    }

    /// <summary>
    /// Leaves tokens, values and name null and accessMode at its default. SetData, SetItems and
    /// SetAccessMode fill the series in afterwards.
    /// </summary>
    internal ChartSeries5(Workbook3 book, Worksheet4 sheet)
    {
        workbook = book;
        worksheet = sheet;
    }

    /// <summary>
    /// Returns true only when tokens exist, no error-reference token appears, and every name, cell
    /// or area token resolves through the sheet-ref table to this book with both sheet fields below
    /// workbook.Count. The first failed check returns false at once; a null token array also gives
    /// false.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    bool IRecordBuffer.GetIsHidden()
    {
        if (tokens == null)
        {
            return false;
        }

        // Offset 4 skips the Int32 length prefix, and the loop bound excludes the 4 trailing
        // bytes.
        int num = 4;
        SheetReference reference = null;
        int num2 = -1;
        while (num < tokens.Length - 4)
        {
            switch (tokens[num])
            {
                case 57:
                case 89:
                case 121:
                    {
                        // The sheet-ref index sits at +1 and the one-based name index at +3. A
                        // name that does not exist passes this check; a name whose method_61 gives
                        // no range fails it.
                        num2 = BitConverter.ToInt16(tokens, num + 1);
                        reference = workbook.method_45().method_2(num2);
                        if (reference.ushort_0 != workbook.method_52())
                        {
                            return false;
                        }

                        // The name index is stored one-based, so 1 is subtracted before the
                        // lookup.
                        CellFormula2 formula = workbook.method_13().method_9(BitConverter.ToInt16(tokens, num + 3) - 1);
                        if (formula != null && formula.method_61() == null)
                        {
                            return false;
                        }

                        num += 7;
                        break;
                    }

                case 58:
                case 90:
                case 122:
                    num2 = BitConverter.ToUInt16(tokens, num + 1);
                    reference = workbook.method_45().method_2(num2);
                    // Both sheet fields of the entry must lie in [0, workbook.Count); a reference
                    // past the last sheet fails the check.
                    if (reference.ushort_0 != workbook.method_52() || reference.ushort_1 < 0 || reference.ushort_1 >= workbook.Count || reference.ushort_2 < 0 || reference.ushort_2 >= workbook.Count)
                    {
                        return false;
                    }

                    num += 9;
                    break;
                case 59:
                case 91:
                case 123:
                    num2 = BitConverter.ToUInt16(tokens, num + 1);
                    reference = workbook.method_45().method_2(num2);
                    if (reference.ushort_0 != workbook.method_52() || reference.ushort_1 < 0 || reference.ushort_1 >= workbook.Count || reference.ushort_2 < 0 || reference.ushort_2 >= workbook.Count)
                    {
                        return false;
                    }

                    num += 15;
                    break;
                // These six codes end the scan with false as soon as one is met.
                case 60:
                case 61:
                case 92:
                case 93:
                case 124:
                case 125:
                    return false;
                // Codes 41/73/105 carry a 2-byte operand, so 3 bytes are skipped. ParseUnion
                // writes 41 as the header of a union.
                case 41:
                case 73:
                case 105:
                    num += 3;
                    break;
                // Any other code is stepped over as a one-byte token, such as the 16 and 21 bytes
                // that ParseUnion appends.
                default:
                    num++;
                    break;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns true as soon as a reference points outside this book, a name has no range, or a
    /// checked cell is visible, meaning both its row height and column width are non-zero. It
    /// returns false only when the scan finds none of these. A null token array gives true.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    bool IRecordBuffer.GetIsReadOnly()
    {
        if (tokens == null)
        {
            return true;
        }

        int num = 4;
        int num2 = -1;
        // num3 holds the book index of the latest cell or area token. It starts at -1, so a name
        // token met before any cell or area token compares -1 against method_52.
        int num3 = -1;
        int num4 = -1;
        Worksheet3 sheet = null;
        while (num < tokens.Length - 4)
        {
            switch (tokens[num])
            {
                case 57:
                case 89:
                case 121:
                    {
                        if (num3 != workbook.method_52())
                        {
                            return true;
                        }

                        // A missing name is skipped. A name with a range is checked cell by cell
                        // on that range's own sheet.
                        CellFormula2 formula = workbook.method_13().method_9(BitConverter.ToInt16(tokens, num + 3) - 1);
                        if (formula != null)
                        {
                            CellRange2 range = formula.method_61();
                            if (range == null)
                            {
                                return true;
                            }

                            // Each range carries its own sheet, reached through
                            // range.Workbook().method_10(), so a name may point at a sheet other
                            // than the series' sheet.
                            sheet = range.Workbook().method_10();
                            CellArea2 area = range.Area();
                            int num5 = area.StartRow;
                            int num6 = area.StartColumn;
                            int num7 = area.EndRow;
                            int num8 = area.EndColumn;
                            // The corners are normalized so that the loops below run upward even
                            // for areas stored bottom-to-top.
                            if (num5 > num7)
                            {
                                int num9 = num5;
                                num5 = num7;
                                num7 = num9;
                            }

                            if (num6 > num8)
                            {
                                int num10 = num6;
                                num6 = num8;
                                num8 = num10;
                            }

                            // A one-row range is checked across all its columns. A taller range
                            // checks only the rows of its first column, and returns nothing more
                            // when that column's width is zero.
                            if (num5 == num7)
                            {
                                if (sheet.GetRowHeight(num5) != 0.0)
                                {
                                    for (; num6 <= num8; num6++)
                                    {
                                        if (sheet.GetColumnWidthRaw(num6) != 0.0)
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                            else if (sheet.GetColumnWidthRaw(num6) != 0.0)
                            {
                                for (; num5 <= num7; num5++)
                                {
                                    if (sheet.GetRowHeight(num5) != 0.0)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }

                        num += 7;
                        break;
                    }

                case 58:
                case 90:
                case 122:
                    {
                        num4 = BitConverter.ToUInt16(tokens, num + 1);
                        // method_15 gives the book index and method_16 the sheet index of the
                        // sheet-ref entry at +1.
                        num3 = workbook.method_45().method_15(num4);
                        if (num3 != workbook.method_52())
                        {
                            return true;
                        }

                        num2 = workbook.method_45().method_16(num4);
                        // An out-of-range sheet index skips the token instead of deciding the
                        // result.
                        if (num2 >= 0 && num2 < workbook.Count)
                        {
                            int num11 = BitConverter.ToInt32(tokens, num + 3);
                            // The row is a full Int32 at +3, and the column is read at +7 through
                            // ByteReader.smethod_1.
                            int num12 = ByteReader.smethod_1(tokens, num + 7);
                            sheet = workbook.method_35(num2).method_10();
                            if (sheet.GetRowHeight(num11) != 0.0 && sheet.GetColumnWidthRaw(num12) != 0.0)
                            {
                                return true;
                            }
                        }

                        num += 9;
                        break;
                    }

                case 59:
                case 91:
                case 123:
                    {
                        num4 = BitConverter.ToUInt16(tokens, num + 1);
                        num3 = workbook.method_45().method_15(num4);
                        if (num3 != workbook.method_52())
                        {
                            return true;
                        }

                        num2 = workbook.method_45().method_16(num4);
                        if (num2 >= 0 && num2 < workbook.Count)
                        {
                            int num13 = BitConverter.ToInt32(tokens, num + 3);
                            int num14 = BitConverter.ToInt32(tokens, num + 7);
                            int num15 = ByteReader.smethod_1(tokens, num + 11);
                            int num16 = ByteReader.smethod_1(tokens, num + 13);
                            if (num13 > num14)
                            {
                                int num17 = num13;
                                num13 = num14;
                                num14 = num17;
                            }

                            if (num15 > num16)
                            {
                                int num18 = num15;
                                num15 = num16;
                                num16 = num18;
                            }

                            // The same visibility rule as for names applies: a single row is
                            // checked across its columns, otherwise the rows of the first column
                            // are checked.
                            sheet = workbook.method_35(num2).method_10();
                            if (num13 == num14)
                            {
                                if (sheet.GetRowHeight(num13) != 0.0)
                                {
                                    while (num15 <= num16)
                                    {
                                        if (sheet.GetColumnWidthRaw(num15) != 0.0)
                                        {
                                            return true;
                                        }

                                        num15++;
                                    }
                                }
                            }
                            else if (sheet.GetColumnWidthRaw(num15) != 0.0)
                            {
                                while (num13 <= num14)
                                {
                                    if (sheet.GetRowHeight(num13) != 0.0)
                                    {
                                        return true;
                                    }

                                    num13++;
                                }
                            }
                        }

                        num += 15;
                        break;
                    }

                default:
                    num++;
                    break;

                case 41:
                case 73:
                case 105:
                    num += 3;
                    break;
            }
        }
        // Reached only when no token produced a visible cell or a foreign reference.
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    ArrayList IRecordBuffer.GetItems()
    {
        return values;
    }

    /// <summary>
    /// Replaces the literal values without touching accessMode or tokens. The readers consult
    /// values only in the literal modes or as a fallback.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetItems(ArrayList items)
    {
        values = items;
    }

    [System.Runtime.CompilerServices.SpecialName]
    string IRecordBuffer.GetName()
    {
        return name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    void IRecordBuffer.SetName(string value)
    {
        name = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    byte[] IRecordBuffer.GetData()
    {
        return tokens;
    }

    /// <summary>
    /// Stores the array as given, without copying it or changing accessMode. It must carry the
    /// 4-byte prefix and 4 trailing bytes that every scan assumes.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetData(byte[] data)
    {
        tokens = data;
    }

    /// <summary>
    /// Looks only at the first token after the prefix. It returns true when that token is one of
    /// the listed codes, which include the six error-reference codes and 42/43, 74/75 and 106/107.
    /// Later tokens are ignored.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    bool IRecordBuffer.GetIsActive()
    {
        if (tokens != null)
        {
            switch (tokens[4])
            {
                case 42:
                case 43:
                case 60:
                case 61:
                case 74:
                case 75:
                case 92:
                case 93:
                case 106:
                case 107:
                case 124:
                case 125:
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Reference modes render the token array through workbook.method_8().method_4, literal modes
    /// render values through ChartHelper.smethod_3, and any other mode gives an empty string.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    string IRecordBuffer.GetDescription()
    {
        switch (accessMode)
        {
            case AccessMode3.const_2:
            case AccessMode3.const_3:
            case AccessMode3.const_4:
                return workbook.method_8().method_4(-1, -1, tokens, 0, 0, false);
            case AccessMode3.const_5:
                {
                    string text = workbook.method_8().method_4(-1, -1, tokens, 0, 0, false);
                    // For a union, the rendered text loses its first character before it is
                    // returned.
                    return text.Substring(1, text.Length - 1);
                }
            case AccessMode3.const_1:
            case AccessMode3.const_6:
                return ChartHelper.smethod_3(values);
            default:
                return "";
        }
    }

    /// <summary>
    /// Returns the largest split among the two-dimensional area tokens, and never less than 1. That
    /// is the column span when byColumns is true and the row span otherwise. For rows 2..5 and
    /// columns 1..3 the result is 3 by columns and 4 by rows. Areas one row high or one column wide
    /// do not raise the count.
    /// </summary>
    private int GetSeriesCount(bool byColumns)
    {
        byte[] array = tokens;
        if (accessMode == AccessMode3.const_4)
        {
            // For a name series the name's own token array is scanned instead, provided the name
            // and its array exist.
            CellFormula2 formula = GetReferencedCell();
            if (formula != null && formula.method_2() != null)
            {
                array = formula.method_2();
            }
        }

        int num = 4;
        int num2 = 1;
        while (num < array.Length - 4)
        {
            switch (array[num])
            {
                case 58:
                case 90:
                case 122:
                    num += 9;
                    break;
                case 59:
                case 91:
                case 123:
                    {
                        int num3 = BitConverter.ToInt32(array, num + 3);
                        int num4 = BitConverter.ToInt32(array, num + 7);
                        int num5 = ByteReader.smethod_1(array, num + 11);
                        int num6 = ByteReader.smethod_1(array, num + 13);
                        if (num3 > num4)
                        {
                            int num7 = num3;
                            num3 = num4;
                            num4 = num7;
                        }

                        if (num5 > num6)
                        {
                            int num8 = num5;
                            num5 = num6;
                            num6 = num8;
                        }

                        if (num3 != num4 && num5 != num6)
                        {
                            int num9 = 0;
                            num9 = (byColumns ? (num6 - num5 + 1) : (num4 - num3 + 1));
                            if (num9 > num2)
                            {
                                num2 = num9;
                            }
                        }

                        num += 15;
                        break;
                    }

                // Error tokens have the same sizes as the cell and area tokens and are skipped
                // whole.
                case 60:
                case 92:
                case 124:
                    num += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    num += 15;
                    break;
                default:
                    num++;
                    break;

                case 41:
                case 73:
                case 105:
                    num += 3;
                    break;
                case 57:
                case 89:
                case 121:
                    num += 7;
                    break;
            }
        }
        return num2;
    }

    /// <summary>
    /// Builds count parallel lists from the two-dimensional areas. Series i reads column first+i
    /// when byColumns is true, or row first+i otherwise. Lists whose cells were all blank are then
    /// removed, and the number of survivors is written back to count. A single survivor, or no
    /// non-blank cell at all, returns a flat list with count set to 1.
    /// </summary>
    internal ArrayList SplitIntoSeries(bool byColumns, ref int count)
    {
        ArrayList arrayList = new ArrayList();
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        int num4 = 4;
        bool flag = false;
        // array[i] becomes true once series i yields a cell that BuildResult does not mark blank
        // (bool_1 false); flag records that any series did.
        bool[] array = new bool[count];
        for (int i = 0; i < count; i++)
        {
            arrayList.Add(new ArrayList());
        }

        byte[] array2 = tokens;
        if (accessMode == AccessMode3.const_4)
        {
            CellFormula2 formula = GetReferencedCell();
            if (formula != null && formula.method_2() != null)
            {
                array2 = formula.method_2();
            }
        }

        while (num4 < array2.Length - 4)
        {
            switch (array2[num4])
            {
                case 41:
                case 73:
                case 105:
                    num4 += 3;
                    break;
                case 57:
                case 89:
                case 121:
                    num4 += 7;
                    break;
                case 58:
                case 90:
                case 122:
                    num4 += 9;
                    break;
                case 59:
                case 91:
                case 123:
                    {
                        // The book and sheet indices are resolved from the sheet-ref entry at +1
                        // before the area corners are read and normalized.
                        num = BitConverter.ToUInt16(array2, num4 + 1);
                        num2 = workbook.method_45().method_15(num);
                        num3 = workbook.method_45().method_16(num);
                        int num7 = BitConverter.ToInt32(array2, num4 + 3);
                        int num8 = BitConverter.ToInt32(array2, num4 + 7);
                        int num9 = ByteReader.smethod_1(array2, num4 + 11);
                        int num10 = ByteReader.smethod_1(array2, num4 + 13);
                        if (num7 > num8)
                        {
                            int num11 = num7;
                            num7 = num8;
                            num8 = num11;
                        }

                        if (num9 > num10)
                        {
                            int num12 = num9;
                            num9 = num10;
                            num10 = num12;
                        }

                        // A reference into another book collapses the result to one series and
                        // returns immediately, discarding the lists built so far. The literal
                        // values are used if there are any; otherwise AddExternalValues reads the
                        // whole area.
                        if (num2 != workbook.method_52())
                        {
                            count = 1;
                            if (values != null && values.Count != 0)
                            {
                                ArrayList arrayList4 = new ArrayList();
                                foreach (object item in values)
                                {
                                    // Each literal value is wrapped in a ReadResult so that
                                    // callers get the same element type as from a cell read.
                                    arrayList4.Add(new ReadResult(item, 0, null));
                                }

                                return arrayList4;
                            }

                            ArrayList arrayList3 = new ArrayList();
                            AddExternalValues(arrayList3, false, num7, num9, num8, num10, num2, num3);
                            return arrayList3;
                        }

                        // A sheet index that does not resolve also returns a single series from
                        // values, or null when there are none.
                        if (num3 < 0 || num3 >= workbook.Count)
                        {
                            count = 1;
                            if (values != null && values.Count != 0)
                            {
                                ArrayList arrayList2 = new ArrayList();
                                foreach (object item2 in values)
                                {
                                    arrayList2.Add(new ReadResult(item2, 0, null));
                                }

                                return arrayList2;
                            }

                            return null;
                        }

                        // Only two-dimensional areas feed the series; areas one row high or one
                        // column wide are skipped here.
                        if (num9 != num10 && num7 != num8)
                        {
                            Worksheet3 sheet = workbook.method_35(num3).method_10();
                            // The last row is capped at the value sheet.GetColumnWidthDefault(0)
                            // returns, which ReadCheckedItems also uses as a row limit.
                            if (num8 > sheet.GetColumnWidthDefault(0))
                            {
                                num8 = sheet.GetColumnWidthDefault(0);
                            }

                            if (byColumns)
                            {
                                // By columns, each row adds one value to every series, with series
                                // i taking column num9+i. Each row reads count cells starting at
                                // num9, whatever this area's own width is.
                                for (int num13 = num7; num13 <= num8; num13++)
                                {
                                    for (int i = 0; i < count; i++)
                                    {
                                        if (!BuildResult((ArrayList)arrayList[i], sheet, num13, num9 + i, false).bool_1)
                                        {
                                            array[i] = true;
                                            flag = true;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // By rows, each column adds one value to every series, with series
                                // k taking row num7+k; the row cap above does not limit this
                                // branch.
                                for (int j = num9; j <= num10; j++)
                                {
                                    for (int k = 0; k < count; k++)
                                    {
                                        if (!BuildResult((ArrayList)arrayList[k], sheet, num7 + k, j, false).bool_1)
                                        {
                                            array[k] = true;
                                            flag = true;
                                        }
                                    }
                                }
                            }
                        }

                        num4 += 15;
                        break;
                    }

                case 60:
                case 92:
                case 124:
                    num4 += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    num4 += 15;
                    break;
                default:
                    num4++;
                    break;
            }
        }

        if (flag)
        {
            // num6 walks the flag array while num5 tracks the same series' current position in
            // arrayList, stepping back after each removal. For flags [false, true, false], series
            // 0 and 2 are removed, one list remains, and count drops from 3 to 1.
            int num5 = 0;
            int num6 = 0;
            while (num6 < array.Length)
            {
                if (!array[num6])
                {
                    arrayList.RemoveAt(num5--);
                    count--;
                }

                num6++;
                num5++;
            }

            if (arrayList.Count == 1)
            {
                count = 1;
                return (ArrayList)arrayList[0];
            }

            return arrayList;
        }

        // No series had a non-blank cell, so only the first list is returned.
        count = 1;
        return (ArrayList)arrayList[0];
    }

    /// <summary>
    /// Literal values with formulaValue set are read through ChartHelper.smethod_5. A token array
    /// whose areas span more than one row and column is split by SplitIntoSeries. Everything else
    /// is read as a single series. On return, count holds the number of series the chosen path
    /// produced.
    /// </summary>
    public ArrayList ReadItems(bool desc, bool formulaValue, ref int count)
    {
        if (formulaValue && values != null && values.Count > 0)
        {
            return ChartHelper.smethod_5(values, desc, formulaValue, ref count, name);
        }

        bool invalid = false;
        if (tokens != null)
        {
            count = GetSeriesCount(desc);
            if (count > 1)
            {
                return SplitIntoSeries(desc, ref count);
            }
        }

        count = 1;
        // The invalid flag from this read is not passed back to the caller.
        return ReadFlaggedItems(false, formulaValue, ref invalid);
    }

    /// <summary>
    /// Appends the values of a rectangle in an external book, row by row, from the 2-D array
    /// RangeFormatter.smethod_5 returns. An empty cell becomes 0.0 in numeric mode and null
    /// otherwise. A non-double value becomes 0.0 when numeric is set. When the sheet index or the
    /// book's sheet list cannot be used, a single placeholder is added instead.
    /// </summary>
    private void AddExternalValues(ArrayList results, bool numeric, int firstRow, int firstColumn, int lastRow, int lastColumn, int bookIndex, int sheetIndex)
    {
        // bookIndex is the book index taken from the sheet-ref entry, not a sheet index of this
        // workbook.
        Cell3 book = workbook.method_88().method_0(bookIndex);
        if (sheetIndex >= 0 && book.method_6() != null && sheetIndex <= book.method_6().Length)
        {
            CellExtras extras = book.method_12(sheetIndex);
            // The rectangle corners are passed in the order first row, first column, last row,
            // last column.
            object[][] array = RangeFormatter.smethod_5(extras, firstRow, firstColumn, lastRow, lastColumn);
            for (int i = 0; i < array.Length; i++)
            {
                for (int j = 0; j < array[i].Length; j++)
                {
                    if (array[i][j] == null)
                    {
                        if (numeric)
                        {
                            results.Add(new ReadResult(0.0, 0, null));
                        }
                        else
                        {
                            results.Add(new ReadResult(null, 0, null));
                        }
                    }
                    else if (numeric)
                    {
                        if (array[i][j] is double)
                        {
                            results.Add(new ReadResult(array[i][j], 0, null));
                        }
                        else
                        {
                            results.Add(new ReadResult(0.0, 0, null));
                        }
                    }
                    else
                    {
                        results.Add(new ReadResult(array[i][j], 0, null));
                    }
                }
            }

            return;
        }

        if (numeric)
        {
            results.Add(new ReadResult(0.0, 0, null));
        }
        else
        {
            results.Add(new ReadResult(null, 0, null));
        }
    }

    /// <summary>
    /// Reads the series as text and returns the first value's method_0 text, or an empty string
    /// when the read was invalid or produced nothing.
    /// </summary>
    string IRecordBuffer.GetLabel()
    {
        bool invalid = false;
        ArrayList arrayList = ReadFlaggedItems(false, false, ref invalid);
        if (!invalid && arrayList != null && arrayList.Count != 0)
        {
            return ((ReadResult)arrayList[0]).method_0();
        }

        return "";
    }

    /// <summary>
    /// Shorthand for ReadCheckedItems with trimTrailingEmpty false.
    /// </summary>
    public ArrayList ReadFlaggedItems(bool numeric, bool formulaValue, ref bool invalid)
    {
        return ReadCheckedItems(numeric, formulaValue, ref invalid, false);
    }

    /// <summary>
    /// Reads every referenced cell into ReadResult entries, in token order. Literal values take
    /// precedence when formulaValue is set or the mode is const_1 or const_6. Otherwise each token
    /// adds its cells. invalid is set when a local reference names a sheet that is out of range. In
    /// that case the literal values, if there are any, replace the whole result.
    /// </summary>
    public ArrayList ReadCheckedItems(bool numeric, bool formulaValue, ref bool invalid, bool trimTrailingEmpty)
    {
        invalid = false;
        ArrayList arrayList = new ArrayList();
        if (formulaValue && values != null && values.Count != 0)
        {
            ChartHelper.smethod_1(values, arrayList, numeric, name);
            return arrayList;
        }

        if (accessMode == AccessMode3.const_1 || accessMode == AccessMode3.const_6)
        {
            if (values != null)
            {
                ChartHelper.smethod_1(values, arrayList, numeric, name);
                return arrayList;
            }
        }

        // Returns null, not an empty list, when there are no tokens to read.
        if (tokens == null)
        {
            return null;
        }

        int num = 4;
        int num2 = 0;
        int num3 = 0;
        int num4 = 0;
        Worksheet3 sheet = null;
        while (num < tokens.Length - 4)
        {
            switch (tokens[num])
            {
                case 57:
                case 89:
                case 121:
                    {
                        num2 = BitConverter.ToInt16(tokens, num + 1);
                        num4 = workbook.method_45().method_18(workbook, num2);
                        // The name is fetched by its one-based index at +3. A missing name adds
                        // nothing and the token is skipped.
                        CellFormula2 formula = workbook.method_13().method_9(BitConverter.ToInt16(tokens, num + 3) - 1);
                        if (formula != null)
                        {
                            CellRange2 range = formula.method_61();
                            if (range == null)
                            {
                                // A name without a plain range is evaluated. An array result, an
                                // array of row arrays, is flattened row by row into the results. A
                                // ViewState2 result supplies an area and a sheet index (Y) from
                                // which a range is built.
                                CalcEngine dataCalculate = new CalcEngine(workbook.method_34());
                                FormulaNode calcuResult = workbook.method_92().method_9(formula, null);
                                object obj = dataCalculate.method_6(calcuResult, null);
                                if (obj is Array)
                                {
                                    Array array = (Array)obj;
                                    for (int i = 0; i < array.Length; i++)
                                    {
                                        Array array2 = (Array)array.GetValue(i);
                                        if (array2 != null)
                                        {
                                            for (int j = 0; j < array2.Length; j++)
                                            {
                                                arrayList.Add(new ReadResult(array2.GetValue(j), 0, null));
                                            }
                                        }
                                    }

                                    num += 7;
                                    continue;
                                }

                                if (obj is ViewState2)
                                {
                                    ViewState2 view = (ViewState2)obj;
                                    num4 = view.Y;
                                    if (num4 >= 0 && num4 < workbook.Count)
                                    {
                                        // The last two arguments are spans computed as end minus
                                        // start plus one, so an area covering rows 2 to 4 passes
                                        // 3.
                                        range = new CellRange2(view.struct80_0.StartRow, view.struct80_0.StartColumn, view.struct80_0.EndRow - view.struct80_0.StartRow + 1, view.struct80_0.EndColumn - view.struct80_0.StartColumn + 1, workbook.method_35(view.Y).method_10());
                                    }
                                }
                            }

                            // With still no range, the literal values are appended to whatever has
                            // been read so far and returned at once. Otherwise a sheet index
                            // greater than workbook.Count marks the read invalid and adds a 0.0
                            // placeholder.
                            if (range == null)
                            {
                                if (values != null)
                                {
                                    foreach (object item in values)
                                    {
                                        arrayList.Add(new ReadResult(item, 0, null));
                                    }

                                    return arrayList;
                                }

                                if (num4 > workbook.Count)
                                {
                                    invalid = true;
                                    arrayList.Add(new ReadResult(0.0, 0, null));
                                }

                                num += 7;
                                continue;
                            }

                            sheet = range.Workbook().method_10();
                            CellArea2 area = range.Area();
                            int num5 = area.StartRow;
                            int num6 = area.StartColumn;
                            int num7 = area.EndRow;
                            int num8 = area.EndColumn;
                            if (num5 > num7)
                            {
                                int num9 = num5;
                                num5 = num7;
                                num7 = num9;
                            }

                            if (num6 > num8)
                            {
                                int num10 = num6;
                                num6 = num8;
                                num8 = num10;
                            }

                            // A one-row range is read left to right. A taller range reads only its
                            // first column, from top to bottom.
                            if (num5 == num7)
                            {
                                while (num6 <= num8)
                                {
                                    BuildResult(arrayList, sheet, num5, num6, numeric);
                                    num6++;
                                }
                            }
                            else
                            {
                                while (num5 <= num7)
                                {
                                    BuildResult(arrayList, sheet, num5, num6, numeric);
                                    num5++;
                                }
                            }
                        }

                        num += 7;
                        break;
                    }

                case 58:
                case 90:
                case 122:
                    {
                        num2 = BitConverter.ToUInt16(tokens, num + 1);
                        num3 = workbook.method_45().method_15(num2);
                        num4 = workbook.method_45().method_16(num2);
                        int row = BitConverter.ToInt32(tokens, num + 3);
                        int column = ByteReader.smethod_1(tokens, num + 7);
                        // A local reference with a valid sheet reads one cell. A local reference
                        // with an invalid sheet adds a 0.0 placeholder and sets invalid. A foreign
                        // book is read through AddExternalValues as a one-cell rectangle.
                        if (num3 == workbook.method_52())
                        {
                            if (num4 >= 0 && num4 < workbook.Count)
                            {
                                sheet = workbook.method_35(num4).method_10();
                                BuildResult(arrayList, sheet, row, column, numeric);
                            }
                            else
                            {
                                invalid = true;
                                arrayList.Add(new ReadResult(0.0, 0, null));
                            }
                        }
                        else
                        {
                            AddExternalValues(arrayList, numeric, row, column, row, column, num3, num4);
                        }

                        num += 9;
                        break;
                    }

                case 59:
                case 91:
                case 123:
                    {
                        num2 = BitConverter.ToUInt16(tokens, num + 1);
                        num3 = workbook.method_45().method_15(num2);
                        num4 = workbook.method_45().method_16(num2);
                        int firstRow = BitConverter.ToInt32(tokens, num + 3);
                        int lastRow = BitConverter.ToInt32(tokens, num + 7);
                        int firstColumn = ByteReader.smethod_1(tokens, num + 11);
                        int num5 = ByteReader.smethod_1(tokens, num + 13);
                        if (firstRow > lastRow)
                        {
                            int num6 = firstRow;
                            firstRow = lastRow;
                            lastRow = num6;
                        }

                        if (firstColumn > num5)
                        {
                            int num7 = firstColumn;
                            firstColumn = num5;
                            num5 = num7;
                        }

                        if (num3 == workbook.method_52())
                        {
                            if (num4 >= 0 && num4 < workbook.Count)
                            {
                                sheet = workbook.method_35(num4).method_10();
                                if (firstRow == lastRow)
                                {
                                    while (firstColumn <= num5)
                                    {
                                        BuildResult(arrayList, sheet, firstRow, firstColumn, numeric);
                                        firstColumn++;
                                    }
                                }
                                else
                                {
                                    // num8 is the row cap from GetColumnWidthDefault(0). Rows past
                                    // it get a blank placeholder built in place instead of a cell
                                    // read, with the same fields BuildResult sets for a missing
                                    // cell.
                                    int num8 = sheet.GetColumnWidthDefault(0);
                                    bool flag = false;
                                    while (firstRow <= lastRow)
                                    {
                                        if (firstRow > num8)
                                        {
                                            CellFormat5 format = null;
                                            ReadResult result = new ReadResult();
                                            arrayList.Add(result);
                                            if (sheet.GetRowHeight(firstRow) == 0.0 || sheet.GetColumnWidthRaw(firstColumn) == 0.0)
                                            {
                                                result.bool_0 = false;
                                            }

                                            result.bool_1 = true;
                                            result.enum549_0 = CellValueType.const_3;
                                            format = ChartHelper.smethod_2(sheet, firstRow, firstColumn);
                                            if (numeric)
                                            {
                                                result.object_0 = 0.0;
                                            }
                                            else
                                            {
                                                result.object_0 = "";
                                            }

                                            if (format != null)
                                            {
                                                result.int_0 = format.method_76();
                                                result.string_0 = format.method_86();
                                                result.bool_2 = format.method_112();
                                            }
                                        }
                                        else
                                        {
                                            BuildResult(arrayList, sheet, firstRow, firstColumn, numeric);
                                            // This applies in text mode with trimTrailingEmpty
                                            // set. A blank "" first entry switches on the
                                            // fill-from-left below. In numeric mode blanks hold
                                            // 0.0, which never equals "", so this never triggers.
                                            // Because the entry at index 0 is tested, the check
                                            // depends on everything read before this token.
                                            if (((ReadResult)arrayList[0]).enum549_0 == CellValueType.const_3 && ((ReadResult)arrayList[0]).object_0.Equals("") && arrayList.Count == 1 && trimTrailingEmpty)
                                            {
                                                flag = true;
                                            }

                                            // This runs only when the area is one column wide
                                            // (firstColumn equals the last column). A blank entry
                                            // is replaced by the cell to its left in the same row,
                                            // stepping further left until a non-blank cell is
                                            // found or column 0 has been read. If B5 is blank and
                                            // A5 holds x, the B5 entry is removed and the A5 entry
                                            // takes its place.
                                            if (firstColumn == num5 && ((ReadResult)arrayList[arrayList.Count - 1]).enum549_0 == CellValueType.const_3 && flag && ((ReadResult)arrayList[arrayList.Count - 1]).object_0.Equals(""))
                                            {
                                                int num9 = 1;
                                                while (firstColumn - num9 >= 0)
                                                {
                                                    arrayList.RemoveAt(arrayList.Count - 1);
                                                    BuildResult(arrayList, sheet, firstRow, firstColumn - num9, numeric);
                                                    num9++;
                                                    if (((ReadResult)arrayList[arrayList.Count - 1]).enum549_0 != CellValueType.const_3 || !((ReadResult)arrayList[arrayList.Count - 1]).object_0.Equals(""))
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        firstRow++;
                                    }
                                }
                            }
                            else
                            {
                                invalid = true;
                                arrayList.Add(new ReadResult(0.0, 0, null));
                            }
                        }
                        else
                        {
                            // Other books are read as a whole rectangle through AddExternalValues,
                            // without the row cap or the fill-from-left.
                            AddExternalValues(arrayList, numeric, firstRow, firstColumn, lastRow, num5, num3, num4);
                        }

                        num += 15;
                        break;
                    }

                default:
                    num++;
                    break;

                case 41:
                case 73:
                case 105:
                    num += 3;
                    break;
                case 60:
                case 92:
                case 124:
                    num += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    num += 15;
                    break;
            }
        }
        // An invalid reference discards everything read so far. The literal values are substituted
        // when they exist; without them an empty list is returned, and the caller sees invalid
        // set.
        if (invalid)
        {
            arrayList = new ArrayList();
            if (values != null)
            {
                ChartHelper.smethod_1(values, arrayList, numeric, name);
                return arrayList;
            }
        }

        return arrayList;
    }

    /// <summary>
    /// Reads one cell into a new ReadResult, appends it to results and returns it, so that callers
    /// such as SplitIntoSeries can test bool_1. bool_0 is cleared when the row height or the column
    /// width is zero. bool_1 marks a blank: it is set for a missing cell or for a cell of type
    /// const_3, whose value becomes 0.0 or "" depending on numeric.
    /// </summary>
    public ReadResult BuildResult(ArrayList results, Worksheet3 sheet, int row, int column, bool numeric)
    {
        CellFormat5 format = null;
        Cell cell = null;
        ReadResult result = new ReadResult();
        if (sheet.GetRowHeight(row) == 0.0 || sheet.GetColumnWidthRaw(column) == 0.0)
        {
            result.bool_0 = false;
        }

        // A null cell is treated as a blank rather than as an error.
        cell = sheet.GetCellForWrite(row, column);
        if (cell == null)
        {
            result.bool_1 = true;
            result.enum549_0 = CellValueType.const_3;
            // For a missing cell the number format fields come from ChartHelper.smethod_2 for that
            // position.
            format = ChartHelper.smethod_2(sheet, row, column);
            if (numeric)
            {
                result.object_0 = 0.0;
            }
            else
            {
                result.object_0 = "";
            }

            if (format != null)
            {
                result.int_0 = format.method_76();
                result.string_0 = format.method_86();
                result.bool_2 = format.method_112();
            }
        }
        else
        {
            result.bool_1 = false;
            // A non-blank cell keeps its own value type, so callers can tell text from numbers in
            // the result.
            result.enum549_0 = cell.GetValueType();
            if (cell.GetValueType() == CellValueType.const_3)
            {
                result.bool_1 = true;
                if (numeric)
                {
                    result.object_0 = 0.0;
                }
                else
                {
                    result.object_0 = "";
                }
            }
            else if (numeric)
            {
                // Numeric mode always stores a double, through GetNumericValue; text mode stores
                // whatever GetCellValue returns.
                result.object_0 = GetNumericValue(cell);
            }
            else
            {
                result.object_0 = GetCellValue(cell);
            }

            // A cell's style is consulted only when HasCalcIndex is true. Without a style,
            // string_0 and int_0 are reset and bool_2 keeps its default.
            if (cell.HasCalcIndex())
            {
                format = cell.GetStyleContext();
            }

            if (format != null)
            {
                result.string_0 = format.method_86();
                result.int_0 = format.method_76();
                result.bool_2 = format.method_112();
            }
            else
            {
                result.string_0 = "";
                result.int_0 = 0;
            }
        }

        results.Add(result);
        return result;
    }

    /// <summary>
    /// Maps const_0 to 1 or 0 from its boolean value, and const_1 and const_4 to their double. Any
    /// other type, or any exception, gives 0.0.
    /// </summary>
    private double GetNumericValue(Cell cell)
    {
        try
        {
            return cell.GetValueType() switch
            {
                CellValueType.const_0 => cell.GetBoolValue() ? 1 : 0,
                CellValueType.const_1 => cell.GetDoubleValue(),
                CellValueType.const_4 => cell.GetDoubleValue(),
                _ => 0.0,
            };
        }
        catch (Exception)
        {
            return 0.0;
        }
    }

    /// <summary>
    /// Returns the evaluated value for const_0, the double for const_1 and const_4, and the display
    /// text for const_2, const_3, const_5 and const_6. Other types and exceptions give the boxed
    /// int 0, not 0.0.
    /// </summary>
    private object GetCellValue(Cell cell)
    {
        try
        {
            return cell.GetValueType() switch
            {
                CellValueType.const_0 => cell.GetEvaluatedValue(),
                CellValueType.const_1 => cell.GetDoubleValue(),
                CellValueType.const_2 => cell.GetDisplayText(),
                CellValueType.const_3 => cell.GetDisplayText(),
                CellValueType.const_4 => cell.GetDoubleValue(),
                CellValueType.const_5 => cell.GetDisplayText(),
                CellValueType.const_6 => cell.GetDisplayText(),
                _ => 0,
            };
        }
        catch (Exception)
        {
            return 0;
        }
    }

    /// <summary>
    /// With tokens, the sheet-ref index at offset 5, the operand of the first token after the
    /// prefix, is resolved to a sheet index and a book index. Without tokens, the owning worksheet
    /// and this book are reported.
    /// </summary>
    public void GetSize(out int bookIndex, out int sheetIndex)
    {
        if (tokens == null)
        {
            bookIndex = workbook.method_52();
            sheetIndex = GetSheetIndex();
            return;
        }

        int num = BitConverter.ToUInt16(tokens, 5);
        sheetIndex = workbook.method_45().method_16(num);
        bookIndex = workbook.method_45().method_15(num);
    }

    /// <summary>
    /// Same resolution as GetSize, returning only the sheet index of the first token.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    int IRecordBuffer.GetStartIndex()
    {
        if (tokens == null)
        {
            return GetSheetIndex();
        }

        int num = BitConverter.ToUInt16(tokens, 5);
        return workbook.method_45().method_16(num);
    }

    /// <summary>
    /// Builds one token array for a comma-separated union. It holds a 3-byte header (code 41 and a
    /// ushort), each part's tokens with their frame stripped, a byte 16 after every part from the
    /// second on, and a closing byte 21. For two single-cell parts of 9 bytes each, num = 2 + 3 +
    /// 18 = 23, the array holds 31 bytes, and the header's ushort is 19.
    /// </summary>
    private void ParseUnion(string[] parts)
    {
        // Parentheses around the whole union are removed before trimming: the first part loses its
        // opening character and the last part loses its final character.
        if (parts[0][0] == '(')
        {
            parts[0] = parts[0].Substring(1);
            string text = parts[parts.Length - 1];
            parts[parts.Length - 1] = text.Substring(0, text.Length - 1);
        }

        for (int i = 0; i < parts.Length; i++)
        {
            parts[i] = parts[i].Trim();
        }

        // A leading '=' is dropped from the first part. An empty part would make the [0] access
        // throw.
        if (parts.Length != 0 && parts[0][0] == '=')
        {
            parts[0] = parts[0].Substring(1);
        }

        ArrayList arrayList = new ArrayList(parts.Length);
        // num starts with the fixed bytes: 3 for the header, parts.Length - 1 separators and 1
        // closing byte.
        int num = 3 + parts.Length - 1 + 1;
        for (int j = 0; j < parts.Length; j++)
        {
            string text2 = parts[j];
            // Each ParseReference call also sets accessMode; the value is overwritten with const_5
            // at the end.
            byte[] array = ParseReference(text2);
            // Drops the 4-byte length prefix and the 4 trailing bytes of each parsed part, keeping
            // only its token bytes.
            byte[] array2 = new byte[array.Length - 8];
            Array.Copy(array, 4, array2, 0, array2.Length);
            arrayList.Add(array2);
            num += array2.Length;
        }

        byte[] array3 = new byte[num + 8];
        // The prefix holds the token length num. The array adds 8 bytes for the prefix and the
        // trailing bytes.
        Array.Copy(BitConverter.GetBytes(num), 0, array3, 0, 4);
        int num2 = 4;
        array3[num2] = 41;
        // The header operand is num - 4, the length after the 3 header bytes excluding the closing
        // byte.
        Array.Copy(BitConverter.GetBytes((ushort)(num - 4)), 0, array3, 5, 2);
        num2 = 7;
        for (int k = 0; k < arrayList.Count; k++)
        {
            byte[] array4 = (byte[])arrayList[k];
            Array.Copy(array4, 0, array3, num2, array4.Length);
            num2 += array4.Length;
            if (k > 0)
            {
                // Separators follow each part from the second on, so three parts give t0 t1 16 t2
                // 16 21.
                array3[num2] = 16;
                num2++;
            }
        }

        array3[num2++] = 21;
        tokens = array3;
        accessMode = AccessMode3.const_5;
    }

    /// <summary>
    /// Maps a sheet of this book to its sheet-ref index, the value stored at offset 5 of each token
    /// built here.
    /// </summary>
    internal int GetSheetOffset(int sheetIndex)
    {
        return workbook.method_45().method_11(workbook.method_52(), sheetIndex);
    }

    /// <summary>
    /// Linear, case-insensitive search by sheet name (method_19), returning the first matching
    /// index or -1.
    /// </summary>
    internal int FindSheetIndex(string sheetName)
    {
        int result = -1;
        int i = 0;
        while (true)
        {
            if (i < workbook.Count)
            {
                if (sheetName.ToUpper() == workbook.method_35(i).method_19().ToUpper())
                {
                    break;
                }

                i++;
                continue;
            }

            return result;
        }

        return i;
    }

    /// <summary>
    /// A null or empty source gives null and leaves values unchanged. Otherwise ParseSource both
    /// sets values and returns the list.
    /// </summary>
    private ArrayList ParseValues(string source)
    {
        if (source != null && !(source == ""))
        {
            values = ParseSource(source);
            return values;
        }

        return null;
    }

    /// <summary>
    /// Returns the number of points in the series. Literal values with no name return their count
    /// directly. Otherwise the count depends on the mode, and an unknown mode throws
    /// FormulaException.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    int IRecordBuffer.GetEndIndex()
    {
        if (values != null && !(name != null))
        {
            return values.Count;
        }

        switch (accessMode)
        {
            default:
                throw new FormulaException(ErrorCode2.const_6, "Invalid series values.");
            case AccessMode3.const_0:
                return 0;
            case AccessMode3.const_2:
                return 1;
            case AccessMode3.const_3:
                {
                    IRecordBuffer buffer = this;
                    // For an area, rows = last row - first row + 1, taken from GetDepth and
                    // GetFlags. A single row falls back to columns from GetOrder and GetHeight.
                    // A2:A6 gives 5, and B3:F3 gives 1 row and so 5 columns.
                    int num = buffer.GetDepth() - buffer.GetFlags() + 1;
                    if (num == 1)
                    {
                        return buffer.GetOrder() - buffer.GetHeight() + 1;
                    }

                    return num;
                }
            case AccessMode3.const_4:
                {
                    // For a name, the name's range supplies the count: its row count, or its
                    // column count when it is one row high. A name without a range gives 0.
                    CellRange2 range = ((IRecordBuffer)this).GetOwner();
                    if (range == null)
                    {
                        return 0;
                    }

                    if (range.RowCount() != 1)
                    {
                        return range.RowCount();
                    }

                    return range.ColumnCount();
                }
            case AccessMode3.const_5:
                if (tokens == null)
                {
                    return 0;
                }

                // A union's count sums its parts: one for each cell token and, for each area, its
                // row span, or its column span when the area is one row high. For (A1, B1:B4,
                // C1:E1) that is 1 + 4 + 3 = 8. A two-dimensional area adds only its rows.
                int num2 = 0;
                int i = 4;
                while (i < tokens.Length - 4)
                {
                    switch (tokens[i])
                    {
                        case 58:
                        case 90:
                        case 122:
                            num2++;
                            i += 9;
                            break;
                        case 59:
                        case 91:
                        case 123:
                            {
                                int num3 = BitConverter.ToInt32(tokens, i + 3);
                                int num4 = BitConverter.ToInt32(tokens, i + 7);
                                int num5 = ByteReader.smethod_1(tokens, i + 11);
                                int num6 = ByteReader.smethod_1(tokens, i + 13);
                                if (num3 > num4)
                                {
                                    int num7 = num3;
                                    num3 = num4;
                                    num4 = num7;
                                }

                                if (num5 > num6)
                                {
                                    int num8 = num5;
                                    num5 = num6;
                                    num6 = num8;
                                }

                                num2 = ((num3 != num4) ? (num2 + (num4 - num3 + 1)) : (num2 + (num6 - num5 + 1)));
                                i += 15;
                                break;
                            }

                        case 60:
                        case 92:
                        case 124:
                            i += 9;
                            break;
                        case 61:
                        case 93:
                        case 125:
                            i += 15;
                            break;
                        default:
                            i++;
                            break;

                        case 41:
                        case 73:
                        case 105:
                            i += 3;
                            break;
                        // Name-reference tokens are 7 bytes long in each operand class.
                        case 57:
                        case 89:
                        case 121:
                            i += 7;
                            break;
                    }
                }

                return num2;
            case AccessMode3.const_1:
            case AccessMode3.const_6:
                if (values != null)
                {
                    return values.Count;
                }

                return 0;
        }
    }

    /// <summary>
    /// Sorts a source string into literal values, a union or a single reference. Braced text
    /// becomes a value list. A comma that ChartHelper.smethod_4 splits into several parts goes to
    /// ParseUnion. Anything else is parsed by ParseReference into tokens. The reference paths
    /// return null because their data lives in tokens.
    /// </summary>
    private ArrayList ParseSource(string source)
    {
        double num = 0.0;
        string text = null;
        ArrayList arrayList = new ArrayList();
        if (source[0] == '{')
        {
            // An opening brace without a closing brace at the very end is rejected.
            if (source[source.Length - 1] != '}')
            {
                throw new FormulaException(ErrorCode2.const_6, "Invalide Chart data format.");
            }

            string text2 = source.Substring(1, source.Length - 2).Trim();
            arrayList = new ArrayList();
            // An empty array returns an empty list without setting accessMode.
            if (text2 == "")
            {
                return arrayList;
            }

            string[] array = ValueConverter.smethod_0(text2, ',');
            // const_1 is assumed until an item turns out to be something other than a converted
            // number, an error text, TRUE or FALSE.
            accessMode = AccessMode3.const_1;
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = array[i].Trim();
                try
                {
                    // Items that StringHelper.smethod_23 accepts become doubles through
                    // TextUtil.smethod_92. Items that ErrorCodeConverter.smethod_9 accepts are
                    // kept as text. TRUE and FALSE, in any case, become 1.0 and 0.0.
                    if (StringHelper.smethod_23(array[i]))
                    {
                        num = TextUtil.smethod_92(array[i]);
                        arrayList.Add(num);
                    }
                    else if (ErrorCodeConverter.smethod_9(array[i]))
                    {
                        arrayList.Add(array[i]);
                    }
                    else if (array[i].ToUpper() == "TRUE")
                    {
                        arrayList.Add(1.0);
                    }
                    else
                    {
                        if (!(array[i].ToUpper() == "FALSE"))
                        {
                            accessMode = AccessMode3.const_6;
                            break;
                        }

                        arrayList.Add(0.0);
                    }
                }
                catch (Exception)
                {
                    // Any exception from the conversions is rethrown as a FormulaException about
                    // invalid chart data.
                    throw new FormulaException(ErrorCode2.const_6, "Invalid Chart data.");
                }
            }

            // A single non-conforming item turns the whole array into text. The list is rebuilt
            // from every raw item, so earlier doubles become their source text. An item starting
            // with a quote loses its first and last characters, so a quoted "x" becomes x.
            if (accessMode == AccessMode3.const_6)
            {
                arrayList.Clear();
                for (int j = 0; j < array.Length; j++)
                {
                    text = array[j].Trim();
                    if (text != null && text != "" && text[0] == '"')
                    {
                        text = text.Substring(1, text.Length - 2).Trim();
                    }

                    arrayList.Add(text);
                }
            }

            return arrayList;
        }

        // A comma means a union only when ChartHelper.smethod_4 yields more than one part;
        // otherwise the text is parsed as one reference.
        if (source.IndexOf(',') != -1)
        {
            string[] array2 = ChartHelper.smethod_4(source);
            if (array2.Length > 1)
            {
                ParseUnion(array2);
                return null;
            }
        }

        // One pair of enclosing parentheses is removed from a single reference.
        if (source[0] == '(' && source[source.Length - 1] == ')')
        {
            source = source.Substring(1, source.Length - 2);
        }

        tokens = ParseReference(source);
        // A name token has already set const_4. Otherwise the frame size decides: 17 bytes is the
        // single-cell array ParseReference builds, and any other length is treated as an area.
        if (accessMode != AccessMode3.const_4 && tokens != null)
        {
            accessMode = (tokens.Length == 17) ? AccessMode3.const_2 : AccessMode3.const_3;
        }

        return null;
    }

    /// <summary>
    /// Builds the same framed arrays as ParseReference for a sheet that is not in this book: an
    /// area, a cell, or a name looked up case-insensitively in the external book's name list.
    /// ValueConverter.smethod_6 supplies the sheet-ref index (element 0) written at offset 5 and
    /// the book index (element 1) used for the name lookup. An unknown name throws
    /// FormulaException.
    /// </summary>
    private byte[] ParseExternalReference(string sheetName, string reference)
    {
        int bookIndex = 0;
        int sheetOffset = 0;
        int[] array = ValueConverter.smethod_6(workbook, sheetName);
        sheetOffset = array[0];
        bookIndex = array[1];
        int num = reference.IndexOf(':');
        int row = 0;
        int column = 0;
        byte[] array2 = null;
        int num2 = 0;
        if (num != -1)
        {
            accessMode = AccessMode3.const_3;
            // The area frame is 23 bytes: prefix 15, code 59 at offset 4, rows at 7 and 11, and
            // columns at 15 and 17.
            array2 = new byte[23];
            array2[num2] = 15;
            num2 = 4;
            array2[4] = 59;
            string text = reference.Substring(0, num).Trim();
            TryParseCell(text, true, out row, out column);
            ByteReader.smethod_4(array2, 7, row, 0, true, false);
            ByteReader.smethod_6(array2, 15, column, 0, true, false);
            string text2 = reference.Substring(num + 1).Trim();
            TryParseCell(text2, true, out row, out column);
            ByteReader.smethod_4(array2, 11, row, 0, true, false);
            ByteReader.smethod_6(array2, 17, column, 0, true, false);
        }
        else if (TryParseCell(reference, false, out row, out column))
        {
            // The cell frame is 17 bytes: prefix 9, code 58 at offset 4, the row at 7 and the
            // column at 11.
            array2 = new byte[17];
            array2[num2] = 9;
            num2 = 4;
            array2[4] = 58;
            accessMode = AccessMode3.const_2;
            ByteReader.smethod_4(array2, 7, row, 0, true, false);
            ByteReader.smethod_6(array2, 11, column, 0, true, false);
        }
        else
        {
            Cell3 book = workbook.method_88().method_0(bookIndex);
            int num3 = -1;
            for (int num4 = 0; num4 < book.method_2().Count; num4++)
            {
                if (((CellFormula3)book.method_2()[num4]).method_8().ToUpper() == reference.ToUpper())
                {
                    num3 = num4;
                    break;
                }
            }

            if (num3 != -1)
            {
                array2 = new byte[15];
                array2[0] = 7;
                num2 = 4;
                array2[4] = 57;
                // The name index is stored one-based at offset 7, because the readers subtract 1.
                Array.Copy(BitConverter.GetBytes((ushort)num3 + 1), 0, array2, 7, 2);
                accessMode = AccessMode3.const_4;
            }
            else
            {
                throw new FormulaException(ErrorCode2.const_5, "Invalid formula:");
            }
        }

        // Every branch leaves the sheet-ref slot at offsets 5..6 empty until this point.
        Array.Copy(BitConverter.GetBytes((ushort)sheetOffset), 0, array2, 5, 2);
        return array2;
    }

    /// <summary>
    /// Turns one reference text into a framed token array and sets accessMode. The text is
    /// uppercased and stripped of '='. A sheet prefix before '!' is unquoted and looked up, and an
    /// unknown sheet hands over to ParseExternalReference. The rest is an area (':'), #REF!, a cell
    /// or a defined name, and the sheet-ref index is written at offset 5 last.
    /// </summary>
    private byte[] ParseReference(string reference)
    {
        if (reference[0] == '=')
        {
            reference = reference.Substring(1).ToUpper();
        }
        else
        {
            reference = reference.ToUpper();
        }

        Regex regex = new Regex("!");
        Match match = regex.Match(reference);
        // num starts as the owning sheet's index, so an unqualified reference resolves against
        // that sheet.
        int num = GetSheetIndex();
        bool flag = false;
        if (match.Success)
        {
            flag = true;
            // A sheet prefix first marks the series as const_2; the branches below may change
            // that.
            accessMode = AccessMode3.const_2;
            string text = reference.Substring(0, match.Index).Trim();
            if (text[0] == '\'' && text[text.Length - 1] == '\'')
            {
                text = text.Substring(1, text.Length - 2);
                // Doubled quotes inside a quoted sheet name collapse to one. A name left empty
                // after unquoting throws.
                text = text.Replace("''", "'");
                if (text == null || text == "")
                {
                    throw new FormulaException(ErrorCode2.const_15, "Invalid worksheet name.");
                }
            }

            num = FindSheetIndex(text);
            reference = reference.Substring(match.Index + 1).Trim();
            if (num == -1)
            {
                return ParseExternalReference(text, reference);
            }
        }

        Regex regex2 = new Regex(":");
        // num2 is the sheet-ref index for the resolved sheet, written at offset 5 at the end.
        int num2 = GetSheetOffset(num);
        Match match2 = regex2.Match(reference);
        int row = 0;
        int column = 0;
        byte[] array = null;
        int num3 = 0;
        if (match2.Success)
        {
            accessMode = AccessMode3.const_3;
            // The area frame has the same layout as in ParseExternalReference; both corner texts
            // are parsed with the flag set to true.
            array = new byte[23];
            array[0] = 15;
            num3 = 4;
            array[4] = 59;
            string text2 = reference.Substring(0, match2.Index).Trim();
            TryParseCell(text2, true, out row, out column);
            ByteReader.smethod_4(array, 7, row, 0, true, false);
            ByteReader.smethod_6(array, 15, column, 0, true, false);
            string text3 = reference.Substring(match2.Index + 1).Trim();
            TryParseCell(text3, true, out row, out column);
            ByteReader.smethod_4(array, 11, row, 0, true, false);
            ByteReader.smethod_6(array, 17, column, 0, true, false);
        }
        else if (reference.ToUpper() == "#REF!")
        {
            // #REF! becomes a 17-byte frame with code 60 and a zero row and column; accessMode is
            // not changed here.
            array = new byte[17];
            array[num3] = 9;
            num3 = 4;
            array[4] = 60;
        }
        else if (TryParseCell(reference, false, out row, out column))
        {
            array = new byte[17];
            array[num3] = 9;
            num3 = 4;
            array[4] = 58;
            accessMode = AccessMode3.const_2;
            ByteReader.smethod_4(array, 7, row, 0, true, false);
            ByteReader.smethod_6(array, 11, column, 0, true, false);
        }
        else
        {
            // A sheet-qualified name is searched in that sheet's scope. An unqualified name is
            // searched first in the owning sheet's scope (method_127) and then with -1. In the
            // second case the sheet-ref index is switched to the entry for this book with sheet
            // 65535.
            bool flag2 = false;
            int num4 = -1;
            if (flag)
            {
                num4 = workbook.method_13().method_23(reference, num);
            }
            else
            {
                num4 = workbook.method_13().method_23(reference, worksheet.method_127());
                if (num4 == -1)
                {
                    num4 = workbook.method_13().method_23(reference, -1);
                    flag2 = true;
                    num2 = workbook.method_45().method_11(workbook.method_52(), 65535);
                }
            }

            if (num4 == -1)
            {
                // An unknown name that starts with a quoted string gives null instead of throwing;
                // any other unknown name throws.
                Regex regex3 = new Regex("^\".+?\"");
                if (regex3.Match(reference).Success)
                {
                    return null;
                }

                throw new FormulaException(ErrorCode2.const_0, "Invalid data source.");
            }

            CellFormula2 formula = workbook.method_13().method_9(num4);
            // An unqualified name found in the sheet's own scope is inlined. The series gets a
            // copy of the name's own token array, so later edits to tokens do not touch the name,
            // and ParseSource then sets accessMode from the copy's length.
            if (!(flag || flag2))
            {
                byte[] array2 = formula.method_2();
                array = array2;
                if (array2 != null)
                {
                    array = new byte[array2.Length];
                    Array.Copy(array2, array, array2.Length);
                }

                return array;
            }

            // Qualified and workbook-scoped names get a 15-byte name frame with code 57 and the
            // one-based name index at offset 7, and they switch the mode to const_4.
            array = new byte[15];
            array[num3] = 7;
            num3 = 4;
            array[4] = 57;
            Array.Copy(BitConverter.GetBytes((ushort)num4 + 1), 0, array, 7, 2);
            accessMode = AccessMode3.const_4;
        }

        Array.Copy(BitConverter.GetBytes((ushort)num2), 0, array, 5, 2);
        return array;
    }

    /// <summary>
    /// The four flags that AddressParser.smethod_2 fills are discarded. Only the row and column are
    /// kept, and the returned bool tells whether the text parsed.
    /// </summary>
    private bool TryParseCell(string text, bool useR1C1, out int row, out int column)
    {
        bool flag = false;
        bool flag2 = false;
        bool flag3 = false;
        bool flag4 = false;
        return AddressParser.smethod_2(text, out row, out column, useR1C1, ref flag, ref flag2, ref flag3, ref flag4);
    }

    /// <summary>
    /// True when the checked frame is the 23-byte area form and its first and last rows (the Int32
    /// values at 7 and 11) differ, so A1:A5 gives true and A1:E1 false. In const_4 mode the name's
    /// own token array is checked instead; if it is null, the result is false.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    bool IRecordBuffer.GetIsDirty()
    {
        byte[] array = tokens;
        if (accessMode == AccessMode3.const_4)
        {
            CellFormula2 formula = GetReferencedCell();
            if (formula != null)
            {
                array = formula.method_2();
            }
        }

        return array != null && array.Length == 23 && BitConverter.ToInt32(array, 7) != BitConverter.ToInt32(array, 11);
    }

    /// <summary>
    /// Returns the defined name that a const_4 series points at, or null in any other mode. Only
    /// the first token is examined. Codes 35/67/99 hold the one-based name index at +1. Codes
    /// 57/89/105 hold a sheet-ref index at +1, which must resolve through method_18, and the name
    /// index at +3.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal CellFormula2 GetReferencedCell()
    {
        if (accessMode != AccessMode3.const_4)
        {
            return null;
        }

        CellFormula2 result = null;
        int num = 4;
        switch (tokens[4])
        {
            case 35:
            case 67:
            case 99:
                result = workbook.method_13().method_9(BitConverter.ToInt16(tokens, num + 1) - 1);
                break;
            case 57:
            case 89:
            case 105:
                {
                    int index = BitConverter.ToInt16(tokens, num + 1);
                    if (workbook.method_45().method_18(workbook, index) != -1)
                    {
                        result = workbook.method_13().method_9(BitConverter.ToInt16(tokens, num + 3) - 1);
                    }

                    break;
                }
        }

        return result;
    }

    /// <summary>
    /// The referenced name's range, or null when there is no referenced name.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    CellRange2 IRecordBuffer.GetOwner()
    {
        CellFormula2 formula = GetReferencedCell();
        if (formula == null)
        {
            return null;
        }

        return formula.method_61();
    }

    /// <summary>
    /// The Int32 at offset 7: the first row of an area, or the row of a single cell. Without tokens
    /// it returns 0.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    int IRecordBuffer.GetFlags()
    {
        if (tokens != null)
        {
            return BitConverter.ToInt32(tokens, 7);
        }

        return 0;
    }

    /// <summary>
    /// The first column of an area (offset 15) or the column of a single cell (offset 11). It
    /// returns 0 in other modes or without tokens.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    int IRecordBuffer.GetHeight()
    {
        if (tokens != null)
        {
            int num = 4;
            switch (accessMode)
            {
                case AccessMode3.const_3:
                    return ByteReader.smethod_1(tokens, num + 11);
                case AccessMode3.const_2:
                    return ByteReader.smethod_1(tokens, num + 7);
            }
        }

        return 0;
    }

    /// <summary>
    /// The last row of an area (offset 11) or the cell's row (offset 7).
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    int IRecordBuffer.GetDepth()
    {
        if (tokens != null)
        {
            int num = 4;
            switch (accessMode)
            {
                case AccessMode3.const_3:
                    return BitConverter.ToInt32(tokens, num + 7);
                case AccessMode3.const_2:
                    return BitConverter.ToInt32(tokens, num + 3);
            }
        }

        return 0;
    }

    /// <summary>
    /// The last column of an area (offset 17) or the cell's column (offset 11). For a single cell
    /// it equals GetHeight, just as GetDepth equals GetFlags.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    int IRecordBuffer.GetOrder()
    {
        if (tokens != null)
        {
            int num = 4;
            switch (accessMode)
            {
                case AccessMode3.const_3:
                    return ByteReader.smethod_1(tokens, num + 13);
                case AccessMode3.const_2:
                    return ByteReader.smethod_1(tokens, num + 7);
            }
        }

        return 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    AccessMode3 IRecordBuffer.GetAccessMode()
    {
        return accessMode;
    }

    /// <summary>
    /// Only the mode is set; tokens and values must already match it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetAccessMode(AccessMode3 mode)
    {
        accessMode = mode;
    }

    /// <summary>
    /// Copies another series' mode, values and tokens into this one. Unless the context says to
    /// keep the tokens as they are, the indices inside the copied tokens are then rewritten for
    /// this workbook. Sheet-ref indices are remapped through hashtable_4 and name indices through
    /// hashtable_1. References those maps do not cover are translated by RangeFormatter.smethod_0
    /// when the books differ.
    /// </summary>
    public void Apply(IRecordBuffer source, int sheetIndex, CopyContext context)
    {
        ChartSeries5 series = null;
        if (source is ChartSeries5)
        {
            series = (ChartSeries5)source;
        }
        else
        {
            // A source that is not a ChartSeries5 is cast to ChartSeriesProxy and unwrapped with
            // method_15; any other type throws InvalidCastException.
            series = ((ChartSeriesProxy)source).method_15();
        }

        accessMode = series.accessMode;
        if (series.values != null)
        {
            // A new list holding the same elements, so adding to or removing from either series'
            // list does not affect the other.
            values = new ArrayList(series.values.Count);
            values.AddRange(series.values);
        }

        // A null source token array clears ours; the values and mode have already been copied.
        if (series.tokens == null)
        {
            tokens = null;
            return;
        }

        tokens = new byte[series.tokens.Length];
        Array.Copy(series.tokens, tokens, tokens.Length);
        // context.bool_0 keeps the copied tokens unchanged.
        if (context.bool_0)
        {
            return;
        }

        // flag is true when both series share a workbook. A same-book paste with
        // PasteFlags.const_5 keeps the indices unchanged.
        bool flag = series.workbook == workbook;
        if (context.enum538_0 == PasteFlags.const_5 && flag)
        {
            return;
        }

        // Fallback sheet-ref entry for this book with both sheet fields 65535. It is created with
        // method_5 when method_13 finds none, and it is used for references that smethod_0 cannot
        // translate.
        int num = workbook.method_45().method_13(workbook.method_52(), 65535, 65535);
        if (num == -1)
        {
            num = workbook.method_45().method_5((ushort)workbook.method_52(), 65535, 65535);
        }

        byte[] array = tokens;
        int i = 4;
        while (i < array.Length - 4)
        {
            switch (array[i])
            {
                case 35:
                case 67:
                case 99:
                    {
                        // This name token stores a one-based name index at +1, while the map is
                        // keyed and valued zero-based, hence the -1 and the +1. Only the low two
                        // bytes of the Int32 are copied back.
                        int num2 = BitConverter.ToUInt16(tokens, i + 1) - 1;
                        if (context.hashtable_1[num2] != null)
                        {
                            num2 = (int)context.hashtable_1[num2];
                            Array.Copy(BitConverter.GetBytes(num2 + 1), 0, array, i + 1, 2);
                        }

                        i += 5;
                        break;
                    }

                case 57:
                case 89:
                case 121:
                    {
                        int num3 = BitConverter.ToUInt16(tokens, i + 1);
                        // The source entry is looked up with the original index before remapping,
                        // so the book check below refers to the source workbook.
                        SheetReference reference = series.workbook.method_45().method_2(num3);
                        if (context.hashtable_4[num3] != null)
                        {
                            num3 = (int)context.hashtable_4[num3];
                            Array.Copy(BitConverter.GetBytes((ushort)num3), 0, array, i + 1, 2);
                        }

                        // Only names local to the source book get their name index remapped; names
                        // in other books keep theirs.
                        if (reference.ushort_0 == series.workbook.method_52())
                        {
                            int num4 = BitConverter.ToUInt16(tokens, i + 3) - 1;
                            if (context.hashtable_1[num4] != null)
                            {
                                num4 = (int)context.hashtable_1[num4];
                                Array.Copy(BitConverter.GetBytes(num4 + 1), 0, array, i + 3, 2);
                            }
                        }

                        i += 7;
                        break;
                    }

                case 58:
                case 59:
                case 90:
                case 91:
                case 122:
                case 123:
                    {
                        int index = BitConverter.ToUInt16(tokens, i + 1);
                        // Unmapped cell and area references are translated only across workbooks.
                        // A mapped index is written back when it equals sheetIndex or the books
                        // differ; otherwise the original index stays.
                        if (context.hashtable_4[index] == null)
                        {
                            if (!flag)
                            {
                                index = RangeFormatter.smethod_0(index, series.workbook, workbook, context.hashtable_4, context.hashtable_5);
                                if (index == -1)
                                {
                                    index = num;
                                }

                                Array.Copy(BitConverter.GetBytes((ushort)index), 0, array, i + 1, 2);
                            }
                        }
                        else
                        {
                            index = (int)context.hashtable_4[index];
                            if (index == sheetIndex || !flag)
                            {
                                Array.Copy(BitConverter.GetBytes((ushort)index), 0, array, i + 1, 2);
                            }
                        }

                        // Cell tokens span 9 bytes and area tokens 15, so the shared case steps by
                        // the code.
                        byte b = array[i];
                        if (b == 58 || b == 90 || b == 122)
                        {
                            i += 9;
                        }
                        else
                        {
                            i += 15;
                        }

                        break;
                    }

                case 60:
                case 92:
                case 124:
                    i += 9;
                    break;
                case 61:
                case 93:
                case 125:
                    i += 15;
                    break;
                case 41:
                case 73:
                case 105:
                    i += 3;
                    break;
                default:
                    i++;
                    break;
            }
        }
    }

    /// <summary>
    /// Acts only when tokens exist and CellUtil.smethod_19 returns true for them; it then drops the
    /// tokens and falls back to literal values. A missing list becomes [0.0] in const_1 mode. From
    /// const_0 or const_2 to const_5, an existing list sets const_6 if any value is a string or
    /// bool, and const_1 otherwise. Other modes are kept.
    /// </summary>
    void IRecordBuffer.Reset()
    {
        if (tokens == null || !CellUtil.smethod_19(tokens, -1, -1, workbook))
        {
            return;
        }

        tokens = null;
        if (values == null)
        {
            values = new ArrayList();
            values.Add(0.0);
            accessMode = AccessMode3.const_1;
            return;
        }

        switch (accessMode)
        {
            default:
                return;
            case AccessMode3.const_0:
            case AccessMode3.const_2:
            case AccessMode3.const_3:
            case AccessMode3.const_4:
            case AccessMode3.const_5:
                break;
        }

        foreach (object current in values)
        {
            if (current != null && ((current is string) || (current is bool)))
            {
                accessMode = AccessMode3.const_6;
                return;
            }
        }

        accessMode = AccessMode3.const_1;
    }

    /// <summary>
    /// Builds a ChartSeriesProxy on the same workbook and worksheet, with a new list of the same
    /// values, tokens cloned through TokenCloner.smethod_1, and the same mode; the name field is
    /// not passed to it.
    /// </summary>
    internal ChartSeriesProxy CreateCopy()
    {
        ChartSeriesProxy copy = new ChartSeriesProxy(workbook, worksheet);
        if (values != null)
        {
            ArrayList items = new ArrayList();
            // The list is handed to the proxy before it is filled; the same list object receives
            // the values afterwards.
            copy.SetItems(items);
            items.AddRange(values);
        }

        if (tokens != null)
        {
            copy.SetData(TokenCloner.smethod_1(tokens, -1));
        }

        copy.SetAccessMode(accessMode);
        return copy;
    }
}
