/*
 * Reads parts of a spreadsheet package from a forward-only XmlReader: shared-string entries,
 * drawing shape trees, relationship lists, attribute maps with row children, worksheet element
 * lists and sheet content. Each method checks its arguments and confirms the reader sits on an
 * expected element, whose names come from RecordTableEnumerator.b with a per-method key. It then
 * steps inside and hands each child element, by local name, to helpers of this partial class,
 * skipping names it does not handle. Text ends up in asmy.InnerSST, and callers get back its
 * index.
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

internal partial class WorksheetReader2
{
    /// <summary>
    /// Returns a shared-string index for the current element, or -1 when no recognised child sets
    /// one. Most loops here stop on the closing tag without consuming it, so the caller must step
    /// past it.
    /// </summary>
    public int ReadStringIndex(XmlReader reader)
    {
        int stringKey = 2;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (reader.LocalName != RecordTableEnumerator.b("", stringKey) && reader.LocalName != RecordTableEnumerator.b("", stringKey))
            throw new XmlException(RecordTableEnumerator.b("", stringKey));
        // Records which of the two accepted element names the reader started on, so ReadStringItem
        // can read the item form differently.
        bool isItem = reader.LocalName == RecordTableEnumerator.b("", stringKey);
        int index = -1;
        reader.Read();
        // Read has already moved to the first child, so this tests whether that child is
        // self-closing. Empty content still adds an empty string to the table, so the caller gets
        // a valid index instead of -1.
        if (reader.IsEmptyElement)
        {
            index = asmy.InnerSST.AddIncrease((object)string.Empty, false);
            reader.Skip();
            return index;
        }
        // When several recognised children appear, each one overwrites index, so the last one read
        // decides the result.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string name = reader.LocalName;
            if (name == null)
                reader.Skip();
            else if (name == RecordTableEnumerator.b("", stringKey))
                index = this.ReadStringItem(reader, isItem);
            else if (name == RecordTableEnumerator.b("", stringKey))
                index = ReadSharedStringIndex(reader);
            else
                reader.Skip();
        }
        return index;
    }

    /// <summary>
    /// Works like ReadStringIndex but also passes back the text read by ReadNamedStringItem.
    /// </summary>
    internal int ReadIndexWithText(XmlReader reader, out string text)
    {
        int stringKey = 3;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (reader.LocalName != RecordTableEnumerator.b("", stringKey) && reader.LocalName != RecordTableEnumerator.b("", stringKey))
            throw new XmlException(RecordTableEnumerator.b("", stringKey));
        bool isItem = reader.LocalName == RecordTableEnumerator.b("", stringKey);
        int index = -1;
        reader.Read();
        // Text is set to null before any return path, so it stays null for empty content or when
        // only the shared-index child is present.
        text = null;
        if (reader.IsEmptyElement)
        {
            index = asmy.InnerSST.AddIncrease((object)string.Empty, false);
            reader.Skip();
            return index;
        }
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            string name = reader.LocalName;
            if (name == null)
                reader.Skip();
            else if (name == RecordTableEnumerator.b("", stringKey))
                index = this.ReadNamedStringItem(reader, isItem, out text);
            else if (name == RecordTableEnumerator.b("", stringKey))
                index = ReadSharedStringIndex(reader);
            else
                reader.Skip();
        }
        return index;
    }

    /// <summary>
    /// Reads a drawing part into shapes, while shapesById and shapeStream carry state between
    /// children. Which helper a child reaches, and what it receives, therefore depends on document
    /// order.
    /// </summary>
    public void ReadDrawingShapes(XmlReader reader, ShapeCollectionBase shapes, RelationsCollection relations, string parentPath)
    {
        int stringKey = 11;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (shapes == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        // Advances to the first element. Reaching node type None means the input ended, so the
        // loop stops and the root check below throws.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
            if (reader.NodeType == XmlNodeType.None)
                break;
        }
        if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
            throw new XmlException(RecordTableEnumerator.b("", stringKey));
        reader.Read();
        Dictionary<string, XlsShape> shapesById = new Dictionary<string, XlsShape>();
        // Stays null until the stream child has been read. Children placed before it are handed a
        // null stream.
        Stream shapeStream = null;
        // The EOF test stops the loop on truncated input, which would otherwise never present an
        // end element.
        while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
        {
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
            else if (name == RecordTableEnumerator.b("", stringKey))
            {
                this.ReadShapes(reader, shapes, shapesById, shapeStream);
            }
            else if (name == RecordTableEnumerator.b("", stringKey))
            {
                // Once shapesById holds entries, this child is matched against them by id. With
                // none yet, ReadShapeEntries reads it together with the shape collection and
                // stream.
                if (shapesById.Count != 0)
                    this.ReadShapeById(reader, shapesById, relations, parentPath);
                else
                    this.ReadShapeEntries(reader, shapesById, relations, parentPath, shapes, shapeStream);
            }
            else if (name == RecordTableEnumerator.b("", stringKey))
            {
                shapeStream = ShapeParser.ReadNodeAsStream(reader);
                // Rewinds the captured stream so later shape readers start at its first byte.
                shapeStream.Position = 0L;
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Builds a RelationsCollection from a relationships root, filling it through the two-argument
    /// overload for each child element.
    /// </summary>
    public RelationsCollection ReadRelations(XmlReader reader)
    {
        int stringKey = 17;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        RelationsCollection relations = new RelationsCollection();
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
            throw new XmlException(RecordTableEnumerator.b("", stringKey) + reader.Name);
        // A self-closing root returns null, not an empty collection, so callers must handle null.
        if (reader.IsEmptyElement)
            return null;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                // Any child element with an unexpected name aborts the read, with the reader's
                // value appended to the message.
                if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
                    throw new XmlException(RecordTableEnumerator.b("", stringKey) + reader.Value);
                ReadRelations(reader, relations);
            }
            // Moves on after every node, whether it was text, whitespace or an element just
            // handled.
            reader.Read();
        }
        return relations;
    }

    /// <summary>
    /// Returns the element's attributes keyed by local name, or null when it has none, and passes
    /// matching children to ReadRowInfo. Dictionary.Add throws ArgumentException if two attributes
    /// share a local name, for example under different prefixes.
    /// </summary>
    public Dictionary<string, string> ReadAttributeMap(XmlReader reader, IInternalWorksheet sheet, List<int> indexes, string text)
    {
        int stringKey = 19;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
            throw new XmlException(RecordTableEnumerator.b("", stringKey));
        // Puts the reader back on the element itself in case it was left on an attribute.
        reader.MoveToElement();
        Dictionary<string, string> attributes = null;
        if (reader.MoveToFirstAttribute())
        {
            attributes = new Dictionary<string, string>();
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
            // Row numbering starts at 1. Each matched child gets the number ReadRowInfo returns
            // plus one as the next default, so a return of 5 makes the next row 6.
            int rowIndex = 1;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
                {
                    rowIndex = this.ReadRowInfo(reader, sheet, indexes, text, rowIndex);
                    rowIndex++;
                }
                // Skip runs after every child node, matched or not, so the loop always moves
                // forward.
                reader.Skip();
            }
        }
        // Steps past the closing tag, or past the element itself when it was self-closing.
        reader.Read();
        return attributes;
    }

    /// <summary>
    /// Reads a worksheet-level list in which a string list must come before the comment shapes that
    /// use it.
    /// </summary>
    public void ReadWorksheetElements(XmlReader reader, XlsWorksheet sheet)
    {
        int stringKey = 1;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        // The do-while always reads at least once, so the node the reader starts on is never
        // treated as the root.
        do
        {
            reader.Read();
        }
        while (reader.NodeType != XmlNodeType.Element);
        if (reader.LocalName == RecordTableEnumerator.b("", stringKey))
            reader.Read();
        List<string> names = null;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            // Names keeps the latest list read. A comment-shape child seen before any list
            // receives null.
            if (name != null && name == RecordTableEnumerator.b("", stringKey))
                names = ReadStringList(reader);
            else if (name != null && name == RecordTableEnumerator.b("", stringKey))
                this.ReadCommentShapes(reader, names, sheet);
            else
                throw new XmlException(RecordTableEnumerator.b("", stringKey));
        }
    }

    /// <summary>
    /// Reads sheet content whose root may have either of two names. Four child names go to
    /// ReadShape, and one nested container goes to ReadWorksheetBase with the same arguments.
    /// </summary>
    public void ReadSheetContent(XmlReader reader, XlsWorksheetBase sheet, string parentPath, List<string> names, Dictionary<string, object> data)
    {
        int stringKey = 9;
        if (reader == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        if (names == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != RecordTableEnumerator.b("", stringKey) && reader.LocalName != RecordTableEnumerator.b("", stringKey))
            throw new XmlException(RecordTableEnumerator.b("", stringKey) + reader.LocalName);
        reader.Read();
        // Node type None after Read means the input ended right after the root, so there is
        // nothing to read.
        if (reader.NodeType == XmlNodeType.None)
            return;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                // Text, whitespace and other non-element nodes are skipped, so the loop only
                // dispatches on elements.
                reader.Skip();
                continue;
            }
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", stringKey)
                || name == RecordTableEnumerator.b("", stringKey)
                || name == RecordTableEnumerator.b("", stringKey)
                || name == RecordTableEnumerator.b("", stringKey))
            {
                this.ReadShape(reader, sheet, parentPath, names, data);
            }
            else if (name == RecordTableEnumerator.b("", stringKey))
            {
                ReadWorksheetBase(reader, sheet, parentPath, names, data);
            }
            else
            {
                reader.Skip();
            }
        }
    }
}
