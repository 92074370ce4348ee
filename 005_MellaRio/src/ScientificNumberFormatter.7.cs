/*
 * Formats numbers in scientific notation from a format section. Parsing copies the section into
 * axrj and records in axrk where the point and exponent marker fall. When axrk ends above 1, a
 * second pattern, axrm, is built. Output uses axrm for values whose decimal exponent is within
 * axrk and axrj otherwise, then may insert axrl before the 'E'.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ScientificNumberFormatter : FormatSectionBase
{
    // Methods
    internal ScientificNumberFormatter(FormatContext context, string format) : base(context, format)
    {
        this.ApplyFormatInfo(FormatHelper.adfx());
    }

    /// <summary>
    /// axrk is reset to -1 so the character handler can tell what it has met. axrm's tail is copied
    /// from axrj starting at the 'E', or at the '.' when idy.aavy() is not negative.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(char[] format, int start, int end)
    {
        int key = 7;
        this.axrk = -1;
        StringBuilder builder = new StringBuilder((end - start) + 1);
        this.iea(format, start, end, builder);
        this.axrj = builder.ToString();
        if (this.axrk <= 1)
        {
            return;
        }
        if (this.idy.aavy() <= -1)
        {
            this.axrm = RecordTableEnumerator.b("", key) + this.axrj.Substring(this.axrj.IndexOf('E'));
        }
        else
        {
            this.axrm = RecordTableEnumerator.b("", key) + this.axrj.Substring(this.axrj.IndexOf('.'));
        }
    }

    protected override int __n5feceb66ffc86f38d952786c(char[] format, int index, int end, StringBuilder builder)
    {
        // axrk is -1 before anything is seen, and -p-2 after a point at builder length p. At 'E'
        // it becomes a position: a builder of three characters at '.' gives -5, which becomes 3 at
        // 'E'.
        char ch = format[index];
        if (ch == '.')
        {
            if (this.axrk == -1)
            {
                this.axrk = -builder.Length - 2;
            }
            return base.__n5feceb66ffc86f38d952786c(format, index, end, builder);
        }
        if (ch == 'E' || ch == 'e')
        {
            // Only the first 'E' is recorded; later ones go to the base handler.
            if (this.axrk >= 0)
            {
                return base.__n5feceb66ffc86f38d952786c(format, index, end, builder);
            }
            if (this.axrk != -1)
            {
                this.axrk = -this.axrk - 2;
            }
            else
            {
                this.axrk = builder.Length;
            }
            // 'e' is stored as 'E', which the IndexOf('E') lookups depend on.
            builder.Append('E');
            index++;
            return index;
        }
        return base.__n5feceb66ffc86f38d952786c(format, index, end, builder);
    }

    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        if (value == 0.0)
        {
            return 0.0;
        }
        return NumberMath.yef(value, this.idy.aavx());
    }

    internal override void __n5feceb66ffc86f38d952786c(FormatSpec spec, double value, FormatSink sink)
    {
        string text = null;
        if (this.axrk > 1 && value != 0.0)
        {
            // With axrk at 3, the value 1234.5 has exponent 3 and uses axrm, while 12345 has
            // exponent 4 and uses axrj.
            int exponent = (int)Math.Log10(Math.Abs(value));
            if (Math.Abs(exponent) <= this.axrk)
            {
                text = value.ToString(this.axrm, (IFormatProvider)this.axri);
            }
        }
        if (text == null)
        {
            text = value.ToString(this.axrj, (IFormatProvider)this.axri);
        }
        // axrl is appended when axrk is -1 or less, and otherwise goes just before the 'E'.
        if (this.idy.aavy() > -1 && text.IndexOf(this.axrl) < 0)
        {
            if (this.axrk <= -1)
            {
                text = text + this.axrl;
            }
            else
            {
                int index = text.IndexOf('E');
                text = text.Substring(0, index) + this.axrl + text.Substring(index);
            }
        }
        sink.adfg(FormatOutputKind.Number, text);
    }

    private void ApplyFormatInfo(FormatInfoSource source)
    {
        this.axri = source.mli();
        this.axrl = source.mln().ahqp();
    }

    public override void Initialize(FormatInfoSource source)
    {
        this.ApplyFormatInfo(source);
    }
}
