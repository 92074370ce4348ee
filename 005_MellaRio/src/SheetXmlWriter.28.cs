/*
 * Serializes a relations collection and a worksheet to XML through a caller-supplied XmlWriter.
 * WriteRelations emits one element per relation inside a single wrapper element. WriteWorksheet
 * stores the worksheet in the shared currentWorksheet field, opens a root element, then calls the
 * section writers in a fixed sequence and closes the root. That call sequence decides the order of
 * elements in the output.
 */
using System.Collections.Generic;
using System.Linq;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class SheetXmlWriter
{
    #region Internal Methods

    /// <summary>
    /// A null or empty collection writes nothing, not even the XML declaration; otherwise each pair
    /// goes to WriteRelation in enumeration order.
    /// </summary>
    public void WriteRelations( XmlWriter writer,  RelationsCollection relations)
    {
        if (writer == null) 
        {
            throw new System.ArgumentNullException("");
        }

        if (relations == null)
        {
            return;
        }

        if (relations.Count == 0)
        {
            return;
        }

        // Passing true makes the declaration carry standalone="yes".
        writer.WriteStartDocument(true);

        writer.WriteStartElement("", "");

        foreach (KeyValuePair<string, Relation> item in relations)
        {
            this.WriteRelation(writer, item.Key, item.Value);
        }

        writer.WriteEndElement();
    }
    #endregion


    #region Internal Methods

    /// <summary>
    /// Only writer, worksheet and stream are required; preservedStream may be null, and indexMap is
    /// passed on unchecked to WriteColumns and WriteSheetData.
    /// </summary>
    public void WriteWorksheet( XmlWriter writer,  XlsWorksheet worksheet,  Stream stream,  Stream preservedStream,  Dictionary<int, int> indexMap)
    {
        if (writer == null)
        {
            throw new System.ArgumentNullException("");
        }

        if (worksheet == null)
        {
            throw new System.ArgumentNullException("");
        }

        if (stream == null)
        {
            throw new System.ArgumentNullException("");
        }

        // This is set before any section is written; the IsZeroHeight check below reads it, and it
        // refers to the same object as worksheet.
        currentWorksheet = worksheet;

        writer.WriteStartDocument(true);

        writer.WriteStartElement("", "");

        writer.WriteAttributeString("", "", null, "");

        writer.WriteAttributeString("", "", null, "");

        writer.WriteAttributeString("", "", null, "");

        writer.WriteAttributeString("", "", null, "");

        WriteSheetProperties(writer, worksheet);
        WriteDimension(writer, worksheet);
        WriteSheetViews(writer, worksheet);

        writer.WriteStartElement("");

        // The width of 8.43 is left out; any other width is scaled to 1/256 units and truncated
        // before aac, then scaled back, e.g. 10.5 becomes 2688, then aac's result divided by 256.
        if (worksheet.DefaultColumnWidth != 8.43)
        {
            double _defaultWidth = worksheet.aac((int)(worksheet.DefaultColumnWidth * 256)) / 256.00;

            // The invariant culture keeps a dot as the decimal separator whatever the machine
            // locale.
            writer.WriteAttributeString("", System.Convert.ToString(_defaultWidth, System.Globalization.NumberFormatInfo.InvariantInfo));
        }
        if (currentWorksheet.IsZeroHeight)
        {
            writer.WriteAttributeString("", System.Xml.XmlConvert.ToString(true));
        }
        if (worksheet.CustomHeight == true)
        {
            writer.WriteAttributeString("", "");
        }
        // Unlike the neighbouring attributes, the default row height is written unconditionally.
        writer.WriteAttributeString("", System.Xml.XmlConvert.ToString(worksheet.DefaultRowHeight));
        if (worksheet.OutlineLevelColumn > 0)
        {
            writer.WriteAttributeString("", System.Xml.XmlConvert.ToString(worksheet.OutlineLevelColumn));
        }
        if (worksheet.OutlineLevelRow > 0)
        {
            writer.WriteAttributeString("", System.Xml.XmlConvert.ToString(worksheet.OutlineLevelRow));
        }
        if (worksheet.BaseColumnWidth != 8)
        {
            writer.WriteAttributeString("", System.Xml.XmlConvert.ToString(worksheet.BaseColumnWidth));
        }
        if (worksheet.IsThickTop == true)
        {
            writer.WriteAttributeString("", System.Xml.XmlConvert.ToString(true));
        }
        if (worksheet.IsThickBottom == true)
        {
            writer.WriteAttributeString("", System.Xml.XmlConvert.ToString(true));
        }

        writer.WriteEndElement();

        // Each call appends its own section, so swapping calls reorders the output elements.
        WriteColumns(writer, worksheet, indexMap);
        WriteSheetData(writer, worksheet.CellRecords, indexMap, "", null, true);
        WriteSheetProtection(writer, worksheet);
        WriteAllowEditRanges(writer, worksheet);
        WriteAutoFilter(writer, worksheet.AutoFilters);
        WriteMergedCells(writer, worksheet.MergeCells);

        Stream _pivotStream;

        // A zero-length preserved stream counts as absent and falls back to the stream looked up
        // by worksheet index.
        if (preservedStream != null && preservedStream.Length != 0)
        {
            _pivotStream = preservedStream;
        }
        else
        {
            _pivotStream = GetPivotStream(worksheet.Index);
        }

        Stream _newPivotStream = _pivotStream;

        WriteStreamContent(writer, _newPivotStream);
        WriteDataValidations(writer, worksheet.DVTable);
        WriteHyperlinks(writer, worksheet);

        // The same context object goes to WritePageSetup and later to
        // WriteLegacyDrawingHeaderFooter, so page setup must run first.
        CommentShapeContext _pageSetupSaver = new DefaultWriteContext();

        WritePageSetup(writer, worksheet.PageSetup, _pageSetupSaver);

        WritePageBreaks(writer, worksheet);

        WriteCustomProperties(writer, worksheet);
        WriteIgnoredErrors(writer, worksheet);

        WriteDrawingPart(writer, worksheet);

        WriteLegacyDrawing(writer, worksheet);

        WriteLegacyDrawingHeaderFooter(writer, worksheet, _pageSetupSaver, null);

        WriteBackgroundPicture(writer, worksheet);
        WriteOleObjectsIfAny(writer, worksheet);

        WriteWorksheetShapes(writer, worksheet);

        worksheet.DataHolder.uoo(writer, worksheet);

        WriteWorksheetExtLst(writer, worksheet);

        // Closes the root element opened at the start of the method.
        writer.WriteEndElement();
    }
    #endregion

    #region Protected Methods

    /// <summary>
    /// The body is empty, so derived classes add behaviour only by overriding it.
    /// </summary>
    protected virtual void WriteBase( XmlWriter writer,  XlsWorksheet worksheet)
    {
    }
    #endregion
}
