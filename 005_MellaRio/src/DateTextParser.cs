/*
 * Turns one piece of text into a date-time value plus a format string that mirrors how the text
 * was written, and returns null for text it rejects. Parse scans the characters once. It collects
 * up to three numeric or month-name tokens per segment and binds them to year, month, day, hour,
 * minute and second through rule methods on an ITokenRules object. Whenever a segment ends, it
 * calls FormatDate or FormatTime to settle the remaining roles, validate the values and append
 * format codes. Those two methods first use the role fields as indexes into the token arrays and
 * then overwrite them with the actual values, so every append must run before that conversion. All
 * parse state lives in instance fields that are reset at the start of each Parse, and the result
 * holder is shared with GetResultBuilder and GetText.
 */
using System;
using System.Text;

/// <summary>
/// Holds all parse state in fields rather than locals, so one instance can serve only one Parse
/// call at a time.
/// </summary>
internal class DateTextParser : ParserBase {
    /// <summary>
    /// Stored only to be handed back by GetCulture and to build the fallback DefaultTokenRules.
    /// </summary>
    private System.Globalization.CultureInfo culture;

    /// <summary>
    /// Read during scanning and validation: ajgq() gives the configured DateOrder, while ajgo(),
    /// ajgp() and ajgr() each supply a single character that is compared against the text.
    /// </summary>
    private FormatSettings formatSettings;

    /// <summary>
    /// Each rule method receives the character array and a position, and counts as a match when it
    /// returns a positive number of characters to skip; the month-name rule also packs a value into
    /// the top four bits of its result.
    /// </summary>
    private ITokenRules tokenRules;

    private IParseContext context;

    /// <summary>
    /// Number of tokens recorded in the open segment, kept between 0 and 3 by the checks in Parse
    /// and reset to 0 whenever a date or time segment is closed.
    /// </summary>
    private int tokenCount;

    /// <summary>
    /// textStart is always 0; textLength and position bound the scan over chars.
    /// </summary>
    private int textStart;

    private int textLength;

    private int position;

    private char[] chars;

    /// <summary>
    /// One holder reused by every Parse call; it is reset first and only filled at the end of a
    /// successful parse.
    /// </summary>
    private SessionState2 result = new SessionState2();

    /// <summary>
    /// Grows across all segments of one parse; AppendLiteral treats a trailing double quote here as
    /// an open quoted run that it may continue.
    /// </summary>
    private System.Text.StringBuilder format = new System.Text.StringBuilder(50);

    /// <summary>
    /// Scratch buffer cleared before each half-day marker rule is called; the matching rule fills
    /// it and Parse copies it into format.
    /// </summary>
    private System.Text.StringBuilder literal = new System.Text.StringBuilder(10);

    /// <summary>
    /// Per-token value, start index and exclusive end index in chars; three slots suffice because a
    /// segment is rejected before a fourth token is recorded.
    /// </summary>
    private readonly int[] tokenValues = new int[3];

    private readonly int[] tokenStarts = new int[3];

    private readonly int[] tokenEnds = new int[3];

    /// <summary>
    /// The six role fields are -1 while unknown and otherwise hold the index of the token that
    /// plays that role; FormatDate and FormatTime later overwrite them with the token values, so
    /// their meaning depends on where in the parse they are read.
    /// </summary>
    private int year = -1;

    private int month = -1;

    private int day = -1;

    private int hour = -1;

    private int minute = -1;

    private int second = -1;

    /// <summary>
    /// Unlike the other role fields, this one always holds a value in milliseconds, set only from
    /// the fraction digits after a time.
    /// </summary>
    private int millisecond = -1;

    /// <summary>
    /// Initializes a new instance of the <see cref="DateTextParser" /> class.
    /// </summary>
    /// <param name="culture">The culture.</param>
    /// <param name="formatSettings">The format settings.</param>
    /// <param name="context">The parse context.</param>
    internal DateTextParser(System.Globalization.CultureInfo culture, FormatSettings formatSettings, IParseContext context) {
        this.culture = culture;
        this.formatSettings = formatSettings;
        this.context = context;

        // The context may supply its own rules; DefaultTokenRules built from the culture and
        // settings is used when it returns null.
        tokenRules = context.aety();

        if (tokenRules == null)
            tokenRules = new DefaultTokenRules(culture, formatSettings);
    }

    /// <summary>
    /// Gets the current culture.
    /// </summary>
    /// <returns></returns>
    internal System.Globalization.CultureInfo GetCulture() {
        return culture;
    }

    /// <summary>
    /// Converts the date text to a date value and its number format.
    /// </summary>
    /// <param name="text">The string value.</param>
    /// <returns></returns>
    public object Parse(string text) {
        // Clearing before the empty-text check means a rejected call still leaves nothing from an
        // earlier call in the format.
        format.Length = 0;
        result.Reset();

        if (text == null || text == "")
            return null;

        chars = text.ToCharArray();

        // Text that starts with a space is rejected outright, so leading blanks never reach the
        // space handling below.
        if (chars[0] == ' ')
            return null;

        // Every role starts unknown for each call, because the fields outlive the call.
        textStart = 0;
        textLength = chars.Length;
        position = 0;
        tokenCount = 0;
        year = -1;
        month = -1;
        day = -1;
        hour = -1;
        minute = -1;
        second = -1;
        millisecond = -1;

        position = textStart;

        // number is the value of the current digit run; tokenStart marks where that run or the
        // current gap began; segmentStart marks where the open segment began; separated records
        // that an unrecognised character was skipped inside the segment; amPm stays 0 until a
        // half-day marker is seen.
        int number = 0;
        int length = 0;
        int tokenStart = 0;
        int segmentStart = 0;
        bool inTime = false;
        bool separated = false;
        bool dateDone = false;
        bool timeDone = false;
        byte amPm = 0;
        byte kind = 0;

