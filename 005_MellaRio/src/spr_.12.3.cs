/*
 * Evaluates function-call nodes of a formula tree. Each method takes a wt node and an abs context,
 * evaluates its arguments in order through ឫ, and often converts each result with bbc.ᜁ and
 * mpo.ᜧ().mcx(). When a converted argument is not a double, it is returned unchanged as the call's
 * result, so an error stops evaluation at the first bad argument. Bad argument values give bfg
 * results, while ᝋ and ᝊ throw xl when the argument count is wrong. The numeric work is done by
 * sprᦘ, ath and spr⃑, or inline for the product and the rank.
 */
using System;

internal partial class sprᮦ
{
    private object ᝏ(wt node, abs context)
    {
        int count = node.ᜃ().Count;
        object value = bbc.ᜁ(ឫ((wt)node.ᜃ()[0], context), mpo.ᜧ().mcx());
        if (!(value is double))
        {
            return value;
        }
        double first = (double)value;
        value = bbc.ᜁ(ឫ((wt)node.ᜃ()[1], context), mpo.ᜧ().mcx());
        if (!(value is double))
        {
            return value;
        }
        double second = (double)value;
        value = bbc.ᜁ(ឫ((wt)node.ᜃ()[2], context), mpo.ᜧ().mcx());
        if (!(value is double))
        {
            return value;
        }
        double third = (double)value;
        // These range checks run before argument 3 is evaluated, so an error in argument 3 or
        // later is never reported when they fail. Example: second 5 and third 3 gives bfg.ᜅ.
        if (second < 1)
        {
            return bfg.ᜅ;
        }
        if (second > third)
        {
            return bfg.ᜅ;
        }
        value = bbc.ᜁ(ឫ((wt)node.ᜃ()[3], context), mpo.ᜧ().mcx());
        if (!(value is double))
        {
            return value;
        }
        double fourth = (double)value;
        // The fifth and sixth arguments are optional and default to 0, and any nonzero sixth
        // argument is reduced to 1 before the call.
        double fifth = 0;
        double flag = 0;
        if (count > 4)
        {
            value = bbc.ᜁ(ឫ((wt)node.ᜃ()[4], context), mpo.ᜧ().mcx());
            if (!(value is double))
            {
                return value;
            }
            fifth = (double)value;
            if (count > 5)
            {
                value = bbc.ᜁ(ឫ((wt)node.ᜃ()[5], context), mpo.ᜧ().mcx());
                if (!(value is double))
                {
                    return value;
                }
                flag = (double)value;
                if (flag != 0)
                {
                    flag = 1;
                }
            }
        }
        return sprᦘ.ᜄ(first, second, third, fourth, fifth, flag);
    }

