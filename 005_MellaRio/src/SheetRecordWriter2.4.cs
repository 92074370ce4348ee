internal partial class SheetRecordWriter2
{
	#region save
	/// <summary>
	/// Runs the save pass for the sheet grid in a fixed order. It sets up the grid and writes the
	/// referenced cells first. It then styles the cells either from one built-in page kind or from
	/// the regions of a custom layout. It ends by linking cell borders, first for the alternate
	/// cells when atpu is set and then for the main cells.
	/// </summary>
	private void RunStateMachine2()
	{
		// InitializeGrid has to come before any styling call, because each branch below writes
		// into the grid that it sets up.
		InitializeGrid();
		WriteReferencedCells();

		// Without a custom layout, the whole styling step comes from the single ColumnKind that
		// the settings return.
		if (!atos.HasCustomLayout)
		{
			ColumnKind kind = atos.Settings.GetKind();

			// Each case hands off to exactly one method. A kind that has no case here applies no
			// styling, and control still goes on to the border linking at the end.
			switch (kind)
			{
				case ColumnKind.HeaderRegion:
					RenderHeaderRegion();
					break;
				case ColumnKind.FooterRegion:
					RenderFooterRegion();
					break;
				case ColumnKind.DefaultPage:
					ApplyDefaultPage();
					break;
				case ColumnKind.AlternatePage:
					ApplyAlternatePage();
					break;
				case ColumnKind.CompactPage:
					ApplyCompactPage();
					break;
				case ColumnKind.FullPage:
					ApplyFullPage();
					break;
				case ColumnKind.ExtendedPage:
					ApplyExtendedPage();
					break;
				case ColumnKind.OutlinePage:
					ApplyOutlinePage();
					break;
				case ColumnKind.TabularPage:
					ApplyTabularPage();
					break;
				case ColumnKind.BandedPage:
					ApplyBandedPage();
					break;
				case ColumnKind.GridPage:
					ApplyGridPage();
					break;
				case ColumnKind.PlainPage:
					ApplyPlainPage();
					break;
				case ColumnKind.Blocks:
					EmitAllBlocks();
					break;
				case ColumnKind.NamedRegions:
					RenderNamedRegions();
					break;
				case ColumnKind.FormulaRows:
					ExpandFormulaRows();
					break;
				case ColumnKind.MainGrid:
					RenderMainGrid();
					break;
				case ColumnKind.SecondaryGrid:
					RenderSecondaryGrid();
					break;
				case ColumnKind.Summary:
					RenderSummary();
					break;
				case ColumnKind.CellBlock:
					WriteCellBlock();
					break;
				case ColumnKind.SummaryBlock:
					WriteSummaryBlock();
					break;
				case ColumnKind.HeaderBlock:
					WriteHeaderBlock();
					break;
				case ColumnKind.MainRegion:
					RenderMainRegion();
					break;
			}
		}
		else
		{
			// Cell ranges are written before the layout check. So even a custom layout that turns
			// out to be null still gets its ranges written.
			WriteCellRanges();

			// With no layout object this returns at once. That skips both LinkCellBorders calls at
			// the end of the method, not just the region styling.
			if (atos.GetLayout() == null)
			{
				return;
			}

			// These locals are reused for every lookup below. Each block assigns them again before
			// reading them, so nothing carries over from one region group to the next.
			ColumnRecord single = null;
			ColumnRecord first = null;
			ColumnRecord second = null;
			ColumnRecord third = null;
			CellStyle4 firstStyle = null;
			CellStyle4 secondStyle = null;
			CellStyle4 thirdStyle = null;
			int firstCount = 0;
			int secondCount = 0;

			// Each single-region step looks its region up by a GridSize key. It runs only when the
			// region exists and has a style. A region that is found but has a null style is
			// treated as if it were absent.
			single = atos.GetLayout().GetRegions().Find(GridSize.ReferencedRange);
			if (single != null && single.GetStyle() != null)
			{
				RenderReferencedRange(single.GetStyle());
			}

			single = atos.GetLayout().GetRegions().Find(GridSize.HeaderCells);
			if (single != null && single.GetStyle() != null)
			{
				RenderHeaderCells(single.GetStyle());
			}

			single = atos.GetLayout().GetRegions().Find(GridSize.HeaderRows);
			if (single != null && single.GetStyle() != null)
			{
				RenderHeaderRows(single.GetStyle());
			}

			// Paired regions are applied together when either half has a style. The half that is
			// missing or has no style is passed as a null style, so the callee must accept one
			// null side.
			first = atos.GetLayout().GetRegions().Find(GridSize.GridSpanFirst);
			second = atos.GetLayout().GetRegions().Find(GridSize.GridSpanSecond);
			if ((first != null && first.GetStyle() != null) || (second != null && second.GetStyle() != null))
			{
				firstStyle = first != null ? first.GetStyle() : null;
				secondStyle = second != null ? second.GetStyle() : null;
				// In this pair a region only supplies its own count when it also has a style;
				// otherwise the count defaults to 1. For example, if first has a style with count
				// 3 and second is missing, the call gets (style, null, 3, 1).
				firstCount = firstStyle != null ? first.GetCount() : 1;
				secondCount = secondStyle != null ? second.GetCount() : 1;
				ApplyGridSpans(firstStyle, secondStyle, firstCount, secondCount);
			}

			first = atos.GetLayout().GetRegions().Find(GridSize.GridOffsetFirst);
			second = atos.GetLayout().GetRegions().Find(GridSize.GridOffsetSecond);
			if ((first != null && first.GetStyle() != null) || (second != null && second.GetStyle() != null))
			{
				firstStyle = first != null ? first.GetStyle() : null;
				secondStyle = second != null ? second.GetStyle() : null;
				// Here the count is taken whenever the region exists, even if its style is null. A
				// found but unstyled second region with count 4 therefore passes (firstStyle,
				// null, firstCount, 4) rather than falling back to 1.
				firstCount = first != null ? first.GetCount() : 1;
				secondCount = second != null ? second.GetCount() : 1;
				ApplyGridOffsets(firstStyle, secondStyle, firstCount, secondCount);
			}

			single = atos.GetLayout().GetRegions().Find(GridSize.LeadingBands);
			if (single != null && single.GetStyle() != null)
			{
				FillLeadingBands(single.GetStyle());
			}

			single = atos.GetLayout().GetRegions().Find(GridSize.RowBands);
			if (single != null && single.GetStyle() != null)
			{
				FillRowBands(single.GetStyle());
			}

			single = atos.GetLayout().GetRegions().Find(GridSize.ColumnBands);
			if (single != null && single.GetStyle() != null)
			{
				FillColumnBands(single.GetStyle());
			}

			// Three-part groups follow the same any-one-present rule. Every member that is absent
			// or unstyled is passed as null, and no counts are involved.
			first = atos.GetLayout().GetRegions().Find(GridSize.PrefixedRangeFirst);
			second = atos.GetLayout().GetRegions().Find(GridSize.PrefixedRangeSecond);
			third = atos.GetLayout().GetRegions().Find(GridSize.PrefixedRangeThird);
			// The three checks are joined with OR, so a lone third region is enough to trigger
			// ApplyPrefixedRange, with the first two arguments null.
			if ((first != null && first.GetStyle() != null) || (second != null && second.GetStyle() != null) || (third != null && third.GetStyle() != null))
			{
				firstStyle = first != null ? first.GetStyle() : null;
				secondStyle = second != null ? second.GetStyle() : null;
				thirdStyle = third != null ? third.GetStyle() : null;
				ApplyPrefixedRange(firstStyle, secondStyle, thirdStyle);
			}

			single = atos.GetLayout().GetRegions().Find(GridSize.TrailingCells);
			if (single != null && single.GetStyle() != null)
			{
				FillTrailingCells(single.GetStyle());
			}

			first = atos.GetLayout().GetRegions().Find(GridSize.PrefixedCellsFirst);
			second = atos.GetLayout().GetRegions().Find(GridSize.PrefixedCellsSecond);
			third = atos.GetLayout().GetRegions().Find(GridSize.PrefixedCellsThird);
			if ((first != null && first.GetStyle() != null) || (second != null && second.GetStyle() != null) || (third != null && third.GetStyle() != null))
			{
				firstStyle = first != null ? first.GetStyle() : null;
				secondStyle = second != null ? second.GetStyle() : null;
				thirdStyle = third != null ? third.GetStyle() : null;
				FillPrefixedCells(firstStyle, secondStyle, thirdStyle);
			}

			first = atos.GetLayout().GetRegions().Find(GridSize.RangeFirst);
			second = atos.GetLayout().GetRegions().Find(GridSize.RangeSecond);
			third = atos.GetLayout().GetRegions().Find(GridSize.RangeThird);
			if ((first != null && first.GetStyle() != null) || (second != null && second.GetStyle() != null) || (third != null && third.GetStyle() != null))
			{
				firstStyle = first != null ? first.GetStyle() : null;
				secondStyle = second != null ? second.GetStyle() : null;
				thirdStyle = third != null ? third.GetStyle() : null;
				AppendRange(firstStyle, secondStyle, thirdStyle);
			}

			first = atos.GetLayout().GetRegions().Find(GridSize.SpanFirst);
			second = atos.GetLayout().GetRegions().Find(GridSize.SpanSecond);
			third = atos.GetLayout().GetRegions().Find(GridSize.SpanThird);
			if ((first != null && first.GetStyle() != null) || (second != null && second.GetStyle() != null) || (third != null && third.GetStyle() != null))
			{
				firstStyle = first != null ? first.GetStyle() : null;
				secondStyle = second != null ? second.GetStyle() : null;
				thirdStyle = third != null ? third.GetStyle() : null;
				AppendSpan(firstStyle, secondStyle, thirdStyle);
			}

			single = atos.GetLayout().GetRegions().Find(GridSize.RowSpan);
			if (single != null && single.GetStyle() != null)
			{
				WriteRowSpan(single.GetStyle());
			}

			single = atos.GetLayout().GetRegions().Find(GridSize.IndexList);
			if (single != null && single.GetStyle() != null)
			{
				SplitIndexList(single.GetStyle());
			}
		}

		// The alternate grid is linked with a fixed second dimension of 2 and the row count of the
		// alternate grid. It is linked only when atpu is set, and always before the main cells.
		if (atpu)
		{
			LinkCellBorders(atos.AlternateCells, atpy, atos.GetAlternateGrid().GetRowCount(), 2);
		}

		// The main cells are always linked last, using the sheet's own rowCount and columnCount.
		// This holds for the built-in path and for a custom layout with a non-null layout object.
		LinkCellBorders(atos.Cells, cellTables, rowCount, columnCount);
	}

	/// <summary>
	/// Built-in default page styling. It pulls every style from the document's default style
	/// context and applies them in order: header, footer, last column, blocks, index list, then
	/// grid bounds.
	/// </summary>
	private void ApplyDefaultPage()
	{
		SheetContext3 context=atos.Document.Styles.GetDefaults().GetContext();
		
		CellStyle4 header=CellAccessor.GetDefaultHeader(context);
		
		// One header style is applied twice, to the header cells and to the header rows, so both
		// share the same look.
		RenderHeaderCells(header);
		RenderHeaderRows(header);

		CellStyle4 footer=CellAccessor.GetDefaultFooter(context);
		RenderFooterCells(footer);

		CellStyle4 lastColumn=CellAccessor.GetDefaultLastColumn(context);

		RenderLastColumnCell(lastColumn);

		CellStyle4 block1=CellAccessor.GetDefaultBlock1(context);
		CellStyle4 block2 = CellAccessor.GetDefaultBlock2(context);
		CellStyle4 block3 = CellAccessor.GetDefaultBlock3(context);
		CellStyle4 block4 = CellAccessor.GetDefaultBlock4(context);
		CellStyle4 block6 = CellAccessor.GetDefaultBlock6(context);
		CellStyle4 block7 = CellAccessor.GetDefaultBlock7(context);
		CellStyle4 block8 = CellAccessor.GetDefaultBlock8(context);
		CellStyle4 block9 = CellAccessor.GetDefaultBlock9(context);

		// WriteBlock takes eleven block slots by position. Here slots 5, 10 and 11 are null and
		// the other eight get their matching default block style.
		WriteBlock(block1, block2, block3, block4, null, block6, block7, block8, block9, null, null);

		CellStyle4 indexList = CellAccessor.GetDefaultIndexList(context);
		SplitIndexList(indexList);

		// Among the page kinds in this file, only the default page goes on to fill the grid bounds
		// after the index list.
		CellStyle4 gridBounds = CellAccessor.GetDefaultGridBounds(context);
		FillGridBounds(gridBounds);
	}
	
	/// <summary>
	/// Alternate page styling. Unlike the default page, it also styles the referenced range and the
	/// prefixed cells, and it does not fill grid bounds.
	/// </summary>
	private void ApplyAlternatePage()
	{
		SheetContext3 context=atos.Document.Styles.GetDefaults().GetContext();
		
		CellStyle4 reference=CellAccessor.GetAlternateReference(context);
		CellStyle4 header=CellAccessor.GetAlternateHeader(context);

		// The referenced range is styled before the header. The header style then goes to both
		// header cells and header rows.
		RenderReferencedRange(reference);
		RenderHeaderCells(header);
		RenderHeaderRows(header);
		
		CellStyle4 footer=CellAccessor.GetAlternateFooter(context);

		RenderFooterCells(footer);
		
		CellStyle4 lastColumn=CellAccessor.GetAlternateLastColumn(context);

		RenderLastColumnCell(lastColumn);
		
		CellStyle4 prefix1=CellAccessor.GetAlternatePrefix1(context);
		CellStyle4 prefix2 = CellAccessor.GetAlternatePrefix2(context);
		CellStyle4 prefix3 = CellAccessor.GetAlternatePrefix3(context);

		FillPrefixedCells(prefix1, prefix2, prefix3);
		
		CellStyle4 block1=CellAccessor.GetAlternateBlock1(context);
	
		CellStyle4 block4=CellAccessor.GetAlternateBlock4(context);
		
		CellStyle4 block6=CellAccessor.GetAlternateBlock6(context);

		CellStyle4 block7=CellAccessor.GetAlternateBlock7(context);

		CellStyle4 block9=CellAccessor.GetAlternateBlock9(context);
		CellStyle4 block10=CellAccessor.GetAlternateBlock10(context);

		CellStyle4 block11=CellAccessor.GetAlternateBlock11(context);
		
		// In this layout only slots 1, 4, 6, 7, 9, 10 and 11 are filled. Slots 2, 3, 5 and 8 are
		// null, so WriteBlock receives nothing for those positions.
		WriteBlock(block1, null, null, block4, null, block6, block7, null, block9, block10, block11);

		CellStyle4 indexList=CellAccessor.GetAlternateIndexList(context);
		SplitIndexList(indexList);
	}

	/// <summary>
	/// Compact page styling. It covers the header, footer and last column, then the blocks and the
	/// index list, with no prefixed-cell or referenced-range step.
	/// </summary>
	private void ApplyCompactPage()
	{
		SheetContext3 context=atos.Document.Styles.GetDefaults().GetContext();
		
		CellStyle4 header=CellAccessor.GetCompactHeader(context);

		RenderHeaderCells(header);
		RenderHeaderRows(header);

		CellStyle4 footer=CellAccessor.GetCompactFooter(context);
		
		RenderFooterCells(footer);

		CellStyle4 lastColumn=CellAccessor.GetCompactLastColumn(context);
		
		RenderLastColumnCell(lastColumn);

		CellStyle4 block1=CellAccessor.GetCompactBlock1(context);
		CellStyle4 block2 = CellAccessor.GetCompactBlock2(context);
		CellStyle4 block4 = CellAccessor.GetCompactBlock4(context);

		CellStyle4 block7=CellAccessor.GetCompactBlock7(context);
		CellStyle4 block8=CellAccessor.GetCompactBlock8(context);

		CellStyle4 block9 = CellAccessor.GetCompactBlock9(context);

		// Compact reuses styles across slots. block1 fills slots 1 and 3, and block4 fills slots 4
		// and 6, while slots 5, 10 and 11 stay null.
		WriteBlock(block1, block2, block1, block4, null, block4, block7, block8, block9, null, null);

		CellStyle4 indexList=CellAccessor.GetCompactIndexList(context);
		SplitIndexList(indexList);
	}

	/// <summary>
	/// Full page styling. It uses the same order as the extended page: header, footer, last column,
	/// a three-part prefixed-cell set, blocks, then the index list.
	/// </summary>
	private void ApplyFullPage()
	{
		SheetContext3 context=atos.Document.Styles.GetDefaults().GetContext();
		
		CellStyle4 header=CellAccessor.GetFullHeader(context);

		RenderHeaderCells(header);
		RenderHeaderRows(header);
		CellStyle4 footer=CellAccessor.GetFullFooter(context);

		RenderFooterCells(footer);
		CellStyle4 lastColumn = CellAccessor.GetFullLastColumn(context);

		RenderLastColumnCell(lastColumn);

		CellStyle4 prefix1=CellAccessor.GetFullPrefix1(context);
		CellStyle4 prefix2 = CellAccessor.GetFullPrefix2(context);
		CellStyle4 prefix3 = CellAccessor.GetFullPrefix3(context);

		FillPrefixedCells(prefix1, prefix2, prefix3);

		CellStyle4 block1=CellAccessor.GetFullBlock1(context);
		
		CellStyle4 block4=CellAccessor.GetFullBlock4(context);
		
		CellStyle4 block7=CellAccessor.GetFullBlock7(context);
		
		CellStyle4 block9=CellAccessor.GetFullBlock9(context);
		CellStyle4 block10=CellAccessor.GetFullBlock10(context);

		CellStyle4 block11=CellAccessor.GetFullBlock11(context);

		// Compared with the extended page, slot 6 is null here. So the full and extended layouts
		// differ in the blocks only by that one position.
		WriteBlock(block1, null, null, block4, null, null, block7, null, block9, block10, block11);

		CellStyle4 indexList=CellAccessor.GetFullIndexList(context);
		SplitIndexList(indexList);
	}

	/// <summary>
	/// Extended page styling. All styles come from the extended getters of the default style
	/// context and are applied in the same order as the full page.
	/// </summary>
	private void ApplyExtendedPage()
	{
		SheetContext3 context=atos.Document.Styles.GetDefaults().GetContext();
		
		CellStyle4 header=CellAccessor.GetExtendedHeader(context);

		RenderHeaderCells(header);
		RenderHeaderRows(header);
		
		CellStyle4 footer=CellAccessor.GetExtendedFooter(context);
		
		RenderFooterCells(footer);

		CellStyle4 lastColumn=CellAccessor.GetExtendedLastColumn(context);
		
		RenderLastColumnCell(lastColumn);

		CellStyle4 prefix1=CellAccessor.GetExtendedPrefix1(context);
		CellStyle4 prefix2 = CellAccessor.GetExtendedPrefix2(context);
		CellStyle4 prefix3 = CellAccessor.GetExtendedPrefix3(context);

		FillPrefixedCells(prefix1, prefix2, prefix3);

		CellStyle4 block1=CellAccessor.GetExtendedBlock1(context);

		CellStyle4 block4=CellAccessor.GetExtendedBlock4(context);

		CellStyle4 block6=CellAccessor.GetExtendedBlock6(context);

		CellStyle4 block7=CellAccessor.GetExtendedBlock7(context);
		CellStyle4 block9=CellAccessor.GetExtendedBlock9(context);

		CellStyle4 block10=CellAccessor.GetExtendedBlock10(context);
		
		CellStyle4 block11=CellAccessor.GetExtendedBlock11(context);
		
		// Slots 1, 4, 6, 7, 9, 10 and 11 carry extended block styles, and slots 2, 3, 5 and 8 are
		// passed as null.
		WriteBlock(block1, null, null, block4, null, block6, block7, null, block9, block10, block11);

		CellStyle4 indexList=CellAccessor.GetExtendedIndexList(context);
		SplitIndexList(indexList);
	}
	
	#endregion
}
