internal partial class SheetRenderer {

    /// <summary>
    /// Runs one render pass in a fixed order. It first builds the tile grid and range formulas. It
    /// then renders either from the active formula's slots or from the cell's kind. It finishes by
    /// linking neighbours in the shadow grid, when there is a border, and then in the main grid.
    /// </summary>
    private void RunStateMachine() {
        // BuildTileGrid and WriteRangeFormulas run before the branch, so both the formula path and
        // the cell-kind path start from the same prepared grid and range formulas.
        BuildTileGrid();
        WriteRangeFormulas();
        // The active branch reads numbered slots from asie.Formula.ajft() through avsg. Each slot
        // is rendered only when its cursor and that cursor's zmn() range are both non-null. Slots
        // 7, 10 and 12 to 14 are never read here.
        if (asie.IsActive) {
            // WriteRowFormulas runs as soon as the branch is active, even when Formula turns out
            // to be null just below.
            WriteRowFormulas();
            // This early return leaves the whole method, so neither LinkCellNeighbors call at the
            // end runs when an active renderer has no formula.
            if (asie.Formula == null) {
                return;
            }

            // ajft() is fetched again for every slot and zmn() is called again for each test and
            // use rather than being cached. Slot 0 goes to RenderAllCells.
            Cursor cursor = asie.Formula.ajft().avsg((CellReference2)0);
            if (cursor != null && cursor.zmn() != null) {
                RenderAllCells(cursor.zmn());
            }
            // Slots 1 and 2 are read separately and feed RenderFrozenColumns and RenderFrozenRows
            // in that order.
            cursor = asie.Formula.ajft().avsg((CellReference2)1);
            if (cursor != null && cursor.zmn() != null) {
                RenderFrozenColumns(cursor.zmn());
            }
            cursor = asie.Formula.ajft().avsg((CellReference2)2);
            if (cursor != null && cursor.zmn() != null) {
                RenderFrozenRows(cursor.zmn());
            }

            // Slots 3 and 4 form a pair for RenderRowSpan. Either one may be missing.
            Cursor first = asie.Formula.ajft().avsg((CellReference2)3);
            Cursor second = asie.Formula.ajft().avsg((CellReference2)4);
            // The pair is rendered when at least one side has a range. The missing side is passed
            // as a null range.
            if ((first != null && first.zmn() != null) || (second != null && second.zmn() != null)) {
                CellRange firstRange = null;
                CellRange secondRange = null;
                if (first != null && first.zmn() != null) {
                    firstRange = first.zmn();
                }
                if (second != null && second.zmn() != null) {
                    secondRange = second.zmn();
                }
                // A side without a range keeps a count of 1. For example, if only slot 3 is
                // present and its zmk() returns 3, the call is RenderRowSpan(range, null, 3, 1).
                int firstCount = 1;
                if (firstRange != null) {
                    firstCount = first.zmk();
                }
                int secondCount = 1;
                if (secondRange != null) {
                    secondCount = second.zmk();
                }
                RenderRowSpan(firstRange, secondRange, firstCount, secondCount);
            }

            // Slots 5 and 6 form the pair for RenderColumnSpan and follow the same presence rule
            // as the row pair.
            first = asie.Formula.ajft().avsg((CellReference2)5);
            second = asie.Formula.ajft().avsg((CellReference2)6);
            if ((first != null && first.zmn() != null) || (second != null && second.zmn() != null)) {
                CellRange firstRange = null;
                CellRange secondRange = null;
                if (first != null && first.zmn() != null) {
                    firstRange = first.zmn();
                }
                if (second != null && second.zmn() != null) {
                    secondRange = second.zmn();
                }
                // Here the count comes from zmk() whenever the cursor object exists, even if its
                // range is null. Only a missing cursor leaves the default of 1.
                int firstCount = 1;
                if (first != null) {
                    firstCount = first.zmk();
                }
                int secondCount = 1;
                if (second != null) {
                    secondCount = second.zmk();
                }
                RenderColumnSpan(firstRange, secondRange, firstCount, secondCount);
            }

            // Slots 8, 9 and 11 each map to one single-range call: RenderTopCells, RenderLeftCells
            // and WriteGrid.
            cursor = asie.Formula.ajft().avsg((CellReference2)8);
            if (cursor != null && cursor.zmn() != null) {
                RenderTopCells(cursor.zmn());
            }
            cursor = asie.Formula.ajft().avsg((CellReference2)9);
            if (cursor != null && cursor.zmn() != null) {
                RenderLeftCells(cursor.zmn());
            }
            cursor = asie.Formula.ajft().avsg((CellReference2)11);
            if (cursor != null && cursor.zmn() != null) {
                WriteGrid(cursor.zmn());
            }

            // Slots 15 to 17 form a triple for ApplyRowMarkers. The call happens when any one of
            // the three has a range, and absent ones are passed as null. Unlike the span pairs, no
            // counts are read.
            first = asie.Formula.ajft().avsg((CellReference2)15);
            second = asie.Formula.ajft().avsg((CellReference2)16);
            Cursor third = asie.Formula.ajft().avsg((CellReference2)17);
            if ((first != null && first.zmn() != null) || (second != null && second.zmn() != null) || (third != null && third.zmn() != null)) {
                CellRange firstRange = null;
                CellRange secondRange = null;
                CellRange thirdRange = null;
                if (first != null && first.zmn() != null) {
                    firstRange = first.zmn();
                }
                if (second != null && second.zmn() != null) {
                    secondRange = second.zmn();
                }
                if (third != null && third.zmn() != null) {
                    thirdRange = third.zmn();
                }
                ApplyRowMarkers(firstRange, secondRange, thirdRange);
            }

            // Slot 18 alone feeds WriteTransposedGrid. It sits between the row-marker triple and
            // the column-marker triple.
            cursor = asie.Formula.ajft().avsg((CellReference2)18);
            if (cursor != null && cursor.zmn() != null) {
                WriteTransposedGrid(cursor.zmn());
            }

            // Slots 19 to 21 form the triple for ApplyColumnMarkers, under the same any-present
            // rule with nulls for the gaps.
            first = asie.Formula.ajft().avsg((CellReference2)19);
            second = asie.Formula.ajft().avsg((CellReference2)20);
            third = asie.Formula.ajft().avsg((CellReference2)21);
            if ((first != null && first.zmn() != null) || (second != null && second.zmn() != null) || (third != null && third.zmn() != null)) {
                CellRange firstRange = null;
                CellRange secondRange = null;
                CellRange thirdRange = null;
                if (first != null && first.zmn() != null) {
                    firstRange = first.zmn();
                }
                if (second != null && second.zmn() != null) {
                    secondRange = second.zmn();
                }
                if (third != null && third.zmn() != null) {
                    thirdRange = third.zmn();
                }
                ApplyColumnMarkers(firstRange, secondRange, thirdRange);
            }

            // Slots 22 to 24 go to asjx with the same three-way null handling.
            first = asie.Formula.ajft().avsg((CellReference2)22);
            second = asie.Formula.ajft().avsg((CellReference2)23);
            third = asie.Formula.ajft().avsg((CellReference2)24);
            if ((first != null && first.zmn() != null) || (second != null && second.zmn() != null) || (third != null && third.zmn() != null)) {
                CellRange firstRange = null;
                CellRange secondRange = null;
                CellRange thirdRange = null;
                if (first != null && first.zmn() != null) {
                    firstRange = first.zmn();
                }
                if (second != null && second.zmn() != null) {
                    secondRange = second.zmn();
                }
                if (third != null && third.zmn() != null) {
                    thirdRange = third.zmn();
                }
                asjx(firstRange, secondRange, thirdRange);
            }

            // Slots 25 to 27 go to asjv with the same three-way null handling.
            first = asie.Formula.ajft().avsg((CellReference2)25);
            second = asie.Formula.ajft().avsg((CellReference2)26);
            third = asie.Formula.ajft().avsg((CellReference2)27);
            if ((first != null && first.zmn() != null) || (second != null && second.zmn() != null) || (third != null && third.zmn() != null)) {
                CellRange firstRange = null;
                CellRange secondRange = null;
                CellRange thirdRange = null;
                if (first != null && first.zmn() != null) {
                    firstRange = first.zmn();
                }
                if (second != null && second.zmn() != null) {
                    secondRange = second.zmn();
                }
                if (third != null && third.zmn() != null) {
                    thirdRange = third.zmn();
                }
                asjv(firstRange, secondRange, thirdRange);
            }

            // The last two slots, 28 and 29, feed RenderRow and then RenderSpan.
            cursor = asie.Formula.ajft().avsg((CellReference2)28);
            if (cursor != null && cursor.zmn() != null) {
                RenderRow(cursor.zmn());
            }
            cursor = asie.Formula.ajft().avsg((CellReference2)29);
            if (cursor != null && cursor.zmn() != null) {
                RenderSpan(cursor.zmn());
            }
        } else {
            // The inactive branch dispatches on the value from asie.Cell.akxx(). Kinds 2 to 6 go
            // to the Bind*Layout methods below. A value outside 0 to 21 matches no case, so
            // nothing is rendered, but the neighbour linking after the switch still runs.
            CellKind kind = asie.Cell.akxx();
            switch (kind) {
                case (CellKind)0:
                    RenderHeader();
                    break;
                case (CellKind)1:
                    RenderSummary();
                    break;
                case (CellKind)2:
                    BindFirstLayout();
                    break;
                case (CellKind)3:
                    BindSecondLayout();
                    break;
                case (CellKind)4:
                    BindThirdLayout();
                    break;
                case (CellKind)5:
                    BindFourthLayout();
                    break;
                case (CellKind)6:
                    BindFifthLayout();
                    break;
                case (CellKind)7:
                    askl();
                    break;
                case (CellKind)8:
                    askm();
                    break;
                case (CellKind)9:
                    askn();
                    break;
                case (CellKind)10:
                    asko();
                    break;
                case (CellKind)11:
                    askp();
                    break;
                case (CellKind)12:
                    asju();
                    break;
                case (CellKind)13:
                    askq();
                    break;
                case (CellKind)14:
                    BuildRanges();
                    break;
                case (CellKind)15:
                    WriteCells();
                    break;
                case (CellKind)16:
                    WriteRanges();
                    break;
                case (CellKind)17:
                    WriteRows();
                    break;
                case (CellKind)18:
                    WriteSheetRecords();
                    break;
                case (CellKind)19:
                    WriteRowRecords();
                    break;
                case (CellKind)20:
                    WriteColumnRecords();
                    break;
                case (CellKind)21:
                    RenderGrid();
                    break;
            }
        }
        // The shadow grid is linked only when hasBorder is set. It uses borderEdgeFlags, a column
        // count taken from Tertiary().apmf(), and a fixed row count of 2.
        if (hasBorder) {
            LinkCellNeighbors(asie.ShadowGrid, borderEdgeFlags, asie.Tertiary().apmf(), 2);
        }
        // The main grid is always linked last, using cellFormats and the renderer's columnCount
        // and rowCount. This is reached on every path except the early return for a null formula.
        LinkCellNeighbors(asie.Grid, cellFormats, columnCount, rowCount);
    }

