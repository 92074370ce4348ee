/*
 * Compiles a format string into an ordered list of child parts, then formats a date and a number
 * through them. Compile preprocesses the characters and scans them. Runs of date letters become
 * TagNode children, and runs started by '*' or '_' become ExpressionTemplate children. Recognised
 * tokens such as elapsed-time brackets, fractional seconds, AM/PM markers and five-M runs become
 * TextSegment children, and Compile also sets the rounding amount and the number offsets that
 * Format reads, so it must run first. Format lets the base class format, and only a Pending result
 * gets the children's output joined into its text.
 */
using System;
using System.Collections;
using System.Text;

internal class MarkupBlock : TextNode {
    /// <summary>
    /// Parts in the order they appear in the format; each is a TagNode, an ExpressionTemplate or a
    /// TextSegment.
    /// </summary>
    private BaseParser[] children;
    /// <summary>
    /// True once a bracket token for hours, minutes or seconds has been compiled.
    /// </summary>
    private bool breakPending;
    /// <summary>
    /// True when any child is a date TagNode, or is a Text child that itself reports date/time
    /// content.
    /// </summary>
    private bool hasDateTime;
    /// <summary>
    /// Positions reported by every number part, joined in order; stays null when no number part
    /// reports any.
    /// </summary>
    private int[] offsets;
    /// <summary>
    /// Milliseconds added to the date before formatting when rounding is asked for: 500 with no
    /// fraction, 50 for one zero, 5 for two, and 0 for three or more.
    /// </summary>
    private int roundingMilliseconds;
    /// <summary>
    /// Latest date that can take roundingMilliseconds without passing DateTime.MaxValue.
    /// </summary>
    private DateTime roundingLimit;

    /// <summary>
    /// Fields get their values in Compile, not here.
    /// </summary>
    internal MarkupBlock(FormatContext2 formatContext, String format) : base(formatContext, format) {
    }

    internal override int[] GetOffsets {
        get { return offsets; }
    }

    /// <summary>
    /// Example: with "ss.00" compiled the amount is 5, so 12:00:01.996 is shifted to 12:00:02.001
    /// before formatting.
    /// </summary>
    internal override FormatResult Format(FormatOptions options, DateTime date, double value, bool round) {
        if (round && roundingMilliseconds != 0 && HasDateTime) {
            // Dates within roundingMilliseconds of DateTime.MaxValue are not shifted, because
            // AddMilliseconds would throw; they go to the base class with round still set, and a
            // Pending result gets the fallback from options.
            if (date.CompareTo(roundingLimit) > 0) {
                FormatResult overflow = base.Format(options, date, value, round);
                if (overflow.GetKind() == NodeKind2.Pending) {
                    overflow.Apply(options.GetFallback());
                }
                return overflow;
            }
            date = date.AddMilliseconds(roundingMilliseconds);
        }

        // The date, already shifted when rounding applied, is passed with round set to false.
        FormatResult result = base.Format(options, date, value, false);
        // Any result other than Pending is final and is returned as the base class produced it.
        if (result.GetKind() != NodeKind2.Pending) {
            return result;
        }
        // Number positions collected during Compile are handed to the result before the children
        // write their text.
        if (offsets != null) {
            result.Apply(offsets);
        }

        StringBuilder text = new StringBuilder();
        int position = 0;
        // Children are rendered in compile order and their output joined, so the text follows the
        // layout of the format string.
        for (int i = 0; i < children.Length; i++) {
            NodeKind2 kind = children[i].Kind;
            // Number parts are formatted with a Double zero; AppendExpression takes the running
            // position and returns the one used for the next number part.
            if (kind == NodeKind2.Expression) {
                position = AppendExpression(result, ((ExpressionTemplate)children[i]).Format(options, TypeCode.Double, (object)0d), text, position);
            } else {
                // Date and segment children format the same date and value, again with round set
                // to false.
                FormatResult part = ((TextNode)children[i]).Format(options, date, value, false);
                text.Append(part.GetText());
            }
        }
        // The joined text becomes the result, marked as Text.
        result.Apply(NodeKind2.Text, text.ToString());
        return result;
    }

