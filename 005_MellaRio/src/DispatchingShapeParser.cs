/*
 * Parses drawing shapes by handing each shape to a type-specific parser, picked by a key found
 * among the shape's child elements. ParseShapeType buffers a shape-type element, stores it under
 * its identifying attribute and returns a shape carrying that stream. ParseShape buffers the shape
 * element, scans its children for the key, rewinds the stored type stream the shape names, and
 * passes the work to the chosen parser. Type elements must therefore go through the same instance
 * before the shapes that name them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class DispatchingShapeParser : ShapeParser
{
    /// <summary>
    /// Static map from dispatch key to parser, filled once in the static constructor and shared by
    /// all instances.
    /// </summary>
    private static Dictionary<string, ShapeParser> parsers;

    static DispatchingShapeParser()
    {
        parsers = new Dictionary<string, ShapeParser>();
        parsers.Add(RecordTableEnumerator.b("", 3), new FirstShapeParser());
        parsers.Add(RecordTableEnumerator.b("", 3), new SecondShapeParser());
        parsers.Add(RecordTableEnumerator.b("", 3), new ComboBoxShapeParser());
    }

    public override XlsShape ParseShapeType(XmlReader reader, ShapeCollectionBase parentShapes)
    {
        // Without this attribute the type could not be stored for later lookup, so the element is
        // rejected.
        if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
        {
            throw new XmlException();
        }
        string typeId = reader.Value;
        // Moving back from the attribute to the element lets ReadNodeAsStream capture the whole
        // node.
        reader.MoveToElement();
        Stream typeStream = ShapeParser.ReadNodeAsStream(reader);
        // Indexer assignment: a repeated id replaces the earlier stream rather than throwing.
        shapeTypeStreams[typeId] = typeStream;
        XlsShape shape = new XlsShape((IWorkbookApplication)parentShapes.AppImplementation, parentShapes);
        shape.XmlTypeStream = typeStream;
        return shape;
    }

    public override bool ParseShape(XmlReader reader, XlsShape shape, RelationsCollection relations, string itemPath)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }

        // Buffering the shape lets it be read twice: once here to find the key, once more by the
        // selected parser.
        Stream shapeStream = ShapeParser.ReadNodeAsStream(reader);
        shapeStream.Position = 0L;
        reader = UtilityMethods.bur(shapeStream);
        reader.MoveToAttribute(RecordTableEnumerator.b("", 6));
        string typeName = reader.Value;
        reader.MoveToElement();
        // Steps into the first child so the loop walks the shape's children.
        reader.Read();
        string parserKey = null;

        // Stops at the shape's end tag or at the first matching child that has the key attribute;
        // other nodes are skipped whole.
        while (reader.NodeType != XmlNodeType.EndElement && parserKey == null)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            string localName = reader.LocalName;
            if (localName == null || localName != RecordTableEnumerator.b("", 6))
            {
                reader.Skip();
                continue;
            }
            if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
            {
                parserKey = reader.Value;
            }
            else
            {
                reader.Skip();
            }
        }

        // With no key, or no parser registered for it, nothing is parsed and false is returned.
        bool result = false;
        ShapeParser parser;
        if (parserKey != null && parsers.TryGetValue(parserKey, out parser))
        {
            typeName = UtilityMethods.bur(typeName);
            // Throws KeyNotFoundException if ParseShapeType never stored a type under this name.
            Stream typeStream = shapeTypeStreams[typeName];
            typeStream.Position = 0L;
            UtilityMethods.bur(typeStream);
            shape = parser.ParseShapeType(reader, shape.ParentShapes);
            // Rewound so the selected parser reads the shape from its start.
            shapeStream.Position = 0L;
            reader = UtilityMethods.bur(shapeStream);
            result = parser.ParseShape(reader, shape, relations, itemPath);
        }
        return result;
    }

    /// <summary>
    /// Buffered type elements keyed by id, written by ParseShapeType and read by ParseShape.
    /// </summary>
    private Dictionary<string, Stream> shapeTypeStreams = new Dictionary<string, Stream>();

    public DispatchingShapeParser()
    {
    }
}
