/*
 * Serializes workbook window settings and per-sheet view settings from the chart model's
 * evaluation context into an XML part, through one XmlTextWriter kept in a field. WriteDocument
 * creates the writer, adds a part entry to the caller's list and opens the root element. Control
 * then goes down through WriteOuterSection, WriteInnerSection and WriteFormatDetails, and each one
 * wraps the next in its own element. WriteFormatDetails writes settings of the active sheet and
 * calls WriteStyleList, which writes one WriteCellFormat block for each sheet in index order.
 * Every setting goes through WriteValueElement as an element with name and type attributes and a
 * text value. WriteDocument must run first, because every other method uses the writer it creates.
 */
using System.Collections;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class XmlSpreadsheetWriter
{
    /// <summary>
    /// Set by the constructor; only its Context is read, and that is copied into context.
    /// </summary>
    private ChartModel model;

    /// <summary>
    /// Source of the sheet collection and the workbook options that every write method reads.
    /// </summary>
    private EvaluationContext context;

    /// <summary>
    /// Null until WriteDocument assigns it, so calling any other write method first fails on this
    /// field.
    /// </summary>
    private XmlTextWriter writer;

    internal XmlSpreadsheetWriter(ChartModel model)
    {
        this.model = model;
        context = model.Context;
    }

    internal void WriteDocument(ArrayList parts, WriteOptions options)
    {
        // Creates the writer for this part from the options; everything that follows writes into
        // it.
        writer = SpreadsheetWriter2.CreateXmlPart(RecordTableEnumerator.b("", 6), options);
        PartEntry entry = new PartEntry(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        // The part entry goes into the caller's list before any content is written, so the list
        // names this part even while its content is still being produced.
        parts.Add(entry);
        // Writes the XML declaration, which must come before the root element.
        writer.WriteStartDocument();
        writer.WriteStartElement(RecordTableEnumerator.b("", 6));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), null, RecordTableEnumerator.b("", 6));
        // Second level of nesting; the two WriteEndElement calls below close this element and then
        // the root, in reverse order of opening.
        writer.WriteStartElement(RecordTableEnumerator.b("", 6));
        WriteOuterSection();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
        // Flushes buffered output to the part; the writer is not closed here and stays in the
        // field.
        writer.Flush();
    }

    /// <summary>
    /// Wraps the inner section in one element with a single attribute; WriteDocument is its caller.
    /// </summary>
    internal void WriteOuterSection()
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 17));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), null, RecordTableEnumerator.b("", 17));
        WriteInnerSection();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Same pattern one level deeper, and the element it opens holds the format details.
    /// </summary>
    internal void WriteInnerSection()
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 10));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null, RecordTableEnumerator.b("", 10));
        WriteFormatDetails();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element of workbook-level values, with the per-sheet list nested after the first
    /// value; the active sheet, chosen by the sheet collection's active index, supplies most of the
    /// values.
    /// </summary>
    internal void WriteFormatDetails()
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        WriteValueElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        WriteStyleList();
        WorkbookContext activeSheet = context.GetSheets().GetSheet(context.GetSheets().GetActiveIndex());
        WriteValueElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), activeSheet.GetName());
        // Each boolean getter picks one of two fixed strings, so every value here is written even
        // when it is false.
        WriteValueElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), activeSheet.IsPageBreakPreview() ? RecordTableEnumerator.b("", 7) : RecordTableEnumerator.b("", 7));
        WriteValueElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), activeSheet.ShowsFormulas() ? RecordTableEnumerator.b("", 7) : RecordTableEnumerator.b("", 7));
        WriteValueElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), activeSheet.ShowsGridlines() ? RecordTableEnumerator.b("", 7) : RecordTableEnumerator.b("", 7));
        WriteValueElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), activeSheet.ShowsHeaders() ? RecordTableEnumerator.b("", 7) : RecordTableEnumerator.b("", 7));
        Color gridColor = activeSheet.GetGridColor();
        // Color.IsEmpty is true only for the default Color struct, so a set grid color takes this
        // branch even when it is black or transparent.
        if (!gridColor.IsEmpty)
        {
            string name = RecordTableEnumerator.b("", 7);
            string type = RecordTableEnumerator.b("", 7);
            Color color = activeSheet.GetGridColor();
            // Masking with 0xFFFFFF keeps the red, green and blue bytes and drops alpha; for
            // example ARGB 0xFF123456 becomes 0x123456, which is 1193046, before formatting.
            WriteValueElement(name, type, NumberFormatter.Format(color.ToArgb() & 0xFFFFFF));
        }
        else
        {
            WriteValueElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        }
        WriteValueElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), context.GetOptions().IsEnabled() ? RecordTableEnumerator.b("", 7) : RecordTableEnumerator.b("", 7));
        WriteValueElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), NumberFormatter.Format(context.GetOptions().GetValue()));
        // Only in page-break preview are three extra values written, and two of them carry the
        // same zoom.
        if (activeSheet.IsPageBreakPreview())
        {
            WriteValueElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
            WriteValueElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), NumberFormatter.Format(activeSheet.GetZoom()));
            WriteValueElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), NumberFormatter.Format(activeSheet.GetZoom()));
        }
        // This value is written only when the sheet is not right-to-left; otherwise the element is
        // left out.
        if (!activeSheet.IsRightToLeft())
        {
            WriteValueElement(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Opens a list element and writes one block for each sheet from index 0 upward; with no sheets
    /// the list element is written empty.
    /// </summary>
    internal void WriteStyleList()
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 1));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), null, RecordTableEnumerator.b("", 1));
        for (int i = 0; i < context.GetSheets().Count; i++)
        {
            WriteCellFormat(context.GetSheets().GetSheet(i));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one block for a sheet: its name, its active cell if any, pane or scroll positions,
    /// then zoom and header settings.
    /// </summary>
    internal void WriteCellFormat(WorkbookContext sheet)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 1));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), null, sheet.GetName());
        string activeCell = sheet.GetActiveCell();
        // The active cell is parsed only when it differs from this fixed string; otherwise no row
        // or column values are written.
        if (activeCell != RecordTableEnumerator.b("", 1))
        {
            int row;
            int column;
            DateConverter.ParseCellReference(activeCell, out row, out column);
            // The column is written before the row, in the reverse of the order in which
            // ParseCellReference returns them.
            WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(column));
            WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(row));
        }
        CellWriter2 pane = sheet.GetPane();
        // With no pane, only the scroll row and scroll column are written, with two fixed values
        // between them.
        if (pane == null)
        {
            WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(sheet.GetScrollRow()));
            WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
            WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
            WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(sheet.GetScrollColumn()));
        }
        else
        {
            // Split mode is 1 for a plain split and 2 when the sheet is frozen, and it is written
            // as a number.
            short splitMode = 1;
            if (sheet.IsFrozen())
            {
                splitMode = 2;
            }
            // A zero split column means only rows are split; the next branch handles a split in
            // both directions, and the last branch handles a column-only split.
            if (pane.GetSplitColumn() == 0)
            {
                WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(splitMode));
                WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
                if (!sheet.IsFrozen())
                {
                    // An unfrozen split position is divided by 15 and rounded half up for
                    // non-negative values; for example 450 gives 30.5, truncated to 30, and 440
                    // gives 29.83, truncated to 29.
                    WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format((int)(pane.GetSplitRow() * 4 / 60f + 0.5)));
                }
                else
                {
                    // When frozen, the pane's top row is written instead of a converted split
                    // distance.
                    WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(pane.GetTopRow()));
                }
                WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
                // With rows split, active pane 1 and active pane 3 each write a value, while pane
                // 2 and any other value write nothing.
                switch (pane.GetActivePane())
                {
                    case 1:
                        WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
                        break;
                    case 2:
                        break;
                    case 3:
                        WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
                        break;
                }
            }
            else if (pane.GetSplitRow() != 0)
            {
                WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(splitMode));
                WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(splitMode));
                if (!sheet.IsFrozen())
                {
                    WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format((int)(pane.GetSplitRow() * 4 / 60f + 0.5)));
                    WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format((int)(pane.GetSplitColumn() * 4 / 60f + 0.5)));
                }
                else
                {
                    WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(pane.GetTopRow()));
                    WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(pane.GetLeftColumn()));
                }
                // With a split in both directions, each of the four panes 0 to 3 writes its own
                // value, and any other number writes nothing.
                switch (pane.GetActivePane())
                {
                    case 0:
                        WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
                        break;
                    case 1:
                        WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
                        break;
                    case 2:
                        WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
                        break;
                    case 3:
                        WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
                        break;
                }
            }
            else
            {
                // Column-only split: a fixed value comes first and split mode second, the reverse
                // of the row-only branch.
                WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
                WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(splitMode));
                WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
                if (!sheet.IsFrozen())
                {
                    WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format((int)(pane.GetSplitColumn() * 4 / 60f + 0.5)));
                }
                else
                {
                    WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(pane.GetLeftColumn()));
                }
                // Only panes 2 and 3 write a value here; panes 0 and 1 and any other value write
                // nothing.
                switch (pane.GetActivePane())
                {
                    case 2:
                        WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
                        break;
                    case 3:
                        WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
                        break;
                }
            }
            // Every pane branch ends by writing the scroll position, followed by the position of
            // the second pane.
            WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(sheet.GetScrollRow()));
            WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(sheet.GetScrollColumn()));
            if (!sheet.IsFrozen())
            {
                WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(pane.GetTopRow()));
                WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(pane.GetLeftColumn()));
            }
            else
            {
                // When frozen, the second pane starts at scroll plus split; for example scroll row
                // 3 with split row 5 gives 8.
                WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(sheet.GetScrollRow() + pane.GetSplitRow()));
                WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(sheet.GetScrollColumn() + pane.GetSplitColumn()));
            }
        }
        // These closing values are written for every sheet, whether or not it has a pane.
        WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
        WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(sheet.GetZoom()));
        // The same zoom is written under two different names.
        WriteValueElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1), NumberFormatter.Format(sheet.GetZoom()));
        string headerName = RecordTableEnumerator.b("", 1);
        string headerType = RecordTableEnumerator.b("", 1);
        string headerValue = sheet.ShowsHeaders() ? RecordTableEnumerator.b("", 1) : RecordTableEnumerator.b("", 1);
        WriteValueElement(headerName, headerType, headerValue);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one setting as an element with name and type attributes and the value as text;
    /// WriteString escapes markup characters in the value.
    /// </summary>
    internal void WriteValueElement(string name, string type, string value)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 12));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), null, name);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), null, type);
        writer.WriteString(value);
        writer.WriteEndElement();
    }
}
