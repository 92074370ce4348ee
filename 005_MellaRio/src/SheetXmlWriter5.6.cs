/*
 * Writes a worksheet's rows and cells as nested XML elements through an XmlTextWriter, taking
 * every element and attribute name from the static table s_b. WriteSheetData2 walks rows and then
 * cells with a SheetCellIterator. For each cell it settles a style, picks a type and text from its
 * CellKind6, and writes any formula itself or through WriteCellElement. Cells whose formula is
 * added to writtenRecords get an index there, so later cells naming the same source cell can point
 * back to it. ResolveCellAddress caches column text per column, and WriteSheetFormat writes one
 * element of sheet-wide sizing attributes.
 */
using System;
using System.Globalization;
using System.Xml;

internal partial class SheetXmlWriter5
{
  /// <summary>
  /// Every element and attribute name written in this class is read from this table, so it must be
  /// filled before any write method runs.
  /// </summary>
  private static string[] s_b;

  private void WriteSheetData2(XmlTextWriter writer)
  {
    int on = 1;
    hyperlinks.ahng.abts.asiy(worksheet);
    writer.WriteStartElement(s_b[on]);
    CellIterator iterator = new SheetCellIterator(worksheet);
    string rowText = null;
    CellRow row = null;
    Cell4 cell = null;
    // Starting at -2 means previousColumn + 1 is -1, so a first cell in column 0 fails the
    // adjacency test (0 != -1) and gets its address written.
    int previousColumn = -2;
    while ((row = iterator.__n5feceb66ffc86f38d952786c()) != null)
    {
      previousColumn = -2;
      // The row text is built once per row and reused as the suffix of every cell address in that
      // row.
      rowText = CodeTranslator.anil(row.akcz + 1);
      writer.WriteStartElement(s_b[on]);
      writer.WriteAttributeString(s_b[on], rowText);
      bool hasRowStyle = row.akds();
      int rowStyle = row.akdr();
      // The row's style is passed on only when akds() reports one, and akee()/akef() only when
      // akdh() is true; otherwise -1 stands in for each.
      if (row.akdh())
      {
        this.WriteCellValue(row, hasRowStyle ? rowStyle : -1, row.akee(), row.akef(), writer);
      }
      else
      {
        this.WriteCellValue(row, hasRowStyle ? rowStyle : -1, -1, -1, writer);
      }
      while ((cell = iterator.__n6b86b273ff34fce19d6b804e()) != null)
      {
        int style = cell.GetStoredPosition();
        // When ubb() is true, a cell with no stored style is dropped, and so is one with style 15
        // when the row has no style and the column lookup also gives 15. A dropped cell writes no
        // element and leaves previousColumn unchanged.
        if (cell.ubb())
        {
          if (style == -1)
          {
            continue;
          }
          if (style == 15 && !hasRowStyle && hyperlinks.ahng.abts.asiy(cell.ube()) == 15)
          {
            continue;
          }
        }
        // A cell without its own style takes the row's style if there is one, otherwise the style
        // looked up for its column.
        if (style == -1)
        {
          if (row.akds())
          {
            style = rowStyle;
          }
          else
          {
            style = hyperlinks.ahng.abts.asiy(cell.ube());
          }
        }
        writer.WriteStartElement(s_b[on]);
        // The address is left out when the cell directly follows the last written one, unless
        // writeFormulaText is set. For example, previous column 3 then column 4 omits it, while
        // column 6 writes it.
        if (writeFormulaText || cell.ube() != previousColumn + 1)
        {
          writer.WriteAttributeString(s_b[on], this.ResolveCellAddress(rowText, cell));
        }
        // Styles -1 and 15 never produce a style attribute. Otherwise the name comes from
        // sharedStrings and is skipped when missing or equal to the table entry.
        if (style != -1 && style != 15)
        {
          object styleEntry = ahse.sharedStrings[style];
          if (styleEntry != null)
          {
            string styleName = (string)styleEntry;
            if (styleName != s_b[on])
            {
              writer.WriteAttributeString(s_b[on], styleName);
            }
          }
        }
        string type = null;
        string text = null;
        bool hasValue = cell.HasCellValue();
        CellKind6 kind = cell.ClassifyValue();
        // Blank has no case here, so type and text stay null and neither a type attribute nor a
        // value element is written.
        switch (kind)
        {
          case CellKind6.Boolean:
            type = s_b[on];
            text = cell.ToBoolean() ? s_b[on] : s_b[on];
            break;
          case CellKind6.Number:
          case CellKind6.DateTime:
            type = s_b[on];
            // The invariant culture keeps the decimal separator a dot whatever the thread culture
            // is. DateTime cells are written as their double value just like numbers.
            text = cell.ToDouble().ToString(CultureInfo.InvariantCulture);
            break;
          case CellKind6.Error:
            type = s_b[on];
            if (cell.GetDisplayValue() != null && s_b[on] != cell.GetDisplayValue().ToString())
            {
              text = cell.GetDisplayValue().ToString();
            }
            else
            {
              text = s_b[on];
            }
            break;
          case CellKind6.String:
          {
            object value = cell.GetValue();
            // A CellReference3 value is written as its index akel. Any value that is neither this
            // nor a string leaves type and text null.
            if (value is CellReference3)
            {
              type = s_b[on];
              int stringIndex = ((CellReference3)value).akel;
              text = CodeTranslator.anil(stringIndex);
            }
            else if (value is string)
            {
              type = s_b[on];
              text = CodeTranslator.angy((string)value);
            }
            break;
          }
        }
        if (type != null && type != s_b[on])
        {
          writer.WriteAttributeString(s_b[on], type);
        }
        // The formula branches are exclusive and are checked in this order.
        if (hasValue)
        {
          if (cell.HasStyleFlag())
          {
            if (cell.HasValue())
            {
              this.WriteCellElement(writer, cell, false, -1);
            }
          }
          else if (cell.HasSharedFormula())
          {
            // The first cell of a shared formula is added to writtenRecords, and the index
            // returned by Add goes into its formula element.
            if (cell.HasExtendedFlag())
            {
              int recordIndex = writtenRecords.Add(cell);
              this.WriteCellElement(writer, cell, true, recordIndex);
            }
            else
            {
              Cell4 source = cell.GetSourceCell();
              int sourceIndex = writtenRecords.IndexOf(source);
              // A dependent cell writes a reference only if its source was recorded earlier in
              // iteration order. If the source was not recorded, IndexOf gives -1 and nothing is
              // written.
              if (sourceIndex != -1)
              {
                writer.WriteStartElement(s_b[on]);
                if (cell.IsEqualTo(source))
                {
                  writer.WriteAttributeString(s_b[on], s_b[on]);
                }
                writer.WriteAttributeString(s_b[on], s_b[on]);
                writer.WriteAttributeString(s_b[on], CodeTranslator.anil(sourceIndex));
                writer.WriteEndElement();
              }
            }
          }
          else if (cell.IsInRange())
          {
            CellProperties properties = cell.Locator();
            if (properties != null)
            {
              writer.WriteStartElement(s_b[on]);
              string reference = CodeTranslator.angx(properties.onl);
              writer.WriteAttributeString(s_b[on], s_b[on]);
              writer.WriteAttributeString(s_b[on], reference);
              writer.WriteAttributeString(s_b[on], properties.onx() ? s_b[on] : s_b[on]);
              writer.WriteAttributeString(s_b[on], properties.onu() ? s_b[on] : s_b[on]);
              // onx() writes both onz() and onw(), onu() alone writes only onz(), and neither
              // writes only onw().
              if (properties.onx())
              {
                writer.WriteAttributeString(s_b[on], properties.onz());
                writer.WriteAttributeString(s_b[on], properties.onw());
              }
              else if (properties.onu())
              {
                writer.WriteAttributeString(s_b[on], properties.onz());
              }
              else
              {
                writer.WriteAttributeString(s_b[on], properties.onw());
              }
              if (properties.onv())
              {
                writer.WriteAttributeString(s_b[on], s_b[on]);
              }
              if (properties.ons())
              {
                writer.WriteAttributeString(s_b[on], s_b[on]);
              }
              writer.WriteEndElement();
            }
          }
          else
          {
            string formula = cell.RawText();
            // A null or empty formula writes no element.
            if (formula != null && formula.Length > 0)
            {
              writer.WriteStartElement(s_b[on]);
              if (cell.IsEqualTo(null))
              {
                writer.WriteAttributeString(s_b[on], s_b[on]);
              }
              string formulaText = CodeTranslator.StripFormulaPrefix(formula);
              writer.WriteString(formulaText);
              writer.WriteEndElement();
            }
          }
        }
        if (text != null)
        {
          // Empty text produces an empty element, while longer text is written as element content.
          if (text.Length <= 0)
          {
            writer.WriteElementString(s_b[on], (string)null);
          }
          else
          {
            writer.WriteStartElement(s_b[on]);
            writer.WriteString(text);
            writer.WriteEndElement();
          }
        }
        writer.WriteEndElement();
        // Only cells that were actually written update previousColumn, so a gap left by skipped
        // cells makes the next cell write its address.
        previousColumn = cell.ube();
      }
      writer.WriteEndElement();
    }
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes one formula element for a cell. A shared formula carries the recordIndex from
  /// writtenRecords, and the range comes from the cell's Binding() before the formula text with its
  /// prefix stripped.
  /// </summary>
  private void WriteCellElement(XmlTextWriter writer, Cell4 cell, bool isShared, int recordIndex)
  {
    int e = 12;
    string formula = cell.RawText();
    writer.WriteStartElement(s_b[e]);
    if (cell.IsEqualTo(null))
    {
      writer.WriteAttributeString(s_b[e], s_b[e]);
    }
    if (isShared)
    {
      writer.WriteAttributeString(s_b[e], s_b[e]);
      writer.WriteAttributeString(s_b[e], CodeTranslator.anil(recordIndex));
    }
    else
    {
      writer.WriteAttributeString(s_b[e], s_b[e]);
    }
    string range = CodeTranslator.angx(cell.Binding().aefb());
    writer.WriteAttributeString(s_b[e], range);
    string formulaText = CodeTranslator.StripFormulaPrefix(formula);
    writer.WriteString(formulaText);
    writer.WriteEndElement();
  }

  /// <summary>
  /// Returns true when there is no previous cell or when the current column does not directly
  /// follow it. For example, previous 2 and current 3 gives false, while current 5 gives true.
  /// </summary>
  private bool AreAdjacentCells(Cell4 current, Cell4 previous)
  {
    if (previous == null)
    {
      return true;
    }
    if (current.ube() != previous.ube() + 1)
    {
      return true;
    }
    return false;
  }

  private string ResolveCellAddress(string rowText, Cell4 cell)
  {
    string column;
    // Column text is computed once per column index and then read back from formulaCache, where a
    // null entry means it has not been cached yet.
    object cached = formulaCache[cell.ube()];
    if (cached == null)
    {
      column = DateConverter.avgp(cell.ube());
      formulaCache[cell.ube()] = column;
    }
    else
    {
      column = (string)cached;
    }
    return column + rowText;
  }

  private void WriteSheetFormat(XmlTextWriter writer)
  {
    int c = 6;
    writer.WriteStartElement(s_b[c]);
    double height = 0d;
    // A zero ardo() leaves height 0. Otherwise the division binds first: ardo 15 and tcl 2 give 15
    // + 2.5 = 17.5.
    if (worksheet.loi().agru().ardo() != 0d)
    {
      height = worksheet.loi().agru().ardo() + 5d / pageState.afos().tcl();
    }
    writer.WriteAttributeString(s_b[c], CodeTranslator.angw(height));
    writer.WriteAttributeString(s_b[c], CodeTranslator.angw(worksheet.loi().agrd()));
    if (!worksheet.loi().agrs())
    {
      writer.WriteAttributeString(s_b[c], s_b[c]);
    }
    if (worksheet.loi().agrt())
    {
      writer.WriteAttributeString(s_b[c], s_b[c]);
    }
    // agqx() and agrg() are written only when nonzero.
    if (worksheet.loi().agqx() != 0)
    {
      writer.WriteAttributeString(s_b[c], CodeTranslator.FormatNumber(worksheet.loi().agqx()));
    }
    if (worksheet.loi().agrg() != 0)
    {
      writer.WriteAttributeString(s_b[c], CodeTranslator.FormatNumber(worksheet.loi().agrg()));
    }
    writer.WriteEndElement();
  }
}

internal enum CellKind6
{
  Boolean = 0,
  Number = 1,
  Error = 2,
  Blank = 3,
  DateTime = 4,
  String = 5
}
