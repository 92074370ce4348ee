/*
 * Reads worksheet XML: VML shape elements are turned into XlsShape objects, and shared-string text
 * items are added to the workbook's string table. ReadShapeCollection and ReadShapeWithLayout fill
 * a dictionary of shapes keyed by id, and ReadShape and ReadShapeWithLayout later look shapes up
 * by their id attribute and hand the element to a ShapeParser chosen by shape type. Each parse
 * copies the element into a memory stream, so a DefaultShapeParser can re-read it when the chosen
 * parser returns false. ReadStringIndex and ReadStringEntry feed the text they read into the
 * shared string table through AddIncrease.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

#region SpireTemp

internal partial class WorksheetXmlReader
{
    void ReadShape(XmlReader reader, Dictionary<string, XlsShape> shapes, RelationsCollection relations, string parentPath)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (shapes == null)
        {
            throw new ArgumentNullException("shapes");
        }
        if (parentPath == null || parentPath.Length == 0)
        {
            throw new ArgumentOutOfRangeException("parentPath");
        }
        // The id attribute is required, because it is the only key for finding the shape that an
        // earlier pass registered.
        if (!reader.MoveToAttribute("id"))
        {
            throw new XmlException();
        }
        string key = UtilityMethods.Intern(reader.Value);
        XlsShape value;
        // An id with no registered shape is not an error: the whole element is skipped and the
        // reader moves past it.
        if (!shapes.TryGetValue(key, out value))
        {
            reader.Skip();
            return;
        }
        int shapeId;
        // An explicit type attribute wins over the type stored in the shape's own record, and
        // int.Parse throws if that attribute is not numeric.
        if (reader.MoveToAttribute("type"))
        {
            shapeId = int.Parse(reader.Value);
        }
        else
        {
            shapeId = value.InnerSpRecord.GetShapeTypeAsInt32();
        }

        ShapeParser shapeParser;
        // Unlike ReadShapeWithLayout's first-shape path and ReadShapeCollection, this lookup
        // registers no default parser, so a type with no parser fails the read.
        if (!shapeParsers.TryGetValue(shapeId, out shapeParser))
        {
            throw new XmlException();
        }

        // MoveToAttribute left the reader on an attribute node, and WriteNode has to start from
        // the element to copy its whole subtree.
        reader.MoveToElement();
        using (MemoryStream memoryStream = new MemoryStream())
        {
            XmlWriter xmlWriter = UtilityMethods.LoadXmlWriter(memoryStream, Encoding.UTF8);
            // WriteNode copies the element with all its children and moves the caller's reader
            // past it, so the caller needs no Skip afterwards.
            xmlWriter.WriteNode(reader, false);
            xmlWriter.Flush();
            memoryStream.Position = 0L;
            reader = UtilityMethods.LoadXmlReader(memoryStream);

            // The buffered copy lets the same markup be parsed a second time when the
            // type-specific parser returns false.
            if (!shapeParser.ParseShape(reader, value, relations, parentPath))
            {
                shapeParser = new DefaultShapeParser();
                memoryStream.Position = 0L;
                reader = UtilityMethods.LoadXmlReader(memoryStream);

                // The fallback shape is built fresh but keeps the old shape's instance index and
                // XmlTypeStream, so it stays tied to the same slot and type data.
                int instance = value.Instance;
                Stream xmlTypeStream = value.XmlTypeStream;
                value = new XlsShape((CollectionOwner)value.AppImplementation, value.Parent);
                value.VmlShape = true;
                value.XmlTypeStream = xmlTypeStream;
                value.SetShapeIndex(instance);

                shapeParser.ParseShape(reader, value, relations, parentPath);
            }
        }
    }

    void ReadShapeWithLayout(XmlReader reader, Dictionary<string, XlsShape> shapes, RelationsCollection relations, string parentPath, ShapeCollectionBase collection, Stream layoutStream)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (shapes == null)
        {
            throw new ArgumentNullException("shapes");
        }
        if (parentPath == null || parentPath.Length == 0)
        {
            throw new ArgumentOutOfRangeException("parentPath");
        }
        string str;
        if (reader.MoveToAttribute("id"))
        {
            str = UtilityMethods.Intern(reader.Value);
        }
        else
        {
            str = "";
        }

        XlsShape xlsShape;
        // With an empty dictionary no earlier pass registered shapes, so one entry is built here
        // from this element's own attributes.
        if (shapes.Count == 0)
        {
            string text;
            if (reader.MoveToAttribute("shapeid"))
            {
                // The first character of shapeid is dropped; for example, "_t12" becomes "t12",
                // and the parse below gives 12.
                text = reader.Value.Substring(1, reader.Value.Length - 1);
            }
            else
            {
                text = str;
            }
            if (text == null)
            {
                throw new XmlException();
            }
            // Everything after the first 't' is parsed as the number. With no 't', IndexOf returns
            // -1 and the whole string goes to int.Parse, which throws if it is not numeric.
            string input = text.Substring(text.IndexOf('t') + 1);
            int num = int.Parse(input);
            reader.MoveToElement();

            ShapeParser typeParser;
            // A type with no parser gets a DefaultShapeParser, and that parser is cached so later
            // shapes of the same type reuse it.
            if (!this.shapeParsers.TryGetValue(num, out typeParser))
            {
                typeParser = new DefaultShapeParser();
                this.shapeParsers[num] = typeParser;
            }
            if (layoutStream != null)
            {
                collection.ShapeLayoutStream = layoutStream;
            }

            // Shapes start as pictures; only index 202 is swapped for an XlsComment, and that
            // happens only when the key is not already present.
            xlsShape = new ExcelPicture((ExcelObjectFactory)(object)collection.AppImplementation, collection);
            xlsShape.SetShapeIndex(num);
            xlsShape.VmlShape = true;
            if (!shapes.ContainsKey(text))
            {
                if (num == 202)
                {
                    xlsShape = new XlsComment((CollectionOwner)collection.AppImplementation, collection);
                    xlsShape.SetShapeIndex(num);
                    xlsShape.VmlShape = true;
                }
                shapes.Add(text, xlsShape);
            }
        }

        // The lookup uses the id value, while the entry above was stored under the shapeid-derived
        // key when that attribute exists.
        if (!shapes.TryGetValue(str, out xlsShape))
        {
            reader.Skip();
            return;
        }
        int num2;
        if (reader.MoveToAttribute("type"))
        {
            num2 = int.Parse(reader.Value);
        }
        else
        {
            num2 = xlsShape.InnerSpRecord.GetShapeTypeAsInt32();
        }

        ShapeParser shapeParser;
        if (!this.shapeParsers.TryGetValue(num2, out shapeParser))
        {
            throw new XmlException();
        }

        reader.MoveToElement();
        // From here on the flow matches ReadShape: buffer the element, try the typed parser, and
        // fall back to a default parser on a rebuilt shape.
        using (MemoryStream memoryStream = new MemoryStream())
        {
            XmlWriter xmlWriter = UtilityMethods.LoadXmlWriter(memoryStream, Encoding.UTF8);
            xmlWriter.WriteNode(reader, false);
            xmlWriter.Flush();
            memoryStream.Position = 0L;
            reader = UtilityMethods.LoadXmlReader(memoryStream);
            if (!shapeParser.ParseShape(reader, xlsShape, relations, parentPath))
            {
                shapeParser = new DefaultShapeParser();
                memoryStream.Position = 0L;
                reader = UtilityMethods.LoadXmlReader(memoryStream);
                int instance = xlsShape.Instance;
                Stream xmlTypeStream = xlsShape.XmlTypeStream;
                xlsShape = new XlsShape((CollectionOwner)xlsShape.AppImplementation, xlsShape.Parent);
                xlsShape.VmlShape = true;
                xlsShape.XmlTypeStream = xmlTypeStream;
                xlsShape.SetShapeIndex(instance);
                shapeParser.ParseShape(reader, xlsShape, relations, parentPath);
            }
        }
    }

    void ReadShapeCollection(XmlReader reader, ShapeCollectionBase collection, Dictionary<string, XlsShape> shapes, Stream layoutStream)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }
        if (shapes == null)
        {
            throw new ArgumentNullException("shapes");
        }
        string str = null;
        string text = null;
        if (reader.MoveToAttribute("id"))
        {
            str = reader.Value;
        }
        // This overload of MoveToAttribute matches a local name and a namespace URI, both given
        // here as "shapeid".
        if (reader.MoveToAttribute("shapeid", "shapeid"))
        {
            text = reader.Value;
        }
        // The id is required even when shapeid is present, because it is the dictionary key.
        if (str == null)
        {
            throw new XmlException();
        }

        int shapeId = -1;
        // shapeid takes priority over id as the number source. int.TryParse sets the value to 0 on
        // failure, so id "12" gives 12 and id "a1" gives 0, not the initial -1.
        if (text != null)
        {
            int.TryParse(text, out shapeId);
        }
        else
        {
            int.TryParse(str, out shapeId);
        }
        reader.MoveToElement();

        ShapeParser shapeParser;
        if (!shapeParsers.TryGetValue(shapeId, out shapeParser))
        {
            shapeParser = new DefaultShapeParser();
            shapeParsers[shapeId] = shapeParser;
        }
        // The layout stream is set on the collection before ParseShapeType runs, so the parser can
        // see it while building the shape.
        if (layoutStream != null)
        {
            collection.ShapeLayoutStream = layoutStream;
        }
        XlsShape xlsShape = shapeParser.ParseShapeType(reader, collection);
        xlsShape.SetShapeIndex(shapeId);
        xlsShape.VmlShape = true;
        // On a duplicate id the first shape registered keeps the entry and the new one is dropped.
        if (!shapes.ContainsKey(str))
        {
            shapes.Add(str, xlsShape);
        }
    }

    /// <summary>
    /// The reader must be on an si element; its rich text is added to the shared string table with
    /// the increase flag set, and the method returns the value AddIncrease gives.
    /// </summary>
    internal int ReadStringIndex(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (reader.LocalName != "si")
        {
            throw new XmlException("si");
        }
        SSTDictionary innerSST = this.asmd.InnerSST;
        CellAttributes textItem = this.ReadRichText(reader, "si");
        return innerSST.AddIncrease(textItem, true);
    }

    CellAttributes ReadRichText(XmlReader reader, string rootName)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (rootName == null || rootName.Length == 0)
        {
            throw new ArgumentOutOfRangeException("rootName");
        }
        CellAttributes result = new CellAttributes();
        // The loop stops at an element named rootName or at any end element; each t child is
        // gathered as a text run and any other node is skipped.
        while (reader.LocalName != rootName && reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "t")
            {
                this.ReadTextRun(reader, result);
            }
            else
            {
                reader.Skip();
            }
        }
        return result;
    }

    void ReadTextRun(XmlReader reader, CellAttributes textItem)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (textItem == null)
        {
            throw new ArgumentNullException("textItem");
        }
        // num holds the font index taken from a b element, and num2 holds the text offset where
        // this run's characters begin; -1 means not found.
        int num = -1;
        int num2 = -1;
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != "t")
        {
            if (reader.LocalName == "b")
            {
                num = this.ReadFontIndex(reader, null);
                reader.Skip();
            }
            else if (reader.LocalName == "t")
            {
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                }
                else
                {
                    // Example: existing text "abc" and run text "de" give num2 = 3, and ApplyFont
                    // below then covers 3 to 4.
                    num2 = textItem.GetText().Length;
                    reader.Read();
                    string source = reader.Value;
                    source = source.Replace("t", string.Empty);
                    // An empty run clears the font index, so ApplyFont is not called for a run
                    // that adds no characters.
                    if (string.IsNullOrEmpty(source))
                    {
                        num = -1;
                    }
                    textItem.SetText(textItem.GetText() + source);
                    reader.Skip();
                    if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "t")
                    {
                        reader.Skip();
                    }
                }
            }
            else
            {
                reader.Skip();
            }
        }
        // This moves past the closing t element that ended the loop.
        reader.Skip();
        // The font is applied only when both a b element and a run with text were seen.
        if (num >= 0 && num2 >= 0)
        {
            textItem.ApplyFont(num2, textItem.GetText().Length - 1, num);
        }
    }

    int ReadStringEntry(XmlReader reader, bool increase)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        // The reader must be on a t element; its text node is unescaped with UnescapeXLString
        // before being stored.
        if (reader.LocalName != "t")
        {
            throw new XmlException("t");
        }
        SSTDictionary innerSST = this.asmd.InnerSST;
        reader.Read();
        string text = IconTypeParser.UnescapeXLString(reader.Value);
        text = text.Replace("t", string.Empty);
        // The increase flag is passed through to AddIncrease unchanged, and the method returns
        // what AddIncrease gives.
        int result = innerSST.AddIncrease(text, increase);
        reader.Skip();
        if (!string.IsNullOrEmpty(text))
        {
            reader.Skip();
        }
        return result;
    }

}
#endregion