    /// <summary>
    /// Builds every range from RangeFactory for one session and renders them in a fixed order:
    /// frozen panes, left band, last cell, grid areas, span and then frame. Factory results are
    /// passed on without any null check, unlike the formula branch. Of the five Bind*Layout
    /// methods, only this one calls RenderFrame.
    /// </summary>
    private void BindFirstLayout() {
        // Each layout method resolves the session through the same host chain, and all of its
        // ranges are built from that one session.
        Session session = asie.Host.tab.lfz().aeno();
        // One frozen range is shared by both RenderFrozenColumns and RenderFrozenRows, so both
        // frozen axes come from a single factory result.
        CellRange frozen = RangeFactory.asdn(session);
        RenderFrozenColumns(frozen);
        RenderFrozenRows(frozen);
        CellRange leftBand = RangeFactory.asdo(session);
        RenderLeftBand(leftBand);
        CellRange lastCell = RangeFactory.asdp(session);
        RenderLastCell(lastCell);
        CellRange firstArea = RangeFactory.asdq(session);
        CellRange secondArea = RangeFactory.asdr(session);
        CellRange thirdArea = RangeFactory.asds(session);
        CellRange fourthArea = RangeFactory.asdt(session);
        CellRange fifthArea = RangeFactory.asdu(session);
        CellRange sixthArea = RangeFactory.asdv(session);
        CellRange seventhArea = RangeFactory.asdw(session);
        CellRange eighthArea = RangeFactory.asdx(session);
        // RenderGrid takes eleven positional ranges, and null fills the unused positions. In this
        // layout positions 5, 10 and 11 are null. Eight ranges fill the rest, so the seventh
        // factory range lands in position 8 and the eighth in position 9.
        RenderGrid(firstArea, secondArea, thirdArea, fourthArea, null, fifthArea, sixthArea, seventhArea, eighthArea, null, null);
        CellRange span = RangeFactory.asdz(session);
        RenderSpan(span);
        CellRange frame = RangeFactory.asea(session);
        RenderFrame(frame);
    }

