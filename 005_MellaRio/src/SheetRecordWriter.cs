/*
 * Serializes one worksheet into a flat binary stream of records and hands the finished buffer to
 * the package as a named part. WriteSheet stores the sheet's link, and WriteWorksheet then calls
 * the section writers in a fixed sequence, each appending to the shared MemoryStream. The order of
 * those calls is the order of the records in the part. Most sections are bracketed by a begin
 * header and an end header, and a section is skipped entirely when its source collection is empty.
 * The link supplies the worksheet plus the relation ids, table parts and string entries gathered
 * for it; the workbook context supplies the style index table that cell, row and column records
 * use.
 */
using System.Collections;
using System.IO;

class SheetRecordWriter
{
    // Fields
    private WorkbookContext context;
    /// <summary>
    /// Taken from the context in the constructor; the column records use its sheet formats, and the
    /// conditional color records use the workbook itself.
    /// </summary>
    private Workbook2 workbook;
    /// <summary>
    /// Buffers the whole sheet. WriteSheet closes it and sets it to null, so each instance can
    /// serve only one WriteSheet call.
    /// </summary>
    private MemoryStream stream;
    private PackageWriter packageWriter;
    /// <summary>
    /// Set by WriteSheet before any writing starts. Every private writer reads the worksheet and
    /// its part ids through this link.
    /// </summary>
    private NameLink sheetLink;

    // Constructors
    internal SheetRecordWriter(PackageWriter writer, WorkbookContext workbookContext)
    {
        // The stream is created here and not in WriteSheet, so the buffer exists before the first
        // and only sheet is written.
        this.context = workbookContext;
        this.packageWriter = writer;
        this.workbook = workbookContext.Workbook;
        this.stream = new MemoryStream();
    }

    // Methods
    internal void WriteSheet(NameLink link, string partName, OutputStream output)
    {
        // The link must be stored first, because WriteWorksheet and all its helpers read it
        // instead of taking parameters.
        this.sheetLink = link;
        this.WriteWorksheet();
        // Runs only after the entire record sequence is in the buffer, so the part gets the
        // complete sheet in a single call.
        PackageWriter.WritePart(partName, this.stream, output);
        this.stream.Close();
        this.stream = null;
    }

    /// <summary>
    /// Emits the sheet records in the fixed sequence: properties, views, layout, columns, cell
    /// data, then the optional blocks, the settings, the relation-id records, and the closing
    /// lists. Header 129 opens the sequence and header 130 closes it.
    /// </summary>
    private void WriteWorksheet()
    {
        Worksheet4 worksheet = this.sheetLink.Worksheet;


        RecordHeader beginSheet = new RecordHeader(129);
        beginSheet.Write(this.stream);


        // The properties are loaded from the worksheet before they are written, so they reflect
        // its state at this moment.
        WorksheetProperties properties = new WorksheetProperties();
        properties.Load(worksheet);
        properties.Write(this.stream);


        this.WriteSheetViews();
        this.WriteSheetLayout(worksheet, this.workbook);
        this.WriteColumns();
        this.WriteSheetData();


        // Protection options are written only when the sheet reports a protection object.
        if (this.sheetLink.Worksheet.GetProtection() != null)
        {
            ProtectionRecord protection = new ProtectionRecord(worksheet.GetProtectionOptions());
            protection.Write(this.stream);
        }


        // WriteAutoFilter is static and takes the stream explicitly, so it is called here with
        // this instance's buffer.
        if (worksheet.GetAutoFilterCount() > 0)
            SheetRecordWriter.WriteAutoFilter(worksheet.GetAutoFilter(), this.stream);


        // MergeCollection is checked for null before Count is read; a sheet without merges writes
        // no merge block.
        if (worksheet.GetCellStore().MergeCollection() != null && worksheet.GetCellStore().MergeCollection().Count != 0)
            this.WriteMergeCells(worksheet);


        // Both the ConditionalFormatting property and the format count must pass before the block
        // is written.
        if (worksheet.ConditionalFormatting != null && worksheet.GetConditionalFormats().Count != 0)
            this.WriteConditionalFormatting(worksheet);


        if (worksheet.GetComments().Count != 0)
            this.WriteComments(worksheet);


        if (this.sheetLink.TableParts != null && this.sheetLink.TableParts.Count > 0)
            this.WriteTableParts();


        this.WriteSheetSettings(worksheet);


        // Only RelationId is tested here. HeaderFooterPart, PrintSetupPart and PageBreakPart must
        // themselves be non-null, or these checks throw.
        if (this.sheetLink.HeaderFooterPart.RelationId != null)
        {
            HeaderFooterRecord headerFooter = new HeaderFooterRecord(this.sheetLink.HeaderFooterPart.RelationId);
            headerFooter.Write(this.stream);
        }


        if (this.sheetLink.PrintSetupPart.RelationId != null)
        {
            PrintSetupRecord printSetup = new PrintSetupRecord(this.sheetLink.PrintSetupPart.RelationId);
            printSetup.Write(this.stream);
        }


        // Cell formats are written unconditionally; an empty format collection simply adds no
        // records.
        this.WriteCellFormats(worksheet);


        if (this.sheetLink.PageBreakPart.RelationId != null)
        {
            PageBreakRecord pageBreak = new PageBreakRecord(this.sheetLink.PageBreakPart.RelationId);
            pageBreak.Write(this.stream);
        }


        if (this.sheetLink.PrintAreaId != null)
        {
            PrintAreaRecord printArea = new PrintAreaRecord(this.sheetLink.PrintAreaId);
            printArea.Write(this.stream);
        }


        // These three lists close the sheet body. Each one writes nothing at all when its
        // collection is empty.
        this.WriteRangeGroups();
        this.WriteConditionalFormatList();
        this.WriteStrings();


        RecordHeader endSheet = new RecordHeader(130);
        endSheet.Write(this.stream);
    }

