/*
 * Parses a date/time format section into an ordered array of segments, then formats a DateTime by
 * joining the text each segment writes. Parse rewrites the format through ewp and scans the copy
 * one character at a time. Runs of date pattern letters are kept as strings, and literal runs
 * become FormatPatternParser sections. Fraction digits, AM/PM pairs, runs of A, five M and
 * bracketed elapsed units become token objects. Parse also records the time and elapsed flags, the
 * literal section lengths and a rounding step, which Format uses to shift the date before the
 * segments write. Format and Accept read segments, so Parse must have filled them first.
 */
using System;
using System.Text;
using System.Collections;

internal class TimedTextParser : IZeroTestable
{
    /// <summary>
    /// Bit passed to the inherited flag methods; it is set whenever an AM/PM designator is parsed
    /// and tested when pattern strings are built.
    /// </summary>
    private const short AmPmFlag = 128;

    /// <summary>
    /// Parsed pieces in format order; Format writes them in this order and Accept visits them.
    /// </summary>
    private SegmentItem[] segments;
    private bool hasElapsedPart;
    private bool hasTimePart;
    /// <summary>
    /// Segment lengths of every literal section, in order; stays null when the format has none.
    /// </summary>
    private int[] codes;
    /// <summary>
    /// Milliseconds added to the date before formatting: 500 for whole seconds, 50 for one fraction
    /// digit, 5 for two, 0 for three or more.
    /// </summary>
    private int roundingMilliseconds;
    /// <summary>
    /// Latest date that can take roundingMilliseconds without passing DateTime.MaxValue; only set
    /// when the step is positive.
    /// </summary>
    private DateTime maxRoundableDate;

    internal TimedTextParser(FormatContext e, string format)
        : base(e, format)
    {
    }

    internal override int[] GetCodes()
    {
        // Null when Parse produced no literal sections.
        return codes;
    }

    internal override FormatWriter Format(FormatSource source, DateTime date, double value, bool round)
    {
        // Rounding needs a request, a nonzero step and a time part, so date-only sections are
        // never shifted.
        if (round && roundingMilliseconds != 0 && HasTimePart())
        {
            // Adding the step past maxRoundableDate would overflow DateTime, so such dates go
            // straight to the base formatter, with the source's codes given to date results.
            if (date.CompareTo(maxRoundableDate) > 0)
            {
                FormatWriter unrounded = base.Format(source, date, value, round);
                if (unrounded.adjg() == ValueKind3.DateValue)
                {
                    unrounded.adje(source.alzl());
                }
                return unrounded;
            }
            // Adding half a displayed unit lets later truncation round to nearest: with 500,
            // 10:15:59.600 becomes 10:16:00.100 and shows 10:16:00.
            date = date.AddMilliseconds((double)roundingMilliseconds);
        }

        // The base call gets false because any shift has already been applied to date.
        FormatWriter result = base.Format(source, date, value, false);
        // Only date values go on to segment formatting; any other result is returned as the base
        // built it.
        if (result.adjg() != ValueKind3.DateValue)
        {
            return result;
        }
        if (codes != null)
        {
            result.adje(codes);
        }

        var text = new StringBuilder();
        // Offset threaded through each literal section's call, which returns the next offset.
        int position = 0;
        for (int i = 0; i < segments.Length; ++i)
        {
            ValueKind3 kind = segments[i].__nb17ef6d19c7a5b1ee83b907c();
            // Number-kind segments are cast to FormatPatternParser, as built by the three-argument
            // AddToList, and formatted against a zero double rather than the date.
            if (kind == ValueKind3.Number)
            {
                position = __n5feceb66ffc86f38d952786c(result,
                    ((FormatPatternParser)segments[i]).__n5feceb66ffc86f38d952786c(source, TypeCode.Double, (object)0d),
                    text, position);
            }
            else
            {
                // Every other segment formats the same date with rounding off, and its text is
                // appended.
                FormatWriter part = ((IZeroTestable)segments[i]).Format(source, date, value, false);
                text.Append(part.adjh());
            }
        }
        // The joined text replaces the result's content as a DateTime value.
        result.adje(ValueKind3.DateTime, text.ToString());
        return result;
    }

