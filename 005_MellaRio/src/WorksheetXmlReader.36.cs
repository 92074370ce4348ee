/*
 * Reads workbook-level and worksheet XML elements through a forward-only XmlReader and copies
 * their values into the workbook, its protection and calculation settings, and the current
 * worksheet. Each reader checks that it sits on the expected element and reads its attributes if
 * present. It then leaves the reader past that element so the caller's loop can go on. ReadSheet
 * drives the worksheet path: it stores the sheet in currentWorksheet, and ReadWorksheetElement
 * copies the leading part of the sheet into a stream while pulling column, view and property data
 * into the sheet. The rest is handed on to ReadWorksheet.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using System.IO;
using MellaRio.Core.Interface;

internal partial class WorksheetXmlReader
{
  private void ReadFileVersion(XmlReader reader, FileVersion fileVersion)
  {
    int key = 19;
    if (reader.LocalName != RecordTableEnumerator.b("", key))
      throw new XmlException();
    // Each of the five attributes is optional; a missing one sets its property to null rather than
    // keeping an earlier value.
    fileVersion.ApplicationName = reader.MoveToAttribute(RecordTableEnumerator.b("", key)) ? reader.Value : null;
    fileVersion.BuildVersion = reader.MoveToAttribute(RecordTableEnumerator.b("", key)) ? reader.Value : null;
    fileVersion.LowestEdited = reader.MoveToAttribute(RecordTableEnumerator.b("", key)) ? reader.Value : null;
    fileVersion.LastEdited = reader.MoveToAttribute(RecordTableEnumerator.b("", key)) ? reader.Value : null;
    fileVersion.CodeName = reader.MoveToAttribute(RecordTableEnumerator.b("", key)) ? reader.Value : null;
    // MoveToAttribute leaves the reader on an attribute, so it must return to the element before
    // Skip moves past the whole element.
    reader.MoveToElement();
    reader.Skip();
  }

  private void ReadWorkbookProperties(XmlReader reader)
  {
    int key = 3;
    if (reader == null)
      throw new ArgumentException(RecordTableEnumerator.b("", key));
    if (reader.LocalName != RecordTableEnumerator.b("", key))
      throw new XmlException();
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      workbook.Date1904 = XmlConvert.ToBoolean(reader.Value);
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      workbook.CodeName = reader.Value;
    reader.Skip();
  }

  private void ReadCalculationProperties(XmlReader reader)
  {
    int key = 18;
    if (reader == null)
      throw new ArgumentException(RecordTableEnumerator.b("", key));
    if (reader.LocalName != RecordTableEnumerator.b("", key))
      throw new XmlException();
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      workbook.IsDisplayPrecision = !XmlConvert.ToBoolean(reader.Value);
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      workbook.DataHolder.akkb(reader.Value);
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      workbook.CalculationOptions.CalculationMode = (ExcelCalculationMode) Enum.Parse(typeof (ExcelCalculationMode), reader.Value, true);
    reader.Skip();
  }

  private void ReadWorkbookProtection(XmlReader reader)
  {
    int key = 18;
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    if (reader.LocalName != RecordTableEnumerator.b("", key))
      throw new XmlException();
    bool isStructureLocked = false;
    bool isWindowLocked = false;
    ushort passwordHash = 0;
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      passwordHash = ushort.Parse(reader.Value, NumberStyles.HexNumber, (IFormatProvider) CultureInfo.CurrentCulture);
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      isStructureLocked = XmlConvert.ToBoolean(reader.Value);
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      isWindowLocked = XmlConvert.ToBoolean(reader.Value);
    reader.Read();
    // Protect is called only when at least one lock flag is set, but the hash is always passed on,
    // as 0 when the attribute is absent.
    if (isStructureLocked || isWindowLocked)
      workbook.Protect(isWindowLocked, isStructureLocked);
    workbook.Password.ske(passwordHash);
  }

  private List<Dictionary<string, string>> ReadRecordRows(
    XmlReader reader,
    out int firstRow,
    out int lastRow)
  {
    int key = 5;
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    // Steps from the container start tag to its first child. The loop then runs until the
    // container's end tag.
    reader.Read();
    firstRow = 0;
    lastRow = 0;
    List<Dictionary<string, string>> dictionaryList = new List<Dictionary<string, string>>();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      if (reader.LocalName == RecordTableEnumerator.b("", key))
        dictionaryList.Add(ReadAttributeMap(reader));
      reader.Skip();
    }
    // At least one matching child must have been read, because the first map supplies both row
    // bounds.
    Dictionary<string, string> dictionary = dictionaryList[0];
    string value;
    if (dictionary.TryGetValue(RecordTableEnumerator.b("", key), out value))
      firstRow = XmlConvert.ToInt32(value.Split('=')[0]);
    if (dictionary.TryGetValue(RecordTableEnumerator.b("", key), out value))
      lastRow = XmlConvert.ToInt32(value.Split('=')[0]);
    // Moves past the container's end tag so the caller resumes at the next sibling.
    reader.Skip();
    return dictionaryList;
  }

  private Dictionary<string, string> ReadAttributeMap(XmlReader reader)
  {
    int key = 4;
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    int count = reader.AttributeCount;
    for (int index = 0; index < count; index++)
    {
      reader.MoveToAttribute(index);
      // Names containing the marker are keyed by the text after the colon, and the namespace URI
      // is appended to the value. Dictionary.Add throws if two attributes produce the same key.
      if (reader.Name.Contains(RecordTableEnumerator.b("", key)))
        dictionary.Add(reader.Name.Split(':')[1], reader.Value + RecordTableEnumerator.b("", key) + reader.NamespaceURI);
      else
        dictionary.Add(reader.Name, reader.Value);
    }
    return dictionary;
  }

  public void ReadSheet(
    XmlReader reader,
    XlsWorksheet sheet,
    string sheetPath,
    ref MemoryStream worksheetStream,
    ref MemoryStream remainingStream,
    List<int> styleIndexes,
    Dictionary<string, object> properties,
    Dictionary<int, int> sharedStringIndexes)
  {
    int key = 7;
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    if (sheet == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    if (worksheetStream == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    // Skips leading non-element nodes such as the XML declaration and whitespace to reach the root
    // element.
    while (reader.NodeType != XmlNodeType.Element)
      reader.Read();
    if (reader.LocalName != RecordTableEnumerator.b("", key))
      throw new XmlException(RecordTableEnumerator.b("", key));
    // Enters the root element, so ReadWorksheetElement starts on its first child.
    reader.Read();
    this.currentWorksheet = sheet;
    this.ReadWorksheetElement(reader, sheet, worksheetStream, styleIndexes);
    if (reader.LocalName == RecordTableEnumerator.b("", key))
      this.ReadAttributeMap(reader, (IInternalWorksheet) sheet, styleIndexes, RecordTableEnumerator.b("", key));
    // Shared string indexes are applied only when supplied. The handler lets the sheet report
    // index changes back to the workbook's shared string table.
    if (sharedStringIndexes != null)
      sheet.wz(sharedStringIndexes, new AddIncreaseHandler(sheet.ParentWorkbook.InnerSST.AddIncrease));
    this.ReadWorksheet(reader, sheet, ref remainingStream, sheetPath, properties);
  }

  private void ReadWorksheetElement(
    XmlReader reader,
    XlsWorksheet sheet,
    Stream stream,
    List<int> styleIndexes)
  {
    int key = 5;
    // Every node not consumed here is copied into a new wrapper element, which gives the caller a
    // standalone XML fragment in the stream.
    XmlWriter xmlWriter = UtilityMethods.bva(stream, Encoding.UTF8);
    xmlWriter.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
    // Stops at end of input, at an end tag or at the stopping element name, which is left for the
    // steps in ReadSheet that follow.
    while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement && reader.LocalName != RecordTableEnumerator.b("", key))
    {
      string name = reader.LocalName;
      if (name == RecordTableEnumerator.b("", key))
      {
        this.ReadColumnInfos(reader, sheet, styleIndexes);
        // ReadColumnInfos is followed by one more Read, so it must leave the reader on the
        // element's last node rather than past it.
        reader.Read();
      }
      else if (name == RecordTableEnumerator.b("", key))
      {
        this.ReadSheetProperties(reader, (XlsWorksheetBase) sheet);
      }
      else if (name == RecordTableEnumerator.b("", key))
      {
        this.ReadSheetViews(reader, (XlsWorksheetBase) sheet);
      }
      else if (name == RecordTableEnumerator.b("", key))
      {
        reader.Skip();
      }
      else if (name == RecordTableEnumerator.b("", key))
      {
        this.ReadColumnProperties(reader, sheet);
        this.ReadSheetZeroHeight(reader, sheet);
        // This element is both read into the sheet and copied. The reader must be back on the
        // element because WriteNode copies the node it sits on and then advances past it.
        reader.MoveToElement();
        xmlWriter.WriteNode(reader, false);
      }
      else
      {
        xmlWriter.WriteNode(reader, false);
      }
    }
    xmlWriter.WriteEndElement();
    xmlWriter.Flush();
    // Rewinds so the caller reads the copied fragment from its start.
    stream.Position = 0L;
  }

  private void ReadSheetViews(XmlReader reader, XlsWorksheetBase sheet)
  {
    int key = 8;
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    if (sheet == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    if (reader.LocalName != RecordTableEnumerator.b("", key))
      throw new XmlException(RecordTableEnumerator.b("", key));
    if (!reader.IsEmptyElement)
    {
      reader.Read();
      // ReadSheetView must advance the reader past each element it reads, otherwise this loop
      // would not end.
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        if (reader.LocalName == RecordTableEnumerator.b("", key))
          this.ReadSheetView(reader, sheet);
        else
          reader.Skip();
      }
    }
    // Consumes either the empty element or the end tag of the container.
    reader.Read();
  }

  private void ReadSelection(XmlReader reader, XlsWorksheet sheet)
  {
    int key = 15;
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    if (reader.LocalName != RecordTableEnumerator.b("", key))
      throw new XmlException();
    if (sheet == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    // The attribute text is mapped to a pane through the lookup table and stored as its ushort
    // value.
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      sheet.Pane.fbd((ushort) GetActivePane(reader.Value));
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
    {
      string cell = reader.Value;
      // The cell text is used as a range address on the sheet to set the active cell.
      sheet.SetActiveCell(sheet.Range[cell], false);
    }
    reader.MoveToElement();
    reader.Skip();
  }

  private ActivePaneLookup.ActivePane GetActivePane(string name)
  {
    return ActivePaneLookup.mzc[name];
  }
}
