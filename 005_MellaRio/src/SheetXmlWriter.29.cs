/*
 * Serializes one sheet entry of a workbook into an XML document through an XmlTextWriter.
 * WriteDocument opens the document and its root element, then chooses one of three writers by the
 * entry's kind (worksheet, chart or macro sheet); any other kind throws. The worksheet path writes
 * sheet names, then formats, then cell data nested as sheet, row and cell elements, with
 * GetCellValue turning each typed cell value into a type tag and text. The chart and macro paths
 * write header strings from the entry and their own format lists. The two fields set by the
 * constructor are the only state the writers share.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class SheetXmlWriter
{
  /// <summary>
  /// Source of everything written: its kind, sheet names, sheets, formats and header strings.
  /// </summary>
  private SheetEntry entry;
  /// <summary>
  /// Read only in WriteFormats, which needs the workbook's number formats to resolve format
  /// strings.
  /// </summary>
  private Workbook5 workbook;

  /// <summary>
  /// Stores both references as given, with no null check, so a null argument fails only when a
  /// writer method uses it.
  /// </summary>
  internal SheetXmlWriter(Workbook5 workbook, SheetEntry entry)
  {
    this.workbook = workbook;
    this.entry = entry;
  }

  /// <summary>
  /// Writes a complete document and flushes it, so the caller's underlying stream holds the full
  /// output when this returns.
  /// </summary>
  internal void WriteDocument(XmlTextWriter writer)
  {
    // Passing true makes the XML declaration carry standalone="yes".
    writer.WriteStartDocument(true);
    writer.WriteStartElement(anbg.z("\\n\n^\u0004\u000F;\u001Awd{)", (short) 43));
    writer.WriteAttributeString(anbg.z("\\n\n^\u0004\u000F;\u001Awd{)", (short) 43), ValueFormatter.XmlNamespace);
    CellKind5 kind = this.entry.GetKind();
    // A kind other than these three throws SpreadsheetException with NotSupported, and the kind
    // value is appended to the message text.
    if (kind == CellKind5.Worksheet)
      this.WriteWorksheet(writer);
    else if (kind == CellKind5.Chart)
      this.WriteChartSheet(writer);
    else if (kind == CellKind5.Macro)
      this.WriteMacroSheet(writer);
    else
      throw new SpreadsheetException(ErrorCode.NotSupported, anbg.z("\\n\n^秝秗\u000F;\u001Awd{)", (short) 43) + kind);
    // Ends the root element before ending the document, then Flush pushes any buffered output to
    // the underlying stream.
    writer.WriteEndElement();
    writer.WriteEndDocument();
    writer.Flush();
  }

  private void WriteWorksheet(XmlTextWriter writer)
  {
    writer.WriteStartElement(anbg.z("\"\n\u000B1\u0011W0h2", (short) 43));
    // The four-argument overload passes a prefix and local name with a null namespace URI.
    writer.WriteAttributeString(anbg.z("\"\n\u000B1\u0011W0h2", (short) 43), anbg.z("\"\n\u000B1\u0011W0h2", (short) 43), (string) null, anbg.z("\"\n\u000B1\u0011W0h2", (short) 43));
    writer.WriteAttributeString(anbg.z("\"\n\u000B1\u0011W0秖秐\n\u0010/\u001B\\5j", (short) 43), anbg.z("\"\n\u000B1\u0011W0秖秐\n\u0010/\u001B\\5j", (short) 43));
    // Names, then formats, then cells: this order fixes the order of the child elements.
    this.WriteSheetNames(writer);
    this.WriteFormats(writer);
    this.WriteCells(writer);
    writer.WriteEndElement();
  }

  private void WriteCells(XmlTextWriter writer)
  {
    // Returns without writing anything when there are no names, so an empty worksheet produces no
    // cell container.
    string[] sheetNames = this.entry.GetSheetNames();
    if (sheetNames == null || sheetNames.Length == 0)
      return;
    int sheetCount = sheetNames.Length;
    bool hasSheet = false;
    // A first pass checks that at least one named sheet exists, so the container element is never
    // written empty; for example, names {"A","B"} with neither resolving to a sheet write nothing.
    for (int i = 0; i < sheetCount; i++)
    {
      if (this.entry.GetSheet(sheetNames[i]) != null)
      {
        hasSheet = true;
        break;
      }
    }
    if (!hasSheet)
      return;
    writer.WriteStartElement(anbg.z("\r\u0012\u0012%", (short) 43));
    // The loop index, not a position among non-null sheets, is written as the sheet's number, so a
    // skipped sheet leaves a gap: if sheet 0 is missing, the first element written carries "1".
    for (int index = 0; index < sheetCount; index++)
    {
      RichTextRecord sheet = this.entry.GetSheet(sheetNames[index]);
      if (sheet == null)
        continue;
      writer.WriteStartElement(anbg.z("\r\u0012\u0012%", (short) 43));
      writer.WriteAttributeString(anbg.z("\r\u0012\u0012%", (short) 43), ValueFormatter.FormatInt(index));
      if (sheet.Properties != null)
      {
        // The blank key is looked up in the sheet's properties; the attribute is written only when
        // a value is found, and that value is cast to string.
        object name = sheet.Properties.GetValue(CellKey.Blank);
        if (name != null)
          writer.WriteAttributeString(anbg.z("\r\u0012\u0012%", (short) 43), (string) name);
      }
      if (sheet.HasRows())
      {
        ArrayList rows = sheet.Rows;
        int rowCount = rows.Count;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
          CellNode row = (CellNode) rows[rowIndex];
          writer.WriteStartElement(anbg.z("\r\u0012\u0012%", (short) 43));
          // The stored row index is written plus one, so a row stored as 0 is written as "1".
          writer.WriteAttributeString(anbg.z("\r\u0012\u0012%", (short) 43), ValueFormatter.FormatInt(row.GetRowIndex() + 1));
          if (row.HasCells())
          {
            ArrayList cells = row.GetCells();
            int cellCount = cells.Count;
            for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
            {
              CellRecord6 cell = (CellRecord6) cells[cellIndex];
              writer.WriteStartElement(anbg.z("\r\u0012\u0012%", (short) 43));
              // The cell's name is built from its row's index and its own column, not from its
              // position in the list.
              writer.WriteAttributeString(anbg.z("\r\u0012\u0012%", (short) 43), AddressParser.GetCellName(row.GetRowIndex(), cell.Column));
              string type = (string) null;
              string text = (string) null;
              this.GetCellValue(cell, out type, out text);
              // The type attribute is written only when the type differs from this one string, so
              // cells of that type carry no type attribute.
              if (type != anbg.z("\r\u0012\u0012%", (short) 43))
                writer.WriteAttributeString(anbg.z("\r\u0012\u0012%", (short) 43), type);
              writer.WriteElementString(anbg.z("\r\u0012\u0012%", (short) 43), text);
              writer.WriteEndElement();
            }
          }
          writer.WriteEndElement();
        }
      }
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
  }

  private void GetCellValue(CellRecord6 cell, out string type, out string text)
  {
    object value = cell.Value;
    // Each case assigns both out values, as the language requires of out parameters.
    switch (cell.GetValueType())
    {
      case StepKind.Boolean:
        type = anbg.z("\r\u0012\u0012%", (short) 43);
        text = (bool) value ? anbg.z("\r\u0012\u0012%", (short) 43) : anbg.z("'\u000F:\u001C\u001B", (short) 43);
        break;
      case StepKind.Number:
      // Dates share the number branch, so a date is written as its raw double through
      // FormatDouble.
      case StepKind.Date:
        type = anbg.z("\r\u0012\u0012%", (short) 43);
        text = ValueFormatter.FormatDouble((double) value);
        break;
      case StepKind.Error:
        type = anbg.z("\r\u0012\u0012%", (short) 43);
        // The value is cast to FormulaToken2, and TextHelper turns that token into text.
        text = TextHelper.GetErrorText((FormulaToken2) value);
        break;
      case StepKind.String:
        type = anbg.z("\r\u0012\u0012%", (short) 43);
        text = (string) value;
        break;
      default:
        type = anbg.z("\r\u0012\u0012%", (short) 43);
        // Any other value type falls back to ToString; a null value would throw
        // NullReferenceException here.
        text = value.ToString();
        break;
    }
  }

  private void WriteSheetNames(XmlTextWriter writer)
  {
    string[] strArray = this.entry.GetSheetNames();
    if (strArray == null || strArray.Length == 0)
      return;
    // One child element per name, in the entry's order, each carrying its name as an attribute.
    writer.WriteStartElement(anbg.z(";(%?", (short) 43));
    for (int num = 0; num < strArray.Length; num++)
    {
      string text = strArray[num];
      writer.WriteStartElement(anbg.z(";(%?", (short) 43));
      writer.WriteAttributeString(anbg.z(";(%?", (short) 43), text);
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
  }

  private void WriteFormats(XmlTextWriter writer)
  {
    ArrayList arrayList = this.entry.GetFormats();
    // An empty format list writes no container element; the list is not checked for null before
    // Count is read.
    if (arrayList.Count == 0)
      return;
    writer.WriteStartElement(anbg.z("\"\u001B1\u001A6", (short) 43));
    for (int index = 0; index < arrayList.Count; index++)
    {
      CellFormat6 format = (CellFormat6) arrayList[index];
      writer.WriteStartElement(anbg.z("\"\u001B1\u001A6", (short) 43));
      writer.WriteAttributeString(anbg.z("\"\u001B1\u001A6", (short) 43), format.GetName());
      // The index attribute is written only for 1 through 65534, and it is lowered by one: index 5
      // writes "4", while 0 and 65535 write no index.
      if (format.GetIndex() < 65535 && format.GetIndex() > 0)
        writer.WriteAttributeString(anbg.z("\"\u001B1\u001A6", (short) 43), ValueFormatter.FormatInt(format.GetIndex() - 1));
      // The workbook's number-format table is passed in so the format can resolve its format
      // string; null or empty results are left out.
      string text = format.GetFormatString(this.workbook.Styles.GetNumberFormats());
      if (text != null && text != "")
        writer.WriteAttributeString(anbg.z("\"\u001B1\u001A6", (short) 43), text);
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
  }

  private void WriteChartSheet(XmlTextWriter writer)
  {
    string str1;
    string str2;
    writer.WriteStartElement(anbg.z("(\u001B\u0011$", (short) 43));
    // Both out strings from GetSheetInfo are written as attributes.
    this.entry.GetSheetInfo(out str1, out str2);
    writer.WriteAttributeString(anbg.z("(\u001B\u0011$", (short) 43), anbg.z("(\u001B\u0011$", (short) 43), (string) null, anbg.z("(\u001B\u0011$", (short) 43));
    writer.WriteAttributeString(anbg.z("(\u001B\u0011$", (short) 43), str1);
    writer.WriteAttributeString(anbg.z("(\u001B\u0011$", (short) 43), str2);
    this.WriteChartFormats(writer);
    writer.WriteEndElement();
  }

  private void WriteChartFormats(XmlTextWriter writer)
  {
    ArrayList formats = this.entry.GetFormats();
    if (formats.Count == 0)
      return;
    writer.WriteStartElement(anbg.z("\u000E\u0013\u0000&_jnp", (short) 43));
    for (int index = 0; index < formats.Count; index++)
    {
      CellFormat6 format = (CellFormat6) formats[index];
      writer.WriteStartElement(anbg.z("\u000E\u0013\u0000&_jnp", (short) 43));
      writer.WriteAttributeString(anbg.z("\u000E\u0013\u0000&_jnp", (short) 43), format.GetName());
      // Hidden and built-in flags become attributes only when true; false values are omitted, not
      // written as false.
      if (format.IsHidden())
        writer.WriteAttributeString(anbg.z("\u000E\u0013\u0000&_jnp", (short) 43), anbg.z("\u000E\u0013\u0000&_jnp", (short) 43));
      if (format.IsBuiltIn())
        writer.WriteAttributeString(anbg.z("\u000E\u0013\u0000&_jnp", (short) 43), anbg.z("\u000E\u0013\u0000&_jnp", (short) 43));
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
  }

  private void WriteMacroSheet(XmlTextWriter writer)
  {
    string str1;
    string str2;
    writer.WriteStartElement(anbg.z("(\u001B\u0011$", (short) 43));
    // Unlike the chart path, only the first of the two out strings is written.
    this.entry.GetSheetInfo(out str1, out str2);
    writer.WriteAttributeString(anbg.z("(\u001B\u0011$", (short) 43), anbg.z("(\u001B\u0011$", (short) 43), (string) null, anbg.z("(\u001B\u0011$", (short) 43));
    writer.WriteAttributeString(anbg.z("(\u001B\u0011$", (short) 43), anbg.z("(\u001B\u0011$", (short) 43));
    writer.WriteAttributeString(anbg.z("(\u001B\u0011$", (short) 43), str1);
    this.WriteMacroFormats(writer);
    writer.WriteEndElement();
  }

  private void WriteMacroFormats(XmlTextWriter writer)
  {
    ArrayList strArray = this.entry.GetFormats();
    if (strArray.Count == 0)
      return;
    writer.WriteStartElement(anbg.z("'+%\u0006g-!*", (short) 43));
    for (int index = 0; index < strArray.Count; index++)
    {
      CellFormat6 format = (CellFormat6) strArray[index];
      writer.WriteStartElement(anbg.z("'+%\u0006g-!*", (short) 43));
      writer.WriteAttributeString(anbg.z("'+%\u0006g-!*", (short) 43), format.GetName());
      // Built-in and locked flags become attributes only when true, in that order.
      if (format.IsBuiltIn())
        writer.WriteAttributeString(anbg.z("'+%\u0006g-!*", (short) 43), anbg.z("'+%\u0006g-!*", (short) 43));
      if (format.IsLocked())
        writer.WriteAttributeString(anbg.z("'+%\u0006g-!*", (short) 43), anbg.z("'+%\u0006g-!*", (short) 43));
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
  }
}
