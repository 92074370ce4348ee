/*
 * Reads VML shape markup and shared-string markup into the workbook model. Shape-type elements
 * register one XlsShape per id in the dShapes dictionary. Shape elements then look up their entry
 * by encoded id, choose a ShapeParser from shapeParsers, copy the element subtree into a memory
 * stream and parse it. If that parse returns false, a fresh XlsShape is reparsed from the same
 * buffer with DefaultShapeParser. The string readers add plain or rich text to the workbook's
 * shared string table and return the index that AddIncrease gives.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlParser
{
    #region XmlShapes
    /// <summary>
    /// Parses one shape element against a shape already registered in dShapes under its encoded
    /// ATTR_ID value. Elements with no registered shape are skipped whole, so the reader ends up
    /// past them either way.
    /// </summary>
    private void ReadShape(XmlReader reader, Dictionary<string, XlsShape> dShapes, RelationsCollection relations, string physicPath)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (dShapes == null)
            throw new ArgumentNullException("dShapes");
        if (string.IsNullOrEmpty(physicPath))
            throw new ArgumentOutOfRangeException("physicPath");

        if (!reader.MoveToAttribute(ATTR_ID))
            throw new XmlException();
        string relationID = UtilityMethods.EncodeName(reader.Value);

        XlsShape csShape;
        if (!dShapes.TryGetValue(relationID, out csShape))
        {
            reader.Skip();
            return;
        }

        // An ATTR_SPID attribute, when present, selects the parser; otherwise the registered
        // shape's record type does. A type with no parser throws XmlException.
        int shapeType = -1;
        if (reader.MoveToAttribute(ATTR_SPID))
            shapeType = Int32.Parse(reader.Value);
        else
            shapeType = csShape.InnerSpRecord.GetShapeType();

        ShapeParser parser;
        if (!shapeParsers.TryGetValue(shapeType, out parser))
            throw new XmlException();

        // Returning from the attribute to the element lets WriteNode copy the whole element
        // subtree, which also advances the caller's reader past it.
        reader.MoveToElement();
        MemoryStream ms = new MemoryStream();
        XmlWriter writer = UtilityMethods.CreateXmlWriter(ms, Encoding.UTF8);

        writer.WriteNode(reader, false);
        writer.Flush();

        // The buffered copy is rewound here and again for the fallback, so both parses start at
        // the copied element.
        ms.Position = 0;
        reader = UtilityMethods.CreateXmlReader(ms);
        if (!parser.ParseShape(reader, csShape, relations, physicPath))
        {
            parser = new DefaultShapeParser();
            ms.Position = 0;
            reader = UtilityMethods.CreateXmlReader(ms);

            int instance = csShape.Instance;
            Stream XmlTypeStreamTemp = csShape.XmlTypeStream;
            // The replacement keeps the failed shape's application, parent, instance and
            // XmlTypeStream, but the earlier parser's changes are not carried over.
            csShape = new XlsShape((ParentContainer)csShape.AppImplementation, csShape.Parent);
            csShape.VmlShape = true;
            csShape.XmlTypeStream = XmlTypeStreamTemp;
            // Shape instance
            csShape.SetInstance(instance);

            parser.ParseShape(reader, csShape, relations, physicPath);
        }
    }

    /// <summary>
    /// Works like ReadShape, except that when dShapes is empty it first creates a picture entry
    /// from the TYPE attribute.
    /// </summary>
    private void ReadShapeEntry(XmlReader reader, Dictionary<string, XlsShape> dShapes, RelationsCollection relations, string physicPath, ShapeCollectionBase shapes, Stream shapeLayoutStream)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (dShapes == null)
            throw new ArgumentNullException("dShapes");
        if (string.IsNullOrEmpty(physicPath))
            throw new ArgumentOutOfRangeException("physicPath");

        if (!reader.MoveToAttribute(ATTR_ID))
            throw new XmlException();
        string relationID = UtilityMethods.EncodeName(reader.Value);

        XlsShape csShape;
        if (dShapes.Count == 0)
        {
            string id = null;
            // The first character of TYPE is dropped and the digits after the first 't' become the
            // order. For example, "#t202" gives id "t202", IndexOf('t') is 0 and order is 202.
            // Without a 't', the whole id is parsed, and Int32.Parse throws on non-digits.
            if (reader.MoveToAttribute(TYPE))
                id = reader.Value.Substring(1, reader.Value.Length - 1);
            if (id == null)
                throw new XmlException();

            int order = Int32.Parse(id.Substring(id.IndexOf('t') + 1));
            reader.MoveToElement();

            ShapeParser typeParser;
            // Registering the default parser under this order lets later lookups by the same
            // number succeed.
            if (!shapeParsers.TryGetValue(order, out typeParser))
            {
                typeParser = new DefaultShapeParser();
                shapeParsers[order] = typeParser;
            }

            if (shapeLayoutStream != null)
                shapes.ShapeLayoutStream = shapeLayoutStream;

            // The cast requires shapes.AppImplementation to be an ExcelApplication.
            csShape = new ExcelPicture((ExcelApplication)shapes.AppImplementation, shapes);
            csShape.SetInstance(order);
            csShape.VmlShape = true;

            // The new entry is keyed by the TYPE-derived id, so the lookup below finds it only if
            // that id equals the encoded ATTR_ID value; otherwise the element is skipped.
            if (!dShapes.ContainsKey(id))
                dShapes.Add(id, csShape);
        }

        if (!dShapes.TryGetValue(relationID, out csShape))
        {
            reader.Skip();
            return;
        }

        int shapeType = -1;
        if (reader.MoveToAttribute(ATTR_SPID))
            shapeType = Int32.Parse(reader.Value);
        else
            shapeType = csShape.InnerSpRecord.GetShapeType();

        ShapeParser parser;
        if (!shapeParsers.TryGetValue(shapeType, out parser))
            throw new XmlException();

        reader.MoveToElement();

        #region Read shape
        MemoryStream ms = new MemoryStream();
        XmlWriter writer = UtilityMethods.CreateXmlWriter(ms, Encoding.UTF8);

        writer.WriteNode(reader, false);
        writer.Flush();

        ms.Position = 0;
        reader = UtilityMethods.CreateXmlReader(ms);
        #endregion

        // If the type-specific parse returns false, the same fallback as in ReadShape is used.
        if (!parser.ParseShape(reader, csShape, relations, physicPath))
        {
            parser = new DefaultShapeParser();
            ms.Position = 0;
            reader = UtilityMethods.CreateXmlReader(ms);

            int instance = csShape.Instance;
            Stream XmlTypeStreamTemp = csShape.XmlTypeStream;
            csShape = new XlsShape((ParentContainer)csShape.AppImplementation, csShape.Parent);
            csShape.VmlShape = true;
            csShape.XmlTypeStream = XmlTypeStreamTemp;
            // Shape instance
            csShape.SetInstance(instance);

            parser.ParseShape(reader, csShape, relations, physicPath);
        }
    }

    /// <summary>
    /// Both ID and the namespaced ATTR_INDEX attribute are required. The index chooses or registers
    /// a parser and also becomes the shape's instance number.
    /// </summary>
    private void ReadShapeType(XmlReader reader, ShapeCollectionBase shapes, Dictionary<string, XlsShape> dShapes, Stream shapeLayoutStream)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (shapes == null)
            throw new ArgumentNullException("shapes");
        if (dShapes == null)
            throw new ArgumentNullException("dShapes");

        string id = null;
        string orderValue = null;
        if (reader.MoveToAttribute(ID))
            id = reader.Value;
        if (reader.MoveToAttribute(ATTR_INDEX, namespaceUri))
            orderValue = reader.Value;

        if (id == null || orderValue == null)
            throw new XmlException();

        int order = Int32.Parse(orderValue);
        reader.MoveToElement();

        ShapeParser parser = null;
        if (!shapeParsers.TryGetValue(order, out parser))
        {
            parser = new DefaultShapeParser();
            shapeParsers[order] = parser;
        }

        if (shapeLayoutStream != null)
            shapes.ShapeLayoutStream = shapeLayoutStream;

        // The parser creates the shape itself from the type element and the target collection.
        XlsShape shape = parser.ParseShapeType(reader, shapes);
        shape.SetInstance(order);
        shape.VmlShape = true;

        // Check for duplicates
        if (!dShapes.ContainsKey(id))
            dShapes.Add(id, shape);
    }
    #endregion

    #region Phonetic
    /// <summary>
    /// The reader must sit on a PHONETIC element. The rich text found is added to the shared string
    /// table with a false flag, and its index is returned.
    /// </summary>
    internal int ReadSharedString(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reader.LocalName != PHONETIC)
            throw new XmlException(PHONETIC);

        SSTDictionary sst = workbook.InnerSST;
        RichTextBuilder builder = ReadRichText(reader, PHONETIC);
        return sst.AddIncrease(builder, false);
    }

    private RichTextBuilder ReadRichText(XmlReader reader, string tag)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (string.IsNullOrEmpty(tag))
            throw new ArgumentOutOfRangeException("tag");

        RichTextBuilder builder = new RichTextBuilder();
        // Sibling nodes are consumed until the reader reaches an element named tag or any end
        // element. Only "r" elements are read as runs, and everything else is skipped.
        while (reader.LocalName != tag && reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "r")
                ReadRichTextRuns(reader, builder);
            else
                reader.Skip();
        }
        return builder;
    }

    private void ReadRichTextRuns(XmlReader reader, RichTextBuilder builder)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (builder == null)
            throw new ArgumentNullException("builder");

        // A value of -1 marks a part not yet seen. A font is applied only when both rPr and a
        // non-empty t were read. For example, with existing text "ab" and run text "cd", start is
        // 2 and the end is 4 - 1 = 3, so the font covers indices 2 to 3 inclusive.
        int fontIndex = -1, start = -1;
        reader.Read();
        while (true)
        {
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "r")
            {
                // Skip on the run's end element moves past it before the font is applied.
                reader.Skip();
                if (fontIndex >= 0 && start >= 0)
                    builder.SetFont(start, builder.GetText().Length - 1, fontIndex);
                return;
            }

            if (reader.LocalName == "rPr")
            {
                fontIndex = ReadFontIndex(reader, null);
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "t")
            {
                // An empty t adds no text and leaves start unchanged, so it alone never triggers
                // SetFont.
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    continue;
                }

                string value;
                start = builder.GetText().Length;
                reader.Read();
                value = reader.Value;
                // The literal "_x005f" sequences are removed before the text is appended.
                value = value.Replace("_x005f", string.Empty);
                builder.SetText(builder.GetText() + value);
                // The first Skip passes the text node. The check then consumes the closing t tag
                // if the reader is on it.
                reader.Skip();
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "t")
                    reader.Skip();
                continue;
            }
            reader.Skip();
        }
    }
    #endregion

    #region SimpleString
    private int ReadStringItem(XmlReader reader, bool isBook)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reader.LocalName != STRINGITEM)
            throw new XmlException(STRINGITEM);

        SSTDictionary sst = workbook.InnerSST;
        string value;
        int retValue;
        reader.Read();
        // The text child is read, XML name escapes are decoded, "_x005f" sequences are stripped
        // and the result is added with the caller's isBook flag.
        value = XmlConvert.DecodeName(reader.Value);
        value = value.Replace("_x005f", string.Empty);
        retValue = sst.AddIncrease(value, isBook);
        reader.Skip();
        // The second Skip runs only for a non-empty stripped value, when a text node and closing
        // tag follow the element start.
        if (!string.IsNullOrEmpty(value))
            reader.Skip();

        return retValue;
    }

    /// <summary>
    /// outValue receives the decoded text before "_x005f" is stripped, while the table receives the
    /// stripped text.
    /// </summary>
    private int ReadPlainString(XmlReader reader, bool isBook, out string outValue)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (reader.LocalName != STRINGITEM)
            throw new XmlException(STRINGITEM);

        int retValue;
        string value;
        SSTDictionary sst = workbook.InnerSST;
        reader.Read();

        // An element with no text reaches its end element at once. It records an empty string,
        // always with isBook true whatever the argument.
        if (reader.NodeType == XmlNodeType.EndElement)
        {
            outValue = string.Empty;
            reader.Skip();
            return workbook.InnerSST.AddIncrease(string.Empty, true);
        }
        outValue = value = XmlConvert.DecodeName(reader.Value);
        value = value.Replace("_x005f", string.Empty);
        retValue = sst.AddIncrease(value, isBook);
        // Two Skips pass the text node and then the closing tag.
        reader.Skip();
        reader.Skip();
        return retValue;
    }
    #endregion
}
