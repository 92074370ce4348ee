using System;

internal partial class Cell4
{
    public string Text
    {
        get
        {
            // A null tag returns "" before any unwrapping; a CellBlock3 whose agbe is null also
            // ends as "" through the next check.
            if (AttachedTag == null)
            {
                return "";
            }
            object value = UnwrapValue;
            if (value == null)
            {
                return "";
            }
            // Strings are returned as they are, with no formatter lookup.
            if (value is string)
            {
                return (string)value;
            }
            CellStyle2 style = ResolveRoot();
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            Branch formatter;
            // Same name-before-id choice as GetFormatter, repeated inline here.
            if (style.apdp() == null || style.apdp() == "")
            {
                formatter = uaz().lof().afok().zsf().GetFormatterById(style.apdm());
            }
            else
            {
                formatter = uaz().lof().afok().zsf().GetFormatterByName(style.apdp(), true);
            }
            FormatResult2 result = formatter.__n5feceb66ffc86f38d952786c(uaz().lof().afok().zsf().GetStore(), typeCode, value);
            // When afwv() is true, the formatted text is dropped and a string from
            // RecordTableEnumerator.b is returned instead.
            if (result.afwv())
            {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
            }
            int count = result.afwy();
            if (count <= 0)
            {
                return result.afwx();
            }
            // Walks indices from the last one down and acts only on the highest i for which
            // afwy(i) is true. For buffer "123", position 1 and char ',', the first char is
            // copied, ',' is placed at index 1 and "23" is shifted one slot right, giving "1,23".
            for (int i = count - 1; i > -1; i--)
            {
                if (!result.afwy(i))
                {
                    continue;
                }
                char[] chars = result.afwt();
                // With no character buffer, the result is only the single character for that
                // index.
                if (chars == null)
                {
                    return result.afxb(i).ToString();
                }
                char[] expanded = new char[chars.Length + 1];
                int position = result.afwt(i);
                Array.Copy(chars, expanded, position);
                expanded[position] = result.afxb(i);
                Array.Copy(chars, position, expanded, position + 1, chars.Length - position);
                return new string(expanded);
            }
            // Reached when no index qualifies, so the plain formatted text is used.
            return result.afwx();
        }
    }

    /// <summary>
    /// A null style means the cell's own root style, so GetDefaultFormatter and GetFormatter(null)
    /// always agree.
    /// </summary>
    internal Branch GetFormatter(CellStyle2 style)
    {
        CellStyle2 target = style;
        if (target == null)
        {
            target = ResolveRoot();
        }
        if (target.apdp() == null || target.apdp() == "")
        {
            return uaz().lof().afok().zsf().GetFormatterById(target.apdm());
        }
        return uaz().lof().afok().zsf().GetFormatterByName(target.apdp(), true);
    }

    internal Branch GetDefaultFormatter()
    {
        return GetFormatter(null);
    }

    /// <summary>
    /// A null value yields an empty FormatResult2 without any formatter lookup.
    /// </summary>
    internal FormatResult2 ConvertValue(EvalContext context, CellStyle2 style)
    {
        object value = UnwrapValue;
        if (value == null)
        {
            return new FormatResult2();
        }
        Branch formatter = GetFormatter(style);
        return formatter.__n5feceb66ffc86f38d952786c(context, value);
    }

    internal FormatResult2 ConvertValueDefault(EvalContext context)
    {
        return ConvertValue(context, null);
    }

    /// <summary>
    /// Int32, Double and DateTime values come back boxed as double after ApplyNumberFormat, so an
    /// int input does not return an int. A DateTime is first turned into a number by
    /// DateConverter.avgo. Other types, such as strings and bools, are returned unchanged.
    /// </summary>
    internal object NormalizeValue()
    {
        object value = UnwrapValue;
        if (value == null)
        {
            return null;
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Int32)
        {
            return ApplyNumberFormat((int)value);
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                return ApplyNumberFormat((double)value);
            case TypeCode.DateTime:
                return ApplyNumberFormat(DateConverter.avgo((DateTime)value, uaz().lof().afok().zqz()));
            default:
                return value;
        }
    }

    /// <summary>
    /// A named format takes precedence over an id, and an id of zero means no format, so the value
    /// passes through untouched.
    /// </summary>
    private double ApplyNumberFormat(double value)
    {
        CellStyle2 style = ResolveRoot();
        if (style.apdp() != null && style.apdp() != "")
        {
            return ApplyFormatValue(uaz().lof().afok().zsf().GetFormatterByName(style.apdp(), true), value);
        }
        if (style.apdm() != 0)
        {
            return ApplyFormatValue(uaz().lof().afok().zsf().GetFormatterById(style.apdm()), value);
        }
        return value;
    }

    /// <summary>
    /// Only Number, Date, Time and Conditional formatter kinds change the value; any other kind
    /// returns it as given.
    /// </summary>
    private double ApplyFormatValue(Branch formatter, double value)
    {
        switch (formatter.Kind)
        {
            case CellDataType2.Number:
            case CellDataType2.Date:
            case CellDataType2.Time:
                return ((NumberFormatterBase)(object)formatter).jze(value);
            case CellDataType2.Conditional:
                return ((ValueSelector)(object)formatter).__n5feceb66ffc86f38d952786c(value);
            default:
                return value;
        }
    }