    private void WriteRangeGroups()
    {
        // RangeGroups is used without a null check, so the link must always supply a list, even an
        // empty one.
        ArrayList groups = this.sheetLink.RangeGroups;
        if(groups.Count == 0)
            return;


        // Headers 638 and 640 bracket one record per group, and the groups are written in list
        // order.
        RecordHeader beginGroups = new RecordHeader(638);
        beginGroups.Write(this.stream);


        for (int i = 0; i < groups.Count; i++)
        {
            RangeGroupRecord groupRecord = new RangeGroupRecord((RangeGroup)groups[i]);
            groupRecord.Write(this.stream);
        }


        RecordHeader endGroups = new RecordHeader(640);
        endGroups.Write(this.stream);
    }

    private void WriteConditionalFormatList()
    {
        // This list is separate from the per-band conditional formatting written earlier. It is
        // emitted between headers 643 and 645 only when it exists and has items.
        if (this.sheetLink.Worksheet.ConditionalFormatList != null && this.sheetLink.Worksheet.ConditionalFormatList.Items.Count != 0)
        {
            RecordHeader beginFormats = new RecordHeader(643);
            beginFormats.Write(this.stream);


            ArrayList formats = this.sheetLink.Worksheet.ConditionalFormatList.Items;

            for (int i = 0; i < formats.Count; i++)
            {
                ConditionalFormatRecord formatRecord = new ConditionalFormatRecord((ConditionalFormat2)formats[i]);
                formatRecord.Write(this.stream);
            }


            RecordHeader endFormats = new RecordHeader(645);
            endFormats.Write(this.stream);
        }
    }

    private void WriteStrings()
    {
        // The count is embedded in the begin header (660), so it must equal the number of string
        // records that follow.
        int count = this.sheetLink.StringEntries.Count;
        if(count == 0)
            return;


        RecordHeader beginStrings = new RecordHeader(660, count);
        beginStrings.Write(this.stream);

        // The values are written in whatever order the collection's enumerator yields them; each
        // value is cast to string.
        IEnumerator enumerator = this.sheetLink.StringEntries.Values.GetEnumerator();
        while (enumerator.MoveNext())
        {
            StringRecord stringRecord = new StringRecord((string)enumerator.Current);
            stringRecord.Write(this.stream);
        }


        RecordHeader endStrings = new RecordHeader(662);
        endStrings.Write(this.stream);
    }

    private void WriteSheetLayout(Worksheet4 worksheet, Workbook2 owner)
    {
        // The owning workbook is passed alongside the sheet so the layout record can draw on
        // workbook-level data.
        SheetLayoutRecord layout = new SheetLayoutRecord(worksheet, owner);
        layout.Write(this.stream);
    }

