/*
 * Converts spreadsheet cell, text-box and shape records into font, color, fill and text settings
 * on drawing targets, and trims very small doubles by counting their decimal places from the
 * current-culture text form. CopyCellValue, CopyFormatting and WriteStyle share the same sequence:
 * line and fill styling through ApplyStyleProperties, then a font from CreateFont, then a color
 * whose alpha is forced to opaque when it is zero. WriteStyle and ApplyStyleProperties branch on
 * the isFinal field, and WriteStyle also reads the sheet and writer fields.
 */
using System;
using System.Drawing;
using System.Globalization;

internal partial class EmfImageExporter : System.IDisposable
{
    /// <summary>
    /// Values above 1 and values with at most 15 counted digits come back unchanged. For 17 digits
    /// the value is multiplied by 10, rounded to 15 decimal places and multiplied by 10^-1, so the
    /// scale is undone.
    /// </summary>
    private double RoundToFifteenDigits(double value)
    {
        if (value > 1d)
        {
            return value;
        }
        int digits = CountSignificantDigits(value);
        if (digits <= 15)
        {
            return value;
        }
        double scaled = value * Math.Pow(10d, digits - 15 - 1);
        double rounded = Math.Round(scaled, 15);
        return rounded * Math.Pow(10d, 16 - digits);
    }

