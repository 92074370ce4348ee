/*
 * Each method here reads one XML element into a new CellKey, which is added to the workbook's
 * render-state collection before any child is read. Each one walks the element's children until it
 * reaches the parent's end tag. Non-element nodes and unmatched children are skipped; the others
 * go to ReadStringValue plus a CodeMapper parser, or to the nested readers ReadChildElements,
 * ReadSpreadsheetElement and ReadChartPart. Non-empty chart children become ChartNode objects
 * attached to the key in the workbook's cell list. After consuming the end tag, each method
 * settles the key's kind and passes it to ApplyColorMode.
 */
using System.Collections.Generic;
using System.Collections;

internal partial class SheetXmlReader
{
  /// <summary>
  /// The key starts as kind Value, and a matching child can change that. Tokens are appended in the
  /// order their children appear, so reordering the XML changes the token sequence.
  /// </summary>
  private void ReadWorksheet(System.Xml.XmlTextReader reader)
  {
    string kindText = (string) null;
    string secondText = (string) null;
    string modeText = (string) null;
    string numberText = (string) null;
    string firstText = (string) null;
    string flagText = (string) null;
    string tokenText = (string) null;
    // The key is registered before its children are parsed, so the nested readers that receive it
    // work on an object that is already in the collection.
    CellKey key = new CellKey(this.workbook.RenderStateValue());
    this.workbook.RenderStateValue().Add(key);
    key.SetKind(RecordKind2.Value);
    new System.Text.StringBuilder(20);
    // Read steps from the start tag onto its first child. The loop only ends if every branch moves
    // the reader past the whole child; a branch that left the reader in place would spin forever.
    reader.Read();
    while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
    {
      // MoveToContent skips whitespace, comments and processing instructions, but text nodes are
      // still not elements, so the next test skips them too.
      reader.MoveToContent();
      if (reader.NodeType != System.Xml.XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      if (reader.LocalName == "")
      {
        kindText = this.ReadStringValue(reader);
        // A null result leaves the kind unchanged.
        if (kindText != null)
        {
          if (kindText == "")
            key.SetKind(RecordKind2.Value);
          else if (kindText == "")
            key.SetKind(RecordKind2.Empty);
        }
      }
      else if (reader.LocalName == "")
      {
        secondText = this.ReadStringValue(reader);
        if (secondText != null)
          key.SetSecondValue(CodeMapper.ParseInvariantInt(secondText));
      }
      else if (reader.LocalName == "")
      {
        modeText = this.ReadStringValue(reader);
        if (modeText != null)
          key.AddToken(CodeMapper.ParseCellMode(modeText));
      }
      else if (reader.LocalName == "")
      {
        numberText = this.ReadStringValue(reader);
        if (numberText != null)
          key.AddToken(CodeMapper.ParseInvariantDouble(numberText));
      }
      else if (reader.LocalName == "")
      {
        firstText = this.ReadStringValue(reader);
        if (firstText != null)
          key.SetFirstValue(CodeMapper.ParseInvariantInt(firstText));
      }
      else if (reader.LocalName == "")
      {
        this.ReadChildElements(reader, key.GetPrimaryItems());
      }
      else if (reader.LocalName == "")
      {
        flagText = this.ReadStringValue(reader);
        if (flagText != null)
          key.SetFlag(flagText != "");
      }
      else if (reader.LocalName == "")
      {
        this.ReadSpreadsheetElement(reader, key);
      }
      else if (reader.LocalName == "")
      {
        tokenText = this.ReadStringValue(reader);
        if (tokenText != null)
          key.AddToken(CodeMapper.ParseInvariantInt(tokenText));
      }
      else if (reader.LocalName == "")
      {
        // An empty chart element is skipped, so it never creates or attaches a ChartNode.
        if (reader.IsEmptyElement)
        {
          reader.Skip();
        }
        else
        {
          ChartNode chart = new ChartNode(this.workbook, this.workbook);
          this.ReadChartPart(reader, chart, null);
          this.workbook.Cells().Attach(key, chart);
        }
      }
      else
      {
        reader.Skip();
      }
    }
    // ReadEndElement consumes the parent's closing tag, so the caller resumes after this element.
    reader.ReadEndElement();
    this.workbook.ApplyColorMode(key.GetKind());
  }

  /// <summary>
  /// The kind is set to None only for now. The kind child's text is kept and resolved by
  /// ResolveFlag after the loop, so that child may appear at any point among its siblings. If it is
  /// absent, the initial kindName is resolved instead.
  /// </summary>
  private void ReadSharedString(System.Xml.XmlTextReader reader, bool isShared)
  {
    string flagText = (string) null;
    string text = (string) null;
    string widthText = (string) null;
    CellKey key = new CellKey(this.workbook.RenderStateValue());
    this.workbook.RenderStateValue().Add(key);
    key.SetKind(RecordKind2.None);
    string kindName = "";
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(20);
    reader.Read();
    while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      if (reader.NodeType != System.Xml.XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      if (reader.LocalName == "")
      {
        kindName = this.ReadStringValue(reader);
      }
      else if (reader.LocalName == "")
      {
        flagText = this.ReadStringValue(reader);
        if (flagText != null)
          key.SetFlag(flagText != "");
      }
      else if (reader.LocalName == "")
      {
        this.ReadSpreadsheetElement(reader, key);
      }
      else if (reader.LocalName == "")
      {
        // The secondary-items marker is set before reading, so it stays set even when the child
        // has no items.
        key.SetHasSecondaryItems(true);
        this.ReadChildElements(reader, key.GetSecondaryItems());
      }
      else if (reader.LocalName == "")
      {
        text = this.ReadStringValue(reader);
        if (text != null)
        {
          // The joining string is appended only after a piece has already been collected, so it
          // never comes first. For pieces A, B and C the result is A, join, B, join, C.
          if (stringBuilder.Length > 0)
            stringBuilder.Append("");
          stringBuilder.Append(text);
        }
      }
      else if (reader.LocalName == "" && !reader.IsEmptyElement)
      {
        ChartNode chart = new ChartNode(this.workbook, this.workbook);
        this.ReadChartPart(reader, chart, null);
        this.workbook.Cells().Attach(key, chart);
      }
      else if (reader.LocalName == "")
      {
        widthText = this.ReadStringValue(reader);
        // The width goes to the workbook as a whole, not to this key.
        if (widthText != null)
          this.workbook.SetDefaultWidth(CodeMapper.ParseInvariantInt(widthText));
      }
      else
      {
        reader.Skip();
      }
    }
    reader.ReadEndElement();
    key.SetKind(CodeMapper.ResolveFlag(kindName, isShared));
    this.nameLookup.Add((object) key, (object) stringBuilder.ToString());
    this.workbook.ApplyColorMode(key.GetKind());
  }

  /// <summary>
  /// Spreadsheet children become CellValue2 entries. An entry whose Position is -1 takes the
  /// position of the entry before it, and the first such entry gets 0. For example, positions 3,
  /// -1, 5, -1 become 3, 3, 5, 5.
  /// </summary>
  private void ReadRangeList(System.Xml.XmlTextReader reader, bool isShared)
  {
    string flagText = (string) null;
    string tokenText = (string) null;
    CellKey key = new CellKey(this.workbook.RenderStateValue());
    this.workbook.RenderStateValue().Add(key);
    key.SetKind(RecordKind2.List);
    new System.Text.StringBuilder(20);
    reader.Read();
    System.Collections.ArrayList values = new System.Collections.ArrayList();
    int lastPosition = 0;
    while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      if (reader.NodeType != System.Xml.XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      if (reader.LocalName == "")
      {
        flagText = this.ReadStringValue(reader);
        if (flagText != null)
          key.SetFlag(flagText != "");
      }
      else if (reader.LocalName == "")
      {
        CellValue2 value = this.ReadSpreadsheetElement(reader, key);
        if (value.Position == -1)
          value.Position = lastPosition;
        lastPosition = value.Position;
        values.Add((object) value);
      }
      else if (reader.LocalName == "")
      {
        tokenText = this.ReadStringValue(reader);
        if (tokenText != null)
          key.AddToken(CodeMapper.ParseInvariantInt(tokenText));
      }
      else if (reader.LocalName == "")
      {
        if (reader.IsEmptyElement)
        {
          reader.Skip();
        }
        else
        {
          ChartNode chart = new ChartNode(this.workbook, this.workbook);
          this.ReadChartPart(reader, chart, null);
          this.workbook.Cells().Attach(key, chart);
        }
      }
      else
      {
        reader.Skip();
      }
    }
    reader.ReadEndElement();
    bool flag = false;
    RecordList cells = this.workbook.Cells();
    // The scan covers every cell in the workbook, not just those attached to this key, and stops
    // at the first cell whose span is positive.
    for (int index = 0; index < cells.Count; ++index)
    {
      if (cells.GetAt(index).GetSpan() > 0)
      {
        flag = true;
        break;
      }
    }
    // A positive span anywhere adds a reference token, and otherwise a list token; isShared picks
    // the shared form of either.
    if (flag)
    {
      if (isShared)
        key.AddToken(RecordKind2.SharedReference);
      else
        key.AddToken(RecordKind2.Reference);
    }
    else
    {
      if (isShared)
        key.AddToken(RecordKind2.SharedList);
      else
        key.AddToken(RecordKind2.List);
    }
    this.workbook.ApplyColorMode(key.GetKind());
    CellValue2 first = null;
    foreach (CellValue2 value in values)
    {
      // Strict less-than keeps the earliest entry on ties. For positions 2, 1, 1, the second entry
      // is chosen.
      if (first == null || value.Position < first.Position)
        first = value;
    }
    // first stays null when no spreadsheet child was read, and then no size is reset.
    if (first != null)
      first.SetSize(first.GetDefaultSize());
  }

  /// <summary>
  /// The key holds Operator only while its children are read; ParseOperator replaces it after the
  /// end tag, using the operator child's text.
  /// </summary>
  private void ReadTextValue(System.Xml.XmlTextReader reader)
  {
    string text = (string) null;
    CellKey key = new CellKey(this.workbook.RenderStateValue());
    this.workbook.RenderStateValue().Add(key);
    key.SetKind(RecordKind2.Operator);
    string operatorName = "";
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(20);
    reader.Read();
    while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      if (reader.NodeType != System.Xml.XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      if (reader.LocalName == "")
      {
        operatorName = this.ReadStringValue(reader);
      }
      else if (reader.LocalName == "")
      {
        this.ReadSpreadsheetElement(reader, key);
      }
      else if (reader.LocalName == "")
      {
        text = this.ReadStringValue(reader);
        if (text != null)
        {
          if (stringBuilder.Length > 0)
            stringBuilder.Append("");
          stringBuilder.Append(text);
        }
      }
      else if (reader.LocalName == "")
      {
        if (reader.IsEmptyElement)
        {
          reader.Skip();
        }
        else
        {
          ChartNode chart = new ChartNode(this.workbook, this.workbook);
          this.ReadChartPart(reader, chart, null);
          this.workbook.Cells().Attach(key, chart);
        }
      }
      else
      {
        reader.Skip();
      }
    }
    reader.ReadEndElement();
    key.SetKind(CodeMapper.ParseOperator(operatorName));
    // The joined text of the text children is stored against the key, and is an empty string if
    // there were none.
    this.nameLookup.Add((object) key, (object) stringBuilder.ToString());
    this.workbook.ApplyColorMode(key.GetKind());
  }
}
