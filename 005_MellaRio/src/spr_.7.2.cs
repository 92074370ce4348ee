/*
 * Evaluates arithmetic and time nodes of an expression tree: each method reads the operand
 * children of the tree and evaluates each one, either by dispatching on its ᜄ() kind to ធ, ឪ or ទ
 * or through ឫ, then combines the results. Values of type bfq are passed back unchanged as soon as
 * they appear, and a null operand is mostly read as 0d. Scalar work is done here, while array
 * operands are handed to sprᩚ helpers or, for negation, rewritten cell by cell. All methods share
 * the mrd field, whose mrd.ᜧ().mem() result is passed to each conversion of dates and values.
 */
using System;
using System.Globalization;

internal partial class sprᮤ
{
    /// <summary>
    /// Negates one operand. When the first entry of tree.ᜁ() is 4, it instead evaluates two
    /// operands and hands both to abi.ᜀ with false as the last argument. The kind of evaluator that
    /// runs decides which value types can be negated, since the three branches below differ.
    /// </summary>
    private object រ(wu tree, abp context)
    {
        if (tree.ᜁ()[0] == 4)
        {
            wu left = (wu)tree.ᜃ()[0];
            wu right = (wu)tree.ᜃ()[1];
            object value;
            object valuer;
            // The same three-way dispatch is used for both children. A child of any other kind
            // yields null, which is passed on to abi.ᜀ as is.
            switch (left.ᜄ())
            {
                case sprᫀ.ᜁ:
                    value = ធ(left, context);
                    break;
                case sprᫀ.ᜂ:
                    value = ឪ(left, context);
                    break;
                case sprᫀ.ᜃ:
                    value = ទ(left, context);
                    break;
                default:
                    value = null;
                    break;
            }

            switch (right.ᜄ())
            {
                case sprᫀ.ᜁ:
                    valuer = ធ(right, context);
                    break;
                case sprᫀ.ᜂ:
                    valuer = ឪ(right, context);
                    break;
                case sprᫀ.ᜃ:
                    valuer = ទ(right, context);
                    break;
                default:
                    valuer = null;
                    break;
            }

            return abi.ᜀ(mrd, value, valuer, false);
        }

