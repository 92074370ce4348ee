/*
 * Reads several worksheet-level XML elements during loading: ignored-error entries, custom
 * properties, the odd-header reference, the drawing reference and the picture reference. Each
 * reader checks its arguments and that the reader sits on the expected element, then pulls the
 * attributes it needs. It passes them to the worksheet, its collections or its data holder, and
 * finally steps back to the element and past it so the caller's loop resumes at the following
 * node. Custom property values are loaded from relation parts, and ignored-error references become
 * zero-based rectangles.
 */
using System;
using System.Drawing;
using MellaRio.Core.Spreadsheet;
using System.Xml;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlSerialization.Tags;
using System.IO;
using MellaRio;

internal partial class WorksheetXmlReader
{
    private void ReadIgnoredErrors(XmlReader reader, XlsWorksheet iWorksheet)
    {
        if (reader == null)
            throw new ArgumentNullException(TagName.IgnoredErrors);

        if (iWorksheet == null)
            throw new ArgumentNullException(TagName.IgnoredErrors);

        if (reader.LocalName != TagName.IgnoredError)
            throw new XmlException();

        // Flags start empty. Each attribute other than sqref whose value parses as true is looked
        // up by local name in the attribute table, and the flag at the same index of the type
        // table is OR-ed in. Names not in the table are ignored, and non-boolean values make
        // XmlConvert.ToBoolean throw.
        IgnoreErrorType errors = IgnoreErrorType.None;
        string xSqsRefs = null;
        int index = 0;
        int rowColCount = reader.AttributeCount;
        int result = -1;
        while (index < rowColCount)
        {
            reader.MoveToAttribute(index);
            if (reader.LocalName == TagName.SqRef)
            {
                xSqsRefs = reader.Value;
            }
            else if (XmlConvert.ToBoolean(reader.Value))
            {
                result = Array.IndexOf(SheetXmlTables.IgnoredErrorsAttributes, reader.LocalName);
                if (result >= 0)
                    errors |= SheetXmlTables.IgnoredErrorsType[result];
            }

            index++;
        }

        // The sqref attribute is required; an element with flags but no reference list is
        // rejected.
        if (xSqsRefs == null)
            throw new XmlException();

        ApplyIgnoredErrorRanges(xSqsRefs, errors, iWorksheet);
        // Returning from the attributes to the element lets Read advance past the start tag.
        reader.MoveToElement();
        reader.Read();
    }

    private void ApplyIgnoredErrorRanges(String xSqsRefs, IgnoreErrorType errors, XlsWorksheet iWorksheet)
    {
        // One collector per element holds every range of its reference list, all sharing the same
        // flag set.
        IgnoredErrorCollector ignoredErrors = new IgnoredErrorCollector(errors);
        int firstRow;
        int lastRow;
        int firstColumn;
        int lastColumn;
        // Each space-separated entry is parsed as one range.
        String[] splitStrRefs = xSqsRefs.Split(new char[] { ' ' });
        IWorkbook iWorkbook = iWorksheet.Workbook;
        for (int i = 0, length = splitStrRefs.Length; i < length; i++)
        {
            CellKeyFactory.ParseRange(splitStrRefs[i], iWorkbook, out firstRow, out firstColumn, out lastRow, out lastColumn);
            // The parsed indices are treated as one-based and shifted to zero-based, so a range
            // parsed as rows 2 to 5 and columns 2 to 4 becomes FromLTRB(1, 1, 3, 4).
            Rectangle range = Rectangle.FromLTRB(firstColumn - 1, firstRow - 1, lastColumn - 1, lastRow - 1);
            ignoredErrors.AddRange(range);
        }
        iWorksheet.ErrorIndicators.Add(ignoredErrors);
    }

    private void ReadCustomPropertiesSection(XmlReader reader, XlsWorksheet iWorksheet)
    {
        if (reader == null)
            throw new ArgumentNullException(TagName.CustomProperties);

        if (iWorksheet != null)
        {
            if (reader.LocalName != TagName.CustomProperties)
                throw new XmlException();

            // An empty element has no children to scan; the final Read moves past it in both
            // cases.
            if (!reader.IsEmptyElement)
            {
                reader.Read();
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    // Unknown children are skipped. ReadCustomProperty must leave the reader past
                    // its element, or this loop would not advance.
                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName == TagName.CustomProperty)
                        ReadCustomProperty(reader, iWorksheet);
                    else
                        reader.Skip();
                }
            }