    /// <summary>
    /// Writes the autofilter range followed by one block per column that has a filter type. Columns
    /// of type None are skipped completely, including their end header 164. Each block has a column
    /// header, a type-specific body and header 164, and the whole filter closes with header 162.
    /// </summary>
    internal static void WriteAutoFilter(AutoFilter2 autoFilter, MemoryStream output)
    {
        CellValueCollectionRecord beginFilter = new CellValueCollectionRecord(autoFilter.GetRange());
        beginFilter.Write(output);


        for (int i = 0; i < autoFilter.GetColumns().Count; i++)
        {
            AutoFilterItem item = autoFilter.GetColumns().GetColumn(i);


            if (item.GetFilterType() != AutoFilterType.None)
            {
                CellValueHeaderRecord columnHeader = new CellValueHeaderRecord(item);
                columnHeader.Write(output);


                // Each case casts GetFilter() to the type that matches the filter kind; a
                // mismatched object throws InvalidCastException. A type with no case here still
                // gets its column header and end header, just without a body.
                AutoFilterType filterType = item.GetFilterType();
                switch (filterType)
                {
                    case AutoFilterType.ColorFilter:
                        BooleanCellValue booleanValue = (BooleanCellValue)item.GetFilter();
                        BooleanCellRecord booleanRecord = new BooleanCellRecord();
                        booleanRecord.Load(booleanValue);
                        booleanRecord.Write(output);
                        break;
                    case AutoFilterType.CustomFilters:
                        FilterConditionCollection conditions = (FilterConditionCollection)item.GetFilter();
                        // The flag is 1 only when MatchAll is set and there is more than one
                        // condition. For example, MatchAll with a single condition writes 0;
                        // MatchAll with two conditions writes 1.
                        int matchAll = 0;
                        if (conditions.MatchAll() && conditions.Count > 1)
                            matchAll = 1;

                        // The match flag travels in the begin header (172). Each condition then
                        // follows as its own record, and header 173 closes the list.
                        RecordHeader beginConditions = new RecordHeader(172, matchAll);
                        beginConditions.Write(output);


                        for (int j = 0; j < conditions.Count; j++)
                        {
                            FilterCondition condition = conditions.GetConditionAt(j);
                            FormulaOperandRecord conditionRecord = new FormulaOperandRecord();
                            conditionRecord.Load(condition);
                            conditionRecord.Write(output);
                        }


                        RecordHeader endConditions = new RecordHeader(173);
                        endConditions.Write(output);
                        break;
                    case AutoFilterType.Top10:
                        ConstantInstruction constant = (ConstantInstruction)item.GetFilter();
                        NumberCellRecord numberRecord = new NumberCellRecord();
                        numberRecord.Load(constant);
                        numberRecord.Write(output);
                        break;
                    case AutoFilterType.Filters:
                        FilterList filterList = (FilterList)item.GetFilter();
                        // The list header is built from the whole FilterList before its entries
                        // are written.
                        TextCellHeaderRecord listHeader = new TextCellHeaderRecord(filterList);
                        listHeader.Write(output);


                        for (int k = 0; k < filterList.Count; k++)
                        {
                            object entry = filterList.GetItemAt(k);
                            // Entries are either DateTimeCondition or string. Any other non-string
                            // type fails the cast at the string branch.
                            if (entry is DateTimeCondition)
                            {
                                SharedStringRecord dateRecord = new SharedStringRecord();
                                dateRecord.Load((DateTimeCondition)entry);
                                dateRecord.Write(output);
                            }
                            else
                            {
                                InlineStringRecord textRecord = new InlineStringRecord((string)entry);
                                textRecord.Write(output);
                            }
                        }

                        // Header 166 closes the value list before the column's own end header 164
                        // is written.
                        RecordHeader endList = new RecordHeader(166);
                        endList.Write(output);
                        break;
                    case AutoFilterType.DynamicFilter:
                        CallInstruction call = (CallInstruction)item.GetFilter();
                        DateCellRecord dateCellRecord = new DateCellRecord();
                        dateCellRecord.Load(call);
                        dateCellRecord.Write(output);
                        break;
                    case AutoFilterType.IconFilter:
                        ErrorCellValue errorValue = (ErrorCellValue)item.GetFilter();
                        ErrorCellRecord errorRecord = new ErrorCellRecord();
                        errorRecord.Load(errorValue);
                        errorRecord.Write(output);
                        break;
                }


                RecordHeader endColumn = new RecordHeader(164);
                endColumn.Write(output);
            }
        }


        RecordHeader endFilter = new RecordHeader(162);
        endFilter.Write(output);
    }

