internal partial class FormulaEvaluator2 {
    /// <summary>
    /// Takes exactly two arguments, a number and a significance, and returns the number rounded
    /// toward zero to a whole multiple of the significance. The checks run in a fixed order, so a
    /// null or zero number returns early without the significance argument ever being evaluated.
    /// </summary>
    private object EvaluateMixedArgsFunction(FormulaNode node, CellValue8 cell) {
        if (node.rat().Count != 2) {
            // The message joins a fragment from RecordTableEnumerator.b, the value from the
            // sheet's agpp().lns(), a second fragment, and the address of the cell that holds the
            // formula. Every evaluator below builds its argument-count error the same way, each
            // with its own integer passed to b.
            throw new RecordException(ErrorCode.WrongArgumentCount, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), cell.Sheet().agpp().lns(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), cell.ToAddress()));
        }
        else {
            FormulaNode numberNode = (FormulaNode)node.rat()[0];
            object number = this.aaqy(numberNode, cell);
            // A null result for the number yields 0 rather than an error, while a null
            // significance further down yields ErrorValue.Null.
            if (number == null) {
                return 0d;
            }
            // The result of amix is either an ErrorValue, which is passed back unchanged, or is
            // treated as a double by the casts that follow.
            number = ValueConverter.amix(number, this.Context.afnp().zqe());
            if (number is ErrorValue) {
                return number;
            }
            // A zero number is returned as it is before the significance is looked at, so a zero
            // number with a zero significance gives 0, not the zero-significance error.
            if ((double)number == 0d) {
                return number;
            }
            FormulaNode significanceNode = (FormulaNode)node.rat()[1];
            object significance = this.aaqy(significanceNode, cell);
            if (significance == null) {
                return ErrorValue.Null;
            }
            significance = ValueConverter.amix(significance, this.Context.afnp().zqe());
            if (significance is ErrorValue) {
                return significance;
            }
            double numberValue = (double)number;
            double significanceValue = (double)significance;
            // A zero significance is caught here before the division, so the division below never
            // has a zero divisor.
            if (significanceValue == 0d) {
                return ErrorValue.Null;
            }
            else if (numberValue * significanceValue < 0d) {
                return ErrorValue.Num;
            }
            else {
                // The int cast truncates the quotient toward zero. For example, 7.5 and 2 give
                // 3.75, then 3, then 6. Likewise -7.5 and -2 give 3.75, then 3, then -6.
                return (int)(numberValue / significanceValue) * significanceValue;
            }
        }
    }
    /// <summary>
    /// Accepts two to five arguments and evaluates them strictly left to right. The first one that
    /// does not come out of amix as a double is returned as the result, and any arguments after it
    /// are not evaluated. The five doubles are then handed to StatisticsFunctions.kcm.
    /// </summary>
    private object EvaluateFiveArgFunction(FormulaNode node, CellValue8 cell) {
        int count = node.rat().Count;
        if (node.rat() == null || count < 2 || count > 5) {
            throw new RecordException(ErrorCode.WrongArgumentCount, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), cell.Sheet().agpp().lns(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), cell.ToAddress()));
        }
        object first = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[0], cell), this.Context.afnp().zqe());
        if (!(first is double)) {
            return first;
        }
        double firstValue = (double)first;
        object second = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[1], cell), this.Context.afnp().zqe());
        if (!(second is double)) {
            return second;
        }
        double secondValue = (double)second;
        object third = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[2], cell), this.Context.afnp().zqe());
        if (!(third is double)) {
            return third;
        }
        double thirdValue = (double)third;
        // When the fourth argument is omitted, kcm receives 0 in its place.
        double fourthValue = 0d;
        if (count > 3) {
            object fourth = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[3], cell), this.Context.afnp().zqe());
            if (!(fourth is double)) {
                return fourth;
            }
            fourthValue = (double)fourth;
        }
        double flag = 0d;
        if (count > 4) {
            object fifth = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[4], cell), this.Context.afnp().zqe());
            if (!(fifth is double)) {
                return fifth;
            }
            flag = (double)fifth;
            // The fifth argument is reduced to a strict 0 or 1 flag. For example, 0.5 and -3 both
            // become 1, and only an exact 0 stays 0. When it is omitted, the flag stays 0.
            if (flag != 0d) {
                flag = 1d;
            }
        }
        return StatisticsFunctions.kcm(firstValue, secondValue, thirdValue, fourthValue, flag);
    }
    /// <summary>
    /// Accepts three or four arguments, each converted through amix and required to be a double.
    /// The first non-double is returned as the result. The fourth argument only sets a boolean for
    /// EvaluateWithNaNCheck.
    /// </summary>
    private object EvaluateFourArgFunction(FormulaNode node, CellValue8 cell) {
        int count = node.rat().Count;
        if (node.rat() == null || count < 3 || count > 4) {
            throw new RecordException(ErrorCode.WrongArgumentCount, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), cell.Sheet().agpp().lns(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), cell.ToAddress()));
        }
        object first = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[0], cell), this.Context.afnp().zqe());
        if (!(first is double)) {
            return first;
        }
        double firstValue = (double)first;
        object second = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[1], cell), this.Context.afnp().zqe());
        if (!(second is double)) {
            return second;
        }
        double secondValue = (double)second;
        object third = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[2], cell), this.Context.afnp().zqe());
        if (!(third is double)) {
            return third;
        }
        double thirdValue = (double)third;
        bool flag = false;
        if (count > 3) {
            object fourth = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[3], cell), this.Context.afnp().zqe());
            if (!(fourth is double)) {
                return fourth;
            }
            // Any nonzero fourth value, such as 2 or -0.1, gives true. When the argument is
            // absent, the flag stays false.
            flag = (double)fourth != 0d;
        }
        return StatisticalFunctions.EvaluateWithNaNCheck(firstValue, secondValue, thirdValue, flag);
    }
    /// <summary>
    /// Requires exactly three arguments. Each must come out of amix as a double, and the first that
    /// does not is returned in place of the result. The three doubles go straight to
    /// EvaluateThreeDoubles.
    /// </summary>
    private object EvaluateThreeArgFunction(FormulaNode node, CellValue8 cell) {
        if (node.rat() == null || node.rat().Count != 3) {
            throw new RecordException(ErrorCode.WrongArgumentCount, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), cell.Sheet().agpp().lns(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), cell.ToAddress()));
        }
        object first = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[0], cell), this.Context.afnp().zqe());
        if (!(first is double)) {
            return first;
        }
        double firstValue = (double)first;
        object second = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[1], cell), this.Context.afnp().zqe());
        if (!(second is double)) {
            return second;
        }
        double secondValue = (double)second;
        object third = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[2], cell), this.Context.afnp().zqe());
        if (!(third is double)) {
            return third;
        }
        double thirdValue = (double)third;
        return StatisticalFunctions.EvaluateThreeDoubles(firstValue, secondValue, thirdValue);
    }
    /// <summary>
    /// Requires exactly four arguments, collected in a loop into an array of doubles. A null
    /// argument list and a wrong count throw the same error.
    /// </summary>
    private object EvaluateArrayFourArgFunction(FormulaNode node, CellValue8 cell) {
        if (node.rat() != null) {
            int count = node.rat().Count;
            if (count == 4) {
                double[] values = new double[count];
                for (int i = 0; i < count; i++) {
                    object value = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[i], cell), this.Context.afnp().zqe());
                    // The loop stops at the first non-double and returns that value, so arguments
                    // after it are never evaluated.
                    if (!(value is double)) {
                        return value;
                    }
                    values[i] = (double)value;
                }
                // The first two values are truncated to int by the casts: 2.9 becomes 2 and -2.9
                // becomes -2. The fourth becomes true for any nonzero value.
                return StatisticalFunctions.CalculateWithIntArgs((int)values[0], (int)values[1], values[2], values[3] != 0d);
            }
            else {
                throw new RecordException(ErrorCode.WrongArgumentCount, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), cell.Sheet().agpp().lns(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), cell.ToAddress()));
            }
        }
        else {
            throw new RecordException(ErrorCode.WrongArgumentCount, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), cell.Sheet().agpp().lns(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), cell.ToAddress()));
        }
    }
    /// <summary>
    /// Requires exactly three arguments, read in a loop in the same way as the four-argument array
    /// case. The third value is only turned into a boolean.
    /// </summary>
    private object EvaluateArrayThreeArgFunction(FormulaNode node, CellValue8 cell) {
        if (node.rat() != null) {
            int count = node.rat().Count;
            if (count == 3) {
                double[] values = new double[count];
                for (int i = 0; i < count; i++) {
                    object value = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[i], cell), this.Context.afnp().zqe());
                    if (!(value is double)) {
                        return value;
                    }
                    values[i] = (double)value;
                }
                // Only an exact 0 in the third argument gives false. A value such as 0.001 gives
                // true.
                return StatisticalFunctions.CalculateWithTwoDoubles(values[0], values[1], values[2] != 0d);
            }
            else {
                throw new RecordException(ErrorCode.WrongArgumentCount, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.Sheet().agpp().lns(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.ToAddress()));
            }
        }
        else {
            throw new RecordException(ErrorCode.WrongArgumentCount, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.Sheet().agpp().lns(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.ToAddress()));
        }
    }
    /// <summary>
    /// Accepts three to five arguments, evaluated left to right, with the first non-double result
    /// returned as it is. A missing fourth argument defaults to 0.
    /// </summary>
    private object EvaluateArrayFiveArgFunction(FormulaNode node, CellValue8 cell) {
        int count = node.rat().Count;
        if (node.rat() == null || count < 3 || count > 5) {
            throw new RecordException(ErrorCode.WrongArgumentCount, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), cell.Sheet().agpp().lns(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), cell.ToAddress()));
        }
        object first = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[0], cell), this.Context.afnp().zqe());
        if (!(first is double)) {
            return first;
        }
        double firstValue = (double)first;
        object second = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[1], cell), this.Context.afnp().zqe());
        if (!(second is double)) {
            return second;
        }
        double secondValue = (double)second;
        object third = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[2], cell), this.Context.afnp().zqe());
        if (!(third is double)) {
            return third;
        }
        double thirdValue = (double)third;
        double fourthValue = 0d;
        if (count > 3) {
            object fourth = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[3], cell), this.Context.afnp().zqe());
            if (!(fourth is double)) {
                return fourth;
            }
            fourthValue = (double)fourth;
        }
        // Unlike the flag in EvaluateFiveArgFunction, the fifth value defaults to 1 and is passed
        // through without being reduced to 0 or 1, so a value such as 3 reaches
        // EvaluateBoundedValue unchanged.
        double fifthValue = 1d;
        if (count > 4) {
            object fifth = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[4], cell), this.Context.afnp().zqe());
            if (!(fifth is double)) {
                return fifth;
            }
            fifthValue = (double)fifth;
        }
        return StatisticalFunctions.EvaluateBoundedValue(firstValue, secondValue, thirdValue, fourthValue, fifthValue);
    }
    /// <summary>
    /// Follows the same argument rules as EvaluateArrayFiveArgFunction: three to five arguments, a
    /// missing fourth defaulting to 0 and a missing fifth defaulting to 1. The result comes from
    /// EvaluateFiveDoubles instead.
    /// </summary>
    private object EvaluateFiveArgRangeFunction(FormulaNode node, CellValue8 cell) {
        int count = node.rat().Count;
        if (node.rat() == null || count < 3 || count > 5) {
            throw new RecordException(ErrorCode.WrongArgumentCount, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.Sheet().agpp().lns(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.ToAddress()));
        }
        object first = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[0], cell), this.Context.afnp().zqe());
        if (!(first is double)) {
            return first;
        }
        double firstValue = (double)first;
        object second = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[1], cell), this.Context.afnp().zqe());
        if (!(second is double)) {
            return second;
        }
        double secondValue = (double)second;
        object third = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[2], cell), this.Context.afnp().zqe());
        if (!(third is double)) {
            return third;
        }
        double thirdValue = (double)third;
        double fourthValue = 0d;
        if (count > 3) {
            object fourth = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[3], cell), this.Context.afnp().zqe());
            if (!(fourth is double)) {
                return fourth;
            }
            fourthValue = (double)fourth;
        }
        double fifthValue = 1d;
        if (count > 4) {
            object fifth = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[4], cell), this.Context.afnp().zqe());
            if (!(fifth is double)) {
                return fifth;
            }
            fifthValue = (double)fifth;
        }
        return StatisticalFunctions.EvaluateFiveDoubles(firstValue, secondValue, thirdValue, fourthValue, fifthValue);
    }
    /// <summary>
    /// Requires exactly three arguments, each converted through amix and required to be a double,
    /// with the first non-double returned as the result.
    /// </summary>
    private object EvaluateThreeArgRangeFunction(FormulaNode node, CellValue8 cell) {
        int count = node.rat().Count;
        if (node.rat() == null || count != 3) {
            throw new RecordException(ErrorCode.WrongArgumentCount, string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.Sheet().agpp().lns(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), cell.ToAddress()));
        }
        object first = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[0], cell), this.Context.afnp().zqe());
        if (!(first is double)) {
            return first;
        }
        double firstValue = (double)first;
        object second = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[1], cell), this.Context.afnp().zqe());
        if (!(second is double)) {
            return second;
        }
        double secondValue = (double)second;
        object third = ValueConverter.amix(this.aaqy((FormulaNode)node.rat()[2], cell), this.Context.afnp().zqe());
        if (!(third is double)) {
            return third;
        }
        double thirdValue = (double)third;
        // The third value is truncated toward zero by the int cast before the call. For example,
        // 4.7 becomes 4 and -4.7 becomes -4.
        return StatisticalFunctions.EvaluateDoubleAndInt(firstValue, secondValue, (int)thirdValue);
    }
}
