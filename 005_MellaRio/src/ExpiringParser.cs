/// <summary>
/// Turns a date/time format string into an ordered list of segments, then renders a DateTime
/// through them. The protected parse override scans the format one character at a time. It gathers
/// runs of date letters into plain patterns, which later become LocalizedDateFormat parts, and
/// '*'/'_' runs into TemplateWriter parts. Tokens such as A/P, AM/PM, runs of 'a', five 'M's,
/// bracketed [h]/[m]/[s] units and fractional seconds each get their own segment info. Parsing also
/// records the rounding step, whether elapsed units appeared, whether any part carries date fields,
/// and the templates' flags. The render override rounds the date and lets the base produce a
/// result; when that result is Custom, it rebuilds the result's text by joining each segment's
/// output in order.
/// </summary>
internal class ExpiringParser : DateFormatBase {
    /// <summary>
    /// Flags gathered from every TemplateWriter part in parse order; stays null when no template
    /// gave flags, and is then not pushed into the result.
    /// </summary>
    private int[] values;
    /// <summary>
    /// Milliseconds added before rendering: 500 by default, lowered to 50, 5 or 0 when the format
    /// shows one, two, or three or more fractional-second digits.
    /// </summary>
    private int roundingMilliseconds;
    /// <summary>
    /// Set when a bracketed [h], [m] or [s] unit was parsed; IsMarked returns it.
    /// </summary>
    private bool isElapsed;
    private Segment[] segments;
    /// <summary>
    /// True when a plain pattern part exists or a DateTime-kind segment reports date parts; the
    /// render method only rounds when it is set.
    /// </summary>
    private bool hasDateParts;
    /// <summary>
    /// Latest date that can take the rounding step without going past DateTime.MaxValue; assigned
    /// only when rounding is nonzero.
    /// </summary>
    private System.DateTime roundingLimit;

    internal ExpiringParser(FormatContext context, string format) : base(context, format) {
    }

    internal override int[] Values() {
        return values;
    }

    /// <summary>
    /// Rounding is applied once here, so the base and segment calls below get false and do not add
    /// it again.
    /// </summary>
    internal override CellValueSink __n5feceb66ffc86f38d952786c(FormatContext context, System.DateTime date, double number, bool applyRounding) {
        if (applyRounding && this.roundingMilliseconds != 0 && __n5feceb66ffc86f38d952786c()) {
            // Past roundingLimit, adding the step would go beyond DateTime.MaxValue, which
            // AddMilliseconds rejects with an exception, so the base call gets the date unrounded.
            if (date.CompareTo(this.roundingLimit) > 0) {
                CellValueSink overflow = base.__n5feceb66ffc86f38d952786c(context, date, number, applyRounding);
                if (overflow.arup() == ValueKind3.Custom) {
                    overflow.arun(context.fcq());
                }
                return overflow;
            }

            // Adds half of the smallest shown unit: with the default 500 ms, 10:15:29.600 becomes
            // 10:15:30.100; with two fractional digits, 5 ms turns 29.996 s into 30.001 s.
            date = date.AddMilliseconds((double)this.roundingMilliseconds);
        }

        CellValueSink result = base.__n5feceb66ffc86f38d952786c(context, date, number, false);
        // Only a Custom result has its text rebuilt from the segments; any other kind is returned
        // as the base produced it.
        if (result.arup() != ValueKind3.Custom) {
            return result;
        }

        if (this.values != null) {
            result.arun(this.values);
        }

        System.Text.StringBuilder text = new System.Text.StringBuilder();
        int position = 0;
        // Segments render in parse order onto one builder. Non-number segments render the date
        // themselves. Number-kind segments are TemplateWriter parts rendered with a zero double
        // and merged by the inherited helper, which takes the running position and returns the
        // next one.
        for (int index = 0; index < this.segments.Length; index++) {
            if (this.segments[index].__n3fdba35f04dc8c462986c992() != ValueKind3.Number) {
                CellValueSink part = ((DateFormatBase)this.segments[index]).__n5feceb66ffc86f38d952786c(context, date, number, false);
                text.Append(part.aruq());
            } else {
                position = this.__n5feceb66ffc86f38d952786c(result, ((TemplateWriter)this.segments[index]).__n5feceb66ffc86f38d952786c(context, System.TypeCode.Double, (object)0d), text, position);
            }
        }

        // The joined text is handed to the result with kind DateTime.
        result.arun(ValueKind3.DateTime, text.ToString());
        return result;
    }

