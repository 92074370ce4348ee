/*
 * Evaluates several spreadsheet formula functions over a parsed token tree, plus one ancestor
 * check. Each evaluation method takes a RecordNode whose Children are the argument tokens and the
 * Cell4 being computed, and evaluates arguments one at a time through xgw. Results come back boxed
 * as doubles, strings, arrays or ErrorValue, and several methods stop at the first ErrorValue they
 * meet. Argument-count violations raise FormulaException with ErrorCode3.egv and a message built
 * from the cell's uay().agqk().loo() and FormatPosition(). Some paths choose behaviour from the
 * first byte of an argument token's Data.
 */
using System;
using System.Linq;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator4
{
    /// <summary>
    /// Collects up to five numeric arguments by position and passes them to
    /// FinancialFunctions.SolveLogRate. Slots whose argument is null or of a type other than Double
    /// or String stay 0.0, so an omitted argument reaches the solver as zero.
    /// </summary>
    private object ReduceToFiveValues(RecordNode A_0, Cell4 A_1)
    {
        object obj = null;
        TypeCode typeCode;
        double[] array = new double[5];
        int num = 0;
        while (num < A_0.Children.Count)
        {
            RecordNode operatorToken = (RecordNode)A_0.Children[num];
            obj = xgw(operatorToken, A_1);
            if (obj != null)
            {
                typeCode = Type.GetTypeCode(obj.GetType());
                if (obj is ErrorValue)
                {
                    return obj;
                }
                // An ErrorValue result is returned before this switch runs, and any string
                // argument turns the whole result into ErrorValue.Value.
                switch (typeCode)
                {
                    case TypeCode.String:
                        return ErrorValue.Value;
                    case TypeCode.Double:
                        // The slot index is the argument's position. For example, children
                        // evaluating to 0.1, null and 100 produce the array {0.1, 0, 100, 0, 0}.
                        array[num] = (double)obj;
                        break;
                    default:
                        break;
                }
            }
            num++;
        }
        return FinancialFunctions.SolveLogRate(array[0], array[1], array[2], array[3], array[4]);
    }

    /// <summary>
    /// Accumulates a total over 1 to 255 arguments; more or fewer throws. Depending on the
    /// argument's type and token, it adds either the argument's own value or a count of 1. Null
    /// results and ErrorValue add nothing.
    /// </summary>
    private object SumNumericValues(RecordNode A_0, Cell4 A_1)
    {
        double num = 0.0;
        object obj = null;
        if (A_0.Children == null || A_0.Children.Count == 0 || A_0.Children.Count > 255)
        {
            throw new FormulaException(ErrorCode3.egv, RecordTableEnumerator.b("", 16) + A_1.uay().agqk().loo() + RecordTableEnumerator.b("", 16) + A_1.FormatPosition());
        }
        for (int i = 0; i < A_0.Children.Count; i++)
        {
            RecordNode operatorToken = (RecordNode)A_0.Children[i];
            obj = xgw(operatorToken, A_1);
            if (obj == null)
            {
                continue;
            }
            switch (Type.GetTypeCode(obj.GetType()))
            {
                case TypeCode.Boolean:
                case TypeCode.DateTime:
                    // Inside the switch, continue moves straight to the next argument, so nothing
                    // after the switch runs for these cases.
                    num += 1.0;
                    continue;
                case TypeCode.Double:
                    {
                        byte[] data = operatorToken.Data;
                        if (data == null || data.Length <= 0)
                        {
                            num += 1.0;
                            continue;
                        }
                        // The first byte of the argument token decides whether the double is added
                        // as its value or counted as 1. For example, 5.0 from a token starting
                        // with 23 adds 5, but the same 5.0 from a token starting with 30 adds 1.
                        switch (data[0])
                        {
                            case 23:
                            case 24:
                            case 35:
                            case 36:
                            case 37:
                            case 45:
                            case 59:
                            case 67:
                            case 68:
                            case 69:
                            case 77:
                            case 91:
                            case 99:
                            case 100:
                            case 101:
                            case 109:
                            case 123:
                                num += (double)obj;
                                break;
                            default:
                                num += 1.0;
                                break;
                        }
                        continue;
                    }
                case TypeCode.String:
                    {
                        string text = (string)obj;
                        // Only strings that NameValidator.bbkg accepts count; other strings add
                        // nothing.
                        if (NameValidator.bbkg(text))
                        {
                            num += 1.0;
                        }
                        continue;
                    }
            }
            // This is reached only for type codes not handled above. An array adds the count from
            // CountLeafElements, an ErrorValue adds nothing, and any other object adds 1.
            if (obj is Array)
            {
                num += NestedArrayZalnenor.CountLeafElements(obj);
            }
            else if (!(obj is ErrorValue))
            {
                num += 1.0;
            }
        }
        return num;
    }

    /// <summary>
    /// Follows the same pattern as SumNumericValues but with different rules. Every string counts
    /// 1, the token bytes that add the raw value form a different set, and objects that are neither
    /// recognised primitives nor arrays, including ErrorValue, add nothing.
    /// </summary>
    private object AggregateNumbers(RecordNode A_0, Cell4 A_1)
    {
        double num = 0.0;
        if (A_0.Children == null || A_0.Children.Count == 0 || A_0.Children.Count > 255)
        {
            throw new FormulaException(ErrorCode3.egv, RecordTableEnumerator.b("", 17) + A_1.uay().agqk().loo() + RecordTableEnumerator.b("", 17) + A_1.FormatPosition());
        }
        for (int i = 0; i < A_0.Children.Count; i++)
        {
            RecordNode operatorToken = (RecordNode)A_0.Children[i];
            object obj = xgw(operatorToken, A_1);
            if (obj == null)
            {
                continue;
            }
            switch (Type.GetTypeCode(obj.GetType()))
            {
                case TypeCode.Boolean:
                case TypeCode.DateTime:
                case TypeCode.String:
                    num += 1.0;
                    break;
                case TypeCode.Double:
                    {
                        byte[] data = operatorToken.Data;
                        if (data == null || data.Length <= 0)
                        {
                            num += 1.0;
                            break;
                        }
                        // This set adds 44, 58, 76, 90, 108 and 122 and leaves out 23 compared
                        // with SumNumericValues. For example, a token starting with 23 adds its
                        // value there but counts 1 here.
                        switch (data[0])
                        {
                            case 24:
                            case 35:
                            case 36:
                            case 37:
                            case 44:
                            case 45:
                            case 58:
                            case 59:
                            case 67:
                            case 68:
                            case 69:
                            case 76:
                            case 77:
                            case 90:
                            case 91:
                            case 99:
                            case 100:
                            case 101:
                            case 108:
                            case 109:
                            case 122:
                            case 123:
                                num += (double)obj;
                                break;
                            default:
                                num += 1.0;
                                break;
                        }
                        break;
                    }
                default:
                    if (obj is Array)
                    {
                        // Arrays contribute CountNestedLength here, not the CountLeafElements used
                        // by SumNumericValues.
                        num += NestedArrayZalnenor.CountNestedLength(obj);
                    }
                    break;
            }
        }
        return num;
    }

    /// <summary>
    /// Evaluates only the first argument. It returns 1.0 for a null result or an empty string, the
    /// CountNestedElements count for an array, and 0.0 for everything else, including ErrorValue
    /// and non-empty strings.
    /// </summary>
    private object CoerceToDouble(RecordNode A_0, Cell4 A_1)
    {
        object obj = xgw((RecordNode)A_0.Children[0], A_1);
        if (obj != null)
        {
            if (obj is Array)
            {
                return (double)NestedArrayZalnenor.CountNestedElements(obj);
            }
            if (obj is string && ((string)obj).Length == 0)
            {
                return 1.0;
            }
            return 0.0;
        }
        return 1.0;
    }

    /// <summary>
    /// Joins argument results into one string and skips null results. The first ErrorValue is
    /// returned at once, so any text built so far is discarded.
    /// </summary>
    private object ConcatenateAsText(RecordNode A_0, Cell4 A_1)
    {
        object obj = null;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

        for (int i = 0; i < A_0.Children.Count; i++)
        {
            RecordNode operatorToken = (RecordNode)A_0.Children[i];
            obj = xgw(operatorToken, A_1);
            if (obj == null)
            {
                continue;
            }
            if (obj is ErrorValue)
            {
                return obj;
            }
            TypeCode typeCode = Type.GetTypeCode(obj.GetType());
            if (typeCode == TypeCode.Boolean)
            {
                if ((bool)obj)
                {
                    stringBuilder.Append("True");
                }
                else
                {
                    stringBuilder.Append("False");
                }
                continue;
            }
            switch (typeCode)
            {
                case TypeCode.DateTime:
                    {
                        // A DateTime is converted to a number with DateConverter.avgo using
                        // Context.afok().zqz(), and that number is appended.
                        // StringBuilder.Append(double) formats it with the current culture.
                        double num = DateConverter.avgo((DateTime)obj, Context.afok().zqz());
                        stringBuilder.Append(num);
                        break;
                    }
                default:
                    stringBuilder.Append(obj.ToString());
                    break;
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Walks up from the node's parent and returns true at the first ancestor named "CELL". The
    /// node's own Name is never checked, and a node without a parent gives false.
    /// </summary>
    private bool IsNamedReference(RecordNode A_0)
    {
        RecordNode parent = A_0.Parent;
        while (parent != null)
        {
            string text;
            if ((text = parent.Name) != null && text == "CELL")
            {
                return true;
            }
            parent = parent.Parent;
        }
        return false;
    }

    /// <summary>
    /// Requires exactly one argument, otherwise it throws. It returns the argument's double, the
    /// total element count of an array (Array.Length counts every dimension), or ErrorValue.Value
    /// for other types.
    /// </summary>
    private object EvaluateSingleArgument2(RecordNode A_0, Cell4 A_1)
    {
        object obj;
        if (A_0.Children != null && A_0.Children.Count == 1)
        {
            RecordNode argument = (RecordNode)A_0.Children[0];
            if (argument.Data != null && argument.Data.Length > 1)
            {
                // A token whose Data has at least two bytes and starts with 30 or 31 yields 1.0
                // without being evaluated.
                switch (argument.Data[0])
                {
                    case 30:
                    case 31:
                        return 1.0;
                }
            }
            obj = xgw(argument, A_1);
            if (obj is ErrorValue)
            {
                return obj;
            }
            if (obj is Array)
            {
                Array array = (Array)obj;
                return (double)array.Length;
            }
            if (Type.GetTypeCode(obj.GetType()) != TypeCode.Double)
            {
                return ErrorValue.Value;
            }
            return obj;
        }
        throw new FormulaException(ErrorCode3.egv, RecordTableEnumerator.b("Pic", 9) + A_1.uay().agqk().loo() + RecordTableEnumerator.b("Pic", 9) + A_1.FormatPosition());
    }

    /// <summary>
    /// With no arguments, it returns 1.0 when there is no cell. Otherwise it returns uax() + 1 or
    /// ube() + 1 on the cell, chosen by comparing the node's Name with a decoded string.
    /// </summary>
    private object ResolveReferenceValue(RecordNode A_0, Cell4 A_1)
    {
        if (A_0.Children == null || A_0.Children.Count == 0)
        {
            if (A_1 == null)
            {
                return 1.0;
            }
            if (A_0.Name == RecordTableEnumerator.b("", 11))
            {
                return (double)(A_1.uax() + 1);
            }
            return (double)(A_1.ube() + 1);
        }
        if (A_0.Children.Count > 1)
        {
            throw new FormulaException(ErrorCode3.egv, RecordTableEnumerator.b("Pic", 11) + A_1.uay().agqk().loo() + RecordTableEnumerator.b("Pic", 11) + A_1.FormatPosition());
        }
        RecordNode operatorToken = (RecordNode)A_0.Children[0];
        if (operatorToken.Data != null)
        {
            // Tokens with non-empty Data starting with 23, 29, 30 or 31 are rejected before
            // evaluation with the same exception used for too many arguments.
            byte num = operatorToken.Data[0];
            if (num == 23 || num == 29 || num == 30 || num == 31)
            {
                throw new FormulaException(ErrorCode3.egv, RecordTableEnumerator.b("Pic", 11) + A_1.uay().agqk().loo() + RecordTableEnumerator.b("Pic", 11) + A_1.FormatPosition());
            }
        }
        object obj = xgw(operatorToken, A_1);
        if (obj is ErrorValue)
        {
            return obj;
        }
        // Doubles and arrays pass through unchanged; any other non-error result becomes
        // ErrorValue.Value.
        if (Type.GetTypeCode(obj.GetType()) == TypeCode.Double)
        {
            return obj;
        }
        if (obj is Array)
        {
            return obj;
        }
        return ErrorValue.Value;
    }
}