    private void WriteSheetSettings(Worksheet4 worksheet)
    {
        // The default row, column and format records and the calc properties are all loaded from
        // this page setup object.
        PageSetup2 pageSetup = worksheet.GetPageSetup();

        DefaultRowRecord defaultRow = new DefaultRowRecord(worksheet.GetPageSetup());
        defaultRow.Write(this.stream);


        DefaultColumnRecord defaultColumn = new DefaultColumnRecord(worksheet.GetPageSetup());
        defaultColumn.Write(this.stream);


        DefaultFormatRecord defaultFormat = new DefaultFormatRecord(worksheet.GetPageSetup());
        defaultFormat.Write(this.stream);


        // Filter columns are written between a FilterHeaderRecord and header 393, with one
        // FilterRecord2 per column loaded through Load.
        if (worksheet.GetFilterColumns().Count > 0)
        {
            FilterHeaderRecord filterHeader = new FilterHeaderRecord(worksheet);
            filterHeader.Write(this.stream);


            for (int i = 0; i < worksheet.GetFilterColumns().Count; i++)
            {
                FilterRecord2 filterRecord = new FilterRecord2();
                filterRecord.Load(worksheet.GetFilterColumns().GetAt(i));
                filterRecord.Write(this.stream);
            }


            RecordHeader endFilters = new RecordHeader(393);
            endFilters.Write(this.stream);
        }


        // Sort conditions reuse FilterRecord2 but are loaded through LoadSort, and they are
        // bracketed by a SortHeaderRecord and header 395.
        if (worksheet.GetSortConditions().Count > 0)
        {
            SortHeaderRecord sortHeader = new SortHeaderRecord(worksheet);
            sortHeader.Write(this.stream);


            for (int j = 0; j < worksheet.GetSortConditions().Count; j++)
            {
                FilterRecord2 sortRecord = new FilterRecord2();
                sortRecord.LoadSort(worksheet.GetSortConditions().GetAt(j));
                sortRecord.Write(this.stream);
            }


            RecordHeader endSorts = new RecordHeader(395);
            endSorts.Write(this.stream);
        }


        // Calc properties always end the settings block, even when there are no filters and no
        // sorts.
        this.WriteCalcProperties(pageSetup);
    }

    private void WriteCalcProperties(PageSetup2 pageSetup)
    {
        CalcPropertiesRecord calcProperties = new CalcPropertiesRecord();
        calcProperties.Load(pageSetup);
        calcProperties.Write(this.stream);


        // Header 480 closes the calc properties record, so this method always writes exactly two
        // records.
        RecordHeader endProperties = new RecordHeader(480);
        endProperties.Write(this.stream);
    }

    private void WriteCellFormats(Worksheet4 worksheet)
    {
        // One record is written per format, in collection order, with no enclosing header.
        for (int i = 0; i < worksheet.GetCellFormats().Count; i++)
        {
            CellFormat format = worksheet.GetCellFormats().GetAt(i);
            CellFormatRecord formatRecord = new CellFormatRecord();
            formatRecord.Load(format);
            formatRecord.Write(this.stream);
        }
    }

    private void WriteTableParts()
    {
        // Each table part is cast to SeriesEntry; the caller runs this only when TableParts is
        // non-null and non-empty.
        for (int i = 0; i < this.sheetLink.TableParts.Count; i++)
        {
            SeriesEntry entry = (SeriesEntry)this.sheetLink.TableParts[i];
            TablePartRecord tablePart = new TablePartRecord();
            tablePart.Load(entry);
            tablePart.Write(this.stream);
        }
    }

    private void WriteComments(Worksheet4 worksheet)
    {
        // This repeats the caller's check, so a direct call on a sheet with no comments also
        // writes nothing.
        if (worksheet.GetComments().Count == 0) 
            return;


        CommentHeaderRecord commentHeader = new CommentHeaderRecord();
        // The header is loaded from the whole comment collection before the individual comments
        // are written, and header 574 closes the block.
        commentHeader.Load(worksheet.GetComments());
        commentHeader.Write(this.stream);


        for (int i = 0; i < worksheet.GetComments().Count; i++)
        {
            CellRecord2 comment = worksheet.GetComments().GetItem(i);
            CommentRecord commentRecord = new CommentRecord();
            commentRecord.Load(comment);
            commentRecord.Write(this.stream);
        }


        RecordHeader endComments = new RecordHeader(574);
        endComments.Write(this.stream);
    }

