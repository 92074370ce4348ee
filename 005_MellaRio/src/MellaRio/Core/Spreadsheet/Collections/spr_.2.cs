/*
 * Evaluates several formula functions for sprᮤ. Each one takes an argument node A_0 and a context
 * A_1, evaluates every child through ឫ, and folds the results into a boxed double or a bfq value.
 * ᜭ discounts a series of values by a rate. ᜬ, ᜫ and ᜪ gather up to five numbers by position and
 * hand them to sprᦙ. ᜩ, ᜨ and ᜧ count arguments by their runtime type. ᜭ, ᜬ, ᜫ and ᜪ return the
 * first bfq value that ឫ produces, while the counting methods do not stop on one.
 */
using System;
using System.Data;
namespace MellaRio.Core.Spreadsheet.Collections {
internal partial class sprᮤ
{
    /// <summary>
    /// Sums each value divided by (1 + rate) raised to its period. The rate is the first argument,
    /// converted through bbj.ᜁ. Periods start at 1 and rise only for values that are actually
    /// added. For rate 0.1 and values 100 and 200 the result is 100 / 1.1 + 200 / 1.21 ≈ 90.909 +
    /// 165.289 = 256.198.
    /// </summary>
    private object ᜭ(wu A_0, abp A_1)
    {
        double total = 0d;
        object value = ឫ((wu)A_0.ᜃ()[0], A_1);
        // The rate is converted before use, and a bfq result from the conversion is returned
        // unchanged instead of being cast to double.
        value = bbj.ᜁ(value, mrd.ᜧ().mem());
        if (value is bfq)
        {
            return value;
        }
        double rate = (double)value;
        // A rate of -1 gives 0 < Epsilon and returns bfq.ᜀ. A rate such as -1.5 is also rejected,
        // so the divisor (1 + rate)^period is never zero or negative.
        if (rate + 1d < double.Epsilon)
        {
            return bfq.ᜀ;
        }
        // Exponent for the next value that is added; because it advances only after an addition,
        // skipped blanks do not shift later discounts.
        int period = 1;
        for (int argIndex = 1; argIndex < A_0.ᜃ().Count; argIndex++)
        {
            wu argument = (wu)A_0.ᜃ()[argIndex];
            value = ឫ(argument, A_1);
            // Null arguments are skipped without using up a period.
            if (value == null)
            {
                continue;
            }
            if (value is bfq)
            {
                return value;
            }
            double cashFlow;
            // Type codes with no case here, such as integers, fall through the switch and add
            // nothing.
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Object:
                    // An array result is read as an array of row arrays. Only Double and DateTime
                    // items add to the total: a bfq item is returned, null items are skipped, and
                    // booleans or strings inside the array are ignored.
                    if (value is Array)
                    {
                        Array rows = (Array)value;
                        for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
                        {
                            Array row = (Array)rows.GetValue(rowIndex);
                            for (int columnIndex = 0; columnIndex < row.Length; columnIndex++)
                            {
                                object item = row.GetValue(columnIndex);
                                if (item == null)
                                {
                                    continue;
                                }
                                if (item is bfq)
                                {
                                    return item;
                                }
                                switch (Type.GetTypeCode(item.GetType()))
                                {
                                    case TypeCode.Double:
                                        cashFlow = (double)item;
                                        total += cashFlow / Math.Pow(1d + rate, period);
                                        period++;
                                        break;
                                    case TypeCode.DateTime:
                                        // Dates become numbers through bpr.ᜀ, using the same
                                        // mrd.ᜧ().mem() setting that was used to convert the rate.
                                        cashFlow = bpr.ᜀ((DateTime)item, mrd.ᜧ().mem());
                                        total += cashFlow / Math.Pow(1d + rate, period);
                                        period++;
                                        break;
                                }
                            }
                        }
                    }
                    break;
                case TypeCode.Boolean:
                    // A boolean given directly counts as 1 or 0, unlike a boolean found inside an
                    // array.
                    cashFlow = (bool)value ? 1d : 0d;
                    total += cashFlow / Math.Pow(1d + rate, period);
                    period++;
                    break;
                case TypeCode.Double:
                    cashFlow = (double)value;
                    total += cashFlow / Math.Pow(1d + rate, period);
                    period++;
                    break;
                case TypeCode.DateTime:
                    cashFlow = bpr.ᜀ((DateTime)value, mrd.ᜧ().mem());
                    total += cashFlow / Math.Pow(1d + rate, period);
                    period++;
                    break;
                case TypeCode.String:
                    // A string must pass bxj.ᜇ and then parse with double.Parse under the current
                    // culture; failing either check returns bfq.ᜈ.
                    if (!bxj.ᜇ((string)value))
                    {
                        return bfq.ᜈ;
                    }
                    try
                    {
                        cashFlow = double.Parse((string)value);
                        total += cashFlow / Math.Pow(1d + rate, period);
                        period++;
                    }
                    catch
                    {
                        return bfq.ᜈ;
                    }
                    break;
            }
        }
        return total;
    }