        // Each pass classifies the character at position. A digit extends the current number. Any
        // other character first ends a pending digit run, then is tried in turn as a space, a date
        // or time marker, a half-day marker, a fraction point, a comma and a month name, and is
        // otherwise skipped as a separator.
        while (position < textLength) {
            char c = chars[position];

            if (c >= '0' && c <= '9') {
                // Once both a date and a time are complete, no further digits are accepted.
                if (dateDone && timeDone)
                    return null;

                // tokenCount already at 3 means this digit would start a fourth token.
                if (tokenCount > 2)
                    return null;

                // Limits the width of every token after the first. The limit is 2 digits inside a
                // time or after the year has been bound to an earlier token, and 4 otherwise. With
                // the year bound to token 0, a second token 123 is rejected at its third digit,
                // where position - tokenStart is 2.
                if (tokenCount > 0 && position - tokenStart > ((inTime || (year > -1 && year < tokenCount)) ? 1 : 3))
                    return null;

                // A month slot that already points at the index this digit run would occupy cannot
                // be filled by digits.
                if (!dateDone && month == tokenCount)
                    return null;

                // In a time, every token after the first is capped at 60; the value 60 itself
                // passes here and is checked later by FormatTime. Date tokens are capped at 9999.
                number = number * 10 + (c - '0');

                if (inTime) {
                    if (tokenCount > 0 && number > 60)
                        return null;
                }
                else if (number > 9999) {
                    return null;
                }

                position++;
                continue;
            }

            // A digit run has just ended at position. Suffix rules are tried first so that a
            // marker written straight after a number binds that number's role.
            if (tokenStart < position) {
                if (!dateDone) {
                    kind = 0;
                    // The first three date suffix rules select kinds 1, 2 and 3, which the switch
                    // below binds to year, month and day.
                    length = tokenRules.__nef2d127de37b942baad06145(chars, position);
                    if (length > 0) {
                        kind = 1;
                    }
                    else {
                        length = tokenRules.__n7902699be42c8a8e46fbbb45(chars, position);
                        if (length > 0) {
                            kind = 2;
                        }
                        else {
                            length = tokenRules.__n19581e27de7ced00ff1ce50b(chars, position);
                            if (length > 0) {
                                kind = 3;
                            }
                            else {
                                // The fourth date suffix rule gives no role itself; the number
                                // decides. Above 100 it needs at least 4 digits and is the year.
                                // From 32 to 100 it is the year. From 13 to 31 it is a day only
                                // once the year is bound to an earlier token. From 1 to 12 it is a
                                // month only once year and day are both bound earlier. Otherwise
                                // kind stays 0 and the token is kept without a role.
                                length = tokenRules.__nd4735e3a265e16eee03f5971(chars, position);
                                if (length > 0) {
                                    if (number > 100) {
                                        if (position - tokenStart < 4)
                                            return null;
                                        kind = 1;
                                    }
                                    else if (number > 31) {
                                        kind = 1;
                                    }
                                    else if (number > 12) {
                                        if (year > -1 && year < tokenCount)
                                            kind = 3;
                                    }
                                    else if (year > -1 && year < tokenCount && day > -1 && day < tokenCount) {
                                        kind = 2;
                                    }
                                }
                            }
                        }
                    }

                    if (length > 0) {
                        // A date suffix inside a time ends the time segment first, and a time
                        // needs at least two tokens.
                        if (inTime) {
                            if (tokenCount <= 1)
                                return null;

                            // Both calls signal failure by leaving minute below 0, which is
                            // checked right after.
                            if (separated)
                                ClearMinute(segmentStart, tokenStart);
                            else
                                FormatTime(true);

                            if (minute < 0)
                                return null;

                            // Copies the text between the last time token and the start of this
                            // number into the format before the counters are reset for the new
                            // date segment.
                            AppendLiteral(tokenEnds[tokenCount - 1], tokenStart, false);
                            inTime = false;
                            timeDone = true;
                            tokenCount = 0;
                            segmentStart = tokenStart;
                            separated = false;
                        }

                        // A role may be bound only once. A second suffix for the same role is
                        // accepted only if it names the same token index; otherwise the text is
                        // rejected.
                        switch (kind) {
                            case 1:
                                if (year < 0)
                                    year = tokenCount;
                                else if (year != tokenCount)
                                    return null;
                                break;
                            case 2:
                                if (month < 0)
                                    month = tokenCount;
                                else if (month != tokenCount)
                                    return null;
                                break;
                            case 3:
                                if (day < 0)
                                    day = tokenCount;
                                else if (day != tokenCount)
                                    return null;
                                break;
                        }

                        // The token ends before the suffix, so the token lengths used by the
                        // validity and format methods count only digits; position then jumps over
                        // the suffix.
                        tokenValues[tokenCount] = number;
                        tokenStarts[tokenCount] = tokenStart;
                        tokenEnds[tokenCount] = position;
                        tokenCount++;
                        position += length;
                        tokenStart = position;
                        number = 0;
                        continue;
                    }
                }

                // Time suffix rules mirror the date ones: kinds 4, 5 and 6 bind hour, minute and
                // second, and the fourth rule records the token without a role.
                if (!timeDone) {
                    kind = 0;
                    length = tokenRules.__n4fc82b26aecb47d2868c4efb(chars, position);
                    if (length > 0) {
                        kind = 4;
                    }
                    else {
                        length = tokenRules.__n3fdba35f04dc8c462986c992(chars, position);
                        if (length > 0) {
                            kind = 5;
                        }
                        else {
                            length = tokenRules.__ne629fa6598d732768f7c726b(chars, position);
                            if (length > 0)
                                kind = 6;
                            else
                                length = tokenRules.__n4e07408562bedb8b60ce05c1(chars, position);
                        }
                    }

                    if (length > 0) {
                        // A token of three or more digits that starts with 0 is not accepted as a
                        // time part.
                        if (position - tokenStart > 2 && chars[tokenStart] == '0')
                            return null;

                        // tokenCount here counts only earlier tokens. Two or more of them are
                        // closed as a date before the time starts, while exactly one earlier token
                        // is rejected.
                        if (!inTime) {
                            if (tokenCount > 1) {
                                if (dateDone)
                                    return null;

                                if (separated)
                                    ClearMonth(segmentStart, tokenStart);
                                else
                                    FormatDate();

                                if (month < 0)
                                    return null;

                                AppendLiteral(tokenEnds[tokenCount - 1], tokenStart, false);
                                dateDone = true;
                                tokenCount = 0;
                                segmentStart = tokenStart;
                                separated = false;
                            }
                            else if (tokenCount > 0) {
                                return null;
                            }

                            inTime = true;
                        }

                        // Same once-only binding as for the date roles.
                        switch (kind) {
                            case 4:
                                if (hour < 0)
                                    hour = tokenCount;
                                else if (hour != tokenCount)
                                    return null;
                                break;
                            case 5:
                                if (minute < 0)
                                    minute = tokenCount;
                                else if (minute != tokenCount)
                                    return null;
                                break;
                            case 6:
                                if (second < 0)
                                    second = tokenCount;
                                else if (second != tokenCount)
                                    return null;
                                break;
                        }

                        tokenValues[tokenCount] = number;
                        tokenStarts[tokenCount] = tokenStart;
                        tokenEnds[tokenCount] = position;
                        tokenCount++;
                        position += length;
                        tokenStart = position;
                        number = 0;
                        continue;
                    }
                }

                // No suffix matched, so the digits become a plain token. position is not advanced,
                // so the character that ended the run is handled by the checks below.
                if (tokenCount > 2 || (dateDone && timeDone))
                    return null;

                tokenValues[tokenCount] = number;
                tokenStarts[tokenCount] = tokenStart;
                tokenEnds[tokenCount] = position;
                tokenCount++;
            }

            // A run of spaces is consumed at once; what it means depends on how many tokens the
            // open segment holds.
            if (c == ' ') {
                int spaceStart = position;
                position++;

                while (position < textLength && chars[position] == ' ')
                    position++;

                bool flush = false;

                switch (tokenCount) {
                    case 0:
                        // Spaces outside any token go straight into the format.
                        AppendLiteral(spaceStart, position, !inTime);
                        break;
                    case 1:
                        // spaceStart > tokenStart means digits ended right at the space, so one
                        // number followed by spaces and then another digit is rejected.
                        if (spaceStart > tokenStart && position < textLength && chars[position] >= '0' && chars[position] <= '9')
                            return null;
                        break;
                    case 2:
                        // Two numbers followed by spaces and a digit close the segment, and a
                        // third token always closes it.
                        if (spaceStart > tokenStart && position < textLength && chars[position] >= '0' && chars[position] <= '9')
                            flush = true;
                        break;
                    case 3:
                        flush = true;
                        break;
                }

                if (flush) {
                    // When an unrecognised character was skipped inside the segment, ClearMonth or
                    // ClearMinute is used in place of FormatDate or FormatTime.
                    if (separated) {
                        if (!inTime) {
                            if (dateDone) {
                                if (timeDone)
                                    return null;
                                inTime = true;
                            }
                            else {
                                // inTime is guessed true only when no time is done yet and no date
                                // role is bound.
                                inTime = !timeDone && month < 0 && day < 0 && year < 0;
                                ClearMonth(segmentStart, position);

                                if (month >= 0) {
                                    dateDone = true;
                                    inTime = false;
                                }
                                else if (!inTime) {
                                    return null;
                                }
                            }
                        }

                        if (inTime) {
                            ClearMinute(segmentStart, position);

                            if (minute < 0)
                                return null;

                            inTime = false;
                            timeDone = true;
                        }
                    }
                    else if (inTime) {
                        FormatTime(true);

                        if (minute < 0)
                            return null;

                        inTime = false;
                        timeDone = true;
                    }
                    else {
                        FormatDate();

                        if (month < 0)
                            return null;

                        dateDone = true;
                    }

                    // The spaces and any text after the last token go into the format, and a new
                    // segment starts after them.
                    AppendLiteral(tokenEnds[tokenCount - 1], position, false);
                    tokenCount = 0;
                    segmentStart = position;
                    separated = false;
                }

                tokenStart = position;
                number = 0;
                continue;
            }

            // Date markers that stand before a number. A role bound here points at the next token
            // slot, or at slot 0 when the marker ends a time and the counters are about to be
            // reset.
            if (!dateDone) {
                length = tokenRules.__n4b227777d4dd1fc61c6f884f(chars, position);
                if (length > 0) {
                    // Each date role can be named by only one marker.
                    if (year > -1)
                        return null;
                    year = inTime ? 0 : tokenCount;
                }
                else {
                    length = tokenRules.__ne7f6c011776e8db7cd330b54(chars, position);
                    if (length > 0) {
                        if (month > -1)
                            return null;
                        month = inTime ? 0 : tokenCount;
                    }
                    else {
                        length = tokenRules.__n2c624232cdd221771294dfbb(chars, position);
                        if (length > 0) {
                            if (day > -1)
                                return null;
                            day = inTime ? 0 : tokenCount;
                        }
                    }
                }

                if (length > 0) {
                    // Same closing of a time segment as for a date suffix, except the copied
                    // literal runs to the end of the marker.
                    if (inTime) {
                        if (tokenCount <= 1)
                            return null;

                        if (separated)
                            ClearMinute(segmentStart, position);
                        else
                            FormatTime(true);

                        if (minute < 0)
                            return null;

                        AppendLiteral(tokenEnds[tokenCount - 1], position + length, false);
                        inTime = false;
                        timeDone = true;
                        tokenCount = 0;
                        segmentStart = position;
                        separated = false;
                    }

                    position += length;
                    tokenStart = position;
                    number = 0;
                    continue;
                }
            }

            // Time markers follow the same pattern; outside a time, hour and minute markers point
            // at slot 0 because any pending date tokens are closed below and the count restarts.
            if (!timeDone) {
                length = tokenRules.__n4a44dc15364204a80fe80e90(chars, position);
                if (length > 0) {
                    if (hour > -1)
                        return null;
                    hour = inTime ? tokenCount : 0;
                }
                else {
                    length = tokenRules.__n6b51d431df5d7f141cbececc(chars, position);
                    if (length > 0) {
                        if (minute > -1)
                            return null;
                        minute = inTime ? tokenCount : 0;
                    }
                    else {
                        length = tokenRules.__n8527a891e224136950ff32ca(chars, position);
                        if (length > 0) {
                            if (second > -1)
                                return null;
                            second = inTime ? 0 : tokenCount;
                        }
                    }
                }

                if (length > 0) {
                    if (!inTime) {
                        // Two or more pending tokens form a date that is closed here. A single
                        // pending token is rejected. With no pending tokens, only the marker text
                        // is copied.
                        if (tokenCount > 1) {
                            if (separated)
                                ClearMonth(segmentStart, position);
                            else
                                FormatDate();

                            if (month < 0)
                                return null;

                            AppendLiteral(tokenEnds[tokenCount - 1], position + length, false);
                            dateDone = true;
                            tokenCount = 0;
                            segmentStart = position;
                            separated = false;
                        }
                        else {
                            if (tokenCount > 0)
                                return null;

                            AppendLiteral(position, position + length, false);
                        }

                        inTime = true;
                    }

                    position += length;
                    tokenStart = position;
                    number = 0;
                    continue;
                }
            }

            // A half-day marker is read at most once. The rule writes the text to emit into
            // literal, and amPm records which of the two rules matched.
            if (amPm == 0) {
                literal.Length = 0;
                length = tokenRules.__n5feceb66ffc86f38d952786c(chars, position, literal);
                if (length > 0) {
                    amPm = 1;
                }
                else {
                    length = tokenRules.__n6b86b273ff34fce19d6b804e(chars, position, literal);
                    if (length > 0)
                        amPm = 2;
                }

                if (length > 0) {
                    // Any open segment of two or more tokens is closed before the marker, just as
                    // a space flush would close it; one pending token is rejected.
                    if (tokenCount > 1) {
                        if (separated) {
                            if (!dateDone && !inTime) {
                                inTime = !timeDone && month < 0 && day < 0 && year < 0;
                                ClearMonth(segmentStart, position);

                                if (month >= 0) {
                                    dateDone = true;
                                    inTime = false;
                                }
                                else if (!inTime) {
                                    return null;
                                }
                            }

                            if (inTime) {
                                ClearMinute(segmentStart, position);

                                if (minute < 0)
                                    return null;

                                inTime = false;
                                timeDone = true;
                            }
                        }
                        else if (inTime) {
                            FormatTime(true);

                            if (minute < 0)
                                return null;

                            inTime = false;
                            timeDone = true;
                        }
                        else {
                            FormatDate();

                            if (month < 0)
                                return null;

                            dateDone = true;
                        }

                        AppendLiteral(tokenEnds[tokenCount - 1], position, false);
                        tokenCount = 0;
                        // The next segment starts after the marker, whose literal is appended
                        // below.
                        segmentStart = position + length;
                        separated = false;
                    }
                    else if (tokenCount > 0) {
                        return null;
                    }

                    format.Append(literal);
                    position += length;
                    tokenStart = position;
                    number = 0;
                    continue;
                }
            }

            // Inside a time, '.' or the ajgo() character starts a fraction of a second and ends
            // the time.
            if (inTime) {
                if (c == '.' || c == formatSettings.ajgo()) {
                    // Needs at least two time tokens, digits directly before the point, and a last
                    // value of at most 60.
                    if (tokenCount < 2 || position == tokenStart || number > 60)
                        return null;

                    if (separated)
                        ClearMinute(segmentStart, position);
                    else
                        FormatTime(false);

                    if (minute < 0)
                        return null;

                    inTime = false;
                    timeDone = true;
                    // A '.' is written whichever of the two characters was matched.
                    format.Append('.');
                    tokenCount = 0;
                    position++;
                    tokenStart = position;
                    number = 0;

                    // Reads up to three fraction digits and scales them to milliseconds: .5 gives
                    // 5 * 100 = 500, .25 gives 25 * 10 = 250, and .125 stays 125.
                    while (position < Math.Min(textLength, tokenStart + 3)) {
                        c = chars[position];
                        if (c < '0' || c > '9')
                            break;

                        number = number * 10 + (c - '0');
                        position++;
                    }

                    if (position > tokenStart) {
                        switch (position - tokenStart) {
                            case 1:
                                number *= 100;
                                format.Append('0');
                                break;
                            case 2:
                                number *= 10;
                                format.Append("");
                                break;
                            case 3:
                                format.Append("");
                                break;
                        }

                        millisecond = number;
                        number = 0;
                        tokenStart = position;
                    }

                    segmentStart = position;
                    separated = false;
                    continue;
                }

                // Any other character inside a time is skipped and marks the segment as separated.
                separated = true;
                position++;
                tokenStart = position;
                number = 0;
                continue;
            }

            // Outside a time, nothing else may follow a finished date.
            if (dateDone)
                return null;

            // A comma, or the ajgp() character, after date parts fixes which token is the day.
            if (c == ',' || c == formatSettings.ajgp()) {
                if (tokenCount == 2) {
                    if (month < 0)
                        return null;

                    // With two tokens, the month must be bound to one of them and span at least 3
                    // characters, and the day is then the other one. With the month at index 0,
                    // day = 1 - 0 = 1.
                    if (month >= tokenCount || tokenEnds[month] - tokenStarts[month] < 3)
                        return null;

                    day = 1 - month;
                }
                else if (tokenCount == 1) {
                    // With one token and no month yet, that token becomes the day and the month is
                    // expected in slot 1; a month that is already bound must be that one token.
                    if (month < 0) {
                        day = 0;
                        month = 1;
                    }
                    else if (month != 0) {
                        return null;
                    }
                }
                else {
                    return null;
                }

                // Stores the comma position as the start of the next slot so the loop below can
                // check each gap, including the one up to the comma; only spaces may fill those
                // gaps.
                tokenStarts[tokenCount] = position;

                for (int i = 0; i < tokenCount; i++) {
                    for (int j = tokenEnds[i]; j < tokenStarts[i + 1]; j++) {
                        if (chars[j] != ' ')
                            return null;
                    }
                }

                // A bound day must lie between 1 and 31 here; the limit for the specific month is
                // checked later by IsValidDay.
                if (day > -1 && day < tokenCount && (tokenValues[day] < 1 || tokenValues[day] > 31))
                    return null;

                position++;
                tokenStart = position;
                number = 0;
                continue;
            }

            // A month name may fill the next slot while fewer than three tokens exist and the
            // month is either unbound or waiting for this slot.
            if (tokenCount < 3 && (month < 0 || month == tokenCount)) {
                length = tokenRules.__nb17ef6d19c7a5b1ee83b907c(chars, position);

                if (length != 0) {
                    // The rule's result carries the month number in its top four bits and the
                    // matched length in the low 28; a result of 0x30000005 gives month 3 over 5
                    // characters.
                    tokenValues[tokenCount] = (int)((uint)length >> 28);
                    tokenStarts[tokenCount] = position;
                    length &= 0x0FFFFFFF;
                    position += length;
                    tokenEnds[tokenCount] = position;

                    // Trailing spaces are skipped. If something other than a separator follows
                    // them, position steps back onto the last space, so the name still counts as
                    // followed by a separator.
                    if (position < textLength && chars[position] == ' ') {
                        do {
                            position++;
                        } while (position < textLength && chars[position] == ' ');

                        if (position < textLength && !IsSeparator(chars[position]))
                            position--;
                    }

                    // The name is accepted only at the end of the text or before a separator;
                    // position then moves on to the next space, passing over the separator.
                    if (position == textLength || (position < textLength && IsSeparator(chars[position]))) {
                        month = tokenCount;
                        tokenCount++;

                        while (position < textLength && chars[position] != ' ')
                            position++;

                        tokenStart = position;
                        number = 0;
                        continue;
                    }

                    // No separator follows the name, so the match is undone and the character goes
                    // on to the checks below.
                    position -= length;
                }

                // A month slot reserved for this position but not filled by a name rejects the
                // text.
                if (month == tokenCount)
                    return null;
            }

            // Other characters are skipped as separators. After the first one, a later one more
            // than 20 characters past the last token end rejects the text.
            if (separated) {
                if (position - (tokenCount > 0 ? tokenEnds[tokenCount - 1] : textStart) > 20)
                    return null;
            }
            else {
                separated = true;
            }

            position++;
            tokenStart = position;
            number = 0;
        }