    /// <summary>
    /// For each band it writes a group record and then every rule. Each rule gets its record, any
    /// kind-specific data, and end header 464, and each band ends with header 462.
    /// </summary>
    private void WriteConditionalFormatting(Worksheet4 worksheet)
    {
        if (worksheet.GetConditionalFormats().Count == 0)
            return;


        for (int i = 0; i < worksheet.GetConditionalFormats().Count; i++)
        {
            Band band = worksheet.GetConditionalFormats().GetItem(i);


            RuleGroupRecord groupRecord = new RuleGroupRecord();
            groupRecord.Load(band);
            groupRecord.Write(this.stream);


            for (int j = 0; j < band.GetRuleCount(); j++)
            {
                Cell4 rule = band.GetRule(j);
                RuleRecord ruleRecord = new RuleRecord();
                ruleRecord.Load(rule);
                ruleRecord.Write(this.stream);


                // Only ColorScale, DataBar and Gradient rules carry extra records. Every other
                // kind is followed directly by its end header.
                CellKind4 ruleKind = rule.GetKind();
                switch (ruleKind)
                {
                    case CellKind4.ColorScale:
                        this.WriteColorScale(rule);
                        break;
                    case CellKind4.DataBar:
                        this.WriteDataBar(rule);
                        break;
                    case CellKind4.Gradient:
                        this.WriteGradient(rule);
                        break;
                }


                RecordHeader endRule = new RecordHeader(464);
                endRule.Write(this.stream);
            }


            RecordHeader endGroup = new RecordHeader(462);
            endGroup.Write(this.stream);
        }
    }

    /// <summary>
    /// Writes the scale record, one operand per value in collection order, and header 466. The
    /// caller then appends the rule's end header.
    /// </summary>
    private void WriteColorScale(Cell4 rule)
    {
        ColorScale2 colorScale = rule.GetColorScale();
        ColorScaleRecord scaleRecord = new ColorScaleRecord();
        scaleRecord.Load(colorScale);
        scaleRecord.Write(this.stream);


        for (int i = 0; i < colorScale.GetValues().Count; i++)
        {
            ArgumentValue value = colorScale.GetValues().GetAt(i);
            WriteOperand(value);
        }


        RecordHeader endScale = new RecordHeader(466);
        endScale.Write(this.stream);
    }

    private void WriteOperand(ArgumentValue value)
    {
        RuleOperandRecord operandRecord = new RuleOperandRecord(value);
        operandRecord.Write(this.stream);
    }

    /// <summary>
    /// Writes min then max as operands, followed by one color record resolved against the workbook,
    /// and ends with header 468.
    /// </summary>
    private void WriteDataBar(Cell4 rule)
    {
        DataBar2 dataBar = rule.GetDataBar();

        DataBarRecord barRecord = new DataBarRecord(dataBar);
        barRecord.Write(this.stream);


        this.WriteOperand(dataBar.MinValue);
        this.WriteOperand(dataBar.MaxValue);


        ConditionalValueRecord colorRecord = new ConditionalValueRecord(dataBar.GetColorData(), this.workbook);
        colorRecord.Write(this.stream);


        RecordHeader endBar = new RecordHeader(468);
        endBar.Write(this.stream);
    }

    /// <summary>
    /// Writes all operands first (start, optional middle, end) and then the matching color records
    /// in the same order. The middle operand and the middle color are both controlled by
    /// gradient.Middle, so they are written together or not at all. There is no closing header
    /// here; the caller's 464 follows.
    /// </summary>
    private void WriteGradient(Cell4 rule)
    {
        GradientFill gradient = rule.GetGradientFill();
        this.WriteOperand(gradient.Start);


        if (gradient.Middle != null)
            WriteOperand(gradient.Middle);


        this.WriteOperand(gradient.End);


        ConditionalValueRecord startRecord = new ConditionalValueRecord(gradient.get_StartData(), this.workbook);
        startRecord.Write(this.stream);


        if (gradient.Middle != null)
        {
            ConditionalValueRecord middleRecord = new ConditionalValueRecord(gradient.get_MiddleData(), this.workbook);
            middleRecord.Write(this.stream);
        }


        ConditionalValueRecord endRecord = new ConditionalValueRecord(gradient.get_EndData(), this.workbook);
        endRecord.Write(this.stream);
    }

