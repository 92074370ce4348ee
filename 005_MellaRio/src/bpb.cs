/*
 * Evaluates two-operand tokens: comparison, adding days to a date, and merging. The comparison and
 * merge handlers evaluate the token's first two child tokens, each through one of three evaluators
 * chosen by the child's kind, and then combine the two values. Comparison applies the scalar
 * comparer ᜀ to each cell when either value is an array, building a new jagged result. Otherwise
 * it compares the two values once, after optionally turning blank text into zero. The comparer
 * returns error values (bfg) first, then settles null operands from the operator byte and the
 * other side's TypeCode, and passes two non-null values to sprᩈ.ᜂ.
 */
using System;

/// <summary>
/// 引用运算
/// </summary>
internal partial class sprᮦ
{
    /// <summary>
    /// 比较运算：左右两侧取值后逐项比较，数组按单元逐一比较
    /// </summary>
    private object ឥ(wt token, abs context)
    {
        object LeftData, RightData;
        // Children 0 and 1 of the token are taken as the left and right operands; the operator
        // byte comes separately from token.ᜁ()[0].
        wt fwt = (wt)token.ᜃ()[0];
        wt lwt = (wt)token.ᜃ()[1];

        // Each operand goes to the evaluator matching its kind; any other kind leaves it null,
        // which the comparer then treats as an empty operand.
        switch (fwt.ᜄ())
        {
            case sprᫀ.ᜁ:
                LeftData = ធ(fwt, context);
                break;
            case sprᫀ.ᜂ:
                LeftData = ឪ(fwt, context);
                break;
            case sprᫀ.ᜃ:
                LeftData = ទ(fwt, context);
                break;
            default:
                LeftData = null;
                break;
        }

        switch (lwt.ᜄ())
        {
            case sprᫀ.ᜁ:
                RightData = ធ(lwt, context);
                break;
            case sprᫀ.ᜂ:
                RightData = ឪ(lwt, context);
                break;
            case sprᫀ.ᜃ:
                RightData = ទ(lwt, context);
                break;
            default:
                RightData = null;
                break;
        }

        // This branch is tested before the right-array branch, so when both sides are arrays the
        // whole right value goes to the comparer for each left cell. The result keeps the left row
        // count, and every result row, including one for a null source row, is sized by the length
        // of the first row.
        if (LeftData is Array)
        {
            //左侧为表：逐行逐列与右侧比较
            object[][] leftTable = (object[][])LeftData;
            object[][] tempArray99 = new object[leftTable.Length][];
            int width = leftTable[0].Length;
            for (int a = 0; a < leftTable.Length; a++)
            {
                object[] row = leftTable[a];
                tempArray99[a] = new object[width];
                if (row != null)
                {
                    for (int e = 0; e < row.Length; e++)
                    {
                        // The right value is passed as is to the comparer, even when it is itself
                        // an array.
                        tempArray99[a][e] = ᜀ(row[e], RightData, token.ᜁ()[0]);
                    }
                }
                else
                {
                    //空行：整行填充空值的比较结果
                    object emptyResult = ᜀ((object)null, RightData, token.ᜁ()[0]);
                    // A null row is compared once as a null operand, and that single result is
                    // copied across the row; with a first-row width of 3 the row gets three copies
                    // of one result.
                    for (int e = 0; e < width; e++)
                    {
                        tempArray99[a][e] = emptyResult;
                    }
                }
            }
            return tempArray99;
        }

        // Reached only when the left side is not an array. The right side is read through
        // System.Array, so each of its elements is cast to Array, and each result row takes the
        // length of its own source row, so uneven rows stay uneven.
        if (RightData is Array)
        {
            //右侧为表：左侧值与右侧每个单元比较
            Array tempArray = (Array)RightData;
            object[][] tempArray99 = new object[tempArray.Length][];
            for (int a = 0; a < tempArray.Length; a++)
            {
                Array tempArray2 = (Array)tempArray.GetValue(a);
                tempArray99[a] = new object[tempArray2.Length];
                for (int e = 0; e < tempArray2.Length; e++)
                {
                    object temp99_4 = tempArray2.GetValue(e);
                    tempArray99[a][e] = ᜀ(LeftData, temp99_4, token.ᜁ()[0]);
                }
            }
            return tempArray99;
        }

