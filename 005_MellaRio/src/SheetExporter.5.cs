internal partial class SheetExporter
{
    /// <summary>
    /// Runs the whole export pass: the cache and cell-entry steps always run first, then one of two
    /// branches writes the styled regions, and the cell links are built last unless the saved
    /// branch returns early.
    /// </summary>
    private void Process() {
        BuildCaches();
        WriteCellEntries();
        // An unsaved workbook takes its whole layout from a single kind code, while a saved one
        // reads each region's style from its own slot in CellValue.
        if (!workbook.IsSaved)
        {
            // The kind code from workbook.Cache.amaz() selects one step. Values 0 to 21 each map
            // to exactly one method. Any other value matches no case, so nothing is written in
            // this branch and control goes straight on to the linking step.
            CellKind2 kind = workbook.Cache.amaz();
            switch (kind)
            {
                // Kinds 0 and 1 run recalculation steps instead of building a styled set.
                case (CellKind2)0:
                    RecalculateSelection();
                    break;
                case (CellKind2)1:
                    RecalculateDependents();
                    break;
                // Kinds 2 to 6 go to the builders below, which read their styles from the sheet
                // context through CellAccessor rather than from CellValue.
                case (CellKind2)2:
                    BuildFirstSet();
                    break;
                case (CellKind2)3:
                    BuildSecondSet();
                    break;
                case (CellKind2)4:
                    BuildThirdSet();
                    break;
                case (CellKind2)5:
                    BuildFourthSet();
                    break;
                case (CellKind2)6:
                    BuildFifthSet();
                    break;
                case (CellKind2)7:
                    BuildSixthSet();
                    break;
                case (CellKind2)8:
                    BuildSeventhSet();
                    break;
                case (CellKind2)9:
                    BuildEighthSet();
                    break;
                case (CellKind2)10:
                    BuildNinthSet();
                    break;
                case (CellKind2)11:
                    BuildTenthSet();
                    break;
                case (CellKind2)12:
                    BuildEleventhSet();
                    break;
                case (CellKind2)13:
                    BuildTwelfthSet();
                    break;
                case (CellKind2)14:
                    // Kinds 14 to 21 run range, cell, span, record and formula steps instead of a
                    // numbered set.
                    BuildRanges();
                    break;
                case (CellKind2)15:
                    BuildCells();
                    break;
                case (CellKind2)16:
                    WriteRowSpans();
                    break;
                case (CellKind2)17:
                    WriteColumnSpans();
                    break;
                case (CellKind2)18:
                    WriteSheetRecords();
                    break;
                case (CellKind2)19:
                    WriteRowRecords();
                    break;
                case (CellKind2)20:
                    WriteCellRecords();
                    break;
                case (CellKind2)21:
                    RecalculateFormulas();
                    break;
            }
        }
        else
        {
            // WriteFormulaRows runs before the null check, so formula rows are written even when
            // CellValue is missing.
            WriteFormulaRows();
            // Returning here also skips both LinkAdjacentCells calls at the end of the method, not
            // just the slot writers below.
            if (workbook.CellValue == null)
                return;

            // Each slot is looked up by CellIndex through akij().axap(). A writer runs only when
            // the chunk exists and its aahz() style is non-null, so absent slots are skipped
            // silently. Slots 1 and 2 hold separate styles for footer rows and footer columns,
            // whereas the built sets use one footer style for both.
            DataChunk single = workbook.CellValue.akij().axap((CellIndex)0);
            if (single != null && single.aahz() != null)
                WriteGridBlocks(single.aahz());
            single = workbook.CellValue.akij().axap((CellIndex)1);
            if (single != null && single.aahz() != null)
                WriteFooterRows(single.aahz());
            single = workbook.CellValue.akij().axap((CellIndex)2);
            if (single != null && single.aahz() != null)
                WriteFooterColumns(single.aahz());

            DataChunk first = workbook.CellValue.akij().axap((CellIndex)3);
            DataChunk second = workbook.CellValue.akij().axap((CellIndex)4);
            CellStyle5 firstStyle = first != null ? first.aahz() : null;
            CellStyle5 secondStyle = second != null ? second.aahz() : null;
            // The row block is written when either style of the pair is present, and the missing
            // side is passed as null.
            if (firstStyle != null || secondStyle != null)
            {
                // A count comes from aahw() only when that side's style exists, otherwise it
                // defaults to 1. For example, with slot 3 present and its aahw() returning 4 and
                // slot 4 absent, the call receives counts 4 and 1.
                int firstCount = firstStyle != null ? first.aahw() : 1;
                int secondCount = secondStyle != null ? second.aahw() : 1;
                WriteRowBlock(firstStyle, secondStyle, firstCount, secondCount);
            }

            first = workbook.CellValue.akij().axap((CellIndex)5);
            second = workbook.CellValue.akij().axap((CellIndex)6);
            firstStyle = first != null ? first.aahz() : null;
            secondStyle = second != null ? second.aahz() : null;
            if (firstStyle != null || secondStyle != null)
            {
                // Unlike the row pair, the count here falls back to 1 only when the chunk itself
                // is missing. A chunk whose style is null still supplies its aahw() value.
                int firstCount = first != null ? first.aahw() : 1;
                int secondCount = second != null ? second.aahw() : 1;
                WriteColumnBlock(firstStyle, secondStyle, firstCount, secondCount);
            }

            single = workbook.CellValue.akij().axap((CellIndex)8);
            if (single != null && single.aahz() != null)
                WriteBandCells(single.aahz());
            single = workbook.CellValue.akij().axap((CellIndex)9);
            if (single != null && single.aahz() != null)
                WriteCellRecords(single.aahz());
            single = workbook.CellValue.akij().axap((CellIndex)11);
            if (single != null && single.aahz() != null)
                WriteColumnRecords(single.aahz());

            // Triples follow the same rule as the pairs: the writer runs if any of the three
            // styles exists, and each missing one is passed as null.
            first = workbook.CellValue.akij().axap((CellIndex)15);
            second = workbook.CellValue.akij().axap((CellIndex)16);
            DataChunk third = workbook.CellValue.akij().axap((CellIndex)17);
            firstStyle = first != null ? first.aahz() : null;
            secondStyle = second != null ? second.aahz() : null;
            CellStyle5 thirdStyle = third != null ? third.aahz() : null;
            if (firstStyle != null || secondStyle != null || thirdStyle != null)
                WriteLabeledRows(firstStyle, secondStyle, thirdStyle);

            single = workbook.CellValue.akij().axap((CellIndex)18);
            if (single != null && single.aahz() != null)
                WriteRowLabelCells(single.aahz());

            first = workbook.CellValue.akij().axap((CellIndex)19);
            second = workbook.CellValue.akij().axap((CellIndex)20);
            third = workbook.CellValue.akij().axap((CellIndex)21);
            firstStyle = first != null ? first.aahz() : null;
            secondStyle = second != null ? second.aahz() : null;
            thirdStyle = third != null ? third.aahz() : null;
            if (firstStyle != null || secondStyle != null || thirdStyle != null)
                WriteRangeRows(firstStyle, secondStyle, thirdStyle);

            first = workbook.CellValue.akij().axap((CellIndex)22);
            second = workbook.CellValue.akij().axap((CellIndex)23);
            third = workbook.CellValue.akij().axap((CellIndex)24);
            firstStyle = first != null ? first.aahz() : null;
            secondStyle = second != null ? second.aahz() : null;
            thirdStyle = third != null ? third.aahz() : null;
            if (firstStyle != null || secondStyle != null || thirdStyle != null)
                BuildBlocks(firstStyle, secondStyle, thirdStyle);

            first = workbook.CellValue.akij().axap((CellIndex)25);
            second = workbook.CellValue.akij().axap((CellIndex)26);
            third = workbook.CellValue.akij().axap((CellIndex)27);
            firstStyle = first != null ? first.aahz() : null;
            secondStyle = second != null ? second.aahz() : null;
            thirdStyle = third != null ? third.aahz() : null;
            if (firstStyle != null || secondStyle != null || thirdStyle != null)
                BuildColumns(firstStyle, secondStyle, thirdStyle);

            single = workbook.CellValue.akij().axap((CellIndex)28);
            if (single != null && single.aahz() != null)
                WriteLeftEdge(single.aahz());
            single = workbook.CellValue.akij().axap((CellIndex)29);
            if (single != null && single.aahz() != null)
                WriteTopEdge(single.aahz());
        }
        // The copied cell grid is linked only when there are rows, using the merge flag tables,
        // the width from workbook.Margins().aqsv() and a fixed second size of 2. The main grid is
        // linked on every path that reaches here, using the sheet's own two column counts.
        if (HasRows)
            LinkAdjacentCells(workbook.CellsCopy, MergeFlagTables, workbook.Margins().aqsv(), 2);
        LinkAdjacentCells(workbook.Cells, CellFlagTables, columnCount, columnCount2);
    }
    /// <summary>
    /// Builds the layout for kind 2 from the sheet context. One footer style serves both footer
    /// rows and footer columns, then the column span, the last cell, eight border styles and the
    /// top and right edges are written in that order.
    /// </summary>
    private void BuildFirstSet() {
        // The context is fetched once and passed to every CellAccessor call, so all styles in the
        // set come from the same context.
        SheetContext3 context = workbook.Context.tke.lnk().afnx();
        CellStyle5 footer = CellAccessor.atks(context);
        WriteFooterRows(footer);
        WriteFooterColumns(footer);
        CellStyle5 span = CellAccessor.atkt(context);
        WriteSpanAlongColumns(span);
        CellStyle5 last = CellAccessor.atku(context);
        FillLastCell(last);
        CellStyle5 border1 = CellAccessor.atkv(context);
        CellStyle5 border2 = CellAccessor.atkw(context);
        CellStyle5 border3 = CellAccessor.atkx(context);
        CellStyle5 border4 = CellAccessor.atky(context);
        CellStyle5 border5 = CellAccessor.atkz(context);
        CellStyle5 border6 = CellAccessor.atla(context);
        CellStyle5 border7 = CellAccessor.atlb(context);
        CellStyle5 border8 = CellAccessor.atlc(context);
        // WriteBorders takes eleven positional styles. This set leaves the fifth, tenth and
        // eleventh empty, and each builder here has its own pattern of null positions.
        WriteBorders(border1, border2, border3, border4, null, border5, border6, border7, border8, null, null);
        CellStyle5 top = CellAccessor.atle(context);
        WriteTopEdge(top);
        CellStyle5 right = CellAccessor.atlf(context);
        WriteRightEdge(right);
    }
    /// <summary>
    /// Kind 3 writes grid blocks before the footer and a three-part range-row write before the
    /// borders. It writes only the top edge, not the right one.
    /// </summary>
    private void BuildSecondSet() {
        SheetContext3 context = workbook.Context.tke.lnk().afnx();
        CellStyle5 grid = CellAccessor.atlr(context);
        WriteGridBlocks(grid);
        CellStyle5 footer = CellAccessor.atlg(context);
        WriteFooterRows(footer);
        WriteFooterColumns(footer);
        CellStyle5 span = CellAccessor.atlh(context);
        WriteSpanAlongColumns(span);
        CellStyle5 last = CellAccessor.atli(context);
        FillLastCell(last);
        CellStyle5 range1 = CellAccessor.atls(context);
        CellStyle5 range2 = CellAccessor.atlt(context);
        CellStyle5 range3 = CellAccessor.atlu(context);
        WriteRangeRows(range1, range2, range3);
        CellStyle5 border1 = CellAccessor.atlj(context);
        CellStyle5 border2 = CellAccessor.atlk(context);
        CellStyle5 border3 = CellAccessor.atll(context);
        CellStyle5 border4 = CellAccessor.atlm(context);
        CellStyle5 border5 = CellAccessor.atln(context);
        CellStyle5 border6 = CellAccessor.atlo(context);
        CellStyle5 border7 = CellAccessor.atlp(context);
        // Positions two, three, five and eight are null here, and the fifth builder uses the same
        // pattern with its own styles.
        WriteBorders(border1, null, null, border2, null, border3, border4, null, border5, border6, border7);
        CellStyle5 top = CellAccessor.atlq(context);
        WriteTopEdge(top);
    }
    /// <summary>
    /// Kind 4 follows the first builder's sequence but writes no right edge.
    /// </summary>
    private void BuildThirdSet() {
        SheetContext3 context = workbook.Context.tke.lnk().afnx();
        CellStyle5 footer = CellAccessor.atlv(context);
        WriteFooterRows(footer);
        WriteFooterColumns(footer);
        CellStyle5 span = CellAccessor.atlw(context);
        WriteSpanAlongColumns(span);
        CellStyle5 last = CellAccessor.atlx(context);
        FillLastCell(last);
        CellStyle5 border1 = CellAccessor.atly(context);
        CellStyle5 border2 = CellAccessor.atlz(context);
        CellStyle5 border3 = CellAccessor.atma(context);
        CellStyle5 border4 = CellAccessor.atmb(context);
        CellStyle5 border5 = CellAccessor.atmc(context);
        CellStyle5 border6 = CellAccessor.atmd(context);
        // Six fetched styles fill eight positions: border1 appears in positions one and three and
        // border3 in positions four and six, with five, ten and eleven null.
        WriteBorders(border1, border2, border1, border3, null, border3, border4, border5, border6, null, null);
        CellStyle5 top = CellAccessor.atme(context);
        WriteTopEdge(top);
    }
    /// <summary>
    /// Kind 5 writes footers, span, last cell, range rows, borders and top edge, the same call
    /// sequence as the second builder without its grid blocks.
    /// </summary>
    private void BuildFourthSet() {
        SheetContext3 context = workbook.Context.tke.lnk().afnx();
        CellStyle5 footer = CellAccessor.atmf(context);
        WriteFooterRows(footer);
        WriteFooterColumns(footer);
        CellStyle5 span = CellAccessor.atmg(context);
        WriteSpanAlongColumns(span);
        CellStyle5 last = CellAccessor.atmh(context);
        FillLastCell(last);
        CellStyle5 range1 = CellAccessor.atmi(context);
        CellStyle5 range2 = CellAccessor.atmj(context);
        CellStyle5 range3 = CellAccessor.atmk(context);
        WriteRangeRows(range1, range2, range3);
        CellStyle5 border1 = CellAccessor.atml(context);
        CellStyle5 border2 = CellAccessor.atmm(context);
        CellStyle5 border3 = CellAccessor.atmn(context);
        CellStyle5 border4 = CellAccessor.atmo(context);
        CellStyle5 border5 = CellAccessor.atmp(context);
        CellStyle5 border6 = CellAccessor.atmq(context);
        // Only six of the eleven border positions are filled: one, four, seven, nine, ten and
        // eleven.
        WriteBorders(border1, null, null, border2, null, null, border3, null, border4, border5, border6);
        CellStyle5 top = CellAccessor.atmr(context);
        WriteTopEdge(top);
    }
    /// <summary>
    /// Kind 6 repeats the fourth builder's sequence, differing in the styles it fetches and in also
    /// filling the sixth border position.
    /// </summary>
    private void BuildFifthSet() {
        SheetContext3 context = workbook.Context.tke.lnk().afnx();
        CellStyle5 footer = CellAccessor.atms(context);
        WriteFooterRows(footer);
        WriteFooterColumns(footer);
        CellStyle5 span = CellAccessor.atmt(context);
        WriteSpanAlongColumns(span);
        CellStyle5 last = CellAccessor.atmu(context);
        FillLastCell(last);
        CellStyle5 range1 = CellAccessor.atmv(context);
        CellStyle5 range2 = CellAccessor.atmw(context);
        CellStyle5 range3 = CellAccessor.atmx(context);
        WriteRangeRows(range1, range2, range3);
        CellStyle5 border1 = CellAccessor.atmy(context);
        CellStyle5 border2 = CellAccessor.atmz(context);
        CellStyle5 border3 = CellAccessor.atna(context);
        CellStyle5 border4 = CellAccessor.atnb(context);
        CellStyle5 border5 = CellAccessor.atnc(context);
        CellStyle5 border6 = CellAccessor.atnd(context);
        CellStyle5 border7 = CellAccessor.atne(context);
        WriteBorders(border1, null, null, border2, null, border3, border4, null, border5, border6, border7);
        CellStyle5 top = CellAccessor.atnf(context);
        WriteTopEdge(top);
    }
}
