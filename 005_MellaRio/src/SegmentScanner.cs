/// <summary>
/// Converts values through MathUtils.aymw, records the first marker character of a segment in slot
/// 1, and writes a segment by calling uqy until its end, then closes the sink based on
/// ChunkLog.yvi().
/// </summary>
internal class SegmentScanner : ChunkWriterBase
{
    internal SegmentScanner(FormatContext context, string name) : base(context, name)
    {
    }

    protected override double ConvertValue(double value)
    {
        // Zero is returned unchanged, without calling MathUtils.aymw.
        if (value == 0.0)
        {
            return 0.0;
        }
        return MathUtils.aymw(value, ChunkLog.yvh());
    }

    protected override char[] FindSegmentStart(char[] chars, int[] starts, int[] lengths)
    {
        int index = 0;
        while (index < chars.Length)
        {
            if (chars[index] == __n5feceb66ffc86f38d952786c())
            {
                // Only the first match is recorded, with length 1; if no character matches, starts
                // and lengths stay as passed in.
                starts[1] = index;
                lengths[1] = 1;
                break;
            }
            index++;
        }
        return chars;
    }

    protected override void WriteSegment(char[] chars, int start, int end, ChunkSink sink)
    {
        ChunkLog.yvj(-1);
        while (start < end)
        {
            // uqy returns the next start position, so the loop ends only once that position
            // reaches end.
            start = uqy(chars, start, end, sink);
        }
        // A non-negative yvi() value closes the sink at that value plus one; otherwise the sink's
        // whole apgg() length is used.
        if (ChunkLog.yvi() >= 0)
        {
            sink.apgg(false, ChunkLog.yvi() + 1);
            return;
        }
        sink.apgg(true, sink.apgg().Length);
    }
}
