internal partial class FormulaEvaluator2 {

    /// <summary>
    /// Treats the arguments as consecutive (range, criterion) pairs starting at index 0, so 4
    /// arguments give pairs 0-1 and 2-3. The integer division drops an odd trailing argument. The
    /// first range doubles as the range passed in the target position to EvaluateCriteria.
    /// </summary>
    private object EvaluateNamedPairs(FormulaNode node, CellValue8 cell) {
        int offset = 0;
        int pairCount = node.GetArguments().Count / 2;
        object[] ranges = new object[pairCount];
        string[] operators = new string[pairCount];
        object[] criteria = new object[pairCount];
        for (int index = 0; index < pairCount; index++) {
            ranges[index] = EvaluateNode((FormulaNode)node.GetArguments()[index * 2 + offset], cell);
            object value = EvaluateNode((FormulaNode)node.GetArguments()[index * 2 + offset + 1], cell);
            // Each criterion is forced to text before parsing, so a numeric criterion such as 5 is
            // parsed from its text form. A conversion error stops the whole evaluation, and later
            // pairs are then never evaluated.
            value = ValueConverter.ToText(value);
            if (value is ErrorValue) {
                return value;
            }
            string text = (string)value;
            // ParseCriteria returns a two-element array: element 0 is the operator string and
            // element 1 is the comparison operand. They are stored at the same index as their
            // range so the three arrays stay aligned.
            object[] parsed = ValueComparer.ParseCriteria(text);
            operators[index] = (string)parsed[0];
            criteria[index] = parsed[1];
        }
        // The closing argument is 2 here, while EvaluateFirstArgumentOrFallback passes 1 along
        // with a separately evaluated first argument. This is the only difference in how the two
        // methods call EvaluateCriteria.
        return ArrayEvaluator.EvaluateCriteria(node, this, this.Context.GetCalculationEngine(), cell, ranges[0], ranges, operators, criteria, 2);
    }

    /// <summary>
    /// Evaluates argument 0 on its own and passes it as the target. The remaining arguments are
    /// read as (range, criterion) pairs beginning at index 1. For example, 5 arguments give
    /// pairCount (5-1)/2 = 2, with pairs at indexes 1-2 and 3-4. With 4 arguments only the pair at
    /// 1-2 is used and index 3 is ignored.
    /// </summary>
    private object EvaluateFirstArgumentOrFallback(FormulaNode node, CellValue8 cell) {
        object first = EvaluateNode((FormulaNode)node.GetArguments()[0], cell);
        // An error in the first argument is returned before any range or criterion is evaluated.
        if (first is ErrorValue) {
            return first;
        }
        int offset = 1;
        int pairCount = (node.GetArguments().Count - 1) / 2;
        object[] ranges = new object[pairCount];
        string[] operators = new string[pairCount];
        object[] criteria = new object[pairCount];
        for (int index = 0; index < pairCount; index++) {
            ranges[index] = EvaluateNode((FormulaNode)node.GetArguments()[index * 2 + offset], cell);
            object value = EvaluateNode((FormulaNode)node.GetArguments()[index * 2 + offset + 1], cell);
            value = ValueConverter.ToText(value);
            if (value is ErrorValue) {
                return value;
            }
            string text = (string)value;
            object[] parsed = ValueComparer.ParseCriteria(text);
            operators[index] = (string)parsed[0];
            criteria[index] = parsed[1];
        }
        return ArrayEvaluator.EvaluateCriteria(node, this, this.Context.GetCalculationEngine(), cell, first, ranges, operators, criteria, 1);
    }

