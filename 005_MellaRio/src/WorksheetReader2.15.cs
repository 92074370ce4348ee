/*
 * Reads pieces of spreadsheet XML into the workbook model: VML shapes keyed by their spid,
 * shared-string text and rich-text runs, and the cellXfs and cellStyleXfs format lists. Strings go
 * into asmy.InnerSST through AddIncrease, and the index it returns is what callers keep. Each
 * format entry is read by ReadExtendedFormat, passed through asmy.InnerExtFormats, and its kzs()
 * id is collected in document order. Every method expects the reader to be on a specific node and
 * moves it past what it consumed, so the caller's loop continues from the next sibling.
 */
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class WorksheetReader2
{
    /// <summary>
    /// The reader must be on the shape element. Attribute o:shapetype gives the parser key when it
    /// is present, and spid gives it otherwise; a value that is not a number still yields a key.
    /// </summary>
    private void ReadShapes(XmlReader reader, ShapeCollectionBase shapes, Dictionary<string, XlsShape> shapesById, Stream layoutStream)
    {
        string shapeType = null, sValue = null;
        int intValue = -1;
        ShapeParser shapeparser;
        XlsShape xlsShape;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (shapes == null)
        {
            throw new ArgumentNullException("shapes");
        }
        if (shapesById == null)
        {
            throw new ArgumentNullException("shapes");
        }
        if (reader.MoveToAttribute("spid"))
        {
            sValue = reader.Value;
        }
        if (reader.MoveToAttribute("shapetype", "urn:schemas-microsoft-com:office:office"))
        {
            shapeType = reader.Value;
        }
        // spid is required because it is both the fallback key and the key in shapesById.
        if (sValue == null)
        {
            throw new XmlException();
        }
        // int.TryParse writes 0 when it fails, so the -1 start value is always replaced. For
        // example, shapetype "202" gives key 202, and no shapetype with a non-numeric spid gives
        // key 0.
        if (shapeType != null)
        {
            int.TryParse(shapeType, out intValue);
        }
        else
        {
            int.TryParse(sValue, out intValue);
        }
        // MoveToAttribute left the reader on an attribute, and the parser has to start on the
        // element itself.
        reader.MoveToElement();
        // One parser is cached in asna for each key, so later shapes with the same key reuse the
        // same WorksheetShapeParser instance.
        if (!this.asna.TryGetValue(intValue, out shapeparser))
        {
            shapeparser = new WorksheetShapeParser();
            this.asna[intValue] = shapeparser;
        }
        // A null stream leaves whatever layout stream the collection already holds.
        if (layoutStream != null)
        {
            shapes.ShapeLayoutStream = layoutStream;
        }
        xlsShape = shapeparser.ParseShapeType(reader, shapes);
        xlsShape.dvt(intValue);
        xlsShape.VmlShape = true;
        // The first shape with a given spid stays in the map. Later shapes with the same spid are
        // still parsed but are not mapped.
        if (!shapesById.ContainsKey(sValue))
        {
            shapesById.Add(sValue, xlsShape);
        }
    }
    /// <summary>
    /// The reader must be on "sst". The text built by ReadRichText is always stored with increase
    /// set to true, and its pool index is returned.
    /// </summary>
    internal int ReadSharedStringIndex(XmlReader reader)
    {
        SSTDictionary InnerSST_1;
        CellFormat7 additData;
        int index;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (reader.LocalName != "sst")
        {
            throw new XmlException("sst");
        }
        InnerSST_1 = asmy.InnerSST;
        additData = this.ReadRichText(reader, "si");
        index = InnerSST_1.AddIncrease(additData, true);
        return index;
    }
    /// <summary>
    /// Loops until the current node is named name or is an end tag. Each "r" element is handed to
    /// ReadRichTextRuns, and every other node is skipped whole, so the result holds only run text.
    /// </summary>
    private CellFormat7 ReadRichText(XmlReader reader, string name)
    {
        CellFormat7 additData;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (name == null || name.Length == 0)
        {
            throw new System.ArgumentOutOfRangeException("name");
        }

        additData = new CellFormat7();
        while (reader.LocalName != name && reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "r")
            {
                this.ReadRichTextRuns(reader, additData);
            }
            else
            {
                reader.Skip();
            }
        }
        return additData;
    }
    /// <summary>
    /// Appends the text of the run to richText and remembers where that text started. If a font
    /// index was also found, it applies that font to the appended range. For example, existing text
    /// "ab" plus run text "cde" gives length 2 and the range 2..4.
    /// </summary>
    private void ReadRichTextRuns(XmlReader reader, CellFormat7 richText)
    {
        string value;
        int length, x;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (richText == null)
        {
            throw new ArgumentNullException("richText");
        }
        x = -1;
        length = -1;
        // Steps into the children of the run. The loop then runs until the run's own end tag.
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != "r")
        {
            if (reader.LocalName == "t")
            {
                // x holds the font index for the whole run and is applied only after the loop.
                x = this.ReadFontIndex(reader, null);
                reader.Skip();
            }
            else if (reader.LocalName == "r")
            {
                // An empty element has no text node to read, so it is skipped before the offset is
                // recorded.
                if (reader.IsEmptyElement)
                {
                    reader.Skip();
                    continue;
                }
                // Records the start offset before the append, so the range covers only the new
                // text.
                length = richText.irh().Length;
                reader.Read();
                value = reader.Value;
                value = value.Replace("\r", string.Empty);
                // Empty run text clears the font, so no range is applied to zero characters.
                if (string.IsNullOrEmpty(value))
                {
                    x = -1;
                }
                richText.iri(richText.irh() + value);
                // The first Skip leaves the text node. The check then consumes the closing tag if
                // that is where the reader stopped.
                reader.Skip();
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "r")
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Skip();
        // Both values must be set. Otherwise the run added no text, or it had no font to apply.
        if (x >= 0 && length >= 0)
        {
            richText.ire(length, richText.irh().Length - 1, x);
        }
    }
    /// <summary>
    /// The reader must be on "t". Read moves it to the text node, whose escaped text is decoded and
    /// stripped of carriage returns before it is pooled. Non-empty text takes a second Skip, which
    /// also moves the reader past the closing tag.
    /// </summary>
    private int ReadStringItem(XmlReader reader, bool increase)
    {
        SSTDictionary InnerSST_1;
        string value;
        int index;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (reader.LocalName != "t") { throw new XmlException("t"); }
        InnerSST_1 = asmy.InnerSST;
        reader.Read();
        value = SpreadsheetEnumConverter.DecodeEscapedText(reader.Value);
        value = value.Replace("\r", string.Empty);
        index = InnerSST_1.AddIncrease(value, increase);
        reader.Skip();
        if (!string.IsNullOrEmpty(value))
        {
            reader.Skip();
        }
        return index;
    }
    /// <summary>
    /// Like ReadStringItem, but the decoded text is also returned through text, before carriage
    /// returns are removed. An empty "t" element always adds the empty string with increase set to
    /// true, whatever increase was passed.
    /// </summary>
    private int ReadNamedStringItem(XmlReader reader, bool increase, out string text)
    {
        SSTDictionary InnerSST_1;
        string value;
        int index;
        string innerXml;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (reader.LocalName != "t")
        {
            throw new XmlException("t");
        }
        InnerSST_1 = asmy.InnerSST;
        reader.Read();
        if (reader.NodeType == XmlNodeType.EndElement)
        {
            text = string.Empty;
            reader.Skip();
            return asmy.InnerSST.AddIncrease(string.Empty, true);
        }
        // XmlConvert.DecodeName turns _xHHHH_ escapes back into characters.
        text = innerXml = XmlConvert.DecodeName(reader.Value);
        value = innerXml;
        value = value.Replace("\r", string.Empty);
        index = InnerSST_1.AddIncrease(value, increase);
        reader.Skip();
        reader.Skip();
        return index;
    }
    /// <summary>
    /// Returns null for an empty cellXfs. Otherwise position i of the list holds the id for the
    /// i-th child element, with no parent formats passed in.
    /// </summary>
    private List<int> ReadFormatList(XmlReader reader, List<int> fontIndexes, List<XlsFill> fills, List<XlsBordersCollection> borders, string partName)
    {
        List<int> arrayFormatID;
        CellFormat3 r;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (fontIndexes == null)
        {
            throw new ArgumentNullException("fontIndexes");
        }
        if (fills == null)
        {
            throw new ArgumentNullException("fills");
        }
        if (borders == null)
        {
            throw new ArgumentNullException("borders");
        }
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "cellXfs") { throw new XmlException("formatts" + reader.LocalName); }
        if (reader.IsEmptyElement)
        {
            return null;
        }
        reader.Read();
        arrayFormatID = new List<int>();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                r = this.ReadExtendedFormat(reader, fontIndexes, fills, borders, null, null, partName);
                r = asmy.InnerExtFormats.lge(r);
                arrayFormatID.Add(r.kzs());
            }
            // The Skip runs for every node, so it also steps over whitespace nodes between the
            // entries.
            reader.Skip();
        }
        return arrayFormatID;

    }
    /// <summary>
    /// Reads cellStyleXfs in the same way as ReadFormatList. The difference is that every entry
    /// gets a parent list, which is parentFormats or else the result of CreateDefaultFormat, along
    /// with the flag false. Entries go through lgf rather than lge. An empty element returns null.
    /// </summary>
    private List<int> ReadFormatListWithParent(XmlReader reader, List<int> fontIndexes, List<XlsFill> fills, List<XlsBordersCollection> borders, List<int> parentFormats, string partName)
    {
        List<int> arrayFormatID;
        List<int> formatIds;
        CellFormat3 r;
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (parentFormats != null)
        {
            arrayFormatID = parentFormats;
        }
        else
        {
            arrayFormatID = this.CreateDefaultFormat();
        }
        if (fontIndexes == null)
        {
            throw new ArgumentNullException("fontIndexes");
        }
        if (fills == null)
        {
            throw new ArgumentNullException("fills");
        }
        if (borders == null)
        {
            throw new ArgumentNullException("borders");
        }
        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "cellStyleXfs") { throw new XmlException("formatts" + reader.LocalName); }
        if (reader.IsEmptyElement)
        {
            return null;
        }
        reader.Read();
        formatIds = new List<int>();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                r = this.ReadExtendedFormat(reader, fontIndexes, fills, borders, arrayFormatID, false, partName);
                r = asmy.InnerExtFormats.lgf(r);
                formatIds.Add(r.kzs());
            }
            reader.Skip();
        }
        return formatIds;

    }
}
