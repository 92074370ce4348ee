/*
 * Evaluates several aggregate and criteria-driven spreadsheet functions for one formula node
 * against the current cell. Each child node is evaluated through EvaluateNode, and the results are
 * folded into a running product, sum or sum of squares. An error value from a child or from a
 * conversion stops the work and is returned as the result. The two criteria methods turn each
 * criterion into an operator and operand pair with ValueComparer.ParseCriteria. They then hand
 * parallel arrays of ranges, operators and operands to ArrayEvaluator.Evaluate.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator2
{
    /// <summary>
    /// Returns the product of all factors raised to the power 1/count. For the arguments 2 and 8
    /// the product is 16, the count is 2, and 16^0.5 gives 4. Any zero or negative factor returns
    /// the Number error.
    /// </summary>
    private object GeometricMean(FormulaNode node, CellValue8 cell)
    {
        double product = 1d;
        int count = 0;
        for (int index = 0; index < node.GetChildren().Count; index++)
        {
            FormulaNode child = (FormulaNode)node.GetChildren()[index];
            object value = EvaluateNode(child, cell);
            if (value is Array)
            {
                ArrayList numbers = new ArrayList();
                // Array arguments are flattened into the numbers list by CollectNumbers. Its
                // return value is used only to detect an error.
                value = ValueConverter.CollectNumbers(numbers, value, cell, false, false, false, false, Context.GetSettings().GetFlag(), false);
                if (value is ErrorValue)
                    return value;
                for (int i = 0; i < numbers.Count; i++)
                {
                    // The check runs before the multiply, so the first non-positive element ends
                    // evaluation and no later element is read.
                    if ((double)numbers[i] <= 0d)
                        return ErrorValue.Number;
                    product *= (double)numbers[i];
                }
                // Each collected element counts as its own factor, so an array of three numbers
                // adds 3 to count.
                count += numbers.Count;
            }
            else
            {
                // A null scalar becomes 0, so it always fails the zero check below and returns the
                // Number error.
                if (value != null)
                    value = ValueConverter.ToNumber(Context, value, false);
                else
                    value = 0d;
                if (value is ErrorValue)
                    return value;
                double number = (double)value;
                if (number == 0d)
                    return ErrorValue.Number;
                if (number < 0d)
                    return ErrorValue.Number;
                product *= number;
                count++;
            }
        }
        // A count of 0 means no factor was seen, for example when every array argument was empty.
        if (count != 0)
            return Math.Pow(product, 1d / count);
        return ErrorValue.Number;
    }

    /// <summary>
    /// Expects three children: the target x, then the known y values, then the known x values. A
    /// null target becomes 0 before the error check.
    /// </summary>
    private object InterpolateValues(FormulaNode node, CellValue8 cell)
    {
        object value = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
        object target = ValueConverter.ToNumber(value, Context.GetSettings().GetFlag());
        if (target == null)
            target = 0d;
        if (target is ErrorValue)
            return target;
        object knownY = EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
        object knownX = EvaluateNode((FormulaNode)node.GetChildren()[2], cell);
        object pairs = ValueConverter.ToNumberPairs(knownY, knownX, Context.GetSettings());
        if (pairs is ErrorValue)
            return pairs;
        // The casts rely on a successful pairing returning an object array whose first two
        // elements are double arrays.
        object[] series = (object[])pairs;
        return ArrayFunctions.Interpolate((double)target, (double[])series[0], (double[])series[1]);
    }

    /// <summary>
    /// Computes the sample deviation in one pass as sqrt((n·Σx² − (Σx)²) / (n(n−1))). For
    /// 2,4,4,4,5,5,7,9: n=8, Σx=40, Σx²=232, so (1856−1600)/56 ≈ 4.571 and the result is about
    /// 2.138.
    /// </summary>
    private object SampleStandardDeviation(FormulaNode node, CellValue8 cell)
    {
        double sumOfSquares = 0d;
        double sum = 0d;
        int count = 0;
        for (int index = 0; index < node.GetChildren().Count; index++)
        {
            FormulaNode child = (FormulaNode)node.GetChildren()[index];
            object value = EvaluateNode(child, cell);
            // Only errors at the top level of an argument are returned here; error items inside
            // arrays fall to the non-double skip below.
            if (value is ErrorValue)
                return value;
            // Scalar values that are neither double nor array, such as text or null, are skipped
            // and not counted.
            if (value is double)
            {
                double number = (double)value;
                sum += number;
                sumOfSquares += number * number;
                count++;
            }
            else if (value is Array)
            {
                // Arrays are read as two levels deep: a top-level element that is not itself an
                // array is skipped, and so is any non-double item inside a row.
                foreach (object row in (Array)value)
                {
                    if (!(row is Array))
                        continue;
                    foreach (object item in (Array)row)
                    {
                        if (!(item is double))
                            continue;
                        double number = (double)item;
                        sum += number;
                        sumOfSquares += number * number;
                        count++;
                    }
                }
            }
        }
        // With fewer than two numbers n−1 is zero or negative, so DivisionByZero is returned
        // instead.
        if (count >= 2)
        {
            double result = Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * (count - 1)));
            return result;
        }
        return ErrorValue.DivisionByZero;
    }

    /// <summary>
    /// Same accumulation as the sample version, but the divisor is n². For 2,4,4,4,5,5,7,9 this
    /// gives 256/64 = 4, so the result is 2.
    /// </summary>
    private object PopulationStandardDeviation(FormulaNode node, CellValue8 cell)
    {
        double sumOfSquares = 0d;
        double sum = 0d;
        int count = 0;
        for (int index = 0; index < node.GetChildren().Count; index++)
        {
            FormulaNode child = (FormulaNode)node.GetChildren()[index];
            object value = EvaluateNode(child, cell);
            if (value is ErrorValue)
                return value;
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
                        continue;
                    foreach (object item in (Array)row)
                    {
                        if (!(item is double))
                            continue;
                        double number = (double)item;
                        sum += number;
                        sumOfSquares += number * number;
                        count++;
                    }
                }
            }
        }
        // A single number is enough here, and its result is 0. Only an empty input gives
        // DivisionByZero.
        if (count >= 1)
        {
            double result = Math.Sqrt((count * sumOfSquares - sum * sum) / ((double)count * count));
            return result;
        }
        return ErrorValue.DivisionByZero;
    }

    /// <summary>
    /// Adds every argument after ToNumber conversion. Null results add nothing, and the first error
    /// ends the sum.
    /// </summary>
    private object SumOperands(FormulaNode node, CellValue8 cell)
    {
        double total = 0d;
        for (int index = 0; index < node.GetChildren().Count; index++)
        {
            FormulaNode child = (FormulaNode)node.GetChildren()[index];
            object value = EvaluateNode(child, cell);
            if (value == null)
                continue;
            if (value is ErrorValue)
                return value;
            // Stays true when the child has no tokens. It is passed as ToNumber's third argument,
            // so its effect on conversion is decided there.
            bool strict = true;
            if (child.GetTokens() != null)
            {
                if (child.GetKind() == NodeKind.Expression)
                {
                    strict = false;
                }
                else
                {
                    // Only the first token byte is inspected. The listed byte values switch strict
                    // off; any other value leaves it on.
                    byte token = child.GetTokens()[0];
                    switch (token)
                    {
                        case 11:
                        case 23:
                        case 29:
                        case 33:
                        case 34:
                            strict = false;
                            break;
                    }
                }
            }
            value = ValueConverter.ToNumber(Context, value, strict);
            if (value is ErrorValue)
                return value;
            // The cast relies on ToNumber returning a double whenever it does not return an error.
            total += (double)value;
        }
        return total;
    }

    /// <summary>
    /// Child 0 is the range being tested and child 1 the criterion. An optional child 2 is the
    /// range that is returned or summed. The function name picks mode 0, 1 or 2 and picks the final
    /// dispatch below.
    /// </summary>
    private object ParseReferenceArray(FormulaNode node, CellValue8 cell)
    {
        // Passed with a string to each b call to produce the names and the operator compared
        // below.
        int stringKey = 18;
        int mode = 0;
        string name = node.GetFunctionName();
        if (name != null)
        {
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                mode = 0;
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                mode = 1;
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
                mode = 2;
        }

        // Grid evaluation is possible when the cell has a span, or when a node with a parent
        // satisfies FormulaChecks.IsRootNamed.
        bool nested = cell != null ? cell.HasSpan() : false;
        if (!nested && node.GetParent() != null)
            nested = FormulaChecks.IsRootNamed(node);

        object range = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
        if (range is ErrorValue)
            return range;
        // With only two children, the tested range is also the result range.
        object sumRange = range;
        if (node.GetChildren().Count == 3)
        {
            sumRange = EvaluateNode((FormulaNode)node.GetChildren()[2], cell);
            if (sumRange is ErrorValue)
                return sumRange;
        }

        // Single-element arrays, since this form always carries exactly one range and one
        // criterion.
        object[] ranges = new object[1];
        ranges[0] = range;
        string[] operators = new string[1];
        object[] operands = new object[1];
        object criteria = EvaluateNode((FormulaNode)node.GetChildren()[1], cell);
        // A null criterion returns 0 before the function name is checked.
        if (criteria == null)
            return 0d;

        if (criteria is ErrorValue)
        {
            // An error criterion does not end evaluation; it is replaced by the value from
            // RecordKindToName.
            criteria = RecordCodeLookup.RecordKindToName((ErrorValue)criteria);
        }
        else
        {
            if (nested && criteria is Array)
            {
                Array rows = (Array)criteria;
                // The jagged arrays match the criteria rows. A null row leaves its entry null in
                // both arrays.
                string[][] operatorRows = new string[rows.Length][];
                object[][] operandRows = new object[rows.Length][];
                for (int row = 0; row < rows.Length; row++)
                {
                    object item = rows.GetValue(row);
                    if (item == null)
                        continue;
                    // A row array yields one operator and operand per column. A scalar row gets
                    // single-element arrays.
                    if (item is Array)
                    {
                        Array columns = (Array)item;
                        operatorRows[row] = new string[columns.Length];
                        operandRows[row] = new object[columns.Length];
                        for (int column = 0; column < columns.Length; column++)
                        {
                            object cellText = columns.GetValue(column);
                            // Each criterion becomes text and is split by ParseCriteria into an
                            // operator at index 0 and an operand at index 1. A conversion error is
                            // returned at once.
                            cellText = ValueConverter.ToText(cellText);
                            if (cellText is ErrorValue)
                                return cellText;
                            object[] cellParts = ValueComparer.ParseCriteria((string)cellText);
                            operatorRows[row][column] = (string)cellParts[0];
                            operandRows[row][column] = cellParts[1];
                        }
                    }
                    else
                    {
                        operatorRows[row] = new string[1];
                        operandRows[row] = new object[1];
                        object itemText = ValueConverter.ToText(item);
                        if (itemText is ErrorValue)
                            return itemText;
                        object[] itemParts = ValueComparer.ParseCriteria((string)itemText);
                        operatorRows[row][0] = (string)itemParts[0];
                        operandRows[row][0] = itemParts[1];
                    }
                }
                // This overload takes the criterion grids and the mode chosen at the top, rather
                // than the node.
                return ArrayEvaluator.Evaluate(this, Context.GetWorkbook(), cell, sumRange, ranges, operatorRows, operandRows, mode);
            }

            // Numeric criteria skip text parsing and get a fixed operator string with the number
            // as operand.
            if (criteria is double)
            {
                operators[0] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                operands[0] = criteria;
            }
            else
            {
                object criteriaText = ValueConverter.ToText(criteria);
                if (criteriaText is ErrorValue)
                    return criteriaText;
                object[] criteriaParts = ValueComparer.ParseCriteria((string)criteriaText);
                operators[0] = (string)criteriaParts[0];
                operands[0] = criteriaParts[1];
            }
        }

        // The name is read again for dispatch. A null name, or one matching none of the three
        // strings, returns null.
        string function = node.GetFunctionName();
        if (function == null)
            return null;
        if (function == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            return ArrayEvaluator.Evaluate(node, this, Context.GetWorkbook(), cell, sumRange, ranges, operators, operands, 0);
        if (function == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            return ArrayEvaluator.Evaluate(node, this, Context.GetWorkbook(), cell, sumRange, ranges, operators, operands, 1);
        if (function == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))
            return ArrayEvaluator.Evaluate(node, this, Context.GetWorkbook(), cell, sumRange, ranges, operators, operands, 2);
        return null;
    }

    /// <summary>
    /// Child 0 is the result range, followed by (range, criterion) pairs. With 5 children,
    /// pairCount is (5−1)/2 = 2: ranges at 1 and 3, criteria at 2 and 4. With 4 children, the
    /// integer division gives 1, and child 3 is not read.
    /// </summary>
    private object BuildArgumentList(FormulaNode node, CellValue8 cell)
    {
        object sumRange = EvaluateNode((FormulaNode)node.GetChildren()[0], cell);
        if (sumRange is ErrorValue)
            return sumRange;
        int offset = 1;
        int pairCount = (node.GetChildren().Count - 1) / 2;
        object[] ranges = new object[pairCount];
        string[] operators = new string[pairCount];
        object[] operands = new object[pairCount];
        for (int i = 0; i < pairCount; i++)
        {
            ranges[i] = EvaluateNode((FormulaNode)node.GetChildren()[i * 2 + offset], cell);
            object criteria = EvaluateNode((FormulaNode)node.GetChildren()[i * 2 + offset + 1], cell);
            // Every criterion, numbers included, goes through text conversion here before
            // ParseCriteria.
            criteria = ValueConverter.ToText(criteria);
            if (criteria is ErrorValue)
                return criteria;
            string text = (string)criteria;
            object[] parts = ValueComparer.ParseCriteria(text);
            operators[i] = (string)parts[0];
            operands[i] = parts[1];
        }
        // The last argument is fixed at 0 for this form.
        return ArrayEvaluator.Evaluate(node, this, Context.GetWorkbook(), cell, sumRange, ranges, operators, operands, 0);
    }
}
