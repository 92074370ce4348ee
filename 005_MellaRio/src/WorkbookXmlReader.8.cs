/*
 * Parses several worksheet-level XML elements with a forward-only XmlReader: sparklines, embedded
 * or linked OLE objects, legacy drawing references, the background picture and sheet protection.
 * Each reader checks its arguments and that the reader sits on the expected element, then walks
 * the children and skips any it does not handle. Relationship ids, and for the picture a copy of
 * the raw XML, go to the worksheet's DataHolder through ParseFile. Protection parsing picks an
 * attribute table and a per-flag reader by sheet kind and folds each flag into one
 * SheetProtectionType value before applying it to the page.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class WorkbookXmlReader
{
    /// <summary>
    /// Reads a sparkline element.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="worksheet">The worksheet.</param>
    /// <returns>The <see cref="Sparkline"/> instance.</returns>
    private Sparkline ReadSparkline(XmlReader reader, XlsWorksheet worksheet)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");
        if (reader.LocalName != DocXmlConstants.Sparkline)
            throw new XmlException();

        Sparkline sparkline = new Sparkline();
        // An empty sparkline element returns a default Sparkline and leaves the reader on that
        // element, so the caller must advance past it.
        if (reader.IsEmptyElement)
            return sparkline;
        reader.Read();
        // The loop stops on the sparkline's own end tag and the method returns with the reader
        // still on it; the caller consumes that end tag.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            bool IsEmpty;
            switch (reader.LocalName)
            {
                // For a non-empty element, Read moves onto its text node, whose Value is the range
                // address looked up in the worksheet; Skip then passes the text, and the final
                // call moves past the end tag.
                case DocXmlConstants.SparklineF:
                    IsEmpty = reader.IsEmptyElement;
                    if (!IsEmpty)
                        reader.Read();
                    // The indexer result is cast to CellRange, so a range object of another type
                    // throws InvalidCastException here.
                    sparkline.DataRange = (CellRange)worksheet.Range[reader.Value];
                    if (!IsEmpty)
                        reader.Skip();
                    reader.Skip();
                    break;
                case DocXmlConstants.Ref:
                    IsEmpty = reader.IsEmptyElement;
                    if (!IsEmpty)
                        reader.Read();
                    // Same pattern as the data range, but the target-cell address goes to
                    // RefRange.
                    sparkline.RefRange = (CellRange)worksheet.Range[reader.Value];
                    if (!IsEmpty)
                        reader.Skip();
                    reader.Read();
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
        return sparkline;
    }

    /// <summary>
    /// Reads the embedded and linked objects of a worksheet.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="page">The worksheet.</param>
    private void ReadOleObjects(XmlReader reader, XlsWorksheetBase page)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (page == null)
            throw new ArgumentNullException("page");
        if (reader.LocalName != DocXmlConstants.OleObjects)
            throw new XmlException();

        XlsWorksheet worksheet = page as XlsWorksheet;
        // Pages that are not XlsWorksheet, such as chart sheets, return at once without moving the
        // reader.
        if (worksheet == null)
            return;
        OleObjectCollection oleObjects = (OleObjectCollection)worksheet.OleObjects;
        if (reader.IsEmptyElement)
            return;
        reader.Read();
        // Each oleObject child is parsed and appended in document order; the reader is left on the
        // collection's end tag.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            switch (reader.LocalName)
            {
                case DocXmlConstants.OleObject:
                    OleObject item = ReadOleObject(reader, worksheet);
                    oleObjects.Add(item);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Builds one OleObject from the attributes of its element. Exactly one of the relationship id
    /// (embedded) or the file path link (linked) must be present; otherwise XmlException is thrown.
    /// ShapeId is parsed as an XML integer.
    /// </summary>
    private OleObject ReadOleObject(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        if (reader.LocalName != DocXmlConstants.OleObject)
            throw new XmlException();

        OleObject oleObject = new OleObject(sheet);
        if (reader.MoveToAttribute(DocXmlConstants.UpdateMode))
        {
            oleObject.UpdateOption = Utils.GetOleUpdateOption(reader.Value);
        }
        if (reader.MoveToAttribute(DocXmlConstants.DrawAspect))
        {
            // The attribute text is compared with the enum member's name, so only an exact,
            // case-sensitive match shows the object as an icon.
            if (reader.Value == DVAspect.DVASPECT_ICON.ToString())
            {
                oleObject.IsVisibleAsIcon = true;
            }
        }
        if (reader.MoveToAttribute(DocXmlConstants.Id, DocXmlConstants.NamespaceRelationship))
        {
            string fileName = reader.Value;
            WorksheetDataHolder dataHolder = sheet.DataHolder;
            // The relationship id is handed to the data holder together with the object, and also
            // kept as FileName.
            dataHolder.ParseFile(sheet, fileName, oleObject);
            oleObject.FileName = fileName;
            oleObject.LinkType = OleLinkType.Embed;
        }
        else if (reader.MoveToAttribute(DocXmlConstants.FilePathLink))
        {
            oleObject.LinkType = OleLinkType.Link;
            string link = ResolveExternalUrl(reader.Value, oleObject);
            oleObject.LinkLocation = link;
        }
        else
            throw new XmlException();
        if (reader.MoveToAttribute(DocXmlConstants.ShapeId))
        {
            oleObject.ShapeId = XmlConvert.ToInt32(reader.Value);
        }
        // The reader is on an attribute here; Read moves on to the node after the element's start
        // tag.
        reader.Read();
        return oleObject;
    }

    /// <summary>
    /// Resolves the address of the external workbook a link refers to.
    /// </summary>
    /// <returns>The address of the external workbook.</returns>
    private string ResolveExternalUrl(string id, OleObject oleObj)
    {
        int splitPos = id.IndexOf('!');
        string fileLink, content;
        if (splitPos >= 0)
        {
            fileLink = id.Substring(0, splitPos);
            content = id.Substring(splitPos + 1, id.Length - splitPos - 1);
        }
        else
            throw new XmlException();
        // If '!' is the first character, fileLink is empty and indexing it throws
        // IndexOutOfRangeException.
        if (fileLink[0] != '[' || fileLink[fileLink.Length - 1] != ']')
            throw new XmlException();
        fileLink = fileLink.Substring(1, fileLink.Length - 2);
        if (content[0] == '\'' && content[content.Length - 1] == '\'')
            content = content.Substring(1, content.Length - 2);

        // Int32.Parse throws FormatException when the bracketed text is not an integer.
        int flag = Int32.Parse(fileLink);
        content = content.Replace("''", "'");
        XlsExternWorkbook book = workbook.ExternWorkbooks[flag - 1];
        return book.URL;
    }

    /// <summary>
    /// Reads the child elements that refer to related parts.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="worksheet">The worksheet.</param>
    /// <param name="id">The identifier passed to the data holder.</param>
    private void ReadLinkedData(XmlReader reader, XlsWorksheet worksheet, string id)
    {
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                    reader.Skip();
                else if (reader.LocalName == DocXmlConstants.LegacyDrawing)
                    ReadDataHolderValue(reader, worksheet, id);
                else
                    reader.Skip();
            }
        }
        // This Read consumes the end tag, or the element itself when it is empty, so the caller
        // continues at the next sibling.
        reader.Read();
    }

    private string ReadDataHolderValue(XmlReader reader, XlsWorksheet worksheet, string id)
    {
        if (reader == null)
            throw new ArgumentException("reader");
        if (worksheet == null)
            throw new ArgumentException("worksheet");
        if (reader.LocalName != DocXmlConstants.LegacyDrawing)
            throw new XmlException();
        string rId;
        // The relationship-namespace id attribute is required; without it the element is rejected.
        if (!reader.MoveToAttribute(DocXmlConstants.Id, DocXmlConstants.NamespaceRelationship))
            throw new XmlException();
        rId = reader.Value;
        worksheet.DataHolder.ParseFile(worksheet, rId, id);
        // MoveToElement returns from the attribute to the element so Skip passes over the whole
        // element, including any children.
        reader.MoveToElement();
        reader.Skip();
        return rId;
    }

    /// <summary>
    /// Copies the background picture element to the data holder.
    /// </summary>
    /// <param name="reader">The reader.</param>
    /// <param name="worksheet">The worksheet.</param>
    private void CopyNodeToDataHolder(XmlReader reader, XlsWorksheet worksheet)
    {
        if (worksheet == null)
            throw new ArgumentNullException("worksheet");
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reader.LocalName != DocXmlConstants.Picture)
            throw new XmlException();

        WorksheetDataHolder dataHolder = worksheet.DataHolder;
        MemoryStream stream = new MemoryStream();
        XmlWriter writer = UtilityMethods.CreateXmlWriter(stream, Encoding.UTF8);
        // WriteNode copies the picture element with its subtree and advances the reader past it;
        // Flush makes sure all bytes are in the stream before the data holder reads it.
        writer.WriteNode(reader, false);
        writer.Flush();
        dataHolder.ParseFile(stream);
    }

    /// <summary>
    /// Reads the protection settings of a worksheet or chart sheet.
    /// </summary>
    private void ReadSheetProtection(XmlReader reader, XlsWorksheetBase page, string attributeName)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (page == null)
            throw new ArgumentNullException("page");
        if (reader.LocalName != DocXmlConstants.SheetProtection)
            throw new XmlException();

        SheetProtectionType option = SheetProtectionType.None;
        ushort objProtection = 0;
        if (reader.MoveToAttribute(DocXmlConstants.Password))
            objProtection = UInt16.Parse(reader.Value, System.Globalization.NumberStyles.AllowHexSpecifier);

        bool protect = false;
        if (reader.MoveToAttribute(attributeName))
            protect = XmlConvert.ToBoolean(reader.Value);

        string[] protectionOptionAttributeTemplate = CommonTables.SheetProtectionOptionAttributeTemplate;
        FlagReader parseSheetProtectionOptionDelegate = ApplyProtectionFlag;
        // Chart sheets use their own attribute table and flag reader; the mapping and default
        // tables are shared.
        if (page is XlsChart)
        {
            protectionOptionAttributeTemplate = CommonTables.ChartProtectionOptionAttributeTemplate;
            parseSheetProtectionOptionDelegate = ReadProtectionFlag;
        }
        for (int i = 0, count = protectionOptionAttributeTemplate.Length; i < count; i++)
        {
            string attributeTemplate = protectionOptionAttributeTemplate[i];
            // The same index i is used in the attribute table, the mapping table and the default
            // table, so the three arrays must stay in the same order.
            SheetProtectionType protectionType = CommonTables.SheetOptionAttributeMapping[i];
            bool defaultValue = CommonTables.SheetOptionDefaultAttributValue[i];

            option = parseSheetProtectionOptionDelegate(reader, attributeTemplate, protectionType, defaultValue, option);
        }

        // Options and the hash are applied once after every flag is folded in, and the contents
        // flag is set afterwards.
        page.SetOptions(objProtection, option);
        page.ProtectContents = protect;

        // The reader is on an attribute or the element; Read moves past the start tag.
        reader.Read();
    }

    private SheetProtectionType ApplyProtectionFlag(XmlReader reader, string attributeTemplate, SheetProtectionType type, bool defaut,
                                                    SheetProtectionType option)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (String.IsNullOrEmpty(attributeTemplate))
            throw new ArgumentOutOfRangeException("attributeTemplate");

        // A missing attribute falls back to the table default.
        bool protect = defaut;
        if (reader.MoveToAttribute(attributeTemplate))
        {
            protect = XmlConvert.ToBoolean(reader.Value);
        }
        // True sets the type's bits and false clears them. For example, with option None and an
        // attribute value of "1", the result is exactly type; with "0" it stays None.
        if (protect)
            option |= type;
        else
            option &= ~type;
        return option;
    }
}
