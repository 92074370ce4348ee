/*
 * Evaluates comparison, concatenation and several two- or three-operand formula nodes. Each method
 * reads its children by position, evaluates them, and turns null, error and date values into forms
 * that helper classes can work on. Compare handles one pair of values under an operator code from
 * 9 to 14. The node methods either dispatch on each child's operand kind or call EvaluateOperand2.
 * Every date is turned into or out of a serial number through DateConverter using the workbook's
 * IsDate1904 setting, and an ErrorValue met in an operand is returned as the result, with the left
 * or earlier operand checked first.
 */
using System;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Compares two values under operator code v3 and returns a boxed bool, an ErrorValue taken
    /// from an operand, or null for any code outside 9 to 14. When one side is null, the answer is
    /// worked out here and, for numbers and dates, the null side acts as zero. With v1 null and v2
    /// = 5.0, code 9 gives true and code 13 gives false; with v2 null and v1 = 5.0 those answers
    /// swap. CriteriaComparer is used only when both sides are non-null, and v4 reaches only the
    /// code 11 path.
    /// </summary>
    private object Compare(object v1, object v2, byte v3, bool v4)
    {
        // The left error is checked first, so when both operands are errors the left one is
        // returned.
        if (v1 is ErrorValue)
        {
            return v1;
        }
        if (v2 is ErrorValue)
        {
            return v2;
        }

        TypeCode v5;
        if (v1 == null)
        {
            // Two nulls count as equal values: codes 10, 11 and 12 give true, while codes 9, 13
            // and 14 give false.
            if (v2 == null)
            {
                switch (v3)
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

            // From here v1 is null and v2 is not; each code reads v2's TypeCode and compares v2
            // with zero, or for strings with the empty string.
            switch (v3)
            {
                case 9:
                    v5 = Type.GetTypeCode(v2.GetType());
                    // For code 9 a Boolean v2 returns its own value, so a null left side gives
                    // true only against a true v2.
                    if (v5 == TypeCode.Boolean)
                    {
                        return (bool)v2;
                    }
                    switch (v5)
                    {
                        case TypeCode.Double:
                            return !((double)v2 <= 0d);
                        case TypeCode.DateTime:
                            // A date is first turned into its serial number under the workbook's
                            // 1904 setting and then tested like a double, so the same DateTime can
                            // give a different serial depending on that flag.
                            return !(DateConverter.ConvertDate((DateTime)v2, Engine.GetWorkbook().IsDate1904()) <= 0d);
                        // Any other type, such as a string, gives true for code 9.
                        default:
                            return true;
                    }
                case 10:
                    v5 = Type.GetTypeCode(v2.GetType());
                    switch (v5)
                    {
                        case TypeCode.Double:
                            return (double)v2 >= 0d;
                        case TypeCode.DateTime:
                            return DateConverter.ConvertDate((DateTime)v2, Engine.GetWorkbook().IsDate1904()) >= 0d;
                        // Under code 10, Booleans and strings fall into the default and give true.
                        default:
                            return true;
                    }
                case 11:
                    v5 = Type.GetTypeCode(v2.GetType());
                    if (v5 == TypeCode.Boolean)
                    {
                        return !(bool)v2;
                    }
                    switch (v5)
                    {
                        case TypeCode.Double:
                            return (double)v2 == 0d;
                        case TypeCode.DateTime:
                            return DateConverter.ConvertDate((DateTime)v2, Engine.GetWorkbook().IsDate1904()) == 0d;
                        // For code 11 a null side equals only an empty string; any other string,
                        // and any type not listed, gives false.
                        case TypeCode.String:
                            return (string)v2 == "";
                        default:
                            return false;
                    }
                case 12:
                    v5 = Type.GetTypeCode(v2.GetType());
                    if (v5 == TypeCode.Boolean)
                    {
                        return !(bool)v2;
                    }
                    switch (v5)
                    {
                        case TypeCode.Double:
                            return (double)v2 <= 0d;
                        case TypeCode.DateTime:
                            return DateConverter.ConvertDate((DateTime)v2, Engine.GetWorkbook().IsDate1904()) <= 0d;
                        default:
                            return false;
                    }
                case 13:
                    v5 = Type.GetTypeCode(v2.GetType());
                    switch (v5)
                    {
                        case TypeCode.Double:
                            return (double)v2 < 0d;
                        case TypeCode.DateTime:
                            return DateConverter.ConvertDate((DateTime)v2, Engine.GetWorkbook().IsDate1904()) < 0d;
                        default:
                            return false;
                    }
                case 14:
                    v5 = Type.GetTypeCode(v2.GetType());
                    if (v5 == TypeCode.Boolean)
                    {
                        return (bool)v2;
                    }
                    switch (v5)
                    {
                        case TypeCode.Double:
                            return (double)v2 != 0d;
                        case TypeCode.DateTime:
                            return DateConverter.ConvertDate((DateTime)v2, Engine.GetWorkbook().IsDate1904()) != 0d;
                        case TypeCode.String:
                            return (string)v2 != "";
                        default:
                            return true;
                    }
                default:
                    return null;
            }
        }

        // This block mirrors the one above, with v1 present and v2 null, so each test compares v1
        // with zero from the other side; for example v1 = -2.0 under code 9 gives true here.
        if (v2 == null)
        {
            switch (v3)
            {
                case 9:
                    v5 = Type.GetTypeCode(v1.GetType());
                    switch (v5)
                    {
                        case TypeCode.Double:
                            return (double)v1 < 0d;
                        case TypeCode.DateTime:
                            return DateConverter.ConvertDate((DateTime)v1, Engine.GetWorkbook().IsDate1904()) < 0d;
                        default:
                            return false;
                    }
                case 10:
                    v5 = Type.GetTypeCode(v1.GetType());
                    if (v5 == TypeCode.Boolean)
                    {
                        return !(bool)v1;
                    }
                    switch (v5)
                    {
                        case TypeCode.Double:
                            return (double)v1 <= 0d;
                        case TypeCode.DateTime:
                            return DateConverter.ConvertDate((DateTime)v1, Engine.GetWorkbook().IsDate1904()) <= 0d;
                        default:
                            return false;
                    }
                case 11:
                    v5 = Type.GetTypeCode(v1.GetType());
                    if (v5 == TypeCode.Boolean)
                    {
                        return !(bool)v1;
                    }
                    switch (v5)
                    {
                        case TypeCode.Double:
                            return (double)v1 == 0d;
                        case TypeCode.DateTime:
                            return DateConverter.ConvertDate((DateTime)v1, Engine.GetWorkbook().IsDate1904()) == 0d;
                        case TypeCode.String:
                            // A Length of zero gives the same result as the empty-string test used
                            // when v1 is null.
                            return ((string)v1).Length == 0;
                        default:
                            return false;
                    }
                case 12:
                    v5 = Type.GetTypeCode(v1.GetType());
                    switch (v5)
                    {
                        case TypeCode.Double:
                            return (double)v1 >= 0d;
                        case TypeCode.DateTime:
                            return DateConverter.ConvertDate((DateTime)v1, Engine.GetWorkbook().IsDate1904()) >= 0d;
                        default:
                            return true;
                    }
                case 13:
                    v5 = Type.GetTypeCode(v1.GetType());
                    if (v5 == TypeCode.Boolean)
                    {
                        return (bool)v1;
                    }
                    switch (v5)
                    {
                        case TypeCode.Double:
                            return (double)v1 > 0d;
                        case TypeCode.DateTime:
                            return DateConverter.ConvertDate((DateTime)v1, Engine.GetWorkbook().IsDate1904()) > 0d;
                        default:
                            return true;
                    }
                case 14:
                    v5 = Type.GetTypeCode(v1.GetType());
                    if (v5 == TypeCode.Boolean)
                    {
                        return (bool)v1;
                    }
                    switch (v5)
                    {
                        case TypeCode.Double:
                            return (double)v1 != 0d;
                        case TypeCode.DateTime:
                            return DateConverter.ConvertDate((DateTime)v1, Engine.GetWorkbook().IsDate1904()) != 0d;
                        case TypeCode.String:
                            return ((string)v1).Length != 0;
                        default:
                            return true;
                    }
                default:
                    return null;
            }
        }

        // With both values present, every code is passed to CriteriaComparer along with the
        // workbook's 1904 flag.
        switch (v3)
        {
            case 9:
                return CriteriaComparer.CompareWithCriteria(v1, v2, "", Engine.GetWorkbook().IsDate1904());
            case 10:
                return CriteriaComparer.CompareWithCriteria(v1, v2, "", Engine.GetWorkbook().IsDate1904());
            case 11:
                // Code 11 is the only path that uses CompareWithCriteriaCore and the only one that
                // forwards v4.
                return CriteriaComparer.CompareWithCriteriaCore(v1, v2, "", Engine.GetWorkbook().IsDate1904(), v4);
            case 12:
                return CriteriaComparer.CompareWithCriteria(v1, v2, "", Engine.GetWorkbook().IsDate1904());
            case 13:
                return CriteriaComparer.CompareWithCriteria(v1, v2, "", Engine.GetWorkbook().IsDate1904());
            case 14:
                return CriteriaComparer.CompareWithCriteria(v1, v2, "", Engine.GetWorkbook().IsDate1904());
            default:
                return null;
        }
    }

    /// <summary>
    /// Reads child 0 as a serial number and child 1 as a count, converts the serial to a DateTime,
    /// and returns CriteriaEvaluator.Compute on the pair; any conversion result that is not a
    /// double is returned unchanged.
    /// </summary>
    private object EvaluateCellValue(FormulaNode node, EvaluationContext ctx)
    {
        // ToNumber runs on the evaluated operand, so the first child is made numeric before use; a
        // result that is not a double, such as an ErrorValue, ends evaluation here.
        object serial = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.GetChildren()[0], ctx), Engine.GetWorkbook().IsDate1904());
        if (!(serial is double))
        {
            return serial;
        }

        // The second child is evaluated only after the first has converted to a double, so an
        // error in the first operand is returned even if the second would also fail.
        DateTime date = DateConverter.ConvertDate((double)serial, Engine.GetWorkbook().IsDate1904());
        object number = ValueConverter.ToNumber(EvaluateOperand2((FormulaNode)node.GetChildren()[1], ctx), Engine.GetWorkbook().IsDate1904());
        if (!(number is double))
        {
            return number;
        }

        // The int cast truncates toward zero, so a count of 2.9 becomes 2 and -1.5 becomes -1.
        int count = (int)NumberConverter2.ToDouble(number);
        return CriteriaEvaluator.Compute(date, count);
    }

    /// <summary>
    /// Evaluates both children of a comparison node and picks ArrayCalculator or NumberComparer for
    /// the result. Nulls are handled here and, unlike in Compare, are not treated as zero.
    /// </summary>
    private object EvaluateComparison(FormulaNode node, EvaluationContext ctx)
    {
        FormulaNode nl = (FormulaNode)node.GetChildren()[0];
        FormulaNode nr = (FormulaNode)node.GetChildren()[1];
        object op1;
        object op2;

        // Value operands are read directly, Binary operands go through EvaluateBinary and Formula
        // operands go through Evaluate2. Any other kind leaves the operand null, which the null
        // rules below then handle.
        switch (nl.GetOperandKind())
        {
            case OperandKind.Value:
                op1 = ReadValue(nl, ctx);
                break;
            case OperandKind.Binary:
                op1 = EvaluateBinary(nl, ctx);
                break;
            case OperandKind.Formula:
                op1 = Evaluate2(nl, ctx);
                break;
            default:
                op1 = null;
                break;
        }

        switch (nr.GetOperandKind())
        {
            case OperandKind.Value:
                op2 = ReadValue(nr, ctx);
                break;
            case OperandKind.Binary:
                op2 = EvaluateBinary(nr, ctx);
                break;
            case OperandKind.Formula:
                op2 = Evaluate2(nr, ctx);
                break;
            default:
                op2 = null;
                break;
        }

        // Two nulls give true, and a single null gives false unless the other side is an
        // ErrorValue, which is returned instead. For example, null against 0.0 gives false here,
        // whereas Compare would treat that null as zero.
        if (op1 == null)
        {
            if (op2 == null)
            {
                return true;
            }
            if (op2 is ErrorValue)
            {
                return op2;
            }
            return false;
        }

        // This is reached only with op1 non-null, so op1 is returned only when it is an error and
        // op2 is missing; when both are present, errors are left to the comparer.
        if (op2 == null)
        {
            if (op1 is ErrorValue)
            {
                return op1;
            }
            return false;
        }

        // An array evaluation context, or a node whose first token code is 97, sends the pair to
        // ArrayCalculator.Compare; otherwise NumberComparer.Compare receives them.
        if (ctx.IsArrayContext() || node.GetTokens()[0] == 97)
        {
            return ArrayCalculator.Compare(Engine, op1, op2);
        }

        return NumberComparer.Compare(Engine, op1, op2);
    }

    /// <summary>
    /// Joins the text forms of two operands, passing them to ArrayCalculator.Combine instead only
    /// when both operands are arrays.
    /// </summary>
    private object EvaluateConcatenation(FormulaNode node, EvaluationContext ctx)
    {
        FormulaNode nl = (FormulaNode)node.GetChildren()[0];
        FormulaNode nr = (FormulaNode)node.GetChildren()[1];
        object op1;
        object op2;

        switch (nl.GetOperandKind())
        {
            case OperandKind.Value:
                op1 = ReadValue(nl, ctx);
                break;
            case OperandKind.Binary:
                op1 = EvaluateBinary(nl, ctx);
                break;
            case OperandKind.Formula:
                op1 = Evaluate2(nl, ctx);
                break;
            default:
                op1 = null;
                break;
        }

        switch (nr.GetOperandKind())
        {
            case OperandKind.Value:
                op2 = ReadValue(nr, ctx);
                break;
            case OperandKind.Binary:
                op2 = EvaluateBinary(nr, ctx);
                break;
            case OperandKind.Formula:
                op2 = Evaluate2(nr, ctx);
                break;
            default:
                op2 = null;
                break;
        }

        // An array paired with a scalar does not take this path; it falls through to ToText below
        // like any other value.
        if (op1 is Array && op2 is Array)
        {
            return ArrayCalculator.Combine((Array)op1, (Array)op2);
        }

        // A null operand becomes the empty string, so null joined with "x" yields "x".
        if (op1 == null)
        {
            op1 = "";
        }
        else if (op1 is DateTime)
        {
            // Dates are written as their serial number under the 1904 setting through
            // double.ToString, which formats with the current culture, so the decimal separator
            // can vary between machines.
            double serial1 = DateConverter.ConvertDate((DateTime)op1, Engine.GetWorkbook().IsDate1904());
            op1 = serial1.ToString();
        }
        else
        {
            // Every other value goes through ToText. An ErrorValue result is returned at once, so
            // a left operand's error wins and the right operand is not converted.
            op1 = ValueConverter.ToText(op1);
            if (op1 is ErrorValue)
            {
                return op1;
            }
        }

        if (op2 == null)
        {
            op2 = "";
        }
        else if (op2 is DateTime)
        {
            double serial2 = DateConverter.ConvertDate((DateTime)op2, Engine.GetWorkbook().IsDate1904());
            op2 = serial2.ToString();
        }
        else
        {
            op2 = ValueConverter.ToText(op2);
            if (op2 is ErrorValue)
            {
                return op2;
            }
        }

        // Both sides now hold strings, so the result is their plain concatenation, left first.
        return op1.ToString() + op2.ToString();
    }

    /// <summary>
    /// Evaluates two operands, maps null to 0.0 and returns the first error found. Arrays go to
    /// ArrayCalculator.Combine and scalars go to NumberComparer.Combine, both with the Engine.
    /// </summary>
    private object EvaluateAggregate2(FormulaNode node, EvaluationContext ctx)
    {
        FormulaNode nl = (FormulaNode)node.GetChildren()[0];
        FormulaNode nr = (FormulaNode)node.GetChildren()[1];
        object op1 = EvaluateOperand2(nl, ctx);
        object op2 = EvaluateOperand2(nr, ctx);

        // Nulls are replaced before the error checks, so a missing operand reaches the combiners
        // as zero.
        if (op1 == null)
        {
            op1 = 0d;
        }
        if (op2 == null)
        {
            op2 = 0d;
        }
        if (op1 is ErrorValue)
        {
            return op1;
        }
        if (op2 is ErrorValue)
        {
            return op2;
        }
        // One array on either side is enough for the array path, unlike concatenation, which needs
        // both.
        if (op1 is Array || op2 is Array)
        {
            return ArrayCalculator.Combine(Engine, op1, op2);
        }

        return NumberComparer.Combine(Engine, op1, op2);
    }

    /// <summary>
    /// Computes (first - second) / third from three children. A null first or second operand counts
    /// as 0, and a null or zero third operand gives a division-by-zero error.
    /// </summary>
    private object EvaluateDivision(FormulaNode node, EvaluationContext ctx)
    {
        FormulaNode n1 = (FormulaNode)node.GetChildren()[0];
        FormulaNode n2 = (FormulaNode)node.GetChildren()[1];
        FormulaNode n3 = (FormulaNode)node.GetChildren()[2];
        object obj1 = EvaluateOperand2(n1, ctx);
        object obj2 = EvaluateOperand2(n2, ctx);
        object obj3 = EvaluateOperand2(n3, ctx);

        if (obj1 == null)
        {
            obj1 = 0d;
        }
        if (obj2 == null)
        {
            obj2 = 0d;
        }
        // A null divisor returns before any conversion, so it wins over an error in the first or
        // second operand.
        if (obj3 == null)
        {
            return ErrorValue.DivisionByZero;
        }

        // Conversion and error checks run in the order first, second, third, so the earliest
        // failing operand decides which error is returned.
        obj1 = ValueConverter.ToNumber(obj1, Engine.GetWorkbook().IsDate1904());
        if (obj1 is ErrorValue)
        {
            return obj1;
        }
        obj2 = ValueConverter.ToNumber(obj2, Engine.GetWorkbook().IsDate1904());
        if (obj2 is ErrorValue)
        {
            return obj2;
        }
        obj3 = ValueConverter.ToNumber(obj3, Engine.GetWorkbook().IsDate1904());
        if (obj3 is ErrorValue)
        {
            return obj3;
        }

        double res1 = (double)obj1;
        double res2 = (double)obj2;
        double res3 = (double)obj3;
        // The zero test runs after conversion, so a divisor that converts to 0 also gives
        // DivisionByZero; for example, 5, 1 and 0 return that error.
        if (res3 == 0d)
        {
            return ErrorValue.DivisionByZero;
        }
        // With 7, 1 and 2 the result is (7 - 1) / 2 = 3.
        return (res1 - res2) / res3;
    }
}
