/*
 * Reads one formatting code that starts at index 1 of the text, applies it through the context
 * stored in kuk, and strips the code from the front of the text by reference. Codes are a quoted
 * string, a single letter, a 'K' followed by six hex digits, or a run of digits; after any of them
 * the remaining text begins just past the code.
 */
using System;
using System.Drawing;
using System.Globalization;

internal partial class RichTextParser : DelimiterScannerBase
{
    public RichTextParser(FormulaContext context)
    {
        kuk = context;
    }

    public override ParseResult ParseStyledText(ref string text)
    {
        int position = 1;
        char code = text[position];
        switch (code)
        {
            case '"':
            {
                position++;
                int start = position;
                while (position < text.Length && text[position] != '"')
                {
                    position++;
                }
                kuk.ahwp(text.Substring(start, position - start));
                // With no closing quote the position is pulled back to the last index, so the
                // final Substring yields an empty string.
                if (position >= text.Length) position = text.Length - 1;
                break;
            }
            case 'B':
                kuk.ahwe.xpx(true);
                break;
            case 'E':
                kuk.ahwe.xpu(FillType2.Double);
                break;
            case 'I':
                kuk.ahwe.xpr(true);
                break;
            case 'K':
                // With position 1, this requires the text to be at least 8 characters long, so
                // that indices 2 to 7 hold the six hex digits.
                if (position + 6 >= text.Length)
                {
                    throw new RecordException(ErrorCode.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                }
                try
                {
                    int red = int.Parse(text.Substring(position + 1, 2), NumberStyles.HexNumber);
                    int green = int.Parse(text.Substring(position + 3, 2), NumberStyles.HexNumber);
                    int blue = int.Parse(text.Substring(position + 5, 2), NumberStyles.HexNumber);
                    kuk.ahwe.xpu(Color.FromArgb(red, green, blue));
                }
                catch
                {
                    // Any parse failure, such as a non-hex character, falls back to black instead
                    // of raising.
                    kuk.ahwe.xpu(Color.FromArgb(0, 0, 0));
                }
                // Leaves the position on the last hex digit so the Substring after the switch
                // starts just past the colour.
                position += 6;
                break;
            case 'S':
                kuk.ahwe.xpp(true);
                break;
            case 'U':
                kuk.ahwe.xpu(FillType2.Single);
                break;
            case 'X':
                kuk.ahwe.xqd(true);
                break;
            case 'Y':
                kuk.ahwe.xqf(true);
                break;
            default:
            {
                // The character at index 1 is always taken, and any digits after it are added,
                // e.g. "&12x" yields "12" with the position stopping on 'x'.
                int start = position;
                position++;
                while (position < text.Length && char.IsDigit(text[position]))
                {
                    position++;
                }
                int size;
                if (int.TryParse(text.Substring(start, position - start), out size))
                {
                    kuk.ahwe.xqd(size);
                    // Steps back onto the last digit, so in the "&12x" example the remaining text
                    // becomes "x".
                    position--;
                }
                else
                {
                    // An unknown letter is dropped by itself, e.g. "&Zab" leaves "ab".
                    position = 1;
                }
                break;
            }
        }

        text = text.Substring(position + 1);
        // This runs after every code that does not throw, whichever branch was taken.
        kuk.ahwc = kuk.ahvw;
        return ParseResult.Success;
    }
}
