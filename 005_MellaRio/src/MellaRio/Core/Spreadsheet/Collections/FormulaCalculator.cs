/*
 * Evaluates a group of spreadsheet functions over a parsed formula node: logical AND, AVERAGE, and
 * six trigonometric and hyperbolic functions. Each method reads the node's operands and evaluates
 * each one through ProcessPtg with the same context. It then folds the results into a single
 * value, or returns an ErrorValueCore when an operand yields an error or the input is out of
 * range. An operand count the function does not accept throws CalculationException, which carries
 * the sheet name and cell address. ComputeAverage reads and resets the shared mrc field, and the
 * conversions take the workbook's date mode from mrd.
 */
using System;
using System.Data;
using MellaRio.Core.Spreadsheet.Collections.Fast;
using MellaRio.Core.Spreadsheet.Formula;
using MellaRio.Core.Spreadsheet.Formula.Tokens;
using MellaRio.Core.Spreadsheet.Interface;


namespace MellaRio.Core.Spreadsheet.Collections
{
    internal partial class FormulaCalculator
    {
        #region MathFunction

        /// <summary>
        /// Returns true unless some operand counts as false: a Boolean false, or a zero Int32 or
        /// Double, makes the result false. nValidCount tracks how many operands supplied a usable
        /// value, so a call where all of them were empty or ignored returns ErrorValueCore.Value
        /// instead of true. Example: AND(TRUE, 0) keeps true after the first operand with count 1;
        /// the zero Int32 then sets false with count 2, and false is returned.
        /// </summary>
        private object ComputeAnd(Ptg ptg, ICalculationContext context)
        {
            int size = ptg.Operands.Count;
            int nValidCount = 0;
            object value = null;
            object item;
            bool result = true;
            bool hasValue;
            Array arr = null;
            Array row = null;
            int i, j;
            int k;
            byte token;
            // Accepts one to thirty operands; zero or more than thirty throws instead of returning
            // an error value.
            if (0 == size || size > 30)
            {
                throw new CalculationException(ErrorType.Value, RecordTableEnumerator.GetString("", 5) + context.GetCell().GetWorksheet().GetName()
                        + RecordTableEnumerator.GetString("", 5) + context.GetCellAddress());
            }

            for (i = 0; i < size; i++)
            {
                Ptg obj = (Ptg)ptg.Operands[i];
                value = ProcessPtg(obj, context);
                // A null result is normally skipped, but when the operand's first byte is 22 it is
                // counted and forces the result to false.
                if (value == null)
                {
                    if (obj.GetBytes()[0] == 22)
                    {
                        result = false;
                        nValidCount++;
                    }
                    continue;
                }

                // An error value is returned at once, even after the result has already turned
                // false, so an error in a later operand still wins.
                if (value is ErrorValueCore)
                    return value;

                // Once the result is false no later value can change it, so each later non-null,
                // non-error operand is only counted.
                if (!result)
                {
                    nValidCount++;
                    continue;
                }

                switch (System.Type.GetTypeCode(value.GetType()))
                {
                    case TypeCode.Boolean:
                        if (!(bool)value)
                            result = false;
                        nValidCount++;
                        break;
                    case TypeCode.Int32:
                        if ((int)value == 0)
                            result = false;
                        nValidCount++;
                        break;
                    case TypeCode.Double:
                        if ((double)value == 0)
                            result = false;
                        nValidCount++;
                        break;
                    // Dates are counted as valid but never make the result false.
                    case TypeCode.DateTime:
                        nValidCount++;
                        break;
                    case TypeCode.String:
                        // A string is ignored without being counted when the operand's first byte
                        // is 34 or is a reference token per ValueConverter.IsReferenceToken; any
                        // other string makes the whole call return ErrorValueCore.Value.
                        token = obj.GetBytes()[0];
                        if (token != 34 && !ValueConverter.IsReferenceToken(token))
                            return ErrorValueCore.Value;
                        break;
                    default:
                        // Values of other types that are not arrays are skipped without being
                        // counted.
                        if (!(value is Array))
                            break;

                        // Arrays are walked as an array of rows: null rows and null cells are
                        // skipped, an error cell is returned at once, and only Boolean, Int32 and
                        // Double cells are tested.
                        arr = (Array)value;
                        hasValue = false;
                        for (j = 0; j < arr.Length; j++)
                        {
                            row = (Array)arr.GetValue(j);
                            if (row == null)
                                continue;

                            for (k = 0; k < row.Length; k++)
                            {
                                item = row.GetValue(k);
                                if (item == null)
                                    continue;
                                if (item is ErrorValueCore)
                                    return item;
                                if (!result)
                                    continue;

                                switch (System.Type.GetTypeCode(item.GetType()))
                                {
                                    case TypeCode.Boolean:
                                        if (!(bool)item)
                                            result = false;
                                        hasValue = true;
                                        break;
                                    case TypeCode.Int32:
                                        if ((int)item == 0)
                                            result = false;
                                        hasValue = true;
                                        break;
                                    case TypeCode.Double:
                                        if ((double)item == 0)
                                            result = false;
                                        hasValue = true;
                                        break;
                                }
                            }
                        }

                        // A whole array counts as one valid operand, and only if at least one of
                        // its cells had a testable type.
                        if (hasValue)
                            nValidCount++;
                        break;
                }
            }

