/*
 * Copies cell, font, conditional-format and fill settings from the spreadsheet's record objects
 * onto output style objects, and also works out how many decimal digits a double shows once its
 * text form is expanded out of exponent notation. WriteCellBasics, WriteStyleColors and
 * WriteConditionalFormat all pass their fill data through WriteCellProperties. They share the same
 * colour rule: a colour with zero alpha is written as fully opaque. The fields hasPalette and
 * sheet decide which properties are written and how lengths are scaled.
 */
using System;
using System.Drawing;
using System.Globalization;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class DocumentSerializer : IDisposable
{
    /// <summary>
    /// Values above 1 come back unchanged, and so do values whose digit count from
    /// GetDecimalExponent is 15 or less. Otherwise the value is scaled, rounded to 15 decimals and
    /// scaled back. For exponent 18 it is multiplied by 10^2, rounded, then multiplied by 10^-2, so
    /// it ends up rounded to 17 decimal places.
    /// </summary>
    private double RoundToSignificantDigits(double value)
    {
        if (value > 1d)
        {
            return value;
        }
        int exponent = GetDecimalExponent(value);
        if (exponent <= 15)
        {
            return value;
        }
        double scaled = value * Math.Pow(10d, (double)(exponent - 15 - 1));
        double rounded = Math.Round(scaled, 15);
        return rounded * Math.Pow(10d, (double)(16 - exponent));
    }

    /// <summary>
    /// Returns 1 plus the number of characters after the first decimal separator in the value's
    /// text. Both the separator and value.ToString() use the current culture, so they agree with
    /// each other.
    /// </summary>
    private int GetDecimalExponent(double value)
    {
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int count = 1;
        string digits = "";
        string text = value.ToString();
        // Both indexes search for the same string from RecordTableEnumerator.b. Only a match after
        // position 0 sends the text down the rewrite path, which splits on 'E' when upperIndex is
        // set and on 'e' otherwise.
        int upperIndex = text.IndexOf(RecordTableEnumerator.b("", 3));
        int lowerIndex = text.IndexOf(RecordTableEnumerator.b("", 3));
        if (upperIndex > 0 || lowerIndex > 0)
        {
            string[] parts;
            if (upperIndex > 0)
            {
                parts = text.Split(new char[] { 'E' });
            }
            else
            {
                parts = text.Split(new char[] { 'e' });
            }
            // The mantissa's minus sign is removed so that index arithmetic and the separator
            // position count digits only.
            if (parts[0][0] == '-')
            {
                parts[0] = parts[0].Substring(1);
            }
            int separatorIndex = parts[0].IndexOf(separator);
            int exponent = Math.Abs(Convert.ToInt32(parts[1]));
            if (separatorIndex > 0)
            {
                // The separator is taken out of the mantissa here. A negative exponent puts it
                // back further left, and a positive exponent appends padding without putting it
                // back.
                digits = parts[0].Substring(0, separatorIndex) + parts[0].Substring(separatorIndex + 1);
                if (parts[1][0] == '-')
                {
                    // shift is how far the separator has to move left past the leading digits. For
                    // "1.5E-05", separatorIndex is 1 and exponent is 5, so shift = 5 - 0 = 5. The
                    // padding string is then prepended five times before the separator goes back
                    // after the first character.
                    int shift = exponent - (separatorIndex - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            digits = RecordTableEnumerator.b("", 3) + digits;
                            shift--;
                        }
                        digits = digits[0].ToString() + separator + digits.Substring(1);
                    }
                    else if (shift < 0)
                    {
                        digits = digits.Substring(0, separatorIndex + shift) + separator + digits.Substring(separatorIndex + shift);
                    }
                }
                else
                {
                    while (exponent > 0)
                    {
                        digits += RecordTableEnumerator.b("", 3);
                        exponent--;
                    }
                }
            }
            else
            {
                digits = parts[0];
                if (parts[1][0] == '-')
                {
                    // This is the same shift rule for a mantissa with no separator: the digit
                    // count minus one stands in for separatorIndex - 1.
                    int shift = exponent - (digits.Length - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            digits = RecordTableEnumerator.b("", 3) + digits;
                            shift--;
                        }
                        digits = digits[0].ToString() + separator + digits.Substring(1);
                    }
                    else if (shift < 0)
                    {
                        digits = digits.Substring(0, digits.Length + shift) + separator + digits.Substring(digits.Length + shift);
                    }
                }
                else
                {
                    while (exponent > 0)
                    {
                        digits += RecordTableEnumerator.b("", 3);
                        exponent--;
                    }
                }
            }
            text = digits;
        }
        // When no separator is found, the loop is skipped and the result stays 1.
        int position = text.IndexOf(separator, 0);
        if (position > 0)
        {
            for (int index = position + 1; index < text.Length; index++)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Style colours go onto the writer's style object first, then the two alignment values are
    /// converted through Converter2, then cell.ᜋ(). The cell.ᜂ() string is written only when it is
    /// non-null and non-empty, so any existing value is left alone otherwise.
    /// </summary>
    private void WriteCellBasics(sprἉ cell, CellWriter3 writer)
    {
        WriteStyleColors((BaseRecord3)cell, writer.ᜀ());
        writer.ᜀ(Converter2.ᜀ(cell.ᜄ()));
        writer.ᜁ(Converter2.ᜀ(cell.ᜅ()));
        writer.ᜀ(cell.ᜋ());
        if (cell.ᜂ() != null && cell.ᜂ() != "")
        {
            writer.ᜀ(cell.ᜂ());
        }
    }

    private void WriteCellFormat(IRecordSink sink, SheetRecord2 record, IFontHolder font)
    {
        if (record.EnsureItems() != null || record.RecordIndex() != -1)
        {
            // The colour from ᜀ is set first, then replaced by its opaque form when lid() is
            // non-empty. Swapping these two calls would let the first one win.
            font.Color(ᜀ(record.Items()));
            Color color = record.Items().lid();
            if (!color.IsEmpty)
            {
                font.Color(ToOpaque(record.Items().lid()));
            }
        }
        font.IsBold(record.IsAuto());
        if (!record.IsAuto())
        {
            int index = record.GetSecondsByte();
            string name = record.Text();
            // An explicit font name takes priority over the indexed lookup. With an empty name and
            // index 0, no font name is set at all.
            if (name != null && name != "")
            {
                font.FontName(name);
            }
            else if (index != 0)
            {
                font.FontName(context.ᜧ().ᜫ().ᜀ(index));
            }
        }
        font.FontSize(record.Capacity());
        // Rotation is written only when the record's angle differs from the default, so the font
        // keeps its existing rotation in the default case.
        if (!record.IsAngleDefault())
        {
            font.Rotation(record.Inclination());
        }
    }

    private void WriteStyleColors(BaseRecord3 record, sprῲ style)
    {
        // WriteCellProperties returns at once for a null record side, so a missing one leaves that
        // part of the style untouched.
        WriteCellProperties(record.ᝈ(), style.ᜁ());
        WriteCellProperties(record.ᝂ(), style.ᜀ());
        if (record.jbj() != null || record.jbk() != -1)
        {
            style.ᜀ(ᜀ(record.ᜉ()));
            if (!record.ᜉ().lhj.ᜁ())
            {
                Color color = record.ᜉ().lid();
                if (!color.IsEmpty)
                {
                    Color current = record.ᜉ().lid();
                    // A colour with alpha 0 has its RGB kept and its alpha forced to 255 by OR-ing
                    // in 0xFF << 24. For example, ARGB 0x00336699 becomes 0xFF336699.
                    if (current.A != 0)
                    {
                        style.ᜀ(record.ᜉ().lid());
                    }
                    else
                    {
                        Color opaque = record.ᜉ().lid();
                        style.ᜀ(Color.FromArgb(opaque.ToArgb() | (int)0xFF << 24));
                    }
                }
            }
        }
        // This block is skipped only when jbl() and ᝑ() are both true.
        if (!record.jbl() || !record.ᝑ())
        {
            style.ᜃ(false);
            style.ᜂ(record.jbs());
            style.ᜃ(record.ᝎ());
            style.ᜀ(record.ᜌ());
            style.ᜁ(record.ᜍ());
        }
    }

    private void WriteConditionalFormat(sprᾅ format, sprᰳ target, bool isPrimary)
    {
        WriteCellProperties(format.ᝈ(), target.ᜀ().ᜁ());
        WriteCellProperties(format.ᝂ(), target.ᜀ().ᜀ());
        if (format.jbj() != null || format.jbk() != -1)
        {
            target.ᜀ().ᜀ(ᜀ(format.ᜉ()));
            if (!format.ᜉ().lhj.ᜁ())
            {
                Color color = format.ᜉ().lid();
                if (!color.IsEmpty)
                {
                    Color current = format.ᜉ().lid();
                    if (current.A != 0)
                    {
                        target.ᜀ().ᜀ(format.ᜉ().lid());
                    }
                    else
                    {
                        sprῲ style = target.ᜀ();
                        Color opaque = format.ᜉ().lid();
                        style.ᜀ(Color.FromArgb(opaque.ToArgb() | (int)0xFF << 24));
                    }
                }
            }
        }
        // With hasPalette set, ᜄ is always written and only ᜂ/ᜃ depend on jbl(). Without it, all
        // three are written only when jbl() is false.
        if (hasPalette)
        {
            if (!format.jbl())
            {
                target.ᜀ().ᜂ(format.jbs());
                target.ᜀ().ᜃ(format.ᝎ());
            }
            target.ᜀ().ᜄ(format.jbc() || format.ᝆ());
        }
        else if (!format.jbl())
        {
            target.ᜀ().ᜂ(format.jbs());
            target.ᜀ().ᜃ(format.ᝎ());
            target.ᜀ().ᜄ(format.jbc() || format.ᝆ());
        }
        target.ᜀ().ᜂ(true);
        target.ᜀ(format.ReadRotation());
        if (format.GetIsDefault())
        {
            if (isPrimary)
            {
                if (hasPalette)
                {
                    // Text is resolved only when the sheet has exactly one jeq entry (or
                    // BlankTest.ᜏ accepts ᝅ()) and that first entry has a non-null ᜨ(). A null
                    // result from ResolveText falls back to the string from
                    // RecordTableEnumerator.b.
                    if ((sheet.jeq().Count == 1 || BlankTest.ᜏ(sheet.ᝅ())) && sheet.jeq().ᜀ(0).ᜨ() != null)
                    {
                        string text = ResolveText(sheet.jeq().ᜀ(0));
                        if (text == null)
                        {
                            target.ᜀ(RecordTableEnumerator.b("", 2));
                        }
                        else
                        {
                            chartWriter.ᜋ().ᜀ(text);
                        }
                    }
                    else
                    {
                        target.ᜀ(RecordTableEnumerator.b("", 2));
                    }
                }
            }
            else if (format.Parent != null)
            {
                target.ᜀ(RecordTableEnumerator.b("", 2));
            }
        }
        else if (target.ᜂ() == null)
        {
            target.ᜀ("");
        }
        else
        {
            target.ᜀ(format.GetText());
            if (format.GetRuns() != null)
            {
                bool handled = false;
                if (format.GetRuns().Count > 1)
                {
                    // With several runs, ProcessTextRanges decides whether to continue. If it
                    // returns false, the first run's colour is not copied, whereas a single run
                    // always has its colour copied.
                    handled = ProcessTextRanges(format.GetRuns(), format.GetText(), target.ᜅ());
                }
                if (handled || format.GetRuns().Count == 1)
                {
                    CellRange2 run = (CellRange2)format.GetRuns()[0];
                    target.ᜀ().ᜀ(ᜀ(run.ᜂ()));
                    Color runColor = run.ᜂ().lid();
                    if (!runColor.IsEmpty)
                    {
                        Color current = run.ᜂ().lid();
                        if (current.A != 0)
                        {
                            target.ᜀ().ᜀ(run.ᜂ().lid());
                        }
                        else
                        {
                            sprῲ style = target.ᜀ();
                            Color opaque = run.ᜂ().lid();
                            style.ᜀ(Color.FromArgb(opaque.ToArgb() | (int)0xFF << 24));
                        }
                    }
                }
            }
        }
        target.ᜀ(Converter2.ᜀ(format.GetHorizontalAlignment()));
        target.ᜁ(Converter2.ᜀ(format.GetVerticalAlignment()));
    }

    /// <summary>
    /// The underline style is added for any non-zero ᜋ() value, not only for one specific value.
    /// </summary>
    private Font CreateFont(CellFormat9 format)
    {
        FontStyle style = FontStyle.Regular;
        if (format.ᜁ())
        {
            style |= FontStyle.Bold;
        }
        if (format.ᜈ())
        {
            style |= FontStyle.Italic;
        }
        if (format.ᜏ())
        {
            style |= FontStyle.Strikeout;
        }
        if (format.ᜋ() != 0)
        {
            style |= FontStyle.Underline;
        }
        double size = format.lhz();
        string name = format.ᜃ();
        Font font;
        // If the Font constructor throws for any reason, FontFallback supplies a replacement style
        // and the font is built again with the same name and size. An exception from that second
        // construction reaches the caller.
        try
        {
            font = new Font(name, (float)size, style);
        }
        catch
        {
            FontDescriptor descriptor = FontFallback.ᜀ(name, style, false);
            font = new Font(format.ᜃ(), (float)size, descriptor.ᜡ());
        }
        return font;
    }

    /// <summary>
    /// Two fonts count as equal when their names match (case-sensitive), their Size values match
    /// and all four style flags match. No other Font property is compared.
    /// </summary>
    private bool AreFontsEqual(Font first, Font second)
    {
        if (first.Name != second.Name)
        {
            return false;
        }
        if (first.Size != second.Size)
        {
            return false;
        }
        if (first.Bold != second.Bold)
        {
            return false;
        }
        if (first.Italic != second.Italic)
        {
            return false;
        }
        if (first.Strikeout != second.Strikeout)
        {
            return false;
        }
        if (first.Underline != second.Underline)
        {
            return false;
        }
        return true;
    }

    private void WriteCellProperties(CellFormat6 format, IAxis axis)
    {
        if (format == null)
        {
            return;
        }
        // No mode and auto mode each set a preset and return early, so the pattern, colour and
        // sub-properties below are written only for explicit modes.
        if (!format.HasMode())
        {
            axis.ᜀ(ColorPreset.ᜀ);
            return;
        }
        if (format.IsAutoMode())
        {
            axis.ᜀ(ColorPreset.ᜁ);
            return;
        }
        axis.ᜀ(Converter2.ᜀ(format.Pattern()));
        Color color = format.Color();
        // An empty colour sets the flag to true and writes no colour. A non-empty colour is
        // combined with Size() through WithAlphaPercent.
        if (!color.IsEmpty)
        {
            axis.ᜀ(false);
            axis.ᜀ(WithAlphaPercent(format.Color(), format.Size()));
        }
        else
        {
            axis.ᜀ(true);
        }
        // Without a palette, only two sub-properties are written, and the length, layout and
        // text-style values below are skipped.
        if (!hasPalette)
        {
            axis.ᜁ().ᜀ(Converter2.ᜀ(format.Style()));
            axis.ᜁ().ᜀ((double)Converter2.ᜀ(format.Unit()));
            return;
        }
        if (format.HasSizeChange())
        {
            // The length is multiplied by sheet.ᜫ().ᜏ() and divided by 72. For a length of 36 and
            // a factor of 96, that gives 36 * 96 / 72 = 48. The length is written only when
            // HasSizeChange() is true.
            axis.ᜁ().ᜀ(format.Length() * sheet.ᜫ().ᜏ() / 72d);
        }
        axis.ᜁ().ᜀ(Converter2.ᜀ(format.Justification()));
        axis.ᜁ().ᜀ(Converter2.ᜀ(format.Alignment()));
        axis.ᜁ().ᜀ(Converter2.ᜀ(format.Rotation()));
        axis.ᜁ().ᜀ(Converter2.ᜀ(format.Fill()));
        axis.ᜁ().ᜀ(Converter2.ᜀ(format.Underline()));
        axis.ᜁ().ᜀ(Converter2.ᜀ(format.Bold()));
        axis.ᜁ().ᜀ(Converter2.ᜀ(format.Script()));
        axis.ᜁ().ᜁ(Converter2.ᜀ(format.Strikeout()));
        axis.ᜁ().ᜁ(Converter2.ᜀ(format.Italic()));
        axis.ᜁ().ᜁ(Converter2.ᜀ(format.Wrapping()));
        // Nested properties go through the same method into axis.ᜃ(), and the recursion stops at
        // the first level whose Subview() is null.
        if (format.Subview() != null)
        {
            WriteCellProperties(format.Subview(), axis.ᜃ());
        }
    }
}