    /// <summary>
    /// Resets all format-derived fields, copies the range through qiz into a buffer and scans that
    /// copy from zero. pendingPattern means the buffer holds date letters and pendingTemplate means
    /// it holds a '*'/'_' run; at most one is true, and every other token flushes them before
    /// adding its own part.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(char[] format, int index, int end) {
        this.isElapsed = false;
        this.hasDateParts = false;
        this.roundingMilliseconds = 500;
        bool pendingPattern = false;
        bool pendingTemplate = false;
        System.Collections.ArrayList parts = new System.Collections.ArrayList(3);
        System.Collections.ArrayList flagValues = new System.Collections.ArrayList(3);
        System.Text.StringBuilder buffer = new System.Text.StringBuilder(end - index);
        qiz(format, index, end, buffer);
        format = buffer.ToString().ToCharArray();
        buffer.Length = 0;
        index = 0;
        end = format.Length;

        while (index < end) {
            switch (format[index]) {
                // '*' and '_' take the following character, if any, along with them.
                case '*':
                case '_':
                    if (pendingPattern) {
                        parts.Add(buffer.ToString());
                        buffer.Length = 0;
                        pendingPattern = false;
                    }

                    pendingTemplate = true;
                    buffer.Append(format[index]);
                    index++;
                    if (index < end) {
                        buffer.Append(format[index]);
                        index++;
                    }
                    break;
                case '.':
                    // A dot is a fraction marker only right after 's': "ss.00" yields a two-digit
                    // segment and a 5 ms step, while "s." with no zeros keeps the dot as literal
                    // text.
                    if (index > 0 && format[index - 1] == 's') {
                        index++;
                        int digitStart = index;
                        while (index < end && format[index] == '0') {
                            index++;
                        }

                        if (index <= digitStart) {
                            buffer.Append('.');
                        } else {
                            int digits = index - digitStart;
                            AddSegment(parts, flagValues, buffer, pendingPattern, pendingTemplate, new MarkupSegmentInfo(qik, null, null, digits));
                            pendingPattern = false;
                            pendingTemplate = false;
                            // Min keeps the smallest step when several fractional fields appear;
                            // three or more digits turn rounding off.
                            switch (digits) {
                                case 1:
                                    this.roundingMilliseconds = System.Math.Min(50, this.roundingMilliseconds);
                                    break;
                                case 2:
                                    this.roundingMilliseconds = System.Math.Min(5, this.roundingMilliseconds);
                                    break;
                                default:
                                    this.roundingMilliseconds = 0;
                                    break;
                            }
                        }
                    } else {
                        buffer.Append('.');
                        index++;
                    }
                    break;
                case 'a':
                case 'A': {
                    // At most one character follows, so no A/P, AM/PM or 'aaa' form can fit and
                    // the character goes through qim.
                    if (index + 2 >= format.Length) {
                        index = qim(format, index, format.Length, buffer);
                        break;
                    }

                    char next = format[index + 1];
                    if (next == '/') {
                        if (format[index + 2] == 'p' || format[index + 2] == 'P') {
                            AddSegment(parts, flagValues, buffer, pendingPattern, pendingTemplate, new PairSegmentInfo(qik, null, null, new string(format, index, 1), new string(format, index + 2, 1)));
                            pendingPattern = false;
                            pendingTemplate = false;
                            index += 3;
                            // Flag 128 is set here and in the other AM/PM-style branches; it later
                            // decides the order in which hour letters are passed to FormatNode.
                            this.__n5feceb66ffc86f38d952786c((short)128, true);
                            break;
                        }
                    } else if (next == 'M' || next == 'm') {
                        if (format[index + 2] == '/' && index + 4 < format.Length
                            && (format[index + 3] == 'p' || format[index + 3] == 'P')
                            && (format[index + 4] == 'm' || format[index + 4] == 'M')) {
                            AddSegment(parts, flagValues, buffer, pendingPattern, pendingTemplate, new PairSegmentInfo(qik, null, null, new string(format, index, 2), new string(format, index + 3, 2)));
                            pendingPattern = false;
                            pendingTemplate = false;
                            this.__n5feceb66ffc86f38d952786c((short)128, true);
                            index += 5;
                            break;
                        }
                    } else if (next == 'A' || next == 'a') {
                        // Counts the run of 'a'/'A': three letters give a segment built with
                        // false, four or more with true, and a run of two falls through to qim.
                        int last = index + 2;
                        while (last < format.Length && (format[last] == 'A' || format[last] == 'a')) {
                            last++;
                        }

                        if (last - index > 2) {
                            AddSegment(parts, flagValues, buffer, pendingPattern, pendingTemplate, new QuoteSegmentInfo(qik, null, null, last - index > 3));
                            pendingPattern = false;
                            pendingTemplate = false;
                            index = last;
                            break;
                        }
                    }

                    index = qim(format, index, format.Length, buffer);
                    break;
                }
                // Same pair form as AM/PM, matched against characters of Markers.aqch and
                // Markers.aqci on either side of a '/'.
                case '\u4E0A':
                    if (index + 4 < format.Length
                        && format[index + 1] == Markers.aqch[1]
                        && format[index + 2] == '/'
                        && format[index + 3] == Markers.aqci[0]
                        && format[index + 4] == Markers.aqci[1]) {
                        AddSegment(parts, flagValues, buffer, pendingPattern, pendingTemplate, new PairSegmentInfo(qik, null, null, new string(format, index, 2), new string(format, index + 3, 2)));
                        pendingPattern = false;
                        pendingTemplate = false;
                        this.__n5feceb66ffc86f38d952786c((short)128, true);
                        index += 5;
                    } else {
                        buffer.Append(format[index]);
                        index++;
                    }
                    break;
                case 'G':
                case 'H':
                case 'd':
                case 'g':
                case 'h':
                case 'm':
                case 's':
                case 'y':
                    // A date letter ends any pending template and joins the current pattern run.
                    if (pendingTemplate) {
                        AddTemplate(parts, flagValues, buffer);
                        pendingTemplate = false;
                    }

                    pendingPattern = true;
                    buffer.Append(format[index]);
                    index++;
                    break;
                case 'M': {
                    int monthStart = index;
                    index++;
                    while (index < end && format[index] == 'M') {
                        index++;
                    }

                    // Exactly five 'M's become a spacer segment; runs of any other length are
                    // copied back as pattern letters.
                    if (index - monthStart == 5) {
                        AddSegment(parts, flagValues, buffer, pendingPattern, pendingTemplate, new SpacerSegmentInfo(qik, null, null));
                        pendingPattern = false;
                        pendingTemplate = false;
                    } else {
                        if (pendingTemplate) {
                            AddTemplate(parts, flagValues, buffer);
                            pendingTemplate = false;
                        }

                        pendingPattern = true;
                        for (; monthStart < index; monthStart++) {
                            buffer.Append('M');
                        }
                    }
                    break;
                }
                case '[': {
                    // unit is 0 for hours, 1 for minutes and 2 for seconds; anything else after
                    // '[' is handed to qik.xrn.
                    int unit = -1;
                    if (index + 1 < end) {
                        switch (format[index + 1]) {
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
                        index = qik.xrn(format, index, end, buffer, false);
                    } else {
                        this.isElapsed = true;
                        // Skips '[' and the first unit letter, then scans up to ']' and steps past
                        // it.
                        index += 2;
                        int unitStart = index;
                        while (index < end && format[index] != ']') {
                            index++;
                        }

                        index++;
                        // The length runs from the second unit letter through ']', which equals
                        // the number of unit letters: "[hh]" gives 2 and "[h]" gives 1.
                        AddSegment(parts, flagValues, buffer, pendingPattern, pendingTemplate, new LengthSegmentInfo(qik, null, null, unit, index - unitStart));
                        pendingPattern = false;
                        pendingTemplate = false;
                    }
                    break;
                }
                default:
                    index = qim(format, index, end, buffer);
                    break;
            }
        }

        // Flushes the buffer's leftovers. A pattern or template becomes its own part. Trailing
        // literal text becomes a part only when nothing else was parsed; otherwise it is unescaped
        // and attached to the last part through qje.
        if (pendingPattern) {
            parts.Add(buffer.ToString());
        } else if (pendingTemplate) {
            AddTemplate(parts, flagValues, buffer);
            pendingTemplate = false;
        } else if (buffer.Length > 0) {
            if (parts.Count <= 0) {
                parts.Add(buffer.ToString());
            } else {
                ((SegmentInfo)parts[parts.Count - 1]).qje(Unescape(buffer));
            }
        }

        if (parts.Count > 0) {
            this.segments = new Segment[parts.Count];
            for (int partIndex = 0; partIndex < this.segments.Length; partIndex++) {
                if (parts[partIndex] is string) {
                    string pattern = (string)parts[partIndex];
                    char[] patternChars = pattern.ToCharArray();
                    // With flag 128 set, the pattern characters go to FormatNode with 'H' then
                    // 'h', otherwise with 'h' then 'H'; the string is rebuilt only when that call
                    // returns true.
                    if (this.__n5feceb66ffc86f38d952786c((short)128)) {
                        if (FormatNode.__n5feceb66ffc86f38d952786c(patternChars, 0, patternChars.Length, 'H', 'h')) {
                            pattern = new string(patternChars);
                        }
                    } else if (FormatNode.__n5feceb66ffc86f38d952786c(patternChars, 0, patternChars.Length, 'h', 'H')) {
                        pattern = new string(patternChars);
                    }

                    // Every plain pattern counts as carrying date fields, so hasDateParts is set
                    // without a check here.
                    this.segments[partIndex] = new LocalizedDateFormat(qik, pattern, false);
                    this.hasDateParts = true;
                } else {
                    this.segments[partIndex] = (Segment)parts[partIndex];
                    // Other segments count only if they are DateTime-kind and report date parts
                    // themselves; once hasDateParts is true the check is skipped.
                    if (!this.hasDateParts && this.segments[partIndex].__n3fdba35f04dc8c462986c992() == ValueKind3.DateTime) {
                        this.hasDateParts = ((DateFormatBase)this.segments[partIndex]).__n5feceb66ffc86f38d952786c();
                    }
                }
            }
        }

        // Unboxes the collected ints into values; the field keeps its previous state when no
        // template supplied flags.
        if (flagValues.Count > 0) {
            this.values = new int[flagValues.Count];
            for (int valueIndex = 0; valueIndex < this.values.Length; valueIndex++) {
                this.values[valueIndex] = (int)flagValues[valueIndex];
            }
        }

        // With rounding off the limit is left unassigned; the render method does not read it then,
        // because it checks roundingMilliseconds first.
        if (this.roundingMilliseconds > 0) {
            this.roundingLimit = System.DateTime.MaxValue.AddMilliseconds((double)(-this.roundingMilliseconds));
        }
    }

