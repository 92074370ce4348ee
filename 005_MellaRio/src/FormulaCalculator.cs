/*
 * Evaluates the worksheet functions CEILING, AND, AVERAGE, COS, SIN, ACOS, ASIN, SINH and COSH for
 * a formula token. Each method first checks how many entries the token's ᜃ() list holds and throws
 * xf when the count is out of range. It then passes each entry with the context wk to ឫ, and most
 * methods convert the raw result into a number through bbc.ᜁ. A bfh result, whether from ឫ or from
 * conversion, is generally returned as is rather than used in arithmetic. Only AVERAGE shares
 * state: it reads and clears the mpt field around each argument, so mpt is zero when it returns
 * the average.
 */
using System;

/// <summary>
/// 工作表函数的计算。
/// </summary>
internal partial class FormulaCalculator
{
    /// <summary>
    /// 计算 CEILING：将数值向上舍入为基数的倍数。
    /// </summary>
    /// <param name="令牌">Formula Token</param>
    /// <param name="wk">Calculation context</param>
    /// <returns>Rounded value or error value</returns>
    private object CalculateCeiling(wn 令牌, abl wk)
    {
        // CEILING takes exactly two entries. Any other count throws xf, built from bsc.ᜅ and a
        // message that joins two RecordTableEnumerator.b pieces with text taken from wk, instead
        // of returning a bfh value.
        if (令牌.ᜃ().Count != 2)
        {
            int num5 = 6;
            throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num5) + wk.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num5) + wk.ᝀ());
        }
        // The number comes first. A null result makes the whole call return 0 before the second
        // entry is looked at, and the double cast below throws unless bbc.ᜁ gives back either a
        // bfh or a boxed double.
        object obj = ឫ((wn)令牌.ᜃ()[0], wk);
        if (obj == null)
        {
            return 0d;
        }
        obj = bbc.ᜁ(obj, mpu.ᜧ().mdd());
        if (obj is bfh)
        {
            return obj;
        }
        double num = (double)obj;
        // The significance is evaluated only after the number has converted without a bfh, so an
        // error in the first entry wins over one in the second.
        object obj2 = ឫ((wn)令牌.ᜃ()[1], wk);
        if (obj2 == null)
        {
            return 0d;
        }
        obj2 = bbc.ᜁ(obj2, mpu.ᜧ().mdd());
        if (obj2 is bfh)
        {
            return obj2;
        }
        double num2 = (double)obj2;
        // Either zero short-circuits to 0, which also keeps the division below from dividing by
        // zero; for example, CEILING(7, 0) gives 0 and never reaches Math.Ceiling.
        if (num == 0d)
        {
            return 0d;
        }
        if (num2 == 0d)
        {
            return 0d;
        }
        // Rounding the quotient up and multiplying back gives the next multiple at or above the
        // number: 7 and 2 give Math.Ceiling(3.5) = 4, so the result is 8.
        double num3 = Math.Ceiling(num / num2);
        if (num3 < 0d)
        {
            return bfh.ᜅ;
        }
        return num3 * num2;
    }

    /// <summary>
    /// 计算 AND。
    /// </summary>
    /// <param name="令牌">Formula Token</param>
    /// <param name="wk">Calculation context</param>
    /// <returns>Logical result or error value</returns>
    private object CalculateAnd(wn 令牌, abl wk)
    {
        // AND accepts one to thirty entries; zero or more than thirty throws xf in the same way as
        // the other functions.
        if (令牌.ᜃ().Count == 0 || 令牌.ᜃ().Count > 30)
        {
            int num2 = 16;
            throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2) + wk.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2) + wk.ᝀ());
        }
        // num counts the entries that took part in the result. If it stays zero, the call returns
        // bfh.ᜈ instead of true, so AND over nothing but ignored text or empty values is not true.
        int num = 0;
        bool result = true;
        for (int index = 0; index < 令牌.ᜃ().Count; index++)
        {
            wn item = (wn)令牌.ᜃ()[index];
            object obj = ឫ(item, wk);
            if (obj == null)
            {
                // A null value counts only when the entry's first type byte ᜁ()[0] is 22, and then
                // it forces false; any other null entry is skipped and not counted.
                if (item.ᜁ()[0] == 22)
                {
                    result = false;
                    num++;
                }
                continue;
            }
            // Errors are checked before the short-circuit below, so a bfh in a later scalar entry
            // is still returned even after result is already false.
            if (obj is bfh)
            {
                return obj;
            }
            // Once result is false, later scalar and array entries are counted but not inspected,
            // so errors nested inside a later array are not found.
            if (!result)
            {
                num++;
                continue;
            }
            // Boolean, Int32 and Double values each count, and false, 0 or 0.0 makes the result
            // false. A DateTime counts but never changes the result.
            switch (Type.GetTypeCode(obj.GetType()))
            {
                case TypeCode.Boolean:
                    if (!(bool)obj)
                    {
                        result = false;
                    }
                    num++;
                    break;
                case TypeCode.Int32:
                    if ((int)obj == 0)
                    {
                        result = false;
                    }
                    num++;
                    break;
                case TypeCode.Double:
                    if ((double)obj == 0d)
                    {
                        result = false;
                    }
                    num++;
                    break;
                case TypeCode.DateTime:
                    num++;
                    break;
                case TypeCode.String:
                    // A string is neither counted nor tested. It is ignored only when the type
                    // byte is 34 or bbc.ᜂ accepts that byte; otherwise the whole call returns
                    // bfh.ᜈ.
                    if (item.ᜁ()[0] != 34 && !bbc.ᜂ(item.ᜁ()[0]))
                    {
                        return bfh.ᜈ;
                    }
                    break;
                default:
                    // An array is read as rows of rows: each element of the outer array is cast to
                    // Array, null rows are skipped, and only Boolean, Int32 and Double cells
                    // affect the result.
                    if (obj is Array)
                    {
                        Array array = (Array)obj;
                        bool flag = false;
                        for (int row = 0; row < array.Length; row++)
                        {
                            Array cells = (Array)array.GetValue(row);
                            if (cells == null)
                            {
                                continue;
                            }
                            for (int column = 0; column < cells.Length; column++)
                            {
                                object item2 = cells.GetValue(column);
                                if (item2 == null)
                                {
                                    continue;
                                }
                                // Inside an array, a bfh cell is returned even after the result
                                // has turned false, because this check comes before the
                                // short-circuit.
                                if (item2 is bfh)
                                {
                                    return item2;
                                }
                                if (!result)
                                {
                                    continue;
                                }
                                switch (Type.GetTypeCode(item2.GetType()))
                                {
                                    case TypeCode.Boolean:
                                        if (!(bool)item2)
                                        {
                                            result = false;
                                        }
                                        flag = true;
                                        break;
                                    case TypeCode.Int32:
                                        if ((int)item2 == 0)
                                        {
                                            result = false;
                                        }
                                        flag = true;
                                        break;
                                    case TypeCode.Double:
                                        if ((double)item2 == 0d)
                                        {
                                            result = false;
                                        }
                                        flag = true;
                                        break;
                                }
                            }
                        }
                        // A whole array adds at most one to num, and only when at least one cell
                        // was Boolean, Int32 or Double; an array of text alone leaves num
                        // unchanged.
                        if (flag)
                        {
                            num++;
                        }
                    }
                    break;
            }
        }
        // For example, AND(TRUE, 0) counts two entries and returns false, while AND(TRUE) counts
        // one and returns true.
        if (num != 0)
        {
            return result;
        }
        return bfh.ᜈ;
    }

    /// <summary>
    /// 计算 AVERAGE。
    /// </summary>
    /// <param name="令牌">Formula Token</param>
    /// <param name="wk">Calculation context</param>
    /// <returns>Average or error value</returns>
    private object CalculateAverage(wn 令牌, abl wk)
    {
        // AVERAGE needs at least one entry; an empty list throws xf.
        if (令牌.ᜃ().Count == 0)
        {
            int num3 = 9;
            throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num3) + wk.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num3) + wk.ᝀ());
        }
        // num2 holds the running sum and num holds the number of values in it.
        double num2 = 0d;
        int num = 0;
        for (int index = 0; index < 令牌.ᜃ().Count; index++)
        {
            wn item = (wn)令牌.ᜃ()[index];
            object obj = ឫ(item, wk);
            if (obj == null)
            {
                continue;
            }
            // Array arguments are read row by row, as in AND. Only Double cells, and DateTime
            // cells converted by bpk.ᜀ with mpu.ᜧ().mdd(), enter the sum, while booleans and text
            // inside an array are left out.
            if (obj is Array)
            {
                Array array = (Array)obj;
                for (int row = 0; row < array.Length; row++)
                {
                    Array cells = (Array)array.GetValue(row);
                    for (int column = 0; column < cells.Length; column++)
                    {
                        object item2 = cells.GetValue(column);
                        if (item2 == null)
                        {
                            continue;
                        }
                        // A bfh cell ends the whole call at once and leaves mpt as it was.
                        if (item2 is bfh)
                        {
                            return item2;
                        }
                        switch (Type.GetTypeCode(item2.GetType()))
                        {
                            case TypeCode.Double:
                                num2 += (double)item2;
                                num++;
                                break;
                            case TypeCode.DateTime:
                                num2 += bpk.ᜀ((DateTime)item2, mpu.ᜧ().mdd());
                                num++;
                                break;
                        }
                    }
                }
                // mpt is cleared after an array so that a value left in it does not add to the
                // count for the next scalar argument.
                this.mpt = 0;
                continue;
            }
            if (obj is bfh)
            {
                return obj;
            }
            // treatAsValue becomes false when the entry's first type byte is 11, 23, 29, 33 or 34,
            // and stays true otherwise, including when ᜁ() is null. It is passed to bbc.ᜁ together
            // with mpu.
            bool treatAsValue = true;
            if (item.ᜁ() != null)
            {
                byte tokenType = item.ᜁ()[0];
                if (tokenType == 11 || tokenType == 23 || tokenType == 29 || tokenType == 33 || tokenType == 34)
                {
                    treatAsValue = false;
                }
            }
            obj = bbc.ᜁ(mpu, obj, treatAsValue);
            if (obj is bfh)
            {
                return obj;
            }
            // The cast relies on bbc.ᜁ giving back a boxed double whenever it does not give a bfh.
            num2 += (double)obj;
            // The count grows by one plus whatever mpt holds after the conversion, and mpt is then
            // reset so that the extra does not carry into the next entry. With mpt at 0,
            // AVERAGE(2, 4) sums 6 over 2 and returns 3.
            num += this.mpt + 1;
            this.mpt = 0;
        }
        // With no counted values, for example only empty entries or arrays holding no number or
        // date, the call returns bfh.ᜀ instead of dividing by zero.
        if (num != 0)
        {
            num2 /= num;
            this.mpt = 0;
            return num2;
        }
        return bfh.ᜀ;
    }

    /// <summary>
    /// 计算 COS。
    /// </summary>
    /// <param name="令牌">Formula Token</param>
    /// <param name="wk">Calculation context</param>
    /// <returns>Cosine or the converted argument when it is not a number</returns>
    private object CalculateCos(wn 令牌, abl wk)
    {
        // COS takes exactly one entry; any other count throws xf.
        if (令牌.ᜃ().Count != 1)
        {
            int num2 = 11;
            throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2) + wk.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2) + wk.ᝀ());
        }
        wn token = (wn)令牌.ᜃ()[0];
        // The value from ឫ goes straight through bbc.ᜁ. Anything other than a double, such as a
        // bfh, is returned unchanged instead of a cosine, and Math.Cos works in radians.
        object result = bbc.ᜁ(ឫ(token, wk), mpu.ᜧ().mdd());
        if (!(result is double))
        {
            return result;
        }
        return Math.Cos((double)result);
    }

    /// <summary>
    /// 计算 SIN。
    /// </summary>
    /// <param name="令牌">Formula Token</param>
    /// <param name="wk">Calculation context</param>
    /// <returns>Sine or the converted argument when it is not a number</returns>
    private object CalculateSin(wn 令牌, abl wk)
    {
        // SIN follows the same steps as COS: one entry, conversion through bbc.ᜁ, and any
        // non-double returned as is.
        if (令牌.ᜃ().Count != 1)
        {
            int num2 = 2;
            throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2) + wk.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2) + wk.ᝀ());
        }
        wn token = (wn)令牌.ᜃ()[0];
        object result = bbc.ᜁ(ឫ(token, wk), mpu.ᜧ().mdd());
        if (!(result is double))
        {
            return result;
        }
        // Math.Sin takes radians, so SIN(0) is 0 and an input of pi / 2 gives 1.
        return Math.Sin((double)result);
    }

    /// <summary>
    /// 计算 ACOS。
    /// </summary>
    /// <param name="令牌">Formula Token</param>
    /// <param name="wk">Calculation context</param>
    /// <returns>Arc cosine, error value, or the converted argument when it is not a number</returns>
    private object CalculateAcos(wn 令牌, abl wk)
    {
        // ACOS also takes exactly one entry.
        if (令牌.ᜃ().Count != 1)
        {
            int num3 = 0;
            throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num3) + wk.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num3) + wk.ᝀ());
        }
        wn token = (wn)令牌.ᜃ()[0];
        object result = bbc.ᜁ(ឫ(token, wk), mpu.ᜧ().mdd());
        if (!(result is double))
        {
            return result;
        }
        double num2 = (double)result;
        // Inputs outside -1 to 1 return bfh.ᜅ, where Math.Acos would otherwise return NaN. For
        // example, 1 passes and gives 0, while 1.5 gives bfh.ᜅ.
        if (Math.Abs(num2) > 1.0)
        {
            return bfh.ᜅ;
        }
        return Math.Acos(num2);
    }

    /// <summary>
    /// 计算 ASIN。
    /// </summary>
    /// <param name="令牌">Formula Token</param>
    /// <param name="wk">Calculation context</param>
    /// <returns>Arc sine, error value, or the converted argument when it is not a number</returns>
    private object CalculateAsin(wn 令牌, abl wk)
    {
        // ASIN takes exactly one entry.
        if (令牌.ᜃ().Count != 1)
        {
            int num3 = 10;
            throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num3) + wk.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num3) + wk.ᝀ());
        }
        wn token = (wn)令牌.ᜃ()[0];
        object result = bbc.ᜁ(ឫ(token, wk), mpu.ᜧ().mdd());
        if (!(result is double))
        {
            return result;
        }
        double num2 = (double)result;
        // Together the two bounds checks keep the input within -1 to 1, so Math.Asin never sees a
        // value it would turn into NaN; -1 gives -pi / 2.
        if (num2 > 1.0)
        {
            return bfh.ᜅ;
        }
        if (num2 < -1.0)
        {
            return bfh.ᜅ;
        }
        return Math.Asin((double)result);
    }

    /// <summary>
    /// 计算 SINH。
    /// </summary>
    /// <param name="令牌">Formula Token</param>
    /// <param name="wk">Calculation context</param>
    /// <returns>Hyperbolic sine or the converted argument when it is not a number</returns>
    private object CalculateSinh(wn 令牌, abl wk)
    {
        // SINH takes exactly one entry.
        if (令牌.ᜃ().Count != 1)
        {
            int num2 = 6;
            throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2) + wk.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2) + wk.ᝀ());
        }
        wn token = (wn)令牌.ᜃ()[0];
        object result = bbc.ᜁ(ឫ(token, wk), mpu.ᜧ().mdd());
        if (!(result is double))
        {
            return result;
        }
        // No range check is made, so a large input such as 1000 makes Math.Sinh return infinity,
        // and that double is returned as it is.
        return Math.Sinh((double)result);
    }

    /// <summary>
    /// 计算 COSH。
    /// </summary>
    /// <param name="令牌">Formula Token</param>
    /// <param name="wk">Calculation context</param>
    /// <returns>Hyperbolic cosine or the converted argument when it is not a number</returns>
    private object CalculateCosh(wn 令牌, abl wk)
    {
        // COSH takes exactly one entry, converted like the other single-entry functions.
        if (令牌.ᜃ().Count != 1)
        {
            int num2 = 7;
            throw new xf(bsc.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2) + wk.kco().ouz().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num2) + wk.ᝀ());
        }
        wn token = (wn)令牌.ᜃ()[0];
        object result = bbc.ᜁ(ឫ(token, wk), mpu.ᜧ().mdd());
        if (!(result is double))
        {
            return result;
        }
        // As with SINH, Math.Cosh overflows to positive infinity for large inputs, and that double
        // comes back rather than a bfh; COSH(0) is 1.
        return Math.Cosh((double)result);
    }
}
