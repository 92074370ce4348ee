using System;
using System.Collections;

internal partial class FormulaEvaluator2
{
    /// <summary>
    /// Returns the k-th smallest (ascending) or k-th largest value, where argument 0 gives the
    /// values and argument 1 the position. Only doubles inside a 2D array are ranked, and a single
    /// number is accepted only for position 1. Example: values {3,1,2} at position 2 sort to
    /// {1,2,3}, so ascending gives numbers[1]=2 and descending gives numbers[3-2]=2.
    /// </summary>
    private object EvaluateRankedValue(FormulaNode node, CellValue8 cell, bool ascending)
    {
        // Key handed to the string decoder for the parts of the error message.
        int stringKey = 12;
        // Anything other than exactly two arguments throws, with the sheet name and cell address
        // in the message.
        if (node.GetArguments() == null || node.GetArguments().Count != 2)
        {
            throw new RecordException(ErrorCode.WrongArgumentCount,
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                + cell.Sheet().GetWorksheet().GetName()
                + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
                + cell.ToAddress());
        }

        // Errors in either argument are returned unchanged; the values argument is checked first,
        // so its error takes precedence.
        object values = EvaluateNode((FormulaNode)node.GetArguments()[0], cell);
        if (values is ErrorValue)
        {
            return values;
        }

        object position = EvaluateNode((FormulaNode)node.GetArguments()[1], cell);
        if (position is ErrorValue)
        {
            return position;
        }

        if (values is object[][])
        {
            object[][] rows = (object[][])values;
            if (!(position is double))
            {
                return ErrorValue.Value;
            }

            // Ascending truncates the position and descending rounds it up: 2.3 gives k=2
            // ascending and k=3 descending, and 0.5 gives 0 (#NUM) ascending but 1 descending.
            int k = ascending
                ? (int)ValueConverter4.ToDouble(position)
                : (int)Math.Ceiling(ValueConverter4.ToDouble(position));
            if (k <= 0)
            {
                return ErrorValue.Num;
            }

            // The column count of row 0 is used for every row, and null rows are skipped.
            object[] firstRow = rows[0];
            ArrayList numbers = new ArrayList();
            for (int row = 0; row < rows.Length; row++)
            {
                if (rows[row] == null)
                {
                    continue;
                }
                for (int column = 0; column < firstRow.Length; column++)
                {
                    object item = rows[row][column];
                    // Only double entries are collected, so text, booleans and nulls do not count
                    // toward k.
                    if (item is double)
                    {
                        numbers.Add(item);
                    }
                }
            }

            // The default comparer sorts the boxed doubles in ascending order.
            numbers.Sort();
            // A position past the number count gives #NUM, and so does any position when the array
            // holds no numbers.
            if (k > numbers.Count)
            {
                return ErrorValue.Num;
            }
            // Ascending counts from the low end (k-1) and descending from the high end (Count-k).
            return ascending ? numbers[k - 1] : numbers[numbers.Count - k];
        }

        // Outside the array case, a non-numeric values or position argument yields #NUM rather
        // than #VALUE.
        if (!(values is double))
        {
            return ErrorValue.Num;
        }
        if (!(position is double))
        {
            return ErrorValue.Num;
        }

        int index = ascending
            ? (int)ValueConverter4.ToDouble(position)
            : (int)Math.Ceiling(ValueConverter4.ToDouble(position));
        // A single number acts as a one-element set, so only position 1 returns it.
        if (index != 1)
        {
            return ErrorValue.Num;
        }
        return values;
    }

    /// <summary>
    /// Applies the aggregate chosen by argument 0 to arguments 1..n. Codes 1–11 select the
    /// aggregate, and 101–111 select the same one but skip rows flagged hidden. Ranges are read
    /// cell by cell from their sheet, while other arguments are handled as scalars or jagged
    /// arrays. Codes 2 and 3 count items; every other code collects numbers into a list.
    /// </summary>
    private object CollectArguments(FormulaNode node, CellValue8 cell)
    {
        // Decoder key for the formula prefix compared below.
        int stringKey = 8;
        object value = EvaluateNode((FormulaNode)node.GetArguments()[0], cell);
        // The conversion uses the workbook's date system, so the code can be read as a number
        // before it is checked.
        value = ValueConverter.ToNumber(value, Context.GetSettings().Use1904DateSystem());
        if (value is ErrorValue)
        {
            return value;
        }

