/*
 * Compiles a format string into literal segments split at each '@' text placeholder, and records
 * every '*' or '_' fill mark, then renders cell values through them. ParseSegments fills segments,
 * totalLength and three parallel placeholder arrays. FormatValue keeps the base formatter's result
 * unless it is Unformatted, then sends numbers, dates and ints to ApplyNumber and everything else
 * to ApplyText. ApplyText places the value between every pair of segments through AppendSegment,
 * which shares writePosition and placeholderIndex with it as instance state.
 */
using System;
using System.Text.RegularExpressions;

internal partial class ConstantToken : FormatBase {

    internal ConstantToken(FormatContext context, string format) : base(context, format) { }

    /// <summary>
    /// Returns the placeholder type codes, not offsets, and is null when no fill mark was parsed.
    /// </summary>
    internal override int[] Offsets {
        get { return placeholderTypes; }
    }

    internal int TotalLength {
        get { return totalLength; }
    }

    /// <summary>
    /// True when the format had no '@', because each '@' closes one segment and parsing always adds
    /// a final one: "a@b" gives two segments.
    /// </summary>
    internal bool HasSingleSegment {
        get { return (segments.Length < 2); }
    }

    public override CellValueType2 ResultType {
        get { return CellValueType2.NAME; }
    }

    protected override void ParseSegments(char[] inp, int si, int slen)
    {
        // atom holds one entry per segment, null when that segment is empty. The three lists
        // record, for each fill mark, its segment index, its offset inside that segment and its
        // type code. They are created only when the first mark appears.
        var atom = new System.Collections.ArrayList(3);
        System.Collections.ArrayList sbeginarr = null;
        System.Collections.ArrayList slenarr = null;
        System.Collections.ArrayList switharr = null;
        var space = new System.Text.StringBuilder(slen - si); // literal chars
        int i = si;
        while (i < slen)
        {
            char ch = inp[i];
            switch (ch)
            {
                case '\\':
                    // Escaped character, which is itself
                    i++;
                    // A trailing backslash with nothing after it is dropped.
                    if (i < slen)
                        space.Append(inp[i]);
                    break;
                case '"':
                    // literal value
                    for (; ; )
                    {
                        // An unterminated quote takes the rest of the input. The closing quote
                        // itself is stepped over by the shared increment at the end of the loop.
                        i++;
                        if (i >= slen)
                            break;
                        if (inp[i] == '"')
                            break;
                        space.Append(inp[i]);
                    }
                    break;
                case '[':
                    // continue bypasses the shared increment, so the index returned by SkipBracket
                    // is the next one read.
                    i = CharBufferPool.SkipBracket(inp, i, slen, null, true);
                    continue;
                case '@':
                    // text placeholder, closes the current segment
                    if (space.Length > 0)
                    {
                        atom.Add(space.ToString());
                        space.Length = 0;
                    }
                    else
                    {
                        // A leading '@' or two '@' in a row yield a null segment, which still
                        // counts as a gap for the value.
                        atom.Add(null);
                    }
                    break;
                case '*':
                case '_':
                    // fill or padding mark followed by its character
                    if (i + 1 >= slen)
                        break;
                    if (sbeginarr == null)
                    {
                        sbeginarr = new System.Collections.ArrayList(3);
                        slenarr = new System.Collections.ArrayList(3);
                        switharr = new System.Collections.ArrayList(3);
                    }
                    // Offsets are relative to the current segment: "ab*x" records segment 0,
                    // offset 2, and neither '*' nor 'x' enters the literal text.
                    sbeginarr.Add(atom.Count);
                    slenarr.Add(space.Length);
                    switharr.Add(FormattedResult.GetPlaceholderType(inp[i] == '*', space.Length, inp[i + 1]));
                    i++;
                    break;
                default:
                    // Single-char expression -- a letter, digit or whatever
                    space.Append(inp[i]);
                    break;
            }
            i++;
        }
        // The final segment is always added, so the segment count is the number of '@' plus one.
        if (space.Length > 0)
            atom.Add(space.ToString());
        else
            atom.Add(null);
        this.segments = new char[atom.Count][];
        this.totalLength = 0;
        // totalLength counts only the literal characters of non-null segments.
        for (int j = 0; j < segments.Length; j++)
        {
            object o = atom[j];
            if (o != null)
            {
                string s = (string)o;
                segments[j] = s.ToCharArray();
                totalLength += segments[j].Length;
            }
        }
        // Without marks the placeholder arrays are left as they were.
        if (switharr == null)
            return;
        this.placeholderTypes = new int[switharr.Count];
        this.placeholderSegments = new int[this.placeholderTypes.Length];
        this.placeholderOffsets = new int[this.placeholderTypes.Length];
        for (int j = 0; j < placeholderTypes.Length; j++)
        {
            this.placeholderSegments[j] = (int)sbeginarr[j];
            this.placeholderOffsets[j] = (int)slenarr[j];
            this.placeholderTypes[j] = (int)switharr[j];
        }
    }

