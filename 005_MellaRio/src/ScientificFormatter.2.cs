/*
 * Turns a number pattern with an exponent into format strings and uses them to format doubles. The
 * constructor passes a character source to a parsing overload. The range override resets
 * ExponentPosition, builds Mantissa through jzf, and may derive ExponentFormat. The per-character
 * hook records in ExponentPosition where the decimal point or the 'E' sits, and it writes every
 * 'E' or 'e' as an uppercase 'E'. Formatting chooses ExponentFormat or Mantissa from that position
 * and the value's magnitude. It then adds ExponentSymbol, which ApplyLocale sets together with
 * NumberFormatInfo2.
 */
using System;
using System.Text;

internal partial class ScientificFormatter : NumberFormatterBase
{

    internal ScientificFormatter(ExportOptions parentRange, string value)
        : base(parentRange, value)
    {
        this.__n5feceb66ffc86f38d952786c(CharSource.afxj());
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] chars, int start, int end)
    {
        // -1 means neither a point nor an exponent has been seen yet; the per-character override
        // depends on this starting value.
        this.ExponentPosition = -1;
        StringBuilder builder1 = new StringBuilder((end - start) + 1);
        jzf(chars, start, end, builder1);
        this.Mantissa = builder1.ToString();

        // A value of 1 or less covers three cases: no 'E' was seen (still -1), only the negative
        // point code is stored, or a single character came before it. In all three no
        // ExponentFormat is built.
        if (this.ExponentPosition <= 1)
        {
            return;
        }

        if (PrecisionSettings.adnz() <= -1)
        {
            this.ExponentFormat = "0" + this.Mantissa.Substring(this.Mantissa.IndexOf('E'));
            return;
        }

        this.ExponentFormat = "0" + this.Mantissa.Substring(this.Mantissa.IndexOf('.'));
    }

    protected override Int32 __n5feceb66ffc86f38d952786c(Char[] chars, Int32 index, Int32 end, StringBuilder builder)
    {
        Char current = chars[index];

        if (current == '.')
        {
            if (this.ExponentPosition == -1)
            {
                // Stores the point's position as a number below -1 so it stays distinct from "not
                // seen". For example, a builder length of 3 gives -5, which the 'E' branch turns
                // back into 3.
                this.ExponentPosition = -builder.Length - 2;
            }
            return base.__n5feceb66ffc86f38d952786c(chars, index, end, builder);
        }

        if (current != 'E' && current != 'e')
        {
            return base.__n5feceb66ffc86f38d952786c(chars, index, end, builder);
        }

        // A non-negative value means an 'E' was already handled, so any later one goes to the base
        // unchanged.
        if (this.ExponentPosition >= 0)
        {
            return base.__n5feceb66ffc86f38d952786c(chars, index, end, builder);
        }

        if (this.ExponentPosition == -1)
        {
            this.ExponentPosition = builder.Length;
        }
        else
        {
            this.ExponentPosition = -this.ExponentPosition - 2;
        }

        // The exponent letter is stored as uppercase 'E', which the IndexOf('E') calls rely on;
        // this branch consumes the character itself instead of the base.
        builder.Append('E');
        index++;
        return index;
    }

    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        if (value == 0.0)
        {
            return 0.0;
        }

        return MathHelper2.aaqk(value, PrecisionSettings.adny());
    }

    internal override void __n5feceb66ffc86f38d952786c(EvalContext writer, double value, FormatResult2 record)
    {
        String s = null;

        if (this.ExponentPosition > 1 && value != 0.0)
        {
            // Truncated decimal magnitude: 12345 gives 4 and 0.005 gives -2. When its absolute
            // value is within ExponentPosition (for example 123 with a position of 3),
            // ExponentFormat is used.
            int scale = (int)Math.Log10(Math.Abs(value));
            if (Math.Abs(scale) <= this.ExponentPosition)
            {
                s = value.ToString(this.ExponentFormat, this.NumberFormatInfo2);
            }
        }

        if (s == null)
        {
            s = value.ToString(this.Mantissa, this.NumberFormatInfo2);
        }

        // When the result lacks the locale's ExponentSymbol, it is added. It goes at the end when
        // the stored position is -1 or below, and otherwise just before the first 'E'.
        if (PrecisionSettings.adnz() > -1 && s.IndexOf(this.ExponentSymbol) < 0)
        {
            if (this.ExponentPosition <= -1)
            {
                s = s + this.ExponentSymbol;
            }
            else
            {
                int num1 = s.IndexOf('E');
                s = s.Substring(0, num1) + this.ExponentSymbol + s.Substring(num1);
            }
        }

        record.afwt(CellDataType2.Number, s);
    }

    private void ApplyLocale(LocaleFormatter setting)
    {
        this.NumberFormatInfo2 = setting.GetCulture();
        this.ExponentSymbol = setting.GetDateSymbols().akkq();
    }

    public override void __n6b86b273ff34fce19d6b804e(LocaleFormatter r)
    {
        this.ApplyLocale(r);
    }
}
