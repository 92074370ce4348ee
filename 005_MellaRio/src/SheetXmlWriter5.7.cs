/*
 * Writes a worksheet's column settings, hyperlinks and record tables as nested XML elements
 * through an XmlTextWriter. WriteRows groups the column plan into runs of adjacent, identically
 * formatted columns, fills the gaps with a customized default column and hands each run to
 * WriteCell, which gets its width from MeasureColumnWidth. WriteTopLevelRows, WriteRowGroups and
 * WriteWorkbookSection each choose record tables from the worksheet and pass them to WriteNode,
 * which writes every record through WriteCellElement. Two fields are shared across these calls:
 * elementCount, set from CountEntries and lowered by one per written record, and textBuffer, which
 * holds the last joined segment text.
 */
using System;
using MellaRio.Core.Spreadsheet.Drawing;
using System.IO.Compression;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Charts.VGraphics;
using MellaRio.Core.Convertion;
using MellaRio.Core.CompoundFile;
using MellaRio.Core.RichText;
using MellaRio.Core.Geometry;
using MellaRio.Core.DocumentObjectModel;
using System.Drawing.Imaging;
using MellaRio.Core.Spreadsheet.PivotTables.Calculation;
using MellaRio.Core.Spreadsheet.Comments;
using Spire.Licensing;

