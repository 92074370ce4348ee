/*
 * Parses a date/time format pattern into a sequence of blocks and renders a date through them.
 * Parse runs Preprocess first and then walks the result. Runs of date letters are kept as plain
 * strings, and text started by '*' or '_' becomes FormattedTextTokenizer segments. Recognized
 * tokens (fractional seconds, am/pm pairs, runs of 'a', five Ms, bracketed elapsed units) become
 * fragments. Parse then builds Blocks, collects segment positions and fixes a rounding amount.
 * Format adds that amount to the date, tries the base formatter, and otherwise concatenates every
 * block's output, passing literal segments through AppendSegment.
 */
using System;
using System.Collections;
using System.Text;

internal partial class MarkupRenderer : INumericCheck
{
    /// <summary>
    /// Bit set through SetFlag whenever an am/pm marker is parsed. It is read only after the whole
    /// pattern is scanned, so a marker anywhere in the pattern makes every plain date string use
    /// 'h' instead of 'H'.
    /// </summary>
    private const System.Int16 TwelveHourFlag = 128;

    internal MarkupRenderer(FormatContext formatFactory, String format)
        : base(formatFactory, format)
    {
    }

    /// <summary>
    /// Returns the offsets gathered from every text segment during Parse. Parse assigns this array
    /// only when at least one offset was reported.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal override System.Int32[] Positions()
    {
        return positions;
    }

    /// <summary>
    /// Rounds the date when asked, then lets the base formatter answer. Only when the base result
    /// is still Unformatted does it render the blocks one by one into a single formatted string.
    /// </summary>
    internal override ResultWriter Format(FormatSpec spec, System.DateTime dateTime, System.Double number, System.Boolean applyRounding)
    {
        // Rounding needs to be requested, a nonzero amount (three or more fractional digits set it
        // to 0), and at least one date part in the pattern.
        if (applyRounding && roundingMilliseconds != 0 && HasDateTime())
        {
            // roundingLimit is DateTime.MaxValue minus the rounding amount. A later date is not
            // shifted, because AddMilliseconds would pass MaxValue and throw.
            if (dateTime.CompareTo(roundingLimit) > 0)
            {
                ResultWriter formatResult = base.Format(spec, dateTime, number, applyRounding);
                if (formatResult.GetKind() == ValueKind2.Unformatted)
                {
                    // If the base formatter cannot handle such a date, the result falls back to
                    // the spec's source text.
                    formatResult.SetValue(spec.GetSource());
                }
                return formatResult;
            }
            // The amount is half the smallest displayed unit: 500 ms for whole seconds, 50 for
            // "s.0", 5 for "s.00". For example, 10:00:59.960 with "ss.0" becomes 10:01:00.010.
            dateTime = dateTime.AddMilliseconds(roundingMilliseconds);
        }

        // Rounding is already applied, so the base call and every block call below pass false to
        // avoid shifting the date twice.
        ResultWriter ret = base.Format(spec, dateTime, number, false);
        if (ret.GetKind() != ValueKind2.Unformatted)
        {
            return ret;
        }
        // Copies the literal segment offsets into the result before the text is built.
        if (positions != null)
        {
            ret.SetValue(positions);
        }

        // decimalString gathers the whole output. currentOffset is the running position that
        // AppendSegment returns after each literal segment and takes again for the next one.
        System.Text.StringBuilder decimalString = new System.Text.StringBuilder();
        System.Int32 currentOffset = 0;
        for (System.Int32 blockIdx = 0; blockIdx < Blocks.Length; blockIdx++)
        {
            if (Blocks[blockIdx].GetKind() == ValueKind2.Literal)
            {
                // Literal segments are formatted as a Double with value 0, so their output does
                // not depend on the date.
                currentOffset = AppendSegment(ret, ((FormattedTextTokenizer)Blocks[blockIdx]).Format(spec, System.TypeCode.Double, 0d), decimalString, currentOffset);
            }
            else
            {
                // Every other block renders the already rounded date on its own; its text is
                // appended in pattern order.
                ResultWriter part = ((INumericCheck)Blocks[blockIdx]).Format(spec, dateTime, number, false);
                decimalString.Append(part.GetText());
            }
        }
        ret.SetValue(ValueKind2.Formatted, decimalString.ToString());
        return ret;
    }