    /// <summary>
    /// Differs from the first layout in three ways. It starts with RenderAllCells, it applies a
    /// column-marker triple before the grid, and it has no frame. The marker ranges are passed as
    /// they come, with no presence check.
    /// </summary>
    private void BindSecondLayout() {
        Session session = asie.Host.tab.lfz().aeno();
        CellRange allCells = RangeFactory.asem(session);
        RenderAllCells(allCells);
        CellRange frozen = RangeFactory.aseb(session);
        RenderFrozenColumns(frozen);
        RenderFrozenRows(frozen);
        CellRange leftBand = RangeFactory.asec(session);
        RenderLeftBand(leftBand);
        CellRange lastCell = RangeFactory.ased(session);
        RenderLastCell(lastCell);
        CellRange firstMarker = RangeFactory.asen(session);
        CellRange secondMarker = RangeFactory.aseo(session);
        CellRange thirdMarker = RangeFactory.asep(session);
        ApplyColumnMarkers(firstMarker, secondMarker, thirdMarker);
        CellRange firstArea = RangeFactory.asee(session);
        CellRange secondArea = RangeFactory.asef(session);
        CellRange thirdArea = RangeFactory.aseg(session);
        CellRange fourthArea = RangeFactory.aseh(session);
        CellRange fifthArea = RangeFactory.asei(session);
        CellRange sixthArea = RangeFactory.asej(session);
        CellRange seventhArea = RangeFactory.asek(session);
        // Positions 2, 3, 5 and 8 are null here, and seven ranges fill positions 1, 4, 6, 7, 9, 10
        // and 11.
        RenderGrid(firstArea, null, null, secondArea, null, thirdArea, fourthArea, null, fifthArea, sixthArea, seventhArea);
        CellRange span = RangeFactory.asel(session);
        RenderSpan(span);
    }

