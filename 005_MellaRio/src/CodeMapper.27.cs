/*
 * Translates small integer codes and picture formats to and from other values, and orders mixed
 * cell values. ResolveKindOrDefault and GetDisplayText accept the same code range, 2 through 12,
 * and fall back to a caller default or to null outside it. GetCodeValue and FromCode are
 * near-inverse tables between PictureFormat and 16-bit codes. CompareValues is a stateless
 * comparer that gives boxed values a fixed order by type, so it can drive a sort of cells holding
 * numbers, text, booleans, error strings and dates.
 */
using System;

partial class CodeMapper
{
    /// <summary>
    /// Maps codes 2 through 12 onto cell kinds. The mapping is not a fixed offset: code 4 yields
    /// Kind6 and codes 5 to 8 yield Kind2 to Kind5, so code 5 gives Kind2. Any other code,
    /// including 0, 1 and negatives, returns defaultKind unchanged.
    /// </summary>
    internal static CellDataKind ResolveKindOrDefault(int code, CellDataKind defaultKind)
    {
        switch (code)
        {
            case 2:
                return CellDataKind.Kind0;
            case 3:
                return CellDataKind.Kind1;
            case 4:
                return CellDataKind.Kind6;
            case 5:
                return CellDataKind.Kind2;
            case 6:
                return CellDataKind.Kind3;
            case 7:
                return CellDataKind.Kind4;
            case 8:
                return CellDataKind.Kind5;
            case 9:
                return CellDataKind.Kind7;
            case 10:
                return CellDataKind.Kind8;
            case 11:
                return CellDataKind.Kind9;
            case 12:
                return CellDataKind.Kind10;
            default:
                return defaultKind;
        }
    }

    /// <summary>
    /// Returns the result of RecordTableEnumerator.b for every code from 2 through 12, each call
    /// passing the same key. Any other code returns null, so callers must handle a null result.
    /// </summary>
    internal static string GetDisplayText(int code)
    {
        int key = 1;
        switch (code)
        {
            case 2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case 3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case 4:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case 5:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case 6:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case 7:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case 8:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case 9:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case 10:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case 11:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            case 12:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            default:
                return null;
        }
    }

    /// <summary>
    /// Orders two boxed values for sorting and returns a negative, zero or positive result. Tracing
    /// the branches gives this ascending order: numbers, plain strings, booleans, error strings,
    /// dates, with null after all of them. Two nulls are equal. Values of any other type code, such
    /// as long or decimal, compare as 0 against everything non-null, as does any listed left value
    /// against an unlisted right type.
    /// </summary>
    internal static int CompareValues(object left, object right)
    {
        // A null left sorts after any non-null right, hence 1 rather than -1.
        if (left == null)
        {
            return right != null ? 1 : 0;
        }
        // A null right sorts after the non-null left.
        if (right == null)
        {
            return -1;
        }

        TypeCode leftCode = Type.GetTypeCode(left.GetType());
        switch (leftCode)
        {
            // False sorts before true. Against other types, a boolean sits above numbers and plain
            // strings but below error strings and dates.
            case TypeCode.Boolean:
            {
                TypeCode rightCode = Type.GetTypeCode(right.GetType());
                if (rightCode == TypeCode.Boolean)
                {
                    bool leftFlag = (bool)left;
                    bool rightFlag = (bool)right;
                    if (leftFlag)
                    {
                        return rightFlag ? 0 : 1;
                    }
                    return rightFlag ? -1 : 0;
                }
                switch (rightCode)
                {
                    case TypeCode.Int32:
                    case TypeCode.Double:
                        return 1;
                    case TypeCode.DateTime:
                        return -1;
                    case TypeCode.String:
                        // Only strings that ErrorConverter.IsError accepts rank above a boolean;
                        // ordinary text ranks below.
                        return ErrorConverter.IsError((string)right) ? -1 : 1;
                    default:
                        return 0;
                }
            }
            case TypeCode.Int32:
            case TypeCode.Double:
            {
                TypeCode rightCode = Type.GetTypeCode(right.GetType());
                switch (rightCode)
                {
                    case TypeCode.Boolean:
                    case TypeCode.DateTime:
                    case TypeCode.String:
                        return -1;
                    case TypeCode.Int32:
                    case TypeCode.Double:
                    {
                        // Int32 and Double are widened to double so mixed pairs compare by value.
                        // For example, CompareValues(3, 2.5) gives a = 3 and b = 2.5 and returns
                        // 1.
                        double a = left is double ? (double)left : (int)left;
                        double b = right is double ? (double)right : (int)right;
                        // A difference below double.Epsilon can only be zero, so this test matches
                        // exactly equal values.
                        if (Math.Abs(a - b) < double.Epsilon)
                        {
                            return 0;
                        }
                        return a > b ? 1 : -1;
                    }
                    default:
                        return 0;
                }
            }
            case TypeCode.DateTime:
            {
                TypeCode rightCode = Type.GetTypeCode(right.GetType());
                switch (rightCode)
                {
                    case TypeCode.Boolean:
                    case TypeCode.Int32:
                    case TypeCode.Double:
                    case TypeCode.String:
                        return 1;
                    case TypeCode.DateTime:
                        DateTime n = (DateTime)left;
                        // Two dates compare chronologically through DateTime.CompareTo.
                        return n.CompareTo((DateTime)right);
                    default:
                        return 0;
                }
            }
            case TypeCode.String:
            {
                string c = (string)left;
                TypeCode rightCode = Type.GetTypeCode(right.GetType());
                // Error strings rank above numbers, booleans and plain text but below dates. Among
                // themselves they compare with string.CompareTo, which is culture-sensitive.
                if (ErrorConverter.IsError(c))
                {
                    switch (rightCode)
                    {
                        case TypeCode.Boolean:
                        case TypeCode.Int32:
                        case TypeCode.Double:
                            return 1;
                        case TypeCode.DateTime:
                            return -1;
                        case TypeCode.String:
                            string d = (string)right;
                            if (ErrorConverter.IsError(d))
                            {
                                return c.CompareTo(d);
                            }
                            return 1;
                        default:
                            return 0;
                    }
                }
                switch (rightCode)
                {
                    case TypeCode.Boolean:
                        return -1;
                    case TypeCode.Int32:
                    case TypeCode.Double:
                        return 1;
                    case TypeCode.DateTime:
                        return -1;
                    case TypeCode.String:
                        string e = (string)right;
                        if (ErrorConverter.IsError(e))
                        {
                            return -1;
                        }
                        // Two plain strings are compared with culture-sensitive string.CompareTo.
                        return c.CompareTo(e);
                    default:
                        return 0;
                }
            }
            default:
                return 0;
        }
    }

