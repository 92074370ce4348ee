/*
 * Reads a workbook's style-sheet XML and its shared-string XML into the workbook object.
 * ReadStyleSheet walks the children of the style-sheet root and dispatches each one to a section
 * reader. Index maps built by earlier sections are passed to later ones, so sections are read in
 * document order and a map not yet seen is passed as null. The field adur holds the
 * differential-format list, which is filled in by ReadStyleSheet and then read by
 * ReadCustomTableStyles. ReadSharedStringMap keeps a copy of the shared-string XML in
 * workbook.SSTStream and adds each item to the workbook's shared-string table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class WorksheetXmlParser
{
    /// <summary>
    /// Returns the translation list built by the indexed-format section, or null if that section is
    /// absent; extStream receives an in-memory copy of the differential-format section when there
    /// is one.
    /// </summary>
    public List<int> ReadStyleSheet(XmlReader reader, ref Stream extStream)
    {
        if (reader == null) throw new ArgumentNullException(FilePassRecord.b("", 2));
        // Skips nodes that come before the root element, such as the declaration and whitespace.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != FilePassRecord.b("", 2))
        {
            throw new XmlException(FilePassRecord.b("", 2) + reader.Name);
        }
        List<int> fontIndexMap = null;
        List<XlsBordersCollection> borderIndexMap = null;
        List<XlsFill> fillIndexMap = null;
        List<int> styleIndexMap = null;
        List<int> indexTranslator = null;
        // Moves onto the root's first child; the loop ends at the root's closing tag.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Branches that consume the whole element themselves clear this flag, because
            // XmlWriter.WriteNode already leaves the reader past the copied node and an extra Read
            // would skip the next sibling.
            bool readNext = true;
            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;
                if (name == FilePassRecord.b("", 2))
                {
                    ReadFontsSection(reader);
                }
                else if (name == FilePassRecord.b("", 2))
                {
                    fontIndexMap = ReadIndexList(reader);
                }
                else if (name == FilePassRecord.b("", 2))
                {
                    fillIndexMap = ReadFillList(reader);
                }
                else if (name == FilePassRecord.b("", 2))
                {
                    borderIndexMap = ReadBordersList(reader);
                }
                else if (name == FilePassRecord.b("", 2))
                {
                    // Uses whichever font, fill and border maps have been read so far; any section
                    // not yet reached contributes null.
                    styleIndexMap = ReadExtFormatList(reader, fontIndexMap, fillIndexMap, borderIndexMap, FilePassRecord.b("", 2));
                }
                else if (name == FilePassRecord.b("", 2))
                {
                    indexTranslator = ReadIndexedFormatList(reader, fontIndexMap, fillIndexMap, borderIndexMap, styleIndexMap, FilePassRecord.b("", 2));
                }
                else if (name == FilePassRecord.b("", 2))
                {
                    ReadStyles(reader, styleIndexMap);
                }
                else if (name == FilePassRecord.b("", 2))
                {
                    // The section is copied into memory so it can be handed back through extStream
                    // and parsed again with a fresh reader.
                    extStream = new MemoryStream();
                    StreamWriter streamWriter = new StreamWriter(extStream);
                    XmlWriter xmlWriter = UtilityMethods.CreateWriter(streamWriter);
                    xmlWriter.WriteNode(reader, false);
                    xmlWriter.Flush();
                    // Rewinds the stream so the new reader starts at the copied element.
                    extStream.Position = 0;
                    XmlReader dxfReader = UtilityMethods.CreateReader(extStream);
                    // Advances one node when the new reader is not yet on the expected element.
                    if (dxfReader.LocalName != FilePassRecord.b("", 2))
                    {
                        dxfReader.Read();
                    }
                    List<ConditionalFormatRule> dxfCollection = ReadStyleEntries(dxfReader);
                    // Stored in adur so that custom table styles read later can resolve their dxf
                    // ids against this list.
                    adur = dxfCollection;
                    workbook.DxfCollection = dxfCollection;
                    extStream.Flush();
                    readNext = false;
                }
                else if (name == FilePassRecord.b("", 2))
                {
                    ReadDefaultStyleNames(reader);
                }
                else if (name == FilePassRecord.b("", 2))
                {
                    ReadColors(reader);
                }
                else if (name == FilePassRecord.b("", 2))
                {
                    ReadDataHolderStream(reader);
                    readNext = false;
                }
                else
                {
                    // Any child element that no branch recognises aborts the whole parse.
                    throw new NotImplementedException(reader.LocalName);
                }
            }
            if (readNext)
            {
                reader.Read();
            }
        }
        // If the sheet defined no styles, the built-in set is created so the lookup below has an
        // entry to find.
        if (workbook.InnerStyles.Count == 0)
        {
            List<PivotTableItem> items = new List<PivotTableItem>();
            workbook.InitializeStyles(false, items, (Dictionary<int, int>)null);
        }
        // Clones the format of the named style and registers the clone; the index of the format
        // that AddFormat returns becomes the default XF index.
        AddtionalFormatWrapper normalStyle = (AddtionalFormatWrapper)(object)workbook.InnerStyles[FilePassRecord.b("", 2)];
        CellFormat5 format = normalStyle.Wrapped.CloneFormat();
        format = workbook.InnerExtFormats.AddFormat(format);
        workbook.DefaultXFIndex = format.GetIndex();
        return indexTranslator;
    }

    /// <summary>
    /// Sets the default table and pivot style names from two optional attributes, then reads each
    /// matching child as a custom table style.
    /// </summary>
    private void ReadDefaultStyleNames(XmlReader reader)
    {
        if (reader == null) throw new ArgumentNullException(FilePassRecord.b("", 17));
        if (reader.LocalName != FilePassRecord.b("", 17)) throw new XmlException();
        if (reader.MoveToAttribute(FilePassRecord.b("", 17)))
        {
            workbook.DefaultTableStyleName = reader.Value;
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 17)))
        {
            workbook.DefaultPivotStyleName = reader.Value;
        }
        // Moves back from the attribute to the element so that IsEmptyElement tests the element
        // itself.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
        {
            if (reader.LocalName == FilePassRecord.b("", 17))
            {
                ReadCustomTableStyles(reader);
            }
            reader.Read();
        }
    }

    /// <summary>
    /// Registers one custom table style under its required name attribute, then adds a PivotStyle
    /// for each child part it lists.
    /// </summary>
    private void ReadCustomTableStyles(XmlReader reader)
    {
        if (reader == null) throw new ArgumentNullException(FilePassRecord.b("", 13));
        if (!reader.MoveToAttribute(FilePassRecord.b("", 13)))
        {
            throw new XmlException(FilePassRecord.b("", 13));
        }
        workbook.CustomTableStyles.Add(reader.Value, new CustomTableStyle(reader.Value));
        CustomTableStyle pivotTableStyle = workbook.CustomTableStyles[reader.Value];
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
        {
            if (reader.LocalName == FilePassRecord.b("", 13))
            {
                if (!reader.MoveToAttribute(FilePassRecord.b("", 13)))
                {
                    throw new XmlException(FilePassRecord.b("", 13));
                }
                // The element type is parsed case-insensitively, and a value that does not match
                // any PivotTableElement name makes Enum.Parse throw.
                MellaRio.PivotTableElement stylePartElementType = (MellaRio.PivotTableElement)Enum.Parse(typeof(MellaRio.PivotTableElement), reader.Value, true);
                // Each part starts with a fresh font; the optional dxf attribute below then
                // overwrites its font, fill and borders.
                pivotTableStyle.Styles.Add(stylePartElementType, new PivotStyle(workbook.AppImplementation, workbook, workbook.CreateFont()));
                if (reader.MoveToAttribute(FilePassRecord.b("", 13)))
                {
                    int dxfId = int.Parse(reader.Value);
                    // Depends on the differential-format section having come earlier in the style
                    // sheet, because adur is only assigned there.
                    ConditionalFormatRule dxf = adur[dxfId];
                    PivotStyle style = pivotTableStyle.Styles[stylePartElementType];
                    style.DxfId = dxfId;
                    style.Font = new MellaRio.ExcelFont(dxf.GetFont());
                    style.Fill = dxf.GetFill();
                    style.Borders = dxf.GetBorders();
                }
            }
            reader.Read();
        }
    }

    /// <summary>
    /// The caller does not call Read after this method, so ReadNodeAsStream is relied on to leave
    /// the reader past the element.
    /// </summary>
    private void ReadDataHolderStream(XmlReader reader)
    {
        if (reader == null) throw new ArgumentNullException(FilePassRecord.b("", 8));
        if (reader.LocalName != FilePassRecord.b("", 8)) throw new XmlException();
        Stream stream = ShapeParser.ReadNodeAsStream(reader, true);
        workbook.DataHolder.SetDataStream(stream);
    }

    /// <summary>
    /// Returns null for an empty root element; otherwise it returns a map from each item's position
    /// in the XML to its index in the table, holding only the positions where the two differ.
    /// </summary>
    public Dictionary<int, int> ReadSharedStringMap(XmlReader reader)
    {
        if (reader == null) throw new ArgumentNullException(FilePassRecord.b("", 16));
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != FilePassRecord.b("", 16))
        {
            throw new XmlException(FilePassRecord.b("", 16));
        }
        if (reader.IsEmptyElement)
        {
            return null;
        }
        // The raw XML is kept on the workbook and parsed again from the start with a separate
        // reader.
        workbook.SSTStream = ShapeParser.ReadNodeAsStream(reader);
        workbook.SSTStream.Position = 0;
        XmlReader sstReader = UtilityMethods.CreateReader(workbook.SSTStream);
        sstReader.Read();
        int count = 0;
        Dictionary<int, int> xmlDefaultIndexMap = new Dictionary<int, int>();
        SSTDictionary sharedStringTable = workbook.InnerSST;
        while (sstReader.NodeType != XmlNodeType.EndElement && sstReader.NodeType != XmlNodeType.None)
        {
            if (sstReader.LocalName == FilePassRecord.b("", 16))
            {
                int idx = ReadSharedStringItem(sstReader);
                // For example, if the third item (count 2) comes back with index 0, the map gets
                // the entry 2 to 0; when the position and index are equal nothing is stored, so an
                // empty map means they all match.
                if (count != idx)
                {
                    xmlDefaultIndexMap[count] = idx;
                }
                count++;
            }
            // Skip moves past the current node and any subtree, so the loop goes on to the next
            // sibling whether or not it was an item.
            sstReader.Skip();
        }
        // Passes the number of items that were read, not the number of distinct entries in the
        // table.
        sharedStringTable.UpdateRefCounts(count);
        return xmlDefaultIndexMap;
    }

    /// <summary>
    /// Accepts either of two element names; isStringItem records which one was seen and is passed
    /// on to ReadStringItem.
    /// </summary>
    public int ReadSharedStringItem(XmlReader reader)
    {
        if (reader == null) throw new ArgumentNullException(FilePassRecord.b("", 10));
        if (reader.LocalName != FilePassRecord.b("", 10) && reader.LocalName != FilePassRecord.b("", 10))
        {
            throw new XmlException(FilePassRecord.b("", 10));
        }
        bool isStringItem = reader.LocalName == FilePassRecord.b("", 10);
        int idx = -1;
        reader.Read();
        // After Read the reader is on the first child; if that child is an empty element, an empty
        // string is added to the table and its index is returned.
        if (reader.IsEmptyElement)
        {
            idx = workbook.InnerSST.AddIncrease((object)string.Empty, false);
            reader.Skip();
            return idx;
        }
        // If several children match, the last one sets the index; if none match, -1 is returned.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string name = reader.LocalName;
            if (name == FilePassRecord.b("", 10))
            {
                idx = ReadStringItem(reader, isStringItem);
            }
            else if (name == FilePassRecord.b("", 10))
            {
                idx = ReadSharedString(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        return idx;
    }

    /// <summary>
    /// Works like ReadSharedStringItem but also returns the text through an out parameter.
    /// </summary>
    internal int ReadStringIndex(XmlReader reader, out string text)
    {
        if (reader == null) throw new ArgumentNullException(FilePassRecord.b("", 16));
        if (reader.LocalName != FilePassRecord.b("", 16) && reader.LocalName != FilePassRecord.b("", 16))
        {
            throw new XmlException(FilePassRecord.b("", 16));
        }
        bool isStringItem = reader.LocalName == FilePassRecord.b("", 16);
        int idx = -1;
        reader.Read();
        // text stays empty on the empty-element path and when only the shared-string branch runs,
        // because only ReadPlainString assigns it.
        text = string.Empty;
        if (reader.IsEmptyElement)
        {
            idx = workbook.InnerSST.AddIncrease((object)string.Empty, false);
            reader.Skip();
            return idx;
        }
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string name = reader.LocalName;
            if (name == FilePassRecord.b("", 16))
            {
                idx = ReadPlainString(reader, isStringItem, out text);
            }
            else if (name == FilePassRecord.b("", 16))
            {
                idx = ReadSharedString(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        return idx;
    }
}
