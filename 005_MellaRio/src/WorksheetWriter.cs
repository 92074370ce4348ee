/*
 * Serializes one worksheet as an XML document: WriteWorksheet opens the root element, writes its
 * children through a fixed series of helpers, and closes the root at the end. Each helper adds its
 * part at the writer's current position, so the order of calls is the order of elements in the
 * output. Stored XML fragments (content stream, extension list) are copied verbatim from streams
 * rewound to the start. WriteProtection chooses between two flag writers, one direct and one
 * inverted, depending on whether the sheet is a chart.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

internal partial class WorksheetWriter
{
    /// <summary>
    /// Writes the full worksheet document; odcProps, when non-empty, replaces the stream GetStream
    /// would otherwise supply for that index. externalSheets is only handed on to the column and
    /// row writers.
    /// </summary>
    public void WriteWorksheet(XmlWriter writer, XlsWorksheet interior, Stream externalProps, Stream odcProps, Dictionary<int, int> externalSheets)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        if (interior == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        if (externalProps == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        this.currentSheet = interior;
        // Passing true makes the XML declaration carry standalone="yes".
        writer.WriteStartDocument(true);
        // The root element opened here stays open until the final WriteEndElement, and every later
        // call writes inside it.
        writer.WriteStartElement(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14), null, RecordTableEnumerator.b("", 14));
        WriteSheetProperties(writer, interior);
        WriteDimension(writer, interior);
        WriteSheetViews(writer, interior);
        writer.WriteStartElement(RecordTableEnumerator.b("", 14));

        // The attribute is emitted only when the width differs from 8.43; an exact comparison is
        // used, so any other value, however close, is written.
        if (interior.DefaultColumnWidth != 8.43)
        {
            // The width is scaled to 1/256 units and truncated by the cast before evaluation, then
            // scaled back. For example 10.3 becomes 2636 (not 2636.8), and the evaluated result is
            // divided by 256.
            double defaultColWidth = interior.EvaluateRealColumnWidth((int)(interior.DefaultColumnWidth * 256d)) / 256d;
            writer.WriteAttributeString("defaultColWidth", defaultColWidth.ToString(NumberFormatInfo.InvariantInfo));
        }
        if (this.currentSheet.IsZeroHeight)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), XmlConvert.ToString(true));
        }
        if (interior.CustomHeight)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
        }
        // Unlike the conditional attributes around it, the default row height is always written.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), XmlConvert.ToString(interior.DefaultRowHeight));
        // Outline levels of zero are left out and only positive levels are written.
        if (interior.OutlineLevelColumn > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), XmlConvert.ToString(interior.OutlineLevelColumn));
        }
        if (interior.OutlineLevelRow > 0)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), XmlConvert.ToString(interior.OutlineLevelRow));
        }
        // The base width is written only when it is not 8.
        if (interior.BaseColumnWidth != 8)
        {
            writer.WriteAttributeString("baseColWidth", XmlConvert.ToString(interior.BaseColumnWidth));
        }
        if (interior.IsThickTop)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), XmlConvert.ToString(true));
        }
        if (interior.IsThickBottom)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), XmlConvert.ToString(true));
        }
        writer.WriteEndElement();

        WriteColumns(writer, interior, externalSheets);
        WriteRows(writer, interior.CellRecords, externalSheets, RecordTableEnumerator.b("", 14), null, true);
        WriteProtection(writer, interior);
        WriteAutoFilters(writer, interior.AutoFilters);
        WriteMergeCells(writer, interior.MergeCells);

        Stream dataStream;
        // A null or zero-length odcProps falls back to the sheet's own stream, looked up by its
        // index.
        if (odcProps != null && odcProps.Length != 0)
        {
            dataStream = odcProps;
        }
        else
        {
            dataStream = GetStream(interior.Index);
        }
        WriteStreamElement(writer, dataStream);
        WriteDataValidations(writer, interior.DVTable);
        WriteHyperLinks(writer, interior);
        // One instance is shared by the page setup and header/footer shape writers so both use the
        // same element names.
        ElementNames elementNames = new WorksheetElementNames();
        WritePageSetup2(writer, interior.PageSetup, elementNames);
        WritePageBreaks(writer, interior);
        WriteCustomProperties(writer, interior);
        WriteIgnoredErrors(writer, interior);
        WriteWorksheetDrawing(writer, interior);
        WriteLegacyDrawing(writer, interior);
        WriteHeaderFooterShapes(writer, interior, elementNames, null);
        WriteOleObjects(writer, interior);
        WriteBackgroundImage(writer, interior);
        WriteExtensionData(writer, interior);
        interior.DataHolder.WriteListObjects(writer, interior);
        // Sparkline data is written only for the 2010 and 2013 versions and only when at least one
        // sparkline group exists; other versions drop it.
        if ((interior.Version == ExcelVersion.Version2010 || interior.Version == ExcelVersion.Version2013)
            && interior.SparklineGroups.Count > 0)
        {
            SparklineExtensionWriter extensionWriter = new SparklineExtensionWriter(this.workbook);
            extensionWriter.WriteSheetExtras(writer, interior);
        }
        WriteExtLst(writer, interior);
        writer.WriteEndElement();
    }

    protected virtual void WriteSheetExtras(XmlWriter writer, XlsWorksheet interior)
    {
    }

    /// <summary>
    /// Copies the data holder's stored content stream into the output, or writes nothing when that
    /// stream is null.
    /// </summary>
    private void WriteExtensionData(XmlWriter writer, XlsWorksheet interior)
    {
        Stream temp = null;
        bool bHasSharp = false;
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (interior == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        else
        {
            XlsDataHolder dataHolder = interior.DataHolder;
            temp = dataHolder.ContentStream;
            if (temp != null)
            {
                // When alternate-content shapes are present, the copied XML is wrapped in the two
                // elements WritePrintSettings opens and WriteEndPair closes; the two calls must
                // stay paired or the document ends up unbalanced.
                bHasSharp = HasAlternateContentShapes(interior.Shapes);
                if (bHasSharp)
                {
                    WritePrintSettings(writer);
                }
                // Rewinding ensures the whole fragment is copied, even if the stream was read
                // earlier.
                temp.Position = 0;
                XmlReader tempReader = UtilityMethods.Get_XmlReader_Value(temp);
                // The false argument leaves default attributes out, so only what is in the stream
                // is copied.
                writer.WriteNode(tempReader, false);
                writer.Flush();
                if (bHasSharp)
                {
                    WriteEndPair(writer);
                }
            }
        }
    }

    /// <summary>
    /// Copies the sheet's stored extension-list XML, if any, as the last child of the root; a null
    /// stream writes nothing.
    /// </summary>
    private void WriteExtLst(XmlWriter writer, XlsWorksheet interior)
    {
        XmlReader reader = null;
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        if (interior == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        Stream stream = interior.ExtLstStream;
        if (stream == null)
            return;
        stream.Position = 0;
        reader = UtilityMethods.Get_XmlReader_Value(stream);
        writer.WriteNode(reader, false);
        writer.Flush();
    }

    /// <summary>
    /// Closes two open elements, matching the two that WritePrintSettings or
    /// WriteSheetPropertiesHeader opens.
    /// </summary>
    public static void WriteEndPair(XmlWriter writer)
    {
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Opens two nested namespaced elements and leaves both open; the caller must close them, for
    /// instance with WriteEndPair.
    /// </summary>
    public static void WriteSheetPropertiesHeader(XmlWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
    }

    /// <summary>
    /// Opens two nested namespaced elements with attributes and leaves them open for content
    /// written afterwards.
    /// </summary>
    public static void WritePrintSettings(XmlWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
        writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
    }

    /// <summary>
    /// Writes the protection element, but only for a content-protected sheet with a password, or
    /// for a chart whose protection flags are not all zero.
    /// </summary>
    internal void WriteProtection(XmlWriter writer, XlsWorksheetBase sheet)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
        }
        SheetProtectionType protection = sheet.Protection;
        bool isChart = sheet is XlsChart;
        if ((sheet.ProtectContents && sheet.IsPasswordProtected) || (isChart && protection != 0))
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 5));

            if (sheet.IsPasswordProtected)
            {
                // Only the hash of the password is written, formatted with the string passed to
                // ToString.
                ushort attrValue = sheet.Password.GetHash();
                writer.WriteAttributeString(RecordTableEnumerator.b("", 5), attrValue.ToString(RecordTableEnumerator.b("", 5)));
            }

            ProtectionWriteHandler act;
            string[] attributeNames;
            bool[] attributeValue;
            // Charts write a flag as true when its bit is set; worksheets use the inverted writer,
            // so a set bit is written as false.
            if (isChart)
            {
                act = new ProtectionWriteHandler(this.WriteProtectionFlag);
                attributeNames = ProtectionConstants.ChartAttributeNames;
                attributeValue = ProtectionConstants.ChartDefaultValues;
            }
            else
            {
                act = new ProtectionWriteHandler(this.WriteProtectionFlagInverted);
                attributeNames = ProtectionConstants.SheetAttributeNames;
                attributeValue = ProtectionConstants.SheetDefaultValues;
            }

            if (sheet.ProtectContents)
            {
                WriteBoolAttribute(writer, RecordTableEnumerator.b("", 5), true, false);
            }

            // The loop starts at index 1, so entry 0 of each array is never written.
            // ProtectionFlags and the default-value array must be at least as long as
            // attributeNames, because all of them are indexed by the same i.
            for (int i = 1, len = attributeNames.Length; i < len; i++)
            {
                act(writer, attributeNames[i], ProtectionConstants.ProtectionFlags[i], attributeValue[i], protection);
            }

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes true when the flag's bit is clear in protection. For example, if protection contains
    /// flag, the AND is non-zero and false is passed on with the default.
    /// </summary>
    private void WriteProtectionFlagInverted(XmlWriter writer, string outputAttr,
        SheetProtectionType flag, bool defaultValue,
        SheetProtectionType protection)
    {
        var takeEffect = ((protection & flag) == 0);
        WriteBoolAttribute(writer, outputAttr, takeEffect, defaultValue);
    }

    /// <summary>
    /// Writes true when the flag's bit is set in protection, the reverse of
    /// WriteProtectionFlagInverted.
    /// </summary>
    private void WriteProtectionFlag(XmlWriter writer, string outputAttr,
        SheetProtectionType flag, bool defaultValue,
        SheetProtectionType protection)
    {
        var takeEffect = !((protection & flag) == 0);
        WriteBoolAttribute(writer, outputAttr, takeEffect, defaultValue);
    }
}
