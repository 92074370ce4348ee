/*
 * Evaluates a group of spreadsheet formula functions. Each method takes a function token and an
 * evaluation context, reads the argument tokens from ᜃ() and evaluates them with ឫ. It then
 * returns a number, a boolean, a count, a plain value or a bfq error value. Where a method coerces
 * an argument with bbj.ᜁ and the settings object from mrd.ᜧ().mem(), a result that is not a double
 * is returned as the function's result. This lets errors flow outward. The only shared state is
 * the static table that CalculateTypeCheck builds on its first call and reuses after that.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Maps function names to the branch numbers 0 to 7 used in CalculateTypeCheck. It is null
    /// until that method first runs; after that it is built once and kept for every later call.
    /// </summary>
    private static Dictionary<string, int> typeCheckFunctionIndexes;

    private object CalculateConvertedValue(wu token, abp context)
    {
        // Only the first argument is read, and any further arguments are ignored.
        wu argument = (wu)token.ᜃ()[0];
        object value = ឫ(argument, context);
        return bbj.ᜂ(value, mrd.ᜧ().mem());
    }

    private object CalculatePeriodPayment(wu token, abp context)
    {
        // Indexes 0 to 3 are always read, so at least four arguments are expected. The count only
        // decides whether the fifth and sixth arguments are read.
        int argumentCount = token.ᜃ().Count;
        object value = bbj.ᜁ(ឫ((wu)token.ᜃ()[0], context), mrd.ᜧ().mem());
        if (!(value is double))
        {
            return value;
        }
        double rate = (double)value;

        value = bbj.ᜁ(ឫ((wu)token.ᜃ()[1], context), mrd.ᜧ().mem());
        if (!(value is double))
        {
            return value;
        }
        double period = (double)value;

        value = bbj.ᜁ(ឫ((wu)token.ᜃ()[2], context), mrd.ᜧ().mem());
        if (!(value is double))
        {
            return value;
        }
        double periodCount = (double)value;

        // The period must lie between 1 and periodCount. For example, period 0, or period 13 with
        // periodCount 12, returns bfq.ᜅ before the fourth argument is evaluated.
        if (period < 1d)
        {
            return bfq.ᜅ;
        }
        if (period > periodCount)
        {
            return bfq.ᜅ;
        }

        value = bbj.ᜁ(ឫ((wu)token.ᜃ()[3], context), mrd.ᜧ().mem());
        if (!(value is double))
        {
            return value;
        }
        double presentValue = (double)value;

        // These are the defaults when the optional arguments are missing. The fifth argument is
        // read only when there are more than four, and the sixth only when there are more than
        // five.
        double futureValue = 0d;
        double paymentType = 0d;
        if (argumentCount > 4)
        {
            value = bbj.ᜁ(ឫ((wu)token.ᜃ()[4], context), mrd.ᜧ().mem());
            if (!(value is double))
            {
                return value;
            }
            futureValue = (double)value;

            if (argumentCount > 5)
            {
                value = bbj.ᜁ(ឫ((wu)token.ᜃ()[5], context), mrd.ᜧ().mem());
                if (!(value is double))
                {
                    return value;
                }
                paymentType = (double)value;
            }
        }

        // Only a negative payment type is rejected, so 0, 1 or 2 all reach sprᦙ.ᜃ unchanged.
        if (paymentType < 0d)
        {
            return bfq.ᜅ;
        }
        return sprᦙ.ᜃ(rate, period, periodCount, presentValue, futureValue, paymentType);
    }

    private object CalculateInternalRateOfReturn(wu token, abp context)
    {
        object value = ឫ((wu)token.ᜃ()[0], context);
        // An array argument is treated as rows of cells. Its first cell is the leading value, and
        // the rest come from the first column of the later rows, or from the later columns of the
        // row when there is only one.
        if (value is Array)
        {
            Array rows = (Array)value;
            object item = rows.GetValue(0);
            if (!(item is Array))
            {
                return bfq.ᜅ;
            }
            object first = bbj.ᜁ(((Array)item).GetValue(0), mrd.ᜧ().mem());
            if (!(first is double))
            {
                return first;
            }
            double firstValue = (double)first;

            ArrayList values = new ArrayList();
            if (rows.Length > 1)
            {
                // In the column layout, null cells and rows that are not arrays are skipped, and
                // an error cell ends the call and is returned. Doubles are kept, dates are turned
                // into numbers by bpr.ᜀ, and cells of any other type are dropped.
                for (int row = 1; row < rows.Length; row++)
                {
                    item = rows.GetValue(row);
                    if (!(item is Array))
                    {
                        continue;
                    }
                    object cell = ((Array)item).GetValue(0);
                    if (cell == null)
                    {
                        continue;
                    }
                    if (cell is bfq)
                    {
                        return cell;
                    }
                    switch (Type.GetTypeCode(cell.GetType()))
                    {
                        case TypeCode.Double:
                            values.Add(cell);
                            break;
                        case TypeCode.DateTime:
                            values.Add((object)bpr.ᜀ((DateTime)cell, mrd.ᜧ().mem()));
                            break;
                    }
                }
            }
            else
            {
                Array cells = (Array)rows.GetValue(0);
                // In the row layout each non-null cell is coerced by bbj.ᜁ, and the first one that
                // is not a double is returned instead of skipped. For example, the row [-100, 60,
                // 60] gives firstValue -100 and cashFlows [60, 60].
                for (int column = 1; column < cells.Length; column++)
                {
                    object cell = cells.GetValue(column);
                    if (cell == null)
                    {
                        continue;
                    }
                    cell = bbj.ᜁ(cell, mrd.ᜧ().mem());
                    if (!(cell is double))
                    {
                        return cell;
                    }
                    values.Add(cell);
                }
            }

            // At least one value after the first is needed, so a lone cell such as [[-100]] yields
            // bfq.ᜅ.
            if (values.Count < 1)
            {
                return bfq.ᜅ;
            }
            double[] cashFlows = (double[])values.ToArray(typeof(double));
            // The guess stays 0.1 unless the second argument evaluates to a double. Any other
            // result keeps the default rather than returning an error.
            double guess = 0.1;
            if (token.ᜃ().Count > 1)
            {
                value = ឫ((wu)token.ᜃ()[1], context);
                if (value is double)
                {
                    guess = (double)value;
                }
            }
            afv calculator = new afv();
            return calculator.ᜀ(firstValue, cashFlows, guess);
        }

        // In the scalar path an error is passed through, a non-number gives bfq.ᜈ, and every path
        // from here on returns an error.
        if (value is bfq)
        {
            return value;
        }
        if (!(value is double))
        {
            return bfq.ᜈ;
        }
        if (token.ᜃ().Count <= 1)
        {
            return bfq.ᜅ;
        }
        value = ឫ((wu)token.ᜃ()[1], context);
        if (value is double)
        {
            // Adding 1 and comparing with double.Epsilon sends -1 or below to bfq.ᜈ: -1 + 1 = 0 is
            // not above Epsilon. Any other number gets bfq.ᜅ.
            if ((double)value + 1d <= double.Epsilon)
            {
                return bfq.ᜈ;
            }
            return bfq.ᜅ;
        }
        if (value is bfq)
        {
            return value;
        }
        return bfq.ᜈ;
    }

    private object CalculateIsError(wu token, abp context)
    {
        object value = ឫ((wu)token.ᜃ()[0], context);
        // Both errors and jagged arrays are handed to akl.ᜀ for the answer, and any other value,
        // null included, gives false.
        if (value is bfq)
        {
            return akl.ᜀ((bfq)value);
        }
        if (value is object[][])
        {
            return akl.ᜀ((object[][])value);
        }
        return false;
    }

    private object CalculateIfError(wu token, abp context)
    {
        object value = ឫ((wu)token.ᜃ()[0], context);
        if (value is bfq)
        {
            // Only these seven error values cause the second argument to be evaluated. Any other
            // value, including any bfq value outside the list, is returned as it is and the second
            // argument is never evaluated.
            switch ((bfq)value)
            {
                case bfq.ᜀ:
                case bfq.ᜂ:
                case bfq.ᜃ:
                case bfq.ᜄ:
                case bfq.ᜅ:
                case bfq.ᜆ:
                case bfq.ᜈ:
                    return ឫ((wu)token.ᜃ()[1], context);
            }
        }
        return value;
    }

    private object CalculateIsErr(wu token, abp context)
    {
        object value = ឫ((wu)token.ᜃ()[0], context);
        // Any array result gives true without its contents being examined.
        if (value is Array)
        {
            return true;
        }
        if (value is bfq)
        {
            // This is the list from CalculateIfError without bfq.ᜂ, so that value gives false
            // here.
            switch ((bfq)value)
            {
                case bfq.ᜀ:
                case bfq.ᜃ:
                case bfq.ᜄ:
                case bfq.ᜅ:
                case bfq.ᜆ:
                case bfq.ᜈ:
                    return true;
            }
        }
        return false;
    }

    private object CalculateIsNotAvailable(wu token, abp context)
    {
        object value = ឫ((wu)token.ᜃ()[0], context);
        if (value is bfq)
        {
            // True only for bfq.ᜂ, the value that CalculateIsErr leaves out.
            return (bfq)value == bfq.ᜂ;
        }
        return false;
    }

    private object CalculateIsNumber(wu token, abp context)
    {
        object value = ឫ((wu)token.ᜃ()[0], context);
        if (value == null)
        {
            return false;
        }
        // Arrays are judged by sprᩚ.ᜃ. A scalar is numeric only when it is a double or a DateTime,
        // so text holding digits gives false.
        if (value is Array)
        {
            return sprᩚ.ᜃ(value);
        }
        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Double:
            case TypeCode.DateTime:
                return true;
        }
        return false;
    }

    private object CalculateAreas(wu token, abp context)
    {
        wu argument = (wu)token.ᜃ()[0];
        // The first byte of the argument's token data picks the result. Code 17 evaluates the
        // argument and returns its value, code 21 returns the count of its sub-tokens as an int,
        // and any other code returns 1d.
        byte tokenCode = argument.ᜁ()[0];
        if (tokenCode == 17)
        {
            return ឫ(argument, context);
        }
        if (tokenCode == 21)
        {
            return argument.ᜃ().Count;
        }
        return 1d;
    }

    private object CalculateTypeCheck(wu token, abp context)
    {
        // The argument is evaluated before the name is checked, so it is evaluated even when the
        // method returns null.
        object value = ឫ((wu)token.ᜃ()[0], context);
        string functionName = token.ᜀ();
        // The branch is chosen by the token's name, and a null name or one missing from the table
        // returns null.
        if (functionName == null)
        {
            return null;
        }
        if (typeCheckFunctionIndexes == null)
        {
            Dictionary<string, int> indexes = new Dictionary<string, int>(8);
            indexes.Add(RecordTableEnumerator.b("", 3), 0);
            indexes.Add(RecordTableEnumerator.b("", 3), 1);
            indexes.Add(RecordTableEnumerator.b("", 3), 2);
            indexes.Add(RecordTableEnumerator.b("", 3), 3);
            indexes.Add(RecordTableEnumerator.b("", 3), 4);
            indexes.Add(RecordTableEnumerator.b("", 3), 5);
            indexes.Add(RecordTableEnumerator.b("", 3), 6);
            indexes.Add(RecordTableEnumerator.b("", 3), 7);
            typeCheckFunctionIndexes = indexes;
        }
        int index;
        if (!typeCheckFunctionIndexes.TryGetValue(functionName, out index))
        {
            return null;
        }
        switch (index)
        {
            case 0:
                // Branch 0 returns an error argument unchanged, gives false for null, and
                // otherwise tests whether the value is a bool.
                if (value is bfq)
                {
                    return value;
                }
                if (value == null)
                {
                    return false;
                }
                return value is bool;
            case 1:
                return sprἷ.ᜀ(value);
            case 2:
                return sprἷ.ᜁ(value);
            // Branches 3, 4 and 6 also pass the settings object used for coercion; the others give
            // sprἷ the value alone.
            case 3:
                return sprἷ.ᜀ(value, mrd.ᜧ().mem());
            case 4:
                return sprἷ.ᜁ(value, mrd.ᜧ().mem());
            case 5:
                return sprἷ.ᜂ(value);
            case 6:
                return sprἷ.ᜂ(value, mrd.ᜧ().mem());
            case 7:
                return sprἷ.ᜃ(value);
        }
        return null;
    }

    private object CalculateIsReference(wu token, abp context)
    {
        wu argument = (wu)token.ᜃ()[0];
        byte[] tokenData = argument.ᜁ();
        // With no token bytes the argument is evaluated. A null result gives false and an aqb
        // gives true, while strings and any other value give true only when the argument's name
        // equals a fixed string.
        if (tokenData == null || tokenData.Length == 0)
        {
            object value = ឫ(argument, context);
            if (value == null)
            {
                return false;
            }
            if (value is string)
            {
                return argument.ᜀ() == RecordTableEnumerator.b("", 9);
            }
            if (value is aqb)
            {
                return true;
            }
            return argument.ᜀ() == RecordTableEnumerator.b("", 9);
        }

        // The first token byte decides the answer. The first group gives true and the second false
        // without evaluating the argument.
        switch (tokenData[0])
        {
            case 36:
            case 37:
            case 44:
            case 45:
            case 58:
            case 59:
            case 68:
            case 69:
            case 76:
            case 77:
            case 90:
            case 91:
            case 100:
            case 101:
            case 108:
            case 109:
            case 122:
            case 123:
                return true;
            case 22:
            case 23:
            case 28:
            case 29:
            case 30:
            case 31:
            case 32:
            case 64:
            case 96:
                return false;
            case 35:
            case 67:
            case 99:
                // These codes look up an entry in mrd.omn().ᜇ(), and an empty list gives false.
                // Otherwise the two bytes after the code are read as a 16-bit index counting from
                // 1, so a stored 3 selects entry 2. The result is true when that entry's ᜀ(0, 0,
                // false) is not null.
                if (mrd.omn().ᜇ().Count == 0)
                {
                    return false;
                }
                ushort nameIndex = BitConverter.ToUInt16(tokenData, 1);
                ajr name = mrd.omn().ᜇ().ᜁ(nameIndex - 1);
                return name.ᜀ(0, 0, false) != null;
            default:
                // Any other code is evaluated, and it counts as true only when the result is an
                // aqb.
                object result = ឫ(argument, context);
                return result is aqb;
        }
    }

    private object CalculateIsBlank(wu token, abp context)
    {
        wu argument = (wu)token.ᜃ()[0];
        object value = ឫ(argument, context);
        // Only a null result counts, so zero, false or any string give false.
        return value == null;
    }
}
