/*
 * Evaluates several formula functions of the partial class sprᮧ. Each method except ᜀ takes a
 * parsed node wn and an evaluation context abl, and evaluates the node's arguments through ឫ. It
 * folds the results into a number, a string, an array or a bfh error value. Argument-count errors
 * throw xf, with a message built from context.kco().ouz().ᜮ() and the address from context.ᝀ().
 * For doubles, the first byte of the argument's ᜁ() array decides how the value is treated. ᜀ is a
 * separate helper that scans a chain of nodes for the text TRUE.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Fomula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using Spire.License;
using MellaRio.Core.Spreadsheet.Formatting;

internal partial class sprᮧ
{
    /// <summary>
    /// Requires 1 to 30 arguments and sums a tally over their evaluated results. Booleans and
    /// DateTimes add 1, and strings add 1 only when bxf.ᜇ accepts them. Arrays add sprᩜ.ᜁ of the
    /// array, and other values add 1 unless they are bfh. Nulls and bfh values add nothing, so
    /// arguments giving true, a rejected string and null total 1.0.
    /// </summary>
    private object ᜩ(wn node, abl context)
    {
        double total = 0.0;
        object value = null;
        int index = 0;
        string text;
        // A null list, zero arguments and more than 30 arguments all raise the same #NUM! error.
        if (node.ᜃ() == null || node.ᜃ().Count == 0 || node.ᜃ().Count > 30)
        {
            throw new xf(bsc.ᜅ, "#NUM! Could not find the first argument of function " + context.kco().ouz().ᜮ() + " at address " + context.ᝀ());
        }
        while (index < node.ᜃ().Count)
        {
            wn argument = (wn)node.ᜃ()[index];
            value = ឫ(argument, context);
            if (value != null)
            {
                switch (Type.GetTypeCode(value.GetType()))
                {
                case TypeCode.Boolean:
                case TypeCode.DateTime:
                    total += 1.0;
                    break;
                case TypeCode.String:
                    text = (string)value;
                    if (bxf.ᜇ(text))
                    {
                        total += 1.0;
                    }
                    break;
                case TypeCode.Double:
                    // A double whose argument carries no token bytes counts as one item instead of
                    // adding its value.
                    if (argument.ᜁ() == null || argument.ᜁ().Length <= 0)
                    {
                        total += 1.0;
                        break;
                    }
                    // Only the first token byte is checked. For the listed codes the double itself
                    // is added, so an argument evaluating to 4.0 adds 4.0; any other code adds
                    // 1.0.
                    switch (argument.ᜁ()[0])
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
                        total += (double)value;
                        break;
                    default:
                        total += 1.0;
                        break;
                    }
                    break;
                default:
                    // Arrays contribute whatever sprᩜ.ᜁ returns for them, while any other non-bfh
                    // object adds one.
                    if (value is Array)
                    {
                        total += sprᩜ.ᜁ(value);
                    }
                    else if (!(value is bfh))
                    {
                        total += 1.0;
                    }
                    break;
                }
            }
            index++;
        }
        return total;
    }

    /// <summary>
    /// Uses the same loop and 1-to-30 argument rule as ᜩ, with four differences. Every string adds
    /// 1 without a bxf.ᜇ test. A longer list of token codes adds the double itself. Arrays go
    /// through sprᩜ.ᜀ. Any other type, bfh included, adds nothing.
    /// </summary>
    private object ᜨ(wn node, abl context)
    {
        double total = 0.0;
        object value = null;
        int index = 0;
        if (node.ᜃ() == null || node.ᜃ().Count == 0 || node.ᜃ().Count > 30)
        {
            throw new xf(bsc.ᜅ, "#NUM! Could not find the first argument of function " + context.kco().ouz().ᜮ() + " at address " + context.ᝀ());
        }
        while (index < node.ᜃ().Count)
        {
            wn argument = (wn)node.ᜃ()[index];
            value = ឫ(argument, context);
            if (value != null)
            {
                switch (Type.GetTypeCode(value.GetType()))
                {
                case TypeCode.Boolean:
                case TypeCode.DateTime:
                case TypeCode.String:
                    total += 1.0;
                    break;
                case TypeCode.Double:
                    if (argument.ᜁ() == null || argument.ᜁ().Length <= 0)
                    {
                        total += 1.0;
                        break;
                    }
                    switch (argument.ᜁ()[0])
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
                        total += 1.0;
                        break;
                    }
                    break;
                default:
                    if (value is Array)
                    {
                        total += sprᩜ.ᜀ(value);
                    }
                    break;
                }
            }
            index++;
        }
        return total;
    }

    /// <summary>
    /// Reads only the first argument and checks no count, so an empty argument list fails at the
    /// index. A null result or an empty string gives 1.0. A non-empty string or any other non-array
    /// value gives 0.0. An array gives sprᩜ.ᜂ's result.
    /// </summary>
    private object ᜧ(wn node, abl context)
    {
        var argument = (wn)node.ᜃ()[0];
        var value = ឫ(argument, context);
        if (value != null)
        {
            if (value is string)
            {
                var text = (string)value;
                if (text.Length != 0)
                {
                    return 0.0;
                }

                return 1.0;
            }

            if (value is Array)
            {
                var result = sprᩜ.ᜂ(value);
                return result;
            }

            return 0.0;
        }
        return 1.0;
    }

    /// <summary>
    /// Concatenates the text of every argument in order and skips nulls. The first bfh value met is
    /// returned at once, dropping the text built so far. With zero arguments the result is an empty
    /// string.
    /// </summary>
    private object ᜦ(wn node, abl context)
    {
        var stringBuilder = new StringBuilder();
        var i = 0;
        while (i < node.ᜃ().Count)
        {
            var argument = (wn)node.ᜃ()[i];
            var value = ឫ(argument, context);
            if (value != null)
            {
                if (value is bfh)
                {
                    return value;
                }
                var typeCode = Type.GetTypeCode(value.GetType());
                switch (typeCode)
                {
                case TypeCode.Boolean:
                    if ((bool)value)
                    {
                        stringBuilder.Append("True");
                    }
                    else
                    {
                        stringBuilder.Append("False");
                    }
                    break;
                case TypeCode.DateTime:
                    // A DateTime is appended as the value bpk.ᜀ computes from it and
                    // mpu.ᜧ().mdd(), not as its ToString text.
                    var serial = bpk.ᜀ((DateTime)value, mpu.ᜧ().mdd());
                    stringBuilder.Append(serial);
                    break;
                default:
                    stringBuilder.Append(value.ToString());
                    break;
                }
            }
            i++;
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Walks the node.ᜅ() links starting from the node's successor, not the node itself. Returns
    /// true as soon as any node's ᜀ() text is exactly TRUE; the comparison is case-sensitive.
    /// Reaching null without a match gives false.
    /// </summary>
    private bool ᜀ(wn node)
    {
        wn current = node.ᜅ();
        var result = false;
        while (current != null)
        {
            string text = current.ᜀ();
            if (text == "TRUE")
            {
                result = true;
            }
            if (result)
            {
                return true;
            }
            current = current.ᜅ();
        }
        return false;
    }

    /// <summary>
    /// Needs exactly one argument, else a #VALUE! xf is thrown. An evaluated bfh passes through,
    /// null becomes bfh.ᜈ and a double is returned unchanged. An array gives its total element
    /// count, so a 3-by-2 array gives 6.0. Anything else gives bfh.ᜈ.
    /// </summary>
    private object ᜥ(wn node, abl context)
    {
        wn argument;
        if (node.ᜃ() != null && node.ᜃ().Count == 1)
        {
            argument = (wn)node.ᜃ()[0];
            // The test is Length greater than one, so a single-byte token array skips this
            // shortcut and is evaluated. Codes 30 and 31 return 1.0 without evaluating the
            // argument.
            if (argument.ᜁ() != null && argument.ᜁ().Length > 1)
            {
                switch (argument.ᜁ()[0])
                {
                case 30:
                case 31:
                    return 1.0;
                }
            }
            object value = ឫ(argument, context);
            if (value is bfh)
            {
                return value;
            }
            if (value == null)
            {
                return bfh.ᜈ;
            }
            if (value is Array)
            {
                Array array = (Array)value;
                return (double)array.Length;
            }
            if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
            {
                return value;
            }
            return bfh.ᜈ;
        }
        throw new xf(bsc.ᜅ, "#VALUE! Wrong number of parameters in " + context.kco().ouz().ᜮ() + " at address " + context.ᝀ());
    }

    /// <summary>
    /// With no arguments, the result comes from the context rather than an argument. It is 1.0 when
    /// context is null. When the node's own text is LINES it is context.kcp()+1; otherwise it is
    /// context.ᜧ()+1, so a value of 4 yields 5.0.
    /// </summary>
    private object ᜤ(wn node, abl context)
    {
        if (node.ᜃ() == null || node.ᜃ().Count == 0)
        {
            if (context == null)
            {
                return 1.0;
            }
            if (node.ᜀ() == "LINES")
            {
                return (double)(context.kcp() + 1);
            }
            return (double)(context.ᜧ() + 1);
        }
        if (node.ᜃ().Count > 1)
        {
            throw new xf(bsc.ᜅ, "#VALUE! Wrong number of parameters in " + context.kco().ouz().ᜮ() + " at address " + context.ᝀ());
        }
        wn argument = (wn)node.ᜃ()[0];
        // An argument whose first token byte is 23, 29, 30 or 31 is rejected with the
        // wrong-parameter error before it is evaluated.
        if (argument.ᜁ() != null)
        {
            byte tokenCode = argument.ᜁ()[0];
            switch (tokenCode)
            {
            case 23:
            case 29:
            case 30:
            case 31:
                throw new xf(bsc.ᜅ, "#VALUE! Wrong number of parameters in " + context.kco().ouz().ᜮ() + " at address " + context.ᝀ());
            }
        }
        // The evaluated result passes through when it is bfh, a double or an array. The double
        // test runs before the array test, and null or any other type becomes bfh.ᜈ.
        object obj = ឫ(argument, context);
        if (obj is bfh)
        {
            return obj;
        }
        if (obj == null)
        {
            return bfh.ᜈ;
        }
        if (Type.GetTypeCode(obj.GetType()) == TypeCode.Double)
        {
            return obj;
        }
        if (obj is Array)
        {
            return obj;
        }
        return bfh.ᜈ;
    }
}
