/*
 * Parses worksheet-related XML fragments with a forward-only XmlReader. It handles shape
 * collections, relationship lists, attribute maps with their rows, sheet info and nested worksheet
 * elements. Most methods use the same pattern: check the arguments, step into the current element,
 * walk its children until the matching end element, and hand each recognised child to a dedicated
 * reader. Unrecognised children are skipped. Nested methods such as ReadRowAttributes and
 * ReadCellEntries end with a Read past their own end tag, so the calling loop resumes on the next
 * sibling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlParser
{
    public void ReadShapeCollection(XmlReader reader, ShapeCollectionBase shapes, RelationsCollection relations, string parentPath)
    {
        if (reader == null)
            throw new ArgumentNullException(FilePassRecord.b("", 9));
        if (shapes == null)
            throw new ArgumentNullException(FilePassRecord.b("", 9));

        // Advances past any prolog, whitespace or comments to the first element. It stops at
        // XmlNodeType.None so an empty input ends the search instead of looping forever.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            if (reader.NodeType == XmlNodeType.None)
                break;
        }

        if (reader.LocalName != FilePassRecord.b("", 9))
            throw new XmlException(FilePassRecord.b("", 9));

        // Steps into the root's children; the loop below then runs until the root's end element or
        // end of input.
        reader.Read();
        Dictionary<string, XlsShape> shapeTypes = new Dictionary<string, XlsShape>();
        // Stays null until a layout child is read, so shape entries that come before that child
        // receive a null stream.
        Stream layoutStream = null;

        while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string name = reader.LocalName;
            if (name == FilePassRecord.b("", 9))
            {
                ReadShapeType(reader, shapes, shapeTypes, layoutStream);
            }
            else if (name == FilePassRecord.b("", 9))
            {
                // Once any shape type has been collected, later shape elements go to ReadShape
                // with the collected types. Until then they go to ReadShapeEntry, which also gets
                // the target collection and the current layout stream.
                if (shapeTypes.Count != 0)
                    ReadShape(reader, shapeTypes, relations, parentPath);
                else
                    ReadShapeEntry(reader, shapeTypes, relations, parentPath, shapes, layoutStream);
            }
            else if (name == FilePassRecord.b("", 9))
            {
                layoutStream = ShapeParser.ReadNodeAsStream(reader);
                // Rewinds the captured stream so later consumers read the layout from its first
                // byte.
                layoutStream.Position = 0L;
            }
            else
            {
                reader.Skip();
            }
        }
    }

    public RelationsCollection ReadRelations(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(FilePassRecord.b("", 4));

        RelationsCollection relations = new RelationsCollection();

        // There is no end-of-input check here, so the reader must contain an element.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.LocalName != FilePassRecord.b("", 4))
            throw new XmlException(FilePassRecord.b("", 4) + reader.Name);

        // An empty root returns null, while a non-empty root with no relation children returns an
        // empty collection; callers must handle both.
        if (reader.IsEmptyElement)
            return null;

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                // Any child element other than a relation aborts parsing with an XmlException
                // instead of being skipped.
                if (reader.LocalName != FilePassRecord.b("", 4))
                    throw new XmlException(FilePassRecord.b("", 4) + reader.Value);
                ReadRelation(reader, relations);
            }
            // Runs after each node, including right after ReadRelation returns, so the next loop
            // check sees the following sibling.
            reader.Read();
        }

        return relations;
    }

    public Dictionary<string, string> ReadAttributeMap(XmlReader reader, IInternalWorksheet sheet, List<int> rowIndexes, string parentPath)
    {
        if (reader == null)
            throw new ArgumentNullException(FilePassRecord.b("", 9));
        if (sheet == null)
            throw new ArgumentNullException(FilePassRecord.b("", 9));
        // Checks the name before MoveToElement, so the reader must already be on the element
        // itself and not on one of its attributes.
        if (reader.LocalName != FilePassRecord.b("", 9))
            throw new XmlException(FilePassRecord.b("", 9));

        reader.MoveToElement();
        Dictionary<string, string> attributes = null;

        if (reader.MoveToFirstAttribute())
        {
            attributes = new Dictionary<string, string>();
            // Keys are local names, so two attributes that share a local name in different
            // namespaces make Dictionary.Add throw ArgumentException.
            attributes.Add(reader.LocalName, reader.Value);
            while (reader.MoveToNextAttribute())
                attributes.Add(reader.LocalName, reader.Value);
            // Returns to the element so the IsEmptyElement check and the Read below work from the
            // element node.
            reader.MoveToElement();
        }

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            // Row numbering starts at 1. Each ReadRow call receives the running index and the
            // value it returns, plus one, becomes the next row's default. For example, a return of
            // 5 makes the next row start at 6.
            int rowIndex = 1;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == FilePassRecord.b("", 9))
                {
                    rowIndex = ReadRow(reader, sheet, rowIndexes, parentPath, rowIndex);
                    rowIndex++;
                }
                reader.Skip();
            }
        }

        // Moves past the closing tag, or past the element itself when it is empty. The result is
        // null when the element has no attributes.
        reader.Read();
        return attributes;
    }

    public void ReadSheetInfo(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException(FilePassRecord.b("", 13));
        if (sheet == null)
            throw new ArgumentNullException(FilePassRecord.b("", 13));

        // The do-while always reads at least once, so the reader moves forward even when it
        // already sits on an element.
        do
        {
            reader.Read();
        }
        while (reader.NodeType != XmlNodeType.Element);

        if (reader.LocalName == FilePassRecord.b("", 13))
            reader.Read();

        // Filled only when the string-list child is met. A names child that comes first is given
        // null.
        List<string> names = null;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            if (name == FilePassRecord.b("", 13))
                names = ReadStringList2(reader);
            else if (name == FilePassRecord.b("", 13))
                ReadWorksheetNames(reader, names, sheet);
            else
                throw new XmlException(FilePassRecord.b("", 13));
        }
    }

    public void ReadWorksheetElement(XmlReader reader, XlsWorksheetBase sheet, string parentPath, List<string> items, Dictionary<string, object> properties)
    {
        if (reader == null)
            throw new ArgumentNullException(FilePassRecord.b("", 6));
        if (sheet == null)
            throw new ArgumentNullException(FilePassRecord.b("", 6));
        if (items == null)
            throw new ArgumentNullException(FilePassRecord.b("", 6));

        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.LocalName != FilePassRecord.b("", 6) && reader.LocalName != FilePassRecord.b("", 6))
            throw new XmlException(FilePassRecord.b("", 6) + reader.LocalName);

        reader.Read();
        // Stops quietly if the input ends immediately after the opening tag.
        if (reader.NodeType == XmlNodeType.None)
            return;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            if (name == FilePassRecord.b("", 6) || name == FilePassRecord.b("", 6) || name == FilePassRecord.b("", 6))
                ReadShape2(reader, sheet, parentPath, items, properties);
            else if (name == FilePassRecord.b("", 6))
                ReadRowAttributes(reader, sheet, parentPath, items, properties);
            else
                reader.Skip();
        }
    }

    private void ReadRowAttributes(XmlReader reader, XlsWorksheetBase sheet, string parentPath, List<string> items, Dictionary<string, object> properties)
    {
        if (reader == null)
            throw new ArgumentNullException(FilePassRecord.b("", 16));
        if (sheet == null)
            throw new ArgumentNullException(FilePassRecord.b("", 16));
        if (items == null)
            throw new ArgumentNullException(FilePassRecord.b("", 16));

        reader.Read();
        // Sets the adup field before any cell entries are read.
        adup = true;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == FilePassRecord.b("", 16))
                ReadCellEntries(reader, sheet, parentPath, items, properties);
            else
                reader.Skip();
        }

        // Consumes this element's end tag so the caller's loop continues with the next sibling.
        reader.Read();
    }

    private void ReadPageSetup(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException(FilePassRecord.b("", 19));
        if (sheet == null)
            throw new ArgumentNullException(FilePassRecord.b("", 19));

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            if (reader.LocalName == FilePassRecord.b("", 19))
                ReadWorksheetElement(reader, sheet);
            else
                reader.Skip();
        }

        // Consumes the end tag so the caller's loop sees the next sibling.
        reader.Read();
    }

    private void ReadCellEntries(XmlReader reader, XlsWorksheetBase sheet, string parentPath, List<string> items, Dictionary<string, object> properties)
    {
        if (reader == null)
            throw new ArgumentNullException(FilePassRecord.b("", 14));
        if (sheet == null)
            throw new ArgumentNullException(FilePassRecord.b("", 14));
        if (items == null)
            throw new ArgumentNullException(FilePassRecord.b("", 14));

        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            string name = reader.LocalName;
            if (name == FilePassRecord.b("", 14) || name == FilePassRecord.b("", 14) || name == FilePassRecord.b("", 14))
                ReadShape2(reader, sheet, parentPath, items, properties);
            else
                reader.Skip();
        }

        // Consumes the end tag so ReadRowAttributes can continue with the following child.
        reader.Read();
    }
}
