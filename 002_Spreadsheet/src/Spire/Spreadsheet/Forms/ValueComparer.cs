/*
 * Orders two arbitrary objects by their TypeCode and maps the signed comparison to a
 * ComparedResult. Null counts as empty: it equals another null, sorts like an empty string against
 * text, like zero against numbers, and below booleans and dates. Numbers of any width are compared
 * as doubles, dates against numbers through their OLE Automation value, and any other mix falls
 * back to comparing ToString() text.
 */
using System;
using System.Globalization;

namespace Spire.Spreadsheet.Forms
{
    internal class ValueComparer
    {
        public static ComparedResult CompareValues(object left, object right)
        {
            TypeCode leftType = left != null ? Type.GetTypeCode(left.GetType()) : TypeCode.Empty;
            TypeCode rightType = right != null ? Type.GetTypeCode(right.GetType()) : TypeCode.Empty;
            int result;

            switch (leftType)
            {
                case TypeCode.Empty:
                    // A null left side is compared as an empty string against the right side's
                    // text, so null against "a" gives a negative result and null against "" gives
                    // 0.
                    result = rightType != TypeCode.Empty
                        ? string.Empty.CompareTo(right.ToString())
                        : 0;
                    break;
                case TypeCode.Boolean:
                    if (rightType == TypeCode.Empty)
                    {
                        result = 1;
                    }
                    else if (rightType != TypeCode.Boolean)
                    {
                        // A boolean against a non-boolean compares their text, for example "True"
                        // against "5" when the right side is the integer 5.
                        result = left.ToString().CompareTo(right.ToString());
                    }
                    else
                    {
                        // Two booleans compare directly, with false sorting before true.
                        result = ((bool)left).CompareTo(right);
                    }
                    break;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    switch (rightType)
                    {
                        case TypeCode.Empty:
                            // A null right side counts as zero, so -2 against null gives Less and
                            // 0 against null gives Equal.
                            result = ((IConvertible)left).ToDouble(CultureInfo.InvariantCulture).CompareTo(0d);
                            break;
                        case TypeCode.SByte:
                        case TypeCode.Byte:
                        case TypeCode.Int16:
                        case TypeCode.UInt16:
                        case TypeCode.Int32:
                        case TypeCode.UInt32:
                        case TypeCode.Int64:
                        case TypeCode.UInt64:
                        case TypeCode.Single:
                        case TypeCode.Double:
                        case TypeCode.Decimal:
                            // Converting both sides to double lets different numeric types
                            // compare, so int 3 against decimal 3.0 yields Equal.
                            result = ((IConvertible)left).ToDouble(CultureInfo.InvariantCulture)
                                .CompareTo(((IConvertible)right).ToDouble(CultureInfo.InvariantCulture));
                            break;
                        default:
                            result = left.ToString().CompareTo(right.ToString());
                            break;
                    }
                    break;
                case TypeCode.DateTime:
                    switch (rightType)
                    {
                        case TypeCode.Empty:
                            result = 1;
                            break;
                        case TypeCode.SByte:
                        case TypeCode.Byte:
                        case TypeCode.Int16:
                        case TypeCode.UInt16:
                        case TypeCode.Int32:
                        case TypeCode.UInt32:
                        case TypeCode.Int64:
                        case TypeCode.UInt64:
                        case TypeCode.Single:
                        case TypeCode.Double:
                        case TypeCode.Decimal:
                            // ToOADate turns the date into a day count whose fractional part is
                            // the time of day, so noon on a day compares greater than that day's
                            // whole-number count.
                            result = ((DateTime)left).ToOADate()
                                .CompareTo(((IConvertible)right).ToDouble(CultureInfo.InvariantCulture));
                            break;
                        case TypeCode.DateTime:
                            result = ((DateTime)left).CompareTo(right);
                            break;
                        default:
                            result = left.ToString().CompareTo(right.ToString());
                            break;
                    }
                    break;
                default:
                    // Strings and other types compare by text, and a null right side is treated as
                    // an empty string.
                    result = rightType != TypeCode.Empty
                        ? left.ToString().CompareTo(right.ToString())
                        : left.ToString().CompareTo(string.Empty);
                    break;
            }

            if (result == 0)
            {
                return ComparedResult.Equal;
            }
            // Only the sign of result matters: any negative value maps to Less and any positive
            // value to Greater.
            return result <= 0 ? ComparedResult.Less : ComparedResult.Greater;
        }
    }
}