    /// <summary>
    /// Encodes a picture format as a numeric code. Format2 through Format21 map to the consecutive
    /// range 4096 through 4115, Format0 maps to 4117, and Format1, like any unlisted value, maps to
    /// 1. Passing the result to FromCode returns the same format; for example, Format5 gives 4099
    /// and back. All results fit the ushort that FromCode takes.
    /// </summary>
    internal static int GetCodeValue(PictureFormat format)
    {
        switch (format)
        {
            case PictureFormat.Format0:
                return 4117;
            case PictureFormat.Format1:
                return 1;
            case PictureFormat.Format2:
                return 4096;
            case PictureFormat.Format3:
                return 4097;
            case PictureFormat.Format4:
                return 4098;
            case PictureFormat.Format5:
                return 4099;
            case PictureFormat.Format6:
                return 4100;
            case PictureFormat.Format7:
                return 4101;
            case PictureFormat.Format8:
                return 4102;
            case PictureFormat.Format9:
                return 4103;
            case PictureFormat.Format10:
                return 4104;
            case PictureFormat.Format11:
                return 4105;
            case PictureFormat.Format12:
                return 4106;
            case PictureFormat.Format13:
                return 4107;
            case PictureFormat.Format14:
                return 4108;
            case PictureFormat.Format15:
                return 4109;
            case PictureFormat.Format16:
                return 4110;
            case PictureFormat.Format17:
                return 4111;
            case PictureFormat.Format18:
                return 4112;
            case PictureFormat.Format19:
                return 4113;
            case PictureFormat.Format20:
                return 4114;
            case PictureFormat.Format21:
                return 4115;
            default:
                return 1;
        }
    }

    /// <summary>
    /// Decodes the codes from GetCodeValue: 4096 through 4115 give Format2 through Format21, and
    /// 4117 gives Format0. Code 4116 and every unlisted code decode to Format1, including the 1
    /// that GetCodeValue emits for Format1. Encoding a format decoded from 4116 therefore yields 1
    /// rather than 4116.
    /// </summary>
    internal static PictureFormat FromCode(ushort code)
    {
        switch (code)
        {
            case 4096:
                return PictureFormat.Format2;
            case 4097:
                return PictureFormat.Format3;
            case 4098:
                return PictureFormat.Format4;
            case 4099:
                return PictureFormat.Format5;
            case 4100:
                return PictureFormat.Format6;
            case 4101:
                return PictureFormat.Format7;
            case 4102:
                return PictureFormat.Format8;
            case 4103:
                return PictureFormat.Format9;
            case 4104:
                return PictureFormat.Format10;
            case 4105:
                return PictureFormat.Format11;
            case 4106:
                return PictureFormat.Format12;
            case 4107:
                return PictureFormat.Format13;
            case 4108:
                return PictureFormat.Format14;
            case 4109:
                return PictureFormat.Format15;
            case 4110:
                return PictureFormat.Format16;
            case 4111:
                return PictureFormat.Format17;
            case 4112:
                return PictureFormat.Format18;
            case 4113:
                return PictureFormat.Format19;
            case 4114:
                return PictureFormat.Format20;
            case 4115:
                return PictureFormat.Format21;
            case 4116:
                return PictureFormat.Format1;
            case 4117:
                return PictureFormat.Format0;
            default:
                return PictureFormat.Format1;
        }
    }
}