    /// <summary>
    /// Multiplies every numeric value among the arguments, including the cells of array arguments.
    /// Null values and values of unhandled types are skipped. Any bfg value, whether an argument or
    /// a cell, is returned at once.
    /// </summary>
    private object ᝎ(wt node, abs context)
    {
        double product = 1;
        bool isEmpty = true;
        for (int index = 0; index < node.ᜃ().Count; index++)
        {
            wt argument = (wt)node.ᜃ()[index];
            object value = ឫ(argument, context);
            if (value == null)
            {
                continue;
            }
            if (value is bfg)
            {
                return value;
            }
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            // An Object type code means a reference result, which is handled as an array of row
            // arrays; any other object is ignored.
            if (typeCode == TypeCode.Object)
            {
                if (!(value is Array))
                {
                    continue;
                }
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
                        if (item is bfg)
                        {
                            return item;
                        }
                        double itemNumber;
                        switch (Type.GetTypeCode(item.GetType()))
                        {
                            case TypeCode.Double:
                                itemNumber = (double)item;
                                break;
                            case TypeCode.DateTime:
                                itemNumber = bpo.ᜀ((DateTime)item, mpo.ᜧ().mcx());
                                break;
                            default:
                                continue;
                        }
                        // A zero ends the whole call at once with 0, and later arguments are not
                        // evaluated. This result is a boxed int, not a double.
                        if (itemNumber == 0)
                        {
                            return 0;
                        }
                        product *= itemNumber;
                        isEmpty = false;
                    }
                }
                continue;
            }
            double number;
            switch (typeCode)
            {
                case TypeCode.Double:
                    number = (double)value;
                    break;
                case TypeCode.DateTime:
                    number = bpo.ᜀ((DateTime)value, mpo.ᜧ().mcx());
                    break;
                // A string counts only when the argument node's ᜁ() starts with 0x17. A string
                // that fails bxg.ᜇ gives bfg.ᜈ. A string that passes bxg.ᜇ but still fails
                // double.Parse is silently skipped. A parsed zero is multiplied in rather than
                // short-circuiting.
                case TypeCode.String:
                    if (argument.ᜁ()[0] != 0x17)
                    {
                        continue;
                    }
                    if (!bxg.ᜇ((string)value))
                    {
                        return bfg.ᜈ;
                    }
                    try
                    {
                        product *= double.Parse((string)value);
                        isEmpty = false;
                    }
                    catch
                    {
                    }
                    continue;
                default:
                    continue;
            }
            if (number == 0)
            {
                return 0;
            }
            product *= number;
            isEmpty = false;
        }
        // When nothing numeric was found, the result is 0 rather than the starting product of 1.
        if (isEmpty)
        {
            return 0d;
        }
        return product;
    }

    /// <summary>
    /// Turns both arguments into double arrays with mqt, and a null from either one gives null.
    /// When the arrays have different lengths the result is bfg.ᜂ. Otherwise the result of ath.ᜀ is
    /// squared, so 0.8 becomes 0.64.
    /// </summary>
    private object ᝍ(wt node, abs context)
    {
        wt firstArgument = (wt)node.ᜃ()[0];
        double[] firstValues = mqt(firstArgument, context);
        if (firstValues == null)
        {
            return null;
        }
        wt secondArgument = (wt)node.ᜃ()[1];
        double[] secondValues = mqt(secondArgument, context);
        if (secondValues == null)
        {
            return null;
        }
        if (firstValues.Length != secondValues.Length)
            return bfg.ᜂ;
        object result = ath.ᜀ(firstValues, secondValues);
        if (result is bfg)
        {
            return result;
        }
        return (double)result * (double)result;
    }

    /// <summary>
    /// Evaluates both arguments without conversion and passes them, with mpo.ᜧ(), to spr⃑.ᜀ.
    /// </summary>
    private object ᝌ(wt node, abs context)
    {
        object first = ឫ((wt)node.ᜃ()[0], context);
        object second = ឫ((wt)node.ᜃ()[1], context);
        return spr⃑.ᜀ(first, second, mpo.ᜧ());
    }

    /// <summary>
    /// Ranks a number among the doubles held in a reference. Any call without 2 or 3 arguments
    /// throws xl. The reference is checked before the number, so a bad reference gives bfg.ᜅ even
    /// when the number is also invalid.
    /// </summary>
    private object ᝋ(wt node, abs context)
    {
        int key = 19;
        if (node.ᜃ() == null || (node.ᜃ().Count != 2 && node.ᜃ().Count != 3))
            throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("WRONG_NUMBER_ARGUMENTS_$0$_$1$__$2$", key) + context.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("__##__", key) + context.ᝀ());
        object number = ឫ((wt)node.ᜃ()[0], context);
        object reference = ឫ((wt)node.ᜃ()[1], context);
        if (!(reference is object[][]))
            return bfg.ᜅ;
        object[][] rows = (object[][])reference;
        if (!(number is double))
            return bfg.ᜈ;
        // The column count comes from the first row and is used for every row, and non-double
        // cells are skipped.
        object[] firstRow = rows[0];
        System.Collections.ArrayList list = new System.Collections.ArrayList();
        for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
        {
            for (int columnIndex = 0; columnIndex < firstRow.Length; columnIndex++)
            {
                object item = rows[rowIndex][columnIndex];
                if (item is double)
                {
                    list.Add(item);
                }
            }
        }
        // The doubles are sorted ascending, and position becomes the index of the first value
        // equal to the target. A target that is absent gives bfg.ᜂ.
        list.Sort();
        double target = (double)number;
        int position = 0;
        while (position < list.Count && (double)list[position] != target)
        {
            position++;
        }
        if (position >= list.Count)
            return bfg.ᜂ;
        // A nonzero third argument gives the ascending rank of the first equal value. Example: for
        // the list 1, 3, 3, 5 and target 3, position is 1, so the result is 2.
        if (node.ᜃ().Count == 3)
        {
            object order = ឫ((wt)node.ᜃ()[2], context);
            if (!(order is double))
                return bfg.ᜈ;
            if ((int)hr.ᜃ(order) != 0)
            {
                return (double)(position + 1);
            }
        }
        // Descending rank: position is moved past the last equal value and the rank is counted
        // from the end. Example: for 1, 3, 3, 5 and target 3, position ends at 3, so the result is
        // 4 - 3 + 1 = 2. For target 5 the result is 1.
        position++;
        while (position < list.Count && (double)list[position] == target)
        {
            position++;
        }
        return (double)(list.Count - position + 1);
    }

    /// <summary>
    /// Reads three to six arguments, supplying defaults for the optional ones, and passes them to
    /// sprᦘ.ᜂ. Any other count throws xl.
    /// </summary>
    private object ᝊ(wt node, abs context)
    {
        int key = 14;
        if (node.ᜃ() == null)
            throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("WRONG_NUMBER_ARGUMENTS_$0$_$1$__$2$", key) + context.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("__##__", key) + context.ᝀ());
        int count = node.ᜃ().Count;
        if (count < 3 || count > 6)
            throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("WRONG_NUMBER_ARGUMENTS_$0$_$1$__$2$", key) + context.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("__##__", key) + context.ᝀ());
        object value = bbc.ᜁ(ឫ((wt)node.ᜃ()[0], context), mpo.ᜧ().mcx());
        if (!(value is double))
            return value;
        double periods = (double)value;
        double futureValue = 0;
        bool futureValueRead = false;
        value = bbc.ᜁ(ឫ((wt)node.ᜃ()[1], context), mpo.ᜧ().mcx());
        if (!(value is double))
            return value;
        double payment = (double)value;
        // When payment is non-negative, argument 3 is evaluated before argument 2, which changes
        // whose error is returned if both are bad. The flag stops argument 3 from being read
        // twice.
        if (payment >= 0 && count > 3)
        {
            value = bbc.ᜁ(ឫ((wt)node.ᜃ()[3], context), mpo.ᜧ().mcx());
            if (!(value is double))
                return value;
            futureValue = (double)value;
            futureValueRead = true;
        }
        value = bbc.ᜁ(ឫ((wt)node.ᜃ()[2], context), mpo.ᜧ().mcx());
        if (!(value is double))
            return value;
        double presentValue = (double)value;
        if (count > 3 && !futureValueRead)
        {
            value = bbc.ᜁ(ឫ((wt)node.ᜃ()[3], context), mpo.ᜧ().mcx());
            if (!(value is double))
                return value;
            futureValue = (double)value;
        }
        double paymentType = 0;
        if (count > 4)
        {
            value = bbc.ᜁ(ឫ((wt)node.ᜃ()[4], context), mpo.ᜧ().mcx());
            if (!(value is double))
                return value;
            paymentType = (double)value;
            if (paymentType != 0)
                paymentType = 1;
        }
        // The guess defaults to 0.1, and an explicit 0 is also replaced by 0.1.
        double guess = 0.1;
        if (count > 5)
        {
            value = bbc.ᜁ(ឫ((wt)node.ᜃ()[5], context), mpo.ᜧ().mcx());
            if (!(value is double))
                return value;
            guess = (double)value;
            if (guess == 0)
                guess = 0.1;
        }
        // These value checks run only after every argument has converted, so an argument error
        // takes priority. Zero periods gives bfg.ᜅ, and a guess of -1 or lower gives bfg.ᜈ.
        if (periods == 0)
            return bfg.ᜅ;
        if (guess <= -1)
            return bfg.ᜈ;
        return sprᦘ.ᜂ(periods, payment, presentValue, futureValue, paymentType, guess);
    }
}