        // Only this single-value path converts blank text, and only when the flag read through the
        // context is set; a null context skips it. Text that is empty or only whitespace, such as
        // three spaces, becomes 0d and is then compared as the number zero.
        if (context != null && context.kch().ous().ᜌ())
        {
            //空白文本按零处理
            if (LeftData is string && ((string)LeftData).Trim() == "")
            {
                LeftData = 0d;
            }
            if (RightData is string && ((string)RightData).Trim() == "")
            {
                RightData = 0d;
            }
        }

        // Single-value path: both values go to the comparer with the token's operator byte.
        return ᜀ(LeftData, RightData, token.ᜁ()[0]);
    }

    /// <summary>
    /// 比较器
    /// </summary>
    private object ᜀ(object LeftData, object RightData, byte op)
    {
        //错误值直接返回
        if (LeftData is bfg)
        {
            return LeftData;
        }
        // Checked after the left side, so when both operands are errors the left one is returned.
        if (RightData is bfg)
        {
            return RightData;
        }

        // Null operands never reach sprᩈ.ᜂ. The outcome depends on the operator byte and, when one
        // side is null, on the TypeCode of the other side; any byte outside 9 to 14 gives null
        // here.
        if (LeftData == null)
        {
            if (RightData == null)
            {
                //两侧均为空
                switch (op)
                {
                    // With both sides null, bytes 10, 11 and 12 give true and 9, 13 and 14 give
                    // false.
                    case 9:
                        return false;
                    case 10:
                    case 11:
                    case 12:
                        return true;
                    case 13:
                        return false;
                    case 14:
                        return false;
                    default:
                        return null;
                }
            }

            //左侧为空，右侧有值
            TypeCode rightType;
            // With only the left side null, the right value is tested against zero. A double is
            // compared with 0 directly, and a DateTime is first turned into a number by bpo.ᜀ with
            // mpo.ᜧ().mcx(). A Boolean yields itself or its negation, a decimal gets a fixed
            // answer whatever its value, and strings have their own case only under 11 and 14.
            switch (op)
            {
                case 9:
                    rightType = Type.GetTypeCode(RightData.GetType());
                    switch (rightType)
                    {
                        case TypeCode.Boolean:
                            return (bool)RightData;
                        case TypeCode.Double:
                            // For example a right value of 2.5 gives true, while 0 or -1 gives
                            // false.
                            return !((double)RightData <= 0d);
                        case TypeCode.Decimal:
                            return true;
                        case TypeCode.DateTime:
                            return !(bpo.ᜀ((DateTime)RightData, mpo.ᜧ().mcx()) <= 0d);
                        default:
                            return true;
                    }
                case 10:
                    rightType = Type.GetTypeCode(RightData.GetType());
                    switch (rightType)
                    {
                        case TypeCode.Double:
                            // Byte 10 has no Boolean case, so a Boolean right value falls to the
                            // default and gives true.
                            return (double)RightData >= 0d;
                        case TypeCode.Decimal:
                            return true;
                        case TypeCode.DateTime:
                            return bpo.ᜀ((DateTime)RightData, mpo.ᜧ().mcx()) >= 0d;
                        default:
                            return true;
                    }
                case 11:
                    rightType = Type.GetTypeCode(RightData.GetType());
                    switch (rightType)
                    {
                        case TypeCode.Boolean:
                            return !(bool)RightData;
                        case TypeCode.Double:
                            return (double)RightData == 0d;
                        case TypeCode.Decimal:
                            return false;
                        case TypeCode.DateTime:
                            return bpo.ᜀ((DateTime)RightData, mpo.ᜧ().mcx()) == 0d;
                        case TypeCode.String:
                            // Only the exact empty string gives true; whitespace text is not
                            // trimmed here, so it gives false unless the blank-text step already
                            // turned it into 0d.
                            return (string)RightData == "";
                        default:
                            return false;
                    }
                case 12:
                    rightType = Type.GetTypeCode(RightData.GetType());
                    switch (rightType)
                    {
                        case TypeCode.Boolean:
                            return !(bool)RightData;
                        case TypeCode.Double:
                            return (double)RightData <= 0d;
                        case TypeCode.Decimal:
                            return false;
                        case TypeCode.DateTime:
                            return bpo.ᜀ((DateTime)RightData, mpo.ᜧ().mcx()) <= 0d;
                        default:
                            return false;
                    }
                case 13:
                    rightType = Type.GetTypeCode(RightData.GetType());
                    switch (rightType)
                    {
                        case TypeCode.Double:
                            return (double)RightData < 0d;
                        case TypeCode.Decimal:
                            return false;
                        case TypeCode.DateTime:
                            return bpo.ᜀ((DateTime)RightData, mpo.ᜧ().mcx()) < 0d;
                        default:
                            return false;
                    }
                case 14:
                    rightType = Type.GetTypeCode(RightData.GetType());
                    switch (rightType)
                    {
                        case TypeCode.Boolean:
                            return (bool)RightData;
                        case TypeCode.Double:
                            return (double)RightData != 0d;
                        case TypeCode.Decimal:
                            return true;
                        case TypeCode.DateTime:
                            return bpo.ᜀ((DateTime)RightData, mpo.ᜧ().mcx()) != 0d;
                        case TypeCode.String:
                            return (string)RightData != "";
                        default:
                            return true;
                    }
                default:
                    return null;
            }
        }

