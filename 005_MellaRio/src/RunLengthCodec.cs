/// <summary>
/// Subclass of RunCodecBase that rounds nonzero numbers to the shared precision, marks the first
/// delimiter in a character array, and writes character ranges run by run into a BitSink.
/// </summary>
internal class RunLengthCodec : RunCodecBase
{
    internal RunLengthCodec(SheetContext context, string name) : base(context, name)
    {
    }

    protected override double EncodeNumber(double value)
    {
        // Zero is returned directly without going through rounding.
        if (value == 0d)
        {
            return 0d;
        }
        return FloatingMath.Round(value, CodecState.GetPrecision());
    }

    protected override char[] ApplyMap(char[] chars, int[] starts, int[] lengths)
    {
        for (int index = 0; index < chars.Length; index++)
        {
            // Only the first delimiter is recorded, in slot 1; the characters themselves are
            // returned unchanged.
            if (chars[index] == Delimiter())
            {
                starts[1] = index;
                lengths[1] = 1;
                return chars;
            }
        }
        return chars;
    }

    protected override void WriteRange(char[] chars, int start, int end, BitSink sink)
    {
        // Resetting to -1 lets the check after the loop tell whether any run recorded an index.
        CodecState.SetLastIndex(-1);
        while (start < end)
        {
            // WriteRun returns the next start position.
            start = WriteRun(chars, start, end, sink);
        }
        if (CodecState.GetLastIndex() >= 0)
        {
            // A recorded index of 4 writes false with count 5.
            sink.Write(false, CodecState.GetLastIndex() + 1);
            return;
        }
        sink.Write(true, sink.GetBuffer().Length);
    }
}
