/*
 * Formats a double with a scientific-notation pattern. For values whose magnitude is close to the
 * number of pattern characters ahead of the exponent, it can switch to a second pattern.
 * ParsePattern drives ParseToken to fill pattern, integerDigits and alternatePattern. The format
 * provider and inserted character come from a FormatVisitor, both at construction and again
 * through ReadFrom. FormatValue reads all of this state to produce the text.
 */
using System;
using System.Text;

internal class ScientificFormatter : FormatSection
{
    private IFormatProvider formatProvider;
    private string pattern;
    /// <summary>
    /// A value of -1 means neither '.' nor 'E' has been seen. Values below -1 encode the built
    /// length at the '.' as -length-2. Zero or more is the count of pattern characters before the
    /// point, or before 'E' when no point came first.
    /// </summary>
    private int integerDigits;
    private char insertedChar;
    private string alternatePattern;

    internal ScientificFormatter(FormatContext A_0, string A_1) : base(A_0, A_1)
    {
        this.ApplyContext(GlobalState.afvy());
    }

    protected override void ParsePattern(char[] A_0, int A_1, int A_2)
    {
        this.integerDigits = -1;
        StringBuilder A_3 = new StringBuilder(A_2 - A_1 + 1);
        this.jxv(A_0, A_1, A_2, A_3);
        this.pattern = A_3.ToString();
        // When the pattern has at most one leading character, alternatePattern stays unset.
        // FormatValue only reads it when integerDigits exceeds 1.
        if (this.integerDigits <= 1)
        {
            return;
        }
        if (ParseState.admo() <= -1)
        {
            this.alternatePattern = "C" + this.pattern.Substring(this.pattern.IndexOf('E'));
            return;
        }
        this.alternatePattern = "C" + this.pattern.Substring(this.pattern.IndexOf('.'));
    }

    protected override int ParseToken(char[] A_0, int A_1, int A_2, StringBuilder A_3)
    {
        char current = A_0[A_1];
        if (current == '.')
        {
            if (this.integerDigits == -1)
            {
                this.integerDigits = -A_3.Length - 2;
            }
            return base.ParseToken(A_0, A_1, A_2, A_3);
        }
        if (current != 'E' && current != 'e')
        {
            return base.ParseToken(A_0, A_1, A_2, A_3);
        }
        // Only the first 'E' is handled here; any later one goes to the base parser.
        if (this.integerDigits >= 0)
        {
            return base.ParseToken(A_0, A_1, A_2, A_3);
        }
        if (this.integerDigits != -1)
        {
            this.integerDigits = -this.integerDigits - 2;
        }
        else
        {
            this.integerDigits = A_3.Length;
        }
        // A lowercase 'e' is stored as 'E' so the IndexOf('E') calls in ParsePattern and
        // FormatValue find it.
        A_3.Append('E');
        A_1++;
        return A_1;
    }

    protected override double RoundValue(double A_0)
    {
        // Zero bypasses the rounding helper and is returned unchanged.
        if (A_0 == 0d)
        {
            return 0d;
        }
        return MathHelper2.aapa(A_0, ParseState.admn());
    }

    internal override void FormatValue(ValueContext A_0, double A_1, FormatResult2 A_2)
    {
        string text = null;
        if (this.integerDigits > 1 && A_1 != 0d)
        {
            // The cast truncates toward zero, so 45 gives 1 and 0.05 gives -1 (log10 ≈ -1.3). With
            // integerDigits 2, both use alternatePattern, while 1234.5 (exponent 3) keeps the main
            // pattern.
            int exponent = (int)Math.Log10(Math.Abs(A_1));
            if (Math.Abs(exponent) <= this.integerDigits)
            {
                text = A_1.ToString(this.alternatePattern, this.formatProvider);
            }
        }
        if (text == null)
        {
            text = A_1.ToString(this.pattern, this.formatProvider);
        }
        // The inserted character is added only when the text lacks it. It goes at the end when the
        // pattern had no 'E', otherwise just before the 'E'.
        if (ParseState.admo() > -1 && text.IndexOf(this.insertedChar) < 0)
        {
            if (this.integerDigits <= -1)
            {
                text = string.Concat(text, this.insertedChar);
            }
            else
            {
                int exponentIndex = text.IndexOf('E');
                text = string.Concat(text.Substring(0, exponentIndex), this.insertedChar, text.Substring(exponentIndex));
            }
        }
        A_2.afvi(ValueKind2.Text, text);
    }

    private void ApplyContext(FormatVisitor A_0)
    {
        this.formatProvider = A_0.ohb();
        this.insertedChar = A_0.ohg().akjf();
    }

    /// <summary>
    /// Rereads the provider and character so later FormatValue calls use this visitor's settings.
    /// </summary>
    public override void ReadFrom(FormatVisitor A_0)
    {
        this.ApplyContext(A_0);
    }
}
