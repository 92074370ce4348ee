/*
 * Reads parts of a spreadsheet package from an XmlReader and turns them into workbook objects:
 * shared-string indexes for cell text, drawing shapes, relationship lists, rows along with their
 * container's attributes, comments with their author list, and sheet content with its shapes. Each
 * method first checks its arguments and the current element name, then steps through the child
 * elements. It sends each child to a helper reader by local name and skips or rejects the rest.
 * The loops stop only at an end element, so each helper must move the reader forward past what it
 * reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Returns the workbook shared string table index for the current element's text, or -1 if no
    /// recognised child element is found. The reader must be on one of the two accepted element
    /// names.
    /// </summary>
    public int ReadStringIndex(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 14) && reader.LocalName != RecordTableEnumerator.b("", 14))
        {
            throw new XmlException(RecordTableEnumerator.b("", 14));
        }
        // Records which of the two accepted names opened the call; the plain-text reader receives
        // it.
        bool isTextElement = reader.LocalName == RecordTableEnumerator.b("", 14);
        int index = -1;
        // Moves from the opening element to its first child.
        reader.Read();
        // An empty child means the text is empty: an empty string goes through AddIncrease and
        // that index is returned without entering the loop.
        if (reader.IsEmptyElement)
        {
            index = workbook.InnerSST.AddIncrease((object)string.Empty, false);
            reader.Skip();
            return index;
        }
        // When several matching children appear, each one overwrites index, so the last one wins.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 14))
            {
                index = this.ReadPlainText(reader, isTextElement);
            }
            else if (name == RecordTableEnumerator.b("", 14))
            {
                index = ReadSharedStringIndex(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        return index;
    }

    /// <summary>
    /// Works like ReadStringIndex but also returns the text through value. The text is set only by
    /// the plain-text branch; the shared-string branch and the empty-child path leave value null.
    /// </summary>
    internal int ReadStringIndexAndValue(XmlReader reader, out string value)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 12) && reader.LocalName != RecordTableEnumerator.b("", 12))
        {
            throw new XmlException(RecordTableEnumerator.b("", 12));
        }
        bool isTextElement = reader.LocalName == RecordTableEnumerator.b("", 12);
        int index = -1;
        reader.Read();
        // Assigned before the early return so the out parameter is always set.
        value = null;
        if (reader.IsEmptyElement)
        {
            index = workbook.InnerSST.AddIncrease((object)string.Empty, false);
            reader.Skip();
            return index;
        }
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 12))
            {
                index = this.ReadStringValue(reader, isTextElement, out value);
            }
            else if (name == RecordTableEnumerator.b("", 12))
            {
                index = ReadSharedStringIndex(reader);
            }
            else
            {
                reader.Skip();
            }
        }
        return index;
    }

    /// <summary>
    /// Reads a drawing part into shapes, keeping a keyed table of shapes already parsed and an
    /// optional buffered node that later parsers receive.
    /// </summary>
    public void ReadDrawingShapes(XmlReader reader, ShapeCollectionBase shapes, RelationsCollection relations, string path)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        if (shapes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        }
        // Skips prolog nodes to reach the root. At end of input it stops, and the name check below
        // then throws.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            if (reader.NodeType == XmlNodeType.None)
            {
                break;
            }
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 1))
        {
            throw new XmlException(RecordTableEnumerator.b("", 1));
        }
        reader.Read();
        // Parsing depends on document order. ParseShapes and ReadVmlShapes get the buffered stream
        // only if its element came earlier; before that they receive null.
        Dictionary<string, XlsShape> shapeTable = new Dictionary<string, XlsShape>();
        Stream shapeStream = null;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Truncated input returns quietly instead of throwing.
            if (reader.EOF)
            {
                return;
            }
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 1))
            {
                this.ParseShapes(reader, shapes, shapeTable, shapeStream);
            }
            else if (name == RecordTableEnumerator.b("", 1))
            {
                // If shapes are already in shapeTable, the element is matched against that table.
                // Otherwise ReadVmlShapes also receives the shape collection and the stream.
                if (shapeTable.Count != 0)
                {
                    this.ReadVmlShape(reader, shapeTable, relations, path);
                }
                else
                {
                    this.ReadVmlShapes(reader, shapeTable, relations, path, shapes, shapeStream);
                }
            }
            else if (name == RecordTableEnumerator.b("", 1))
            {
                shapeStream = ShapeParser.ReadNodeAsStream(reader);
                // Rewinds the buffered copy so the next consumer reads it from the start.
                shapeStream.Position = 0L;
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Builds a relations collection from the root and its child elements. Text and other
    /// non-element nodes are passed over, and any child element with an unexpected name throws.
    /// </summary>
    public RelationsCollection ReadRelations(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        RelationsCollection relations = new RelationsCollection();
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 18))
        {
            throw new XmlException(RecordTableEnumerator.b("", 18) + reader.Name);
        }
        if (reader.IsEmptyElement)
        {
            // An empty root returns null, not an empty collection, so callers must handle null.
            return null;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (!(reader.LocalName == RecordTableEnumerator.b("", 18)))
                {
                    throw new XmlException(RecordTableEnumerator.b("", 18) + reader.Value);
                }
                ReadRelation(reader, relations);
            }
            reader.Read();
        }
        return relations;
    }

    /// <summary>
    /// Reads the current element's rows into sheet and returns its attributes keyed by local name,
    /// or null if it has none.
    /// </summary>
    public Dictionary<string, string> ReadAttributeMap(XmlReader reader, IInternalWorksheet sheet, List<int> rowIndexes, string path)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 11))
        {
            throw new XmlException(RecordTableEnumerator.b("", 11));
        }
        reader.MoveToElement();
        Dictionary<string, string> attributes = null;
        if (reader.MoveToFirstAttribute())
        {
            attributes = new Dictionary<string, string>();
            // Dictionary.Add throws ArgumentException if two attributes share a local name, for
            // example in different namespaces.
            attributes.Add(reader.LocalName, reader.Value);
            while (reader.MoveToNextAttribute())
            {
                attributes.Add(reader.LocalName, reader.Value);
            }
            reader.MoveToElement();
        }
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            // ReadRow receives the running row number and returns one, and the next row gets that
            // value plus one. If ReadRow returns 5, the following row starts from 6.
            int rowIndex = 1;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 11))
                {
                    rowIndex = this.ReadRow(reader, sheet, rowIndexes, path, rowIndex);
                    rowIndex++;
                }
                // Skip moves past every child, matched or not, so the loop can reach the closing
                // tag.
                reader.Skip();
            }
        }
        // Moves past the end tag, or past the element itself if it was empty.
        reader.Read();
        return attributes;
    }

    /// <summary>
    /// Reads a comments part into sheet. Unlike the other readers, an unknown child element throws
    /// instead of being skipped.
    /// </summary>
    public void ReadWorksheetElements(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        // The do-while always reads at least once before looking for the first element.
        do
        {
            reader.Read();
        }
        while (reader.NodeType != XmlNodeType.Element);
        // Steps inside the root only when it matches. Otherwise the current element is handled by
        // the loop.
        if (reader.LocalName == RecordTableEnumerator.b("", 3))
        {
            reader.Read();
        }
        List<string> authors = null;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                throw new XmlException(RecordTableEnumerator.b("", 3));
            }
            if (name == RecordTableEnumerator.b("", 3))
            {
                // The author list must come before the comments; if the comments come first,
                // ReadComments receives null.
                authors = ReadStringList(reader);
            }
            else if (name == RecordTableEnumerator.b("", 3))
            {
                this.ReadComments(reader, authors, sheet);
            }
            else
            {
                throw new XmlException(RecordTableEnumerator.b("", 3));
            }
        }
    }

    /// <summary>
    /// Reads a sheet part's content. Shape-related elements go to ReadShapes and the worksheet body
    /// goes to ReadWorksheetBase, with names and items passed through to both.
    /// </summary>
    public void ReadSheetContent(XmlReader reader, XlsWorksheetBase sheet, string path, List<string> names, Dictionary<string, object> items)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        if (names == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 18));
        }
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 18) && reader.LocalName != RecordTableEnumerator.b("", 18))
        {
            throw new XmlException(RecordTableEnumerator.b("", 18) + reader.LocalName);
        }
        reader.Read();
        // Input that ends right after the root leaves nothing to read.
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
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 18)
                || name == RecordTableEnumerator.b("", 18)
                || name == RecordTableEnumerator.b("", 18)
                || name == RecordTableEnumerator.b("", 18))
            {
                this.ReadShapes(reader, sheet, path, names, items);
            }
            else if (name == RecordTableEnumerator.b("", 18))
            {
                ReadWorksheetBase(reader, sheet, path, names, items);
            }
            else
            {
                // Unrecognised elements are skipped whole, including their subtrees.
                reader.Skip();
            }
        }
    }
}
