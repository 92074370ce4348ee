/*
 * Turns a scientific number pattern into .NET format strings and formats doubles with them. While
 * parsing, the char override records in azei how many characters come before the decimal point, or
 * before the 'E' when there is no point, and the resulting string is stored in azeh. When azei
 * exceeds 1, a second string azek is built from the part after the point or the 'E'. Formatting
 * uses azek for values whose truncated base-10 exponent fits within azei, and then may add azej.
 * ApplyVisitor takes both azej and azeg from the visitor.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ScientificFormatter : Calculator
{
    internal ScientificFormatter(FormatContext A_0, string A_1)
        : base(A_0, A_1)
    {
        ApplyVisitor(FormatEnvironment.aerx());
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] A_0, int A_1, int A_2)
    {
        azei = -1;
        StringBuilder stringBuilder = new StringBuilder(A_2 - A_1 + 1);
        jon(A_0, A_1, A_2, stringBuilder);
        azeh = stringBuilder.ToString();
        if (azei > 1)
        {
            if (ParseState.acir() > -1)
            {
                azek = RecordTableEnumerator.b("", 13) + azeh.Substring(azeh.IndexOf('.'));
            }
            else
            {
                azek = RecordTableEnumerator.b("", 13) + azeh.Substring(azeh.IndexOf('E'));
            }
        }
    }

    protected override int __n5feceb66ffc86f38d952786c(char[] A_0, int A_1, int A_2, StringBuilder A_3)
    {
        char c = A_0[A_1];
        if (c == '.')
        {
            if (azei == -1)
            {
                // While only a point has been seen, azei holds minus the length before it minus 2,
                // which stays below the unset -1; e.g. after "00" it becomes -4.
                azei = -A_3.Length - 2;
            }
            return base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3);
        }
        if (c == 'E' || c == 'e')
        {
            if (azei >= 0)
            {
                return base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3);
            }
            if (azei != -1)
            {
                // Reversing that encoding gives the length before the point, so "00.0E+0" turns -4
                // back into 2.
                azei = -azei - 2;
            }
            else
            {
                azei = A_3.Length;
            }
            // The marker is always appended as uppercase 'E', and only this one character is
            // consumed.
            A_3.Append('E');
            return A_1 + 1;
        }
        return base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, A_3);
    }

    protected override double __n5feceb66ffc86f38d952786c(double A_0)
    {
        if (A_0 == 0.0)
        {
            return 0.0;
        }
        // Nonzero values are rounded through DoubleRounder.zqh with ParseState.aciq().
        return DoubleRounder.zqh(A_0, ParseState.aciq());
    }

    internal override void __n5feceb66ffc86f38d952786c(FormatContext2 A_0, double A_1, FormatOutput A_2)
    {
        string text = null;
        if (azei > 1 && A_1 != 0.0)
        {
            // The cast truncates toward zero, so 1234.5 gives 3 and 0.5 gives 0; with azei 3 both
            // use azek.
            int num = (int)Math.Log10(Math.Abs(A_1));
            if (Math.Abs(num) <= azei)
            {
                text = A_1.ToString(azek, azeg);
            }
        }
        if (text == null)
        {
            text = A_1.ToString(azeh, azeg);
        }
        if (ParseState.acir() > -1 && text.IndexOf(azej) < 0)
        {
            // With no 'E' recorded, azej goes at the end; otherwise it is inserted before the
            // first 'E' of the output.
            if (azei <= -1)
            {
                text += azej;
            }
            else
            {
                int num2 = text.IndexOf('E');
                text = text.Substring(0, num2) + azej + text.Substring(num2);
            }
        }
        A_2.aerg(ValueKind2.jrzu, text);
    }

    /// <summary>
    /// azeg becomes the format provider for both ToString calls.
    /// </summary>
    private void ApplyVisitor(Visitor A_0)
    {
        azeg = A_0.nwc();
        azej = A_0.nwh().ajcr();
    }

    public override void Configure(Visitor A_0)
    {
        ApplyVisitor(A_0);
    }
}
