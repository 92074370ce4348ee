/*
 * Base for value writers that parse a format string once, at construction, and then turn values
 * into a FormatResult2. When no format is given, the constructor uses options.afxi() and passes
 * the characters to the subclass's Parse. That call runs inside the base constructor, so derived
 * constructor bodies have not run yet when Parse executes. Format resets and refills the single
 * Output instance, so each call overwrites the result the previous call returned. The static
 * scanners walk whole format tokens so callers can copy, skip or edit them without splitting a
 * token: quoted text, bracketed sections, and characters escaped by a backslash, asterisk or
 * underscore.
 */
using System;
internal abstract partial class ValueWriterBase : Branch
{
    public abstract CellDataType2 Kind();
    public abstract void Accept(LocaleFormatter formatter);
    protected abstract void Parse(char[] chars, int start, int end);
    protected ExportOptions Context;
    protected FormatResult2 Output = new FormatResult2();

    internal ValueWriterBase(ExportOptions options, string format)
    {
        Context = options;
        if (format == null)
        {
            format = options.afxi();
        }
        char[] chars = format.ToCharArray();
        Parse(chars, 0, chars.Length);
    }

    public virtual FormatResult2 Format(EvalContext context, object value)
    {
        return Format(context, System.Type.GetTypeCode(value.GetType()), value);
    }

    public virtual FormatResult2 Format(EvalContext context, System.TypeCode typeCode, object value)
    {
        Output.afws();
        // A string that ExcelDateHelper recognises as a built-in format code is returned as plain
        // text with no further formatting.
        if (typeCode == System.TypeCode.String && ExcelDateHelper.IsBuiltInFormatCode(((string)(value))))
        {
            Output.afwt(CellDataType2.String, value.ToString());
            return Output;
        }

        // The value from Context.afxk() is stored on the result only when ColorHelper.afzt returns
        // false for it.
        if (!ColorHelper.afzt(Context.afxk()))
        {
            Output.afwt(Context.afxk());
        }

        return Output;
    }

    public ExportOptions GetOptions()
    {
        return Context;
    }

    internal virtual int[] GetIndexMap()
    {
        return null;
    }

    protected void AppendValue(object value, System.TypeCode typeCode, FormatResult2 result)
    {
        switch (typeCode)
        {
            case System.TypeCode.Boolean:
                result.afwt(CellDataType2.String, (((bool)(value))) ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",
                19) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
                break;
            default:
                result.afwt(CellDataType2.String, value.ToString());
                break;
        }
    }

    protected void AppendValue(object value, FormatResult2 result)
    {
        if (value is bool)
        {
            result.afwt(CellDataType2.String, (((bool)(value))) ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",
            6) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }
        else
        {
            result.afwt(CellDataType2.String, value.ToString());
        }
    }

    protected System.DateTime ToDateTime(double serial)
    {
        // Both date conversions pass the same flag from Context.afxj().GetIsFrozen(), so dates and
        // serials are mapped under one setting.
        return ExcelDateHelper.SerialToDateTime(serial, Context.afxj().GetIsFrozen());
    }

    protected double ToSerial(System.DateTime date)
    {
        return ExcelDateHelper.DateTimeToSerial(date, Context.afxj().GetIsFrozen());
    }

    /// <summary>
    /// Copies source's positions into target from slot index on, shifts each one by builder's
    /// current length, appends source's text, and returns the next free slot. For example, with a
    /// builder length of 5, an index of 2 and source positions 1 and 3, target gets 6 at slot 2 and
    /// 8 at slot 3, and 4 is returned.
    /// </summary>
    protected int AppendResult(FormatResult2 target, FormatResult2 source, System.Text.StringBuilder builder, int index)
    {
        int count = source.afwy();
        if (count > 0)
        {
            int offset = builder.Length;
            for (int i = 0; i < count; i++)
            {
                target.afwt(index, offset + source.afwt(i));
                index++;
            }
        }

        builder.Append(source.afwt());
        return index;
    }

