/*
 * Turns a spreadsheet-style number format string into a FormatItem that can format values.
 * ParseFormula reads the string once. For each section split by semicolons, it records the kind
 * (number, fraction, scientific, date/time, text, general) and whether the section is "simple" in
 * the fields, while copying the section's characters, sometimes rewritten, into a builder. At each
 * ';' and at the end, ResolveSection returns a cached formatter or has CreateFormat pick one from
 * those fields, then Reset clears them for the next section. Two or more sections are paired with
 * bracket conditions or default sign tests and wrapped in a ValueConverter.
 */
using System;
using System.Drawing;
using System.Text;

internal partial class FormulaParser
{
    /// <summary>
    /// Compared with the locale read from a FormatContext. Either value sends the section straight
    /// to CultureDateFormat in CreateFormat and marks a bracketed section as DateTime while
    /// scanning.
    /// </summary>
    private const short SystemTimeLocale = -3072;
    private const short SystemLongDateLocale = -2048;

    /// <summary>
    /// Provides the locale at construction, the cache returned by oaz() (indexed by string, with
    /// Add), and the default formatter returned by oax(). Each new context is also linked to it.
    /// </summary>
    private ExpressionVisitor owner;
    /// <summary>
    /// Read once in the constructor and never reset. It drives the awdz tests for 'G', 'J' and 'T'
    /// and the era text that tgn builds for runs of 'g'.
    /// </summary>
    private short localeId;
    /// <summary>
    /// Formatter built from the text that comes before the "General" keyword in the current
    /// section. RangeExpression joins it with suffixFormat.
    /// </summary>
    private CharSequenceComparer prefixFormat;
    /// <summary>
    /// Formatter built from the text after "General". It is only set inside the recursive
    /// CreateFormat call.
    /// </summary>
    private CharSequenceComparer suffixFormat;
    /// <summary>
    /// Set at the first "General" in a section. CreateFormat clears it before it recurses on the
    /// trailing text, so the nested call takes the ordinary path and does not loop.
    /// </summary>
    private bool hasGeneral;
    /// <summary>
    /// Set in a fraction section when a '#', '0', '?' or literal digit follows the '/'. It chooses
    /// NumberFormatSection over the plain number formatters.
    /// </summary>
    private bool hasFractionDigits;
    /// <summary>
    /// Starts at General. Most tokens change it only while it is still General, so the first
    /// classified token usually wins. '@', "General", 'E', 'G', 'J', 'T' and some bracket forms
    /// overwrite it.
    /// </summary>
    private TokenKind kind = TokenKind.General;
    /// <summary>
    /// Starts true and is cleared by any feature the simple formatters do not handle. It chooses
    /// ScientificFormatter over FormatParser for numbers, and CultureDateFormat over
    /// DateFormatTokenizer for dates.
    /// </summary>
    private bool simpleFormat = true;
    /// <summary>
    /// Builder position of the first '.' in the section, or -1 if there is none. A second '.'
    /// clears simpleFormat.
    /// </summary>
    private int decimalIndex = -1;

    internal FormulaParser(ExpressionVisitor owner)
    {
        this.owner = owner;
        this.localeId = owner.oar();
    }

    /// <summary>
    /// Restores every per-section flag to its starting value and keeps owner and localeId. It must
    /// run after each section is resolved, because the fields would otherwise carry over into the
    /// next section's classification.
    /// </summary>
    private void Reset()
    {
        this.kind = TokenKind.General;
        this.simpleFormat = true;
        this.hasGeneral = false;
        this.hasFractionDigits = false;
        this.decimalIndex = -1;
        this.prefixFormat = null;
        this.suffixFormat = null;
    }