	override protected void Parse(char[] chars, int startIndex, int endIndex)
	{
		// Flags and step are reset so each Parse starts from defaults.
		hasElapsedPart = false;
		hasTimePart = false;
		roundingMilliseconds = 500; // rounds to the nearest second by default
		bool pendingPattern = false;
		bool pendingLiteral = false;
		var parts = new ArrayList(3);
		var partCodes = new ArrayList(3);
		var sb = new StringBuilder(endIndex - startIndex);
		// ewp writes a processed copy of the format into sb; the scan runs on that copy, so
		// indices and the look-behind for 's' refer to it.
		ewp(chars, startIndex, endIndex, sb);
		chars = sb.ToString().ToCharArray();
		sb.Length = 0;
		startIndex = 0;
		endIndex = chars.Length;
		// sb holds either pattern letters (pendingPattern) or literal codes (pendingLiteral);
		// switching kind flushes it into parts so order is kept.
		while(startIndex < endIndex)
		{
			char c = chars[startIndex];
            switch (c)
            {
                // These codes take the following character, if any, with them, so both are copied as
                // one literal unit. Pattern text collected before them is flushed first so the
                // order is kept.
                case '*':
                case '_':
                    {
                        if (pendingPattern)
                        {
                            parts.Add(sb.ToString());
                            sb.Length = 0;
                            pendingPattern = false;
                        }
                        pendingLiteral = true;
                        sb.Append(chars[startIndex]);
                        startIndex++;
                        if (startIndex < endIndex)
                        {
                            sb.Append(chars[startIndex]);
                            startIndex++;
                        }
                        continue;
                    }
                case '.':
                    {
                        // A dot is a fraction marker only right after 's'; its zeros give the
                        // digit count, so "ss.00" yields a two-digit PositionSegment and a 5 ms
                        // step.
                        if (startIndex <= 0 || chars[startIndex - 1] != 's')
                        {
                            sb.Append('.');
                            startIndex++;
                            continue;
                        }
                        startIndex++;
                        int fractionStart = startIndex;
                        while (startIndex < endIndex && chars[startIndex] == '0')
                        {
                            startIndex++;
                        }
                        // No zeros follow, so the dot, already consumed, is kept as text.
                        if (startIndex <= fractionStart)
                        {
                            sb.Append('.');
                            continue;
                        }
                        AddToList(parts, partCodes, sb, pendingPattern, pendingLiteral,
                            new PositionSegment(ewa, null, null, startIndex - fractionStart));
                        pendingPattern = false;
                        pendingLiteral = false;
                        // Math.Min keeps the finest step when several fractions appear, and three
                        // or more digits set it to 0, which no later Min can raise.
                        switch (startIndex - fractionStart)
                        {
                            case 1:
                                roundingMilliseconds = Math.Min(50, roundingMilliseconds);
                                break;
                            case 2:
                                roundingMilliseconds = Math.Min(5, roundingMilliseconds);
                                break;
                            default:
                                roundingMilliseconds = 0;
                                break;
                        }
                        continue;
                    }
                case 'A':
                case 'a':
                    {
                        // Requires at least three characters from here, which keeps the index
                        // reads below in range.
                        if (startIndex + 2 < chars.Length)
                        {
                            char next = chars[startIndex + 1];
                            // "A/P" form: the single letters on each side of the slash become the
                            // two designator texts.
                            if (next == '/')
                            {
                                char third = chars[startIndex + 2];
                                if (third == 'p' || third == 'P')
                                {
                                    AddToList(parts, partCodes, sb, pendingPattern, pendingLiteral,
                                        new AmPmDesignator(ewa, null, null,
                                        new string(chars, startIndex, 1), new string(chars, startIndex + 2, 1)));
                                    pendingPattern = false;
                                    pendingLiteral = false;
                                    startIndex += 3;
                                    // Records the designator so hour letters in pattern strings
                                    // can be adjusted after the scan.
                                    __n5feceb66ffc86f38d952786c(AmPmFlag, true);
                                    continue;
                                }
                            }
                            else if (next == 'A' || next == 'a')
                            {
                                // Counts the whole run of A/a; three or more make a
                                // SectionTextWriter whose flag is true for four or more, while
                                // "AA" falls through as text.
                                int end = startIndex + 2;
                                while (end < chars.Length && (chars[end] == 'A' || chars[end] == 'a'))
                                {
                                    end++;
                                }
                                if (end - startIndex > 2)
                                {
                                    AddToList(parts, partCodes, sb, pendingPattern, pendingLiteral,
                                        new SectionTextWriter(ewa, null, null, (end - startIndex > 3)));
                                    pendingPattern = false;
                                    pendingLiteral = false;
                                    startIndex = end;
                                    continue;
                                }
                            }
                            else if (next == 'M' || next == 'm')
                            {
                                // "AM/PM" form: the two-letter texts on each side of the slash
                                // become the designator texts.
                                if (chars[startIndex + 2] == '/' && startIndex + 4 < chars.Length
                                    && (chars[startIndex + 3] == 'p' || chars[startIndex + 3] == 'P')
                                    && (chars[startIndex + 4] == 'm' || chars[startIndex + 4] == 'M'))
                                {
                                    AddToList(parts, partCodes, sb, pendingPattern, pendingLiteral,
                                        new AmPmDesignator(ewa, null, null,
                                        new string(chars, startIndex, 2), new string(chars, startIndex + 3, 2)));
                                    pendingPattern = false;
                                    pendingLiteral = false;
                                    __n5feceb66ffc86f38d952786c(AmPmFlag, true);
                                    startIndex += 5;
                                    continue;
                                }
                            }
                        }
                        // Any other A is copied as text by ewc, which returns the next index.
                        startIndex = ewc(chars, startIndex, chars.Length, sb);
                        continue;
                    }
                case 'M':
                    {
                        int monthStart = startIndex;
                        startIndex++;
                        while (startIndex < endIndex && chars[startIndex] == 'M')
                        {
                            startIndex++;
                        }
                        // Exactly five M make a MarkerSegment; any other run stays pattern letters
                        // after a pending literal is flushed.
                        if (startIndex - monthStart == 5)
                        {
                            AddToList(parts, partCodes, sb, pendingPattern, pendingLiteral,
                                new MarkerSegment(ewa, null, null));
                            pendingPattern = false;
                            pendingLiteral = false;
                            continue;
                        }
                        if (pendingLiteral)
                        {
                            AddToList(parts, partCodes, sb);
                            pendingLiteral = false;
                        }
                        pendingPattern = true;
                        for (; monthStart < startIndex; monthStart++)
                        {
                            sb.Append('M');
                        }
                        continue;
                    }
                case '[':
                    {
                        // Elapsed unit codes are 0 for hours, 1 for minutes and 2 for seconds; any
                        // other character after '[' sends the bracket through ewa.adju.
                        int unit = -1;
                        if (startIndex + 1 < endIndex)
                        {
                            switch (chars[startIndex + 1])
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
                            startIndex = ewa.adju(chars, startIndex, endIndex, sb, false);
                            continue;
                        }
                        hasElapsedPart = true;
                        // Skips '[' and the first unit letter, then runs past ']', so the width
                        // counts unit letters: "[hh]" gives 2, "[h]" gives 1.
                        startIndex += 2;
                        int unitStart = startIndex;
                        while (startIndex < endIndex && chars[startIndex] != ']')
                        {
                            startIndex++;
                        }
                        startIndex++;
                        AddToList(parts, partCodes, sb, pendingPattern, pendingLiteral,
                            new RelativeTimeUnitFormatter(ewa, null, null, unit, startIndex - unitStart));
                        pendingPattern = false;
                        pendingLiteral = false;
                        continue;
                    }
                case '\u4E0A':
                    {
                        // Two-character designator pair split by '/', compared with MarkerTable
                        // entries; without a match the character is copied as text.
                        if (startIndex + 4 < chars.Length
                            && chars[startIndex + 1] == MarkerTable.kqe[1]
                            && chars[startIndex + 2] == '/'
                            && chars[startIndex + 3] == MarkerTable.kqf[0]
                            && chars[startIndex + 4] == MarkerTable.kqf[1])
                        {
                            AddToList(parts, partCodes, sb, pendingPattern, pendingLiteral,
                                new AmPmDesignator(ewa, null, null,
                                new string(chars, startIndex, 2), new string(chars, startIndex + 3, 2)));
                            pendingPattern = false;
                            pendingLiteral = false;
                            __n5feceb66ffc86f38d952786c(AmPmFlag, true);
                            startIndex += 5;
                            continue;
                        }
                        sb.Append(chars[startIndex]);
                        startIndex++;
                        continue;
                    }
				case 'G':
				case 'H':
				case 'd':
				case 'g':
				case 'h':
				case 'm':
				case 's':
				case 'y':
					{
                        // A pending literal is flushed so the letter starts or extends a pattern
                        // run.
                        if (pendingLiteral)
                        {
                            AddToList(parts, partCodes, sb);
                            pendingLiteral = false;
                        }
                        pendingPattern = true;
						sb.Append(chars[startIndex]);
						startIndex++;
						continue;
					}
				default:
					{
						// Other characters are copied by ewc without touching either pending flag,
						// so they join whatever sb already holds.
						startIndex = ewc(chars, startIndex, endIndex, sb);
						continue;
					}
            }
		}

        // Leftover pattern letters become a string and literal codes a section; other text is
        // unescaped onto the last token through ewu, or kept as a string if there is no token.
        if (pendingPattern)
        {
            parts.Add(sb.ToString());
        }
        else if (pendingLiteral)
        {
            AddToList(parts, partCodes, sb);
        }
        else if (sb.Length > 0)
        {
            if (parts.Count > 0)
            {
                ((FormatToken)parts[parts.Count - 1]).ewu(Unescape(sb));
            }
            else
            {
                parts.Add(sb.ToString());
            }
        }

        if (parts.Count > 0)
        {
			segments = new SegmentItem[parts.Count];
            for (int i = 0; i < segments.Length; ++i)
            {
				if (parts[i] is string)
				{
					string formatString = (string)parts[i];
					char[] tempFormat = formatString.ToCharArray();
                    // With a designator the matcher gets 'H','h' on the char copy, otherwise
                    // 'h','H'; when it returns true the string is rebuilt from that copy.
                    if (__n5feceb66ffc86f38d952786c(AmPmFlag))
                    {
                        if (CaseInsensitiveMatcher.__n5feceb66ffc86f38d952786c(tempFormat, 0, tempFormat.Length, 'H', 'h'))
                        {
                            formatString = new string(tempFormat);
                        }
                    }
                    else if (CaseInsensitiveMatcher.__n5feceb66ffc86f38d952786c(tempFormat, 0, tempFormat.Length, 'h', 'H'))
                    {
                        formatString = new string(tempFormat);
                    }
					segments[i] = new SectionFormatFactory(ewa, formatString, false);
					// A plain pattern part counts as a time part only when it holds an hour,
					// minute or second letter. Token parts are asked only until one of them
					// reports time.
					if (!hasTimePart)
					{
						hasTimePart = formatString.IndexOfAny(new char[] { 'H', 'h', 'm', 's' }) >= 0;
					}
                }
                else
                {
                    // Tokens are asked about time only while none has reported it, and only if
                    // their kind is DateTime.
                    segments[i] = (SegmentItem)parts[i];
                    if (!hasTimePart && segments[i].__nb17ef6d19c7a5b1ee83b907c() == ValueKind3.DateTime)
                    {
                        hasTimePart = ((IZeroTestable)segments[i]).HasTimePart();
                    }
                }
            }
        }

        if (partCodes.Count > 0)
        {
            codes = new int[partCodes.Count];
            for (int i = 0; i < codes.Length; ++i)
            {
                codes[i] = (int)partCodes[i];
            }
        }

        // Format only checks the bound when the step is nonzero, so a step of 0 needs none.
        if (roundingMilliseconds > 0)
        {
            maxRoundableDate = DateTime.MaxValue.AddMilliseconds((double)(-roundingMilliseconds));
        }
    }