            if (nValidCount == 0)
                return ErrorValueCore.Value;

            return result;
        }

        private object ComputeAverage(Ptg ptg, ICalculationContext context)
        {
            int size = ptg.Operands.Count;
            double result = 0;
            int nValidCount = 0;
            object value = null;
            object item;
            Array arr = null;
            Array row = null;
            bool fromReference;
            byte token;
            int i, j;
            int k;
            // An empty operand list throws, whereas a list whose values are all skipped returns
            // ErrorValueCore.Div0 at the end.
            if (0 == size)
            {
                throw new CalculationException(ErrorType.Value, RecordTableEnumerator.GetString("", 0) + context.GetCell().GetWorksheet().GetName()
                       + RecordTableEnumerator.GetString("", 0) + context.GetCellAddress());
            }

            for (i = 0; i < size; i++)
            {
                Ptg obj = (Ptg)ptg.Operands[i];
                value = ProcessPtg(obj, context);
                if (value == null)
                    continue;

                if (value is Array)
                {
                    arr = (Array)value;
                    for (j = 0; j < arr.Length; j++)
                    {
                        row = (Array)arr.GetValue(j);
                        for (k = 0; k < row.Length; k++)
                        {
                            item = row.GetValue(k);
                            if (item == null)
                                continue;
                            if (item is ErrorValueCore)
                                return item;

                            switch (System.Type.GetTypeCode(item.GetType()))
                            {
                                case TypeCode.Double:
                                    result += (double)item;
                                    nValidCount++;
                                    break;
                                case TypeCode.DateTime:
                                    result += DateTimeUtils.ToOADate((DateTime)item, mrd.GetWorkbook().GetDateTimeMode());
                                    nValidCount++;
                                    break;
                            }
                        }
                    }

                    // mrc is cleared after each array operand so its value does not carry into the
                    // count of the next scalar.
                    mrc = 0;
                    continue;
                }

                if (value is ErrorValueCore)
                    return value;

                fromReference = true;
                if (obj.GetBytes() != null)
                {
                    token = obj.GetBytes()[0];
                    if (token == 11 || token == 23 || token == 29 || token == 33 || token == 34)
                        fromReference = false;
                }

                value = ValueConverter.ToDouble(mrd, value, fromReference);
                if (value is ErrorValueCore)
                    return value;

                result += (double)value;
                // A scalar adds mrc plus one to the count rather than one; with mrc at 2, a scalar
                // 6 adds 6 to the sum but 3 to the count. mrc is then reset.
                nValidCount += mrc + 1;
                mrc = 0;
            }

            if (nValidCount == 0)
                return ErrorValueCore.Div0;
            else
            {
                // mrc is cleared again before returning, so the field is zero when the next call
                // starts.
                result = result / (nValidCount);
                mrc = 0;
                return (double)result;
            }
        }

        private object ComputeCos(Ptg ptg, ICalculationContext context)
        {
            object value;
            int nCount = ptg.Operands.Count;

            if (nCount == 1)
            {
                value = ValueConverter.ToDouble(ProcessPtg((Ptg)ptg.Operands[0], context), mrd.GetWorkbook().GetDateTimeMode());
            }
            else
            {
                throw new CalculationException(ErrorType.Value, RecordTableEnumerator.GetString("", 17) + context.GetCell().GetWorksheet().GetName()
                       + RecordTableEnumerator.GetString("", 17) + context.GetCellAddress());
            }

            if (value is double)
            {
                return Math.Cos((double)value);
            }

            return value;
        }

        /// <summary>
        /// Follows the same pattern as ComputeCos: returns the sine in radians of the single
        /// converted operand and passes any non-double conversion result straight through.
        /// </summary>
        private object ComputeSin(Ptg ptg, ICalculationContext context)
        {
            object value;
            int nCount = ptg.Operands.Count;

