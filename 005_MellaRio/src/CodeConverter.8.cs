/*
 * Converts enum values to and from their text or numeric codes, mostly in matched pairs. The
 * ToText and ToCode directions return a fallback (null, 0 or a default code) for unlisted members,
 * while most Parse directions throw FormulaException with ErrorCode.InvalidValue. CodeToRecordKind
 * is the exception and falls back to RecordKind.None. Two parsers build a string-to-index
 * dictionary on first use, store it in LookupTables, and map the index to the enum through a
 * switch. ParseTrailingNumber and GetFormatCategoryIndex are standalone helpers that pull a number
 * out of a string or a member.
 */
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Converter.Spreadsheet.ConditionalFormatting.XLSX;

internal partial class CodeConverter
{
    /// <summary>
    /// Only the midpoint and none positions have text here; any other DataBarAxisPosition value
    /// falls through and yields null, so callers must handle a null result.
    /// </summary>
    internal static string DataBarAxisPositionToText(DataBarAxisPosition value)
    {
        switch (value)
        {
            case DataBarAxisPosition.DataBarAxisMidpoint:
                return "middle";
            case DataBarAxisPosition.DataBarAxisNone:
                return "none";
        }
        return null;
    }

    /// <summary>
    /// Case-sensitive lookup: "x14Bar" gives ChartLayoutKind.Bar, but "X14BAR", an unlisted name or
    /// null all reach the throw at the end.
    /// </summary>
    internal static ChartLayoutKind ParseSourceKind(string value)
    {
        int num;
        
        if (value != null)
        {
            // The table is built once, on the first call with a non-null value, and kept in
            // LookupTables; later calls, including ParseAxisKind's separate table, reuse what is
            // stored there.
            if (LookupTables.SourceKindMap == null)
            {
                var dictionary = new Dictionary<string, int>(8);
                dictionary.Add("x12Ghost", 0);
                dictionary.Add("x14Bar", 1);
                dictionary.Add("x14Gray", 2);
                dictionary.Add("x14GreenRed", 3);
                dictionary.Add("x14Light", 4);
                dictionary.Add("x14Red", 5);
                dictionary.Add("x14RedGreen", 6);
                dictionary.Add("x14Yellow", 7);
                LookupTables.SourceKindMap = dictionary;
            }
            // The dictionary maps a name to an index rather than straight to the enum, so the
            // switch below must keep the same numbering as the Add calls above; a name added above
            // without a matching case would reach the throw.
            if (LookupTables.SourceKindMap.TryGetValue(value, out num))
            {
                switch (num)
                {
                    case 0:
                        return ChartLayoutKind.Ghost;
                    case 1:
                        return ChartLayoutKind.Bar;
                    case 2:
                        return ChartLayoutKind.Gray;
                    case 3:
                        return ChartLayoutKind.GreenRed;
                    case 4:
                        return ChartLayoutKind.Light;
                    case 5:
                        return ChartLayoutKind.Red;
                    case 6:
                        return ChartLayoutKind.RedGreen;
                    case 7:
                        return ChartLayoutKind.Yellow;
                }
            }
        }
        // The exception carries the literal "x12Ghost" rather than the rejected input.
        throw new FormulaException(ErrorCode.InvalidValue, "x12Ghost");
    }

    /// <summary>
    /// Covers the ten AxisKind members that ParseAxisKind accepts; any other value returns null.
    /// </summary>
    internal static string AxisKindToText(AxisKind value)
    {
        switch (value)
        {
            case AxisKind.Alt:
                return "alt";
            case AxisKind.AltText:
                return "altText";
            case AxisKind.Contains:
                return "contains";
            case AxisKind.Ctrl:
                return "ctrl";
            case AxisKind.Del:
                return "del";
            case AxisKind.Descr:
                return "descr";
            case AxisKind.End:
                return "end";
            case AxisKind.EndsWith:
                return "endsWith";
            case AxisKind.Enter:
                return "enter";
            case AxisKind.Esc:
                return "esc";
        }
        return null;
    }