        // Otherwise only the first child is read, and any further children are ignored.
        wu subtree = (wu)tree.ᜃ()[0];
        switch (subtree.ᜄ())
        {
            case sprᫀ.ᜁ:
                {
                    object object2 = ធ(subtree, context);
                    // An empty result negates to 0d, so a blank operand gives 0 rather than an
                    // error value.
                    if (object2 == null)
                    {
                        return 0d;
                    }

                    if (object2 is bfq)
                    {
                        return object2;
                    }

                    switch (Type.GetTypeCode(object2.GetType()))
                    {
                        case TypeCode.Boolean:
                            // Booleans become numbers before negation: true counts as 1, so
                            // negating true gives -1 and negating false gives 0.
                            if ((bool)object2)
                            {
                                return -1d;
                            }

                            return 0d;
                        case TypeCode.Double:
                            return -1d * (double)object2;
                        case TypeCode.DateTime:
                            // Dates are first turned into a number by bpr.ᜀ and then negated.
                            return -1d * bpr.ᜀ((DateTime)object2, mrd.ᜧ().mem());
                        case TypeCode.String:
                            // Text is negated only when bxj.ᜇ accepts it, and double.Parse here
                            // uses the current culture.
                            if (!bxj.ᜇ((string)object2))
                            {
                                return bfq.ᜈ;
                            }

                            return -1d * double.Parse((string)object2);
                    }

                    // Any other non-array type, such as an integer, gives bfq.ᜈ.
                    if (!(object2 is object[][]))
                    {
                        return bfq.ᜈ;
                    }

                    // The array returned by atf.ᜀ is changed in place and returned. Null cells
                    // stay null. Cells of any type not listed below, text included, become bfq.ᜈ,
                    // unlike a scalar string, which may be parsed.
                    object[][] valuea = atf.ᜀ((object[][])object2);
                    for (int count = 0; count < valuea.Length; count++)
                    {
                        object[] temp = valuea[count];
                        for (int rowIndex = 0; rowIndex < temp.Length; rowIndex++)
                        {
                            object valuer2 = temp[rowIndex];
                            if (valuer2 == null)
                            {
                                continue;
                            }

                            switch (Type.GetTypeCode(valuer2.GetType()))
                            {
                                case TypeCode.Boolean:
                                    temp[rowIndex] = (bool)valuer2 ? -1d : 0d;
                                    break;
                                case TypeCode.Double:
                                    temp[rowIndex] = -1d * (double)valuer2;
                                    break;
                                case TypeCode.DateTime:
                                    temp[rowIndex] = -1d * bpr.ᜀ((DateTime)valuer2, mrd.ᜧ().mem());
                                    break;
                                default:
                                    temp[rowIndex] = bfq.ᜈ;
                                    break;
                            }
                        }
                    }

                    return valuea;
                }
            case sprᫀ.ᜂ:
                {
                    object object2 = ឪ(subtree, context);
                    if (object2 == null)
                    {
                        return 0d;
                    }

                    if (object2 is bfq)
                    {
                        return object2;
                    }

                    switch (Type.GetTypeCode(object2.GetType()))
                    {
                        case TypeCode.Boolean:
                            if ((bool)object2)
                            {
                                return -1d;
                            }

                            return 0d;
                        case TypeCode.Double:
                            return -1d * (double)object2;
                        case TypeCode.DateTime:
                            return -1d * bpr.ᜀ((DateTime)object2, mrd.ᜧ().mem());
                        case TypeCode.String:
                            if (!bxj.ᜇ((string)object2))
                            {
                                return bfq.ᜈ;
                            }

                            return -1d * double.Parse((string)object2);
                    }

                    // For this kind, an array is negated only when ᜀ(subtree) is true; otherwise
                    // it is treated like an unsupported type.
                    if (!(object2 is object[][]) || !ᜀ(subtree))
                    {
                        return bfq.ᜈ;
                    }

                    object[][] sourceArray = atf.ᜀ((object[][])object2);
                    for (int arrayIndex = 0; arrayIndex < sourceArray.Length; arrayIndex++)
                    {
                        object[] sourceArray2 = sourceArray[arrayIndex];
                        for (int columnIndex = 0; columnIndex < sourceArray2.Length; columnIndex++)
                        {
                            object right2 = sourceArray2[columnIndex];
                            if (right2 == null)
                            {
                                continue;
                            }

                            switch (Type.GetTypeCode(right2.GetType()))
                            {
                                case TypeCode.Boolean:
                                    sourceArray2[columnIndex] = (bool)right2 ? -1d : 0d;
                                    break;
                                case TypeCode.Double:
                                    sourceArray2[columnIndex] = -1d * (double)right2;
                                    break;
                                case TypeCode.DateTime:
                                    sourceArray2[columnIndex] = -1d * bpr.ᜀ((DateTime)right2, mrd.ᜧ().mem());
                                    break;
                                default:
                                    sourceArray2[columnIndex] = bfq.ᜈ;
                                    break;
                            }
                        }
                    }

                    return sourceArray;
                }
            case sprᫀ.ᜃ:
                {
                    // This kind supports only booleans and doubles, so dates, text and arrays all
                    // give bfq.ᜈ.
                    object object2 = ទ(subtree, context);
                    if (object2 == null)
                    {
                        return 0d;
                    }

                    if (object2 is bfq)
                    {
                        return object2;
                    }

                    switch (Type.GetTypeCode(object2.GetType()))
                    {
                        case TypeCode.Boolean:
                            if ((bool)object2)
                            {
                                return -1d;
                            }

                            return 0d;
                        case TypeCode.Double:
                            return -1d * (double)object2;
                    }

                    return bfq.ᜈ;
                }
            default:
                // A subtree of an unknown kind yields null, not an error value.
                return null;
        }
    }

    /// <summary>
    /// Multiplies two operands. Both children are evaluated first, so a bfq on the left does not
    /// stop the right side from being evaluated.
    /// </summary>
    private object យ(wu tree, abp context)
    {
        wu left = (wu)tree.ᜃ()[0];
        wu right = (wu)tree.ᜃ()[1];
        object obj;
        object obj2;

        switch (left.ᜄ())
        {
            case sprᫀ.ᜁ:
                obj = ធ(left, context);
                break;
            case sprᫀ.ᜂ:
                obj = ឪ(left, context);
                break;
            case sprᫀ.ᜃ:
                obj = ទ(left, context);
                break;
            default:
                obj = null;
                break;
        }

        switch (right.ᜄ())
        {
            case sprᫀ.ᜁ:
                obj2 = ធ(right, context);
                break;
            case sprᫀ.ᜂ:
                obj2 = ឪ(right, context);
                break;
            case sprᫀ.ᜃ:
                obj2 = ទ(right, context);
                break;
            default:
                obj2 = null;
                break;
        }

