/*
 * Turns spreadsheet XML into workbook objects: border collections, and rows with their cells.
 * Every reader method expects the forward-only reader on its own start element, reads attributes
 * with MoveToAttribute, returns with MoveToElement, then walks the children until an EndElement.
 * ReadBordersCollections hands each child to ReadBordersCollection, which calls ReadBorderSide
 * once per side element. ReadRow fills the row format and passes each cell child to ReadCell,
 * carrying a column counter between them. All of them share the workbook field, and rows and cells
 * turn style positions into XF indexes through the styles list.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorkbookXmlReader
{
  /// <summary>解析边框集合</summary>
  private List<XlsBordersCollection> ReadBordersCollections(XmlReader reader)
  {
    int key = 0;
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    List<XlsBordersCollection> list = new List<XlsBordersCollection>();
    // The input must be an element with the expected name, or an XmlException is thrown with the
    // local name that was found.
    if (reader.NodeType != XmlNodeType.Element)
      throw new XmlException(RecordTableEnumerator.b("", key) + reader.LocalName);
    if (reader.LocalName != RecordTableEnumerator.b("", key))
      throw new XmlException(RecordTableEnumerator.b("", key) + reader.LocalName);
    reader.Read();
    // The loop leaves the reader on the parent's EndElement without consuming it. Each child
    // element is consumed by ReadBordersCollection, and any other node is stepped over.
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      if (reader.NodeType == XmlNodeType.Element)
      {
        if (reader.LocalName != RecordTableEnumerator.b("", key))
          throw new XmlException(RecordTableEnumerator.b("", key) + reader.LocalName);
        XlsBordersCollection pair = this.ReadBordersCollection(reader);
        list.Add(pair);
      }
      else
      {
        reader.Read();
      }
    }
    return list;
  }

  /// <summary>解析边框</summary>
  private XlsBordersCollection ReadBordersCollection(XmlReader reader)
  {
    int key = 5;
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    if (reader.NodeType != XmlNodeType.Element)
      throw new XmlException(RecordTableEnumerator.b("", key) + reader.LocalName);
    if (reader.LocalName != RecordTableEnumerator.b("", key))
      throw new XmlException(RecordTableEnumerator.b("", key) + reader.LocalName);
    // The two diagonal flags are read first and applied later, when the single diagonal side
    // element arrives. If either attribute is absent, its flag stays false.
    XlsBordersCollection bordersCollection = new XlsBordersCollection((ApplicationImplementation) workbook.AppImplementation, workbook, true);
    bool diagonalUp = false;
    bool diagonalDown = false;
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      diagonalUp = XmlConvert.ToBoolean(reader.Value);
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      diagonalDown = XmlConvert.ToBoolean(reader.Value);
    reader.MoveToElement();
    // An empty element yields a collection with no sides set. The Read moves the reader past the
    // element.
    if (reader.IsEmptyElement)
    {
      reader.Read();
      return bordersCollection;
    }
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      if (reader.NodeType == XmlNodeType.Element)
      {
        XLSXBorderIndex borderType;
        CellBorder style = this.ReadBorderSide(reader, out borderType);
        // One diagonal element becomes two borders. The clone gives DiagonalUp and DiagonalDown
        // separate objects, so each can get its own show flag without touching the other.
        if (borderType == XLSXBorderIndex.diagonal)
        {
          CellBorder border = (CellBorder) style.Clone();
          style.SetShowDiagonal(diagonalUp);
          border.SetShowDiagonal(diagonalDown);
          bordersCollection.SetBorder(BordersLineType.DiagonalUp, (IBorder) style);
          bordersCollection.SetBorder(BordersLineType.DiagonalDown, (IBorder) border);
        }
        else
        {
          // This is a plain numeric cast, so the XLSXBorderIndex values of non-diagonal sides must
          // line up with BordersLineType.
          BordersLineType type = (BordersLineType) borderType;
          bordersCollection.SetBorder(type, (IBorder) style);
        }
      }
      // ReadBorderSide returns either on the side's EndElement or, for an empty side, on its start
      // element. This Read steps past it in both cases.
      reader.Read();
    }
    // Consumes the collection's own EndElement.
    reader.Read();
    return bordersCollection;
  }

  /// <summary>解析边框样式</summary>
  private CellBorder ReadBorderSide(XmlReader reader, out XLSXBorderIndex borderType)
  {
    int key = 4;
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    if (reader.NodeType != XmlNodeType.Element)
      throw new XmlException(RecordTableEnumerator.b("", key) + reader.NodeType);
    // The side kind comes from the element name, parsed ignoring case. A name with no matching
    // enum member makes Enum.Parse throw.
    borderType = (XLSXBorderIndex) Enum.Parse(typeof (XLSXBorderIndex), reader.LocalName, true);
    CellBorder border = new CellBorder();
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
    {
      XLSXBorderLineStyle xlsxBorderLineStyle = (XLSXBorderLineStyle) Enum.Parse(typeof (XLSXBorderLineStyle), reader.Value, true);
      // The line style is also a numeric cast between two enums, so their values must correspond.
      border.SetLineStyle((LineStyleType) xlsxBorderLineStyle);
    }
    reader.MoveToElement();
    if (reader.IsEmptyElement)
      return border;
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", key))
        this.ReadColorAttributes(reader, border.GetColor());
      reader.Read();
    }
    // For a non-empty side, the method returns with the reader on that side's EndElement.
    return border;
  }

  /// <summary>解析行信息</summary>
  private int ReadRow(
    XmlReader reader,
    IInternalWorksheet sheet,
    List<int> styles,
    string cellTag,
    int previousRow)
  {
    int key = 1;
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    if (sheet == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    if (reader.LocalName != RecordTableEnumerator.b("", key))
      throw new XmlException(RecordTableEnumerator.b("", key));
    int index = 0;
    int xfIndex = workbook.DefaultXFIndex;
    int defaultPrintRowHeight = sheet.DefaultPrintRowHeight;
    bool formatted = false;
    // When the row attribute is missing, the row takes previousRow unchanged. When it is present,
    // it also replaces the value that is returned.
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      previousRow = index = XmlConvert.ToInt32(reader.Value);
    else
      index = previousRow;
    // The format is fetched at index - 1. For example, a row numbered 5 uses format slot 4.
    CellFormat rowFormat = WorksheetHelper.GetRowFormat(sheet, index - 1, true);
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      rowFormat.SetHidden(XmlConvert.ToBoolean(reader.Value));
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      formatted = XmlConvert.ToBoolean(reader.Value);
    else
      formatted = false;
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      rowFormat.SetCustomHeight(XmlConvert.ToBoolean(reader.Value));
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      rowFormat.SetOutlineLevel(XmlConvert.ToUInt16(reader.Value));
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
    {
      double height = XmlConvert.ToDouble(reader.Value);
      // Heights above 409.5 are capped. The value is then multiplied by 20 and truncated: 15
      // becomes 300, and 500 is capped to 409.5, giving 8190.
      if (height > 409.5)
        height = 409.5;
      defaultPrintRowHeight = (int) (height * 20d);
      rowFormat.SetBadFontHeight(true);
    }
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      xfIndex = styles[XmlConvert.ToInt32(reader.Value)];
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      rowFormat.SetCollapsed(XmlConvert.ToBoolean(reader.Value));
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      rowFormat.SetThickTop(XmlConvert.ToBoolean(reader.Value));
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      rowFormat.SetThickBottom(XmlConvert.ToBoolean(reader.Value));
    rowFormat.SetXFIndex((ushort) xfIndex);
    rowFormat.SetHeight((ushort) defaultPrintRowHeight);
    // A negative FirstRow means no row has been recorded yet, so the first row read sets it.
    if (sheet.FirstRow < 0 || sheet.FirstRow > index)
      sheet.FirstRow = index;
    if (sheet.LastRow < index)
      sheet.LastRow = index;
    reader.MoveToElement();
    // Column counting starts at 1. ReadCell returns the column it actually used, which may come
    // from an explicit cell reference, and the increment assigns the next column to a following
    // cell that has no reference. A cell at column 3 makes the next implicit cell column 4.
    int column = 1;
    if (!reader.IsEmptyElement)
    {
      reader.Read();
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        if (reader.LocalName == cellTag)
        {
          column = this.ReadCell(reader, sheet, styles, index, column);
          column++;
        }
        // Skip steps off whatever node ReadCell left the reader on, or passes over the whole
        // subtree of a child that is not a cell.
        reader.Skip();
      }
    }
    // The formatted flag is applied only after all cells are read.
    rowFormat.SetFormatted(formatted);
    return previousRow;
  }

  /// <summary>解析对应行的单元格</summary>
  private int ReadCell(
    XmlReader reader,
    IInternalWorksheet sheet,
    List<int> styles,
    int row,
    int column)
  {
    int key = 10;
    if (reader == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    if (sheet == null)
      throw new ArgumentNullException(RecordTableEnumerator.b("", key));
    bool flag = false;
    // The row and column passed in are used unless the reference attribute overrides both of them.
    int rowIndex = row;
    int columnIndex = column;
    int index = workbook.DefaultXFIndex;
    // A cell with no type attribute is treated as a number.
    CellTypes.CellType cellType = CellTypes.CellType.Number;
    XlsCellRecordCollection records = sheet.CellRecords;
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      CellReference.Parse(reader.Value, out rowIndex, out columnIndex);
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      index = styles[XmlConvert.ToInt32(reader.Value)];
    if (reader.MoveToAttribute(RecordTableEnumerator.b("", key)))
      cellType = this.ParseCellType(reader.Value);
    reader.MoveToElement();
    if (!reader.IsEmptyElement)
    {
      reader.Read();
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        if (reader.LocalName == RecordTableEnumerator.b("", key))
        {
          string inlineString = string.Empty;
          int stringIndex = this.ReadSharedString(reader, out inlineString);
          SSTDictionary sst = workbook.InnerSST;
          records.SetSingleStringValue(rowIndex, columnIndex, index, stringIndex);
          // A non-null inline string is also stored on the active sheet under the cell's name, and
          // the workbook is marked as having inline strings.
          if (inlineString != null)
          {
            string cellName = CellReference.GetCellName(columnIndex, rowIndex);
            this.ActiveSheet().InlineStrings.Add(cellName, inlineString);
            if (!workbook.HasInlineStrings)
              workbook.HasInlineStrings = true;
          }
          sst.RemoveDecrease(stringIndex);
          flag = true;
        }
        if (reader.LocalName == RecordTableEnumerator.b("", key))
        {
          this.ReadCell(reader, sheet, rowIndex, columnIndex, index);
          flag = true;
        }
        if (reader.LocalName == RecordTableEnumerator.b("", key))
        {
          // For a non-empty value element, Read moves onto its content node, so reader.Value holds
          // the text. For an empty element, Value is read on the element itself.
          bool isEmptyElement = reader.IsEmptyElement;
          if (!isEmptyElement)
            reader.Read();
          // A cell that already has a formula gets its cached result through SetFormulaValue.
          // Otherwise the typed value is written as a cell record.
          if (WorksheetHelper.HasFormula(sheet, rowIndex, columnIndex))
            this.SetFormulaValue(sheet, cellType, reader.Value, rowIndex, columnIndex);
          else
            this.SetCellValue(cellType, reader.Value, records, rowIndex, columnIndex, index);
          flag = true;
          if (!isEmptyElement)
            reader.Skip();
        }
        reader.Skip();
      }
    }
    // A cell whose recognized children set no value is still recorded. An external worksheet gets
    // a numeric value, and any other sheet gets a blank cell that keeps the style index.
    if (!flag)
    {
      if (records.sheet is XlsExternWorksheet)
        this.SetCellValue(CellTypes.CellType.Number, RecordTableEnumerator.b("", key), records, rowIndex, columnIndex, index);
      else
        records.SetBlank(rowIndex, columnIndex, index);
    }
    return columnIndex;
  }
}
