/// <summary>
/// Parses a date/time format pattern into an ordered list of handler parts, then formats a DateTime
/// by joining the output of those parts. Parse normalizes the pattern and scans it one character at
/// a time. Runs of ordinary date letters are grouped into culture-formatted strings. Meridiem
/// designators, elapsed-time brackets, fractional seconds, padding markers and some letter runs
/// become dedicated handlers, with nearby literal text attached as a prefix or suffix. Parse also
/// records state that later calls read: the elapsed-time and date-token flags, padding offsets, a
/// rounding amount and the latest date that can take it. Format depends on that state: it applies
/// rounding, gets a composite result from the base class, and rebuilds its text from the parts in
/// order.
/// </summary>
internal class DateTimePatternParser : DateHandler {
    internal DateTimePatternParser(FormatContext A_0, string A_1) : base(A_0, A_1) {
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override int[] GetIndexes() {
        // Null unless Parse collected at least one padding offset.
        return indexes;
    }
    internal override FormatPart Format(ExportOptions A_0, System.DateTime A_1, double A_2, bool A_3) {
        FormatPart result, part;
        System.Text.StringBuilder text;
        int position, index;
        // A_3 requests rounding. Above maxDate, adding the rounding amount would pass
        // DateTime.MaxValue and make AddMilliseconds throw, so the base formatter handles that
        // date and a composite result gets the overflow text instead.
        if (A_3 && roundingMilliseconds != 0 && HasDateTokens()) {
            if (A_1.CompareTo(maxDate) > 0) {
                result = base.Format(A_0, A_1, A_2, A_3);
                if (result.GetKind() == PartKind.Composite) {
                    result.SetText(A_0.GetOverflowText());
                }
                return result;
            }
            // Shifts the instant by half of the smallest displayed unit, e.g. with 'ss.0' the
            // amount is 50 ms, so 10:00:59.97 becomes 10:01:00.02 before any part sees it.
            A_1 = A_1.AddMilliseconds((double)roundingMilliseconds);
        }
        // Rounding was settled above, so false is passed here and to every part below.
        part = base.Format(A_0, A_1, A_2, false);
        // Only a composite result is rebuilt from the parts; any other kind is returned as the
        // base produced it.
        if (part.GetKind() != PartKind.Composite) {
            return part;
        }
        if (indexes != null) {
            part.SetIndexes(indexes);
        }
        text = new System.Text.StringBuilder();
        position = 0;
        // Parts are visited in pattern order. Number-kind parts are evaluated as doubles and
        // written through AppendValue, whose returned position is carried to the next such part.
        // Every other part formats the same, already shifted, date and its text is appended.
        for (index = 0; index < parts.Length; index++) {
            if (parts[index].GetKind() == PartKind.Number) {
                position = AppendValue(part, ((HandlerBase)(ExtendedHandler)parts[index]).Evaluate(A_0, System.TypeCode.Double, 0d), text, position);
            } else {
                FormatPart piece = ((DateHandler)parts[index]).Format(A_0, A_1, A_2, false);
                text.Append(piece.GetText());
            }
        }
        part.SetResult(PartKind.DateTime, text.ToString());
        return part;
    }
    protected override void Parse(char[] A_0, int A_1, int A_2) {
        // Resets the parse state, so each parse starts with no elapsed time, no date tokens and a
        // 500 ms rounding amount, which only fractional-second fields can lower.
        elapsedTime = false;
        hasDateTokens = false;
        roundingMilliseconds = 500;
        // These flags record what kind of run the shared buffer holds; every branch keeps at most
        // one of them set.
        bool pendingDate = false, pendingPadding = false;
        // Tokens collects strings (date-letter runs for culture formatting) and handler objects in
        // pattern order; offsets gathers padding offsets.
        System.Collections.ArrayList tokens = new System.Collections.ArrayList(3);
        System.Collections.ArrayList offsets = new System.Collections.ArrayList(3);
        System.Text.StringBuilder by = new System.Text.StringBuilder(A_2 - A_1);
        int start, end, unit;
        char ch, next;
        // The pattern is normalized into the buffer and rescanned from index 0, so every index
        // below refers to the normalized copy; the buffer is then cleared for reuse.
        Normalize(A_0, A_1, A_2, by);
        A_0 = by.ToString().ToCharArray();
        by.Length = 0;
        A_1 = 0;
        A_2 = A_0.Length;
        while (A_1 < A_2) {
            ch = A_0[A_1];
            switch (ch) {
                // Date letters extend the current date run, and a pending padding run is closed
                // first. Literal text already in the buffer stays inside the run without
                // unescaping.
                case 's':
                case 'y':
                case 'd':
                case 'g':
                case 'h':
                case 'm':
                case 'G':
                case 'H':
                    if (pendingPadding) {
                        FlushPadding(tokens, offsets, by);
                        pendingPadding = false;
                    }
                    pendingDate = true;
                    by.Append(A_0[A_1]);
                    A_1++;
                    break;
                // The padding marker consumes two characters: the marker itself and the
                // character after it, if any.
                case '_':
                case '*':
                    // A padding marker closes a date run as a string token, but literal text
                    // already in the buffer is kept and becomes part of the padding run.
                    if (pendingDate) {
                        tokens.Add(by.ToString());
                        by.Length = 0;
                        pendingDate = false;
                    }
                    pendingPadding = true;
                    by.Append(A_0[A_1]);
                    A_1++;
                    if (A_1 < A_2) {
                        by.Append(A_0[A_1]);
                        A_1++;
                    }
                    break;
                case 'a':
                case 'A':
                    // Every designator form needs at least three characters; with fewer left, the
                    // rest goes to CopyLiteral.
                    if (A_1 + 2 >= A_0.Length) {
                        A_1 = CopyLiteral(A_0, A_1, A_0.Length, by);
                        break;
                    }
                    next = A_0[A_1 + 1];
                    if (next == 'M' || next == 'm') {
                        // 'AM/PM' in any case becomes a meridiem token whose designators are the
                        // pattern's own text, e.g. 'am/PM' gives 'am' and 'PM'. Flag 128 is set
                        // whenever a meridiem is parsed and later decides how hour letters are
                        // folded.
                        if (A_0[A_1 + 2] == '/' && A_1 + 4 < A_0.Length
                            && (A_0[A_1 + 3] == 'p' || A_0[A_1 + 3] == 'P')
                            && (A_0[A_1 + 4] == 'm' || A_0[A_1 + 4] == 'M')) {
                            AddToken(tokens, offsets, by, pendingDate, pendingPadding, new MeridiemTokenFormatter(Context, null, null, new string(A_0, A_1, 2), new string(A_0, A_1 + 3, 2)));
                            pendingDate = pendingPadding = false;
                            SetFlag((short)128, true);
                            A_1 += 5;
                            break;
                        }
                    } else if (next == '/') {
                        // The 'A/P' form gives one-character designators and consumes three
                        // characters.
                        if (A_0[A_1 + 2] == 'p' || A_0[A_1 + 2] == 'P') {
                            AddToken(tokens, offsets, by, pendingDate, pendingPadding, new MeridiemTokenFormatter(Context, null, null, new string(A_0, A_1, 1), new string(A_0, A_1 + 2, 1)));
                            pendingDate = pendingPadding = false;
                            A_1 += 3;
                            SetFlag((short)128, true);
                            break;
                        }
                    } else if (next == 'a' || next == 'A') {
                        // A run of three or more a/A letters becomes an OptionalSegment whose flag
                        // is true for four or more, e.g. 'aaaa' gives true and 'aaa' false; 'aa'
                        // falls through to CopyLiteral.
                        end = A_1 + 2;
                        while (end < A_0.Length && (A_0[end] == 'A' || A_0[end] == 'a')) {
                            end++;
                        }
                        if (end - A_1 > 2) {
                            AddToken(tokens, offsets, by, pendingDate, pendingPadding, new OptionalSegment(Context, null, null, end - A_1 > 3));
                            pendingDate = pendingPadding = false;
                            A_1 = end;
                            break;
                        }
                    }
                    A_1 = CopyLiteral(A_0, A_1, A_0.Length, by);
                    break;
                case 'M':
                    // Exactly five M letters become a SeparatorSegment. Any other run length, such
                    // as 'MMM' or 'MMMMMM', is copied into the date run unchanged.
                    start = A_1;
                    A_1++;
                    while (A_1 < A_2 && A_0[A_1] == 'M') {
                        A_1++;
                    }
                    if (A_1 - start == 5) {
                        AddToken(tokens, offsets, by, pendingDate, pendingPadding, new SeparatorSegment(Context, null, null));
                        pendingDate = pendingPadding = false;
                        break;
                    }
                    if (pendingPadding) {
                        FlushPadding(tokens, offsets, by);
                        pendingPadding = false;
                    }
                    pendingDate = true;
                    for (; start < A_1; start++) {
                        by.Append('M');
                    }
                    break;
                case '[':
                    // '[' followed by h, m or s in either case opens an elapsed-time field with
                    // unit 0, 1 or 2; any other bracket is handed to Context.ParseBracket.
                    unit = -1;
                    if (A_1 + 1 < A_2) {
                        switch (A_0[A_1 + 1]) {
                            case 'h':
                            case 'H':
                                unit = 0;
                                break;
                            case 'm':
                            case 'M':
                                unit = 1;
                                break;
                            case 's':
                            case 'S':
                                unit = 2;
                                break;
                        }
                    }
                    if (unit <= -1) {
                        A_1 = Context.ParseBracket(A_0, A_1, A_2, by, false);
                        break;
                    }
                    elapsedTime = true;
                    // The width is the number of letters inside the brackets, e.g. '[hh]' gives
                    // start 2 and end 4, so width 2.
                    A_1 += 2;
                    start = A_1;
                    while (A_1 < A_2 && A_0[A_1] != ']') {
                        A_1++;
                    }
                    A_1++;
                    AddToken(tokens, offsets, by, pendingDate, pendingPadding, new ElapsedTimeFormat(Context, null, null, unit, A_1 - start));
                    pendingDate = pendingPadding = false;
                    break;
                case '.':
                    // A dot opens fractional seconds only right after 's', and the zeros that
                    // follow give the digit count. The rounding amount drops to 50 ms for one
                    // digit, to 5 for two, and to none for three or more; Min keeps the finest of
                    // several fields.
                    if (A_1 > 0 && A_0[A_1 - 1] == 's') {
                        A_1++;
                        start = A_1;
                        while (A_1 < A_2 && A_0[A_1] == '0') {
                            A_1++;
                        }
                        // With no zeros after the dot, the already skipped dot is appended as
                        // literal text.
                        if (A_1 > start) {
                            AddToken(tokens, offsets, by, pendingDate, pendingPadding, new FractionalSecondsFormatter(Context, null, null, A_1 - start));
                            pendingDate = pendingPadding = false;
                            switch (A_1 - start) {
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
                            break;
                        }
                        by.Append('.');
                        break;
                    }
                    by.Append('.');
                    A_1++;
                    break;
                case '\u4E0A':
                    if (A_1 + 4 < A_0.Length
                        && A_0[A_1 + 1] == DateConstants.ChineseAm[1]
                        && A_0[A_1 + 2] == '/'
                        && A_0[A_1 + 3] == DateConstants.ChinesePm[0]
                        && A_0[A_1 + 4] == DateConstants.ChinesePm[1]) {
                        AddToken(tokens, offsets, by, pendingDate, pendingPadding, new MeridiemTokenFormatter(Context, null, null, new string(A_0, A_1, 2), new string(A_0, A_1 + 3, 2)));
                        pendingDate = pendingPadding = false;
                        SetFlag((short)128, true);
                        A_1 += 5;
                        break;
                    }
                    by.Append(A_0[A_1]);
                    A_1++;
                    break;
                default:
                    A_1 = CopyLiteral(A_0, A_1, A_2, by);
                    break;
            }
        }
        // Closes the open buffer after the scan. A date run becomes a string token and a padding
        // run is flushed. Leftover literal text is unescaped into the last token's suffix, or
        // stands as a string token when no tokens exist.
        if (pendingDate) {
            tokens.Add(by.ToString());
        } else if (pendingPadding) {
            FlushPadding(tokens, offsets, by);
            pendingPadding = false;
        } else if (by.Length > 0) {
            if (tokens.Count > 0) {
                ((TextRecordBase)tokens[tokens.Count - 1]).Suffix(Unescape(by));
            } else {
                tokens.Add(by.ToString());
            }
        }
        if (tokens.Count > 0) {
            parts = new Handler[tokens.Count];
            for (int r = 0; r < parts.Length; r++) {
                // String tokens become culture date formatters. Hour letters are folded to 'h'
                // when a meridiem was parsed and to 'H' otherwise, e.g. 'HH:mm' alongside 'AM/PM'
                // becomes 'hh:mm'.
                if (tokens[r] is string) {
                    string s = (string)tokens[r];
                    char[] t = s.ToCharArray();
                    if (HasFlag((short)128)) {
                        if (HandlerBase.Replace(t, 0, t.Length, 'H', 'h')) {
                            s = new string(t);
                        }
                    } else if (HandlerBase.Replace(t, 0, t.Length, 'h', 'H')) {
                        s = new string(t);
                    }
                    parts[r] = new CultureDateFormatter(Context, s, false);
                    hasDateTokens = true;
                } else {
                    parts[r] = (Handler)tokens[r];
                    // A DateTime-kind handler can also supply date tokens; once one is found,
                    // later handlers are not asked.
                    if (!hasDateTokens && parts[r].GetKind() == PartKind.DateTime) {
                        hasDateTokens = ((DateHandler)parts[r]).HasDateTokens();
                    }
                }
            }
        }
        // Offsets are copied in the order the padding runs were flushed; indexes is assigned only
        // when there are any.
        if (offsets.Count > 0) {
            indexes = new int[offsets.Count];
            for (int x = 0; x < indexes.Length; x++) {
                indexes[x] = (int)offsets[x];
            }
        }
        // maxDate is the latest instant that can still take the rounding amount without passing
        // DateTime.MaxValue; Format checks it before adding.
        if (roundingMilliseconds > 0) {
            DateTimePatternParser thisarg = this;
            thisarg.maxDate = System.DateTime.MaxValue.AddMilliseconds((double)-roundingMilliseconds);
        }
    }
    /// <summary>
    /// Closes the buffer before adding a handler token: a pending date run becomes a string token,
    /// a padding run is flushed, and otherwise literal text is unescaped into the new token's
    /// prefix. The buffer is empty afterwards, and callers clear their pending flags.
    /// </summary>
    private void AddToken(System.Collections.ArrayList A_0, System.Collections.ArrayList A_1, System.Text.StringBuilder A_2, bool A_3, bool A_4, TextRecordBase A_5) {
        if (A_3) {
            A_0.Add((object)A_2.ToString());
            A_2.Length = 0;
        }
        else if (A_4) {
            FlushPadding(A_0, A_1, A_2);
        }
        else if (A_2.Length > 0) {
            A_5.Prefix(Unescape(A_2));
        }
        A_0.Add((object)A_5);
    }
    /// <summary>
    /// Turns the buffer into an ExtendedHandler token, clears the buffer, and appends each reported
    /// offset to the shared list that Parse later copies into indexes.
    /// </summary>
    private void FlushPadding(System.Collections.ArrayList A_0, System.Collections.ArrayList A_1, System.Text.StringBuilder A_2) {
        ExtendedHandler A_5 = new ExtendedHandler(Context, A_2.ToString());
        A_2.Length = 0;
        A_0.Add((object)A_5);
        int[] A_3 = A_5.GetOffsets();
        for (int index = 0; index < A_3.Length; index++) {
            int A_4 = A_3[index];
            A_1.Add((object)A_4);
        }
    }
    /// <summary>
    /// Removes quote pairs but keeps the text between them, and removes each backslash but keeps
    /// the character after it. For example, "ab"\c becomes abc and \" keeps the quote; an unclosed
    /// quote only loses its opening mark. The buffer is emptied because callers reuse it.
    /// </summary>
    private string Unescape(System.Text.StringBuilder A_0) {
        int num = 0;
        while (num < A_0.Length) {
            char ch = A_0[num];
            if (ch == '"') {
                A_0.Remove(num, 1);
                while (num < A_0.Length && A_0[num] != '"') {
                    num++;
                }
                if (num < A_0.Length) {
                    A_0.Remove(num, 1);
                }
            }
            else {
                if (ch == '\\') {
                    A_0.Remove(num, 1);
                }
                ++num;
            }
        }
        string str = A_0.ToString();
        A_0.Length = 0;
        return str;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override bool HasElapsedTime() {
        return elapsedTime;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsOptional() {
        return hasDateTokens;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override PartKind GetResultKind() {
        return PartKind.DateTime;
    }
    public override void UpdateCulture(CultureSettings A_0) {
        // Forwards the culture to every part in pattern order.
        for (int index = 0; index < parts.Length; index++) {
            Handler A_1 = parts[index];
            A_1.ApplyCulture(A_0);
        }
    }
}
