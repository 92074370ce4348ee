/*
 * Reads sections of a workbook's XML into the shared workbook object: defined names, a styles
 * section and the shared string table. Each public reader takes an XmlReader at or before a
 * section's start element, consumes that section, and stores its results on the workbook. The
 * differential-format records found in the styles section are kept in arfl. ReadPivotTableStyles
 * looks up entries in arfl by index, so those records must already be read when it runs.
 * ReadSharedStringIndexes keeps the raw string-table XML as a stream on the workbook and records
 * only the items whose index differs from their position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Collects a name, value and scope from each child element through argb, using positions 0, 1
    /// and 2 of its result. It then updates the workbook's non-local names that appear in the XML.
    /// </summary>
    public void ReadDefinedNames(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        // Returns without reading anything when the reader is not on the expected element, so the
        // caller keeps its position.
        if (reader.NodeType != XmlNodeType.Element)
            return;
        if (reader.LocalName != RecordTableEnumerator.b("", 18))
            return;

        // An empty element has no children, so one Read moves past it.
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }

        reader.Read();
        List<string> names = new List<string>();
        List<string> vals = new List<string>();
        List<string> scopes = new List<string>();

        // Stops at the section's end element; whitespace and other non-element nodes are stepped
        // over.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                string[] id = argb(reader);
                names.Add(id[0]);
                vals.Add(id[1]);
                scopes.Add(id[2]);
            }

            reader.Read();
        }

        foreach (XlsName name in workbook.Names)
        {
            // IndexOf returns the first match, so when a name is repeated only its first triple is
            // used.
            int i = names.IndexOf(name.Name);
            if (name.IsLocal)
                continue;
            if (i < 0)
                continue;
            // A name is rewritten only when its scope matches and its value differs; the new value
            // is parsed through formulaUtil.cnc.
            if (name.Value != vals[i] && name.Scope == scopes[i])
                name.cje(formulaUtil.cnc(vals[i]));
        }

        // Moves past the section's end element.
        reader.Read();
    }

    /// <summary>
    /// Hands each child of the styles section to a sub-reader. Font, fill and border indexes read
    /// earlier are passed to the later format readers. Returns the list from
    /// ReadNestedFormatIndexes, or null if that child never appears; the dxf XML is handed back
    /// through stream.
    /// </summary>
    public List<int> ReadDxfs(XmlReader reader, ref Stream stream)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));

        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.LocalName != RecordTableEnumerator.b("", 13))
            throw new XmlException(RecordTableEnumerator.b("", 13) + reader.Name);

        workbook.InnerFormats.auka(86);
        List<int> fontsIndexes = null;
        List<XlsBordersCollection> borderIndexes = null;
        List<XlsFill> fillIndexes = null;
        List<int> styleIndexes = null;
        List<int> result = null;
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Set to false for branches that already leave the reader past their element.
            bool readNext = true;

            if (reader.NodeType == XmlNodeType.Element)
            {
                string name = reader.LocalName;

                if (name == RecordTableEnumerator.b("", 13))
                    ReadNumberFormats(reader);
                else if (name == RecordTableEnumerator.b("", 13))
                    fontsIndexes = ReadIndexList(reader);
                else if (name == RecordTableEnumerator.b("", 13))
                    fillIndexes = ReadFills(reader);
                else if (name == RecordTableEnumerator.b("", 13))
                    borderIndexes = ReadBorders(reader);
                else if (name == RecordTableEnumerator.b("", 13))
                    styleIndexes = ReadFormatIndexes(reader, fontsIndexes, fillIndexes, borderIndexes, RecordTableEnumerator.b("", 13));
                else if (name == RecordTableEnumerator.b("", 13))
                    result = ReadNestedFormatIndexes(reader, fontsIndexes, fillIndexes, borderIndexes, styleIndexes, RecordTableEnumerator.b("", 13));
                else if (name == RecordTableEnumerator.b("", 13))
                    ReadStyleSheet(reader, styleIndexes);
                else if (name == "dxf")
                {
                    // Copies the dxf element into a MemoryStream and reads it back with a new
                    // reader, so ReadRecords sees it on its own. WriteNode also moves the outer
                    // reader past the element.
                    stream = new MemoryStream();
                    StreamWriter sw = new StreamWriter(stream);

                    XmlWriter writer = UtilityMethods.bva(sw);
                    writer.WriteNode(reader, false);
                    writer.Flush();

                    // Rewinds the buffer so the new reader starts at its first byte.
                    stream.Position = 0L;
                    XmlReader xr = UtilityMethods.bva(stream);
                    if (xr.LocalName != RecordTableEnumerator.b("", 13))
                        xr.Read();

                    XlsWorkbook book = workbook;
                    List<CellStyle4> dxfs = ReadRecords(xr);
                    // Keeps the records so that dxf indexes in table styles can be resolved later.
                    arfl = dxfs;
                    book.DxfCollection = dxfs;
                    // The stream stays open and positioned where reading ended; the caller
                    // receives it through the ref parameter.
                    stream.Flush();
                    readNext = false;
                }
                else if (name == RecordTableEnumerator.b("", 13))
                    ReadDefaultStyles(reader);
                else if (name == RecordTableEnumerator.b("", 13))
                    ReadPaletteSection(reader);
                else if (name == RecordTableEnumerator.b("", 13))
                {
                    ReadExtensionStream(reader);
                    readNext = false;
                }
                else
                    throw new NotImplementedException(reader.LocalName);
            }

            if (readNext)
                reader.Read();
        }

        // When no styles were read, cdl is called with an empty entry list.
        if (workbook.InnerStyles.Count == 0)
        {
            List<FormatStyleEntry> entries = new List<FormatStyleEntry>();
            workbook.cdl(false, entries, null);
        }

        // If the lookup fails, a built-in Normal style is created before the cast below.
        if (!workbook.InnerStyles.mi(RecordTableEnumerator.b("", 13)))
            workbook.InnerStyles.CreateBuiltInStyle("Normal");

        // The cast throws if the stored style is of another type. The style's format goes through
        // InnerExtFormats.kxj, and kqy on the result becomes DefaultXFIndex.
        AddtionalFormatWrapper normalStyle = (AddtionalFormatWrapper)workbook.InnerStyles[RecordTableEnumerator.b("", 13)];
        BorderWriter format = normalStyle.Wrapped.kro();
        format = workbook.InnerExtFormats.kxj(format);
        workbook.DefaultXFIndex = format.kqy();
        return result;
    }

    /// <summary>
    /// Stores two optional attributes as the default table and pivot style names, then passes each
    /// tableStyle child to ReadPivotTableStyles.
    /// </summary>
    private void ReadDefaultStyles(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

        if (reader.LocalName != "tableStyles")
            throw new XmlException();

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
            workbook.DefaultTableStyleName = reader.Value;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 5)))
            workbook.DefaultPivotStyleName = reader.Value;
        // Returns to the element so IsEmptyElement refers to it and not to the last attribute.
        reader.MoveToElement();

        if (reader.IsEmptyElement)
            return;

        reader.Read();
        // Also stops at None, so input that ends early does not cause an endless loop.
        while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
        {
            if (reader.LocalName == "tableStyle")
                ReadPivotTableStyles(reader);

            reader.Read();
        }
    }

    /// <summary>
    /// Registers a CustomTableStyle under the required name attribute. For each matching child it
    /// adds a PivotStyle keyed by element type and, when an index attribute is present, fills it
    /// from the dxf record at that index.
    /// </summary>
    private void ReadPivotTableStyles(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));

        if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
            throw new XmlException(RecordTableEnumerator.b("", 10));
        workbook.CustomTableStyles.Add(reader.Value, new CustomTableStyle(reader.Value));
        CustomTableStyle styles = workbook.CustomTableStyles[reader.Value];
        reader.MoveToElement();

        if (reader.IsEmptyElement)
            return;

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 10))
            {
                if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
                    throw new XmlException(RecordTableEnumerator.b("", 10));
                // The parse ignores case and throws ArgumentException for a value that is not a
                // PivotTableElement member.
                PivotTableElement element = (PivotTableElement)Enum.Parse(typeof(PivotTableElement), reader.Value, true);
                styles.Styles.Add(element, new PivotStyle(workbook.AppImplementation, workbook, workbook.CreateFont()));

                if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
                {
                    // int.Parse throws on text that is not a number, and arfl[index] throws when
                    // the index is outside the records read so far.
                    int index = int.Parse(reader.Value);
                    CellStyle4 record = arfl[index];
                    PivotStyle pivotStyle = styles.Styles[element];
                    pivotStyle.DxfId = index;
                    // The font is wrapped in a new ExcelFont; fill and borders are assigned as
                    // they are.
                    pivotStyle.Font = new ExcelFont(record.Font);
                    pivotStyle.Fill = record.Fill;
                    pivotStyle.Borders = record.Borders;
                }
            }

            reader.Read();
        }
    }

    private void ReadExtensionStream(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));

        if (reader.LocalName != RecordTableEnumerator.b("", 11))
            throw new XmlException();

        // ReadDxfs does not advance the reader after this call, so the position left by
        // ReadNodeAsStream is where its loop continues.
        Stream extension = ShapeParser.ReadNodeAsStream(reader, true);
        workbook.DataHolder.akja(extension);
    }

    /// <summary>
    /// Returns null for an empty element. Otherwise it saves the element as SSTStream, parses it
    /// again and maps positions to string indexes. For example, items with indexes 0, 1 and 5 give
    /// count 3 and the map {2: 5}.
    /// </summary>
    public Dictionary<int, int> ReadSharedStringIndexes(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 5));

        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.LocalName != RecordTableEnumerator.b("", 5))
            throw new XmlException(RecordTableEnumerator.b("", 5));

        if (reader.IsEmptyElement)
            return null;

        workbook.SSTStream = ShapeParser.ReadNodeAsStream(reader);
        workbook.SSTStream.Position = 0L;
        XmlReader xr = UtilityMethods.bva(workbook.SSTStream);
        xr.Read();

        int count = 0;
        Dictionary<int, int> indexes = new Dictionary<int, int>();
        SSTDictionary sst = workbook.InnerSST;

        while (xr.NodeType != XmlNodeType.EndElement && xr.NodeType != XmlNodeType.None)
        {
            if (xr.LocalName == RecordTableEnumerator.b("", 5))
            {
                int index = ReadStringIndex(xr);
                // Items whose index equals their position are left out, so the map holds only
                // mismatches.
                if (count != index)
                    indexes[count] = index;
                count++;
            }

            // Skip moves past each child along with its subtree, so nested elements are never
            // visited.
            xr.Skip();
        }

        // The item count goes to UpdateRefCounts, and the same map is stored on the SST and
        // returned.
        sst.UpdateRefCounts(count);
        sst.crq = indexes;
        return indexes;
    }
}
