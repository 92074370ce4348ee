/*
 * Evaluates the argument lists of formula function nodes: each method evaluates child nodes
 * through EvaluateOperand2, converts or checks the results, returns any ErrorValue at once and
 * hands the rest to a helper. The criteria methods build three parallel arrays (ranges, operator
 * strings, criterion values), splitting string criteria with
 * CriteriaComparer.SplitOperatorCriteria, and pass them to FunctionEvaluator.Evaluate with an
 * integer and a boolean that differ per method. The numeric methods convert each argument with
 * ValueConverter.ToNumber under the workbook's 1904-date setting, check ranges and call
 * StatisticalFunctions, DistributionFunctions or FinancialFunctions. The only shared state they
 * read is Engine.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Child 0 is the main range and the remaining children are range/criterion pairs. For example,
    /// 5 children give size (5-1)/2 = 2, with pairs at children 1,2 and 3,4. With 4 children, size
    /// is 1 and child 3 is never read.
    /// </summary>
    private object ResolvePairedArguments(FormulaNode node, EvaluationContext context)
    {
        object range = EvaluateOperand2((FormulaNode)node.GetChildren()[0], context);
        // An error in the main range is returned before any pair is evaluated.
        if (range is ErrorValue)
        {
            return range;
        }

        int offset = 1;
        int size = (node.GetChildren().Count - 1) / 2;
        object[] ranges = new object[size];
        string[] operators = new string[size];
        object[] criteria = new object[size];

        for (int i = 0; i < size; i++)
        {
            ranges[i] = EvaluateOperand2((FormulaNode)node.GetChildren()[i * 2 + offset], context);
            object criterion = EvaluateOperand2((FormulaNode)node.GetChildren()[i * 2 + offset + 1], context);

            // Only null or array criteria are normalized here. Numbers, booleans and strings pass
            // through unchanged.
            if (criterion == null || criterion is Array)
            {
                criterion = ValueConverter.Normalize(criterion);
            }

            // An error criterion ends the loop at once, so later pairs are never evaluated.
            if (criterion is ErrorValue)
            {
                return criterion;
            }

            if (criterion is string)
            {
                // The split result holds the operator string at index 0 and the criterion value at
                // index 1.
                object[] str = CriteriaComparer.SplitOperatorCriteria((string)criterion);
                operators[i] = (string)str[0];
                criteria[i] = str[1];
            }
            else
            {
                // A non-string criterion keeps its own value and gets a fixed operator string from
                // DecodeString.
                operators[i] = RecordTableEnumerator.DecodeString("", 16);
                criteria[i] = criterion;
            }
        }

        // Index i of ranges, operators and criteria together describes one pair. This method
        // passes 0 and true, where the others in this file pass 2 or 1.
        return FunctionEvaluator.Evaluate(this, Engine.GetContext(), context, range, ranges, operators, criteria, 0, true);
    }

    /// <summary>
    /// Unlike the paired methods, both children are evaluated before either is checked, and the
    /// range result is never tested for an error here.
    /// </summary>
    private object EvaluateTwoArgumentLookup(FormulaNode node, EvaluationContext context)
    {
        if (node.GetChildren() == null || node.GetChildren().Count != 2)
        {
            throw new FormulaException(ErrorCode2.WrongArgumentCount,
                RecordTableEnumerator.DecodeString("", 13) + context.GetCell().GetWorksheet().GetName()
                + RecordTableEnumerator.DecodeString("", 13) + context.GetCellAddress());
        }

        object range = EvaluateOperand2((FormulaNode)node.GetChildren()[0], context);
        object criterion = EvaluateOperand2((FormulaNode)node.GetChildren()[1], context);

        // A null criterion becomes the integer 0 and then takes the non-string branch.
        if (criterion == null)
        {
            criterion = 0;
        }

        string[] operators = new string[1];
        object[] criteria = new object[1];

        if (criterion is string)
        {
            object[] str = CriteriaComparer.SplitOperatorCriteria((string)criterion);
            operators[0] = (string)str[0];
            criteria[0] = str[1];
        }
        else
        {
            operators[0] = RecordTableEnumerator.DecodeString("", 13);
            criteria[0] = criterion;
        }

        // The single range is passed both as the main range and as the only entry of ranges.
        object[] ranges = new object[1];
        ranges[0] = range;
        return FunctionEvaluator.Evaluate(this, Engine.GetContext(), context, range, ranges, operators, criteria, 2, false);
    }

    /// <summary>
    /// There is no separate main range: every child pair is a range and its criterion, so 4
    /// children give size 2, and an odd last child is ignored. With fewer than two children, ranges
    /// is empty and reading ranges[0] throws IndexOutOfRangeException.
    /// </summary>
    private object ResolveKeyValueArguments(FormulaNode node, EvaluationContext context)
    {
        int offset = 0;
        int size = node.GetChildren().Count / 2;
        object[] ranges = new object[size];
        string[] operators = new string[size];
        object[] criteria = new object[size];

        for (int i = 0; i < size; i++)
        {
            ranges[i] = EvaluateOperand2((FormulaNode)node.GetChildren()[i * 2 + offset], context);
            object criterion = EvaluateOperand2((FormulaNode)node.GetChildren()[i * 2 + offset + 1], context);
            // Every criterion is normalized. Because of the string cast below, the normalized
            // value must be a string, an ErrorValue or null; any other type throws
            // InvalidCastException.
            criterion = ValueConverter.Normalize(criterion);

            if (criterion is ErrorValue)
            {
                return criterion;
            }

            object[] str = CriteriaComparer.SplitOperatorCriteria((string)criterion);
            operators[i] = (string)str[0];
            criteria[i] = str[1];
        }

        // The first pair's range doubles as the main range; this call passes 2 and true.
        return FunctionEvaluator.Evaluate(this, Engine.GetContext(), context, ranges[0], ranges, operators, criteria, 2, true);
    }

    /// <summary>
    /// Same layout as ResolvePairedArguments, but every criterion is normalized and cast to string
    /// as in ResolveKeyValueArguments, and the integer passed is 1.
    /// </summary>
    private object ResolvePairedArgumentsWithDefault(FormulaNode node, EvaluationContext context)
    {
        object range = EvaluateOperand2((FormulaNode)node.GetChildren()[0], context);
        if (range is ErrorValue)
        {
            return range;
        }

        int offset = 1;
        int size = (node.GetChildren().Count - 1) / 2;
        object[] ranges = new object[size];
        string[] operators = new string[size];
        object[] criteria = new object[size];

        for (int i = 0; i < size; i++)
        {
            ranges[i] = EvaluateOperand2((FormulaNode)node.GetChildren()[i * 2 + offset], context);
            object criterion = EvaluateOperand2((FormulaNode)node.GetChildren()[i * 2 + offset + 1], context);
            criterion = ValueConverter.Normalize(criterion);

            if (criterion is ErrorValue)
            {
                return criterion;
            }

            object[] str = CriteriaComparer.SplitOperatorCriteria((string)criterion);
            operators[i] = (string)str[0];
            criteria[i] = str[1];
        }

        return FunctionEvaluator.Evaluate(this, Engine.GetContext(), context, range, ranges, operators, criteria, 1, true);
    }

    /// <summary>
    /// Requires exactly one child and picks a converter by the operand's runtime type.
    /// </summary>
    private object EvaluateSingleValue(FormulaNode node, EvaluationContext context)
    {
        if (node.GetChildren() == null || node.GetChildren().Count != 1)
        {
            throw new FormulaException(ErrorCode2.WrongArgumentCount,
                RecordTableEnumerator.DecodeString("", 9) + context.GetCell().GetWorksheet().GetName()
                + RecordTableEnumerator.DecodeString("", 9) + context.GetCellAddress());
        }

        object value = EvaluateOperand2((FormulaNode)node.GetChildren()[0], context);

        // A null operand yields boolean true without any conversion.
        if (value == null)
        {
            return true;
        }

        if (value is ErrorValue)
        {
            return value;
        }

        if (value is Array)
        {
            return ArrayValueConverter.Convert(Engine, value);
        }

        return NumberComparer.Convert(Engine, value);
    }

    /// <summary>
    /// Reads three numbers in order. Any non-double result from ToNumber, such as an error, is
    /// returned unchanged, and later arguments are then never evaluated.
    /// </summary>
    private object EvaluateRateFunction(FormulaNode node, EvaluationContext context)
    {
        object value = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.GetChildren()[0], context), Engine.GetSettings().GetDate1904());
        if (!(value is double))
        {
            return value;
        }
        double probability = (double)value;

        // Both bounds are accepted, so 0 and 1 pass while 1.2 or -0.1 give Num.
        if (probability < 0d || probability > 1d)
        {
            return ErrorValue.Num;
        }

        value = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.GetChildren()[1], context), Engine.GetSettings().GetDate1904());
        if (!(value is double))
        {
            return value;
        }
        double mean = (double)value;

        value = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.GetChildren()[2], context), Engine.GetSettings().GetDate1904());
        if (!(value is double))
        {
            return value;
        }
        double deviation = (double)value;

        // A deviation of exactly 0 is accepted and passed on.
        if (deviation < 0d)
        {
            return ErrorValue.Num;
        }

        return StatisticalFunctions.NormalQuantile(probability, mean, deviation);
    }

    /// <summary>
    /// Requires a non-negative count, a strictly positive mean, and a third argument read as a
    /// flag.
    /// </summary>
    private object EvaluateIntegerFunction(FormulaNode node, EvaluationContext context)
    {
        object value = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.GetChildren()[0], context), Engine.GetSettings().GetDate1904());
        if (!(value is double))
        {
            return value;
        }
        double count = (double)value;

        if (count < 0d)
        {
            return ErrorValue.Num;
        }

        value = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.GetChildren()[1], context), Engine.GetSettings().GetDate1904());
        if (!(value is double))
        {
            return value;
        }
        double mean = (double)value;

        if (mean <= 0d)
        {
            return ErrorValue.Num;
        }

        value = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.GetChildren()[2], context), Engine.GetSettings().GetDate1904());
        if (!(value is double))
        {
            return value;
        }

        bool cumulative;
        // Any nonzero value, for example -1 or 0.5, means true; only exactly 0 gives false.
        if ((double)value != 0d)
        {
            cumulative = true;
        }
        else
        {
            cumulative = false;
        }

        // The cast truncates toward zero, so a count of 3.9 becomes 3.
        return DistributionFunctions.Calculate((int)count, mean, cumulative);
    }

    /// <summary>
    /// Reads four numbers; only the deviation is range-checked, and 0 is allowed.
    /// </summary>
    private object EvaluateFourNumberFunction(FormulaNode node, EvaluationContext context)
    {
        object value = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.GetChildren()[0], context), Engine.GetSettings().GetDate1904());
        if (!(value is double))
        {
            return value;
        }
        double x = (double)value;

        value = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.GetChildren()[1], context), Engine.GetSettings().GetDate1904());
        if (!(value is double))
        {
            return value;
        }
        double mean = (double)value;

        value = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.GetChildren()[2], context), Engine.GetSettings().GetDate1904());
        if (!(value is double))
        {
            return value;
        }
        double deviation = (double)value;

        if (deviation < 0d)
        {
            return ErrorValue.Num;
        }

        // The fourth argument is evaluated only after the deviation check has passed.
        value = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.GetChildren()[3], context), Engine.GetSettings().GetDate1904());
        if (!(value is double))
        {
            return value;
        }

        bool cumulative;
        if ((double)value != 0d)
        {
            cumulative = true;
        }
        else
        {
            cumulative = false;
        }

        return StatisticalFunctions.NormalProbability(x, mean, deviation, cumulative);
    }

    /// <summary>
    /// No range check is made here; only conversion errors are returned early.
    /// </summary>
    private object EvaluateSingleNumber(FormulaNode node, EvaluationContext context)
    {
        object value = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.GetChildren()[0], context), Engine.GetSettings().GetDate1904());
        if (!(value is double))
        {
            return value;
        }

        return StatisticalFunctions.StandardNormalCdf((double)value);
    }

    /// <summary>
    /// As with EvaluateSingleNumber, the converted value goes straight to the helper without a
    /// range check.
    /// </summary>
    private object EvaluateNumberUnary(FormulaNode node, EvaluationContext context)
    {
        object value = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.GetChildren()[0], context), Engine.GetSettings().GetDate1904());
        if (!(value is double))
        {
            return value;
        }

        return StatisticalFunctions.InverseNormalCdf((double)value);
    }

    /// <summary>
    /// Child 0 is the rate. Each later value is divided by (1+rate)^period, where period starts at
    /// 1 and counts only the values actually summed. For example, rate 0.1 with values 110 and 121
    /// gives 110/1.1 + 121/1.21 = 100 + 100 = 200.
    /// </summary>
    private object EvaluateDiscountedSum(FormulaNode node, EvaluationContext context)
    {
        double sum = 0d;
        object value = EvaluateOperand2((FormulaNode)node.GetChildren()[0], context);
        value = ValueConverter.ToNumber(value, Engine.GetSettings().GetDate1904());

        if (value is ErrorValue)
        {
            return value;
        }

        double rate = (double)value;
        // Rejects a rate of -1 and any rate below it; for example, -2 gives 1 + rate = -1, which
        // is below double.Epsilon.
        if (rate + 1d < double.Epsilon)
        {
            return ErrorValue.DivisionByZero;
        }

        int period = 1;
        for (int i = 1; i < node.GetChildren().Count; i++)
        {
            FormulaNode child = (FormulaNode)node.GetChildren()[i];
            value = EvaluateOperand2(child, context);

            // Skipped values do not advance period, so the next value keeps the current exponent.
            if (value == null)
            {
                continue;
            }

            if (value is ErrorValue)
            {
                return value;
            }

            double number;
            switch (Type.GetTypeCode(value.GetType()))
            {
                // An array is read as rows, each of which must itself be an Array. Inside rows,
                // only doubles and DateTime values are summed, nulls and other types are skipped,
                // and an error is returned at once. A non-array object matches nothing and is
                // ignored.
                case TypeCode.Object:
                    if (value is Array)
                    {
                        Array rows = (Array)value;
                        for (int n = 0; n < rows.Length; n++)
                        {
                            Array row = (Array)rows.GetValue(n);
                            for (int r = 0; r < row.Length; r++)
                            {
                                object item = row.GetValue(r);
                                if (item == null)
                                {
                                    continue;
                                }

                                if (item is ErrorValue)
                                {
                                    return item;
                                }

                                switch (Type.GetTypeCode(item.GetType()))
                                {
                                    case TypeCode.Double:
                                        number = (double)item;
                                        sum += number / Math.Pow(1d + rate, (double)period);
                                        period++;
                                        break;
                                    case TypeCode.DateTime:
                                        number = DateConverter.ToSerial((DateTime)item, Engine.GetSettings().GetDate1904());
                                        sum += number / Math.Pow(1d + rate, (double)period);
                                        period++;
                                        break;
                                }
                            }
                        }
                    }
                    break;

                // A boolean given directly counts as 1 or 0, unlike booleans inside arrays, which
                // are skipped.
                case TypeCode.Boolean:
                    number = (bool)value ? 1d : 0d;
                    sum += number / Math.Pow(1d + rate, (double)period);
                    period++;
                    break;

                case TypeCode.Double:
                    number = (double)value;
                    sum += number / Math.Pow(1d + rate, (double)period);
                    period++;
                    break;

                case TypeCode.DateTime:
                    // Dates are summed as serial numbers under the workbook's 1904-date setting.
                    number = DateConverter.ToSerial((DateTime)value, Engine.GetSettings().GetDate1904());
                    sum += number / Math.Pow(1d + rate, (double)period);
                    period++;
                    break;

                case TypeCode.String:
                    // A string must pass NameValidator.IsNumeric, and double.Parse then uses the
                    // current culture; a failure at either step yields Value. Type codes with no
                    // case here, such as Int32, are skipped without advancing period.
                    if (!NameValidator.IsNumeric((string)value))
                    {
                        return ErrorValue.Value;
                    }

                    try
                    {
                        number = double.Parse((string)value);
                        sum += number / Math.Pow(1d + rate, (double)period);
                        period++;
                    }
                    catch
                    {
                        return ErrorValue.Value;
                    }
                    break;
            }
        }

        return sum;
    }

    /// <summary>
    /// Each child's double is stored at its own position. Children that are null or of other
    /// non-string types, such as booleans, leave 0 in their slot, and a string yields Value. A
    /// sixth child that evaluates to a double would index past the five-element array and throw.
    /// </summary>
    private object EvaluateFiveNumbers(FormulaNode node, EvaluationContext context)
    {
        double[] values = new double[5];

        for (int i = 0; i < node.GetChildren().Count; i++)
        {
            FormulaNode child = (FormulaNode)node.GetChildren()[i];
            object value = EvaluateOperand2(child, context);

            if (value == null)
            {
                continue;
            }

            if (value is ErrorValue)
            {
                return value;
            }

            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == TypeCode.Double)
            {
                // Keeping position i means an omitted argument leaves 0 in place instead of
                // shifting later values left.
                values[i] = (double)value;
            }
            else if (typeCode == TypeCode.String)
            {
                return ErrorValue.Value;
            }
        }

        return FinancialFunctions.CalculateLoanBalance(values[0], values[1], values[2], values[3], values[4]);
    }

    /// <summary>
    /// Collects arguments exactly as EvaluateFiveNumbers does, then rejects one combination before
    /// calling the helper.
    /// </summary>
    private object EvaluateFiveNumbersChecked(FormulaNode node, EvaluationContext context)
    {
        double[] values = new double[5];

        for (int i = 0; i < node.GetChildren().Count; i++)
        {
            FormulaNode child = (FormulaNode)node.GetChildren()[i];
            object value = EvaluateOperand2(child, context);

            if (value == null)
            {
                continue;
            }

            if (value is ErrorValue)
            {
                return value;
            }

            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == TypeCode.Double)
            {
                values[i] = (double)value;
            }
            else if (typeCode == TypeCode.String)
            {
                return ErrorValue.Value;
            }
        }

        // If the first two values are both 0, including when both are omitted, the result is
        // DivisionByZero; a nonzero value in either passes.
        if (values[0] == 0d && values[1] == 0d)
        {
            return ErrorValue.DivisionByZero;
        }

        return FinancialFunctions.CalculateFutureValue(values[0], values[1], values[2], values[3], values[4]);
    }
}
