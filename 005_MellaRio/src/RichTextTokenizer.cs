/*
 * Reads one formatting code from the front of a rich-text string and applies it to the context's
 * current format object, mtl. The character at index 0 is skipped, and the code letter sits at
 * index 1. A code is a quoted name, a single flag letter, K with six hex digits for a colour, or a
 * number. The consumed text is then cut off the string, mtd is copied into mtj, and Formatting is
 * returned in every case.
 */
using System;
using System.Drawing;
using System.Globalization;

internal class RichTextTokenizer : TokenReaderBase
{
    public RichTextTokenizer(ParserContext a)
    {
        this.mta = a;
    }

    public override TokenKind2 ReadToken(ref string A_0)
    {
        int num = 1;
        int len;
        int i;
        // The string needs at least two characters, or this index throws.
        switch (A_0[num])
        {
            case '"':
                num = num + 1;
                len = num;
                while (num < A_0.Length && A_0[num] != '"')
                {
                    num = num + 1;
                }
                // Text between the quotes goes to mtw; without a closing quote everything to the
                // end is taken, and num is clamped so the final cut leaves an empty string.
                this.mta.mtw(A_0.Substring(len, num - len));
                if (num >= A_0.Length) num = A_0.Length - 1;
                break;
            case 'B':
                this.mta.mtl.aahr(true);
                break;
            case 'E':
                this.mta.mtl.aahn(ColorKind.Double);
                break;
            case 'I':
                this.mta.mtl.aahj(true);
                break;
            case 'K':
                // K needs six more characters; for K00FF80, the hex pairs give Color.FromArgb(0,
                // 255, 128).
                if (num + 6 >= A_0.Length)
                {
                    throw new FormulaException(ErrorCode.InvalidFormat, "Invalid color code.");
                }
                try
                {
                    i = int.Parse(A_0.Substring(num + 1, 2), NumberStyles.HexNumber);
                    int _i = int.Parse(A_0.Substring(num + 3, 2), NumberStyles.HexNumber);
                    int r = int.Parse(A_0.Substring(num + 5, 2), NumberStyles.HexNumber);
                    this.mta.mtl.aahn(Color.FromArgb(i, _i, r));
                }
                catch
                {
                    // Hex that can't be parsed falls back to black instead of failing.
                    this.mta.mtl.aahn(Color.FromArgb(0, 0, 0));
                }
                num = num + 6;
                break;
            case 'S':
                this.mta.mtl.aahv(true);
                break;
            case 'U':
                this.mta.mtl.aahn(ColorKind.Single);
                break;
            case 'X':
                this.mta.mtl.aahy(true);
                break;
            case 'Y':
                this.mta.mtl.aahx(true);
                break;
            default:
                len = num;
                // Digits are read from index 1 onward; for x12rest, "12" goes to aahy, num is
                // stepped back to 2, and "rest" remains.
                num = num + 1;
                while (num < A_0.Length && char.IsDigit(A_0[num]))
                {
                    num = num + 1;
                }
                if (!int.TryParse(A_0.Substring(len, num - len), out i))
                {
                    // If the text isn't a number, only the first two characters are dropped.
                    num = 1;
                }
                else
                {
                    this.mta.mtl.aahy(i);
                    num = num - 1;
                }
                break;
        }
        // A_0 is a ref parameter, so the caller sees the shortened string.
        A_0 = A_0.Substring(num + 1);
        this.mta.mtj = this.mta.mtd;
        return TokenKind2.Formatting;
    }
}