    private void WriteMergeCells(Worksheet4 worksheet)
    {
        // Despite the collection's type name, this holds the merge ranges. Its count goes into
        // begin header 177, and one record per range follows before header 178.
        HyperlinkCollection ranges = worksheet.GetCellStore().MergeCollection();

        RecordHeader beginRanges = new RecordHeader(177, ranges.Count);
        beginRanges.Write(this.stream);


        for (int i = 0; i < ranges.Count; i++)
        {
            HyperlinkRecord rangeRecord = new HyperlinkRecord(ranges.GetAt(i));
            rangeRecord.Write(this.stream);
        }


        RecordHeader endRanges = new RecordHeader(178);
        endRanges.Write(this.stream);
    }

    /// <summary>
    /// Writes column records between headers 390 and 391. Adjacent columns with the same format are
    /// merged into one span. When the default column is customized, the gaps after its start index
    /// and the tail up to 16383 are filled with default-column records.
    /// </summary>
    private void WriteColumns()
    {
        ColumnCollection columns = this.sheetLink.Worksheet.GetCellStore().ColumnCollection();
        // Nothing is written when there are no explicit columns and the default column is absent
        // or not customized.
        if (columns.Count == 0 && (columns.DefaultColumn == null || !columns.DefaultColumn.IsCustomized()))
            return;


        RecordHeader beginColumns = new RecordHeader(390);
        beginColumns.Write(this.stream);


        // 16383 is this method's last column index. It is the starting point when the default
        // column does not apply, and the end of the tail record.
        int defaultStart = 16383;
        ColumnInfo defaultColumn = columns.DefaultColumn;

        if (defaultColumn != null)
        {
            if (defaultColumn.IsCustomized())
            {
                // A new ColumnInfo is built from the default, and SetIndex below acts on this new
                // object, not on columns.DefaultColumn. An uncustomized default is set to null so
                // no gap or tail records are produced.
                defaultColumn = new ColumnInfo(defaultColumn.GetIndex(), this.sheetLink.Worksheet, columns.GetOwner(), defaultColumn);
                defaultStart = defaultColumn.GetIndex();
            }
            else
            {
                defaultColumn = null;
            }
        }


        int nextIndex = 0;


        for (int i = 0; i < columns.Count; i++)
        {

            ColumnInfo column = columns.GetAt(i);


            // A gap is filled only when the column does not follow nextIndex directly and lies
            // past defaultStart. Example with defaultStart 5 and columns 2,3,4 and 7: after
            // columns 2 to 4 are written as one span, nextIndex is 5, column 7 triggers a default
            // record for 5 to 6, and the tail covers 8 to 16383.
            if (column.GetIndex() - nextIndex != 0 && defaultColumn != null && column.GetIndex() > defaultStart)
            {
                // Gaps that start before defaultStart are moved forward so they begin at
                // defaultStart; columns below defaultStart never receive default records.
                if (nextIndex < defaultStart)
                    nextIndex = defaultStart;

                defaultColumn.SetIndex(nextIndex);
                MergedCellRecord gapRecord = new MergedCellRecord();
                gapRecord.Load(defaultColumn, column.GetIndex() - 1, this.workbook.Sheets().GetFormats(), this.context.StyleTable.Indexes);
                gapRecord.Write(this.stream);
            }


            // The format is updated before the HasSameFormat comparisons, so the merge decisions
            // use the current format.
            column.UpdateFormat();
            int span = 0;
            // This advances the loop counter past every following column that is contiguous and
            // has the same format. For columns 2,3,4 of one format, span ends at 2.
            while (++i < columns.Count)
            {
                ColumnInfo next = columns.GetAt(i);
                if (next.GetIndex() != column.GetIndex() + span + 1 || !column.HasSameFormat(next))
                    break;
                span++;
            }
            // When the scan stopped on a column that does not match, i is stepped back so the
            // outer i++ lands on that column. When the scan reached the end, i stays at Count and
            // the loop exits.
            if (i < columns.Count)
                i--;


            MergedCellRecord columnRecord = new MergedCellRecord();
            columnRecord.Load(column, column.GetIndex() + span, this.workbook.Sheets().GetFormats(), this.context.StyleTable.Indexes);
            columnRecord.Write(this.stream);
            // nextIndex is the first column after the span just written, so the gap test and the
            // tail both start from there.
            nextIndex = column.GetIndex() + span + 1;
        }


        // The tail is written only when the last column ended below 16383. If the explicit columns
        // already reach 16383, the tail is skipped.
        if (defaultColumn != null && nextIndex <= 16383)
        {
            if (nextIndex < defaultStart)
                nextIndex = defaultStart;

            defaultColumn.SetIndex(nextIndex);
            MergedCellRecord tailRecord = new MergedCellRecord();
            tailRecord.Load(defaultColumn, 16383, this.workbook.Sheets().GetFormats(), this.context.StyleTable.Indexes);
            tailRecord.Write(this.stream);
        }


        RecordHeader endColumns = new RecordHeader(391);
        endColumns.Write(this.stream);
    }