    /// <summary>
    /// Evaluates up to five arguments into a fixed array by position and passes all five to sprᦙ.ᜄ.
    /// A null argument, an absent trailing argument, or a value that is neither a double nor a
    /// string leaves its slot at 0. A string returns bfq.ᜈ. For arguments 5, blank, 2 the call
    /// receives 5, 0, 2, 0, 0.
    /// </summary>
    private object ᜬ(wu A_0, abp A_1)
    {
        double[] values = new double[5];
        for (int index = 0; index < A_0.ᜃ().Count; index++)
        {
            wu argument = (wu)A_0.ᜃ()[index];
            object value = ឫ(argument, A_1);
            if (value == null)
            {
                continue;
            }
            if (value is bfq)
            {
                return value;
            }
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == TypeCode.Double)
            {
                // The slot index equals the argument position, so a skipped argument keeps the
                // later ones in their places.
                values[index] = (double)value;
            }
            else if (typeCode == TypeCode.String)
            {
                return bfq.ᜈ;
            }
        }
        return sprᦙ.ᜄ(values[0], values[1], values[2], values[3], values[4]);
    }

    /// <summary>
    /// Gathers up to five positional numbers the same way ᜬ does, then passes them to sprᦙ.ᜃ.
    /// </summary>
    private object ᜫ(wu A_0, abp A_1)
    {
        double[] values = new double[5];
        for (int index = 0; index < A_0.ᜃ().Count; index++)
        {
            wu argument = (wu)A_0.ᜃ()[index];
            object value = ឫ(argument, A_1);
            if (value == null)
            {
                continue;
            }
            if (value is bfq)
            {
                return value;
            }
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == TypeCode.Double)
            {
                values[index] = (double)value;
            }
            else if (typeCode == TypeCode.String)
            {
                return bfq.ᜈ;
            }
        }
        // When the first two slots are both 0, whether given as 0 or left blank, bfq.ᜀ is returned
        // and sprᦙ.ᜃ is never called.
        if (values[0] == 0d && values[1] == 0d)
        {
            return bfq.ᜀ;
        }
        return sprᦙ.ᜃ(values[0], values[1], values[2], values[3], values[4]);
    }

    /// <summary>
    /// Uses the same positional gathering as ᜬ with no extra check, and hands the five values to
    /// sprᦙ.ᜂ.
    /// </summary>
    private object ᜪ(wu A_0, abp A_1)
    {
        double[] values = new double[5];
        for (int index = 0; index < A_0.ᜃ().Count; index++)
        {
            wu argument = (wu)A_0.ᜃ()[index];
            object value = ឫ(argument, A_1);
            if (value == null)
            {
                continue;
            }
            if (value is bfq)
            {
                return value;
            }
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == TypeCode.Double)
            {
                values[index] = (double)value;
            }
            else if (typeCode == TypeCode.String)
            {
                return bfq.ᜈ;
            }
        }
        return sprᦙ.ᜂ(values[0], values[1], values[2], values[3], values[4]);
    }

    /// <summary>
    /// Counts its arguments into a double after requiring between 1 and 30 of them. Booleans and
    /// dates add 1, and strings add 1 only when bxj.ᜇ accepts them. Arrays add what sprᩚ.ᜁ returns,
    /// other non-bfq values add 1, and bfq values add nothing. A double adds 1 unless its
    /// argument's ᜁ() array starts with one of the listed codes; in that case the double itself is
    /// added, so a value of 4 adds 4.
    /// </summary>
    private object ᜩ(wu A_0, abp A_1)
    {
        // A missing list, an empty list, or more than 30 arguments raises xm with bsi.ᜅ and a
        // message built from A_1.kdx().owl().ᜮ() and A_1.ᝀ().
        if (A_0.ᜃ() == null || A_0.ᜃ().Count == 0 || A_0.ᜃ().Count > 30)
        {
            throw new xm(bsi.ᜅ, RecordTableEnumerator.b("", 2) + A_1.kdx().owl().ᜮ() + RecordTableEnumerator.b("", 2) + A_1.ᝀ());
        }
        double count = 0d;
        for (int index = 0; index < A_0.ᜃ().Count; index++)
        {
            wu argument = (wu)A_0.ᜃ()[index];
            object value = ឫ(argument, A_1);
            if (value == null)
            {
                continue;
            }
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                case TypeCode.DateTime:
                    count++;
                    break;
                case TypeCode.Double:
                    // When ᜁ() is null or empty, there is no leading code to check, so the double
                    // counts once.
                    if (argument.ᜁ() == null || argument.ᜁ().Length <= 0)
                    {
                        count++;
                        break;
                    }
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
                            // For these leading codes the evaluated number is added whole instead
                            // of 1, so a value of 0 adds nothing and a negative value lowers the
                            // count.
                            count += (double)value;
                            break;
                        default:
                            count++;
                            break;
                    }
                    break;
                case TypeCode.String:
                    if (bxj.ᜇ((string)value))
                    {
                        count++;
                    }
                    break;
                default:
                    // Values of any other type count once, unless they are bfq.
                    if (value is Array)
                    {
                        count += sprᩚ.ᜁ(value);
                    }
                    else if (!(value is bfq))
                    {
                        count++;
                    }
                    break;
            }
        }
        return count;
    }

    /// <summary>
    /// Counts arguments like ᜩ, with the same limit of 1 to 30 arguments, but with four
    /// differences. Every string adds 1 without a bxj.ᜇ check. The set of leading codes whose
    /// double is added whole is larger. Arrays are counted by sprᩚ.ᜀ. Any other non-array value,
    /// bfq included, adds nothing.
    /// </summary>
    private object ᜨ(wu A_0, abp A_1)
    {
        if (A_0.ᜃ() == null || A_0.ᜃ().Count == 0 || A_0.ᜃ().Count > 30)
        {
            throw new xm(bsi.ᜅ, RecordTableEnumerator.b("", 6) + A_1.kdx().owl().ᜮ() + RecordTableEnumerator.b("", 6) + A_1.ᝀ());
        }
        double count = 0d;
        for (int index = 0; index < A_0.ᜃ().Count; index++)
        {
            wu argument = (wu)A_0.ᜃ()[index];
            object value = ឫ(argument, A_1);
            if (value == null)
            {
                continue;
            }
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean:
                case TypeCode.DateTime:
                case TypeCode.String:
                    count++;
                    break;
                case TypeCode.Double:
                    if (argument.ᜁ() == null || argument.ᜁ().Length <= 0)
                    {
                        count++;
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
                            count += (double)value;
                            break;
                        default:
                            count++;
                            break;
                    }
                    break;
                default:
                    if (value is Array)
                    {
                        count += sprᩚ.ᜀ(value);
                    }
                    break;
            }
        }
        return count;
    }

    /// <summary>
    /// Looks only at the first argument, reading index 0 without checking the count. Null gives 1,
    /// an array gives the count from sprᩚ.ᜂ, and an empty string gives 1. A non-empty string or any
    /// other value, including numbers, booleans and bfq, gives 0.
    /// </summary>
    private object ᜧ(wu A_0, abp A_1)
    {
        wu argument = (wu)A_0.ᜃ()[0];
        object value = ឫ(argument, A_1);
        if (value == null)
        {
            return 1d;
        }
        if (value is Array)
        {
            double blankCount = sprᩚ.ᜂ(value);
            return blankCount;
        }
        if (value is string)
        {
            if (((string)value).Length != 0)
            {
                return 0d;
            }
            return 1d;
        }
        return 0d;
    }
}
}
