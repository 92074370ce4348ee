/*
 * Turns a cell reference's numeric position into display text and feeds it into a FormulaBuilder,
 * one character at a time, which then becomes this node's builder. FormatReference reads the
 * target's position and kind and picks a rendering: base-26 letters from ToLetters, the plain
 * number, or the digit-table form from ToRomanNumerals, each placed into a format string from
 * TextLineFormatCollection. Resolve works separately and returns the outline of the first
 * argument.
 */
using System;
using System.Text;
using Spire.Presentation.Collections;

internal sealed class CellReferenceFormatter : ReferenceBase
{
    /// <summary>
    /// The base constructor runs first, which matters because FormatReference reads the target
    /// through GetTarget; SetBuilder installs the builder only after every character of the
    /// formatted text has been appended.
    /// </summary>
    public CellReferenceFormatter(ICellReference reference, FormulaNode node, FormulaStyle style, FillProvider fill, FormulaTokenList tokens, FormulaResult result)
        : base(reference, node, style, fill, tokens)
    {
        FormulaTokenList tokenList = this.GetTokens();
        FormulaBuilder builder = new FormulaBuilder(tokenList, result);
        string text = this.FormatReference();
        foreach (char ch in text)
        {
            builder.Append(ch);
        }
        this.SetBuilder(builder);
    }

    public override FormulaResult Resolve()
    {
        ShapeGeometry2[] arguments = this.GetArguments();
        // Only the first argument is used, so an empty argument array throws
        // IndexOutOfRangeException here.
        return arguments[0].GetOutline();
    }

    /// <summary>
    /// Converts a 1-based number to letters in bijective base 26, where 1 is A, 26 is Z and 27 is
    /// AA; zero or a negative number gives an empty string because the loop never runs.
    /// </summary>
    private string ToLetters(int number)
    {
        StringBuilder builder = new StringBuilder();
        int remaining = number;
        while (remaining > 0)
        {
            // Decrementing before the remainder maps 1..26 onto 0..25 so no zero digit exists; for
            // 28, 27 % 26 = 1 gives B, 27 / 26 = 1, then 0 gives A, so the result is AB.
            remaining--;
            builder.Insert(0, (char)(65 + remaining % 26));
            remaining /= 26;
        }
        return builder.ToString();
    }

    private string FormatReference()
    {
        ICellReference reference = (ICellReference)(object)this.GetTarget();
        int number = reference.GetPosition().GetValue();
        ReferenceKind kind = reference.GetKind();
        switch (kind)
        {
            case ReferenceKind.Alpha1:
                // Alpha kinds lowercase only the letters before formatting, so any text in the
                // format string keeps its case.
                return string.Format(TextLineFormatCollection.b("", 17), ToLetters(number).ToLower());
            case ReferenceKind.Alpha2:
                return string.Format(TextLineFormatCollection.b("", 17), ToLetters(number).ToLower());
            case ReferenceKind.Alpha3:
                return string.Format(TextLineFormatCollection.b("", 17), ToLetters(number).ToLower());
            case ReferenceKind.Alpha4:
                return string.Format(TextLineFormatCollection.b("", 17), ToLetters(number).ToLower());
            case ReferenceKind.Alpha5:
                return string.Format(TextLineFormatCollection.b("", 17), ToLetters(number).ToLower());
            case ReferenceKind.Alpha6:
                return string.Format(TextLineFormatCollection.b("", 17), ToLetters(number).ToLower());
            case ReferenceKind.Unsupported1:
            case ReferenceKind.Unsupported2:
            case ReferenceKind.Unsupported3:
            case ReferenceKind.Unsupported4:
                // These kinds, like any unlisted kind reaching default, end formatting with an
                // ArgumentNullException.
                throw new ArgumentNullException();
            case ReferenceKind.Arabic1:
                return string.Format(TextLineFormatCollection.b("", 17), number);
            case ReferenceKind.Arabic2:
                return string.Format(TextLineFormatCollection.b("", 17), number);
            case ReferenceKind.Arabic3:
                return string.Format(TextLineFormatCollection.b("", 17), number);
            case ReferenceKind.RomanLower1:
                // RomanLower kinds lowercase the whole formatted result, format text included,
                // while the Roman kinds below keep both as they are.
                return string.Format(TextLineFormatCollection.b("", 17), ToRomanNumerals(number)).ToLower();
            case ReferenceKind.RomanLower2:
                return string.Format(TextLineFormatCollection.b("", 17), ToRomanNumerals(number)).ToLower();
            case ReferenceKind.RomanLower3:
                return string.Format(TextLineFormatCollection.b("", 17), ToRomanNumerals(number)).ToLower();
            case ReferenceKind.Roman1:
                return string.Format(TextLineFormatCollection.b("", 17), ToRomanNumerals(number));
            case ReferenceKind.Roman2:
                return string.Format(TextLineFormatCollection.b("", 17), ToRomanNumerals(number));
            case ReferenceKind.Roman3:
                return string.Format(TextLineFormatCollection.b("", 17), ToRomanNumerals(number));
            default:
                throw new ArgumentNullException();
        }
    }

    /// <summary>
    /// Accepts -9998 to 9998; zero returns a fixed string, and a negative number gets a leading
    /// minus sign before its absolute value is rendered place by place.
    /// </summary>
    private static string ToRomanNumerals(int number)
    {
        if (number <= -9999 || number >= 9999)
        {
            throw new ArgumentOutOfRangeException(TextLineFormatCollection.b("", 10));
        }
        if (number == 0)
        {
            return TextLineFormatCollection.b("", 10);
        }
        StringBuilder builder = new StringBuilder(10);
        if (number < 0)
        {
            builder.Append('-');
            number *= -1;
        }
        // Row 3 holds thousands and row 0 units, with the digit value as column; column 0 is empty
        // in every row, so a zero digit adds nothing.
        string[,] digits = new string[4, 10]
        {
            {
                "",
                TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10),
                TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10),
                TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10)
            },
            {
                "",
                TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10),
                TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10),
                TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10)
            },
            {
                "",
                TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10),
                TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10),
                TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10)
            },
            {
                "",
                TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10),
                TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10),
                TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10)
            }
        };
        // Walks places from thousands down: for 2047 it appends digits[3,2], digits[2,0] (empty),
        // digits[1,4], digits[0,7]; the range check keeps each digit at most 9, so the column
        // stays in bounds.
        int divisor = 1000;
        int row = 3;
        while (divisor > 0)
        {
            int digit = number / divisor;
            builder.Append(digits[row, digit]);
            number -= digit * divisor;
            divisor /= 10;
            row--;
        }
        return builder.ToString();
    }
}