    internal string FormatCellText()
    {
        object value = UnwrapValue;
        if (value == null)
        {
            return "";
        }
        EvalContext context = new EvalContext();
        // The column width is truncated to an int. Widths up to 11 are passed as they are with
        // true, and wider columns are clamped to 11 with false. For example, 8 gives
        // IndexResolver(8, true) and 20 gives IndexResolver(11, false).
        int units = (int)Book.GetColumnUnits(columnIndex);
        if (units <= 11)
        {
            context.aosz(new IndexResolver(units, true));
        }
        else
        {
            context.aosz(new IndexResolver(11, false));
        }
        FormatResult2 result;
        // Doubles and ints go through the store-wide default formatter with an explicit TypeCode.
        // Every other type uses this cell's style formatter with GetStore() instead of the
        // width-aware context.
        if (value is double)
        {
            result = ((ValueWriterBase)uaz().lof().afok().zsf().GetDefaultFormatter()).__n5feceb66ffc86f38d952786c(context, TypeCode.Double, value);
        }
        else if (value is int)
        {
            result = ((ValueWriterBase)uaz().lof().afok().zsf().GetDefaultFormatter()).__n5feceb66ffc86f38d952786c(context, TypeCode.Int32, value);
        }
        else
        {
            result = GetDefaultFormatter().__n5feceb66ffc86f38d952786c(uaz().lof().afok().zsf().GetStore(), value);
        }
        return result.afwy(1, false);
    }

    /// <summary>
    /// When afwv() is true, only a digits value above 1 still produces formatted text; otherwise a
    /// fixed string is returned. When afwv() is false, any non-negative digits value is passed on,
    /// and a negative one such as -1 returns afwx() instead.
    /// </summary>
    internal string FormatNumber(int digits, bool flag)
    {
        object value = UnwrapValue;
        if (value == null)
        {
            return "";
        }
        LocaleFormatter formatter = uaz().lof().afok().zsf();
        FormatResult2 result = GetDefaultFormatter().__n5feceb66ffc86f38d952786c(formatter.GetStore(), value);
        if (result.afwv())
        {
            if (digits > 1)
            {
                return result.afwy(digits, flag);
            }
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
        }
        if (digits >= 0)
        {
            return result.afwy(digits, flag);
        }
        return result.afwx();
    }

    internal object UnwrapValue
    {
        get
        {
            object value = AttachedTag;
            if (value is CellBlock3)
            {
                value = ((CellBlock3)value).agbe;
            }
            if (value is CellReference3)
            {
                return ((CellReference3)value).akej;
            }
            return value;
        }
    }

    public string DisplayText
    {
        get
        {
            object value = UnwrapValue;
            if (value == null)
            {
                return "";
            }
            // The returned object is discarded here.
            uaz().lof().afok().zsf();
            EvalContext context = new EvalContext();
            // The FormatPartWriter is bound to this cell and attached to the context, and it is
            // queried again below for lengths and hash counts.
            FormatPartWriter writer = new FormatPartWriter(this);
            context.aosz(writer);
            FormatResult2 result = GetDefaultFormatter().__n5feceb66ffc86f38d952786c(context, value);
            if (result.afwv())
            {
                CellStyle2 style = ResolveRoot();
                // A style whose apdi() is 90 falls back to the raw-value rendering of
                // FormatStringValue.
                if (style != null && style.apdi() == 90)
                {
                    return FormatStringValue;
                }
                // Otherwise the writer's '#' count sets the fill, so 5 yields "#####" and a count
                // below 1 yields "".
                int hashCount = writer.__n5feceb66ffc86f38d952786c((string)null, '#');
                if (hashCount >= 1)
                {
                    return new string('#', hashCount);
                }
                return "";
            }
            // The first qualifying index, searched from the highest, whose writer length is
            // positive decides the length passed to afwy. If none is found, afwy(0, true) is used.
            for (int i = result.afwy() - 1; i > -1; i--)
            {
                if (!result.afwy(i))
                {
                    continue;
                }
                int length = writer.__n5feceb66ffc86f38d952786c(result.afwx(), result.afxb(i));
                if (length > 0)
                {
                    return result.afwy(length, true);
                }
            }
            return result.afwy(0, true);
        }
    }

