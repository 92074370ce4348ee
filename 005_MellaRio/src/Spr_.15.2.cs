/*
 * Each private method evaluates a wu node's children in the A_1 context through ឫ, returning any
 * bfq result as soon as it appears. The first four methods group children into range and criterion
 * pairs. They split each criterion into an operator and an operand with sprᩈ.ᜀ, then hand the
 * target, ranges, operators, operands and a mode of 0, 1 or 2 to wr.ᜀ. The others coerce their
 * arguments to double with bbj.ᜁ, apply range checks that yield bfq.ᜅ, and delegate to sprᾅ or
 * spr⃑. msz instead maps one value to a boolean by its runtime type.
 */
using System;

internal partial class sprᮤ
{
    private object msv(wu A_0, abp A_1)
    {
        // The mode is 0, 1 or 2, chosen by matching the node text against three strings. Null or
        // unmatched text leaves it at 0. This mode is used only by the array-criteria call further
        // down.
        int num = 0;
        string text = A_0.ᜀ();
        if (text != null)
        {
            if (text == sprᎆ.ᜀ(39305))
            {
                num = 0;
            }
            else if (text == sprᎆ.ᜀ(39297))
            {
                num = 1;
            }
            else if (text == sprᎆ.ᜀ(39359))
            {
                num = 2;
            }
        }
        // The flag turns on row-by-row array criteria: A_1.ker() decides first, and only when that
        // is false and the node has ᜅ() is sprᦌ.ᜀ consulted.
        bool flag = false;
        if (A_1 != null)
        {
            flag = A_1.ker();
        }
        if (!flag && A_0.ᜅ() != null)
        {
            flag = sprᦌ.ᜀ(A_0);
        }
        // The first child is the range, and it is also the default target.
        object obj = ឫ((wu)A_0.ᜃ()[0], A_1);
        if (obj is bfq)
        {
            return obj;
        }
        object target = obj;
        // With three children the third becomes the target; with two, the target and the range are
        // the same object.
        if (A_0.ᜃ().Count == 3)
        {
            target = ឫ((wu)A_0.ᜃ()[2], A_1);
            if (target is bfq)
            {
                return target;
            }
        }
        object[] array = new object[1];
        array[0] = obj;
        string[] array2 = new string[1];
        object[] array3 = new object[1];
        // A null criterion gives 0.0 at once, so wr.ᜀ is never called.
        object criteria = ឫ((wu)A_0.ᜃ()[1], A_1);
        if (criteria == null)
        {
            return 0.0;
        }
        if (criteria is bfq)
        {
            // A bfq criterion is converted by ahf.ᜀ and then goes on to the name dispatch below.
            criteria = ahf.ᜀ((bfq)criteria);
        }
        else if (flag && criteria is Array)
        {
            // Each element of the criterion array is a row. An array row gives one operator and
            // operand per cell, and any other row gives a single pair. For example, {"a",
            // {"b","c"}} yields operator rows of length 1 and 2. Null rows stay null in both
            // jagged arrays.
            Array rows = (Array)criteria;
            string[][] rowOperators = new string[rows.Length][];
            object[][] rowOperands = new object[rows.Length][];
            for (int i = 0; i < rows.Length; i++)
            {
                object row = rows.GetValue(i);
                if (row == null)
                {
                    continue;
                }
                if (row is Array)
                {
                    Array cells = (Array)row;
                    rowOperators[i] = new string[cells.Length];
                    rowOperands[i] = new object[cells.Length];
                    for (int j = 0; j < cells.Length; j++)
                    {
                        // Each cell is converted to text by bbj.ᜀ, and a bfq result aborts the
                        // whole evaluation rather than just skipping the cell.
                        object cell = bbj.ᜀ(cells.GetValue(j));
                        if (cell is bfq)
                        {
                            return cell;
                        }
                        string text3 = (string)cell;
                        // sprᩈ.ᜀ returns a two-element array: the operator string at index 0 and
                        // the operand at index 1.
                        object[] parts = sprᩈ.ᜀ(text3);
                        rowOperators[i][j] = (string)parts[0];
                        rowOperands[i][j] = parts[1];
                    }
                }
                else
                {
                    rowOperators[i] = new string[1];
                    rowOperands[i] = new object[1];
                    object value2 = bbj.ᜀ(row);
                    if (value2 is bfq)
                    {
                        return value2;
                    }
                    string text4 = (string)value2;
                    object[] parts2 = sprᩈ.ᜀ(text4);
                    rowOperators[i][0] = (string)parts2[0];
                    rowOperands[i][0] = parts2[1];
                }
            }
            return wr.ᜀ(this, mrd.omn(), A_1, target, array, rowOperators, rowOperands, num);
        }
        else if (criteria is double)
        {
            // A numeric criterion skips parsing and is paired with a fixed operator string, with
            // the number itself as the operand.
            array2[0] = sprᎆ.ᜀ(39397);
            array3[0] = criteria;
        }
        else
        {
            object obj3 = bbj.ᜀ(criteria);
            if (obj3 is bfq)
            {
                return obj3;
            }
            string text2 = (string)obj3;
            object[] parts3 = sprᩈ.ᜀ(text2);
            array2[0] = (string)parts3[0];
            array3[0] = parts3[1];
        }
        // The node text is read again and matched against a second set of three strings to pick
        // mode 0, 1 or 2. Unmatched or null text returns null.
        string functionName = A_0.ᜀ();
        if (functionName == null)
        {
            return null;
        }
        if (functionName == sprᎆ.ᜀ(39439))
        {
            return wr.ᜀ(A_0, this, mrd.omn(), A_1, target, array, array2, array3, 0);
        }
        if (functionName == sprᎆ.ᜀ(39491))
        {
            return wr.ᜀ(A_0, this, mrd.omn(), A_1, target, array, array2, array3, 1);
        }
        if (functionName == sprᎆ.ᜀ(39541))
        {
            return wr.ᜀ(A_0, this, mrd.omn(), A_1, target, array, array2, array3, 2);
        }
        return null;
    }
    /// <summary>
    /// Child 0 is the target, and the remaining children form range and criterion pairs. With 5
    /// children, num2 is (5-1)/2 = 2, giving pairs (1,2) and (3,4). With an even child count, the
    /// last child is ignored. The mode passed is 0.
    /// </summary>
    private object msw(wu A_0, abp A_1)
    {
        object obj = ឫ((wu)A_0.ᜃ()[0], A_1);
        if (obj is bfq)
        {
            return obj;
        }
        int num = 1;
        int num2 = (A_0.ᜃ().Count - 1) / 2;
        object[] array = new object[num2];
        string[] array2 = new string[num2];
        object[] array3 = new object[num2];
        for (int num3 = 0; num3 < num2; num3++)
        {
            array[num3] = ឫ((wu)A_0.ᜃ()[num3 * 2 + num], A_1);
            object value = ឫ((wu)A_0.ᜃ()[num3 * 2 + num + 1], A_1);
            value = bbj.ᜀ(value);
            if (value is bfq)
            {
                return value;
            }
            string text = (string)value;
            object[] array4 = sprᩈ.ᜀ(text);
            array2[num3] = (string)array4[0];
            array3[num3] = array4[1];
        }
        return wr.ᜀ(A_0, this, mrd.omn(), A_1, obj, array, array2, array3, 0);
    }
    /// <summary>
    /// There is no separate target here: pairs start at child 0, so 4 children give pairs (0,1) and
    /// (2,3). The first range, array[0], serves as the target, and the mode is 2.
    /// </summary>
    private object msx(wu A_0, abp A_1)
    {
        int num = 0;
        int num2 = A_0.ᜃ().Count / 2;
        object[] array = new object[num2];
        string[] array2 = new string[num2];
        object[] array3 = new object[num2];
        for (int num3 = 0; num3 < num2; num3++)
        {
            array[num3] = ឫ((wu)A_0.ᜃ()[num3 * 2 + num], A_1);
            object value = ឫ((wu)A_0.ᜃ()[num3 * 2 + num + 1], A_1);
            value = bbj.ᜀ(value);
            if (value is bfq)
            {
                return value;
            }
            string text = (string)value;
            object[] array4 = sprᩈ.ᜀ(text);
            array2[num3] = (string)array4[0];
            array3[num3] = array4[1];
        }
        return wr.ᜀ(A_0, this, mrd.omn(), A_1, array[0], array, array2, array3, 2);
    }
    /// <summary>
    /// The layout matches msw, with child 0 as the target and pairs from index 1, but the mode
    /// passed to wr.ᜀ is 1.
    /// </summary>
    private object msy(wu A_0, abp A_1)
    {
        object obj = ឫ((wu)A_0.ᜃ()[0], A_1);
        if (obj is bfq)
        {
            return obj;
        }
        int num = 1;
        int num2 = (A_0.ᜃ().Count - 1) / 2;
        object[] array = new object[num2];
        string[] array2 = new string[num2];
        object[] array3 = new object[num2];
        for (int num3 = 0; num3 < num2; num3++)
        {
            array[num3] = ឫ((wu)A_0.ᜃ()[num3 * 2 + num], A_1);
            object value = ឫ((wu)A_0.ᜃ()[num3 * 2 + num + 1], A_1);
            value = bbj.ᜀ(value);
            if (value is bfq)
            {
                return value;
            }
            string text = (string)value;
            object[] array4 = sprᩈ.ᜀ(text);
            array2[num3] = (string)array4[0];
            array3[num3] = array4[1];
        }
        return wr.ᜀ(A_0, this, mrd.omn(), A_1, obj, array, array2, array3, 1);
    }
    private object msz(wu A_0, abp A_1)
    {
        // Exactly one child is required, and any other count throws xm.
        if (A_0.ᜃ() == null || A_0.ᜃ().Count != 1)
        {
            throw new xm(bsi.ᜅ, "Method '3' not found. " + A_1.kdx().owl().ᜮ() + " " + A_1.ᝀ());
        }
        object obj = ឫ((wu)A_0.ᜃ()[0], A_1);
        // A null argument counts as true.
        if (obj == null)
        {
            return true;
        }
        if (obj is bfq)
        {
            return obj;
        }
        switch (Type.GetTypeCode(obj.GetType()))
        {
            case TypeCode.Boolean:
                return !(bool)obj;
            case TypeCode.Double:
                return (double)obj == 0.0;
            case TypeCode.DateTime:
                // A DateTime is converted to a number by bpr.ᜀ using mrd.ᜧ().mem() and is true
                // only when that number is zero.
                return bpr.ᜀ((DateTime)obj, mrd.ᜧ().mem()) == 0.0;
            default:
                // Types other than bool, double and DateTime yield bfq.ᜈ.
                return bfq.ᜈ;
        }
    }
    /// <summary>
    /// Arguments are evaluated one at a time, and each check runs before the next argument is
    /// evaluated. A failed coercion returns whatever bbj.ᜁ produced. The first argument must lie in
    /// [0, 1] and the third must be at least 0, while the second is unchecked.
    /// </summary>
    private object mta(wu A_0, abp A_1)
    {
        object obj = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[0], A_1), mrd.ᜧ().mem());
        if (!(obj is double))
        {
            return obj;
        }
        double num = (double)obj;
        if (num < 0.0 || num > 1.0)
        {
            return bfq.ᜅ;
        }
        obj = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[1], A_1), mrd.ᜧ().mem());
        if (!(obj is double))
        {
            return obj;
        }
        double num2 = (double)obj;
        obj = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[2], A_1), mrd.ᜧ().mem());
        if (!(obj is double))
        {
            return obj;
        }
        double num3 = (double)obj;
        if (num3 < 0.0)
        {
            return bfq.ᜅ;
        }
        return sprᾅ.ᜇ(num, num2, num3);
    }
    /// <summary>
    /// Arguments are evaluated in the order 0, 2, 1. The first must be non-negative and the third
    /// strictly positive, and a nonzero second sets the flag.
    /// </summary>
    private object ᜱ(wu A_0, abp A_1)
    {
        object obj = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[0], A_1), mrd.ᜧ().mem());
        if (!(obj is double))
        {
            return obj;
        }
        double num = (double)obj;
        if (num < 0.0)
        {
            return bfq.ᜅ;
        }
        obj = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[2], A_1), mrd.ᜧ().mem());
        if (!(obj is double))
        {
            return obj;
        }
        double num2 = (double)obj;
        if (num2 <= 0.0)
        {
            return bfq.ᜅ;
        }
        obj = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[1], A_1), mrd.ᜧ().mem());
        if (!(obj is double))
        {
            return obj;
        }
        bool flag = false;
        if ((double)obj != 0.0)
        {
            flag = true;
        }
        // The cast truncates toward zero, so 3.9 becomes 3.
        return spr⃑.ᜀ((int)num, num2, flag);
    }
    /// <summary>
    /// Four arguments are coerced in order, and only the third is range-checked (at least 0). A
    /// nonzero fourth argument sets the flag passed to sprᾅ.ᜀ.
    /// </summary>
    private object ᜰ(wu A_0, abp A_1)
    {
        object obj = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[0], A_1), mrd.ᜧ().mem());
        if (!(obj is double))
        {
            return obj;
        }
        double num = (double)obj;
        obj = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[1], A_1), mrd.ᜧ().mem());
        if (!(obj is double))
        {
            return obj;
        }
        double num2 = (double)obj;
        obj = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[2], A_1), mrd.ᜧ().mem());
        if (!(obj is double))
        {
            return obj;
        }
        double num3 = (double)obj;
        if (num3 < 0.0)
        {
            return bfq.ᜅ;
        }
        obj = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[3], A_1), mrd.ᜧ().mem());
        if (!(obj is double))
        {
            return obj;
        }
        bool flag = false;
        if ((double)obj != 0.0)
        {
            flag = true;
        }
        return sprᾅ.ᜀ(num, num2, num3, flag);
    }
    /// <summary>
    /// A single argument is coerced to double and passed to sprᾅ.ᜅ, and non-double results are
    /// returned unchanged.
    /// </summary>
    private object ᜯ(wu A_0, abp A_1)
    {
        object obj = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[0], A_1), mrd.ᜧ().mem());
        if (!(obj is double))
        {
            return obj;
        }
        double value = (double)obj;
        return sprᾅ.ᜅ(value);
    }
    /// <summary>
    /// This follows the same single-argument pattern, delegating to sprᾅ.ᜆ.
    /// </summary>
    private object ᜮ(wu A_0, abp A_1)
    {
        object obj = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[0], A_1), mrd.ᜧ().mem());
        if (!(obj is double))
        {
            return obj;
        }
        double num = (double)obj;
        return sprᾅ.ᜆ(num);
    }
}