    /// <summary>
    /// Closes whatever the buffer holds before adding segment: a pattern run becomes a string part,
    /// a template run a TemplateWriter, and plain literal text is unescaped and given to the new
    /// segment. The pending flags are passed by value, so callers must clear their own copies
    /// afterwards.
    /// </summary>
    private void AddSegment(System.Collections.ArrayList parts, System.Collections.ArrayList flagValues, System.Text.StringBuilder buffer, bool pendingPattern, bool pendingTemplate, SegmentInfo segment) {
        if (pendingPattern) {
            parts.Add(buffer.ToString());
            buffer.Length = 0;
        } else if (pendingTemplate) {
            AddTemplate(parts, flagValues, buffer);
        } else if (buffer.Length > 0) {
            segment.__n5feceb66ffc86f38d952786c(Unescape(buffer));
        }

        parts.Add(segment);
    }

    /// <summary>
    /// Wraps the buffer in a TemplateWriter, clears the buffer, and appends that template's flags
    /// to flagValues, so values holds the flags of all templates end to end.
    /// </summary>
    private void AddTemplate(System.Collections.ArrayList parts, System.Collections.ArrayList flagValues, System.Text.StringBuilder buffer) {
        TemplateWriter template = new TemplateWriter(this.qik, buffer.ToString());
        buffer.Length = 0;
        parts.Add(template);
        int[] flags = template.Flags();
        for (int index = 0; index < flags.Length; index++) {
            flagValues.Add(flags[index]);
        }
    }

