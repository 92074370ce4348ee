/*
 * Turns spreadsheet style and text records into calls on writer interfaces, and adds number
 * helpers that count and trim decimal digits. WriteText sends border, size, alignment and text to
 * a string writer, and WriteBorder passes the line and fill on to their own writers before setting
 * color and outline. WriteStyle sets the font, number format, capacity and rotation. WriteRuns
 * sends each text run and reports whether all runs share one format. RoundToPrecision relies on
 * CountDigits, which reads the value's culture-formatted text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class StyleWriter : IDisposable
{
    /// <summary>
    /// Appends every run to the writer, then clears the writer if all runs matched the first run's
    /// font and RGB color, so the caller can treat the text as having one format; returns that
    /// flag.
    /// </summary>
    private bool WriteRuns(ArrayList runs, string text, IRunWriter writer)
    {
        TextRun run = null;
        string runText = null;

        Font runFont = null;


        bool sameFormat = true;
        Color firstColor = Color.Empty;
        Font firstFont = null;
        int index = 0;

        while ((index < runs.Count))
        {
            run = ((TextRun)runs[index]);

            // Each run's start and length must lie within text, or Substring throws.
            runText = text.Substring(run.GetStart(), run.GetLength());

            runFont = CreateFont(run.GetFont());

            if (index == 0)
            {
                firstFont = runFont;
                firstColor = run.GetFont().ToColor();
            }
            else if (sameFormat)
            {
                // Alpha is left out of the comparison, so two colors that differ only in
                // transparency still count as the same format.
                if (!FontsEqual(firstFont, runFont)
                    || firstColor.R != run.GetFont().ToColor().R
                    || firstColor.G != run.GetFont().ToColor().G
                    || firstColor.B != run.GetFont().ToColor().B)
                    sameFormat = false;
            }

            // FromArgb with 0xff keeps the run's RGB but sets alpha to full opacity.
            writer.AddRun(runText, runFont, Color.FromArgb(0xff, run.GetFont().ToColor()), WriteMode.Append);

            index++;
        }

        // With one run, or an empty list, sameFormat stays true and the writer is cleared.
        if (sameFormat)
            writer.Clear();

        return sameFormat;
    }

    /// <summary>
    /// Maps each token kind to a label position; any kind not listed falls back to
    /// LabelPosition.Default.
    /// </summary>
    private LabelPosition MapValueKind(TokenKind kind)
    {
        switch (kind)
        {
            case TokenKind.Kind12:
            case TokenKind.Kind13:
            case TokenKind.Kind37:
            case TokenKind.Kind38:
            case TokenKind.Kind39:
            case TokenKind.Kind40:
            case TokenKind.Kind41:
            case TokenKind.Kind42:
            case TokenKind.Kind43:
            case TokenKind.Kind60:
            case TokenKind.Kind61:
            case TokenKind.Kind62:
            case TokenKind.Kind63:
            case TokenKind.Kind64:
                return LabelPosition.BestFit;
            case TokenKind.Kind6:
            case TokenKind.Kind9:
            case TokenKind.Kind14:
            case TokenKind.Kind17:
            case TokenKind.Kind18:
            case TokenKind.Kind21:
            case TokenKind.Kind24:
            case TokenKind.Kind27:
            case TokenKind.Kind28:
            case TokenKind.Kind31:
            case TokenKind.Kind34:
            case TokenKind.Kind50:
            case TokenKind.Kind53:
            case TokenKind.Kind56:
                return LabelPosition.InsideEnd;
            case TokenKind.Kind44:
            case TokenKind.Kind45:
            case TokenKind.Kind46:
            case TokenKind.Kind47:
            case TokenKind.Kind48:
            case TokenKind.Kind49:
                return LabelPosition.Center;
            default:
                return LabelPosition.Default;
        }
    }

    /// <summary>
    /// True only for the six token kinds listed.
    /// </summary>
    private bool IsOperatorToken(WorkbookContext context)
    {
        TokenKind kind = context.GetTokenKind();
        return kind == TokenKind.Kind3
            || kind == TokenKind.Kind17
            || kind == TokenKind.Kind27
            || kind == TokenKind.Kind34
            || kind == TokenKind.Kind43
            || kind == TokenKind.Kind56;
    }

    /// <summary>
    /// Values above 1 and values whose CountDigits result is 15 or less are returned unchanged.
    /// Otherwise the value is scaled, rounded to 15 decimals and scaled back. For example, with
    /// digits = 17 it is multiplied by 10^1, rounded, then multiplied by 10^-1.
    /// </summary>
    private double RoundToPrecision(double value)
    {
        if (value > 1d)
            return value;

        int digits = CountDigits(value);
        if (digits <= 15)
            return value;

        double scaled = value * Math.Pow(10d, (double)(digits - 15 - 1));
        double rounded = Math.Round(scaled, 15);
        return rounded * Math.Pow(10d, (double)(16 - digits));
    }

    /// <summary>
    /// Returns one plus the number of characters after the current culture's decimal separator. For
    /// example, 0.125 formats as "0.125" under a "." separator, which gives 1 + 3 = 4. A value with
    /// no separator returns 1.
    /// </summary>
    private int CountDigits(double value)
    {
        int key = 19;
        // Convert.ToChar needs a one-character separator string and throws for a longer one.
        char separator = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        int count = 1;
        string expanded = "";
        string text = value.ToString();
        int upperExponent = text.IndexOf(RecordTableEnumerator.Decrypt("儓", key));
        int lowerExponent = text.IndexOf(RecordTableEnumerator.Decrypt("焓", key));

        // The expansion runs only when a decoded marker is found past index 0. It rebuilds the
        // text in positional form so that the fraction length can be counted.
        if (upperExponent > 0 || lowerExponent > 0)
        {
            string[] parts;
            // Splits on 'E' when the first marker was found, otherwise on 'e'.
            if (upperExponent <= 0)
                parts = text.Split(new char[] { 'e' });
            else
                parts = text.Split(new char[] { 'E' });

            // Drops a leading minus from the mantissa so that lengths and indexes count only
            // digits and the separator.
            if (parts[0][0] == '-')
                parts[0] = parts[0].Substring(1);

            int pointIndex = parts[0].IndexOf(separator);
            // The exponent's sign is read separately from parts[1][0], so the absolute value is
            // enough here.
            int exponent = Math.Abs(Convert.ToInt32(parts[1]));

            // Mantissa with no separator. A positive exponent appends one decoded padding string
            // per unit.
            if (pointIndex <= 0)
            {
                expanded = parts[0];
                if (parts[1][0] != '-')
                {
                    while (exponent > 0)
                    {
                        expanded += RecordTableEnumerator.Decrypt("␓", key);
                        exponent--;
                    }
                }
                else
                {
                    // Negative exponent: shift compares the exponent with the mantissa's digits
                    // after the first. A positive shift prepends padding and puts the separator
                    // after the first character. A negative shift inserts the separator shift
                    // characters from the end.
                    int shift = exponent - (expanded.Length - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            expanded = RecordTableEnumerator.Decrypt("␓", key) + expanded;
                            shift--;
                        }
                        expanded = string.Concat(expanded[0].ToString(), separator, expanded.Substring(1));
                    }
                    else if (shift < 0)
                    {
                        expanded = string.Concat(expanded.Substring(0, expanded.Length + shift), separator, expanded.Substring(expanded.Length + shift));
                    }
                }
            }
            else
            {
                // Mantissa with a separator: the separator is removed first, and pointIndex still
                // marks where it was.
                expanded = parts[0].Substring(0, pointIndex) + parts[0].Substring(pointIndex + 1);
                if (parts[1][0] != '-')
                {
                    while (exponent > 0)
                    {
                        expanded += RecordTableEnumerator.Decrypt("␓", key);
                        exponent--;
                    }
                }
                else
                {
                    // Same shifting as above, but measured from the old separator position instead
                    // of the string length.
                    int shift = exponent - (pointIndex - 1);
                    if (shift > 0)
                    {
                        while (shift > 0)
                        {
                            expanded = RecordTableEnumerator.Decrypt("␓", key) + expanded;
                            shift--;
                        }
                        expanded = string.Concat(expanded[0].ToString(), separator, expanded.Substring(1));
                    }
                    else if (shift < 0)
                    {
                        expanded = string.Concat(expanded.Substring(0, pointIndex + shift), separator, expanded.Substring(pointIndex + shift));
                    }
                }
            }

            text = expanded;
        }

        // The search starts at 0, and a separator at index 0 is not counted.
        int separatorIndex = text.IndexOf(separator, 0);
        if (separatorIndex > 0)
        {
            for (int position = separatorIndex + 1; position < text.Length; position++)
                count++;
        }

        return count;
    }

    private void WriteText(CellRecord3 record, IStringWriter writer)
    {
        // The border is written first, through the writer's own border writer.
        WriteBorder((AnchorData)record, writer.GetBorderWriter());
        // Width and height go through ValueConverter.ToPoints before they are set.
        writer.SetWidth(ValueConverter.ToPoints(record.GetWidth()));
        writer.SetHeight(ValueConverter.ToPoints(record.GetHeight()));
        writer.SetAlignment(record.GetAlignment());

        // Text is set only when it is neither null nor empty, so an empty record leaves the
        // writer's text untouched.
        if (record.GetText() != null && record.GetText() != "")
        {
            writer.SetText(record.GetText());
        }
    }

    private void WriteStyle(ElementNode node, CellRecordBuilder style, IStyleWriter writer)
    {
        // The font and color are written only when a record buffer resolves or a record index is
        // set. An empty color leaves the writer's font color unset.
        if (style.ResolveRecordBuffer() != null || style.RecordIndex() != -1)
        {
            writer.SetFont(CreateFont(style.BuildRecordBuffer()));
            Color fontColor = style.BuildRecordBuffer().ToColor();
            if (!fontColor.IsEmpty)
                writer.SetFontColor(ToOpaqueColor(style.BuildRecordBuffer().ToColor()));
        }

        writer.SetLinkedToSource(style.IsLabelUnset());

        // Unless the label is unset, an explicit format string takes priority. Otherwise a nonzero
        // format index is looked up in the workbook's number formats through palette.
        if (!style.IsLabelUnset())
        {
            int formatIndex = style.Position();
            string format = style.Label();

            if (format != null && format != "")
                writer.SetNumberFormat(format);
            else if (formatIndex != 0)
                writer.SetNumberFormat(palette.GetWorkbook().GetNumberFormats().GetFormatString(formatIndex));
        }

        writer.SetCapacity(style.Capacity());

        // Rotation is sent only when it differs from the default.
        if (!style.IsDefaultRotation())
            writer.SetRotation(style.RotationValue());
    }

    private void WriteBorder(AnchorData anchor, IBorderWriter writer)
    {
        // The line and the fill go to their own sub-writers before the color is set.
        WriteBorder(anchor.GetLine(), writer.GetLineWriter());
        WriteBrush(anchor.GetFill(), writer.GetFillWriter());

        // The resolved color is set first. For a non-automatic, non-empty color it is then
        // replaced by the raw color, with a fully transparent one made opaque.
        if (anchor.GetColorSource() != null || anchor.GetColorIndex() != -1)
        {
            writer.SetColor(ResolveColor(anchor.GetColor()));

            if (!anchor.GetColor().Kind.IsAutomatic())
            {
                Color color = anchor.GetColor().ToColor();
                if (!color.IsEmpty)
                {
                    Color current = anchor.GetColor().ToColor();
                    if (current.A != 0)
                    {
                        writer.SetColor(anchor.GetColor().ToColor());
                    }
                    else
                    {
                        Color opaque = anchor.GetColor().ToColor();
                        // ORing the ARGB value with -16777216 (0xFF000000) sets alpha to 255 and
                        // keeps RGB.
                        writer.SetColor(Color.FromArgb(opaque.ToArgb() | -16777216));
                    }
                }
            }
        }

        // Outline settings are written when there is no outline or it differs from the default.
        // Visibility is first set to false and then to the anchor's own value.
        if (!anchor.HasOutline() || !anchor.IsOutlineDefault())
        {
            writer.SetVisible(false);
            writer.SetLineStyle(anchor.GetLineStyle());
            writer.SetVisible(anchor.IsVisible());
            writer.SetWeight(anchor.GetWeight());
            writer.SetTransparency(anchor.GetTransparency());
        }
    }
}
