/*
 * Reads worksheet XML with an XmlReader and applies it to a sheet: protection flags, ignored-error
 * ranges, custom properties and drawing relationship ids. Most element readers check their
 * arguments and the current element's local name, read its attributes, hand the data to the sheet
 * or its DataHolder, and leave the reader past the element. Container readers loop over child
 * nodes until an end tag and hand matching children to a child reader without advancing
 * themselves, because each child reader moves the reader on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System.Drawing;
using System.Web.Configuration;

using System.Xml;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Sets or clears the bits of type in prevFlags. An attribute named propName, when present,
    /// overrides the default value, so with prevFlags = A and type = B, a true value returns A|B
    /// and a false value returns A with B cleared. The reader is left on that attribute if one was
    /// found.
    /// </summary>
    private SheetProtectionType ReadProtectionFlag(XmlReader reader, string propName, SheetProtectionType type,
        bool value, SheetProtectionType prevFlags)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        if (propName == null || propName.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 19));

        if (reader.MoveToAttribute(propName))
        {
            // XmlConvert.ToBoolean accepts only "true", "false", "1" or "0" and throws
            // FormatException on anything else.
            value = XmlConvert.ToBoolean(reader.Value);
        }

        if (value)
            prevFlags |= type;
        else
            prevFlags &= ~type;

        return prevFlags;
    }

    private void ReadIgnoredErrors(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

        if (reader.LocalName != RecordTableEnumerator.b("", 14))
            throw new XmlException();

        // A self-closing container has no children and no end tag, so one Read consumes it.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.Read();

        // The loop ends at the first end tag it meets, which is taken to be the container's own
        // closing tag.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                ReadIgnoredError(reader, sheet);
                // The child reader has already advanced the reader, so the loop re-tests the new
                // node without calling Read.
                continue;
            }
            reader.Read();
        }

        // Consumes the container's end tag.
        reader.Read();
    }

    private void ReadIgnoredError(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

        if (reader.LocalName != RecordTableEnumerator.b("", 9))
            throw new XmlException();

        IgnoreErrorType errors = IgnoreErrorType.None;
        string values = null;
        // Attributes are visited by index so every attribute is seen once, whatever its name.
        int attri = 0, attrcount = reader.AttributeCount;

        while (attri < attrcount)
        {
            reader.MoveToAttribute(attri);
            // Each attribute except the one holding the ranges is treated as a boolean flag. A
            // true flag's local name is looked up in AttributeWriter.ajcw, and the entry at the
            // same index in AttributeWriter.ajct is ORed in. Names not in that table add nothing.
            if (reader.LocalName != RecordTableEnumerator.b("", 9))
            {
                if (XmlConvert.ToBoolean(reader.Value))
                {
                    int stvi = Array.IndexOf(AttributeWriter.ajcw, reader.LocalName);
                    if (stvi >= 0)
                        errors |= AttributeWriter.ajct[stvi];
                }

                attri++;
                continue;
            }
            values = reader.Value;
            attri++;
        }

        // The element must carry the range attribute; without it nothing is added to the sheet.
        if (values == null)
            throw new XmlException();

        AddIgnoredErrorRanges(values, errors, sheet);

        // MoveToElement is needed before Read because the reader is still positioned on the last
        // attribute.
        reader.MoveToElement();
        reader.Read();
    }

    private void AddIgnoredErrorRanges(string values, IgnoreErrorType type, XlsWorksheet sheet)
    {
        // A single IgnoredErrorRanges object holds every range in the list, and all of them share
        // the same error type.
        IgnoredErrorRanges indicator = new IgnoredErrorRanges(type);
        // The range list is split on single spaces, and each token is read as one reference.
        string[] val = values.Split(new char[] { ' ' });
        IWorkbook wb = sheet.Workbook;
        int i = 0, count = val.Length;

        while (i < count)
        {
            int top, left, bottom, right;
            CellReferenceHelper.kr(val[i], wb, out top, out left, out bottom, out right);
            // Each of the four outputs is reduced by one. For example, top 1, left 1, bottom 3,
            // right 2 give a Rectangle with Left 0, Top 0, Right 1 and Bottom 2, which is 1 wide
            // and 2 high.
            Rectangle rect = Rectangle.FromLTRB(left - 1, top - 1, right - 1, bottom - 1);
            indicator.nic(rect);
            i++;
        }

        // The filled indicator is handed to the sheet only after every token has been parsed.
        sheet.ErrorIndicators.nos(indicator);
    }

    private void ReadCustomProperties(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));

        if (reader.LocalName != RecordTableEnumerator.b("", 17))
            throw new XmlException();

        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 17))
            {
                ReadWorksheetCustomProperty(reader, sheet);
                continue;
            }
            // Unlike the ignored-errors loop, this calls Skip, so an unrecognised child is passed
            // over along with all its content.
            reader.Skip();
        }

        reader.Read();
    }

    private void ReadWorksheetCustomProperty(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));

        if (reader.LocalName != RecordTableEnumerator.b("", 16))
            throw new XmlException();

        // The key comes from an attribute with no namespace. The value is found through a
        // namespaced attribute holding a relationship id, which is resolved to the text of a
        // related part.
        if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 16)))
            throw new XmlException();
        string key = reader.Value;

        if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16)))
            throw new XmlException();

        string value = reader.Value;

        IWorksheetCustomProperties props = sheet.CustomProperties;
        ICustomProperty prop = props.Add(key);
        prop.Value = ReadRelatedPartText(value, sheet.DataHolder);

        reader.MoveToElement();
        reader.Skip();
    }

    private static int ParseInteger(string value)
    {
        // Text without the checked prefix is parsed as UInt32 and cast to int, so values above
        // int.MaxValue wrap: 4294967295 becomes -1. Text with the prefix goes through the signed
        // Int32 parse.
        if (!value.StartsWith(RecordTableEnumerator.b("", 12)))
            return (int)XmlConvert.ToUInt32(value);

        return XmlConvert.ToInt32(value);
    }

    private string ReadRelatedPartText(string rId, SpreadsheetPartWriter wss)
    {
        RelationsCollection rels = wss.WorksheetRelations;
        RelationEntry rel = rels[rId];
        // The relation is removed from the worksheet relations once it has been read, so it is
        // consumed here.
        rels.Remove(rId);

        string path = wss.CurrentPart.anny();
        path = Path.GetDirectoryName(path);
        // Package part paths use forward slashes, while Path.GetDirectoryName can return
        // backslashes.
        path = path.Replace('\\', '/');
        byte[] bytes = wss.Package.alln(rel, path, true);
        // Encoding.Unicode decodes the bytes as UTF-16 little-endian.
        return Encoding.Unicode.GetString(bytes, 0, bytes.Length);
    }

    internal static void ReadHeaderFooterDrawing(XmlReader reader, XlsWorksheetBase sheet, RelationsCollection wsRels)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

        // A null sheet skips to the ArgumentNullException after this block.
        if(sheet != null)
        {
            if (reader.LocalName != RecordTableEnumerator.b("", 9))
                throw new XmlException(RecordTableEnumerator.b("", 9));

            if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9)))
                throw new XmlException(RecordTableEnumerator.b("", 9));

            string rId = reader.Value;
            SpreadsheetPartWriter wss = sheet.DataHolder;
            // The id is stored on the DataHolder before the header/footer shapes are passed to
            // WriteShapes together with the worksheet relations.
            wss.HeaderFooterRelationId = rId;
            wss.WriteShapes((ShapeCollectionBase)sheet.HeaderFooterShapes, rId, wsRels);
            reader.MoveToElement();
            reader.Skip();

            return;
        }

        throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
    }

    private void ReadDrawing(XmlReader reader, XlsWorksheet sheet, Dictionary<string, object> dics)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 16));

        if (sheet != null)
        {
            if (reader.LocalName != RecordTableEnumerator.b("", 16))
                throw new XmlException(RecordTableEnumerator.b("", 16));

            if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16)))
                throw new XmlException(RecordTableEnumerator.b("", 16));
            string relIdUnknown = reader.Value;

            SpreadsheetPartWriter wss = sheet.DataHolder;
            // WriteRelationById is called with the id before DrawingRelationId is set to that id.
            wss.WriteRelationById((XlsWorksheetBase)sheet, relIdUnknown, dics);
            wss.DrawingRelationId = relIdUnknown;
            reader.MoveToElement();
            reader.Skip();

            return;
        }

        throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
    }

    private void ReadLegacyDrawing(XmlReader reader, XlsWorksheetBase sheet)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 4));

        if (sheet != null)
        {
            if (reader.LocalName != RecordTableEnumerator.b("", 4))
                throw new XmlException(RecordTableEnumerator.b("", 4));

            if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 4), RecordTableEnumerator.b("", 4)))
                throw new XmlException(RecordTableEnumerator.b("", 4));
            string relId = reader.Value;

            SpreadsheetPartWriter wss = sheet.DataHolder;
            // Unlike the header/footer drawing, this passes null for the relations collection. The
            // id is stored as VmlRelationId only after WriteShapes returns.
            wss.WriteShapes((ShapeCollectionBase)sheet.InnerShapes, relId, null);
            wss.VmlRelationId = relId;
            reader.MoveToElement();
            reader.Skip();

            return;
        }

        throw new ArgumentNullException(RecordTableEnumerator.b("", 4));
    }
}
