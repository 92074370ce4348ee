internal partial class SheetRenderer {

	/// <summary>
	/// Fetches a Session from the host, asks RangeFactory for one CellRange per region and hands
	/// each to its render helper in a fixed order. It then makes conditional passes over the row
	/// keys in asja and the column keys in asiy, matching them against the string
	/// RecordTableEnumerator.b returns for stringKey. It returns early unless both Primary().apmf()
	/// and Secondary().apmf() exceed 2.
	/// </summary>
	private void RenderTotalsLayout() {
		// The three layouts pass 12, 16 and 17 here, so each one matches row and column keys
		// against its own string from RecordTableEnumerator.b.
		int stringKey = 12;
		Session session = asie.Host.tab.lfz().aeno();
		CellRange frozen = RangeFactory.arzx(session);
		// The same frozen range serves both frozen-column and frozen-row rendering.
		RenderFrozenColumns(frozen);
		RenderFrozenRows(frozen);
		CellRange grid = RangeFactory.arzy(session);
		WriteGrid(grid);
		CellRange leftBand = RangeFactory.arzz(session);
		RenderLeftBand(leftBand);
		CellRange rightBand = RangeFactory.asaa(session);
		RenderRightBand(rightBand);

		// Rows run from Center - Top up to asjh, and asja is indexed by row - firstRow. For
		// example, Center 5 and Top 2 give firstRow 3, so row 3 reads asja[0].
		if (asie.Primary().apmf() >= 2) {
			CellRange headerRange = RangeFactory.asab(session);
			int firstRow = asie.Center - asie.Top;
			for (int row = firstRow; row < asjh; row++) {
				string rowKey = (string)asja[row - firstRow];
				// A null key falls through and its header cell is painted; only keys equal to the
				// looked-up string are skipped.
				if (rowKey != null
					&& (rowKey == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)
						|| rowKey == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
					continue;
				}
				CellStyle2 style = new CellStyle2();
				// Paints column 1 of the row with a fresh default CellStyle2, passing the constant
				// 22 where the other han calls pass DefaultLimit.
				CellPainter.han(asie.Grid[1, row], headerRange, style, 22, asji[1, row]);
			}
		}

		CellRange markers = RangeFactory.asac(session);
		asjx(markers, markers, markers);
		CellRange bottom = RangeFactory.asad(session);
		RenderBottomCells(bottom);
		CellRange columnStart = RangeFactory.asae(session);
		CellRange columnMiddle = RangeFactory.asaf(session);
		CellRange columnEnd = RangeFactory.asag(session);
		ApplyColumnMarkers(columnStart, columnMiddle, columnEnd);
		// Computed once. It selects which pair ranges RangeFactory returns and whether cell
		// formulas are written further down.
		bool empty = AllCellsEmpty(asie.Secondary());
		CellRange pairStart = RangeFactory.asah(session, empty);
		CellRange pairEnd = RangeFactory.asai(session, empty);
		asjv(pairStart, pairStart, pairEnd);
		CellRange totals = RangeFactory.arve(session);
		RenderRowTotals(totals);
		CellRange span = RangeFactory.asam(session);
		RenderSpan(span);
		CellRange columns = RangeFactory.asal(session);
		RenderColumns(columns, false);
		CellRange rowRange = RangeFactory.asak(session);
		RenderRow(rowRange);
		CellRange rows = RangeFactory.asaj(session);
		RenderRows(rows, false);
		CellRange labelRange = RangeFactory.asan(session);

		if (asie.Secondary().apmf() > 1) {
			// Marks the label cell at column BaseRow - Left in row 0.
			SetCellRange(labelRange, asie.BaseRow - asie.Left, 0, true);
		}

		// Keys that start with the looked-up string have the rest split on '+' and parsed into
		// levels. Only a first level of 1 marks column 1. For example, a suffix "1+3" gives {1,3},
		// so the row is marked. An exact match also marks the row.
		if (asie.Primary().apmf() > 1) {
			int firstRow = asie.Center - asie.Top;
			for (int row = firstRow; row < asjh; row++) {
				string rowKey = (string)asja[row - firstRow];
				if (rowKey == null) {
					continue;
				}
				if (rowKey.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
					string levelText = rowKey.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey).Length);
					// The suffix must yield at least one number, because levels[0] is read without
					// a length check.
					int[] levels = ParseIntArray(levelText.Split('+'));
					if (levels[0] == 1) {
						SetCellRange(labelRange, 1, row, true);
					}
				} else if (rowKey == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
					SetCellRange(labelRange, 1, row, true);
				}
			}
		}

		CellRange transposed = RangeFactory.asar(session);
		WriteTransposedGrid(transposed);
		if (empty) {
			CellRange formulas = RangeFactory.asdj(session);
			WriteCellFormulas(formulas);
		}
		CellRange columnLabels = RangeFactory.asao(session);
		RenderColumnLabels(columnLabels);

		int firstColumn = asie.BaseRow - asie.Left;
		// Column positions start at BaseRow - Left, and asiy is indexed by column - firstColumn,
		// in the same way asja is indexed for rows.
		for (int column = firstColumn; column < asjg; column++) {
			string columnKey = (string)asiy[column - firstColumn];
			if (columnKey == null || !columnKey.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
				continue;
			}
			string levelText = columnKey.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey).Length);
			int[] levels = ParseIntArray(levelText.Split('+'));
			// The edge cell is painted only for a first level of 1, more than one Secondary level,
			// and a last level equal to Secondary().apmf(). For example, apmf 3 with levels
			// {1,2,3} is painted; {1,2} is skipped.
			if (levels[0] != 1
				|| asie.Secondary().apmf() <= 1
				|| levels[levels.Length - 1] != asie.Secondary().apmf()) {
				continue;
			}
			CellRange edge = RangeFactory.asap(session);
			// One row above the first data row.
			int edgeRow = asie.Center - 1 - asie.Top;
			CellStyle2 edgeStyle = new CellStyle2();
			edgeStyle.tbi = true;
			CellPainter.han(asie.Grid[column, edgeRow], edge, edgeStyle, DefaultLimit, asji[column, edgeRow]);
		}

		// The data-cell pass below needs both apmf values to be 3 or more.
		if (asie.Secondary().apmf() <= 2 || asie.Primary().apmf() <= 2) {
			return;
		}

		firstColumn = asie.BaseRow - asie.Left;
		int firstDataRow = asie.Center - asie.Top;
		CellRange dataRange = RangeFactory.asaq(session);
		for (int column = firstColumn; column < asjg; column++) {
			string columnKey = (string)asiy[column - firstColumn];
			if (columnKey == null || !columnKey.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
				continue;
			}
			// Here the whole suffix goes to int.Parse without splitting on '+', so it must be a
			// single integer.
			int columnLevel = int.Parse(columnKey.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey).Length));
			if (columnLevel == 1) {
				continue;
			}
			// Every crossing of a non-level-1 column key and a non-level-1 row key is painted with
			// dataRange and tbi set.
			for (int row = firstDataRow; row < asjh; row++) {
				string rowKey = (string)asja[row - firstDataRow];
				if (rowKey == null || !rowKey.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
					continue;
				}
				int rowLevel = int.Parse(rowKey.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey).Length));
				if (rowLevel == 1) {
					continue;
				}
				CellStyle2 cellStyle = new CellStyle2();
				cellStyle.tbi = true;
				CellPainter.han(asie.Grid[column, row], dataRange, cellStyle, DefaultLimit, asji[column, row]);
			}
		}
	}

	/// <summary>
	/// Uses the same sequence of range lookups and render calls as the totals layout, with a
	/// different set of ranges and stringKey 16. Once Primary has more than one level, it walks the
	/// row keys and paints or marks columns 1 to 3 by level.
	/// </summary>
	private void RenderLabelsLayout() {
		int stringKey = 16;
		Session session = asie.Host.tab.lfz().aeno();
		CellRange frozen = RangeFactory.asas(session);
		RenderFrozenColumns(frozen);
		RenderFrozenRows(frozen);
		int firstColumn = asie.BaseRow - asie.Left;
		int firstRow = asie.Center - asie.Top;
		CellRange labelRange = RangeFactory.asbg(session);
		// Marks the label both at the first data cell and in row 0 of the same column.
		SetCellRange(labelRange, firstColumn, firstRow, true);
		SetCellRange(labelRange, firstColumn, 0, true);
		CellRange leftBand = RangeFactory.asat(session);
		RenderLeftBand(leftBand);
		CellRange markerStart = RangeFactory.asau(session);
		// With exactly one Primary level, the marker start comes from asav instead of asau.
		if (asie.Primary().apmf() == 1) {
			markerStart = RangeFactory.asav(session);
		}
		CellRange markerEnd = RangeFactory.asaw(session);
		asjx(markerStart, markerEnd, markerEnd);
		CellRange rows = RangeFactory.asax(session);
		RenderRows(rows, true);
		CellRange rowMarkers = RangeFactory.asay(session);
		ApplyRowMarkers(rowMarkers, rowMarkers, rowMarkers);
		CellRange columnStart = RangeFactory.asaz(session);
		CellRange columnEnd = RangeFactory.asba(session);
		ApplyColumnMarkers(columnStart, columnEnd, columnEnd);
		// Affects the pair range chosen and whether formulas are written.
		bool empty = AllCellsEmpty(asie.Secondary());
		CellRange pair = RangeFactory.asbb(session, empty);
		asjv(pair, pair, pair);
		CellRange transposed = RangeFactory.asbk(session);
		WriteTransposedGrid(transposed);
		CellRange totals = RangeFactory.arve(session);
		RenderRowTotals(totals);
		CellRange span = RangeFactory.asbc(session);
		RenderSpan(span);
		CellRange rowRange = RangeFactory.asbe(session);
		RenderRow(rowRange);
		CellRange column = RangeFactory.asbd(session);
		RenderColumn(column);
		if (empty) {
			CellRange formulas = RangeFactory.asdj(session);
			WriteCellFormulas(formulas);
		}

		// The level pass needs more than one Primary level.
		if (asie.Primary().apmf() <= 1) {
			return;
		}
		labelRange = RangeFactory.asbh(session);
		CellRange secondLevel = RangeFactory.asbi(session);
		CellRange thirdLevel = RangeFactory.asbj(session);
		// Column that receives the extra label marks for rows whose first level is 2 or 3.
		int dataColumn = asie.BaseRow - asie.Left;
		if (asie.Primary().apmf() <= 1) {
			return;
		}

		firstRow = asie.Center - asie.Top;
		// Rows and asja offsets line up as in the totals layout: row - firstRow indexes asja.
		for (int row = firstRow; row < asjh; row++) {
			string rowKey = (string)asja[row - firstRow];
			if (rowKey == null) {
				continue;
			}
			if (rowKey.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
				string levelText = rowKey.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey).Length);
				// Later checks read levels[1] and levels[2] only under apmf guards. With apmf 3 or
				// more the suffix needs at least two numbers, and with apmf 4 or more at least
				// three, because levels[2] is tested first.
				int[] levels = ParseIntArray(levelText.Split('+'));
				if (levels[0] == 1) {
					SetCellRange(labelRange, 1, row, true);
				}
				if (asie.Primary().apmf() >= 3 && levels[1] == 2) {
					CellStyle2 secondStyle = new CellStyle2();
					secondStyle.tbi = true;
					CellPainter.han(asie.Grid[2, row], secondLevel, secondStyle, DefaultLimit, asji[2, row]);
				}
				// For example, apmf 4 with levels {1,2,3} marks column 1, paints column 2 with
				// secondLevel and paints column 3 with thirdLevel.
				if (asie.Primary().apmf() >= 4 && (levels[2] == 3 || levels[1] == 3)) {
					CellStyle2 thirdStyle = new CellStyle2();
					thirdStyle.tbi = true;
					CellPainter.han(asie.Grid[3, row], thirdLevel, thirdStyle, DefaultLimit, asji[3, row]);
				}
				// A row whose first level is 2 gets its column 2 painted and is also marked at
				// dataColumn.
				if (asie.Primary().apmf() >= 3 && levels[0] == 2) {
					CellStyle2 secondHeadStyle = new CellStyle2();
					secondHeadStyle.tbi = true;
					CellPainter.han(asie.Grid[2, row], secondLevel, secondHeadStyle, DefaultLimit, asji[2, row]);
					SetCellRange(secondLevel, dataColumn, row, true);
				}
				// The same pattern for first level 3, using column 3 and thirdLevel.
				if (asie.Primary().apmf() >= 4 && levels[0] == 3) {
					CellStyle2 thirdHeadStyle = new CellStyle2();
					thirdHeadStyle.tbi = true;
					CellPainter.han(asie.Grid[3, row], thirdLevel, thirdHeadStyle, DefaultLimit, asji[3, row]);
					SetCellRange(thirdLevel, dataColumn, row, true);
				}
			} else if (rowKey == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
				SetCellRange(labelRange, 1, row, true);
			}
		}
	}

	/// <summary>
	/// Renders the spanned variant with stringKey 17. It paints headers only for prefixed rows
	/// whose first level is 1, then runs the same chain of range lookups and render helpers. A
	/// final pass marks or paints the column named by each row's first level.
	/// </summary>
	private void RenderSpannedLayout() {
		int stringKey = 17;
		Session session = asie.Host.tab.lfz().aeno();
		CellRange frozen = RangeFactory.asbl(session);
		RenderFrozenColumns(frozen);
		RenderFrozenRows(frozen);
		CellRange leftCells = RangeFactory.arvk(session);
		// Only this layout renders left cells before the grid.
		RenderLeftCells(leftCells);
		CellRange grid = RangeFactory.asbm(session);
		WriteGrid(grid);
		CellRange leftBand = RangeFactory.asbn(session);
		RenderLeftBand(leftBand);
		CellRange rightBand = RangeFactory.asbo(session);
		RenderRightBand(rightBand);
		int firstRow = asie.Center - asie.Top;

		// Unlike the totals layout, only keys that start with the looked-up string and have a
		// first level of 1 get a header. Null and non-matching keys are skipped.
		if (asie.Primary().apmf() >= 2) {
			CellRange headerRange = RangeFactory.asbp(session);
			for (int row = firstRow; row < asjh; row++) {
				string rowKey = (string)asja[row - firstRow];
				if (rowKey == null || !rowKey.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
					continue;
				}
				string levelText = rowKey.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey).Length);
				int[] levels = ParseIntArray(levelText.Split('+'));
				if (levels[0] != 1) {
					continue;
				}
				CellStyle2 style = new CellStyle2();
				CellPainter.han(asie.Grid[1, row], headerRange, style, 22, asji[1, row]);
			}
		}

		CellRange markerStart = RangeFactory.asbq(session);
		CellRange markerEnd = RangeFactory.asbr(session);
		asjx(markerStart, markerEnd, markerEnd);
		CellRange transposed = RangeFactory.ascf(session);
		WriteTransposedGrid(transposed);
		CellRange bottom = RangeFactory.asbs(session);
		RenderBottomCells(bottom);
		CellRange rowMarkers = RangeFactory.asbt(session);
		ApplyRowMarkers(rowMarkers, rowMarkers, rowMarkers);
		int firstColumn = asie.BaseRow - asie.Left;
		// Recomputed with the same value it already holds.
		firstRow = asie.Center - asie.Top;
		CellRange labelRange = RangeFactory.asbu(session);
		SetCellRange(labelRange, firstColumn, firstRow, true);
		SetCellRange(labelRange, firstColumn, 0, true);
		CellRange columnStart = RangeFactory.asbv(session);
		CellRange columnMiddle = RangeFactory.asbw(session);
		CellRange columnEnd = RangeFactory.asbx(session);
		ApplyColumnMarkers(columnStart, columnMiddle, columnEnd);
		bool empty = AllCellsEmpty(asie.Secondary());
		CellRange pairStart = RangeFactory.asby(session, empty);
		CellRange pairEnd = RangeFactory.asbz(session, empty);
		// Here the end range is passed twice, where the totals layout passes the start range
		// twice.
		asjv(pairStart, pairEnd, pairEnd);
		if (empty) {
			CellRange formulas = RangeFactory.asdj(session);
			WriteCellFormulas(formulas);
		}
		CellRange totals = RangeFactory.arve(session);
		RenderRowTotals(totals);
		CellRange span = RangeFactory.ascc(session);
		RenderSpan(span);
		CellRange rowRange = RangeFactory.ascb(session);
		RenderRow(rowRange);
		CellRange rows = RangeFactory.asca(session);
		RenderRows(rows, false);

		if (asie.Primary().apmf() <= 1) {
			return;
		}

		// The range is shared by both branches below: painted for the deepest level, marked for
		// shallower ones.
		CellRange levelRange = RangeFactory.asce(session);
		firstRow = asie.Center - asie.Top;
		for (int row = firstRow; row < asjh; row++) {
			string rowKey = (string)asja[row - firstRow];
			if (rowKey == null) {
				continue;
			}
			if (rowKey.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
				string levelText = rowKey.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey).Length);
				int[] levels = ParseIntArray(levelText.Split('+'));
				// For example, apmf 3 with levels {3} paints Grid[3,row], while levels {2,3} marks
				// column 2 of that row instead.
				if (levels[0] == asie.Primary().apmf()) {
					CellStyle2 style = new CellStyle2();
					style.tbi = true;
					CellPainter.han(asie.Grid[levels[0], row], levelRange, style, DefaultLimit, asji[levels[0], row]);
				} else {
					SetCellRange(levelRange, levels[0], row, true);
				}
			} else if (rowKey == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
				// An exact match always marks column 1.
				SetCellRange(levelRange, 1, row, true);
			}
		}
	}
}
