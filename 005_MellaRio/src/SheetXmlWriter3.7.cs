/*
 * Writes a sheet's column runs, a style list and cell groups as XML through one shared
 * XmlTextWriter. WriteRows merges adjacent column blocks that compare equal into single ranges and
 * fills gaps and the tail with a fallback block, and WriteCell emits one element per range.
 * WriteColumnGroups seeds the depth field from CountEntries, and WriteGroupContent then passes it
 * to each cell and lowers it by one per cell. WriteSheetData reuses WriteGroupContent for tables
 * held in format caches and does not reset depth itself.
 */
using System.Xml;

internal partial class SheetXmlWriter3
{
    private void WriteRows(XmlTextWriter writer)
    {
        CellCollection5 columns = this.Sheet.lnm().agqz();
        // With no blocks and no active fallback, nothing is written, not even the wrapper element.
        if (columns.Count == 0 && (columns.arcp == null || !columns.arcp.xvm()))
        {
            return;
        }

        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        BlockInfo fallback = columns.arcp;
        // 16383 is the highest zero-based position written; it stays the fallback start when there
        // is no fallback.
        int fallbackStart = 16383;
        if (fallback != null)
        {
            if (!fallback.xvm())
            {
                fallback = null;
            }
            else
            {
                // The fallback is copied, so the xva(next) calls below change the copy and not
                // columns.arcp.
                BlockInfo copy = new BlockInfo(fallback.xuz(), this.Sheet, columns.arct(), fallback);
                fallback = copy;
                fallbackStart = copy.xuz();
            }
        }

        int next = 0;
        int index = 0;
        while (index < columns.Count)
        {
            BlockInfo current = columns.arcw(index);
            // A gap run is written only when the current block is past fallbackStart, so gaps
            // before the fallback's own start stay empty.
            if (current.xuz() - next != 0 && fallback != null && current.xuz() > fallbackStart)
            {
                if (next < fallbackStart)
                {
                    next = fallbackStart;
                }
                fallback.xva(next);
                // The span counts the positions from next up to just before current. For example,
                // next = 3 and current at 7 gives a span of 3, four positions in all.
                this.WriteCell(writer, fallback, current.xuz() - next - 1);
            }

            current.xva();
            int span = 0;
            index++;
            // Extends the run while the next block is exactly one position further on and
            // current.xva(following) accepts it. Blocks at 2, 3 and 4 that all match give a span
            // of 2 and leave next at 5.
            while (index < columns.Count)
            {
                BlockInfo following = columns.arcw(index);
                if (following.xuz() != current.xuz() + span + 1 || !current.xva(following))
                {
                    // Steps back so that the index++ after WriteCell lands on the block that broke
                    // the run.
                    index--;
                    break;
                }
                span++;
                index++;
            }

            this.WriteCell(writer, current, span);
            next = current.xuz() + span + 1;
            // If the inner loop ran off the end, index becomes Count + 1 and the outer loop stops.
            index++;
        }

        // Covers the tail from next, or from fallbackStart if that is later, through position
        // 16383.
        if (fallback != null && next <= 16383)
        {
            if (next < fallbackStart)
            {
                next = fallbackStart;
            }
            fallback.xva(next);
            this.WriteCell(writer, fallback, 16383 - next);
        }

        writer.WriteEndElement();
    }

    private void WriteCell(XmlTextWriter writer, BlockInfo block, int span)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        // Positions are stored zero-based and written one-based.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), ValueFormatter.anhq(block.xuz() + 1));

        string styleName = null;
        int styleIndex = block.xva();
        // The index values 15, 4095 and 0 never get a style name, and neither does any index
        // missing from the SharedStrings map.
        if (styleIndex != 15 && styleIndex != 4095 && styleIndex != 0 && this.SharedStrings.yrx.ContainsKey((object)styleIndex))
        {
            styleName = (string)this.SharedStrings.yrx[(object)styleIndex];
        }

