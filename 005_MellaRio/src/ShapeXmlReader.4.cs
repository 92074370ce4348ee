/*
 * Reads workbook-level parts of a spreadsheet XML package (defined names, the style sheet and the
 * shared string table) and applies them to the shared workbook object. ReadStyleSheet handles the
 * styleSheet children in document order. Format sections receive whatever font, fill, border and
 * style lists have been read so far, with null for sections not yet reached. The dxfs section
 * fills differentialFormats, which ReadTableStyle then indexes by dxfId, so it has to be read
 * before tableStyles. ReadSharedStrings buffers the sst element into the workbook and maps each
 * string position to its index wherever the two differ.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class ShapeXmlReader
{
    public void ReadDefinedNames(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        // Returns without consuming anything when the reader is not on a definedName element.
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "definedName")
            return;

        if (reader.IsEmptyElement)
        {
            // An empty element has no children, so the reader is only moved past it.
            reader.Read();
            return;
        }

        reader.Read();
        List<string> sName = new List<string>();
        List<string> sRefersTo = new List<string>();
        List<string> sScopes = new List<string>();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                // ParseName yields name, refers-to text and scope in that order; the three lists
                // stay parallel by index.
                string[] values = ParseName(reader);
                sName.Add(values[0]);
                sRefersTo.Add(values[1]);
                sScopes.Add(values[2]);
            }

            reader.Read();
        }

        // Only names already in the workbook are updated, and names read from XML with no match
        // are dropped. IndexOf takes the first match, so with duplicate names the first parsed
        // entry wins.
        foreach (XlsName name in workbook.Names)
        {
            int index = sName.IndexOf(name.Name);
            if (index < 0 || name.IsLocal)
                continue;
            // The formula is reparsed only when its text differs and the scope matches, so
            // unchanged names keep their existing parsed value.
            if (name.Value != sRefersTo[index] && name.Scope == sScopes[index])
                name.SetRefersTo(m_fmlUtil.ParseString(sRefersTo[index]));
        }

        // Consumes the closing element so the caller continues at the next sibling.
        reader.Read();
    }

    public List<int> ReadStyleSheet(XmlReader reader, ref Stream buffer)
    {
        List<int> colFonts;
        List<XlsBordersCollection> colBorders;
        List<XlsFill> colFill;
        List<int> colStyleXfs;
        List<int> colXfs;

        if (reader == null)
            throw new ArgumentNullException("reader");

        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.LocalName != "styleSheet")
            throw new XmlException("Unexpected xml tag " + reader.Name);

        // The format collection is initialized before any numFmts entries are read.
        workbook.InnerFormats.InitializeFormats(86);
        colFonts = null;
        colBorders = null;
        colFill = null;
        colStyleXfs = null;
        colXfs = null;
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Branches whose readers already leave the reader on the following node set this to
            // false, so that no sibling gets skipped.
            bool readNext = true;
            if (reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.LocalName)
                {
                    case "numFmts":
                        ReadInnerFormats(reader);
                        break;
                    case "fonts":
                        colFonts = ReadIndexList(reader);
                        break;
                    case "fills":
                        colFill = ReadFills(reader);
                        break;
                    case "borders":
                        colBorders = ReadBorders(reader);
                        break;
                    case "cellStyleXfs":
                        colStyleXfs = ReadFormatIndexes(reader, colFonts, colFill, colBorders, "cellStyleXfs");
                        break;
                    case "cellXfs":
                        colXfs = ReadNestedFormatIndexes(reader, colFonts, colFill, colBorders, colStyleXfs, "cellXfs");
                        break;
                    case "cellStyles":
                        ReadStyles(reader, colStyleXfs);
                        break;
                    case "dxfs":
                        // WriteNode copies the whole dxfs element into the memory buffer and moves
                        // the source reader past it. That is why readNext is cleared. The buffer
                        // is also handed back to the caller through the ref parameter.
                        buffer = new MemoryStream();
                        StreamWriter sw = new StreamWriter(buffer);
                        XmlWriter writer = UtilityMethods.CreateWriter(sw);
                        writer.WriteNode(reader, false);
                        writer.Flush();
                        buffer.Position = 0;
                        XmlReader dxfReader = UtilityMethods.CreateReader(buffer);
                        // A fresh reader may sit before the root element, so one Read moves it
                        // onto dxfs.
                        if (dxfReader.LocalName != "dxfs")
                            dxfReader.Read();
                        differentialFormats = ReadFormatGroups(dxfReader);
                        workbook.DxfCollection = differentialFormats;
                        buffer.Flush();
                        readNext = false;
                        break;
                    case "tableStyles":
                        ReadDefaultStyleNames(reader);
                        break;
                    case "colors":
                        ReadColorsSection(reader);
                        break;
                    case "extLst":
                        ReadDataHolder(reader);
                        readNext = false;
                        break;
                    default:
                        // Any child element not listed above aborts reading of the style sheet.
                        throw new NotImplementedException(reader.LocalName);
                }
            }

            if (readNext)
                reader.Read();
        }

        // With no cellStyles section, a default style set is created from an empty record list.
        if (workbook.InnerStyles.Count == 0)
        {
            List<StyleRecord2> styleRecords = new List<StyleRecord2>();
            workbook.CreateStyles(false, styleRecords, null);
        }

        if (!workbook.InnerStyles.Contains("Normal"))
            workbook.InnerStyles.CreateBuiltInStyle("Normal");

        // The Normal style's format is copied and resolved through the extended format collection.
        // The resulting index becomes the workbook's default cell format.
        AddtionalFormatWrapper builtInStyle = (AddtionalFormatWrapper)workbook.InnerStyles["Normal"];
        CellFormat4 xf = builtInStyle.Wrapped.CopyFormat();
        xf = workbook.InnerExtFormats.GetStyles(xf);
        workbook.DefaultXFIndex = xf.GetExtendedFormatIndex();
        // Null when the style sheet had no cellXfs section.
        return colXfs;
    }

    private void ReadDefaultStyleNames(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != "tableStyles")
            throw new XmlException();

        // Both default style attributes are optional, and an absent one leaves the workbook value
        // unchanged.
        if (reader.MoveToAttribute("defaultTableStyle"))
            workbook.DefaultTableStyleName = reader.Value;

        if (reader.MoveToAttribute("defaultPivotStyle"))
            workbook.DefaultPivotStyleName = reader.Value;

        // Returns from the attribute to the element so that IsEmptyElement reports on the element
        // itself.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
            return;

        reader.Read();
        // The None check stops the loop at end of input instead of looping forever on a truncated
        // document.
        while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
        {
            if (reader.LocalName == "tableStyle")
                ReadTableStyle(reader);

            reader.Read();
        }
    }

    private void ReadTableStyle(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (!reader.MoveToAttribute("name"))
            throw new XmlException("name");

        // The style is registered under its name and then fetched back, so the later element
        // styles are attached to the stored instance.
        workbook.CustomTableStyles.Add(reader.Value, new CustomTableStyle(reader.Value));
        CustomTableStyle tableStyle = workbook.CustomTableStyles[reader.Value];
        reader.MoveToElement();

        if (reader.IsEmptyElement)
            return;

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
        {
            if (reader.LocalName == "tableStyleElement")
            {
                if (!reader.MoveToAttribute("type"))
                    throw new XmlException("type");

                // Parsing ignores case and throws when the type text is not a PivotTableElement
                // member.
                PivotTableElement element = (PivotTableElement)Enum.Parse(typeof(PivotTableElement), reader.Value, true);
                tableStyle.Styles.Add(element, new PivotStyle(workbook.AppImplementation, workbook, workbook.CreateFont()));

                if (reader.MoveToAttribute("dxfId"))
                {
                    int dxfId = int.Parse(reader.Value);
                    // dxfId indexes differentialFormats, which holds data only if a dxfs section
                    // was read earlier in the same style sheet.
                    ConditionalFormatGroup format = differentialFormats[dxfId];
                    PivotStyle style = tableStyle.Styles[element];
                    style.DxfId = dxfId;
                    style.Font = new ExcelFont(format.GetFont());
                    style.Fill = format.GetFill();
                    style.Borders = format.GetBorders();
                }
            }

            reader.Read();
        }
    }

    private void ReadDataHolder(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != "extLst")
            throw new XmlException();

        // The extension list is kept unparsed as a stream on the workbook's data holder.
        Stream stream = ShapeParser.ReadNodeAsStream(reader, true);
        workbook.DataHolder.SetExtLstStream(stream);
    }

    public Dictionary<int, int> ReadSharedStrings(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        // Skips leading non-element nodes such as the XML declaration.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.LocalName != "sst")
            throw new XmlException("sst");

        // An empty sst returns null rather than an empty map and leaves SSTStream unset.
        if (reader.IsEmptyElement)
            return null;

        // The whole sst element is buffered on the workbook and reread from the start with a
        // separate reader.
        workbook.SSTStream = ShapeParser.ReadNodeAsStream(reader);
        workbook.SSTStream.Position = 0;
        XmlReader sharedReader = UtilityMethods.CreateReader(workbook.SSTStream);
        sharedReader.Read();

        int rowCount = 0;
        Dictionary<int, int> deletedReferenceRecords = new Dictionary<int, int>();
        SSTDictionary sst = workbook.InnerSST;

        while (sharedReader.NodeType != XmlNodeType.EndElement && sharedReader.NodeType != XmlNodeType.None)
        {
            if (sharedReader.LocalName == "si")
            {
                // When a string's stored index differs from its position, the pair is recorded.
                // For example, if the third si (position 2) resolves to index 1, the map gets 2 →
                // 1.
                int uniqueCount = ReadStringIndex(sharedReader);
                if (rowCount != uniqueCount)
                    deletedReferenceRecords[rowCount] = uniqueCount;

                rowCount++;
            }

            // Skip moves past the whole current node, so each si is visited once, whatever
            // ReadStringIndex consumed.
            sharedReader.Skip();
        }

        // Reference counts are updated from the number of si elements read, and the position map
        // is stored on the table as well as returned.
        sst.UpdateRefCounts(rowCount);
        sst.IndexMap = deletedReferenceRecords;
        return deletedReferenceRecords;
    }
}