    /// <summary>
    /// Flushes sb before adding token: pattern letters become a string, literal codes a
    /// FormatPatternParser, and any other text is unescaped and handed to the token. The flags are
    /// copies, so callers reset their own after the call.
    /// </summary>
    private void AddToList(ArrayList parts,
    ArrayList partCodes, StringBuilder sb, bool pendingPattern, 
    bool pendingLiteral, FormatToken token)
    {
        if (pendingPattern)
        {
            parts.Add(sb.ToString());
            sb.Length = 0;
        }
        else if (pendingLiteral)
        {
            AddToList(parts, partCodes, sb);
        }
        else if (sb.Length > 0)
        {
            token.__n5feceb66ffc86f38d952786c(Unescape(sb));
        }
        parts.Add(token);
    }

    /// <summary>
    /// Turns the collected literal text into a FormatPatternParser, clears the builder and appends
    /// the section's segment lengths to partCodes, which Parse copies into codes.
    /// </summary>
    private void AddToList(ArrayList parts, ArrayList partCodes, StringBuilder chars)
    {
		FormatPatternParser cs = new FormatPatternParser(ewa, chars.ToString());

        chars.Length = 0;
        parts.Add(cs);
        int[] lengths = cs.GetSegmentLengths();
        for (int i = 0; i < lengths.Length; ++i)
        {
            int length = lengths[i];
            partCodes.Add(length);
        }
    }

