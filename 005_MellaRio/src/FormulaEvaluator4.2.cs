/*
 * Evaluates binary and ternary formula operations: comparison criteria between two operands, a
 * date moved by a month count, operand-pair comparison, text concatenation, exponent combination
 * and a difference-over-divisor ratio. Each method reads its operand values from the node's
 * children with the current cell, using xgw, xgx, xih or ReadFormulaValue, so the node must
 * already have the expected number of children. Error values found in operands are generally
 * returned as the result instead of being thrown. Blank (null) operands get fixed substitutes
 * before any arithmetic. Most culture-sensitive conversions take their setting from
 * Context.afok().zqz().
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4
{
    // Operators: 9 "<", 10 "<=", 11 "=", 12 ">=", 13 ">", 14 "<>".
    // A blank operand is treated as zero, empty text or FALSE.
    private object EvaluateCriteria(object left, object right, byte op, bool option)
    {
        // key is passed unchanged to every RecordTableEnumerator.b call in the final switch.
        int key = 10;

        // Errors take priority over every other rule; when both sides are errors, the left one is
        // returned.
        if (left is ErrorValue)
        {
            return left;
        }
        if (right is ErrorValue)
        {
            return right;
        }

        // Two blanks compare as equal, so only the operators that include equality (<=, =, >=)
        // succeed. An operator code outside 9 to 14 yields null in this switch and in each of the
        // others.
        if (left == null && right == null)
        {
            switch (op)
            {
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

        // Right blank: the left value is compared against zero according to its type. Doubles, and
        // DateTimes once reduced to a serial number by DateConverter.avgo, compare numerically,
        // and a Boolean is read as FALSE. Other types fall through to a fixed result per operator.
        // For example, the text "a" gives false for <, <= and =, and true for >=, > and <>.
        if (right == null)
        {
            TypeCode code = Type.GetTypeCode(left.GetType());
            switch (op)
            {
                case 9:
                    if (code == TypeCode.Double)
                    {
                        return (double)left < 0d;
                    }
                    if (code == TypeCode.DateTime)
                    {
                        // The DateTime is turned into a serial number first, so a date counts as
                        // below a blank only when its serial is negative.
                        return DateConverter.avgo((DateTime)left, Context.afok().zqz()) < 0d;
                    }
                    return false;
                case 10:
                    if (code == TypeCode.Boolean)
                    {
                        return !(bool)left;
                    }
                    if (code == TypeCode.Double)
                    {
                        return (double)left <= 0d;
                    }
                    if (code == TypeCode.DateTime)
                    {
                        return DateConverter.avgo((DateTime)left, Context.afok().zqz()) <= 0d;
                    }
                    return false;
                case 11:
                    if (code == TypeCode.Boolean)
                    {
                        return !(bool)left;
                    }
                    if (code == TypeCode.Double)
                    {
                        return (double)left == 0d;
                    }
                    if (code == TypeCode.DateTime)
                    {
                        return DateConverter.avgo((DateTime)left, Context.afok().zqz()) == 0d;
                    }
                    // Only empty text equals a blank; any other string, such as "x", gives false.
                    if (code == TypeCode.String)
                    {
                        return ((string)left).Length == 0;
                    }
                    return false;
                case 12:
                    if (code == TypeCode.Double)
                    {
                        return (double)left >= 0d;
                    }
                    if (code == TypeCode.DateTime)
                    {
                        return DateConverter.avgo((DateTime)left, Context.afok().zqz()) >= 0d;
                    }
                    return true;
                case 13:
                    // TRUE is greater than FALSE, so only a TRUE left side is greater than a
                    // blank.
                    if (code == TypeCode.Boolean)
                    {
                        return (bool)left;
                    }
                    if (code == TypeCode.Double)
                    {
                        return (double)left > 0d;
                    }
                    if (code == TypeCode.DateTime)
                    {
                        return DateConverter.avgo((DateTime)left, Context.afok().zqz()) > 0d;
                    }
                    return true;
                case 14:
                    if (code == TypeCode.Boolean)
                    {
                        return (bool)left;
                    }
                    if (code == TypeCode.Double)
                    {
                        return (double)left != 0d;
                    }
                    if (code == TypeCode.DateTime)
                    {
                        return DateConverter.avgo((DateTime)left, Context.afok().zqz()) != 0d;
                    }
                    return true;
                default:
                    return null;
            }
        }

        // Left blank: this mirrors the branch above, with each operator read from the blank's
        // side. For example, blank < 5 is true because 5 > 0, and blank < "a" falls through to the
        // final return true.
        if (left == null)
        {
            TypeCode code = Type.GetTypeCode(right.GetType());
            switch (op)
            {
                case 9:
                    if (code == TypeCode.Boolean)
                    {
                        return (bool)right;
                    }
                    if (code == TypeCode.Double)
                    {
                        return (double)right > 0d;
                    }
                    if (code == TypeCode.DateTime)
                    {
                        return DateConverter.avgo((DateTime)right, Context.afok().zqz()) > 0d;
                    }
                    return true;
                case 10:
                    if (code == TypeCode.Double)
                    {
                        return (double)right >= 0d;
                    }
                    if (code == TypeCode.DateTime)
                    {
                        return DateConverter.avgo((DateTime)right, Context.afok().zqz()) >= 0d;
                    }
                    return true;
                case 11:
                    if (code == TypeCode.Boolean)
                    {
                        return !(bool)right;
                    }
                    if (code == TypeCode.Double)
                    {
                        return (double)right == 0d;
                    }
                    if (code == TypeCode.DateTime)
                    {
                        return DateConverter.avgo((DateTime)right, Context.afok().zqz()) == 0d;
                    }
                    if (code == TypeCode.String)
                    {
                        return ((string)right).Length == 0;
                    }
                    return false;
                case 12:
                    if (code == TypeCode.Boolean)
                    {
                        return !(bool)right;
                    }
                    if (code == TypeCode.Double)
                    {
                        return (double)right <= 0d;
                    }
                    if (code == TypeCode.DateTime)
                    {
                        return DateConverter.avgo((DateTime)right, Context.afok().zqz()) <= 0d;
                    }
                    return false;
                case 13:
                    if (code == TypeCode.Double)
                    {
                        return (double)right < 0d;
                    }
                    if (code == TypeCode.DateTime)
                    {
                        return DateConverter.avgo((DateTime)right, Context.afok().zqz()) < 0d;
                    }
                    return false;
                case 14:
                    if (code == TypeCode.Boolean)
                    {
                        return (bool)right;
                    }
                    if (code == TypeCode.Double)
                    {
                        return (double)right != 0d;
                    }
                    if (code == TypeCode.DateTime)
                    {
                        return DateConverter.avgo((DateTime)right, Context.afok().zqz()) != 0d;
                    }
                    if (code == TypeCode.String)
                    {
                        return ((string)right).Length != 0;
                    }
                    return true;
                default:
                    return null;
            }
        }

        // Both sides present: only = uses CompareValuesWithOptions and receives option. The other
        // five codes make the same CompareValuesWithCulture call.
        switch (op)
        {
            case 9:
                return CellValueComparer.CompareValuesWithCulture(left, right, RecordTableEnumerator.b("", key), Context.afok().zqz());
            case 10:
                return CellValueComparer.CompareValuesWithCulture(left, right, RecordTableEnumerator.b("", key), Context.afok().zqz());
            case 11:
                return CellValueComparer.CompareValuesWithOptions(left, right, RecordTableEnumerator.b("", key), Context.afok().zqz(), option);
            case 12:
                return CellValueComparer.CompareValuesWithCulture(left, right, RecordTableEnumerator.b("", key), Context.afok().zqz());
            case 13:
                return CellValueComparer.CompareValuesWithCulture(left, right, RecordTableEnumerator.b("", key), Context.afok().zqz());
            case 14:
                return CellValueComparer.CompareValuesWithCulture(left, right, RecordTableEnumerator.b("", key), Context.afok().zqz());
            default:
                return null;
        }
    }

    /// <summary>
    /// Takes a start serial from the first child and a month count from the second, and returns
    /// DayCountFraction.AddMonthsEndOfMonth of the two. The second child is not evaluated when the
    /// first does not convert to a double.
    /// </summary>
    private object EvaluateDateFunction(RecordNode node, Cell4 cell)
    {
        object start = ValueConverter.amjs(xgw((RecordNode)node.Children[0], cell), Context.afok().zqz());
        // Any non-double conversion result, such as an error value, is returned unchanged as the
        // function result.
        if (!(start is double))
        {
            return start;
        }
        DateTime date = DateConverter.avgo((double)start, Context.afok().zqz());

        object months = ValueConverter.amjs(xgw((RecordNode)node.Children[1], cell), Context.afok().zqz());
        if (!(months is double))
        {
            return months;
        }
        // The int cast truncates toward zero, so 2.9 months becomes 2 and -1.5 becomes -1.
        int monthCount = (int)ValueConverter3.ToDouble(months);

        return DayCountFraction.AddMonthsEndOfMonth(date, monthCount);
    }

    /// <summary>
    /// Compares two operands, each read according to its child's Kind. A child of any other kind
    /// counts as blank.
    /// </summary>
    private object EvaluateOperandPair(RecordNode node, Cell4 cell)
    {
        RecordNode first = (RecordNode)node.Children[0];
        RecordNode second = (RecordNode)node.Children[1];

        object left;
        switch (first.Kind)
        {
            case OperandKind2.Formula:
                left = ReadFormulaValue(first, cell);
                break;
            case OperandKind2.Reference:
                left = xgx(first, cell);
                break;
            case OperandKind2.Array:
                left = xih(first, cell);
                break;
            default:
                left = null;
                break;
        }

        object right;
        switch (second.Kind)
        {
            case OperandKind2.Formula:
                right = ReadFormulaValue(second, cell);
                break;
            case OperandKind2.Reference:
                right = xgx(second, cell);
                break;
            case OperandKind2.Array:
                right = xih(second, cell);
                break;
            default:
                right = null;
                break;
        }

        // Blanks are handled before any comparison. Two blanks give TRUE, a blank against an error
        // gives that error, and a blank against any other value gives FALSE. A left error paired
        // with a non-blank right value is not short-circuited here and goes on to the comparison
        // below.
        if (left == null)
        {
            if (right == null)
            {
                return true;
            }
            if (right is ErrorValue)
            {
                return right;
            }
            return false;
        }

        if (right == null)
        {
            if (left is ErrorValue)
            {
                return left;
            }
            return false;
        }

        // When the cell has the style flag or the node's first data byte is 97, the pair goes to
        // NestedArrayZalnenor.CombineNestedValues instead of the scalar
        // WorksheetMath.CompareEqual.
        if (cell.HasStyleFlag() || node.Data[0] == 97)
        {
            return NestedArrayZalnenor.CombineNestedValues(Context, left, right);
        }
        return WorksheetMath.CompareEqual(Context, left, right);
    }

    /// <summary>
    /// Joins two operands as text, reading them the same way as EvaluateOperandPair.
    /// </summary>
    private object ConcatenateValues(RecordNode node, Cell4 cell)
    {
        RecordNode first = (RecordNode)node.Children[0];
        RecordNode second = (RecordNode)node.Children[1];

        object left;
        switch (first.Kind)
        {
            case OperandKind2.Formula:
                left = ReadFormulaValue(first, cell);
                break;
            case OperandKind2.Reference:
                left = xgx(first, cell);
                break;
            case OperandKind2.Array:
                left = xih(first, cell);
                break;
            default:
                left = null;
                break;
        }

        object right;
        switch (second.Kind)
        {
            case OperandKind2.Formula:
                right = ReadFormulaValue(second, cell);
                break;
            case OperandKind2.Reference:
                right = xgx(second, cell);
                break;
            case OperandKind2.Array:
                right = xih(second, cell);
                break;
            default:
                right = null;
                break;
        }

        // Only when both operands are arrays are they formatted pairwise. A single array operand
        // takes the scalar path below.
        if (left is Array && right is Array)
        {
            return NestedArrayZalnenor.FormatNestedPairs((Array)left, (Array)right);
        }

        // A blank becomes empty text, so blank joined with "x" gives "x".
        if (left == null)
        {
            left = "";
        }
        else if (left is DateTime)
        {
            // A date is joined as its serial number text. Double.ToString formats it with the
            // current thread culture, not the context's setting.
            double serial = DateConverter.avgo((DateTime)left, Context.afok().zqz());
            left = serial.ToString();
        }
        else
        {
            // Other values go through the single-argument ValueConverter.amjs overload. An error
            // result stops the concatenation before the right operand is converted.
            left = ValueConverter.amjs(left);
            if (left is ErrorValue)
            {
                return left;
            }
        }

        if (right == null)
        {
            right = "";
        }
        else if (right is DateTime)
        {
            double serial = DateConverter.avgo((DateTime)right, Context.afok().zqz());
            right = serial.ToString();
        }
        else
        {
            right = ValueConverter.amjs(right);
            if (right is ErrorValue)
            {
                return right;
            }
        }

        return left.ToString() + right.ToString();
    }

    /// <summary>
    /// Evaluates both children through xgw and passes them to WorksheetMath.Exponentiate, or to
    /// NestedArrayZalnenor.MapNestedArrays when either side is an array.
    /// </summary>
    private object CombineValues(RecordNode node, Cell4 cell)
    {
        RecordNode first = (RecordNode)node.Children[0];
        RecordNode second = (RecordNode)node.Children[1];
        object left = xgw(first, cell);
        object right = xgw(second, cell);

        // Blanks become 0 before the error checks, so a blank combined with 3 is evaluated as 0
        // and 3.
        if (left == null)
        {
            left = 0d;
        }
        if (right == null)
        {
            right = 0d;
        }

        if (left is ErrorValue)
        {
            return left;
        }
        if (right is ErrorValue)
        {
            return right;
        }

        if (left is Array || right is Array)
        {
            return NestedArrayZalnenor.MapNestedArrays(Context, left, right);
        }
        return WorksheetMath.Exponentiate(Context, left, right);
    }

    /// <summary>
    /// Returns (first - second) / third. For example, 10, 4 and 2 give (10 - 4) / 2 = 3.
    /// </summary>
    private object ComputeRatio(RecordNode node, Cell4 cell)
    {
        RecordNode first = (RecordNode)node.Children[0];
        RecordNode second = (RecordNode)node.Children[1];
        RecordNode third = (RecordNode)node.Children[2];
        object minuend = xgw(first, cell);
        object subtrahend = xgw(second, cell);
        object divisor = xgw(third, cell);

        // Blank first and second operands count as 0. A blank divisor, however, is a
        // division-by-zero error at once, checked before any operand is converted, so it takes
        // priority over an error in the first two operands.
        if (minuend == null)
        {
            minuend = 0d;
        }
        if (subtrahend == null)
        {
            subtrahend = 0d;
        }
        if (divisor == null)
        {
            return ErrorValue.DivisionByZero;
        }

        // Operands are converted and checked in order, so the first error among minuend,
        // subtrahend and divisor is the one returned.
        minuend = ValueConverter.amjs(minuend, Context.afok().zqz());
        if (minuend is ErrorValue)
        {
            return minuend;
        }
        subtrahend = ValueConverter.amjs(subtrahend, Context.afok().zqz());
        if (subtrahend is ErrorValue)
        {
            return subtrahend;
        }
        divisor = ValueConverter.amjs(divisor, Context.afok().zqz());
        if (divisor is ErrorValue)
        {
            return divisor;
        }

        double a = (double)minuend;
        double b = (double)subtrahend;
        double c = (double)divisor;
        // A divisor that converts to 0 gives the same error as a blank one.
        if (c == 0d)
        {
            return ErrorValue.DivisionByZero;
        }
        return (a - b) / c;
    }
}