            if (nCount == 1)
            {
                value = ValueConverter.ToDouble(ProcessPtg((Ptg)ptg.Operands[0], context), mrd.GetWorkbook().GetDateTimeMode());
            }
            else
            {
                throw new CalculationException(ErrorType.Value, RecordTableEnumerator.GetString("", 8) + context.GetCell().GetWorksheet().GetName()
                       + RecordTableEnumerator.GetString("", 8) + context.GetCellAddress());
            }

            if (value is double)
            {
                return Math.Sin((double)value);
            }

            return value;
        }

        /// <summary>
        /// Works like ComputeCos, but the converted value must lie between minus one and one:
        /// ACOS(1.5) returns ErrorValueCore.Num, while ACOS(-1) returns pi. The result is the
        /// arccosine in radians, between 0 and pi.
        /// </summary>
        private object ComputeACos(Ptg ptg, ICalculationContext context)
        {
            object value;
            int nCount = ptg.Operands.Count;
            double dValue;

            if (nCount == 1)
            {
                value = ValueConverter.ToDouble(ProcessPtg((Ptg)ptg.Operands[0], context), mrd.GetWorkbook().GetDateTimeMode());
            }
            else
            {
                throw new CalculationException(ErrorType.Value, RecordTableEnumerator.GetString("", 13) + context.GetCell().GetWorksheet().GetName()
                       + RecordTableEnumerator.GetString("", 13) + context.GetCellAddress());
            }

            if (value is double)
            {

                dValue = (double)value;
                // The range check is needed because Math.Acos returns NaN outside it, which would
                // otherwise escape as a numeric result.
                if (Math.Abs(dValue) > 1.0)
                {
                    return ErrorValueCore.Num;
                }
                return Math.Acos(dValue);                
            }

            return value;
        }

        /// <summary>
        /// Returns the arcsine in radians, between minus pi over two and pi over two, of one
        /// converted operand. Values above one in magnitude return ErrorValueCore.Num rather than
        /// the NaN that Math.Asin would give.
        /// </summary>
        private object ComputeASin(Ptg ptg, ICalculationContext context)
        {
            object value;
            int nCount = ptg.Operands.Count;
            double dValue;

            if (nCount == 1)
            {
                value = ValueConverter.ToDouble(ProcessPtg((Ptg)ptg.Operands[0], context), mrd.GetWorkbook().GetDateTimeMode());
            }
            else
            {
                throw new CalculationException(ErrorType.Value, RecordTableEnumerator.GetString("", 6) + context.GetCell().GetWorksheet().GetName()
                       + RecordTableEnumerator.GetString("", 6) + context.GetCellAddress());
            }

            if (value is double)
            {
                dValue = (double)value;
                if (Math.Abs(dValue) > 1.0)
                {

                    return ErrorValueCore.Num;

                }
                return Math.Asin((double)value);                
            }

            return value;
        }

        /// <summary>
        /// Returns the hyperbolic sine of one converted operand; a non-double conversion result
        /// passes through unchanged, and a wrong operand count throws.
        /// </summary>
        private object ComputeSinh(Ptg ptg, ICalculationContext context)
        {
            object value;
            int nCount = ptg.Operands.Count;

            if (nCount == 1)
            {
                value = ValueConverter.ToDouble(ProcessPtg((Ptg)ptg.Operands[0], context), mrd.GetWorkbook().GetDateTimeMode());
            }
            else
            {
                throw new CalculationException(ErrorType.Value, RecordTableEnumerator.GetString("", 2) + context.GetCell().GetWorksheet().GetName()
                       + RecordTableEnumerator.GetString("", 2) + context.GetCellAddress());
            }

            if (value is double)
            {
                return Math.Sinh((double)value);
            }

            return value;
        }

        /// <summary>
        /// Returns the hyperbolic cosine of one converted operand, which is at least one for any
        /// finite input. A wrong operand count throws, and a non-double conversion result passes
        /// through.
        /// </summary>
        private object ComputeCosh(Ptg ptg, ICalculationContext context)
        {
            object value;
            int nCount = ptg.Operands.Count;

            if (nCount == 1)
            {
                value = ValueConverter.ToDouble(ProcessPtg((Ptg)ptg.Operands[0], context), mrd.GetWorkbook().GetDateTimeMode());
            }
            else
            {
                throw new CalculationException(ErrorType.Value, RecordTableEnumerator.GetString("", 19) + context.GetCell().GetWorksheet().GetName()
                       + RecordTableEnumerator.GetString("", 19) + context.GetCellAddress());
            }

            if (value is double)
            {
                return Math.Cosh((double)value);
            }

            return value;
        }
        #endregion
    }
}
