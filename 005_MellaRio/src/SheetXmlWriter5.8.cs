/*
 * Writes a worksheet's record tables to XML through an XmlTextWriter. WriteRecords opens two
 * wrapper elements, stores the result of CountEntries in elementCount and passes each table that
 * passes MatchRecordText(true) to WriteNode. WriteCellElement builds one cell element whose
 * attributes and child content depend on the cell's ScriptArea, and it hands session content to
 * WriteChildren, which in turn writes border entries through WriteBorder. The full flag picks
 * between two element variants and decides which attributes and trailing children appear. Every
 * element and attribute name comes from RecordTableEnumerator.b, using a key fixed per method.
 */
using System;
using System.Xml;
using MellaRio.Base.Drawing;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.FormattingModel;
using MellaRio.Base;
using MellaRio.Core.Spreadsheet.Shapes.Group;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Shapes.Comment;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.PdfColorSpaces;
using MellaRio.Core.Spreadsheet.PdfGraphics;
using MellaRio.Core.Spreadsheet.Chart.ChartGroup;
using MellaRio.Core.Spreadsheet.Chart.Data;
using MellaRio.Core.Spreadsheet.Charts.Formatting;
using MellaRio.Core.Spreadsheet.Chart;

internal partial class SheetXmlWriter5
{
  internal void WriteRecords(XmlTextWriter writer)
  {
    int num = 8;
    // With no record tables, nothing is written at all, not even the wrapper elements.
    if (this.worksheet.GetRecordTables().Count == 0)
      return;
    writer.WriteStartElement(RecordTableEnumerator.b("", num));
    writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
    writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
    writer.WriteStartElement(RecordTableEnumerator.b("", num));
    // elementCount is set before any table is written, so it holds this pass's count while the
    // loop runs.
    this.elementCount = this.CountEntries();
    for (int index = 0; index < this.worksheet.GetRecordTables().Count; ++index)
    {
      RecordTable record = this.worksheet.GetRecordTables().GetAt(index);
      // A table for which MatchRecordText(true) is false is skipped and produces no output.
      if (record.MatchRecordText(true))
        this.WriteNode(writer, record, true);
    }
    // These two calls close the inner and outer elements opened above, so the start and end calls
    // stay balanced.
    writer.WriteEndElement();
    writer.WriteEndElement();
  }

  /// <summary>
  /// Returns null when no attribute should be written, and the caller then omits it. Area 0 yields
  /// the token description of Kind unless Kind is 6. Areas 8 to 11 each yield a fixed name, and
  /// every other area returns null.
  /// </summary>
  private string GetCellValue(CellRecord11 cell)
  {
    int num = 11;
    string str = null;
    if (cell.GetAreaType() == (ScriptArea) 0)
    {
      if (cell.Kind != (ValueKind) 6)
        str = CodeTranslator.DescribeToken(cell.Kind);
    }
    else if (cell.GetAreaType() == (ScriptArea) 8)
      str = RecordTableEnumerator.b("", num);
    else if (cell.GetAreaType() == (ScriptArea) 9)
      str = RecordTableEnumerator.b("", num);
    else if (cell.GetAreaType() == (ScriptArea) 10)
      str = RecordTableEnumerator.b("", num);
    else if (cell.GetAreaType() == (ScriptArea) 11)
      str = RecordTableEnumerator.b("", num);
    return str;
  }

