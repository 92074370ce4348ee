/*
 * Converts spreadsheet cell data into writer objects. WriteRuns appends each styled text fragment
 * and reports whether every run shares one font and color. WriteShapeInfo and WriteStyleProperties
 * push fills, borders, fonts, colors and alignment into shape and fill writers.
 * WriteFontProperties does the same for font, number format, alignment and indent. CountDigits and
 * RoundToFifteenDigits measure a double's printed digits and rescale values that have more than
 * fifteen. ClassifyToken and IsNumberToken map record kinds to label positions and a numeric flag.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Web;
using MellaRio.Core.Spreadsheet.Collections;
using LanvoDex;


partial class DocumentExporter : IDisposable
{
    #region Methods
    /// <summary>
    /// Returns true when every run matches the first run's font and RGB color. In that case the
    /// appended runs are cleared again. An empty list also returns true and clears.
    /// </summary>
    private bool WriteRuns(ArrayList lst, string str, CellCollection4 richTextString)
    {
        // Becomes false at the first run whose font or RGB differs from the first run, and is
        // never set back to true.
        bool b = true;
        Color firstColor = Color.Empty;
        Font firstFont = null;
        int i = 0;
        foreach (GridCell scf in lst)
        {
            // Each fragment starts at GetRowIndex and runs for GetColumnIndex characters of str.
            string fragment = str.Substring(scf.GetRowIndex(), scf.GetColumnIndex());
            Font font = CreateFont(scf.GetEntry());

            if (i == 0)
            {
                firstFont = font;
                firstColor = scf.GetEntry().GetColor();
            }
            else if (b)
            {
                Color color = scf.GetEntry().GetColor();
                // Only R, G and B are compared, so runs that differ in alpha alone still count as
                // uniform.
                if (!AreFontsEqual(firstFont, font) || firstColor.R != color.R || firstColor.G != color.G || firstColor.B != color.B)
                {
                    b = false;
                }
            }

            // Every run is appended with alpha forced to 255, whatever alpha the entry's color
            // has.
            richTextString.Append(fragment, font, Color.FromArgb(255, scf.GetEntry().GetColor()), RunKind.Styled);
            i++;
        }

        if (b)
        {
            richTextString.Clear();
        }

        return b;
    }

    /// <summary>
    /// Returns one plus the number of characters after the decimal separator in the expanded text.
    /// For "12.345" the separator is at index 2, three characters follow, and the result is 4. Text
    /// with no separator, or with the separator at index 0, gives 1.
    /// </summary>
    private int CountDigits(double d)
    {
        int num = 1;
        string dstr = "";

        // The current culture's separator is used because double.ToString() formats with the
        // current culture.
        char separator = Convert.ToChar(System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
        string text = d.ToString();
        int indexOfUpperE = text.IndexOf(RecordTableEnumerator.b("4u8wMPHm4jHW9mgyf5oZt/fStQLumQEaG", 3));
        int indexOfLowerE = text.IndexOf(RecordTableEnumerator.b("rM+M61YSKxGd2Ta+vmVG49dfaHMZ8iDrr", 3));
        // A match only counts past index 0. The text is split on 'E' when the first lookup
        // matched, otherwise on 'e'. The part before the split becomes the mantissa and the part
        // after it the exponent.
        if (indexOfUpperE > 0 || indexOfLowerE > 0)
        {
            string[] strArray;
            if (indexOfUpperE > 0)
                strArray = text.Split(new char[] { 'E' });
            else
                strArray = text.Split(new char[] { 'e' });
            // The leading minus is dropped so that separator positions count digits only.
            if (strArray[0][0] == '-')
                strArray[0] = strArray[0].Substring(1);
            int indexOfSeparator = strArray[0].IndexOf(separator);
            int size = Math.Abs(Convert.ToInt32(strArray[1]));
            if (indexOfSeparator > 0)
            {
                dstr = strArray[0].Substring(0, indexOfSeparator) + strArray[0].Substring(indexOfSeparator + 1);
                if (strArray[1][0] == '-')
                {
                    // destin is how many characters the exponent needs beyond those before the
                    // separator. If it is positive, that many prefix strings are prepended and the
                    // separator is placed after the first character. If it is negative, the
                    // separator moves left within the existing digits.
                    int destin = size - (indexOfSeparator - 1);
                    if (destin > 0)
                    {
                        for (; destin > 0; destin--)
                        {
                            dstr = RecordTableEnumerator.b("JbQ6cbtOBuXoikTSoZD1XY0Oinu9NPn2eU", 3) + dstr;
                        }
                        char ch = dstr[0];
                        dstr = ch.ToString() + separator + dstr.Substring(1);
                    }
                    else if (destin < 0)
                    {
                        dstr = dstr.Substring(0, indexOfSeparator + destin) + separator + dstr.Substring(indexOfSeparator + destin);
                    }
                }
                else
                {
                    // For a non-negative exponent, one suffix string is appended per unit of the
                    // exponent.
                    for (; size > 0; size--)
                    {
                        dstr += RecordTableEnumerator.b("vnC8UUwPVdeAvb70os", 3);
                    }
                }
            }
            else
            {
                // The mantissa has no separator here, so its full length stands in for the
                // separator position used in the branch above.
                dstr = strArray[0];
                if (strArray[1][0] == '-')
                {
                    int destin = size - (dstr.Length - 1);
                    if (destin > 0)
                    {
                        for (; destin > 0; destin--)
                        {
                            dstr = RecordTableEnumerator.b("JbQ6cbtOBuXoikTSoZD1XY0Oinu9NPn2eU", 3) + dstr;
                        }
                        char ch = dstr[0];
                        dstr = ch.ToString() + separator + dstr.Substring(1);
                    }
                    else if (destin < 0)
                    {
                        dstr = dstr.Substring(0, dstr.Length + destin) + separator + dstr.Substring(dstr.Length + destin);
                    }
                }
                else
                {
                    for (; size > 0; size--)
                    {
                        dstr += RecordTableEnumerator.b("vnC8UUwPVdeAvb70os", 3);
                    }
                }
            }
            text = dstr;
        }

        // Every character after the first separator adds one to num.
        int start = text.IndexOf(separator, 0);
        if (start > 0)
        {
            for (int j = start + 1; j < text.Length; j++)
            {
                num++;
            }
        }

        return num;
    }

    /// <summary>
    /// Style properties go into the fill first, then the resolved main and alternate font names and
    /// the scheme. The style name is written only when it is non-empty.
    /// </summary>
    private void WriteShapeInfo(CellStyle6 run, IShapeWriter2 prop)
    {
        this.WriteStyleProperties(run, prop.GetFill());
        prop.Set(NameResolver.Resolve(run.GetFontName()));
        prop.SetAlternate(NameResolver.Resolve(run.GetAltFontName()));
        prop.Set(run.GetScheme());

        if (run.GetStyleName() != null && run.GetStyleName() != "")
            prop.Set(run.GetStyleName());
    }

    /// <summary>
    /// Each listed kind maps to Inside, Outside or None. Any other kind maps to Default.
    /// </summary>
    private LabelPosition2 ClassifyToken(RecordKind chartype)
    {
        switch (chartype)
        {
            case RecordKind.Kind12:
            case RecordKind.Kind13:
            case RecordKind.Kind37:
            case RecordKind.Kind38:
            case RecordKind.Kind39:
            case RecordKind.Kind40:
            case RecordKind.Kind41:
            case RecordKind.Kind42:
            case RecordKind.Kind43:
            case RecordKind.Kind60:
            case RecordKind.Kind61:
            case RecordKind.Kind62:
            case RecordKind.Kind63:
            case RecordKind.Kind64:
                return LabelPosition2.Inside;
            case RecordKind.Kind6:
            case RecordKind.Kind9:
            case RecordKind.Kind14:
            case RecordKind.Kind17:
            case RecordKind.Kind18:
            case RecordKind.Kind21:
            case RecordKind.Kind24:
            case RecordKind.Kind27:
            case RecordKind.Kind28:
            case RecordKind.Kind31:
            case RecordKind.Kind34:
            case RecordKind.Kind50:
            case RecordKind.Kind53:
            case RecordKind.Kind56:
                return LabelPosition2.Outside;
            case RecordKind.Kind44:
            case RecordKind.Kind45:
            case RecordKind.Kind46:
            case RecordKind.Kind47:
            case RecordKind.Kind48:
            case RecordKind.Kind49:
                return LabelPosition2.None;
            default:
                return LabelPosition2.Default;
        }
    }

    /// <summary>
    /// True for exactly six record kinds, false for all others.
    /// </summary>
    private bool IsNumberToken(WorkbookContext2 info)
    {
        switch (info.GetRecordKind())
        {
            case RecordKind.Kind3:
            case RecordKind.Kind17:
            case RecordKind.Kind27:
            case RecordKind.Kind34:
            case RecordKind.Kind43:
            case RecordKind.Kind56:
                return true;
            default:
                break;
        }

        return false;
    }

    /// <summary>
    /// Values of 1 or less, and values with at most 15 counted digits, are returned unchanged. For
    /// a=17 the value is multiplied by 10^1, rounded to 15 decimals, then multiplied by 10^-1.
    /// </summary>
    private double RoundToFifteenDigits(double d1)
    {
        double num2 = d1;

        if (num2 > 1)
        {
            int a = CountDigits(num2);

            if (a > 15)
            {
                double num1 = num2 * Math.Pow(10, (a - 15) - 1);
                double num4 = Math.Round(num1, 15);
                double num3 = num4 * Math.Pow(10, 16 - a);
                num2 = num3;
            }
        }

        return num2;
    }

    /// <summary>
    /// The font is written only when a font name is present or the height is not -1. Its color is
    /// added only when non-empty, after passing through ToOpaque.
    /// </summary>
    private void WriteFontProperties(CellData run, AttributeBag linktarget, IFontWriter richTextString)
    {
        if (linktarget.GetFontName() != null || linktarget.GetFontHeight() != -1)
        {
            richTextString.Set(this.CreateFont(linktarget.GetFontEntry()));
            Color c = linktarget.GetFontEntry().GetColor();
            if (!c.IsEmpty)
            {
                richTextString.Set(this.ToOpaque(linktarget.GetFontEntry().GetColor()));
            }
        }

        richTextString.Set(linktarget.IsGeneralFormat());

        // For non-general formats, a non-empty format string wins over the format id. Id 0 with no
        // string writes no format.
        if (!linktarget.IsGeneralFormat())
        {
            int e = linktarget.GetFormatId();
            string str = linktarget.GetFormatString();

            if (str != null && str != "")
            {
                richTextString.Set(str);
            }
            else if (e != 0)
            {
                richTextString.Set(context.GetWorkbook().GetNumberFormats().GetFormat(e));
            }
        }

        // Alignment is always written, but the indent is written only when it is not the default.
        richTextString.Set(linktarget.GetAlignment());

        if (!linktarget.IsIndentDefault())
        {
            richTextString.SetAlternate(linktarget.GetIndent());
        }
    }

    /// <summary>
    /// Borders go to the secondary element and fill info to the primary element before any font
    /// data is written.
    /// </summary>
    private void WriteStyleProperties(RecordBase5 rPr, CellFill font)
    {
        this.WriteElement(rPr.GetBorders(), font.GetSecondary());
        this.WriteElement(rPr.GetFillInfo(), font.GetPrimary());

        if (rPr.GetFontName() != null || rPr.GetFontHeight() != -1)
        {
            font.Set(this.CreateFont(rPr.GetFontEntry()));

            // Automatic colors and empty colors are skipped, so the fill keeps whatever color it
            // already had.
            if (!rPr.GetFontEntry().ColorSpec.IsAutomatic())
            {
                Color a = rPr.GetFontEntry().GetColor();
                if (!a.IsEmpty)
                {
                    Color b = rPr.GetFontEntry().GetColor();
                    if (b.A != 0)
                    {
                        font.Set(rPr.GetFontEntry().GetColor());
                    }
                    else
                    {
                        Color c = rPr.GetFontEntry().GetColor();
                        // OR with -16777216 (0xFF000000) sets alpha to 255 and keeps the RGB bits:
                        // 0x00112233 becomes 0xFF112233.
                        font.Set(Color.FromArgb(c.ToArgb() | -16777216));
                    }
                }
            }
        }

        // Alignment is written when there is no alignment record or it differs from the default.
        // The enabled flag is first cleared and then set from the wrap-text value.
        if (!rPr.HasAlignment() || !rPr.IsAlignmentDefault())
        {
            font.SetEnabled(false);
            font.SetOption(rPr.GetHorizontalAlignment());
            font.SetEnabled(rPr.GetWrapText());
            font.Set(rPr.GetVerticalAlignment());
            font.SetAlternate(rPr.GetRotation());
        }
    }
 #endregion
}