    /// <summary>
    /// The only layout of the five that applies neither column markers nor RenderAllCells. Its
    /// frozen, left-band and last-cell steps match the others.
    /// </summary>
    private void BindThirdLayout() {
        Session session = asie.Host.tab.lfz().aeno();
        CellRange frozen = RangeFactory.aseq(session);
        RenderFrozenColumns(frozen);
        RenderFrozenRows(frozen);
        CellRange leftBand = RangeFactory.aser(session);
        RenderLeftBand(leftBand);
        CellRange lastCell = RangeFactory.ases(session);
        RenderLastCell(lastCell);
        CellRange firstArea = RangeFactory.aset(session);
        CellRange secondArea = RangeFactory.aseu(session);
        CellRange thirdArea = RangeFactory.asev(session);
        CellRange fourthArea = RangeFactory.asew(session);
        CellRange fifthArea = RangeFactory.asex(session);
        CellRange sixthArea = RangeFactory.asey(session);
        // firstArea is passed in positions 1 and 3, and thirdArea in positions 4 and 6. Six
        // factory ranges therefore cover eight grid positions, and positions 5, 10 and 11 are
        // null.
        RenderGrid(firstArea, secondArea, firstArea, thirdArea, null, thirdArea, fourthArea, fifthArea, sixthArea, null, null);
        CellRange span = RangeFactory.asez(session);
        RenderSpan(span);
    }

