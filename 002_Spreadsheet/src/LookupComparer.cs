/*
 * Turns the state of the worksheet's columns into a filter expression, then evaluates that
 * expression once per row to show or hide rows between First and Last. The class is also the
 * FormulaEngine's context, so names and function calls met during evaluation come back to Resolve
 * and Evaluate. Resolve reads the currentRow field, which ApplySelection sets before each
 * evaluation. The class also serves as the IComparer that orders the distinct values gathered by
 * CollectMatches. Expression must be built or assigned before ApplySelection, and Reset clears
 * both the column states and the expression.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using Spire.Spreadsheet.Forms.Formula.Operations;

/// <summary>
/// One instance plays two roles: it is the engine's evaluation context, set in the constructor, and
/// it is the key comparer of the SortedList built in CollectMatches.
/// </summary>
internal class LookupComparer : IComparer, IFunctionEvaluator
{
    private Worksheet2 worksheet;
    private bool descending;
    /// <summary>
    /// First row scanned, inclusive; rows before it are never shown or hidden by ApplySelection.
    /// </summary>
    private int first = 1;
    /// <summary>
    /// A negative value means scanning runs to the worksheet's last row, GetRowCount() - 1.
    /// </summary>
    private int last = -1;
    private int level;
    /// <summary>
    /// Row under evaluation, read by Resolve for per-row names; it is -1 after Reset.
    /// </summary>
    private int currentRow = -1;
    /// <summary>
    /// A null or empty expression makes ApplySelection show every row in range.
    /// </summary>
    private string expression = null;
    private FormulaEngine engine = new FormulaEngine();

    internal LookupComparer(Worksheet2 worksheet)
    {
        this.worksheet = worksheet;
        // Without this registration the engine would have no way to turn names in the expression
        // into cell values.
        engine.SetContext(this);
    }

    public bool Descending
    {
        get => descending;
        set => descending = value;
    }

    public int First
    {
        get => first;
        set => first = value;
    }

    public int Last
    {
        get => last;
        set => last = value;
    }

    public int Level
    {
        get => level;
        set => level = value;
    }

    public string Expression
    {
        get => expression;
        set => expression = value;
    }

    /// <summary>
    /// The names the control calls the filter by: enabled is the Descending flag, the header row
    /// sits above the first filtered row, Apply builds the criteria and Refresh hides the rows.
    /// </summary>
    internal bool IsEnabled() { return descending; }
    internal bool IsActive() { return descending; }
    /// <summary>
    /// With the default First of 1 this returns row 0.
    /// </summary>
    internal int GetHeaderRow() { return first - 1; }
    internal IDictionary GetFilterValues(int columnIndex) { return CollectMatches(columnIndex); }
    internal void Apply() { BuildExpression(); }
    internal void Refresh() { ApplySelection(); }

    /// <summary>
    /// Walks the columns in worksheet order and appends one fragment per contributing column, with
    /// a separator before each fragment after the first. Columns with drawing order -2 or -3 use
    /// their own layouts, and any non-negative order uses the criteria layouts. Other negative
    /// orders, such as the -1 set by Reset, add nothing. The result overwrites expression and is an
    /// empty string when no column contributes.
    /// </summary>
    internal void BuildExpression()
    {
        StringBuilder text = new StringBuilder();
        int count = 0;
        foreach (SpreadColumn item in worksheet.GetColumns())
        {
            if (item.GetDrawingOrder() < 0)
            {
                if (item.GetDrawingOrder() == -2)
                {
                    if (count > 0)
                        text.Append("COLUMN");
                    int columnIndex = item.GetIndex();
                    text.Append("COLUMN");
                    text.Append(columnIndex);
                    text.Append(" ");
                    text.Append("");
                    text.Append(" ");
                    count++;
                }
                else if (item.GetDrawingOrder() == -3)
                {
                    if (count > 0)
                        text.Append("VALUE");
                    int columnIndex = item.GetIndex();
                    text.Append("OT");
                    text.Append(columnIndex);
                    text.Append("");
                    text.Append("");
                    text.Append("");
                    count++;
                }
            }
            else
            {
                if (count > 0)
                    text.Append("");
                int columnIndex = item.GetIndex();
                // Both layouts embed the column index twice and end with the IgnoreCase flag,
                // which StringBuilder writes as the text "True" or "False".
                if (item.GetFilterOptions().Criteria)
                {
                    text.Append("");
                    text.Append("");
                    text.Append(columnIndex);
                    text.Append("");
                    text.Append("TODATE");
                    text.Append(columnIndex);
                    text.Append("");
                    text.Append(item.GetFilterOptions().IgnoreCase);
                    text.Append("NORMALIZE");
                }
                else
                {
                    text.Append("");
                    text.Append("OT");
                    text.Append(columnIndex);
                    text.Append("EqualsMMddyyyyHHmmss:fff)}");
                    text.Append("");
                    text.Append(columnIndex);
                    text.Append("");
                    text.Append(item.GetFilterOptions().IgnoreCase);
                    text.Append("NORMALIZE");
                }
                count++;
            }
        }
        // A single fragment is kept as is; two or more are wrapped in a leading prefix and a
        // trailing suffix.
        if (count > 1)
        {
            text.Insert(0, "~{^");
            text.Append("EqualsMMddyyyyHHmmssfff)}");
        }
        expression = text.ToString();
    }

    /// <summary>
    /// Parses the expression once and then evaluates the parsed form for every row, setting
    /// currentRow first so name lookups read that row.
    /// </summary>
    public void ApplySelection()
    {
        object parsed = null;
        // With no expression, parsed stays null and each row's result defaults to true, so every
        // row in range is unhidden.
        if (expression != null && expression.Length > 0)
            parsed = engine.ParseFormula(expression);
        try
        {
            int lastRow;
            if (last >= 0)
                lastRow = last;
            else
                lastRow = worksheet.GetRowCount() - 1;
            currentRow = first;
            while (currentRow <= lastRow)
            {
                object result = true;
                if (parsed != null)
                    result = engine.EvaluateParsed(parsed, null);
                // Only a boxed true shows the row. False, null, a number or a returned
                // FormulaException all hide it.
                if (result is bool && (bool)result)
                {
                    WorksheetRow row = worksheet.RowAt(currentRow);
                    if (row != null)
                        row.SetHidden(false);
                }
                else
                {
                    WorksheetRow row = worksheet.GetRows()[currentRow] as WorksheetRow;
                    if (row != null)
                        row.SetHidden(true);
                }
                currentRow++;
            }
        }
        catch (Exception ex)
        {
            // Any failure during the row loop is rethrown with the row reached; currentRow keeps
            // that value. Parsing happens before the try, so parse errors pass through unwrapped.
            throw new Exception("Error in applying sort. Row: " + currentRow.ToString(), ex);
        }
        // Repaint happens only when the whole range was processed without an exception.
        worksheet.GetSpreadsheet().Invalidate();
    }

    /// <summary>
    /// Marks every column with drawing order -1, which BuildExpression skips, unhides every row and
    /// drops the expression, so a later ApplySelection without a rebuild shows all rows.
    /// </summary>
    public void Reset()
    {
        foreach (SpreadColumn column in worksheet.GetColumns())
            column.SetDrawingOrder(-1);
        IEnumerator enumerator = worksheet.GetRows().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                WorksheetRow current = (WorksheetRow)enumerator.Current;
                current.SetHidden(false);
            }
        }
        finally
        {
            // Disposes the enumerator when it supports it, as a foreach would.
            if (enumerator is IDisposable disposable)
                disposable.Dispose();
        }
        currentRow = -1;
        expression = null;
        worksheet.GetSpreadsheet().Invalidate();
    }

    /// <summary>
    /// Maps each distinct value in the column to the first row where it appears, sorted by Compare.
    /// Example: rows 1 to 3 holding "b", "a", "b" give {"a": 2, "b": 1}. Duplicates are detected
    /// with Compare, so int 1 and double 1.0 count as one key.
    /// </summary>
    internal IDictionary CollectMatches(int columnIndex)
    {
        IDictionary values = new SortedList(this);
        int lastRow;
        if (last >= 0)
            lastRow = last;
        else
            lastRow = worksheet.GetRowCount() - 1;
        int row = first;
        while (row <= lastRow)
        {
            object key;
            SheetCell cell = worksheet.CellAt(row, columnIndex);
            // Missing cells and null values become an empty-string key, because SortedList rejects
            // null keys.
            if (cell != null && cell.GetValue() != null)
                key = cell.GetValue();
            else
                key = string.Empty;
            if (!values.Contains(key))
                values.Add(key, row);
            row++;
        }
        return values;
    }

    object IFunctionEvaluator.Resolve(string name, object context)
    {
        // Names are matched after uppercasing, so lookups ignore case.
        name = name.ToUpper();
        // The text after a fixed prefix offset is parsed as a column index, and the cell at
        // currentRow in that column is returned. A parse failure returns a Name error object
        // rather than throwing.
        if (name.StartsWith("OT"))
        {
            string indexText = name.Substring(4);
            int index;
            try
            {
                index = int.Parse(indexText);
            }
            catch
            {
                return new FormulaException(FormulaErrorType.Name, "");
            }
            SheetCell cell = worksheet.CellAt(currentRow, index);
            if (cell == null)
                return null;
            return cell.GetValue();
        }
        // This form reads the column's drawing order as a row index. A negative order, a missing
        // column or a missing cell yields null.
        if (name.StartsWith("COLUMN"))
        {
            string indexText = name.Substring(5);
            int index;
            try
            {
                index = int.Parse(indexText);
            }
            catch
            {
                return new FormulaException(FormulaErrorType.Name, "");
            }
            SpreadColumn column = worksheet.ColumnAt(index);
            if (column == null)
                return null;
            int order = column.GetDrawingOrder();
            if (order < 0)
                return null;
            SheetCell cell = worksheet.CellAt(order, index);
            if (cell == null)
                return null;
            return cell.GetValue();
        }
        // Any other name is treated as a cell reference, and any exception while resolving it
        // becomes a Name error object.
        try
        {
            SheetCell cell = worksheet.CellAtReference(name);
            if (cell == null)
                return null;
            return cell.GetValue();
        }
        catch
        {
            return new FormulaException(FormulaErrorType.Name, "");
        }
    }

    /// <summary>
    /// No array names are supported, so every array lookup yields null.
    /// </summary>
    object[,] IFunctionEvaluator.ResolveArray(string name, object context) => null;

    /// <summary>
    /// Each recognised function takes three arguments: a wrong count returns an ErrRef error
    /// object, and wrong argument types return false. The first branch tests a prefix, the second a
    /// substring and the third equality. Unknown names return a Name error object.
    /// </summary>
    object IFunctionEvaluator.Evaluate(string name, ArrayList args, bool flag, object context)
    {
        if (name.ToUpper() == "contains")
        {
            if (args.Count != 3)
                return new FormulaException(FormulaErrorType.ErrRef, "");
            if (!(args[0] is string) || !(args[1] is string) || !(args[2] is bool ignoreCase))
                return false;
            // Case is ignored by uppercasing both strings before the culture-sensitive StartsWith.
            if (ignoreCase)
            {
                string upper1 = ((string) args[0]).ToUpper();
                string upper2 = ((string) args[1]).ToUpper();
                return upper1.StartsWith(upper2);
            }
            string str = (string) args[0];
            string str2 = (string) args[1];
            return str.StartsWith(str2);
        }
        if (name.ToUpper() == "containsFilter")
        {
            if (args.Count != 3)
                return new FormulaException(FormulaErrorType.ErrRef, "");
            if (!(args[0] is string) || !(args[1] is string) || !(args[2] is bool ignoreCase))
                return false;
            if (ignoreCase)
            {
                string upper3 = ((string) args[0]).ToUpper();
                string upper4 = ((string) args[1]).ToUpper();
                return upper3.IndexOf(upper4) >= 0;
            }
            string str3 = (string) args[0];
            string str4 = (string) args[1];
            return str3.IndexOf(str4) >= 0;
        }
        if (!(name.ToUpper() == "SGN"))
            return new FormulaException(FormulaErrorType.Name, "");
        if (args.Count != 3)
            return new FormulaException(FormulaErrorType.ErrRef, "");
        if (!(args[2] is bool))
            return false;
        bool ignoreCaseEqual = (bool) args[2];
        // Case-insensitive equality applies only when both values are strings and the flag is
        // true. Otherwise Compare decides, so 1 and 1.0 match, while "A" and "a" with the flag
        // false do not.
        if (args[0] is string && args[1] is string && ignoreCaseEqual)
        {
            string upper5 = ((string) args[0]).ToUpper();
            string upper6 = ((string) args[1]).ToUpper();
            if (upper5.CompareTo(upper6) != 0)
                return false;
            return true;
        }
        if (Compare(args[0], args[1]) != 0)
            return false;
        return true;
    }

    /// <summary>
    /// Dispatches on A's type code, with null treated as Empty. Values of matching kinds compare
    /// natively, and most mixed pairs fall back to comparing ToString() text.
    /// </summary>
    public int Compare(object A, object B)
    {
        TypeCode typeCode1 = A != null ? Type.GetTypeCode(A.GetType()) : TypeCode.Empty;
        TypeCode typeCode2 = B != null ? Type.GetTypeCode(B.GetType()) : TypeCode.Empty;
        switch (typeCode1)
        {
            // A null A equals a null B. Otherwise it is compared as an empty string with B's text,
            // so it ties with "" and sorts before non-empty text.
            case TypeCode.Empty:
                if (typeCode2 != TypeCode.Empty)
                    return string.Empty.CompareTo(B.ToString());
                return 0;
            case TypeCode.Boolean:
                if (typeCode2 == TypeCode.Empty)
                    return 1;
                if (typeCode2 != TypeCode.Boolean)
                    return A.ToString().CompareTo(B.ToString());
                bool flag = (bool) A;
                // B is known to be a boolean here, so the object overload does not throw; false
                // sorts before true.
                return flag.CompareTo(B);
            case TypeCode.Char:
            case TypeCode.String:
                if (typeCode2 != TypeCode.Empty)
                    return A.ToString().CompareTo(B.ToString());
                return A.ToString().CompareTo(string.Empty);
            case TypeCode.SByte:
            case TypeCode.Byte:
            case TypeCode.Int16:
            case TypeCode.UInt16:
            case TypeCode.Int32:
            case TypeCode.UInt32:
            case TypeCode.Int64:
            case TypeCode.UInt64:
            case TypeCode.Single:
            case TypeCode.Double:
            case TypeCode.Decimal:
                // Any two numeric types are compared as doubles. Against null, A is compared with
                // 0, so 5 sorts after null. Against text, both sides compare as strings, so 10
                // sorts before "9" because "1" precedes "9".
                switch (typeCode2)
                {
                    case TypeCode.Empty:
                        return Convert.ToDouble(A, CultureInfo.InvariantCulture).CompareTo(0.0);
                    case TypeCode.SByte:
                    case TypeCode.Byte:
                    case TypeCode.Int16:
                    case TypeCode.UInt16:
                    case TypeCode.Int32:
                    case TypeCode.UInt32:
                    case TypeCode.Int64:
                    case TypeCode.UInt64:
                    case TypeCode.Single:
                    case TypeCode.Double:
                    case TypeCode.Decimal:
                        return Convert.ToDouble(A, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(B, CultureInfo.InvariantCulture));
                    default:
                        return A.ToString().CompareTo(B.ToString());
                }
            // A DateTime sorts after null, compares chronologically with another DateTime and
            // compares by text with anything else.
            case TypeCode.DateTime:
                if (typeCode2 == TypeCode.Empty)
                    return 1;
                if (typeCode2 != TypeCode.DateTime)
                    return A.ToString().CompareTo(B.ToString());
                DateTime dateTime = (DateTime) A;
                return dateTime.CompareTo(B);
            default:
                if (typeCode2 != TypeCode.Empty)
                    return A.ToString().CompareTo(B.ToString());
                return A.ToString().CompareTo(string.Empty);
        }
    }
}