        int last = block.xuz() + 1 + span;
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), ValueFormatter.anhq(last));
        // The pixel width is divided back by the same tbq() factor that MeasureCellWidth
        // multiplies by, so the value written is in those units and not in pixels.
        double width = (double)this.MeasureCellWidth(block) / (double)this.Host.afnx().tbq();
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), ValueFormatter.angb(width));
        if (styleName != null)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), styleName);
        }

        // Because of else-if, at most one of these two attributes is written, and xvh() takes
        // priority.
        if (block.xvh())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        else if (block.xve())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }

        // This attribute is written for every block, unconditionally.
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        if (block.xvf() != 0)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), ValueFormatter.angb(block.xvf()));
        }

        if (block.xvl())
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }

        writer.WriteEndElement();
    }

    private int MeasureCellWidth(BlockInfo block)
    {
        SheetContext3 context = this.Host.afnx();
        double width = block.xvb();
        // Widths above 1 get 5 added after scaling, and smaller widths scale by tbq() + 5 instead.
        // With tbq() = 7, a width of 10 gives 70 + 5 = 75, and a width of 0.5 gives (int)(6 + 0.5)
        // = 6.
        if (width > 1d)
        {
            // Adding 0.5 before the int cast rounds halves upward for non-negative products.
            int pixels = (int)(width * context.tbq() + 0.5);
            return pixels + 5;
        }
        return (int)(width * (context.tbq() + 5) + 0.5);
    }

    private void WriteStyles(XmlTextWriter writer)
    {
        // A null or empty list writes nothing, not even the outer element.
        if (this.Context.ahmm == null || this.Context.ahmm.Count == 0)
        {
            return;
        }

        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        for (int index = 0; index < this.Context.ahmm.Count; index++)
        {
            NameSource source = (NameSource)this.Context.ahmm[index];
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), ValueFormatter.angc(source.uqt.axba()));
            if (source.uqs != null && source.uqs.Length > 0)
            {
                // This uses the overload with an explicit null namespace.
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), null, source.uqs);
            }
            // One attribute is written only when uqu equals 2.
            if (source.uqu == 2)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), source.uqt.axbb());
            }
            if (source.uqt.axbd() != null && source.uqt.axbd().Length > 0)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), source.uqt.axbd());
            }
            string text = source.uqt.axbc();
            if (text != null && text.Length > 0)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), text);
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private int CountEntries()
    {
        // The count starts at 1, adds one for each cell in every table of lqq(), and adds one for
        // each entry in every non-null Cache2. Two tables of 3 and 4 cells plus one cache of 2
        // entries give 10.
        int count = 1;
        for (int tableIndex = 0; tableIndex < this.Sheet.lqq().Count; tableIndex++)
        {
            CellTable table = this.Sheet.lqq().apgv(tableIndex);
            for (int cellIndex = 0; cellIndex < table.CellCount(); cellIndex++)
            {
                count++;
            }
        }

        if (this.Sheet.lls != null)
        {
            for (int formatIndex = 0; formatIndex < this.Sheet.lls.Count; formatIndex++)
            {
                FormatOptions options = this.Sheet.lls.tkg(formatIndex);
                if (options.Cache2 != null)
                {
                    for (int entryIndex = 0; entryIndex < options.Cache2.Count; entryIndex++)
                    {
                        count++;
                    }
                }
            }
        }

        return count;
    }

    private void WriteSheetData(XmlTextWriter writer)
    {
        Host formats = this.Sheet.lls;
        if (formats == null || formats.Count <= 0)
        {
            return;
        }

        for (int formatIndex = 0; formatIndex < formats.Count; formatIndex++)
        {
            FormatOptions options = formats.tkg(formatIndex);
            this.CountEntries();
            EntryCollection3 entries = options.Cache2;
            // Formats whose cache is null or empty are skipped.
            if (entries == null || entries.Count == 0)
            {
                continue;
            }

            for (int entryIndex = 0; entryIndex < entries.Count; entryIndex++)
            {
                CellTable table = entries.aqpz(entryIndex).adkz;
                table.Clone();
                // Tables with no cells, and tables for which ValidateCells(false) returns true,
                // are left out.
                if (table.CellCount() != 0 && !table.ValidateCells(false))
                {
                    this.WriteGroupContent(writer, table, false);
                }
            }
        }
    }

    private void WriteColumnGroups(XmlTextWriter writer)
    {
        if (this.Sheet.lqq().Count == 0)
        {
            return;
        }

        // The first cell written gets the full count, and each later cell gets one less, across
        // all tables in this loop.
        this.depth = this.CountEntries();
        for (int tableIndex = 0; tableIndex < this.Sheet.lqq().Count; tableIndex++)
        {
            CellTable table = this.Sheet.lqq().apgv(tableIndex);
            table.Clone();
            if (table.CellCount() != 0 && !table.ValidateCells(false))
            {
                this.WriteGroupContent(writer, table, false);
            }
        }
    }

    private void WriteGroupContent(XmlTextWriter writer, CellTable table, bool nested)
    {
        if (nested)
        {
            // When ranges is empty, ahro keeps whatever value was set for an earlier table, and
            // that value is still written as text below.
            if (table.ranges != null && table.ranges.Count > 0)
            {
                this.ahro = ValueFormatter.angb(table.ranges, 0, table.ranges.Count);
            }

            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            if (table.isFrozen)
            {
                writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            }

            // The reference is computed once per table and shared by all of its cells.
            string reference = this.GetCellReference(table);
            for (int cellIndex = 0; cellIndex < table.CellCount(); cellIndex++)
            {
                Cell3 cell = table.bbdk(cellIndex);
                // Each cell receives the current depth, which is then lowered, so the cells of one
                // table get depth, depth − 1 and so on.
                this.WriteNode(writer, cell, reference, this.depth, nested);
                this.depth--;
            }

            // In the nested form, the range text goes into a closing child element instead of an
            // attribute.
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            writer.WriteString(this.ahro);
            writer.WriteEndElement();
            writer.WriteEndElement();
            return;
        }

        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        if (table.isFrozen)
        {
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        }
        if (table.ranges != null && table.ranges.Count > 0)
        {
            // The formatted range is also stored in ahro, so it remains available to later nested
            // tables whose ranges are empty.
            this.ahro = ValueFormatter.angb(table.ranges, 0, table.ranges.Count);
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), this.ahro);
        }

        string cellReference = this.GetCellReference(table);
        for (int cellIndex = 0; cellIndex < table.CellCount(); cellIndex++)
        {
            Cell3 cell = table.bbdk(cellIndex);
            this.WriteNode(writer, cell, cellReference, this.depth, nested);
            this.depth--;
        }
        writer.WriteEndElement();
    }
}
