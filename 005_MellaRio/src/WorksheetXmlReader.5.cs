/*
 * Reads parts of a spreadsheet package from XML readers: the shared string table, shape items,
 * relationships, pageSetup attributes with their rows, and worksheet drawing entries. Most methods
 * move to the first element, check its local name and throw XmlException if it is wrong. They then
 * walk the child elements, hand each one to a helper chosen by its local name, and stop at the
 * parent's end tag. The shared string methods all add into asmd.InnerSST. ReadSstIndexMap also
 * stores its result in asmd.SSTStream and on the InnerSST dictionary.
 */
using System;
using System.Collections.Generic;

internal partial class WorksheetXmlReader
{
/// <summary>
/// Returns a map from an item's position to the index the dictionary gave it, but only for items
/// where the two differ. For example, if the third item (position 2) comes back as index 0, the map
/// holds 2→0, and positions that match their index are absent. An empty sst element returns null.
/// </summary>
public System.Collections.Generic.Dictionary<int, int> ReadSstIndexMap(System.Xml.XmlReader reader)
{
    if (reader == null) throw new System.ArgumentNullException("reader");

    // Steps past the declaration and other non-element nodes to reach the root element.
    while (reader.NodeType != System.Xml.XmlNodeType.Element)
    {
            reader.Read();
            }
    if (reader.LocalName != "sst") throw new System.Xml.XmlException("sst");
    if (reader.IsEmptyElement) return null;

    // Copies the whole sst node into asmd.SSTStream and rewinds it, so the copy stays available.
    // The item walk below runs on a second reader over that copy.
    asmd.SSTStream = MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.ReadNodeAsStream(reader);
    asmd.SSTStream.Position = 0;
    System.Xml.XmlReader sstReader = MellaRio.Core.Spreadsheet.UtilityMethods.buc(asmd.SSTStream);
    // This first Read places sstReader on a node before the loop checks its type and name.
    sstReader.Read();
    int brasatec = 0;
    System.Collections.Generic.Dictionary<int, int> mapping = new Dictionary<int, int>();
    MellaRio.Core.Spreadsheet.SSTDictionary dic = asmd.InnerSST;

    // The loop ends at the first end tag or when sstReader runs out of nodes (None). Skip moves to
    // the next sibling after every node, including matched items.
    while (sstReader.NodeType != System.Xml.XmlNodeType.EndElement && sstReader.NodeType != System.Xml.XmlNodeType.None)
    {
        if (sstReader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
        {
            int si = ReadSstItemIndex(sstReader);
            // brasatec counts the items read so far, so it equals the current item's position.
            if (brasatec != si)
                mapping[brasatec] = si;
            brasatec++;
        }
        sstReader.Skip();
    }

    // UpdateRefCounts receives the total item count. The map is also kept on dic.cqo, so other
    // code reading the dictionary sees it.
    dic.UpdateRefCounts(brasatec);
    dic.cqo = mapping;
    return mapping;
}
/// <summary>
/// Adds one si item to asmd.InnerSST and returns the index of its string, or -1 if no t or r child
/// is found.
/// </summary>
public int ReadSstItemIndex(System.Xml.XmlReader reader)
{
        bool hasXmlns = false;
        int resIndex = -1;
        String localname;

        if (reader == null) throw new System.ArgumentNullException("reader");
        if (reader.LocalName != "si" && reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15))
            throw new System.Xml.XmlException("si");
        // hasXmlns is true only when the element matched the second accepted name. It is passed on
        // to ReadStringEntry.
        hasXmlns = reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
        resIndex = -1;
        // Read moves onto the first child. If that child is an empty element, an empty string is
        // added through AddIncrease, the child is skipped and its index is returned.
        reader.Read();
        if (reader.IsEmptyElement) { resIndex = asmd.InnerSST.AddIncrease(string.Empty, false); reader.Skip(); return resIndex; }

            // A t child gets its index from ReadStringIndex and an r child from ReadStringEntry.
            // Later children overwrite resIndex, so the last t or r child decides the result.
            // Other children are skipped.
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                localname = reader.LocalName;
                if (localname == "t")
                {
                    resIndex = ReadStringIndex(reader);
                }
                else if (localname == "r")
                {
                    resIndex = this.ReadStringEntry(reader, hasXmlns);
                }
                else
                {
                    reader.Skip();
                }
            }

        return resIndex;
}
/// <summary>
/// Follows the same walk as ReadSstItemIndex, but r children go through ReadSharedString, which
/// also sets text. text stays null when only t children occur or the first child is empty.
/// </summary>
internal int ReadIndexedSstItem(System.Xml.XmlReader reader, out string text)
{
        bool hasXmlns = false;
        int resIndex = -1;
        string localname;

        if (reader == null) throw new System.ArgumentNullException("reader");
        if (reader.LocalName != "si" && reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
            throw new System.Xml.XmlException("si");
        hasXmlns = reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
        resIndex = -1;
        reader.Read();
        text = null;
        if (reader.IsEmptyElement) { resIndex = asmd.InnerSST.AddIncrease(string.Empty, false); reader.Skip(); return resIndex; }

            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                localname = reader.LocalName;
                if (localname == "t")
                {
                    resIndex = ReadStringIndex(reader);
                }
                else if (localname == "r")
                {
                    resIndex = this.ReadSharedString(reader, hasXmlns, out text);
                }
                else
                {
                    reader.Skip();
                }
            }

        return resIndex;
}

