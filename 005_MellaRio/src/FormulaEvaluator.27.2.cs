/*
 * Evaluates several formula functions over a parsed node tree, where node.qqd() supplies the
 * argument nodes and zuf turns each argument into a value using the shared EvalContext. Two
 * methods fold their arguments into a double total by runtime type: most values add one, and
 * doubles add their own value only when the argument's first qqb byte is in a listed set. One
 * method joins argument values into text, and the others return one or zero, array lengths, a
 * single checked value or a one-based position. Wrong argument counts throw FormulaException with
 * ErrorCode 5, and an ErrorValue produced by an argument is usually returned rather than folded
 * in.
 */
using System;
using System.Text;

internal partial class FormulaEvaluator
{
    private object EvaluateSum(FormulaNode3 node, EvalContext context)
    {
        // Accepts one to thirty arguments. A null list, an empty list or more than thirty throws
        // code 5, with a message that joins text from context.tov().afnx().lfg() and
        // context.tpl().
        if (node.qqd() == null || node.qqd().Count == 0 || node.qqd().Count > 30)
        {
            throw new FormulaException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + context.tpl());
        }

        double total = 0d;
        for (int index = 0; index < node.qqd().Count; index++)
        {
            FormulaNode3 argument = (FormulaNode3)node.qqd()[index];
            object value = this.zuf(argument, context);
            // A null argument value is skipped, so it adds nothing to the total.
            if (value == null)
                continue;

            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            switch (typeCode)
            {
                // Booleans and dates add one each, not their value.
                case TypeCode.Boolean:
                case TypeCode.DateTime:
                    total++;
                    break;
                case TypeCode.Double:
                    // A double from an argument with no qqb bytes adds one, and otherwise the
                    // first byte decides.
                    if (argument.qqb() == null || argument.qqb().Length <= 0)
                    {
                        total++;
                        break;
                    }
                    byte code = argument.qqb()[0];
                    switch (code)
                    {
                        case 23:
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
                            // Only these codes add the double itself. For example, 4.5 with first
                            // byte 36 adds 4.5, while the same 4.5 with first byte 24 adds 1.
                            total += (double)value;
                            break;
                        default:
                            total++;
                            break;
                    }
                    break;
                case TypeCode.String:
                    // A string adds one only when NameValidator.azym returns true for it.
                    if (NameValidator.azym((string)value))
                        total++;
                    break;
                default:
                    // An array adds whatever AddressHelper.aeyo returns. An ErrorValue adds
                    // nothing, and any other type adds one.
                    if (value is Array)
                        total += AddressHelper.aeyo(value);
                    else if (!(value is ErrorValue))
                        total++;
                    break;
            }
        }
        return total;
    }

    /// <summary>
    /// Follows the same fold as EvaluateSum with these differences: every string adds one, the code
    /// list adds 44, 58, 76, 90, 108 and 122 but drops 23, arrays use AddressHelper.aeyl, and
    /// non-array values of other types add nothing.
    /// </summary>
    private object EvaluateAverage2(FormulaNode3 node, EvalContext context)
    {
        if (node.qqd() == null || node.qqd().Count == 0 || node.qqd().Count > 30)
        {
            throw new FormulaException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + context.tpl());
        }

        double total = 0d;
        for (int index = 0; index < node.qqd().Count; index++)
        {
            FormulaNode3 argument = (FormulaNode3)node.qqd()[index];
            object value = this.zuf(argument, context);
            if (value == null)
                continue;

            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            switch (typeCode)
            {
                case TypeCode.Boolean:
                case TypeCode.DateTime:
                case TypeCode.String:
                    total++;
                    break;
                case TypeCode.Double:
                    if (argument.qqb() == null || argument.qqb().Length <= 0)
                    {
                        total++;
                        break;
                    }
                    byte code = argument.qqb()[0];
                    switch (code)
                    {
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
                            total += (double)value;
                            break;
                        default:
                            total++;
                            break;
                    }
                    break;
                default:
                    if (value is Array)
                        total += AddressHelper.aeyl(value);
                    break;
            }
        }
        return total;
    }

    private object EvaluateNumber2(FormulaNode3 node, EvalContext context)
    {
        // Reads only the first argument and does not check how many were given.
        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        object value = this.zuf(argument, context);
        // A null value or an empty string gives 1, an array gives AddressHelper.aeyn's result, and
        // any other value gives 0.
        if (value == null)
            return 1d;

        if (value is Array)
        {
            double result = AddressHelper.aeyn(value);
            return result;
        }

        if (value is string && ((string)value).Length == 0)
            return 1d;

        return 0d;
    }

    private object Concatenate(FormulaNode3 node, EvalContext context)
    {
        // Null values are skipped. The first ErrorValue is returned at once, and any text built
        // before it is dropped.
        StringBuilder stringBuilder = new StringBuilder();
        for (int index = 0; index < node.qqd().Count; index++)
        {
            FormulaNode3 argument = (FormulaNode3)node.qqd()[index];
            object value = this.zuf(argument, context);
            if (value == null)
                continue;

            if (value is ErrorValue)
                return value;

            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == TypeCode.Boolean)
            {
                if ((bool)value)
                    stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                else
                    stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
            }
            else if (typeCode == TypeCode.DateTime)
            {
                // A date is turned into a serial number by DateConverter2.atwy using
                // Context.aely().ytl(). StringBuilder.Append(double) then formats it with the
                // current culture.
                double serial = DateConverter2.atwy((DateTime)value, this.Context.aely().ytl());
                stringBuilder.Append(serial);
            }
            else
            {
                // Every other type, including numbers and strings, is appended through ToString.
                stringBuilder.Append(value.ToString());
            }
        }
        return stringBuilder.ToString();
    }

    private bool IsBlankText(FormulaNode3 node)
    {
        // The walk starts at the node's parent, not at the node itself, and follows qqc until it
        // reaches null. It returns true at the first ancestor whose qqa equals the b("", 3)
        // result, so a node with no parent gives false.
        for (FormulaNode3 parent = node.qqc(); parent != null; parent = parent.qqc())
        {
            string name = parent.qqa();
            if (name != null && name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3))
                return true;
        }
        return false;
    }

    private object EvaluateCount(FormulaNode3 node, EvalContext context)
    {
        // Requires exactly one argument and throws code 5 otherwise.
        if (node.qqd() == null || node.qqd().Count != 1)
        {
            throw new FormulaException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) + context.tpl());
        }

        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        // When qqb holds more than one byte and the first is 30 or 31, the result is 1 and the
        // argument is never evaluated. A single-byte qqb therefore falls through to evaluation.
        if (argument.qqb() != null && argument.qqb().Length > 1)
        {
            byte code = argument.qqb()[0];
            if (code == 30 || code == 31)
                return 1d;
        }

        object value = this.zuf(argument, context);
        if (value is ErrorValue)
            return value;

        // Array.Length counts elements across all dimensions, so a 3 by 2 array gives 6.
        if (value is Array)
        {
            Array array = (Array)value;
            return (double)array.Length;
        }

        // A null value or any non-double gives ErrorValue 8, and a double is returned unchanged.
        if (value == null || Type.GetTypeCode(value.GetType()) != TypeCode.Double)
            return (ErrorValue)8;

        return value;
    }

    private object EvaluateColumn(FormulaNode3 node, EvalContext context)
    {
        if (node.qqd() == null || node.qqd().Count == 0)
        {
            // With no arguments, a null context gives 1. Otherwise a node whose qqa matches b("",
            // 19) returns tpc() plus one and any other node returns tpd() plus one, so a zero tpc
            // gives 1. Context is checked for null only on this path.
            if (context == null)
                return 1d;
            if (node.qqa() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
                return (double)(context.tpc() + 1);
            return (double)(context.tpd() + 1);
        }

        // More than one argument throws code 5.
        if (node.qqd().Count > 1)
        {
            throw new FormulaException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + context.tpl());
        }

        FormulaNode3 argument = (FormulaNode3)node.qqd()[0];
        if (argument.qqb() != null)
        {
            // An argument whose first qqb byte is 23, 29, 30 or 31 is rejected with code 5 before
            // it is evaluated.
            byte code = argument.qqb()[0];
            if (code == 23 || code == 29 || code == 30 || code == 31)
            {
                throw new FormulaException((ErrorCode)5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + context.tov().afnx().lfg() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) + context.tpl());
            }
        }

        object value = this.zuf(argument, context);
        if (value is ErrorValue)
            return value;

        // Doubles and arrays pass through unchanged, and any other non-error value gives
        // ErrorValue 8.
        if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
            return value;

        if (value is Array)
            return value;

        return (ErrorValue)8;
    }
}
