/*
 * Formats numbers in scientific notation from a format string. The parsing pass records in azjd
 * how many characters came before the decimal point or the exponent marker. When that count is
 * above 1, it also builds a second pattern, azjf, from the tail of the normalized pattern azjc.
 * When formatting, it picks azjf for values whose exponent magnitude fits within azjd, and
 * otherwise uses azjc. It may then insert the azje text before the exponent. azjb and azje come
 * from an IVisitor, both at construction and whenever ApplySettings is called.
 */
using System;
using System.Text;

internal partial class ScientificFormatter : FormatSection
{
    internal ScientificFormatter(FormatContext2 context, string format) : base(context, format)
    {
        LoadSettings(EngineHost.aevp());
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] formatChars, int firstFormatCharsIndex, int lastFormatCharsIndex)
    {
        // azjd is reset to -1 before every parse, since the per-character handler uses -1 to mean
        // that neither a point nor an exponent has been seen yet.
        azjd = -1;
        StringBuilder result = new StringBuilder(lastFormatCharsIndex - firstFormatCharsIndex + 1);
        jqi(formatChars, firstFormatCharsIndex, lastFormatCharsIndex, result);
        azjc = result.ToString();
        if (azjd <= 1)
        {
            return;
        }

        if (StateHelper.acmj() <= -1)
        {
            azjf = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), azjc.Substring(azjc.IndexOf('E')));
        }
        else
        {
            azjf = string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), azjc.Substring(azjc.IndexOf('.')));
        }
    }

    protected override int __n5feceb66ffc86f38d952786c(char[] formatChars, int firstFormatCharsIndex, int lastFormatCharsIndex, StringBuilder result)
    {
        char currentChar = formatChars[firstFormatCharsIndex];
        if (currentChar == '.')
        {
            if (azjd == -1)
            {
                // The point's position is stored encoded as a negative number. For example, a
                // result length of 2 gives -4, which the 'E' branch decodes.
                azjd = -result.Length - 2;
            }
            return base.__n5feceb66ffc86f38d952786c(formatChars, firstFormatCharsIndex, lastFormatCharsIndex, result);
        }

        if (currentChar == 'E' || currentChar == 'e')
        {
            if (azjd >= 0)
            {
                return base.__n5feceb66ffc86f38d952786c(formatChars, firstFormatCharsIndex, lastFormatCharsIndex, result);
            }

            if (azjd == -1)
            {
                azjd = result.Length;
            }
            else
            {
                // Decoding the stored point position: -(-4) - 2 = 2. So for "00.00E+00", azjd ends
                // as 2, the number of characters before the point.
                azjd = -azjd - 2;
            }

            result.Append('E');
            // Any 'e' is normalized to 'E', and only that one character is consumed.
            firstFormatCharsIndex++;
            return firstFormatCharsIndex;
        }

        return base.__n5feceb66ffc86f38d952786c(formatChars, firstFormatCharsIndex, lastFormatCharsIndex, result);
    }

    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        if (value == 0)
        {
            return 0;
        }

        return NumberRounder.ztn(value, StateHelper.acmi());
    }

    internal override void __n5feceb66ffc86f38d952786c(CellContext info, double value, CellWriter result)
    {
        string text = null;
        if (azjd > 1 && value != 0)
        {
            // The cast truncates the exponent toward zero. For example, 1234 gives log10 ≈ 3.09,
            // which becomes 3. With azjd 2 that exceeds the limit, so azjc is used.
            int exponent = (int)Math.Log10(Math.Abs(value));
            if (Math.Abs(exponent) <= azjd)
            {
                text = value.ToString(azjf, azjb);
            }
        }

        if (text == null)
        {
            text = value.ToString(azjc, azjb);
        }

        // azje is added only when the text does not already contain it. It is appended at the end
        // when no point was seen, and otherwise spliced in just before 'E'.
        if (StateHelper.acmj() > -1 && text.IndexOf(azje) < 0)
        {
            if (azjd <= -1)
            {
                text = text + azje;
            }
            else
            {
                int position = text.IndexOf('E');
                text = text.Substring(0, position) + azje + text.Substring(position);
            }
        }

        result.aeuy(SlotKind2.Text, text);
    }

    private void LoadSettings(IVisitor visitor)
    {
        // azjb serves as the format provider for both ToString calls.
        azjb = visitor.nyi();
        azje = visitor.nyn().ajgo();
    }

    public override void ApplySettings(IVisitor visitor)
    {
        LoadSettings(visitor);
    }
}