/// <summary>
/// sstTxBody children go to ReadShapeCollection with shapes and the dictionary. sstItem children
/// use ReadShape once the dictionary has entries, and ReadShapeWithLayout otherwise. vm is null
/// until its element has been read, so calls before that element receive null.
/// </summary>
public void ReadShapesInto(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Collections.ShapeCollectionBase shapes, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, string path)
{
    if (reader == null) throw new System.ArgumentNullException("reader");
    if (shapes == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
    System.Collections.Generic.Dictionary<string, MellaRio.Core.Spreadsheet.Shapes.XlsShape> dictionary;
    System.IO.Stream vm;

    // This loop, unlike the others, stops when the reader has no more nodes (None).
    while (reader.NodeType != System.Xml.XmlNodeType.Element)
    {
            reader.Read();
            if (reader.NodeType == System.Xml.XmlNodeType.None) break;
            }
    if (reader.LocalName != "sst") throw new System.Xml.XmlException("sst");
    reader.Read();
    dictionary = new Dictionary<string, MellaRio.Core.Spreadsheet.Shapes.XlsShape>();
    vm = null;

    while (reader.NodeType != System.Xml.XmlNodeType.EndElement && !reader.EOF)
    {
        // Whitespace and other non-element nodes are read past one at a time.
        if (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
            continue;
        }
        if (reader.LocalName == "sstTxBody")
        {
            this.ReadShapeCollection(reader, shapes, dictionary, vm);
        }
        else if (reader.LocalName == "sstItem")
        {
            if (dictionary.Count > 0)
                this.ReadShape(reader, dictionary, relations, path);
            else
                this.ReadShapeWithLayout(reader, dictionary, relations, path, shapes, vm);
        }
        else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
        {
            vm = MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser.ReadNodeAsStream(reader);
            vm.Position = 0;
        }
        else
            reader.Skip();
    }
}
/// <summary>
/// Returns null for an empty root element, otherwise a new collection. Child elements named
/// Relationships go to ReadRelation; any other child element name throws.
/// </summary>
public MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection ReadRelations(System.Xml.XmlReader reader)
{
    if (reader == null)
        throw new System.ArgumentNullException("reader");
    MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection ret = new MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection();

    while (reader.NodeType != System.Xml.XmlNodeType.Element) { reader.Read(); }
    if (reader.LocalName != "Relationships")
        throw new System.Xml.XmlException("Relationships" + reader.Name);
    if (reader.IsEmptyElement)
        return null;
    reader.Read();
    while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
    {
        if (reader.NodeType == System.Xml.XmlNodeType.Element)
        {
            if (reader.LocalName == "Relationships")
            {
                ReadRelation(reader, ret);
            }
            else
                throw new System.Xml.XmlException("Relationships" + reader.Value);
        }
        // A Read follows every node, so text and whitespace between children are passed over.
        reader.Read();
    }
    return ret;
}

/// <summary>
/// Gathers pageSetup attributes by local name into a dictionary, which is null when there are none.
/// Add throws if two attributes share a local name. Matching children then go to ReadRow with a
/// running number that starts at 1.
/// </summary>
public System.Collections.Generic.Dictionary<string, string> ReadAttributeMap(System.Xml.XmlReader reader, MellaRio.Core.IInternalWorksheet sheet, System.Collections.Generic.List<int> indexes, string path)
{
    if (reader == null) throw new System.ArgumentNullException("reader");
    if (sheet == null) throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
    System.Collections.Generic.Dictionary<string, string> attributesDict = null;

    if (reader.LocalName != "pageSetup")
        throw new System.Xml.XmlException("pagesetup");
    reader.MoveToElement();
    if (reader.MoveToFirstAttribute())
    {
        attributesDict = new Dictionary<string, string>();
        attributesDict.Add(reader.LocalName, reader.Value);
        while (reader.MoveToNextAttribute())
        {
            attributesDict.Add(reader.LocalName, reader.Value);
        }
        // MoveToElement leaves the attributes so that IsEmptyElement and Read apply to the element
        // itself.
        reader.MoveToElement();
    }
    if (!reader.IsEmptyElement)
    {
        reader.Read();
        int num = 1;
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
            {
                // ReadRow returns a number and the next row gets that number plus one. For
                // example, a return of 5 makes the next call receive 6.
                num = ReadRow(reader, sheet, indexes, path, num);
                num++;
            }
            reader.Skip();
        }
    }
    // This final Read moves past the end tag or empty element, so the caller resumes after
    // pageSetup.
    reader.Read();
    return attributesDict;
}

/// <summary>
/// Child elements of the first kind replace list through ReadStringList. drawing children go to
/// ReadComments with the latest list, which is null if none was read before them. Any other element
/// name throws.
/// </summary>
public void ReadWorksheetElements(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
{
        if (reader == null) throw new System.ArgumentNullException("reader");
        if (sheet == null) throw new System.ArgumentNullException("workbook");

        System.Collections.Generic.List<string> list = null;

        // The do-while reads at least once, so the node the reader starts on is never checked.
        do { reader.Read(); } while (reader.NodeType != System.Xml.XmlNodeType.Element);
        if (reader.LocalName == "drawing")
            reader.Read();
        list = null;

        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16))
            {
                list = ReadStringList(reader);
            }
            else if (reader.LocalName == "drawing")
            {
                this.ReadComments(reader, list, sheet);
            }
            else
                throw new System.Xml.XmlException("legacyDrawing");
        }
}
}