    private void WriteSheetData()
    {
        // Rows are written in cell store order between headers 145 and 146. Rows without cells
        // still get a row record.
        RecordHeader beginData = new RecordHeader(145);
        beginData.Write(this.stream);


        Worksheet3 cells = this.sheetLink.Worksheet.GetCellStore();
        for (int i = 0; i < cells.Rows().Count; i++)
        {
            Row2 row = cells.Rows().GetAt(i);
            if (row.GetCellList().Count == 0)
                this.WriteEmptyRow(row);
            else
                this.WriteRow(cells, row, row.GetCellList());
        }


        RecordHeader endData = new RecordHeader(146);
        endData.Write(this.stream);
    }

    private void WriteEmptyRow(Row2 row)
    {
        CellRowRecord rowRecord = new CellRowRecord();
        // A row with no cells still gets a row record, with its first and last column passed as 0.
        rowRecord.LoadRow(row, 0, 0, this.context.StyleTable.Indexes);
        rowRecord.Write(this.stream);
    }

    /// <summary>
    /// Writes the row record and then one record per cell, with each cell followed by its shared or
    /// array formula range when it has one.
    /// </summary>
    private void WriteRow(Worksheet3 cells, Row2 row, ArrayList rowCells)
    {
        CellRowRecord rowRecord = new CellRowRecord();
        Hashtable styleIndexes = this.context.StyleTable.Indexes;

        // The span is taken from the first and last list entries, so rowCells must be sorted by
        // ascending column. The writeColumn check below relies on the same order.
        int firstColumn = ((Cell)rowCells[0]).GetColumn();
        int lastColumn = ((Cell)rowCells[rowCells.Count - 1]).GetColumn();

        rowRecord.LoadRow(row, firstColumn, lastColumn, styleIndexes);
        rowRecord.Write(this.stream);


        Cell previous = null;
        bool writeColumn = false;
        for (int i = 0; i < rowCells.Count; i++)
        {
            Cell cell = (Cell)rowCells[i];
            // True for the first cell and after any skipped column. For cells at columns 0, 1 and
            // 3 this gives true, false, true. Only the string, value, error and blank records take
            // the flag.
            writeColumn = (previous == null || previous.GetColumn() + 1 != cell.GetColumn());
            CellKind kind = cell.GetValueKindInternal();
            switch (kind)
            {
                case CellKind.String:
                    StringCellRecord stringRecord = new StringCellRecord();
                    stringRecord.Load(writeColumn, cell, styleIndexes);
                    stringRecord.Write(this.stream);
                    break;
                case CellKind.RichText:
                    SharedFormulaRecord richTextRecord = new SharedFormulaRecord();
                    richTextRecord.Load(cell, styleIndexes);
                    richTextRecord.Write(this.stream);
                    break;
                case CellKind.Number:
                case CellKind.DateTime:
                case CellKind.Boolean:
                    ValueCellRecord valueRecord = new ValueCellRecord();
                    valueRecord.Load(writeColumn, cell, styleIndexes);
                    valueRecord.Write(this.stream);
                    break;
                case CellKind.Formula:
                case CellKind.SharedFormula:
                    // The shared formula state is reset before the formula record is built from
                    // the cell.
                    cell.ResetSharedFormula();

                    // When the formula text contains RANDBETWEEN and the lookup exists, the
                    // lookup's code is set to 464 and the formula is re-parsed before the write.
                    // Afterwards the code is set to 255 and the formula is re-parsed again. Each
                    // time, the cached value is read before SetFormulaTrimmed and assigned back
                    // after it, so the cell keeps its cached result.
                    if (cell.GetFormulaString() != null && cell.GetFormulaString().IndexOf("RANDBETWEEN") > -1)
                    {
                        FunctionLookup function = FunctionLookup.Find("RANDBETWEEN", AnchorSide.Code0);

                        // If the lookup returns null, the formula is written as it stands and no
                        // re-parse happens.
                        if (function != null)
                        {
                            object cachedValue = ((CellFormula)cell.cellValue).CachedValue;
                            function.Code = 464;
                            cell.SetFormulaTrimmed(cell.GetFormulaString());
                            ((CellFormula)cell.cellValue).CachedValue = cachedValue;
                        }

                        FormulaCellRecord formulaRecord = new FormulaCellRecord();
                        formulaRecord.Load(cell, styleIndexes);
                        formulaRecord.Write(this.stream);

                        if (function != null)
                        {
                            object restoredValue = ((CellFormula)cell.cellValue).CachedValue;
                            function.Code = 255;
                            cell.SetFormulaTrimmed(cell.GetFormulaString());
                            ((CellFormula)cell.cellValue).CachedValue = restoredValue;
                        }
                    }
                    else
                    {
                        FormulaCellRecord formulaRecord = new FormulaCellRecord();
                        formulaRecord.Load(cell, styleIndexes);
                        formulaRecord.Write(this.stream);
                    }

                    break;
                case CellKind.Error:
                    // Error-kind cells that report IsEmpty are written with the same record type
                    // as blank cells; all other error cells use ArrayFormulaRecord.
                    if (cell.IsEmpty())
                    {
                        BooleanFormulaRecord emptyRecord = new BooleanFormulaRecord();
                        emptyRecord.Load(writeColumn, cell, styleIndexes);
                        emptyRecord.Write(this.stream);
                    }
                    else
                    {
                        ArrayFormulaRecord arrayRecord = new ArrayFormulaRecord();
                        arrayRecord.Load(writeColumn, cell, styleIndexes);
                        arrayRecord.Write(this.stream);
                    }
                    break;
                case CellKind.Blank:
                    BooleanFormulaRecord blankRecord = new BooleanFormulaRecord();
                    blankRecord.Load(writeColumn, cell, styleIndexes);
                    blankRecord.Write(this.stream);
                    break;
            }


            // The previous cell is recorded before the formula range records are written, so those
            // records do not affect the next cell's writeColumn test.
            previous = cell;

            if (cell.HasFormula())
            {
                // A shared formula range takes precedence; the array range is written only when
                // the formula is not shared. Either range record follows its cell's record
                // directly.
                if (cell.HasSharedFormula())
                {
                    HyperlinkRangeRecord sharedRecord = new HyperlinkRangeRecord(cell.GetFormulaObject());
                    sharedRecord.Write(this.stream);
                }
                else if (cell.IsArrayFormula())
                {
                    CommentRangeRecord arrayRangeRecord = new CommentRangeRecord(cell.GetFormulaObject());
                    arrayRangeRecord.Write(this.stream);
                }
            }
        }
    }
    
