/*
 * Writes a chart cell format and a page layout section as XML through the shared xmlWriter, using
 * the sheet, workbook and attributeValues fields. WriteFormatAttributes writes attributes onto an
 * element that the caller already has open, then calls WriteSizeAttributes, WriteFillAttributes
 * and WriteKindAttributes in that order, and ends with FinishFormat. WritePageLayoutSection wraps
 * WritePageLayout in two nested elements, and WritePageLayout adds an optional text cell, a page
 * format element and the root element as its children. Every attribute name and fixed value comes
 * from RecordTableEnumerator.b, called with the key constant declared in each method.
 */
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartStyleWriter
{
    /// <summary>
    /// Writes only attributes, so it must be called right after the target element is started and
    /// before any child content, because XmlWriter rejects attributes once content has been
    /// written.
    /// </summary>
    private void WriteFormatAttributes(CellFormatSource source)
    {
        const int key = 8;
        // The value is one of two strings, chosen by source.tzg().
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, source.tzg() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        // This fourth attribute is written only when source.tzw() returns false.
        if (!source.tzw())
        {
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
        }
        // The order of these calls fixes the order of the attributes in the output, and
        // FinishFormat runs only after all of them are written.
        WriteSizeAttributes(source);
        WriteFillAttributes(source);
        WriteKindAttributes(source);
        FinishFormat(source);
    }

    private void WriteSizeAttributes(CellFormatSource source)
    {
        const int key = 14;
        // Each of the four attributes below has its own guard and is written only when that guard
        // returns false.
        if (!source.tyr())
        {
            // Formatting with the invariant culture gives a '.' decimal separator under every
            // thread culture, for example "10.5" and not "10,5".
            double size = source.tys();
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, size.ToString(CultureInfo.InvariantCulture));
        }
        if (!source.tyt())
        {
            // Adding 0.5 before the cast to int rounds a positive quotient to the nearest whole
            // number. For example, tys 11 and tyu 2 give 5.5 + 0.5 = 6.
            int scaled = (int)(source.tys() / source.tyu() + 0.5);
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, scaled.ToString());
        }
        if (!source.tyn())
        {
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, source.tyq().ToString());
        }
        if (!source.tyi())
        {
            xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, source.tyk().ToString());
        }
    }

    private void WriteValueAttribute(CellFormatSource source)
    {
        const int key = 18;
        // Only Number, Percent and Auto write an attribute. Any other kind writes nothing.
        switch (source.tzd())
        {
            case ChartDataKind.Number:
            case ChartDataKind.Percent:
                // Number and Percent share this branch and write the raw value from tzb() in
                // invariant-culture form.
                double value = source.tzb();
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, value.ToString(CultureInfo.InvariantCulture));
                break;
            case ChartDataKind.Auto:
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
                break;
        }
    }

    /// <summary>
    /// Its only step is a call to source.tzn(), which WriteFormatAttributes makes after every
    /// attribute.
    /// </summary>
    private void FinishFormat(CellFormatSource source)
    {
        source.tzn();
    }

    private void WriteKindAttributes(CellFormatSource source)
    {
        const int key = 1;
        // Letter and Legal each write two attributes, while Custom and any other value write one.
        switch (source.tza())
        {
            case PaperSizeKind.Letter:
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
                break;
            case PaperSizeKind.Legal:
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
                break;
            case PaperSizeKind.Custom:
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
                break;
            default:
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
                break;
        }
        // The attribute after the switch is written for every kind. Its text is the label that
        // CodeTranslator.GetAltLabel returns for source.tzj().akso().
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, CodeTranslator.GetAltLabel(source.tzj().akso()));
    }

    private void WriteFillAttributes(CellFormatSource source)
    {
        const int key = 13;
        // Each of the two switches writes at most one attribute, the first for tyz() and the
        // second for tyy(). Values other than Solid and Gradient write nothing.
        switch (source.tyz())
        {
            case FillMode.Solid:
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
                break;
            case FillMode.Gradient:
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
                break;
        }
        switch (source.tyy())
        {
            case FillMode.Solid:
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
                break;
            case FillMode.Gradient:
                xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, RecordTableEnumerator.b("", key));
                break;
        }
    }

    /// <summary>
    /// The two WriteEndElement calls close the outer elements in reverse order, after
    /// WritePageLayout has closed its own element.
    /// </summary>
    private void WritePageLayoutSection()
    {
        const int key = 9;
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", key));
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", key));
        WritePageLayout();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    private void WritePageLayout()
    {
        const int key = 15;
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", key));
        // The width and height come from the sheet in centimetres. FormatRoundedDouble formats
        // each one, and a suffix from RecordTableEnumerator.b is appended.
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, SpreadsheetTextHelper.FormatRoundedDouble(sheet.GetWidthCentimeters()) + RecordTableEnumerator.b("", key));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, SpreadsheetTextHelper.FormatRoundedDouble(sheet.GetHeightCentimeters()) + RecordTableEnumerator.b("", key));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, GetValueKindText(sheet.TargetAccessor().rpx()));
        // The value is looked up in attributeValues by fontKey and cast to string.
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, (string)attributeValues[fontKey]);
        // All attributes of this element must be written before these children are started.
        // WriteTextCell and WritePageFormat may each write nothing.
        WriteTextCell(workbook.rqa(), styleKey);
        WritePageFormat();
        WriteRootElement();
        // Closes the element started at the top of this method, after all of its children.
        xmlWriter.WriteEndElement();
    }

    private void WriteTextCell(CellInfo3 cell, string styleName)
    {
        const int key = 0;
        // Returning before WriteStartElement means no empty element is written when the cell has
        // no text.
        if (!HasTextContent(cell))
        {
            return;
        }
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", key));
        // The cell's width and height go through ToColumnWidth and ToRowHeight before rounding,
        // and get the same suffix style as the page dimensions.
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, SpreadsheetTextHelper.FormatRoundedDouble(ToColumnWidth(cell.__n4a44dc15364204a80fe80e90())) + RecordTableEnumerator.b("", key));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, SpreadsheetTextHelper.FormatRoundedDouble(ToRowHeight(cell.rle())) + RecordTableEnumerator.b("", key));
        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, (string)attributeValues[styleName]);
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", key));
        // WriteString escapes XML special characters such as '<' and '&' in the cell text.
        xmlWriter.WriteString(cell.adyd());
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    private bool HasTextContent(CellInfo3 cell)
    {
        // Returns false when the cell is null, when its text is null, or when adyi() is true.
        // Otherwise an empty string also gives false, and any other text gives true.
        if (cell == null || cell.adyd() == null || cell.adyi())
        {
            return false;
        }
        return cell.adyd() != "";
    }

    private void WritePageFormat()
    {
        const int key = 11;
        // The whole element is skipped when workbook.rqo() is false.
        if (!workbook.rqo())
        {
            return;
        }
        // The element is started outside the try block and ended after the finally block. Because
        // any exception is caught and ignored, the element is still closed, keeping whatever
        // attributes were written before the failure.
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", key));
        try
        {
            try
            {
                // When rpe() is null, the element is written with no attributes.
                if (workbook.rpe() != null)
                {
                    // The Custom kind skips only this attribute, and the size and style attributes
                    // below are still written.
                    if (workbook.rpe().abcq() != ValueKind7.Custom)
                    {
                        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, ResolveValueText(workbook.rpe().abcq()));
                    }
                    xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, SpreadsheetTextHelper.FormatRoundedDouble(ToColumnWidth(workbook.rpe().__n4a44dc15364204a80fe80e90())) + RecordTableEnumerator.b("", key));
                    xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, SpreadsheetTextHelper.FormatRoundedDouble(ToRowHeight(workbook.rpe().rle())) + RecordTableEnumerator.b("", key));
                    xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, (string)attributeValues[formatKey]);
                    // Written only for a positive rlv(). The value is the sheet width in
                    // centimetres times rlv() divided by 4000, so a width of 21 and an rlv() of
                    // 1000 give 21 * 1000 / 4000 = 5.25.
                    if (workbook.rpe().rlv() > 0)
                    {
                        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, SpreadsheetTextHelper.FormatRoundedDouble(workbook.roy().GetWidthCentimeters() * workbook.rpe().rlv() / 4000d) + RecordTableEnumerator.b("", key));
                    }
                    // This is the height counterpart of the line above and uses the same formula.
                    // For example, a height of 29.7 and a value of 2000 give 14.85.
                    if (workbook.rpe().__n6b51d431df5d7f141cbececc() > 0)
                    {
                        xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null, SpreadsheetTextHelper.FormatRoundedDouble(workbook.roy().GetHeightCentimeters() * workbook.rpe().__n6b51d431df5d7f141cbececc() / 4000d) + RecordTableEnumerator.b("", key));
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        finally
        {
            // Placed in finally, so roz(false) runs every time the element has been started,
            // whether or not the attribute writes succeeded.
            workbook.roz(false);
        }
        xmlWriter.WriteEndElement();
    }
}
