/*
 * These four methods fold a node's arguments into one number: mqk and mqm keep the largest value,
 * mql and mqn the smallest. Each checks that the node has 1 to 30 arguments and evaluates each one
 * through ឫ with A_1. A flag records whether any value has been taken, so the first counted value
 * always sets the result. A bfh result from any argument is returned at once. mqk and mql skip
 * non-double array members and count booleans or strings only for certain codes, while mqm and mqn
 * convert every value with bbc.ᜀ; if nothing is counted, the result is 0.0.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᮧ
{
    /// <summary>
    /// Keeps the largest value, taking numbers from arrays, doubles and converted dates directly
    /// and booleans only for listed codes.
    /// </summary>
    private object mqk(wn A_0, abl A_1)
    {
        // A null list, an empty list or more than 30 arguments throws xf; the message joins the
        // RecordTableEnumerator.b text with values read from A_1.
        if (A_0.ᜃ() == null || A_0.ᜃ().Count == 0 || A_0.ᜃ().Count > 30)
        {
            throw new xf(bsc.ᜅ, RecordTableEnumerator.b("", 9) + A_1.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 9) + A_1.ᝀ());
        }
        // num holds the running result and flag turns true once a value is counted; without flag a
        // first negative value could never replace the initial 0.0.
        double num = 0.0;
        bool flag = false;
        for (int i = 0; i < A_0.ᜃ().Count; i++)
        {
            wn wn = (wn)A_0.ᜃ()[i];
            object obj = ឫ(wn, A_1);
            double num2 = 0.0;
            switch (obj)
            {
                // A null argument adds nothing, and a bfh result stops the whole fold and becomes
                // the return value.
                case null:
                    continue;
                case bfh _:
                    return obj;
            }
            // Each element of the outer array is cast to an inner array; null inner arrays are
            // skipped and, within them, only boxed doubles are compared, so booleans and strings
            // in arrays are ignored.
            if (obj is System.Array array)
            {
                for (int j = 0; j < array.Length; j++)
                {
                    System.Array array2 = (System.Array)array.GetValue(j);
                    if (array2 == null)
                    {
                        continue;
                    }
                    for (int k = 0; k < array2.Length; k++)
                    {
                        object obj2 = array2.GetValue(k);
                        if (!(obj2 is double))
                        {
                            continue;
                        }
                        num2 = (double)obj2;
                        if (!flag || num2 > num)
                        {
                            num = num2;
                        }
                        flag = true;
                    }
                }
                continue;
            }
            switch (Type.GetTypeCode(obj.GetType()))
            {
                case TypeCode.Boolean:
                    if (wn.ᜁ() != null)
                    {
                        // Only the first code in wn.ᜁ() is checked; for any code not listed, or
                        // when ᜁ() is null, the boolean is ignored.
                        switch (wn.ᜁ()[0])
                        {
                            case 9:
                            case 10:
                            case 11:
                            case 12:
                            case 13:
                            case 14:
                            case 29:
                            case 33:
                            case 34:
                                if ((bool)obj)
                                {
                                    // True counts as 1 and false as 0; for example, with num 0.5 a
                                    // true raises num to 1, while a false leaves it, since 0.5 is
                                    // not below 0.
                                    if (num < 1.0 || !flag)
                                    {
                                        num = 1.0;
                                    }
                                }
                                else if (num < 0.0)
                                {
                                    num = 0.0;
                                }
                                flag = true;
                                break;
                        }
                    }
                    continue;
                case TypeCode.DateTime:
                    // Dates become numbers through bpk.ᜀ with mpu.ᜧ().mdd() and then go through
                    // the same comparison as doubles.
                    num2 = bpk.ᜀ((DateTime)obj, mpu.ᜧ().mdd());
                    break;
                case TypeCode.String:
                    // A string ends the fold with bfh.ᜈ only when the first code is 23; otherwise
                    // it is skipped.
                    if (wn.ᜁ() != null && wn.ᜁ()[0] == 23)
                    {
                        return bfh.ᜈ;
                    }
                    continue;
                case TypeCode.Double:
                    num2 = (double)obj;
                    break;
                default:
                    continue;
            }
            // Shared comparison for dates and doubles; booleans, strings and arrays reach it only
            // through their own branches above.
            if (!flag || num2 > num)
            {
                num = num2;
            }
            flag = true;
        }
        // With no counted values, for example every argument null, this returns 0.0.
        return num;
    }
    /// <summary>
    /// Keeps the smallest value by the same rules as mqk, with every comparison reversed.
    /// </summary>
    private object mql(wn A_0, abl A_1)
    {
        if (A_0.ᜃ() == null || A_0.ᜃ().Count == 0 || A_0.ᜃ().Count > 30)
        {
            throw new xf(bsc.ᜅ, RecordTableEnumerator.b("", 17) + A_1.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 17) + A_1.ᝀ());
        }
        double num = 0.0;
        bool flag = false;
        for (int i = 0; i < A_0.ᜃ().Count; i++)
        {
            wn tree = (wn)A_0.ᜃ()[i];
            object obj = ឫ(tree, A_1);
            double num4 = 0.0;
            switch (obj)
            {
                case null:
                    continue;
                case bfh _:
                    return obj;
            }
            if (obj is System.Array array)
            {
                for (int j = 0; j < array.Length; j++)
                {
                    System.Array array3 = (System.Array)array.GetValue(j);
                    if (array3 == null)
                    {
                        continue;
                    }
                    for (int k = 0; k < array3.Length; k++)
                    {
                        object obj3 = array3.GetValue(k);
                        if (!(obj3 is double))
                        {
                            continue;
                        }
                        num4 = (double)obj3;
                        if (!flag || num4 < num)
                        {
                            num = num4;
                        }
                        flag = true;
                    }
                }
                continue;
            }
            switch (Type.GetTypeCode(obj.GetType()))
            {
                case TypeCode.Boolean:
                    if (tree.ᜁ() != null)
                    {
                        switch (tree.ᜁ()[0])
                        {
                            case 9:
                            case 10:
                            case 11:
                            case 12:
                            case 13:
                            case 14:
                            case 29:
                            case 33:
                            case 34:
                                if ((bool)obj)
                                {
                                    // True lowers num to 1 only if num is above 1 or nothing has
                                    // been counted; for example, num 3 then false gives 0.
                                    if (num > 1.0 || !flag)
                                    {
                                        num = 1.0;
                                    }
                                }
                                else if (num > 0.0)
                                {
                                    num = 0.0;
                                }
                                flag = true;
                                break;
                        }
                    }
                    continue;
                case TypeCode.DateTime:
                    num4 = bpk.ᜀ((DateTime)obj, mpu.ᜧ().mdd());
                    break;
                case TypeCode.String:
                    if (tree.ᜁ() != null && tree.ᜁ()[0] == 23)
                    {
                        return bfh.ᜈ;
                    }
                    continue;
                case TypeCode.Double:
                    num4 = (double)obj;
                    break;
                default:
                    continue;
            }
            // Here the running value moves only when the new value is smaller, or when it is the
            // first value counted.
            if (!flag || num4 < num)
            {
                num = num4;
            }
            flag = true;
        }
        return num;
    }
    /// <summary>
    /// Keeps the largest value but converts every argument and every array member with bbc.ᜀ
    /// instead of skipping non-doubles.
    /// </summary>
    private object mqm(wn A_0, abl A_1)
    {
        if (A_0.ᜃ() == null || A_0.ᜃ().Count == 0 || A_0.ᜃ().Count > 30)
        {
            throw new xf(bsc.ᜅ, RecordTableEnumerator.b("", 18) + A_1.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 18) + A_1.ᝀ());
        }
        double num = 0.0;
        bool flag = false;
        for (int i = 0; i < A_0.ᜃ().Count; i++)
        {
            wn wn = (wn)A_0.ᜃ()[i];
            object obj = ឫ(wn, A_1);
            double num2 = 0.0;
            switch (obj)
            {
                case null:
                    continue;
                case bfh _:
                    return obj;
            }
            if (obj is System.Array array)
            {
                for (int j = 0; j < array.Length; j++)
                {
                    System.Array array2 = (System.Array)array.GetValue(j);
                    if (array2 == null)
                    {
                        continue;
                    }
                    for (int k = 0; k < array2.Length; k++)
                    {
                        // Each member goes through bbc.ᜀ with mpu.ᜧ().mdd(); a bfh result is
                        // returned at once, and any other result is cast to double, so bbc.ᜀ must
                        // yield either a bfh or a boxed double.
                        object obj2 = bbc.ᜀ(array2.GetValue(k), mpu.ᜧ().mdd());
                        if (obj2 is bfh)
                        {
                            return obj2;
                        }
                        num2 = (double)obj2;
                        if (!flag || num2 > num)
                        {
                            num = num2;
                        }
                        flag = true;
                    }
                }
                continue;
            }
            // Single values take the same conversion, so there is no per-code handling here:
            // booleans, dates and strings all depend on what bbc.ᜀ returns.
            obj = bbc.ᜀ(obj, mpu.ᜧ().mdd());
            if (obj is bfh)
            {
                return obj;
            }
            num2 = (double)obj;
            if (!flag || num2 > num)
            {
                num = num2;
            }
            flag = true;
        }
        // With no counted values, the result is 0.0.
        return num;
    }
    /// <summary>
    /// Keeps the smallest value with the same conversion rules as mqm.
    /// </summary>
    private object mqn(wn A_0, abl A_1)
    {
        if (A_0.ᜃ() == null || A_0.ᜃ().Count == 0 || A_0.ᜃ().Count > 30)
        {
            throw new xf(bsc.ᜅ, RecordTableEnumerator.b("", 13) + A_1.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 13) + A_1.ᝀ());
        }
        double num = 0.0;
        bool flag = false;
        for (int i = 0; i < A_0.ᜃ().Count; i++)
        {
            wn wn = (wn)A_0.ᜃ()[i];
            object obj = ឫ(wn, A_1);
            double num2 = 0.0;
            switch (obj)
            {
                case null:
                    continue;
                case bfh _:
                    return obj;
            }
            if (obj is System.Array array)
            {
                for (int j = 0; j < array.Length; j++)
                {
                    System.Array array2 = (System.Array)array.GetValue(j);
                    if (array2 == null)
                    {
                        continue;
                    }
                    for (int k = 0; k < array2.Length; k++)
                    {
                        // The first bfh from conversion ends the fold even if smaller numbers were
                        // already seen.
                        object obj2 = bbc.ᜀ(array2.GetValue(k), mpu.ᜧ().mdd());
                        if (obj2 is bfh)
                        {
                            return obj2;
                        }
                        num2 = (double)obj2;
                        if (!flag || num2 < num)
                        {
                            num = num2;
                        }
                        flag = true;
                    }
                }
                continue;
            }
            obj = bbc.ᜀ(obj, mpu.ᜧ().mdd());
            if (obj is bfh)
            {
                return obj;
            }
            num2 = (double)obj;
            // For example, arguments 4, then an array holding 2 and 7, give 4, then 2, and 2 is
            // returned.
            if (!flag || num2 < num)
            {
                num = num2;
            }
            flag = true;
        }
        return num;
    }
}
