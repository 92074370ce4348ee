/*
 * Evaluates several aggregate spreadsheet functions over a parsed formula tree. Each method walks
 * the children of a RecordNode, evaluates each one through EvaluateOperand against the calling
 * cell, and returns the first ErrorValue it meets. Geometric mean, both standard deviations and
 * the numeric sum fold their values into local accumulators. The criteria-based methods split
 * criterion text with CellValueComparer.ParseCriteria into parallel operator and operand arrays,
 * then pass these with the ranges to FormulaArrayEvaluator, which does the matching.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Returns the n-th root of the product of all inputs, where each element of a flattened array
    /// operand counts as one input. For inputs 2 and 8 the product is 16 and count is 2, so the
    /// result is 16^(1/2) = 4.
    /// </summary>
    private object GeometricMean(RecordNode node, Cell4 cell)
    {
        double product = 1d;
        int count = 0;
        for (int index = 0; index < node.Children.Count; index++)
        {
            RecordNode child = (RecordNode)node.Children[index];
            object value = EvaluateOperand(child, cell);

            if (value is Array)
            {
                ArrayList values = new ArrayList();
                value = ValueConverter.amju(values, value, cell, false, false, false, false, ApplicationContext.afok().zqz(), false);
                if (value is ErrorValue)
                {
                    return value;
                }
                for (int i = 0; i < values.Count; i++)
                {
                    // A zero or negative array element ends evaluation with #NUM, the same rule
                    // applied to scalar operands below.
                    if ((double)values[i] <= 0d)
                    {
                        return ErrorValue.Num;
                    }
                    product *= (double)values[i];
                }
                // Count grows by the number of flattened elements, so an empty array changes
                // neither product nor count.
                count += values.Count;
                continue;
            }

            // An empty operand becomes 0, which the zero check below turns into #NUM.
            if (value == null)
            {
                value = 0d;
            }
            else
            {
                value = ValueConverter.amjs(ApplicationContext, value, false);
            }

            if (value is ErrorValue)
            {
                return value;
            }

            double number = (double)value;
            if (number == 0d)
            {
                return ErrorValue.Num;
            }
            if (number < 0d)
            {
                return ErrorValue.Num;
            }

            product *= number;
            count++;
        }

        // If no inputs were counted, for example only empty arrays, the exponent 1/count would
        // divide by zero, so #NUM is returned instead.
        if (count == 0)
        {
            return ErrorValue.Num;
        }

        return Math.Pow(product, 1d / count);
    }

    /// <summary>
    /// Treats the first child as a scalar and the second and third as two arrays, then passes all
    /// three to ArrayFunctions.apan.
    /// </summary>
    private object EvaluateTwoArrayFormula(RecordNode node, Cell4 cell)
    {
        object first = EvaluateOperand((RecordNode)node.Children[0], cell);
        object scalar = ValueConverter.amjs(first, ApplicationContext.afok().zqz());
        // An empty scalar becomes 0 so the double cast at the end succeeds, and an error is
        // returned before the arrays are evaluated.
        if (scalar == null)
        {
            scalar = 0d;
        }
        else if (scalar is ErrorValue)
        {
            return scalar;
        }

        object left = EvaluateOperand((RecordNode)node.Children[1], cell);
        object right = EvaluateOperand((RecordNode)node.Children[2], cell);
        object arrays = ValueConverter.amju(left, right, ApplicationContext.afok());
        if (arrays is ErrorValue)
        {
            return arrays;
        }

        // The cast requires amju to have produced a two-element array holding a double array at
        // each index.
        object[] pair = (object[])arrays;
        return ArrayFunctions.apan((double)scalar, (double[])pair[0], (double[])pair[1]);
    }

    /// <summary>
    /// Computes the sample standard deviation in one pass from the count, sum and sum of squares:
    /// sqrt((n·Σx² − (Σx)²) / (n(n−1))). For 2, 4, 4, 4, 5, 5, 7, 9 the values are n = 8, Σx = 40
    /// and Σx² = 232, so (1856 − 1600) / 56 ≈ 4.571 and the result is about 2.138.
    /// </summary>
    private object SampleStandardDeviation(RecordNode node, Cell4 cell)
    {
        double sumOfSquares = 0d;
        double sum = 0d;
        int count = 0;
        for (int index = 0; index < node.Children.Count; index++)
        {
            object value = EvaluateOperand((RecordNode)node.Children[index], cell);
            if (value is ErrorValue)
            {
                return value;
            }

            // Only double values are counted, so operands of any other type are skipped without an
            // error.
            if (value is double)
            {
                double number = (double)value;
                sum += number;
                sumOfSquares += number * number;
                count++;
            }
            else if (value is Array)
            {
                // Array operands are read as rows of items; a top-level element that is not itself
                // an array is skipped, and within a row only double items count.
                foreach (object row in (Array)value)
                {
                    if (!(row is Array))
                    {
                        continue;
                    }
                    foreach (object item in (Array)row)
                    {
                        if (item is double)
                        {
                            double number = (double)item;
                            sum += number;
                            sumOfSquares += number * number;
                            count++;
                        }
                    }
                }
            }
        }

        // With fewer than two numbers the n−1 factor in the denominator would be zero, so #DIV/0!
        // is returned.
        if (count < 2)
        {
            return ErrorValue.Div0;
        }

        return Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * (count - 1)));
    }

    /// <summary>
    /// Uses the same accumulation as the sample version but divides by n², which gives the
    /// population figure. For the data 2, 4, 4, 4, 5, 5, 7, 9 this is 256 / 64 = 4, so the result
    /// is 2.
    /// </summary>
    private object PopulationStandardDeviation(RecordNode node, Cell4 cell)
    {
        double sumOfSquares = 0d;
        double sum = 0d;
        int count = 0;
        for (int index = 0; index < node.Children.Count; index++)
        {
            object value = EvaluateOperand((RecordNode)node.Children[index], cell);
            if (value is ErrorValue)
            {
                return value;
            }

            if (value is double)
            {
                double number = (double)value;
                sum += number;
                sumOfSquares += number * number;
                count++;
            }
            else if (value is Array)
            {
                foreach (object row in (Array)value)
                {
                    if (!(row is Array))
                    {
                        continue;
                    }
                    foreach (object item in (Array)row)
                    {
                        if (item is double)
                        {
                            double number = (double)item;
                            sum += number;
                            sumOfSquares += number * number;
                            count++;
                        }
                    }
                }
            }
        }

        // At least one number is required; with none, #DIV/0! is returned.
        if (count < 1)
        {
            return ErrorValue.Div0;
        }

        return Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * count));
    }

    /// <summary>
    /// Adds all operands as numbers. Empty operands are skipped and the first error is returned.
    /// </summary>
    private object SumNumericValues(RecordNode node, Cell4 cell)
    {
        double sum = 0d;
        for (int index = 0; index < node.Children.Count; index++)
        {
            RecordNode child = (RecordNode)node.Children[index];
            object value = EvaluateOperand(child, cell);
            if (value == null)
            {
                continue;
            }
            if (value is ErrorValue)
            {
                return value;
            }

            // convertText tells amjs whether text may be converted to a number. It is cleared for
            // Value-kind children and for children whose first data byte is one of the listed
            // token codes. Otherwise it stays set, including when Data is null.
            bool convertText = true;
            if (child.Data != null)
            {
                if (child.Kind == OperandKind2.Value)
                {
                    convertText = false;
                }
                else
                {
                    // Only the first byte is read, so Data must hold at least one byte when it is
                    // not null.
                    byte tokenCode = child.Data[0];
                    if (tokenCode == 11 || tokenCode == 23 || tokenCode == 29 || tokenCode == 33 || tokenCode == 34)
                    {
                        convertText = false;
                    }
                }
            }

            value = ValueConverter.amjs(ApplicationContext, value, convertText);
            if (value is ErrorValue)
            {
                return value;
            }
            sum += (double)value;
        }

        return sum;
    }

    /// <summary>
    /// Sets a mode from the node name, then evaluates child 0 as the criteria range, child 1 as the
    /// criterion and an optional child 2 as the range to aggregate. It builds a single condition,
    /// or a grid of conditions for an array criterion, and dispatches to FormulaArrayEvaluator.
    /// </summary>
    private object BuildLookupTable(RecordNode node, Cell4 cell)
    {
        // The same stringKey is passed to every RecordTableEnumerator.b call in this method.
        int stringKey = 8;
        // The mode stays 0 when the name is null or matches none of the compared strings.
        int mode = 0;
        string name = node.Name;
        if (name != null)
        {
            if (name == RecordTableEnumerator.b("", stringKey))
            {
                mode = 0;
            }
            else if (name == RecordTableEnumerator.b("", stringKey))
            {
                mode = 1;
            }
            else if (name == RecordTableEnumerator.b("", stringKey))
            {
                mode = 2;
            }
        }

        // An array criterion is expanded element by element only when the cell has the style flag,
        // or when the node has a parent and ReferenceScanner.IsTopLevelSheetRef accepts it.
        bool expandCriteria = cell != null && cell.HasStyleFlag();
        if (!expandCriteria && node.Parent != null)
        {
            expandCriteria = ReferenceScanner.IsTopLevelSheetRef(node);
        }

        object range = EvaluateOperand((RecordNode)node.Children[0], cell);
        if (range is ErrorValue)
        {
            return range;
        }

        object sumRange = range;
        // With only two children, the criteria range is also the range whose values are
        // aggregated.
        if (node.Children.Count == 3)
        {
            sumRange = EvaluateOperand((RecordNode)node.Children[2], cell);
            if (sumRange is ErrorValue)
            {
                return sumRange;
            }
        }

        object[] ranges = new object[] { range };
        string[] operators = new string[1];
        object[] criteria = new object[1];
        object criterion = EvaluateOperand((RecordNode)node.Children[1], cell);
        // An empty criterion returns 0 before any matching is done.
        if (criterion == null)
        {
            return 0d;
        }

        if (criterion is ErrorValue)
        {
            criterion = CodeConverter.FormatKind((ErrorValue)criterion);
        }
        else if (expandCriteria && criterion is Array)
        {
            Array rows = (Array)criterion;
            string[][] rowOperators = new string[rows.Length][];
            object[][] rowCriteria = new object[rows.Length][];
            // Each criterion row gets its own operator and operand arrays. A null row leaves null
            // entries in both jagged arrays, and a row that is not an array becomes a one-element
            // row.
            for (int row = 0; row < rows.Length; row++)
            {
                object item = rows.GetValue(row);
                if (item == null)
                {
                    continue;
                }

                if (item is Array)
                {
                    Array columns = (Array)item;
                    rowOperators[row] = new string[columns.Length];
                    rowCriteria[row] = new object[columns.Length];
                    for (int column = 0; column < columns.Length; column++)
                    {
                        object value = ValueConverter.amju(columns.GetValue(column));
                        if (value is ErrorValue)
                        {
                            return value;
                        }
                        object[] parsed = CellValueComparer.ParseCriteria((string)value);
                        rowOperators[row][column] = (string)parsed[0];
                        rowCriteria[row][column] = parsed[1];
                    }
                }
                else
                {
                    rowOperators[row] = new string[1];
                    rowCriteria[row] = new object[1];
                    object value = ValueConverter.amju(item);
                    if (value is ErrorValue)
                    {
                        return value;
                    }
                    object[] parsed = CellValueComparer.ParseCriteria((string)value);
                    rowOperators[row][0] = (string)parsed[0];
                    rowCriteria[row][0] = parsed[1];
                }
            }

            // The expanded grid goes to AggregateValues with the mode chosen at the top and is
            // returned directly, so the name dispatch below is skipped.
            return FormulaArrayEvaluator.AggregateValues(this, ApplicationContext.afos(), cell, sumRange, ranges, rowOperators, rowCriteria, mode);
        }
        else if (criterion is double)
        {
            // A numeric criterion keeps its value as it is and gets a fixed operator string
            // instead of being parsed.
            operators[0] = RecordTableEnumerator.b("", stringKey);
            criteria[0] = criterion;
        }
        else
        {
            // Any other criterion is converted with amju, and ParseCriteria must return the
            // operator at index 0 and the operand at index 1.
            object text = ValueConverter.amju(criterion);
            if (text is ErrorValue)
            {
                return text;
            }
            object[] parsed = CellValueComparer.ParseCriteria((string)text);
            operators[0] = (string)parsed[0];
            criteria[0] = parsed[1];
        }

        // The name is read again to choose the mode passed to EvaluateRange. A null name or one
        // that matches nothing yields null.
        name = node.Name;
        if (name == null)
        {
            return null;
        }
        if (name == RecordTableEnumerator.b("", stringKey))
        {
            return FormulaArrayEvaluator.EvaluateRange(node, this, ApplicationContext.afos(), cell, sumRange, ranges, operators, criteria, 0);
        }
        if (name == RecordTableEnumerator.b("", stringKey))
        {
            return FormulaArrayEvaluator.EvaluateRange(node, this, ApplicationContext.afos(), cell, sumRange, ranges, operators, criteria, 1);
        }
        if (name == RecordTableEnumerator.b("", stringKey))
        {
            return FormulaArrayEvaluator.EvaluateRange(node, this, ApplicationContext.afos(), cell, sumRange, ranges, operators, criteria, 2);
        }
        return null;
    }

    /// <summary>
    /// Child 0 is the target range, and the remaining children are read as (range, criterion)
    /// pairs. Integer division drops an odd trailing child; for example, 6 children give 2 pairs
    /// from children 1–2 and 3–4, and child 5 is ignored.
    /// </summary>
    private object BuildNamedArguments(RecordNode node, Cell4 cell)
    {
        object target = EvaluateOperand((RecordNode)node.Children[0], cell);
        if (target is ErrorValue)
        {
            return target;
        }

        int offset = 1;
        int pairCount = (node.Children.Count - 1) / 2;
        object[] ranges = new object[pairCount];
        string[] operators = new string[pairCount];
        object[] criteria = new object[pairCount];
        for (int i = 0; i < pairCount; i++)
        {
            // Pair i takes its range from child 2i+1 and its criterion from child 2i+2. Ranges are
            // stored without checking for errors.
            ranges[i] = EvaluateOperand((RecordNode)node.Children[i * 2 + offset], cell);
            object criterion = EvaluateOperand((RecordNode)node.Children[i * 2 + offset + 1], cell);
            // Each criterion is converted with amju before ParseCriteria splits it, and an error
            // returned by the conversion stops evaluation.
            criterion = ValueConverter.amju(criterion);
            if (criterion is ErrorValue)
            {
                return criterion;
            }
            object[] parsed = CellValueComparer.ParseCriteria((string)criterion);
            operators[i] = (string)parsed[0];
            criteria[i] = parsed[1];
        }

        // Every pair is passed in one call with mode 0.
        return FormulaArrayEvaluator.EvaluateRange(node, this, ApplicationContext.afos(), cell, target, ranges, operators, criteria, 0);
    }
}
