/*
 * Evaluates three formula functions and decodes cell-range coordinates from byte buffers.
 * EvaluateFunction picks the n-th numeric entry of an array argument. EvaluateSubtotal aggregates
 * the values found in referenced cell rectangles and in literal or array arguments, optionally
 * skipping hidden rows. EvaluateSubstitute replaces text, either every occurrence or only the n-th
 * one. Each evaluator gets its arguments from EvaluateOperand2 and passes an ErrorValue straight
 * back as its result; only the arity check in EvaluateFunction throws.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// exactIndex selects how a fractional index becomes an integer: truncation when true, rounding
    /// up when false. The same flag is also given to the SortedDoubleList constructor, inverted.
    /// </summary>
    private object EvaluateFunction(FormulaNode node, EvaluationContext context, bool exactIndex)
    {
        FormulaNode valueNode, indexNode;

        object value, index;

        object[][] matrix;

        int count;

        object[] firstRow;

        SortedDoubleList list;

        int row, column;

        object item;

        int position;

        LayoutEntry entry;

        // A call with other than exactly two arguments throws a FormulaException built from
        // context data instead of returning an ErrorValue.
        switch (node.ᜃ() != null && node.ᜃ().Count == 2)
        {
            case true:
                break;
            default:
                throw new FormulaException(ErrorCode2.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + context.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + context.ᝀ());
        }

        valueNode = (FormulaNode) node.ᜃ()[0];
        // The first argument is evaluated and checked for errors before the second is evaluated,
        // so an error in the first argument hides any error in the index.
        value = EvaluateOperand2(valueNode, context);

        switch (value is ErrorValue)
        {
            case true:
                return value;
        }

        // A reference result is resolved through EvaluateReference, which receives the whole node,
        // before the array-or-scalar test below.
        switch (value is LayoutEntry)
        {
            case true:
                entry = (LayoutEntry) value;
                value = EvaluateReference(node, entry, context);
                break;
        }

        indexNode = (FormulaNode) node.ᜃ()[1];
        index = EvaluateOperand2(indexNode, context);

        switch (index is ErrorValue)
        {
            case true:
                return index;
        }

        switch (value is object[][])
        {
            case true:
                matrix = (object[][]) value;

                // A non-numeric index gives ErrorValue.ᜈ, while a non-positive or out-of-reach
                // index gives ErrorValue.ᜅ.
                switch (index is double)
                {
                    case true:
                        break;
                    default:
                        return ErrorValue.ᜈ;
                }

                switch (exactIndex)
                {
                    case true:
                        count = (int) NumberConverter2.ᜃ(index);
                        break;
                    default:
                        // Rounding up maps 2.3 to 3, while the truncating branch maps it to 2.
                        count = (int) Math.Ceiling(NumberConverter2.ᜃ(index));
                        break;
                }

                switch (count > 0)
                {
                    case true:
                        break;
                    default:
                        return ErrorValue.ᜅ;
                }

                // The width of the first row bounds every row, so each non-null row is expected to
                // be at least that long; null rows are skipped.
                firstRow = matrix[0];
                // The list is sized by the requested position; only double entries are added, so
                // text, booleans and nulls in the array do not count.
                list = new SortedDoubleList(count, !exactIndex);

                for (row = 0; row < matrix.Length; row++)
                {
                    switch (matrix[row] != null)
                    {
                        case true:
                            for (column = 0; column < firstRow.Length; column++)
                            {
                                item = matrix[row][column];

                                switch (item is double)
                                {
                                    case true:
                                        list.Add((double) item);
                                        break;
                                }
                            }

                            break;
                    }
                }

                // For [[3, "a"], [5, 1]] and index 2, the list receives 3, 5 and 1; since 3 >= 2,
                // the result is list.ᜀ(1). With index 4, only three numbers exist and ErrorValue.ᜅ
                // is returned.
                switch (list.Count >= count)
                {
                    case true:
                        return list.ᜀ(count - 1);
                    default:
                        return ErrorValue.ᜅ;
                }

            default:
                // A non-array value is treated as a one-element set, so both it and the index must
                // be numbers.
                switch (value is double)
                {
                    case true:
                        break;
                    default:
                        return ErrorValue.ᜅ;
                }

                switch (index is double)
                {
                    case true:
                        break;
                    default:
                        return ErrorValue.ᜅ;
                }

                switch (exactIndex)
                {
                    case true:
                        position = (int) NumberConverter2.ᜃ(index);
                        break;
                    default:
                        position = (int) Math.Ceiling(NumberConverter2.ᜃ(index));
                        break;
                }

                // Only position 1 succeeds. An index of 1.4 truncates to 1 and returns the value,
                // but rounds up to 2 when exactIndex is false and gives ErrorValue.ᜅ.
                switch (position == 1)
                {
                    case true:
                        return value;
                    default:
                        return ErrorValue.ᜅ;
                }
        }
    }

    /// <summary>
    /// The first argument selects the aggregation and the hidden-row mode. Every later argument
    /// contributes values, either from a referenced rectangle or from the operand itself. Counting
    /// codes only tally values, while the other codes collect doubles and pass them to a
    /// NumericFunctions2 member.
    /// </summary>
    private object EvaluateSubtotal(FormulaNode node, EvaluationContext context)
    {
        FormulaNode firstNode;

        object result;

        int functionNumber;

        bool skipHidden;

        ArrayList values;

        int counter, argumentIndex;

        int firstRow, lastRow, firstColumn, lastColumn;

        SheetContext3 sheet;

        object operand;

        LayoutEntry reference;

        Workbook3 workbook;

        EvaluationContext cell;

        sprᴠ rowInfo;

        int rowIndex, columnIndex;

        double[][] numbers;

        int columnCount, numberRow, numberColumn;

        object[][] items;

        object[] itemRow;

        int itemIndex, elementIndex;

        object element;

        double[] array;

        firstNode = (FormulaNode) node.ᜃ()[0];
        result = EvaluateOperand2(firstNode, context);
        // The function number is converted with ValueConverter.ᜁ using the engine's mdd() setting,
        // and any resulting error is returned before the range checks.
        result = ValueConverter.ᜁ(result, Engine.ᜧ().mdd());

        switch (result is ErrorValue)
        {
            case true:
                return result;
        }

        // The cast truncates, so 9.7 selects code 9.
        functionNumber = (int) NumberConverter2.ᜃ(result);
        skipHidden = false;

        // Codes outside 1..111 are rejected outright. For example, 112 and 0 both give
        // ErrorValue.ᜈ.
        switch (functionNumber > 111 || functionNumber < 1)
        {
            case true:
                return ErrorValue.ᜈ;
        }

        switch (functionNumber < 100)
        {
            case true:
                break;
            default:
                skipHidden = true;
                break;
        }

        // Codes of 100 or more set skipHidden and are then reduced: 109 becomes 9. 100 becomes 0,
        // passes the <= 11 test and reaches the default branch of the final dispatch. Codes 12..99
        // fail the next check.
        functionNumber %= 100;

        switch (functionNumber <= 11)
        {
            case true:
                break;
            default:
                return ErrorValue.ᜈ;
        }

        values = new ArrayList();
        counter = 0;

        for (argumentIndex = 1; argumentIndex < node.ᜃ().Count; argumentIndex++)
        {
            // The bounds and sheet are reset on every argument so that a non-reference operand
            // never reuses the previous argument's rectangle.
            firstRow = 0;
            lastRow = 0;
            firstColumn = 0;
            lastColumn = 0;
            sheet = null;
            operand = EvaluateOperand2((FormulaNode) node.ᜃ()[argumentIndex], context);

            switch (operand == null)
            {
                case true:
                    continue;
            }

            // A reference supplies its sheet through Engine.ola().ᜊ and a rectangle whose row and
            // column bounds are both walked inclusively.
            switch (operand is LayoutEntry)
            {
                case true:
                    reference = (LayoutEntry) operand;
                    sheet = Engine.ola().ᜊ(reference.ᜁ);
                    firstRow = reference.ᜃ.nwh;
                    firstColumn = reference.ᜃ.ᜂ;
                    lastRow = reference.ᜃ.ᜁ;
                    lastColumn = reference.ᜃ.ᜃ;
                    break;
            }

            switch (sheet != null)
            {
                case true:
                    workbook = sheet.gvx();

                    for (rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
                    {
                        // Rows without row information are skipped whatever the mode; rows for
                        // which ᜀ() holds are skipped only when skipHidden is set.
                        rowInfo = workbook.ᜇ().ᜂ(rowIndex);

                        switch (rowInfo == null)
                        {
                            case true:
                                continue;
                        }

                        switch (skipHidden && rowInfo.ᜀ())
                        {
                            case true:
                                continue;
                        }

                        for (columnIndex = firstColumn; columnIndex <= lastColumn; columnIndex++)
                        {
                            cell = workbook.ᜄ(rowIndex, columnIndex);

                            switch (cell == null)
                            {
                                case true:
                                    continue;
                            }

                            // Cells for which kcq() holds and whose kdc() text starts with a fixed
                            // prefix are left out of the aggregate.
                            switch (cell.kcq() && cell.kdc().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
                            {
                                case true:
                                    continue;
                            }

                            // GetOrCreateEntry yields the cell's value. Empty results are skipped,
                            // and the first error value aborts the whole evaluation.
                            result = GetOrCreateEntry(cell);

                            switch (result == null)
                            {
                                case true:
                                    continue;
                            }

                            switch (result is ErrorValue)
                            {
                                case true:
                                    return result;
                            }

                            // Code 2 counts only Double and DateTime values, and code 3 counts
                            // every non-null value. All other codes collect doubles, with dates
                            // converted through DateConverter.ᜀ; strings and booleans are ignored.
                            switch (functionNumber)
                            {
                                case 2:
                                    switch (Type.GetTypeCode(result.GetType()))
                                    {
                                        case TypeCode.Double:
                                        case TypeCode.DateTime:
                                            counter++;
                                            break;
                                    }

                                    break;

                                case 3:
                                    counter++;
                                    break;

                                default:
                                    switch (Type.GetTypeCode(result.GetType()))
                                    {
                                        case TypeCode.Double:
                                            values.Add(result);
                                            break;

                                        case TypeCode.DateTime:
                                            values.Add(DateConverter.ᜀ((DateTime) result, Engine.ᜧ().mdd()));
                                            break;
                                    }

                                    break;
                            }
                        }
                    }

                    // Reference arguments are fully handled here and never reach the
                    // direct-operand handling below.
                    continue;
            }

            switch (operand is ErrorValue)
            {
                case true:
                    return operand;
            }

            // For a direct operand, code 3 counts it once even when it is an array, and code 2
            // counts it only when it is a single Double or DateTime.
            switch (functionNumber)
            {
                case 2:
                    switch (Type.GetTypeCode(operand.GetType()))
                    {
                        case TypeCode.Double:
                        case TypeCode.DateTime:
                            counter++;
                            break;
                    }

                    break;

                case 3:
                    counter++;
                    break;

                default:
                    switch (Type.GetTypeCode(operand.GetType()))
                    {
                        case TypeCode.Double:
                            values.Add(operand);
                            break;

                        case TypeCode.DateTime:
                            values.Add(DateConverter.ᜀ((DateTime) operand, Engine.ᜧ().mdd()));
                            break;

                        default:
                            // A double[][] contributes every entry of each non-null row, using the
                            // first row's width for all rows.
                            switch (operand is double[][])
                            {
                                case true:
                                    numbers = (double[][]) operand;
                                    columnCount = numbers[0].Length;

                                    for (numberRow = 0; numberRow < numbers.Length; numberRow++)
                                    {
                                        switch (numbers[numberRow] != null)
                                        {
                                            case true:
                                                for (numberColumn = 0; numberColumn < columnCount; numberColumn++)
                                                {
                                                    values.Add(numbers[numberRow][numberColumn]);
                                                }

                                                break;
                                        }
                                    }

                                    break;
                            }

                            // A double[][] is never an object[][], because array covariance does
                            // not cover value-type elements, so at most one of these two branches
                            // runs.
                            switch (operand is object[][])
                            {
                                case true:
                                    items = (object[][]) operand;

                                    // Each object[][] row is walked to its own length. Nulls are
                                    // skipped, an error aborts, and only Double and DateTime
                                    // elements are kept.
                                    for (itemIndex = 0; itemIndex < items.Length; itemIndex++)
                                    {
                                        itemRow = items[itemIndex];

                                        for (elementIndex = 0; elementIndex < itemRow.Length; elementIndex++)
                                        {
                                            element = itemRow[elementIndex];

                                            switch (element == null)
                                            {
                                                case true:
                                                    continue;
                                            }

                                            switch (element is ErrorValue)
                                            {
                                                case true:
                                                    return element;
                                            }

                                            switch (Type.GetTypeCode(element.GetType()))
                                            {
                                                case TypeCode.Double:
                                                    values.Add(element);
                                                    break;

                                                case TypeCode.DateTime:
                                                    values.Add(DateConverter.ᜀ((DateTime) element, Engine.ᜧ().mdd()));
                                                    break;
                                            }
                                        }
                                    }

                                    break;
                            }

                            break;
                    }

                    break;
            }
        }

        switch (functionNumber == 2 || functionNumber == 3)
        {
            case true:
                // Counts are returned as doubles, so empty input yields 0 rather than an error.
                return (double) counter;
        }

        // ToArray with typeof(double) requires every collected entry to be a boxed double,
        // including the results of DateConverter.ᜀ.
        array = (double[]) values.ToArray(typeof(double));

        // Each remaining code maps to one NumericFunctions2 member. Code 0, which comes from 100,
        // falls to the default and yields ErrorValue.ᜈ.
        switch (functionNumber)
        {
            case 1:
                return NumericFunctions2.ᜍ(array);
            case 4:
                return NumericFunctions2.ᜋ(array);
            case 5:
                return NumericFunctions2.ᜌ(array);
            case 6:
                return NumericFunctions2.ᜊ(array);
            case 7:
                return NumericFunctions2.ᜉ(array);
            case 8:
                return NumericFunctions2.ᜇ(array);
            case 9:
                return NumericFunctions2.ᜎ(array);
            case 10:
                return NumericFunctions2.ᜈ(array);
            case 11:
                return NumericFunctions2.ᜆ(array);
            default:
                return ErrorValue.ᜈ;
        }
    }

    /// <summary>
    /// Takes text, the text to find and the replacement, plus an optional occurrence number. Three
    /// arguments replace every match; a fourth restricts the change to a single match.
    /// </summary>
    private object EvaluateSubstitute(FormulaNode node, EvaluationContext context)
    {
        FormulaNode argument;

        object value;

        string text, oldText, newText;

        int instance, start, found, position;

        argument = (FormulaNode) node.ᜃ()[0];
        value = EvaluateOperand2(argument, context);
        // Each of the three text arguments is converted through ValueConverter.ᜀ, and the first
        // error found is returned, in argument order.
        value = ValueConverter.ᜀ(value);

        switch (value is ErrorValue)
        {
            case true:
                return value;

            default:
                text = value.ToString();
                break;
        }

        argument = (FormulaNode) node.ᜃ()[1];
        value = EvaluateOperand2(argument, context);
        value = ValueConverter.ᜀ(value);

        switch (value is ErrorValue)
        {
            case true:
                return value;

            default:
                break;
        }

        oldText = value.ToString();

        argument = (FormulaNode) node.ᜃ()[2];
        value = EvaluateOperand2(argument, context);
        value = ValueConverter.ᜀ(value);

        switch (value is ErrorValue)
        {
            case true:
                return value;

            default:
                newText = value.ToString();
                break;
        }

        // An empty search text returns the input unchanged, which also avoids the exception that
        // string.Replace throws for an empty old value.
        switch (oldText.Length == 0)
        {
            case true:
                return text;
        }

        switch (node.ᜃ().Count == 3)
        {
            case true:
                // The three-argument form replaces every non-overlapping match with the ordinal
                // string.Replace.
                return text.Replace(oldText, newText);

            default:
                break;
        }

        argument = (FormulaNode) node.ᜃ()[3];
        value = EvaluateOperand2(argument, context);

        // A boolean occurrence number is rejected before numeric conversion, so TRUE does not act
        // as 1.
        switch (value is bool)
        {
            case true:
                return ErrorValue.ᜈ;

            default:
                break;
        }

        value = ValueConverter.ᜁ(value, Engine.ᜧ().mdd());

        switch (value is ErrorValue)
        {
            case true:
                return value;

            default:
                break;
        }

        // The cast truncates, so 2.9 selects the second match, while 0.5 becomes 0 and is
        // rejected.
        instance = (int) NumberConverter2.ᜃ(value);

        switch (instance > 0)
        {
            case true:
                break;

            default:
                return ErrorValue.ᜈ;
        }

        start = 0;

        // Each search resumes just past the previous match, so matches never overlap. If fewer
        // than instance matches exist, the text is returned unchanged.
        for (found = 0; found < instance; found++)
        {
            position = text.IndexOf(oldText, start);

            switch (position == -1)
            {
                case true:
                    return text;
            }

            start = position + oldText.Length;
        }

        // start ends just past the chosen match. For "a-b-c" with "-" and instance 2, matches are
        // found at 1 and 3 and start becomes 4, so "a-b" + "+" + "c" gives "a-b+c".
        return text.Substring(0, start - oldText.Length) + newText + text.Substring(start);
    }

    /// <summary>
    /// Rows come from offsets 1 and 5, columns from offsets 9 and 11. The byte at offset 10 is
    /// passed along with the first row and column, and the byte at offset 12 with the last ones, so
    /// the buffer must hold at least 13 bytes.
    /// </summary>
    internal void ReadRangeHeader(EvaluationContext context, byte[] data, out int firstRow, out int firstColumn, out int lastRow, out int lastColumn)
    {
        firstRow = ByteReader.ᜁ(data, 1, context.kcp(), data[10]);
        firstColumn = ByteReader.ᜀ(data, 9, context.ᜧ(), data[10]);
        lastRow = ByteReader.ᜁ(data, 5, context.kcp(), data[12]);
        lastColumn = ByteReader.ᜀ(data, 11, context.ᜧ(), data[12]);
        return;
    }

    /// <summary>
    /// The stored order is first row, last row, first column, last column, which differs from the
    /// order of the out parameters.
    /// </summary>
    internal void ReadRangeBounds(byte[] data, int offset, out int firstRow, out int firstColumn, out int lastRow, out int lastColumn)
    {
        // BitConverter reads the two row values as 32-bit integers in the machine's byte order, at
        // offset and offset + 4. The columns follow at offset + 8 and offset + 10.
        firstRow = BitConverter.ToInt32(data, offset);
        firstColumn = ByteReader.ᜁ(data, offset + 8);
        lastRow = BitConverter.ToInt32(data, offset + 4);
        lastColumn = ByteReader.ᜁ(data, offset + 10);
        return;
    }
}
