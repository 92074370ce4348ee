/*
 * Walks the workbook held in CallFacede and rewrites cells whose current content matches a
 * condition, returning how many matched cells were changed. Each public entry point repeats the
 * same scan: sheet index i below CallFacede.Count, then method_35(i).method_10().Rows(), then each
 * row's cells by method_0 and method_8. Replacement methods match on the cell kind and on its
 * value or display text. The Fill methods and ImportDataTable treat a text cell equal to a marker
 * string as an anchor and write an array or a DataTable outward from it. ReplaceText is the only
 * method that reads the SearchOptions held in option.
 */
using System;
using System.Data;
using System.Text;

/// <summary>
/// WorkSheet range global replace.
/// </summary>
partial class CellEditor
{
    /// <summary>
    /// Workbook that every scan walks; its Count bounds the sheet loop and method_35(i) yields each
    /// sheet.
    /// </summary>
    private Workbook3 CallFacede;
    /// <summary>
    /// Read afresh on every ReplaceText call, so later changes to the SearchOptions object take
    /// effect without rebuilding the editor.
    /// </summary>
    private SearchOptions option;

    /// <summary>
    /// With SearchOptions defaults, where IsWholeWord is true, plus case sensitivity forced on,
    /// ReplaceText only replaces cells whose whole text equals the search string exactly.
    /// </summary>
    internal CellEditor(Workbook3 book)
    {
        CallFacede = book;
        option = new SearchOptions();
        option.SetIsCaseSensitive(true);
    }

    /// <summary>
    /// Keeps the caller's SearchOptions object itself, so caller and editor share one set of
    /// settings.
    /// </summary>
    internal CellEditor(Workbook3 book, SearchOptions option)
    {
        this.CallFacede = book;
        this.option = option;
    }