        // At the end of the text, any open segment is completed the same way a space flush
        // completes it.
        if (tokenCount > 0) {
            if (dateDone && timeDone)
                return null;

            // Digits that run to the end of the text become the last token.
            if (position > tokenStart) {
                tokenValues[tokenCount] = number;
                tokenStarts[tokenCount] = tokenStart;
                tokenEnds[tokenCount] = position;
                tokenCount++;
            }

            // One lone token is rejected.
            if (tokenCount < 2)
                return null;

            if (separated) {
                if (!dateDone && !inTime) {
                    inTime = !timeDone && month < 0 && day < 0 && year < 0;
                    ClearMonth(segmentStart, position);

                    if (month >= 0) {
                        dateDone = true;
                        inTime = false;
                    }
                    else if (!inTime) {
                        return null;
                    }
                }

                if (inTime) {
                    ClearMinute(segmentStart, position);

                    if (minute < 0)
                        return null;

                    inTime = false;
                    timeDone = true;
                }
            }
            else if (inTime) {
                FormatTime(true);

                if (minute < 0)
                    return null;

                inTime = false;
                timeDone = true;
            }
            else {
                if (dateDone)
                    return null;

                // With no year bound, a comma or ajgp() character after the last token rejects the
                // text.
                if (year < 0) {
                    for (int i = tokenEnds[tokenCount - 1]; i < position; i++) {
                        if (chars[i] == ',' || chars[i] == formatSettings.ajgp())
                            return null;
                    }
                }

                FormatDate();

                if (month < 0)
                    return null;

                dateDone = true;
            }

            // Trailing text after the last token goes into the format.
            AppendLiteral(tokenEnds[tokenCount - 1], position, false);
        }
        else if (position > tokenStart) {
            return null;
        }

