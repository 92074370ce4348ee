using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRecord3 {
/*<summary>
<para>Gets the string result</para>
 </summary>*/
public string Text() {
    // A null payload yields an empty string before any style or format lookup, and string values
    // are returned unformatted.
    if (Payload == null) {
        return "";
    }
    object value = RawValue();
    if (value == null) {
        return "";
    }
    if (value is string) {
        return (string)value;
    }
    CellStyle3 style = GetCellStyle();
    TypeCode typeCode = Type.GetTypeCode(value.GetType());
    SegmentNode format = null;
    // A null or empty format string means the style relies on its numeric format index;
    // GetFormatter makes the same choice.
    if (style.GetFormatString() == null || style.GetFormatString() == "") {
        format = Book().GetApplication().GetParser().GetFormatSettings().GetFormat(style.GetFormatIndex());
    } else {
        format = Book().GetApplication().GetParser().GetFormatSettings().ParseFormat(style.GetFormatString(), true);
    }
    ConversionResult result = format.Convert(Book().GetApplication().GetParser().GetFormatSettings().GetDefaultContext(), typeCode, value);
    // When the conversion reports overflow, a fixed string from the string table replaces the
    // converted text.
    if (result.IsOverflow()) {
        return RecordTableEnumerator.b("", 3);
    }
    int count = result.GetSegmentCount();
    if (count <= 0) {
        return result.GetText();
    }
    // Segments are scanned from last to first, and the method returns at the first repeat segment
    // it meets, so only the last repeat segment is used.
    for (int i = count - 1; i > -1; i--) {
        if (!result.IsRepeatSegment(i)) {
            continue;
        }
        char[] chars = result.GetChars();
        // Without a character buffer, the result is just the repeat character on its own.
        if (chars == null) {
            char fill = result.GetRepeatChar(i);
            return fill.ToString();
        }
        // The buffer grows by one so the repeat character can be inserted at its segment position.
        // For example, chars "12.5" with '*' at position 0 become "*12.5": nothing is copied
        // before it, '*' is placed, then all four characters are shifted right by one.
        char[] expanded = new char[chars.Length + 1];
        int position = result.GetSegmentPosition(i);
        Array.Copy(chars, expanded, position);
        expanded[position] = result.GetRepeatChar(i);
        Array.Copy(chars, position, expanded, position + 1, chars.Length - position);
        return new string(expanded);
    }
    return result.GetText();
}

/*<summary>
<para>Gets the number format of the given style, or of the cell's own style</para>
 </summary>*/
internal SegmentNode GetFormatter(CellStyle3 style) {
    // A null style falls back to the cell's own style, which is how GetDefaultFormatter gets the
    // cell's format.
    CellStyle3 current = style;
    if (current == null) {
        current = GetCellStyle();
    }
    if (current.GetFormatString() == null || current.GetFormatString() == "") {
        return Book().GetApplication().GetParser().GetFormatSettings().GetFormat(current.GetFormatIndex());
    }
    return Book().GetApplication().GetParser().GetFormatSettings().ParseFormat(current.GetFormatString(), true);
}

/*<summary>
<para>Gets the default format</para>
 </summary>*/
internal SegmentNode GetDefaultFormatter() {
    return GetFormatter(null);
}

/*<summary>
<para>Gets the formatted string result</para>
 </summary>*/
internal ConversionResult FormatCell(ConvertContext context, CellStyle3 style) {
    object value = RawValue();
    if (value == null) {
        // A null value gives a new empty ConversionResult rather than null.
        return new ConversionResult();
    }
    SegmentNode format = GetFormatter(style);
    return format.Convert(context, value);
}

/*<summary>
<para>Gets the formatted string result</para>
 </summary>*/
internal ConversionResult FormatCell(ConvertContext context) {
    return FormatCell(context, null);
}

/*<summary>
<para>Gets the raw result</para>
 </summary>*/
internal object ResolveValue() {
    object value = RawValue();
    if (value == null) {
        return null;
    }
    // Int32 is widened to double and DateTime becomes a serial number that honours the 1904
    // date-system flag; both then pass through ConvertNumber. Decimals and all other types are
    // returned as stored.
    TypeCode typeCode = Type.GetTypeCode(value.GetType());
    if (typeCode == TypeCode.Int32) {
        return ConvertNumber((double)(int)value);
    }
    switch (typeCode) {
    case TypeCode.Double:
        return ConvertNumber((double)value);
    case TypeCode.Decimal:
        return value;
    case TypeCode.DateTime:
        return ConvertNumber(DateConverter.ToSerial((DateTime)value, Book().GetApplication().GetParser().IsDate1904()));
    }
    return value;
}

/*<summary>
<para>Gets the formatted number result (TypeCode.Double)</para>
 </summary>
<param name="dval">The value for the result</param>*/
private double ConvertNumber(double dval) {
    CellStyle3 style = GetCellStyle();
    // A style with no format string and format index 0 leaves the number unchanged; any other
    // index or format string is applied.
    if (style.GetFormatString() == null || style.GetFormatString() == "") {
        if (style.GetFormatIndex() != 0) {
            return ApplyFormat(Book().GetApplication().GetParser().GetFormatSettings().GetFormat(style.GetFormatIndex()), dval);
        }
        return dval;
    }
    return ApplyFormat(Book().GetApplication().GetParser().GetFormatSettings().ParseFormat(style.GetFormatString(), true), dval);
}

/*<summary>
<para>Gets the formatted number result (TypeCode.Double)</para>
 </summary>
<param name="dfmt">The number format</param>
<param name="dval">The value for the result</param>*/
private double ApplyFormat(SegmentNode dfmt, double dval) {
    // Only number, percent, fraction and conditional formats change the value, through their
    // converter casts; every other kind returns the input unchanged.
    switch (dfmt.GetKind()) {
    case ValueKind5.Number:
    case ValueKind5.Percent:
    case ValueKind5.Fraction:
        return ((DoubleConverter)dfmt).Convert(dval);
    case ValueKind5.Conditional:
        return ((RuleConverter)dfmt).Convert(dval);
    }
    return dval;
}

/*<summary>
<para>Gets the formatted string result</para>
 </summary>*/
internal string GetDisplayText() {
    object value = RawValue();
    if (value == null) {
        return "";
    }
    ConvertContext context = new ConvertContext();
    // The column width is truncated to int and capped at 11. A width of 8 adds ColumnRule(8,
    // true); a width of 20 adds ColumnRule(11, false).
    int width = (int)workbook.GetColumnWidth(column);
    if (width <= 11) {
        context.AddRule(new ColumnRule(width, true));
    } else {
        context.AddRule(new ColumnRule(11, false));
    }
    ConversionResult result = null;
    // Only doubles and ints go through the general value formatter with the width rule. Other
    // values use the cell's format with the default context, so the width rule does not reach
    // them.
    if (value is double) {
        result = ((ValueFormatter)Book().GetApplication().GetParser().GetFormatSettings().GetValueFormatter()).Convert(context, TypeCode.Double, value);
    } else if (value is int) {
        result = ((ValueFormatter)Book().GetApplication().GetParser().GetFormatSettings().GetValueFormatter()).Convert(context, TypeCode.Int32, value);
    } else {
        result = GetDefaultFormatter().Convert(Book().GetApplication().GetParser().GetFormatSettings().GetDefaultContext(), value);
    }
    return result.GetText(1, false);
}

/*<summary>
<para>Gets the formatted string result</para>
 </summary>
<param name="index">Index of the result string format</param>*/
internal string ToColumnName(int index, bool bOff) {
    object value = RawValue();
    if (value == null) {
        return "";
    }
    FormatSettings settings = Book().GetApplication().GetParser().GetFormatSettings();
    ConversionResult result = GetDefaultFormatter().Convert(settings.GetDefaultContext(), value);
    // Without overflow, a non-negative index selects GetText(index, bOff) and a negative index
    // gives the plain text. On overflow, only an index above 1 still returns text; otherwise a
    // table string is returned.
    if (!result.IsOverflow()) {
        if (index >= 0) {
            return result.GetText(index, bOff);
        }
        return result.GetText();
    }
    if (index > 1) {
        return result.GetText(index, bOff);
    }
    return RecordTableEnumerator.b("", 19);
}

/*<summary>
<para>Gets the real concerned result</para>
 </summary>*/
internal object RawValue() {
    object value = Payload;
    // CellData is unwrapped first and ListValue second, so a ListValue nested inside CellData is
    // also reduced to its inner value.
    if (value is CellData) {
        value = ((CellData)value).Value;
    }
    if (value is ListValue) {
        return ((ListValue)value).Value;
    }
    return value;
}

/*<summary>
<para>Gets the string result</para>
 </summary>*/
public string FormatText() {
    object value = RawValue();
    if (value == null) {
        return "";
    }
    Book().GetApplication().GetParser().GetFormatSettings();
    ConvertContext context = new ConvertContext();
    // The rule is bound to this cell and is later asked how many fill characters fit the cell.
    CellFormatRule rule = new CellFormatRule(this);
    context.AddRule(rule);
    ConversionResult result = GetDefaultFormatter().Convert(context, value);
    if (!result.IsOverflow()) {
        // The last repeat segment whose fill count is positive decides the expansion; if none
        // qualifies, GetText(0, true) is used.
        for (int i = result.GetSegmentCount() - 1; i > -1; i--) {
            if (!result.IsRepeatSegment(i)) {
                continue;
            }
            int fillCount = rule.CountFillChars(result.GetText(), result.GetRepeatChar(i));
            if (fillCount > 0) {
                return result.GetText(fillCount, true);
            }
        }
        return result.GetText(0, true);
    }
    CellStyle3 style = GetCellStyle();
    // On overflow, cells rotated 90 degrees fall back to FormatValue. Otherwise the text becomes
    // as many '#' characters as the rule allows: a count of 5 gives "#####", and a count below 1
    // gives an empty string.
    if (style != null && style.GetRotation() == 90) {
        return FormatValue();
    }
    int hashCount = rule.CountFillChars((string)null, '#');
    if (hashCount >= 1) {
        return new string('#', hashCount);
    }
    return "";
}

/*<summary>
<para>Formats the value by the cell's number format</para>
 </summary>*/
private string FormatValue() {
    CellStyle3 style = GetCellStyle();
    if (Payload == null) {
        return "";
    }
    // The payload is read directly rather than through RawValue, so a CellData holding null
    // returns an empty string here.
    object value = Payload;
    if (value is CellData) {
        value = ((CellData)value).Value;
        if (value == null) {
            return "";
        }
    }
    if (value is ListValue) {
        return ((ListValue)value).Value;
    }
    TypeCode typeCode = Type.GetTypeCode(value.GetType());
    string text;
    if (typeCode == TypeCode.Boolean) {
        if (!(bool)value) {
            return RecordTableEnumerator.b("", 8);
        }
        return RecordTableEnumerator.b("", 8);
    }
    if (typeCode == TypeCode.Int32) {
        if (!style.IsDateFormat()) {
            // When the two-argument FormatValue overload returns null, the value's own ToString is
            // used instead.
            text = FormatValue(style, value);
            if (text != null) {
                return text;
            }
            int number = (int)value;
            return number.ToString();
        }
        // Under a date format, a negative serial yields a fixed table string. Any other serial is
        // converted to a DateTime using the 1904 flag before formatting.
        if ((int)value < 0) {
            return RecordTableEnumerator.b("", 8);
        }
        value = DateConverter.FromSerial((double)(int)value, workbook.GetBook().GetApplication().GetParser().IsDate1904());
        text = FormatValue(style, value);
        if (text != null) {
            return text;
        }
        DateTime date = (DateTime)value;
        return date.ToString();
    }
    switch (typeCode) {
    case TypeCode.Double:
        if (!style.IsDateFormat()) {
            text = FormatValue(style, value);
            if (text != null) {
                return text;
            }
            double number = (double)value;
            return number.ToString(RecordTableEnumerator.b("", 8));
        }
        if ((double)value < 0d) {
            return RecordTableEnumerator.b("", 8);
        }
        value = DateConverter.FromSerial((double)value, workbook.GetBook().GetApplication().GetParser().IsDate1904());
        text = FormatValue(style, value);
        if (text != null) {
            return text;
        }
        DateTime serialDate = (DateTime)value;
        return serialDate.ToString();
    case TypeCode.Decimal:
        return "";
    case TypeCode.DateTime:
        text = FormatValue(style, value);
        if (text != null) {
            return text;
        }
        DateTime dateValue = (DateTime)value;
        return dateValue.ToString();
    case TypeCode.String:
        // A string value is returned unchanged unless the format string has at least four
        // ';'-separated sections; the fourth section is the one applied to text.
        if (style.GetFormatString() == null || !(style.GetFormatString() != "")) {
            return (string)value;
        }
        string formatString = style.GetFormatString();
        char[] separators = new char[1];
        separators[0] = ';';
        string[] sections = formatString.Split(separators);
        if (sections.Length < 4) {
            return (string)value;
        }
        ExpressionParser parser = style.GetBook().GetApplication().GetParser();
        // The text section is split using the parser's culture and list separator. Its first part
        // has fixed table placeholders removed or replaced by the cell value.
        object[] parts = StringSplitter.Split(sections[3], parser.GetCulture(), parser.ListSeparator);
        string textSection = (string)parts[0];
        if (textSection == null || !(textSection != "")) {
            return (string)value;
        }
        return textSection.Replace(RecordTableEnumerator.b("", 8), "").Replace(RecordTableEnumerator.b("", 8), "").Replace(RecordTableEnumerator.b("", 8), (string)value);
    }
    return "";
}

/*<summary>
<para>Gets the result value formatted to System.Int32</para>
 </summary>*/
public int ToInt32() {
    double value = ToDouble();
    // The bounds are inclusive of the Int32 limits, and the cast truncates toward zero: 3.9 gives
    // 3 and -3.9 gives -3. NaN fails both comparisons and throws.
    if (value <= 2.147483647e+09 && value >= -2.147483648e+09) {
        return (int)value;
    }
    throw new FormulaException(ErrorCode2.InvalidCast, RecordTableEnumerator.b("", 8));
}

/*<summary>
<para>Gets the result value formatted to System.Double</para>
 </summary>*/
public double ToDouble() {
    // Payload is read directly, so a ListValue is not unwrapped and reaches the final throw. Each
    // error message appends DescribeValue for the failing value.
    if (Payload == null) {
        throw new FormulaException(ErrorCode2.InvalidCast, RecordTableEnumerator.b("", 0) + DescribeValue());
    }
    object value = Payload;
    if (value is CellData) {
        value = ((CellData)value).Value;
        if (value == null) {
            throw new FormulaException(ErrorCode2.InvalidCast, RecordTableEnumerator.b("", 0) + DescribeValue());
        }
    }
    TypeCode typeCode = Type.GetTypeCode(value.GetType());
    if (typeCode == TypeCode.Int32) {
        return (int)value;
    }
    switch (typeCode) {
    case TypeCode.Double:
        return (double)value;
    case TypeCode.DateTime:
        // A DateTime becomes its serial number under the workbook's 1904 date-system setting.
        return DateConverter.ToSerial((DateTime)value, workbook.GetBook().GetApplication().GetParser().IsDate1904());
    }
    throw new FormulaException(ErrorCode2.InvalidCast, RecordTableEnumerator.b("", 0) + DescribeValue());
}

/*<summary>
<para>Gets the result value formatted to System.Single</para>
 </summary>*/
public float ToSingle() {
    double value = ToDouble();
    // The bounds are strict, so ±float.MaxValue itself and both infinities throw.
    if (value < 3.4028234663852886e+38 && value > -3.4028234663852886e+38) {
        return (float)value;
    }
    throw new FormulaException(ErrorCode2.InvalidCast, RecordTableEnumerator.b("", 12));
}

/*<summary>
<para>Gets the result value formatted to System.Boolean</para>
 </summary>*/
public bool ToBoolean() {
    if (Payload == null) {
        throw new FormulaException(ErrorCode2.InvalidCast, RecordTableEnumerator.b("", 19) + DescribeValue());
    }
    object value = Payload;
    // Only a bool succeeds, whether stored directly or inside CellData; a null inner value or any
    // other type throws.
    if (value is CellData) {
        value = ((CellData)Payload).Value;
    }
    if (value != null && value is bool) {
        return (bool)value;
    }
    throw new FormulaException(ErrorCode2.InvalidCast, RecordTableEnumerator.b("", 19) + DescribeValue());
}
}