        if (obj != null)
        {
            // An array sends the raw operands to sprᩚ.ᜃ. A left array is checked before the left
            // value is converted and before the right side is looked at.
            if (obj is Array)
            {
                return sprᩚ.ᜃ(mrd, obj, obj2);
            }

            obj = bbj.ᜁ(obj, mrd.ᜧ().mem());
        }
        else
        {
            obj = 0d;
        }

        // A bfq from the left conversion is returned whatever the right side holds.
        if (obj is bfq)
        {
            return obj;
        }

        // A null right side gives 0d whatever the left value, so 5 times an empty value is 0.
        if (obj2 == null)
        {
            return 0d;
        }

        if (obj2 is Array)
        {
            return sprᩚ.ᜃ(mrd, obj, obj2);
        }

        obj2 = bbj.ᜁ(obj2, mrd.ᜧ().mem());
        if (obj2 is bfq)
        {
            return obj2;
        }

        // The casts expect bbj.ᜁ to have produced doubles for every non-bfq result.
        double num2 = (double)obj;
        double num3 = (double)obj2;
        double c = num2 * num3;
        // 7.922816251426434E+28 is about decimal.MaxValue. Larger magnitudes, infinities and NaN
        // fail this test and are returned directly, since Convert.ToDecimal would throw
        // OverflowException for them.
        if (!(Math.Abs(c) < 7.922816251426434E+28))
        {
            return c;
        }

        // The trip through decimal keeps at most 15 significant digits, which trims binary noise:
        // 0.1 * 3 gives 0.30000000000000004 and comes back as 0.3.
        return (double)Convert.ToDecimal(c);
    }

    /// <summary>
    /// Combines two operands through abi.ᜂ, or through sprᩚ.ᜂ when either one is an array.
    /// </summary>
    private object ម(wu tree, abp context)
    {
        wu left = (wu)tree.ᜃ()[0];
        wu right = (wu)tree.ᜃ()[1];
        object obj;
        object obj2;

        switch (left.ᜄ())
        {
            case sprᫀ.ᜁ:
                obj = ធ(left, context);
                break;
            case sprᫀ.ᜂ:
                obj = ឪ(left, context);
                break;
            case sprᫀ.ᜃ:
                obj = ទ(left, context);
                break;
            default:
                obj = null;
                break;
        }

        // The left side is checked before the right is evaluated, so a bfq on the left skips the
        // right child entirely.
        if (obj == null)
        {
            obj = 0d;
        }
        else if (obj is bfq)
        {
            return obj;
        }

        switch (right.ᜄ())
        {
            case sprᫀ.ᜁ:
                obj2 = ធ(right, context);
                break;
            case sprᫀ.ᜂ:
                obj2 = ឪ(right, context);
                break;
            case sprᫀ.ᜃ:
                obj2 = ទ(right, context);
                break;
            default:
                obj2 = null;
                break;
        }

        // An empty right operand is not read as 0 here, unlike the left one; it returns bfq.ᜀ.
        if (obj2 == null)
        {
            return bfq.ᜀ;
        }

        if (obj2 is bfq)
        {
            return obj2;
        }

        // Arrays are passed on unconverted, and scalar pairs go to abi.ᜂ without a bbj.ᜁ step
        // here.
        if (obj is Array || obj2 is Array)
        {
            return sprᩚ.ᜂ(mrd, obj, obj2);
        }

        return abi.ᜂ(mrd, obj, obj2);
    }

    /// <summary>
    /// Builds a fraction of a day from hour, minute and second operands, evaluated in that order
    /// through ឫ.
    /// </summary>
    private object ភ(wu tree, abp context)
    {
        object[] array = new object[3];

        for (int num3 = 0; num3 < 3; num3++)
        {
            wu expr = (wu)tree.ᜃ()[num3];
            array[num3] = ឫ(expr, context);
            array[num3] = bbj.ᜁ(array[num3], mrd.ᜧ().mem());
            // The first bfq stops the loop, so later operands are not evaluated.
            if (array[num3] is bfq)
            {
                return array[num3];
            }

            switch (Type.GetTypeCode(array[num3].GetType()))
            {
                case TypeCode.Double:
                    // A number is reduced to an int through hs.ᜃ.
                    array[num3] = (int)hs.ᜃ(array[num3]);
                    break;
                case TypeCode.DateTime:
                    // A date argument gives the part that matches its position: the hour from the
                    // first, the minute from the second and the second from the third.
                    switch (num3)
                    {
                        case 0:
                            array[0] = ((DateTime)array[0]).Hour;
                            break;
                        case 1:
                            array[1] = ((DateTime)array[1]).Minute;
                            break;
                        case 2:
                            array[2] = ((DateTime)array[2]).Second;
                            break;
                    }

                    break;
                default:
                    // Any other converted type gives bfq.ᜈ.
                    return bfq.ᜈ;
            }
        }

