/*
 * Part of the partial class sprᮧ: worksheet-style math functions (tangent, arctangents, hyperbolic
 * functions, square root, exponent, logarithms, sign, absolute value) and an address builder. Most
 * of them check the argument count and throw xf on a mismatch. Each argument node is evaluated
 * with ឫ under the same context, then coerced with bbc.ᜁ using mpu.ᜧ().mdd(). Non-double results
 * pass straight back to the caller, so errors from an argument propagate. Inputs outside a
 * function's domain return bfh values instead of throwing.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

namespace SparrowOffice.Common.Function
{
    internal partial class sprᮧ
    {
        private object Tan(wn expression, abl context)
        {
            // Only an exact count of one passes. The thrown message joins context.kco().ouz().ᜮ()
            // and context.ᝀ() between two copies of one RecordTableEnumerator.b string, and each
            // function uses its own integer key.
            if (expression.ᜃ().Count != 1)
            {
                throw new xf(bsc.ᜅ, RecordTableEnumerator.b("", 15) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 15) + context.ᝀ());
            }
            object value = bbc.ᜁ(ឫ((wn)expression.ᜃ()[0], context), mpu.ᜧ().mdd());
            // After coercion, anything that is not a double (for example a bfh value) is returned
            // unchanged instead of being cast.
            if (!(value is double))
            {
                return value;
            }
            return Math.Tan((double)value);
        }

        private object Tanh(wn expression, abl context)
        {
            if (expression.ᜃ().Count != 1)
            {
                throw new xf(bsc.ᜅ, RecordTableEnumerator.b("", 18) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 18) + context.ᝀ());
            }
            object value = bbc.ᜁ(ឫ((wn)expression.ᜃ()[0], context), mpu.ᜧ().mdd());
            if (!(value is double))
            {
                return value;
            }
            return Math.Tanh((double)value);
        }

        private object Asinh(wn expression, abl context)
        {
            if (expression.ᜃ().Count != 1)
            {
                throw new xf(bsc.ᜅ, RecordTableEnumerator.b("", 19) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 19) + context.ᝀ());
            }
            object value = bbc.ᜁ(ឫ((wn)expression.ᜃ()[0], context), mpu.ᜧ().mdd());
            if (!(value is double))
            {
                return value;
            }
            double number = (double)value;
            // Inverse hyperbolic sine as ln(x + √(x²+1)), which is defined for every real x. For
            // example, x = 0 gives ln(1) = 0.
            return Math.Log(number + Math.Sqrt(number * number + 1d));
        }

        private object Acosh(wn expression, abl context)
        {
            if (expression.ᜃ().Count != 1)
            {
                throw new xf(bsc.ᜅ, RecordTableEnumerator.b("", 10) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 10) + context.ᝀ());
            }
            object value = bbc.ᜁ(ឫ((wn)expression.ᜃ()[0], context), mpu.ᜧ().mdd());
            if (!(value is double))
            {
                return value;
            }
            double number = (double)value;
            // Below 1 the square root would take a negative argument, so bfh.ᜅ is returned
            // instead. At x = 1 the result is ln(1) = 0.
            if (number < 1d)
            {
                return bfh.ᜅ;
            }
            return Math.Log(number + Math.Sqrt(number * number - 1d));
        }

        private object Atanh(wn expression, abl context)
        {
            if (expression.ᜃ().Count != 1)
            {
                throw new xf(bsc.ᜅ, RecordTableEnumerator.b("", 15) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 15) + context.ᝀ());
            }
            object value = bbc.ᜁ(ឫ((wn)expression.ᜃ()[0], context), mpu.ᜧ().mdd());
            if (!(value is double))
            {
                return value;
            }
            double number = (double)value;
            // Both ends are excluded because ±1 would make the log argument zero or divide by
            // zero.
            if (number <= -1d || number >= 1d)
            {
                return bfh.ᜅ;
            }
            // For example, x = 0.5 gives ln(1.5 / 0.5) / 2 = ln 3 / 2 ≈ 0.549.
            return Math.Log((1d + number) / (1d - number)) / 2d;
        }

        private object Atan(wn expression, abl context)
        {
            if (expression.ᜃ().Count != 1)
            {
                throw new xf(bsc.ᜅ, RecordTableEnumerator.b("", 5) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 5) + context.ᝀ());
            }
            object value = bbc.ᜁ(ឫ((wn)expression.ᜃ()[0], context), mpu.ᜧ().mdd());
            if (!(value is double))
            {
                return value;
            }
            return Math.Atan((double)value);
        }

        /// <summary>
        /// The first argument is the x coordinate and the second is y. Math.Atan2 takes y first, so
        /// the order is swapped at the call.
        /// </summary>
        private object Atan2(wn expression, abl context)
        {
            if (expression.ᜃ() == null || expression.ᜃ().Count != 2)
            {
                throw new xf(bsc.ᜅ, RecordTableEnumerator.b("", 2) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 2) + context.ᝀ());
            }
            object xValue = ឫ((wn)expression.ᜃ()[0], context);
            xValue = bbc.ᜁ(xValue, mpu.ᜧ().mdd());
            // Each argument is checked for bfh right after coercion, so an error in x is returned
            // before y is evaluated.
            if (xValue is bfh)
            {
                return xValue;
            }
            object yValue = ឫ((wn)expression.ᜃ()[1], context);
            yValue = bbc.ᜁ(yValue, mpu.ᜧ().mdd());
            if (yValue is bfh)
            {
                return yValue;
            }
            // The origin has no defined angle, so the case where both are zero yields bfh.ᜀ rather
            // than Math.Atan2's 0.
            if ((double)yValue == 0d && (double)xValue == 0d)
            {
                return bfh.ᜀ;
            }
            // For example, x = 1 and y = 1 give π/4 ≈ 0.785.
            return Math.Atan2((double)yValue, (double)xValue);
        }

        private object Sqrt(wn expression, abl context)
        {
            if (expression.ᜃ().Count != 1)
            {
                throw new xf(bsc.ᜅ, RecordTableEnumerator.b("", 7) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 7) + context.ᝀ());
            }
            object value = bbc.ᜁ(ឫ((wn)expression.ᜃ()[0], context), mpu.ᜧ().mdd());
            if (!(value is double))
            {
                return value;
            }
            // Negative input yields bfh.ᜅ, while zero is allowed and returns 0.
            if ((double)value < 0d)
            {
                return bfh.ᜅ;
            }
            return Math.Sqrt((double)value);
        }

        private object Exp(wn expression, abl context)
        {
            if (expression.ᜃ().Count != 1)
            {
                throw new xf(bsc.ᜅ, RecordTableEnumerator.b("", 7) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 7) + context.ᝀ());
            }
            object value = ឫ((wn)expression.ᜃ()[0], context);
            value = bbc.ᜁ(value, mpu.ᜧ().mdd());
            if (value is bfh)
            {
                return value;
            }
            double result = Math.Exp((double)value);
            // Math.Exp overflows to positive infinity for inputs above about 709.78, so exp(710)
            // becomes bfh.ᜅ. Large negative inputs underflow to 0 and are returned as is.
            if (double.IsInfinity(result))
            {
                return bfh.ᜅ;
            }
            return result;
        }

        private object Ln(wn expression, abl context)
        {
            if (expression.ᜃ().Count != 1)
            {
                throw new xf(bsc.ᜅ, RecordTableEnumerator.b("", 19) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 19) + context.ᝀ());
            }
            object value = ឫ((wn)expression.ᜃ()[0], context);
            value = bbc.ᜁ(value, mpu.ᜧ().mdd());
            if (value is bfh)
            {
                return value;
            }
            double number = (double)value;
            // The logarithm is undefined at and below zero, so those values map to bfh.ᜅ instead
            // of Math.Log's NaN or negative infinity.
            if (number <= 0d)
            {
                return bfh.ᜅ;
            }
            return Math.Log(number);
        }

        private object Log10(wn expression, abl context)
        {
            if (expression.ᜃ().Count != 1)
            {
                throw new xf(bsc.ᜅ, RecordTableEnumerator.b("", 15) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 15) + context.ᝀ());
            }
            object value = ឫ((wn)expression.ᜃ()[0], context);
            value = bbc.ᜁ(value, mpu.ᜧ().mdd());
            if (value is bfh)
            {
                return value;
            }
            // Same domain rule as Ln: zero or negative input yields bfh.ᜅ.
            if ((double)value <= 0d)
            {
                return bfh.ᜅ;
            }
            return Math.Log10((double)value);
        }

        private object Sign(wn expression, abl context)
        {
            if (expression.ᜃ().Count != 1)
            {
                throw new xf(bsc.ᜅ, RecordTableEnumerator.b("", 1) + context.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 1) + context.ᝀ());
            }
            object value = ឫ((wn)expression.ᜃ()[0], context);
            value = bbc.ᜁ(value, mpu.ᜧ().mdd());
            if (value is bfh)
            {
                return value;
            }
            double number = (double)value;
            // The comparisons return -1, 1 or 0 as doubles. A NaN fails both tests and falls
            // through to 0.
            if (number < 0d)
            {
                return -1d;
            }
            if (number > 0d)
            {
                return 1d;
            }
            return 0d;
        }

        /// <summary>
        /// Unlike the functions above, this one has no argument-count check and skips bbc.ᜁ, so it
        /// handles the raw evaluated types itself.
        /// </summary>
        private object Abs(wn expression, abl context)
        {
            object value = ឫ((wn)expression.ᜃ()[0], context);
            // An empty (null) argument counts as zero.
            if (value == null)
            {
                return 0d;
            }
            if (value is bfh)
            {
                return value;
            }
            // Array arguments are handed whole to sprᩜ.ᜀ together with mpu.
            if (value is Array)
            {
                return sprᩜ.ᜀ(mpu, value);
            }
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            if (typeCode == TypeCode.Boolean)
            {
                // Booleans count as 1 or 0, and those values are already non-negative.
                return (bool)value ? 1d : 0d;
            }
            switch (typeCode)
            {
                case TypeCode.Double:
                    return Math.Abs((double)value);
                case TypeCode.DateTime:
                    // A DateTime is first turned into a number by bpk.ᜀ under mpu.ᜧ().mdd(), and
                    // then made absolute.
                    return Math.Abs(bpk.ᜀ((DateTime)value, mpu.ᜧ().mdd()));
                default:
                    // Strings and any other type yield bfh.ᜈ.
                    return bfh.ᜈ;
            }
        }

        private object Address(wn expression, abl context)
        {
            int row = 0;
            int column = 0;
            bool absoluteRow;
            bool absoluteColumn;
            string sheetName = null;

            object rowValue = ឫ((wn)expression.ᜃ()[0], context);
            rowValue = bbc.ᜁ(rowValue, mpu.ᜧ().mdd());
            if (rowValue is bfh)
            {
                return rowValue;
            }
            // The coerced value is cast to int after hp.ᜃ, and a row below 1 yields bfh.ᜈ.
            row = (int)hp.ᜃ(rowValue);
            if (row < 1)
            {
                return bfh.ᜈ;
            }

            object columnValue = ឫ((wn)expression.ᜃ()[1], context);
            columnValue = bbc.ᜁ(columnValue, mpu.ᜧ().mdd());
            if (columnValue is bfh)
            {
                return columnValue;
            }
            column = (int)hp.ᜃ(columnValue);
            if (column < 1)
            {
                return bfh.ᜈ;
            }

            // Both values are made zero-based here, after validation and before bpk.ᜀ(row, column)
            // builds the text. With no kind argument, the row and column stay absolute.
            row--;
            column--;
            absoluteRow = true;
            absoluteColumn = true;

            if (expression.ᜃ().Count > 2)
            {
                wn kindNode = (wn)expression.ᜃ()[2];
                object kindValue = ឫ(kindNode, context);
                // If the kind node evaluates to null and its first ᜁ() entry is 22, the kind is
                // treated as 1 (both parts absolute). Otherwise it is coerced normally.
                if (kindValue == null && kindNode.ᜁ()[0] == 22)
                {
                    kindValue = 1d;
                }
                else
                {
                    kindValue = bbc.ᜁ(kindValue, mpu.ᜧ().mdd());
                }
                if (kindValue is bfh)
                {
                    return kindValue;
                }
                if (kindValue != null)
                {
                    // Kinds 5–8 behave the same as 1–4: 1 keeps both parts absolute, 2 makes the
                    // column relative, 3 makes the row relative, and 4 makes both relative. Any
                    // other number yields bfh.ᜈ.
                    switch ((int)hp.ᜃ(kindValue))
                    {
                        case 1:
                        case 5:
                            break;
                        case 2:
                        case 6:
                            absoluteColumn = false;
                            break;
                        case 3:
                        case 7:
                            absoluteRow = false;
                            break;
                        case 4:
                        case 8:
                            absoluteRow = absoluteColumn = false;
                            break;
                        default:
                            return bfh.ᜈ;
                    }
                }
            }

            if (expression.ᜃ().Count > 3)
            {
                // The fourth argument is evaluated but its value is not used.
                ឫ((wn)expression.ᜃ()[3], context);
            }

            if (expression.ᜃ().Count > 4)
            {
                object sheetValue = ឫ((wn)expression.ᜃ()[4], context);
                if (sheetValue != null)
                {
                    // The sheet argument is converted with bbc.ᜀ. A bfh result is returned before
                    // the name is used.
                    sheetValue = bbc.ᜀ(sheetValue);
                    if (sheetValue is bfh)
                    {
                        return sheetValue;
                    }
                    sheetName = (string)sheetValue;
                    // When bxf.ᜆ accepts the name, it is wrapped on both sides with the
                    // RecordTableEnumerator.b string keyed 18.
                    if (sheetName != null && bxf.ᜆ(sheetName))
                    {
                        sheetName = RecordTableEnumerator.b("", 18) + sheetName + RecordTableEnumerator.b("", 18);
                    }
                }
            }

            string address = bpk.ᜀ(row, column);
            // The marker string is inserted before the first digit, which marks where the row part
            // starts. This runs before the column marker is added at index 0.
            if (absoluteRow)
            {
                for (int index = 0; index < address.Length; index++)
                {
                    if (address[index] >= '0' && address[index] <= '9')
                    {
                        address = address.Insert(index, RecordTableEnumerator.b("", 18));
                        break;
                    }
                }
            }
            if (absoluteColumn)
            {
                address = address.Insert(0, RecordTableEnumerator.b("", 18));
            }
            if (sheetName != null)
            {
                // The sheet name, possibly wrapped, is joined to the address with the same keyed
                // string between them.
                address = sheetName + RecordTableEnumerator.b("", 18) + address;
            }
            return address;
        }
    }
}
