/*
 * Writes spreadsheet text, font, alignment and shape-position data as nested XML elements through
 * an XmlTextWriter. WriteWorksheet and WriteCellValue turn a record's text into one value element
 * per formatted run, and WriteCellContent adds each run's font attributes; WriteTextBody and
 * WriteCell wrap that output in elements carrying alignment settings. WriteAnchor writes a shape's
 * position either from its explicit anchor through WriteTableProperties or from raw coordinates
 * scaled down by 4000. Each method that opens elements closes all of them before it returns, so
 * callers can chain these methods without tracking nesting depth.
 */
using System;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
    /// <summary>
    /// Emits one element for the record and then its text, either whole or split into runs. Each
    /// run covers Text.Substring(GetRowIndex(), GetColumnIndex()), so GetRowIndex is the start
    /// offset and GetColumnIndex the length. Those offsets must lie within Text, or Substring
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    internal static void WriteWorksheet(XmlTextWriter oXmlWriter, DataValidationWriter oTextRecord)
    {
        int nRunCounter;
        int nRunCount;
        GridCell oRunRecord;
        CellData3 oTextFont;
        CellData3 oRunFont;
        object oRawXml;

        oXmlWriter.WriteStartElement(RecordTableEnumerator.GetString("", 18), RecordTableEnumerator.GetString("", 18), (string) null);
        WriteBorderAttribute(oXmlWriter, oTextRecord.VerticalAlignment, oTextRecord.ValueKind);
        oTextFont = oTextRecord.Font;

        // With a null or empty run list, the whole text is written once in the record's own font.
        if (oTextRecord.Runs == null || oTextRecord.Runs.Count == 0)
        {
            WriteCellValue(oXmlWriter, oTextFont, oTextRecord.Text, oTextRecord.Context, oTextRecord.WithId);
        }
        else
        {
            nRunCount = oTextRecord.Runs.Count;
            nRunCounter = 0;

            while (nRunCounter < nRunCount)
            {
                oRunRecord = (GridCell) oTextRecord.Runs[nRunCounter];

                // Text before the first run has no run of its own, so it is written in the base
                // font. Example: Text "Hello World" with one run at start 6 and length 5 first
                // writes "Hello " here.
                if (nRunCounter == 0 && oRunRecord.GetRowIndex() != 0)
                {
                    WriteCellValue(oXmlWriter, oTextFont, oTextRecord.Text.Substring(0, oRunRecord.GetRowIndex()), oTextRecord.Context, oTextRecord.WithId);
                }

                // A run without its own font entry falls back to the record's font rather than
                // writing a value with no font.
                oRunFont = oRunRecord.PeekEntry();

                if (oRunFont == null)
                {
                    oRunFont = oTextFont;
                }

                WriteCellValue(oXmlWriter, oRunFont, oTextRecord.Text.Substring(oRunRecord.GetRowIndex(), oRunRecord.GetColumnIndex()), oTextRecord.Context, oTextRecord.WithId);

                // After the last run, any remaining tail goes out in the base font. In the "Hello
                // World" example, 6 + 5 equals the length 11, so no tail is written.
                if (nRunCounter == nRunCount - 1 && oRunRecord.GetRowIndex() + oRunRecord.GetColumnIndex() < oTextRecord.Text.Length)
                {
                    WriteCellValue(oXmlWriter, oTextFont, oTextRecord.Text.Substring(oRunRecord.GetRowIndex() + oRunRecord.GetColumnIndex()), oTextRecord.Context, oTextRecord.WithId);
                }

                ++nRunCounter;
            }
        }

        // The extension's XML part is appended verbatim inside the element, after the text.
        // WriteRaw does not escape it. The cast throws if the part is not a string.
        if (oTextRecord.Extension != null)
        {
            oRawXml = oTextRecord.Extension.GetPart(PartKind.Xml);

            if (oRawXml != null)
            {
                oXmlWriter.WriteRaw((string) oRawXml);
            }
        }

        oXmlWriter.WriteEndElement();
        // Flush pushes the buffered output to the underlying stream before control returns.
        oXmlWriter.Flush();
    }

    /// <summary>
    /// Writes an element that holds only the border attribute and the font content, with no text
    /// value. It reuses the same table string as both the outer element name and the font child's
    /// name.
    /// </summary>
    internal static void WriteSheetBody(XmlTextWriter oXmlWriter, DataValidationWriter oText)
    {
        oXmlWriter.WriteStartElement(RecordTableEnumerator.GetString("", 13), RecordTableEnumerator.GetString("", 13), (string) null);
        WriteBorderAttribute(oXmlWriter, oText.VerticalAlignment, oText.ValueKind);
        WriteCellContent(oXmlWriter, oText.Font, RecordTableEnumerator.GetString("", 13), oText.Context);
        oXmlWriter.WriteEndElement();
        oXmlWriter.Flush();
    }

    /// <summary>
    /// Writes nothing when the record has neither a reference nor a formula. When a formula exists
    /// it takes priority, and the reference is passed as a one-element array or as null. Otherwise
    /// the record's text is written through WriteWorksheet inside an aligned wrapper.
    /// </summary>
    private void WriteTextBody(XmlTextWriter oXmlWriter, BorderRecord2 oRecord)
    {
        string sReference;
        DataValidationWriter oText;

        if (oRecord.GetReference() == null && oRecord.GetFormula() == null)
        {
            return;
        }

        oXmlWriter.WriteStartElement(RecordTableEnumerator.GetString("", 17), (string) null);

        if (oRecord.GetFormula() != null)
        {
            sReference = oRecord.GetReference();
            this.WriteListElement(oXmlWriter, oRecord.GetFormula(), sReference == null ? null : new string[] { sReference });
        }
        else
        {
            oXmlWriter.WriteStartElement(RecordTableEnumerator.GetString("", 17), (string) null);
            this.WriteAlignment(oXmlWriter, oRecord.GetHorizontalAlignment(), false, oRecord.GetIndent());
            oXmlWriter.WriteElementString(RecordTableEnumerator.GetString("", 17), (string) null);
            // The instance field styleTable is the reason this method cannot be static.
            oText = DataValidationWriter.Create(oRecord, styleTable);
            WriteWorksheet(oXmlWriter, oText);
            oXmlWriter.WriteEndElement();
        }

        oXmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing for a null font. With a null record, horizontal alignment defaults to General
    /// and the vertical-alignment and hidden attributes are omitted. It opens three nested elements
    /// and closes all three at the end.
    /// </summary>
    private void WriteCell(XmlTextWriter oXmlWriter, CellData3 oTextFont, bool bWrapText, int nIndent, BorderRecord2 oRecord)
    {
        TextAlignment3 oAlignment;

        if (oTextFont == null)
        {
            return;
        }

        oXmlWriter.WriteStartElement(RecordTableEnumerator.GetString("", 11), (string) null);
        oAlignment = TextAlignment3.General;

        if (oRecord != null)
        {
            oAlignment = oRecord.GetHorizontalAlignment();
        }

        this.WriteAlignment(oXmlWriter, oAlignment, bWrapText, nIndent);
        oXmlWriter.WriteElementString(RecordTableEnumerator.GetString("", 11), (string) null);
        oXmlWriter.WriteStartElement(RecordTableEnumerator.GetString("", 11), (string) null);
        oXmlWriter.WriteStartElement(RecordTableEnumerator.GetString("", 11), (string) null);

        if (oRecord != null)
        {
            // Bottom is treated as the default, so the vertical-alignment attribute is written
            // only for other values.
            if (oRecord.GetVerticalAlignment() != TextAlignment3.Bottom)
            {
                oXmlWriter.WriteAttributeString(RecordTableEnumerator.GetString("", 11), ValueFormatter.FormatAlignment(oRecord.GetVerticalAlignment()));
            }

            if (oRecord.GetValueKind() == ValueKind2.Hidden)
            {
                oXmlWriter.WriteAttributeString(RecordTableEnumerator.GetString("", 11), RecordTableEnumerator.GetString("", 11));
            }
        }

        WriteCellContent(oXmlWriter, oTextFont, RecordTableEnumerator.GetString("", 11), styleTable);
        oXmlWriter.WriteEndElement();
        oXmlWriter.WriteEndElement();
        oXmlWriter.WriteEndElement();
    }

    /// <summary>
    /// When bWriteId is set, the element gets a fresh braced GUID in the "D" format on every call.
    /// Repeated output of the same record therefore differs. The element contains the font content
    /// followed by a child holding the escaped text.
    /// </summary>
    private static void WriteCellValue(XmlTextWriter oXmlWriter, CellData3 oTextFont, string sValue, EvaluationContext oStyles, bool bWriteId)
    {
        if (bWriteId)
        {
            oXmlWriter.WriteStartElement(RecordTableEnumerator.GetString("", 17), RecordTableEnumerator.GetString("", 17), (string) null);
            oXmlWriter.WriteAttributeString(RecordTableEnumerator.GetString("", 17), "{" + Guid.NewGuid().ToString((string) null, CultureInfo.InvariantCulture) + "}");
            oXmlWriter.WriteAttributeString(RecordTableEnumerator.GetString("", 17), RecordTableEnumerator.GetString("", 17));
        }
        else
        {
            oXmlWriter.WriteStartElement(RecordTableEnumerator.GetString("", 17), RecordTableEnumerator.GetString("", 17), (string) null);
        }

        WriteCellContent(oXmlWriter, oTextFont, RecordTableEnumerator.GetString("", 17), oStyles);
        oXmlWriter.WriteStartElement(RecordTableEnumerator.GetString("", 17), RecordTableEnumerator.GetString("", 17), (string) null);
        oXmlWriter.WriteString(ValueFormatter.EscapeText(sValue));
        oXmlWriter.WriteEndElement();
        oXmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes the font element. With a null font, only the element and its first fixed attribute
    /// are written. Size, italic, bold and underline are written only when their flags are set.
    /// Height and character set are always written for a non-null font.
    /// </summary>
    private static void WriteCellContent(XmlTextWriter oXmlWriter, CellData3 oTextFont, string sName, EvaluationContext oStyles)
    {
        oXmlWriter.WriteStartElement(RecordTableEnumerator.GetString("", 3), sName, (string) null);
        oXmlWriter.WriteAttributeString(RecordTableEnumerator.GetString("", 3), RecordTableEnumerator.GetString("", 3));

        if (oTextFont != null)
        {
            if (oTextFont.HasFlag(RecordFlag.Size))
            {
                // The stored size is multiplied by 5, so a size of 20 is written as 100.
                oXmlWriter.WriteAttributeString(RecordTableEnumerator.GetString("", 3), ValueFormatter.FormatInteger(oTextFont.GetSize() * 5));
            }

            if (oTextFont.HasFlag(RecordFlag.Italic))
            {
                oXmlWriter.WriteAttributeString(RecordTableEnumerator.GetString("", 3), oTextFont.IsItalic() ? RecordTableEnumerator.GetString("", 3) : RecordTableEnumerator.GetString("", 3));
            }

            if (oTextFont.HasFlag(RecordFlag.Bold))
            {
                oXmlWriter.WriteAttributeString(RecordTableEnumerator.GetString("", 3), oTextFont.IsBold() ? RecordTableEnumerator.GetString("", 3) : RecordTableEnumerator.GetString("", 3));
            }

            oXmlWriter.WriteAttributeString(RecordTableEnumerator.GetString("", 3), ValueFormatter.FormatDouble(oTextFont.GetHeight()));

            if (oTextFont.IsStrikeout())
            {
                oXmlWriter.WriteAttributeString(RecordTableEnumerator.GetString("", 3), RecordTableEnumerator.GetString("", 3));
            }

            oXmlWriter.WriteAttributeString(RecordTableEnumerator.GetString("", 3), ValueFormatter.FormatInteger(GetCharSet(oTextFont)));

            // The color child is written only for a non-automatic color, and -1 is passed as the
            // index argument.
            if (!oTextFont.Color.IsAutomatic())
            {
                oXmlWriter.WriteStartElement(RecordTableEnumerator.GetString("", 3), RecordTableEnumerator.GetString("", 3), (string) null);
                RelationshipWriter.Write(oXmlWriter, oTextFont.Color, -1, oStyles);
                oXmlWriter.WriteEndElement();
            }

            if (oTextFont.HasFlag(RecordFlag.Underline))
            {
                // The same underline value is written through three separate attribute calls.
                WriteFlagAttribute(oXmlWriter, RecordTableEnumerator.GetString("", 3), RecordTableEnumerator.GetString("", 3), RecordTableEnumerator.GetString("", 3), oTextFont.GetUnderline());
                WriteFlagAttribute(oXmlWriter, RecordTableEnumerator.GetString("", 3), RecordTableEnumerator.GetString("", 3), RecordTableEnumerator.GetString("", 3), oTextFont.GetUnderline());
                WriteFlagAttribute(oXmlWriter, RecordTableEnumerator.GetString("", 3), RecordTableEnumerator.GetString("", 3), RecordTableEnumerator.GetString("", 3), oTextFont.GetUnderline());
            }
        }

        oXmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Opens two nested elements and writes one child for each non-null anchor property. The order
    /// is fixed: Left, Top, Right, Bottom, Width, Height, OffsetX, OffsetY, then Rotation. Null
    /// properties are omitted rather than written empty.
    /// </summary>
    private void WriteTableProperties(XmlTextWriter oXmlWriter, AnchorInfo oAnchor)
    {
        oXmlWriter.WriteStartElement(RecordTableEnumerator.GetString("", 6), (string) null);
        oXmlWriter.WriteStartElement(RecordTableEnumerator.GetString("", 6), (string) null);

        if (oAnchor.Left != null)
        {
            WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 6), oAnchor.Left);
        }

        if (oAnchor.Top != null)
        {
            WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 6), oAnchor.Top);
        }

        if (oAnchor.Right != null)
        {
            WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 6), oAnchor.Right);
        }

        if (oAnchor.Bottom != null)
        {
            WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 6), oAnchor.Bottom);
        }

        if (oAnchor.Width != null)
        {
            WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 6), oAnchor.Width);
        }

        if (oAnchor.Height != null)
        {
            WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 6), oAnchor.Height);
        }

        if (oAnchor.OffsetX != null)
        {
            WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 6), oAnchor.OffsetX);
        }

        if (oAnchor.OffsetY != null)
        {
            WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 6), oAnchor.OffsetY);
        }

        if (oAnchor.Rotation != null)
        {
            WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 6), oAnchor.Rotation);
        }

        oXmlWriter.WriteEndElement();
        oXmlWriter.WriteEndElement();
    }

    /// <summary>
    /// A shape's explicit Anchor wins and is written through WriteTableProperties. Otherwise an
    /// empty element is written when bWriteEmpty is set or when the sheet settings' default width
    /// or height is zero or negative. In all other cases the shape's position is written from its
    /// coordinates.
    /// </summary>
    private void WriteAnchor(XmlTextWriter oXmlWriter, RecordBase5 oShape, string sReference, bool bSkipExtent, bool bWriteEmpty, bool bUsePoint)
    {
        AnchorPoint oPoint;
        bool bIsPoint;
        double dWidth;
        double dHeight;

        oPoint = oShape as AnchorPoint;
        // Point coordinates are used only when bUsePoint is set and the shape is an AnchorPoint.
        // Any other shape falls back to its plain left, top, width and height.
        bIsPoint = oPoint != null;

        if (oShape.Anchor != null)
        {
            this.WriteTableProperties(oXmlWriter, oShape.Anchor);
            return;
        }

        if (bWriteEmpty || sheetContext.GetSettings().GetDefaultWidth() <= 0d || sheetContext.GetSettings().GetDefaultHeight() <= 0d)
        {
            oXmlWriter.WriteElementString(RecordTableEnumerator.GetString("", 13), (string) null);
            return;
        }

        oXmlWriter.WriteStartElement(RecordTableEnumerator.GetString("", 13), (string) null);
        oXmlWriter.WriteStartElement(RecordTableEnumerator.GetString("", 13), (string) null);

        // bUsePoint adds a leading element with a fixed value before the reference elements.
        if (bUsePoint)
        {
            WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 13), RecordTableEnumerator.GetString("", 13));
        }

        // The same reference is written into two consecutive elements.
        WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 13), sReference);
        WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 13), sReference);

        if (bUsePoint && bIsPoint)
        {
            // Every coordinate is divided by 4000, so a left of 8000 is written as 2. FormatDouble
            // formats the result.
            WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 13), ValueFormatter.FormatDouble(oPoint.GetPointLeft() / 4000d));
            WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 13), ValueFormatter.FormatDouble(oPoint.GetPointTop() / 4000d));
        }
        else
        {
            WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 13), ValueFormatter.FormatDouble(oShape.GetLeft() / 4000d));
            WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 13), ValueFormatter.FormatDouble(oShape.GetTop() / 4000d));
        }

        // bSkipExtent omits the width and height elements and leaves only the position.
        if (!bSkipExtent)
        {
            dWidth = oShape.GetWidth() / 4000d;
            dHeight = oShape.GetHeight() / 4000d;

            if (bUsePoint && bIsPoint)
            {
                WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 13), ValueFormatter.FormatDouble(oPoint.GetPointWidth() / 4000d));
                WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 13), ValueFormatter.FormatDouble(oPoint.GetPointHeight() / 4000d));
            }
            else
            {
                WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 13), ValueFormatter.FormatDouble(dWidth));
                WriteValueElement(oXmlWriter, RecordTableEnumerator.GetString("", 13), ValueFormatter.FormatDouble(dHeight));
            }
        }

        oXmlWriter.WriteEndElement();
        oXmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Delegates to RelationshipWriter using the instance's relationshipTable and returns its
    /// result unchanged.
    /// </summary>
    private bool WriteDrawingRelation(XmlTextWriter oWriter, ChartGroup2 oGroup)
    {
        return RelationshipWriter.Write(oWriter, relationshipTable, oGroup);
    }
}
