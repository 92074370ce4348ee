/*
 * Writes spreadsheet cell and item formatting to sink objects: rich-text runs, text-run font and
 * color settings, cell fill, pattern and alignment, and item font, position and size. WriteTextRun
 * first hands the node to WriteFontProperties, which passes the item's presenter and renderer on
 * to WriteFillFormat and WriteLineFormat before writing font, color, position and size. BuildFont
 * turns font data into a Font for several of these writers. The remaining helpers map format codes
 * to anchors, test renderer shape kinds, and round small doubles using a fractional-digit count
 * taken from the value's string form.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetExporter : IDisposable
{
    /// <summary>
    /// Writes every run of the cell text and tells whether all runs use the same font and color.
    /// </summary>
    private bool WriteRuns(ArrayList runs, string cellValue, IRichTextSink sink)
    {
        // allSame starts true and can only turn false; every later run is compared against the
        // font and color captured from run 0. With an empty list the loop never runs, so the sink
        // is cleared and true is returned.
        bool allSame = true;
        Color firstColor = Color.Empty;
        Font firstFont = null;

        for (int runIndex = 0; runIndex < runs.Count; runIndex++)
        {
            // Each entry must be a HyperlinkRecord or the cast throws. The start from alhj() and
            // the length from alhi() must fall inside cellValue, or Substring throws
            // ArgumentOutOfRangeException.
            HyperlinkRecord run = (HyperlinkRecord)runs[runIndex];
            string str = cellValue.Substring(run.alhj(), run.alhi());
            Font runFont = BuildFont(run.alhk());

            if (runIndex == 0)
            {
                firstFont = runFont;
                firstColor = run.alhk().wva();
            }
            else if (allSame)
            {
                // Only R, G and B are compared, so two runs that differ only in alpha still count
                // as the same.
                if (!AreFontsEqual(firstFont, runFont)
                    || firstColor.R != run.alhk().wva().R
                    || firstColor.G != run.alhk().wva().G
                    || firstColor.B != run.alhk().wva().B)
                {
                    allSame = false;
                }
            }

            // Every run is written whether or not the styles match, with alpha forced to 255.
            sink.__n5feceb66ffc86f38d952786c(str, runFont, Color.FromArgb(255, run.alhk().wva()), RunFlags.Plain);
        }

        // When all runs match, the runs just written are cleared from the sink, so per-run output
        // survives only when the styles differ.
        if (allSame)
        {
            sink.Clear();
        }
        return allSame;
    }

    /// <summary>
    /// Maps a format code to the anchor it is drawn with.
    /// </summary>
    private Anchor ClassifyToken(FormatCode code)
    {
        // Cases are matched on the code's integer value, and any value not listed falls to Top.
        // For example, 14 gives Center, 40 gives Bottom, 46 gives None and 1 gives Top.
        switch ((int)code)
        {
            case 6:
            case 9:
            case 14:
            case 17:
            case 18:
            case 21:
            case 24:
            case 27:
            case 28:
            case 31:
            case 34:
            case 50:
            case 53:
            case 56:
                return Anchor.Center;
            case 12:
            case 13:
            case 37:
            case 38:
            case 39:
            case 40:
            case 41:
            case 42:
            case 43:
            case 60:
            case 61:
            case 62:
            case 63:
            case 64:
                return Anchor.Bottom;
            case 44:
            case 45:
            case 46:
            case 47:
            case 48:
            case 49:
                return Anchor.None;
            default:
                return Anchor.Top;
        }
    }

    /// <summary>
    /// Tells whether the renderer's shape kind is one of the operator kinds.
    /// </summary>
    private bool IsOperatorToken(SheetRenderer renderer)
    {
        int kind = (int)renderer.ShapeKind;
        // The kinds are split at 27 only to choose which three to test. The accepted kinds are 3,
        // 17, 27, 34, 43 and 56, so 43 returns true and 28 returns false.
        if (kind > 27)
        {
            return kind == 34 || kind == 43 || kind == 56;
        }
        return kind == 3 || kind == 17 || kind == 27;
    }

    /// <summary>
    /// Rounds values that carry more than fifteen fractional digits.
    /// </summary>
    private double RoundToPrecision(double value)
    {
        // Only values of 1 or less, including zero and negatives, are examined. Anything above 1
        // is returned unchanged.
        if (value > 1d)
        {
            return value;
        }

        int digits = CountNumberDigits(value);
        if (digits <= 15)
        {
            return value;
        }

        // The value is scaled by 10^(digits-16), rounded to 15 decimals and scaled back by
        // 10^(16-digits). For digits 18 it is multiplied by 100, rounded, then multiplied by 0.01.
        // Math.Round here rounds midpoints to even.
        double scaled = value * Math.Pow(10d, (double)(digits - 15 - 1));
        double rounded = Math.Round(scaled, 15);
        return rounded * Math.Pow(10d, (double)(16 - digits));
    }

    /// <summary>
    /// Counts the digits after the decimal separator, plus one, expanding exponent notation first.
    /// </summary>
    private int CountNumberDigits(double value)
    {
        // Convert.ToChar throws unless the culture's decimal separator is exactly one character.
        // The ToString call below also uses the current culture.
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int count = 1;
        string result = "";
        string text = value.ToString();
        int upperExponent = text.IndexOf(RecordTableEnumerator.b("", 2));
        int lowerExponent = text.IndexOf(RecordTableEnumerator.b("", 2));

        // When the text has an exponent, the mantissa and exponent are rewritten into positional
        // form so the count below sees fractional characters instead of exponent notation.
        if (upperExponent > 0 || lowerExponent > 0)
        {
            string[] parts;
            if (upperExponent > 0)
            {
                parts = text.Split(new char[] { 'E' });
            }
            else
            {
                parts = text.Split(new char[] { 'e' });
            }

            // The minus sign is dropped so that separatorIndex and the length arithmetic refer
            // only to the mantissa's characters.
            if (parts[0][0] == '-')
            {
                parts[0] = parts[0].Substring(1);
            }

            int separatorIndex = parts[0].IndexOf(separator);
            // Only the exponent's magnitude is kept here, while its sign is read separately from
            // the first character of parts[1].
            int exponent = Math.Abs(Convert.ToInt32(parts[1]));

            // This branch handles a mantissa without a separator (index -1) or with one at index
            // 0.
            if (separatorIndex <= 0)
            {
                result = parts[0];
                if (parts[1][0] == '-')
                {
                    // shift is how far the separator must move left past the existing digits. When
                    // it is positive, the digit string is padded in front shift times and the
                    // separator goes after the first character. When it is zero, no separator is
                    // inserted and the count stays 1.
                    int shift = exponent - (result.Length - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            result = RecordTableEnumerator.b("", 2) + result;
                            shift--;
                        }
                        result = string.Concat(result[0].ToString(), separator, result.Substring(1));
                    }
                    else if (shift < 0)
                    {
                        // When shift is negative, the separator is placed shift characters in from
                        // the end of the digit string.
                        result = string.Concat(result.Substring(0, result.Length + shift), separator, result.Substring(result.Length + shift));
                    }
                }
                else
                {
                    // A positive exponent only appends characters and adds no separator, so the
                    // final count is 1.
                    while (exponent > 0)
                    {
                        result += RecordTableEnumerator.b("", 2);
                        exponent--;
                    }
                }
            }
            else
            {
                // The separator is removed and the digits are joined, then it is reinserted
                // according to the exponent. For "1.5E-07", result is "15", separatorIndex is 1,
                // exponent is 7 and shift is 7.
                result = parts[0].Substring(0, separatorIndex) + parts[0].Substring(separatorIndex + 1);
                if (parts[1][0] == '-')
                {
                    int shift = exponent - (separatorIndex - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            result = RecordTableEnumerator.b("", 2) + result;
                            shift--;
                        }
                        result = string.Concat(result[0].ToString(), separator, result.Substring(1));
                    }
                    else if (shift < 0)
                    {
                        result = string.Concat(result.Substring(0, separatorIndex + shift), separator, result.Substring(separatorIndex + shift));
                    }
                }
                else
                {
                    while (exponent > 0)
                    {
                        result += RecordTableEnumerator.b("", 2);
                        exponent--;
                    }
                }
            }

            text = result;
        }

        // The count is one plus the number of characters after the first separator. For "0.125",
        // position is 1, three characters follow, and 4 is returned. With no separator, or one at
        // index 0, the result is 1.
        int position = text.IndexOf(separator, 0);
        if (position > 0)
        {
            for (int i = position + 1; i < text.Length; i++)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Writes the font, colors, rotation and text of a text run.
    /// </summary>
    private void WriteTextRun(RecordNode node, TextRunSink sink)
    {
        // The node must also be a ViewItem or the cast throws. Font properties are written before
        // the converted values and text.
        WriteFontProperties((ViewItem)node, sink.__n5feceb66ffc86f38d952786c());
        sink.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(node.aoco()));
        sink.__n6b86b273ff34fce19d6b804e(ValueConverter2.kce(node.aocq()));
        sink.__n5feceb66ffc86f38d952786c(node.aocs());

        // aocv is written only when it is neither null nor empty.
        if (node.aocv() != null && node.aocv() != "")
        {
            sink.__n5feceb66ffc86f38d952786c(node.aocv());
        }
    }

    /// <summary>
    /// Writes the fill, pattern and alignment of a cell format.
    /// </summary>
    private void WriteCellFormat(ElementNode element, CellFormatReader format, CellFormatWriter writer)
    {
        // Font and shade are written when ajoh() is non-null or ajoi() is not -1. The shade color
        // is made opaque and is skipped when it is Empty.
        if (format.ajoh() != null || format.ajoi() != -1)
        {
            writer.__n5feceb66ffc86f38d952786c(BuildFont(format.ajog()));
            Color shadeColor = format.ajog().wva();
            if (!shadeColor.IsEmpty)
            {
                writer.__n5feceb66ffc86f38d952786c(ToOpaque(format.ajog().wva()));
            }
        }

        writer.__n5feceb66ffc86f38d952786c(format.ajor());

        // The pattern is written only when ajor() is false. A non-empty name takes precedence over
        // the index, the index is resolved through the book field, and index 0 writes nothing.
        if (!format.ajor())
        {
            int patternIndex = format.ajom();
            string patternName = format.ajol();
            if (patternName != null && patternName != "")
            {
                writer.__n5feceb66ffc86f38d952786c(patternName);
            }
            else if (patternIndex != 0)
            {
                writer.__n5feceb66ffc86f38d952786c(book.aems().yvm().nyj(patternIndex));
            }
        }

        writer.__n5feceb66ffc86f38d952786c(format.ajoj());

        // ajop() is written only when ajos() is false.
        if (!format.ajos())
        {
            writer.__n6b86b273ff34fce19d6b804e(format.ajop());
        }
    }

    /// <summary>
    /// Writes the font, color and size settings of an item.
    /// </summary>
    private void WriteFontProperties(ViewItem item, ColorSink sink)
    {
        WriteFillFormat(item.GetPresenter(), sink.__n6b86b273ff34fce19d6b804e());
        WriteLineFormat(item.GetRenderer(), sink.__n5feceb66ffc86f38d952786c());

        // This uses the same gate as WriteCellFormat: font data is written when a surface exists
        // or the index is not -1, and color is skipped when wto.gxs() is true or the color is
        // Empty.
        if (item.PeekSurface() != null || item.GetIndex() != -1)
        {
            sink.__n5feceb66ffc86f38d952786c(BuildFont(item.CreateSurface()));
            if (!item.CreateSurface().wto.gxs())
            {
                Color fontColor = item.CreateSurface().wva();
                if (!fontColor.IsEmpty)
                {
                    Color lineColor = item.CreateSurface().wva();
                    if (lineColor.A != 0)
                    {
                        sink.__n5feceb66ffc86f38d952786c(item.CreateSurface().wva());
                    }
                    else
                    {
                        //If the color is transparent, make it opaque.
                        Color color = item.CreateSurface().wva();
                        // ORing with -16777216 (0xFF000000) sets alpha to 255 and keeps R, G and B
                        // unchanged.
                        sink.__n5feceb66ffc86f38d952786c(Color.FromArgb(color.ToArgb() | -16777216));
                    }
                }
            }
        }

        // Items that are both auto-fit and locked return early, so their position and size are
        // never written.
        if (item.GetAutoFit() && item.IsLocked())
        {
            return;
        }

        sink.__n4e07408562bedb8b60ce05c1(false);
        sink.__nd4735e3a265e16eee03f5971(item.ReadPosX());
        sink.__n4e07408562bedb8b60ce05c1(item.ReadPosY());
        sink.__n5feceb66ffc86f38d952786c(item.GetSizeY());
        sink.__n6b86b273ff34fce19d6b804e(item.GetSizeX());
    }
}