    /// <summary>
    /// Header 133 opens the views. The view record comes first, then the pane if present, then the
    /// selections, and the block closes with headers 138 and 134 in that order.
    /// </summary>
    private void WriteSheetViews()
    {
        RecordHeader beginViews = new RecordHeader(133);
        beginViews.Write(this.stream);


        SheetHeaderRecord view = new SheetHeaderRecord();
        view.Load(this.sheetLink.Worksheet);
        view.Write(this.stream);


        if (this.sheetLink.Worksheet.GetPane() != null)
        {
            ColumnsRecord paneRecord = new ColumnsRecord();
            paneRecord.Load(this.sheetLink.Worksheet);
            paneRecord.Write(this.stream);
        }


        if (this.sheetLink.Worksheet.GetSelections() != null)
        {
            ColumnInfoCollection selections = this.sheetLink.Worksheet.GetSelections();

            for (int i = 0; i < selections.Count; i++)
            {
                ColumnInfo2 selection = (ColumnInfo2)selections[i];
                // A negative selection position is clamped to 0 on the worksheet's own selection
                // object before the record is written, so the change persists after the write.
                if (selection.GetPosition() < 0)
                    selection.SetPosition(0);
                
                ColumnInfoRecord selectionRecord = new ColumnInfoRecord();
                selectionRecord.Load(selection);
                selectionRecord.Write(this.stream);
            }
        }


        RecordHeader endView = new RecordHeader(138);
        endView.Write(this.stream);


        RecordHeader endViews = new RecordHeader(134);
        endViews.Write(this.stream);
    }
}
