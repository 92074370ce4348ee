/*
 * Reads sections of a spreadsheet XML stream into model objects using a forward-only
 * XmlTextReader. Each element method steps into the current element and loops over its children.
 * It compares each child's local name with strings from RecordTableEnumerator.b, hands recognised
 * children to helper readers, skips everything else and then consumes the closing tag. The readers
 * share this.workbook and this.styleContext for resolving fills and style indexes.
 * ReadNamespaceAttributes instead checks the root element and stores two validated attribute names
 * in fields.
 */
using System.Text.RegularExpressions;
using System.Xml;

internal partial class SheetXmlReader
{
  /// <summary>
  /// Expects the reader on the start tag and leaves it just past the matching end tag.
  /// </summary>
  private void ReadSheetRecords(XmlTextReader reader, OleObject target)
  {
    RunWriter properties = null;
    RunWriter fill = null;
    ShapeLayoutWriter layout = null;
    reader.Read();
    // Every branch must consume its whole child, through a helper or Skip, so that the loop
    // reaches the parent's end tag and does not repeat on the same node.
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
      {
        properties = this.ReadFillProperties(reader);
        if (properties != null)
          properties.ApplyTo(target, this.styleContext);
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19))
      {
        fill = this.ReadFillElement(reader);
        // A fill with no text leaves the target's resource index unchanged. Otherwise the text is
        // resolved against the workbook and mapped to an index through the style context.
        if (fill.CurrentText != null)
        {
          fill.Resolve(this.workbook, false);
          target.SetResourceIndex(CodeMapper.CollectItems(fill.CurrentText, this.styleContext));
        }
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) && !reader.IsEmptyElement)
      {
        layout = this.ReadShapeStyle(reader);
        if (layout != null)
          layout.WriteLayout(this.workbook, target);
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) && !reader.IsEmptyElement)
      {
        // A nested element is read by this same method, applied to the target's canvas instead of
        // the target. The recursion returns with the nested end tag consumed.
        this.ReadSheetRecords(reader, target.GetCanvas());
      }
      else
      {
        reader.Skip();
      }
    }
    reader.ReadEndElement();
  }

  private void ReadValueElement(XmlTextReader reader, ShapeProperties properties)
  {
    // An empty element has no end tag, so calling ReadEndElement on it would fail. Skip moves past
    // it instead.
    if (reader.IsEmptyElement)
    {
      reader.Skip();
      return;
    }
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
      {
        string size = this.ReadStringValue(reader);
        if (size != null)
        {
          // Any size value that is present marks the properties as locked, whatever number it
          // parses to.
          properties.IsLocked = true;
          properties.FontSize = CodeMapper.ParseInvariantDouble(size);
        }
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
      {
        string state = this.ReadStringValue(reader);
        // Only the two compared strings change IsSelected. Any other value, including a missing
        // one, leaves it as it was.
        if (state == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
          properties.IsSelected = true;
        else if (state == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
          properties.IsSelected = false;
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
      {
        string altValue = this.ReadStringValue(reader);
        properties.AltValue = CodeMapper.ParseInvariantDouble(altValue);
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
      {
        string numericValue = this.ReadStringValue(reader);
        properties.NumericValue = CodeMapper.ParseInvariantDouble(numericValue);
      }
      else
      {
        reader.Skip();
      }
    }
    reader.ReadEndElement();
  }

  private void ReadCellElement(XmlTextReader reader, CellFormat5 format)
  {
    // The cell stays null until the index child is read. Flag and style children that come before
    // it are ignored by the null checks.
    CellInfo cell = null;
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Skip();
        continue;
      }
      if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
      {
        string indexText = this.ReadStringValue(reader);
        if (indexText != null)
        {
          int index = CodeMapper.ParseInvariantInt(indexText);
          cell = format.GetEntries().GetItem(index);
        }
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
      {
        string flag = this.ReadStringValue(reader);
        // Any value other than the compared string sets the flag. Nothing ever clears it.
        if (cell != null && flag != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
          cell.SetFlag(true);
      }
      else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
      {
        RunWriter fill = this.ReadFillElement(reader);
        if (fill.CurrentText != null && cell != null)
        {
          fill.Resolve(this.workbook, false);
          cell.SetStyleIndex(CodeMapper.CollectItems(fill.CurrentText, this.styleContext));
        }
      }
      else
      {
        reader.Skip();
      }
    }
    reader.ReadEndElement();
    // The element must contain an index child that resolves to an entry. Otherwise reading ends
    // with an invalid-value error, after the end tag has already been consumed.
    if (cell == null)
      this.ThrowInvalidValue(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
  }

  private void ReadNamespaceAttributes(XmlTextReader reader)
  {
    // From here on, the reader returns significant whitespace nodes and drops insignificant
    // whitespace.
    reader.WhitespaceHandling = WhitespaceHandling.Significant;
    reader.MoveToContent();
    string formulaName = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
    string valueName = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
    string formulaPattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
    string valuePattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
    // Both attribute names must match their patterns, otherwise InvalidData is thrown. A missing
    // attribute gives null, which Regex.IsMatch rejects with an ArgumentNullException.
    if (!Regex.IsMatch(formulaName, formulaPattern))
      throw new FormulaException(ErrorCode3.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
    if (!Regex.IsMatch(valueName, valuePattern))
      throw new FormulaException(ErrorCode3.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
    XmlNameTable nameTable = reader.NameTable;
    // NameTable.Add returns the name table's own instance of each string. Later comparisons
    // against these fields can therefore work by reference.
    this.formulaAttributeName = nameTable.Add(formulaName);
    this.valueAttributeName = nameTable.Add(valueName);
    // The root element's name is checked only after the two attribute names have been stored.
    if (reader.NodeType != XmlNodeType.Element || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
      throw new FormulaException(ErrorCode3.InvalidData, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
  }
}