    /// <summary>
    /// Scans the preprocessed pattern once. pendingDate means the buffer holds date letters to be
    /// kept as a string part. pendingText means it holds '*'/'_' text to be turned into a
    /// tokenizer. Any recognized token flushes whichever is pending before being added.
    /// </summary>
    protected override void Parse(System.Char[] format, System.Int32 start, System.Int32 end)
    {
        marked = false;
        hasDateTime = false;
        // Starts at half a second; fractional-second tokens can only lower it, because Math.Min is
        // used below.
        roundingMilliseconds = 500;
        System.Boolean pendingDate = false;
        System.Boolean pendingText = false;
        System.Collections.ArrayList parts = new System.Collections.ArrayList(3);
        System.Collections.ArrayList segmentPositions = new System.Collections.ArrayList(3);
        System.Text.StringBuilder partialFormat = new System.Text.StringBuilder(end - start);
        // From here on the preprocessed text replaces the input, and indexes restart at 0.
        Preprocess(format, start, end, partialFormat);
        format = partialFormat.ToString().ToCharArray();
        partialFormat.Length = 0;
        start = 0;
        end = format.Length;

        while (start < end)
        {
            System.Char c = format[start];
            switch (c)
            {
                // '*' and '_' take the next character, if any, with them, as in "_)" or "*-", so
                // that character is never read as a pattern letter.
                case '*':
                case '_':
                    // Pending date letters are closed off as a string part so they do not merge
                    // into the text segment.
                    if (pendingDate)
                    {
                        parts.Add(partialFormat.ToString());
                        partialFormat.Length = 0;
                        pendingDate = false;
                    }
                    pendingText = true;
                    partialFormat.Append(format[start]);
                    start++;
                    if (start < end)
                    {
                        partialFormat.Append(format[start]);
                        start++;
                    }
                    break;

                case '.':
                    // A '.' counts as a fractional-second separator only when it directly follows
                    // 's'; its zeros give the digit count, as in "ss.00" giving 2.
                    if (start > 0 && format[start - 1] == 's')
                    {
                        start++;
                        System.Int32 digitsStart = start;
                        while (start < end && format[start] == '0')
                        {
                            start++;
                        }
                        // With no zeros after it, the '.' is already consumed and is kept as plain
                        // text.
                        if (start <= digitsStart)
                        {
                            partialFormat.Append('.');
                            break;
                        }
                        AddFragment(parts, segmentPositions, partialFormat, pendingDate, pendingText, new CountFragment(Formats, null, null, start - digitsStart));
                        pendingDate = false;
                        pendingText = false;
                        // Finer digits keep the smallest amount: one digit gives 50, two give 5,
                        // three or more turn rounding off.
                        switch (start - digitsStart)
                        {
                            case 1:
                                roundingMilliseconds = System.Math.Min(50, roundingMilliseconds);
                                break;
                            case 2:
                                roundingMilliseconds = System.Math.Min(5, roundingMilliseconds);
                                break;
                            default:
                                roundingMilliseconds = 0;
                                break;
                        }
                    }
                    else
                    {
                        partialFormat.Append('.');
                        start++;
                    }
                    break;

                case 'A':
                case 'a':
                    // Each branch needs at least three characters from the 'a' onward; shorter
                    // input is copied as literal text.
                    if (start + 2 < format.Length)
                    {
                        System.Char next = format[start + 1];
                        if (next == '/')
                        {
                            if (format[start + 2] == 'p' || format[start + 2] == 'P')
                            {
                                // "A/P" (either case) becomes a pair fragment that keeps the
                                // letters as written.
                                AddFragment(parts, segmentPositions, partialFormat, pendingDate, pendingText, new PairFragment(Formats, null, null, new System.String(format, start, 1), new System.String(format, start + 2, 1)));
                                pendingDate = false;
                                pendingText = false;
                                start += 3;
                                SetFlag(TwelveHourFlag, true);
                                break;
                            }
                        }
                        else if (next == 'M' || next == 'm')
                        {
                            // "AM/PM" in any letter case gives a pair fragment of the two-letter
                            // halves and consumes five characters.
                            if (format[start + 2] == '/' && start + 4 < format.Length
                                && (format[start + 3] == 'p' || format[start + 3] == 'P')
                                && (format[start + 4] == 'm' || format[start + 4] == 'M'))
                            {
                                AddFragment(parts, segmentPositions, partialFormat, pendingDate, pendingText, new PairFragment(Formats, null, null, new System.String(format, start, 2), new System.String(format, start + 3, 2)));
                                pendingDate = false;
                                pendingText = false;
                                SetFlag(TwelveHourFlag, true);
                                start += 5;
                                break;
                            }
                        }
                        else if (next == 'a' || next == 'A')
                        {
                            // Counts the run of 'a'/'A'. Three letters give a TextExporter built
                            // with false, four or more with true, and two fall through to the
                            // literal copy.
                            System.Int32 position = start + 2;
                            while (position < format.Length && (format[position] == 'A' || format[position] == 'a'))
                            {
                                position++;
                            }
                            if (position - start > 2)
                            {
                                AddFragment(parts, segmentPositions, partialFormat, pendingDate, pendingText, new TextExporter(Formats, null, null, position - start > 3));
                                pendingDate = false;
                                pendingText = false;
                                start = position;
                                break;
                            }
                        }
                    }
                    // Reached by every 'a'/'A' that did not form one of the tokens above.
                    start = CopyLiteral(format, start, format.Length, partialFormat);
                    break;

                case 'G':
                case 'H':
                case 'd':
                case 'g':
                case 'h':
                case 'm':
                case 's':
                case 'y':
                    // Date letters end any pending text segment and start or extend a date string.
                    // Literal text copied later joins that same string until a token flushes it.
                    if (pendingText)
                    {
                        AddTextSegment(parts, segmentPositions, partialFormat);
                        pendingText = false;
                    }
                    pendingDate = true;
                    partialFormat.Append(format[start]);
                    start++;
                    break;

                case 'M':
                    System.Int32 monthStart = start;
                    start++;
                    while (start < end && format[start] == 'M')
                    {
                        start++;
                    }
                    // Exactly five Ms become an EmptyFragment. Any other run length is kept as
                    // month letters in the date string.
                    if (start - monthStart == 5)
                    {
                        AddFragment(parts, segmentPositions, partialFormat, pendingDate, pendingText, new EmptyFragment(Formats, null, null));
                        pendingDate = false;
                        pendingText = false;
                        break;
                    }
                    if (pendingText)
                    {
                        AddTextSegment(parts, segmentPositions, partialFormat);
                        pendingText = false;
                    }
                    pendingDate = true;
                    for (; monthStart < start; monthStart++)
                    {
                        partialFormat.Append('M');
                    }
                    break;

                case '[':
                    // Maps the letter after '[' to an elapsed unit: hours 0, minutes 1, seconds 2;
                    // anything else is left to CopyNumberPart.
                    System.Int32 unit = -1;
                    if (start + 1 < end)
                    {
                        switch (format[start + 1])
                        {
                            case 'H':
                            case 'h':
                                unit = 0;
                                break;
                            case 'M':
                            case 'm':
                                unit = 1;
                                break;
                            case 'S':
                            case 's':
                                unit = 2;
                                break;
                        }
                    }
                    if (unit <= -1)
                    {
                        start = Formats.CopyNumberPart(format, start, end, partialFormat, false);
                        break;
                    }
                    // Setting marked is what IsMarked reports.
                    marked = true;
                    start += 2;
                    System.Int32 unitStart = start;
                    while (start < end && format[start] != ']')
                    {
                        start++;
                    }
                    start++;
                    // The length equals the letter count when the bracket is closed. For "[hh]",
                    // unitStart points at the second 'h', start ends after ']', giving 4 - 2 = 2.
                    AddFragment(parts, segmentPositions, partialFormat, pendingDate, pendingText, new TimeUnitFormatter(Formats, null, null, unit, start - unitStart));
                    pendingDate = false;
                    pendingText = false;
                    break;

                // Takes a five-character marker of the form X/Y built from Markers.ChineseAm and
                // Markers.ChinesePm. It becomes a pair fragment like "AM/PM", and any other use of
                // this character is plain text.
                case '\u4E0A':
                    if (start + 4 < format.Length
                        && format[start + 1] == Markers.ChineseAm[1]
                        && format[start + 2] == '/'
                        && format[start + 3] == Markers.ChinesePm[0]
                        && format[start + 4] == Markers.ChinesePm[1])
                    {
                        AddFragment(parts, segmentPositions, partialFormat, pendingDate, pendingText, new PairFragment(Formats, null, null, new System.String(format, start, 2), new System.String(format, start + 3, 2)));
                        pendingDate = false;
                        pendingText = false;
                        SetFlag(TwelveHourFlag, true);
                        start += 5;
                    }
                    else
                    {
                        partialFormat.Append(format[start]);
                        start++;
                    }
                    break;

                default:
                    start = CopyLiteral(format, start, end, partialFormat);
                    break;
            }
        }

        // Flushes what is left in the buffer the same way a token would.
        if (pendingDate)
        {
            parts.Add(partialFormat.ToString());
        }
        else if (pendingText)
        {
            AddTextSegment(parts, segmentPositions, partialFormat);
        }
        else if (partialFormat.Length > 0)
        {
            // Leftover plain text becomes the only part when nothing else was found; otherwise it
            // is unquoted onto the last fragment.
            if (parts.Count <= 0)
            {
                parts.Add(partialFormat.ToString());
            }
            else
            {
                ((Fragment)parts[parts.Count - 1]).SetText(Unquote(partialFormat));
            }
        }

        if (parts.Count > 0)
        {
            Blocks = new Block[parts.Count];
            for (System.Int32 index = 0; index < Blocks.Length; index++)
            {
                System.String text = parts[index] as System.String;
                if (text != null)
                {
                    System.Char[] chars = text.ToCharArray();
                    // The hour letters of each string are made to agree with the flag: 'h' when
                    // any am/pm marker was parsed, 'H' otherwise.
                    System.Boolean changed = HasFlag(TwelveHourFlag)
                        ? FormatValueWriter.ReplaceChar(chars, 0, chars.Length, 'H', 'h')
                        : FormatValueWriter.ReplaceChar(chars, 0, chars.Length, 'h', 'H');
                    if (changed)
                    {
                        text = new System.String(chars);
                    }
                    Blocks[index] = new ReferenceBlock(Formats, text, false);
                    // Any date string means the pattern shows date parts.
                    hasDateTime = true;
                }
                else
                {
                    Blocks[index] = (Block)parts[index];
                    // Fragments of kind Formatted are asked themselves, until one reports date
                    // parts.
                    if (!hasDateTime && Blocks[index].GetKind() == ValueKind2.Formatted)
                    {
                        hasDateTime = ((INumericCheck)Blocks[index]).HasDateTime();
                    }
                }
            }
        }

        // Copies the boxed offsets into the array that Positions returns.
        if (segmentPositions.Count > 0)
        {
            positions = new System.Int32[segmentPositions.Count];
            for (System.Int32 index = 0; index < positions.Length; index++)
            {
                positions[index] = (System.Int32)segmentPositions[index];
            }
        }

        // Computed only when rounding is on, since Format does not read the limit otherwise.
        if (roundingMilliseconds > 0)
        {
            roundingLimit = System.DateTime.MaxValue.AddMilliseconds(-roundingMilliseconds);
        }
    }