    /// <summary>
    /// Removes quote marks but keeps the quoted text, and drops each backslash but keeps the next
    /// character: a"b c"d becomes ab cd, and \" becomes a quote because the loop steps past it. The
    /// builder is cleared before returning.
    /// </summary>
    private string Unescape(StringBuilder stringBuilder)
    {
        for (int i = 0; i < stringBuilder.Length; ++i)
        {
            char c = stringBuilder[i];
            if (c == '"')
            {
                stringBuilder.Remove(i, 1);
                while (i < stringBuilder.Length)
                {
                    if (stringBuilder[i] == '"')
                    {
                        stringBuilder.Remove(i, 1);
                        // Steps back so the outer increment lands on the character after the
                        // removed closing quote.
                        i--;
                        break;
                    }
                    i++;
                }
            }
            else if (c == '\\')
            {
                stringBuilder.Remove(i, 1);
            }
        }
        string result = stringBuilder.ToString();
        stringBuilder.Length = 0;
        return result;
    }

	public override bool HasOpenTag()
    {
        // True when a bracketed elapsed unit was parsed.
        return hasElapsedPart;
    }

	public override bool HasTimePart()
    {
        return hasTimePart;
    }

	public override ValueKind3 GetValueKind()
    {
        return ValueKind3.DateTime;
    }

    public override void Accept(FormatVisitor d)
    {
        // Passes the visitor to each segment in format order.
        foreach (SegmentItem segment in segments)
        {
            segment.__n4523540f1504cd17100c4835(d);
        }
    }
}
