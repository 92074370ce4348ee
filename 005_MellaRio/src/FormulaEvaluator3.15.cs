internal partial class FormulaEvaluator3
{
    /// <summary>
    /// Computes a truncating multiple for two numeric arguments: the quotient of number by
    /// significance is cut toward zero and multiplied back by significance. For example, 7 and 2
    /// give 3.5, then 3, then 6; -7 and -2 give 3.5, then 3, then -6. An error from either argument
    /// is returned as the result. A wrong argument count throws a FormulaException rather than
    /// returning an error value.
    /// </summary>
    private object EvaluateMod(RecordNode node, Cell4 cell)
    {
        // The exception message joins two strings from RecordTableEnumerator.b with the value from
        // cell.uay().agqk().loo() and the cell's formatted position, so the failure names the cell
        // being evaluated. The other methods here build their count errors the same way.
        if (node.Children.Count != 2)
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + cell.FormatPosition());
        }
        RecordNode numberNode = (RecordNode)node.Children[0];
        object number = EvaluateOperand(numberNode, cell);
        // A null first operand yields 0 right away, and the significance operand is never
        // evaluated in that case.
        if (number == null)
        {
            return 0d;
        }
        // Each operand goes through ValueConverter.amjs with the application setting before any
        // type test. After the error check below, the result is cast straight to double.
        number = ValueConverter.amjs(number, ApplicationContext.afok().zqz());
        if (number is ErrorValue)
        {
            return number;
        }
        // A zero number is returned before the significance is evaluated, so an error or a zero in
        // the second argument cannot surface here.
        if ((double)number == 0d)
        {
            return number;
        }
        RecordNode significanceNode = (RecordNode)node.Children[1];
        object significance = EvaluateOperand(significanceNode, cell);
        // A null significance is reported as division by zero, the same result as an explicit zero
        // below.
        if (significance == null)
        {
            return ErrorValue.DivisionByZero;
        }
        significance = ValueConverter.amjs(significance, ApplicationContext.afok().zqz());
        if (significance is ErrorValue)
        {
            return significance;
        }
        double numberValue = (double)number;
        double significanceValue = (double)significance;
        if (significanceValue == 0d)
        {
            return ErrorValue.DivisionByZero;
        }
        // Arguments of opposite sign give a Num error. For example, -7 and 2 have a product of
        // -14, which is below zero. A zero product cannot reach this test, because both zero cases
        // have already returned.
        if (numberValue * significanceValue < 0d)
        {
            return ErrorValue.Num;
        }
        // The cast to int truncates toward zero instead of flooring. So 5.9 over 1 gives 5, and
        // -5.9 over -1 also gives 5 before it is multiplied back by -1.
        return (int)(numberValue / significanceValue) * significanceValue;
    }

    /// <summary>
    /// Takes three to five numeric arguments and evaluates them strictly left to right. The first
    /// converted value that is not a double is returned as is, and later arguments are not
    /// evaluated. The fourth argument defaults to 0 and the fifth, a type value, defaults to 0. The
    /// five numbers are then passed to FinancialFunctions.ComputeAnnuityFactor.
    /// </summary>
    private object EvaluateFiveArgumentFunction(RecordNode node, Cell4 cell)
    {
        int count = node.Children.Count;
        if (node.Children == null || count < 3 || count > 5)
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + cell.FormatPosition());
        }
        object first = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.afok().zqz());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double)first;
        object second = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[1], cell), ApplicationContext.afok().zqz());
        if (!(second is double))
        {
            return second;
        }
        double secondValue = (double)second;
        double thirdValue = 0d;
        object third = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[2], cell), ApplicationContext.afok().zqz());
        if (!(third is double))
        {
            return third;
        }
        thirdValue = (double)third;
        double fourthValue = 0d;
        if (count > 3)
        {
            object fourth = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[3], cell), ApplicationContext.afok().zqz());
            if (!(fourth is double))
            {
                return fourth;
            }
            fourthValue = (double)fourth;
        }
        double typeValue = 0d;
        if (count > 4)
        {
            object fifth = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[4], cell), ApplicationContext.afok().zqz());
            if (!(fifth is double))
            {
                return fifth;
            }
            typeValue = (double)fifth;
            // The type argument is reduced to 0 or 1, so any non-zero value counts as 1. For
            // example, 2 or -0.5 both become 1. This differs from the two later five-argument
            // methods, which pass their fifth value through unchanged.
            if (typeValue != 0d)
            {
                typeValue = 1d;
            }
        }
        return FinancialFunctions.ComputeAnnuityFactor(firstValue, secondValue, thirdValue, fourthValue, typeValue);
    }

    /// <summary>
    /// Takes three or four arguments. Each one must convert to a double, or that value is returned
    /// at once. An optional fourth argument becomes a boolean, and all of them are then handed to
    /// StatisticalFunctions.EvaluateUntilNaN.
    /// </summary>
    private object EvaluateFourArgumentFunction(RecordNode node, Cell4 cell)
    {
        int count = node.Children.Count;
        if (node.Children == null || count < 3 || count > 4)
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + cell.FormatPosition());
        }
        object first = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.afok().zqz());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double)first;
        object second = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[1], cell), ApplicationContext.afok().zqz());
        if (!(second is double))
        {
            return second;
        }
        double secondValue = (double)second;
        double thirdValue = 0d;
        object third = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[2], cell), ApplicationContext.afok().zqz());
        if (!(third is double))
        {
            return third;
        }
        thirdValue = (double)third;
        bool flag = false;
        if (count > 3)
        {
            object fourth = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[3], cell), ApplicationContext.afok().zqz());
            if (!(fourth is double))
            {
                return fourth;
            }
            // The flag is true for any non-zero fourth value, and false when that value is 0 or
            // omitted.
            flag = !((double)fourth == 0d);
        }
        return StatisticalFunctions.EvaluateUntilNaN(firstValue, secondValue, thirdValue, flag);
    }

    /// <summary>
    /// Requires exactly three arguments, which are evaluated in order. The first non-double result
    /// is returned as is. Otherwise the three doubles go to
    /// StatisticalFunctions.EvaluateTripleArguments.
    /// </summary>
    private object EvaluateThreeArgumentFunction(RecordNode node, Cell4 cell)
    {
        if (node.Children == null || node.Children.Count != 3)
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + cell.FormatPosition());
        }
        object first = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.afok().zqz());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double)first;
        object second = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[1], cell), ApplicationContext.afok().zqz());
        if (!(second is double))
        {
            return second;
        }
        double secondValue = (double)second;
        double thirdValue = 0d;
        object third = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[2], cell), ApplicationContext.afok().zqz());
        if (!(third is double))
        {
            return third;
        }
        thirdValue = (double)third;
        return StatisticalFunctions.EvaluateTripleArguments(firstValue, secondValue, thirdValue);
    }

    /// <summary>
    /// Requires exactly four arguments. A null child list and a wrong count both throw the same
    /// FormulaException. The converted values are collected into an array in argument order, and
    /// the loop stops at the first non-double value and returns it.
    /// </summary>
    private object EvaluateArrayFourArguments(RecordNode node, Cell4 cell)
    {
        if (node.Children == null)
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + cell.FormatPosition());
        }
        int count = node.Children.Count;
        if (count != 4)
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15) + cell.FormatPosition());
        }
        double[] values = new double[count];
        for (int index = 0; index < count; index++)
        {
            object value = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[index], cell), ApplicationContext.afok().zqz());
            if (!(value is double))
            {
                return value;
            }
            values[index] = (double)value;
        }
        // The first two values are truncated to int by the cast, so 3.9 becomes 3 and -3.9 becomes
        // -3. The last value becomes a flag that is true when it is non-zero.
        return StatisticalFunctions.EvaluateIntWithFlag((int)values[0], (int)values[1], values[2], !(values[3] == 0d));
    }

    /// <summary>
    /// Same pattern as the four-argument array method, but with exactly three arguments. The third
    /// argument is turned into a non-zero flag before the values are passed to
    /// StatisticalFunctions.EvaluatePairWithFlag.
    /// </summary>
    private object EvaluateArrayThreeArguments(RecordNode node, Cell4 cell)
    {
        if (node.Children == null)
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + cell.FormatPosition());
        }
        int count = node.Children.Count;
        if (count != 3)
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + cell.FormatPosition());
        }
        double[] values = new double[count];
        for (int index = 0; index < count; index++)
        {
            object value = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[index], cell), ApplicationContext.afok().zqz());
            if (!(value is double))
            {
                return value;
            }
            values[index] = (double)value;
        }
        return StatisticalFunctions.EvaluatePairWithFlag(values[0], values[1], !(values[2] == 0d));
    }

    /// <summary>
    /// Accepts three to five arguments, stopping at the first one that does not convert to a
    /// double. An omitted fourth argument is 0 and an omitted fifth is 1. The fifth value is passed
    /// on as given, with no reduction to 0 or 1.
    /// </summary>
    private object EvaluateFiveArgumentFunctionWithRef(RecordNode node, Cell4 cell)
    {
        int count = node.Children.Count;
        if (node.Children == null || count < 3 || count > 5)
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + cell.FormatPosition());
        }
        object first = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.afok().zqz());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double)first;
        object second = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[1], cell), ApplicationContext.afok().zqz());
        if (!(second is double))
        {
            return second;
        }
        double secondValue = (double)second;
        double thirdValue = 0d;
        object third = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[2], cell), ApplicationContext.afok().zqz());
        if (!(third is double))
        {
            return third;
        }
        thirdValue = (double)third;
        double fourthValue = 0d;
        if (count > 3)
        {
            object fourth = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[3], cell), ApplicationContext.afok().zqz());
            if (!(fourth is double))
            {
                return fourth;
            }
            fourthValue = (double)fourth;
        }
        // The default of 1 applies only when there are fewer than five arguments. An explicit 0 in
        // the fifth position is kept as 0.
        double fifthValue = 1d;
        if (count > 4)
        {
            object fifth = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[4], cell), ApplicationContext.afok().zqz());
            if (!(fifth is double))
            {
                return fifth;
            }
            fifthValue = (double)fifth;
        }
        // Any range checks on these five values happen inside
        // StatisticalFunctions.ValidateRangeAndEvaluate, not here.
        return StatisticalFunctions.ValidateRangeAndEvaluate(firstValue, secondValue, thirdValue, fourthValue, fifthValue);
    }

    /// <summary>
    /// Argument handling matches EvaluateFiveArgumentFunctionWithRef exactly, with defaults of 0
    /// for the fourth and 1 for the fifth. Only the target function differs,
    /// StatisticalFunctions.EvaluateFiveArguments.
    /// </summary>
    private object EvaluateFiveArgumentFunctionAlt(RecordNode node, Cell4 cell)
    {
        int count = node.Children.Count;
        if (node.Children == null || count < 3 || count > 5)
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11) + cell.FormatPosition());
        }
        object first = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.afok().zqz());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double)first;
        object second = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[1], cell), ApplicationContext.afok().zqz());
        if (!(second is double))
        {
            return second;
        }
        double secondValue = (double)second;
        double thirdValue = 0d;
        object third = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[2], cell), ApplicationContext.afok().zqz());
        if (!(third is double))
        {
            return third;
        }
        thirdValue = (double)third;
        double fourthValue = 0d;
        if (count > 3)
        {
            object fourth = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[3], cell), ApplicationContext.afok().zqz());
            if (!(fourth is double))
            {
                return fourth;
            }
            fourthValue = (double)fourth;
        }
        double fifthValue = 1d;
        if (count > 4)
        {
            object fifth = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[4], cell), ApplicationContext.afok().zqz());
            if (!(fifth is double))
            {
                return fifth;
            }
            fifthValue = (double)fifth;
        }
        return StatisticalFunctions.EvaluateFiveArguments(firstValue, secondValue, thirdValue, fourthValue, fifthValue);
    }

    /// <summary>
    /// Requires exactly three arguments and evaluates them left to right. The first non-double
    /// value is returned without evaluating the rest.
    /// </summary>
    private object EvaluateThreeArgumentIntFunction(RecordNode node, Cell4 cell)
    {
        int count = node.Children.Count;
        if (node.Children == null || count != 3)
        {
            throw new FormulaException(ErrorCode3.WrongArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + cell.uay().agqk().loo() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + cell.FormatPosition());
        }
        object first = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[0], cell), ApplicationContext.afok().zqz());
        if (!(first is double))
        {
            return first;
        }
        double firstValue = (double)first;
        double secondValue = 0d;
        object second = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[1], cell), ApplicationContext.afok().zqz());
        if (!(second is double))
        {
            return second;
        }
        secondValue = (double)second;
        double thirdValue = 0d;
        object third = ValueConverter.amjs(EvaluateOperand((RecordNode)node.Children[2], cell), ApplicationContext.afok().zqz());
        if (!(third is double))
        {
            return third;
        }
        thirdValue = (double)third;
        // Only the third value is truncated to int, so 4.7 becomes 4 and -4.7 becomes -4. The
        // first two values stay as doubles.
        return StatisticalFunctions.EvaluateWithCount(firstValue, secondValue, (int)thirdValue);
    }
}
