/*
 * Evaluates spreadsheet-style function calls: each method reads argument nodes from A_0.ᜃ() by
 * position, passes each node with A_1 to ឫ, checks and converts the results, and then hands them
 * to a helper (wk.ᜀ, sprᾆ, spr⃐, sprᦛ) or computes the result itself. Any bfh value met along the
 * way is returned at once, so later arguments are never evaluated. Numeric arguments usually go
 * through bbc.ᜁ with mpu.ᜧ().mdd(). Any result that is not a double is returned unchanged.
 */
using System;

internal partial class sprᮧ
{
    private object mrn(wn A_0, abl A_1)
    {
        // Arguments form (range, criterion) pairs from index 0, and integer division drops an
        // unpaired last argument: 5 arguments give 2 pairs.
        int offset = 0;
        int pairCount = A_0.ᜃ().Count / 2;
        object[] ranges = new object[pairCount];
        string[] operators = new string[pairCount];
        object[] criteria = new object[pairCount];
        for (int i = 0; i < pairCount; i++)
        {
            ranges[i] = ឫ((wn)A_0.ᜃ()[i * 2 + offset], A_1);
            object valueExpression = ឫ((wn)A_0.ᜃ()[i * 2 + offset + 1], A_1);
            // The criterion must end up as a string or a bfh. sprᩊ.ᜀ splits the string into an
            // operator at [0] and a criterion value at [1].
            valueExpression = bbc.ᜀ(valueExpression);
            if (valueExpression is bfh)
            {
                return valueExpression;
            }
            string str = (string)valueExpression;
            object[] parsed = sprᩊ.ᜀ(str);
            operators[i] = (string)parsed[0];
            criteria[i] = parsed[1];
        }
        // There is no separate target argument, so the first range is passed as the target, along
        // with mode 2.
        return wk.ᜀ(A_0, this, mpu.ola(), A_1, ranges[0], ranges, operators, criteria, 2);
    }

    private object mro(wn A_0, abl A_1)
    {
        // The first argument is the target and is evaluated before any pair. If it is a bfh, no
        // range or criterion is evaluated.
        object targetExpression = ឫ((wn)A_0.ᜃ()[0], A_1);
        if (targetExpression is bfh)
        {
            return targetExpression;
        }
        int offset = 1;
        // Pairs start at index 1, so 7 arguments give (7 - 1) / 2 = 3 pairs.
        int pairCount = (A_0.ᜃ().Count - 1) / 2;
        object[] ranges = new object[pairCount];
        string[] operators = new string[pairCount];
        object[] criteria = new object[pairCount];
        for (int i = 0; i < pairCount; i++)
        {
            ranges[i] = ឫ((wn)A_0.ᜃ()[i * 2 + offset], A_1);
            object valueExpression = ឫ((wn)A_0.ᜃ()[i * 2 + offset + 1], A_1);
            valueExpression = bbc.ᜀ(valueExpression);
            if (valueExpression is bfh)
            {
                return valueExpression;
            }
            string str = (string)valueExpression;
            object[] parsed = sprᩊ.ᜀ(str);
            operators[i] = (string)parsed[0];
            criteria[i] = parsed[1];
        }
        // Mode 1 goes with the explicit target. The mrn variant passes 2 and reuses ranges[0].
        return wk.ᜀ(A_0, this, mpu.ola(), A_1, targetExpression, ranges, operators, criteria, 1);
    }

