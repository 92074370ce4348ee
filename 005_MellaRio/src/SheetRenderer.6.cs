internal partial class SheetRenderer
{
	/// <summary>
	/// Builds the first preset look. Each style comes from a LabelFactory call on the sheet's
	/// workbook and goes straight to one writer, so styles are made and used in the same sequence.
	/// The region pass takes eleven positional slots, and a second one-argument RenderRegion call
	/// then applies the total style.
	/// </summary>
	private void ApplyStyleOne()
	{
		// The workbook is reached through atqe's book owner and its parent. Every method here
		// resolves it this way before creating any style, because each factory call needs it.
		Workbook2 workbook = atqe.Book.Owner.GetParent().GetWorkbook();
		CellStyle2 cellsStyle = LabelFactory.CreateStyleOneCells(workbook);
		// Row-and-column cells are written first. Styles Three and Four leave this step out.
		WriteRowAndColumnCells(cellsStyle);
		CellStyle2 gridStyle = LabelFactory.CreateStyleOneGrid(workbook);
		// One grid style instance is shared by the column and row grid writers.
		WriteGridColumns(gridStyle);
		WriteGridRows(gridStyle);
		CellStyle2 columnStyle = LabelFactory.CreateStyleOneColumns(workbook);
		WriteColumnSection(columnStyle);
		CellStyle2 lastStyle = LabelFactory.CreateStyleOneLast(workbook);
		WriteLastRecord(lastStyle);
		CellStyle2 region1 = LabelFactory.CreateStyleOneRegion1(workbook);
		CellStyle2 region2 = LabelFactory.CreateStyleOneRegion2(workbook);
		CellStyle2 region3 = LabelFactory.CreateStyleOneRegion3(workbook);
		CellStyle2 region4 = LabelFactory.CreateStyleOneRegion4(workbook);
		CellStyle2 region5 = LabelFactory.CreateStyleOneRegion5(workbook);
		CellStyle2 region6 = LabelFactory.CreateStyleOneRegion6(workbook);
		CellStyle2 region7 = LabelFactory.CreateStyleOneRegion7(workbook);
		CellStyle2 region8 = LabelFactory.CreateStyleOneRegion8(workbook);
		CellStyle2 region9 = LabelFactory.CreateStyleOneRegion9(workbook);
		CellStyle2 region10 = LabelFactory.CreateStyleOneRegion10(workbook);
		// The eleven arguments are positional slots, and a null marks a slot that gets no style
		// from this preset. Here slots 1 to 7 and 9 to 11 are filled in order, and only slot 8 is
		// null.
		RenderRegion(region1, region2, region3, region4, region5, region6, region7, null, region8, region9, region10);
		CellStyle2 totalStyle = LabelFactory.CreateStyleOneTotal(workbook);
		// The total style goes through a separate single-argument call, after the region slots.
		RenderRegion(totalStyle);
	}

	/// <summary>
	/// Second preset: the same steps as the first up to the last record, then a row-labelled pass
	/// with three label styles before the regions.
	/// </summary>
	private void ApplyStyleTwo()
	{
		Workbook2 workbook = atqe.Book.Owner.GetParent().GetWorkbook();
		CellStyle2 cellsStyle = LabelFactory.CreateStyleTwoCells(workbook);
		WriteRowAndColumnCells(cellsStyle);
		CellStyle2 gridStyle = LabelFactory.CreateStyleTwoGrid(workbook);
		WriteGridColumns(gridStyle);
		WriteGridRows(gridStyle);
		CellStyle2 columnStyle = LabelFactory.CreateStyleTwoColumns(workbook);
		WriteColumnSection(columnStyle);
		CellStyle2 lastStyle = LabelFactory.CreateStyleTwoLast(workbook);
		WriteLastRecord(lastStyle);
		CellStyle2 label1 = LabelFactory.CreateStyleTwoLabel1(workbook);
		CellStyle2 label2 = LabelFactory.CreateStyleTwoLabel2(workbook);
		CellStyle2 label3 = LabelFactory.CreateStyleTwoLabel3(workbook);
		// Three label styles are passed in factory order 1, 2, 3.
		WriteRowLabeledRecords(label1, label2, label3);
		CellStyle2 region1 = LabelFactory.CreateStyleTwoRegion1(workbook);
		CellStyle2 region2 = LabelFactory.CreateStyleTwoRegion2(workbook);
		CellStyle2 region3 = LabelFactory.CreateStyleTwoRegion3(workbook);
		CellStyle2 region4 = LabelFactory.CreateStyleTwoRegion4(workbook);
		CellStyle2 region5 = LabelFactory.CreateStyleTwoRegion5(workbook);
		CellStyle2 region6 = LabelFactory.CreateStyleTwoRegion6(workbook);
		// Only slots 1, 4, 7, 9, 10 and 11 carry styles. The six region styles fill them in order,
		// so region2 lands in slot 4 and region4 in slot 9.
		RenderRegion(region1, null, null, region2, null, null, region3, null, region4, region5, region6);
		CellStyle2 totalStyle = LabelFactory.CreateStyleTwoTotal(workbook);
		RenderRegion(totalStyle);
	}

	/// <summary>
	/// Third preset: skips the row-and-column cell step and instead writes indexed records, each
	/// style paired with a binding key.
	/// </summary>
	private void ApplyStyleThree()
	{
		Workbook2 workbook = atqe.Book.Owner.GetParent().GetWorkbook();
		CellStyle2 gridStyle = LabelFactory.CreateStyleThreeGrid(workbook);
		WriteGridColumns(gridStyle);
		WriteGridRows(gridStyle);
		CellStyle2 columnStyle = LabelFactory.CreateStyleThreeColumns(workbook);
		WriteColumnSection(columnStyle);
		CellStyle2 lastStyle = LabelFactory.CreateStyleThreeLast(workbook);
		WriteLastRecord(lastStyle);
		CellStyle2 indexed1 = LabelFactory.CreateStyleThreeIndexed1(workbook);
		CellStyle2 indexed2 = LabelFactory.CreateStyleThreeIndexed2(workbook);
		CellStyle2 indexed3 = LabelFactory.CreateStyleThreeIndexed3(workbook);
		// The pairs run style then key in argument order: indexed1 with FirstSubheading, indexed2
		// with ThirdSubheading, and indexed3 with SecondSubheading. The key order therefore
		// differs from the numeric order of the styles.
		WriteIndexedRecords(indexed1, BindingKey.FirstSubheading, indexed2, BindingKey.ThirdSubheading, indexed3, BindingKey.SecondSubheading);
		CellStyle2 region1 = LabelFactory.CreateStyleThreeRegion1(workbook);
		CellStyle2 region2 = LabelFactory.CreateStyleThreeRegion2(workbook);
		CellStyle2 region3 = LabelFactory.CreateStyleThreeRegion2(workbook);
		CellStyle2 region4 = LabelFactory.CreateStyleThreeRegion3(workbook);
		CellStyle2 region5 = LabelFactory.CreateStyleThreeRegion4(workbook);
		CellStyle2 region6 = LabelFactory.CreateStyleThreeRegion5(workbook);
		CellStyle2 region7 = LabelFactory.CreateStyleThreeRegion6(workbook);
		// The filled slots are 1, 4, 6, 7, 9, 10 and 11, with region2 and region3 in slots 4 and
		// 6.
		RenderRegion(region1, null, null, region2, null, region3, region4, null, region5, region6, region7);
		CellStyle2 totalStyle = LabelFactory.CreateStyleThreeTotal(workbook);
		RenderRegion(totalStyle);
	}

	/// <summary>
	/// Fourth preset: grid, column section and last record, then regions, with no row-and-column
	/// cell pass and no labelled pass.
	/// </summary>
	private void ApplyStyleFour()
	{
		Workbook2 workbook = atqe.Book.Owner.GetParent().GetWorkbook();
		CellStyle2 gridStyle = LabelFactory.CreateStyleFourGrid(workbook);
		WriteGridColumns(gridStyle);
		WriteGridRows(gridStyle);
		CellStyle2 columnStyle = LabelFactory.CreateStyleFourColumns(workbook);
		WriteColumnSection(columnStyle);
		CellStyle2 lastStyle = LabelFactory.CreateStyleFourLast(workbook);
		WriteLastRecord(lastStyle);
		CellStyle2 region1 = LabelFactory.CreateStyleFourRegion1(workbook);
		CellStyle2 region2 = LabelFactory.CreateStyleFourRegion2(workbook);
		CellStyle2 region3 = LabelFactory.CreateStyleFourRegion3(workbook);
		CellStyle2 region4 = LabelFactory.CreateStyleFourRegion4(workbook);
		CellStyle2 region5 = LabelFactory.CreateStyleFourRegion5(workbook);
		CellStyle2 region6 = LabelFactory.CreateStyleFourRegion6(workbook);
		// region1 fills both slot 1 and slot 2, so those slots receive the same style object.
		// Slots 3, 6, 9 and 11 are null.
		RenderRegion(region1, region1, null, region2, region3, null, region4, region5, null, region6, null);
		CellStyle2 totalStyle = LabelFactory.CreateStyleFourTotal(workbook);
		RenderRegion(totalStyle);
	}

	/// <summary>
	/// Fifth preset: follows the first preset's step order but uses nine region styles.
	/// </summary>
	private void ApplyStyleFive()
	{
		Workbook2 workbook = atqe.Book.Owner.GetParent().GetWorkbook();
		CellStyle2 cellsStyle = LabelFactory.CreateStyleFiveCells(workbook);
		WriteRowAndColumnCells(cellsStyle);
		CellStyle2 gridStyle = LabelFactory.CreateStyleFiveGrid(workbook);
		WriteGridColumns(gridStyle);
		WriteGridRows(gridStyle);
		CellStyle2 columnStyle = LabelFactory.CreateStyleFiveColumns(workbook);
		WriteColumnSection(columnStyle);
		CellStyle2 lastStyle = LabelFactory.CreateStyleFiveLast(workbook);
		WriteLastRecord(lastStyle);
		CellStyle2 region1 = LabelFactory.CreateStyleFiveRegion1(workbook);
		CellStyle2 region2 = LabelFactory.CreateStyleFiveRegion2(workbook);
		CellStyle2 region3 = LabelFactory.CreateStyleFiveRegion3(workbook);
		CellStyle2 region4 = LabelFactory.CreateStyleFiveRegion4(workbook);
		CellStyle2 region5 = LabelFactory.CreateStyleFiveRegion5(workbook);
		CellStyle2 region6 = LabelFactory.CreateStyleFiveRegion6(workbook);
		CellStyle2 region7 = LabelFactory.CreateStyleFiveRegion7(workbook);
		CellStyle2 region8 = LabelFactory.CreateStyleFiveRegion8(workbook);
		CellStyle2 region9 = LabelFactory.CreateStyleFiveRegion9(workbook);
		// region6 is given for both slots 7 and 8, and slot 2 is null. The other eight styles fill
		// the remaining slots in order.
		RenderRegion(region1, null, region2, region3, region4, region5, region6, region6, region7, region8, region9);
		CellStyle2 totalStyle = LabelFactory.CreateStyleFiveTotal(workbook);
		RenderRegion(totalStyle);
	}

	/// <summary>
	/// Renders with a longer fixed sequence of writers than the presets: sections, records, totals,
	/// labelled records, a direct per-column copy of one data row, subtotals, data cells,
	/// footer-dependent blocks and formulas, ranges, spans, column labels, and a final single
	/// region style.
	/// </summary>
	private void RenderDefaultStyle()
	{
		Workbook2 workbook = atqe.Book.Owner.GetParent().GetWorkbook();
		CellStyle2 cellsStyle = LabelFactory.CreateQuadBlackNineteen(workbook);
		WriteRowAndColumnCells(cellsStyle);
		CellStyle2 gridStyle = LabelFactory.CreateDoubleCellEleven(workbook);
		// Only WriteGridColumns runs for the grid here; unlike the presets, there is no
		// WriteGridRows call.
		WriteGridColumns(gridStyle);
		CellStyle2 rowSectionStyle = LabelFactory.CreateQuadBlackTwelveFlagged(workbook);
		WriteRowSection(rowSectionStyle);
		CellStyle2 columnSectionStyle = LabelFactory.CreateFlaggedEmpty(workbook);
		WriteColumnSection(columnSectionStyle);
		CellStyle2 rowRecordStyle = LabelFactory.CreateQuadBlackTen(workbook);
		WriteRowRecords2(rowRecordStyle);
		CellStyle2 totalCellStyle = LabelFactory.CreateQuadBlackOne(workbook);
		WriteTotalCells(totalCellStyle);
		CellStyle2 columnRecordStyle = LabelFactory.CreateQuadBlackFourteen(workbook);
		WriteColumnRecords2(columnRecordStyle);
		CellStyle2 labeledStyle = LabelFactory.CreateDoubleCellZero(workbook);
		// The same labeled style object goes into all three parameters.
		WriteLabeledRecords(labeledStyle, labeledStyle, labeledStyle);
		CellStyle2 dataStyle = LabelFactory.CreateWhiteFilled(workbook);
		// The copy loop starts at ColumnOffset minus EndRow and stops before atri. For example,
		// ColumnOffset 5 and EndRow 2 with atri 6 copies columns 3, 4 and 5. If the start is at or
		// past atri, the loop does nothing.
		int startColumn = atqe.ColumnOffset - atqe.EndRow;
		int row = 0;
		// When the header collection has any entry, the copy reads row 1 instead of row 0.
		if (atqe.Headers().GetCount() > 0)
		{
			row = 1;
		}
		for (int column = startColumn; column < atri; column++)
		{
			// A new CellRecord4 is created for each column, so no record is shared between calls.
			// atrj is indexed with the same row and column as CellGrid.
			CellRecord4 record = new CellRecord4();
			FormulaMerger.CopyCellFormulaIndexed(atqe.CellGrid[row, column], dataStyle, record, 22, atrj[row, column]);
		}
		CellStyle2 recordStyle = LabelFactory.CreateQuadBlackTwelve(workbook);
		CellStyle2 pairStyle = LabelFactory.CreateQuadBlackTwo(workbook);
		// repeatedStyle is not a new style but the same object as pairStyle, so WriteRecords
		// receives that one instance in its second and third parameters.
		CellStyle2 repeatedStyle = pairStyle;
		WriteRecords(recordStyle, pairStyle, repeatedStyle);
		LabelFactory.CreateNinePoint(workbook);
		// The subtotal pass reuses cellsStyle, made at the start for the row-and-column cells,
		// instead of creating another style.
		WriteSubtotals(cellsStyle);
		CellStyle2 dataCellStyle = LabelFactory.CreateWhiteFilledDefault(workbook);
		WriteDataCells(dataCellStyle);
		// hasFooters is computed once from atqe.Footers(). It feeds both conditional factory
		// styles and also decides below whether footer formulas are written.
		bool hasFooters = HasAllCells(atqe.Footers());
		CellStyle2 quadStyle = LabelFactory.CreateConditionalQuad(workbook, hasFooters);
		CellStyle2 flagStyle = LabelFactory.CreateConditionalFlag(workbook, hasFooters);
		// blockStyle aliases quadStyle, so the first and third block-record arguments are one
		// object.
		CellStyle2 blockStyle = quadStyle;
		WriteBlockRecords(quadStyle, flagStyle, blockStyle);
		CellStyle2 rowLabel1 = LabelFactory.CreateStyledQuadTen(workbook);
		CellStyle2 rowLabel2 = LabelFactory.CreateDoubleCellNineteen(workbook);
		CellStyle2 rowLabel3 = LabelFactory.CreateDoubleCellSix(workbook);
		WriteRowLabeledRecords(rowLabel1, rowLabel2, rowLabel3);
		// Footer formula cells are written only when HasAllCells returned true; otherwise the
		// footer style is never created.
		if (hasFooters)
		{
			CellStyle2 footerStyle = LabelFactory.CreateFooterFormulaStyle(workbook);
			WriteFormulaCells(footerStyle);
		}
		CellStyle2 rangeStyle = LabelFactory.CreateSingleCellFifteen(workbook);
		ParseRowRange(rangeStyle);
		CellStyle2 spanStyle = LabelFactory.CreateQuadBlackTwelveAlt(workbook);
		RenderSpans(spanStyle);
		CellStyle2 columnLabelStyle = LabelFactory.CreateTripleCellSixteen(workbook);
		WriteColumnLabeledRecords(columnLabelStyle);
		CellStyle2 regionStyle = LabelFactory.BuildBoldQuadLabel(workbook);
		// Ends with a single-argument region call, like the total step in the presets.
		RenderRegion(regionStyle);
	}

	/// <summary>
	/// Alternate rendering with the same kinds of steps as RenderDefaultStyle but Build styles and
	/// a different order. Row records and totals come before the sections, and no grid columns,
	/// subtotals or column-labelled records are written. Data cells and spans come before the
	/// footer formulas, and row-labelled records come last before the region.
	/// </summary>
	private void RenderAlternateStyle()
	{
		Workbook2 workbook = atqe.Book.Owner.GetParent().GetWorkbook();
		CellStyle2 cellsStyle = LabelFactory.BuildTripleLabelSize8Deferred(workbook);
		WriteRowAndColumnCells(cellsStyle);
		CellStyle2 rowRecordStyle = LabelFactory.BuildTripleLabelSize15Deferred(workbook);
		WriteRowRecords2(rowRecordStyle);
		CellStyle2 totalCellStyle = LabelFactory.BuildTripleLabelSize19(workbook);
		WriteTotalCells(totalCellStyle);
		CellStyle2 rowSectionStyle = LabelFactory.BuildBoldTripleLabelSize8(workbook);
		WriteRowSection(rowSectionStyle);
		CellStyle2 columnSectionStyle = LabelFactory.BuildQuadLabelWithFooter(workbook);
		WriteColumnSection(columnSectionStyle);
		CellStyle2 columnRecordStyle = LabelFactory.BuildTripleLabelSize3(workbook);
		WriteColumnRecords2(columnRecordStyle);
		CellStyle2 labeledStyle = LabelFactory.BuildPairLabelSize11(workbook);
		WriteLabeledRecords(labeledStyle, labeledStyle, labeledStyle);
		CellStyle2 dataStyle = LabelFactory.BuildDefaultStyledLabel(workbook);
		// Same copy loop as in RenderDefaultStyle: columns from ColumnOffset minus EndRow up to
		// but not including atri. It reads row 1 when headers exist and row 0 otherwise, with a
		// new CellRecord4 for each column.
		int startColumn = atqe.ColumnOffset - atqe.EndRow;
		int row = 0;
		if (atqe.Headers().GetCount() > 0)
		{
			row = 1;
		}
		for (int column = startColumn; column < atri; column++)
		{
			CellRecord4 record = new CellRecord4();
			FormulaMerger.CopyCellFormulaIndexed(atqe.CellGrid[row, column], dataStyle, record, 22, atrj[row, column]);
		}
		CellStyle2 recordStyle = LabelFactory.BuildQuadLabelSize16(workbook);
		CellStyle2 pairStyle = LabelFactory.BuildBoldQuadLabelSize7Deferred(workbook);
		// The pairStyle object also serves as the third WriteRecords argument.
		CellStyle2 repeatedStyle = pairStyle;
		WriteRecords(recordStyle, pairStyle, repeatedStyle);
		bool hasFooters = HasAllCells(atqe.Footers());
		CellStyle2 switchStyle = LabelFactory.BuildLabelWithSwitchFlag(workbook, hasFooters);
		CellStyle2 boldSwitchStyle = LabelFactory.BuildBoldLabelWithSwitchFlag(workbook, hasFooters);
		// switchStyle is passed as both the first and third block style, and both switch-flag
		// styles depend on the single hasFooters result.
		CellStyle2 blockStyle = switchStyle;
		WriteBlockRecords(switchStyle, boldSwitchStyle, blockStyle);
		CellStyle2 dataCellStyle = LabelFactory.BuildStyledPairLabelSize0(workbook);
		WriteDataCells(dataCellStyle);
		CellStyle2 spanStyle = LabelFactory.BuildTripleLabelSize6(workbook);
		RenderSpans(spanStyle);
		if (hasFooters)
		{
			CellStyle2 footerStyle = LabelFactory.CreateFooterFormulaStyle(workbook);
			WriteFormulaCells(footerStyle);
		}
		// The range style and the footer formula style come from the same factory calls as in
		// RenderDefaultStyle.
		CellStyle2 rangeStyle = LabelFactory.CreateSingleCellFifteen(workbook);
		ParseRowRange(rangeStyle);
		CellStyle2 rowLabel1 = LabelFactory.BuildStyledPairLabelSize19(workbook);
		CellStyle2 rowLabel2 = LabelFactory.BuildStyledPairLabelSize16(workbook);
		CellStyle2 rowLabel3 = LabelFactory.BuildPairLabelSize15(workbook);
		WriteRowLabeledRecords(rowLabel1, rowLabel2, rowLabel3);
		CellStyle2 regionStyle = LabelFactory.BuildStyledQuadLabelSize7(workbook);
		RenderRegion(regionStyle);
	}
}
