/*
 * Turns a text template into literal segments split at each '@', then renders a value by placing
 * its text between those segments, and records where marker arguments land in the output.
 * Parse(char[], int, int) fills segments, totalLength and the argument arrays. FormatValue defers
 * to the base class first and only fills the result when that returns Pending. Rendering writes
 * segments and value copies into one char array, with FunctionArg using the shared writePos and
 * argIndex fields to track the write cursor and the next argument to place.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

class FormatTemplate : AsciiText
{
    /// <summary>
    /// One entry per '@'-separated part; a part with no text is stored as null, not as an empty
    /// array.
    /// </summary>
    private char[][] segments;
    private int totalLength;
    private int[] offsets;
    /// <summary>
    /// For each marker, the number of segment characters collected before it; counts holds the
    /// marker's encoded value and offsets its segment index.
    /// </summary>
    private int[] lengths;
    private int[] counts;
    private int writePos;
    private int argIndex;

    #region Constructors
    internal FormatTemplate(FormatContext context, string str)
        : base(context, str)
    { }
    #endregion

    #region Properties

    internal override int[] Counts
    {
        get { return counts; }
    }
    internal int TotalLength
    {
        get { return totalLength; }
    }
    internal bool IsSingleSegment
    {
        get { return (segments.Length < 2); }
    }

    #endregion

    #region Perform
    protected override void Parse(char[] chrs, int start, int end)
    {
        ArrayList _strs = new ArrayList(3);
        ArrayList pos = null, pes = null, ps = null;
        StringBuilder pers = new StringBuilder(end - start);

        for (; start < end; )
        {
            char c = chrs[start];
            switch (c)
            {
                // Quoted text is copied without its quotes; an unclosed quote runs to the end, and
                // the final increment steps past the closing quote.
                case '\"':
                    ++start;
                    while (start < end && chrs[start] != '\"')
                    {
                        pers.Append(chrs[start]);
                        ++start;
                    }
                    ++start;
                    break;

                // Each '@' closes the current segment, so n markers give n+1 segments; e.g.
                // "ab"@"c" yields "ab" and "c".
                case '@':
                    if (pers.Length > 0)
                    {
                        _strs.Add(pers.ToString());
                        pers.Length = 0;
                    }
                    else
                        _strs.Add(null);
                    ++start;
                    break;

                case '[':
                    // Bracketed text is skipped and adds nothing to any segment.
                    start = ExpressionUtil.SkipBrackets(chrs, start, end, null, true);
                    break;

                case '\\':
                    ++start;
                    if (start < end)
                        pers.Append(chrs[start]);
                    ++start;
                    break;

                // A marker and the character after it are both consumed, recording the segment
                // index, the position within that segment and an encoded argument; a marker at the
                // very end is dropped.
                case '*':
                case '_':
                    if (start + 1 < end)
                    {
                        if (pos == null)
                        {
                            pos = new ArrayList(3);
                            pes = new ArrayList(3);
                            ps = new ArrayList(3);
                        }

                        pos.Add(_strs.Count);
                        pes.Add(pers.Length);
                        ps.Add(FormatResult.EncodeArgument(chrs[start] == '*', pers.Length, chrs[start + 1]));
                        ++start;
                    }
                    ++start;
                    break;

                default:
                    pers.Append(chrs[start]);
                    ++start;
                    break;
            }
        }

        // The trailing text always becomes the last segment, so segments is never empty.
        if (pers.Length > 0)
            _strs.Add(pers.ToString());
        else
            _strs.Add(null);

        #region Set Fields
        segments = new char[_strs.Count][];
        totalLength = 0;
        int i = 0;
        for (; i < segments.Length; i++)
        {
            object o_str = _strs[i];
            if (o_str != null)
            {
                segments[i] = ((string)o_str).ToCharArray();
                totalLength += (segments[i]).Length;
            }
        }

        if (ps != null)
        {
            counts = new int[ps.Count];
            offsets = new int[counts.Length];
            lengths = new int[counts.Length];
            for (i = 0; i < counts.Length; i++)
            {
                offsets[i] = (int)pos[i];
                lengths[i] = (int)pes[i];
                counts[i] = (int)ps[i];
            }
        }
        #endregion
    }
    #endregion

    #region Need Override
    public override FormatResult Format(DateArguments pos, TypeCode valuetype, object OddValue)
    {
        return FormatValue(pos, valuetype, OddValue, false);
    }

    internal FormatResult FormatValue(DateArguments pos, TypeCode valuetype, object OddValue, bool predefine)
    {
        // Only a Pending result from the base class is filled in here; any other result is
        // returned as is.
        FormatResult pt = base.Format(pos, valuetype, OddValue);
        if (pt.Kind != TokenKind.Pending)
            return pt;

        switch (valuetype)
        {
            case TypeCode.Double:
                Parse(pos, (double)OddValue, pt, predefine);
                break;
            case TypeCode.DateTime:
                this.ToSerialDate((DateTime)OddValue);
                Parse(pos, this.ToSerialDate((DateTime)OddValue), pt, predefine);
                break;
            case TypeCode.Boolean:
                Parse(pos, OddValue.ToString().ToUpper(), pt, predefine);
                break;
            case TypeCode.Int32:
                Parse(pos, (double)(int)OddValue, pt, predefine);
                break;
            default:
                Parse(pos, OddValue.ToString(), pt, predefine);
                break;
        }
        return pt;
    }

    private void Parse(DateArguments pos, double d, FormatResult pt, bool predefine)
    {
        // With no '@' the value text is not shown; only a negative number adds a leading minus.
        if ((IsSingleSegment))
        {
            Parse(pt, d < 0);
            return;
        }
        // With predefine the value part is empty, so only the template text is written.
        Parse(pt, predefine ? "" : ((AsciiText)ExpressionUtil.GetFormatProvider().GetGeneralFormat()).Format(pos, TypeCode.Double, d).Text);
    }

    private void Parse(DateArguments pos, string str, FormatResult pt, bool predefine)
    {
        // Without '@', predefine writes the template's only segment, otherwise the value string
        // alone replaces the template.
        if ((IsSingleSegment))
        {
            if (predefine)
                Parse(pt, false);
            else
                Parse(pt, str);
            return;
        }

        if (counts != null)
            pt.SetArguments(counts);

        char[] chrs = str.ToCharArray();
        // Segment text plus one copy of the value per gap; e.g. segments "ab" and "c" with value
        // "X" give 3 + 1 * 1 = 4 characters, "abXc".
        char[] allchrs = new char[totalLength + (chrs.Length * (segments.Length - 1))];
        // The cursor and argument index are reset for each render, since FunctionArg advances
        // them.
        writePos = 0;
        argIndex = 0;
        FunctionArg(allchrs, 0, pt);
        for (int e = 1; e < segments.Length; e++)
        {
            Array.Copy(chrs, 0, allchrs, writePos, chrs.Length);
            writePos += chrs.Length;
            FunctionArg(allchrs, e, pt);
        }
        pt.SetValue(TokenKind.String, allchrs);
    }

    private void Parse(FormatResult pt, string str)
    {
        pt.SetArguments(null);
        pt.SetColor(Color.Empty);
        pt.SetValue(TokenKind.String, str);
    }

    private void Parse(FormatResult pt, bool negative)
    {
        if (counts != null)
        {
            pt.SetArguments(counts);
            for (int i = 0; i < counts.Length; i++)
                pt.SetArgumentPosition(i, negative ? 1 + lengths[i] : lengths[i]);
        }

        char[] chrs;
        if (negative)
        {
            if (segments[0] != null)
            {
                chrs = new char[segments[0].Length + 1];
                Array.Copy(segments[0], 0, chrs, 1, segments[0].Length);
                chrs[0] = '-';
            }
            else
                chrs = new char[1] { '-' };
        }
        else if (segments[0] != null)
            chrs = segments[0];
        else
            chrs = new char[0];

        pt.SetValue(TokenKind.String, chrs);
    }
    #endregion

    #region strs

    private void FunctionArg(char[] arr, int start, FormatResult pt)
    {
        if (counts != null)
        {
            // Arguments were recorded in segment order, so those for this segment come next; each
            // position is the segment's start in the output plus its recorded offset.
            while (argIndex < offsets.Length && offsets[argIndex] == start)
            {
                pt.SetArgumentPosition(argIndex, writePos + lengths[argIndex]);
                ++argIndex;
            }
        }

        char[] chrs = segments[start];
        if (chrs == null)
            return;

        Array.Copy(chrs, 0, arr, writePos, chrs.Length);
        writePos += chrs.Length;
    }
    #endregion

    #region PTGs
    public override TokenKind Kind
    {
        get { return TokenKind.String; }
    }
    public override void Accept(CultureSettings settings) { }
    #endregion
}