  /// <summary>
  /// Produces one cell reference from the smallest coordinates over all ranges. The row is the
  /// minimum of every Left and Right, and the column is the minimum of every Bottom and Top. For
  /// example, a single range with Left 4, Right 9, Top 2 and Bottom 7 gives row 4 and column 2, and
  /// the text is the column name for 2 followed by "5", because the row is made one-based. With no
  /// ranges, the starting values stay unchanged.
  /// </summary>
  private string GetRangeAddress(RecordTable table)
  {
    int column = 16383;
    int row = 1048575;
    for (int index = 0; index < table.Ranges.Count; ++index)
    {
      CellBounds bounds = (CellBounds) table.Ranges[index];
      if (bounds.Left < row)
        row = bounds.Left;
      if (bounds.Right < row)
        row = bounds.Right;
      if (bounds.Bottom < column)
        column = bounds.Bottom;
      if (bounds.Top < column)
        column = bounds.Top;
    }
    return DateConverter.ToColumnName(column) + CodeTranslator.IntToText(row + 1);
  }

  private void WriteCellElement(XmlTextWriter writer, CellRecord11 cell, string name, int styleIndex, bool full)
  {
    int num = 14;
    ScriptArea area = cell.Area;
    // The full flag selects which of the two start-element variants is used.
    if (full)
      writer.WriteStartElement(RecordTableEnumerator.b("", num));
    else
      writer.WriteStartElement(RecordTableEnumerator.b("", num));
    writer.WriteAttributeString(RecordTableEnumerator.b("", num), CodeTranslator.FormatScriptArea(area));
    string text = cell.GetText();
    // This attribute takes the cell text for a layered cell in full form. Otherwise it takes the
    // cell's own style index when that is non-zero, or else the styleIndex argument. For example,
    // a cell style of 0 with styleIndex 3 writes "3".
    if (cell.IsLayered() && full)
      writer.WriteAttributeString(RecordTableEnumerator.b("", num), text);
    else if (cell.GetStyleIndex() != 0)
      writer.WriteAttributeString(RecordTableEnumerator.b("", num), CodeTranslator.IntToText(cell.GetStyleIndex()));
    else
      writer.WriteAttributeString(RecordTableEnumerator.b("", num), CodeTranslator.IntToText(styleIndex));
    // A format index of -1 means none. The index is written here only in the short form, because
    // the full form deals with it at the end.
    if (cell.GetFormatIndex() != -1 && !full)
      writer.WriteAttributeString(RecordTableEnumerator.b("", num), CodeTranslator.IntToText(cell.GetFormatIndex()));
    string value = this.GetCellValue(cell);
    if (value != null)
      writer.WriteAttributeString(RecordTableEnumerator.b("", num), value);
    if (cell.HasFormula())
      writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
    // Area-specific attributes are all added before any child content, since XmlTextWriter only
    // accepts attributes on an element before its content starts.
    switch (area)
    {
      case (ScriptArea) 5:
        FlagRecord3 flags = cell.GetFlags();
        if (flags.GetValue() != 0)
          writer.WriteAttributeString(RecordTableEnumerator.b("", num), CodeTranslator.IntToText(flags.GetValue()));
        if (flags.IsDefault())
          writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
        if (flags.IsSet())
          writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
        break;
      case (ScriptArea) 8:
      case (ScriptArea) 9:
      case (ScriptArea) 10:
      case (ScriptArea) 11:
        string formula = cell.GetFormula();
        // The formula attribute is written only when the formula is null, at most one character
        // long, or does not begin with '='. A formula such as "=A1" is not written here.
        if (formula == null || formula.Length <= 1 || formula[0] != '=')
          writer.WriteAttributeString(RecordTableEnumerator.b("", num), formula);
        break;
      case (ScriptArea) 16:
        string kind = CodeTranslator.DescribeToken(cell.GetResultKind());
        writer.WriteAttributeString(RecordTableEnumerator.b("", num), kind);
        break;
      case (ScriptArea) 17:
        LayerState state = cell.GetLayerState();
        if (!state.Visible())
          writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
        if (state.Locked())
          writer.WriteAttributeString(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
        if (state.Level() != 0)
          writer.WriteAttributeString(RecordTableEnumerator.b("", num), CodeTranslator.IntToText(cell.GetLayerState().Level()));
        break;
    }
    // Child content follows. For areas 0 and 1 the value text is written, and the comment is added
    // only for kinds 0 and 7.
    switch (area)
    {
      case (ScriptArea) 0:
      case (ScriptArea) 1:
        this.WriteTextElement(writer, cell.GetValueText(), full);
        if (cell.Kind == (ValueKind) 0 || cell.Kind == (ValueKind) 7)
          this.WriteTextElement(writer, cell.GetComment(), full);
        break;
      case (ScriptArea) 2:
        this.WriteRowElement(writer, cell);
        break;
      case (ScriptArea) 3:
        this.WriteCellElement(writer, cell, full);
        if (!full)
          this.WriteInlineString(writer, cell, text);
        break;
      case (ScriptArea) 4:
        this.WriteChildren(writer, cell, full);
        break;
      default:
        string valueText = cell.GetValueText();
        this.WriteTextElement(writer, valueText, full);
        // In full form, formula areas 8 to 11 also write the formula as a text element after the
        // value text.
        if (full && (area == (ScriptArea) 8 || area == (ScriptArea) 9 || area == (ScriptArea) 10 || area == (ScriptArea) 11))
        {
          string formulaText = cell.GetFormula();
          this.WriteTextElement(writer, formulaText, full);
        }
        break;
    }
    // Full form always ends with one more child. It is an empty element when the format index is
    // -1; otherwise the cell's extension is written through ExtensionWriter.
    if (full)
    {
      if (cell.GetFormatIndex() == -1)
        writer.WriteElementString(RecordTableEnumerator.b("", num), "");
      else
        this.ExtensionWriter.WriteExtension(writer, cell.GetExtension(), RecordTableEnumerator.b("", num));
    }
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes the session element. When the session has items, a fixed attribute value is used;
  /// otherwise its Layout is formatted. It then writes each entry through WriteStyleElement with
  /// the last argument false.
  /// </summary>
  private void WriteChildren(XmlTextWriter writer, CellRecord11 cell, bool full)
  {
    int num1 = 15;
    ReportSession session = cell.GetSession();
    if (full)
      writer.WriteStartElement(RecordTableEnumerator.b("", num1));
    else
      writer.WriteStartElement(RecordTableEnumerator.b("", num1));
    if (cell.GetSession().HasItems())
      writer.WriteAttributeString(RecordTableEnumerator.b("", num1), RecordTableEnumerator.b("", num1));
    else
      writer.WriteAttributeString(RecordTableEnumerator.b("", num1), CodeTranslator.FormatFunctionKind(session.Layout()));
    if (!session.Visible())
      writer.WriteAttributeString(RecordTableEnumerator.b("", num1), RecordTableEnumerator.b("", num1));
    if (session.Frozen())
      writer.WriteAttributeString(RecordTableEnumerator.b("", num1), RecordTableEnumerator.b("", num1));
    for (int index = 0; index < session.Entries().Count; ++index)
    {
      ChildNode2 entry = session.Entries().GetEntry(index);
      this.WriteStyleElement(writer, entry, full, false);
    }
    // Border items are written only when the session has items and the full form is requested.
    if (session.HasItems() && full)
    {
      for (int index = 0; index < session.items.Count; ++index)
      {
        BorderInfo border = session.items.GetItem(index);
        this.WriteBorder(writer, border);
      }
    }
    writer.WriteEndElement();
  }

  /// <summary>
  /// Writes one element per border, with the border value as hex colour text and its index as text.
  /// </summary>
  private void WriteBorder(XmlTextWriter writer, BorderInfo border)
  {
    int num = 8;
    writer.WriteStartElement(RecordTableEnumerator.b("", num));
    writer.WriteAttributeString(RecordTableEnumerator.b("", num), CodeTranslator.ColorToHex(border.Value()));
    writer.WriteAttributeString(RecordTableEnumerator.b("", num), CodeTranslator.IntToText(border.Index()));
    writer.WriteEndElement();
  }
}
