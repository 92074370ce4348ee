/*
 * Reads spreadsheet XML parts with an XmlReader: shared-string entries into the workbook's shared
 * string table, VML shape parts, relationship lists, element attributes with their row children,
 * and worksheet contents. Each public method checks its arguments and moves the reader to the
 * expected element, throwing XmlException if the element's local name does not match. It then
 * loops over the child nodes, passes each recognised element to a helper reader, and skips the
 * others. The shared string methods add entries through the workbook field's InnerSST and return
 * the index of the entry. ReadShapes keeps a dictionary of shape types and a captured stream while
 * it reads, so the order of the child elements changes which helper runs.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Returns the shared string table index that the last recognised child produced, or -1 when no
    /// child matched.
    /// </summary>
    public int ReadSharedStringIndex(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 12) && reader.LocalName != RecordTableEnumerator.b("", 12))
        {
            throw new XmlException(RecordTableEnumerator.b("", 12));
        }

        // Records which of the accepted outer names was seen, and passes it on to
        // ReadSharedStringItem.
        bool flag = reader.LocalName == RecordTableEnumerator.b("", 12);
        int result = -1;
        // After the outer start tag is consumed, an empty child element is stored as an empty
        // string and its new index is returned, with Skip stepping past it.
        reader.Read();

        if (reader.IsEmptyElement)
        {
            result = workbook.InnerSST.AddIncrease(string.Empty, false);
            reader.Skip();
            return result;
        }

        // The loop ends only when a branch advances the reader, so each helper must consume the
        // element it is given; otherwise Skip moves on to the next sibling.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string localName = reader.LocalName;
            if (localName != null && localName == RecordTableEnumerator.b("", 12))
            {
                result = this.ReadSharedStringItem(reader, flag);
            }
            else if (localName != null && localName == RecordTableEnumerator.b("", 12))
            {
                result = ReadSharedStringIndex2(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        return result;
    }

    /// <summary>
    /// Works like ReadSharedStringIndex but also returns the item's text through the out parameter;
    /// text stays null on the empty-element path and when no item child is read.
    /// </summary>
    internal int ReadNamedSharedString(XmlReader reader, out string text)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 17) && reader.LocalName != RecordTableEnumerator.b("", 17))
        {
            throw new XmlException(RecordTableEnumerator.b("", 17));
        }

        bool flag = reader.LocalName == RecordTableEnumerator.b("", 17);
        int result = -1;
        reader.Read();
        text = null;

        if (reader.IsEmptyElement)
        {
            result = workbook.InnerSST.AddIncrease(string.Empty, false);
            reader.Skip();
            return result;
        }

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string localName = reader.LocalName;
            if (localName != null && localName == RecordTableEnumerator.b("", 17))
            {
                result = this.ReadNamedStringItem(reader, flag, out text);
            }
            else if (localName != null && localName == RecordTableEnumerator.b("", 17))
            {
                result = ReadSharedStringIndex2(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        return result;
    }

    /// <summary>
    /// Reads a VML drawing part into the shapes collection, resolving references through relations
    /// and parentPath.
    /// </summary>
    public void ReadShapes(XmlReader reader, ShapeCollectionBase shapes, RelationsCollection relations, string parentPath)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (shapes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }

        // Moves forward to the first element, stopping if input runs out (NodeType None), in which
        // case the name check below throws.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            if (reader.NodeType == XmlNodeType.None)
            {
                break;
            }
        }

        if (reader.LocalName != RecordTableEnumerator.b("", 9))
        {
            throw new XmlException(RecordTableEnumerator.b("", 9));
        }

        reader.Read();
        // Holds the shape types collected by ReadShapeTypes, keyed by string, for use by shapes
        // that come after them.
        Dictionary<string, XlsShape> dictionary = new Dictionary<string, XlsShape>();
        Stream stream = null;

        while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string localName = reader.LocalName;
            if (localName != null && localName == RecordTableEnumerator.b("", 9))
            {
                this.ReadShapeTypes(reader, shapes, dictionary, stream);
            }
            else if (localName != null && localName == RecordTableEnumerator.b("", 9))
            {
                // When shape types have already been read, shapes are resolved against them; when
                // none have been read, the layout variant gets the shapes collection and any
                // stream captured so far.
                if (dictionary.Count != 0)
                {
                    this.ReadVmlShape(reader, dictionary, relations, parentPath);
                }
                else
                {
                    this.ReadVmlShapeWithLayout(reader, dictionary, relations, parentPath, shapes, stream);
                }
            }
            else if (localName != null && localName == RecordTableEnumerator.b("", 9))
            {
                // The captured node becomes the stream handed to later shape reads, and it is
                // rewound so the reader starts at its beginning; shapes that appear before this
                // element get null.
                stream = ShapeParser.ReadNodeAsStream(reader);
                stream.Position = 0L;
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Returns null for an empty root element instead of an empty collection, and throws when a
    /// child element has an unexpected name.
    /// </summary>
    public RelationsCollection ReadRelations(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 7));
        }

        RelationsCollection relations = new RelationsCollection();

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != RecordTableEnumerator.b("", 7))
        {
            throw new XmlException(RecordTableEnumerator.b("", 7) + reader.Name);
        }
        if (reader.IsEmptyElement)
        {
            return null;
        }

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName != RecordTableEnumerator.b("", 7))
                {
                    throw new XmlException(RecordTableEnumerator.b("", 7) + reader.Value);
                }
                ReadRelation(reader, relations);
            }
            // Read runs after every node, including after ReadRelation, to move to the next
            // sibling or to the closing tag.
            reader.Read();
        }
        return relations;
    }

    /// <summary>
    /// Returns the current element's attributes keyed by local name, or null when it has none, and
    /// reads its row children into sheet.
    /// </summary>
    public Dictionary<string, string> ReadAttributes(XmlReader reader, IInternalWorksheet sheet, List<int> styleIndexes, string sheetPath)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 13))
        {
            throw new XmlException(RecordTableEnumerator.b("", 13));
        }

        reader.MoveToElement();
        Dictionary<string, string> dictionary = null;

        if (reader.MoveToFirstAttribute())
        {
            dictionary = new Dictionary<string, string>();
            // Dictionary.Add throws ArgumentException if two attributes share a local name, for
            // example the same name in different namespaces.
            dictionary.Add(reader.LocalName, reader.Value);
            while (reader.MoveToNextAttribute())
            {
                dictionary.Add(reader.LocalName, reader.Value);
            }
            // Returns from the attributes to the element node so that IsEmptyElement and Read
            // below act on the element itself.
            reader.MoveToElement();
        }

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            // Each row read gets the index that ReadRowElement returned for the previous row, plus
            // one; for example, a return of 5 gives the next row 6, and the first row gets 1.
            int rowIndex = 1;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 13))
                {
                    rowIndex = this.ReadRowElement(reader, sheet, styleIndexes, sheetPath, rowIndex);
                    rowIndex++;
                }
                // Skip runs after every child, matched or not, to reach the next sibling.
                reader.Skip();
            }
        }

        // Steps past the end tag, or past the element itself when it is empty, so the caller
        // continues after it.
        reader.Read();
        return dictionary;
    }

    /// <summary>
    /// Reads a worksheet document into sheet; unlike the other readers it throws on any
    /// unrecognised child element.
    /// </summary>
    public void ReadWorksheet(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }

        // The do-while always advances at least once, so the reader's starting node is never
        // itself examined as the root.
        do
        {
            reader.Read();
        }
        while (reader.NodeType != XmlNodeType.Element);

        if (reader.LocalName == RecordTableEnumerator.b("", 1))
        {
            reader.Read();
        }

        List<string> names = null;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;
            if (localName == null)
            {
                throw new XmlException(RecordTableEnumerator.b("", 1));
            }
            if (localName == RecordTableEnumerator.b("", 1))
            {
                // Names read here are passed to ReadWorksheetElements; if the elements come first,
                // it receives null.
                names = ReadStringList(reader);
            }
            else if (localName == RecordTableEnumerator.b("", 1))
            {
                this.ReadWorksheetElements(reader, names, sheet);
            }
            else
            {
                throw new XmlException(RecordTableEnumerator.b("", 1));
            }
        }
    }

    /// <summary>
    /// Reads a worksheet part, sending shape-related elements and the sheet body to their readers
    /// with the shared names list and properties dictionary.
    /// </summary>
    public void ReadWorksheetPart(XmlReader reader, XlsWorksheetBase sheet, string parentPath, List<string> names, Dictionary<string, object> properties)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        if (names == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != RecordTableEnumerator.b("", 9) && reader.LocalName != RecordTableEnumerator.b("", 9))
        {
            throw new XmlException(RecordTableEnumerator.b("", 9) + reader.LocalName);
        }

        reader.Read();
        // Returns without reading anything when the input ends right after the root element.
        if (reader.NodeType == XmlNodeType.None)
        {
            return;
        }

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string localName = reader.LocalName;
            // Elements without a local name are skipped instead of rejected.
            if (localName == null)
            {
                reader.Skip();
            }
            else if (localName == RecordTableEnumerator.b("", 9)
                || localName == RecordTableEnumerator.b("", 9)
                || localName == RecordTableEnumerator.b("", 9)
                || localName == RecordTableEnumerator.b("", 9))
            {
                // Any of the four shape-related names goes to the same ReadShapes overload, which
                // works on the sheet itself.
                this.ReadShapes(reader, sheet, parentPath, names, properties);
            }
            else if (localName == RecordTableEnumerator.b("", 9))
            {
                ReadSheetBody(reader, sheet, parentPath, names, properties);
            }
            else
            {
                reader.Skip();
            }
        }
    }
}
