/*
 * Computes the largest or smallest value across formula arguments in two ways. Each method checks
 * the argument count, evaluates each argument node with zuf, and folds the results into a running
 * extreme held in num. The flag variable marks that no value has been taken yet. EvaluateMax and
 * EvaluateMin take only doubles from arrays and accept direct booleans only when IsLogicalToken
 * approves the token. The Converted variants pass every scalar and array element through
 * ValueConverter.alep. In all four, the first ErrorValue that zuf returns for an argument ends the
 * call, and if no value was taken the result is 0.0.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
    #region

    private object EvaluateMax(FormulaNode3 node, EvalContext context)
    {
        // The argument list must exist and hold 1 to 30 entries; otherwise a FormulaException with
        // WrongArgumentCount is thrown, its message built from context.tov().afnx().lfg() and
        // context.tpl().
        if (node.qqd() == null || node.qqd().Count == 0 || node.qqd().Count > 30)
            throw new FormulaException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 9) + context.tov().afnx().lfg() + RecordTableEnumerator.b("", 9) + context.tpl());

        // num holds the running maximum, and flag stays true until a first value is taken. The
        // first value therefore replaces the 0.0 start instead of being compared with it: MAX(-3,
        // -7) gives -3, not 0.
        double num = 0.0;
        bool flag = true;

        for (int i = 0; i < node.qqd().Count; i++)
        {
            FormulaNode3 token = (FormulaNode3)node.qqd()[i];
            object obj2 = zuf(token, context);
            // A null result is skipped and leaves flag unchanged.
            if (obj2 == null)
                continue;
            // Errors propagate at once in argument order, so MAX(5, error) returns the error
            // rather than 5.
            if (obj2 is ErrorValue)
                return obj2;
            System.Array array = obj2 as System.Array;
            // An array result is read as an array of rows, each itself an array. Only double
            // elements count, so booleans and text inside arrays are ignored, and a null row is
            // skipped.
            if (array != null)
            {
                for (int j = 0; j < array.Length; j++)
                {
                    System.Array array2 = (System.Array)array.GetValue(j);
                    if (array2 == null)
                        continue;
                    for (int k = 0; k < array2.Length; k++)
                    {
                        object obj3 = array2.GetValue(k);
                        if (obj3 is double)
                        {
                            double num2 = (double)obj3;
                            if (flag || num2 > num)
                            {
                                num = num2;
                                flag = false;
                            }
                        }
                    }
                }
                continue;
            }
            switch (Type.GetTypeCode(obj2.GetType()))
            {
                case TypeCode.Boolean:
                {
                    // A direct boolean counts only when IsLogicalToken accepts this argument's
                    // token; otherwise it is ignored like text.
                    if (!IsLogicalToken(token))
                        break;
                    // TRUE counts as 1 and FALSE as 0. FALSE on an empty accumulator needs no
                    // assignment because num already starts at 0.0. Example: MAX(-5, FALSE) takes
                    // -5 first, then FALSE raises num to 0.
                    if ((bool)obj2)
                    {
                        if (flag || num < 1.0)
                            num = 1.0;
                    }
                    else if (num < 0.0)
                    {
                        num = 0.0;
                    }
                    flag = false;
                    break;
                }
                case TypeCode.Double:
                {
                    double num3 = (double)obj2;
                    if (flag || num3 > num)
                    {
                        num = num3;
                        flag = false;
                    }
                    break;
                }
                case TypeCode.DateTime:
                {
                    // A date joins the comparison as the number that atwy returns for it, given
                    // Context.aely().ytl().
                    double num4 = (double)DateConverter2.atwy((DateTime)obj2, Context.aely().ytl());
                    if (flag || num4 > num)
                    {
                        num = num4;
                        flag = false;
                    }
                    break;
                }
                case TypeCode.String:
                {
                    // Text is ignored, except that an argument whose token has 23 as its first
                    // qqb() code makes the whole call return ErrorValue.Value.
                    if (token.qqb() != null && token.qqb()[0] == 23)
                        return ErrorValue.Value;
                    break;
                }
            }
        }
        // When nothing was taken, because all arguments were null, text, unaccepted booleans or
        // arrays without doubles, the result is 0.0.
        if (flag)
            return 0.0;
        return num;
    }

    #endregion

    #region

    /// <summary>
    /// Mirrors EvaluateMax with the comparisons reversed; the count check, skipping rules and error
    /// handling are the same.
    /// </summary>
    private object EvaluateMin(FormulaNode3 node, EvalContext context)
    {
        if (node.qqd() == null || node.qqd().Count == 0 || node.qqd().Count > 30)
            throw new FormulaException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 7) + context.tov().afnx().lfg() + RecordTableEnumerator.b("", 7) + context.tpl());

        double num = 0.0;
        bool flag = true;

        for (int i = 0; i < node.qqd().Count; i++)
        {
            FormulaNode3 token = (FormulaNode3)node.qqd()[i];
            object obj2 = zuf(token, context);
            if (obj2 == null)
                continue;
            if (obj2 is ErrorValue)
                return obj2;
            System.Array array = obj2 as System.Array;
            if (array != null)
            {
                for (int j = 0; j < array.Length; j++)
                {
                    System.Array array2 = (System.Array)array.GetValue(j);
                    if (array2 == null)
                        continue;
                    for (int k = 0; k < array2.Length; k++)
                    {
                        object obj3 = array2.GetValue(k);
                        if (obj3 is double)
                        {
                            double num2 = (double)obj3;
                            // The first double found always wins through flag; later ones replace
                            // num only when smaller.
                            if (flag || num2 < num)
                            {
                                num = num2;
                                flag = false;
                            }
                        }
                    }
                }
                continue;
            }
            switch (Type.GetTypeCode(obj2.GetType()))
            {
                case TypeCode.Boolean:
                {
                    if (!IsLogicalToken(token))
                        break;
                    // TRUE sets num to 1 only if num is above 1 or nothing was taken yet. FALSE
                    // sets num to 0 when num is positive, and when nothing was taken num is
                    // already 0.0. MIN(4, TRUE) gives 1; MIN(-2, FALSE) stays -2.
                    if ((bool)obj2)
                    {
                        if (flag || num > 1.0)
                            num = 1.0;
                    }
                    else if (num > 0.0)
                    {
                        num = 0.0;
                    }
                    flag = false;
                    break;
                }
                case TypeCode.Double:
                {
                    double num3 = (double)obj2;
                    if (flag || num3 < num)
                    {
                        num = num3;
                        flag = false;
                    }
                    break;
                }
                case TypeCode.DateTime:
                {
                    double num4 = (double)DateConverter2.atwy((DateTime)obj2, Context.aely().ytl());
                    if (flag || num4 < num)
                    {
                        num = num4;
                        flag = false;
                    }
                    break;
                }
                case TypeCode.String:
                {
                    // As in EvaluateMax, ordinary text is ignored, but a first token code of 23
                    // yields ErrorValue.Value.
                    if (token.qqb() != null && token.qqb()[0] == 23)
                        return ErrorValue.Value;
                    break;
                }
            }
        }
        if (flag)
            return 0.0;
        return num;
    }

    #endregion

    #region

    /// <summary>
    /// Unlike EvaluateMax, values are not filtered by type. Every non-array result and every array
    /// element goes through ValueConverter.alep, and any ErrorValue it returns ends the call.
    /// </summary>
    private object EvaluateMaxConverted(FormulaNode3 node, EvalContext context)
    {
        if (node.qqd() == null || node.qqd().Count == 0 || node.qqd().Count > 30)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 13) + context.tov().afnx().lfg() + RecordTableEnumerator.b("", 13) + context.tpl());
        }
        double num = 0.0;
        bool flag = true;
        for (int i = 0; i < node.qqd().Count; i++)
        {
            FormulaNode3 token = (FormulaNode3)node.qqd()[i];
            object obj2 = zuf(token, context);
            if (obj2 == null)
            {
                continue;
            }
            if (obj2 is ErrorValue)
            {
                return obj2;
            }
            System.Array array = obj2 as System.Array;
            if (array == null)
            {
                // The cast below relies on alep returning either an ErrorValue or a double for a
                // non-error input.
                obj2 = ValueConverter.alep(obj2, Context.aely().ytl());
                if (obj2 is ErrorValue)
                {
                    return obj2;
                }
                double num2 = (double)obj2;
                if (flag || num2 > num)
                {
                    num = num2;
                    flag = false;
                }
                continue;
            }
            for (int j = 0; j < array.Length; j++)
            {
                System.Array array2 = (System.Array)array.GetValue(j);
                if (array2 == null)
                {
                    continue;
                }
                for (int k = 0; k < array2.Length; k++)
                {
                    // Array elements of any type, not only doubles, are converted the same way, so
                    // a single failing element makes the whole result that error.
                    object obj3 = ValueConverter.alep(array2.GetValue(k), Context.aely().ytl());
                    if (obj3 is ErrorValue)
                    {
                        return obj3;
                    }
                    double num3 = (double)obj3;
                    if (flag || num3 > num)
                    {
                        num = num3;
                        flag = false;
                    }
                }
            }
        }
        // flag is still set only when every argument was null or every array had null rows or no
        // elements.
        if (flag)
        {
            return 0.0;
        }
        return num;
    }

    #endregion

    #region

    /// <summary>
    /// Same as EvaluateMaxConverted with &lt; in place of &gt;, keeping the lowest converted value.
    /// </summary>
    private object EvaluateMinConverted(FormulaNode3 node, EvalContext context)
    {
        if (node.qqd() == null || node.qqd().Count == 0 || node.qqd().Count > 30)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, RecordTableEnumerator.b("", 15) + context.tov().afnx().lfg() + RecordTableEnumerator.b("", 15) + context.tpl());
        }
        double num = 0.0;
        bool flag = true;
        for (int i = 0; i < node.qqd().Count; i++)
        {
            FormulaNode3 token = (FormulaNode3)node.qqd()[i];
            object obj2 = zuf(token, context);
            if (obj2 == null)
            {
                continue;
            }
            if (obj2 is ErrorValue)
            {
                return obj2;
            }
            System.Array array = obj2 as System.Array;
            if (array == null)
            {
                obj2 = ValueConverter.alep(obj2, Context.aely().ytl());
                if (obj2 is ErrorValue)
                {
                    return obj2;
                }
                double num2 = (double)obj2;
                if (flag || num2 < num)
                {
                    num = num2;
                    flag = false;
                }
                continue;
            }
            for (int j = 0; j < array.Length; j++)
            {
                System.Array array2 = (System.Array)array.GetValue(j);
                if (array2 == null)
                {
                    continue;
                }
                for (int k = 0; k < array2.Length; k++)
                {
                    // Each element is converted before comparison; a null row is skipped, but any
                    // element inside a row is handed to alep.
                    object obj3 = ValueConverter.alep(array2.GetValue(k), Context.aely().ytl());
                    if (obj3 is ErrorValue)
                    {
                        return obj3;
                    }
                    double num3 = (double)obj3;
                    if (flag || num3 < num)
                    {
                        num = num3;
                        flag = false;
                    }
                }
            }
        }
        if (flag)
        {
            return 0.0;
        }
        return num;
    }

    #endregion

    /// <summary>
    /// Returns true only when the token has a qqb() code list whose first byte is 9 to 14, 29, 33
    /// or 34. A token with no list never counts, so its boolean is ignored by EvaluateMax and
    /// EvaluateMin.
    /// </summary>
    private static bool IsLogicalToken(FormulaNode3 token)
    {
        if (token.qqb() == null)
            return false;
        byte tokenCode = token.qqb()[0];
        return (tokenCode >= 9 && tokenCode <= 14) || tokenCode == 29 || tokenCode == 33 || tokenCode == 34;
    }
}
