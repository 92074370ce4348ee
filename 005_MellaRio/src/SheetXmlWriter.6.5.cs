/*
 * Serializes sheet layout state to XML through an XmlTextWriter, with every element and attribute
 * name produced at runtime by RecordTableEnumerator.b. WriteSheetData walks the row list in slot
 * order, merges consecutive equal tracks into runs, and fills gaps and the tail with a copy of a
 * dirty default track; each run is emitted by WriteCell, which sizes it with MeasureWidth.
 * WriteDefinedNames writes one child per defined name. WriteRowGroups seeds the shared lastIndex
 * field from CountCells before any group is written, and WriteRecordGroup hands lastIndex to
 * WriteCellContent, decrementing it once per cell.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter {

    /// <summary>
    /// Writes one wrapping element holding a range element per run of equal tracks, plus
    /// default-track ranges that cover gaps above the default's slot and the tail up to slot 16383.
    /// </summary>
    private void WriteSheetData(System.Xml.XmlTextWriter A_0)
    {
        Track defaultTrack = null;
        int defaultStart = 0;
        int next = 0;
        int index = 0;
        Track current = null;
        int run = 0;
        Track following = null;

        RowList list = rows.GetLayout().GetRowList();
        // An empty list still produces output when the default track is dirty; the tail step below
        // then covers the range from its slot through 16383.
        if (list.Count == 0)
        {
            if (list.DefaultTrack == null || !list.DefaultTrack.IsDirty())
            {
                return;
            }
        }

        A_0.WriteStartElement(RecordTableEnumerator.b("\x0351\x0a1d\x16e0", 5));
        defaultTrack = list.DefaultTrack;
        // With no usable default track, defaultStart stays 16383, but the gap and tail steps also
        // require defaultTrack to be non-null.
        defaultStart = 16383;
        if (defaultTrack != null)
        {
            if (!defaultTrack.IsDirty())
            {
                defaultTrack = null;
            }
            else
            {
                // SetSlot is called repeatedly below, and it is applied to this new Track rather
                // than to list.DefaultTrack.
                Track copy = new Track(defaultTrack.Slot(), rows, list.GetOwner(), defaultTrack);
                defaultTrack = copy;
                defaultStart = copy.Slot();
            }
        }

        next = 0;
        for (index = 0; index < list.Count; index++)
        {
            current = list.GetTrack(index);
            // Gap filling. If next=3, defaultStart=5 and the current slot is 10, next is raised to
            // 5 and WriteCell gets count 10-5-1=4, so it writes 1-based bounds 6 and 10, covering
            // 0-based slots 5 to 9.
            if ((current.Slot() - next != 0) && (defaultTrack != null) && (current.Slot() > defaultStart))
            {
                // Slots below defaultStart are never filled with the default; only the part of the
                // gap at or above it is.
                if (next < defaultStart)
                {
                    next = defaultStart;
                }
                defaultTrack.SetSlot(next);
                this.WriteCell(A_0, defaultTrack, current.Slot() - next - 1);
            }

            current.Code();
            run = 0;
            // This loop advances the shared index while each following track sits in the next slot
            // and IsSameAs current. On a mismatch it steps index back, so the outer increment
            // revisits that track. Example: slots 2, 3 and 4 equal, then slot 7, give run=2 and
            // bounds 3 to 5.
            for (index++; index < list.Count; index++)
            {
                following = list.GetTrack(index);
                if ((following.Slot() != current.Slot() + run + 1) || !current.IsSameAs(following))
                {
                    index--;
                    break;
                }
                run++;
            }

            this.WriteCell(A_0, current, run);
            // next becomes the first slot after the run, which the gap test on the next iteration
            // compares against.
            next = current.Slot() + run + 1;
        }

        // Tail fill. With next=10 and defaultStart=5, the default copy gets slot 10 and count
        // 16373, so its bounds are 11 and 16384.
        if ((defaultTrack != null) && (next <= 16383))
        {
            if (next < defaultStart)
            {
                next = defaultStart;
            }
            defaultTrack.SetSlot(next);
            this.WriteCell(A_0, defaultTrack, 16383 - next);
        }

        A_0.WriteEndElement();
    }

    /// <summary>
    /// Writes one range element for A_1 spanning A_2 further slots. Both bounds are written
    /// 1-based, as Slot()+1 and Slot()+1+A_2.
    /// </summary>
    private void WriteCell(System.Xml.XmlTextWriter A_0, Track A_1, int A_2)
    {
        string styleName = null;
        int key = 0x0F;

        A_0.WriteStartElement(RecordTableEnumerator.b("\x034b\x0a0c\x16ee", key));
        A_0.WriteAttributeString(RecordTableEnumerator.b("\x034b\x0a0c\x16ee", key), ValueConverter2.FormatNumber(A_1.Slot() + 1));

        // A style attribute is written only for codes other than 15, 4095 and 0 that exist as keys
        // in sharedStrings.Lookup; every other code leaves styleName null.
        int code = A_1.Code();
        switch (code)
        {
            case 15:
                break;
            case 4095:
                break;
            case 0:
                styleName = null;
                break;
            default:
                if (sharedStrings.Lookup.ContainsKey(code))
                {
                    styleName = (string)sharedStrings.Lookup[code];
                }
                break;
        }

        A_0.WriteAttributeString(RecordTableEnumerator.b("\x0349\x0a0c\x16f3", key), ValueConverter2.FormatNumber(A_1.Slot() + 1 + A_2));

        // Converts the pixel width from MeasureWidth into digit-width units. The cast to double
        // avoids integer division: 75 pixels with a MaxDigitWidth of 7 gives about 10.71.
        double width = (double)this.MeasureWidth(A_1) / workbook.GetReadContext().MaxDigitWidth();
        A_0.WriteAttributeString(RecordTableEnumerator.b("\x034d\x0a1d\x16fa", key), ValueConverter2.Format(width));

        if (styleName != null)
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("\x0351\x0a0f\x16ea", key), styleName);
        }

        // The selected and hidden attributes are mutually exclusive in the output, and selection
        // wins when both flags are set.
        if (A_1.IsSelected())
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("\x0352\x0a1d\x16e0", key), RecordTableEnumerator.b("\x0357\x0a1c\x16c6", key));
        }
        else if (A_1.IsHidden())
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("\x034a\x0a1a\x16f8", key), RecordTableEnumerator.b("\x0357\x0a1c\x16c6", key));
        }

        // This attribute is written on every range, whatever the track's state.
        A_0.WriteAttributeString(RecordTableEnumerator.b("\x0351\x0a1a\x16ee", key), RecordTableEnumerator.b("\x0357\x0a1c\x16c6", key));

        // A zero Mode writes no attribute.
        if (A_1.Mode() != 0)
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("\x0349\x0a0c\x16f9", key), ValueConverter2.Format(A_1.Mode()));
        }

        if (A_1.IsLocked())
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("\x034f\x0a09\x16c4", key), RecordTableEnumerator.b("\x0357\x0a1c\x16c6", key));
        }

        A_0.WriteEndElement();
    }

    /// <summary>
    /// Turns Ratio into whole pixels, adding a padding of MaxDigitWidth*PaddingFactor/256 rounded
    /// half up. At or below 1 the padding is inside the product and scales with the ratio. Example
    /// with MaxDigitWidth 7 and PaddingFactor 256 (padding 7): ratio 0.5 gives (int)(0.5*14+0.5)=7,
    /// and ratio 2 gives 14+7=21.
    /// </summary>
    private int MeasureWidth(Track A_0)
    {
        var metrics = workbook.GetReadContext();
        var ratio = A_0.Ratio();

        int width;
        if (ratio <= 1)
        {
            width = (int)(ratio * (metrics.MaxDigitWidth() + (int)(metrics.MaxDigitWidth() * metrics.PaddingFactor() / 256.0 + 0.5)) + 0.5);
            return width;
        }

        width = (int)(ratio * metrics.MaxDigitWidth() + 0.5);
        int padding = (int)(metrics.MaxDigitWidth() * metrics.PaddingFactor() / 256.0 + 0.5);

        return width + padding;
    }

    /// <summary>
    /// Nothing is written when Names is null or empty, so no empty wrapper appears. For each name,
    /// the sheet index is always written, comment, name and formula only when non-empty, and the
    /// sheet name only when Scope is 2.
    /// </summary>
    private void WriteDefinedNames(System.Xml.XmlTextWriter A_0)
    {
        if (context.Names == null)
        {
            return;
        }

        if (context.Names.Count == 0)
        {
            return;
        }

        A_0.WriteStartElement(RecordTableEnumerator.b("\x0352\x0a1d\x16eb", 0x0f));
        for (var index = 0; index < context.Names.Count; index++)
        {
            var name = (DefinedName)context.Names[index];
            A_0.WriteStartElement(RecordTableEnumerator.b("\x0342\x0a15\x16ee", 0x0f));
            A_0.WriteAttributeString(RecordTableEnumerator.b("\x0342\x0a15\x16ee", 0x0f), ValueConverter2.FormatSheetIndex(name.Info.GetSheetIndex()));

            if ((name.Comment != null) && (name.Comment.Length > 0))
            {
                // This overload takes a local name, a namespace (passed as null here) and the
                // value.
                A_0.WriteAttributeString(RecordTableEnumerator.b("\x0357\x0a46\x16b0", 0x0f), (string)null, name.Comment);
            }

            if (name.Scope == 2)
            {
                A_0.WriteAttributeString(RecordTableEnumerator.b("\x0353\x0a45\x16e0", 0x0f), name.Info.GetSheetName());
            }

            if ((name.Info.GetName() != null) && (name.Info.GetName().Length > 0))
            {
                A_0.WriteAttributeString(RecordTableEnumerator.b("\x0357\x0a2c\x1690", 0x0f), name.Info.GetName());
            }

            string str = name.Info.GetFormula();
            if ((str != null) && (str.Length > 0))
            {
                A_0.WriteAttributeString(RecordTableEnumerator.b("\x035c\x0a39\x16ee", 0x0f), str);
            }

            A_0.WriteEndElement();
        }

        A_0.WriteEndElement();
    }

    /// <summary>
    /// Starts at 1 and adds one per cell in every record group, then one per column entry of every
    /// sheet. Groups of 2 and 3 cells plus one sheet with 4 columns give 1+5+4=10.
    /// </summary>
    private int CountCells()
    {
        int count = 1;

        for (int groupIndex = 0; groupIndex < rows.GetRecordGroups().Count; groupIndex++)
        {
            CellRecord2 record = rows.GetRecordGroups().GetItem(groupIndex);
            for (int cellIndex = 0; cellIndex < record.CellCount(); cellIndex++)
            {
                count++;
            }
        }

        // With no sheet collection, only the record-group cells are counted.
        if (rows.Sheets == null)
        {
            return count;
        }

        for (int sheetIndex = 0; sheetIndex < rows.Sheets.Count; sheetIndex++)
        {
            SheetEntry sheet = rows.Sheets.GetItem(sheetIndex);
            // A sheet whose Columns is null adds nothing to the count.
            if (sheet.Columns == null) continue;
            for (int columnIndex = 0; columnIndex < sheet.Columns.Count; columnIndex++)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Writes each column's record of every sheet through WriteRecordGroup in the A_2=false layout,
    /// skipping records that, after Prepare, have no cells or report IsEmpty(false).
    /// </summary>
    private void WriteWorksheets(System.Xml.XmlTextWriter A_0)
    {
        if (rows.Sheets == null || rows.Sheets.Count == 0)
        {
            return;
        }

        for (int sheetIndex = 0; sheetIndex < rows.Sheets.Count; sheetIndex++)
        {
            SheetEntry sheet = rows.Sheets.GetItem(sheetIndex);
            this.CountCells();
            ColumnList columns = sheet.Columns;
            if (columns == null || columns.Count == 0)
            {
                continue;
            }

            for (int columnIndex = 0; columnIndex < columns.Count; columnIndex++)
            {
                CellRecord2 record = columns.GetItem(columnIndex).Record;
                // Prepare runs before CellCount and IsEmpty are read, so the skip test sees the
                // prepared record.
                record.Prepare();
                if (record.CellCount() == 0 || record.IsEmpty(false))
                {
                    continue;
                }

                this.WriteRecordGroup(A_0, record, false);
            }
        }
    }

    private void WriteRowGroups(System.Xml.XmlTextWriter A_0)
    {
        if (rows.GetRecordGroups().Count == 0)
        {
            return;
        }

        // lastIndex starts at the total from CountCells, so the first cell written receives that
        // total and each later cell one less. With a total of 10, the cells get 10, 9, 8 and so
        // on.
        lastIndex = this.CountCells();
        int groupIndex = 0;

        while (true)
        {
            // Count is read again on every pass rather than cached.
            if (groupIndex >= rows.GetRecordGroups().Count)
            {
                break;
            }

            CellRecord2 record = rows.GetRecordGroups().GetItem(groupIndex);
            record.Prepare();

            if (record.CellCount() != 0 && !record.IsEmpty(false))
            {
                this.WriteRecordGroup(A_0, record, false);
            }

            groupIndex++;
        }
    }
    #region sections

    /// <summary>
    /// A_2 selects one of two layouts. When true, the group element gets a fixed attribute, and
    /// after the cells a child element carries textValue as text. textValue is reformatted from
    /// Data only when Data is non-empty; otherwise it keeps whatever the field already holds.
    /// </summary>
    private void WriteRecordGroup(System.Xml.XmlTextWriter A_0, CellRecord2 A_1, bool A_2)
    {
        string reference;
        int index;

        if (A_2)
        {
            if ((A_1.Data != null) && (A_1.Data.Count > 0))
            {
                textValue = ValueConverter2.Format(A_1.Data, 0, A_1.Data.Count);
            }

            A_0.WriteStartElement(RecordTableEnumerator.b("\x034e\x0a2f\x1690", 0));
            A_0.WriteAttributeString(RecordTableEnumerator.b("\x034e\x0a2f\x1690", 0), RecordTableEnumerator.b("\x0353\x0a31\x1692", 0));
            if (A_1.IsShared)
            {
                A_0.WriteAttributeString(RecordTableEnumerator.b("\x0357\x0a14\x16c1", 0), RecordTableEnumerator.b("\x0357\x0a1e\x16c5", 0));
            }

            // The reference is built once per group and passed to every cell in it.
            reference = this.BuildCellReference(A_1);
            index = 0;
            while (index < A_1.CellCount())
            {
                var cell = A_1.GetCell(index);
                this.WriteCellContent(A_0, cell, reference, lastIndex, A_2);
                // lastIndex is a field, so its numbering runs on across groups instead of
                // restarting for each one.
                lastIndex--;
                index++;
            }

            A_0.WriteStartElement(RecordTableEnumerator.b("\x034d\x0a1c\x16f8", 0));
            A_0.WriteString(textValue);
            A_0.WriteEndElement();
            A_0.WriteEndElement();
            return;
        }

        // When A_2 is false, formatted Data goes into an attribute, written only when Data is
        // non-empty, and no text child follows the cells.
        A_0.WriteStartElement(RecordTableEnumerator.b("\x034e\x0a2f\x1690", 0));
        if (A_1.IsShared)
        {
            A_0.WriteAttributeString(RecordTableEnumerator.b("\x0357\x0a14\x16c1", 0), RecordTableEnumerator.b("\x0357\x0a1e\x16c5", 0));
        }

        if ((A_1.Data != null) && (A_1.Data.Count > 0))
        {
            textValue = ValueConverter2.Format(A_1.Data, 0, A_1.Data.Count);
            A_0.WriteAttributeString(RecordTableEnumerator.b("\x034b\x0a17\x16ce", 0), textValue);
        }

        reference = this.BuildCellReference(A_1);
        index = 0;
        while (index < A_1.CellCount())
        {
            var cell = A_1.GetCell(index);
            this.WriteCellContent(A_0, cell, reference, lastIndex, A_2);
            lastIndex--;
            index++;
        }

        A_0.WriteEndElement();
    }
    #endregion
}