    private object mrp(wn A_0, abl A_1)
    {
        // Exactly one argument is accepted. Any other count, or a null list, throws xf with bsc.ᜅ
        // and text built from A_1.
        if (A_0.ᜃ() == null || A_0.ᜃ().Count != 1)
        {
            throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0001忓࢕ᢗ䲙㒛嚝㺟薡瞣", 9) + A_1.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u0001忓࢕ᢗ䲙㒛嚝㺟薡瞣", 9) + A_1.ᝀ());
        }
        object valueExpression = ឫ((wn)A_0.ᜃ()[0], A_1);
        // An empty (null) argument counts as zero, so the result is true.
        if (valueExpression == null)
        {
            return true;
        }
        if (valueExpression is bfh)
        {
            return valueExpression;
        }
        switch (System.Type.GetTypeCode(valueExpression.GetType()))
        {
            case System.TypeCode.Boolean:
                return !(bool)valueExpression;
            case System.TypeCode.Double:
                {
                    double number = (double)valueExpression;
                    // Only an exact 0.0 gives true: 0.0 → true, 2.5 → false.
                    return number == 0.0;
                }
            case System.TypeCode.DateTime:
                {
                    // A date is first turned into a number by bpk.ᜀ using mpu.ᜧ().mdd(), then
                    // tested against zero like a double.
                    double number = bpk.ᜀ((DateTime)valueExpression, mpu.ᜧ().mdd());
                    return number == 0.0;
                }
            default:
                // Strings and all other types give bfh.ᜈ rather than a boolean.
                return bfh.ᜈ;
        }
    }

    private object mrq(wn A_0, abl A_1)
    {
        object obj = bbc.ᜁ(ឫ((wn)A_0.ᜃ()[0], A_1), mpu.ᜧ().mdd());
        if (!(obj is double))
        {
            return obj;
        }
        // The first value must lie in the closed range [0, 1]. It is checked before the second
        // argument is evaluated, so an out-of-range value returns bfh.ᜅ without evaluating the
        // rest.
        double probability = (double)obj;
        if (probability < 0.0 || probability > 1.0)
        {
            return bfh.ᜅ;
        }
        obj = bbc.ᜁ(ឫ((wn)A_0.ᜃ()[1], A_1), mpu.ᜧ().mdd());
        if (!(obj is double))
        {
            return obj;
        }
        double second = (double)obj;
        obj = bbc.ᜁ(ឫ((wn)A_0.ᜃ()[2], A_1), mpu.ᜧ().mdd());
        if (!(obj is double))
        {
            return obj;
        }
        double third = (double)obj;
        // Only the third value has a sign check. The second value is passed on without any range
        // test.
        if (third < 0.0)
        {
            return bfh.ᜅ;
        }
        return sprᾆ.ᜇ(probability, second, third);
    }

    private object ᜱ(wn A_0, abl A_1)
    {
        object obj = bbc.ᜁ(ឫ((wn)A_0.ᜃ()[0], A_1), mpu.ᜧ().mdd());
        if (!(obj is double))
        {
            return obj;
        }
        double count = (double)obj;
        // The count must be non-negative. A fractional count is truncated toward zero by the int
        // cast below, so 3.9 becomes 3.
        if (count < 0.0)
        {
            return bfh.ᜅ;
        }
        obj = bbc.ᜁ(ឫ((wn)A_0.ᜃ()[1], A_1), mpu.ᜧ().mdd());
        if (!(obj is double))
        {
            return obj;
        }
        double mean = (double)obj;
        // Zero is rejected as well as negatives, unlike the count check above.
        if (mean <= 0.0)
        {
            return bfh.ᜅ;
        }
        obj = bbc.ᜁ(ឫ((wn)A_0.ᜃ()[2], A_1), mpu.ᜧ().mdd());
        if (!(obj is double))
        {
            return obj;
        }
        // Any nonzero third argument selects the cumulative form, for example 1 or -2.
        bool cumulative = (double)obj != 0.0;
        return spr⃐.ᜀ((int)count, mean, cumulative);
    }

    private object ᜰ(wn A_0, abl A_1)
    {
        object obj = bbc.ᜁ(ឫ((wn)A_0.ᜃ()[0], A_1), mpu.ᜧ().mdd());
        if (!(obj is double))
        {
            return obj;
        }
        double first = (double)obj;
        obj = bbc.ᜁ(ឫ((wn)A_0.ᜃ()[1], A_1), mpu.ᜧ().mdd());
        if (!(obj is double))
        {
            return obj;
        }
        double second = (double)obj;
        obj = bbc.ᜁ(ឫ((wn)A_0.ᜃ()[2], A_1), mpu.ᜧ().mdd());
        if (!(obj is double))
        {
            return obj;
        }
        double third = (double)obj;
        // The third value must be non-negative. The first two values are not range-checked here.
        if (third < 0.0)
        {
            return bfh.ᜅ;
        }
        obj = bbc.ᜁ(ឫ((wn)A_0.ᜃ()[3], A_1), mpu.ᜧ().mdd());
        if (!(obj is double))
        {
            return obj;
        }
        // A nonzero fourth argument sets the cumulative flag for sprᾆ.ᜀ.
        bool cumulative = (double)obj != 0.0;
        return sprᾆ.ᜀ(first, second, third, cumulative);
    }

    private object ᜯ(wn A_0, abl A_1)
    {
        object obj = bbc.ᜁ(ឫ((wn)A_0.ᜃ()[0], A_1), mpu.ᜧ().mdd());
        // Only a double reaches sprᾆ.ᜅ. Any other conversion result is returned as-is.
        if (obj is double a)
        {
            return sprᾆ.ᜅ(a);
        }
        return obj;
    }

    private object ᜮ(wn A_0, abl A_1)
    {
        object obj = bbc.ᜁ(ឫ((wn)A_0.ᜃ()[0], A_1), mpu.ᜧ().mdd());
        if (!(obj is double))
        {
            return obj;
        }
        double a = (double)obj;
        return sprᾆ.ᜆ(a);
    }

    private object ᜭ(wn A_0, abl A_1)
    {
        // Computes the sum of cashFlow / (1 + rate)^period over the remaining arguments, with
        // period starting at 1. Example: rate 0.1 and values 110 and 121 give 110/1.1 + 121/1.21 =
        // 100 + 100 = 200.
        double result = 0.0;
        object obj = ឫ((wn)A_0.ᜃ()[0], A_1);
        obj = bbc.ᜁ(obj, mpu.ᜧ().mdd());
        if (obj is bfh)
        {
            return obj;
        }
        double rate = (double)obj;
        // This rejects a rate at or below -1 with bfh.ᜀ, since then 1 + rate is zero or negative
        // as the base of the power.
        if (rate + 1.0 < double.Epsilon)
        {
            return bfh.ᜀ;
        }
        int period = 1;
        for (int i = 1; i < A_0.ᜃ().Count; i++)
        {
            wn expression = (wn)A_0.ᜃ()[i];
            obj = ឫ(expression, A_1);
            // An empty argument is skipped without advancing the period, so later values keep
            // their positions among the counted values.
            if (obj == null)
            {
                continue;
            }
            if (obj is bfh)
            {
                return obj;
            }
            double cashFlow;
            switch (System.Type.GetTypeCode(obj.GetType()))
            {
                case System.TypeCode.Object:
                    {
                        // An object argument is read as an array of row arrays. A non-array object
                        // leaves the switch and adds nothing.
                        Array rows = obj as Array;
                        if (rows == null)
                        {
                            break;
                        }
                        for (int j = 0; j < rows.Length; j++)
                        {
                            // Each element of the outer array is cast to Array. Inside the rows,
                            // only doubles and dates add to the sum and advance the period, while
                            // booleans and strings are skipped silently.
                            Array row = (Array)rows.GetValue(j);
                            for (int k = 0; k < row.Length; k++)
                            {
                                object item = row.GetValue(k);
                                if (item == null)
                                {
                                    continue;
                                }
                                if (item is bfh)
                                {
                                    return item;
                                }
                                switch (System.Type.GetTypeCode(item.GetType()))
                                {
                                    case System.TypeCode.Double:
                                        cashFlow = (double)item;
                                        result += cashFlow / System.Math.Pow(1.0 + rate, (double)period);
                                        period++;
                                        break;
                                    case System.TypeCode.DateTime:
                                        cashFlow = bpk.ᜀ((DateTime)item, mpu.ᜧ().mdd());
                                        result += cashFlow / System.Math.Pow(1.0 + rate, (double)period);
                                        period++;
                                        break;
                                }
                            }
                        }
                        break;
                    }
                case System.TypeCode.Boolean:
                    // A boolean given directly counts as 1 or 0, unlike booleans found inside an
                    // array.
                    cashFlow = (bool)obj ? 1.0 : 0.0;
                    result += cashFlow / System.Math.Pow(1.0 + rate, (double)period);
                    period++;
                    break;
                case System.TypeCode.Double:
                    cashFlow = (double)obj;
                    result += cashFlow / System.Math.Pow(1.0 + rate, (double)period);
                    period++;
                    break;
                case System.TypeCode.DateTime:
                    cashFlow = bpk.ᜀ((DateTime)obj, mpu.ᜧ().mdd());
                    result += cashFlow / System.Math.Pow(1.0 + rate, (double)period);
                    period++;
                    break;
                case System.TypeCode.String:
                    // A direct string must pass bxf.ᜇ and then parse with double.Parse under the
                    // current culture. Otherwise the whole call gives bfh.ᜈ.
                    if (!bxf.ᜇ((string)obj))
                    {
                        return bfh.ᜈ;
                    }
                    try
                    {
                        cashFlow = double.Parse((string)obj);
                        result += cashFlow / System.Math.Pow(1.0 + rate, (double)period);
                        period++;
                    }
                    catch
                    {
                        return bfh.ᜈ;
                    }
                    break;
            }
        }
        return result;
    }

    private object ᜬ(wn A_0, abl A_1)
    {
        // Up to five arguments are copied into a fixed array by position. Missing or null
        // arguments, and results other than doubles or strings, leave their slot at 0.0. For
        // example, arguments (0.05, 10, 100) give {0.05, 10, 100, 0, 0}.
        double[] values = new double[5];
        for (int i = 0; i < A_0.ᜃ().Count; i++)
        {
            wn expression = (wn)A_0.ᜃ()[i];
            object obj = ឫ(expression, A_1);
            if (obj != null)
            {
                if (obj is bfh)
                {
                    return obj;
                }
                switch (System.Type.GetTypeCode(obj.GetType()))
                {
                    case System.TypeCode.Double:
                        {
                            values[i] = (double)obj;
                            break;
                        }
                    // Any string argument makes the whole call return bfh.ᜈ, even a string that
                    // holds a number.
                    case System.TypeCode.String:
                        return bfh.ᜈ;
                }
            }
        }
        return sprᦛ.ᜄ(values[0], values[1], values[2], values[3], values[4]);
    }

    private object ᜫ(wn A_0, abl A_1)
    {
        // Arguments fill the five slots the same way as in ᜬ: null and non-numeric entries stay
        // 0.0, and strings give bfh.ᜈ.
        double[] values = new double[5];
        for (int i = 0; i < A_0.ᜃ().Count; i++)
        {
            wn expression = (wn)A_0.ᜃ()[i];
            object obj = ឫ(expression, A_1);
            if (obj != null)
            {
                if (obj is bfh)
                {
                    return obj;
                }
                switch (System.Type.GetTypeCode(obj.GetType()))
                {
                    case System.TypeCode.Double:
                        {
                            values[i] = (double)obj;
                            break;
                        }
                    case System.TypeCode.String:
                        return bfh.ᜈ;
                }
            }
        }
        // When both of the first two values are 0.0, the call returns bfh.ᜀ instead of calling
        // sprᦛ.ᜃ. This includes the case where they were never supplied.
        if (values[0] == 0.0 && values[1] == 0.0)
        {
            return bfh.ᜀ;
        }
        return sprᦛ.ᜃ(values[0], values[1], values[2], values[3], values[4]);
    }

    private object ᜪ(wn A_0, abl A_1)
    {
        // Arguments fill the five slots in the same way, and the values go to sprᦛ.ᜂ without
        // further checks.
        double[] values = new double[5];
        for (int i = 0; i < A_0.ᜃ().Count; i++)
        {
            wn expression = (wn)A_0.ᜃ()[i];
            object obj = ឫ(expression, A_1);
            if (obj != null)
            {
                if (obj is bfh)
                {
                    return obj;
                }
                switch (System.Type.GetTypeCode(obj.GetType()))
                {
                    case System.TypeCode.Double:
                        {
                            values[i] = (double)obj;
                            break;
                        }
                    case System.TypeCode.String:
                        return bfh.ᜈ;
                }
            }
        }
        return sprᦛ.ᜂ(values[0], values[1], values[2], values[3], values[4]);
    }
}