        // A half-day marker needs an hour and a minute, and an hour of at most 12; hour already
        // holds its value here. The first marker kind turns 12 into 0, and the second adds 12 to
        // hours below 12, so 3 becomes 15 while 12 stays 12.
        if (amPm > 0) {
            if (minute < 0 || hour < 0 || hour > 12)
                return null;

            if (amPm == 1) {
                if (hour == 12)
                    hour = 0;
            }
            else if (hour < 12) {
                hour += 12;
            }
        }

        // No date: a time without a minute is rejected. Otherwise the time is summed in hours and
        // passed to DateConverter.ToDateTime as a fraction of a day, so 6:30 gives 6 + 30 / 60 =
        // 6.5 hours and 6.5 / 24 = 0.2708.
        if (month < 0) {
            if (minute < 0)
                return null;

            double time = 0d;

            if (hour > -1)
                time = hour;

            time += minute / 60d;

            if (second > -1)
                time += second / 3600d;

            if (millisecond > -1)
                time += millisecond / 3.6e+06;

            result.Assign(ValueKind5.DateTime, DateConverter.ToDateTime(time / 24d, false));
        }
        else if (hour > 23) {
            DateTime date = new DateTime(year, month, day > -1 ? day : 1, 0, 0, 0, millisecond > -1 ? millisecond : 0);
            result.Assign(ValueKind5.DateTime, date.AddHours(hour).AddMinutes(minute > -1 ? minute : 0).AddSeconds(second > -1 ? second : 0));
        }
        else {
            // Minutes and seconds are added rather than passed to the constructor, so a value of
            // 60 carries into the next hour or minute.
            result.Assign(ValueKind5.DateTime, new DateTime(year, month, day > -1 ? day : 1, hour > -1 ? hour : 0, 0, 0, millisecond > -1 ? millisecond : 0).AddMinutes(minute > -1 ? minute : 0).AddSeconds(second > -1 ? second : 0));
        }

        // Only a successful parse sets the format text on the result.
        result.SetLabel(format.ToString());
        return result.Payload();
    }

    /// <summary>
    /// Gets the result holder.
    /// </summary>
    /// <returns></returns>
    internal SessionState2 GetResultBuilder() {
        // Returns the same holder that Parse fills, so its contents change on the next Parse call.
        return result;
    }

    /// <summary>
    /// Copies the text between two positions into the format, quoting literal characters.
    /// </summary>
    /// <param name="start">The start index.</param>
    /// <param name="end">The end index.</param>
    /// <param name="escapeSlash">if set to <c>true</c> a slash that is not the date separator is escaped.</param>
    private void AppendLiteral(int start, int end, bool escapeSlash) {
        // An empty range leaves the format unchanged.
        if (start == end)
            return;

        // If the format already ends in a closing quote, that quote is removed so new literal
        // letters join the same quoted run.
        bool quoted = format.Length > 0 && format[format.Length - 1] == '"';

        if (quoted)
            format.Length = format.Length - 1;

        // Copying a space, the letters de and another space into an empty format yields a space,
        // then de inside double quotes, then a space.
        while (start < end) {
            char c = chars[start];

            // Space, comma, hyphen, period and colon are written bare and end any open quoted run;
            // every other character except a slash is placed inside double quotes.
            switch (c) {
                case ' ':
                case ',':
                case '-':
                case '.':
                case ':':
                    if (quoted) {
                        format.Append('"');
                        quoted = false;
                    }
                    break;
                case '/':
                    // A slash is written bare when escaping is off or ajgr() is itself '/';
                    // otherwise it gets a backslash unless it falls inside an open quoted run. The
                    // date part appenders pass true, and the time part appenders pass false.
                    if (!escapeSlash || chars[start] == formatSettings.ajgr()) {
                        if (quoted) {
                            format.Append('"');
                            quoted = false;
                        }
                    }
                    else if (!quoted) {
                        format.Append('\\');
                    }
                    break;
                default:
                    if (!quoted) {
                        format.Append('"');
                        quoted = true;
                    }
                    break;
            }

            format.Append(chars[start]);
            start++;
        }

        // A run still open at the end of the range is closed; the next call may reopen it.
        if (quoted)
            format.Append('"');
    }