    /// <summary>
    /// Returns the logical negation of its single argument. A null argument counts as false and
    /// yields true. A number or date yields true only when it equals zero. Any other type, such as
    /// text, yields #VALUE. Errors pass through unchanged.
    /// </summary>
    private object CoerceToBoolean(FormulaNode node, CellValue8 cell) {
        // Any argument count other than exactly one throws. The argument list is not evaluated in
        // that case. The message is built from the sheet's parent name and the cell address.
        if (node.GetArguments() == null || node.GetArguments().Count != 1) {
            throw new RecordException(ErrorCode.InvalidArgumentCount,
                MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4) + cell.Sheet().GetParent().GetName() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4) + cell.ToAddress());
        }
        object value = EvaluateNode((FormulaNode)node.GetArguments()[0], cell);
        if (value == null) {
            return true;
        }
        if (value is ErrorValue) {
            return value;
        }
        switch (System.Type.GetTypeCode(value.GetType())) {
            case System.TypeCode.Boolean: {
                    return !(bool)value;
                }

            case System.TypeCode.Double: {
                    double number = (double)value;
                    return number == 0.0;
                }

            case System.TypeCode.DateTime: {
                    // A date is compared through its serial number under the workbook's 1900/1904
                    // date system, so only the date whose serial is exactly 0 gives true.
                    double serial = DateConverter.ToSerialNumber((System.DateTime)value, this.Context.GetWorkbook().GetDate1904());
                    return serial == 0.0;
                }

            default: {
                    return ErrorValue.Value;
                }
        }
    }

    /// <summary>
    /// Converts three arguments to numbers in order and stops at the first one that is not a
    /// double, returning that value, typically the conversion error. Later arguments are then never
    /// evaluated.
    /// </summary>
    private object EvaluateTripleOperands(FormulaNode node, CellValue8 cell) {
        object value = ValueConverter.ToNumber(EvaluateNode((FormulaNode)node.GetArguments()[0], cell), this.Context.GetWorkbook().GetDate1904());
        if (!(value is double)) {
            return value;
        }
        double first = (double)value;
        // The first operand must lie in the closed range 0 to 1. For example, 0 and 1 pass but 1.5
        // or -0.1 give #NUM.
        if (first < 0.0 || first > 1.0) {
            return ErrorValue.Number;
        }
        value = ValueConverter.ToNumber(EvaluateNode((FormulaNode)node.GetArguments()[1], cell), this.Context.GetWorkbook().GetDate1904());
        if (!(value is double)) {
            return value;
        }
        double second = (double)value;
        value = ValueConverter.ToNumber(EvaluateNode((FormulaNode)node.GetArguments()[2], cell), this.Context.GetWorkbook().GetDate1904());
        if (!(value is double)) {
            return value;
        }
        double third = (double)value;
        // The second operand has no range check, while the third must be non-negative. Zero is
        // accepted.
        if (third < 0.0) {
            return ErrorValue.Number;
        }
        return ArrayAggregator.EvaluateTriple(first, second, third);
    }

    /// <summary>
    /// The first operand is used as a count and must be non-negative. The second must be strictly
    /// positive. The third acts only as a flag.
    /// </summary>
    private object EvaluateRoundedOperands(FormulaNode node, CellValue8 cell) {
        object value = ValueConverter.ToNumber(EvaluateNode((FormulaNode)node.GetArguments()[0], cell), this.Context.GetWorkbook().GetDate1904());
        if (!(value is double)) {
            return value;
        }
        double count = (double)value;
        if (count < 0.0) {
            return ErrorValue.Number;
        }
        value = ValueConverter.ToNumber(EvaluateNode((FormulaNode)node.GetArguments()[1], cell), this.Context.GetWorkbook().GetDate1904());
        if (!(value is double)) {
            return value;
        }
        double mean = (double)value;
        // A mean of exactly zero is rejected as well as negative values, unlike the count check
        // above, which accepts zero.
        if (mean <= 0.0) {
            return ErrorValue.Number;
        }
        value = ValueConverter.ToNumber(EvaluateNode((FormulaNode)node.GetArguments()[2], cell), this.Context.GetWorkbook().GetDate1904());
        if (!(value is double)) {
            return value;
        }
        // Any nonzero number turns the flag on. For example, 1, -3 and 0.5 all mean cumulative,
        // and only 0 means non-cumulative.
        bool cumulative = (double)value != 0.0;
        // The cast truncates toward zero, so a count of 2.9 is passed as 2.
        return StatisticalFunctions.ComputeExponentialSeries((int)count, mean, cumulative);
    }

    /// <summary>
    /// Converts four arguments in order, returning the first non-double result unchanged. Only the
    /// third operand is range-checked, and it must be non-negative. The fourth becomes a boolean,
    /// true when it is nonzero.
    /// </summary>
    private object EvaluateQuadrupleOperands(FormulaNode node, CellValue8 cell) {
        object value = ValueConverter.ToNumber(EvaluateNode((FormulaNode)node.GetArguments()[0], cell), this.Context.GetWorkbook().GetDate1904());
        if (!(value is double)) {
            return value;
        }
        double first = (double)value;
        value = ValueConverter.ToNumber(EvaluateNode((FormulaNode)node.GetArguments()[1], cell), this.Context.GetWorkbook().GetDate1904());
        if (!(value is double)) {
            return value;
        }
        double second = (double)value;
        value = ValueConverter.ToNumber(EvaluateNode((FormulaNode)node.GetArguments()[2], cell), this.Context.GetWorkbook().GetDate1904());
        if (!(value is double)) {
            return value;
        }
        double third = (double)value;
        if (third < 0.0) {
            return ErrorValue.Number;
        }
        value = ValueConverter.ToNumber(EvaluateNode((FormulaNode)node.GetArguments()[3], cell), this.Context.GetWorkbook().GetDate1904());
        if (!(value is double)) {
            return value;
        }
        bool flag = (double)value != 0.0;
        return ArrayAggregator.EvaluateQuadruple(first, second, third, flag);
    }

    /// <summary>
    /// The single argument is converted to a number, and any non-double result, such as an error,
    /// is returned without calling the aggregator.
    /// </summary>
    private object EvaluateSingleOperand(FormulaNode node, CellValue8 cell) {
        object value = ValueConverter.ToNumber(EvaluateNode((FormulaNode)node.GetArguments()[0], cell), this.Context.GetWorkbook().GetDate1904());
        if (!(value is double)) {
            return value;
        }
        double number = (double)value;
        return ArrayAggregator.EvaluateSingle(number);
    }

    /// <summary>
    /// Identical to EvaluateSingleOperand except that the number goes to EvaluateSingleAlternate.
    /// </summary>
    private object EvaluateUnaryOperand2(FormulaNode node, CellValue8 cell) {
        object value = ValueConverter.ToNumber(EvaluateNode((FormulaNode)node.GetArguments()[0], cell), this.Context.GetWorkbook().GetDate1904());
        if (!(value is double)) {
            return value;
        }
        double number = (double)value;
        return ArrayAggregator.EvaluateSingleAlternate(number);
    }

    /// <summary>
    /// The first argument is a rate. Every later numeric value is divided by (1 + rate) raised to a
    /// running period that starts at 1. For example, rate 0.1 with values 110 and 121 gives 110/1.1
    /// + 121/1.21 = 100 + 100 = 200.
    /// </summary>
    private object SumDiscountedValues(FormulaNode node, CellValue8 cell) {
        double total = 0.0;
        object value = EvaluateNode((FormulaNode)node.GetArguments()[0], cell);
        value = ValueConverter.ToNumber(value, this.Context.GetWorkbook().GetDate1904());
        if (value is ErrorValue) {
            return value;
        }
        double rate = (double)value;
        // This rejects any rate for which 1 + rate is not positive. A rate of -1 gives 0 and a
        // rate of -2 gives -1, and both return #DIV/0!.
        if (rate + 1.0 < double.Epsilon) {
            return ErrorValue.DivideByZero;
        }
        // The period counter is shared across all later arguments and all array items. It advances
        // only when a value is actually added, so skipped nulls and ignored types do not consume a
        // period.
        int period = 1;
        for (int index = 1; index < node.GetArguments().Count; index++) {
            FormulaNode argument = (FormulaNode)node.GetArguments()[index];
            value = EvaluateNode(argument, cell);
            if (value == null) {
                continue;
            }
            if (value is ErrorValue) {
                return value;
            }
            switch (System.Type.GetTypeCode(value.GetType())) {
                // A value whose type code is Object is only used when it is an array of row
                // arrays. Any other object is ignored.
                case System.TypeCode.Object: {
                        System.Array rows = value as System.Array;
                        if (rows == null) {
                            break;
                        }
                        for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++) {
                            System.Array row = (System.Array)rows.GetValue(rowIndex);
                            for (int columnIndex = 0; columnIndex < row.Length; columnIndex++) {
                                object item = row.GetValue(columnIndex);
                                if (item == null) {
                                    continue;
                                }
                                if (item is ErrorValue) {
                                    return item;
                                }
                                // Inside an array only numbers and dates contribute. Booleans and
                                // strings in the array fall through the switch and are skipped
                                // without advancing the period. Direct arguments of those types
                                // are handled by the cases below.
                                switch (System.Type.GetTypeCode(item.GetType())) {
                                    case System.TypeCode.Double: {
                                            double number = (double)item;
                                            total += number / System.Math.Pow(1.0 + rate, (double)period);
                                            period++;
                                            break;
                                        }

                                    case System.TypeCode.DateTime: {
                                            double serial = DateConverter.ToSerialNumber((System.DateTime)item, this.Context.GetWorkbook().GetDate1904());
                                            total += serial / System.Math.Pow(1.0 + rate, (double)period);
                                            period++;
                                            break;
                                        }
                                }
                            }
                        }
                        break;
                    }

                case System.TypeCode.Boolean: {
                        // A direct boolean argument counts as 1 or 0. A false value still consumes
                        // a period, so it shifts the discounting of every later value.
                        double number = (bool)value ? 1.0 : 0.0;
                        total += number / System.Math.Pow(1.0 + rate, (double)period);
                        period++;
                        break;
                    }

                case System.TypeCode.Double: {
                        double number = (double)value;
                        total += number / System.Math.Pow(1.0 + rate, (double)period);
                        period++;
                        break;
                    }

                case System.TypeCode.DateTime: {
                        double serial = DateConverter.ToSerialNumber((System.DateTime)value, this.Context.GetWorkbook().GetDate1904());
                        total += serial / System.Math.Pow(1.0 + rate, (double)period);
                        period++;
                        break;
                    }

                case System.TypeCode.String: {
                        // A direct text argument must pass the numeric check and then parse. A
                        // failure at either step returns #VALUE. Type codes without a case, such
                        // as Int32, are ignored.
                        if (!NameValidator2.IsNumeric((string)value)) {
                            return ErrorValue.Value;
                        }
                        try {
                            double number = double.Parse((string)value);
                            total += number / System.Math.Pow(1.0 + rate, (double)period);
                            period++;
                        } catch {
                            return ErrorValue.Value;
                        }
                        break;
                    }
            }
        }
        return total;
    }

    /// <summary>
    /// Reads up to five arguments by position into a zero-filled array. A missing or null argument,
    /// or one of a type other than number or text such as a boolean or date, leaves its slot at
    /// 0.0. Text gives #VALUE and errors pass through, both checked in argument order.
    /// </summary>
    private object EvaluateFivePartFunction(FormulaNode node, CellValue8 cell) {
        double[] values = new double[5];
        for (int index = 0; index < node.GetArguments().Count; index++) {
            FormulaNode argument = (FormulaNode)node.GetArguments()[index];
            object value = EvaluateNode(argument, cell);
            if (value == null) {
                continue;
            }
            if (value is ErrorValue) {
                return value;
            }
            System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
            if (typeCode == System.TypeCode.Double) {
                values[index] = (double)value;
            }
            else if (typeCode == System.TypeCode.String) {
                return ErrorValue.Value;
            }
        }
        return StatisticsFunctions.EvaluateFive(values[0], values[1], values[2], values[3], values[4]);
    }

    /// <summary>
    /// Fills the five slots the same way as EvaluateFivePartFunction.
    /// </summary>
    private object EvaluateFivePartAlternate(FormulaNode node, CellValue8 cell) {
        double[] values = new double[5];
        for (int index = 0; index < node.GetArguments().Count; index++) {
            FormulaNode argument = (FormulaNode)node.GetArguments()[index];
            object value = EvaluateNode(argument, cell);
            if (value == null) {
                continue;
            }
            if (value is ErrorValue) {
                return value;
            }
            System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
            if (typeCode == System.TypeCode.Double) {
                values[index] = (double)value;
            }
            else if (typeCode == System.TypeCode.String) {
                return ErrorValue.Value;
            }
        }
        // The computation runs unless both of the first two values are zero. For example, (0, 0,
        // ...) gives #DIV/0!, while (0, 2, ...) or (3, 0, ...) proceed.
        if (values[0] != 0.0 || values[1] != 0.0) {
            return StatisticsFunctions.EvaluateFiveAlternate(values[0], values[1], values[2], values[3], values[4]);
        }
        return ErrorValue.DivideByZero;
    }

    /// <summary>
    /// Uses the same positional five-slot filling and error handling as EvaluateFivePartFunction,
    /// with no extra guard before calling EvaluateFiveSimple.
    /// </summary>
    private object EvaluateFivePartSimple(FormulaNode node, CellValue8 cell) {
        double[] values = new double[5];
        for (int index = 0; index < node.GetArguments().Count; index++) {
            FormulaNode argument = (FormulaNode)node.GetArguments()[index];
            object value = EvaluateNode(argument, cell);
            if (value == null) {
                continue;
            }
            if (value is ErrorValue) {
                return value;
            }
            System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
            if (typeCode == System.TypeCode.Double) {
                values[index] = (double)value;
            }
            else if (typeCode == System.TypeCode.String) {
                return ErrorValue.Value;
            }
        }
        return StatisticsFunctions.EvaluateFiveSimple(values[0], values[1], values[2], values[3], values[4]);
    }
}