    /// <summary>
    /// Follows the fifth layout's sequence of frozen panes, left band, last cell, column markers,
    /// grid and span. It has one fewer grid range.
    /// </summary>
    private void BindFourthLayout() {
        Session session = asie.Host.tab.lfz().aeno();
        CellRange frozen = RangeFactory.asfa(session);
        RenderFrozenColumns(frozen);
        RenderFrozenRows(frozen);
        CellRange leftBand = RangeFactory.asfb(session);
        RenderLeftBand(leftBand);
        CellRange lastCell = RangeFactory.asfc(session);
        RenderLastCell(lastCell);
        CellRange firstMarker = RangeFactory.asfd(session);
        CellRange secondMarker = RangeFactory.asfe(session);
        CellRange thirdMarker = RangeFactory.asff(session);
        ApplyColumnMarkers(firstMarker, secondMarker, thirdMarker);
        CellRange firstArea = RangeFactory.asfg(session);
        CellRange secondArea = RangeFactory.asfh(session);
        CellRange thirdArea = RangeFactory.asfi(session);
        CellRange fourthArea = RangeFactory.asfj(session);
        CellRange fifthArea = RangeFactory.asfk(session);
        CellRange sixthArea = RangeFactory.asfl(session);
        // Positions 2, 3, 5, 6 and 8 are null, and six ranges fill positions 1, 4, 7, 9, 10 and
        // 11.
        RenderGrid(firstArea, null, null, secondArea, null, null, thirdArea, null, fourthArea, fifthArea, sixthArea);
        CellRange span = RangeFactory.asfm(session);
        RenderSpan(span);
    }

    /// <summary>
    /// Uses the same call sequence as the fourth layout. Its RenderGrid null pattern is identical
    /// to the second layout's, but it omits RenderAllCells.
    /// </summary>
    private void BindFifthLayout() {
        Session session = asie.Host.tab.lfz().aeno();
        CellRange frozen = RangeFactory.asfn(session);
        RenderFrozenColumns(frozen);
        RenderFrozenRows(frozen);
        CellRange leftBand = RangeFactory.asfo(session);
        RenderLeftBand(leftBand);
        CellRange lastCell = RangeFactory.asfp(session);
        RenderLastCell(lastCell);
        CellRange firstMarker = RangeFactory.asfq(session);
        CellRange secondMarker = RangeFactory.asfr(session);
        CellRange thirdMarker = RangeFactory.asfs(session);
        ApplyColumnMarkers(firstMarker, secondMarker, thirdMarker);
        CellRange firstArea = RangeFactory.asft(session);
        CellRange secondArea = RangeFactory.asfu(session);
        CellRange thirdArea = RangeFactory.asfv(session);
        CellRange fourthArea = RangeFactory.asfw(session);
        CellRange fifthArea = RangeFactory.asfx(session);
        CellRange sixthArea = RangeFactory.asfy(session);
        CellRange seventhArea = RangeFactory.asfz(session);
        // Positions 2, 3, 5 and 8 are null, matching the second layout. Seven ranges fill the
        // remaining slots, and the extra range compared with the fourth layout lands in position
        // 6.
        RenderGrid(firstArea, null, null, secondArea, null, thirdArea, fourthArea, null, fifthArea, sixthArea, seventhArea);
        CellRange span = RangeFactory.asga(session);
        RenderSpan(span);
    }
}
