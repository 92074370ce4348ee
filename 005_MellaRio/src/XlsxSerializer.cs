/*
 * Serializes parts of a worksheet to XML. Error indicators that have ignore flags become one
 * container element with a child per indicator, holding its cell ranges and one attribute per set
 * flag. Custom properties become elements, each linked by relation id to a new package part that
 * holds the property's value as UTF-16 bytes. WriteDocument writes the comment authors before the
 * comments, because the comments writer needs the map the authors writer returns. It then makes
 * sure the sheet has a comments relation id.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using System.IO;
using System.Xml;
using System.Drawing;
using MellaRio.Core.Spreadsheet.XmlBinary;
using MellaRio.Core.Spreadsheet.PreparingRecords;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;

internal partial class XlsxSerializer  {
    /// <summary>
    /// A null or empty indicator collection writes nothing. The container is written only when at
    /// least one indicator has nonzero ignore options, so an empty container is never emitted.
    /// </summary>
    private void WriteIgnoredErrors(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        if (writer == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 16));
        if (sheet == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 16));

        ErrorIndicatorCollection indicators = sheet.ErrorIndicators;
        if (indicators == null)
            return;
        if (indicators.Count == 0)
            return;

        int count = indicators.Count;
        bool hasIgnored = false;
        // This pre-scan only decides whether any output will exist. It stops at the first
        // indicator with flags.
        for (int i = 0; i < count; i++)
        {
            if (indicators[i].GetIgnoreOptions() != 0)
            {
                hasIgnored = true;
                break;
            }
        }
        if (!hasIgnored)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 16));
        // Every indicator is passed on here. WriteErrorIndicator skips the ones with zero options,
        // so the container holds only flagged indicators.
        for (int i = 0, total = indicators.Count; i < total; i++)
        {
            ErrorIndicator indicator = indicators[i];
            this.WriteErrorIndicator(writer, indicator);
        }
        writer.WriteEndElement();
    }

    private void WriteErrorIndicator(System.Xml.XmlWriter writer, ErrorIndicator indicator)
    {
        if (writer == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 16));
        if (indicator == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 16));
        // An indicator with no ignore flags produces no element at all.
        if (indicator.GetIgnoreOptions() == 0)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 16));
        string sqref = this.BuildSqref(indicator);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 16), sqref);
        this.WriteIgnoreErrorFlags(writer, indicator.GetIgnoreOptions());
        writer.WriteEndElement();
    }

    /// <summary>
    /// IgnoreErrorTypes and IgnoreErrorAttributeNames are read at the same index, so they must stay
    /// parallel and in the same order. For example, if flags contains the values at indexes 0 and
    /// 2, the attributes at names 0 and 2 are written, each with the same fixed value.
    /// </summary>
    private void WriteIgnoreErrorFlags(System.Xml.XmlWriter writer, MellaRio.IgnoreErrorType flags)
    {
        if (writer == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 3));

        for (int i = 0, count = IgnoreErrorTypes.Length; i < count; i++)
        {
            if ((flags & IgnoreErrorTypes[i]) != 0)
                writer.WriteAttributeString(IgnoreErrorAttributeNames[i], RecordTableEnumerator.b("", 3));
        }
    }

    /// <summary>
    /// Builds a space-separated list of ranges. The rectangles are zero-based, so each coordinate
    /// gets +1 before GetCellName. For Rectangle(0,0,2,1), Left=0, Top=0, Right=2 and Bottom=1,
    /// which gives GetCellName(1,1), then ':', then GetCellName(3,2). An empty range list returns
    /// an empty string.
    /// </summary>
    private string BuildSqref(ErrorIndicator indicator)
    {
        if (indicator == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 11));

        System.Collections.Generic.List<System.Drawing.Rectangle> ranges = indicator.GetCellRanges();
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int i = 0, count = ranges.Count; i < count; i++)
        {
            System.Drawing.Rectangle range = ranges[i];
            string cellName = CellAddressHelper.GetCellName(range.Left + 1, range.Top + 1);
            builder.Append(cellName);
            // A rectangle whose corners coincide is written as a single cell name, with no colon.
            if (range.Left != range.Right || range.Top != range.Bottom)
            {
                builder.Append(':');
                cellName = CellAddressHelper.GetCellName(range.Right + 1, range.Bottom + 1);
                builder.Append(cellName);
            }
            // The separator goes only between entries, never after the last one.
            if (i != count - 1)
                builder.Append(' ');
        }
        return builder.ToString();
    }

    /// <summary>
    /// A null or empty property collection writes nothing, not even the container element.
    /// </summary>
    private void WriteCustomProperties(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        if (writer == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 15));
        if (sheet == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 15));

        MellaRio.Core.IWorksheetCustomProperties properties = sheet.InnerCustomProperties;
        if (properties == null)
            return;
        if (properties.Count == 0)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", 15));
        for (int i = 0, count = properties.Count; i < count; i++)
        {
            this.WriteCustomPropertyElement(writer, sheet, properties[i]);
        }
        writer.WriteEndElement();
    }

    private void WriteCustomPropertyElement(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, MellaRio.Core.ICustomProperty property)
    {
        if (writer == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 1));
        if (sheet == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 1));
        if (property == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 1));

        // Each property gets its own new part, registered in the sheet's relations. AddPart
        // receives partIndex by ref and returns the relation id. That id is then written as a
        // namespaced attribute that links this element to the part.
        WorksheetDataHolder holder = sheet.DataHolder;
        ChartData2 package = holder.Package;
        MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = holder.Relations;
        writer.WriteStartElement(RecordTableEnumerator.b("", 1));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 1), property.Name);
        int partIndex = 0;
        ZipEntry2 entry;
        string relationId = package.AddPart(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), relations, RecordTableEnumerator.b("", 1), ref partIndex, out entry);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), relationId);
        // The value goes into the entry that AddPart just returned, so this call must follow
        // AddPart.
        this.WriteCustomPropertyValue(sheet, entry, property);
        writer.WriteEndElement();
    }

    private void WriteCustomPropertyValue(MellaRio.Core.Spreadsheet.XlsWorksheet sheet, ZipEntry2 entry, MellaRio.Core.ICustomProperty property)
    {
        if (sheet == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 7));
        if (entry == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 7));
        if (property == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 7));

        // Encoding.Unicode produces UTF-16 little-endian bytes, and GetBytes adds no byte order
        // mark. A null Value makes GetBytes throw ArgumentNullException. The stream is neither
        // flushed nor disposed here.
        byte[] data = System.Text.Encoding.Unicode.GetBytes(property.Value);
        System.IO.Stream stream = entry.DataStream();
        stream.Write(data, 0, data.Length);
    }

    private System.IO.Stream GetStream(int index)
    {
        System.IO.Stream stream = null;
        // Returns null when there is no streams list or when the index is not below its count.
        if (streams != null && index < streams.Count)
            stream = streams[index];
        return stream;
    }

    public void WriteDocument(System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        if (writer == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 9));
        if (sheet == null)
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 9));

        // Passing true writes standalone="yes" in the XML declaration.
        writer.WriteStartDocument(true);
        writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        // The author map returned here is what WriteComments consumes, so this call must come
        // first.
        System.Collections.Generic.IDictionary<string, int> authors = this.WriteCommentAuthors(writer, sheet);
        this.WriteComments(writer, sheet, authors);
        writer.WriteEndElement();
        WorksheetDataHolder holder = sheet.DataHolder;
        string commentsRelationId = holder.CommentsRelationId;
        // A new relation id is generated only when none is set, so an id that already exists is
        // kept unchanged.
        if (commentsRelationId == null)
            holder.CommentsRelationId = holder.Relations.GenerateRelationId();
    }
}
