/*
 * Serializes a worksheet to XML: WriteDocument opens the document and a worksheet root element in
 * the namespace given by the sheet's read helper, writes comment authors, then passes the id map
 * they return into the worksheet body. Error indicators become an ignoredErrors block holding one
 * ignoredError per indicator with a non-zero type, each carrying space-separated cell ranges and a
 * "1" attribute for every flag set in its type. Custom sheet properties become customSheetProp
 * elements whose values go into separate binary parts linked by relationship id, and each saved
 * path is recorded in the read helper's WriteTable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class SheetXmlWriter4
{
    #region Private Methods
    /// <summary>
    /// Writes nothing unless at least one indicator has a non-zero Type; the first pass exists so
    /// that an empty ignoredErrors element is never emitted.
    /// </summary>
    private void WriteIgnoredErrors(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        // Save indicators information
        ErrorIndicatorCollection indicators = sheet.ErrorIndicators;

        if (indicators == null || indicators.Count == 0)
            return;

        int count = indicators.Count;
        bool hasErrors = false;
        for (int i = 0; i < count; i++)
        {
            if (indicators[i].Type != 0)
            {
                hasErrors = true;
                break;
            }
        }

        if (!hasErrors)
            return;

        writer.WriteStartElement("ignoredErrors");

        // Zero-type indicators still reach WriteIgnoredError, which skips them itself.
        for (int i = 0; i < count; i++)
        {
            ErrorIndicator indicator = indicators[i];
            WriteIgnoredError(writer, indicator);
        }

        writer.WriteEndElement();
    }

    private void WriteIgnoredError(XmlWriter writer, ErrorIndicator indicator)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (indicator == null)
            throw new ArgumentNullException("indicator");

        // A zero type sets no flag, so the element would carry only sqref; it is left out instead.
        if (indicator.Type == 0)
            return;

        writer.WriteStartElement("ignoredError");

        // Save target ranges
        String range = GetRangeAddresses(indicator);

        // Save ranges and error mask
        writer.WriteAttributeString("sqref", range);

        WriteIgnoredErrorType(writer, indicator.Type);

        writer.WriteEndElement();
    }

    private void WriteIgnoredErrorType(XmlWriter writer, IgnoreErrorType type)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        // Walks ajee and ElementNames in parallel by index, so their entries must line up and
        // ElementNames must be at least as long as ajee; each entry sharing a bit with type adds
        // its name as an attribute set to "1", and a type matching no entry adds no attributes.
        int count = ajee.Length;
        for (int i = 0; i < count; i++)
        {
            if ((type & ajee[i]) != 0)
                writer.WriteAttributeString(ElementNames[i], "1");
        }
    }

    /// <summary>
    /// Builds the sqref value, passing each rectangle's Left and Top plus one, then Right and
    /// Bottom plus one, to GetCellName; for example Left 0, Top 0, Right 2, Bottom 4 gives
    /// GetCellName(1, 1) and GetCellName(3, 5) joined by a colon, while a one-cell rectangle gives
    /// a single name. Entries are separated by single spaces with none trailing, and an empty
    /// Ranges list returns an empty string.
    /// </summary>
    private String GetRangeAddresses(ErrorIndicator indicator)
    {
        if (indicator == null)
            throw new ArgumentNullException("indicator");

        List<Rectangle> ranges = indicator.Ranges;
        StringBuilder builder = new StringBuilder();

        int count = ranges.Count;
        for (int i = 0; i < count; i++)
        {
            Rectangle rect = ranges[i];

            // Write each range
            String address = CellReference.GetCellName(rect.Left + 1, rect.Top + 1);
            builder.Append(address);

            // Is it range?
            if (rect.Left != rect.Right || rect.Top != rect.Bottom)
            {
                // Write range properties
                builder.Append(':');

                address = CellReference.GetCellName(rect.Right + 1, rect.Bottom + 1);
                builder.Append(address);
            }

            // Check for spaces:
            if (i != count - 1)
                builder.Append(' ');
        }
        return builder.ToString();
    }

    private void WriteCustomProperties(XmlWriter writer, XlsWorksheet sheet)
    {

        //Custom properties
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        IWorksheetCustomProperties properties = sheet.InnerCustomProperties;
        // The customSheetPr wrapper is written only when at least one property exists.
        if (properties != null && properties.Count != 0)
        {
            writer.WriteStartElement("customSheetPr");
            int count = properties.Count;
            for (int i = 0; i < count; i++)
            {
                this.WriteCustomPropertyItem(writer, sheet, properties[i]);
            }
            writer.WriteEndElement();
        }
    }

    private void WriteCustomPropertyItem(XmlWriter writer, XlsWorksheet sheet, ICustomProperty property)
    {
        //Custom properties item.

        if (writer == null)
            throw new ArgumentNullException("writer");

        if (sheet == null)
            throw new ArgumentNullException("sheet");

        if (property == null)
            throw new ArgumentNullException("property");

        WorksheetDataHolder dataHolder = sheet.DataHolder;
        ChartContext xmlWriter = dataHolder.ReadHelper;
        RelationsCollection relations = dataHolder.Relations;

        writer.WriteStartElement("customSheetProp");
        writer.WriteAttributeString("name", property.Name);

        // index starts at zero and is passed by ref so GetSaveRelationPath can change it; the
        // returned path becomes the id attribute in the relationships namespace, and part receives
        // the binary part that SaveStream fills.
        int index = 0;
        CustomPropertyPart part;
        String sheetPath = xmlWriter.GetSaveRelationPath("//xl/printerSettings/", "", "", relations, ".bin", ref index, out part);
        writer.WriteAttributeString("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", sheetPath);
        // Must come after GetSaveRelationPath, because part is only assigned by that call.
        SaveStream(sheet, part, property);
        writer.WriteEndElement();

        //after save custom property of worksheet
        //add the extent number, for identify the customize prop of worksheet
        xmlWriter.WriteTable[sheetPath + part.Index] = "//xl/printerSettings/";
    }

    private void SaveStream(XlsWorksheet sheet, CustomPropertyPart part, ICustomProperty property)
    {
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        if (part == null)
            throw new ArgumentNullException("part");
        if (property == null)
            throw new ArgumentNullException("property");

        // Encoding.Unicode encodes the value as UTF-16 little-endian, and GetBytes adds no byte
        // order mark.
        byte[] data = System.Text.Encoding.Unicode.GetBytes(property.Value);
        Stream stream = part.GetStream();
        stream.Write(data, 0, data.Length);
    }

    private Stream GetStream(int index)
    {
        // Returns null rather than throwing when ajep is null or index is at or beyond its Count.
        if (ajep != null && index < ajep.Count)
            return ajep[index];

        return null;
    }
    #endregion

    #region Public Methods

    public void WriteDocument(XmlWriter writer, XlsWorksheet sheet)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        // 写入XML文件头
        writer.WriteStartDocument(true);

        WorksheetDataHolder holder = sheet.DataHolder;
        writer.WriteStartElement("worksheet", holder.ReadHelper.NamespaceUri);

        // Comment authors are written before the worksheet body because the map they return is
        // passed into SaveWorkSheet.
        IDictionary<string, int> rIds = WriteCommentAuthors(writer, sheet);
        //save worksheet
        SaveWorkSheet(writer, sheet, rIds);
        writer.WriteEndElement();

        // A relation id is generated only after the body is written and only when none is set, so
        // an existing id is kept on later saves.
        if (holder.RelationId == null)
            holder.RelationId = holder.Relations.GenerateRelationId();
    }
    #endregion
}