    /// <summary>
    /// Closes the current buffer before adding a fragment. Date letters become a string part and
    /// '*'/'_' text becomes a tokenizer. Plain literal text with neither pending is unquoted and
    /// handed to the fragment through SetText.
    /// </summary>
    private void AddFragment(System.Collections.ArrayList parts, System.Collections.ArrayList segmentPositions, System.Text.StringBuilder partialFormat, System.Boolean pendingDate, System.Boolean pendingText, Fragment fragment)
    {
        if (pendingDate)
        {
            parts.Add(partialFormat.ToString());
            partialFormat.Length = 0;
        }
        else if (pendingText)
        {
            AddTextSegment(parts, segmentPositions, partialFormat);
        }
        else if (partialFormat.Length > 0)
        {
            fragment.SetText(Unquote(partialFormat));
        }
        parts.Add(fragment);
    }

    /// <summary>
    /// Turns the buffer into a tokenizer part and clears it. The tokenizer's segment positions are
    /// appended in order, so the list holds the positions of every text segment in the pattern.
    /// </summary>
    private void AddTextSegment(System.Collections.ArrayList parts, System.Collections.ArrayList segmentPositions, System.Text.StringBuilder partialFormat)
    {
        FormattedTextTokenizer tokenizer = new FormattedTextTokenizer(Formats, partialFormat.ToString());
        partialFormat.Length = 0;
        parts.Add(tokenizer);
        var intArray = tokenizer.SegmentPositions();
        foreach (var i in intArray)
        {
            segmentPositions.Add(i);
        }
    }

