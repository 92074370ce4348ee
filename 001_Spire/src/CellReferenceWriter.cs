/*
 * Turns the owner cell's index into reference text and stores it, one character at a time, in a
 * CharWriter child node, whose value ResolveValue then reports. GetRefStuff picks the conversion
 * from the owner's ValueKind: plain number, column-style letters from GetColumnString, or the
 * ToRoman result, each passed through a decoded format string. Kinds with no conversion throw.
 */
using Spire.Presentation.Collections;
using System;
using System.Text;

internal sealed class CellReferenceWriter : NodeBase2
{
    public CellReferenceWriter(CellData owner, PresentationDocument document, CoreProperties package, CellOptions model, ElementBase element, CellResult attrDatas) :
        base(owner, document, package, model, element)
    {   
        // Every character of the reference text is appended before the writer is added, so the
        // child node is complete once construction ends.
        ElementBase slide = GetSlide();
        CharWriter modelTemp = new CharWriter(slide, attrDatas);
        string refStuff = this.GetRefStuff();
        foreach (var item in refStuff)
        {
            modelTemp.Append(item);
        }

        this.AddModelBase(modelTemp);
    }
    public override CellResult ResolveValue()
    {
        // Delegates to the first child node. An empty child array throws here.
        CellNode[] allModel = GetChildNodes();
        return allModel[0].ResolveValue();
    }
    private string GetColumnString(int ID)
    {
        StringBuilder builder = new StringBuilder();
        int value = ID;
        // Bijective base 26 with no zero digit, hence the decrement before each division: 28
        // becomes 27, giving 'B' and 1, then 0, giving 'A', so "AB". A zero or negative ID gives
        // an empty string.
        while (value > 0)
        {
            value--;
            builder.Insert(0, (char)(65 + value % 26));
            value /= 26;
        }
        return builder.ToString();
    }
    private string GetRefStuff()
    {
        string text;
        CellData data = (CellData)GetOwner();
        int number = data.GetIndex().GetValue();
        ValueKind kind = data.GetValueKind();
        switch (kind)
        {
            // The paren and period variants in each group share one format string, so they produce
            // the same text here.
            case ValueKind.AlphaLowerParenBoth:
            case ValueKind.AlphaLowerParenRight:
            case ValueKind.AlphaLowerPeriod:
                // Letters are lowered before formatting, so only the column letters change case,
                // while for Roman kinds the whole formatted text is lowered.
                text = string.Format(GradientStopDataCollection.Decode("", 17), GetColumnString(number).ToLower());
                break;
            case ValueKind.AlphaUpperParenBoth:
            case ValueKind.AlphaUpperParenRight:
            case ValueKind.AlphaUpperPeriod:
                text = string.Format(GradientStopDataCollection.Decode("", 17), GetColumnString(number));
                break;
            // Circled, double-byte, East Asian and unlisted kinds have no conversion and throw
            // ArgumentNullException.
            case ValueKind.CircledNumber:
            case ValueKind.DoubleBytePeriod:
            case ValueKind.DoubleBytePlain:
            case ValueKind.EastAsianPlain:
                throw new ArgumentNullException();
            case ValueKind.ArabicParenBoth:
            case ValueKind.ArabicParenRight:
            case ValueKind.ArabicPeriod:
                text = string.Format(GradientStopDataCollection.Decode("", 17), number);
                break;
            case ValueKind.RomanLowerParenBoth:
            case ValueKind.RomanLowerParenRight:
            case ValueKind.RomanLowerPeriod:
                text = string.Format(GradientStopDataCollection.Decode("", 17), ToRoman(number)).ToLower();
                break;
            case ValueKind.RomanUpperParenBoth:
            case ValueKind.RomanUpperParenRight:
            case ValueKind.RomanUpperPeriod:
                text = string.Format(GradientStopDataCollection.Decode("", 17), ToRoman(number));
                break;
            default:
                throw new ArgumentNullException();
        }
        return text;
    }
    private static string ToRoman(int number)
    {
        // Accepts only -9998 through 9998, so each magnitude has at most four decimal digits.
        if (-9999 >= number || number >= 9999)
        {
            throw new ArgumentOutOfRangeException(GradientStopDataCollection.Decode("", 16));
        }
        if (number == 0)
        {
            return GradientStopDataCollection.Decode("", 16);
        }
        StringBuilder builder = new StringBuilder(10);
        if (number < 0)
        {
            builder.Append('-');
            number *= -1;
        }
        string[,] digits = new string[4, 10];
        for (int row = 0; row < 4; row++)
        {
            digits[row, 0] = "";
            for (int column = 1; column < 10; column++)
            {
                digits[row, column] = GradientStopDataCollection.Decode("", 16);
            }
        }
        // Walks the digits from thousands down. The row index drops with the divisor, so row 3
        // holds thousands and row 0 holds units; 1204 looks up rows 3,2,1,0 with digits 1,2,0,4.
        int divisor = 1000;
        int index = 3;
        while (divisor > 0)
        {
            int digit = number / divisor;
            builder.Append(digits[index, digit]);
            number -= digit * divisor;
            divisor /= 10;
            index--;
        }
        return builder.ToString();
    }
}