    /// <summary>
    /// Unlike UnwrapValue, this checks for a null agbe after unwrapping a CellBlock3 and returns ""
    /// for it.
    /// </summary>
    private string FormatStringValue
    {
        get
        {
            CellStyle2 style = ResolveRoot();
            if (AttachedTag == null)
            {
                return "";
            }
            object value = AttachedTag;
            if (value is CellBlock3)
            {
                value = ((CellBlock3)value).agbe;
                if (value == null)
                {
                    return "";
                }
            }
            if (value is CellReference3)
            {
                return ((CellReference3)value).akej;
            }
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            string text;
            if (typeCode == TypeCode.Boolean)
            {
                if ((bool)value)
                {
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
                }
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            }
            if (typeCode == TypeCode.Int32)
            {
                // When apds() is true, numbers are treated as date serials. A negative serial
                // returns a fixed string; otherwise the value becomes a DateTime through
                // DateConverter.avgo. uaw is tried first, and a null from it falls back to
                // DateTime.ToString.
                if (style.apds())
                {
                    if ((int)value < 0)
                    {
                        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
                    }
                    value = DateConverter.avgo((double)(int)value, Book.Book.tdi().afok().zqz());
                    text = uaw(style, value);
                    if (text != null)
                    {
                        return text;
                    }
                    return ((DateTime)value).ToString();
                }
                // A null from uaw falls back to the default int text.
                text = uaw(style, value);
                if (text != null)
                {
                    return text;
                }
                return ((int)value).ToString();
            }
            switch (typeCode)
            {
                case TypeCode.Double:
                    if (style.apds())
                    {
                        if ((double)value < 0d)
                        {
                            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
                        }
                        value = DateConverter.avgo((double)value, Book.Book.tdi().afok().zqz());
                        text = uaw(style, value);
                        if (text != null)
                        {
                            return text;
                        }
                        return ((DateTime)value).ToString();
                    }
                    text = uaw(style, value);
                    if (text != null)
                    {
                        return text;
                    }
                    // The fallback formats the double with a format string from
                    // RecordTableEnumerator.b.
                    return ((double)value).ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                case TypeCode.DateTime:
                    text = uaw(style, value);
                    if (text != null)
                    {
                        return text;
                    }
                    return ((DateTime)value).ToString();
                // Strings are formatted only when apdp() has at least four ';'-separated sections.
                // With "0;-0;0;@", for example, sections[3] is "@". Fewer sections return the text
                // unchanged.
                case TypeCode.String:
                    if (style.apdp() == null || style.apdp() == "")
                    {
                        return (string)value;
                    }
                    string[] sections = style.apdp().Split(new char[] { ';' });
                    if (sections.Length < 4)
                    {
                        return (string)value;
                    }
                    EvaluationContext context = style.apcm().tdi().afok();
                    // Only the first element of the array returned by aeel is used, as the pattern
                    // string.
                    object[] parts = FormulaPatterns.aeel(sections[3], context.zsg(), context.zpe);
                    string pattern = (string)parts[0];
                    if (pattern == null || pattern == "")
                    {
                        return (string)value;
                    }
                    // The last of the three replacements inserts the cell text into the pattern.
                    return pattern.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), "").Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), "").Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), (string)value);
                // Any type not matched above renders as "".
                default:
                    return "";
            }
        }
    }

    public int ToInt32
    {
        get
        {
            double value = ToDouble;
            // Both limits are inclusive, and NaN fails both comparisons, so it throws. The cast
            // truncates toward zero, so 3.9 gives 3 and -3.9 gives -3.
            if (value <= 2147483647.0 && value >= -2147483648.0)
            {
                return (int)value;
            }
            throw new FormulaException(ErrorCode3.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }
    }

    public double ToDouble
    {
        get
        {
            if (AttachedTag == null)
            {
                throw new FormulaException(ErrorCode3.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + FormatPosition());
            }
            object value = AttachedTag;
            if (value is CellBlock3)
            {
                value = ((CellBlock3)value).agbe;
                if (value == null)
                {
                    throw new FormulaException(ErrorCode3.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + FormatPosition());
                }
            }
            TypeCode typeCode = Type.GetTypeCode(value.GetType());
            // Ints are widened, and a DateTime is converted to its numeric serial through
            // DateConverter.avgo.
            if (typeCode == TypeCode.Int32)
            {
                return (int)value;
            }
            switch (typeCode)
            {
                case TypeCode.Double:
                    return (double)value;
                case TypeCode.DateTime:
                    return DateConverter.avgo((DateTime)value, Book.Book.tdi().afok().zqz());
                default:
                    throw new FormulaException(ErrorCode3.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) + FormatPosition());
            }
        }
    }

    public float ToSingle
    {
        get
        {
            double value = ToDouble;
            // Both bounds are exclusive, so a value equal to float.MaxValue is rejected, and NaN
            // also throws.
            if (value < 3.4028234663852886e+38 && value > -3.4028234663852886e+38)
            {
                return (float)value;
            }
            throw new FormulaException(ErrorCode3.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
        }
    }

    public bool ToBoolean
    {
        get
        {
            if (AttachedTag == null)
            {
                throw new FormulaException(ErrorCode3.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + FormatPosition());
            }
            object value = AttachedTag;
            // After a CellBlock3 is unwrapped, a null agbe fails the bool test and throws. Numbers
            // such as 1 are not coerced to true.
            if (value is CellBlock3)
            {
                value = ((CellBlock3)AttachedTag).agbe;
            }
            if (value is bool)
            {
                return (bool)value;
            }
            throw new FormulaException(ErrorCode3.InvalidValue, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + FormatPosition());
        }
    }
}
