internal partial class SheetRecordWriter2 {
    /// <summary>
    /// Applies one fixed preset. It fetches a sheet context, pulls every style from CellAccessor
    /// with that context, and passes each style straight to a rendering helper. SplitIndexList
    /// always runs last. Basic, Prefixed and Mixed share the same opening: a table style to atrs,
    /// then one header style to both atrt and atru, then a footer style and a last-column style.
    /// </summary>
    private void RenderBasicPreset() {
        // The context comes from a fresh call chain on atos and is held locally. Every
        // CellAccessor call in the method is given this same instance.
        SheetContext3 context=atos.fyc.tjp.lmv().afnh();
        CellStyle4 tableStyle=CellAccessor.atmp(context);
        atrs(tableStyle);
        CellStyle4 headerStyle=CellAccessor.atmq(context);
        // atrt and atru both receive the same header style object.
        atrt(headerStyle);
        atru(headerStyle);
        CellStyle4 footerStyle=CellAccessor.atmr(context);
        atrp(footerStyle);
        CellStyle4 lastColumnStyle=CellAccessor.atms(context);
        RenderLastColumnCell(lastColumnStyle);
        CellStyle4 blockStyle1=CellAccessor.atmt(context);
        CellStyle4 blockStyle2=CellAccessor.atmu(context);
        CellStyle4 blockStyle3=CellAccessor.atmv(context);
        CellStyle4 blockStyle4=CellAccessor.atmw(context);
        CellStyle4 blockStyle5=CellAccessor.atmx(context);
        CellStyle4 blockStyle6=CellAccessor.atmy(context);
        CellStyle4 blockStyle7=CellAccessor.atmz(context);
        CellStyle4 blockStyle8=CellAccessor.atna(context);
        CellStyle4 blockStyle9=CellAccessor.atnb(context);
        CellStyle4 blockStyle10=CellAccessor.atnc(context);
        // WriteBlock takes eleven style slots by position. Here only the eighth slot is null, so
        // every other slot gets its own style from atmt through atnc.
        WriteBlock(blockStyle1, blockStyle2, blockStyle3, blockStyle4, blockStyle5, blockStyle6, blockStyle7, null, blockStyle8, blockStyle9, blockStyle10);
        CellStyle4 indexStyle=CellAccessor.atnd(context);
        SplitIndexList(indexStyle);
    }
    /// <summary>
    /// Same sequence as RenderBasicPreset, except that three prefixed-cell styles are filled in
    /// before the block is written.
    /// </summary>
    private void RenderPrefixedPreset() {
        SheetContext3 context=atos.fyc.tjp.lmv().afnh();
        CellStyle4 tableStyle=CellAccessor.atne(context);
        atrs(tableStyle);
        CellStyle4 headerStyle=CellAccessor.atnf(context);
        atrt(headerStyle);
        atru(headerStyle);
        CellStyle4 footerStyle=CellAccessor.atng(context);
        atrp(footerStyle);
        CellStyle4 lastColumnStyle=CellAccessor.atnh(context);
        RenderLastColumnCell(lastColumnStyle);
        CellStyle4 prefixedStyle1=CellAccessor.atni(context);
        CellStyle4 prefixedStyle2=CellAccessor.atnj(context);
        CellStyle4 prefixedStyle3=CellAccessor.atnk(context);
        // FillPrefixedCells runs before WriteBlock. Its three styles come from three separate
        // accessors.
        FillPrefixedCells(prefixedStyle1, prefixedStyle2, prefixedStyle3);
        CellStyle4 blockStyle1=CellAccessor.atnl(context);
        CellStyle4 blockStyle2=CellAccessor.atnm(context);
        CellStyle4 blockStyle3=CellAccessor.atnn(context);
        CellStyle4 blockStyle4=CellAccessor.atno(context);
        CellStyle4 blockStyle5=CellAccessor.atnp(context);
        CellStyle4 blockStyle6=CellAccessor.atnq(context);
        // Only slots 1, 4, 7, 9, 10 and 11 get a style. Slots 2, 3, 5, 6 and 8 are passed as null.
        WriteBlock(blockStyle1, null, null, blockStyle2, null, null, blockStyle3, null, blockStyle4, blockStyle5, blockStyle6);
        CellStyle4 indexStyle=CellAccessor.atnr(context);
        SplitIndexList(indexStyle);
    }
    /// <summary>
    /// Unlike Basic and Prefixed, this preset never calls atrs, so no table style is fetched. It
    /// starts directly with the header pair.
    /// </summary>
    private void RenderSizedPreset() {
        SheetContext3 context=atos.fyc.tjp.lmv().afnh();
        CellStyle4 headerStyle=CellAccessor.atns(context);
        atrt(headerStyle);
        atru(headerStyle);
        CellStyle4 footerStyle=CellAccessor.atnt(context);
        atrp(footerStyle);
        CellStyle4 lastColumnStyle=CellAccessor.atnu(context);
        RenderLastColumnCell(lastColumnStyle);
        CellStyle4 sizedStyle1=CellAccessor.atnv(context);
        CellStyle4 sizedStyle2=CellAccessor.atnw(context);
        CellStyle4 sizedStyle3=CellAccessor.atnx(context);
        // FillSizedCells takes alternating style and GridSize arguments. The three styles are
        // paired with Size19, Size21 and Size20, in that order.
        FillSizedCells(sizedStyle1, GridSize.Size19, sizedStyle2, GridSize.Size21, sizedStyle3, GridSize.Size20);
        CellStyle4 blockStyle1=CellAccessor.atny(context);
        CellStyle4 blockStyle2=CellAccessor.atnz(context);
        CellStyle4 blockStyle3=CellAccessor.atnz(context);
        CellStyle4 blockStyle4=CellAccessor.atob(context);
        CellStyle4 blockStyle5=CellAccessor.atoc(context);
        CellStyle4 blockStyle6=CellAccessor.atod(context);
        CellStyle4 blockStyle7=CellAccessor.atoe(context);
        // blockStyle2 fills slot 4, and blockStyle3 fills slot 6.
        WriteBlock(blockStyle1, null, null, blockStyle2, null, blockStyle3, blockStyle4, null, blockStyle5, blockStyle6, blockStyle7);
        CellStyle4 indexStyle=CellAccessor.atof(context);
        SplitIndexList(indexStyle);
    }
    /// <summary>
    /// Also skips atrs. The rest matches the other simple presets: header, footer, last column, one
    /// block, index split.
    /// </summary>
    private void RenderCompactPreset() {
        SheetContext3 context=atos.fyc.tjp.lmv().afnh();
        CellStyle4 headerStyle=CellAccessor.atog(context);
        atrt(headerStyle);
        atru(headerStyle);
        CellStyle4 footerStyle=CellAccessor.atoh(context);
        atrp(footerStyle);
        CellStyle4 lastColumnStyle=CellAccessor.atoi(context);
        RenderLastColumnCell(lastColumnStyle);
        CellStyle4 blockStyle1=CellAccessor.atoj(context);
        CellStyle4 blockStyle2=CellAccessor.atok(context);
        CellStyle4 blockStyle3=CellAccessor.atol(context);
        CellStyle4 blockStyle4=CellAccessor.atom(context);
        CellStyle4 blockStyle5=CellAccessor.aton(context);
        CellStyle4 blockStyle6=CellAccessor.atoo(context);
        // blockStyle1 goes into both of the first two slots. Slots 3, 6, 9 and 11 are null.
        WriteBlock(blockStyle1, blockStyle1, null, blockStyle2, blockStyle3, null, blockStyle4, blockStyle5, null, blockStyle6, null);
        CellStyle4 indexStyle=CellAccessor.atop(context);
        SplitIndexList(indexStyle);
    }
    /// <summary>
    /// Takes its styles from accessors whose names also appear in the banded presets, such as atch,
    /// atci, atdj and atdk. Here they are called with the context alone, without the extra flag
    /// argument the banded presets pass.
    /// </summary>
    private void RenderMixedPreset() {
        SheetContext3 context=atos.fyc.tjp.lmv().afnh();
        CellStyle4 tableStyle=CellAccessor.atbt(context);
        atrs(tableStyle);
        CellStyle4 headerStyle=CellAccessor.atoq(context);
        atrt(headerStyle);
        atru(headerStyle);
        CellStyle4 footerStyle=CellAccessor.ator(context);
        atrp(footerStyle);
        CellStyle4 lastColumnStyle=CellAccessor.atch(context);
        RenderLastColumnCell(lastColumnStyle);
        CellStyle4 blockStyle1=CellAccessor.atci(context);
        CellStyle4 blockStyle2=CellAccessor.atcj(context);
        CellStyle4 blockStyle3=CellAccessor.atdj(context);
        CellStyle4 blockStyle4=CellAccessor.atdk(context);
        CellStyle4 blockStyle5=CellAccessor.atgv(context);
        CellStyle4 blockStyle6=CellAccessor.atgw(context);
        CellStyle4 blockStyle7=CellAccessor.athp(context);
        CellStyle4 blockStyle8=CellAccessor.atim(context);
        CellStyle4 blockStyle9=CellAccessor.atin(context);
        // blockStyle6 is passed in both slots 7 and 8. Slot 2 is the only null.
        WriteBlock(blockStyle1, null, blockStyle2, blockStyle3, blockStyle4, blockStyle5, blockStyle6, blockStyle6, blockStyle7, blockStyle8, blockStyle9);
        CellStyle4 indexStyle=CellAccessor.atjg(context);
        SplitIndexList(indexStyle);
    }