    /// <summary>
    /// Scans all characters with one switch, where each case either continues after consuming
    /// characters itself or falls to the shared tail that appends the current character. Up to four
    /// sections are resolved. A single section's formatter is returned as it is. Several sections
    /// are combined into a ValueConverter holding formatters, matching predicates and a fallback,
    /// and it is optionally cached under the full format string.
    /// </summary>
    internal FormatItem ParseFormula(string format, bool addToCache)
    {
        int msg = 18;
        char[] chars = format.ToCharArray();
        FormatItem result = null;
        // Each has one slot per section, at most four. predicates[k] stays null unless section k
        // holds a bracketed comparison.
        FormatItem[] formats = new FormatItem[4];
        ValuePredicate[] predicates = new ValuePredicate[4];
        int count = 0;
        // Collects per-section details, such as the raw section text, locale and colour, through
        // its aexu overloads. It is replaced with a fresh one after every section.
        FormatContext context = this.CreateContext();
        StringBuilder builder = new StringBuilder(chars.Length);
        // Index in chars where the current section begins. It is used to cut out the raw section
        // text passed to the context.
        int sectionStart = 0;
        int n = 0;
        while (n < chars.Length)
        {
            char ch = chars[n];
            switch (ch)
            {
                // gfu consumes the whole quoted literal or escaped character, writes to builder
                // and returns the next index. Characters inside the quotes, such as '0', never
                // reach the classification cases.
                case '"':
                case '\\':
                    n = CharSequenceComparer.gfu(chars, n, chars.Length, builder);
                    continue;
                // When the kind is still General and simpleFormat holds, the whole run of '#',
                // '0', ',' and '.' is consumed here and checked. In a Number section any further
                // placeholder clears simpleFormat, and in a Fraction section it marks denominator
                // digits.
                case '#':
                case '0':
                    if (this.kind == TokenKind.Number)
                    {
                        this.simpleFormat = false;
                    }
                    else if (this.kind == TokenKind.Fraction)
                    {
                        this.hasFractionDigits = true;
                    }
                    else if (this.kind == TokenKind.General)
                    {
                        this.kind = TokenKind.Number;
                        if (this.simpleFormat)
                        {
                            // Example "0.00": the first '0' clears noIntegerZero and sets
                            // placeholderSeen. The '.' records decimalIndex 1 and resets
                            // placeholderSeen. The two zeros clear noFractionZero, so the section
                            // stays simple. In "0#", a '#' after a seen '0' in the integer part
                            // clears simpleFormat.
                            bool atStart = n == 0;
                            bool noIntegerZero = true;
                            bool noFractionZero = true;
                            bool placeholderSeen = false;
                            if (chars[n] == '0')
                            {
                                if (this.decimalIndex <= -1)
                                {
                                    noIntegerZero = false;
                                    placeholderSeen = true;
                                }
                                else
                                {
                                    noFractionZero = false;
                                }
                            }
                            else if (this.decimalIndex > -1)
                            {
                                placeholderSeen = true;
                            }
                            builder.Append(chars[n]);
                            n++;
                            while (n < chars.Length)
                            {
                                char next = chars[n];
                                if (next == '#')
                                {
                                    if (this.decimalIndex > -1)
                                        placeholderSeen = true;
                                    else if (placeholderSeen)
                                        this.simpleFormat = false;
                                }
                                else if (next == '0')
                                {
                                    if (this.decimalIndex <= -1)
                                    {
                                        placeholderSeen = true;
                                        noIntegerZero = false;
                                    }
                                    else
                                    {
                                        noFractionZero = false;
                                        // In the fraction part, a '0' after a '#' makes the
                                        // section not simple. For example "0.#0" is not simple,
                                        // while "0.0#" is.
                                        if (placeholderSeen)
                                            this.simpleFormat = false;
                                    }
                                }
                                else if (next == '.')
                                {
                                    if (this.decimalIndex <= -1)
                                    {
                                        this.decimalIndex = builder.Length;
                                        placeholderSeen = false;
                                    }
                                    else
                                    {
                                        this.simpleFormat = false;
                                    }
                                }
                                else if (next != ',')
                                {
                                    break;
                                }
                                builder.Append(next);
                                n++;
                            }
                            // A run that lacks an integer zero, or has a decimal point with no
                            // fraction zero, stays simple only if it is the whole section. "#.##"
                            // alone stays simple, but "#.## kg" or "x#.##" clears the flag.
                            if (this.simpleFormat
                                && (noIntegerZero || (this.decimalIndex > -1 && noFractionZero))
                                && (!atStart || n < chars.Length))
                            {
                                this.simpleFormat = false;
                            }
                            // The run has already been appended and n already advanced, so the
                            // shared tail is skipped.
                            continue;
                        }
                    }
                    // Reached for the Scientific, DateTime and Text kinds, and after the Number
                    // and Fraction updates. The character is then appended by the tail.
                    break;
                case '%':
                    this.simpleFormat = false;
                    break;
                // Appends this character and advances. The shared tail then appends the next
                // character too, so the character after '*' or '_' is never classified.
                case '*':
                case '_':
                    this.simpleFormat = false;
                    builder.Append(chars[n]);
                    n++;
                    break;
                case '.':
                    if (this.decimalIndex <= -1)
                        this.decimalIndex = builder.Length;
                    else
                        this.simpleFormat = false;
                    break;
                // '/' after number placeholders makes a fraction. Otherwise the section is
                // DateTime only when the two characters before match FormatMarkers.mcp and the two
                // after match FormatMarkers.mcq.
                case '/':
                    if (this.kind == TokenKind.Number)
                    {
                        this.kind = TokenKind.Fraction;
                    }
                    else if (n > 1 && n + 2 < chars.Length
                        && chars[n - 2] == FormatMarkers.mcp[0]
                        && chars[n - 1] == FormatMarkers.mcp[1]
                        && chars[n + 1] == FormatMarkers.mcq[0]
                        && chars[n + 2] == FormatMarkers.mcq[1])
                    {
                        this.kind = TokenKind.DateTime;
                        this.simpleFormat = false;
                    }
                    break;
                // Ends a section: the raw text goes to the context, the formatter is resolved and
                // stored, and the builder, context and flags are reset. When the fourth section
                // closes, n jumps to the end, so any text after a fourth ';' is dropped and the
                // final block adds no further section.
                case ';':
                    context.aexu(new string(chars, sectionStart, n - sectionStart));
                    result = this.ResolveSection(context, builder, addToCache);
                    builder.Length = 0;
                    context = this.CreateContext();
                    this.Reset();
                    formats[count] = result;
                    count++;
                    if (count < formats.Length)
                    {
                        n++;
                        sectionStart = n;
                    }
                    else
                    {
                        n = chars.Length;
                    }
                    continue;
                // In a General section, '?' makes the section a non-simple Number. In a Fraction
                // section it counts as a denominator digit.
                case '?':
                    if (this.kind == TokenKind.Fraction)
                    {
                        this.hasFractionDigits = true;
                    }
                    else if (this.kind == TokenKind.General)
                    {
                        this.kind = TokenKind.Number;
                        this.simpleFormat = false;
                    }
                    break;
                case '@':
                    this.kind = TokenKind.Text;
                    break;
                // Handles AM/PM, A/P and runs of 'a' itself and always skips the shared tail. For
                // "AM/PM", 'A' is appended, then "M/PM" is appended in one step and the section
                // becomes DateTime. An 'M' not followed by "/PM" is left for the next pass, where
                // it is read as a month.
                case 'A':
                case 'a':
                {
                    builder.Append(chars[n]);
                    n++;
                    if (n >= chars.Length)
                    {
                        builder.Append(chars[n - 1]);
                        continue;
                    }
                    char next = chars[n];
                    if (next == 'M' || next == 'm')
                    {
                        if (chars[n + 1] == '/' && n + 3 < chars.Length
                            && (chars[n + 2] == 'p' || chars[n + 2] == 'P')
                            && (chars[n + 3] == 'm' || chars[n + 3] == 'M'))
                        {
                            this.kind = TokenKind.DateTime;
                            this.simpleFormat = false;
                            builder.Append(chars, n, 4);
                            n += 4;
                        }
                    }
                    else if (next == 'A' || next == 'a')
                    {
                        builder.Append(chars[n]);
                        n++;
                        // Extra letters in a run of three or more are consumed without being
                        // copied. One extra letter appends 'a', so "aaa" stays "aaa". Longer runs
                        // append the value from RecordTableEnumerator.b instead.
                        int extra = 0;
                        while (n < chars.Length && (chars[n] == 'A' || chars[n] == 'a'))
                        {
                            extra++;
                            n++;
                        }
                        if (extra > 0)
                        {
                            this.kind = TokenKind.DateTime;
                            this.simpleFormat = false;
                            if (extra <= 1)
                                builder.Append('a');
                            else
                                builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", msg));
                        }
                    }
                    else if (next == '/')
                    {
                        builder.Append('/');
                        n++;
                        if (n < chars.Length && (chars[n] == 'p' || chars[n] == 'P'))
                        {
                            this.kind = TokenKind.DateTime;
                            this.simpleFormat = false;
                            builder.Append(chars[n]);
                            n++;
                        }
                    }
                    continue;
                }
                // These letters only move a General section to DateTime. The letter itself is
                // copied by the tail.
                case 'D':
                case 'd':
                case 'H':
                case 'h':
                case 'Y':
                case 'y':
                    if (this.kind == TokenKind.General)
                        this.kind = TokenKind.DateTime;
                    break;
                // After number placeholders, 'E' makes the section Scientific. After a decimal
                // point it is copied as a literal. Otherwise the whole run of E's is replaced by
                // one value from RecordTableEnumerator.b and the section becomes DateTime.
                case 'E':
                case 'e':
                    if (this.kind == TokenKind.Number)
                    {
                        this.kind = TokenKind.Scientific;
                        break;
                    }
                    if (this.decimalIndex >= 0)
                        break;
                    this.kind = TokenKind.DateTime;
                    builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", msg));
                    n++;
                    while (n < chars.Length && (chars[n] == 'E' || chars[n] == 'e'))
                        n++;
                    continue;
                case 'G':
                case 'g':
                {
                    // The keyword matches in any case. Only the first one in a section moves the
                    // text built so far into prefixFormat and clears the builder. The keyword
                    // itself is never copied, and any later repeats are skipped.
                    if (n + 6 < chars.Length
                        && new string(chars, n, 7).Equals("General", StringComparison.OrdinalIgnoreCase))
                    {
                        if (!this.hasGeneral)
                        {
                            if (builder.Length > 0)
                            {
                                // hasGeneral is still false here, so CreateFormat builds the
                                // prefix from the kind and flags seen so far.
                                this.prefixFormat = this.CreateFormat(builder.ToString(), context);
                                builder.Length = 0;
                            }
                            this.kind = TokenKind.General;
                            this.hasGeneral = true;
                        }
                        n += 7;
                        continue;
                    }
                    // When awdz(16) holds for the locale, each 'g' becomes a day letter. Otherwise
                    // the whole run is replaced by tgn of its length. For example, "ggg" appends
                    // tgn(3, localeId).
                    if (CultureHelper.awdz(16, this.localeId))
                    {
                        this.kind = TokenKind.DateTime;
                        builder.Append('d');
                        n++;
                        continue;
                    }
                    int eraStart = n;
                    n++;
                    while (n < chars.Length && (chars[n] == 'g' || chars[n] == 'G'))
                        n++;
                    this.kind = TokenKind.DateTime;
                    builder.Append(CultureProvider.tgn(n - eraStart, this.localeId));
                    continue;
                }
                // Under the awdz(7) locale test, 'J' becomes a year letter and 'T' (below) a day
                // letter. Otherwise both are copied as literals.
                case 'J':
                    if (CultureHelper.awdz(7, this.localeId))
                    {
                        this.kind = TokenKind.DateTime;
                        builder.Append('y');
                        n++;
                        continue;
                    }
                    break;
                case 'T':
                    if (CultureHelper.awdz(7, this.localeId))
                    {
                        this.kind = TokenKind.DateTime;
                        builder.Append('d');
                        n++;
                        continue;
                    }
                    break;
                // Only a General section becomes DateTime here, so "0 m" stays Number. When
                // simpleFormat holds, the whole run is copied at once, and a run of exactly five
                // clears simpleFormat. Otherwise each letter is copied on its own pass.
                case 'M':
                case 'm':
                    if (this.kind == TokenKind.General)
                        this.kind = TokenKind.DateTime;
                    builder.Append(chars[n]);
                    n++;
                    if (this.simpleFormat)
                    {
                        int monthCount = 1;
                        while (n < chars.Length && (chars[n] == 'M' || chars[n] == 'm'))
                        {
                            builder.Append(chars[n]);
                            n++;
                            monthCount++;
                        }
                        if (monthCount == 5)
                            this.simpleFormat = false;
                    }
                    continue;
                // Copies the seconds run, including spaces. A following ".0…" is copied too, and
                // each zero there clears simpleFormat. For example, "ss.00" is not simple.
                case 'S':
                case 's':
                    if (this.kind == TokenKind.General)
                        this.kind = TokenKind.DateTime;
                    builder.Append(chars[n]);
                    n++;
                    while (n < chars.Length && (chars[n] == 'S' || chars[n] == 's' || chars[n] == ' '))
                    {
                        builder.Append(chars[n]);
                        n++;
                    }
                    if (n < chars.Length && chars[n] == '.')
                    {
                        builder.Append(chars[n]);
                        n++;
                        while (n < chars.Length && chars[n] == '0')
                        {
                            this.simpleFormat = false;
                            n++;
                            builder.Append('0');
                        }
                    }
                    continue;
                // The '[' is dropped except for elapsed-time forms. Example "[h]": "[h" is
                // appended and the section becomes non-simple DateTime. The ']' is copied later by
                // the tail.
                case '[':
                {
                    n++;
                    if (n >= chars.Length)
                        continue;
                    DataType2 condition = DataType2.None;
                    char next = chars[n];
                    switch (next)
                    {
                        case 'h':
                        case 'm':
                        case 's':
                        case 'H':
                        case 'M':
                        case 'S':
                            this.kind = TokenKind.DateTime;
                            this.simpleFormat = false;
                            builder.Append('[');
                            builder.Append(next);
                            n++;
                            continue;
                        case 'd':
                        case 'D':
                            // "[DBNum2]", matched in any case and together with the lowercased
                            // format containing the RecordTableEnumerator.b value, makes the
                            // section a non-simple Number and ends the scan. Any sections after it
                            // are therefore not parsed.
                            if (n + 6 < chars.Length && chars[n + 6] == ']'
                                && new string(chars, n + 1, 5).Equals("BNum2", StringComparison.OrdinalIgnoreCase)
                                && format.ToLower().Contains(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", msg)))
                            {
                                this.kind = TokenKind.Number;
                                this.simpleFormat = false;
                                n = chars.Length;
                                continue;
                            }
                            // Other bracket content starting with 'd' is parsed by the context,
                            // which returns the index to resume from.
                            n = context.aexu(chars, n, chars.Length, builder, false);
                            continue;
                        case '<':
                            n++;
                            if (n < chars.Length)
                            {
                                if (chars[n] == '=')
                                {
                                    condition = DataType2.LessOrEqual;
                                    n++;
                                }
                                else if (chars[n] == '>')
                                {
                                    condition = DataType2.NotEqual;
                                    n++;
                                }
                                else
                                {
                                    condition = DataType2.LessThan;
                                }
                            }
                            break;
                        case '=':
                            condition = DataType2.Equal;
                            n++;
                            break;
                        case '>':
                            n++;
                            if (n < chars.Length)
                            {
                                if (chars[n] == '=')
                                {
                                    condition = DataType2.GreaterOrEqual;
                                    n++;
                                }
                                else
                                {
                                    condition = DataType2.GreaterThan;
                                }
                            }
                            break;
                        default:
                        {
                            // Any other bracket content is parsed by the context. A locale it
                            // stores that equals either constant makes the section DateTime.
                            n = context.aexu(chars, n, chars.Length, builder, false);
                            short bracketLocale = context.aexu();
                            if (bracketLocale == SystemTimeLocale || bracketLocale == SystemLongDateLocale)
                                this.kind = TokenKind.DateTime;
                            continue;
                        }
                    }
                    int valueStart = n;
                    double value = 0d;
                    // Reads the number up to ']'. Example "[>=100]" gives GreaterOrEqual 100. If
                    // zvt throws, the value stays 0. If there is no ']', the rest of the format is
                    // consumed.
                    while (n < chars.Length)
                    {
                        if (chars[n] == ']')
                        {
                            try
                            {
                                value = MathUtil.zvt(new string(chars, valueStart, n - valueStart).Trim());
                            }
                            catch
                            {
                            }
                            n++;
                            break;
                        }
                        n++;
                    }
                    // Stored in the slot of the section being scanned, so a second condition in
                    // the same section replaces the first.
                    predicates[count] = new ValuePredicate(condition, value);
                    continue;
                }
                // Literal digits after the '/' of a fraction, as in "# ?/8", mark the denominator
                // as fixed.
                default:
                    if (!this.hasFractionDigits && this.kind == TokenKind.Fraction && ch >= '0' && ch <= '9')
                        this.hasFractionDigits = true;
                    break;
            }
            // Shared tail for cases that break out of the switch: copies the current character and
            // moves on.
            builder.Append(chars[n]);
            n++;
        }

        // Resolves the final section unless four were already stored. With no ';' at all, the
        // context receives the whole format string.
        if (count < formats.Length)
        {
            context.aexu(count == 0 ? format : new string(chars, sectionStart, n - sectionStart));
            result = this.ResolveSection(context, builder, addToCache);
            formats[count] = result;
            count++;
        }
        // A single section returns its formatter directly. ResolveSection has already cached it
        // under the context's key.
        if (count <= 1)
            return result;

        // Counts the sections that have no bracket condition and remembers the last of them.
        int missingCount = 0;
        int missingIndex = -1;
        for (int k = 0; k < count; k++)
        {
            if (predicates[k] == null)
            {
                missingIndex = k;
                missingCount++;
            }
        }
        result = null;
        // When every section has a condition, the arrays are trimmed to the section count and
        // there is no fallback.
        if (missingCount == 0)
        {
            if (count < formats.Length)
            {
                FormatItem[] trimmedFormats = new FormatItem[count];
                ValuePredicate[] trimmedPredicates = new ValuePredicate[count];
                Array.Copy(formats, 0, trimmedFormats, 0, count);
                Array.Copy(predicates, 0, trimmedPredicates, 0, count);
                formats = trimmedFormats;
                predicates = trimmedPredicates;
            }
        }
        else if (missingCount == 1)
        {
            result = formats[missingIndex];
            FormatItem[] otherFormats = new FormatItem[count - 1];
            ValuePredicate[] otherPredicates = new ValuePredicate[count - 1];
            if (missingIndex > 0)
            {
                Array.Copy(formats, 0, otherFormats, 0, missingIndex);
                Array.Copy(predicates, 0, otherPredicates, 0, missingIndex);
            }
            if (missingIndex < count - 1)
            {
                Array.Copy(formats, missingIndex + 1, otherFormats, missingIndex, count - missingIndex - 1);
                Array.Copy(predicates, missingIndex + 1, otherPredicates, missingIndex, count - missingIndex - 1);
            }
            formats = otherFormats;
            predicates = otherPredicates;
        }
        else
        {
            switch (count)
            {
                case 2:
                    formats = new FormatItem[] { formats[0], formats[1] };
                    predicates = new ValuePredicate[]
                    {
                        new ValuePredicate(DataType2.GreaterOrEqual, 0d),
                        new ValuePredicate(DataType2.LessThan, 0d)
                    };
                    break;
                case 3:
                    // When a third section is Text with more than one segment, it becomes the
                    // fallback and the first two use the two-section sign tests. Otherwise the
                    // three sections map to positive, negative and zero.
                    if (formats[2].__nf5ca38f748a1d6eaf726b8a4() == TokenKind.Text
                        && !((SegmentFormatter)formats[2]).HasSingleSegment())
                    {
                        result = formats[2];
                        formats = new FormatItem[] { formats[0], formats[1] };
                        predicates = new ValuePredicate[]
                        {
                            new ValuePredicate(DataType2.GreaterOrEqual, 0d),
                            new ValuePredicate(DataType2.LessThan, 0d)
                        };
                    }
                    else
                    {
                        if (formats.Length > 3)
                            formats = new FormatItem[] { formats[0], formats[1], formats[2] };
                        predicates = new ValuePredicate[]
                        {
                            new ValuePredicate(DataType2.GreaterThan, 0d),
                            new ValuePredicate(DataType2.LessThan, 0d),
                            new ValuePredicate(DataType2.Equal, 0d)
                        };
                    }
                    break;
                case 4:
                    result = formats[3];
                    predicates = new ValuePredicate[]
                    {
                        new ValuePredicate(DataType2.GreaterThan, 0d),
                        new ValuePredicate(DataType2.LessThan, 0d),
                        new ValuePredicate(DataType2.Equal, 0d)
                    };
                    formats = new FormatItem[] { formats[0], formats[1], formats[2] };
                    break;
            }
        }
        // The combined formatter gets its own context built from the whole format string. It is
        // cached under that string when requested.
        context = this.CreateContext();
        context.aexu(format);
        result = new ValueConverter(context, formats, predicates, result);
        if (addToCache)
            this.owner.oaz().Add(format, result);
        return result;
    }

    /// <summary>
    /// Looks up the section's formatter in the owner's cache under the key from context.aext(),
    /// which comes from the section text given earlier. It only builds one through CreateFormat on
    /// a miss, and stores it when addToCache is set. Because of this, a cached section skips
    /// CreateFormat and its use of the current flags.
    /// </summary>
    private FormatItem ResolveSection(FormatContext context, StringBuilder builder, bool addToCache)
    {
        FormatItem section = null;
        if (this.owner.oaz() != null)
        {
            object cached = this.owner.oaz()[context.aext()];
            if (cached != null)
                section = (FormatItem)cached;
        }
        if (section == null)
        {
            section = this.CreateFormat(builder.ToString(), context);
            if (addToCache)
                this.owner.oaz().Add(context.aext(), section);
        }
        return section;
    }

    /// <summary>
    /// Every section, and the final combined formatter, gets a fresh context tied to the owner, so
    /// no section details carry over.
    /// </summary>
    private FormatContext CreateContext()
    {
        FormatContext context = new FormatContext();
        context.aexu(this.owner);
        return context;
    }

    /// <summary>
    /// Chooses the formatter class from the scan results, checking in this order: the special
    /// locale constants, then the "General" keyword, then the kind. The flags must still hold the
    /// current section's values, so it has to run before Reset.
    /// </summary>
    private CharSequenceComparer CreateFormat(string format, FormatContext context)
    {
        short locale = context.aexu();
        if (locale == SystemTimeLocale || locale == SystemLongDateLocale)
            return new CultureDateFormat(context, format, false);
        // If text follows "General", it becomes the suffix through a recursive call with
        // hasGeneral cleared, and both parts are joined in a RangeExpression. A bare "General"
        // with no prefix and an empty colour returns the owner's default formatter.
        if (this.hasGeneral)
        {
            if (format.Length > 0)
            {
                this.hasGeneral = false;
                this.suffixFormat = this.CreateFormat(format, context);
                return new RangeExpression(context, this.prefixFormat, this.suffixFormat);
            }
            if (this.prefixFormat == null && object.Equals(Color.Empty, context.aexw()))
                return this.owner.oax();
            return new RangeExpression(context, this.prefixFormat, this.suffixFormat);
        }
        // A decimal point with no placeholders still makes the section a Number.
        if (this.decimalIndex > -1 && this.kind == TokenKind.General)
            this.kind = TokenKind.Number;
        switch (this.kind)
        {
            case TokenKind.Number:
                // A simple decimal needs a '0' or '#' on both sides of the point. "0.0" stays
                // simple, while "0." and ".0" become FormatParser sections. decimalIndex is a
                // builder position, and format is the builder text, so the two line up.
                if (this.simpleFormat && this.decimalIndex > -1)
                {
                    if (this.decimalIndex == 0 || this.decimalIndex == format.Length - 1)
                        this.simpleFormat = false;
                    else if (!IsDigitPlaceholder(format[this.decimalIndex - 1]) || !IsDigitPlaceholder(format[this.decimalIndex + 1]))
                        this.simpleFormat = false;
                }
                if (this.simpleFormat)
                    return new ScientificFormatter(context, format);
                return new FormatParser(context, format);
            case TokenKind.DateTime:
            {
                if (!this.simpleFormat)
                    return new DateFormatTokenizer(context, format);
                // When the call with 'h' and 'H' returns true, format is rebuilt from the
                // character array passed to it before the simple date formatter is created.
                char[] chars = format.ToCharArray();
                if (CharSequenceComparer.__n5feceb66ffc86f38d952786c(chars, 0, chars.Length, 'h', 'H'))
                    format = new string(chars);
                return new CultureDateFormat(context, format, true);
            }
            // Fixed or placeholder denominators go to NumberFormatSection. Other fractions follow
            // the simple or full number path.
            case TokenKind.Fraction:
                if (this.hasFractionDigits)
                    return new NumberFormatSection(context, format);
                if (this.simpleFormat)
                    return new ScientificFormatter(context, format);
                return new FormatParser(context, format);
            case TokenKind.Scientific:
                return new DoubleFormatter(context, format);
            // Used for Text sections and for General sections without a decimal point.
            default:
                return new SegmentFormatter(context, format);
        }
    }

    /// <summary>
    /// Only '0' and '#' count here. A '?' next to the point does not keep a decimal simple.
    /// </summary>
    private static bool IsDigitPlaceholder(char ch)
    {
        return ch == '0' || ch == '#';
    }
}
