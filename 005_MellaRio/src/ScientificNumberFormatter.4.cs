/*
 * Formats a double with a .NET custom numeric format string built from a pattern, optionally using
 * a shorter variant and inserting a suffix symbol before the exponent. The parse override resets
 * exponentIndex and builds numberFormat. The per-character override records in exponentIndex how
 * many characters precede the decimal point, or precede the E when there is no point. When that
 * count exceeds 1, a shortened format is also prepared. At format time, the magnitude of the value
 * picks between the two formats.
 */
using System;
using System.Text;

internal class ScientificNumberFormatter : NumberFormatterBase
{
    private IFormatProvider formatProvider;
    private string numberFormat;
    private int exponentIndex;
    private char suffixSymbol;
    private string shortenedFormat;

    internal ScientificNumberFormatter(FormatContext2 context, string pattern) : base(context, pattern)
    {
        // Starts from default options; Configure can replace the provider and symbol later.
        this.ApplyOptions(FormatDefaults.tny());
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] chars, int start, int end)
    {
        this.exponentIndex = -1;
        StringBuilder builder = new StringBuilder((end - start) + 1);
        this.qje(chars, start, end, builder);
        this.numberFormat = builder.ToString();
        if (this.exponentIndex > 1)
        {
            if (PrecisionProvider.xrm() > -1)
            {
                this.shortenedFormat = PrecisionProvider.xry + this.numberFormat.Substring(this.numberFormat.IndexOf('.'));
                return;
            }
            this.shortenedFormat = PrecisionProvider.xry + this.numberFormat.Substring(this.numberFormat.IndexOf('E'));
        }
    }

    protected override int __n5feceb66ffc86f38d952786c(char[] chars, int index, int end, StringBuilder builder)
    {
        char ch = chars[index];
        if (ch == '.')
        {
            if (this.exponentIndex == -1)
            {
                // Encodes the dot position as a value below -1 while no E has been seen; for
                // "0.00E+0" the builder holds "0", giving -3.
                this.exponentIndex = -builder.Length - 2;
            }
            return base.__n5feceb66ffc86f38d952786c(chars, index, end, builder);
        }
        if ((ch == 'E') || (ch == 'e'))
        {
            if (this.exponentIndex >= 0)
            {
                return base.__n5feceb66ffc86f38d952786c(chars, index, end, builder);
            }
            if (this.exponentIndex == -1)
            {
                this.exponentIndex = builder.Length;
            }
            else
            {
                // Decodes the pending dot position: -3 becomes 1. Without a dot, the E position
                // itself is stored, so "00E+0" gives 2.
                this.exponentIndex = -this.exponentIndex - 2;
            }
            builder.Append('E');
            index++;
            return index;
        }
        return base.__n5feceb66ffc86f38d952786c(chars, index, end, builder);
    }

    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        // Zero skips MathHelper.axka and is returned as is.
        if (value == 0.0)
        {
            return 0.0;
        }
        return MathHelper.axka(value, PrecisionProvider.xrl());
    }

    internal override void __n5feceb66ffc86f38d952786c(FormatWriter writer, double value, FormatSink sink)
    {
        string s = null;
        if ((this.exponentIndex > 1) && (value != 0.0))
        {
            // Truncated log10 of the magnitude: 12345 gives 4 and 0.05 gives -1. With
            // exponentIndex 3, 0.05 uses the shortened format and 12345 does not.
            int num = (int) Math.Log10(Math.Abs(value));
            if (Math.Abs(num) <= this.exponentIndex)
            {
                s = value.ToString(this.shortenedFormat, this.formatProvider);
            }
        }
        if (s == null)
        {
            s = value.ToString(this.numberFormat, this.formatProvider);
        }
        // The symbol is added only when the output lacks it. It goes before the E when
        // exponentIndex is 0 or more, and is appended at the end otherwise.
        if ((PrecisionProvider.xrm() > -1) && (s.IndexOf(this.suffixSymbol) < 0))
        {
            if (this.exponentIndex > -1)
            {
                int index = s.IndexOf('E');
                s = s.Substring(0, index) + this.suffixSymbol + s.Substring(index);
            }
            else
            {
                s = s + this.suffixSymbol;
            }
        }
        sink.qjn(FormatTokenKind.tww, s);
    }

    private void ApplyOptions(FormatOptions options)
    {
        this.formatProvider = options.qkl();
        this.suffixSymbol = options.qkq().tlz();
    }

    public override void Configure(FormatOptions options)
    {
        this.ApplyOptions(options);
    }
}
