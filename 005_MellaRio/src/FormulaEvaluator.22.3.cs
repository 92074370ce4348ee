/*
 * Each method evaluates one spreadsheet function node. It evaluates the node's argument operands
 * through EvaluateOperand2 and converts them to numbers, with dates read through the workbook's
 * 1904 date-system flag. It then either computes the result itself or hands the numbers to
 * FinancialFunctions, MatrixZalnenor or BinaryFunction. Any error value met while reading an
 * argument is returned unchanged, so later arguments are not evaluated.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator
{
    private object EvaluateSixArgumentFunction(FormulaNode node, EvaluationContext context)
    {
        double rate = 0.0;
        double period = 0.0;
        double periods = 0.0;
        double presentValue = 0.0;
        double futureValue = 0.0;
        double type = 0.0;
        // The fifth and sixth arguments are optional; when they are absent, futureValue and type
        // keep their 0.0 defaults.
        int count = node.GetArguments().Count;
        object obj = ValueConverter.ToDouble(EvaluateOperand2((FormulaNode)(node.GetArguments()[0]), context), Engine.GetWorkbook().IsDate1904());
        if (!(obj is double))
        {
            return obj;
        }
        rate = (double)obj;
        obj = ValueConverter.ToDouble(EvaluateOperand2((FormulaNode)(node.GetArguments()[1]), context), Engine.GetWorkbook().IsDate1904());
        if (!(obj is double))
        {
            return obj;
        }
        period = (double)obj;
        obj = ValueConverter.ToDouble(EvaluateOperand2((FormulaNode)(node.GetArguments()[2]), context), Engine.GetWorkbook().IsDate1904());
        if (!(obj is double))
        {
            return obj;
        }
        periods = (double)obj;
        // Period must lie in the range 1 to periods inclusive. For example, period 0.5 or period
        // 13 with periods 12 gives #NUM before the fourth argument is evaluated.
        if (period < 1.0 || period > periods)
        {
            return ErrorValue.Num;
        }
        obj = ValueConverter.ToDouble(EvaluateOperand2((FormulaNode)(node.GetArguments()[3]), context), Engine.GetWorkbook().IsDate1904());
        if (!(obj is double))
        {
            return obj;
        }
        presentValue = (double)obj;
        if (count <= 4)
        {
            return FinancialFunctions.CalculateAnnuityBalance(rate, period, periods, presentValue, futureValue, type);
        }
        obj = ValueConverter.ToDouble(EvaluateOperand2((FormulaNode)(node.GetArguments()[4]), context), Engine.GetWorkbook().IsDate1904());
        if (!(obj is double))
        {
            return obj;
        }
        futureValue = (double)obj;
        if (count <= 5)
        {
            return FinancialFunctions.CalculateAnnuityBalance(rate, period, periods, presentValue, futureValue, type);
        }
        obj = ValueConverter.ToDouble(EvaluateOperand2((FormulaNode)(node.GetArguments()[5]), context), Engine.GetWorkbook().IsDate1904());
        if (!(obj is double))
        {
            return obj;
        }
        type = (double)obj;
        // Any nonzero type becomes 1, so the value passed on is only ever 0 or 1. For example, 2
        // or -0.5 both become 1.
        if (type != 0.0)
        {
            type = 1.0;
        }
        return FinancialFunctions.CalculateAnnuityBalance(rate, period, periods, presentValue, futureValue, type);
    }

    /// <summary>
    /// Multiplies every numeric value found in the arguments, whether given directly or as cells of
    /// array results. Empty values and non-numeric cells are skipped, and an error value stops the
    /// scan and is returned.
    /// </summary>
    private object EvaluateRangeFunction(FormulaNode node, EvaluationContext context)
    {
        double product = 1.0;
        bool noValues = true;
        for (int index = 0; index < node.GetArguments().Count; index++)
        {
            FormulaNode argument = (FormulaNode)(node.GetArguments()[index]);
            object value = EvaluateOperand2(argument, context);
            // Null arguments, such as empty references, add no factor and do not clear noValues.
            if (value == null)
            {
                continue;
            }
            if (value is ErrorValue)
            {
                return value;
            }
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            // Non-array objects are ignored. Array values are treated as an array of row arrays
            // and walked cell by cell.
            if (typeCode == TypeCode.Object)
            {
                if (!(value is Array))
                {
                    continue;
                }
                Array rows = (Array)value;
                for (int row = 0; row < rows.Length; row++)
                {
                    Array cells = (Array)rows.GetValue(row);
                    for (int column = 0; column < cells.Length; column++)
                    {
                        object cell = cells.GetValue(column);
                        if (cell == null)
                        {
                            continue;
                        }
                        if (cell is ErrorValue)
                        {
                            return cell;
                        }
                        double factor;
                        switch (Type.GetTypeCode(cell.GetType()))
                        {
                        case TypeCode.Double:
                            factor = (double)cell;
                            break;
                        case TypeCode.DateTime:
                            factor = DateConverter.ToSerialNumber((DateTime)cell, Engine.GetWorkbook().IsDate1904());
                            break;
                        default:
                            // Strings, booleans and other cell types inside arrays are skipped
                            // rather than parsed.
                            continue;
                        }
                        // A zero factor ends evaluation at once with 0, so errors in later cells
                        // or arguments are never reached.
                        if (factor == 0.0)
                        {
                            return 0;
                        }
                        product *= factor;
                        noValues = false;
                    }
                }
                continue;
            }
            double number;
            switch (typeCode)
            {
            case TypeCode.Double:
                number = (double)value;
                break;
            case TypeCode.DateTime:
                number = DateConverter.ToSerialNumber((DateTime)value, Engine.GetWorkbook().IsDate1904());
                break;
            case TypeCode.String:
                // A direct string argument is only used when the argument's first token equals 23;
                // other strings are skipped. A used string must pass NameValidator.IsNumeric and
                // double.Parse, otherwise the result is #VALUE.
                if (argument.GetTokens()[0] != 23)
                {
                    continue;
                }
                if (!NameValidator.IsNumeric((string)value))
                {
                    return ErrorValue.Value;
                }
                try
                {
                    product *= double.Parse((string)value);
                }
                catch
                {
                    return ErrorValue.Value;
                }
                noValues = false;
                continue;
            default:
                continue;
            }
            if (number == 0.0)
            {
                return 0;
            }
            product *= number;
            noValues = false;
        }
        // When no factor was ever taken, the result is 0.0 instead of the neutral 1.0. For
        // example, arguments that are all empty or all text give 0.
        if (noValues)
        {
            return 0.0;
        }
        return product;
    }

    /// <summary>
    /// Turns both arguments into number arrays, requires equal lengths, and returns the square of
    /// their correlation. For example, a correlation of -0.8 gives 0.64. An error from the
    /// correlation is passed through unchanged.
    /// </summary>
    private object EvaluateArrayPair(FormulaNode node, EvaluationContext context)
    {
        double[] first = ToDoubleArray(((FormulaNode)(node.GetArguments()[0])), context);
        // A null array ends evaluation with null rather than an error value.
        if (first == null)
        {
            return null;
        }
        double[] second = ToDoubleArray(((FormulaNode)(node.GetArguments()[1])), context);
        if (second == null)
        {
            return null;
        }
        if (first.Length != second.Length)
        {
            return ErrorValue.NotAvailable;
        }
        object obj = MatrixZalnenor.Correlation(first, second);
        if (obj is ErrorValue)
        {
            return obj;
        }
        return (double)obj * (double)obj;
    }

    private object EvaluateTwoArguments(FormulaNode node, EvaluationContext context)
    {
        // Both operands are evaluated before BinaryFunction sees either, and the workbook is
        // passed along with them.
        object first = EvaluateOperand2(((FormulaNode)(node.GetArguments()[0])), context);
        object second = EvaluateOperand2(((FormulaNode)(node.GetArguments()[1])), context);
        return BinaryFunction.Evaluate(first, second, Engine.GetWorkbook());
    }

    /// <summary>
    /// Ranks a number among the numeric cells of a range. It needs 2 or 3 arguments and throws
    /// FormulaException otherwise.
    /// </summary>
    private object EvaluateSortedValues(FormulaNode node, EvaluationContext context)
    {
        if (node.GetArguments() == null || (node.GetArguments().Count != 2 && node.GetArguments().Count != 3))
        {
            throw new FormulaException(ErrorCode2.ArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("ly~", 10) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("\u0001}{~\u0006gtztl", 10) + context.GetCellAddress());
        }
        object value = EvaluateOperand2(((FormulaNode)(node.GetArguments()[0])), context);
        object range = EvaluateOperand2(((FormulaNode)(node.GetArguments()[1])), context);
        // The range is checked before the value, so a non-array range gives #NUM even when the
        // value is also invalid.
        if (!(range is object[][]))
        {
            return ErrorValue.Num;
        }
        object[][] rows = (object[][])range;
        if (!(value is double))
        {
            return ErrorValue.Value;
        }
        object[] firstRow = rows[0];
        ArrayList values = new ArrayList();
        for (int i = 0; i < rows.Length; i++)
        {
            // Every row is scanned for the width of the first row. Only cells that are already
            // doubles are collected; text and dates are ignored.
            for (int j = 0; j < firstRow.Length; j++)
            {
                object cell = rows[i][j];
                if (cell is double)
                {
                    values.Add(cell);
                }
            }
        }
        values.Sort();
        double number = (double)value;
        int index = 0;
        // After the ascending sort, index stops at the first occurrence of the number. If there is
        // no exact match, the result is #N/A.
        while (index < values.Count && (double)(values[index]) != number)
        {
            index++;
        }
        if (index >= values.Count)
        {
            return ErrorValue.NotAvailable;
        }
        if (node.GetArguments().Count == 3)
        {
            object order = EvaluateOperand2(((FormulaNode)(node.GetArguments()[2])), context);
            if (!(order is double))
            {
                return ErrorValue.Value;
            }
            // A nonzero third argument selects ascending rank, which is the first matching
            // position plus one. For example, 3 in [1,3,3,5] gives 2.
            if ((int)NumberConverter2.ToNumber(order) != 0)
            {
                return (double)(index + 1);
            }
        }
        // Descending rank skips past every copy of the number and counts from the end. For
        // example, 3 in [1,3,3,5] moves index to 3, giving 4-3+1=2, and 5 gives 4-4+1=1. Ties
        // share the best rank.
        index++;
        while (index < values.Count && (double)(values[index]) == number)
        {
            index++;
        }
        return (double)(values.Count - index + 1);
    }

    /// <summary>
    /// Accepts three to six arguments, read as periods, payment, presentValue, futureValue, type
    /// and guess, and hands them to CalculateIrrSolution. Missing values default to 0, with guess
    /// defaulting to 0.1.
    /// </summary>
    private object EvaluateStatistic(FormulaNode node, EvaluationContext context)
    {
        if (node.GetArguments() == null)
        {
            throw new FormulaException(ErrorCode2.ArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("\u0001gvr@~uqt", 7) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("\u0001}{~\u0006gtztl", 7) + context.GetCellAddress());
        }
        int count = node.GetArguments().Count;
        if (count < 3 || count > 6)
        {
            throw new FormulaException(ErrorCode2.ArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("\u0001gvr@~uqt", 7) + context.GetCell().GetWorksheet().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecryptString("\u0001}{~\u0006gtztl", 7) + context.GetCellAddress());
        }
        double periods = 0.0;
        double payment = 0.0;
        double presentValue = 0.0;
        double futureValue = 0.0;
        double type = 0.0;
        double guess = 0.1;
        bool futureValueRead = false;
        object obj = ValueConverter.ToDouble(EvaluateOperand2((FormulaNode)(node.GetArguments()[0]), context), Engine.GetWorkbook().IsDate1904());
        if (!(obj is double))
        {
            return obj;
        }
        periods = (double)obj;
        obj = ValueConverter.ToDouble(EvaluateOperand2((FormulaNode)(node.GetArguments()[1]), context), Engine.GetWorkbook().IsDate1904());
        if (!(obj is double))
        {
            return obj;
        }
        payment = (double)obj;
        // When payment is non-negative and a fourth argument exists, futureValue is read before
        // presentValue. This changes only which argument's error is reported first when both fail.
        // The futureValueRead flag stops the fourth argument from being evaluated twice.
        if (payment >= 0.0 && count > 3)
        {
            obj = ValueConverter.ToDouble(EvaluateOperand2((FormulaNode)(node.GetArguments()[3]), context), Engine.GetWorkbook().IsDate1904());
            if (!(obj is double))
            {
                return obj;
            }
            futureValue = (double)obj;
            futureValueRead = true;
        }
        obj = ValueConverter.ToDouble(EvaluateOperand2((FormulaNode)(node.GetArguments()[2]), context), Engine.GetWorkbook().IsDate1904());
        if (!(obj is double))
        {
            return obj;
        }
        presentValue = (double)obj;
        if (count > 3 && !futureValueRead)
        {
            obj = ValueConverter.ToDouble(EvaluateOperand2((FormulaNode)(node.GetArguments()[3]), context), Engine.GetWorkbook().IsDate1904());
            if (!(obj is double))
            {
                return obj;
            }
            futureValue = (double)obj;
        }
        if (count > 4)
        {
            obj = ValueConverter.ToDouble(EvaluateOperand2((FormulaNode)(node.GetArguments()[4]), context), Engine.GetWorkbook().IsDate1904());
            if (!(obj is double))
            {
                return obj;
            }
            type = (double)obj;
            if (type != 0.0)
            {
                type = 1.0;
            }
        }
        if (count > 5)
        {
            obj = ValueConverter.ToDouble(EvaluateOperand2((FormulaNode)(node.GetArguments()[5]), context), Engine.GetWorkbook().IsDate1904());
            if (!(obj is double))
            {
                return obj;
            }
            guess = (double)obj;
            // A guess of zero is replaced by 0.1, the same as when no guess is given.
            if (guess == 0.0)
            {
                guess = 0.1;
            }
        }
        // The periods and guess checks run only after all arguments are read, so a conversion
        // error in any argument takes precedence over #NUM or #VALUE here.
        if (periods == 0.0)
        {
            return ErrorValue.Num;
        }
        // A guess at or below -1 is rejected with #VALUE. For example, -1 or -1.5 are rejected,
        // while -0.99 passes.
        if (guess <= -1.0)
        {
            return ErrorValue.Value;
        }
        return FinancialFunctions.CalculateIrrSolution(periods, payment, presentValue, futureValue, type, guess);
    }
}