        int hour = (int)array[0];
        int minute = (int)array[1];
        int second = (int)array[2];
        // Overflow carries upward. With 25, 90 and 30, minute stays 90 and second 30, then hour
        // becomes 26 and minute 30, and hour %= 24 leaves 2. The result is (7200 + 1800 + 30) /
        // 86400, about 0.1045.
        minute += second / 60;
        second %= 60;
        hour += minute / 60;
        minute %= 60;
        hour %= 24;
        double num = (hour * 3600 + minute * 60 + second) / 86400d;
        // C# remainders keep the sign of the dividend, so negative parts are not wrapped: 0, 0,
        // -30 gives -30/86400, which returns bfq.ᜅ. A negative part can still be absorbed, as 23,
        // -120, 0 gives 21:00, or 0.875.
        if (num < 0d)
        {
            return bfq.ᜅ;
        }

        return num;
    }

    /// <summary>
    /// Truncates a number toward zero. The digit count comes from the optional second operand; when
    /// it is absent, the number is cut to a whole number.
    /// </summary>
    private object ព(wu tree, abp context)
    {
        int num = 0;
        wu expr = (wu)tree.ᜃ()[0];
        object obj2 = ឫ(expr, context);
        obj2 = bbj.ᜁ(obj2, mrd.ᜧ().mem());
        if (obj2 is bfq)
        {
            return obj2;
        }

        object obj = null;
        // The digit count is read only when there are exactly two children.
        if (tree.ᜃ().Count == 2)
        {
            obj = ឫ((wu)tree.ᜃ()[1], context);
            obj = bbj.ᜁ(obj, mrd.ᜧ().mem());
            if (obj is bfq)
            {
                return obj;
            }
        }

        // The cast expects a double after bbj.ᜁ. A zero value is returned at once, whatever the
        // digit count.
        double num2 = (double)obj2;
        if (num2 == 0d)
        {
            return num2;
        }

        if (obj != null)
        {
            num = (int)hs.ᜃ(obj);
        }

        // With no digits, floor for positive values and ceiling for negative ones both cut toward
        // zero: 2.7 gives 2 and -2.7 gives -2.
        if (num == 0)
        {
            if (num2 > 0d)
            {
                return Math.Floor(num2);
            }

            return Math.Ceiling(num2);
        }

        if (num > 0)
        {
            double abs = Math.Abs(num2);
            // Positive counts work on the invariant text of the magnitude, so the digits kept are
            // the ones the text shows rather than the result of scaling the double.
            string text = abs.ToString(CultureInfo.InvariantCulture);
            if (text.IndexOf('E') == -1)
            {
                int point = text.IndexOf('.');
                // With no point, or fewer fraction digits than asked for, there is nothing to cut
                // and the value is returned as is; for example, "3.14" with 3 digits returns 3.14.
                if (point == -1 || point + num >= text.Length)
                {
                    return num2;
                }

                double truncated = Math.Floor(abs);
                double divisor = 10d;
                // Each kept digit is added to the whole part. "3.14159" with 2 digits has its
                // point at index 1, so 1/10 and 4/100 are added to 3, giving 3.14. Subtracting 48
                // maps the characters '0' to '9' onto 0 to 9.
                for (int digit = 1; digit <= num; digit++)
                {
                    truncated += (text[digit + point] - 48) / divisor;
                    divisor *= 10d;
                }

                // The sign removed by Math.Abs is put back here.
                if (num2 > 0d)
                {
                    return truncated;
                }

                return -truncated;
            }
        }

        // Only positive counts whose text is in exponent form, and negative counts, reach this
        // scaling. The power is taken before num is clamped, so -2 still scales by 0.01, while
        // Math.Round, which rejects negative digit counts, gets 0.
        double num4 = Math.Pow(10d, num);
        if (num < 0)
        {
            num = 0;
        }

        if (num2 > 0d)
        {
            // With num -2 and 1234.5: 1234.5 * 0.01 is 12.345, floored to 12, divided back to 1200
            // and rounded to 0 digits. Negative values use ceiling so they also move toward zero.
            return Math.Round(Math.Floor(num2 * num4) / num4, num);
        }

        return Math.Round(Math.Ceiling(num2 * num4) / num4, num);
    }
}