    /// <summary>
    /// Reverse of AxisKindToText using the same ten spellings, matched case-sensitively by the
    /// dictionary's default comparer; null or an unknown string throws.
    /// </summary>
    internal static AxisKind ParseAxisKind(string value)
    {
        int num;

        if (value != null)
        {
            if (LookupTables.AxisKindMap == null)
            {
                // Capacity 10 matches the ten names added, so the table is filled without
                // resizing.
                var dictionary = new Dictionary<string, int>(10);
                dictionary.Add("alt", 0);
                dictionary.Add("altText", 1);
                dictionary.Add("contains", 2);
                dictionary.Add("ctrl", 3);
                dictionary.Add("del", 4);
                dictionary.Add("descr", 5);
                dictionary.Add("end", 6);
                dictionary.Add("endsWith", 7);
                dictionary.Add("enter", 8);
                dictionary.Add("esc", 9);
                LookupTables.AxisKindMap = dictionary;
            }
            if (LookupTables.AxisKindMap.TryGetValue(value, out num))
            {
                switch (num)
                {
                    case 0:
                        return AxisKind.Alt;
                    case 1:
                        return AxisKind.AltText;
                    case 2:
                        return AxisKind.Contains;
                    case 3:
                        return AxisKind.Ctrl;
                    case 4:
                        return AxisKind.Del;
                    case 5:
                        return AxisKind.Descr;
                    case 6:
                        return AxisKind.End;
                    case 7:
                        return AxisKind.EndsWith;
                    case 8:
                        return AxisKind.Enter;
                    case 9:
                        return AxisKind.Esc;
                }
            }
        }
        // As in ParseSourceKind, the exception argument is the first valid name, not the value
        // that failed.
        throw new FormulaException(ErrorCode.InvalidValue, "alt");
    }

    /// <summary>
    /// Groups the icon-set members by the count in their names: _3Stars returns 3, _4Rating returns
    /// 4, _5Quarters returns 5; any member not listed returns 0, which callers can read as "no
    /// count known".
    /// </summary>
    internal static int GetFormatCategoryIndex(FormatCategory iconSetValue)
    {
        switch (iconSetValue)
        {
            case FormatCategory._3Arrows:
            case FormatCategory._3ArrowsGray:
            case FormatCategory._3Flags:
            case FormatCategory._3Signs:
            case FormatCategory._3Stars:
            case FormatCategory._3Symbols:
            case FormatCategory._3Symbols2:
            case FormatCategory._3TrafficLights1:
            case FormatCategory._3TrafficLights2:
            case FormatCategory._3Triangles:
                return 3;
            case FormatCategory._4Arrows:
            case FormatCategory._4ArrowsGray:
            case FormatCategory._4Rating:
            case FormatCategory._4RedToBlack:
            case FormatCategory._4TrafficLights:
                return 4;
            case FormatCategory._5Arrows:
            case FormatCategory._5ArrowsGray:
            case FormatCategory._5Boxes:
            case FormatCategory._5Quarters:
            case FormatCategory._5Rating:
                return 5;
        }
        return 0;
    }

    /// <summary>
    /// Returns the run of decimal digits at the end of the string as an int, or -1 when there is
    /// none. For "Sheet12" the loop collects '2' then '1' and stops at 't', giving 12; "12a" and
    /// "abc" give -1 because the last character is not a digit.
    /// </summary>
    internal static int ParseTrailingNumber(string value)
    {
        if (value != null && value.Length > 0)
        {
            try
            {
                var zSB = new StringBuilder(value.Length);
                bool zUSE_SIGNED = false;
                // Scans from the end and prepends each digit so the built string keeps its
                // original order; a minus sign stops the scan, so "x-5" yields 5, not -5.
                for (int zI = value.Length - 1; zI >= 0; zI--)
                {
                    char zCURR_CHAR = value[zI];
                    if (zCURR_CHAR >= '0' && zCURR_CHAR <= '9')
                    {
                        // Set once any digit is found, so an empty digit run skips parsing and
                        // falls to -1.
                        zUSE_SIGNED = true;
                        zSB.Insert(0, zCURR_CHAR);
                    }
                    else
                    {
                        break;
                    }
                }
                if (zUSE_SIGNED)
                {
                    // Any exception raised while parsing the digit run is swallowed by the empty
                    // catch below, and the method returns -1 in that case as well.
                    return ParseInvariantInt(zSB.ToString());
                }
            }
            catch
            {
            }
        }
        return -1;
    }

    /// <summary>
    /// Writes the four ValueKind2 states as single-digit codes; ParseValueKind2 reads back exactly
    /// these four strings, so the two are inverses for these members, and any other value returns
    /// null here.
    /// </summary>
    internal static string ValueKindToText(ValueKind2 value)
    {
        switch (value)
        {
            case ValueKind2.True:
                return "1";
            case ValueKind2.Mixed:
                return "2";
            case ValueKind2.False:
                return "0";
            case ValueKind2.Undefined:
                return "8";
        }
        return null;
    }

    /// <summary>
    /// Ordinal string comparison, so only the exact strings "1", "0", "2" and "8" are accepted;
    /// null, whitespace-padded or other text throws.
    /// </summary>
    internal static ValueKind2 ParseValueKind2(string value)
    {
        if (value == "1")
        {
            return ValueKind2.True;
        }
        if (value == "0")
        {
            return ValueKind2.False;
        }
        if (value == "2")
        {
            return ValueKind2.Mixed;
        }
        if (value == "8")
        {
            return ValueKind2.Undefined;
        }
        throw new FormulaException(ErrorCode.InvalidValue, "1");
    }

