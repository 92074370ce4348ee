/*
 * Reads an XML element that describes a drawing shape and its text, and turns it into pixel bounds
 * plus a list of TextRun entries, each holding text and an optional font. ReadRuns stores the
 * reader in a field and hands nested elements to ReadTextValues and ReadFormattedRuns, which
 * append to the same ArrayList. Only ReadRuns sets that field, so it must run before the other
 * two. Each reading method consumes its element through the end tag, leaving the reader just past
 * it. For text-box shapes, ApplyRuns then writes the gathered runs into the shape's text
 * attributes.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RichTextParser
{
  /// <summary>
  /// Set by ReadRuns and read by ReadTextValues and ReadFormattedRuns, so those two work only
  /// inside a ReadRuns call.
  /// </summary>
  private System.Xml.XmlTextReader reader;
  private WorkbookContext4 context;

  internal RichTextParser(WorkbookContext4 context)
  {
    this.context = context;
  }

  internal void ReadRuns(DrawingShape shape, System.Xml.XmlTextReader xmlReader)
  {
    this.reader = xmlReader;
    string styleId = (string) null;
    int left = 0;
    int top = 0;
    int width = 0;
    int height = 0;
    // A bound with no matching attribute stays 0. Each present bound is converted with
    // ParseToPixels at the context's Dpi.
    if (xmlReader.HasAttributes)
    {
      while (xmlReader.MoveToNextAttribute())
      {
        string localName = xmlReader.LocalName;
        if (localName == RecordTableEnumerator.b("", 2))
          continue;
        if (localName == RecordTableEnumerator.b("", 2))
          styleId = xmlReader.Value;
        else if (localName == RecordTableEnumerator.b("", 2))
          left = SpreadsheetTextHelper.ParseToPixels(this.context.Dpi, xmlReader.Value);
        else if (localName == RecordTableEnumerator.b("", 2))
          top = SpreadsheetTextHelper.ParseToPixels(this.context.Dpi, xmlReader.Value);
        else if (localName == RecordTableEnumerator.b("", 2))
          width = SpreadsheetTextHelper.ParseToPixels(this.context.Dpi, xmlReader.Value);
        else if (localName == RecordTableEnumerator.b("", 2))
          height = SpreadsheetTextHelper.ParseToPixels(this.context.Dpi, xmlReader.Value);
      }
      // Returns the reader from its last attribute to the element, so IsEmptyElement and Read
      // below act on the element itself.
      xmlReader.MoveToElement();
    }
    // Bounds are set even when the element turns out to have no content.
    shape.SetRawBounds(left, top, width, height);
    if (xmlReader.IsEmptyElement)
    {
      xmlReader.Skip();
      return;
    }
    xmlReader.Read();
    FontInfo4 font = (FontInfo4) null;
    if (styleId != null)
    {
      CellStyle3 style = (CellStyle3) this.context.StyleTable[(object) styleId];
      if (style != null && style.Font != null)
        font = style.Font;
    }
    // With no style id, an unknown style, or a style without a font, the workbook's first font is
    // the default.
    if (font == null)
      font = this.context.Workbook.GetFonts().GetFont(0);
    ArrayList runs = new ArrayList();
    // Two child element names are handed to the helper readers; other elements are skipped whole.
    // Bare text nodes become runs with no font, which take the default font later in ApplyRuns.
    while (xmlReader.NodeType != XmlNodeType.EndElement)
    {
      xmlReader.MoveToContent();
      if (xmlReader.NodeType == XmlNodeType.EndElement)
        break;
      if (xmlReader.NodeType == XmlNodeType.Element)
      {
        string name = xmlReader.LocalName.ToLower();
        if (name == RecordTableEnumerator.b("", 2))
          this.ReadTextValues(runs);
        else if (name == RecordTableEnumerator.b("", 2))
          this.ReadFormattedRuns(runs, font);
        else
          xmlReader.Skip();
      }
      else
      {
        if (xmlReader.NodeType == XmlNodeType.Text)
        {
          TextRun run = new TextRun();
          run.Text = xmlReader.Value;
          runs.Add((object) run);
        }
        xmlReader.Skip();
      }
    }
    xmlReader.ReadEndElement();
    // Nothing is applied when no runs were found or the element had no style id, even though the
    // bounds are already set.
    if (runs.Count == 0 || styleId == null)
      return;
    // Only shapes whose GetAlignment is NodeKind.TextBox get their text attributes filled.
    if (shape.GetAlignment() == NodeKind.TextBox)
      this.ApplyRuns(runs, ((File2) (object) shape).GetContent().GetTextAttributes(), font);
  }

  internal void ReadTextValues(System.Collections.ArrayList values)
  {
    if (this.reader.IsEmptyElement)
    {
      this.reader.Skip();
      return;
    }
    string styleId = (string) null;
    // The text of the previous run gets a fixed suffix before this block adds its own runs.
    if (values.Count != 0)
    {
      TextRun last = (TextRun) values[values.Count - 1];
      last.Text = last.Text + RecordTableEnumerator.b("", 14);
      values[values.Count - 1] = (object) last;
    }
    if (this.reader.HasAttributes)
    {
      while (this.reader.MoveToNextAttribute())
      {
        if (this.reader.LocalName == RecordTableEnumerator.b("", 14))
          styleId = this.reader.Value;
      }
    }
    FontInfo4 font = (FontInfo4) null;
    // An empty style id is treated the same as a missing one, so the runs get a null font.
    if (styleId != null && styleId != "")
    {
      CellStyle3 style = (CellStyle3) this.context.StyleTable[(object) styleId];
      font = style.Font;
    }
    this.reader.Read();
    while (this.reader.NodeType != XmlNodeType.EndElement)
    {
      this.reader.MoveToContent();
      if (this.reader.NodeType == XmlNodeType.EndElement)
        break;
      if (this.reader.NodeType == XmlNodeType.Element)
      {
        if (this.reader.LocalName.ToLower() == RecordTableEnumerator.b("", 14))
          this.ReadFormattedRuns(values, font);
        else
          this.reader.Skip();
      }
      else
      {
        if (this.reader.NodeType == XmlNodeType.Text)
        {
          TextRun run = new TextRun();
          run.Text = this.reader.Value;
          run.Font = font;
          values.Add((object) run);
        }
        this.reader.Skip();
      }
    }
    this.reader.ReadEndElement();
  }

  /// <summary>
  /// Text children become runs that carry the font argument, not any font named by this element's
  /// attributes.
  /// </summary>
  internal void ReadFormattedRuns(System.Collections.ArrayList runs, FontInfo4 font)
  {
    if (this.reader.IsEmptyElement)
    {
      this.reader.Skip();
      return;
    }
    TextRun run = new TextRun();
    if (this.reader.HasAttributes)
    {
      while (this.reader.MoveToNextAttribute())
      {
        if (this.reader.LocalName == RecordTableEnumerator.b("", 15))
          run.Font = (FontInfo4) this.context.FontTable[(object) this.reader.Value];
      }
      this.reader.MoveToElement();
    }
    if (this.reader.IsEmptyElement)
    {
      this.reader.Skip();
      return;
    }
    this.reader.Read();
    while (this.reader.NodeType != XmlNodeType.EndElement)
    {
      this.reader.MoveToContent();
      if (this.reader.NodeType == XmlNodeType.Text)
      {
        run = new TextRun();
        run.Text = this.reader.Value;
        run.Font = font;
        runs.Add((object) run);
      }
      this.reader.Skip();
    }
    this.reader.ReadEndElement();
  }

  /// <summary>
  /// Concatenates every text node in the element's subtree, descending into non-empty child
  /// elements; for example, &lt;a&gt;x&lt;b&gt;y&lt;/b&gt;z&lt;/a&gt; yields "xyz".
  /// </summary>
  private void AppendText(System.Text.StringBuilder text, System.Xml.XmlTextReader xmlReader)
  {
    if (xmlReader.IsEmptyElement)
    {
      xmlReader.Skip();
      return;
    }
    xmlReader.Read();
    while (xmlReader.NodeType != XmlNodeType.EndElement)
    {
      xmlReader.MoveToContent();
      if (xmlReader.NodeType == XmlNodeType.Text)
      {
        text.Append(xmlReader.Value);
        xmlReader.Skip();
      }
      else if (xmlReader.NodeType == XmlNodeType.Element && !xmlReader.IsEmptyElement)
        this.AppendText(text, xmlReader);
      else
        xmlReader.Skip();
    }
    xmlReader.ReadEndElement();
  }

  private void ApplyRuns(System.Collections.ArrayList runs, AttributeInfo target, FontInfo4 defaultFont)
  {
    // A single run sets plain text and one font directly, with no formatted runs.
    if (runs.Count == 1)
    {
      TextRun run = (TextRun) runs[0];
      target.SetText(run.Text);
      target.SetFont(run.Font != null ? run.Font : defaultFont);
    }
    else
    {
      System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
      ArrayList arrayList = new ArrayList();
      for (int index = 0; index < runs.Count; ++index)
      {
        TextRun run = (TextRun) runs[index];
        // Offsets come from the text built so far; for example, runs "Ab" then "cde" give ranges
        // (0, 2) and (2, 3) over "Abcde".
        TextRun2 formattedRun = new TextRun2(stringBuilder.Length, run.Text.Length, this.context.Workbook.GetFonts(), true);
        stringBuilder.Append(run.Text);
        if (run.Font != null)
          formattedRun.GetFont().CopyFrom(run.Font);
        else
          formattedRun.GetFont().CopyFrom(defaultFont);
        arrayList.Add((object) formattedRun);
      }
      target.SetText(stringBuilder.ToString());
      // The default font covers the whole text, while each formatted run carries its own copied
      // font.
      target.SetFont(defaultFont);
      target.SetRuns(arrayList);
    }
  }
}