        // The cast truncates, so 9.7 selects code 9.
        int functionNumber = (int)ValueConverter4.ToDouble(value);
        bool skipHidden = false;
        // 1..111 is checked before the hundreds are removed, and 12..99 is rejected afterwards:
        // 109 sets skipHidden with code 9, and 50 gives #VALUE. 100 becomes 0, passes both checks
        // and reaches the switch default.
        if (functionNumber > 111 || functionNumber < 1)
        {
            return ErrorValue.Value;
        }
        if (functionNumber >= 100)
        {
            skipHidden = true;
        }
        functionNumber %= 100;
        if (functionNumber > 11)
        {
            return ErrorValue.Value;
        }

        ArrayList numbers = new ArrayList();
        int count = 0;
        // The loop starts at 1 because argument 0 is the function code; arguments that evaluate to
        // null are skipped.
        for (int i = 1; i < node.GetArguments().Count; i++)
        {
            int firstRow = 0;
            int lastRow = 0;
            int firstColumn = 0;
            int lastColumn = 0;
            WorkbookContext sheet = null;
            object argument = EvaluateNode((FormulaNode)node.GetArguments()[i], cell);
            if (argument == null)
            {
                continue;
            }

            if (argument is RangeReference)
            {
                RangeReference range = (RangeReference)argument;
                // When the sheet name does not resolve, sheet stays null and the range is not
                // walked; it falls through to the checks below.
                sheet = Context.GetSheets().Find(range.SheetName);
                firstRow = range.Area.FirstRow;
                firstColumn = range.Area.FirstColumn;
                lastRow = range.Area.LastRow;
                lastColumn = range.Area.LastColumn;
            }

            if (sheet != null)
            {
                CellGrid cells = sheet.GetCells();
                for (int row = firstRow; row <= lastRow; row++)
                {
                    // Rows absent from the grid are skipped, and so are hidden rows when the code
                    // was 101–111; columns are not checked for hidden state.
                    CellInfo4 rowInfo = cells.GetRows().Find(row);
                    if (rowInfo == null)
                    {
                        continue;
                    }
                    if (skipHidden && rowInfo.IsHidden())
                    {
                        continue;
                    }

                    for (int column = firstColumn; column <= lastColumn; column++)
                    {
                        CellValue8 current = rowInfo.GetCell(column, true, false);
                        if (current == null)
                        {
                            continue;
                        }
                        // Cells whose formula text begins with the string decoded under key 8 are
                        // left out of the aggregate.
                        if (current.HasFormula()
                            && current.Formula2().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)))
                        {
                            continue;
                        }

                        object item = ResolveValue(current);
                        if (item == null)
                        {
                            continue;
                        }
                        // The first error value in a range ends the whole call with that error.
                        if (item is ErrorValue)
                        {
                            return item;
                        }

                        TypeCode itemType = Type.GetTypeCode(item.GetType());
                        // Code 2 counts doubles and dates, and code 3 counts every non-null,
                        // non-error value. Other codes collect doubles and convert dates to
                        // serials in the workbook's date system; text and booleans are ignored.
                        if (functionNumber == 2)
                        {
                            if (itemType == TypeCode.Double || itemType == TypeCode.DateTime)
                            {
                                count++;
                            }
                        }
                        else if (functionNumber == 3)
                        {
                            count++;
                        }
                        else if (itemType == TypeCode.Double)
                        {
                            numbers.Add(item);
                        }
                        else if (itemType == TypeCode.DateTime)
                        {
                            numbers.Add((object)DateConverter.ToSerial((DateTime)item, Context.GetSettings().Use1904DateSystem()));
                        }
                    }
                }
                // The range has been consumed, so the scalar handling below is skipped.
                continue;
            }

            if (argument is ErrorValue)
            {
                return argument;
            }

            // Scalar arguments follow the same counting and collecting rules as range cells.
            if (functionNumber == 2)
            {
                TypeCode countType = Type.GetTypeCode(argument.GetType());
                if (countType == TypeCode.Double || countType == TypeCode.DateTime)
                {
                    count++;
                }
                continue;
            }
            if (functionNumber == 3)
            {
                count++;
                continue;
            }

            TypeCode argumentType = Type.GetTypeCode(argument.GetType());
            if (argumentType == TypeCode.Double)
            {
                numbers.Add(argument);
                continue;
            }
            if (argumentType == TypeCode.DateTime)
            {
                numbers.Add((object)DateConverter.ToSerial((DateTime)argument, Context.GetSettings().Use1904DateSystem()));
                continue;
            }

            // Numeric matrices are flattened row by row, using the width of row 0 and skipping
            // null rows.
            if (argument is double[][])
            {
                double[][] matrix = (double[][])argument;
                int width = matrix[0].Length;
                for (int row = 0; row < matrix.Length; row++)
                {
                    if (matrix[row] == null)
                    {
                        continue;
                    }
                    for (int column = 0; column < width; column++)
                    {
                        numbers.Add((object)matrix[row][column]);
                    }
                }
            }

