/*
 * Reworks the characters written by the inner formatter `onf` to match a parsed number pattern.
 * ParsePattern runs the abstract WritePattern into a NumberBuffer and keeps the per-segment tables
 * it yields. ApplyPattern uses those tables to pad missing digit placeholders with '0' or ' ' and
 * to splice each item's output into the text, recording item positions in the result. FormatValue
 * can run only after ParsePattern, because `onf`, the tables and the boundary arrays are created
 * there. ApplyPattern rewrites the shared segmentStarts and segmentSkips on every call, so calls
 * on one instance have to run one after another.
 */
using System;
using System.Text;

internal abstract class NumberPatternFormatter:sprឹ
{
    /// <summary>
    /// Set from the palette by LoadSymbols; ParseSegment writes it in place of a literal '.', and
    /// ZeroDigit returns it.
    /// </summary>
    private char decimalSeparator;
    /// <summary>
    /// Set from the palette; ApplyPattern puts it between padding digits and stops its digit count
    /// when it meets one in the text.
    /// </summary>
    private char groupSeparator;
    /// <summary>
    /// Per segment, the number of text characters that come before each item. ParsePattern turns
    /// NumberBuffer's running totals into these gaps, e.g. {2,5,9} becomes {2,3,4}, or {9,5,2}
    /// becomes {4,3,2} for a reversed segment.
    /// </summary>
    private int[][] literalLengths;
    /// <summary>
    /// Per segment, true when padding goes in front of the segment text and items are placed from
    /// the segment's end backwards.
    /// </summary>
    private bool[] reversed;
    /// <summary>
    /// Per segment, the characters the items add; added to the segment length it gives that
    /// segment's output width.
    /// </summary>
    private int[] segmentExtra;
    /// <summary>
    /// When present, the first position index for each segment's items in the result; reversed
    /// segments count down from the value minus one.
    /// </summary>
    private int[] startIndexes;
    /// <summary>
    /// Passed to the result when present, and its presence alone is enough to force the
    /// item-splicing pass.
    /// </summary>
    private int[] widths;
    /// <summary>
    /// Per segment, the digit placeholder positions, or null when the segment has none; a negative
    /// entry p stands for position -p-1 and pads with a space instead of '0'.
    /// </summary>
    private int[][] digitGroups;
    /// <summary>
    /// Total characters the items add; the splice buffer is the text length plus this.
    /// </summary>
    private int extraLength;
    /// <summary>
    /// Sum of all digit group lengths; zero skips the padding pass, and it also sizes that pass's
    /// buffer.
    /// </summary>
    private int digitCount;
    /// <summary>
    /// Segment boundaries in the current text, one more entry than there are segments so segment i
    /// spans [i], [i+1]; Substitute fills the inner entries.
    /// </summary>
    private int[] segmentStarts;
    /// <summary>
    /// Characters to skip at the front of each segment, such as a leading '-' in the first one.
    /// </summary>
    private int[] segmentSkips;

    internal NumberPatternFormatter(ColorValueParser source, string pattern):base(source, pattern)
    {
    }

    protected sprᤪ Suffix
    {
        get
        {
            return this.onf;
        }
    }
    /// <summary>
    /// Returns the decimal separator field loaded by LoadSymbols.
    /// </summary>
    protected char ZeroDigit
    {
        get
        {
            return this.decimalSeparator;
        }
    }

    internal override int[] Widths()
    {
        return this.widths;
    }

    internal override void FormatValue(ValueDescriptor value, double number, FormatPart result)
    {
        // `onf` writes the value into `result` first; its characters are then read back and
        // reshaped by ApplyPattern, which stores the final text with ValueTag.ᜂ.
        this.onf.ᜀ(value, number, result);
        this.ApplyPattern(result.ᜈ(), value, result);
    }
    protected abstract char[] Substitute(char[] text, int[] starts, int[] skips);

    protected abstract void WritePattern(char[] chars, int start, int end, NumberBuffer buffer);

