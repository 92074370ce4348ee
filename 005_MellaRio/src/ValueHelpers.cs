/*
 * Translates small integer codes into CodeKind and ChartKind values and back, fetches text for the
 * same code range, and puts mixed cell values in one order. The methods share no state and can be
 * called in any order. MapParseResult and GetErrorText both cover codes 2 through 12. Outside that
 * range they return the caller's default or null. ToErrorCode and FromErrorCode largely mirror
 * each other, and CompareValues ranks values first by type and then by value within a type.
 */
using System;

internal partial class ValueHelpers
{
    /// <summary>
    /// The mapping is not in sequence: 4 goes to Code6, 5–8 go to Code2–Code5, and 9–12 go to
    /// Code7–Code10, so reordering cases changes results. Every code outside 2–12, including 0, 1
    /// and negatives, returns defaultKind unchanged.
    /// </summary>
    internal static CodeKind MapParseResult(int code, CodeKind defaultKind)
    {
        switch (code)
        {
            case 2:
                return CodeKind.Code0;
            case 3:
                return CodeKind.Code1;
            case 4:
                return CodeKind.Code6;
            case 5:
                return CodeKind.Code2;
            case 6:
                return CodeKind.Code3;
            case 7:
                return CodeKind.Code4;
            case 8:
                return CodeKind.Code5;
            case 9:
                return CodeKind.Code7;
            case 10:
                return CodeKind.Code8;
            case 11:
                return CodeKind.Code9;
            case 12:
                return CodeKind.Code10;
            default:
                return defaultKind;
        }
    }

    /// <summary>
    /// Covers the same 2–12 range as MapParseResult, and each case returns whatever
    /// RecordTableEnumerator.b yields for its arguments. Any other code yields null, so callers
    /// must handle a null result.
    /// </summary>
    internal static string GetErrorText(int code)
    {
        switch (code)
        {
            case 2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
            case 3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
            case 4:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
            case 5:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
            case 6:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
            case 7:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
            case 8:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
            case 9:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
            case 10:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
            case 11:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
            case 12:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
            default:
                return null;
        }
    }

    /// <summary>
    /// Orders values by type first: numbers, then booleans and strings (their relative order
    /// depends on ValueConverter.xlz), then DateTime, with null after everything. Same-typed values
    /// compare by value.
    /// </summary>
    internal static int CompareValues(object left, object right)
    {
        // Two nulls compare equal, null against a value gives 1, and a value against null gives
        // -1, so nulls sort last.
        if (left == null)
        {
            return right != null ? 1 : 0;
        }
        if (right == null)
        {
            return -1;
        }

        // Only Boolean, Int32, Double, DateTime and String are ranked. Any other type code, such
        // as Int64 or Decimal, falls through to 0 and compares equal to everything.
        TypeCode leftType = Type.GetTypeCode(left.GetType());
        TypeCode rightType = Type.GetTypeCode(right.GetType());

        if (leftType == TypeCode.Boolean)
        {
            switch (rightType)
            {
                case TypeCode.Boolean:
                {
                    bool leftFlag = (bool)left;
                    bool rightFlag = (bool)right;
                    if (leftFlag == rightFlag)
                    {
                        return 0;
                    }
                    return leftFlag ? 1 : -1;
                }
                case TypeCode.Int32:
                case TypeCode.Double:
                    return 1;
                case TypeCode.DateTime:
                    return -1;
                case TypeCode.String:
                    // A boolean against a string depends on ValueConverter.xlz of that string:
                    // true puts the string above the boolean, false puts it below.
                    return ValueConverter.xlz((string)right) ? -1 : 1;
                default:
                    return 0;
            }
        }

        if (leftType == TypeCode.Int32 || leftType == TypeCode.Double)
        {
            switch (rightType)
            {
                case TypeCode.Boolean:
                    return -1;
                case TypeCode.Int32:
                case TypeCode.Double:
                {
                    // The unboxing casts are valid because the type code check guarantees each
                    // side is a boxed double or int. Mixed pairs compare numerically: 2 against
                    // 2.0 returns 0, and 3 against 2.5 returns 1.
                    double leftNumber = left is double ? (double)left : (int)left;
                    double rightNumber = right is double ? (double)right : (int)right;
                    // An absolute difference below double.Epsilon can only be zero, so this acts
                    // as an exact equality test. A NaN operand fails it and the next line, and
                    // then yields -1.
                    if (Math.Abs(leftNumber - rightNumber) < double.Epsilon)
                    {
                        return 0;
                    }
                    return leftNumber > rightNumber ? 1 : -1;
                }
                case TypeCode.DateTime:
                case TypeCode.String:
                    return -1;
                default:
                    return 0;
            }
        }

        if (leftType == TypeCode.DateTime)
        {
            switch (rightType)
            {
                case TypeCode.Boolean:
                case TypeCode.Int32:
                case TypeCode.Double:
                case TypeCode.String:
                    return 1;
                case TypeCode.DateTime:
                {
                    DateTime leftDate = (DateTime)left;
                    // DateTime.CompareTo compares ticks and ignores the DateTimeKind of either
                    // value.
                    return leftDate.CompareTo((DateTime)right);
                }
                default:
                    return 0;
            }
        }

        if (leftType == TypeCode.String)
        {
            string leftText = (string)left;
            // The flag is computed once and reused in both the boolean branch and the string
            // branch below.
            bool leftFlagged = ValueConverter.xlz(leftText);
            switch (rightType)
            {
                case TypeCode.Boolean:
                    return leftFlagged ? 1 : -1;
                case TypeCode.Int32:
                case TypeCode.Double:
                    return 1;
                case TypeCode.DateTime:
                    return -1;
                case TypeCode.String:
                {
                    string rightText = (string)right;
                    // When the right string is not flagged, the texts are compared with
                    // culture-sensitive string.CompareTo, even if the left one is flagged. When
                    // the right one is flagged, the result is 1 if the left is flagged and -1 if
                    // not, so two flagged strings return 1 in either order.
                    if (!ValueConverter.xlz(rightText))
                    {
                        return leftText.CompareTo(rightText);
                    }
                    return leftFlagged ? 1 : -1;
                }
                default:
                    return 0;
            }
        }

        return 0;
    }

