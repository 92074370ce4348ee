/*
 * Builds the conditional-formatting XML for a worksheet and the differential-format entries those
 * rules refer to. SerializeConditionalFormats opens two in-memory XML writers: one copies the
 * existing sheet stream inside two wrapper elements, and the other collects the formats part. It
 * then passes both writers, along with a running dxf index, to WriteConditionalFormatting for each
 * format group. WriteDifferentialFormat writes one format entry by calling the font,
 * number-format, fill and border writers in a fixed order. Each of those writers returns early
 * when its part of the format is absent.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter
{
    /// <summary>
    /// Sentinel used in WriteDxfFont: when a format's FontKnownColor equals this value, no font
    /// color element is written.
    /// </summary>
    private const ExcelColors UndefinedFontColor = (ExcelColors)(-1);

    /// <summary>
    /// Turns a rule type into the name returned by RecordTableEnumerator.b. The default branch also
    /// gives any value not listed here a name instead of throwing.
    /// </summary>
    private string GetConditionalFormatTypeName(ConditionalFormatType type)
    {
        int stringKey = 14;
        switch (type)
        {
            case ConditionalFormatType.CellValue:
                return RecordTableEnumerator.b("", stringKey);
            case ConditionalFormatType.Formula:
                return RecordTableEnumerator.b("", stringKey);
            case ConditionalFormatType.DataBar:
                return RecordTableEnumerator.b("", stringKey);
            case ConditionalFormatType.IconSet:
                return RecordTableEnumerator.b("", stringKey);
            case ConditionalFormatType.ColorScale:
                return RecordTableEnumerator.b("", stringKey);
            case ConditionalFormatType.BeginsWith:
                return RecordTableEnumerator.b("", stringKey);
            case ConditionalFormatType.ContainsText:
                return RecordTableEnumerator.b("", stringKey);
            case ConditionalFormatType.EndsWith:
                return RecordTableEnumerator.b("", stringKey);
            case ConditionalFormatType.NotContainsText:
                return RecordTableEnumerator.b("", stringKey);
            case ConditionalFormatType.TopBottom:
                return RecordTableEnumerator.b("", stringKey);
            case ConditionalFormatType.Average:
                return RecordTableEnumerator.b("", stringKey);
            case ConditionalFormatType.ContainsBlanks:
                return RecordTableEnumerator.b("", stringKey);
            case ConditionalFormatType.ContainsErrors:
                return RecordTableEnumerator.b("", stringKey);
            case ConditionalFormatType.DuplicateValues:
                return RecordTableEnumerator.b("", stringKey);
            case ConditionalFormatType.NotContainsBlanks:
                return RecordTableEnumerator.b("", stringKey);
            case ConditionalFormatType.NotContainsErrors:
                return RecordTableEnumerator.b("", stringKey);
            case ConditionalFormatType.TimePeriod:
                return RecordTableEnumerator.b("", stringKey);
            case ConditionalFormatType.UniqueValues:
                return RecordTableEnumerator.b("", stringKey);
            default:
                return RecordTableEnumerator.b("", stringKey);
        }
    }

    /// <summary>
    /// Wraps the current sheet content and writes every rule group. On return, sheetStream points
    /// to the new sheet stream and the result holds the formats part. If the collection is empty,
    /// it returns null and leaves sheetStream and dxfIndex unchanged.
    /// </summary>
    public Stream SerializeConditionalFormats(ref Stream sheetStream, XlsWorksheetConditionalFormats conditionalFormats, ref int dxfIndex)
    {
        int stringKey = 2;
        if (conditionalFormats == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        int count = conditionalFormats.Count;
        if (count == 0)
        {
            return null;
        }

        // Two independent outputs are built side by side: sheetOutput replaces the caller's sheet
        // stream, and formatsOutput is returned.
        MemoryStream sheetOutput = new MemoryStream();
        StreamWriter sheetTextWriter = new StreamWriter(sheetOutput);
        XmlWriter sheetWriter = UtilityMethods.CreateXmlWriter(sheetTextWriter);
        Stream formatsOutput = new MemoryStream();
        StreamWriter formatsTextWriter = new StreamWriter(formatsOutput);
        XmlWriter formatsWriter = UtilityMethods.CreateXmlWriter(formatsTextWriter);

        // The existing sheet bytes end up nested inside these two start elements, which are closed
        // by the two WriteEndElement calls after the loop.
        sheetWriter.WriteStartElement(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));
        sheetWriter.WriteStartElement(RecordTableEnumerator.b("", stringKey));
        WriteStreamContent(sheetWriter, sheetStream, RecordTableEnumerator.b("", stringKey));
        formatsWriter.WriteStartElement(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));

        // int.MinValue in dxfIndex means no index has been assigned yet, so numbering starts at 1.
        // Otherwise it continues after the given value; for example, a dxfIndex of 4 gives a
        // nextIndex of 5.
        int nextIndex = 1;
        if (dxfIndex != int.MinValue)
        {
            nextIndex = dxfIndex + 1;
        }

        for (int index = 0; index < count; index++)
        {
            XlsConditionalFormats formats = conditionalFormats[index];
            // Both indexes are passed by reference, so numbering carries on across groups instead
            // of restarting for each one.
            this.WriteConditionalFormatting(formatsWriter, sheetWriter, formats, ref dxfIndex, ref nextIndex);
        }

        // The formats writer is closed and flushed before the sheet writer; each writer only
        // affects its own MemoryStream.
        formatsWriter.WriteEndElement();
        formatsWriter.Flush();
        sheetWriter.WriteEndElement();
        sheetWriter.WriteEndElement();
        sheetWriter.Flush();
        // The caller's stream reference is replaced, not written into, so the original stream
        // object is left as it was.
        sheetStream = sheetOutput;
        return formatsOutput;
    }

    /// <summary>
    /// Writes one differential-format element for a rule. Its children come in the order empty
    /// marker, font, number format, fill, borders, and each child appears only when its data is
    /// present.
    /// </summary>
    private void WriteDifferentialFormat(XmlWriter writer, ConditionalFormatBase format, CellStyleInfo style, int index)
    {
        int stringKey = 6;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey));

        // This condition holds when none of the later writers will add anything: there is no
        // number format, and the pattern, border and font flags are all off. In that case an empty
        // child element is written instead. When style is null, no marker is written.
        if (style != null
            && (style.GetExtendedFormat() == null || style.GetExtendedFormat().GetNumberFormat() == null)
            && !format.IsPatternFormatPresent
            && !format.IsBorderFormatPresent
            && !format.IsFontFormatPresent)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
            writer.WriteEndElement();
        }

        this.WriteDxfFont(writer, format);

        // The number format comes from the cell style, not from the rule, and is written only when
        // the extended format and its number format both exist.
        if (style != null && style.GetExtendedFormat() != null && style.GetExtendedFormat().GetNumberFormat() != null)
        {
            this.WriteNumberFormat(writer, style.GetExtendedFormat().GetNumberFormat());
        }

        this.WriteFill(writer, format);
        this.WriteDxfBorders(writer, format, style);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the border block only when the rule has its border flag set. Even then, the element
    /// is written if every side has style None, because WriteBorderLine skips those sides.
    /// </summary>
    private void WriteDxfBorders(XmlWriter writer, ConditionalFormatBase format, CellStyleInfo style)
    {
        int stringKey = 17;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (!format.IsBorderFormatPresent)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
        // Left, right, top and bottom always come from the rule itself.
        this.WriteBorderLine(writer, BorderIndex2007.left, format.LeftBorderStyle, format.LeftBorderColorObject);
        this.WriteBorderLine(writer, BorderIndex2007.right, format.RightBorderStyle, format.RightBorderColorObject);
        this.WriteBorderLine(writer, BorderIndex2007.top, format.TopBorderStyle, format.TopBorderColorObject);
        this.WriteBorderLine(writer, BorderIndex2007.bottom, format.BottomBorderStyle, format.BottomBorderColorObject);

        // Vertical and horizontal lines are not stored on the rule. They are read from entries 6
        // and 7 of the style's border collection, and each is written only if its entry is
        // non-null.
        if (style != null && style.GetBorders() != null)
        {
            CollectionBase<IBorder> borders = style.GetBorders();
            if (borders[6] != null)
            {
                this.WriteBorderLine(writer, BorderIndex2007.vertical, borders[6].LineStyle, borders[6].OColor);
            }
            if (borders[7] != null)
            {
                this.WriteBorderLine(writer, BorderIndex2007.horizontal, borders[7].LineStyle, borders[7].OColor);
            }
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// The element name is the enum member's name, such as left or vertical. A line style of None
    /// writes nothing at all, not even an empty element.
    /// </summary>
    private void WriteBorderLine(XmlWriter writer, BorderIndex2007 borderIndex, LineStyleType lineStyle, OColor color)
    {
        int stringKey = 2;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (lineStyle == LineStyleType.None)
        {
            return;
        }

        writer.WriteStartElement(borderIndex.ToString());
        string styleName = lineStyle.ToString();
        // The style name goes through aibp before it is written as the attribute value.
        styleName = aibp(styleName);
        writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), styleName);
        this.WriteColor(writer, RecordTableEnumerator.b("", stringKey), color);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the fill block and its inner pattern element only when the rule's pattern flag is
    /// set.
    /// </summary>
    private void WriteFill(XmlWriter writer, ConditionalFormatBase format)
    {
        int stringKey = 0;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (!format.IsPatternFormatPresent)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));

        // The pattern attribute is chosen in three ways. If the pattern is None, the fore color is
        // indexed 65 and the back color is indexed 64, None's name is written explicitly. If the
        // pattern is anything other than None, its own name is written. If the pattern is None
        // with any other colors, no attribute is written.
        if (format.FillPattern == ExcelPatternType.None
            && format.OColor.ColorType == ColorType.Indexed
            && format.OColor.Value == 65
            && format.BackColorObject.ColorType == ColorType.Indexed
            && format.BackColorObject.Value == 64)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), this.GetPatternTypeName(ExcelPatternType.None));
        }
        else if (format.FillPattern != ExcelPatternType.None)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), this.GetPatternTypeName(format.FillPattern));
        }

        OColor foreColor = format.OColor;
        OColor backColor = format.BackColorObject;
        // An indexed foreground color of 65 is left out. The background color is always written,
        // so a None pattern with fore 65 and back 64 produces just the pattern attribute and a
        // background color.
        if (foreColor.ColorType != ColorType.Indexed || foreColor.Value != 65)
        {
            this.WriteColor(writer, RecordTableEnumerator.b("", stringKey), foreColor);
        }
        this.WriteColor(writer, RecordTableEnumerator.b("", stringKey), backColor);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the font block only when the rule's font flag is set. Bold, italic and strike-through
    /// each become an empty element when on.
    /// </summary>
    private void WriteDxfFont(XmlWriter writer, ConditionalFormatBase format)
    {
        int stringKey = 11;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }
        if (!format.IsFontFormatPresent)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));

        if (format.IsBold)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", stringKey), string.Empty);
        }
        if (format.IsItalic)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", stringKey), string.Empty);
        }

        FontUnderlineType underline = format.Underline;
        if (underline != FontUnderlineType.None)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", stringKey));
            // An underline value outside the enum is written as Single; for example,
            // (FontUnderlineType)99 becomes Single before it goes through aibp.
            if (!Enum.IsDefined(typeof(FontUnderlineType), underline))
            {
                underline = FontUnderlineType.Single;
            }
            string underlineName = underline.ToString();
            underlineName = aibp(underlineName);
            writer.WriteAttributeString(RecordTableEnumerator.b("", stringKey), underlineName);
            writer.WriteEndElement();
        }

        if (format.IsStrikeThrough)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", stringKey), string.Empty);
        }

        // The color element is skipped both for the sentinel value and for ExcelColors.None. When
        // it is written, the value comes from FontColorObject, not from FontKnownColor.
        if (format.FontKnownColor != UndefinedFontColor && format.FontKnownColor != ExcelColors.None)
        {
            this.WriteColor(writer, RecordTableEnumerator.b("", stringKey), format.FontColorObject);
        }

        writer.WriteEndElement();
    }
}
