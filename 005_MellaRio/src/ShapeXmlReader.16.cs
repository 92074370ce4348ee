/*
 * Reads spreadsheet XML parts, turning shape elements into shape objects, string items into shared
 * string table entries, and format lists into extended format indexes. Shape elements go to a
 * parser cached per shape type in aslp; the result is also recorded by id. String readers append
 * text, and for rich text font ranges, into a CellOptions or plain string, then add it to
 * workbook.InnerSST and return the index. Format readers walk each child element through
 * ReadExtendedFormat and register the result in workbook.InnerExtFormats. Each reader expects the
 * reader to be on the named start element and leaves it past that element.
 */
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal partial class ShapeXmlReader
{
  private void ReadShapeElement(XmlReader reader, ShapeCollectionBase shapes, Dictionary<string, XlsShape> shapesById, Stream layoutStream)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
    if (shapes == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
    if (shapesById == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
    string id = (string) null;
    string shapeTypeValue = (string) null;
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 14)))
      id = reader.Value;
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14)))
      shapeTypeValue = reader.Value;
    // The id attribute is required; the shape type attribute is optional and falls back to the id.
    if (id == null)
      throw new XmlException();
    // int.TryParse writes 0 on failure, so -1 survives only when neither branch runs; a
    // non-numeric type such as "x" yields shapeType 0, not -1.
    int shapeType = -1;
    if (shapeTypeValue != null)
      int.TryParse(shapeTypeValue, out shapeType);
    else
      int.TryParse(id, out shapeType);
    // Moves back from the attribute so the parser starts on the element itself.
    reader.MoveToElement();
    ShapeParser shapeParser;
    // A type with no registered parser gets a DefaultShapeParser, cached so later shapes of that
    // type reuse it.
    if (!this.aslp.TryGetValue(shapeType, out shapeParser))
    {
      shapeParser = new DefaultShapeParser();
      this.aslp[shapeType] = shapeParser;
    }
    // A null stream leaves any layout stream set by an earlier call in place.
    if (layoutStream != null)
      shapes.ShapeLayoutStream = layoutStream;
    XlsShape shape = shapeParser.ParseShapeType(reader, shapes);
    shape.dve(shapeType);
    shape.VmlShape = true;
    // On a duplicate id the shape is still parsed, but the first shape keeps the id in the map.
    if (!shapesById.ContainsKey(id))
      shapesById.Add(id, shape);
  }

  internal int AddSharedStringItem(XmlReader reader)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
    if (reader.LocalName != RecordTableEnumerator.b("", 1))
      throw new XmlException(RecordTableEnumerator.b("", 1));
    SSTDictionary innerSst = this.workbook.InnerSST;
    CellOptions options = this.ReadRichString(reader, RecordTableEnumerator.b("", 1));
    // The rich text object, not a plain string, is the key; the returned value is its index in the
    // table.
    return innerSst.AddIncrease((object) options, true);
  }

  private CellOptions ReadRichString(XmlReader reader, string endTagName)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
    if (endTagName == null || endTagName.Length == 0)
      throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 14));
    CellOptions options = new CellOptions();
    // Stops on the end tag name or any end element; child elements with the run name are read, all
    // other nodes are skipped whole.
    while (reader.LocalName != endTagName && reader.NodeType != XmlNodeType.EndElement)
    {
      if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 14))
        this.ReadRichTextRun(reader, options);
      else
        reader.Skip();
    }
    return options;
  }

  private void ReadRichTextRun(XmlReader reader, CellOptions options)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
    if (options == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 5));
    int fontIndex = -1;
    int startIndex = -1;
    // Steps from the run start tag to its first child.
    reader.Read();
    while (true)
    {
      // The run's own end tag ends the loop, and Skip moves past it.
      if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == RecordTableEnumerator.b("", 5))
      {
        reader.Skip();
        break;
      }
      if (reader.LocalName == RecordTableEnumerator.b("", 5))
      {
        fontIndex = this.ReadFontIndex(reader, (List<int>) null);
        reader.Skip();
      }
      else if (reader.LocalName == RecordTableEnumerator.b("", 5))
      {
        if (reader.IsEmptyElement)
        {
          reader.Skip();
        }
        else
        {
          // The run's text starts where the existing text ends; with 5 characters already there
          // and "abc" appended, the range is 5 to 7.
          startIndex = options.ipx().Length;
          reader.Read();
          string text = reader.Value;
          text = text.Replace(RecordTableEnumerator.b("", 5), string.Empty);
          // Empty text would give the range startIndex to startIndex - 1, so an earlier font is
          // dropped and no range is set; a font read after the text still applies.
          if (string.IsNullOrEmpty(text))
            fontIndex = -1;
          options.ipy(options.ipx() + text);
          reader.Skip();
          // Skip moved past the text node; this second Skip passes the text element's end tag.
          if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == RecordTableEnumerator.b("", 5))
            reader.Skip();
        }
      }
      else
      {
        reader.Skip();
      }
    }
    // A font range is set only when the run had both a font and non-empty text.
    if (fontIndex < 0 || startIndex < 0)
      return;
    options.ipu(startIndex, options.ipx().Length - 1, fontIndex);
  }

  private int ReadTextItem(XmlReader reader, bool addIncrease)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
    if (reader.LocalName != RecordTableEnumerator.b("", 14))
      throw new XmlException(RecordTableEnumerator.b("", 14));
    SSTDictionary innerSst = this.workbook.InnerSST;
    reader.Read();
    string s = ConditionalFormatTypeParser.aczf(reader.Value);
    s = s.Replace(RecordTableEnumerator.b("", 14), string.Empty);
    int index = innerSst.AddIncrease((object) s, addIncrease);
    // For empty content Read already sits on the end tag, so one Skip leaves the element; for
    // non-empty text the first Skip passes the text node and the second the end tag.
    reader.Skip();
    if (!string.IsNullOrEmpty(s))
      reader.Skip();
    return index;
  }

  private int ReadSimpleString(XmlReader reader, bool addIncrease, out string text)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
    if (reader.LocalName != RecordTableEnumerator.b("", 3))
      throw new XmlException(RecordTableEnumerator.b("", 3));
    SSTDictionary sstDictionary = this.workbook.InnerSST;
    reader.Read();
    // An element with no content adds an empty string, always with true whatever addIncrease is.
    if (reader.NodeType == XmlNodeType.EndElement)
    {
      text = string.Empty;
      reader.Skip();
      return this.workbook.InnerSST.AddIncrease((object) string.Empty, true);
    }
    string name = XmlConvert.DecodeName(reader.Value);
    // The out text is the decoded value before the Replace, so it can differ from the string
    // stored in the table.
    text = name;
    string s = name.Replace(RecordTableEnumerator.b("", 3), string.Empty);
    int num = sstDictionary.AddIncrease((object) s, addIncrease);
    reader.Skip();
    reader.Skip();
    return num;
  }

  private List<int> ReadFormatIndexes(
    XmlReader reader,
    List<int> fontIndexes,
    List<XlsFill> fills,
    List<XlsBordersCollection> borders,
    string parentStyle)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
    if (fontIndexes == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
    if (fills == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
    if (borders == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
    if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 0))
      throw new XmlException(RecordTableEnumerator.b("", 0) + reader.LocalName);
    // An empty element gives null, not an empty list.
    if (reader.IsEmptyElement)
      return (List<int>) null;
    reader.Read();
    List<int> intList = new List<int>();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      if (reader.NodeType == XmlNodeType.Element)
      {
        // No parent indexes and an unset flag are passed, unlike the nested reader below; list
        // order matches child order.
        CellFormat4 format = this.ReadExtendedFormat(reader, fontIndexes, fills, borders, (List<int>) null, new bool?(), parentStyle);
        format = this.workbook.InnerExtFormats.leu(format);
        intList.Add(format.GetExtendedFormatIndex());
      }
      // Skip moves past each node, element or not, so whitespace and text between children are
      // passed over.
      reader.Skip();
    }
    return intList;
  }

  private List<int> ReadNestedFormatIndexes(
    XmlReader reader,
    List<int> fontIndexes,
    List<XlsFill> fills,
    List<XlsBordersCollection> borders,
    List<int> parentIndexes,
    string parentStyle)
  {
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
    // The default list is built before the argument checks, so it is created even when a later
    // check throws.
    List<int> baseIndexes = parentIndexes != null ? parentIndexes : this.CreateDefaultFormatIndexes();
    if (fontIndexes == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
    if (fills == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
    if (borders == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
    if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 6))
      throw new XmlException(RecordTableEnumerator.b("", 6) + reader.LocalName);
    if (reader.IsEmptyElement)
      return (List<int>) null;
    reader.Read();
    List<int> intList = new List<int>();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      if (reader.NodeType == XmlNodeType.Element)
      {
        // Each child is read against the base indexes with the flag false and registered through
        // lev instead of leu.
        CellFormat4 format = this.ReadExtendedFormat(reader, fontIndexes, fills, borders, baseIndexes, new bool?(false), parentStyle);
        format = this.workbook.InnerExtFormats.lev(format);
        intList.Add(format.GetExtendedFormatIndex());
      }
      reader.Skip();
    }
    return intList;
  }
}