            // In general jagged arrays, null elements are skipped and the first error is returned.
            // Doubles and dates are collected, and other element types are ignored.
            if (argument is Array)
            {
                Array outer = (Array)argument;
                for (int row = 0; row < outer.Length; row++)
                {
                    Array inner = (Array)outer.GetValue(row);
                    for (int column = 0; column < inner.Length; column++)
                    {
                        object element = inner.GetValue(column);
                        if (element == null)
                        {
                            continue;
                        }
                        if (element is ErrorValue)
                        {
                            return element;
                        }

                        TypeCode elementType = Type.GetTypeCode(element.GetType());
                        if (elementType == TypeCode.Double)
                        {
                            numbers.Add(element);
                        }
                        else if (elementType == TypeCode.DateTime)
                        {
                            numbers.Add((object)DateConverter.ToSerial((DateTime)element, Context.GetSettings().Use1904DateSystem()));
                        }
                    }
                }
            }
        }

        // The counting codes return the count as a double, including 0 when nothing matched.
        if (functionNumber == 2 || functionNumber == 3)
        {
            return (double)count;
        }

        // The collected numbers are copied into a typed double array for the ArrayFunctions
        // helpers.
        double[] values = (double[])(object)numbers.ToArray(typeof(double));
        switch (functionNumber)
        {
            case 1:
                return ArrayFunctions.Average(values);
            case 4:
                return ArrayFunctions.Max(values);
            case 5:
                return ArrayFunctions.Min(values);
            case 6:
                return ArrayFunctions.Product(values);
            case 7:
                return ArrayFunctions.StDev(values);
            case 8:
                return ArrayFunctions.StDevP(values);
            case 9:
                return ArrayFunctions.Sum(values);
            case 10:
                return ArrayFunctions.Var(values);
            case 11:
                return ArrayFunctions.VarP(values);
            // Code 0, reached from an input of 100, ends here with #VALUE.
            default:
                return ErrorValue.Value;
        }
    }

    /// <summary>
    /// Replaces old text with new text in the first argument. With three arguments every occurrence
    /// is replaced; with a fourth, only that 1-based occurrence is replaced. Each text argument
    /// passes through ToText, so an error in any of them is returned at once.
    /// </summary>
    private object EvaluateTextReplace(FormulaNode node, CellValue8 cell)
    {
        object value = EvaluateNode((FormulaNode)node.GetArguments()[0], cell);
        value = ValueConverter.ToText(value);
        if (value is ErrorValue)
        {
            return value;
        }
        string text = value.ToString();

        value = EvaluateNode((FormulaNode)node.GetArguments()[1], cell);
        value = ValueConverter.ToText(value);
        if (value is ErrorValue)
        {
            return value;
        }
        string oldText = value.ToString();

        value = EvaluateNode((FormulaNode)node.GetArguments()[2], cell);
        value = ValueConverter.ToText(value);
        if (value is ErrorValue)
        {
            return value;
        }
        string newText = value.ToString();

        if (node.GetArguments().Count == 3)
        {
            // An empty search text returns the text unchanged, because String.Replace throws on an
            // empty oldValue.
            return oldText.Length == 0 ? text : text.Replace(oldText, newText);
        }

        value = EvaluateNode((FormulaNode)node.GetArguments()[3], cell);
        // A boolean occurrence number is rejected with #VALUE before numeric conversion.
        if (value is bool)
        {
            return ErrorValue.Value;
        }
        value = ValueConverter.ToNumber(value, Context.GetSettings().Use1904DateSystem());
        if (value is ErrorValue)
        {
            return value;
        }

        // The occurrence number is truncated, and 0 or negative values give #VALUE.
        int instance = (int)ValueConverter4.ToDouble(value);
        if (instance <= 0)
        {
            return ErrorValue.Value;
        }

        int position = 0;
        // Each search starts just past the previous match, so matches never overlap: "aaaa" with
        // "aa" finds instance 2 at index 2 and ends with position=4.
        for (int found = 0; found < instance; found++)
        {
            int index = text.IndexOf(oldText, position);
            if (index == -1)
            {
                // When there are fewer occurrences than requested, the text comes back unchanged.
                return text;
            }
            position = index + oldText.Length;
        }
        // position minus the old text's length is where the chosen match starts: "a-b-c", "-" to
        // "+", instance 2 gives position 4, so "a-b" + "+" + "c" = "a-b+c".
        return text.Substring(0, position - oldText.Length) + newText + text.Substring(position);
    }
}
