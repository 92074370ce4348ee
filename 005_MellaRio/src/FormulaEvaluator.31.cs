/*
 * Evaluates the argument lists of formula nodes and hands the resolved values to calculation
 * functions. Each method evaluates child nodes through zuf in order and returns the first
 * ErrorValue it meets. Blank (null) arguments get default values. Other values are converted to
 * numbers with ValueConverter.alen or turned into text, and some methods choose the target
 * function by the node name from qqa(). EvaluateLookupFunction fills the static FunctionTable.baxn
 * name-to-index map on its first call, and every later call reuses it. A null result means the
 * name was null or matched no function.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections;
using System.Collections.Generic;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Resolves all arguments to numbers and passes them to the calculator; a blank fifth argument defaults to 12.
    /// </summary>
    private object EvaluateRangeArgs(FormulaNode3 node, EvalContext evalContext)
    {
        // One slot per argument; arguments are evaluated left to right, so an error in an earlier
        // argument is returned before later ones are looked at.
        double[] values = new double[node.qqd().Count];
        for (int index = 0; index < node.qqd().Count; index++)
        {
            object value = zuf((FormulaNode3)node.qqd()[index], evalContext);
            // A blank argument becomes 0, except the fifth (index 4), which becomes 12.
            if (value == null)
            {
                values[index] = 0.0;
                if (index == 4)
                {
                    values[index] = 12.0;
                }
                continue;
            }
            if (value is ErrorValue)
            {
                return value;
            }
            // The Context overload is expected to yield a double on success, since the result is
            // cast directly below.
            object converted = ValueConverter.alen(Context, value, false);
            if (converted is ErrorValue)
            {
                return converted;
            }
            values[index] = (double)converted;
        }
        // The first four slots are read unconditionally, so the node must carry at least four
        // arguments.
        double first = values[0];
        double second = values[1];
        double third = values[2];
        double fourth = values[3];
        // A fifth argument that is present but blank was already set to 12 in the loop; a fifth
        // argument that is absent gets 12 here, so (a, b, c, d) and (a, b, c, blank) both pass
        // 12.0.
        return Calculator.jtz(first, second, third, fourth, (values.Length > 4) ? values[4] : 12.0);
    }

    /// <summary>
    /// Resolves two numeric arguments and an optional text argument.
    /// </summary>
    private object EvaluateTextArgs(FormulaNode3 node, EvalContext evalContext)
    {
        // Only the first two arguments are numeric; a blank one counts as 0.
        double[] values = new double[2];
        string text = "";
        for (int index = 0; index < 2; index++)
        {
            object value = zuf((FormulaNode3)node.qqd()[index], evalContext);
            if (value == null)
            {
                values[index] = 0.0;
                continue;
            }
            if (value is ErrorValue)
            {
                return value;
            }
            object converted = ValueConverter.alen(Context, value, false);
            if (converted is ErrorValue)
            {
                return converted;
            }
            values[index] = (double)converted;
        }
        // The third argument is optional; when it is absent or blank, the text stays empty.
        if (node.qqd().Count > 2)
        {
            object third = zuf((FormulaNode3)node.qqd()[2], evalContext);
            if (third != null)
            {
                if (third is ErrorValue)
                {
                    return third;
                }
                // Non-text values such as numbers are passed on in their ToString form.
                text = third.ToString();
            }
        }
        return CalendarFunctions.ajld(values[0], values[1], text);
    }

    /// <summary>
    /// Resolves a numeric first argument followed by two text arguments.
    /// </summary>
    private object EvaluateDoubleAndStrings(FormulaNode3 node, EvalContext evalContext)
    {
        // The first argument goes straight into conversion, so an error from evaluation or from
        // conversion is caught by the single check below.
        object value = zuf((FormulaNode3)node.qqd()[0], evalContext);
        value = ValueConverter.alen(Context, value, false);
        if (value is ErrorValue)
        {
            return value;
        }
        double number = (double)value;
        value = zuf((FormulaNode3)node.qqd()[1], evalContext);
        if (value is ErrorValue)
        {
            return value;
        }
        // The second and third arguments are used as text via ToString, with no numeric
        // conversion.
        string right = value.ToString();
        value = zuf((FormulaNode3)node.qqd()[2], evalContext);
        if (value is ErrorValue)
        {
            return value;
        }
        string right2 = value.ToString();
        return CalendarFunctions.ajld(number, right, right2);
    }

    /// <summary>
    /// Resolves numeric arguments and dispatches to the date based calculations by function name.
    /// </summary>
    private object EvaluateExtendedFunction(FormulaNode3 node, EvalContext evalContext)
    {
        // Blank arguments default to 0 unless the function name below gives that position a
        // different default.
        double[] values = new double[node.qqd().Count];
        for (int index = 0; index < node.qqd().Count; index++)
        {
            object value = zuf((FormulaNode3)node.qqd()[index], evalContext);
            if (value == null)
            {
                values[index] = 0.0;
                string name = node.qqa();
                // For SelectorINC, a blank fifth argument (index 4) becomes 1000.
                if (name == "SelectorINC")
                {
                    if (index == 4)
                    {
                        values[index] = 1000.0;
                    }
                }
                else if (name == "RANGEСКО    РОСТЬ")
                {
                    // For this name, a blank fourth argument (index 3) becomes 1000.
                    if (index == 3)
                    {
                        values[index] = 1000.0;
                    }
                }
                continue;
            }
            if (value is ErrorValue)
            {
                return value;
            }
            object converted = ValueConverter.alen(Context, value, false);
            if (converted is ErrorValue)
            {
                return converted;
            }
            values[index] = (double)converted;
        }
        string functionName = node.qqa();
        if (functionName == null)
        {
            return null;
        }
        if (functionName == "SelectorINC")
        {
            // The first three values are turned into dates using the setting from
            // Context.aely().ytl(). The sixth argument is required, and the seventh defaults to 0.
            // The int casts truncate, so 2.9 becomes 2.
            return Calculator.jtx(DateConverter2.atwy(values[0], Context.aely().ytl()), DateConverter2.atwy(values[1], Context.aely().ytl()), DateConverter2.atwy(values[2], Context.aely().ytl()), values[3], values[4], (int)values[5], (int)((values.Length > 6) ? values[6] : 0.0));
        }
        if (functionName == "RANGEСКОРОСТЬ")
        {
            // Two dates and a number are required. The fourth value defaults to 1000 when absent,
            // and the fifth defaults to 0 and is truncated to int.
            return Calculator.jtw(DateConverter2.atwy(values[0], Context.aely().ytl()), DateConverter2.atwy(values[1], Context.aely().ytl()), values[2], (values.Length > 3) ? values[3] : 1000.0, (values.Length > 4) ? ((int)values[4]) : 0);
        }
        // A name that matches neither function yields null.
        return null;
    }

    /// <summary>
    /// Collects the text values of up to the given number of arguments and dispatches by function name.
    /// </summary>
    private object EvaluateStringList(FormulaNode3 node, EvalContext evalContext, int maxArguments)
    {
        ArrayList items = new ArrayList();
        // Evaluates the smaller of maxArguments and the actual argument count; for example,
        // maxArguments 3 with 5 arguments evaluates only the first 3.
        for (int index = 0; index < maxArguments && index < node.qqd().Count; index++)
        {
            object value = zuf((FormulaNode3)node.qqd()[index], evalContext);
            if (value == null)
            {
                // Blank arguments are skipped entirely, so they take no slot in the text array.
                continue;
            }
            if (value is ErrorValue)
            {
                return value;
            }
            // This overload adds the value's text to the list; the cast below expects every added
            // item to be a string.
            ValueConverter.alen(items, value);
        }
        string[] texts = new string[items.Count];
        for (int j = 0; j < texts.Length; j++)
        {
            texts[j] = (string)items[j];
        }
        string name = node.qqa();
        if (name == null)
        {
            return null;
        }
        // MAXVALUE and MINVALUE receive the same collected texts but go to different calendar
        // functions.
        if (name == "MAXVALUE")
        {
            return CalendarFunctions.ajld(texts);
        }
        if (name == "MINVALUE")
        {
            return CalendarFunctions.ajlg(texts);
        }
        return null;
    }

    /// <summary>
    /// Returns the first argument when it is text or an error, otherwise an empty string.
    /// </summary>
    private object EvaluateFirstArgOrEmpty(FormulaNode3 node, EvalContext evalContext)
    {
        // Text passes through, an error is returned as is, and blank or non-text values such as
        // numbers give "".
        object value = zuf((FormulaNode3)node.qqd()[0], evalContext);
        if (value != null)
        {
            if (!(value is ErrorValue))
            {
                if (value is string)
                {
                    return (string)value;
                }
                return "";
            }
            return (ErrorValue)value;
        }
        return "";
    }

    /// <summary>
    /// Converts the arguments to text and dispatches to the matching text or date function.
    /// </summary>
    private object EvaluateLookupFunction(FormulaNode3 node, EvalContext evalContext, int argumentCount)
    {
        // Every key in the lookup map is produced by passing this value to
        // RecordTableEnumerator.b.
        int stringKey = 6;
        string[] texts = new string[argumentCount];
        // Reads exactly argumentCount children, so the node must have at least that many; blank
        // arguments become "".
        for (int i = 0; i < argumentCount; i++)
        {
            object value = zuf((FormulaNode3)node.qqd()[i], evalContext);
            if (value == null)
            {
                texts[i] = "";
                continue;
            }
            if (value is ErrorValue)
            {
                return value;
            }
            texts[i] = value.ToString();
        }
        string name = node.qqa();
        if (name == null)
        {
            return null;
        }
        // The map is built only when the static field is still null, then stored and shared by
        // later calls; the values 0 to 17 match the switch cases below.
        if (FunctionTable.baxn == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
            dictionary.Add(RecordTableEnumerator.b("", stringKey), 0);
            dictionary.Add(RecordTableEnumerator.b("", stringKey), 1);
            dictionary.Add(RecordTableEnumerator.b("", stringKey), 2);
            dictionary.Add(RecordTableEnumerator.b("", stringKey), 3);
            dictionary.Add(RecordTableEnumerator.b("", stringKey), 4);
            dictionary.Add(RecordTableEnumerator.b("", stringKey), 5);
            dictionary.Add(RecordTableEnumerator.b("", stringKey), 6);
            dictionary.Add(RecordTableEnumerator.b("", stringKey), 7);
            dictionary.Add(RecordTableEnumerator.b("", stringKey), 8);
            dictionary.Add(RecordTableEnumerator.b("", stringKey), 9);
            dictionary.Add(RecordTableEnumerator.b("", stringKey), 10);
            dictionary.Add(RecordTableEnumerator.b("", stringKey), 11);
            dictionary.Add(RecordTableEnumerator.b("", stringKey), 12);
            dictionary.Add(RecordTableEnumerator.b("", stringKey), 13);
            dictionary.Add(RecordTableEnumerator.b("", stringKey), 14);
            dictionary.Add(RecordTableEnumerator.b("", stringKey), 15);
            dictionary.Add(RecordTableEnumerator.b("", stringKey), 16);
            dictionary.Add(RecordTableEnumerator.b("", stringKey), 17);
            FunctionTable.baxn = dictionary;
        }
        // A name missing from the map falls through to the null return at the end.
        if (FunctionTable.baxn.TryGetValue(name, out var functionIndex))
        {
            switch (functionIndex)
            {
                case 0:
                    // The second argument is optional here. When it is present, a blank counts as
                    // 0; otherwise it is converted to a number, passed through NumberConverter.jtg
                    // and truncated to int.
                    if (node.qqd().Count > 1)
                    {
                        object second = zuf((FormulaNode3)node.qqd()[1], evalContext);
                        if (second == null)
                        {
                            second = 0.0;
                        }
                        else
                        {
                            second = ValueConverter.alen(Context, second, false);
                            if (second is ErrorValue)
                            {
                                return second;
                            }
                        }
                        return CalendarFunctions.ajls(texts[0], (int)NumberConverter.jtg(second));
                    }
                    return CalendarFunctions.ajls(texts[0]);
                case 1:
                    return CalendarFunctions.ajlg(texts[0]);
                case 2:
                    // Same optional second-argument handling as case 0, but the result goes to a
                    // different function.
                    if (node.qqd().Count > 1)
                    {
                        object second = zuf((FormulaNode3)node.qqd()[1], evalContext);
                        if (second == null)
                        {
                            second = 0.0;
                        }
                        else
                        {
                            second = ValueConverter.alen(Context, second, false);
                            if (second is ErrorValue)
                            {
                                return second;
                            }
                        }
                        return CalendarFunctions.ajld(texts[0], (int)NumberConverter.jtg(second));
                    }
                    return CalendarFunctions.ajld(texts[0]);
                case 3:
                    return CalendarFunctions.ajlj(texts[0]);
                case 4:
                    return CalendarFunctions.ajli(texts[0]);
                case 5:
                    return CalendarFunctions.ajlr(texts[0]);
                case 6:
                    return CalendarFunctions.ajle(texts[0]);
                case 7:
                    return CalendarFunctions.ajlp(texts[0]);
                case 8:
                    // Uses texts[1], so this case needs argumentCount of at least 2.
                    return CalendarFunctions.ajld(texts[0], texts[1]);
                case 9:
                    return CalendarFunctions.ajlq(texts[0]);
                case 10:
                    return CalendarFunctions.ajlk(texts[0]);
                case 11:
                    return CalendarFunctions.ajlm(texts[0]);
                case 12:
                    return CalendarFunctions.ajll(texts[0]);
                case 13:
                    {
                        // The second argument is read unconditionally here. Its converted value is
                        // cast straight to double rather than passed through NumberConverter.jtg.
                        object second = zuf((FormulaNode3)node.qqd()[1], evalContext);
                        if (second == null)
                        {
                            second = 0.0;
                        }
                        else
                        {
                            second = ValueConverter.alen(Context, second, false);
                            if (second is ErrorValue)
                            {
                                return second;
                            }
                        }
                        return CalendarFunctions.ajld(texts[0], (double)second);
                    }
                case 14:
                    return CalendarFunctions.ajlh(texts[0]);
                case 15:
                    return CalendarFunctions.ajlo(texts[0]);
                case 16:
                    return CalendarFunctions.ajln(texts[0]);
                case 17:
                    // Like case 8, this case reads texts[1] and needs two text arguments.
                    return CalendarFunctions.ajlg(texts[0], texts[1]);
            }
        }
        return null;
    }
}
