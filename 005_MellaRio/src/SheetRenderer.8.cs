/*
 * Applies cell styles to a rendered sheet in three variants. Each variant builds styles from
 * LabelFactory against the workbook reached through context.Book and passes them to shared writer
 * methods in a fixed order. After those writers run, each variant scans the labels in atra (per
 * column) or columnLabels (per row) for strings that begin with the RecordTableEnumerator.b prefix
 * for its stringKey. It splits the rest of such a label on '+' into integers and styles a column
 * or row whose first integer is 1 (or 2) through FillRecordRange or
 * FormulaMerger.CopyCellFormulaIndexed.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetRenderer
{
	/// <summary>
	/// Runs the writers with one style each, then walks the header columns when Headers().aqtq() is
	/// at least 2 to fill grouped column runs, and ends by restyling whole rows whose label
	/// qualifies.
	/// </summary>
	private void WriteSheetCells()
	{
		// Every prefix lookup and comparison in this method uses this key; the other two methods
		// pass their own keys.
		int stringKey = 13;
		Workbook2 workbook = context.Book.tkz.lof().afos();
		CellStyle2 areaStyle = LabelFactory.atfw(workbook);
		WriteRowAndColumnCells(areaStyle);
		CellStyle2 columnStyle = LabelFactory.atfx(workbook);
		WriteGridColumns(columnStyle);
		CellStyle2 totalStyle = LabelFactory.CreateQuadBlackOne(workbook);
		WriteTotalCells(totalStyle);
		CellStyle2 columnRecordStyle = LabelFactory.atfy(workbook);
		WriteColumnRecords2(columnRecordStyle);
		CellStyle2 columnSectionStyle = LabelFactory.atfz(workbook);
		WriteColumnSection(columnSectionStyle);
		CellStyle2 rowSectionStyle = LabelFactory.atga(workbook);
		WriteRowSection(rowSectionStyle);
		CellStyle2 recordStyle = LabelFactory.atgb(workbook);
		WriteRecords(recordStyle, recordStyle, recordStyle);
		CellStyle2 blockStyle = LabelFactory.atgj(workbook);
		// Only the middle style slot is given; the other two are passed as null.
		WriteBlockRecords(null, blockStyle, null);
		CellStyle2 dataStyle = LabelFactory.atgc(workbook);
		WriteDataCells(dataStyle);
		CellStyle2 rowLabelStyle = LabelFactory.atgd(workbook);
		CellStyle2 rowValueStyle = LabelFactory.atge(workbook);
		WriteRowLabeledRecords(rowLabelStyle, rowValueStyle, null);
		CellStyle2 columnLabelStyle = LabelFactory.atgf(workbook);
		WriteColumnLabeledRecords(columnLabelStyle);
		CellStyle2 headerStyle = LabelFactory.CreateSingleCellNine(workbook);
		WriteColumnHeaders(headerStyle);
		CellStyle2 regionStyle = LabelFactory.atgg(workbook);
		RenderRegion(regionStyle);
		CellStyle2 spanStyle = LabelFactory.atgi(workbook);
		RenderSpans(spanStyle);
		CellStyle2 itemStyle = LabelFactory.atgh(workbook);
		WriteRowItems(itemStyle, false);
		// Entry 0 of columnLabels belongs to row rowBase, so rows are always looked up as row -
		// rowBase.
		int rowBase = context.BaseIndex - context.BaseRow;
		if (context.Headers().aqtq() >= 2)
		{
			// atra is indexed relative to this column, so atra[0] describes column
			// vGridFirstIndex.
			int vGridFirstIndex = context.ColumnOffset - context.EndRow;
			int start = vGridFirstIndex;
			int end = vGridFirstIndex;
			bool flag = false;
			CellStyle2 position = LabelFactory.atgm(workbook);
			// At the top of each pass end equals start; a plain pass leaves end there, and a group
			// pass moves end to the closing column before the shared end++ at the bottom.
			while (start < atri)
			{
				string text = (string)atra[start - vGridFirstIndex];
				// A column with no label or without the prefix gets an unflagged range fill.
				if (text == null || !text.StartsWith(RecordTableEnumerator.b("", stringKey)))
				{
					FillRecordRange(position, rowBase, start, false);
				}
				else
				{
					string text2 = text.Substring(RecordTableEnumerator.b("", stringKey).Length);
					// Only element 0 of the parsed array is tested, so a suffix such as "1+3" is
					// treated the same as "1".
					int[] groupDataIndexes = ParseInts(text2.Split('+'));
					if (groupDataIndexes[0] != 1)
					{
						FillRecordRange(position, rowBase, start, false);
					}
					else if (!flag)
					{
						FillRecordRange(position, rowBase, start, true);
						flag = true;
					}
					else
					{
						flag = false;
						// The group runs until a label equals the bare prefix or another prefixed
						// label has first index 1.
						end = start + 1;
						while (end < atri)
						{
							string next = (string)atra[end - vGridFirstIndex];
							if (next != null)
							{
								if (next == RecordTableEnumerator.b("", stringKey))
								{
									break;
								}
								if (next.StartsWith(RecordTableEnumerator.b("", stringKey)))
								{
									string text3 = next.Substring(RecordTableEnumerator.b("", stringKey).Length);
									int[] nextIndexes = ParseInts(text3.Split('+'));
									if (nextIndexes[0] == 1)
									{
										break;
									}
								}
							}
							end++;
						}
						// With atri = 10 and no terminator after start = 6, end reaches 10 and is
						// pulled back to 9. Columns 6 to 8 are grouped, and column 9 gets the
						// closing fill, which keeps every index below atri.
						if (end == atri)
						{
							end = atri - 1;
						}
						CellStyle2 plainStyle = LabelFactory.atgk(workbook);
						CellStyle2 groupStyle = LabelFactory.atgl(workbook);
						CellStyle2 targetStyle = null;
						// Column start is filled flagged, and later columns up to end - 1 are
						// filled unflagged. Column end is excluded here and filled after the loop.
						for (int column = start; column < end; column++)
						{
							if (column != start)
							{
								FillRecordRange(position, rowBase, column, false);
							}
							else
							{
								FillRecordRange(position, rowBase, column, true);
							}
							// One record is shared by row 1 and every data row of this column.
							CellRecord4 record = new CellRecord4();
							// Row 1 always gets plainStyle, whatever the column's label is.
							FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[1, column], plainStyle, record, 3, cellTags[1, column]);
							string label = (string)atra[column - vGridFirstIndex];
							// Data rows take groupStyle only when this column's own label carries
							// the prefix.
							if (label == null || !label.StartsWith(RecordTableEnumerator.b("", stringKey)))
							{
								targetStyle = plainStyle;
							}
							else
							{
								targetStyle = groupStyle;
							}
							rowBase = context.BaseIndex - context.BaseRow;
							for (int row = rowBase; row < atrh; row++)
							{
								string rowLabel = (string)columnLabels[row - rowBase];
								// Rows whose label equals the bare prefix are skipped and keep the
								// styles written by earlier writers.
								if (rowLabel != null && (rowLabel == RecordTableEnumerator.b("", stringKey) || rowLabel == RecordTableEnumerator.b("", stringKey)))
								{
									continue;
								}
								FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, column], targetStyle, record, 3, cellTags[row, column]);
							}
						}
						FillRecordRange(position, rowBase, end, false);
					}
				}
				end++;
				start = end;
			}
		}
		// Rows are restyled across every column from 0, including those before vGridFirstIndex,
		// which the header loop does not reach.
		for (int row = rowBase; row < atrh; row++)
		{
			string text = (string)columnLabels[row - rowBase];
			if (text == null || !text.StartsWith(RecordTableEnumerator.b("", stringKey)))
			{
				continue;
			}
			string text2 = text.Substring(RecordTableEnumerator.b("", stringKey).Length);
			int[] array = ParseInts(text2.Split('+'));
			if (array[0] != 1)
			{
				continue;
			}
			CellStyle2 labelStyle = LabelFactory.CreateLabelAtPositionA(workbook);
			for (int column = 0; column < atri; column++)
			{
				CellRecord4 record = new CellRecord4();
				// Each cell gets a fresh record with tmd set, and the call passes atrb where the
				// header loop passes the literal 3.
				record.tmd = true;
				FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[row, column], labelStyle, record, atrb, cellTags[row, column]);
			}
		}
	}

	/// <summary>
	/// Uses key 3. It styles the header row's marked columns, an optional row above the data area,
	/// and a corner cell, then applies patterned fills to header rows 1 and 2.
	/// </summary>
	private void WriteCellRanges()
	{
		int stringKey = 3;
		Workbook2 workbook = context.Book.tkz.lof().afos();
		CellStyle2 columnStyle = LabelFactory.CreateSixLabels(workbook);
		WriteGridColumns(columnStyle);
		CellStyle2 rowStyle = LabelFactory.CreateSixLabelsDefault(workbook);
		WriteGridRows(rowStyle);
		CellStyle2 textFontDataProperty = LabelFactory.CreateEmptyFlagged(workbook);
		WriteColumnRecords2(textFontDataProperty);
		CellStyle2 legendEntriesLinkingProperty = LabelFactory.CreateLabelXFlagged(workbook);
		WriteColumnSection(legendEntriesLinkingProperty);
		CellStyle2 backgroundShapeProperty = LabelFactory.CreateFlaggedPlaceholder(workbook);
		WriteRowSection(backgroundShapeProperty);
		CellStyle2 shapeProperty = LabelFactory.CreateFourLabelsXYZA(workbook);
		WriteLabeledRecords(shapeProperty, shapeProperty, shapeProperty);
		CellStyle2 width = LabelFactory.CreateRotatedEmpty(workbook);
		int vGridFirstIndex = context.ColumnOffset - context.EndRow;
		// num is the header row to style: 0 when Headers().aqtq() is 0, otherwise 1.
		int num = 0;
		if (context.Headers().aqtq() > 0)
		{
			num = 1;
		}
		// A column qualifies when its label has the prefix with first index 1, or when the label
		// equals the bare prefix string.
		for (int i = vGridFirstIndex; i < atri; i++)
		{
			bool flag = false;
			string text = (string)atra[i - vGridFirstIndex];
			if (text != null)
			{
				if (text.StartsWith(RecordTableEnumerator.b("", stringKey)))
				{
					string text2 = text.Substring(RecordTableEnumerator.b("", stringKey).Length);
					int[] groupDataIndexes = ParseInts(text2.Split('+'));
					if (groupDataIndexes[0] == 1)
					{
						flag = true;
					}
				}
				else if (text == RecordTableEnumerator.b("", stringKey))
				{
					flag = true;
				}
				else if (text == RecordTableEnumerator.b("", stringKey))
				{
					flag = true;
				}
			}
			if (flag)
			{
				CellRecord4 charArea = new CellRecord4();
				FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[num, i], width, charArea, 22, cellTags[num, i]);
			}
		}
		CellStyle2 item = LabelFactory.CreateTwoLabelsYX(workbook);
		CellStyle2 item2 = LabelFactory.CreateFiveLabelsFlagged(workbook);
		WriteRecords(item, item2, item2);
		CellStyle2 subtotalStyle = LabelFactory.CreateWhiteFilled2(workbook);
		WriteSubtotals(subtotalStyle);
		CellStyle2 blankStyle = LabelFactory.CreateFlaggedBlank(workbook);
		WriteBlockRecords(blankStyle, null, null);
		if (context.Footers().aqtq() > 1)
		{
			// When Footers().aqtq() exceeds 1, the row just above the data area is styled starting
			// one column before the usual first grid column, with tme set on each record.
			vGridFirstIndex = context.ColumnOffset - 1 - context.EndRow;
			num = context.BaseIndex - context.BaseRow - 1;
			CellStyle2 position = LabelFactory.CreateLabelX18(workbook);
			for (int j = vGridFirstIndex; j < atri; j++)
			{
				CellRecord4 record = new CellRecord4();
				record.tme = true;
				FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[num, j], position, record, 22, cellTags[num, j]);
			}
		}
		CellStyle2 rowNameStyle = LabelFactory.CreateFlagged(workbook);
		WriteRowNames(rowNameStyle);
		CellStyle2 namedStyle = LabelFactory.CreateFlagged(workbook);
		WriteNamedRecords(namedStyle);
		CellStyle2 textFontDataProperty2 = LabelFactory.CreateTwoLabelsYAFlagged(workbook);
		WriteRowLabeledRecords(textFontDataProperty2, null, null);
		CellStyle2 text3 = LabelFactory.CreateTwoLabelsYA(workbook);
		WriteNestedRecords(null, text3, text3);
		// This is reset because the footer branch may have shifted it by one.
		vGridFirstIndex = context.ColumnOffset - context.EndRow;
		int firstNotNullColIndex = context.BaseIndex - context.BaseRow;
		CellStyle2 rangeStyle = LabelFactory.CreateLabelFromRange(workbook, PatternKind.Solid);
		CellStyle2 pictureFill = LabelFactory.CreateLabelFromRange(workbook, PatternKind.Gray50);
		CellStyle2 wallShapeProperty = LabelFactory.CreateLabelFromRange(workbook, PatternKind.DarkHorizontal);
		// The solid pattern goes as a flagged fill at the first data row and the first grid
		// column.
		FillRecordRange(rangeStyle, firstNotNullColIndex, vGridFirstIndex, true);
		// A parsed {1, 2} gets both fills: Gray50 on row 1 and DarkHorizontal on row 2. The Length
		// check keeps a single-value suffix from reading past index 0.
		if (context.Headers().aqtq() > 1)
		{
			for (int k = vGridFirstIndex; k < atri; k++)
			{
				string text = (string)atra[k - vGridFirstIndex];
				if (text == null || !text.StartsWith(RecordTableEnumerator.b("", stringKey)))
				{
					continue;
				}
				string text4 = text.Substring(RecordTableEnumerator.b("", stringKey).Length);
				int[] array = ParseInts(text4.Split('+'));
				if (array[0] == 1)
				{
					FillRecordRange(pictureFill, 1, k, true);
				}
				if (array[0] == 2 || (array.Length >= 2 && array[1] == 2))
				{
					FillRecordRange(wallShapeProperty, 2, k, true);
				}
			}
		}
		// Spans are rendered before the region here, the reverse of the order in WriteSheetCells.
		CellStyle2 textFontDataProperty3 = LabelFactory.CreateTwoLabelsYZ(workbook);
		RenderSpans(textFontDataProperty3);
		CellStyle2 textFontDataProperty4 = LabelFactory.CreateThreeLabelsFlagged(workbook);
		RenderRegion(textFontDataProperty4);
	}

	/// <summary>
	/// Uses key 17. It styles every header column of row num unconditionally, adds formula cells
	/// only when HasAllCells holds for Footers, and highlights labelled columns on row 1 when there
	/// is more than one header.
	/// </summary>
	private void WriteFooterCells()
	{
		int stringKey = 17;
		Workbook2 workbook = context.Book.tkz.lof().afos();
		CellStyle2 position = LabelFactory.CreateGrayFourLabels(workbook);
		WriteRowAndColumnCells(position);
		CellStyle2 dataPlottedHiddenProperty = LabelFactory.CreateFourLabelsBlack(workbook);
		WriteGridColumns(dataPlottedHiddenProperty);
		// The same style object serves both the grid columns and the grid rows.
		WriteGridRows(dataPlottedHiddenProperty);
		CellStyle2 shapeProperty = LabelFactory.CreateGrayFlaggedFourLabels(workbook);
		WriteTotalCells(shapeProperty);
		CellStyle2 phsSeriesProperty = LabelFactory.CreateThreeGrayLabels(workbook);
		WriteColumnRecords2(phsSeriesProperty);
		CellStyle2 backgroundShapeProperty = LabelFactory.CreateTwoLabelsXZ(workbook);
		WriteColumnSection(backgroundShapeProperty);
		CellStyle2 areaPropertyX = LabelFactory.CreateGrayFlaggedAccent(workbook);
		WriteRowSection(areaPropertyX);
		CellStyle2 mergeAreaProperty = LabelFactory.CreateOliveAccent(workbook);
		int vGridFirstIndex = context.ColumnOffset - context.EndRow;
		int num = 0;
		if (context.Headers().aqtq() > 0)
		{
			num = 1;
		}
		// Unlike WriteCellRanges, every column from vGridFirstIndex is styled here, whatever its
		// label.
		for (int i = vGridFirstIndex; i < atri; i++)
		{
			CellRecord4 record = new CellRecord4();
			FormulaMerger.CopyCellFormulaIndexed(context.CellGrid[num, i], mergeAreaProperty, record, 22, cellTags[num, i]);
		}
		CellStyle2 width = LabelFactory.CreateTwoLabelsYZBlack(workbook);
		WriteLabeledRecords(width, width, width);
		CellStyle2 item = LabelFactory.CreateLabelY2(workbook);
		// The flag is true here, while WriteSheetCells passes false.
		WriteRowItems(item, true);
		CellStyle2 labelFontProperty = LabelFactory.CreateLabelZ(workbook);
		WriteBlockRecords(labelFontProperty, labelFontProperty, labelFontProperty);
		CellStyle2 item2 = LabelFactory.CreateOliveAccentUnflagged(workbook);
		CellStyle2 item3 = LabelFactory.CreateFourLabelsFlagged(workbook);
		WriteRowLabeledRecords(item2, item3, item3);
		bool flag = HasAllCells(context.Footers());
		if (flag)
		{
			CellStyle2 shapeProperty2 = LabelFactory.atlj(workbook);
			WriteFormulaCells(shapeProperty2);
		}
		CellStyle2 pairStyle = LabelFactory.CreateCellPairStyle(workbook);
		WriteColumnLabeledRecords(pairStyle);
		CellStyle2 comments = LabelFactory.CreateMaroonFlaggedTwoLabels(workbook);
		RenderRegion(comments);
		CellStyle2 commentAuthors = LabelFactory.CreateMaroonTwoLabels(workbook);
		RenderSpans(commentAuthors);
		// With at most one header, row 1 highlighting is skipped and nothing after this point
		// runs.
		if (context.Headers().aqtq() <= 1)
		{
			return;
		}
		CellStyle2 item7 = LabelFactory.CreateMaroonSingleLabel(workbook);
		CellStyle2 item8 = LabelFactory.CreateBlackSingleLabelY(workbook);
		vGridFirstIndex = context.ColumnOffset - context.EndRow;
		for (int j = vGridFirstIndex; j < atri; j++)
		{
			string text = (string)atra[j - vGridFirstIndex];
			if (text == null)
			{
				continue;
			}
			// A prefixed label qualifies only when its first parsed integer is 1. The maroon fill
			// on row 1 is flagged.
			if (text.StartsWith(RecordTableEnumerator.b("", stringKey)))
			{
				string text2 = text.Substring(RecordTableEnumerator.b("", stringKey).Length);
				int[] groupDataIndexes = ParseInts(text2.Split('+'));
				if (groupDataIndexes[0] == 1)
				{
					FillRecordRange(item7, 1, j, true);
				}
			}
			else if (text == RecordTableEnumerator.b("", stringKey))
			{
				FillRecordRange(item7, 1, j, true);
			}
			else if (text == RecordTableEnumerator.b("", stringKey))
			{
				FillRecordRange(item8, 1, j, true);
			}
		}
	}
}