    /// <summary>
    /// Reads one literal token starting at pos, appends its text to builder and returns the
    /// position after the token.
    /// </summary>
    protected virtual int ParseLiteral(char[] chars, int pos, int end, System.Text.StringBuilder builder)
    {
        int start = 0;
        char ch = chars[pos];
        if (ch == '"')
        {
            // Text between double quotes is appended through AppendEscapedValue without the
            // quotes; if there is no closing quote, the rest of the range is taken.
            pos++;
            start = pos;
            for (; pos < end; pos++)
            {
                if (chars[pos] == '"')
                {
                    SpreadsheetValueHelpers.AppendEscapedValue(builder, chars, start, pos);
                    return pos + 1;
                }
            }

            SpreadsheetValueHelpers.AppendEscapedValue(builder, chars, start, pos);
            return pos;
        }

        if (ch == '[')
        {
            // Bracketed sections are parsed by the options object, which returns the position to
            // continue from.
            return Context.afxj(chars, pos, end, builder, true);
        }

        if (ch == '\\')
        {
            // A backslash makes the next character literal; a backslash at the end of the range
            // appends nothing.
            pos++;
            if (pos < end)
            {
                SpreadsheetValueHelpers.AppendQuotedValue(builder, chars[pos]);
                pos++;
            }

            return pos;
        }

        SpreadsheetValueHelpers.AppendQuotedValue(builder, chars[pos]);
        pos++;
        return pos;
    }

    protected virtual int ParseEscaped(char[] chars, int pos, int end, System.Text.StringBuilder builder)
    {
        return ScanQuotedText(chars, pos, end, builder);
    }

    /// <summary>
    /// Copies one token to builder unchanged, delimiters included, and returns the position after
    /// it. A backslash, asterisk or underscore always brings the following character with it, so _)
    /// is copied as two characters.
    /// </summary>
    internal static int ScanQuotedText(char[] chars, int pos, int end, System.Text.StringBuilder builder)
    {
        char ch = chars[pos];
        switch (ch)
        {
            case '"':
                builder.Append('"');
                pos++;
                for (; pos < end; pos++)
                {
                    builder.Append(chars[pos]);
                    if (chars[pos] == '"')
                    {
                        return pos + 1;
                    }
                }

                return pos;
            case '[':
                builder.Append('[');
                pos++;
                for (; pos < end; pos++)
                {
                    builder.Append(chars[pos]);
                    if (chars[pos] == ']')
                    {
                        return pos + 1;
                    }
                }

                return pos;
            case '\\':
            case '*':
            case '_':
                builder.Append(ch);
                pos++;
                if (pos < end)
                {
                    builder.Append(chars[pos]);
                    pos++;
                }

                return pos;
            default:
                builder.Append(ch);
                return pos + 1;
        }
    }

    /// <summary>
    /// Moves past one token the same way ScanQuotedText reads it but writes nothing, and returns
    /// the index after the closing quote or bracket.
    /// </summary>
    internal static int SkipQuoted(char[] chars, int pos, int end)
    {
        char ch = chars[pos];
        switch (ch)
        {
            case '"':
                pos++;
                while (pos < end && chars[pos] != '"')
                {
                    pos++;
                }

                return pos + 1;
            case '[':
                pos++;
                while (pos < end && chars[pos] != ']')
                {
                    pos++;
                }

                return pos + 1;
            case '\\':
            case '*':
            case '_':
                pos++;
                if (pos < end)
                {
                    pos++;
                }

                return pos;
            default:
                return pos + 1;
        }
    }

    /// <summary>
    /// Replaces oldChar with newChar in place, outside quoted text and escape pairs, and reports
    /// whether anything changed. For example, in 0.00"." with '.' replaced by ',', only the first
    /// dot changes and true is returned.
    /// </summary>
    internal static bool ReplaceUnquoted(char[] chars, int pos, int end, char oldChar, char newChar)
    {
        bool replaced = false;
        while (pos < end)
        {
            char ch = chars[pos];
            if (ch == '\\' || ch == '_' || ch == '*')
            {
                pos++;
                if (pos < end)
                {
                    pos++;
                }
            }
            else if (ch == '"')
            {
                pos++;
                while (pos < end && chars[pos] != '"')
                {
                    pos++;
                }

                pos++;
            }
            else
            {
                if (chars[pos] == oldChar)
                {
                    replaced = true;
                    chars[pos] = newChar;
                }

                pos++;
            }
        }

        return replaced;
    }
}