    /// <summary>
    /// The result is 1 plus the number of characters after the first decimal separator. For
    /// example, "0.125" gives 1 + 3 = 4, and "5" with no separator gives 1. Exponent forms are
    /// first rewritten as positional text.
    /// </summary>
    private int CountSignificantDigits(double value)
    {
        // Reads the separator from the current culture, so the count follows the same culture that
        // value.ToString() uses.
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int count = 1;
        string digits = "";
        string text = value.ToString();
        int upperExponentIndex = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        int lowerExponentIndex = text.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        // Only a position above zero counts here, so a match at index 0 leaves the text as it is.
        if (upperExponentIndex > 0 || lowerExponentIndex > 0)
        {
            string[] parts;
            if (upperExponentIndex > 0)
            {
                parts = text.Split(new char[] { 'E' });
            }
            else
            {
                parts = text.Split(new char[] { 'e' });
            }
            // Drops a leading minus so that it does not shift the separator position or the
            // mantissa length.
            if (parts[0][0] == '-')
            {
                parts[0] = parts[0].Substring(1);
            }
            int separatorIndex = parts[0].IndexOf(separator);
            // Convert.ToInt32 parses the signed exponent, and Abs keeps only its size. The sign is
            // checked again later through parts[1][0].
            int exponent = Math.Abs(Convert.ToInt32(parts[1]));
            if (separatorIndex > 0)
            {
                // Joins the mantissa digits without the separator, for example "1.5" becomes "15",
                // before padding or moving the separator.
                digits = parts[0].Substring(0, separatorIndex) + parts[0].Substring(separatorIndex + 1);
                if (parts[1][0] == '-')
                {
                    // shift is the exponent minus the number of digits in front of the separator.
                    // For "1.5E-05" it is 5 - (1 - 1) = 5, so the padding string is prepended five
                    // times and the separator is then put after the first character.
                    int shift = exponent - (separatorIndex - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            digits = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + digits;
                            shift--;
                        }
                        char first = digits[0];
                        digits = string.Concat(first.ToString(), separator, digits.Substring(1));
                    }
                    else if (shift < 0)
                    {
                        // A negative shift moves the separator left inside the joined digits. The
                        // new position is separatorIndex + shift.
                        digits = string.Concat(digits.Substring(0, separatorIndex + shift), separator, digits.Substring(separatorIndex + shift));
                    }
                }
                else
                {
                    // For a positive exponent the padding is appended once per exponent step. No
                    // separator is inserted, so the final count stays 1.
                    while (exponent > 0)
                    {
                        digits = digits + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
                        exponent--;
                    }
                }
            }
            else
            {
                digits = parts[0];
                if (parts[1][0] == '-')
                {
                    // Works like the separator case, but the mantissa has no separator. For
                    // "1E-05" the shift is 5 - (1 - 1) = 5.
                    int shift = exponent - (digits.Length - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            digits = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + digits;
                            shift--;
                        }
                        char first = digits[0];
                        digits = string.Concat(first.ToString(), separator, digits.Substring(1));
                    }
                    else if (shift < 0)
                    {
                        digits = string.Concat(digits.Substring(0, digits.Length + shift), separator, digits.Substring(digits.Length + shift));
                    }
                }
                else
                {
                    while (exponent > 0)
                    {
                        digits = digits + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
                        exponent--;
                    }
                }
            }
            // The rewritten string replaces the original text, so the counting below sees
            // positional digits and not an exponent.
            text = digits;
        }
        int decimalIndex = text.IndexOf(separator, 0);
        // A separator at index 0 or no separator adds nothing, so count stays 1.
        if (decimalIndex > 0)
        {
            for (int i = decimalIndex + 1; i < text.Length; i++)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Styles the target through CopyFormatting, then copies two converted measures, one flag, and
    /// the record's text only when that text is non-empty. An empty text leaves any existing target
    /// text as it is.
    /// </summary>
    private void CopyCellValue(TextCellRecord record, TargetCell target)
    {
        CopyFormatting(record, target.ᜀ());
        target.ᜀ(UnitConverter.ᜀ(record.ᜄ()));
        target.ᜁ(UnitConverter.ᜀ(record.ᜅ()));
        target.ᜀ(record.ᜋ());
        if (record.ᜂ() != null && record.ᜂ() != "")
        {
            target.ᜀ(record.ᜂ());
        }
    }

    private void WriteCellContent(CellBinder binder, CellValueSource source, CellValueSink sink)
    {
        // Font and color are written only when ᜈ() is set or ᜉ() is not -1. An empty color is
        // skipped so the sink keeps its own color.
        if (source.ᜈ() != null || source.ᜉ() != -1)
        {
            sink.ᜀ(CreateFont(source.ᜋ()));
            System.Drawing.Color color = source.ᜋ().ljm();
            if (!color.IsEmpty)
            {
                sink.ᜀ(ToOpaqueColor(source.ᜋ().ljm()));
            }
        }
        sink.ᜀ(source.ᜆ());
        // Number format is written only when ᜆ() is false. A non-empty format string wins over the
        // index, and index 0 means no format is looked up.
        if (!source.ᜆ())
        {
            int formatIndex = source.ᜀ();
            string formatText = source.ᜃ();
            if (formatText != null && formatText != "")
            {
                sink.ᜀ(formatText);
            }
            else if (formatIndex != 0)
            {
                sink.ᜀ(colorPalette.ᜧ().ᜫ().ᜀ(formatIndex));
            }
        }
        sink.ᜀ(source.ᜄ());
        // ᜁ() is passed on only when ᜎ() is false.
        if (!source.ᜎ())
        {
            sink.ᜁ(source.ᜁ());
        }
    }

    private void CopyFormatting(IExtendedRecord record, FontTarget target)
    {
        ApplyStyleProperties(record.ᝈ(), target.ᜁ());
        ApplyStyleProperties(record.ᝂ(), target.ᜀ());
        if (record.jcr() != null || record.jcs() != -1)
        {
            target.ᜀ(CreateFont(record.ᜉ()));
            if (!record.ᜉ().lis.ᜁ())
            {
                System.Drawing.Color color = record.ᜉ().ljm();
                if (!color.IsEmpty)
                {
                    color = record.ᜉ().ljm();
                    // A color with alpha 0 would draw nothing. OR with -16777216 (0xFF000000) sets
                    // alpha to 255 and keeps the red, green and blue values.
                    if (color.A != 0)
                    {
                        target.ᜀ(record.ᜉ().ljm());
                    }
                    else
                    {
                        FontTarget fontTarget = target;
                        color = record.ᜉ().ljm();
                        fontTarget.ᜀ(System.Drawing.Color.FromArgb(color.ToArgb() | -16777216));
                    }
                }
            }
        }
        // Runs unless both jct() and ᝑ() are true, so a single false flag is enough to copy the
        // settings.
        if (!record.jct() || !record.ᝑ())
        {
            target.ᜃ(false);
            target.ᜂ(record.jda());
            target.ᜃ(record.ᝎ());
            target.ᜀ(record.ᜌ());
            target.ᜁ(record.ᜍ());
        }
    }

    private void WriteStyle(TextShapeRecord shape, TextFrameTarget frame, bool isLinked)
    {
        ApplyStyleProperties(shape.ᝈ(), frame.ᜀ().ᜁ());
        ApplyStyleProperties(shape.ᝂ(), frame.ᜀ().ᜀ());
        if (shape.jcr() != null || shape.jcs() != -1)
        {
            frame.ᜀ().ᜀ(CreateFont(shape.ᜉ()));
            if (!shape.ᜉ().lis.ᜁ())
            {
                System.Drawing.Color color = shape.ᜉ().ljm();
                if (!color.IsEmpty)
                {
                    color = shape.ᜉ().ljm();
                    if (color.A != 0)
                    {
                        frame.ᜀ().ᜀ(shape.ᜉ().ljm());
                    }
                    else
                    {
                        FontTarget fontTarget = frame.ᜀ();
                        color = shape.ᜉ().ljm();
                        fontTarget.ᜀ(System.Drawing.Color.FromArgb(color.ToArgb() | -16777216));
                    }
                }
            }
        }
        // When jct() is true, only the flag from jck() or ᝆ() is copied, and that happens only in
        // the isFinal pass.
        if (!shape.jct())
        {
            frame.ᜀ().ᜂ(shape.jda());
            frame.ᜀ().ᜃ(shape.ᝎ());
            frame.ᜀ().ᜄ(shape.jck() || shape.ᝆ());
        }
        else if (isFinal)
        {
            frame.ᜀ().ᜄ(shape.jck() || shape.ᝆ());
        }
        frame.ᜀ().ᜂ(true);
        frame.ᜀ(shape.ᜏ());
        // For nvf() shapes the frame text is not taken from nve(). In the linked final pass,
        // display text from the first item of sheet.jfy() goes to the writer, and the frame gets
        // the fixed string from b only when no display text is found.
        if (shape.nvf())
        {
            if (isLinked)
            {
                if (isFinal)
                {
                    // Index 0 is read whenever the flag test passes, even when the collection has
                    // more than one item.
                    if (sheet.jfy().Count == 1 || FlagHelper.ᜏ(sheet.ᝅ()))
                    {
                        if (sheet.jfy().ᜀ(0).ᜨ() != null)
                        {
                            string text = GetDisplayText(sheet.jfy().ᜀ(0));
                            if (text != null)
                            {
                                writer.ᜋ().ᜀ(text);
                            }
                            else
                            {
                                frame.ᜀ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                            }
                        }
                        else
                        {
                            frame.ᜀ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                        }
                    }
                    else
                    {
                        frame.ᜀ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
                    }
                }
            }
            else if (shape.nut != null)
            {
                frame.ᜀ(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
            }
        }
        else if (frame.ᜂ() == null)
        {
            frame.ᜀ("");
        }
        else
        {
            frame.ᜀ(shape.nve());

            bool spansApplied = false;
            if (shape.nvd() != null)
            {
                // Spans are appended only for two or more entries. When AppendColoredSpans returns
                // false for such a list, no span font is applied, because the Count == 1 branch
                // does not match.
                if (shape.nvd().Count > 1)
                {
                    spansApplied = AppendColoredSpans(shape.nvd(), shape.nve(), frame.ᜅ());
                }
                if (spansApplied)
                {
                    // The first span's font and color become the frame's base font. Zero alpha is
                    // again forced to opaque.
                    ColoredSpan span = (ColoredSpan)shape.nvd()[0];
                    frame.ᜀ().ᜀ(CreateFont(span.ᜂ()));
                    System.Drawing.Color spanColor = span.ᜂ().ljm();
                    if (!spanColor.IsEmpty)
                    {
                        spanColor = span.ᜂ().ljm();
                        if (spanColor.A != 0)
                        {
                            frame.ᜀ().ᜀ(span.ᜂ().ljm());
                        }
                        else
                        {
                            FontTarget spanTarget = frame.ᜀ();
                            spanColor = span.ᜂ().ljm();
                            spanTarget.ᜀ(System.Drawing.Color.FromArgb(spanColor.ToArgb() | -16777216));
                        }
                    }
                }
                else if (shape.nvd().Count == 1)
                {
                    ColoredSpan singleSpan = (ColoredSpan)shape.nvd()[0];
                    frame.ᜀ().ᜀ(CreateFont(singleSpan.ᜂ()));
                    System.Drawing.Color singleColor = singleSpan.ᜂ().ljm();
                    if (!singleColor.IsEmpty)
                    {
                        singleColor = singleSpan.ᜂ().ljm();
                        if (singleColor.A != 0)
                        {
                            frame.ᜀ().ᜀ(singleSpan.ᜂ().ljm());
                        }
                        else
                        {
                            FontTarget singleTarget = frame.ᜀ();
                            singleColor = singleSpan.ᜂ().ljm();
                            singleTarget.ᜀ(System.Drawing.Color.FromArgb(singleColor.ToArgb() | -16777216));
                        }
                    }
                }
            }
        }
        // Size values are applied last, after every text branch, so all shapes get them.
        frame.ᜀ(UnitConverter.ᜀ(shape.nvb()));
        frame.ᜁ(UnitConverter.ᜀ(shape.nvc()));
    }

    private System.Drawing.Font CreateFont(CellRecord3 record)
    {
        double size = record.lji();
        string name = record.ᜃ();
        FontStyle regular = FontStyle.Regular;
        if (record.ᜁ())
        {
            regular |= FontStyle.Bold;
        }
        // Any nonzero value of ᜋ() counts as underline.
        if (record.ᜋ() != 0)
        {
            regular |= FontStyle.Underline;
        }
        if (record.ᜈ())
        {
            regular |= FontStyle.Italic;
        }
        if (record.ᜏ())
        {
            regular |= FontStyle.Strikeout;
        }
        // The System.Drawing.Font constructor throws ArgumentException when the family does not
        // support the requested style. In that case the style from CharRules.ᜀ is used with the
        // same name and size.
        try
        {
            return new System.Drawing.Font(name, (float)size, regular);
        }
        catch (Exception)
        {
            FontDescriptor descriptor = CharRules.ᜀ(name, regular, false);
            return new System.Drawing.Font(record.ᜃ(), (float)size, descriptor.ᜡ());
        }
    }

    /// <summary>
    /// Compares the name, the size and the four style flags only. Unit and character set are not
    /// part of the comparison.
    /// </summary>
    private bool AreFontsEqual(System.Drawing.Font first, System.Drawing.Font second)
    {
        return first.Name == second.Name && first.Size == second.Size && first.Bold == second.Bold && first.Italic == second.Italic && first.Strikeout == second.Strikeout && first.Underline == second.Underline;
    }

    private void ApplyStyleProperties(AttributeSet2 attributes, BorderTarget target)
    {
        // A null attribute set leaves the target untouched. When tlo() is false or ᜩ() is true,
        // only the fill kind is set and the method returns.
        if (attributes != null)
        {
            if (!attributes.tlo())
            {
                target.ᜀ(FillKind2.ᜀ);
                return;
            }
            if (attributes.ᜩ())
            {
                target.ᜀ(FillKind2.ᜁ);
                return;
            }
            target.ᜀ(UnitConverter.ᜀ(attributes.ᜮ()));
            System.Drawing.Color color = attributes.ᜦ();
            // An empty color sets the flag to true and no color is written. Otherwise the color is
            // combined with the alpha from ᜣ() through ApplyAlpha.
            if (!color.IsEmpty)
            {
                target.ᜀ(false);
                target.ᜀ(ApplyAlpha(attributes.ᜦ(), attributes.ᜣ()));
            }
            else
            {
                target.ᜀ(true);
            }
            // Outside the final pass only two measures are written, and the later part is skipped.
            if (!isFinal)
            {
                target.ᜁ().ᜀ(UnitConverter.ᜀ(attributes.ᜡ()));
                target.ᜁ().ᜀ((double) UnitConverter.ᜀ(attributes.ᜫ()));
                return;
            }
            // tln() is scaled by sheet.ᜫ().ᜏ() / 72.0. For example, 36 with a factor of 96 gives
            // 36 × 96 / 72 = 48.
            if (attributes.ᜟ())
            {
                target.ᜁ().ᜀ(attributes.tln() * sheet.ᜫ().ᜏ() / 72.0);
            }
            target.ᜁ().ᜀ(UnitConverter.ᜀ(attributes.tle()));
            target.ᜁ().ᜀ(UnitConverter.ᜀ(attributes.tlf()));
            target.ᜁ().ᜀ(UnitConverter.ᜀ(attributes.ᜰ()));
            target.ᜁ().ᜀ(UnitConverter.ᜀ(attributes.tlg()));
            target.ᜁ().ᜀ(UnitConverter.ᜀ(attributes.ᜭ()));
            target.ᜁ().ᜀ(UnitConverter.ᜀ(attributes.tlh()));
            target.ᜁ().ᜀ(UnitConverter.ᜀ(attributes.tlj()));
            target.ᜁ().ᜁ(UnitConverter.ᜀ(attributes.ᜤ()));
            target.ᜁ().ᜁ(UnitConverter.ᜀ(attributes.tli()));
            target.ᜁ().ᜁ(UnitConverter.ᜀ(attributes.tlk()));
            // Gradient stops are written only when ᜠ() returns a value. A null value leaves the
            // target's ᜃ() part unchanged.
            if (attributes.ᜠ() != null)
            {
                WriteGradientStops(attributes.ᜠ(), target.ᜃ());
            }
        }
    }
}