    internal void ApplyPattern(char[] text, ValueDescriptor value, FormatPart result)
    {
        char[] buffer;
        int written;
        int read;
        int start;
        int end;
        int count;

        // Only the outer boundaries are set here; with no segments the array has a single entry,
        // so the end values written next win.
        this.segmentStarts[0] = 0;
        if (text.Length > 0 && text[0] == '-')
        {
            this.segmentSkips[0] = 1;
        }
        else
        {
            this.segmentSkips[0] = 0;
        }
        this.segmentStarts[this.segmentStarts.Length - 1] = text.Length;
        this.segmentSkips[this.segmentStarts.Length - 1] = 0;
        // Substitute may return a different array, so every later step uses the returned text with
        // the boundaries it fills in.
        text = this.Substitute(text, this.segmentStarts, this.segmentSkips);
        buffer = null;
        written = 0;
        read = 0;
        if (this.digitCount > 0)
        {
            int[] starts = null;
            for (int segment = 0; segment < this.digitGroups.Length; segment++)
            {
                int[] group = this.digitGroups[segment];
                if (group == null)
                {
                    continue;
                }
                // start skips any sign, so count is the number of characters this segment actually
                // holds.
                start = this.segmentStarts[segment] + this.segmentSkips[segment];
                end = this.segmentStarts[segment + 1];
                count = end - start;
                if (this.reversed[segment])
                {
                    // Scans from the highest placeholder down to the first one whose position is
                    // past the segment text; only that group member and those before it are
                    // written as padding.
                    for (int last = group.Length - 1; last > -1; last--)
                    {
                        int position = group[last];
                        if (position < 0)
                        {
                            position = -position - 1;
                        }
                        // A placeholder the text already covers needs no padding.
                        if (position < count)
                        {
                            continue;
                        }
                        if (buffer == null)
                        {
                            // The first padded segment creates the buffer and a copy of the
                            // boundaries to shift; the extra room covers every digit plus the
                            // separators, e.g. 7 digits give 7+1+2 = 10 spare characters.
                            buffer = new char[text.Length + (PrecisionProvider.ᜅ() ? this.digitCount + 1 + (this.digitCount - 1) / 3 : this.digitCount)];
                            Array.Copy(text, 0, buffer, 0, start);
                            written = start;
                            starts = new int[this.segmentStarts.Length];
                            Array.Copy(this.segmentStarts, 0, starts, 0, this.segmentStarts.Length);
                        }
                        else
                        {
                            // Copies the text lying between the previous padded segment and this
                            // one.
                            Array.Copy(text, read, buffer, written, start - read);
                            written += start - read;
                        }
                        read = start;
                        int separators = 0;
                        int run = 0;
                        // Counts digits at the front of the segment until a group separator. Three
                        // digits with no separator reserve one separator for the join and restart
                        // the count. Example: last 2 and one digit "5" give (2+1)/3 = 1 separator,
                        // written after k=0, so "5" becomes "0,005".
                        if (PrecisionProvider.ᜅ())
                        {
                            int index = read + run;
                            while (index < end)
                            {
                                if (text[index] == this.groupSeparator)
                                {
                                    break;
                                }
                                if (text[index] >= '0' && text[index] <= '9')
                                {
                                    run++;
                                    if (run > 2)
                                    {
                                        separators = 1;
                                        run = 0;
                                        break;
                                    }
                                }
                                index++;
                            }
                            separators += (last + run) / 3;
                        }
                        // Every later segment moves right by the padding plus its separators; the
                        // shifted copy replaces segmentStarts once all segments are done.
                        for (int k = segment + 1; k < this.segmentStarts.Length; k++)
                        {
                            starts[k] += last + 1 + separators;
                        }
                        for (int k = 0; k <= last; k++)
                        {
                            // A space-padded placeholder also gets a space in place of its
                            // separator, which keeps the width.
                            buffer[written] = group[k] < 0 ? ' ' : '0';
                            written++;
                            if (PrecisionProvider.ᜅ() && separators > 0 && (last - k + run) % 3 == 0)
                            {
                                buffer[written] = group[k] < 0 ? ' ' : this.groupSeparator;
                                written++;
                                separators--;
                            }
                        }
                        Array.Copy(text, read, buffer, written, count);
                        read = end;
                        written += count;
                        // One padding run per segment.
                        break;
                    }
                }
                else
                {
                    // Forward case: padding follows the text, starting at the first placeholder
                    // the text does not reach. Example: group {0,1,-3} with text "5" stops at
                    // first 1 and appends "0 ", giving "50 ".
                    for (int first = 0; first < group.Length; first++)
                    {
                        int position = group[first];
                        if (position < 0)
                        {
                            position = -position - 1;
                        }
                        if (position < count)
                        {
                            continue;
                        }
                        if (buffer == null)
                        {
                            buffer = new char[text.Length + this.digitCount];
                            Array.Copy(text, 0, buffer, 0, end);
                            written = end;
                            starts = new int[this.segmentStarts.Length];
                            Array.Copy(this.segmentStarts, 0, starts, 0, this.segmentStarts.Length);
                        }
                        else
                        {
                            Array.Copy(text, read, buffer, written, end - read);
                            written += end - read;
                        }
                        read = end;
                        int added = group.Length - first;
                        for (int k = segment + 1; k < this.segmentStarts.Length; k++)
                        {
                            starts[k] += added;
                        }
                        for (int k = first; k < group.Length; k++)
                        {
                            buffer[written] = group[k] < 0 ? ' ' : '0';
                            written++;
                        }
                        break;
                    }
                }
            }
            // Adds the text left after the last padded segment and trims the buffer to what was
            // written.
            if (buffer != null)
            {
                Array.Copy(text, read, buffer, written, text.Length - read);
                written += text.Length - read;
                text = new char[written];
                Array.Copy(buffer, 0, text, 0, written);
                this.segmentStarts = starts;
            }
        }
        // Second pass: goes through the segments of `ᜃ` and puts each item's characters between
        // runs of segment text, as set by literalLengths.
        if (this.extraLength > 0 || this.widths != null)
        {
            buffer = new char[text.Length + this.extraLength];
            if (this.widths != null)
            {
                result.ᜀ(this.widths);
            }
            int index = 0;
            written = 0;
            read = 0;
            for (int part = 0; part < this.ᜃ.Length; part++)
            {
                if (this.ᜃ[part] == null)
                {
                    continue;
                }
                // segmentStarts may now be the shifted copy from the padding pass, so boundaries
                // match the padded text.
                start = this.segmentStarts[part] + this.segmentSkips[part];
                end = this.segmentStarts[part + 1];
                count = start - read;
                if (count > 0)
                {
                    Array.Copy(text, read, buffer, written, count);
                    read = start;
                    written += count;
                }
                // Reversed segments reserve the whole output width, then fill it from right to
                // left: each text run is followed by the item before it, and index counts down.
                if (this.reversed[part])
                {
                    if (this.startIndexes != null)
                    {
                        index = this.startIndexes[part] - 1;
                    }
                    // written jumps to the segment's output end, and read to the text end; both
                    // then move back as pieces are copied.
                    written += this.segmentExtra[part] + end - start;
                    read = end;
                    for (int k = this.ᜃ[part].Length - 1; k > -1; k--)
                    {
                        // The last run is capped at what text remains, so short text leaves runs
                        // empty instead of reading past start.
                        count = Math.Min(read - start, this.literalLengths[part][k]);
                        if (count > 0)
                        {
                            written -= count;
                            read -= count;
                            Array.Copy(text, read, buffer, written, count);
                        }
                        FormatPart item = ((ValueWriterBase)this.ᜃ[part][k]).Write(value, TypeCode.Double, 0d);
                        char[] chars = item.ᜈ();
                        if (chars != null)
                        {
                            written -= chars.Length;
                            Array.Copy(chars, 0, buffer, written, chars.Length);
                        }
                        count = item.ᜃ();
                        for (int m = count - 1; m > -1; m--)
                        {
                            // Item positions are offsets within the item's characters, made
                            // absolute by adding where those characters landed.
                            result.ᜀ(index, written + item.ᜂ(m));
                            index--;
                        }
                    }
                    // Text beyond what the runs used goes at the segment's left edge.
                    count = read - start;
                    if (count > 0)
                    {
                        written -= count;
                        read -= count;
                        Array.Copy(text, read, buffer, written, count);
                    }
                    // Resets both cursors past the segment, since the right-to-left fill left them
                    // at its start.
                    written += this.segmentExtra[part] + end - start;
                    read = end;
                    if (this.startIndexes != null)
                    {
                        index = this.startIndexes[part];
                    }
                }
                else
                {
                    for (int k = 0; k < this.ᜃ[part].Length; k++)
                    {
                        // Forward case: copies up to this item's run of text, capped at the
                        // segment end, then places the item after it.
                        count = Math.Min(end - read, this.literalLengths[part][k]);
                        if (count > 0)
                        {
                            Array.Copy(text, read, buffer, written, count);
                            written += count;
                            read += count;
                        }
                        FormatPart item = ((ValueWriterBase)this.ᜃ[part][k]).Write(value, TypeCode.Double, 0d);
                        count = item.ᜃ();
                        for (int m = 0; m < count; m++)
                        {
                            result.ᜀ(index, written + item.ᜂ(m));
                            index++;
                        }
                        char[] chars = item.ᜈ();
                        if (chars != null)
                        {
                            Array.Copy(chars, 0, buffer, written, chars.Length);
                            written += chars.Length;
                        }
                    }
                }
            }
            // Whatever text follows the last segment is copied unchanged.
            Array.Copy(text, read, buffer, written, text.Length - read);
            text = buffer;
        }
        result.ᜀ(ValueTag.ᜂ, text);
    }

