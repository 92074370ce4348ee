/*
 * Subclasses the base character processor so values round to whole numbers, characters pass
 * through unchanged, and each range is walked to its end before one closing call on the buffer.
 */
using System;

internal class ProcessingBuffer : CharProcessorBase
{
    internal ProcessingBuffer(ColorParser parser, string text) : base(parser, text)
    {
    }

    protected override double RoundValue(double value)
    {
        // Math.Round defaults to banker's rounding, so 2.5 gives 2 and 3.5 gives 4.
        return Math.Round(value);
    }

    protected override char[] TransformChars(char[] chars, int[] starts, int[] lengths)
    {
        return chars;
    }

    protected override void ProcessRange(char[] chars, int start, int end, DigitBuffer buffer)
    {
        while (start < end)
        {
            // The loop ends only if ᜁ returns a position past start each time.
            start = ᜁ(chars, start, end, buffer);
        }
        buffer.ᜀ(false, 0);
    }
}