        if (RightData == null)
        {
            //左侧有值，右侧为空
            TypeCode leftType;
            // With only the right side null, the double and DateTime tests use the reversed
            // relation to zero. Under 9, for example, a left value of -3 gives true, while the
            // left-null branch needs a right value above 0. Strings have no case here, so even an
            // empty string on the left falls to the default, which gives false under 11 and true
            // under 14.
            switch (op)
            {
                case 9:
                    leftType = Type.GetTypeCode(LeftData.GetType());
                    switch (leftType)
                    {
                        case TypeCode.Double:
                            return (double)LeftData < 0d;
                        case TypeCode.Decimal:
                            return false;
                        case TypeCode.DateTime:
                            return bpo.ᜀ((DateTime)LeftData, mpo.ᜧ().mcx()) < 0d;
                        default:
                            return false;
                    }
                case 10:
                    leftType = Type.GetTypeCode(LeftData.GetType());
                    switch (leftType)
                    {
                        case TypeCode.Boolean:
                            return !(bool)LeftData;
                        case TypeCode.Double:
                            return (double)LeftData <= 0d;
                        case TypeCode.Decimal:
                            return false;
                        case TypeCode.DateTime:
                            return bpo.ᜀ((DateTime)LeftData, mpo.ᜧ().mcx()) <= 0d;
                        default:
                            return false;
                    }
                case 11:
                    leftType = Type.GetTypeCode(LeftData.GetType());
                    switch (leftType)
                    {
                        case TypeCode.Boolean:
                            return !(bool)LeftData;
                        case TypeCode.Double:
                            return (double)LeftData == 0d;
                        case TypeCode.Decimal:
                            return false;
                        case TypeCode.DateTime:
                            return bpo.ᜀ((DateTime)LeftData, mpo.ᜧ().mcx()) == 0d;
                        default:
                            return false;
                    }
                case 12:
                    leftType = Type.GetTypeCode(LeftData.GetType());
                    switch (leftType)
                    {
                        case TypeCode.Double:
                            return (double)LeftData >= 0d;
                        case TypeCode.Decimal:
                            return true;
                        case TypeCode.DateTime:
                            return bpo.ᜀ((DateTime)LeftData, mpo.ᜧ().mcx()) >= 0d;
                        default:
                            return true;
                    }
                case 13:
                    leftType = Type.GetTypeCode(LeftData.GetType());
                    switch (leftType)
                    {
                        // Under 13 a Boolean left value yields itself, so true gives true and
                        // false gives false.
                        case TypeCode.Boolean:
                            return (bool)LeftData;
                        case TypeCode.Double:
                            return (double)LeftData > 0d;
                        case TypeCode.Decimal:
                            return true;
                        case TypeCode.DateTime:
                            return bpo.ᜀ((DateTime)LeftData, mpo.ᜧ().mcx()) > 0d;
                        default:
                            return true;
                    }
                case 14:
                    leftType = Type.GetTypeCode(LeftData.GetType());
                    switch (leftType)
                    {
                        case TypeCode.Boolean:
                            return (bool)LeftData;
                        case TypeCode.Double:
                            return !((double)LeftData == 0d);
                        case TypeCode.Decimal:
                            return true;
                        case TypeCode.DateTime:
                            return !(bpo.ᜀ((DateTime)LeftData, mpo.ᜧ().mcx()) == 0d);
                        default:
                            return true;
                    }
                default:
                    return null;
            }
        }

