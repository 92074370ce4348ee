/*
 * Formats doubles with a scientific-style .NET format string built from a parsed pattern. While
 * parsing, axtf records where the pattern's '.' and 'E' sit in the builder. If that position is
 * above 1, a shorter alternate pattern axth starting with "0" is built. Formatting uses axth when
 * the value's exponent is small enough and axte otherwise, then adds the axtg text before the 'E'
 * or at the end. Settings come from BufferPool.adgz() at construction and can be replaced through
 * Configure.
 */
using System;
using System.Text;

internal partial class ScientificFormatter2 : NumberFormatterBase
{
    internal ScientificFormatter2(FormatContext context, string format)
        : base(context, format)
    {
        ApplySettings(BufferPool.adgz());
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] chars, int start, int end)
    {
        // -1 means no '.' or 'E' has been seen yet. The char handler stores a '.' at builder
        // position p as -p-2, and an 'E' as a non-negative position.
        axtf = -1;
        StringBuilder builder = new StringBuilder(end - start + 1);
        idt(chars, start, end, builder);
        axte = builder.ToString();
        // No alternate pattern is built without an 'E', or when the stored position is 0 or 1.
        // Example: if the builder holds "##0.00E+00" and aawz() > -1, '.' is at 3, so axtf ends as
        // 3 and axth becomes "0.00E+00".
        if (axtf <= 1)
        {
            return;
        }
        if (idr.aawz() <= -1)
        {
            axth = "0" + axte.Substring(axte.IndexOf('E'));
        }
        else
        {
            axth = "0" + axte.Substring(axte.IndexOf('.'));
        }
    }

    protected override int __n5feceb66ffc86f38d952786c(char[] chars, int index, int end, System.Text.StringBuilder builder)
    {
        char c = chars[index];
        if (c == '.')
        {
            if (axtf == -1)
            {
                // Keeps the first '.' position negative (at most -2) until an 'E' arrives; at
                // builder length 3 it stores -5.
                axtf = -builder.Length - 2;
            }
            return base.__n5feceb66ffc86f38d952786c(chars, index, end, builder);
        }
        if (c == 'E' || c == 'e')
        {
            if (axtf >= 0)
            {
                return base.__n5feceb66ffc86f38d952786c(chars, index, end, builder);
            }
            // With no '.' before it, the 'E' position is stored. Otherwise -p-2 is decoded back to
            // p (for example -5 becomes 3), so axtf holds the '.' position.
            if (axtf == -1)
            {
                axtf = builder.Length;
            }
            else
            {
                axtf = -axtf - 2;
            }
            // A lowercase 'e' is written as 'E' and only this one character is consumed. Any later
            // 'E' (axtf >= 0) goes to the base handler.
            builder.Append('E');
            index++;
            return index;
        }
        return base.__n5feceb66ffc86f38d952786c(chars, index, end, builder);
    }

    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        if (value == 0.0)
        {
            return 0.0;
        }
        return DoubleFormatHelper.yfe(value, idr.aawy());
    }

    internal override void __n5feceb66ffc86f38d952786c(FormatContext2 context, double value, CellWriter writer)
    {
        string text = null;
        if (axtf > 1 && value != 0.0)
        {
            // The cast truncates toward zero: 12345 gives 4 and 0.005 gives -2. The alternate
            // pattern applies while the absolute exponent is at most axtf.
            int exponent = (int)Math.Log10(Math.Abs(value));
            if (Math.Abs(exponent) <= axtf)
            {
                text = value.ToString(axth, axtd);
            }
        }
        if (text == null)
        {
            text = value.ToString(axte, axtd);
        }
        // axtg is added only when it is not already in the text. It is appended when no 'E' was
        // parsed (axtf <= -1), and otherwise inserted just before the first 'E'.
        if (idr.aawz() > -1 && text.IndexOf(axtg) < 0)
        {
            if (axtf <= -1)
            {
                text = text + axtg;
            }
            else
            {
                int position = text.IndexOf('E');
                text = text.Substring(0, position) + axtg + text.Substring(position);
            }
        }
        writer.adgi(CellDataKind.Custom, text);
    }

    private void ApplySettings(FormatSettings settings)
    {
        axtd = settings.mle();
        axtg = settings.mlj().ahrr();
    }

    public override void Configure(FormatSettings settings)
    {
        ApplySettings(settings);
    }
}