    /// <summary>
    /// None and Unknown both map to 0x1015 and so does any unlisted member, while each RecordNNNN
    /// member maps to the code in its name, for example Record100A to 0x100a.
    /// </summary>
    internal static int RecordKindToCode(RecordKind icon)
    {
        switch (icon)
        {
            case RecordKind.None:
                return 0x1015;
            case RecordKind.Unknown:
                return 0x1015;
            case RecordKind.Record1000:
                return 0x1000;
            case RecordKind.Record1001:
                return 0x1001;
            case RecordKind.Record1002:
                return 0x1002;
            case RecordKind.Record1003:
                return 0x1003;
            case RecordKind.Record1004:
                return 0x1004;
            case RecordKind.Record1005:
                return 0x1005;
            case RecordKind.Record1006:
                return 0x1006;
            case RecordKind.Record1007:
                return 0x1007;
            case RecordKind.Record1008:
                return 0x1008;
            case RecordKind.Record1009:
                return 0x1009;
            case RecordKind.Record100A:
                return 0x100a;
            case RecordKind.Record100B:
                return 0x100b;
            case RecordKind.Record100C:
                return 0x100c;
            case RecordKind.Record100D:
                return 0x100d;
            case RecordKind.Record100E:
                return 0x100e;
            case RecordKind.Record100F:
                return 0x100f;
            case RecordKind.Record1010:
                return 0x1010;
            case RecordKind.Record1011:
                return 0x1011;
            case RecordKind.Record1012:
                return 0x1012;
            case RecordKind.Record1013:
                return 0x1013;
        }
        return 0x1015;
    }

    /// <summary>
    /// Reverse of RecordKindToCode for 0x1000 to 0x1013. Both 0x1014 and 0x1015 and every other
    /// code map to None, so a value converted from RecordKind.Unknown comes back as None.
    /// </summary>
    internal static RecordKind CodeToRecordKind(int iconId)
    {
        switch (iconId)
        {
            case 0x1000:
                return RecordKind.Record1000;
            case 0x1001:
                return RecordKind.Record1001;
            case 0x1002:
                return RecordKind.Record1002;
            case 0x1003:
                return RecordKind.Record1003;
            case 0x1004:
                return RecordKind.Record1004;
            case 0x1005:
                return RecordKind.Record1005;
            case 0x1006:
                return RecordKind.Record1006;
            case 0x1007:
                return RecordKind.Record1007;
            case 0x1008:
                return RecordKind.Record1008;
            case 0x1009:
                return RecordKind.Record1009;
            case 0x100a:
                return RecordKind.Record100A;
            case 0x100b:
                return RecordKind.Record100B;
            case 0x100c:
                return RecordKind.Record100C;
            case 0x100d:
                return RecordKind.Record100D;
            case 0x100e:
                return RecordKind.Record100E;
            case 0x100f:
                return RecordKind.Record100F;
            case 0x1010:
                return RecordKind.Record1010;
            case 0x1011:
                return RecordKind.Record1011;
            case 0x1012:
                return RecordKind.Record1012;
            case 0x1013:
                return RecordKind.Record1013;
            case 0x1014:
                return RecordKind.None;
            case 0x1015:
                return RecordKind.None;
        }
        return RecordKind.None;
    }

    /// <summary>
    /// Only four comparison operators have text; any other ComparisonOperator value returns null.
    /// </summary>
    internal static string ComparisonOperatorToText(ComparisonOperator value)
    {
        switch (value)
        {
            case ComparisonOperator.Equal:
                return "equal";
            case ComparisonOperator.NotEqual:
                return "notEqual";
            case ComparisonOperator.LessThan:
                return "lessThan";
            case ComparisonOperator.NotBetween:
                return "notBetween";
        }
        return null;
    }

    /// <summary>
    /// Accepts the same four camel-case spellings that ComparisonOperatorToText writes, compared
    /// case-sensitively; null or any other string throws with the literal "equal" as its argument.
    /// </summary>
    internal static ComparisonOperator ParseComparisonOperator(string value)
    {
        if (value == "lessThan")
        {
            return ComparisonOperator.LessThan;
        }
        if (value == "equal")
        {
            return ComparisonOperator.Equal;
        }
        if (value == "notEqual")
        {
            return ComparisonOperator.NotEqual;
        }
        if (value == "notBetween")
        {
            return ComparisonOperator.NotBetween;
        }
        throw new FormulaException(ErrorCode.InvalidValue, "equal");
    }
}