    /// <summary>
    /// Appends the text that follows the token with the given index.
    /// </summary>
    /// <param name="index">The token index.</param>
    /// <param name="escapeSlash">if set to <c>true</c> a slash is escaped.</param>
    private void AppendSeparator(int index, bool escapeSlash) {
        // Copies the text between this token and the next one in the segment; the last token has
        // no following text here, and Parse copies whatever follows it.
        if (index < tokenCount - 1)
            AppendLiteral(tokenEnds[index], tokenStarts[index + 1], escapeSlash);
    }

    /// <summary>
    /// Determines the hour, minute and second parts and appends their format.
    /// </summary>
    /// <param name="hourFirst">if set to <c>true</c> two parts are read as hour and minute.</param>
    private void FormatTime(bool hourFirst) {
        // Three tokens: either all three roles are bound by markers or none is, and none means
        // hour, minute and second in that order. A partial binding sets minute to -1, which
        // callers read as failure.
        if (tokenCount > 2) {
            if (hour >= 0) {
                if (minute < 0 || second < 0) {
                    minute = -1;
                    return;
                }
            }
            else {
                if (minute > -1 || second > -1) {
                    minute = -1;
                    return;
                }

                hour = 0;
                minute = 1;
                second = 2;
            }
        }
        else {
            // Two tokens: a bound minute needs a bound hour or second beside it, and a bound hour
            // or second needs a bound minute. With nothing bound, hourFirst picks hour and minute,
            // or else minute and second.
            if (tokenCount <= 1) {
                minute = -1;
                return;
            }

            if (minute >= 0) {
                if (hour < 0 && second < 0) {
                    minute = -1;
                    return;
                }
            }
            else {
                if (hour >= 0 || second >= 0) {
                    minute = -1;
                    return;
                }

                if (hourFirst) {
                    hour = 0;
                    minute = 1;
                }
                else {
                    minute = 0;
                    second = 1;
                }
            }
        }

        // The appends run while the role fields still hold token indexes.
        AppendTimeFormat();

        if (minute < 0)
            return;

        // After the format is written, the indexes are replaced by values. More than one part
        // equal to 60 fails, so 10:60 is kept but 60:60 is rejected.
        int sixties = 0;

        minute = tokenValues[minute];
        if (minute == 60)
            sixties++;

        if (hour > -1) {
            hour = tokenValues[hour];
            if (hour == 60)
                sixties++;
        }

        if (second > -1) {
            second = tokenValues[second];
            if (second == 60)
                sixties++;
        }

        if (sixties > 1)
            minute = -1;
    }

    /// <summary>
    /// Appends the time parts in the order in which they were found.
    /// </summary>
    private void AppendTimeFormat() {
        // Accepts six arrangements of the hour, minute and second indexes and appends each part in
        // text order, so AppendSeparator copies the gap after each. Two tokens read hour first
        // give hour 0, minute 1 and second -1, which takes the first case. Any other arrangement
        // sets minute to -1.
        switch (hour) {
            case 0:
                switch (minute) {
                    case 1:
                        if (second <= -1 || second == 2) {
                            AppendHour();
                            AppendMinute();
                            AppendSecond();
                            return;
                        }
                        break;
                    case 2:
                        if (second == 1) {
                            AppendHour();
                            AppendSecond();
                            AppendMinute();
                            return;
                        }
                        break;
                }
                break;
            case 1:
                switch (minute) {
                    case 0:
                        if (second <= -1 || second == 2) {
                            AppendMinute();
                            AppendHour();
                            AppendSecond();
                            return;
                        }
                        break;
                    case 2:
                        if (second == 0) {
                            AppendSecond();
                            AppendHour();
                            AppendMinute();
                            return;
                        }
                        break;
                }
                break;
            default:
                switch (minute) {
                    case 0:
                        if (second == 1) {
                            AppendMinute();
                            AppendSecond();
                            AppendHour();
                            return;
                        }
                        break;
                    case 1:
                        if (second == 0) {
                            AppendSecond();
                            AppendMinute();
                            AppendHour();
                            return;
                        }
                        break;
                }
                break;
        }

        minute = -1;
    }

    /// <summary>
    /// Writes nothing when no hour is bound, as in a minute-and-second time.
    /// </summary>
    private void AppendHour() {
        if (hour < 0)
            return;

        // The code depends on whether the hour value exceeds 23 or has a leading zero, such as 07;
        // otherwise a single 'h' is written.
        if (tokenValues[hour] > 23)
            format.Append("");
        else if (tokenValues[hour] < 10 && tokenEnds[hour] - tokenStarts[hour] > 1)
            format.Append("");
        else
            format.Append('h');

        AppendSeparator(hour, false);
    }

    private void AppendMinute() {
        // Writes 'm' unless the minute token spans more than one character and either it or the
        // seconds token has a leading zero. For minutes 30 with seconds 05, the minute takes the
        // other code.
        if (tokenEnds[minute] - tokenStarts[minute] > 1
            && (tokenValues[minute] < 10
                || (second > -1 && tokenValues[second] < 10 && tokenEnds[second] - tokenStarts[second] > 1)))
            format.Append("");
        else
            format.Append('m');

        AppendSeparator(minute, false);
    }

    private void AppendSecond() {
        if (second < 0)
            return;

        // Mirrors AppendMinute with the roles swapped, and writes nothing when no second is bound.
        if (tokenEnds[second] - tokenStarts[second] > 1
            && (tokenValues[second] < 10
                || (minute > -1 && tokenValues[minute] < 10 && tokenEnds[minute] - tokenStarts[minute] > 1)))
            format.Append("");
        else
            format.Append('s');

        AppendSeparator(second, false);
    }

