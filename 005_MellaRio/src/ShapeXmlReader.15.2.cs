/*
 * Reads shape-related XML from a spreadsheet package: hyperlink relations on shapes, shared-string
 * items, worksheet child elements, lists of string values, VML shapes and VML shape types. Shape
 * types and VML shapes are linked through the shapeParsers dictionary, which is keyed by an
 * integer shape-type number. ReadShapeTypes, and ReadVmlShapeWithLayout when the shapes dictionary
 * is empty, add parsers to it, and ReadVmlShape and ReadVmlShapeWithLayout look parsers up in it.
 * A shape type must therefore be read before any shape that refers to it, or the lookup fails with
 * an XmlException. Each VML shape element is copied into a MemoryStream so that it can be parsed a
 * second time by a generic VmlShapeParser if the first parser rejects it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Query;
using LanvoDex;
using MellaRio;
using MellaRio.Base;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Comments;
using MellaRio.Core.Spreadsheet.Entities;
using MellaRio.Core.Spreadsheet.OleObjects;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.SpreadsheetML;
using MellaRio.Core.Spreadsheet.XmlReaders.SpreadsheetML.Workbook;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlWriters;
using MellaRio.Core.Spreadsheet.XmlWriters.SpreadsheetML;
using MellaRio.Core.Spreadsheet.XmlWriters.SpreadsheetML.Workbook;
using MellaRio.Core.Spreadsheet.XmlWriters.Shapes;
using System.IO;
using System.Text;
using MellaRio.Core.Specification.Charts;

internal partial class ShapeXmlReader
{
    #region Methods
    /// <summary>
    /// Parses shape stream.
    /// WARNING: This method affects input stream. It does not be stored.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="shape"></param>
    /// <param name="relations"></param>
    /// <param name="relationID"></param>
    static void ReadShapeHyperlink(XmlReader reader, XlsShape shape, RelationsCollection relations,
        string relationID, RelationResolver parser, List<string> shapeIDStack, Dictionary<string, object> controlPropertyDict)
    {
        // stringKey is passed to RecordTableEnumerator.b to get every attribute name, namespace
        // and message text used in this method; each method below does the same with its own key.
        const int stringKey = 11;
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (shape == null)
            throw new ArgumentNullException("shape");
        if (relations == null)
            throw new ArgumentNullException("relations");
        if (relationID == null)
            throw new ArgumentNullException("relationID");
        if (parser == null)
            throw new ArgumentNullException("parser");
        if (shapeIDStack == null)
            throw new ArgumentNullException("shapeIDStack");

        // If the attribute is missing, the shape is left unchanged; when it is present, its value
        // is used as a relation ID and looked up in relations.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey)))
        {
            RelationEntry relation;
            string value = reader.Value;
            relation = relations[value];
            // The value is added to shapeIDStack before the null check, so it stays in the list
            // even when the lookup fails and the XmlException below is thrown.
            shapeIDStack.Add(value);
            if (relation == null)
            {
                throw new XmlException(RecordTableEnumerator.b("", stringKey));
            }
            shape.ImageRelation = relation;
            shape.IsHyperlink = true;
        }
        // Runs on both paths, so the reader always moves on from this element whether or not a
        // hyperlink was found.
        reader.Skip();
    }

    /// <summary>
    /// Checks that the reader is on the expected element, parses it as a string item and returns
    /// the int that the workbook's shared string table gives back for it.
    /// </summary>
    internal int ReadSharedStringIndex2(XmlReader reader)
    {
        const int stringKey = 13;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
        {
            throw new XmlException(RecordTableEnumerator.b("", stringKey));
        }

        // workbook is an instance field, so unlike the static hyperlink reader this method needs a
        // ShapeXmlReader instance.
        SSTDictionary sst = workbook.InnerSST;
        SSTRecordW sstr = ReadStringItem(reader, RecordTableEnumerator.b("", stringKey));

        return sst.AddIncrease(sstr, true);
    }

    void ReadWorksheetElements(XmlReader reader, List<string> cfStack, XlsWorksheet ws)
    {
        const int stringKey = 15;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (cfStack == null)
        {
            throw new ArgumentNullException("cfStack");
        }

        if (ws == null)
        {
            throw new ArgumentNullException("ws");
        }

        if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
        {
            throw new XmlException(RecordTableEnumerator.b("", stringKey));
        }

        // Read steps into the first child; the loop then stops on the parent's EndElement and
        // leaves it as the current node, so the caller must consume the end tag.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == RecordTableEnumerator.b("", stringKey)))
            {
                // ReadChildElement must move the reader past the child it handles; otherwise the
                // loop would not make progress.
                ReadChildElement(reader, cfStack, ws);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    List<string> ReadStringList(XmlReader reader)
    {
        const int stringKey = 8;
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        if (reader.NodeType != XmlNodeType.Element)
        {
            throw new XmlException();
        }
        if (reader.LocalName != RecordTableEnumerator.b("", stringKey))
        {
            throw new XmlException();
        }

        List<string> shapeIDList = new List<string>();
        // Read enters the children. ReadElementContentAsString consumes a whole matching child and
        // lands on the node after it, so only non-matching nodes need the explicit Read in the
        // else branch.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == RecordTableEnumerator.b("", stringKey)))
            {
                string str2 = reader.ReadElementContentAsString();
                shapeIDList.Add(str2);
            }
            else
            {
                reader.Read();
            }
        }
        // This final Read consumes the parent's end tag, so, unlike ReadWorksheetElements, the
        // caller gets the reader positioned after the element. For example, two matching children
        // with text "a" and "b" give the list ["a", "b"].
        reader.Read();
        return shapeIDList;
    }

    void ReadVmlShape(XmlReader reader, Dictionary<string, XlsShape> shapes, RelationsCollection idr, string relationID)
    {
        const int stringKey = 15;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (shapes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        if (relationID == null || relationID.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", stringKey));
        }

        // The attribute is required here, and its value goes through NormalizeShapeName before the
        // lookup, so keys in shapes must be stored in that normalized form.
        if (!reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
        {
            throw new XmlException();
        }

        string shapeName = UtilityMethods.NormalizeShapeName(reader.Value);
        XlsShape shape;
        // An unknown name is not an error: the element is skipped and nothing is parsed.
        if (!shapes.TryGetValue(shapeName, out shape))
        {
            reader.Skip();
            return;
        }

        int parserId;
        // An explicit attribute gives the parser id; otherwise the id comes from the shape's
        // InnerSpRecord. int.Parse throws FormatException for non-numeric text and
        // OverflowException for a value outside the int range.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
        {
            parserId = int.Parse(reader.Value);
        }
        else
        {
            parserId = shape.InnerSpRecord.GetShapeId();
        }

        ShapeParser parser;
        // An id with no registered parser means no matching shape type was read earlier.
        if (!shapeParsers.TryGetValue(parserId, out parser))
        {
            throw new XmlException();
        }

        // MoveToElement returns from the attribute to the element, so that WriteNode copies the
        // element itself with its subtree. WriteNode also advances the caller's reader past the
        // element.
        reader.MoveToElement();
        // The element is buffered in memory so that it can be read twice: first by the chosen
        // parser and, if that returns false, again from position 0.
        MemoryStream shapeStream = new MemoryStream();
        XmlWriter writer = UtilityMethods.CreateXmlWriter(shapeStream, Encoding.UTF8);
        writer.WriteNode(reader, false);
        writer.Flush();
        shapeStream.Position = 0;
        // Only the local variable is rebound to the buffer; the reader passed in by the caller is
        // not replaced.
        reader = UtilityMethods.CreateXmlReader(shapeStream);
        if (!parser.ParseShape(reader, shape, idr, relationID))
        {
            // The fallback builds a new XlsShape with the old shape's parent, instance number and
            // XmlTypeStream, marks it as VML and parses the buffered copy with a generic
            // VmlShapeParser.
            parser = new VmlShapeParser();
            shapeStream.Position = 0;
            reader = UtilityMethods.CreateXmlReader(shapeStream);
            int instance = shape.Instance;
            Stream xmlTypeStream = shape.XmlTypeStream;
            shape = new XlsShape((SpreadsheetApplication)shape.AppImplementation, shape.Parent);
            shape.VmlShape = true;
            shape.XmlTypeStream = xmlTypeStream;
            shape.SetInstance(instance);
            parser.ParseShape(reader, shape, idr, relationID);
        }
    }

    /// <summary>
    /// Parses shapes.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="shapes"></param>
    void ReadVmlShapeWithLayout(XmlReader reader, Dictionary<string, XlsShape> shapes, RelationsCollection idr, string relationID, ShapeCollectionBase coll, Stream stream)
    {
        const int stringKey = 19;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (shapes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        if (relationID == null || relationID.Length == 0)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", stringKey));
        }

        string shapeName, shapeNumber;
        ShapeParser parser;
        XlsShape shape;
        // Unlike ReadVmlShape, a missing name attribute is allowed; the name then falls back to a
        // fixed string from RecordTableEnumerator.b.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
        {
            shapeName = UtilityMethods.NormalizeShapeName(reader.Value);
        }
        else
        {
            shapeName = RecordTableEnumerator.b("", stringKey);
        }

        // When no shapes are registered, a placeholder ExcelPicture and, if needed, a parser are
        // created from this element itself.
        if (shapes.Count == 0)
        {
            string shapeId = null;
            shapeNumber = null;
            if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
            {
                // Drops the first character of the attribute value; an empty value makes Substring
                // throw ArgumentOutOfRangeException.
                shapeId = reader.Value.Substring(1, reader.Value.Length - 1);
            }
            else
            {
                shapeId = shapeName;
            }

            if (shapeId != null)
            {
                // The number is the text after the first 't'. For example, "#t12" gives shapeId
                // "t12", then shapeNumber "12" and id1 12. If there is no 't', IndexOf returns -1
                // and the whole shapeId is used.
                shapeNumber = shapeId.Substring(shapeId.IndexOf('t') + 1);
            }

            if (shapeId == null || shapeNumber == null)
            {
                throw new XmlException();
            }

            int id1 = int.Parse(shapeNumber);
            reader.MoveToElement();
            // looking for a predefined shape with the same id.
            if (!shapeParsers.TryGetValue(id1, out parser))
            {
                parser = new VmlShapeParser();
                shapeParsers[id1] = parser;
            }

            if (stream != null)
            {
                // The layout stream is set on the collection only when one is given; a null stream
                // leaves the current value in place.
                coll.ShapeLayoutStream = stream;
            }

            // For some Worksheets ShapeType is not defined in any case.
            shape = new ExcelPicture((ApplicationImpl)coll.AppImplementation, coll);
            shape.SetInstance(id1);
            shape.VmlShape = true;
            // The placeholder is keyed by shapeId, while the lookup below uses shapeName, so it is
            // found there only when the two are equal, as when shapeId was taken from shapeName.
            // An existing entry is kept, not replaced.
            if (!shapes.ContainsKey(shapeId))
            {
                shapes.Add(shapeId, shape);
            }
        }

        if (!shapes.TryGetValue(shapeName, out shape))
        {
            reader.Skip();
            return;
        }

        // From here the steps match ReadVmlShape: the parser id comes from the attribute or from
        // InnerSpRecord, the element is buffered, and the shape is parsed again with a generic
        // parser if the first parse fails.
        int parserId;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
        {
            parserId = int.Parse(reader.Value);
        }
        else
        {
            parserId = shape.InnerSpRecord.GetShapeId();
        }

        if (!shapeParsers.TryGetValue(parserId, out parser))
        {
            throw new XmlException();
        }

        reader.MoveToElement();
        MemoryStream shapeStream = new MemoryStream();
        XmlWriter writer = UtilityMethods.CreateXmlWriter(shapeStream, Encoding.UTF8);
        writer.WriteNode(reader, false);
        writer.Flush();
        shapeStream.Position = 0;
        reader = UtilityMethods.CreateXmlReader(shapeStream);
        if (!parser.ParseShape(reader, shape, idr, relationID))
        {
            parser = new VmlShapeParser();
            shapeStream.Position = 0;
            reader = UtilityMethods.CreateXmlReader(shapeStream);
            int instance = shape.Instance;
            Stream xmlTypeStream = shape.XmlTypeStream;
            shape = new XlsShape((SpreadsheetApplication)shape.AppImplementation, shape.Parent);
            shape.VmlShape = true;
            shape.XmlTypeStream = xmlTypeStream;
            shape.SetInstance(instance);
            parser.ParseShape(reader, shape, idr, relationID);
        }
    }

    /// <summary>
    /// Parses shape types.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="coll">Shape collection</param>
    /// <param name="shapes">Shapes</param>
    /// <param name="stream">Shape layout stream</param>
    void ReadShapeTypes(XmlReader reader, ShapeCollectionBase coll, Dictionary<string, XlsShape> shapes, Stream stream)
    {
        const int stringKey = 0;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }

        if (coll == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        if (shapes == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", stringKey));
        }

        // Both a plain attribute and a namespaced attribute are required; if either is missing, an
        // XmlException is raised.
        string shapeName = null;
        string shapeNumber = null;
        ShapeParser parser;
        XlsShape shape;
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey)))
        {
            shapeName = reader.Value;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey)))
        {
            shapeNumber = reader.Value;
        }

        if (shapeName == null || shapeNumber == null)
        {
            throw new XmlException();
        }

        // The number is both the shapeParsers key and the shape's instance. For example, "75"
        // stores or reuses the parser at key 75 and calls SetInstance(75).
        int number = int.Parse(shapeNumber);
        reader.MoveToElement();
        if (!shapeParsers.TryGetValue(number, out parser))
        {
            parser = new VmlShapeParser();
            shapeParsers[number] = parser;
        }

        if (stream != null)
        {
            coll.ShapeLayoutStream = stream;
        }

        // ParseShapeType builds the shape from the current element using the collection.
        shape = parser.ParseShapeType(reader, coll);
        shape.SetInstance(number);
        shape.VmlShape = true;
        // The first shape type read under a name is kept; a later one with the same name still
        // registers its parser, but its shape is not added to shapes.
        if (!shapes.ContainsKey(shapeName))
        {
            shapes.Add(shapeName, shape);
        }
    }
    #endregion
}