    protected override void ParsePattern(char[] chars, int start, int end)
    {
        // The symbols must be loaded before WritePattern, since ParseSegment writes
        // decimalSeparator straight into the literal text.
        this.LoadSymbols(this.Source.Palette);
        StringBuilder stringBuilders = new StringBuilder(end - start);
        // The first builder takes the pattern as rewritten by ᜂ, whose characters replace chars;
        // it is then emptied so NumberBuffer can reuse it.
        this.ᜂ(chars, start, end, stringBuilders);
        chars = stringBuilders.ToString().ToCharArray();
        stringBuilders.Length = 0;
        start = 0;
        end = chars.Length;
        StringBuilder stringBuilders1 = new StringBuilder(end - start);
        NumberBuffer numberBuffer = new NumberBuffer(this.Source, stringBuilders, stringBuilders1);
        this.WritePattern(chars, start, end, numberBuffer);
        // A null result means no segments; the tables stay unset and segmentStarts gets a single
        // entry.
        this.ᜃ = numberBuffer.ᜀ();
        if (this.ᜃ != null)
        {
            this.literalLengths = numberBuffer.ᜁ();
            this.segmentExtra = numberBuffer.ᜂ();
            this.extraLength = numberBuffer.ᜊ();
            this.reversed = numberBuffer.ᜅ();
            this.widths = numberBuffer.ᜆ();
            this.startIndexes = numberBuffer.ᜈ();
            this.digitGroups = numberBuffer.ᜇ();
            // Turns running totals into gaps; forward segments subtract from the back so each
            // entry still uses the original running total before it.
            for (int i = 0; i < this.literalLengths.Length; i++)
            {
                int[] lengths = this.literalLengths[i];
                if (lengths == null)
                {
                    continue;
                }
                if (this.reversed[i])
                {
                    for (int j = 1; j < lengths.Length; j++)
                    {
                        lengths[j - 1] -= lengths[j];
                    }
                }
                else
                {
                    for (int j = lengths.Length - 1; j > 0; j--)
                    {
                        lengths[j] -= lengths[j - 1];
                    }
                }
            }
            if (this.digitGroups != null)
            {
                this.digitCount = 0;
                for (int i = 0; i < this.digitGroups.Length; i++)
                {
                    if (this.digitGroups[i] != null)
                    {
                        this.digitCount += this.digitGroups[i].Length;
                    }
                }
            }
        }
        this.segmentStarts = new int[(this.ᜃ == null ? 0 : this.ᜃ.Length) + 1];
        this.segmentSkips = new int[this.segmentStarts.Length];
        // `onf` is built from the text the second builder collected during WritePattern.
        this.onf = new sprᤪ(this.Source, stringBuilders1.ToString());
    }