    /// <summary>
    /// Resets the flags and rounding amount on each call; children and offsets are replaced only
    /// when new parts or positions are found.
    /// </summary>
    protected override void Compile(char[] chars, int start, int end) {
        breakPending = false;
        hasDateTime = false;
        // Starts at 500 ms; fractional-second tokens lower it, and Math.Min keeps the smallest
        // amount when several appear.
        roundingMilliseconds = 500;
        bool inDate = false;
        bool inNumber = false;
        // parts holds date strings and node objects in order, and positions gathers number
        // positions for offsets.
        ArrayList parts = new ArrayList(3);
        ArrayList positions = new ArrayList(3);
        StringBuilder buffer = new StringBuilder(end - start);
        // Scanning works on the preprocessed copy, so start and end are reset to cover that copy
        // and all indexes below refer to it.
        Preprocess(chars, start, end, buffer);
        chars = buffer.ToString().ToCharArray();
        buffer.Length = 0;
        start = 0;
        end = chars.Length;

        // inDate and inNumber tell which kind of run the buffer is collecting. A run ends when the
        // other kind starts or when a segment is added, and pending literal text goes either into
        // that run or into the next segment's prefix.
        while (start < end) {
            char ch = chars[start];
            switch (ch) {
                // '*' and '_' take the following character with them, so "_)" adds both characters
                // to the number run; a '*' at the very end is added alone.
                case '*':
                case '_':
                    if (inDate) {
                        parts.Add(buffer.ToString());
                        buffer.Length = 0;
                        inDate = false;
                    }
                    inNumber = true;
                    buffer.Append(chars[start]);
                    start++;
                    if (start < end) {
                        buffer.Append(chars[start]);
                        start++;
                    }
                    break;

                // These letters extend the current date run, closing any number run first.
                case 'G':
                case 'H':
                case 'd':
                case 'g':
                case 'h':
                case 'm':
                case 's':
                case 'y':
                    if (inNumber) {
                        FlushNumber(parts, positions, buffer);
                        inNumber = false;
                    }
                    inDate = true;
                    buffer.Append(chars[start]);
                    start++;
                    break;

                // The whole run of M is measured: exactly five gives a line-break segment, while
                // any other length, such as "MMM", is copied back into the date run unchanged.
                case 'M': {
                    int monthStart = start;
                    start++;
                    while (start < end && chars[start] == 'M') {
                        start++;
                    }
                    if (start - monthStart == 5) {
                        AddSegment(parts, positions, buffer, inDate, inNumber, new LineBreakSegment(context, null, null));
                        inDate = false;
                        inNumber = false;
                    } else {
                        if (inNumber) {
                            FlushNumber(parts, positions, buffer);
                            inNumber = false;
                        }
                        inDate = true;
                        for (; monthStart < start; monthStart++) {
                            buffer.Append('M');
                        }
                    }
                    break;
                }

                // A bracket opening with h, m or s in either case is an elapsed-time unit: 0 for
                // hours, 1 for minutes, 2 for seconds. context.ReadBracket reads any other bracket
                // into the buffer.
                case '[': {
                    int unit = -1;
                    if (start + 1 < end) {
                        switch (chars[start + 1]) {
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
                    if (unit > -1) {
                        breakPending = true;
                        start += 2;
                        int bracketStart = start;
                        while (start < end && chars[start] != ']') {
                            start++;
                        }
                        // Steps over the closing bracket; the length passed on counts the
                        // characters between the brackets, so "[hh]" gives 2 and "[s]" gives 1.
                        start++;
                        AddSegment(parts, positions, buffer, inDate, inNumber, new ListSegment(context, null, null, unit, start - bracketStart));
                        inDate = false;
                        inNumber = false;
                    } else {
                        start = context.ReadBracket(chars, start, end, buffer, false);
                    }
                    break;
                }

                // A dot right after 's' and followed by zeros is a fractional-seconds token. The
                // zero count sets both the segment's digit count and the rounding amount, so
                // "ss.0" gives one digit and 50 ms.
                case '.':
                    if (start > 0 && chars[start - 1] == 's') {
                        start++;
                        int zeroStart = start;
                        while (start < end && chars[start] == '0') {
                            start++;
                        }
                        if (start > zeroStart) {
                            AddSegment(parts, positions, buffer, inDate, inNumber, new IndentSegment(context, null, null, start - zeroStart));
                            inDate = false;
                            inNumber = false;
                            switch (start - zeroStart) {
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
                        } else {
                            buffer.Append('.');
                        }
                    } else {
                        buffer.Append('.');
                        start++;
                    }
                    break;

                // Needs two more characters: "A/P" and "AM/PM" in any letter case become an AM/PM
                // segment holding the two marker strings and set flag 128. Three or more A's
                // become a block segment whose flag is true for four or more, and anything else
                // goes to Parse.
                case 'A':
                case 'a': {
                    bool handled = false;
                    if (start + 2 < chars.Length) {
                        char next = chars[start + 1];
                        if (next == '/') {
                            if (chars[start + 2] == 'p' || chars[start + 2] == 'P') {
                                AddSegment(parts, positions, buffer, inDate, inNumber, new LinkSegment(context, null, null, new String(chars, start, 1), new String(chars, start + 2, 1)));
                                inDate = false;
                                inNumber = false;
                                start += 3;
                                SetFlag(128, true);
                                handled = true;
                            }
                        } else if (next == 'M' || next == 'm') {
                            if (chars[start + 2] == '/' && start + 4 < chars.Length
                                && (chars[start + 3] == 'p' || chars[start + 3] == 'P')
                                && (chars[start + 4] == 'm' || chars[start + 4] == 'M')) {
                                AddSegment(parts, positions, buffer, inDate, inNumber, new LinkSegment(context, null, null, new String(chars, start, 2), new String(chars, start + 3, 2)));
                                inDate = false;
                                inNumber = false;
                                SetFlag(128, true);
                                start += 5;
                                handled = true;
                            }
                        } else if (next == 'A' || next == 'a') {
                            int dayEnd = start + 2;
                            while (dayEnd < chars.Length && (chars[dayEnd] == 'A' || chars[dayEnd] == 'a')) {
                                dayEnd++;
                            }
                            if (dayEnd - start > 2) {
                                AddSegment(parts, positions, buffer, inDate, inNumber, new BlockSegment(context, null, null, dayEnd - start > 3));
                                inDate = false;
                                inNumber = false;
                                start = dayEnd;
                                handled = true;
                            }
                        }
                    }
                    if (!handled) {
                        start = Parse(chars, start, chars.Length, buffer);
                    }
                    break;
                }

                case '\u4E0A':
                    if (start + 4 < chars.Length
                        && chars[start + 1] == TagPatterns.AmText[1]
                        && chars[start + 2] == '/'
                        && chars[start + 3] == TagPatterns.PmText[0]
                        && chars[start + 4] == TagPatterns.PmText[1]) {
                        AddSegment(parts, positions, buffer, inDate, inNumber, new LinkSegment(context, null, null, new String(chars, start, 2), new String(chars, start + 3, 2)));
                        inDate = false;
                        inNumber = false;
                        SetFlag(128, true);
                        start += 5;
                    } else {
                        buffer.Append(chars[start]);
                        start++;
                    }
                    break;

                // Other characters are consumed by Parse, which appends to the buffer and returns
                // the next index.
                default:
                    start = Parse(chars, start, end, buffer);
                    break;
            }
        }

        // Closes whatever run is still open; leftover literal text becomes the suffix of the last
        // part, or the only part when nothing else was found.
        if (inDate) {
            parts.Add(buffer.ToString());
        } else if (inNumber) {
            FlushNumber(parts, positions, buffer);
            inNumber = false;
        } else if (buffer.Length > 0) {
            if (parts.Count > 0) {
                ((TextSegment)parts[parts.Count - 1]).SetSuffix(Unquote(buffer));
            } else {
                parts.Add(buffer.ToString());
            }
        }

        if (parts.Count > 0) {
            children = new BaseParser[parts.Count];
            for (int i = 0; i < children.Length; i++) {
                if (parts[i] is String) {
                    String text = (String)parts[i];
                    char[] letters = text.ToCharArray();
                    // Flag 128 means an AM/PM marker was compiled; the two ReplaceChar calls pass
                    // the hour letters in opposite orders, and the text is rebuilt only when a
                    // call returns true.
                    if (HasFlag(128)) {
                        if (ValueFormatter.ReplaceChar(letters, 0, letters.Length, 'H', 'h')) {
                            text = new String(letters);
                        }
                    } else if (ValueFormatter.ReplaceChar(letters, 0, letters.Length, 'h', 'H')) {
                        text = new String(letters);
                    }
                    // Each date string becomes a TagNode and marks the block as holding date/time
                    // content.
                    children[i] = new TagNode(context, text, false);
                    hasDateTime = true;
                } else {
                    children[i] = (BaseParser)parts[i];
                    // Other children pass on their own HasDateTime when they are Text nodes.
                    if (!hasDateTime && children[i].Kind == NodeKind2.Text) {
                        hasDateTime = ((TextNode)children[i]).HasDateTime;
                    }
                }
            }
        }

        // ArrayList holds boxed ints, so the positions are unboxed into a plain array.
        if (positions.Count > 0) {
            offsets = new int[positions.Count];
            for (int i = 0; i < offsets.Length; i++) {
                offsets[i] = (int)positions[i];
            }
        }

        // With no rounding the limit is left unset; Format then never reads it, because it checks
        // roundingMilliseconds first.
        if (roundingMilliseconds > 0) {
            roundingLimit = DateTime.MaxValue.AddMilliseconds(-roundingMilliseconds);
        }
    }

    /// <summary>
    /// Closes an open date or number run before the segment. Only when no run is open does pending
    /// literal text become the segment's prefix, so in date mode that text stays in the date
    /// string.
    /// </summary>
    private void AddSegment(ArrayList parts, ArrayList positions, StringBuilder buffer, bool inDate, bool inNumber, TextSegment segment) {
        if (inDate) {
            parts.Add(buffer.ToString());
            buffer.Length = 0;
        } else if (inNumber) {
            FlushNumber(parts, positions, buffer);
        } else if (buffer.Length > 0) {
            segment.SetPrefix(Unquote(buffer));
        }
        parts.Add(segment);
    }

    /// <summary>
    /// Turns the buffered number run into an ExpressionTemplate, clears the buffer, and appends
    /// that template's positions to the shared list in order.
    /// </summary>
    private void FlushNumber(ArrayList parts, ArrayList positions, StringBuilder buffer) {
        ExpressionTemplate expression = new ExpressionTemplate(context, buffer.ToString());
        buffer.Length = 0;
        parts.Add(expression);
        int[] expressionPositions = expression.Positions;
        for (int i = 0; i < expressionPositions.Length; i++) {
            positions.Add(expressionPositions[i]);
        }
    }

    /// <summary>
    /// Removes each pair of double quotes but keeps their contents. It also removes each backslash
    /// and keeps the character after it, since the loop steps past that character; backslashes
    /// inside quotes stay. Example: a"b\c"d\"e becomes ab\cd"e, and the buffer is emptied
    /// afterwards.
    /// </summary>
    private String Unquote(StringBuilder buffer) {
        for (int i = 0; i < buffer.Length; i++) {
            char ch = buffer[i];
            if (ch == '"') {
                buffer.Remove(i, 1);
                // An unclosed quote drops the opening mark, and the scan runs to the end of the
                // buffer.
                while (i < buffer.Length) {
                    if (buffer[i] == '"') {
                        buffer.Remove(i, 1);
                        i--;
                        break;
                    }
                    i++;
                }
            } else if (ch == '\\') {
                buffer.Remove(i, 1);
            }
        }
        String result = buffer.ToString();
        buffer.Length = 0;
        return result;
    }

    /// <summary>
    /// Reports whether an elapsed-time bracket was compiled.
    /// </summary>
    public override bool IsBreakPending {
        get { return breakPending; }
    }

    public override bool HasDateTime {
        get { return hasDateTime; }
    }

    public override NodeKind2 ResultKind {
        get { return NodeKind2.Text; }
    }

    /// <summary>
    /// Visits the children in compile order.
    /// </summary>
    public override void VisitChildren(INodeVisitor visitor) {
        foreach (BaseParser child in children) {
            child.Accept(visitor);
        }
    }
}
