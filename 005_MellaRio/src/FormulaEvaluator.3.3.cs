/*
 * Evaluates database-style table functions and one number-plus-array function. EvaluateFunction
 * takes three operands in order: a table whose first row holds headers, a field given as a 1-based
 * column number or a header name, and a criteria table whose first row names table columns.
 * Headers are compared without regard to case. It gathers the field value of every row that meets
 * the criteria, then chooses by the function name's position in three name tables: a count, a
 * single value, an error for an empty result, or an aggregate over the numbers. EvaluateBinary2
 * evaluates a number and a numeric array and passes both to Calculator.Compute.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Position in this table picks the result returned when a criteria header names no table
    /// column.
    /// </summary>
    private static readonly string[] UnmatchedCriteriaFunctions = { "", "", "", "", "", "" };

    /// <summary>
    /// Position in this table picks the result step after matching: a count, a single value, or an
    /// empty-result check before aggregating.
    /// </summary>
    private static readonly string[] ResultFunctions = { "", "", "", "", "", "", "", "" };

    /// <summary>
    /// Position in this table picks which ArrayConverter2 aggregate runs over the collected
    /// numbers.
    /// </summary>
    private static readonly string[] AggregateFunctions = { "", "", "", "", "", "", "", "", "" };

    private object EvaluateFunction (FormulaNode3 node, EvalContext context, bool countNonEmpty)
    {
        // Operands are evaluated in order: table, field, criteria. Each step returns early,
        // passing an operand's own ErrorValue through unchanged and turning null or a wrong shape
        // into ErrorValue.Value.
        object database = EvaluateOperand((FormulaNode3)(node.GetOperands()[0]), context);
        if (database == null)
        {
            return ErrorValue.Value;
        }
        if (database is ErrorValue)
        {
            return database;
        }
        if (!(database is Array))
        {
            return ErrorValue.Value;
        }
        object[][] rows = (object[][])database;
        object field = EvaluateOperand((FormulaNode3)(node.GetOperands()[1]), context);
        if (field == null)
        {
            return ErrorValue.Value;
        }
        if (field is ErrorValue)
        {
            return field;
        }
        int fieldIndex = -1;
        bool found = false;
        // Headers are upper-cased in both branches, because the criteria headers are later matched
        // against this array even when the field was given by number.
        string[] headers = new string[rows[0].Length];
        if (field is double)
        {
            // The cast truncates, so a field of 2.7 becomes column 2 at index 1, and 0.5 becomes
            // index -1 and fails the range check.
            fieldIndex = (int)NumberConverter.ToDouble(field) - 1;
            if (fieldIndex < 0 || fieldIndex >= rows[0].Length)
            {
                return ErrorValue.Value;
            }
            for (int i = 0; i < rows[0].Length; i++)
            {
                if (rows[0][i] != null)
                {
                    headers[i] = rows[0][i].ToString().ToUpper();
                }
            }
        }
        else
        {
            string fieldName = field.ToString().ToUpper();
            for (int n = 0; n < rows[0].Length; n++)
            {
                if (rows[0][n] == null)
                {
                    continue;
                }
                headers[n] = rows[0][n].ToString().ToUpper();
                // When headers repeat, the first match is the field column.
                if (!found && headers[n] == fieldName)
                {
                    found = true;
                    fieldIndex = n;
                }
            }
            if (!found)
            {
                return ErrorValue.Value;
            }
        }

        object criteriaValue = EvaluateOperand((FormulaNode3)(node.GetOperands()[2]), context);
        if (criteriaValue == null)
        {
            return ErrorValue.Value;
        }
        if (criteriaValue is ErrorValue)
        {
            return criteriaValue;
        }
        if (!(criteriaValue is Array))
        {
            return ErrorValue.Value;
        }
        object[][] criteria = ArrayConverter3.Normalize((object[][])criteriaValue);
        // Maps each criteria column to the index of the table column with the same upper-cased
        // header.
        int[] columnMap = new int[criteria[0].Length];
        for (int t = 0; t < criteria[0].Length; t++)
        {
            if (criteria[0][t] == null)
            {
                continue;
            }
            string header = criteria[0][t].ToString().ToUpper();
            found = false;
            for (int x = 0; x < headers.Length; x++)
            {
                if (headers[x] == header)
                {
                    columnMap[t] = x;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                string name = node.GetFunctionName();
                // A null function name yields 0 here rather than an error.
                if (name == null)
                {
                    return 0d;
                }
                // An unmatched criteria header ends evaluation at once: position 0 gives a value
                // error, positions 1 to 5 give division by zero, and any other name gives 0.
                switch (Array.IndexOf(UnmatchedCriteriaFunctions, name))
                {
                case 0:
                    return ErrorValue.Value;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    return ErrorValue.DivisionByZero;
                default:
                    return 0d;
                }
            }
        }

        for (int y = 1; y < criteria.Length; y++)
        {
            object[] criteriaRow = criteria[y];
            for (int by = 0; by < criteriaRow.Length; by++)
            {
                if (criteria[y][by] == null)
                {
                    continue;
                }
                string text = criteria[y][by].ToString();
                // Cells that start with a comparison sign are parsed into criteria. Other string
                // cells are turned into typed values when ParseValue succeeds. Each non-null cell
                // ends up as a pair whose first slot is the operator string and whose second is
                // the operand, the shape the matching loop casts to.
                if (text[0] == '=' || text[0] == '<' || text[0] == '>')
                {
                    criteria[y][by] = LookupHelper.ParseCriterion(text);
                    continue;
                }
                if (criteria[y][by] is string)
                {
                    object parsed = LookupHelper.ParseValue((string)criteria[y][by]);
                    if (parsed != null && !(parsed is ErrorValue))
                    {
                        criteria[y][by] = parsed;
                    }
                }
                criteria[y][by] = new object[] { "", criteria[y][by] };
            }
        }

        ArrayList values = new ArrayList();
        int nonEmptyCount = 0;
        for (int im = 1; im < rows.Length; im++)
        {
            object[] row = rows[im];
            bool matches = true;
            // Criteria rows are alternatives and the cells within one row must all hold. matches
            // is reset for each criteria row, and the loop stops at the first row that fully
            // matches. If the criteria table has only its header row, this loop never runs and
            // every table row counts as matching.
            for (int on = 1; on < criteria.Length; on++)
            {
                object[] criteriaRow = criteria[on];
                matches = true;
                for (int tr = 0; tr < criteriaRow.Length; tr++)
                {
                    if (criteriaRow[tr] == null)
                    {
                        continue;
                    }
                    object[] criterion = (object[])criteriaRow[tr];
                    object result = LookupHelper.MatchCriterion(rows[im][columnMap[tr]], criterion[1], (string)criterion[0], Context.GetWorkbook().GetCalculationOptions());
                    if (result is ErrorValue)
                    {
                        // An error from any single comparison aborts the whole function with that
                        // error.
                        return result;
                    }
                    if (!(bool)result)
                    {
                        matches = false;
                        break;
                    }
                }
                if (matches)
                {
                    break;
                }
            }
            if (!matches)
            {
                continue;
            }
            object value = row[fieldIndex];
            // Rows whose field value is null are skipped before they are counted or collected.
            if (value == null)
            {
                continue;
            }
            if (countNonEmpty)
            {
                nonEmptyCount++;
            }
            // For this one function name, raw values are kept unconverted, and a second match
            // returns a number error at once. Every other name keeps only the values that convert
            // to a number.
            if (node.GetFunctionName() == "")
            {
                values.Add(value);
                if (values.Count > 1)
                {
                    return ErrorValue.Number;
                }
            }
            else
            {
                value = ValueConverter.ToNumber(value, Context.GetWorkbook().GetCalculationOptions());
                if (!(value is ErrorValue))
                {
                    values.Add(value);
                }
            }
        }

        string functionName = node.GetFunctionName();
        if (functionName != null)
        {
            // Position 0 returns the count of collected values and position 1 the non-empty count.
            // Position 2 needs exactly one value: none gives a value error and several give a
            // number error. Positions 3 to 7 give division by zero on an empty result and
            // otherwise fall through to aggregation.
            switch (Array.IndexOf(ResultFunctions, functionName))
            {
            case 0:
                return (double)values.Count;
            case 1:
                return (double)nonEmptyCount;
            case 2:
                if (values.Count == 0)
                {
                    return ErrorValue.Value;
                }
                if (values.Count > 1)
                {
                    return ErrorValue.Number;
                }
                return values[0];
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
                if (values.Count == 0)
                {
                    return ErrorValue.DivisionByZero;
                }
                break;
            }
        }
        // Any other function with nothing collected yields 0.
        if (values.Count == 0)
        {
            return 0d;
        }

        double[] numbers = new double[values.Count];
        for (int i = 0; i < values.Count; i++)
        {
            numbers[i] = (double)values[i];
        }
        string aggregateName = node.GetFunctionName();
        if (aggregateName == null)
        {
            return null;
        }
        // Position 0 aggregates the range from 1 to the array length. A name found in none of the
        // positions returns null.
        switch (Array.IndexOf(AggregateFunctions, aggregateName))
        {
        case 0:
            return ArrayConverter2.AggregateRange(numbers, 1, numbers.Length);
        case 1:
            return ArrayConverter2.Aggregate1(numbers);
        case 2:
            return ArrayConverter2.Aggregate2(numbers);
        case 3:
            return ArrayConverter2.Aggregate3(numbers);
        case 4:
            return ArrayConverter2.Aggregate4(numbers);
        case 5:
            return ArrayConverter2.Aggregate5(numbers);
        case 6:
            return ArrayConverter2.Aggregate6(numbers);
        case 7:
            return ArrayConverter2.Aggregate7(numbers);
        case 8:
            return ArrayConverter2.Aggregate8(numbers);
        default:
            return null;
        }
    }

    private object EvaluateBinary2 (FormulaNode3 node, EvalContext context)
    {
        // An error from the number operand is returned before the array operand is evaluated.
        object number = EvaluateNumber((FormulaNode3)(node.GetOperands()[0]), context);
        if (number is ErrorValue)
        {
            return number;
        }
        FormulaNode3 arrayNode = (FormulaNode3)(node.GetOperands()[1]);
        object array = EvaluateOperand(arrayNode, context);
        // The array operand is turned into a double array using the workbook calculation options,
        // and a conversion error is passed through as the result.
        array = ValueConverter.ToNumberArray(array, context, Context.GetWorkbook().GetCalculationOptions(), true);
        if (array is ErrorValue)
        {
            return array;
        }
        double[] arg = (double[])array;
        return Calculator.Compute((double)number, arg);
    }
}