    /// <summary>
    /// Kind2 through Kind21 map to the consecutive codes 4096 through 4115; for example, Kind5
    /// gives 4099. Kind0 maps to 4117, and Kind1 and any unlisted value map to 1.
    /// </summary>
    internal static int ToErrorCode(ChartKind kind)
    {
        switch (kind)
        {
            case ChartKind.Kind0:
                return 4117;
            case ChartKind.Kind1:
                return 1;
            case ChartKind.Kind2:
                return 4096;
            case ChartKind.Kind3:
                return 4097;
            case ChartKind.Kind4:
                return 4098;
            case ChartKind.Kind5:
                return 4099;
            case ChartKind.Kind6:
                return 4100;
            case ChartKind.Kind7:
                return 4101;
            case ChartKind.Kind8:
                return 4102;
            case ChartKind.Kind9:
                return 4103;
            case ChartKind.Kind10:
                return 4104;
            case ChartKind.Kind11:
                return 4105;
            case ChartKind.Kind12:
                return 4106;
            case ChartKind.Kind13:
                return 4107;
            case ChartKind.Kind14:
                return 4108;
            case ChartKind.Kind15:
                return 4109;
            case ChartKind.Kind16:
                return 4110;
            case ChartKind.Kind17:
                return 4111;
            case ChartKind.Kind18:
                return 4112;
            case ChartKind.Kind19:
                return 4113;
            case ChartKind.Kind20:
                return 4114;
            case ChartKind.Kind21:
                return 4115;
            default:
                return 1;
        }
    }

    /// <summary>
    /// Reverses ToErrorCode, so 4099 gives Kind5 and 4117 gives Kind0. 4116, 1 and every other
    /// value give Kind1, which is why Kind1 survives a round trip. The parameter is ushort, so the
    /// int from ToErrorCode must be cast first.
    /// </summary>
    internal static ChartKind FromErrorCode(ushort code)
    {
        switch (code)
        {
            case 4096:
                return ChartKind.Kind2;
            case 4097:
                return ChartKind.Kind3;
            case 4098:
                return ChartKind.Kind4;
            case 4099:
                return ChartKind.Kind5;
            case 4100:
                return ChartKind.Kind6;
            case 4101:
                return ChartKind.Kind7;
            case 4102:
                return ChartKind.Kind8;
            case 4103:
                return ChartKind.Kind9;
            case 4104:
                return ChartKind.Kind10;
            case 4105:
                return ChartKind.Kind11;
            case 4106:
                return ChartKind.Kind12;
            case 4107:
                return ChartKind.Kind13;
            case 4108:
                return ChartKind.Kind14;
            case 4109:
                return ChartKind.Kind15;
            case 4110:
                return ChartKind.Kind16;
            case 4111:
                return ChartKind.Kind17;
            case 4112:
                return ChartKind.Kind18;
            case 4113:
                return ChartKind.Kind19;
            case 4114:
                return ChartKind.Kind20;
            case 4115:
                return ChartKind.Kind21;
            case 4116:
                return ChartKind.Kind1;
            case 4117:
                return ChartKind.Kind0;
            default:
                return ChartKind.Kind1;
        }
    }
}
