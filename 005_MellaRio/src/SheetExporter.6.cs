internal partial class SheetExporter
{
    /// <summary>
    /// Builds one section in a fixed order: grid blocks, footer rows and columns, column spans,
    /// last cell, borders, then top edge. Each writer gets its own style, fetched just before the
    /// call that uses it.
    /// </summary>
    private void WriteBasicSection()
    {
        // The context is fetched once here and passed to every style lookup below, so all styles
        // in this section come from the same context object.
        SheetContext3 context = atpj.Context.tke.lnk().afnx();
        CellStyle5 gridStyle = CellAccessor.atng(context);
        this.WriteGridBlocks(gridStyle);
        CellStyle5 footerStyle = CellAccessor.atnh(context);
        // Footer rows and footer columns get the same style object, so both are written with one
        // style.
        this.WriteFooterRows(footerStyle);
        this.WriteFooterColumns(footerStyle);
        CellStyle5 spanStyle = CellAccessor.atni(context);
        this.WriteSpanAlongColumns(spanStyle);
        CellStyle5 lastCellStyle = CellAccessor.atnj(context);
        this.FillLastCell(lastCellStyle);
        CellStyle5 firstBorder = CellAccessor.atnk(context);
        CellStyle5 secondBorder = CellAccessor.atnl(context);
        CellStyle5 thirdBorder = CellAccessor.atnm(context);
        CellStyle5 fourthBorder = CellAccessor.atnn(context);
        CellStyle5 fifthBorder = CellAccessor.atno(context);
        CellStyle5 sixthBorder = CellAccessor.atnp(context);
        CellStyle5 seventhBorder = CellAccessor.atnq(context);
        CellStyle5 ninthBorder = CellAccessor.atnr(context);
        CellStyle5 tenthBorder = CellAccessor.atns(context);
        CellStyle5 eleventhBorder = CellAccessor.atnt(context);
        // WriteBorders takes eleven styles by position, and the variable names mark the slot each
        // one fills. A style moved to another argument goes to a different border. The eighth slot
        // is null here, as no eighth border style is fetched in this section.
        this.WriteBorders(firstBorder, secondBorder, thirdBorder, fourthBorder, fifthBorder, sixthBorder, seventhBorder, null, ninthBorder, tenthBorder, eleventhBorder);
        CellStyle5 topEdgeStyle = CellAccessor.atnu(context);
        // The top edge is written last, after the borders. Every section in this file ends with
        // this call.
        this.WriteTopEdge(topEdgeStyle);
    }

    /// <summary>
    /// Follows the order of WriteBasicSection but inserts range rows after the last cell and before
    /// the borders, with its own set of style lookups.
    /// </summary>
    private void WriteRangeSection()
    {
        SheetContext3 context = atpj.Context.tke.lnk().afnx();
        CellStyle5 gridStyle = CellAccessor.atnv(context);
        this.WriteGridBlocks(gridStyle);
        CellStyle5 footerStyle = CellAccessor.atnw(context);
        this.WriteFooterRows(footerStyle);
        this.WriteFooterColumns(footerStyle);
        CellStyle5 spanStyle = CellAccessor.atnx(context);
        this.WriteSpanAlongColumns(spanStyle);
        CellStyle5 lastCellStyle = CellAccessor.atny(context);
        this.FillLastCell(lastCellStyle);
        CellStyle5 firstRangeStyle = CellAccessor.atnz(context);
        CellStyle5 secondRangeStyle = CellAccessor.atoa(context);
        CellStyle5 thirdRangeStyle = CellAccessor.atob(context);
        // Three range styles are passed in order. The same three-style call appears in both body
        // sections with other lookups.
        this.WriteRangeRows(firstRangeStyle, secondRangeStyle, thirdRangeStyle);
        CellStyle5 firstBorder = CellAccessor.atoc(context);
        CellStyle5 fourthBorder = CellAccessor.atod(context);
        CellStyle5 seventhBorder = CellAccessor.atoe(context);
        CellStyle5 ninthBorder = CellAccessor.atof(context);
        CellStyle5 tenthBorder = CellAccessor.atog(context);
        CellStyle5 eleventhBorder = CellAccessor.atoh(context);
        // Only slots 1, 4, 7, 9, 10 and 11 get a style; the rest are null.
        this.WriteBorders(firstBorder, null, null, fourthBorder, null, null, seventhBorder, null, ninthBorder, tenthBorder, eleventhBorder);
        CellStyle5 topEdgeStyle = CellAccessor.atoi(context);
        this.WriteTopEdge(topEdgeStyle);
    }

    /// <summary>
    /// Skips grid blocks and starts with the footers, then writes spans, last cell, indexed
    /// records, borders and top edge.
    /// </summary>
    private void WriteIndexedSection()
    {
        SheetContext3 context = atpj.Context.tke.lnk().afnx();
        CellStyle5 footerStyle = CellAccessor.atoj(context);
        this.WriteFooterRows(footerStyle);
        this.WriteFooterColumns(footerStyle);

        CellStyle5 spanStyle = CellAccessor.atok(context);
        this.WriteSpanAlongColumns(spanStyle);

        CellStyle5 lastCellStyle = CellAccessor.atol(context);
        this.FillLastCell(lastCellStyle);

        CellStyle5 firstIndexedStyle = CellAccessor.atom(context);
        CellStyle5 secondIndexedStyle = CellAccessor.aton(context);
        CellStyle5 thirdIndexedStyle = CellAccessor.atoo(context);
        // Each style is paired with a CellIndex built from a plain integer. The pairs go in the
        // order 19, 21, 20, not ascending, so an index must stay next to the style it is passed
        // with.
        this.WriteIndexedRecords(firstIndexedStyle, (CellIndex)19, secondIndexedStyle, (CellIndex)21, thirdIndexedStyle, (CellIndex)20);

        CellStyle5 firstBorder = CellAccessor.atop(context);
        CellStyle5 fourthBorder = CellAccessor.atoq(context);
        CellStyle5 sixthBorder = CellAccessor.atoq(context);
        CellStyle5 seventhBorder = CellAccessor.atos(context);
        CellStyle5 ninthBorder = CellAccessor.atot(context);
        CellStyle5 tenthBorder = CellAccessor.atou(context);
        CellStyle5 eleventhBorder = CellAccessor.atov(context);

        // Slots 1, 4, 6, 7, 9, 10 and 11 are filled; 2, 3, 5 and 8 stay null.
        this.WriteBorders(
            firstBorder, null, null,
            fourthBorder, null, sixthBorder,
            seventhBorder, null, ninthBorder, tenthBorder, eleventhBorder
        );

        CellStyle5 topEdgeStyle = CellAccessor.atow(context);
        this.WriteTopEdge(topEdgeStyle);
    }

    /// <summary>
    /// Writes the same steps as the indexed section minus the records: footers, column spans, last
    /// cell, borders and top edge, with no grid blocks.
    /// </summary>
    private void WriteEdgeSection()
    {
        SheetContext3 context = atpj.Context.tke.lnk().afnx();
        CellStyle5 footerStyle = CellAccessor.atox(context);
        this.WriteFooterRows(footerStyle);
        this.WriteFooterColumns(footerStyle);

        CellStyle5 spanStyle = CellAccessor.atoy(context);
        this.WriteSpanAlongColumns(spanStyle);

        CellStyle5 lastCellStyle = CellAccessor.atoz(context);
        this.FillLastCell(lastCellStyle);

        CellStyle5 firstBorder = CellAccessor.atpa(context);
        CellStyle5 fourthBorder = CellAccessor.atpb(context);
        CellStyle5 fifthBorder = CellAccessor.atpc(context);
        CellStyle5 seventhBorder = CellAccessor.atpd(context);
        CellStyle5 eighthBorder = CellAccessor.atpe(context);
        CellStyle5 tenthBorder = CellAccessor.atpf(context);

        // firstBorder fills both the first and second slots, so those two borders share one style.
        // Slots 3, 6, 9 and 11 are null.
        this.WriteBorders(
            firstBorder, firstBorder, null,
            fourthBorder, fifthBorder, null,
            seventhBorder, eighthBorder, null, tenthBorder, null
        );

        CellStyle5 topEdgeStyle = CellAccessor.atpg(context);
        this.WriteTopEdge(topEdgeStyle);
    }

    /// <summary>
    /// Same order as the basic section. Several lookups here use accessors with the same names as
    /// ones the body sections call with a second argument, but here they are given only the
    /// context.
    /// </summary>
    private void WriteExtendedSection()
    {
        SheetContext3 context = atpj.Context.tke.lnk().afnx();
        CellStyle5 gridStyle = CellAccessor.atck(context);
        this.WriteGridBlocks(gridStyle);

        CellStyle5 footerStyle = CellAccessor.atph(context);
        this.WriteFooterRows(footerStyle);
        this.WriteFooterColumns(footerStyle);

        CellStyle5 spanStyle = CellAccessor.atpi(context);
        this.WriteSpanAlongColumns(spanStyle);

        CellStyle5 lastCellStyle = CellAccessor.atcy(context);
        this.FillLastCell(lastCellStyle);

        CellStyle5 firstBorder = CellAccessor.atcz(context);
        CellStyle5 thirdBorder = CellAccessor.atda(context);
        CellStyle5 fourthBorder = CellAccessor.atea(context);
        CellStyle5 fifthBorder = CellAccessor.ateb(context);
        CellStyle5 sixthBorder = CellAccessor.athm(context);
        CellStyle5 seventhBorder = CellAccessor.athn(context);
        CellStyle5 ninthBorder = CellAccessor.atig(context);
        CellStyle5 tenthBorder = CellAccessor.atjd(context);
        CellStyle5 eleventhBorder = CellAccessor.atje(context);

        // seventhBorder fills both slots 7 and 8, and only slot 2 is null.
        this.WriteBorders(
            firstBorder, null, thirdBorder,
            fourthBorder, fifthBorder, sixthBorder,
            seventhBorder, seventhBorder, ninthBorder, tenthBorder, eleventhBorder
        );

        CellStyle5 topEdgeStyle = CellAccessor.atjx(context);
        this.WriteTopEdge(topEdgeStyle);
    }

    /// <summary>
    /// Writes the fullest section, building up the sheet from grid and footer rows through spans,
    /// records, a per-row table copy, blocks and columns, to edges and labels. Unlike the sections
    /// above it writes footer rows but no footer columns, and spans run along rows before columns.
    /// </summary>
    private void WriteBodySection()
    {
        SheetContext3 context = atpj.Context.tke.lnk().afnx();
        CellStyle5 gridStyle = CellAccessor.atcv(context);
        this.WriteGridBlocks(gridStyle);

        CellStyle5 footerStyle = CellAccessor.atcq(context);
        this.WriteFooterRows(footerStyle);
        CellStyle5 rowSpanStyle = CellAccessor.atdb(context);
        this.WriteSpanAlongRows(rowSpanStyle);
        CellStyle5 columnSpanStyle = CellAccessor.atdc(context);
        this.WriteSpanAlongColumns(columnSpanStyle);

        CellStyle5 recordStyle = CellAccessor.atcm(context);
        this.WriteCellRecords(recordStyle);
        CellStyle5 bandStyle = CellAccessor.atcl(context);
        this.WriteBandCells(bandStyle);
        CellStyle5 columnRecordStyle = CellAccessor.atcw(context);
        this.WriteColumnRecords(columnRecordStyle);

        CellStyle5 labelStyle = CellAccessor.atdd(context);
        // One label style fills all three style parameters.
        this.WriteLabeledRows(labelStyle, labelStyle, labelStyle);

        CellStyle5 tableStyle = CellAccessor.atcr(context);

        // The loop starts EndRow rows above BottomOffset. With BottomOffset 10 and EndRow 4 it
        // begins at row 6, and with atqn at 9 it copies rows 6, 7 and 8. If firstRow is not below
        // atqn, no row is copied.
        int firstRow = atpj.BottomOffset - atpj.EndRow;
        int column = 0;
        // The column is 0 unless Headers().aqsv() returns a value above zero, in which case column
        // 1 is used. The same column serves every row of the loop.
        if (atpj.Headers().aqsv() > 0)
        {
            column = 1;
        }
        for (int row = firstRow; row < atqn; row += 1)
        {
            // A new border object is made for each row, so no border state carries over from one
            // row to the next.
            BorderStyle5 border = new BorderStyle5();
            // Each call reads the cell and the atqo entry at the same column and row, and passes
            // the constant 22 unchanged.
            CellWriter4.CopyRecordToTableByIndex(
                atpj.Cells[column, row], tableStyle, border, 22,
                this.atqo[column, row]
            );
        }

        CellStyle5 blockStyle = CellAccessor.atcs(context);
        CellStyle5 blockEndStyle = CellAccessor.atct(context);
        // The last block reuses the end style, so the final block and the block ends share one
        // style.
        CellStyle5 blockLastStyle = blockEndStyle;
        this.BuildBlocks(blockStyle, blockEndStyle, blockLastStyle);

        CellAccessor.atcu(context);
        // Tagged cells are written with the grid style fetched at the start of this method.
        this.WriteTaggedCells(gridStyle);

        CellStyle5 prefixStyle = CellAccessor.atcx(context);
        this.WritePrefixedCells(prefixStyle);

        // The range check on the footers runs once. Its result both selects the column styles and
        // decides whether WriteCellRange runs further down.
        bool split = this.CheckValueRange(atpj.Footers());
        CellStyle5 columnStyle = CellAccessor.atcy(context, split);
        CellStyle5 columnEndStyle = CellAccessor.atcz(context, split);
        // Unlike the blocks, the last column takes the start style rather than the end style.
        CellStyle5 columnLastStyle = columnStyle;
        this.BuildColumns(columnStyle, columnEndStyle, columnLastStyle);

        CellStyle5 firstRangeStyle = CellAccessor.atdg(context);
        CellStyle5 secondRangeStyle = CellAccessor.atdh(context);
        CellStyle5 thirdRangeStyle = CellAccessor.atdi(context);
        this.WriteRangeRows(firstRangeStyle, secondRangeStyle, thirdRangeStyle);

        // When the check is false, no cell range is written and atko is not looked up.
        if (split)
        {
            CellStyle5 rangeStyle = CellAccessor.atko(context);
            this.WriteCellRange(rangeStyle);
        }

        CellStyle5 rowFormulaStyle = CellAccessor.atco(context);
        // Both body sections fetch the row formula style from the same accessor.
        this.ApplyRowFormula(rowFormulaStyle);

        CellStyle5 leftEdgeStyle = CellAccessor.atdk(context);
        this.WriteLeftEdge(leftEdgeStyle);
        CellStyle5 rowLabelStyle = CellAccessor.atdj(context);
        this.WriteRowLabelCells(rowLabelStyle);

        CellStyle5 topEdgeStyle = CellAccessor.atdl(context);
        this.WriteTopEdge(topEdgeStyle);
    }

    /// <summary>
    /// Uses the same writers as WriteBodySection in another order. Records and bands come before
    /// the spans, and range rows come after the row formula. Footer rows, tagged cells and
    /// row-label cells are not written.
    /// </summary>
    private void WriteAlternateBodySection()
    {
        SheetContext3 context = atpj.Context.tke.lnk().afnx();
        CellStyle5 gridStyle = CellAccessor.atdr(context);
        this.WriteGridBlocks(gridStyle);

        CellStyle5 recordStyle = CellAccessor.atdp(context);
        this.WriteCellRecords(recordStyle);
        CellStyle5 bandStyle = CellAccessor.atdo(context);
        this.WriteBandCells(bandStyle);
        CellStyle5 rowSpanStyle = CellAccessor.atds(context);
        this.WriteSpanAlongRows(rowSpanStyle);
        CellStyle5 columnSpanStyle = CellAccessor.atdt(context);
        this.WriteSpanAlongColumns(columnSpanStyle);

        CellStyle5 columnRecordStyle = CellAccessor.atdu(context);
        this.WriteColumnRecords(columnRecordStyle);

        CellStyle5 labelStyle = CellAccessor.atdy(context);
        this.WriteLabeledRows(labelStyle, labelStyle, labelStyle);

        CellStyle5 tableStyle = CellAccessor.atdv(context);

        // Same row range and column choice as in WriteBodySection, with its own table style.
        int firstRow = atpj.BottomOffset - atpj.EndRow;
        int column = 0;
        if (atpj.Headers().aqsv() > 0)
        {
            column = 1;
        }
        for (int row = firstRow; row < atqn; row += 1)
        {
            BorderStyle5 border = new BorderStyle5();
            CellWriter4.CopyRecordToTableByIndex(
                atpj.Cells[column, row], tableStyle, border, 22,
                this.atqo[column, row]
            );
        }

        CellStyle5 blockStyle = CellAccessor.atdw(context);
        CellStyle5 blockEndStyle = CellAccessor.atdx(context);
        CellStyle5 blockLastStyle = blockEndStyle;
        this.BuildBlocks(blockStyle, blockEndStyle, blockLastStyle);

        // Here the split check and columns come before the prefixed cells and the left edge, while
        // WriteBodySection writes prefixed cells before the check and the left edge after the row
        // formula.
        bool split = this.CheckValueRange(atpj.Footers());
        CellStyle5 columnStyle = CellAccessor.atea(context, split);
        CellStyle5 columnEndStyle = CellAccessor.ateb(context, split);
        // The last column again takes the start style, as in WriteBodySection.
        CellStyle5 columnLastStyle = columnStyle;
        this.BuildColumns(columnStyle, columnEndStyle, columnLastStyle);

        CellStyle5 prefixStyle = CellAccessor.atdz(context);
        this.WritePrefixedCells(prefixStyle);
        CellStyle5 leftEdgeStyle = CellAccessor.ateg(context);
        this.WriteLeftEdge(leftEdgeStyle);

        if (split)
        {
            CellStyle5 rangeStyle = CellAccessor.atko(context);
            this.WriteCellRange(rangeStyle);
        }

        CellStyle5 rowFormulaStyle = CellAccessor.atco(context);
        this.ApplyRowFormula(rowFormulaStyle);

        CellStyle5 firstRangeStyle = CellAccessor.atec(context);
        CellStyle5 secondRangeStyle = CellAccessor.ated(context);
        CellStyle5 thirdRangeStyle = CellAccessor.atee(context);
        // Range rows are written after the row formula here, the reverse of WriteBodySection.
        this.WriteRangeRows(firstRangeStyle, secondRangeStyle, thirdRangeStyle);

        CellStyle5 topEdgeStyle = CellAccessor.atef(context);
        this.WriteTopEdge(topEdgeStyle);
    }
}
