/*
 * Overrides three base hooks: rounding doubles, returning a char array unchanged, and feeding a
 * character range to output piece by piece.
 */
using System;

class CharArrayProcessor : CharFilterBase
{
    internal CharArrayProcessor(FormatContext2 stream, string fileName) : base(stream, fileName)
    {
    }

    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        // Math.Round rounds halves to the nearest even number by default, so 2.5 gives 2 and 3.5
        // gives 4.
        return Math.Round(value);
    }

    protected override char[] __n5feceb66ffc86f38d952786c(char[] charmap, int[] charset, int[] charpos)
    {
        return charmap;
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] charmap, int start, int end, DigitBuffer output)
    {
        PrecisionProvider.xrj(-1);
        // Each tmy call returns the next start index, and an empty range skips the loop.
        while (start < end)
            start = tmy(charmap, start, end, output);
        output.aocx(false, 0);
    }
}