    /// <summary>
    /// Overwrites only cells of kind CellKind.Value whose GetBoolValue equals formula, and returns
    /// the number overwritten, or 0 when none match.
    /// </summary>
    internal int SetValueByFlag(bool formula, object value)
    {
        int count = 0;
        for (int i = 0; i < CallFacede.Count; i++)
        {
            RowCollection sheetRows = CallFacede.method_35(i).method_10().Rows();
            for (int j = 0; j < sheetRows.Count; j++)
            {
                Row2 range = sheetRows.GetRow(j);
                for (int k = 0; k < range.method_0(); k++)
                {
                    Cell cell = range.method_8(k);
                    if (cell.GetValueKindInternal() == CellKind.Value && cell.GetBoolValue() == formula)
                    {
                        cell.SetObjectValue(value);
                        ++count;
                    }
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Only formula and array-formula cells are candidates; a plain cell whose integer value equals
    /// errorCode is left alone.
    /// </summary>
    internal int SetValueByType(int errorCode, object value)
    {
        int count = 0;
        for (int i = 0; i < CallFacede.Count; i++)
        {
            RowCollection sheetRows = CallFacede.method_35(i).method_10().Rows();
            for (int j = 0; j < sheetRows.Count; j++)
            {
                Row2 range = sheetRows.GetRow(j);
                for (int k = 0; k < range.method_0(); k++)
                {
                    Cell cell = range.method_8(k);
                    if (cell.GetValueKindInternal() == CellKind.Formula || cell.GetValueKindInternal() == CellKind.FormulaArray)
                    {

                        if (cell.GetIntValue() == errorCode)
                        {
                            ++count;
                            cell.SetObjectValue(value);
                        }
                    }
                }
            }
        }
        return count;
    }

    /// <summary>
    /// The return value counts changed cells, not occurrences: a cell holding three matches adds 1.
    /// Only CellKind.Str cells are searched.
    /// </summary>
    internal int ReplaceText(string formula1, string str)
    {
        // Uppercasing the search text once lets every case-insensitive test below compare it
        // against an uppercased copy of the cell text.
        if (!option.IsCaseSensitive())
        {
            formula1 = formula1.ToUpper();
        }
        int count = 0;
        for (int i = 0; i < CallFacede.Count; i++)
        {
            RowCollection sheetRows = CallFacede.method_35(i).method_10().Rows();
            for (int j = 0; j < sheetRows.Count; j++)
            {
                Row2 range = sheetRows.GetRow(j);
                for (int k = 0; k < range.method_0(); k++)
                {
                    Cell cell = range.method_8(k);
                    //类型是字符串
                    if (cell.GetValueKindInternal() == CellKind.Str)
                    {
                        // The display text is used both to find matches and as the base of the
                        // rebuilt value.
                        string formula2 = cell.GetDisplayText();
                        //替换整个字符串
                        if (option.IsWholeWord())
                        {
                            // In whole-word mode the entire cell text must equal the search text,
                            // and the cell is then set to str alone.
                            if (option.IsCaseSensitive())
                            {
                                if (formula2 == formula1)
                                {
                                    cell.vmethod_1(str);
                                    count++;
                                }
                            }
                            else if (formula2.ToUpper() == formula1)
                            {
                                cell.vmethod_1(str);
                                count++;
                            }
                        }
                        //部分替换字符串
                        else
                        {
                            //区分大小写
                            if (option.IsCaseSensitive())
                            {
                                // String.Replace substitutes every occurrence in one call.
                                if (formula2.IndexOf(formula1) != -1)
                                {
                                    cell.vmethod_1(formula2.Replace(formula1, str));
                                    count++;
                                }
                            }
                            else
                            {
                                //临时字符
                                string formula3 = formula2.ToUpper();
                                // The length test matters: IndexOf with an empty string returns
                                // the start index, so cur would never advance and the loop below
                                // would not end. With empty search text this branch leaves the
                                // cell unchanged.
                                if (formula1.Length > 0 && formula3.IndexOf(formula1) != -1)
                                {
                                    // Positions found in the uppercased copy slice the original
                                    // text, so unmatched parts keep their case. For example, with
                                    // text "aXbx" and search "X", the copy "AXBX" matches at 1 and
                                    // 3, giving "a"+str+"b"+str.
                                    StringBuilder Builder = new StringBuilder();
                                    int cur = 0;
                                    int pos = 0;
                                    while ((pos = formula3.IndexOf(formula1, cur)) != -1)
                                    {
                                        Builder.Append(formula2.Substring(cur, pos - cur));
                                        Builder.Append(str);
                                        // Resuming after the match keeps matches from overlapping.
                                        // For example, "aaa" with "AA" matches once at 0, and the
                                        // search from 2 finds nothing.
                                        cur = pos + formula1.Length;
                                    }
                                    Builder.Append(formula2.Substring(cur));
                                    count++;
                                    cell.vmethod_1(Builder.ToString());
                                }
                            }

                        }
                    }
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Comparison is exact and case-sensitive whatever option says; a matching text cell becomes an
    /// integer.
    /// </summary>
    internal int SetIntegerByText(string text, int value)
    {
        int count = 0;
        for (int i = 0; i < CallFacede.Count; i++)
        {
            RowCollection sheetRows = CallFacede.method_35(i).method_10().Rows();
            for (int j = 0; j < sheetRows.Count; j++)
            {
                Row2 range = sheetRows.GetRow(j);
                for (int k = 0; k < range.method_0(); k++)
                {
                    Cell cell = range.method_8(k);
                    if (cell.GetValueKindInternal() == CellKind.Str && cell.GetDisplayText() == text)
                    {
                        count++;
                        cell.SetIntValue(value);
                    }
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Same matching as SetIntegerByText, but the cell receives a double.
    /// </summary>
    internal int SetNumberByText(string text, double value)
    {
        int count = 0;

        for (int i = 0; i < CallFacede.Count; i++)
        {
            RowCollection sheetRows = CallFacede.method_35(i).method_10().Rows();
            for (int j = 0; j < sheetRows.Count; j++)
            {
                Row2 range = sheetRows.GetRow(j);
                for (int k = 0; k < range.method_0(); k++)
                {
                    Cell cell = range.method_8(k);
                    if (cell.GetValueKindInternal() == CellKind.Str && cell.GetDisplayText() == text)
                    {
                        count++;
                        cell.SetDoubleValue(value);
                    }
                }
            }
        }
        return count;
    }


    /// <summary>
    /// values must hold at least one element, because values[0] is read for every anchor. The
    /// result counts anchors found, not values written. For example, an anchor at row 3, column 2
    /// with {1,2,3} gets 1, and then 2 and 3 go to rows 4 and 5 when autowrapping is true, or to
    /// columns 3 and 4 when it is false.
    /// </summary>
    public int FillNumbers(string preText, double[] values, bool autowrapping)
    {
        int index, curRow;
        int curCol;
        Worksheet3 sheet;
        int count = 0;
        for (int i = 0; i < CallFacede.Count; i++)
        {
            RowCollection sheetRows = CallFacede.method_35(i).method_10().Rows();
            sheet = CallFacede.method_35(i).method_10();
            for (int j = 0; j < sheetRows.Count; j++)
            {
                Row2 range = sheetRows.GetRow(j);
                for (int k = 0; k < range.method_0(); k++)
                {
                    Cell cell = range.method_8(k);
                    if (cell.GetValueKindInternal() == CellKind.Str && cell.GetDisplayText() == preText)
                    {
                        count++;
                        // The first value replaces the marker text in the anchor cell itself.
                        cell.SetDoubleValue(values[0]);
                        // The anchor's raw calc index is captured before filling, so every cell
                        // written for this anchor can inherit it.
                        var mergedRange = cell.GetCalcIndexRaw();
                        if (autowrapping)
                        {
                            index = cell.GetRow() + 1;
                            curCol = cell.GetColumn();
                            // The loop runs values.Length - 1 times, and n - index + 1 maps the
                            // first filled row to values[1]. A one-element array writes nothing
                            // below the anchor.
                            for (int n = index; n < index + values.Length - 1; ++n)
                            {
                                // Max row count is 16384.
                                if (n > 16384) { break; }
                                // cell now points at the filled cell; the outer scan still
                                // continues from range.method_8(k + 1), so reusing the variable
                                // does not disturb it.
                                cell = sheet.FetchCellOrNull(n, curCol, false);
                                cell.SetDoubleValue(values[n - index + 1]);
                                // A filled cell that has its own calc index keeps it; only cells
                                // reporting -1 take the anchor's.
                                if (cell.GetCalcIndexRaw() == -1)
                                {
                                    cell.SetCalcIndex(mergedRange);
                                }
                            }
                        }
                        else
                        {
                            // Horizontal filling stays on the anchor's row and starts one column
                            // to its right.
                            index = cell.GetRow();
                            // Max column count is 255.
                            if (cell.GetColumn() < 255)
                            {
                                // Column 255 or more skips the fill entirely; for columns 0 to 254
                                // the sum is at most 255, so the byte cast keeps its value.
                                curRow = (byte)(cell.GetColumn() + 1);
                                for (int n = curRow; n < curRow + values.Length - 1; ++n)
                                {
                                    // Columns up to and including 255 are written before the loop
                                    // stops.
                                    if (n > 255) { break; }
                                    cell = sheet.FetchCellOrNull(index, n, false);
                                    cell.SetDoubleValue(values[n - curRow + 1]);
                                    if (cell.GetCalcIndexRaw() == -1)
                                    {
                                        cell.SetCalcIndex(mergedRange);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Same anchors, layout, limits and calc-index copying as FillNumbers, but every cell receives
    /// an integer through SetIntValue.
    /// </summary>
    public int FillIntegers(string preText, int[] values, bool autowrapping)
    {
        int index, curRow;
        int curCol;
        Worksheet3 sheet;
        int count = 0;
        for (int i = 0; i < CallFacede.Count; i++)
        {
            RowCollection sheetRows = CallFacede.method_35(i).method_10().Rows();
            sheet = CallFacede.method_35(i).method_10();

            for (int j = 0; j < sheetRows.Count; j++)
            {
                Row2 range = sheetRows.GetRow(j);
                for (int k = 0; k < range.method_0(); k++)
                {
                    Cell cell = range.method_8(k);

                    if (cell.GetValueKindInternal() == CellKind.Str && cell.GetDisplayText() == preText)
                    {
                        count++;
                        // values must be non-empty for the same reason as in FillNumbers.
                        cell.SetIntValue(values[0]);
                        var mergedRange = cell.GetCalcIndexRaw();
                        if (autowrapping)
                        {
                            index = cell.GetRow() + 1;
                            curCol = cell.GetColumn();
                            for (int n = index; n < index + values.Length - 1; ++n)
                            {
                                // Max row count is 16384.
                                if (n > 16384) { break; }
                                cell = sheet.FetchCellOrNull(n, curCol, false);
                                cell.SetIntValue(values[n - index + 1]);
                                if (cell.GetCalcIndexRaw() == -1)
                                {
                                    cell.SetCalcIndex(mergedRange);
                                }
                            }
                        }
                        else
                        {
                            index = cell.GetRow();
                            // Max column count is 255.
                            if (cell.GetColumn() < 255)
                            {
                                // The byte cast is bounded the same way as in FillNumbers by the
                                // column test above.
                                curRow = (byte)(cell.GetColumn() + 1);
                                for (int n = curRow; n < curRow + values.Length - 1; ++n)
                                {
                                    if (n > 255) { break; }
                                    cell = sheet.FetchCellOrNull(index, n, false);
                                    cell.SetIntValue(values[n - curRow + 1]);
                                    if (cell.GetCalcIndexRaw() == -1)
                                    {
                                        cell.SetCalcIndex(mergedRange);
                                    }
                                }
                            }
                        }
                    }
                }
            }


        }
        return count;
    }

    /// <summary>
    /// Same layout and limits as FillNumbers but writes text. A null element ends the whole call
    /// with 0 at once; cells already written keep their new text, and later sheets and anchors are
    /// not visited.
    /// </summary>
    internal int FillStrings(string preText, string[] values, bool autowrapping)
    {
        int index, curRow;
        int curCol;
        Worksheet3 sheet;
        int count = 0;
        for (int i = 0; i < CallFacede.Count; i++)
        {
            RowCollection sheetRows = CallFacede.method_35(i).method_10().Rows();
            sheet = CallFacede.method_35(i).method_10();

            for (int j = 0; j < sheetRows.Count; j++)
            {
                Row2 range = sheetRows.GetRow(j);
                for (int k = 0; k < range.method_0(); k++)
                {
                    Cell range2 = range.method_8(k);
                    if (range2.GetValueKindInternal() == CellKind.Str && range2.GetDisplayText() == preText)
                    {
                        count++;
                        // A null first element returns 0 before this anchor's calc index is read
                        // or anything is filled.
                        if (values[0] != null)
                            range2.vmethod_1(values[0]);
                        else
                            return 0;
                        var mergedRange = range2.GetCalcIndexRaw();

                        if (autowrapping)
                        {
                            index = range2.GetRow() + 1;
                            curCol = range2.GetColumn();
                            for (int n = index; n < index + values.Length - 1; ++n)
                            {
                                // Max row count is 16384.
                                if (n > 16384) { break; }
                                range2 = sheet.FetchCellOrNull(n, curCol, false);
                                // Index mapping matches FillNumbers: the first filled row takes
                                // values[1].
                                if (values[n - index + 1] != null)
                                    range2.vmethod_1(values[n - index + 1]);
                                else
                                    return 0;
                                if (range2.GetCalcIndexRaw() == -1)
                                {
                                    range2.SetCalcIndex(mergedRange);
                                }
                            }
                        }
                        else
                        {
                            index = range2.GetRow();
                            // Max column count is 255.
                            if (range2.GetColumn() < 255)
                            {
                                curRow = (byte)(range2.GetColumn() + 1);
                                for (int n = curRow; n < curRow + values.Length - 1; ++n)
                                {
                                    if (n > 255) { break; }
                                    range2 = sheet.FetchCellOrNull(index, n, false);
                                    // Same mapping for columns: the first filled column takes
                                    // values[1].
                                    if (values[n - curRow + 1] != null)
                                        range2.vmethod_1(values[n - curRow + 1]);
                                    else
                                        return 0;
                                    if (range2.GetCalcIndexRaw() == -1)
                                    {
                                        range2.SetCalcIndex(mergedRange);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Each text cell equal to preText receives the whole table with its top-left corner at that
    /// cell; the result is the number of such cells.
    /// </summary>
    internal int ImportDataTable(string preText, System.Data.DataTable dtc)
    {
        int count = 0;
        for (int i = 0; i < CallFacede.Count; i++)
        {
            RowCollection sheetRows = CallFacede.method_35(i).method_10().Rows();

            for (int j = 0; j < sheetRows.Count; j++)
            {
                Row2 range = sheetRows.GetRow(j);
                for (int k = 0; k < range.method_0(); k++)
                {
                    Cell cell = range.method_8(k);
                    if (cell.GetValueKindInternal() == CellKind.Str && cell.GetDisplayText() == preText)
                    {
                        WriteTableAt(cell, dtc);
                        count++;
                    }
                }

            }
        }
        return count;
    }

    /// <summary>
    /// Field (a, b) goes to row r + a and column c + b, so the first data row overwrites the marker
    /// cell itself. Column names are never written.
    /// </summary>
    private void WriteTableAt(Cell target, System.Data.DataTable dtc)
    {
        int rows, cols;

        int r = target.GetRow();
        int c = target.GetColumn();
        // This branch bounds only the table's own row count. For example, r = 100 with 65500 rows
        // exceeds 65535, but Math.Min keeps all 65500 rows.
        if (dtc.Rows.Count + r <= 65535)
        {
            rows = dtc.Rows.Count;
        }
        else
        {
            rows = Math.Min(dtc.Rows.Count, 65535);
        }
        // Columns are bounded the same way against 255.
        if (dtc.Columns.Count + c <= 255)
        {
            cols = dtc.Columns.Count;
        }
        else
        {
            cols = Math.Min(dtc.Columns.Count, 255);
        }

        Worksheet3 Sheet = target.GetWorksheet();
        Cell cell2;
        for (int a = 0; a < rows; a++)
        {
            System.Data.DataRow dr = dtc.Rows[a];
            for (int b = 0; b < cols; b++)
            {
                System.Data.DataColumn dc = dtc.Columns[b];
                // Null fields are skipped, so a null in the first row and first column leaves the
                // marker text in place. This also means the DBNull case below is not reached from
                // here.
                if (!dr.IsNull(dc))
                {
                    cell2 = Sheet.FetchCellOrNull(r + a, c + b, false);
                    object v = dr[dc];

                    // Cases are chosen by the boxed value's TypeCode, and their order has no
                    // effect. The default case covers TypeCode.Object and any other type with no
                    // case of its own.
                    switch (Type.GetTypeCode(v.GetType()))
                    {
                        case TypeCode.Empty:
                            break;
                        case TypeCode.DBNull:
                            break;
                        case TypeCode.Boolean:
                            cell2.SetBoolValue((bool)v);
                            break;
                        case TypeCode.Char:
                            // A char is stored as its numeric code, for example 'A' becomes 65.
                            cell2.SetIntValue((Char)v);
                            break;
                        case TypeCode.SByte:
                            cell2.SetIntValue((SByte)v);
                            break;
                        case TypeCode.Byte:
                            cell2.SetIntValue((Byte)v);
                            break;
                        case TypeCode.Int16:
                            cell2.SetIntValue((Int16)v);
                            break;
                        case TypeCode.UInt16:
                            cell2.SetIntValue((UInt16)v);
                            break;
                        case TypeCode.Int32:
                            cell2.SetIntValue((Int32)v);
                            break;
                        case TypeCode.UInt32:
                            // The limit int.MaxValue >> 2 is 536870911. For example, 500 is stored
                            // as an int, while 3000000000 becomes a double.
                            if ((UInt32)v <= int.MaxValue >> 2)
                                cell2.SetIntValue((Int32)(UInt32)v);
                            else
                                cell2.SetDoubleValue((UInt32)v);
                            break;
                        case TypeCode.Int64:
                            // Same limit for signed 64-bit values: at or below 536870911 the value
                            // goes through SetIntValue, and above it through SetDoubleValue.
                            if ((Int64)v <= int.MaxValue >> 2)
                                cell2.SetIntValue((Int32)(Int64)v);
                            else
                                cell2.SetDoubleValue((Int64)v);
                            break;
                        case TypeCode.UInt64:
                            // Same limit for unsigned 64-bit values.
                            if ((UInt64)v <= int.MaxValue >> 2)
                                cell2.SetIntValue((Int32)(UInt64)v);
                            else
                                cell2.SetDoubleValue((UInt64)v);
                            break;
                        case TypeCode.Single:
                            cell2.SetDoubleValue((Single)v);
                            break;
                        case TypeCode.Double:
                            cell2.SetDoubleValue((Double)v);
                            break;
                        case TypeCode.Decimal:
                            // Converting decimal to double can drop digits beyond double
                            // precision.
                            cell2.SetDoubleValue((Double)(Decimal)v);
                            break;
                        case TypeCode.DateTime:
                            // Every branch below passes 14 to method_77, so the result does not
                            // depend on method_76 or method_86. The style is fetched, changed and
                            // then written back with SetStyleContext.
                            cell2.SetDateTimeValue((DateTime)v);
                            CellFormat5 dtf = cell2.CreateStyleContext();
                            if (dtf.method_76() == 0)
                            {
                                if (dtf.method_86() == null || dtf.method_86() == "")
                                {
                                    ///默认yyyy-mm-dd
                                    dtf.method_77(14);
                                }
                                else
                                {
                                    dtf.method_77(14);
                                }
                            }
                            else
                            {
                                dtf.method_77(14);
                            }

                            cell2.SetStyleContext(dtf);
                            break;

                        default:
                            // Types without a dedicated case are stored as their ToString text.
                            cell2.vmethod_1(v.ToString());
                            break;

                        case TypeCode.String:
                            cell2.vmethod_1((string)v);
                            break;

                    }
                }
            }
        }
    }
}