    public override FormattedResult Format(CellContext df, System.TypeCode ft, object nv) {
        return FormatValue(df, ft, nv, false);
    }

    internal FormattedResult FormatValue(CellContext df, System.TypeCode ft, object nv, bool apply_fix) {
        FormattedResult val = base.Format(df, ft, nv);
        // The base result is returned unchanged unless it reports Unformatted.
        if (val.GetValueType() != CellValueType2.Unformatted)
            return val;
        switch (ft)
        {
            case System.TypeCode.Double:
                ApplyNumber(df, (double)nv, val, apply_fix);
                break;
            // Dates are turned into a serial number and formatted as numbers.
            case System.TypeCode.DateTime:
                DateTime date = (DateTime)nv;
                DateTimeToSerial(date);
                ApplyNumber(df, DateTimeToSerial(date), val, apply_fix);
                break;
            case System.TypeCode.Boolean:
                ApplyText(df, nv.ToString().ToUpper(), val, apply_fix);
                break;
            case System.TypeCode.Int32:
                ApplyNumber(df, (double)(int)nv, val, apply_fix);
                break;
            default:
                ApplyText(df, nv.ToString(), val, apply_fix);
                break;
        }
        return val;
    }

    private void ApplyNumber(CellContext df, double d, FormattedResult val, bool apply_fix) {
        // A format with several segments does not splice a number. The whole result becomes an
        // empty string when apply_fix is set, or otherwise the general format's text, with
        // placeholders and color cleared.
        if (!HasSingleSegment)
        {
            string text;
            if (apply_fix)
                text = "";
            else
                text = ((FormatBase)CharBufferPool.GetCurrent().GetGeneralFormat()).Format(df, System.TypeCode.Double, d).GetText();
            SetLiteralString(val, text);
            return;
        }
        string mode = CharBufferPool.GetFormatMode();
        // Unless the current format mode equals the value returned by b when compared
        // case-insensitively, a number shows only the first segment with its fill marks. With a
        // matching mode the number itself is rendered by FormatNumber.
        if (mode == null || !mode.ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)))
        {
            ApplyPlaceholders(val, d < 0d);
            return;
        }
        SetNumberText(val, d);
    }

    private void SetNumberText(FormattedResult val, double d) {
        string num = FormatNumber(d);
        val.SetValue(CellValueType2.NAME, num);
    }

    /// <summary>
    /// Formats num with a format string, then applies two regex passes. The second pass rebuilds
    /// each match through ReplaceDigit.
    /// </summary>
    internal static string FormatNumber(double num) {
        string a = num.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("点权實C", 4));
        string stringD = System.Text.RegularExpressions.Regex.Replace(a, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ÁìNëbÍiWóÃéo³v", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("└█★╗Π╠⌠✨┐┏┏", 4));
        return System.Text.RegularExpressions.Regex.Replace(stringD, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("≘ζÒyaÕォè7yWyL", 4), new System.Text.RegularExpressions.MatchEvaluator(ReplaceDigit));
    }

    private static string ReplaceDigit(Match match) {
        // Looks up the match's first character in a table indexed by its code minus 45, so code 45
        // maps to index 0. It then removes another string from that one-character result.
        char c = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15)[match.Value[0] - 45];
        return c.ToString().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), "");
    }

    private void ApplyText(CellContext df, string val, FormattedResult ft, bool apply_fix) {
        // With one segment the value normally replaces the format entirely. With apply_fix the
        // format's own literal and marks are shown instead.
        if (HasSingleSegment)
        {
            if (!apply_fix)
            {
                // literal string
                SetLiteralString(ft, val);
            }
            else
            {
                ApplyPlaceholders(ft, false);
            }

            return;
        }

        if (this.placeholderTypes != null)
            ft.SetPlaceholderTypes(placeholderTypes);

        var concat = val.ToCharArray();
        // The length is the literal characters plus one copy of the value per gap. For "<@>" with
        // "hi", totalLength is 2 with one gap, giving the four characters "<hi>".
        var full = new char[this.totalLength + concat.Length * (this.segments.Length - 1)];
        // The shared cursor and mark index must be reset before the first AppendSegment.
        this.writePosition = 0;
        this.placeholderIndex = 0;
        // The first segment is written before the loop, so the value lands only between segments,
        // never before the first or after the last.
        AppendSegment(full, 0, ft);
        for (int i = 1; i < segments.Length; i++)
        {
            // concat
            System.Array.Copy(concat, 0, full, writePosition, concat.Length);
            writePosition += concat.Length;
            AppendSegment(full, i, ft);
        }
        ft.SetValue(CellValueType2.NAME, full);
    }

    private void SetLiteralString(FormattedResult df, string val) {
        // Clearing the types and the color keeps the format's fill marks and color off a plain
        // literal.
        df.SetPlaceholderTypes(null);
        df.SetColor(System.Drawing.Color.Empty);
        df.SetValue(CellValueType2.NAME, val);
    }

    /// <param name="df"></param>
    /// <param name="negative">Object is a negative number and first char will be minus</param>
    private void ApplyPlaceholders(FormattedResult df, bool negative) {
        if (placeholderTypes != null)
        {
            df.SetPlaceholderTypes(placeholderTypes);
            for (int g = 0; g < placeholderTypes.Length; g++)
            {
                int position;
                if (negative)
                    position = 1 + placeholderOffsets[g];
                else
                    position = placeholderOffsets[g];
                df.SetPlaceholderPosition(g, position);
            }
        }

        char[] chars;
        if (negative)
        {
            if (segments[0] == null)
            {
                // A null first segment leaves just the minus sign.
                chars = new char[] { '-' };
            }
            else
            {
                chars = new char[segments[0].Length + 1];
                System.Array.Copy(segments[0], 0, chars, 1, segments[0].Length);
                chars[0] = '-';
            }
        }
        else
        {
            if (segments[0] != null)
                chars = segments[0];
            else
                chars = new char[0];
        }
        df.SetValue(CellValueType2.NAME, chars);
    }

    private void AppendSegment(char[] target, int segmentIndex, FormattedResult df) {
        if (placeholderTypes != null)
        {
            // Marks were recorded during a left-to-right scan, so placeholderSegments ascends.
            // Advancing while indices match the current segment places each mark once, at this
            // segment's start in the output plus its stored offset.
            while (placeholderIndex < placeholderSegments.Length && placeholderSegments[placeholderIndex] == segmentIndex)
            {
                df.SetPlaceholderPosition(placeholderIndex, writePosition + placeholderOffsets[placeholderIndex]);
                placeholderIndex++;
            }
        }
        char[] segment = segments[segmentIndex];
        if (segment == null)
            return;
        System.Array.Copy(segment, 0, target, writePosition, segment.Length);
        writePosition += segment.Length;
    }

    /// <summary>
    /// Accepting settings has no effect on this token.
    /// </summary>
    public override void Accept(FormatSettings settings) {
    }
}