            // For a non-empty element this consumes the end tag.
            reader.Read();
        }
        else
            throw new ArgumentNullException(TagName.CustomProperties);
    }

    private void ReadCustomProperty(XmlReader reader, XlsWorksheet iWorksheet)
    {
        if (reader == null)
            throw new ArgumentNullException(TagName.CustomProperty);

        if (iWorksheet != null)
        {
            if (reader.LocalName != TagName.CustomProperty)
                throw new XmlException();

            // Both the name and the relation id attributes are mandatory.
            if (!reader.MoveToAttribute(TagName.Name))
                throw new XmlException();
            string name = reader.Value;

            if (!reader.MoveToAttribute(TagName.Id, TagName.Id))
                throw new XmlException();
            string strValue = reader.Value;

            IWorksheetCustomProperties ns = iWorksheet.CustomProperties;
            ICustomProperty prop = ns.Add(name);
            // The stored value is not the attribute itself but the text of the part the relation
            // id points to.
            prop.Value = ReadRelationText(strValue, iWorksheet.DataHolder);
            reader.MoveToElement();
            reader.Skip();
        }
        else
            throw new ArgumentNullException(TagName.CustomProperty);
    }

    /// <summary>
    /// Values without a leading minus are parsed as unsigned and cast in an unchecked context, so
    /// "4294967295" becomes -1. Signed text goes through ToInt32.
    /// </summary>
    private static int ParseIndexValue(string value)
    {
        if (!value.StartsWith(TagName.Minus))
            return (int)XmlConvert.ToUInt32(value);

        return XmlConvert.ToInt32(value);
    }

    private string ReadRelationText(string strValue, WorksheetDataHolder dataHolder)
    {
        RelationsCollection rs = dataHolder.GetActiveRelations();
        // The relation is looked up by id and then removed from the active relations once it has
        // been consumed.
        RelationEntry rel = rs[strValue];
        rs.Remove(strValue);
        string destPath = dataHolder.GetRaw().GetCurrentPath();
        // Relation data is resolved relative to the folder of the current part, with backslashes
        // from Path.GetDirectoryName turned into the forward slashes package paths use.
        destPath = System.IO.Path.GetDirectoryName(destPath);
        destPath = destPath.Replace('\\', '/');
        byte[] data = dataHolder.GetRelationAccessor().ReadRelationData(rel, destPath, true);
        // The part bytes are decoded as UTF-16 little-endian.
        string str = System.Text.Encoding.Unicode.GetString(data, 0, data.Length);
        return str;
    }

    internal static void ReadHeaderFooterData(XmlReader reader, XlsWorksheetBase iWorksheetBase, RelationsCollection relations)
    {
        if (reader == null)
            throw new ArgumentNullException(TagName.OddHeader);

        if (iWorksheetBase == null)
            throw new ArgumentNullException(TagName.OddHeader);

        if (reader.LocalName != TagName.OddHeader)
            throw new XmlException(TagName.OddHeader);

        // The name attribute is required; without it the element is rejected.
        if (reader.MoveToAttribute(TagName.Name, TagName.Name))
        {
            string name = reader.Value;
            WorksheetDataHolder dataHolder = iWorksheetBase.DataHolder;
            // The worksheet name is recorded before the relations are read into the header/footer
            // shapes.
            dataHolder.ReadActiveWorksheetName(name);
            dataHolder.ReadRelations((ShapeCollectionBase)iWorksheetBase.HeaderFooterShapes,
                name, relations);
            reader.MoveToElement();
            reader.Skip();
        }
        else
            throw new XmlException(TagName.OddHeader);
    }

    private void ReadSheetExtensionData(XmlReader reader, XlsWorksheet iWorksheet,
        Dictionary<string, object> relations)
    {
        if (reader == null)
            throw new ArgumentNullException(TagName.Drawing);

        if (iWorksheet == null)
            throw new ArgumentNullException(TagName.Drawing);

        if (reader.LocalName != TagName.Drawing)
            throw new XmlException(TagName.Drawing);

        if (reader.MoveToAttribute(TagName.Id, TagName.Id))
        {
            string arg = reader.Value;
            WorksheetDataHolder dataHolder = iWorksheet.DataHolder;
            // Drawing relations are read into the caller's dictionary, and the id is then stored
            // on the data holder.
            dataHolder.ReadRelations((XlsWorksheetBase)iWorksheet, arg, relations);
            dataHolder.ReadDrawingId(arg);
            reader.MoveToElement();
            reader.Skip();
        }
        else
            throw new XmlException(TagName.Drawing);
    }

    private void ReadInnerShapes(XmlReader reader, XlsWorksheetBase iWorksheetBase)
    {
        if (reader == null)
            throw new ArgumentNullException(TagName.Picture);

        if (iWorksheetBase == null)
            throw new ArgumentNullException(TagName.Picture);

        if (reader.LocalName != TagName.Picture)
            throw new XmlException(TagName.Picture);

        if (reader.MoveToAttribute(TagName.Id, TagName.Id))
        {
            string arg = reader.Value;
            WorksheetDataHolder dataHolder = iWorksheetBase.DataHolder;
            // Unlike the header/footer path, no relations collection is passed here; the id is
            // afterwards recorded as the background id.
            dataHolder.ReadRelations((ShapeCollectionBase)iWorksheetBase.InnerShapes, arg, (RelationsCollection)null);
            dataHolder.ReadBackgroundId(arg);
            reader.MoveToElement();
            reader.Skip();
        }
        else
            throw new XmlException(TagName.Picture);
    }
}
