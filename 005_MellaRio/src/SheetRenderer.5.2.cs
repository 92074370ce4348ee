internal partial class SheetRenderer
{
	/// <summary>
	/// Draws one sheet layout in this order: all cells, frozen columns and rows, left band, last
	/// cell, a grid built from ten ranges, and finally a span. Each range is built from the session
	/// just before the call that uses it.
	/// </summary>
	private void RenderStyleA()
	{
		// The session comes through the host tab chain once and is passed to every RangeFactory
		// call in the method.
		Session session = asie.Host.tab.lfz().aeno();
		CellRange wholeRange = RangeFactory.asgb(session);
		RenderAllCells(wholeRange);
		CellRange frozenRange = RangeFactory.asgc(session);
		// The same range feeds both frozen columns and frozen rows.
		RenderFrozenColumns(frozenRange);
		RenderFrozenRows(frozenRange);
		CellRange leftBand = RangeFactory.asgd(session);
		RenderLeftBand(leftBand);
		CellRange lastCell = RangeFactory.asge(session);
		RenderLastCell(lastCell);
		CellRange part1 = RangeFactory.asgf(session);
		CellRange part2 = RangeFactory.asgg(session);
		CellRange part3 = RangeFactory.asgh(session);
		CellRange part4 = RangeFactory.asgi(session);
		CellRange part5 = RangeFactory.asgj(session);
		CellRange part6 = RangeFactory.asgk(session);
		CellRange part7 = RangeFactory.asgl(session);
		CellRange part8 = RangeFactory.asgm(session);
		CellRange part9 = RangeFactory.asgn(session);
		CellRange part10 = RangeFactory.asgo(session);
		// RenderGrid takes eleven positional ranges. Here every slot is filled except the eighth,
		// which gets null, so part8 to part10 land in slots nine to eleven.
		RenderGrid(part1, part2, part3, part4, part5, part6, part7, null, part8, part9, part10);
		CellRange span = RangeFactory.asgp(session);
		RenderSpan(span);
	}

	/// <summary>
	/// Opens like RenderStyleA. It then applies three column markers before a grid that gets only
	/// six ranges.
	/// </summary>
	private void RenderStyleB()
	{
		Session session = asie.Host.tab.lfz().aeno();
		CellRange wholeRange = RangeFactory.asgq(session);
		RenderAllCells(wholeRange);
		CellRange frozenRange = RangeFactory.asgr(session);
		RenderFrozenColumns(frozenRange);
		RenderFrozenRows(frozenRange);
		CellRange leftBand = RangeFactory.asgs(session);
		RenderLeftBand(leftBand);
		CellRange lastCell = RangeFactory.asgt(session);
		RenderLastCell(lastCell);
		CellRange marker1 = RangeFactory.asgu(session);
		CellRange marker2 = RangeFactory.asgv(session);
		CellRange marker3 = RangeFactory.asgw(session);
		ApplyColumnMarkers(marker1, marker2, marker3);
		CellRange part1 = RangeFactory.asgx(session);
		CellRange part2 = RangeFactory.asgy(session);
		CellRange part3 = RangeFactory.asgz(session);
		CellRange part4 = RangeFactory.asha(session);
		CellRange part5 = RangeFactory.ashb(session);
		CellRange part6 = RangeFactory.ashc(session);
		// The six ranges fill slots one, four, seven, nine, ten and eleven, and the other five
		// slots get null.
		RenderGrid(part1, null, null, part2, null, null, part3, null, part4, part5, part6);
		CellRange span = RangeFactory.ashd(session);
		RenderSpan(span);
	}

	/// <summary>
	/// Unlike RenderStyleA and RenderStyleB, this layout never calls RenderAllCells and starts from
	/// the frozen range. Its marker step pairs each range with a CellReference2.
	/// </summary>
	private void RenderStyleC()
	{
		Session session = asie.Host.tab.lfz().aeno();
		CellRange frozenRange = RangeFactory.ashe(session);
		RenderFrozenColumns(frozenRange);
		RenderFrozenRows(frozenRange);
		CellRange leftBand = RangeFactory.ashf(session);
		RenderLeftBand(leftBand);
		CellRange lastCell = RangeFactory.ashg(session);
		RenderLastCell(lastCell);
		CellRange marker1 = RangeFactory.ashh(session);
		CellRange marker2 = RangeFactory.ashi(session);
		CellRange marker3 = RangeFactory.ashj(session);
		// Each marker range is followed by a CellReference2 made by casting an integer, so each
		// pairing is fixed by argument position.
		ApplyPairedMarkers(marker1, (CellReference2)19, marker2, (CellReference2)21, marker3, (CellReference2)20);
		CellRange part1 = RangeFactory.ashk(session);
		CellRange part2 = RangeFactory.ashl(session);
		CellRange part3 = RangeFactory.ashl(session);
		CellRange part4 = RangeFactory.ashn(session);
		CellRange part5 = RangeFactory.asho(session);
		CellRange part6 = RangeFactory.ashp(session);
		CellRange part7 = RangeFactory.ashq(session);
		// Ranges fill slots one, four, six, seven, nine, ten and eleven, and slots two, three,
		// five and eight get null.
		RenderGrid(part1, null, null, part2, null, part3, part4, null, part5, part6, part7);
		CellRange span = RangeFactory.ashr(session);
		RenderSpan(span);
	}

	/// <summary>
	/// Also skips RenderAllCells and applies no markers. It goes straight from the bands and last
	/// cell to the grid and span.
	/// </summary>
	private void RenderStyleD()
	{
		Session session = asie.Host.tab.lfz().aeno();
		CellRange frozenRange = RangeFactory.ashs(session);
		RenderFrozenColumns(frozenRange);
		RenderFrozenRows(frozenRange);
		CellRange leftBand = RangeFactory.asht(session);
		RenderLeftBand(leftBand);
		CellRange lastCell = RangeFactory.ashu(session);
		RenderLastCell(lastCell);
		CellRange part1 = RangeFactory.ashv(session);
		CellRange part2 = RangeFactory.ashw(session);
		CellRange part3 = RangeFactory.ashx(session);
		CellRange part4 = RangeFactory.ashy(session);
		CellRange part5 = RangeFactory.ashz(session);
		CellRange part6 = RangeFactory.asia(session);
		// part1 fills both of the first two slots. part2 to part6 take slots four, five, seven,
		// eight and ten, and slots three, six, nine and eleven get null.
		RenderGrid(part1, part1, null, part2, part3, null, part4, part5, null, part6, null);
		CellRange span = RangeFactory.asib(session);
		RenderSpan(span);
	}

	/// <summary>
	/// Follows the same step order as RenderStyleA, but draws its ranges from RangeFactory methods
	/// that RenderStyleF and RenderStyleG also call.
	/// </summary>
	private void RenderStyleE()
	{
		Session session = asie.Host.tab.lfz().aeno();
		CellRange wholeRange = RangeFactory.arvf(session);
		RenderAllCells(wholeRange);
		CellRange frozenRange = RangeFactory.asic(session);
		RenderFrozenColumns(frozenRange);
		RenderFrozenRows(frozenRange);
		CellRange leftBand = RangeFactory.asid(session);
		RenderLeftBand(leftBand);
		CellRange lastCell = RangeFactory.arvt(session);
		RenderLastCell(lastCell);
		CellRange part1 = RangeFactory.arvu(session);
		CellRange part2 = RangeFactory.arvv(session);
		CellRange part3 = RangeFactory.arwv(session);
		CellRange part4 = RangeFactory.arww(session);
		CellRange part5 = RangeFactory.asah(session);
		CellRange part6 = RangeFactory.asai(session);
		CellRange part7 = RangeFactory.asbb(session);
		CellRange part8 = RangeFactory.asby(session);
		CellRange part9 = RangeFactory.asbz(session);
		// part6 goes into both the seventh and eighth slots, and only the second slot is null.
		RenderGrid(part1, null, part2, part3, part4, part5, part6, part6, part7, part8, part9);
		CellRange span = RangeFactory.ascs(session);
		RenderSpan(span);
	}

	/// <summary>
	/// Longest layout. After the bands and edge cells it writes the grid, marks rows and paints one
	/// header row. It then adds corners, bottom cells, merged cells, header and column markers,
	/// optional formulas, labels, a row, a transposed grid and the span.
	/// </summary>
	private void RenderStyleF()
	{
		Session session = asie.Host.tab.lfz().aeno();
		CellRange wholeRange = RangeFactory.arvq(session);
		RenderAllCells(wholeRange);
		CellRange frozenRange = RangeFactory.arvl(session);
		RenderFrozenColumns(frozenRange);
		CellRange rightBand = RangeFactory.arvw(session);
		RenderRightBand(rightBand);
		CellRange leftBand = RangeFactory.arvx(session);
		RenderLeftBand(leftBand);
		CellRange leftCells = RangeFactory.arvh(session);
		RenderLeftCells(leftCells);
		CellRange topCells = RangeFactory.arvg(session);
		RenderTopCells(topCells);
		CellRange gridRange = RangeFactory.arvr(session);
		WriteGrid(gridRange);
		CellRange rowMarker = RangeFactory.arvy(session);
		// One range is passed for all three marker arguments.
		ApplyRowMarkers(rowMarker, rowMarker, rowMarker);
		CellRange paintRange = RangeFactory.arvm(session);
		// The loop paints a single row from column Center minus Top up to, but not including,
		// asjh. For example, Center 5, Top 2 and asjh 6 paint columns 3, 4 and 5. If the start is
		// already at or past asjh, nothing is painted.
		int firstColumn = asie.Center - asie.Top;
		// Row 1 is used when Primary().apmf() is positive, otherwise row 0.
		int row = asie.Primary().apmf() > 0 ? 1 : 0;
		for (int column = firstColumn; column < asjh; column++)
		{
			// A new CellStyle2 is created on each pass, so every painted cell gets its own style
			// instance.
			CellStyle2 style = new CellStyle2();
			CellPainter.han(asie.Grid[row, column], paintRange, style, 22, asji[row, column]);
		}
		CellRange cornerFirst = RangeFactory.arvn(session);
		CellRange cornerSecond = RangeFactory.arvo(session);
		ApplyCornerMarkers(cornerFirst, cornerSecond, cornerSecond);
		RangeFactory.arvp(session);
		RenderBottomCells(wholeRange);
		CellRange mergedRange = RangeFactory.arvs(session);
		RenderMergedCells(mergedRange);
		// Computed once and used twice: it is passed to the two header range builders and it
		// decides whether formulas are written further down.
		bool allEmpty = AllCellsEmpty(asie.Secondary());
		CellRange headerFirst = RangeFactory.arvt(session, allEmpty);
		CellRange headerSecond = RangeFactory.arvu(session, allEmpty);
		ApplyHeaderMarkers(headerFirst, headerSecond, headerFirst);
		CellRange marker1 = RangeFactory.arwb(session);
		CellRange marker2 = RangeFactory.arwc(session);
		CellRange marker3 = RangeFactory.arwd(session);
		ApplyColumnMarkers(marker1, marker2, marker3);
		// Formulas are written only when AllCellsEmpty returned true. Otherwise labels follow the
		// column markers directly.
		if (allEmpty)
		{
			CellRange formulaRange = RangeFactory.asdj(session);
			WriteCellFormulas(formulaRange);
		}
		CellRange labelRange = RangeFactory.arvj(session);
		RenderLabelCells(labelRange);
		CellRange rowRange = RangeFactory.arwf(session);
		RenderRow(rowRange);
		CellRange transposedRange = RangeFactory.arwe(session);
		WriteTransposedGrid(transposedRange);
		CellRange span = RangeFactory.arwg(session);
		RenderSpan(span);
	}

	/// <summary>
	/// Uses the same building blocks as RenderStyleF. Here edge cells come before the bands, there
	/// are no bottom cells or transposed grid, and merged cells, the row and the formula step
	/// follow the header markers.
	/// </summary>
	private void RenderStyleG()
	{
		Session session = asie.Host.tab.lfz().aeno();
		CellRange wholeRange = RangeFactory.arwm(session);
		RenderAllCells(wholeRange);
		CellRange leftCells = RangeFactory.arwk(session);
		RenderLeftCells(leftCells);
		CellRange topCells = RangeFactory.arwj(session);
		RenderTopCells(topCells);
		CellRange rightBand = RangeFactory.arwn(session);
		RenderRightBand(rightBand);
		CellRange leftBand = RangeFactory.arwo(session);
		RenderLeftBand(leftBand);
		CellRange gridRange = RangeFactory.arwp(session);
		WriteGrid(gridRange);
		CellRange rowMarker = RangeFactory.arwt(session);
		ApplyRowMarkers(rowMarker, rowMarker, rowMarker);
		CellRange paintRange = RangeFactory.arwq(session);
		// Same header-row painting as in RenderStyleF: it starts at Center minus Top, stops before
		// asjh, and uses row 1 only when Primary().apmf() is positive.
		int firstColumn = asie.Center - asie.Top;
		int row = asie.Primary().apmf() > 0 ? 1 : 0;
		for (int column = firstColumn; column < asjh; column++)
		{
			CellStyle2 style = new CellStyle2();
			CellPainter.han(asie.Grid[row, column], paintRange, style, 22, asji[row, column]);
		}
		CellRange cornerFirst = RangeFactory.arwr(session);
		CellRange cornerSecond = RangeFactory.arws(session);
		ApplyCornerMarkers(cornerFirst, cornerSecond, cornerSecond);
		// As in RenderStyleF, this single flag both selects the header ranges and gates the
		// formula step.
		bool allEmpty = AllCellsEmpty(asie.Secondary());
		CellRange headerFirst = RangeFactory.arwv(session, allEmpty);
		CellRange headerSecond = RangeFactory.arww(session, allEmpty);
		ApplyHeaderMarkers(headerFirst, headerSecond, headerFirst);
		CellRange mergedRange = RangeFactory.arwu(session);
		RenderMergedCells(mergedRange);
		CellRange rowRange = RangeFactory.arxb(session);
		RenderRow(rowRange);
		// Here formulas come after the row and before the labels, and column markers are applied
		// last, right before the span.
		if (allEmpty)
		{
			CellRange formulaRange = RangeFactory.asdj(session);
			WriteCellFormulas(formulaRange);
		}
		CellRange labelRange = RangeFactory.arvj(session);
		RenderLabelCells(labelRange);
		CellRange marker1 = RangeFactory.arwx(session);
		CellRange marker2 = RangeFactory.arwy(session);
		CellRange marker3 = RangeFactory.arwz(session);
		ApplyColumnMarkers(marker1, marker2, marker3);
		CellRange span = RangeFactory.arxa(session);
		RenderSpan(span);
	}
}