        //两侧均有值
        switch (op)
        {
            case 9:
                return sprᩈ.ᜂ(LeftData, RightData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), mpo.ᜧ().mcx());
            case 10:
                return sprᩈ.ᜂ(LeftData, RightData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), mpo.ᜧ().mcx());
            case 11:
                return sprᩈ.ᜂ(LeftData, RightData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), mpo.ᜧ().mcx());
            case 12:
                return sprᩈ.ᜂ(LeftData, RightData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), mpo.ᜧ().mcx());
            case 13:
                return sprᩈ.ᜂ(LeftData, RightData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), mpo.ᜧ().mcx());
            case 14:
                return sprᩈ.ᜂ(LeftData, RightData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), mpo.ᜧ().mcx());
            default:
                return null;
        }
    }

    /// <summary>
    /// 日期加天数：左侧数值转为日期，右侧数值取整作为天数
    /// </summary>
    private object ឤ(wt token, abs context)
    {
        //获取左侧引用的对应单元格的值
        object LeftData = bbc.ᜁ(ឫ((wt)token.ᜃ()[0], context), mpo.ᜧ().mcx());
        // Operands here are read through ឫ and converted by bbc.ᜁ. A left result that is not a
        // double is returned unchanged, and the right operand is then never evaluated.
        if (!(LeftData is double))
        {
            return LeftData;
        }

        // The left number becomes a DateTime through bpo.ᜀ with the same mpo.ᜧ().mcx() value the
        // comparer passes when it turns dates into numbers.
        DateTime myDateTime = bpo.ᜀ((double)LeftData, mpo.ᜧ().mcx());

        //获取右侧引用的对应单元格的值
        object RightData = bbc.ᜁ(ឫ((wt)token.ᜃ()[1], context), mpo.ᜧ().mcx());
        // A right result that is not a double is returned unchanged in place of a date.
        if (!(RightData is double))
        {
            return RightData;
        }

        // The (int) cast drops any fraction remaining after hr.ᜃ, so a value of 2.9 becomes 2 days
        // if hr.ᜃ leaves it unrounded; cv.ᜀ then combines the date with that day count.
        int decValue = (int)hr.ᜃ(RightData);
        return cv.ᜀ(myDateTime, decValue);
    }

    /// <summary>
    /// 引用合并：左右两侧取值后合并
    /// </summary>
    private object ឣ(wt token, abs context)
    {
        object LeftData, RightData2;
        wt fwt = (wt)token.ᜃ()[0];
        wt lwt = (wt)token.ᜃ()[1];

        // Operands are evaluated exactly as in the comparison handler, so an unknown child kind
        // again becomes null.
        switch (fwt.ᜄ())
        {
            case sprᫀ.ᜁ:
                LeftData = ធ(fwt, context);
                break;
            case sprᫀ.ᜂ:
                LeftData = ឪ(fwt, context);
                break;
            case sprᫀ.ᜃ:
                LeftData = ទ(fwt, context);
                break;
            default:
                LeftData = null;
                break;
        }

        switch (lwt.ᜄ())
        {
            case sprᫀ.ᜁ:
                RightData2 = ធ(lwt, context);
                break;
            case sprᫀ.ᜂ:
                RightData2 = ឪ(lwt, context);
                break;
            case sprᫀ.ᜃ:
                RightData2 = ទ(lwt, context);
                break;
            default:
                RightData2 = null;
                break;
        }

        // A null side decides the result without merging: two nulls give true, a null beside an
        // error returns that error, and a null beside any other value gives false.
        if (LeftData == null)
        {
            if (RightData2 == null)
            {
                return true;
            }
            if (RightData2 is bfg)
            {
                return RightData2;
            }
            return false;
        }

        // An error on the left is returned only when the right is null; with both sides present,
        // errors go on to the merge call.
        if (RightData2 == null)
        {
            if (LeftData is bfg)
            {
                return LeftData;
            }
            return false;
        }

        // context is used here without a null check, unlike the comparison handler, so a non-null
        // context is needed once both operands have values. When kdb() is false and the operator
        // byte is not 97, abl.ᜁ merges the values; in every other case sprᩚ.ᜀ does, and both
        // receive mpo.
        if (!context.kdb() && token.ᜁ()[0] != 97)
        {
            return abl.ᜁ(mpo, LeftData, RightData2);
        }
        return sprᩚ.ᜀ(mpo, LeftData, RightData2);
    }
}