    /// <summary>
    /// Reads one pattern element at index and returns the index just after what it consumed.
    /// </summary>
    protected int ParseSegment(char[] chars, int index, int end, NumberBuffer buffer)
    {
        char current = chars[index];
        // Among the characters above '0', only '?' and '[' are special; the rest, like any
        // unlisted character at or below '0', go to ReadToken.
        if (current > '0')
        {
            // '?' and '0' both add a '#' placeholder, but pass false and true to ᜀ, which is the
            // only thing that tells them apart.
            if (current == '?')
            {
                buffer.ᜀ(false);
                buffer.ᜉ();
                buffer.ᜃ().Append('#');
                return index + 1;
            }
            if (current == '[')
            {
                return this.Source.ParseColorAt(chars, index, end, buffer.ᜄ(), false);
            }
            return this.ReadToken(chars, index, end, buffer.ᜄ());
        }
        switch (current)
        {
            case '#':
            {
                buffer.ᜉ();
                buffer.ᜃ().Append(chars[index]);
                return index + 1;
            }
            case ',':
            {
                // When PrecisionProvider.ᜂ() is not negative, ',' and '.' become literal text; '.'
                // is written as the palette's decimal separator.
                if (PrecisionProvider.ᜂ() >= 0)
                {
                    buffer.ᜄ().Append(',');
                }
                else
                {
                    buffer.ᜃ().Append(',');
                }
                return index + 1;
            }
            case '.':
            {
                if (PrecisionProvider.ᜂ() >= 0)
                {
                    buffer.ᜄ().Append(this.decimalSeparator);
                }
                else
                {
                    // Otherwise the position of '.' among the placeholders is recorded before it
                    // is appended, i.e. the count of characters in front of it.
                    buffer.ᜀ(true, buffer.ᜃ().Length);
                    PrecisionProvider.ᜃ(buffer.ᜃ().Length);
                    buffer.ᜃ().Append('.');
                }
                return index + 1;
            }
            case '0':
            {
                buffer.ᜀ(true);
                buffer.ᜉ();
                buffer.ᜃ().Append('#');
                return index + 1;
            }
        }
        return this.ReadToken(chars, index, end, buffer.ᜄ());
    }

    protected void LoadSymbols(ColorPalette2 palette)
    {
        this.decimalSeparator = palette.ᜊ().ᜈ();
        this.groupSeparator = palette.ᜊ().ᜂ();
    }

    /// <summary>
    /// Reloads the separators and passes the palette to `onf` and to every item of every segment;
    /// the texts already built by ParsePattern stay as they are.
    /// </summary>
    public override void Configure(ColorPalette2 palette)
    {
        this.LoadSymbols(palette);
        this.onf.ᜎ(palette);
        for (int i = 0; this.ᜃ != null && i < this.ᜃ.Length; i++)
        {
            if (this.ᜃ[i] != null)
            {
                IndexListSegment[] segments = this.ᜃ[i];
                for (int j = 0; j < segments.Length; j++)
                {
                    segments[j].Read(palette);
                }
            }
        }
    }
}
