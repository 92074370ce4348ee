/*
 * Overrides sprK hooks for rounding, an unchanged character map, and writing a character range to
 * a BitSink.
 */
using System;

internal class TextTransform : sprK {
    internal TextTransform(SheetContext A_0, string A_1)
    : base(A_0, A_1) {
    }

    protected override double RoundValue(double A_0) {
        // Rounds half to even, so 2.5 gives 2 and 3.5 gives 4.
        return Math.Round(A_0);
    }

    protected override char[] ApplyMap(char[] A_0, int[] A_1, int[] A_2) {
        return A_0;
    }

    protected override void WriteRange(char[] a, int b, int c, BitSink d) {
        CodecState.ᜃ(-1);
        while (b < c) {
            // b becomes whatever position ᜁ returns, and the loop stops once that reaches c.
            b = ᜁ(a, b, c, d);
        }
        d.ᜀ(false, 0);
    }

}
