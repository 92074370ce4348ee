internal partial class FormulaEvaluator2 {
    /// <summary>
    /// Evaluates a two-child node by resolving each child to a value, then applying the node's
    /// first operator code through CompareValues. If either side is an array, the result is a
    /// jagged array with one entry per element. Otherwise a single value is returned. Cell,
    /// operation and range children are resolved. Any other child kind becomes null, and
    /// CompareValues treats null as blank.
    /// </summary>
    private object EvaluateArray(FormulaNode node, CellValue8 cell) {
        FormulaNode leftNode = (FormulaNode)node.GetChildren()[0];
        FormulaNode rightNode = (FormulaNode)node.GetChildren()[1];
        object leftValue;
        // Each child is resolved the same way. Keep this switch and the one for the right child in
        // step, or the two sides would treat the same child kind differently.
        switch (leftNode.GetKind()) {
            case NodeKind.Cell:
                leftValue = ReadCellValue(leftNode, cell);
                break;
            case NodeKind.Operation:
                leftValue = EvaluateOperation(leftNode, cell);
                break;
            case NodeKind.Range:
                leftValue = ReadRangeValue(leftNode, cell);
                break;
            default:
                leftValue = null;
                break;
        }
        object rightValue;
        switch (rightNode.GetKind()) {
            case NodeKind.Cell:
                rightValue = ReadCellValue(rightNode, cell);
                break;
            case NodeKind.Operation:
                rightValue = EvaluateOperation(rightNode, cell);
                break;
            case NodeKind.Range:
                rightValue = ReadRangeValue(rightNode, cell);
                break;
            default:
                rightValue = null;
                break;
        }
        // The left array is checked first. If both sides are arrays, the whole right array is
        // passed to each CompareValues call as a single comparand rather than being paired element
        // by element.
        if (leftValue is System.Array) {
            object[][] rows = (object[][])leftValue;
            object[][] results = new object[rows.Length][];
            // Every result row is sized from the first row's width. A longer later row would
            // overrun its result row, and a shorter one leaves its trailing slots null.
            int columnCount = rows[0].Length;
            for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++) {
                object[] row = rows[rowIndex];
                results[rowIndex] = new object[columnCount];
                if (row != null) {
                    for (int columnIndex = 0; columnIndex < row.Length; columnIndex++) {
                        object item = row[columnIndex];
                        results[rowIndex][columnIndex] = CompareValues(item, rightValue, node.GetOperators()[0]);
                    }
                } else {
                    // A null row behaves like a row of blanks. The blank comparison is computed
                    // once and copied into every column instead of calling CompareValues per cell.
                    object blankResult = CompareValues((object)null, rightValue, node.GetOperators()[0]);
                    for (int columnIndex = 0; columnIndex < columnCount; columnIndex++) {
                        results[rowIndex][columnIndex] = blankResult;
                    }
                }
            }
            return results;
        }
        // The right-array branch goes through System.Array accessors, so any nested array type
        // works here. Each result row takes its own source row's length, so ragged input stays
        // ragged.
        if (rightValue is System.Array) {
            System.Array rows = (System.Array)rightValue;
            object[][] results = new object[rows.Length][];
            for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++) {
                System.Array row = (System.Array)rows.GetValue(rowIndex);
                results[rowIndex] = new object[row.Length];
                for (int columnIndex = 0; columnIndex < row.Length; columnIndex++) {
                    object item = row.GetValue(columnIndex);
                    results[rowIndex][columnIndex] = CompareValues(leftValue, item, node.GetOperators()[0]);
                }
            }
            return results;
        }
        // Blank-as-zero only reaches the scalar path, because both array branches have already
        // returned. Empty or whitespace-only strings become 0 before comparing; for example, "  "
        // compared with 0 is evaluated as 0 against 0.
        if (cell != null && cell.Sheet().GetWorkbook().IsBlankAsZero()) {
            if (leftValue != null && leftValue is string && ((string)leftValue).Trim() == "")
                leftValue = 0d;
            if (rightValue != null && rightValue is string && ((string)rightValue).Trim() == "")
                rightValue = 0d;
        }
        return CompareValues(leftValue, rightValue, node.GetOperators()[0]);
    }
    /// <summary>
    /// Errors are checked in order: a left ErrorValue wins over a right one. When both sides are
    /// present, codes 9 to 14 go to ValueComparer. When one side is null, the present side is
    /// tested against zero or an empty string. When both are null, the result is a fixed value per
    /// code. Unrecognised codes yield null.
    /// </summary>
    private object CompareValues(object left, object right, byte op) {
        if (left != null && left is ErrorValue)
            return left;
        if (right != null && right is ErrorValue)
            return right;
        if (left != null && right != null) {
            switch (op) {
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                    // The empty string argument and the workbook's 1904 flag are passed through
                    // unchanged, so date operands are compared under the workbook's date system.
                    return ValueComparer.Compare(left, right, "", this.Context.GetWorkbook().IsDate1904());
                default:
                    return null;
            }
        }
        if (left != null) {
            // From here the right side is null, so the left value is measured against an implicit
            // zero. Dates are first turned into serial numbers under the workbook's date system.
            // For example, left 5.0 with code 9 evaluates 5 < 0, which is false.
            System.TypeCode leftType = System.Type.GetTypeCode(left.GetType());
            switch (op) {
                case 9:
                    // Under code 9, booleans and strings fall to the default and give false. Under
                    // codes 12 and 13, the same types give true instead.
                    switch (leftType) {
                        case System.TypeCode.Double:
                            return (double)left < 0d;
                        case System.TypeCode.DateTime:
                            return DateConverter.Convert((System.DateTime)left, this.Context.GetWorkbook().IsDate1904()) < 0d;
                        default:
                            return false;
                    }
                case 10:
                    switch (leftType) {
                        case System.TypeCode.Boolean:
                            return !(bool)left;
                        case System.TypeCode.Double:
                            return (double)left <= 0d;
                        case System.TypeCode.DateTime:
                            return DateConverter.Convert((System.DateTime)left, this.Context.GetWorkbook().IsDate1904()) <= 0d;
                        default:
                            return false;
                    }
                case 11:
                    switch (leftType) {
                        case System.TypeCode.Boolean:
                            return !(bool)left;
                        case System.TypeCode.Double:
                            return (double)left == 0d;
                        case System.TypeCode.DateTime:
                            return DateConverter.Convert((System.DateTime)left, this.Context.GetWorkbook().IsDate1904()) == 0d;
                        // Codes 11 and 14 are the only ones that test strings, checking them for
                        // exact emptiness. A string of spaces is not empty here unless
                        // blank-as-zero already turned it into 0.
                        case System.TypeCode.String:
                            return (string)left == "";
                        default:
                            return false;
                    }
                case 12:
                    switch (leftType) {
                        case System.TypeCode.Double:
                            return (double)left >= 0d;
                        case System.TypeCode.DateTime:
                            return DateConverter.Convert((System.DateTime)left, this.Context.GetWorkbook().IsDate1904()) >= 0d;
                        default:
                            return true;
                    }
                case 13:
                    switch (leftType) {
                        case System.TypeCode.Boolean:
                            return (bool)left;
                        case System.TypeCode.Double:
                            return (double)left > 0d;
                        case System.TypeCode.DateTime:
                            return DateConverter.Convert((System.DateTime)left, this.Context.GetWorkbook().IsDate1904()) > 0d;
                        default:
                            return true;
                    }
                case 14:
                    switch (leftType) {
                        case System.TypeCode.Boolean:
                            return (bool)left;
                        case System.TypeCode.Double:
                            return (double)left != 0d;
                        case System.TypeCode.DateTime:
                            return DateConverter.Convert((System.DateTime)left, this.Context.GetWorkbook().IsDate1904()) != 0d;
                        case System.TypeCode.String:
                            return (string)left != "";
                        default:
                            return true;
                    }
                default:
                    return null;
            }
        }
        if (right != null) {
            // The left side is null here, so each code flips the sense of the left-side tests. For
            // example, code 9 with right 3.0 evaluates 3 > 0 and returns true, while code 13 with
            // right 3.0 evaluates 3 < 0 and returns false.
            System.TypeCode rightType = System.Type.GetTypeCode(right.GetType());
            switch (op) {
                case 9:
                    switch (rightType) {
                        // A boolean right value is returned as-is under code 9. True counts as
                        // above the blank left side and false does not.
                        case System.TypeCode.Boolean:
                            return (bool)right;
                        case System.TypeCode.Double:
                            return (double)right > 0d;
                        case System.TypeCode.DateTime:
                            return DateConverter.Convert((System.DateTime)right, this.Context.GetWorkbook().IsDate1904()) > 0d;
                        default:
                            return true;
                    }
                case 10:
                    switch (rightType) {
                        case System.TypeCode.Double:
                            return (double)right >= 0d;
                        case System.TypeCode.DateTime:
                            return DateConverter.Convert((System.DateTime)right, this.Context.GetWorkbook().IsDate1904()) >= 0d;
                        default:
                            return true;
                    }
                case 11:
                    switch (rightType) {
                        case System.TypeCode.Boolean:
                            return !(bool)right;
                        case System.TypeCode.Double:
                            return (double)right == 0d;
                        case System.TypeCode.DateTime:
                            return DateConverter.Convert((System.DateTime)right, this.Context.GetWorkbook().IsDate1904()) == 0d;
                        case System.TypeCode.String:
                            return (string)right == "";
                        default:
                            return false;
                    }
                case 12:
                    switch (rightType) {
                        case System.TypeCode.Boolean:
                            return !(bool)right;
                        case System.TypeCode.Double:
                            return (double)right <= 0d;
                        case System.TypeCode.DateTime:
                            return DateConverter.Convert((System.DateTime)right, this.Context.GetWorkbook().IsDate1904()) <= 0d;
                        default:
                            return false;
                    }
                case 13:
                    switch (rightType) {
                        case System.TypeCode.Double:
                            return (double)right < 0d;
                        case System.TypeCode.DateTime:
                            return DateConverter.Convert((System.DateTime)right, this.Context.GetWorkbook().IsDate1904()) < 0d;
                        default:
                            return false;
                    }
                case 14:
                    switch (rightType) {
                        case System.TypeCode.Boolean:
                            return (bool)right;
                        case System.TypeCode.Double:
                            return (double)right != 0d;
                        case System.TypeCode.DateTime:
                            return DateConverter.Convert((System.DateTime)right, this.Context.GetWorkbook().IsDate1904()) != 0d;
                        case System.TypeCode.String:
                            return (string)right != "";
                        default:
                            return true;
                    }
                default:
                    return null;
            }
        }
        // Both sides are null here, so the result depends only on the code. Codes 10, 11 and 12
        // give true, codes 9, 13 and 14 give false, and any other code gives null.
        switch (op) {
            case 9:
                return false;
            case 10:
            case 11:
            case 12:
                return true;
            case 13:
                return false;
            case 14:
                return false;
            default:
                return null;
        }
    }
    /// <summary>
    /// Evaluates a start date and a month count from the node's first two children, then returns
    /// DayCountConventions.AddMonthsToMonthEnd applied to them. If either child does not convert to
    /// a double, its converted value is returned unchanged, so errors and text pass straight
    /// through.
    /// </summary>
    private object ResolveDateValue(FormulaNode node, CellValue8 cell) {
        System.DateTime startDate = new System.DateTime(1900, 1, 1);
        // ToValue gets the workbook's 1904 flag, and the resulting double is converted to a
        // DateTime under the same date system.
        object startValue = ValueConverter.ToValue(EvaluateNode((FormulaNode)node.GetChildren()[0], cell), this.Context.GetWorkbook().IsDate1904());
        if (startValue is double)
            startDate = DateConverter.Convert((double)startValue, this.Context.GetWorkbook().IsDate1904());
        else
            return startValue;
        object monthsValue = ValueConverter.ToValue(EvaluateNode((FormulaNode)node.GetChildren()[1], cell), this.Context.GetWorkbook().IsDate1904());
        int months;
        if (monthsValue is double) {
            // The cast to int truncates toward zero, so 2.9 months becomes 2 and -1.5 becomes -1.
            months = (int)ValueConverter4.ToDouble(monthsValue);
        } else {
            return monthsValue;
        }
        return DayCountConventions.AddMonthsToMonthEnd(startDate, months);
    }
    /// <summary>
    /// Resolves both children the way EvaluateArray does, then settles null operands itself before
    /// handing non-null pairs to either the jagged-array helper or the scalar comparer.
    /// </summary>
    private object EvaluateReference(FormulaNode node, CellValue8 cell) {
        FormulaNode leftNode = (FormulaNode)node.GetChildren()[0];
        FormulaNode rightNode = (FormulaNode)node.GetChildren()[1];
        object leftValue;
        switch (leftNode.GetKind()) {
            case NodeKind.Cell:
                leftValue = ReadCellValue(leftNode, cell);
                break;
            case NodeKind.Operation:
                leftValue = EvaluateOperation(leftNode, cell);
                break;
            case NodeKind.Range:
                leftValue = ReadRangeValue(leftNode, cell);
                break;
            default:
                leftValue = null;
                break;
        }
        object rightValue;
        switch (rightNode.GetKind()) {
            case NodeKind.Cell:
                rightValue = ReadCellValue(rightNode, cell);
                break;
            case NodeKind.Operation:
                rightValue = EvaluateOperation(rightNode, cell);
                break;
            case NodeKind.Range:
                rightValue = ReadRangeValue(rightNode, cell);
                break;
            default:
                rightValue = null;
                break;
        }
        // Two null sides count as equal and return true. When only one side is null, an ErrorValue
        // on the other side is passed through, and anything else returns false.
        if (leftValue == null) {
            if (rightValue == null)
                return true;
            if (rightValue is ErrorValue)
                return rightValue;
            return false;
        }
        if (rightValue == null) {
            if (leftValue is ErrorValue)
                return leftValue;
            return false;
        }
        // A spanning cell, or operator code 97, sends the pair to
        // ArrayOperations.ApplyOperatorToJagged. Every other pair goes to
        // ScalarOperators.CompareValues. In both cases any ErrorValue on a non-null side is left
        // to that helper. Unlike EvaluateArray, this line calls a method on cell without checking
        // it for null, so callers need to supply a cell.
        if (cell.HasSpan() || node.GetOperators()[0] == 97)
            return ArrayOperations.ApplyOperatorToJagged(this.Context, leftValue, rightValue);
        else
            return ScalarOperators.CompareValues(this.Context, leftValue, rightValue);
    }
}
