/*
 * Evaluates several formula function calls by first reducing each operand node with
 * EvaluateOperand2 and then handing the converted values to a helper in NumericFunctions,
 * NumericFunctions2, FunctionLibrary or FinancialFunctions, chosen by node.FunctionName where more
 * than one helper is possible. As soon as an operand or a conversion yields an ErrorValue, the
 * method returns that error and no helper is called. Numbers go through ValueConverter, and the
 * workbook's Date1904 flag is passed wherever values may be dates. Missing operands become 0 or a
 * default fixed for that function, and a function name that matches no branch yields null.
 */
using System.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Flattens every operand into one list of numbers, so ranges and single values both add
    /// entries; the four flags are passed unchanged to ValueConverter.CollectNumbers and decide
    /// which kinds of value are counted.
    /// </summary>
    private object EvaluateFunction(FormulaNode node, EvaluationContext context, bool convertText, bool convertLogical, bool convertEmpty, bool convertReferences)
    {
        ArrayList values = new ArrayList();
        object obj = (object) null;
        for (int index1 = 0; index1 < node.Operands.Count; ++index1)
        {
            obj = this.EvaluateOperand2((FormulaNode) node.Operands[index1], context);
            // CollectNumbers appends to values as a side effect; of its return value only an
            // ErrorValue matters and stops the loop, while any other non-null result is ignored.
            obj = ValueConverter.CollectNumbers(values, obj, context, convertText, convertLogical, convertEmpty, convertReferences, this.Engine.Workbook.Date1904, false);
            if (obj == null)
                continue;

            if (obj is ErrorValue)
                return obj;
        }
        double[] numbers = new double[values.Count];
        for (int index = 0; index < values.Count; ++index)
            numbers[index] = (double) values[index];
        // SERIES_9 with SERIES_10, and SERIES_11 with SERIES_12, share a helper below, so each
        // pair returns the same result for the same numbers.
        switch (node.FunctionName)
        {
            case "SERIES_0":
                return NumericFunctions2.SeriesFunction3(numbers);
            case "SERIES_1":
                return NumericFunctions2.SeriesFunction2(numbers);
            case "SERIES_2":
                return NumericFunctions2.SeriesFunction1(numbers);
            case "SERIES_3":
                return NumericFunctions2.SeriesFunction5(numbers);
            case "SERIES_4":
                // Each value is truncated toward zero before being passed on, so 2.9 becomes 2 and
                // -1.5 becomes -1.
                int[] integers = new int[numbers.Length];
                for (int index = 0; index < integers.Length; ++index)
                    integers[index] = (int) numbers[index];
                return (object) NumericFunctions.GeometricMean(integers);
            case "SERIES_5":
                return NumericFunctions2.SeriesFunction4(numbers);
            case "SERIES_6":
                return NumericFunctions2.SeriesFunction9(numbers);
            case "SERIES_7":
                return NumericFunctions2.SeriesFunction7(numbers);
            case "SERIES_8":
                return (object) NumericFunctions.SumOfSquares(numbers);
            case "SERIES_9":
            case "SERIES_10":
                return NumericFunctions2.SeriesFunction8(numbers);
            case "SERIES_11":
            case "SERIES_12":
                return NumericFunctions2.SeriesFunction6(numbers);
            default:
                return (object) null;
        }
    }
    
    /// <summary>
    /// Only the first maxCount operands are evaluated, so an error in a later operand never
    /// surfaces; null operands add no strings.
    /// </summary>
    private object CollectStringArguments(FormulaNode node, EvaluationContext context, int maxCount)
    {
        string[] strArray = (string[]) null;
        ArrayList arrayList = new ArrayList();
        for (int index = 0; index < maxCount && index < node.Operands.Count; ++index)
        {
            object operand = this.EvaluateOperand2((FormulaNode) node.Operands[index], context);
            if (operand != null)
            {
                ErrorValue error = operand as ErrorValue;
                if (error != null)
                    return (object) error;
                ValueConverter.CollectStrings(arrayList, operand);
            }
        }

        strArray = new string[arrayList.Count];
        for (int index = 0; index < strArray.Length; ++index)
            strArray[index] = (string) arrayList[index];
        string name = node.FunctionName;
        if (name == "COMBINE_VALUES")
            return (object) FunctionLibrary.CombineValues(strArray);
        if (name == "COMBINE_VALUES_ALTERNATE")
            return (object) FunctionLibrary.CombineValuesAlternate(strArray);
        return (object) null;
    }
    
    private object EvaluateSixArguments(FormulaNode node, EvaluationContext context)
    {
        // The first five operands are read unconditionally, and each one that evaluates to null
        // counts as 0.
        double[] adblArray = new double[5];
        for (int index = 0; index < 5; ++index)
        {
            object operand1 = this.EvaluateOperand2((FormulaNode) node.Operands[index], context);
            if (operand1 != null)
            {
                if (operand1 is ErrorValue)
                    return operand1;
                object number = ValueConverter.ToNumber(this.Engine, operand1, false);
                if (number is ErrorValue)
                    return number;
                adblArray[index] = (double) number;
            }
            else
                adblArray[index] = 0.0;
        }
        // Defaults used when the sixth or seventh operand is absent: 2.0 for the number and false
        // for the flag.
        double num = 2.0;
        bool flag = false;
        if (node.Operands.Count > 5)
        {
            // The result is unboxed straight to double once it is known not to be an ErrorValue.
            object operand1 = this.EvaluateOptionalNumber((FormulaNode) node.Operands[5], context);
            if (operand1 is ErrorValue)
                return operand1;
            num = (double) operand1;
        }
        if (node.Operands.Count > 6)
        {
            object operand1 = this.EvaluateOperand2((FormulaNode) node.Operands[6], context);
            // The seventh operand is converted to a boolean, with Date1904 passed along for the
            // conversion.
            operand1 = ValueConverter.ToBoolean(operand1, this.Engine.Workbook.Date1904);
            if (operand1 is ErrorValue)
                return operand1;
            flag = (bool) operand1;
        }
        return (object) FinancialFunctions.SolveYieldIteration(adblArray[0], adblArray[1], adblArray[2], adblArray[3], adblArray[4], num, flag);
    }
    
    private object EvaluateFourArguments(FormulaNode node, EvaluationContext context)
    {
        // The array holds one slot per operand, so a fifth value exists only when a fifth operand
        // was written.
        double[] adblArray = new double[node.Operands.Count];
        for (int index = 0; index < node.Operands.Count; ++index)
        {
            object operand1 = this.EvaluateOperand2((FormulaNode) node.Operands[index], context);
            if (operand1 != null)
            {
                if (operand1 is ErrorValue)
                    return operand1;
                object number = ValueConverter.ToNumber(this.Engine, operand1, false);
                if (number is ErrorValue)
                    return number;
                adblArray[index] = (double) number;
            }
            else
            {
                adblArray[index] = 0.0;
                // When the fifth operand evaluates to null, slot 1 is overwritten with 12 and slot
                // 4 stays 0, and that 0 is what reaches CalculatePeriodicPayment as num.
                if (index == 4)
                    adblArray[1] = 12.0;
            }
        }
        double num;
        // With exactly four operands num is 12; with five it is whatever the fifth slot holds.
        if (adblArray.Length <= 4)
            num = 12.0;
        else
            num = adblArray[4];
        return (object) FinancialFunctions.CalculatePeriodicPayment(adblArray[0], adblArray[1], adblArray[2], adblArray[3], num);
    }
    
    private object EvaluateTextArguments(FormulaNode node, EvaluationContext context)
    {
        // Two numbers and an optional text; sValue stays null when the third operand is absent or
        // evaluates to null.
        double[] adblArray = new double[2];
        string sValue = (string) null;
        for (int index = 0; index < 2; ++index)
        {
            object operand1 = this.EvaluateOperand2((FormulaNode) node.Operands[index], context);
            if (operand1 != null)
            {
                if (operand1 is ErrorValue)
                    return operand1;
                object number = ValueConverter.ToNumber(this.Engine, operand1, false);
                if (number is ErrorValue)
                    return number;
                adblArray[index] = (double) number;
            }
            else
                adblArray[index] = 0.0;
        }
        if (node.Operands.Count > 2)
        {
            object operand2 = this.EvaluateOperand2((FormulaNode) node.Operands[2], context);
            if (operand2 != null)
            {
                if (operand2 is ErrorValue)
                    return operand2;
                // Any non-error value becomes text through ToString, so a boxed 5.0 arrives as
                // "5".
                sValue = operand2.ToString();
            }
        }
        return (object) FunctionLibrary.ComposeValue(adblArray[0], adblArray[1], sValue);
    }
    
    private object EvaluateFirstArgument(FormulaNode node, EvaluationContext context)
    {
        // Only a string operand is returned as is; null and any other non-error value, such as a
        // number, give an empty string.
        object operand = this.EvaluateOperand2((FormulaNode) node.Operands[0], context);
        if (operand == null)
            return "";
        if (operand is ErrorValue)
            return operand;
        if (operand is string)
            return operand;
        return "";
    }
    
    private object EvaluateThreeArguments(FormulaNode node, EvaluationContext context)
    {
        double num1 = 0.0;
        string sExpression1 = (string) null;
        // Only the first operand is converted to a number; the second and third are taken as text
        // through ToString.
        object obj1 = this.EvaluateOperand2((FormulaNode) node.Operands[0], context);
        obj1 = ValueConverter.ToNumber(this.Engine, obj1, false);
        if (obj1 is ErrorValue)
            return obj1;
        num1 = (double) obj1;
        obj1 = this.EvaluateOperand2((FormulaNode) node.Operands[1], context);
        if (obj1 is ErrorValue)
            return obj1;
        sExpression1 = obj1.ToString();
        obj1 = this.EvaluateOperand2((FormulaNode) node.Operands[2], context);
        if (obj1 is ErrorValue)
            return obj1;
        string sExpression2 = obj1.ToString();
        return (object) FunctionLibrary.ConvertValue(num1, sExpression1, sExpression2);
    }
    
    private object EvaluateVariadicArguments(FormulaNode node, EvaluationContext context)
    {
        // One slot per operand; an empty operand gives 0 unless a default applies below.
        double[] adblArray = new double[node.Operands.Count];
        for (int index = 0; index < node.Operands.Count; ++index)
        {
            object operand = this.EvaluateOperand2((FormulaNode) node.Operands[index], context);
            if (operand != null)
            {
                if (operand is ErrorValue)
                    return operand;
                object number = ValueConverter.ToNumber(this.Engine, operand, false);
                if (number is ErrorValue)
                    return number;
                adblArray[index] = (double) number;
            }
            else
            {
                adblArray[index] = 0.0;
                string sValue = node.FunctionName;
                if (sValue != null)
                {
                    // For MONTH an empty fifth operand becomes 1000, and for BACKPRESS an empty
                    // fourth operand does.
                    if (sValue == "MONTH")
                    {
                        if (index == 4)
                            adblArray[index] = 1000.0;
                    }
                    else if (sValue == "BACKPRESS")
                    {
                        if (index == 3)
                            adblArray[index] = 1000.0;
                    }
                }
            }
        }
        string str;
        if ((str = node.FunctionName) != null)
        {
            // The first three values are date serial numbers converted with the workbook's date
            // system; the sixth is truncated to int, and the seventh is optional with 0 as its
            // default.
            if (str == "MONTH")
                return (object) FinancialFunctions.CalculateCouponBondValue(DateConverter.ToDateTime(adblArray[0], this.Engine.Workbook.Date1904), DateConverter.ToDateTime(adblArray[1], this.Engine.Workbook.Date1904), DateConverter.ToDateTime(adblArray[2], this.Engine.Workbook.Date1904), adblArray[3], adblArray[4], (int) adblArray[5], adblArray.Length > 6 ? (int) adblArray[6] : 0);
            // The fourth value falls back to 1000 both when the operand is missing and, through
            // the loop, when it is empty; the fifth falls back to 0.
            if (str == "BACKPRESS")
                return (object) FinancialFunctions.CalculateDiscountRate(DateConverter.ToDateTime(adblArray[0], this.Engine.Workbook.Date1904), DateConverter.ToDateTime(adblArray[1], this.Engine.Workbook.Date1904), adblArray[2], adblArray.Length > 3 ? adblArray[3] : 1000.0, adblArray.Length > 4 ? (int) adblArray[4] : 0);
        }
        // Reached for any other function name, so the caller gets null.
        return (object) null;
    }
}
