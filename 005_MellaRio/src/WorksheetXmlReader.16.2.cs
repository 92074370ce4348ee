/*
 * Reads worksheet and style markup with an XmlReader and turns it into workbook objects: VML shape
 * elements become XlsShape instances, string items become shared-string-table indexes, and format
 * lists become registered cell formats. For shapes, one parser is kept per numeric id in arfd, and
 * each new shape is recorded under its textual id in the caller's dictionary. The string readers
 * hand decoded text, or a rich-text CellFormatRecord, to the workbook's InnerSST through
 * AddIncrease and return the index it gives back. The format readers walk the children of a list
 * element, build each one through ReadCellFormats, register it with InnerExtFormats and collect
 * the returned indexes in document order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

internal partial class WorksheetXmlReader
{
    // Methods
    private void ParseShapes(XmlReader reader, ShapeCollectionBase shapes, Dictionary<string, XlsShape> shapesById, Stream layoutStream)
    {
        // Expects the reader on a shape element. A textual shape id is required; the optional spid
        // attribute, when present, decides the numeric id.
        string shapeId = null;
        string spid = null;
        int id;
        ShapeParser parser;
        if (reader == null)
        {
            throw new ArgumentNullException("spid");
        }
        if (shapes == null)
        {
            throw new ArgumentNullException("spid");
        }
        if (shapesById == null)
        {
            throw new ArgumentNullException("spid");
        }
        if (reader.MoveToAttribute(""))
        {
            shapeId = reader.Value;
        }
        if (reader.MoveToAttribute("spid", ""))
        {
            spid = reader.Value;
        }
        // A missing shape id attribute is a hard XmlException; a missing spid is not an error.
        if (shapeId == null)
        {
            throw new XmlException();
        }
        // The spid wins over the shape id. If parsing fails, TryParse leaves id at 0. For example,
        // spid "1025" gives id 1025 whatever the shape id says.
        if (spid != null)
        {
            int.TryParse(spid, out id);
        }
        else
        {
            int.TryParse(shapeId, out id);
        }
        // Reading attributes moved the reader onto an attribute, so it is returned to the element
        // before the parser reads it.
        reader.MoveToElement();
        // Parsers are cached by numeric id, so shapes sharing an id reuse one parser. A new id
        // gets a LegacyShapeParser.
        if (!this.arfd.TryGetValue(id, out parser))
        {
            parser = new LegacyShapeParser();
            this.arfd[id] = parser;
        }
        // A null stream leaves any layout stream already set on the collection in place.
        if (layoutStream != null)
        {
            shapes.ShapeLayoutStream = layoutStream;
        }
        XlsShape shape = parser.ParseShapeType(reader, shapes);
        shape.SetShapeId(id);
        shape.VmlShape = true;
        // The shape is still parsed and given its id, but only the first shape seen with a given
        // textual id is stored in shapesById.
        if (!shapesById.ContainsKey(shapeId))
        {
            shapesById.Add(shapeId, shape);
        }
    }

    /// <summary>
    /// Returns the shared-string index for a rich-text item. Because the increase argument is true,
    /// AddIncrease counts this use.
    /// </summary>
    internal int ReadSharedStringIndex(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("sst");
        }
        if (reader.LocalName != "sst")
        {
            throw new XmlException("sst");
        }
        SSTDictionary innerSST = this.workbook.InnerSST;
        CellFormatRecord record = this.ReadRichText(reader, "sst");
        return innerSST.AddIncrease(record, true);
    }

    private CellFormatRecord ReadRichText(XmlReader reader, string endElementName)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("sst");
        }
        if ((endElementName == null) || (endElementName.Length == 0))
        {
            throw new ArgumentOutOfRangeException("");
        }
        CellFormatRecord record = new CellFormatRecord();
        // The loop runs only while the current node is neither named endElementName nor an end
        // tag. Matching child elements go to ReadRichTextRuns, and every other node is skipped.
        while ((reader.LocalName != endElementName) && (reader.NodeType != XmlNodeType.EndElement))
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else
            {
                if (reader.LocalName == "sst")
                {
                    this.ReadRichTextRuns(reader, record);
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        return record;
    }

    /// <summary>
    /// Concatenates the text of the run children into record. num holds the last font index read,
    /// and startLine holds the text length just before the last text element was appended.
    /// </summary>
    private void ReadRichTextRuns(XmlReader reader, CellFormatRecord record)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("");
        }
        if (record == null)
        {
            throw new ArgumentNullException("");
        }
        int num = -1;
        int startLine = -1;
        reader.Read();
        while ((reader.NodeType != XmlNodeType.EndElement) || (reader.LocalName != "sst"))
        {
            if (reader.LocalName == "")
            {
                num = this.ReadFontIndex(reader, null);
                reader.Skip();
                continue;
            }
            if (reader.LocalName != "t")
            {
                reader.Skip();
                continue;
            }
            if (reader.IsEmptyElement)
            {
                reader.Skip();
                continue;
            }
            // The offset is taken before appending. If the record already holds "ab" and the next
            // text is "cd", startLine is 2.
            startLine = record.GetText().Length;
            reader.Read();
            string str = reader.Value;
            str = str.Replace("t", string.Empty);
            // An empty text node cancels the pending font, so no formatting run is added for it.
            if (string.IsNullOrEmpty(str))
            {
                num = -1;
            }
            record.SetText(record.GetText() + str);
            reader.Skip();
            // Also consumes a closing tag that directly follows the text, so the loop resumes on
            // the next sibling.
            if ((reader.NodeType == XmlNodeType.EndElement) && (reader.LocalName == ""))
            {
                reader.Skip();
            }
        }
        // Moves past the closing tag that ended the loop.
        reader.Skip();
        // Adds at most one run, covering the last text piece to the end. With text "abcd",
        // startLine 2 and num 5, this calls AddFormattingRun(2, 3, 5).
        if ((num >= 0) && (startLine >= 0))
        {
            record.AddFormattingRun(startLine, record.GetText().Length - 1, num);
        }
    }

    /// <summary>
    /// Reads the text node right after an si start tag, decodes it with IconTypeParser.DecodeText
    /// and stores it using the caller's increase flag.
    /// </summary>
    private int ReadPlainText(XmlReader reader, bool increase)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("si");
        }
        if (reader.LocalName != "si")
        {
            throw new XmlException("si");
        }

        SSTDictionary innerSST = this.workbook.InnerSST;
        reader.Read();
        string str = IconTypeParser.DecodeText(reader.Value);
        str = str.Replace("t", string.Empty);
        int num = innerSST.AddIncrease(str, increase);
        // The first Skip passes the text node. The second, done only for non-empty text, passes
        // the following node.
        reader.Skip();
        if (!string.IsNullOrEmpty(str))
        {
            reader.Skip();
        }
        return num;
    }

    /// <summary>
    /// Like ReadPlainText, but it decodes with XmlConvert.DecodeName and also returns the text
    /// through the out parameter.
    /// </summary>
    private int ReadStringValue(XmlReader reader, bool increase, out string text)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("si");
        }
        if (reader.LocalName != "si")
        {
            throw new XmlException("si");
        }
        SSTDictionary innerSST = this.workbook.InnerSST;
        reader.Read();
        // An si with no content yields empty text and is added with increase forced to true,
        // whatever the argument was.
        if (reader.NodeType == XmlNodeType.EndElement)
        {
            text = string.Empty;
            reader.Skip();
            return this.workbook.InnerSST.AddIncrease(string.Empty, true);
        }
        // The out text is the decoded value before Replace, so it can differ from the entry stored
        // in the table.
        text = XmlConvert.DecodeName(reader.Value);
        string entry = text;
        entry = entry.Replace("t", string.Empty);
        int num = innerSST.AddIncrease(entry, increase);
        reader.Skip();
        reader.Skip();
        return num;
    }

    /// <summary>
    /// Expects the reader on a dxfs element. An empty element returns null rather than an empty
    /// list.
    /// </summary>
    private List<int> ReadFormatIndexes(XmlReader reader, List<int> fontIds, List<XlsFill> fills, List<XlsBordersCollection> borders, string context)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("CellXfs");
        }
        if (fontIds == null)
        {
            throw new ArgumentNullException("CellXfs");
        }
        if (fills == null)
        {
            throw new ArgumentNullException("CellXfs");
        }
        if (borders == null)
        {
            throw new ArgumentNullException("CellXfs");
        }
        if ((reader.NodeType != XmlNodeType.Element) || (reader.LocalName != "dxfs"))
        {
            throw new XmlException("Obtained unexpected element." + reader.LocalName);
        }
        if (!(reader.IsEmptyElement))
        {
            reader.Read();
            List<int> formatIds = new List<int>();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // No parent format list or flag is passed here. The index recorded comes from
                    // the object AddFormat returns, not from the object just read.
                    BorderWriter format = this.ReadCellFormats(reader, fontIds, fills, borders, null, null, context);
                    format = this.workbook.InnerExtFormats.AddFormat(format);
                    formatIds.Add(format.GetIndex());
                }
                reader.Skip();
            }
            return formatIds;
        }
        return null;
    }

    /// <summary>
    /// Expects a cellXfs element and returns null when it is empty. Each child format is resolved
    /// against parentIds, or against CreateDefaultFormats when none are given.
    /// </summary>
    private List<int> ReadNestedFormatIndexes(XmlReader reader, List<int> fontIds, List<XlsFill> fills, List<XlsBordersCollection> borders, List<int> parentIds, string context)
    {
        List<int> numList = new List<int>();
        if (reader == null)
        {
            throw new ArgumentNullException("CellXfs");
        }
        List<int> list2 = (parentIds == null) ? this.CreateDefaultFormats() : parentIds;
        if (fontIds == null)
        {
            throw new ArgumentNullException("CellXfs");
        }
        if (fills == null)
        {
            throw new ArgumentNullException("CellXfs");
        }
        if (borders == null)
        {
            throw new ArgumentNullException("CellXfs");
        }
        if ((reader.NodeType != XmlNodeType.Element) || (reader.LocalName != "cellXfs"))
        {
            throw new XmlException("Obtained unexpected element." + reader.LocalName);
        }
        if (!(reader.IsEmptyElement))
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Registered through AddCellFormat, so cell formats and differential formats
                    // go into separate calls on InnerExtFormats.
                    BorderWriter format = this.ReadCellFormats(reader, fontIds, fills, borders, list2, false, context);
                    format = this.workbook.InnerExtFormats.AddCellFormat(format);
                    numList.Add(format.GetIndex());
                }
                reader.Skip();
            }
            return numList;
        }
        return null;
    }

    /// <summary>
    /// Reads a cellStyleXfs element, passing each xf child to ReadStyleRecord together with the
    /// caller's styleFormatIds list.
    /// </summary>
    private void ReadStyleSheet(XmlReader reader, List<int> styleFormatIds)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("");
        }
        if (styleFormatIds == null)
        {
            throw new ArgumentNullException("");
        }
        if ((reader.NodeType != XmlNodeType.Element) || (reader.LocalName != "cellStyleXfs"))
        {
            throw new XmlException("Obtained unexpected element." + reader.Name);
        }
        reader.Read();
        // Existing styles are removed before reading, so the stored styles reflect only this
        // element.
        this.workbook.InnerStyles.Clear();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "xf")
            {
                this.ReadStyleRecord(reader, styleFormatIds);
                reader.Skip();
                continue;
            }
            // For any other child element, the reader advances node by node until it reaches a
            // cellStyleXfs node, then skips it and returns to the outer loop.
            while (true)
            {
                if ((reader.LocalName == "cellStyleXfs") && (reader.NodeType != XmlNodeType.EndElement))
                {
                    reader.Skip();
                    break;
                }
                reader.Read();
                if ((reader.LocalName == "cellStyleXfs") && (reader.NodeType == XmlNodeType.EndElement))
                {
                    reader.Skip();
                    break;
                }
            }
        }
    }
}
