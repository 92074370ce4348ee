/*
 * Evaluates several built-in formula functions: a true/false test across all arguments, an
 * arithmetic mean, six trigonometric and hyperbolic functions, and picking the k-th smallest or
 * largest number. Each method first checks how many argument nodes A_0 holds and throws
 * FormulaException with WrongArgumentCount when the count is out of range. It then evaluates the
 * argument nodes through zuf with the same EvalContext. Error values found in arguments are
 * returned as results rather than thrown. EvaluateAverage also reads and clears the instance field
 * pendingCount, adding it to its divisor.
 */
using System;
using System.Collections;

internal partial class FormulaEvaluator
{
    /// <summary>
    /// Returns true unless some counted argument is false or numerically zero. Evaluation goes on
    /// after a false result so that a later ErrorValue is still returned. It needs 1 to 30
    /// arguments.
    /// </summary>
    private object EvaluateAggregate2(FormulaNode3 A_0, EvalContext A_1)
    {
        if ((A_0.qqd().Count == 0) || (A_0.qqd().Count > 30))
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, A_1.tov().afnx().lfg() + "!R" + A_1.tpl());
        }
        int count = 0;
        object obj2 = null;
        // Stays true until the first false boolean, zero int, zero double, or null from a token-22
        // node, and is never set back to true.
        bool flag = true;
        for (int i = 0; i < A_0.qqd().Count; i++)
        {
            FormulaNode3 node = (FormulaNode3) A_0.qqd()[i];
            obj2 = this.zuf(node, A_1);
            if (obj2 == null)
            {
                // A null result normally adds nothing, but when the node's first token byte is 22
                // it counts and forces the result to false.
                if (node.qqb()[0] == 22)
                {
                    flag = false;
                    count++;
                }
                continue;
            }
            if (obj2 is ErrorValue)
            {
                return obj2;
            }
            // Once the result is false, each further non-null, non-error value is only counted and
            // its type is not examined.
            if (!flag)
            {
                count++;
                continue;
            }
            switch (Type.GetTypeCode(obj2.GetType()))
            {
                case TypeCode.Boolean:
                    if (!((bool) obj2))
                    {
                        flag = false;
                    }
                    count++;
                    break;

                case TypeCode.Int32:
                    if (((int) obj2) == 0)
                    {
                        flag = false;
                    }
                    count++;
                    break;

                case TypeCode.Double:
                    if (((double) obj2) == 0.0)
                    {
                        flag = false;
                    }
                    count++;
                    break;

                // Dates count as values but never make the result false.
                case TypeCode.DateTime:
                    count++;
                    break;

                // Strings never add to the count. They produce a Value error unless the node's
                // first token byte is 34 or ValueConverter.alem accepts that byte, in which case
                // they are skipped.
                case TypeCode.String:
                    if ((node.qqb()[0] != 34) && !ValueConverter.alem(node.qqb()[0]))
                    {
                        return ErrorValue.Value;
                    }
                    break;

                default:
                    // An array is read as rows of items, and null rows and null items are skipped.
                    // The whole array adds one to the count only if at least one boolean, int or
                    // double in it was examined.
                    if (obj2 is Array)
                    {
                        Array rows = (Array) obj2;
                        bool found = false;
                        for (int j = 0; j < rows.Length; j++)
                        {
                            Array row = (Array) rows.GetValue(j);
                            if (row == null)
                            {
                                continue;
                            }
                            for (int k = 0; k < row.Length; k++)
                            {
                                object item = row.GetValue(k);
                                if (item == null)
                                {
                                    continue;
                                }
                                if (item is ErrorValue)
                                {
                                    return item;
                                }
                                // After the result turns false, the remaining items are only
                                // checked for errors and no longer set found.
                                if (!flag)
                                {
                                    continue;
                                }
                                switch (Type.GetTypeCode(item.GetType()))
                                {
                                    case TypeCode.Boolean:
                                        if (!((bool) item))
                                        {
                                            flag = false;
                                        }
                                        found = true;
                                        break;

                                    case TypeCode.Int32:
                                        if (((int) item) == 0)
                                        {
                                            flag = false;
                                        }
                                        found = true;
                                        break;

                                    case TypeCode.Double:
                                        if (((double) item) == 0.0)
                                        {
                                            flag = false;
                                        }
                                        found = true;
                                        break;
                                }
                            }
                        }
                        if (found)
                        {
                            count++;
                        }
                    }
                    break;
            }
        }
        // If nothing was counted, for example when every argument was an accepted string, the
        // result is a Value error. Arguments TRUE, 3 and 0.0 give a count of 3 and return false.
        if (count == 0)
        {
            return ErrorValue.Value;
        }
        return flag;
    }

    /// <summary>
    /// Adds the arguments into a sum and a divisor and returns their mean. Array items contribute
    /// only when they are doubles or dates, while scalar arguments go through ValueConverter.alen.
    /// </summary>
    private object EvaluateAverage(FormulaNode3 A_0, EvalContext A_1)
    {
        if (A_0.qqd().Count == 0)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, A_1.tov().afnx().lfg() + "!R" + A_1.tpl());
        }
        double num = 0.0;
        int num2 = 0;
        for (int i = 0; i < A_0.qqd().Count; i++)
        {
            FormulaNode3 node = (FormulaNode3) A_0.qqd()[i];
            object obj2 = this.zuf(node, A_1);
            if (obj2 == null)
            {
                continue;
            }
            // Inside arrays, booleans, strings and other types are skipped. Dates are turned into
            // numbers by DateConverter2.atwy using the context's ytl value.
            if (obj2 is Array)
            {
                Array rows = (Array) obj2;
                for (int j = 0; j < rows.Length; j++)
                {
                    Array row = (Array) rows.GetValue(j);
                    for (int k = 0; k < row.Length; k++)
                    {
                        object item = row.GetValue(k);
                        if (item == null)
                        {
                            continue;
                        }
                        if (item is ErrorValue)
                        {
                            return item;
                        }
                        switch (Type.GetTypeCode(item.GetType()))
                        {
                            case TypeCode.Double:
                                num += (double) item;
                                num2++;
                                break;

                            case TypeCode.DateTime:
                                num += DateConverter2.atwy((DateTime) item, this.Context.aely().ytl());
                                num2++;
                                break;
                        }
                    }
                }
                // Cleared here so a value left from evaluating the array is not added to the
                // divisor of a later scalar argument.
                this.pendingCount = 0;
                continue;
            }
            if (obj2 is ErrorValue)
            {
                return obj2;
            }
            // Nodes whose first token byte is 11, 23, 29, 33 or 34 are passed to alen with
            // conversion turned off.
            bool convert = true;
            if (node.qqb() != null)
            {
                byte token = node.qqb()[0];
                if ((token == 11) || (token == 23) || (token == 29) || (token == 33) || (token == 34))
                {
                    convert = false;
                }
            }
            obj2 = ValueConverter.alen(this.Context, obj2, convert);
            if (obj2 is ErrorValue)
            {
                return obj2;
            }
            // Any result of alen that is not an ErrorValue is cast straight to double here.
            num += (double) obj2;
            // Each scalar argument adds one to the divisor, plus whatever pendingCount holds at
            // this point.
            num2 += this.pendingCount + 1;
            this.pendingCount = 0;
        }
        // With no counted values the mean would divide by zero, so a DivisionByZero error is
        // returned instead. Arguments 2 and 4 give 6 / 2 = 3.
        if (num2 == 0)
        {
            return ErrorValue.DivisionByZero;
        }
        num /= num2;
        this.pendingCount = 0;
        return num;
    }

    /// <summary>
    /// Takes exactly one argument and converts it with ValueConverter.alen. A result that is not a
    /// double, such as an error value, is returned unchanged. The sine, sinh and cosh methods below
    /// follow the same pattern.
    /// </summary>
    private object EvaluateCos(FormulaNode3 A_0, EvalContext A_1)
    {
        if (A_0.qqd().Count != 1)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, A_1.tov().afnx().lfg() + "!R" + A_1.tpl());
        }
        FormulaNode3 spr = (FormulaNode3) A_0.qqd()[0];
        object obj2 = ValueConverter.alen(this.zuf(spr, A_1), this.Context.aely().ytl());
        if (!(obj2 is double))
        {
            return obj2;
        }
        return Math.Cos((double) obj2);
    }

    private object EvaluateSin(FormulaNode3 A_0, EvalContext A_1)
    {
        if (A_0.qqd().Count != 1)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, A_1.tov().afnx().lfg() + "!R" + A_1.tpl());
        }
        FormulaNode3 spr = (FormulaNode3) A_0.qqd()[0];
        object obj2 = ValueConverter.alen(this.zuf(spr, A_1), this.Context.aely().ytl());
        if (!(obj2 is double))
        {
            return obj2;
        }
        return Math.Sin((double) obj2);
    }

    /// <summary>
    /// Inputs outside -1..1 give a Number error, because Math.Acos would return NaN for them.
    /// </summary>
    private object EvaluateAcos(FormulaNode3 A_0, EvalContext A_1)
    {
        if (A_0.qqd().Count != 1)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, A_1.tov().afnx().lfg() + "!R" + A_1.tpl());
        }
        FormulaNode3 spr = (FormulaNode3) A_0.qqd()[0];
        object obj2 = ValueConverter.alen(this.zuf(spr, A_1), this.Context.aely().ytl());
        if (!(obj2 is double))
        {
            return obj2;
        }
        double value = (double) obj2;
        if (Math.Abs(value) > 1.0)
        {
            return ErrorValue.Number;
        }
        return Math.Acos(value);
    }

    /// <summary>
    /// Uses the same -1..1 check as EvaluateAcos before calling Math.Asin.
    /// </summary>
    private object EvaluateAsin(FormulaNode3 A_0, EvalContext A_1)
    {
        if (A_0.qqd().Count != 1)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, A_1.tov().afnx().lfg() + "!R" + A_1.tpl());
        }
        FormulaNode3 spr = (FormulaNode3) A_0.qqd()[0];
        object obj2 = ValueConverter.alen(this.zuf(spr, A_1), this.Context.aely().ytl());
        if (!(obj2 is double))
        {
            return obj2;
        }
        double value = (double) obj2;
        if ((value > 1.0) || (value < -1.0))
        {
            return ErrorValue.Number;
        }
        return Math.Asin((double) obj2);
    }

    private object EvaluateSinh(FormulaNode3 A_0, EvalContext A_1)
    {
        if (A_0.qqd().Count != 1)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, A_1.tov().afnx().lfg() + "!R" + A_1.tpl());
        }
        FormulaNode3 spr = (FormulaNode3) A_0.qqd()[0];
        object obj2 = ValueConverter.alen(this.zuf(spr, A_1), this.Context.aely().ytl());
        if (!(obj2 is double))
        {
            return obj2;
        }
        return Math.Sinh((double) obj2);
    }

    private object EvaluateCosh(FormulaNode3 A_0, EvalContext A_1)
    {
        if (A_0.qqd().Count != 1)
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, A_1.tov().afnx().lfg() + "!R" + A_1.tpl());
        }
        FormulaNode3 spr = (FormulaNode3) A_0.qqd()[0];
        object obj2 = ValueConverter.alen(this.zuf(spr, A_1), this.Context.aely().ytl());
        if (!(obj2 is double))
        {
            return obj2;
        }
        return Math.Cosh((double) obj2);
    }

    /// <summary>
    /// Returns the k-th smallest number when A_2 is true and the k-th largest when it is false. The
    /// first argument supplies the values and the second supplies k.
    /// </summary>
    private object EvaluateRankedValue(FormulaNode3 A_0, EvalContext A_1, bool A_2)
    {
        if ((A_0.qqd() == null) || (A_0.qqd().Count != 2))
        {
            throw new FormulaException(ErrorCode.WrongArgumentCount, A_1.tov().afnx().lfg() + "!R" + A_1.tpl());
        }
        FormulaNode3 spr = (FormulaNode3) A_0.qqd()[0];
        object obj3 = this.zuf(spr, A_1);
        if ((obj3 != null) && (obj3 is ErrorValue))
        {
            return obj3;
        }
        FormulaNode3 spr2 = (FormulaNode3) A_0.qqd()[1];
        object obj2 = this.zuf(spr2, A_1);
        if ((obj2 != null) && (obj2 is ErrorValue))
        {
            return obj2;
        }
        // A single value that is not an array acts as a one-item list. It needs a double value and
        // a double k, and k must round to exactly 1.
        if (!(obj3 is object[][]))
        {
            if (!(obj3 is double) || !(obj2 is double))
            {
                return ErrorValue.Number;
            }
            // When A_2 is true, k is truncated, so 1.7 becomes 1. When A_2 is false it is rounded
            // up, so 1.2 becomes 2 and gives a Number error.
            int position = A_2 ? ((int) NumberConverter.jtg(obj2)) : ((int) Math.Ceiling(NumberConverter.jtg(obj2)));
            if (position != 1)
            {
                return ErrorValue.Number;
            }
            return obj3;
        }
        object[][] objArray2 = (object[][]) obj3;
        if (!(obj2 is double))
        {
            return ErrorValue.Value;
        }
        // Uses the same rounding as the single-value case. A k of zero or less gives a Number
        // error.
        int num = A_2 ? ((int) NumberConverter.jtg(obj2)) : ((int) Math.Ceiling(NumberConverter.jtg(obj2)));
        if (num <= 0)
        {
            return ErrorValue.Number;
        }
        object[] objArray = objArray2[0];
        // Collects only double items, skipping null rows, so booleans, strings and dates in the
        // array are ignored.
        ArrayList list = new ArrayList();
        for (int i = 0; i < objArray2.Length; i++)
        {
            if (objArray2[i] == null)
            {
                continue;
            }
            for (int j = 0; j < objArray.Length; j++)
            {
                object item = objArray2[i][j];
                if (item is double)
                {
                    list.Add(item);
                }
            }
        }
        // Sorts the collected doubles in ascending order, so both kinds of lookup index into the
        // same sorted list.
        list.Sort();
        if (num > list.Count)
        {
            return ErrorValue.Number;
        }
        // With values 5, 1 and 3 sorted to 1, 3, 5, k = 1 returns 5 from index Count - k here.
        // With A_2 true, k = 2 returns 3 from index k - 1.
        if (!A_2)
        {
            return list[list.Count - num];
        }
        return list[num - 1];
    }
}