    /// <summary>
    /// Longer sequence than the simple presets. It does not call atru; instead a separate region
    /// style goes to atro. Row bands, atrv, column bands and a prefixed range are written before
    /// the cell loop. After that come ranges, spans, optional sheet rows, named ranges, a row span,
    /// trailing cells and the index split.
    /// </summary>
    private void RenderBandedPreset() {
        SheetContext3 context=atos.fyc.tjp.lmv().afnh();
        CellStyle4 tableStyle=CellAccessor.atce(context);
        atrs(tableStyle);
        CellStyle4 headerStyle=CellAccessor.atbz(context);
        atrt(headerStyle);
        CellStyle4 regionStyle=CellAccessor.atck(context);
        atro(regionStyle);
        CellStyle4 footerStyle=CellAccessor.atcl(context);
        atrp(footerStyle);
        CellStyle4 rowBandStyle=CellAccessor.atbv(context);
        FillRowBands(rowBandStyle);
        CellStyle4 bufferStyle=CellAccessor.atbu(context);
        atrv(bufferStyle);
        CellStyle4 columnBandStyle=CellAccessor.atcf(context);
        FillColumnBands(columnBandStyle);
        CellStyle4 prefixedStyle=CellAccessor.atcm(context);
        // The same style object is passed as all three arguments.
        ApplyPrefixedRange(prefixedStyle, prefixedStyle, prefixedStyle);
        CellStyle4 cellStyle=CellAccessor.atca(context);
        // The loop starts at the column given by atos.fyr minus atos.fyn. For example, fyr 5 and
        // fyn 2 start it at column 3.
        int firstColumn=atos.fyr-atos.fyn;
        int row=0;
        // The target row is 1 when atos.gbd().aqsf() is positive, and 0 otherwise (zero or
        // negative).
        if(atos.gbd().aqsf() > 0) {
            row=1;
        }
        // Walks columns up to but not including atpw. With a start of 3 and atpw 6, columns 3, 4
        // and 5 are written. If the start is already at or past atpw, nothing is written.
        for(int column=firstColumn; column < atpw; column++) {
            CellFormat5 format=new CellFormat5();
            // Each cell gets a newly created CellFormat5 and the constant 22. The cell and its
            // paired atpx value come from the same [row, column] position in atos.fzy and atpx.
            CellWriter3.hbh(atos.fzy[row, column], cellStyle, format, 22, atpx[row, column]);
        }
        CellStyle4 rangeStart=CellAccessor.atcb(context);
        CellStyle4 rangeEnd=CellAccessor.atcc(context);
        // rangeEnd is passed as both the second and third argument.
        AppendRange(rangeStart, rangeEnd, rangeEnd);
        // The value this accessor returns is not kept. Only the call on the context takes place.
        CellAccessor.atcd(context);
        // The table style fetched at the start is passed again here, this time to atrr.
        atrr(tableStyle);
        CellStyle4 headerRegionStyle=CellAccessor.atcg(context);
        atrq(headerRegionStyle);
        // This flag is computed once from atos.gbe(). It selects the variant of the two span
        // styles below and decides whether WriteSheetRows runs.
        bool hasEmptyRow=HasEmptyRow(atos.gbe());
        CellStyle4 spanStart=CellAccessor.atch(context, hasEmptyRow);
        CellStyle4 spanEnd=CellAccessor.atci(context, hasEmptyRow);
        // spanStart is passed as both the first and third argument.
        AppendSpan(spanStart, spanEnd, spanStart);
        CellStyle4 prefixedStyle1=CellAccessor.atcp(context);
        CellStyle4 prefixedStyle2=CellAccessor.atcq(context);
        CellStyle4 prefixedStyle3=CellAccessor.atcr(context);
        FillPrefixedCells(prefixedStyle1, prefixedStyle2, prefixedStyle3);
        // The rows style is fetched only when the flag is true, so WriteSheetRows is skipped
        // entirely otherwise.
        if(hasEmptyRow) {
            CellStyle4 rowsStyle=CellAccessor.atjx(context);
            WriteSheetRows(rowsStyle);
        }
        CellStyle4 namedRangeStyle=CellAccessor.atbx(context);
        RenderNamedRanges(namedRangeStyle);
        CellStyle4 rowSpanStyle=CellAccessor.atct(context);
        WriteRowSpan(rowSpanStyle);
        CellStyle4 trailingStyle=CellAccessor.atcs(context);
        // This preset ends with FillTrailingCells before the index split. RenderColumnBandedPreset
        // does not call it.
        FillTrailingCells(trailingStyle);
        CellStyle4 indexStyle=CellAccessor.atcu(context);
        SplitIndexList(indexStyle);
    }
    /// <summary>
    /// Uses the same helpers as RenderBandedPreset but in a different order. Row bands and atrv
    /// come before atro and atrp. There is no header call, no atrr call and no trailing cells.
    /// </summary>
    private void RenderColumnBandedPreset() {
        SheetContext3 context=atos.fyc.tjp.lmv().afnh();
        CellStyle4 tableStyle=CellAccessor.atda(context);
        atrs(tableStyle);
        CellStyle4 rowBandStyle=CellAccessor.atcy(context);
        FillRowBands(rowBandStyle);
        CellStyle4 bufferStyle=CellAccessor.atcx(context);
        atrv(bufferStyle);
        CellStyle4 regionStyle=CellAccessor.atdb(context);
        atro(regionStyle);
        CellStyle4 footerStyle=CellAccessor.atdc(context);
        atrp(footerStyle);
        CellStyle4 columnBandStyle=CellAccessor.atdd(context);
        FillColumnBands(columnBandStyle);
        CellStyle4 prefixedStyle=CellAccessor.atdh(context);
        ApplyPrefixedRange(prefixedStyle, prefixedStyle, prefixedStyle);
        CellStyle4 cellStyle=CellAccessor.atde(context);
        // Same column range and row choice as in RenderBandedPreset: start at fyr minus fyn, stop
        // before atpw, and use row 1 only when aqsf() is positive.
        int firstColumn=atos.fyr-atos.fyn;
        int row=0;
        if(atos.gbd().aqsf() > 0) {
            row=1;
        }
        for(int column=firstColumn; column < atpw; column++) {
            CellFormat5 format=new CellFormat5();
            CellWriter3.hbh(atos.fzy[row, column], cellStyle, format, 22, atpx[row, column]);
        }
        CellStyle4 rangeStart=CellAccessor.atdf(context);
        CellStyle4 rangeEnd=CellAccessor.atdg(context);
        AppendRange(rangeStart, rangeEnd, rangeEnd);
        // Here the flag is computed after AppendRange, and the span is appended before atrq. In
        // the banded preset, atrq comes first.
        bool hasEmptyRow=HasEmptyRow(atos.gbe());
        CellStyle4 spanStart=CellAccessor.atdj(context, hasEmptyRow);
        CellStyle4 spanEnd=CellAccessor.atdk(context, hasEmptyRow);
        AppendSpan(spanStart, spanEnd, spanStart);
        CellStyle4 headerRegionStyle=CellAccessor.atdi(context);
        atrq(headerRegionStyle);
        CellStyle4 rowSpanStyle=CellAccessor.atdp(context);
        WriteRowSpan(rowSpanStyle);
        // As in RenderBandedPreset, sheet rows are written only when HasEmptyRow returned true.
        // Here this happens after the row span has already been written.
        if(hasEmptyRow) {
            CellStyle4 rowsStyle=CellAccessor.atjx(context);
            WriteSheetRows(rowsStyle);
        }
        CellStyle4 namedRangeStyle=CellAccessor.atbx(context);
        RenderNamedRanges(namedRangeStyle);
        CellStyle4 prefixedStyle1=CellAccessor.atdl(context);
        CellStyle4 prefixedStyle2=CellAccessor.atdm(context);
        CellStyle4 prefixedStyle3=CellAccessor.atdn(context);
        // Prefixed cells come near the end here, after named ranges. The banded preset fills them
        // right after the span.
        FillPrefixedCells(prefixedStyle1, prefixedStyle2, prefixedStyle3);
        CellStyle4 indexStyle=CellAccessor.atdo(context);
        SplitIndexList(indexStyle);
    }
}
