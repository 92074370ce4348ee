/*
 * Abstract reader that tokenizes a format text in its constructor, falling back to the parser's
 * name when no text is given, and turns values into StyleRef token buffers. ConvertValue reuses
 * the single resultBuffer, so each call overwrites what the previous call returned.
 * ReadDelimitedText, SkipDelimitedText and TryReplaceDelimiter share one scanning rule: quoted
 * runs, bracket sections, and two-character groups led by a backslash, underscore or asterisk are
 * each handled as one unit.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using MellaRio.Core;


internal abstract class ValueReaderBase : IParseContextOwner
{

    #region Fields

    protected ColorParser parseContext;
    /// <summary>
    /// Shared output buffer that ConvertValue returns; callers must copy it before converting
    /// another value.
    /// </summary>
    protected StyleRef resultBuffer = new StyleRef();
    #endregion

    #region Props

    public ColorParser GetContext()
    {
        return parseContext;
    }

    ColorParser IParseContextOwner.ParseContext()
    {
        return this.GetContext();
    }

    /// <summary>
    /// Default has no index map; subclasses may override to supply one.
    /// </summary>
    internal virtual int[] GetIndexMap()
    {
        return null;
    }

    #endregion


    public abstract TokenKind ResultKind();


    public abstract void Consume(Palette manager);


    #region CtorInit
    internal ValueReaderBase(ColorParser tableStorage, string objectText)
    {
        this.parseContext = tableStorage;

        if (objectText == null)
        {
            objectText = tableStorage.Name();
        }

        char[] text = objectText.ToCharArray();
        // Tokenize runs from the base constructor, so it runs before any derived constructor body;
        // parseContext is already set by then.
        this.Tokenize(text, 0, text.Length);
    }
    #endregion

    protected abstract void Tokenize(char[] text, int offset, int length);

    public virtual StyleRef ConvertValue(FormatWriter formularToken, object value)
    {
        // Value must be non-null, since its runtime type supplies the TypeCode.
        return this.ConvertValue(formularToken, Type.GetTypeCode(value.GetType()), value);
    }

    public virtual StyleRef ConvertValue(FormatWriter formularToken, TypeCode objectType, object value)
    {
        this.resultBuffer.Clear(); //clear

        // A literal string becomes a single Text token, with no tint added.
        if (objectType == TypeCode.String && ValueHelper.IsLiteral((string)value))
        {
            this.resultBuffer.Add(TokenKind.Text, value.ToString());
            return this.resultBuffer;
        }

        // Otherwise the base result holds only the tint, or nothing when the tint is empty;
        // subclasses add the value itself.
        if (!StringUtil.IsNullOrEmpty(this.parseContext.Tint()))
            this.resultBuffer.Add(this.parseContext.Tint());

        return this.resultBuffer;
    }

    protected void WriteValue(object value, TypeCode objectType, StyleRef buffer)
    {
        if (objectType == TypeCode.Boolean)
        {
            buffer.Add(TokenKind.Text, (bool)value ? RecordTableEnumerator.DecodeString("", 6) : RecordTableEnumerator.DecodeString("", 6));
            return;
        }

        // Non-boolean values are written through ToString.
        buffer.Add(TokenKind.Text, value.ToString());
    }

    /// <summary>
    /// Same as the TypeCode overload, but tests the runtime type instead.
    /// </summary>
    protected void WriteValue(object value, StyleRef buffer)
    {
        if (value is bool)
        {
            buffer.Add(TokenKind.Text, (bool)value ? RecordTableEnumerator.DecodeString("", 7) : RecordTableEnumerator.DecodeString("", 7));
            return;
        }

        buffer.Add(TokenKind.Text, value.ToString());
    }

    #region Helps...

    protected DateTime ToDateTime(double number)
    {
        // Serial-to-date conversion depends on the palette's date mode.
        return ValueHelper.ToDateTime(number, this.parseContext.Palette().DateMode());
    }


    protected double FromDateTime(DateTime dtm)
    {
        return ValueHelper.ToSerial(dtm, this.parseContext.Palette().DateMode());
    }


    /// <summary>
    /// Merge array2 to array1(will modify the array1)
    /// </summary>
    /// <param name="offset">array1 offset</param>
    protected int JoinSegments(StyleRef array1, StyleRef array2, StringBuilder sb, int offset)
    {
        if (array2.Count() > 0)
        {
            // Indexes in array2 are relative to its own text. Adding the builder length before the
            // append makes them point into the joined text. Example: sb.Length 5 and index 2 give
            // slot offset the value 7. The returned offset has advanced by array2.Count().
            int n1 = sb.Length;
            for (int n2 = 0; n2 < array2.Count(); n2++, offset++)
                array1.SetIndex(offset, n1 + array2.IndexAt(n2));
        }
        // The text is appended even when array2 has no indexes.
        sb.Append(array2.Text());

        return offset;
    }


    protected virtual int ReadToken(char[] text, int n, int length, StringBuilder sb)
    {
        char ch = text[n];

        if (ch == '"')
        {
            // The quoted run is copied without its quotes. The return is the index after the
            // closing quote, or length when no closing quote is found.
            int start = ++n;

            while (n < length)
            {
                if (text[n] == '"')
                {
                    EncodingProvider.Append(sb, text, start, n);
                    return n + 1;
                }
                n++;
            }

            EncodingProvider.Append(sb, text, start, n);
            return n;
        }

        // Bracket sections are scanned by the parser's ScanColor.
        if (ch == '[')
            return this.parseContext.ScanColor(text, n, length, sb, true);

        if (ch == '\\')
        {
            // A backslash escapes the next character, and only that character is appended; a
            // trailing backslash appends nothing.
            n++;
            if (n >= length)
                return n;
        }

        EncodingProvider.Append(sb, text[n]);
        return n + 1;
    }

    protected virtual int ReadIdentifier(char[] text, int n, int length, StringBuilder sb)
    {
        return ReadDelimitedText(text, n, length, sb);
    }

    internal static int ReadDelimitedText(char[] text, int n, int length, StringBuilder sb)
    {
        char ch = text[n];

        // Unlike ReadToken, the delimiters themselves are kept in the output.
        if (ch == '"')
        {
            sb.Append('"');
            n++;

            while (n < length)
            {
                sb.Append(text[n]);
                if (text[n] == '"')
                    return n + 1;
                n++;
            }
            return n;
        }

        if (ch == '*' || ch == '_')
        {
            // An asterisk or underscore is copied together with the character after it. Example:
            // "_)" appends both and returns n + 2.
            sb.Append(text[n]);
            n++;

            if (n >= length)
                return n;

            sb.Append(text[n]);
            return n + 1;
        }

        if (ch == '[')
        {
            sb.Append('[');
            n++;

            while (n < length)
            {
                sb.Append(text[n]);
                if (text[n] == ']')
                    return n + 1;
                n++;
            }
            return n;
        }

        if (ch == '\\')
        {
            sb.Append('\\');
            n++;

            if (n >= length)
                return n;
        }

        sb.Append(text[n]);
        return n + 1;
    }


    internal static int SkipDelimitedText(char[] text, int n, int length)
    {
        char ch = text[n];

        // Mirrors ReadDelimitedText without writing, except that backslash joins the asterisk and
        // underscore group.
        if (ch == '"')
        {
            n++;
            while (n < length && text[n] != '"')
                n++;
            return n + 1;
        }

        if (ch == '*' || ch == '\\' || ch == '_')
        {
            n++;

            if (n >= length)
                return n;

            return n + 1;
        }

        if (ch == '[')
        {
            n++;
            while (n < length && text[n] != ']')
                n++;
            return n + 1;
        }

        return n + 1;
    }

    internal static bool TryReplaceDelimiter(char[] text, int n, int length, char target, char replace)
    {
        // Edits text in place, replacing target only outside quoted runs and two-character groups.
        // Example: a"b,c",d with ',' to ';' changes only the last comma. Returns whether any
        // character was replaced.
        bool replaced = false;

        while (n < length)
        {
            char ch = text[n];

            if (ch == '\\' || ch == '_' || ch == '*')
            {
                n++;

                if (n < length)
                    n++;
                continue;
            }

            if (ch == '"')
            {
                n++; //skip '"'
                while (n < length && text[n] != '"')
                    n++;
                n++;
                continue;
            }

            if (ch == target)
            {
                text[n] = replace;
                replaced = true;
            }
            n++;
        }

        return replaced;
    }

    #endregion

}