    /// <summary>
    /// Removes double quotes while keeping quoted text as is, and removes each backslash outside
    /// quotes while keeping and skipping the character after it. For example, "a\b"\- becomes a\b-
    /// and a doubled backslash yields one. The buffer is cleared before returning.
    /// </summary>
    private string Unescape(System.Text.StringBuilder buffer) {
        int index = 0;
        while (index < buffer.Length) {
            char current = buffer[index];
            if (current == '"') {
                buffer.Remove(index, 1);
                while (index < buffer.Length && buffer[index] != '"') {
                    index++;
                }

                if (index < buffer.Length) {
                    buffer.Remove(index, 1);
                }
            } else {
                if (current == '\\') {
                    buffer.Remove(index, 1);
                }

                index++;
            }
        }

        string result = buffer.ToString();
        buffer.Length = 0;
        return result;
    }

    public override bool IsMarked() {
        return isElapsed;
    }

    public override bool __n5feceb66ffc86f38d952786c() {
        return hasDateParts;
    }

    public override ValueKind3 __n4e07408562bedb8b60ce05c1() {
        return ValueKind3.DateTime;
    }

    /// <summary>
    /// Passes source to every segment in order; segments is assigned only when parsing produced at
    /// least one part.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(DateInfoSource source) {
        Segment[] array = this.segments;
        for (int index = 0; index < array.Length; index++) {
            array[index].__n8527a891e224136950ff32ca(source);
        }
    }
}
