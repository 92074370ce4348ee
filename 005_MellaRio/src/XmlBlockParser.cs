/*
 * Reads one XML element into a record, passing four integer attributes to the record's fql and
 * collecting the element's text into a list of TextItem segments, each a string with an optional
 * FontInfo2. ParseElements stores the reader in a field that ParseCells and ParseChildren then
 * share, so it must run first; those two consume nested elements and add segments to the same
 * list. Once the end tag is consumed, a CellFormat record with an item key and at least one
 * segment has the segments passed to its binding by FillBinding, either as plain text or as
 * concatenated text with a list of runs.
 */
using System.Collections;
using System.Text;
using System.Xml;

internal class XmlBlockParser
{
    /// <summary>
    /// Set only by ParseElements; ParseCells and ParseChildren read from it and each leaves it
    /// positioned just past the element it handled.
    /// </summary>
    private XmlTextReader reader;
    private LoadContext context;

    internal XmlBlockParser(LoadContext loadContext)
    {
      this.context = loadContext;
    }

    internal void ParseElements(RecordBase record, XmlTextReader xmlReader)
    {
      this.reader = xmlReader;
      // Holds the item attribute; if it stays null, FillBinding is never reached even when text
      // was collected.
      string text = (string) null;
      // Each of the four numbers stays zero when its attribute is absent, and fql still receives
      // it.
      int num1 = 0;
      int num2 = 0;
      int index1 = 0;
      int num3 = 0;
      FontInfo2 forgiveSegment = (FontInfo2) null;
      ArrayList childSegments = (ArrayList) null;
      if (xmlReader.HasAttributes)
      {
        while (xmlReader.MoveToNextAttribute())
        {
          string localName;
          if ((localName = xmlReader.LocalName) != null)
          {
            if (localName == "item")
              text = xmlReader.Value;
            else if (localName == "itemPos")
              num1 = NumberParser.abbe(this.context.axje, xmlReader.Value);
            else if (localName == "row")
              num2 = NumberParser.abbe(this.context.axje, xmlReader.Value);
            else if (localName == "col")
              index1 = NumberParser.abbe(this.context.axje, xmlReader.Value);
            else if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
              num3 = NumberParser.abbe(this.context.axje, xmlReader.Value);
          }
        }
        // Moves back from the last attribute to the element so that IsEmptyElement and Read act on
        // the element itself.
        xmlReader.MoveToElement();
      }
      record.fql(num1, num2, index1, num3);
      // An empty element yields no segments, so Skip consumes it and no binding takes place.
      if (xmlReader.IsEmptyElement)
      {
        xmlReader.Skip();
        return;
      }
      xmlReader.Read();
      if (text == null)
      {
        // Without an item key, the fallback font is srk(0) from axjf.aemy().
        forgiveSegment = this.context.axjf.aemy().srk(0);
      }
      else
      {
        // The item key is looked up in axjl, and the same fallback applies when no entry is found
        // or its mti is null.
        CachedEntry refSegment = (CachedEntry) this.context.axjl[(object) text];
        if (refSegment != null && refSegment.mti != null)
          forgiveSegment = refSegment.mti;
        else
          forgiveSegment = this.context.axjf.aemy().srk(0);
      }
      childSegments = new ArrayList();
      // MoveToContent skips whitespace and other non-content nodes, and every branch consumes its
      // node, so each pass moves forward.
      while (xmlReader.NodeType != XmlNodeType.EndElement)
      {
        xmlReader.MoveToContent();
        if (xmlReader.NodeType == XmlNodeType.EndElement)
          break;
        if (xmlReader.NodeType == XmlNodeType.Element)
        {
          string lower = xmlReader.LocalName.ToLower();
          if (lower == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14))
            this.ParseCells(childSegments);
          else if (lower == "forgivesegment")
            this.ParseChildren(childSegments, forgiveSegment);
          else
            xmlReader.Skip();
        }
        else if (xmlReader.NodeType == XmlNodeType.Text)
        {
          // Text placed directly under the element gets no font (xxp stays null), and FillBinding
          // later gives it forgiveSegment.
          TextItem textItem = new TextItem();
          textItem.xxo = xmlReader.Value;
          childSegments.Add((object) textItem);
          xmlReader.Skip();
        }
        else
          xmlReader.Skip();
      }
      xmlReader.ReadEndElement();
      // ReadEndElement has already consumed the end tag, so returning here still leaves the reader
      // just past the element.
      if (childSegments.Count == 0 || text == null)
        return;
      if (record.fsn() == RecordKind3.CellFormat)
        this.FillBinding(childSegments, ((CellFormat) record).akwu().syc(), forgiveSegment);
    }

    internal void ParseCells(ArrayList items)
    {
      if (this.reader.IsEmptyElement)
      {
        this.reader.Skip();
        return;
      }
      string styleName = (string) null;
      if (items.Count != 0)
      {
        // Before the nested element is parsed, a fixed string is added to the end of the previous
        // segment's text, and the changed item is written back into the same list slot.
        TextItem lastItem = (TextItem) items[items.Count - 1];
        lastItem.xxo = lastItem.xxo + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
        items[items.Count - 1] = (object) lastItem;
      }
      if (this.reader.HasAttributes)
      {
        while (this.reader.MoveToNextAttribute())
        {
          string localName;
          if ((localName = this.reader.LocalName) != null && localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
            styleName = this.reader.Value;
        }
      }
      FontInfo2 font = (FontInfo2) null;
      // A null or empty style name skips the axjl lookup, so the text found here has a null font.
      if (styleName != null && styleName != "")
      {
        CachedEntry entry = (CachedEntry) this.context.axjl[(object) styleName];
        font = entry.mti;
      }
      this.reader.Read();
      while (this.reader.NodeType != XmlNodeType.EndElement)
      {
        this.reader.MoveToContent();
        if (this.reader.NodeType == XmlNodeType.EndElement)
          break;
        if (this.reader.NodeType == XmlNodeType.Element)
        {
          string lower = this.reader.LocalName.ToLower();
          // A nested element with this name is handed to ParseChildren together with the font
          // resolved above.
          if (lower == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
            this.ParseChildren(items, font);
          else
            this.reader.Skip();
        }
        else if (this.reader.NodeType == XmlNodeType.Text)
        {
          TextItem textItem = new TextItem();
          textItem.xxo = this.reader.Value;
          textItem.xxp = font;
          items.Add((object) textItem);
          this.reader.Skip();
        }
        else
          this.reader.Skip();
      }
      this.reader.ReadEndElement();
    }

    internal void ParseChildren(ArrayList items, FontInfo2 font)
    {
      if (this.reader.IsEmptyElement)
      {
        this.reader.Skip();
        return;
      }
      TextItem textItem = new TextItem();
      if (this.reader.HasAttributes)
      {
        while (this.reader.MoveToNextAttribute())
        {
          string localName;
          if ((localName = this.reader.LocalName) != null && localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
            textItem.xxp = (FontInfo2) this.context.axjk[(object) this.reader.Value];
        }
        // Moves back from the attributes to the element so that the following Read goes past its
        // start tag.
        this.reader.MoveToElement();
      }
      this.reader.Read();
      while (this.reader.NodeType != XmlNodeType.EndElement)
      {
        this.reader.MoveToContent();
        // Only text nodes become segments and all take the font passed in; Skip drops nested
        // elements along with their whole subtree.
        if (this.reader.NodeType == XmlNodeType.Text)
        {
          textItem = new TextItem();
          textItem.xxo = this.reader.Value;
          textItem.xxp = font;
          items.Add((object) textItem);
        }
        this.reader.Skip();
      }
      this.reader.ReadEndElement();
    }

    private void FillBinding(ArrayList items, BindingHandler binding, FontInfo2 font)
    {
      // A single segment is set as plain text, and its own font wins over the fallback.
      if (items.Count == 1)
      {
        TextItem textItem = (TextItem) items[0];
        binding.vbm(textItem.xxo);
        binding.vbm(textItem.xxp == null ? font : textItem.xxp);
      }
      else
      {
        StringBuilder stringBuilder = new StringBuilder();
        ArrayList runs = new ArrayList();
        for (int index = 0; index < items.Count; ++index)
        {
          TextItem textItem = (TextItem) items[index];
          // Each run starts at the length already built and spans this segment's text; for
          // segments "ab" and "cde" the runs are (0,2) and (2,3) over "abcde".
          RichTextRun run = new RichTextRun(stringBuilder.Length, textItem.xxo.Length, this.context.axjf.aemy(), true);
          stringBuilder.Append(textItem.xxo);
          if (textItem.xxp != null)
            run.alhf().wua(textItem.xxp);
          else
            run.alhf().wua(font);
          runs.Add((object) run);
        }
        // The binding receives the full text, then the fallback font, then the runs, in that
        // order.
        binding.vbm(stringBuilder.ToString());
        binding.vbm(font);
        binding.vbm(runs);
      }
    }
}