    /// <summary>
    /// Removes quoting and returns the text, leaving the builder empty. Text between double quotes
    /// is kept verbatim, and an unclosed quote keeps the rest. A backslash is dropped and the next
    /// character is kept. For example, "ab"\"c becomes ab"c.
    /// </summary>
    private System.String Unquote(System.Text.StringBuilder text)
    {
        var j = 0;
        while (j < text.Length)
        {
            char cj = text[j];
            if (cj == '"')
            {
                text.Remove(j, 1);
                while (j < text.Length && text[j] != '"')
                {
                    j++;
                }
                if (j < text.Length)
                {
                    text.Remove(j, 1);
                }
            }
            else if (cj == '\\')
            {
                text.Remove(j, 1);
                j++;
            }
            else
            {
                j++;
            }
        }
        System.String str = text.ToString();
        text.Length = 0;
        return str;
    }

    /// <summary>
    /// True once Parse has read a bracketed elapsed unit such as "[h]".
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override System.Boolean IsMarked()
    {
        return marked;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override System.Boolean HasDateTime()
    {
        return hasDateTime;
    }

    /// <summary>
    /// A whole pattern always reports itself as Formatted.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override ValueKind2 ResolveKind()
    {
        return ValueKind2.Formatted;
    }

    /// <summary>
    /// Binds each block in Blocks to the same data source, in block order.
    /// </summary>
    public override void Attach(FormatDataSource source)
    {
        var xs = Blocks;
        foreach (var x in xs)
        {
            x.Bind(source);
        }
    }
}