    /// <summary>
    /// Determines the day, month and year parts of a date string and appends their format.
    /// </summary>
    private void FormatDate() {
        // With fewer than two tokens, nothing is resolved or written.
        if (tokenCount < 2)
            return;

        // An unbound year is taken from the first token above 31, since no day or month can be
        // that large.
        if (year < 0) {
            for (int i = 0; i < tokenCount; i++) {
                if (tokenValues[i] > 31) {
                    year = i;
                    break;
                }
            }
        }

        // Once the year is known, the first other token above 12 must be the day.
        if (day < 0 && year > -1) {
            for (int i = 0; i < tokenCount; i++) {
                if (i != year && tokenValues[i] > 12) {
                    day = i;
                    break;
                }
            }
        }

        bool validate;

        // Each branch below fills in the unbound roles from the bound ones and the configured
        // order, checks them with the IsValid methods, and appends the codes in text order. Any
        // failure sets month to -1, the signal every caller tests.
        switch (tokenCount) {
            case 2:
                // Two tokens with a known year: the other token is the month, and no day is
                // written.
                switch (year) {
                    case 0:
                        month = 1;
                        if (!IsValidYear() || !IsValidMonth()) {
                            month = -1;
                            return;
                        }
                        AppendYear();
                        AppendMonth();
                        break;
                    case 1:
                        month = 0;
                        if (!IsValidYear() || !IsValidMonth()) {
                            month = -1;
                            return;
                        }
                        AppendMonth();
                        AppendYear();
                        break;
                    default:
                        // Two tokens, no year, month bound: the other token is a day if it fits
                        // the month, and otherwise it must be a year of 2 or 4 characters.
                        switch (month) {
                            case 0:
                                if (!IsValidMonth()) {
                                    month = -1;
                                    return;
                                }
                                day = 1;
                                if (IsValidDay()) {
                                    AppendMonth();
                                    AppendDay();
                                }
                                else {
                                    day = -1;
                                    year = 1;
                                    if (!IsValidYear()) {
                                        month = -1;
                                        return;
                                    }
                                    AppendMonth();
                                    AppendYear();
                                }
                                break;
                            case 1:
                                if (!IsValidMonth()) {
                                    month = -1;
                                    return;
                                }
                                day = 0;
                                if (IsValidDay()) {
                                    AppendDay();
                                    AppendMonth();
                                }
                                else {
                                    day = -1;
                                    year = 0;
                                    if (!IsValidYear()) {
                                        month = -1;
                                        return;
                                    }
                                    AppendYear();
                                    AppendMonth();
                                }
                                break;
                            default:
                                switch (day) {
                                    // Day bound: the other token is the month and must be 1 to 12.
                                    case 0:
                                        month = 1;
                                        if (!IsValidMonth() || !IsValidDay()) {
                                            month = -1;
                                            return;
                                        }
                                        AppendDay();
                                        AppendMonth();
                                        break;
                                    case 1:
                                        month = 0;
                                        if (!IsValidMonth() || !IsValidDay()) {
                                            month = -1;
                                            return;
                                        }
                                        AppendMonth();
                                        AppendDay();
                                        break;
                                    default:
                                        // Nothing bound: the order decides which token is the
                                        // month, with a swap if that value is not 1 to 12, and a
                                        // token that cannot be a day becomes the year. Under DMY,
                                        // tokens 2 and 30 give month index 1, value 30, invalid,
                                        // so month becomes index 0; 30 exceeds February's days, so
                                        // it is taken as a two-character year.
                                        month = IsMonthBeforeDay() ? 0 : 1;
                                        day = 1 - month;
                                        if (!IsValidMonth()) {
                                            day = month;
                                            month = 1 - day;
                                            if (!IsValidMonth()) {
                                                month = -1;
                                                return;
                                            }
                                        }

                                        if (IsValidDay()) {
                                            if (month == 0) {
                                                AppendMonth();
                                                AppendDay();
                                            }
                                            else {
                                                AppendDay();
                                                AppendMonth();
                                            }
                                        }
                                        else {
                                            year = day;
                                            day = -1;
                                            if (!IsValidYear()) {
                                                month = -1;
                                                return;
                                            }
                                            if (month == 0) {
                                                AppendMonth();
                                                AppendYear();
                                            }
                                            else {
                                                AppendYear();
                                                AppendMonth();
                                            }
                                        }
                                        break;
                                }
                                break;
                        }
                        break;
                }
                break;
            case 3:
                // Three tokens with a known year: the other two are month and day, chosen from
                // what is bound and then by the order, with a swap when the month is out of range.
                switch (year) {
                    case 0:
                        if (!IsValidYear()) {
                            month = -1;
                            return;
                        }
                        validate = true;
                        if (month < 0) {
                            if (day < 0) {
                                // With 2024, 5 and 6 under DMY, month is index 2 and day is index
                                // 1, both valid, so the codes go year, day, month.
                                month = IsMonthBeforeDay() ? 1 : 2;
                                day = 3 - month;
                                if (!IsValidMonth()) {
                                    day = month;
                                    month = 3 - day;
                                    if (!IsValidMonth()) {
                                        month = -1;
                                        return;
                                    }
                                }
                                if (!IsValidDay()) {
                                    month = -1;
                                    return;
                                }
                                // validate is cleared because month and day were both just
                                // checked.
                                validate = false;
                            }
                            else {
                                month = 3 - day;
                            }
                        }
                        else if (day < 0) {
                            day = 3 - month;
                        }

                        if (validate && (!IsValidMonth() || !IsValidDay())) {
                            month = -1;
                            return;
                        }

                        AppendYear();
                        if (month == 1) {
                            AppendMonth();
                            AppendDay();
                        }
                        else {
                            AppendDay();
                            AppendMonth();
                        }
                        break;
                    case 1:
                        if (!IsValidYear()) {
                            month = -1;
                            return;
                        }
                        validate = true;
                        if (month < 0) {
                            if (day < 0) {
                                month = IsMonthBeforeDay() ? 0 : 2;
                                day = 2 - month;
                                if (!IsValidMonth()) {
                                    day = month;
                                    month = 2 - day;
                                    if (!IsValidMonth()) {
                                        month = -1;
                                        return;
                                    }
                                }
                                if (!IsValidDay()) {
                                    month = -1;
                                    return;
                                }
                                validate = false;
                            }
                            else {
                                month = 2 - day;
                            }
                        }
                        else if (day < 0) {
                            day = 2 - month;
                        }

                        if (validate && (!IsValidMonth() || !IsValidDay())) {
                            month = -1;
                            return;
                        }

                        // A year in the middle yields month-year-day or day-year-month.
                        if (month == 0) {
                            AppendMonth();
                            AppendYear();
                            AppendDay();
                        }
                        else {
                            AppendDay();
                            AppendYear();
                            AppendMonth();
                        }
                        break;
                    // A year last: month and day fill the first two slots, and the year code
                    // follows them.
                    case 2:
                        if (!IsValidYear()) {
                            month = -1;
                            return;
                        }
                        validate = true;
                        if (month < 0) {
                            if (day < 0) {
                                month = IsMonthBeforeDay() ? 0 : 1;
                                day = 1 - month;
                                if (!IsValidMonth()) {
                                    day = month;
                                    month = 1 - day;
                                    if (!IsValidMonth()) {
                                        month = -1;
                                        return;
                                    }
                                }
                                if (!IsValidDay()) {
                                    month = -1;
                                    return;
                                }
                                validate = false;
                            }
                            else {
                                month = 1 - day;
                            }
                        }
                        else if (day < 0) {
                            day = 1 - month;
                        }

                        if (validate && (!IsValidMonth() || !IsValidDay())) {
                            month = -1;
                            return;
                        }

                        if (month == 0) {
                            AppendMonth();
                            AppendDay();
                        }
                        else {
                            AppendDay();
                            AppendMonth();
                        }
                        AppendYear();
                        break;
                    // No year: the bound month or day and the width of the last token decide where
                    // the year goes. A one-digit last token is steered away from the year role,
                    // which needs 2 or 4 characters.
                    default:
                        switch (month) {
                            case 0:
                                if (!IsValidMonth()) {
                                    month = -1;
                                    return;
                                }
                                validate = true;
                                if (day < 0) {
                                    // Month first: the day is the last token when that token has
                                    // one digit or the order is MYD, and the middle token
                                    // otherwise; if the chosen day fails, day and year swap and
                                    // both are checked.
                                    if ((tokenValues[2] < 10 && tokenEnds[2] - tokenStarts[2] == 1) || formatSettings.ajgq() == DateOrder.MYD)
                                        day = 2;
                                    else
                                        day = 1;
                                    year = 3 - day;
                                    if (!IsValidYear()) {
                                        month = -1;
                                        return;
                                    }
                                    if (IsValidDay()) {
                                        validate = false;
                                    }
                                    else {
                                        day = year;
                                        year = 3 - day;
                                    }
                                }
                                else {
                                    year = 3 - day;
                                }

                                if (validate && (!IsValidYear() || !IsValidDay())) {
                                    month = -1;
                                    return;
                                }

                                AppendMonth();
                                if (day == 1) {
                                    AppendDay();
                                    AppendYear();
                                }
                                else {
                                    AppendYear();
                                    AppendDay();
                                }
                                break;
                            case 1:
                                if (!IsValidMonth()) {
                                    month = -1;
                                    return;
                                }
                                validate = true;
                                if (day < 0) {
                                    // Month in the middle: the day is the last token when it has
                                    // one digit. Otherwise it is the first token when the order
                                    // puts the day before the year or the month token spans more
                                    // than two characters, and the last token in all other cases.
                                    if (tokenValues[2] < 10 && tokenEnds[2] - tokenStarts[2] == 1)
                                        day = 2;
                                    else
                                        day = IsDayBeforeYear() || tokenEnds[1] - tokenStarts[1] > 2 ? 0 : 2;
                                    year = 2 - day;
                                    if (!IsValidYear()) {
                                        month = -1;
                                        return;
                                    }
                                    if (IsValidDay()) {
                                        validate = false;
                                    }
                                    else {
                                        day = year;
                                        year = 2 - day;
                                    }
                                }
                                else {
                                    year = 2 - day;
                                }

                                if (validate && (!IsValidYear() || !IsValidDay())) {
                                    month = -1;
                                    return;
                                }

                                if (day == 0) {
                                    AppendDay();
                                    AppendMonth();
                                    AppendYear();
                                }
                                else {
                                    AppendYear();
                                    AppendMonth();
                                    AppendDay();
                                }
                                break;
                            case 2:
                                if (!IsValidMonth()) {
                                    month = -1;
                                    return;
                                }
                                validate = true;
                                if (day < 0) {
                                    // Month last: the order alone picks the day from the first two
                                    // tokens.
                                    day = IsDayBeforeYear() ? 0 : 1;
                                    year = 1 - day;
                                    if (!IsValidYear()) {
                                        month = -1;
                                        return;
                                    }
                                    if (IsValidDay()) {
                                        validate = false;
                                    }
                                    else {
                                        day = year;
                                        year = 1 - day;
                                    }
                                }
                                else {
                                    year = 1 - day;
                                }

                                if (validate && (!IsValidYear() || !IsValidDay())) {
                                    month = -1;
                                    return;
                                }

                                if (day == 0) {
                                    AppendDay();
                                    AppendYear();
                                }
                                else {
                                    AppendYear();
                                    AppendDay();
                                }
                                AppendMonth();
                                break;
                            default:
                                // Month unbound but day bound: month and year share the other two
                                // slots, steered by a one-digit last token or by the configured
                                // order, and swapped when the first choice gives no valid month.
                                switch (day) {
                                    case 0:
                                        if ((tokenValues[2] < 10 && tokenEnds[2] - tokenStarts[2] == 1) || formatSettings.ajgq() == DateOrder.DYM)
                                            month = 2;
                                        else
                                            month = 1;
                                        year = 3 - month;
                                        if (!IsValidYear()) {
                                            month = -1;
                                            return;
                                        }
                                        if (!IsValidMonth()) {
                                            year = month;
                                            month = 3 - year;
                                            if (!IsValidYear() || !IsValidMonth()) {
                                                month = -1;
                                                return;
                                            }
                                        }

                                        AppendDay();
                                        if (month == 1) {
                                            AppendMonth();
                                            AppendYear();
                                        }
                                        else {
                                            AppendYear();
                                            AppendMonth();
                                        }
                                        break;
                                    case 1:
                                        if ((tokenValues[2] < 10 && tokenEnds[2] - tokenStarts[2] == 1) || formatSettings.ajgq() == DateOrder.YDM)
                                            month = 2;
                                        else
                                            month = 1;
                                        year = 2 - month;
                                        if (!IsValidYear()) {
                                            month = -1;
                                            return;
                                        }
                                        if (!IsValidMonth()) {
                                            year = month;
                                            month = 2 - year;
                                            if (!IsValidYear() || !IsValidMonth()) {
                                                month = -1;
                                                return;
                                            }
                                        }

                                        if (month == 0) {
                                            AppendMonth();
                                            AppendDay();
                                            AppendYear();
                                        }
                                        else {
                                            AppendYear();
                                            AppendDay();
                                            AppendMonth();
                                        }
                                        break;
                                    case 2:
                                        if ((tokenValues[0] < 10 && tokenEnds[1] - tokenStarts[0] == 1) || formatSettings.ajgq() == DateOrder.MYD)
                                            month = 0;
                                        else
                                            month = 1;
                                        year = 1 - month;
                                        if (!IsValidYear()) {
                                            month = -1;
                                            return;
                                        }
                                        if (!IsValidMonth()) {
                                            year = month;
                                            month = 1 - year;
                                            if (!IsValidYear() || !IsValidMonth()) {
                                                month = -1;
                                                return;
                                            }
                                        }

                                        if (month == 0) {
                                            AppendMonth();
                                            AppendYear();
                                        }
                                        else {
                                            AppendYear();
                                            AppendMonth();
                                        }
                                        AppendDay();
                                        break;
                                    default:
                                        // Nothing bound and no token above 31: whole date orders
                                        // are tried in turn.
                                        ResolveDateOrder();
                                        if (month < 0)
                                            return;
                                        break;
                                }
                                break;
                        }
                        break;
                }
                break;
        }

        if (month < 0)
            return;

        // The role fields switch from token indexes to values here, so all appends must already
        // have run. An unbound day becomes 1.
        month = tokenValues[month];

        if (day >= 0)
            day = tokenValues[day];
        else
            day = 1;

        // GetYear reads year as an index, so it runs last; afterwards year holds the full year.
        year = GetYear();
    }

