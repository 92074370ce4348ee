internal partial class FormulaEvaluator2 {
    /// <summary>
    /// Takes exactly two arguments and rounds the first up to a multiple of the second. A null from
    /// aaqy for either argument gives 0 before any conversion. Each non-null value goes through
    /// ValueConverter.amix, and an ErrorValue result is returned as it is. Example: 5 and 2 give
    /// Ceiling(2.5) = 3, so the result is 6; -5 and -2 give Ceiling(2.5) = 3, so the result is -6.
    /// </summary>
    private object EvaluateCeilingQuotient(FormulaNode node, CellValue8 cell) {
        // Any other argument count is a structural error, so it is thrown rather than returned as
        // a cell error value.
        if (node.rat().Count != 2) {
            throw new RecordException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + cell.ToAddress());
        }
        object number = aaqy((FormulaNode)node.rat()[0], cell);
        if (number == null) {
            return 0d;
        }
        number = ValueConverter.amix(number, Context.afnp().zqe());
        if (number is ErrorValue) {
            return number;
        }
        // The cast assumes that amix yields a double whenever it does not yield an ErrorValue.
        double value = (double)number;
        object significance = aaqy((FormulaNode)node.rat()[1], cell);
        if (significance == null) {
            return 0d;
        }
        significance = ValueConverter.amix(significance, Context.afnp().zqe());
        if (significance is ErrorValue) {
            return significance;
        }
        double step = (double)significance;
        // A zero value is checked before a zero step, so 0 with a step of 0 also returns 0 and no
        // division is done.
        if (value == 0d) {
            return 0d;
        }
        if (step == 0d) {
            return 0d;
        }
        // The quotient's sign decides the case below. With value -5 and step 2, Ceiling(-2.5) is
        // -2, which is negative, so the result is #NUM rather than -4.
        double multiple = System.Math.Ceiling(value / step);
        if (multiple < 0d) {
            return ErrorValue.Num;
        }
        return multiple * step;
    }
    /// <summary>
    /// Returns true only if every counted argument is truthy, and false as soon as one is false or
    /// zero. It accepts 1 to 30 arguments and returns #VALUE if none of them was counted. Example:
    /// TRUE and 0 set counted to 2 and give false; an argument list that contributes nothing
    /// countable gives #VALUE.
    /// </summary>
    private object EvaluateAggregate2(FormulaNode node, CellValue8 cell) {
        if (node.rat().Count == 0 || node.rat().Count > 30) {
            throw new RecordException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + cell.ToAddress());
        }
        // Counts the arguments that took part in the test. An argument that is skipped, such as an
        // accepted string or an array with no boolean or numeric item, leaves it unchanged.
        int counted = 0;
        bool result = true;
        for (int index = 0; index < node.rat().Count; index++) {
            FormulaNode argument = (FormulaNode)node.rat()[index];
            object value = aaqy(argument, cell);
            if (value == null) {
                // A null value whose node token is 22 counts as a false argument. Any other null
                // is skipped.
                if (argument.rav()[0] == 22) {
                    result = false;
                    counted++;
                }
                continue;
            }
            // Errors are checked before the short-circuit below, so an error in a later argument
            // still wins over an earlier false.
            if (value is ErrorValue) {
                return value;
            }
            // Once the result is false, each later non-null, non-error argument is only counted,
            // with no type check. A string met at that point therefore does not cause #VALUE.
            if (!result) {
                counted++;
                continue;
            }
            System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
            if (typeCode == System.TypeCode.Boolean) {
                if (!(bool)value) {
                    result = false;
                }
                counted++;
                continue;
            }
            if (typeCode == System.TypeCode.Int32) {
                if ((int)value == 0) {
                    result = false;
                }
                counted++;
                continue;
            }
            switch (typeCode) {
                case System.TypeCode.Double:
                    if ((double)value == 0d) {
                        result = false;
                    }
                    counted++;
                    break;
                // A DateTime counts as an argument but never changes the result.
                case System.TypeCode.DateTime:
                    counted++;
                    break;
                case System.TypeCode.String:
                    // A string is ignored, and not counted, if its token is 34 or if amiw accepts
                    // the token. Any other string makes the whole call return #VALUE.
                    if (argument.rav()[0] != 34 && !ValueConverter.amiw(argument.rav()[0])) {
                        return ErrorValue.Value;
                    }
                    break;
                default:
                    // Other non-array types are ignored. An array is read as rows of rows, and a
                    // null row is skipped.
                    System.Array rows = value as System.Array;
                    if (rows == null) {
                        break;
                    }
                    bool found = false;
                    for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++) {
                        System.Array row = (System.Array)rows.GetValue(rowIndex);
                        if (row == null) {
                            continue;
                        }
                        for (int columnIndex = 0; columnIndex < row.Length; columnIndex++) {
                            object item = row.GetValue(columnIndex);
                            if (item == null) {
                                continue;
                            }
                            // An error item anywhere in the array is returned at once, even after
                            // the result has turned false.
                            if (item is ErrorValue) {
                                return item;
                            }
                            if (!result) {
                                continue;
                            }
                            System.TypeCode itemType = System.Type.GetTypeCode(item.GetType());
                            if (itemType == System.TypeCode.Boolean) {
                                if (!(bool)item) {
                                    result = false;
                                }
                                found = true;
                            } else if (itemType == System.TypeCode.Int32) {
                                if ((int)item == 0) {
                                    result = false;
                                }
                                found = true;
                            } else if (itemType == System.TypeCode.Double) {
                                if ((double)item == 0d) {
                                    result = false;
                                }
                                found = true;
                            }
                        }
                    }
                    // The whole array counts as one argument, and only if it held at least one
                    // boolean, Int32 or double item while the result was still true.
                    if (found) {
                        counted++;
                    }
                    break;
            }
        }
        if (counted != 0) {
            return result;
        }
        return ErrorValue.Value;
    }
    /// <summary>
    /// Averages the numeric values of one or more arguments. Array items that are doubles or
    /// DateTimes are summed and counted, DateTimes as numbers from DateConverter.avft. Scalars are
    /// converted with amix, and an error anywhere is returned at once. Example: the array {2, 4}
    /// plus the scalar 6 gives 12 / 3 = 4 when blockCount stays 0. With no counted values the
    /// result is #DIV/0.
    /// </summary>
    private object EvaluateAverage(FormulaNode node, CellValue8 cell) {
        if (node.rat().Count == 0) {
            throw new RecordException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + cell.ToAddress());
        }
        double sum = 0d;
        int count = 0;
        for (int index = 0; index < node.rat().Count; index++) {
            FormulaNode argument = (FormulaNode)node.rat()[index];
            object value = aaqy(argument, cell);
            if (value == null) {
                continue;
            }
            if (value is System.Array) {
                System.Array rows = (System.Array)value;
                for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++) {
                    // Each element of the outer array is cast to an array, so the rows must
                    // themselves be arrays.
                    System.Array row = (System.Array)rows.GetValue(rowIndex);
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++) {
                        object item = row.GetValue(columnIndex);
                        if (item == null) {
                            continue;
                        }
                        if (item is ErrorValue) {
                            return item;
                        }
                        // Array items of other types, such as strings and booleans, are left out
                        // of both sum and count.
                        switch (System.Type.GetTypeCode(item.GetType())) {
                            case System.TypeCode.Double:
                                sum += (double)item;
                                count++;
                                break;
                            case System.TypeCode.DateTime:
                                sum += DateConverter.avft((System.DateTime)item, Context.afnp().zqe());
                                count++;
                                break;
                        }
                    }
                }
                // blockCount is cleared after an array argument so it cannot add to the next
                // scalar's count.
                blockCount = 0;
                continue;
            }
            if (value is ErrorValue) {
                return value;
            }
            // Tokens 11, 23, 29, 33 and 34 mark the value as not coming from a reference. This
            // flag is passed to the three-argument amix overload, which decides how the value is
            // converted.
            bool fromReference = true;
            if (argument.rav() != null) {
                byte token = argument.rav()[0];
                if (token == 11 || token == 23 || token == 29 || token == 33 || token == 34) {
                    fromReference = false;
                }
            }
            value = ValueConverter.amix(Context, value, fromReference);
            if (value is ErrorValue) {
                return value;
            }
            // The cast assumes a non-error amix result is a double.
            sum += (double)value;
            // A scalar adds one to count plus any pending blockCount, which is then cleared.
            count += blockCount + 1;
            blockCount = 0;
        }
        if (count == 0) {
            return ErrorValue.Div0;
        }
        sum /= count;
        // Clearing blockCount again before returning keeps it from carrying into a later call.
        blockCount = 0;
        return sum;
    }
    /// <summary>
    /// Takes exactly one argument, converts it with amix and the context setting, and returns its
    /// cosine in radians. A converted value that is not a double, such as an ErrorValue, is
    /// returned unchanged.
    /// </summary>
    private object EvaluateCos(FormulaNode node, CellValue8 cell) {
        if (node.rat().Count != 1) {
            throw new RecordException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + cell.ToAddress());
        }
        FormulaNode argument = (FormulaNode)node.rat()[0];
        object value = ValueConverter.amix(aaqy(argument, cell), Context.afnp().zqe());
        if (!(value is double)) {
            return value;
        }
        return System.Math.Cos((double)value);
    }
    /// <summary>
    /// Takes exactly one argument and returns its sine in radians, using the same conversion. Any
    /// non-double result of amix passes through unchanged.
    /// </summary>
    private object EvaluateSin(FormulaNode node, CellValue8 cell) {
        if (node.rat().Count != 1) {
            throw new RecordException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + cell.ToAddress());
        }
        FormulaNode argument = (FormulaNode)node.rat()[0];
        object value = ValueConverter.amix(aaqy(argument, cell), Context.afnp().zqe());
        if (!(value is double)) {
            return value;
        }
        return System.Math.Sin((double)value);
    }
    /// <summary>
    /// Takes exactly one argument and returns its arc cosine in radians. Inputs outside [-1, 1]
    /// return #NUM instead of the NaN that Math.Acos would give, and non-double conversions are
    /// returned unchanged.
    /// </summary>
    private object EvaluateAcos(FormulaNode node, CellValue8 cell) {
        if (node.rat().Count != 1) {
            throw new RecordException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + cell.ToAddress());
        }
        FormulaNode argument = (FormulaNode)node.rat()[0];
        object value = ValueConverter.amix(aaqy(argument, cell), Context.afnp().zqe());
        if (!(value is double)) {
            return value;
        }
        double number = (double)value;
        // The bounds are inclusive: 1 gives 0 and -1 gives pi, while 1.0001 gives #NUM.
        if (System.Math.Abs(number) > 1d) {
            return ErrorValue.Num;
        }
        return System.Math.Acos(number);
    }
    /// <summary>
    /// Takes exactly one argument and returns its arc sine in radians. The two checks reject
    /// anything above 1 or below -1 with #NUM, so only [-1, 1] reaches Math.Asin.
    /// </summary>
    private object EvaluateAsin(FormulaNode node, CellValue8 cell) {
        if (node.rat().Count != 1) {
            throw new RecordException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + cell.ToAddress());
        }
        FormulaNode argument = (FormulaNode)node.rat()[0];
        object value = ValueConverter.amix(aaqy(argument, cell), Context.afnp().zqe());
        if (!(value is double)) {
            return value;
        }
        double number = (double)value;
        if (number > 1d) {
            return ErrorValue.Num;
        }
        if (number < -1d) {
            return ErrorValue.Num;
        }
        return System.Math.Asin((double)value);
    }
    /// <summary>
    /// Takes exactly one argument and returns its hyperbolic sine. It has no domain check, so very
    /// large inputs reach Math.Sinh as they are.
    /// </summary>
    private object EvaluateSinh(FormulaNode node, CellValue8 cell) {
        if (node.rat().Count != 1) {
            throw new RecordException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + cell.ToAddress());
        }
        FormulaNode argument = (FormulaNode)node.rat()[0];
        object value = ValueConverter.amix(aaqy(argument, cell), Context.afnp().zqe());
        if (!(value is double)) {
            return value;
        }
        return System.Math.Sinh((double)value);
    }
    /// <summary>
    /// Takes exactly one argument and returns its hyperbolic cosine. A non-double conversion is
    /// returned unchanged, and there is no range check before Math.Cosh.
    /// </summary>
    private object EvaluateCosh(FormulaNode node, CellValue8 cell) {
        if (node.rat().Count != 1) {
            throw new RecordException(ErrorCode.InvalidArgumentCount, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + cell.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + cell.ToAddress());
        }
        FormulaNode argument = (FormulaNode)node.rat()[0];
        object value = ValueConverter.amix(aaqy(argument, cell), Context.afnp().zqe());
        if (!(value is double)) {
            return value;
        }
        return System.Math.Cosh((double)value);
    }
}