internal partial class SheetXmlWriter5
{
    /// <summary>
    /// Emits nothing when the plan has no columns and no customized default column; otherwise
    /// writes one wrapper element holding a child for every run and gap. The gap arithmetic assumes
    /// the plan's columns come in ascending index order without overlaps.
    /// </summary>
    private void WriteRows(XmlTextWriter writer)
    {
        int key = 18;
        ColumnPlan plan = worksheet.GetColumnSettings().GetPlan();
        if (plan.Count == 0)
        {
            if (plan.DefaultColumn == null || !plan.DefaultColumn.IsCustomized())
            {
                return;
            }
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        CellRecord5 defaultColumn = plan.DefaultColumn;
        int limit = 16383;
        if (defaultColumn != null)
        {
            if (!defaultColumn.IsCustomized())
            {
                defaultColumn = null;
            }
            else
            {
                // The default column is copied because SetIndex is later called on it for each
                // gap, and this keeps the plan's own default record from being re-indexed. Its
                // index becomes the limit, so gap filling never starts before the default column's
                // position.
                CellRecord5 copy = new CellRecord5(defaultColumn.GetIndex(), worksheet, plan.GetDefaultStyle(), defaultColumn);
                defaultColumn = copy;
                limit = copy.GetIndex();
            }
        }
        int next = 0;
        int index = 0;
        while (index < plan.Count)
        {
            CellRecord5 current = plan.GetColumn(index);
            // A gap before the current column is filled with the default column only when the
            // current column lies past the limit. Example: limit 5, next 3, current 10 gives next
            // 5, and span 10-5-1 = 4 covers indices 5 to 9.
            if (current.GetIndex() - next != 0 && defaultColumn != null && current.GetIndex() > limit)
            {
                if (next < limit)
                {
                    next = limit;
                }
                defaultColumn.SetIndex(next);
                WriteCell(writer, defaultColumn, current.GetIndex() - next - 1);
            }
            current.GetStyleIndex();
            // Counts how many following columns continue the run, meaning the next index and the
            // same format. Example: columns 2, 3 and 4 share a format and 6 differs, so span is 2,
            // the run covers 2 to 4 and next becomes 5.
            int span = 0;
            index++;
            while (index < plan.Count)
            {
                CellRecord5 following = plan.GetColumn(index);
                if (following.GetIndex() != current.GetIndex() + span + 1 || !current.HasSameFormat(following))
                {
                    // Steps back onto the column that broke the run so the outer index++ below
                    // lands on it. When the inner loop ends at the end of the plan, no step back
                    // happens and the outer loop simply ends.
                    index--;
                    break;
                }
                span++;
                index++;
            }
            WriteCell(writer, current, span);
            next = current.GetIndex() + span + 1;
            index++;
        }
        // Fills from just after the last written column to the upper bound 16383, again not
        // starting before the limit. Example: next 20, limit 5 gives span 16383-20 = 16363,
        // covering 20 to 16383.
        if (defaultColumn != null && next <= 16383)
        {
            if (next < limit)
            {
                next = limit;
            }
            defaultColumn.SetIndex(next);
            WriteCell(writer, defaultColumn, 16383 - next);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a single element for a run that starts at column's index and continues for span more
    /// columns. Attributes are written in a fixed order, and the optional ones appear only when
    /// their condition holds.
    /// </summary>
    private void WriteCell(XmlTextWriter writer, CellRecord5 column, int span)
    {
        int key = 18;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        // Indices are stored from zero but written from one, so index 4 with span 2 is written as
        // first 5 and last 7.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CodeTranslator.FormatIndex(column.GetIndex() + 1));
        string styleName = null;
        int styleIndex = column.GetStyleIndex();
        // A style name is written only when the style index is not 15, 4095 or 0 and the
        // serializer's sharedStrings table holds a string for that index.
        if (styleIndex != 15 && styleIndex != 4095 && styleIndex != 0 && serializer.sharedStrings.ContainsKey(styleIndex))
        {
            styleName = (string)serializer.sharedStrings[styleIndex];
        }
        int last = column.GetIndex() + 1 + span;
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CodeTranslator.FormatIndex(last));
        // The pixel width from MeasureColumnWidth is divided by the workbook character width,
        // which gives a fractional character count. For example, 75 pixels at a character width of
        // 7 gives about 10.71.
        double width = (double)MeasureColumnWidth(column) / pageState.GetWorkbook().GetCharWidth();
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CodeTranslator.FormatNumber(width));
        if (styleName != null)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), styleName);
        }
        // Hidden and best-fit are exclusive here: a hidden column never gets the best-fit
        // attribute, even when both flags are set.
        if (column.IsHidden())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        else if (column.IsBestFit())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        // This attribute is written for every run, whatever the column's flags.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        if (column.GetOutlineLevel() != 0)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CodeTranslator.FormatNumber(column.GetOutlineLevel()));
        }
        if (column.IsCollapsed())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Converts a width in characters to whole pixels, adding rounded half up for non-negative
    /// widths. Example with character width 7: width 10 gives 70+5 = 75. Width 0.5 gives
    /// (int)(0.5*12+0.5) = 6. Both branches give 12 at width 1, so the result is continuous at the
    /// switch point.
    /// </summary>
    private int MeasureColumnWidth(CellRecord5 column)
    {
        Workbook2 workbook = pageState.GetWorkbook();
        double width = column.GetWidth();
        if (width > 1d)
        {
            int pixels = (int)(width * workbook.GetCharWidth() + 0.5);
            int padding = 5;
            return pixels + padding;
        }
        return (int)(width * (workbook.GetCharWidth() + 5) + 0.5);
    }

    /// <summary>
    /// Writes nothing when the link list is null or empty; otherwise writes one child per link
    /// inside a wrapper element.
    /// </summary>
    private void WriteHyperlinks(XmlTextWriter writer)
    {
        int key = 17;
        if (hyperlinks.Links == null)
        {
            return;
        }
        if (hyperlinks.Links.Count == 0)
        {
            return;
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        for (int index = 0; index < hyperlinks.Links.Count; index++)
        {
            Hyperlink link = (Hyperlink)hyperlinks.Links[index];
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CodeTranslator.FormatReference(link.Target.GetRange()));
            // This overload takes a namespace argument, passed as null, unlike the other
            // attributes in this method.
            if (link.Address != null && link.Address.Length > 0)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, link.Address);
            }
            // The location attribute is written only for links whose Kind is 2. The display and
            // tooltip attributes follow only when they are non-empty.
            if (link.Kind == 2)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), link.Target.GetLocation());
            }
            if (link.Target.GetDisplay() != null && link.Target.GetDisplay().Length > 0)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), link.Target.GetDisplay());
            }
            string tooltip = link.Target.GetTooltip();
            if (tooltip != null && tooltip.Length > 0)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), tooltip);
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns one plus the record count of every worksheet table plus the entry count of every
    /// group whose Evaluator is not null. Example: tables with 3 and 4 records and one group with 2
    /// entries give 1+7+2 = 10. The inner loops add one per item and touch nothing else.
    /// </summary>
    private int CountEntries()
    {
        int count = 1;
        for (int tableIndex = 0; tableIndex < worksheet.GetTables().Count; tableIndex++)
        {
            RecordTable table = worksheet.GetTables().GetTable(tableIndex);
            for (int recordIndex = 0; recordIndex < table.RecordCount(); recordIndex++)
            {
                count++;
            }
        }
        if (worksheet.Groups == null)
        {
            return count;
        }
        for (int groupIndex = 0; groupIndex < worksheet.Groups.Count; groupIndex++)
        {
            CellRecord14 group = worksheet.Groups.GetItem(groupIndex);
            if (group.Evaluator == null)
            {
                continue;
            }
            for (int entryIndex = 0; entryIndex < group.Evaluator.Count; entryIndex++)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Writes, without text, each non-empty table from each group's entries that fails
    /// MatchRecordText(false). It does not reset elementCount, so numbering carries on from
    /// whatever value an earlier writer left.
    /// </summary>
    private void WriteRowGroups(XmlTextWriter writer)
    {
        BookContext groups = worksheet.Groups;
        if (groups == null || groups.Count <= 0)
        {
            return;
        }
        for (int groupIndex = 0; groupIndex < groups.Count; groupIndex++)
        {
            CellRecord14 group = groups.GetItem(groupIndex);
            CountEntries();
            RuleCollection3 entries = group.Evaluator;
            if (entries == null || entries.Count == 0)
            {
                continue;
            }
            for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
            {
                RecordTable table = entries.GetEntry(entryIndex).Table;
                // ExtractRecords runs before RecordCount is checked, so the empty-table skip
                // depends on the extracted records.
                table.ExtractRecords();
                if (table.RecordCount() == 0)
                {
                    continue;
                }
                if (!table.MatchRecordText(false))
                {
                    WriteNode(writer, table, false);
                }
            }
        }
    }

    private void WriteTopLevelRows(XmlTextWriter writer)
    {
        if (worksheet.GetTables().Count == 0)
        {
            return;
        }
        // Seeds the shared countdown before any table is written, so the first record written
        // receives the full CountEntries total.
        elementCount = CountEntries();
        for (int tableIndex = 0; tableIndex < worksheet.GetTables().Count; tableIndex++)
        {
            RecordTable table = worksheet.GetTables().GetTable(tableIndex);
            table.ExtractRecords();
            if (table.RecordCount() == 0)
            {
                continue;
            }
            if (!table.MatchRecordText(false))
            {
                WriteNode(writer, table, false);
            }
        }
    }

    /// <summary>
    /// Both branches pass elementCount to WriteCellElement for each record and then lower it by
    /// one, so records across successive tables get descending numbers. With text, the joined
    /// segments are written as a child element after the records; without text, they are written as
    /// an attribute before the records.
    /// </summary>
    private void WriteNode(XmlTextWriter writer, RecordTable table, bool withText)
    {
        int key = 4;
        if (withText)
        {
            if (table.Segments != null && table.Segments.Count > 0)
            {
                // textBuffer is reassigned only when segments exist; otherwise the child text
                // written below is the value the field already held.
                textBuffer = CodeTranslator.JoinSegmentsReversed(table.Segments, 0, table.Segments.Count);
            }
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            if (table.IsMarked)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            string rangeAddress = GetRangeAddress(table);
            for (int recordIndex = 0; recordIndex < table.RecordCount(); recordIndex++)
            {
                CellRecord11 record = table.GetRecordAt(recordIndex);
                WriteCellElement(writer, record, rangeAddress, elementCount, withText);
                elementCount--;
            }
            // This text child is opened after the record loop, so it always follows every record
            // element inside the node.
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            writer.WriteString(textBuffer);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        else
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            if (table.IsMarked)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            if (table.Segments != null && table.Segments.Count > 0)
            {
                textBuffer = CodeTranslator.JoinSegmentsReversed(table.Segments, 0, table.Segments.Count);
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), textBuffer);
            }
            string rangeAddress = GetRangeAddress(table);
            for (int recordIndex = 0; recordIndex < table.RecordCount(); recordIndex++)
            {
                CellRecord11 record = table.GetRecordAt(recordIndex);
                WriteCellElement(writer, record, rangeAddress, elementCount, withText);
                elementCount--;
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// For each section with entries, writes an outer element with two fixed attributes and an
    /// inner element, and both are written even when no table matches. Unlike the other writers,
    /// this loop neither calls ExtractRecords nor skips tables that have no records.
    /// </summary>
    internal void WriteWorkbookSection(XmlTextWriter writer)
    {
        int key = 5;
        if (worksheet.GetSections().Count == 0)
        {
            return;
        }
        for (int sectionIndex = 0; sectionIndex < worksheet.GetSections().Count; sectionIndex++)
        {
            CellRecord14 section = worksheet.GetSections().GetItem(sectionIndex);
            RuleCollection3 entries = section.Evaluator;
            if (entries == null || entries.Count == 0)
            {
                continue;
            }
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            // The countdown is reset for each section, so every section's numbering starts again
            // from the CountEntries total.
            elementCount = CountEntries();
            for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
            {
                RecordTable table = entries.GetEntry(entryIndex).Table;
                // Picks tables with MatchRecordText(true) and writes them in the text form, while
                // the other writers write the tables that fail MatchRecordText(false).
                if (table.MatchRecordText(true))
                {
                    WriteNode(writer, table, true);
                }
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