    /// <summary>
    /// Determines if the month comes before the day in the current date order.
    /// </summary>
    /// <returns></returns>
    private bool IsMonthBeforeDay() {
        // DMY, YDM and DYM put the day first; every other DateOrder value counts as month first.
        switch (formatSettings.ajgq()) {
            case DateOrder.DMY:
            case DateOrder.YDM:
            case DateOrder.DYM:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Determines if the day comes before the year in the current date order.
    /// </summary>
    /// <returns></returns>
    private bool IsDayBeforeYear() {
        // YMD, YDM and MYD put the year before the day; every other value counts as day first.
        switch (formatSettings.ajgq()) {
            case DateOrder.YMD:
            case DateOrder.YDM:
            case DateOrder.MYD:
                return false;
        }
        return true;
    }

    /// <summary>
    /// Reads the month token through the month index, so it must run before FormatDate converts
    /// that index. February follows the leap rule on GetYear. Months 1 to 7 get 30 + value % 2 and
    /// months 8 to 12 get 31 - value % 2, so April gives 30 + 0 = 30 and September gives 31 - 1 =
    /// 30.
    /// </summary>
    private int DaysInMonth() {
        int value = tokenValues[month];

        if (value == 2) {
            if (System.DateTime.IsLeapYear(GetYear()))
                return 29;

            return 28;
        }

        if (value < 8)
            return 30 + value % 2;

        return 31 - value % 2;
    }

    /// <summary>
    /// If no year is specified, current year is returned.
    /// </summary>
    /// <returns></returns>
    private int GetYear() {
        int value;

        // A year token of fewer than three characters is shifted by context.aetx().
        if (year >= 0) {
            value = tokenValues[year];

            if (tokenEnds[year] - tokenStarts[year] < 3) {
                // The year has only 2 digits
                value += context.aetx();
            }

            return value;
        }

        // With no year token, today's year is used, which also decides February's length.
        value = System.DateTime.Today.Year;

        return value;
    }

    /// <summary>
    /// Accepts 0 to 9999 written with exactly 2 or 4 characters, so 7 or 024 fail as years.
    /// </summary>
    private bool IsValidYear() {
        if (tokenValues[year] < 0)
            return false;

        if (tokenValues[year] > 9999)
            return false;

        switch (tokenEnds[year] - tokenStarts[year]) {
            case 2:
            case 4:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Accepts values 1 to 12; a token of 3 or more characters is rejected only when it begins with
    /// '0'.
    /// </summary>
    private bool IsValidMonth() {
        if (tokenValues[month] <= 0)
            return false;

        if (tokenValues[month] >= 13)
            return false;

        if (tokenEnds[month] - tokenStarts[month] < 3)
            return true;

        return chars[tokenStarts[month]] != '0';
    }

    /// <summary>
    /// Accepts 1 up to the month's length, written with at most two characters; month must already
    /// be a valid index.
    /// </summary>
    private bool IsValidDay() {
        if (tokenValues[day] <= 0)
            return false;

        if (tokenValues[day] > DaysInMonth())
            return false;

        return tokenEnds[day] - tokenStarts[day] < 3;
    }

    /// <summary>
    /// Appends the year format to the format string.
    /// </summary>
    private void AppendYear() {
        // The code depends only on whether the token spans more than two characters; a slash after
        // it is escaped unless it matches ajgr().
        if (tokenEnds[year] - tokenStarts[year] > 2)
            format.Append("");
        else
            format.Append("");

        AppendSeparator(year, true);
    }

    /// <summary>
    /// Appends the month format to the format string.
    /// </summary>
    private void AppendMonth() {
        // The code depends on token length. One character gives 'm'. Two characters give 'm'
        // unless the month or the day has a leading zero. Three characters and anything longer
        // each get their own code.
        switch (tokenEnds[month] - tokenStarts[month]) {
            case 1:
                format.Append('m');
                break;
            case 2:
                if (tokenValues[month] < 10 || (day > -1 && tokenValues[day] < 10 && tokenEnds[day] - tokenStarts[day] > 1))
                    format.Append("");
                else
                    format.Append('m');
                break;
            case 3:
                format.Append("");
                break;
            default:
                format.Append("");
                break;
        }

        AppendSeparator(month, true);
    }

    /// <summary>
    /// Appends the day format to the format string.
    /// </summary>
    private void AppendDay() {
        // A one-character day gives 'd'. Longer tokens get 'd' unless the day has a leading zero
        // or the month is a two-character value below 10.
        int length = tokenEnds[day] - tokenStarts[day];

        if (length == 1)
            format.Append('d');
        else if (tokenValues[day] < 10 || (month > -1 && tokenValues[month] < 10 && tokenEnds[month] - tokenStarts[month] == 2))
            format.Append("");
        else
            format.Append('d');

        AppendSeparator(day, true);
    }

    /// <summary>
    /// Tries the configured date order first and then the other orders.
    /// </summary>
    private void ResolveDateOrder() {
        // The configured order is tried first, and each fallback runs only while month is still
        // -1; MYD and DYM are tried only when one of them is configured. Under DMY, 05, 06 and 07
        // give day 5, month 6 and a two-character year 07 on the first try.
        ApplyDateOrder(formatSettings.ajgq());
        if (month > -1)
            return;

        switch (formatSettings.ajgq()) {
            case DateOrder.YMD:
                ApplyDateOrder(DateOrder.MDY);
                if (month > -1)
                    return;
                ApplyDateOrder(DateOrder.DMY);
                if (month > -1)
                    return;
                ApplyDateOrder(DateOrder.YDM);
                break;
            case DateOrder.DMY:
                ApplyDateOrder(DateOrder.MDY);
                if (month > -1)
                    return;
                ApplyDateOrder(DateOrder.YMD);
                if (month > -1)
                    return;
                ApplyDateOrder(DateOrder.YDM);
                break;
            case DateOrder.MDY:
                ApplyDateOrder(DateOrder.DMY);
                if (month > -1)
                    return;
                ApplyDateOrder(DateOrder.YMD);
                if (month > -1)
                    return;
                ApplyDateOrder(DateOrder.YDM);
                break;
            case DateOrder.YDM:
                ApplyDateOrder(DateOrder.DMY);
                if (month > -1)
                    return;
                ApplyDateOrder(DateOrder.YMD);
                if (month > -1)
                    return;
                ApplyDateOrder(DateOrder.MDY);
                break;
            case DateOrder.MYD:
                ApplyDateOrder(DateOrder.DYM);
                if (month > -1)
                    return;
                ApplyDateOrder(DateOrder.DMY);
                if (month > -1)
                    return;
                ApplyDateOrder(DateOrder.MDY);
                if (month > -1)
                    return;
                ApplyDateOrder(DateOrder.YMD);
                if (month > -1)
                    return;
                ApplyDateOrder(DateOrder.YDM);
                break;
            case DateOrder.DYM:
                ApplyDateOrder(DateOrder.MYD);
                if (month > -1)
                    return;
                ApplyDateOrder(DateOrder.DMY);
                if (month > -1)
                    return;
                ApplyDateOrder(DateOrder.MDY);
                if (month > -1)
                    return;
                ApplyDateOrder(DateOrder.YMD);
                if (month > -1)
                    return;
                ApplyDateOrder(DateOrder.YDM);
                break;
        }
    }

    /// <summary>
    /// Assigns the three date parts in the given order and appends their format when they are valid.
    /// </summary>
    /// <param name="order">The date order.</param>
    private void ApplyDateOrder(DateOrder order) {
        // Assigns all three indexes for the given order and appends only when year, month and day
        // all validate. A failure resets just month to -1, and the next attempt overwrites the
        // other two.
        switch (order) {
            case DateOrder.YMD:
                year = 0;
                month = 1;
                day = 2;
                if (!IsValidYear() || !IsValidMonth() || !IsValidDay()) {
                    month = -1;
                    return;
                }
                AppendYear();
                AppendMonth();
                AppendDay();
                break;
            case DateOrder.DMY:
                day = 0;
                month = 1;
                year = 2;
                if (!IsValidYear() || !IsValidMonth() || !IsValidDay()) {
                    month = -1;
                    return;
                }
                AppendDay();
                AppendMonth();
                AppendYear();
                break;
            case DateOrder.MDY:
                month = 0;
                day = 1;
                year = 2;
                if (!IsValidYear() || !IsValidMonth() || !IsValidDay()) {
                    month = -1;
                    return;
                }
                AppendMonth();
                AppendDay();
                AppendYear();
                break;
            case DateOrder.YDM:
                year = 0;
                day = 1;
                month = 2;
                if (!IsValidYear() || !IsValidMonth() || !IsValidDay()) {
                    month = -1;
                    return;
                }
                AppendYear();
                AppendDay();
                AppendMonth();
                break;
            case DateOrder.MYD:
                month = 0;
                year = 1;
                day = 2;
                if (!IsValidYear() || !IsValidMonth() || !IsValidDay()) {
                    month = -1;
                    return;
                }
                AppendMonth();
                AppendYear();
                AppendDay();
                break;
            case DateOrder.DYM:
                day = 0;
                year = 1;
                month = 2;
                if (!IsValidYear() || !IsValidMonth() || !IsValidDay()) {
                    month = -1;
                    return;
                }
                AppendDay();
                AppendYear();
                AppendMonth();
                break;
        }
    }

    /// <summary>
    /// Determines if the character separates date parts.
    /// </summary>
    /// <param name="c">The character.</param>
    /// <returns>
    /// <c>true</c> if the character is a separator, otherwise <c>false</c>.
    /// </returns>
    private bool IsSeparator(char c) {
        // Space, comma, hyphen and slash always count as separators, and so does the ajgp()
        // character.
        switch (c) {
            case ' ':
            case ',':
            case '-':
            case '/':
                return true;
        }
        return c == formatSettings.ajgp();
    }

    /// <summary>
    /// Only resets month to -1, which every caller treats as no valid date in the segment.
    /// </summary>
    private void ClearMonth(int start, int end) {
        month = -1;
    }

    /// <summary>
    /// Only resets minute to -1, which every caller treats as no valid time in the segment.
    /// </summary>
    private void ClearMinute(int start, int end) {
        minute = -1;
    }

    /// <summary>
    /// Reads the label of the shared result holder, which Parse sets from the format text only on
    /// success.
    /// </summary>
    public string GetText() {
        return result.Label();
    }
}
