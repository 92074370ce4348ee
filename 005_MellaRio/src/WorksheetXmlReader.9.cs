/*
 * Reads worksheet XML elements into an XlsWorksheet: ignored-error ranges, custom properties whose
 * values come from related package parts, and relation ids for header/footer drawings, sheet
 * drawings and inner shapes. Each reader method checks its arguments and that the reader sits on
 * the expected element, then reads that element's attributes. Relation ids are resolved or
 * recorded through the sheet's WorksheetDataHolder. Each method then moves the reader past the
 * element, so a caller's loop resumes at the following node.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader {
    /// <summary>
    /// One attribute supplies the range list; every other attribute is read as an XML boolean. A
    /// true attribute whose name appears in ErrorAttributeNames adds the ErrorTypes flag at the
    /// same index. Names not in the list are ignored because IndexOf returns -1.
    /// </summary>
    private void ReadIgnoredErrors(XmlReader reader, XlsWorksheet sheet) {
        if (reader == null) {
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 11));
        }
        if (sheet == null) {
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 11));
        }
        if (reader.LocalName != RecordTableEnumerator.GetText("", 11)) {
            throw new XmlException();
        }
        IgnoreErrorType errorTypes = IgnoreErrorType.None;
        string ranges = null;
        int attributeCount = reader.AttributeCount;
        for (int i = 0; i < attributeCount; i++) {
            reader.MoveToAttribute(i);
            if (reader.LocalName == RecordTableEnumerator.GetText("", 11)) {
                ranges = reader.Value;
            }
            else if (XmlConvert.ToBoolean(reader.Value)) {
                int index = Array.IndexOf<string>(AttributePairWriter.ErrorAttributeNames, reader.LocalName);
                if (index >= 0) {
                    errorTypes |= AttributePairWriter.ErrorTypes[index];
                }
            }
        }
        // Without a range attribute there is nothing to attach the flags to, so the element is
        // rejected.
        if (ranges == null) {
            throw new XmlException();
        }
        this.AddIgnoredErrors(ranges, errorTypes, sheet);
        // The reader must return from the last visited attribute to the element before Read can
        // advance beyond the start tag.
        reader.MoveToElement();
        reader.Read();
    }

    /// <summary>
    /// All ranges share one builder, so they share one error-type mask and are registered as a
    /// single indicator.
    /// </summary>
    private void AddIgnoredErrors(string ranges, IgnoreErrorType errorType, XlsWorksheet sheet) {
        IgnoredErrorBuilder builder = new IgnoredErrorBuilder(errorType);
        // Ranges are separated by single spaces; consecutive spaces would produce empty strings
        // that are passed on to ParseRange.
        string[] addresses = ranges.Split(new char[] { ' ' });
        IWorkbook workbook = sheet.Workbook;
        for (int i = 0; i < addresses.Length; i++) {
            int firstRow, firstColumn, lastRow, lastColumn;
            AddressHelper.ParseRange(addresses[i], workbook, out firstRow, out firstColumn, out lastRow, out lastColumn);
            // Each coordinate drops by one, so ParseRange output is treated as 1-based and the
            // rectangle is 0-based, with X as column and Y as row. Example: firstRow 3,
            // firstColumn 2, lastRow 5, lastColumn 4 gives FromLTRB(1, 2, 3, 4), which is X=1,
            // Y=2, Width=2, Height=2.
            Rectangle range = Rectangle.FromLTRB(firstColumn - 1, firstRow - 1, lastColumn - 1, lastRow - 1);
            builder.AddRange(range);
        }
        sheet.ErrorIndicators.AddIndicator(builder);
    }

    private void ReadCustomProperties(XmlReader reader, XlsWorksheet sheet) {
        if (reader == null) {
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 5));
        }
        if (sheet == null) {
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 5));
        }
        if (reader.LocalName != RecordTableEnumerator.GetText("", 5)) {
            throw new XmlException();
        }
        // An empty element has no children and no end tag, so the loop is skipped and the final
        // Read steps past the element itself.
        if (!reader.IsEmptyElement) {
            reader.Read();
            // Every pass moves the reader forward, because ReadCustomProperty and Skip both
            // consume a whole element. The loop therefore reaches the container's end tag, which
            // the final Read consumes.
            while (reader.NodeType != XmlNodeType.EndElement) {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.GetText("", 5)) {
                    ReadCustomProperty(reader, sheet);
                }
                else {
                    reader.Skip();
                }
            }
        }
        reader.Read();
    }

    private void ReadCustomProperty(XmlReader reader, XlsWorksheet sheet) {
        if (reader == null) {
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 1));
        }
        if (sheet == null) {
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 1));
        }
        if (reader.LocalName != RecordTableEnumerator.GetText("", 1)) {
            throw new XmlException();
        }
        // The property name is a plain attribute, while the relation id is a namespaced attribute;
        // if either is missing the element is rejected.
        if (!reader.MoveToAttribute(RecordTableEnumerator.GetText("", 1))) {
            throw new XmlException();
        }
        string name = reader.Value;
        if (!reader.MoveToAttribute(RecordTableEnumerator.GetText("", 1), RecordTableEnumerator.GetText("", 1))) {
            throw new XmlException();
        }
        string relationId = reader.Value;
        IWorksheetCustomProperties properties = sheet.CustomProperties;
        ICustomProperty property = properties.Add(name);
        property.Value = this.ExtractRelationText(relationId, sheet.DataHolder);
        reader.MoveToElement();
        // Skip from the element moves past the whole element, including any children.
        reader.Skip();
    }

    /// <summary>
    /// Values without the prefix are parsed as UInt32 and then cast, so values above int.MaxValue
    /// wrap: 4294967295 becomes -1. Values with the prefix are parsed as a signed Int32.
    /// </summary>
    private static int ParseFlexibleInt(string value) {
        if (!value.StartsWith(RecordTableEnumerator.GetText("", 2))) {
            return (int)XmlConvert.ToUInt32(value);
        }
        return XmlConvert.ToInt32(value);
    }

    private string ExtractRelationText(string relationId, WorksheetDataHolder holder) {
        // The relation is removed as soon as it is looked up, so later lookups of the same id in
        // this collection will not find it.
        RelationsCollection relations = holder.GetRelations();
        RelationEntry relation = relations[relationId];
        relations.Remove(relationId);
        string folder = holder.GetArchiveItem().GetName();
        folder = Path.GetDirectoryName(folder);
        // Path.GetDirectoryName can return backslash separators, which are turned into forward
        // slashes to form the folder passed to ReadRelationBytes.
        folder = folder.Replace('\\', '/');
        byte[] data = holder.GetPackageReader().ReadRelationBytes(relation, folder, true);
        // The part's bytes are decoded as UTF-16 little-endian (Encoding.Unicode).
        return Encoding.Unicode.GetString(data, 0, data.Length);
    }

    /// <summary>
    /// This method is static, so it uses only the sheet's data holder and the caller's relations,
    /// which are passed on to LoadDrawing for the HeaderFooterShapes.
    /// </summary>
    internal static void ReadHeaderFooter(XmlReader reader, XlsWorksheetBase sheet, RelationsCollection relations) {
        if (reader == null) {
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 5));
        }
        if (sheet == null) {
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 5));
        }
        if (reader.LocalName != RecordTableEnumerator.GetText("", 5)) {
            throw new XmlException(RecordTableEnumerator.GetText("", 5));
        }
        if (!reader.MoveToAttribute(RecordTableEnumerator.GetText("", 5), RecordTableEnumerator.GetText("", 5))) {
            throw new XmlException(RecordTableEnumerator.GetText("", 5));
        }
        string relationId = reader.Value;
        WorksheetDataHolder holder = sheet.DataHolder;
        holder.SetHeaderFooterId(relationId);
        holder.LoadDrawing(sheet.HeaderFooterShapes, relationId, relations);
        reader.MoveToElement();
        reader.Skip();
    }

    /// <summary>
    /// Unlike the header/footer case, the drawing is loaded before its id is stored, and the
    /// caller's items dictionary is passed straight through to LoadDrawing.
    /// </summary>
    private void ReadSheetProperty(XmlReader reader, XlsWorksheet sheet, Dictionary<string, object> items) {
        if (reader == null) {
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 10));
        }
        if (sheet == null) {
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 10));
        }
        if (reader.LocalName != RecordTableEnumerator.GetText("", 10)) {
            throw new XmlException(RecordTableEnumerator.GetText("", 10));
        }
        if (!reader.MoveToAttribute(RecordTableEnumerator.GetText("", 10), RecordTableEnumerator.GetText("", 10))) {
            throw new XmlException(RecordTableEnumerator.GetText("", 10));
        }
        string relationId = reader.Value;
        WorksheetDataHolder holder = sheet.DataHolder;
        holder.LoadDrawing(sheet, relationId, items);
        holder.SetDrawingId(relationId);
        reader.MoveToElement();
        reader.Skip();
    }

    private void ReadInnerShapes(XmlReader reader, XlsWorksheetBase sheet) {
        if (reader == null) {
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 18));
        }
        if (sheet == null) {
            throw new ArgumentNullException(RecordTableEnumerator.GetText("", 18));
        }
        if (reader.LocalName != RecordTableEnumerator.GetText("", 18)) {
            throw new XmlException(RecordTableEnumerator.GetText("", 18));
        }
        if (!reader.MoveToAttribute(RecordTableEnumerator.GetText("", 18), RecordTableEnumerator.GetText("", 18))) {
            throw new XmlException(RecordTableEnumerator.GetText("", 18));
        }
        string relationId = reader.Value;
        WorksheetDataHolder holder = sheet.DataHolder;
        // No relations collection is supplied here; a null is passed in its place to LoadDrawing.
        holder.LoadDrawing(sheet.InnerShapes, relationId, (RelationsCollection)null);
        holder.SetInnerShapesId(relationId);
        reader.MoveToElement();
        reader.Skip();
    }
}
