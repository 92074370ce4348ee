/*
 * Spreadsheet-style worksheet functions in the FormulaEvaluator partial class: a
 * rounding-up-to-multiple operation, a logical AND over arguments and ranges, an arithmetic mean,
 * and six trigonometric and hyperbolic functions. Each method takes a call node A_0 and an
 * evaluation context A_1, checks how many child nodes A_0.ᜃ() holds, and evaluates each child
 * through EvaluateOperand2. Scalars are then coerced with ValueConverter.ᜁ, using the engine's
 * Engine.ᜧ().mdd() setting where a second argument is passed. An ErrorValue from any argument is
 * returned as the result rather than thrown. A wrong argument count throws FormulaException with
 * ErrorCode2.ᜅ and a message built from the context.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
    private object EvaluateCeilingRatio(FormulaNode A_0, EvaluationContext A_1)
    {
        // Exactly two child nodes are required; any other count falls through to the
        // FormulaException at the end.
        if (A_0.ᜃ().Count == 2)
        {
            object c = EvaluateOperand2((FormulaNode)A_0.ᜃ()[0], A_1);
            if (c == null)
            {
                // A null operand makes the whole result 0 instead of an error, and the second
                // operand is then never evaluated.
                return 0d;
            }
            c = ValueConverter.ᜁ(c, Engine.ᜧ().mdd());
            if (c is ErrorValue)
            {
                return c;
            }
            // The cast relies on ValueConverter.ᜁ having produced either a double or an
            // ErrorValue, which the line above already returned.
            double a = (double)c;
            object d = EvaluateOperand2((FormulaNode)A_0.ᜃ()[1], A_1);
            if (d == null)
            {
                return 0d;
            }
            d = ValueConverter.ᜁ(d, Engine.ᜧ().mdd());
            if (d is ErrorValue)
            {
                return d;
            }
            double b = (double)d;
            // A zero number or a zero multiple both give 0. The check on b also keeps a / b below
            // from dividing by zero.
            if (a == 0)
            {
                return 0d;
            }
            if (b == 0)
            {
                return 0d;
            }
            // Rounds the quotient up and scales it back by b. For example, a=7 and b=2 give
            // Ceiling(3.5)=4, so the result is 8. With a=-7 and b=-2 the quotient is again 3.5,
            // giving -8.
            double e = System.Math.Ceiling(a / b);
            // A negative quotient means a and b have opposite signs. For example, a=-7 and b=2
            // give Ceiling(-3.5)=-3, which returns ErrorValue.ᜅ instead of a value.
            if (e < 0)
            {
                return ErrorValue.ᜅ;
            }
            return e * b;
        }
        throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 8) + A_1.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 8) + A_1.ᝀ());
    }

    private object EvaluateCountValues(FormulaNode A_0, EvaluationContext A_1)
    {
        // Accepts 1 to 255 (0xff) arguments; zero or more than 255 throws.
        if (A_0.ᜃ().Count == 0 || A_0.ᜃ().Count > 0xff)
        {
            throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 13) + A_1.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 13) + A_1.ᝀ());
        }
        // count tracks how many arguments contributed a usable value. allTrue becomes false at the
        // first false or zero value and stays false, and it is the value returned.
        int count = 0;
        object argvalue = null;
        bool allTrue = true;
        for (int row = 0; row < A_0.ᜃ().Count; row++)
        {
            FormulaNode pg = (FormulaNode)A_0.ᜃ()[row];
            argvalue = EvaluateOperand2(pg, A_1);
            if (argvalue == null)
            {
                // A null result counts as a false value only when the node's first code is 22; any
                // other null argument is skipped without being counted.
                if (pg.ᜁ()[0] == 22)
                {
                    allTrue = false;
                    count++;
                }
                continue;
            }
            if (argvalue is ErrorValue)
            {
                return argvalue;
            }
            // Once a false value has been seen, later scalar arguments are only counted, not
            // inspected. Error values are still checked first and returned.
            if (!allTrue)
            {
                count++;
                continue;
            }

            TypeCode typeCode = Type.GetTypeCode(argvalue.GetType());
            switch (typeCode)
            {
                case TypeCode.Boolean:
                    if (!(bool)argvalue)
                    {
                        allTrue = false;
                    }
                    count++;
                    break;
                case TypeCode.Int32:
                    if ((int)argvalue == 0)
                    {
                        allTrue = false;
                    }
                    count++;
                    break;
                case TypeCode.Double:
                    if ((double)argvalue == 0)
                    {
                        allTrue = false;
                    }
                    count++;
                    break;
                // A DateTime is counted but can never make the result false.
                case TypeCode.DateTime:
                    count++;
                    break;
                case TypeCode.String:
                    // A string argument is not counted. It is tolerated only when ValueConverter.ᜂ
                    // accepts the node's first code; otherwise the result is ErrorValue.ᜈ.
                    if (!ValueConverter.ᜂ(pg.ᜁ()[0]))
                    {
                        return ErrorValue.ᜈ;
                    }
                    break;
                default:
                    // Arrays are read as arrays of row arrays. Null rows and cells are skipped,
                    // and the first ErrorValue cell is returned even after allTrue has become
                    // false.
                    if (argvalue is System.Array)
                    {
                        Array arrayOfArgValue = (Array)argvalue;
                        bool hasValue = false;
                        for (int i = 0; i < arrayOfArgValue.Length; i++)
                        {
                            Array rowValues = (Array)arrayOfArgValue.GetValue(i);
                            if (rowValues == null)
                            {
                                continue;
                            }
                            for (int j = 0; j < rowValues.Length; j++)
                            {
                                object val = rowValues.GetValue(j);
                                if (val == null)
                                {
                                    continue;
                                }
                                if (val is ErrorValue)
                                {
                                    return val;
                                }
                                // After a false value, the remaining cells are only scanned for
                                // errors, so hasValue is not set by them.
                                if (!allTrue)
                                {
                                    continue;
                                }
                                TypeCode valType = Type.GetTypeCode(val.GetType());
                                if (valType == TypeCode.Boolean)
                                {
                                    if (!(bool)val)
                                    {
                                        allTrue = false;
                                    }
                                    hasValue = true;
                                }
                                else if (valType == TypeCode.Int32)
                                {
                                    if ((int)val == 0)
                                    {
                                        allTrue = false;
                                    }
                                    hasValue = true;
                                }
                                else if (valType == TypeCode.Double)
                                {
                                    if ((double)val == 0)
                                    {
                                        allTrue = false;
                                    }
                                    hasValue = true;
                                }
                            }
                        }
                        // A whole array adds at most one to count, and only when it held at least
                        // one boolean, Int32 or double cell; text and date cells inside it do not
                        // count.
                        if (hasValue)
                        {
                            count++;
                        }
                    }
                    break;
            }
        }
        // Returns ErrorValue.ᜈ when no argument supplied anything checkable, for example when
        // every argument was text or an empty array.
        if (count == 0)
        {
            return ErrorValue.ᜈ;
        }

        return allTrue;
    }

    private object EvaluateAverage(FormulaNode A_0, EvaluationContext A_1)
    {
        // At least one argument is required; there is no upper bound here.
        if (A_0.ᜃ().Count == 0)
        {
            throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 8) + A_1.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 8) + A_1.ᝀ());
        }
        // The mean is built as a running sum over a count. For example, arguments 2 and 4 give sum
        // 6 and count 2, so the result is 3.
        double sum = 0;
        object argvalue = null;
        int count = 0;
        for (int row = 0; row < A_0.ᜃ().Count; row++)
        {
            FormulaNode pg = (FormulaNode)A_0.ᜃ()[row];
            argvalue = EvaluateOperand2(pg, A_1);
            if (argvalue == null)
            {
                continue;
            }
            // Inside an object[][] range only double and DateTime cells are averaged. Booleans,
            // text and other types are skipped, and the first ErrorValue cell is returned.
            if (argvalue is object[][])
            {
                object[][] objectarray1 = (object[][])argvalue;
                foreach (object[] objectArray1 in objectarray1)
                {
                    if (objectArray1 == null)
                    {
                        continue;
                    }
                    foreach (object obj1 in objectArray1)
                    {
                        if (obj1 == null)
                        {
                            continue;
                        }
                        if (obj1 is ErrorValue)
                        {
                            return obj1;
                        }
                        TypeCode typeCode = Type.GetTypeCode(obj1.GetType());
                        switch (typeCode)
                        {
                            case TypeCode.Double:
                                sum = sum + (double)obj1;
                                count++;
                                break;
                            case TypeCode.DateTime:
                                // Dates are turned into numbers with DateConverter.ᜀ using the
                                // engine's Engine.ᜧ().mdd() setting before being added.
                                sum = sum + DateConverter.ᜀ((DateTime)obj1, Engine.ᜧ().mdd());
                                count++;
                                break;
                            default:
                                break;
                        }
                    }
                }
                // Resets the cachedCount field so that a value left from earlier evaluation is not
                // added to the next scalar argument's count.
                cachedCount = 0;
                continue;
            }
            if (argvalue is ErrorValue)
            {
                return argvalue;
            }
            // flag is passed to ValueConverter.ᜁ and is cleared when the node's first code is 11,
            // 23, 29, 33 or 34. A node with no codes keeps it true.
            bool flag = true;
            if (pg.ᜁ() != null)
            {
                switch (pg.ᜁ()[0])
                {
                    case 11:
                    case 23:
                    case 29:
                    case 33:
                    case 34:
                        flag = false;
                        break;
                }
            }
            argvalue = ValueConverter.ᜁ(Engine, argvalue, flag);
            if (argvalue is ErrorValue)
            {
                return argvalue;
            }
            // A scalar that converts without error is added once to the sum. Its count is one plus
            // the pending cachedCount, which is then cleared.
            sum = sum + (double)argvalue;
            count += cachedCount + 1;
            cachedCount = 0;
        }

        // With nothing counted, for example only nulls or text-only ranges, the result is
        // ErrorValue.ᜀ instead of a division by zero.
        if (count == 0)
        {
            return ErrorValue.ᜀ;
        }
        sum = sum / count;
        // Cleared again before returning so that the field is zero when the next evaluation
        // starts.
        cachedCount = 0;
        return sum;
    }

    private object EvaluateCos(FormulaNode A_0, EvaluationContext A_1)
    {
        // Exactly one argument is required. Any non-double result of the conversion, such as an
        // ErrorValue, is passed through unchanged.
        if (A_0.ᜃ().Count == 1)
        {
            FormulaNode gj = (FormulaNode)A_0.ᜃ()[0];
            object CalculateValue = ValueConverter.ᜁ(EvaluateOperand2(gj, A_1), Engine.ᜧ().mdd());
            if (CalculateValue is double)
            {
                // The input is in radians, so 0 gives 1 and π gives -1.
                return Math.Cos((double)CalculateValue);
            }
            return CalculateValue;
        }
        else
        {
            throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 11) + A_1.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 11) + A_1.ᝀ());
        }
    }

    private object EvaluateSin(FormulaNode A_0, EvaluationContext A_1)
    {
        if (A_0.ᜃ().Count == 1)
        {
            FormulaNode gj = (FormulaNode)A_0.ᜃ()[0];
            object CalculateValue = ValueConverter.ᜁ(EvaluateOperand2(gj, A_1), Engine.ᜧ().mdd());
            if (CalculateValue is double)
            {
                // The input is in radians, so π/2 gives 1.
                return Math.Sin((double)CalculateValue);
            }
            return CalculateValue;
        }
        else
        {
            throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 8) + A_1.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 8) + A_1.ᝀ());
        }
    }

    private object EvaluateAcos(FormulaNode A_0, EvaluationContext A_1)
    {
        if (A_0.ᜃ().Count == 1)
        {
            FormulaNode gj = (FormulaNode)A_0.ᜃ()[0];
            object CalculateValue = ValueConverter.ᜁ(EvaluateOperand2(gj, A_1), Engine.ᜧ().mdd());
            double val = 0;
            if (CalculateValue is double)
            {
                val = (double)CalculateValue;
                // Acos is defined only on [-1, 1]. For example, 1.5 returns ErrorValue.ᜅ, while 1
                // returns 0.
                if (Math.Abs(val) > 1)
                {
                    return ErrorValue.ᜅ;
                }
                return Math.Acos(val);
            }
            return CalculateValue;
        }
        throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 18) + A_1.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 18) + A_1.ᝀ());
    }

    private object EvaluateAsin(FormulaNode A_0, EvaluationContext A_1)
    {
        if (A_0.ᜃ().Count == 1)
        {
            FormulaNode gj = (FormulaNode)A_0.ᜃ()[0];
            object CalculateValue = ValueConverter.ᜁ(EvaluateOperand2(gj, A_1), Engine.ᜧ().mdd());
            if (CalculateValue is double)
            {
                double val = (double)CalculateValue;
                // Same domain check as for acos: 0.5 gives about 0.5236 (π/6), and -1.01 returns
                // ErrorValue.ᜅ.
                if (val > 1 || val < -1)
                {
                    return ErrorValue.ᜅ;
                }
                return Math.Asin((double)CalculateValue);
            }
            return CalculateValue;
        }
        throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 3) + A_1.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 3) + A_1.ᝀ());
    }

    private object EvaluateSinh(FormulaNode A_0, EvaluationContext A_1)
    {
        if (A_0.ᜃ().Count == 1)
        {
            FormulaNode gj = (FormulaNode)A_0.ᜃ()[0];
            object CalculateValue = ValueConverter.ᜁ(EvaluateOperand2(gj, A_1), Engine.ᜧ().mdd());
            if (CalculateValue is double)
            {
                // Sinh has no domain limit, so every double input gets a result; large magnitudes
                // overflow to infinity.
                return Math.Sinh((double)CalculateValue);
            }
            return CalculateValue;
        }
        else
        {
            throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 5) + A_1.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 5) + A_1.ᝀ());
        }
    }

    private object EvaluateCosh(FormulaNode A_0, EvaluationContext A_1)
    {
        if (A_0.ᜃ().Count == 1)
        {
            FormulaNode gj = (FormulaNode)A_0.ᜃ()[0];
            object CalculateValue = ValueConverter.ᜁ(EvaluateOperand2(gj, A_1), Engine.ᜧ().mdd());
            if (CalculateValue is double)
            {
                // Cosh is even and at least 1, so for example 0 gives 1 and -2 gives the same
                // value as 2.
                return Math.Cosh((double)CalculateValue);
            }
            return CalculateValue;
        }
        else
        {
            throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 9) + A_1.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 9) + A_1.ᝀ());
        }
    }
}
