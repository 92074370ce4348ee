/*
 * Works out how each sheet of a workbook is cut into printed pages and appends one PageLayoutInfo
 * per page to PageLayouts. Configure stores the settings and calls LayoutSheet, which sends chart
 * sheets to LayoutChartSheet and other sheets through PrepareSheet and then Paginate, once per
 * print area. PrepareSheet and TrimUsedRange fill the per-sheet fields (sheet, measurer, used
 * bounds, margins, merged ranges, shapes). GetPrintBounds, the break builders, the offset builders
 * and AddPage then read those fields in that order. The two-element scale array is rewritten by
 * GetPrintBounds and AddColumnBreaks before offsets and pages are produced.
 */
using MellaRio.Core.Converter.Exporting.EMF;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Drawing;

internal class SheetPrintLayout
{
	/// <summary>
	/// 0x3fff is 16383. It is the column limit passed to FindLastUsedRow for the larger grid, and
	/// UpdateEndRow ignores merged ranges that end exactly at it.
	/// </summary>
	internal const int MaxColumnIndex = 0x3fff;

	internal const int MaxOutlineLevel = 8;

	private Workbook2 workbook;

	private SheetCollection2 sheets;

	private Worksheet2 sheet;

	private Measurer measurer;

	private int sheetIndex;

	private double sheetsMetric;

	private Hashtable sheetCache;

	/// <summary>
	/// Index 0 multiplies values from aedf (column axis) and index 1 values from aeco (row axis).
	/// Both start at 1.0; GetPrintBounds and AddColumnBreaks replace the array.
	/// </summary>
	private double[] scale;

	/// <summary>
	/// -1 means not yet found. LayoutSheet stops and clears PageColRows when any of these four is
	/// still negative after PrepareSheet. TrimUsedRange puts FindLastUsedRow's result into EndCol
	/// and UpdateEndRow's result into EndRow. GetPrintBounds later places StartCol/EndCol on the
	/// rectangle's Y axis used by AddRowBreaks.
	/// </summary>
	internal int StartCol = -1;

	internal int EndCol = -1;

	internal int StartRow = -1;

	internal int EndRow = -1;

	/// <summary>
	/// -1 means the sheet has no title rows or columns. The ColorHelper calls in GetPrintBounds
	/// fill the start and end pairs by reference.
	/// </summary>
	private int titleRowStart = -1;

	private int titleColumnStart = -1;

	private double paperWidth;

	private double paperHeight;

	private double printableWidth;

	private double printableHeight;

	private double headerMargin;

	private double footerMargin;

	/// <summary>
	/// Overwritten from the page setup in PrepareSheet. AddPage divides the margin sums by 2.54
	/// before adding them to page sizes measured in inches.
	/// </summary>
	private double leftMargin = -1.1;

	private double topMargin = -1.1;

	private double rightMargin;

	private double bottomMargin;

	private PropertyBag2 defaultStyle;

	private ArrayList mergedRanges;

	private int titleRowEnd;

	private int titleColumnEnd;

	private ArrayList sheetShapes;

	private int indexOffset;

	/// <summary>
	/// One entry per emitted page, appended in page order by AddPage and LayoutChartSheet.
	/// </summary>
	public ArrayList PageLayouts;

	internal ArrayList OutputPages;

	private SizeF extent;

	private Hashtable linkTargets;

	/// <summary>
	/// Maps each worksheet to the list of Hyperlink wrappers built by CollectShapes.
	/// FindLastUsedRow, UpdateEndRow, AddPage and LayoutChartSheet read it back for the current
	/// sheet.
	/// </summary>
	private Hashtable shapesBySheet = new Hashtable();

	internal ConverterSetting Settings;

	/// <summary>
	/// Set by CollectShapes when a top-level shape's wrapper reports kind 8; such shapes are left
	/// out of the shape list.
	/// </summary>
	private bool hasEmbeddedShapes;

	/// <summary>
	/// Keyed by 1-based page number, with 1-based bounds. Paginate rebuilds it in paginated mode,
	/// and LayoutSheet sets it to null when the sheet has no used range.
	/// </summary>
	internal Dictionary<int, PageColRow> PageColRows;

	/// <summary>
	/// Ranges to paginate separately. Null or empty makes LayoutSheet paginate the whole used range
	/// once.
	/// </summary>
	private ArrayList printAreas;

	internal SheetPrintLayout(Workbook2 owner)
	{
		workbook = owner;
		sheets = owner.aday();
		scale = new double[2]
		{
			1.0,
			1.0
		};
		sheetsMetric = owner.aday().rid();
		sheetCache = new Hashtable();
		defaultStyle = owner.aday().rhs();
		for (int i = 0; i < sheets.Count; i++)
		{
			sheets.rgd(i).jye().amnw();
		}
		extent = new SizeF(0f, 0f);
		// Set to the negated sum of rib() and ria() plus 2.
		indexOffset = -(owner.aday().rib() + owner.aday().ria() + 2);
		PageLayouts = new ArrayList();
		OutputPages = new ArrayList();
	}

	/// <summary>
	/// Builds the shape list for one sheet, skipping shapes where ekn() is true or whose kind is
	/// 25. Kind 0 shapes get their children attached through AddChildShapes before being listed. An
	/// empty list is still stored when the sheet has no shape collection, so later lookups find a
	/// list rather than nothing.
	/// </summary>
	private void CollectShapes(Worksheet2 target)
	{
		Owner shapes = target.jxi();
		ArrayList list = new ArrayList();
		if (shapes != null)
		{
			for (int i = 0; i < shapes.Count; i++)
			{
				Shape shape = shapes.trh(i);
				if (shape.ekn() || shape.eky() == (PacketKind)25)
				{
					continue;
				}
				Hyperlink item = new Hyperlink(shape, i, (string)null);
				if (item.jby() == (PacketKind)8)
				{
					hasEmbeddedShapes = true;
				}
				else if ((int)item.jby() == 0)
				{
					// The group's own jbx() and jbz() values are the extent its children are
					// scaled against.
					AddChildShapes(item, (GroupEntry)(object)shape, 0.0, 0.0, item.jbx(), item.jbz());
					list.Add(item);
				}
				else
				{
					list.Add(item);
				}
			}
		}
		shapesBySheet[target] = list;
	}

	/// <summary>
	/// Child positions and sizes are stored as fractions of 4000 of the parent's extent and
	/// converted here. For example, an ehp() of 1000 in a parent 200 wide gives left + 50. Kind 0
	/// children are expanded recursively using their own converted position and size.
	/// </summary>
	private void AddChildShapes(Hyperlink parent, GroupEntry group, double left, double top, double width, double height)
	{
		for (int i = 0; i < group.ajjy().Count; i++)
		{
			Shape shape = (Shape)group.ajjy()[i];
			Hyperlink child = new Hyperlink(shape, i, (string)null);
			child.jbt(left + shape.ekh().aubk().ehp() * width / 4000.0);
			child.jbr(top + shape.ekh().aubk().ehn() * height / 4000.0);
			child.jby(shape.ekh().aubk().ehs() * width / 4000.0);
			child.jbx(shape.ekh().aubk().ehg() * height / 4000.0);
			parent.jbm.Add(child);
			if ((int)shape.eky() == 0)
			{
				AddChildShapes(child, (GroupEntry)(object)shape, child.jbs(), child.jbq(), child.jbx(), child.jbz());
			}
		}
	}

	/// <summary>
	/// Finds the used bounds of the sheet and then trims hidden edges. The limits passed to
	/// FindLastUsedRow depend on adbv(): 1048575 and 16383 when it returns 1, otherwise 65535 and
	/// 255.
	/// </summary>
	private void TrimUsedRange(Worksheet2 target)
	{
		StartRow = ColorHelper.zrj(target, mergedRanges);
		StepState version = target.jva().adbv();
		if (version == (StepState)1)
		{
			EndCol = FindLastUsedRow(true, 0, 0, 1048575, MaxColumnIndex);
		}
		else
		{
			EndCol = FindLastUsedRow(true, 0, 0, 65535, 255);
		}
		// UpdateEndRow reads mergedRanges and shapesBySheet, so PrepareSheet must have built both
		// before this call.
		UpdateEndRow();
		if (EndCol < 0)
		{
			return;
		}
		if (EndRow < 0)
		{
			return;
		}
		// StartCol starts at 0 unless jwt().ubd() is true, in which case ColorHelper.zrk supplies
		// it.
		if (!sheet.jwt().ubd())
		{
			StartCol = 0;
		}
		else
		{
			StartCol = ColorHelper.zrk(sheet, mergedRanges);
		}
		// Moves StartCol forward past indices whose aeds() size is 0.0. If indices 0 and 1 are
		// zero-sized and 2 is not, StartCol ends at 2. The second loop pulls EndCol back the same
		// way.
		for (int index = StartCol; index <= EndCol; index++)
		{
			if (sheet.jvc().aeds(index) != 0.0)
			{
				break;
			}
			StartCol = index + 1;
		}
		for (int index = EndCol; index >= StartCol; index--)
		{
			if (sheet.jvc().aeds(index) != 0.0)
			{
				break;
			}
			EndCol = index - 1;
		}
		if (EndRow == -1)
		{
			return;
		}
		// Same trimming for StartRow and EndRow using aedo(). Negative indices are stepped over
		// rather than tested.
		for (int index = StartRow; index <= EndRow; index++)
		{
			if (index < 0)
			{
				continue;
			}
			if (sheet.jvc().aedo(index) != 0.0)
			{
				break;
			}
			StartRow = index + 1;
		}
		for (int index = EndRow; index >= StartRow; index--)
		{
			if (index < 0)
			{
				continue;
			}
			if (sheet.jvc().aedo(index) != 0.0)
			{
				break;
			}
			EndRow = index - 1;
		}
	}

	/// <summary>
	/// Used only for chart sheets: resets per-sheet state and reads the paper size. For kind 2
	/// sheets the page setup comes from jwi().ajwq(0).ptp() rather than jwt(). Printable size,
	/// margins and bounds are not recomputed here, so LayoutChartSheet records whatever those
	/// fields already hold.
	/// </summary>
	private void PreparePageSize(Worksheet2 target)
	{
		sheet = target;
		printAreas = null;
		measurer = sheet.jvc();
		titleRowStart = -1;
		titleRowEnd = -1;
		CellFormat pageSetup = sheet.jwt();
		if (sheet.jvi() == (CellKind2)2)
		{
			pageSetup = sheet.jwi().ajwq(0).ptp();
		}
		ColorHelper.zrj(pageSetup, out paperWidth, out paperHeight);
	}

	/// <summary>
	/// Resets all per-sheet state, builds shapes and sorted merged ranges, reads paper, printable
	/// size and margins, finds the used range, and then chooses the print areas.
	/// </summary>
	private void PrepareSheet(Worksheet2 target)
	{
		sheet = target;
		printAreas = null;
		measurer = target.jvc();
		titleRowStart = -1;
		titleRowEnd = -1;
		CellFormat pageSetup = target.jwt();
		ColorHelper.zrj(pageSetup, out paperWidth, out paperHeight);
		// When juq is set, every stored cell whose sef() is true gets sdt((byte)2) before any
		// measuring.
		if (target.juq != null)
		{
			for (int blockIndex = 0; blockIndex < measurer.aeco().Count; blockIndex++)
			{
				CellBlock block = measurer.aeco().GetBlock(blockIndex);
				for (int cellIndex = 0; cellIndex < block.ahmw(); cellIndex++)
				{
					CellRecord2 cell = block.ahne(cellIndex);
					if (cell.sef())
					{
						cell.sdt((byte)2);
					}
				}
			}
		}
		// Shapes and merged ranges must exist before TrimUsedRange, because FindLastUsedRow and
		// UpdateEndRow consult both.
		CollectShapes(target);
		ColumnList ranges = target.jvc().aeds();
		mergedRanges = new ArrayList(ranges.Count);
		for (int i = 0; i < ranges.Count; i++)
		{
			mergedRanges.Add(new ValidationRule(ranges.kdr(i)));
		}
		// FindLastUsedRow and HasContent scan this list from its end, so the sort order decides
		// which range they reach first.
		mergedRanges.Sort();
		ColorHelper.zrj(target, out printableWidth, out printableHeight, paperWidth, paperHeight);
		headerMargin = pageSetup.uab();
		footerMargin = pageSetup.uaa();
		leftMargin = pageSetup.uaf();
		rightMargin = pageSetup.uah();
		topMargin = pageSetup.uak();
		bottomMargin = pageSetup.ual();
		StartCol = -1;
		EndCol = -1;
		StartRow = -1;
		EndRow = -1;
		string printArea = pageSetup.ubf();
		TrimUsedRange(target);
		// In non-paginated mode a single area spanning the measurer's bounds becomes the only
		// print area. Printable sizes become the summed extents times 72, and paper sizes become
		// the summed extents plus margins. The page-setup print area string is then ignored.
		if (Settings != null && !Settings.IsPaginated)
		{
			CellRange2 area = default(CellRange2);
			area.FirstColumn = measurer.aedv();
			area.FirstRow = measurer.aedc();
			area.LastColumn = measurer.aedb(0);
			area.LastRow = measurer.aede((short)0);
			printAreas = new ArrayList();
			printAreas.Add(area);
			double size = 0.0;
			for (int index = area.FirstRow; index <= area.LastRow; index++)
			{
				size += measurer.aedf(index);
			}
			printableWidth = size * 72.0;
			size += leftMargin + rightMargin;
			paperWidth = size;
			size = 0.0;
			for (int index = area.FirstColumn; index <= area.LastColumn; index++)
			{
				size += measurer.aeco(index);
			}
			printableHeight = size * 72.0;
			size += topMargin + bottomMargin;
			paperHeight = size;
			return;
		}
		// The print area string is parsed only when it is non-empty and pagination is on.
		if (printArea != null && printArea != "")
		{
			printAreas = ColorHelper.zrl(printArea, target);
		}
	}

	/// <summary>
	/// Decides whether a cell shows anything visually. Null gives false, and a kind 3 cell counts
	/// only when it has a style that passes ColorHelper.zrk against the base style. Any other cell
	/// counts when it has no style, or when its amis colour differs from the base, amio() is
	/// nonzero, or its amjk().vjq() colour is not white.
	/// </summary>
	private static bool HasVisibleFormat(CellRecord2 cell, PropertyBag2 baseStyle)
	{
		if (cell == null)
		{
			return false;
		}
		PropertyBag2 style = cell.sfa();
		if (cell.sei() == (CellKind)3)
		{
			if (style == null)
			{
				return false;
			}
			return ColorHelper.zrk(style, baseStyle);
		}
		if (style == null)
		{
			return true;
		}
		if (style.amis().ToArgb() != baseStyle.amis().ToArgb())
		{
			return true;
		}
		if ((int)style.amio() != 0)
		{
			return true;
		}
		return style.amjk().vjq().ToArgb() != Color.White.ToArgb();
	}

	/// <summary>
	/// akxg..akxi is the row span and akxh..akxj the column span, matching the order used by
	/// AddPageColRow. Zero-sized rows and columns are skipped, and the first visible cell ends the
	/// search with true.
	/// </summary>
	private bool RangeHasContent(Worksheet2 target, ValidationRule range, PropertyBag2 baseStyle)
	{
		for (int row = range.akxg; row <= range.akxi; row++)
		{
			if (target.jvc().aeds(row) == 0.0)
			{
				continue;
			}
			for (int column = range.akxh; column <= range.akxj; column++)
			{
				if (target.jvc().aedo(column) == 0.0)
				{
					continue;
				}
				if (HasVisibleFormat(target.jvc().aecj(row, column), baseStyle))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns a row index, or -1. Blocks are scanned from the last one backwards, and the first
	/// qualifying cell gives its row. Merged ranges and shapes can then raise the result. As a side
	/// effect it stores the sheet's shape list in sheetShapes, which HasContent relies on.
	/// </summary>
	private int FindLastUsedRow(bool wholeSheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		int result = -1;
		Measurer measure = sheet.jvc();
		BlockCollection blocks = measure.aeco();
		for (int blockIndex = blocks.Count - 1; blockIndex >= 0; blockIndex--)
		{
			CellBlock block = blocks.GetBlock(blockIndex);
			// Breaking here instead of continuing assumes blocks come in ascending row order.
			if (block.ahmr < firstRow)
			{
				break;
			}
			if (block.ahmr > lastRow)
			{
				continue;
			}
			if (sheet.jvc().aeds(block.ahmr) == 0.0)
			{
				continue;
			}
			for (int cellIndex = 0; cellIndex < block.ahmw(); cellIndex++)
			{
				CellRecord2 cell = block.ahne(cellIndex);
				if (cell.sed() < firstColumn)
				{
					continue;
				}
				if (cell.sed() > lastColumn)
				{
					break;
				}
				if (measure.aedo(cell.sed()) == 0.0)
				{
					continue;
				}
				// Kind 3 cells qualify only with a style that passes ColorHelper.zrk against
				// defaultStyle.
				if (cell.sei() == (CellKind)3)
				{
					PropertyBag2 style = cell.sfa();
					if (style == null || !ColorHelper.zrk(style, defaultStyle))
					{
						continue;
					}
				}
				result = cell.sec();
				break;
			}
			if (result != -1)
			{
				break;
			}
		}
		// In a bounded search, a hit on lastRow cannot grow any further, so merged ranges and
		// shapes are not examined.
		if (!wholeSheet && result == lastRow)
		{
			return result;
		}
		if (mergedRanges != null && mergedRanges.Count > 0)
		{
			// Whole-sheet mode takes the first range from the end whose content is visible and
			// whose end row exceeds the result, then stops. Bounded mode below raises the result
			// for every intersecting range, without a content check.
			if (wholeSheet)
			{
				for (int index = mergedRanges.Count - 1; index >= 0; index--)
				{
					ValidationRule range = (ValidationRule)mergedRanges[index];
					if (!RangeHasContent(sheet, range, defaultStyle))
					{
						continue;
					}
					if (result >= range.akxi)
					{
						continue;
					}
					result = range.akxi;
					break;
				}
			}
			else
			{
				for (int index = mergedRanges.Count - 1; index >= 0; index--)
				{
					ValidationRule range = (ValidationRule)mergedRanges[index];
					if (range.akxg > lastRow || range.akxi < firstRow || range.akxh > lastColumn || range.akxj < firstColumn)
					{
						continue;
					}
					if (range.akxi <= result)
					{
						continue;
					}
					result = range.akxi;
				}
			}
		}
		sheetShapes = (ArrayList)shapesBySheet[sheet];
		if (sheetShapes == null || sheetShapes.Count <= 0)
		{
			return result;
		}
		for (int index = 0; index < sheetShapes.Count; index++)
		{
			Hyperlink item = (Hyperlink)sheetShapes[index];
			// Shapes where ejq() is true, ekv() is false or ekn() is true are ignored here, as in
			// UpdateEndRow and PageHasContent.
			if (item.jbr().ejq() || !item.jbr().ekv() || item.jbr().ekn())
			{
				continue;
			}
			int bottom = item.jbv();
			if (bottom <= result)
			{
				continue;
			}
			if (wholeSheet)
			{
				result = bottom;
				continue;
			}
			if (item.jbu() > lastRow || item.jbv() < firstRow || item.jbt() > lastColumn || item.jbw() < firstColumn)
			{
				continue;
			}
			// In bounded mode an intersecting shape reaching lastRow or beyond clamps the result
			// to lastRow and ends the search.
			if (bottom < lastRow)
			{
				result = bottom;
				continue;
			}
			result = lastRow;
			return result;
		}
		return result;
	}

	/// <summary>
	/// True when the rectangle touches a merged range, a shape from sheetShapes, a non-kind-3 cell,
	/// a styled kind-3 cell, or text overflowing in from a neighbouring cell. sheetShapes must
	/// already hold the current sheet's list.
	/// </summary>
	private bool HasContent(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		Measurer measure = sheet.jvc();
		if (mergedRanges.Count > 0)
		{
			for (int index = mergedRanges.Count - 1; index >= 0; index--)
			{
				ValidationRule range = (ValidationRule)mergedRanges[index];
				if (range.akxg > lastRow || range.akxi < firstRow || range.akxh > lastColumn || range.akxj < firstColumn)
				{
					continue;
				}
				return true;
			}
		}
		if (sheetShapes != null && sheetShapes.Count > 0)
		{
			for (int index = 0; index < sheetShapes.Count; index++)
			{
				Hyperlink item = (Hyperlink)sheetShapes[index];
				if (item.jbu() > lastRow || item.jbv() < firstRow || item.jbt() > lastColumn || item.jbw() < firstColumn)
				{
					continue;
				}
				return true;
			}
		}
		// GetOrInsertBlock is called for every row of the band, including rows that have no stored
		// block.
		for (int row = firstRow; row <= lastRow; row++)
		{
			CellBlock block = measure.aeco().GetOrInsertBlock(row);
			for (int cellIndex = 0; cellIndex < block.ahmw(); cellIndex++)
			{
				CellRecord2 cell = block.ahne(cellIndex);
				CellRecord2 leftNeighbour = null;
				CellRecord2 rightNeighbour = null;
				// The neighbour variables are reset for every cell, so each overflow test concerns
				// only the current cell.
				if (cell.sed() > lastColumn)
				{
					if (cell.sei() != (CellKind)3)
					{
						rightNeighbour = cell;
					}
				}
				else if (cell.sed() < firstColumn)
				{
					if (cell.sei() != (CellKind)3)
					{
						leftNeighbour = cell;
					}
				}
				else
				{
					if (cell.sei() != (CellKind)3)
					{
						return true;
					}
					PropertyBag2 cellStyle = cell.sfa();
					if (cellStyle != null && ColorHelper.zrk(cellStyle, defaultStyle))
					{
						return true;
					}
				}
				// Left-side text not aligned as mode 8 and with amjp() false overflows when the
				// widths from its column up to firstColumn are less than its text width plus 2.
				// For example, text 90 wide over columns 40 and 45 wide gives 85 < 92, so the page
				// has content.
				if (leftNeighbour != null && leftNeighbour.sei() == (CellKind)5 && leftNeighbour.sfa().amjo() != (AlignMode)8)
				{
					PropertyBag2 style = leftNeighbour.sfa();
					if (!style.amjp())
					{
						double textWidth = ColorHelper.zrj(leftNeighbour.sdt(0, false), style.amjk(), 1.0, style.amjl());
						int span = 0;
						for (int column = leftNeighbour.sed(); column < firstColumn; column++)
						{
							span += measurer.aedj(column);
						}
						if (span < textWidth + 2.0)
						{
							return true;
						}
					}
				}
				// Right-side test for mode 8 alignment read through seb(). The widths are summed
				// from the cell's column down to just past lastColumn.
				if (rightNeighbour != null && rightNeighbour.sei() == (CellKind)5 && rightNeighbour.seb().amjo() == (AlignMode)8)
				{
					PropertyBag2 style = rightNeighbour.sfa();
					if (cell.sei() == (CellKind)5 && !style.amjp())
					{
						double textWidth = ColorHelper.zrj(rightNeighbour.sdt(0, false), style.amjk(), 1.0, style.amjl());
						int span = 0;
						for (int column = rightNeighbour.sed(); column > lastColumn; column--)
						{
							span += measurer.aedj(column);
						}
						if (span < textWidth + 2.0)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Scans every stored cell from the last index back and keeps the largest column index sed() in
	/// EndRow. Visible text can widen that index, and merged ranges with content and visible
	/// shapes' ell() edges can raise it further.
	/// </summary>
	private void UpdateEndRow()
	{
		EndRow = -1;
		int currentRow = -1;
		int mergeEnd = -1;
		for (int index = measurer.aech() - 1; index >= 0; index--)
		{
			CellRecord2 cell = measurer.aecw(index);
			// Only the first merged cell met while no merge is pending records that merge's end
			// index (kcf()).
			if (cell.sgh() && sheet.jvc().aeds() != null && mergeEnd == -1)
			{
				RangeRecord merge = sheet.jvc().aeds().kdr(measurer, cell.sec(), cell.sed());
				if (merge != null)
				{
					mergeEnd = merge.kcf();
				}
			}
			// Cells are visited right to left, so once a row has produced a candidate, its
			// remaining cells are skipped unless they sit at mergeEnd. The first cell of a new row
			// seen while a merge is pending is skipped, and its row becomes current.
			if (currentRow == cell.sec())
			{
				if (cell.sed() != mergeEnd)
				{
					continue;
				}
			}
			else if (mergeEnd != -1)
			{
				currentRow = cell.sec();
				continue;
			}
			// Reaching a cell at or left of the merge end clears the pending merge.
			if (cell.sed() <= mergeEnd)
			{
				mergeEnd = -1;
			}
			if (measurer.aedj(cell.sed()) == 0)
			{
				continue;
			}
			if (measurer.aeds(cell.sec()) == 0.0)
			{
				continue;
			}
			PropertyBag2 style = cell.sfa();
			// Styled kind 3 cells count with their own column and never take part in the
			// text-overflow step.
			if (cell.sei() == (CellKind)3)
			{
				if (style == null || !ColorHelper.zrk(style, defaultStyle))
				{
					continue;
				}
				currentRow = cell.sec();
				if (EndRow < cell.sed())
				{
					EndRow = cell.sed();
				}
				continue;
			}
			currentRow = cell.sec();
			int lastColumn = cell.sed();
			if (!HasVisibleFormat(cell, defaultStyle))
			{
				continue;
			}
			if (style == null)
			{
				style = defaultStyle;
			}
			// Kind 5 text that wraps neither way and is aligned as mode 7 or 5 may spill right.
			// Its width is summed per rich-text run, or measured once with the cell or default
			// font, and ColorHelper.zrj turns it into the last column it reaches.
			if (cell.sei() == (CellKind)5 && !style.amjp() && !style.amjv() && (style.amjo() == (AlignMode)7 || style.amjo() == (AlignMode)5))
			{
				int textWidth = 0;
				ArrayList runs = cell.sgg();
				if (runs != null)
				{
					foreach (CellStyle2 run in runs)
					{
						string runText = run.qfa;
						Annotation runFont = run.qfb;
						if (!string.IsNullOrEmpty(runText) && runFont != null)
						{
							textWidth += ColorHelper.zrj(runText, runFont, 1.0, style.amjl());
						}
					}
				}
				else
				{
					string text = cell.sdt(0, false);
					Annotation font = defaultStyle.amjk();
					if (style != null && style.amjj() != null)
					{
						font = style.amjj();
					}
					textWidth = ColorHelper.zrj(text, font, 1.0, style.amjl());
				}
				lastColumn = ColorHelper.zrj(measurer, cell.sed(), textWidth, false);
			}
			if (EndRow < lastColumn)
			{
				EndRow = lastColumn;
			}
		}
		// A range ending at column 5 while EndRow is 3 raises EndRow to 5 when RangeHasContent is
		// true. Ranges ending at MaxColumnIndex never do.
		for (int index = 0; index < mergedRanges.Count; index++)
		{
			ValidationRule range = (ValidationRule)mergedRanges[index];
			if (EndRow >= range.akxj || range.akxj == MaxColumnIndex)
			{
				continue;
			}
			if (RangeHasContent(sheet, range, defaultStyle))
			{
				EndRow = range.akxj;
			}
		}
		ArrayList shapes = (ArrayList)shapesBySheet[sheet];
		if (shapes == null || shapes.Count <= 0)
		{
			return;
		}
		for (int index = 0; index < shapes.Count; index++)
		{
			Shape shape = ((Hyperlink)shapes[index]).jbr();
			if (shape.ejq() || !shape.ekv() || shape.ekn())
			{
				continue;
			}
			int right = shape.ell();
			if (right > EndRow)
			{
				EndRow = right;
			}
		}
	}

	/// <summary>
	/// Builds linkTargets from the links of kind 1 sheets. Addresses are lower-cased and must
	/// contain the marker string, split on '!' into a sheet name and a valid A1 reference, and name
	/// an existing sheet. Each link keeps the first cell found for it.
	/// </summary>
	private void CollectLinkTargets()
	{
		linkTargets = new Hashtable();
		for (int sheetNumber = 0; sheetNumber < workbook.aday().Count; sheetNumber++)
		{
			Worksheet2 source = workbook.aday().rgd(sheetNumber);
			if (source.jvi() != (CellKind2)1)
			{
				continue;
			}
			if (source.jwn().Count == 0)
			{
				continue;
			}
			for (int linkIndex = 0; linkIndex < source.jwn().Count; linkIndex++)
			{
				ProtectionInfo2 link = source.jwn().aqyo(linkIndex);
				string address = link.aufc().ToLower();
				if (address.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)) == -1)
				{
					continue;
				}
				string[] parts = address.Split(new char[1] { '!' });
				if (parts[1] == null || parts[1] == "")
				{
					continue;
				}
				if (parts[1].IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)) != -1)
				{
					continue;
				}
				if (!WorkbookHelper.IsValidA1Reference(parts[1]))
				{
					continue;
				}
				string sheetName = parts[0];
				// A leading quote means the name is wrapped in quotes, so both its first and its
				// last character are dropped.
				if (sheetName[0] == '\'')
				{
					sheetName = sheetName.Substring(1, sheetName.Length - 2);
				}
				Worksheet2 target = workbook.aday().rge(sheetName);
				if (target == null)
				{
					continue;
				}
				int row;
				int column;
				DateConverter2.ParseCellReference(parts[1], out row, out column);
				CellRecord2 cell = target.jvc().aecj(row, column, false);
				if (linkTargets[link] != null)
				{
					continue;
				}
				linkTargets.Add(link, cell);
			}
		}
	}

	/// <summary>
	/// Settings must be set first, because GetPrintBounds and AddPage read Settings.IsRegionClip
	/// without a null check. defaultStyle is replaced by workbook.adbe() for the comparisons made
	/// during layout.
	/// </summary>
	public void Configure(Worksheet2 target, ConverterSetting setting)
	{
		Settings = setting;
		defaultStyle = workbook.adbe();
		LayoutSheet(target.jwh());
	}

	/// <summary>
	/// Builds the rectangle to paginate, computes title ranges, and may shrink the printable size
	/// and replace scale. With an area, any -1 field falls back to the used bound. The rectangle's
	/// X is StartRow and its Y is StartCol. For example, StartRow 0, EndRow 4, StartCol 2 and
	/// EndCol 9 give Rectangle(0, 2, 5, 8).
	/// </summary>
	private Rectangle GetPrintBounds(CellRange2 area, bool useArea)
	{
		int firstCol;
		int lastCol;
		int firstRow;
		int lastRow;
		if (!useArea)
		{
			firstCol = StartCol;
			lastCol = EndCol;
			firstRow = StartRow;
			lastRow = EndRow;
		}
		else
		{
			firstCol = area.FirstColumn == -1 ? StartCol : area.FirstColumn;
			firstRow = area.FirstRow == -1 ? StartRow : area.FirstRow;
			lastCol = area.LastColumn == -1 ? EndCol : area.LastColumn;
			lastRow = area.LastRow == -1 ? EndRow : area.LastRow;
		}
		ColorHelper.zrj(sheet, mergedRanges, ref titleRowStart, ref titleRowEnd);
		ColorHelper.zrk(sheet, mergedRanges, ref titleColumnStart, ref titleColumnEnd);
		Rectangle bounds = new Rectangle(firstRow, firstCol, lastRow - firstRow + 1, lastCol - firstCol + 1);
		// When uai() is true, the headings size from ColorHelper.zrj is removed from both
		// printable dimensions. LayoutSheet restores those dimensions before each print area for
		// this reason.
		if (sheet.jwt().uai())
		{
			SizeF headings = ColorHelper.zrj(lastCol, workbook.adbe().amjk(), new double[2] { 1.0, 1.0 });
			printableWidth -= headings.Width;
			printableHeight -= headings.Height;
		}
		if (!Settings.IsRegionClip)
		{
			scale = ColorHelper.zrj(sheet, printableWidth, printableHeight, firstRow, lastRow, firstCol, lastCol, titleRowStart, titleRowEnd, titleColumnStart, titleColumnEnd);
		}
		return bounds;
	}

	/// <summary>
	/// Returns true when the page should be kept under Settings.PrintingPage. Null settings or mode
	/// 0 keep every page. IgnoreBlank needs a visible cell with non-empty sen() or a non-null
	/// seb(). IgnoreStyle needs only non-empty sen() in a row of positive height. If neither finds
	/// anything, a visible shape overlapping the page still keeps it.
	/// </summary>
	private bool PageHasContent(ValidationRule range)
	{
		if (Settings == null || (int)Settings.PrintingPage == 0)
		{
			return true;
		}
		if (Settings.PrintingPage == PrintingPageType.IgnoreBlank)
		{
			for (int row = range.akxg; row <= range.akxi; row++)
			{
				if (measurer.aedp(row) <= 0)
				{
					continue;
				}
				for (int column = range.akxh; column <= range.akxj; column++)
				{
					if (measurer.aedj(column) <= 0)
					{
						continue;
					}
					CellRecord2 cell = measurer.aecj(row, column);
					if (cell == null)
					{
						continue;
					}
					if (cell.sen() != null && cell.sen().Length > 0)
					{
						return true;
					}
					if (cell.seb() != null)
					{
						return true;
					}
				}
			}
		}
		else if (Settings.PrintingPage == PrintingPageType.IgnoreStyle)
		{
			// Unlike IgnoreBlank, column widths are not checked here.
			for (int row = range.akxg; row <= range.akxi; row++)
			{
				if (measurer.aedp(row) <= 0)
				{
					continue;
				}
				for (int column = range.akxh; column <= range.akxj; column++)
				{
					CellRecord2 cell = measurer.aecj(row, column);
					if (cell != null && cell.sen() != null && cell.sen().Length > 0)
					{
						return true;
					}
				}
			}
		}
		Owner shapes = sheet.jxi();
		if (shapes == null || shapes.Count <= 0)
		{
			return false;
		}
		foreach (Shape shape in shapes)
		{
			if (shape.ejq() || !shape.ekv() || shape.ekn())
			{
				continue;
			}
			// Both rectangles use end minus start as their size, so a range one cell wide gives a
			// zero-width rectangle.
			Rectangle shapeBounds = new Rectangle(shape.ele(), shape.elb(), shape.ell() - shape.ele(), shape.eli() - shape.elb());
			Rectangle pageBounds = new Rectangle(range.akxh, range.akxg, range.akxj - range.akxh, range.akxi - range.akxg);
			if (shapeBounds.IntersectsWith(pageBounds))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Cuts the bounds into pages. Row and column breaks are built first, then cumulative offsets
	/// in points, so band i runs from breaks[i-1] to breaks[i]-1 and occupies offsets[i-1] to
	/// offsets[i]. For example, column breaks [0,4,9] give bands 0..3 and 4..8.
	/// </summary>
	private void Paginate(CellRange2 area, bool useArea)
	{
		Rectangle bounds = GetPrintBounds(area, useArea);
		CellFormat pageSetup = sheet.jwt();
		ArrayList rowBreaks = new ArrayList();
		ArrayList rowOffsets = new ArrayList();
		ArrayList columnBreaks = new ArrayList();
		ArrayList columnOffsets = new ArrayList();
		AddRowBreaks(printableHeight, rowBreaks, bounds);
		AddColumnBreaks(printableWidth, columnBreaks, bounds);
		ComputeRowOffsets(rowBreaks, rowOffsets);
		ComputeColumnOffsets(columnBreaks, columnOffsets);
		RectangleF pageBounds = default(RectangleF);
		// Non-paginated mode emits at most one page, spanning the last offsets, and does not fill
		// PageColRows.
		if (Settings != null && !Settings.IsPaginated)
		{
			pageBounds = new RectangleF(0f, 0f, (float)columnOffsets[columnOffsets.Count - 1], (float)rowOffsets[rowOffsets.Count - 1]);
			if (PageHasContent(new ValidationRule(area)))
			{
				AddPage(new ValidationRule(area), pageBounds);
			}
			return;
		}
		ValidationRule page = default(ValidationRule);
		PageColRows = new Dictionary<int, PageColRow>();
		int pageNumber = 1;
		// An empty break list yields one page with a default range and empty bounds.
		if (rowBreaks.Count <= 0 || columnBreaks.Count <= 0)
		{
			AddPage(page, default(RectangleF));
			return;
		}
		// When uaq() is not 1, pages run down each column band before moving across. Otherwise the
		// loop below runs across each row band first.
		if (pageSetup.uaq() != (FillPattern2)1)
		{
			for (int columnIndex = 1; columnIndex < columnBreaks.Count; columnIndex++)
			{
				page.akxj = (int)columnBreaks[columnIndex] - 1;
				page.akxh = (int)columnBreaks[columnIndex - 1];
				if (page.akxh > page.akxj)
				{
					continue;
				}
				for (int rowIndex = 1; rowIndex < rowBreaks.Count; rowIndex++)
				{
					page.akxi = (int)rowBreaks[rowIndex] - 1;
					page.akxg = (int)rowBreaks[rowIndex - 1];
					// Without an explicit area, pages in the last column band are also dropped
					// when HasContent finds nothing. The mirrored loop tests the last row band
					// instead.
					if (columnIndex == columnBreaks.Count - 1 && !useArea && !HasContent(page.akxg, page.akxh, page.akxi, page.akxj))
					{
						continue;
					}
					pageBounds = new RectangleF((float)columnOffsets[columnIndex - 1], (float)rowOffsets[rowIndex - 1], (float)columnOffsets[columnIndex] - (float)columnOffsets[columnIndex - 1], (float)rowOffsets[rowIndex] - (float)rowOffsets[rowIndex - 1]);
					if (!useArea && !PageHasContent(page))
					{
						continue;
					}
					AddPage(page, pageBounds);
					AddPageColRow(pageNumber++, page, PageColRows);
				}
			}
			return;
		}
		for (int rowIndex = 1; rowIndex < rowBreaks.Count; rowIndex++)
		{
			page.akxi = (int)rowBreaks[rowIndex] - 1;
			page.akxg = (int)rowBreaks[rowIndex - 1];
			for (int columnIndex = 1; columnIndex < columnBreaks.Count; columnIndex++)
			{
				page.akxj = (int)columnBreaks[columnIndex] - 1;
				page.akxh = (int)columnBreaks[columnIndex - 1];
				if (rowIndex == rowBreaks.Count - 1 && !useArea && !HasContent(page.akxg, page.akxh, page.akxi, page.akxj))
				{
					continue;
				}
				pageBounds = new RectangleF((float)columnOffsets[columnIndex - 1], (float)rowOffsets[rowIndex - 1], (float)columnOffsets[columnIndex] - (float)columnOffsets[columnIndex - 1], (float)rowOffsets[rowIndex] - (float)rowOffsets[rowIndex - 1]);
				if (!useArea && !PageHasContent(page))
				{
					continue;
				}
				AddPage(page, pageBounds);
				AddPageColRow(pageNumber++, page, PageColRows);
			}
		}
	}

	/// <summary>
	/// Converts the page's zero-based range to 1-based numbers. Page numbers increase by one per
	/// page, so Dictionary.Add never meets a duplicate key here.
	/// </summary>
	private void AddPageColRow(int pageNumber, ValidationRule range, Dictionary<int, PageColRow> target)
	{
		target.Add(pageNumber, new PageColRow
		{
			StartCol = range.akxh + 1,
			EndCol = range.akxj + 1,
			StartRow = range.akxg + 1,
			EndRow = range.akxi + 1
		});
	}

	/// <summary>
	/// Sheets where jxc() is false produce no pages. Each print area is paginated in turn.
	/// </summary>
	private void LayoutSheet(int index)
	{
		Worksheet2 target = workbook.aday().rgd(index);
		if (!target.jxc())
		{
			return;
		}
		sheetIndex = index;
		if (target.jvi() == (CellKind2)2)
		{
			LayoutChartSheet(target);
			return;
		}
		PrepareSheet(target);
		if (EndRow < 0 || StartRow < 0 || StartCol < 0 || EndCol < 0)
		{
			PageColRows = null;
			return;
		}
		if (printAreas == null || printAreas.Count == 0)
		{
			Paginate(default(CellRange2), false);
			return;
		}
		// GetPrintBounds subtracts heading sizes from the printable fields, so they are reset to
		// these values before every area.
		double baseWidth = printableWidth;
		double baseHeight = printableHeight;
		for (int areaIndex = 0; areaIndex < printAreas.Count; areaIndex++)
		{
			printableWidth = baseWidth;
			printableHeight = baseHeight;
			CellRange2 area = (CellRange2)printAreas[areaIndex];
			// Areas whose column span is 0..65535, -1..-1 or 0..1048575 take the used column
			// bounds. Their row limits, when given, replace StartRow and EndRow.
			if ((area.FirstColumn == 0 && area.LastColumn == 65535) || (area.FirstColumn == -1 && area.LastColumn == -1) || (area.FirstColumn == 0 && area.LastColumn == 1048575))
			{
				area.LastColumn = EndCol;
				area.FirstColumn = StartCol;
				StartRow = area.FirstRow == -1 ? StartRow : area.FirstRow;
				EndRow = area.LastRow == -1 ? EndRow : area.LastRow;
			}
			else if (area.FirstRow == -1 && area.LastRow == -1)
			{
				// An area with no row limits inherits the used rows.
				area.FirstRow = StartRow;
				area.LastRow = EndRow;
			}
			else
			{
				// Otherwise the area replaces the used bounds outright, and later areas see these
				// overwritten fields.
				StartCol = area.FirstColumn;
				EndCol = area.LastColumn;
				StartRow = area.FirstRow;
				EndRow = area.LastRow;
			}
			Paginate(area, true);
		}
	}

	/// <summary>
	/// Emits a single page for a chart sheet, with the margins computed for a default range. The
	/// current scale, title and merged-range fields are recorded as they stand.
	/// </summary>
	private void LayoutChartSheet(Worksheet2 target)
	{
		PreparePageSize(target);
		PageLayoutInfo info = new PageLayoutInfo();
		ValidationRule range = default(ValidationRule);
		info.npz = sheetIndex;
		info.nqa = range;
		info.nqb = scale;
		info.nqc = 0;
		info.nqd = 0;
		info.nqe = 0;
		info.nqf = 0;
		info.nqg = paperWidth;
		info.nqh = paperHeight;
		info.nqi = printableWidth;
		info.nqj = printableHeight;
		info.nqk = headerMargin;
		info.nql = footerMargin;
		info.nqm = mergedRanges;
		info.nqn = titleRowStart;
		info.nqo = titleRowEnd;
		info.nqp = titleColumnStart;
		info.nqq = titleColumnEnd;
		info.nqr = (ArrayList)shapesBySheet[sheet];
		double[] margins = new double[2];
		ComputeHorizontalMargins(range.akxh, range.akxj, info.nqg, margins);
		info.nqt = margins[0];
		info.nqv = margins[1];
		ComputeVerticalMargins(range.akxg, range.akxi, info.nqh, margins);
		info.nqu = margins[0];
		info.nqw = margins[1];
		// The page rectangle is the whole paper, converted from inches to points.
		info.nqs = new RectangleF(0f, 0f, (float)paperWidth * 72f, (float)paperHeight * 72f);
		PageLayouts.Add(info);
	}

	/// <summary>
	/// Returns left and right margins in centimetres. pageWidth comes in as inches. Content width
	/// is summed in points, title columns outside the range are added, the total is scaled by
	/// scale[0], and it is converted to centimetres. When tzt() is true both sides get half the
	/// leftover space; otherwise the page setup margins are used. Negative results become 0.
	/// </summary>
	private void ComputeHorizontalMargins(int firstColumn, int lastColumn, double pageWidth, double[] result)
	{
		double left = 0.0;
		double right = 0.0;
		CellFormat pageSetup = sheet.jwt();
		double contentWidth = 0.0;
		pageWidth *= 2.54;
		bool includesTitles = false;
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			if (column >= titleColumnStart && column <= titleColumnEnd)
			{
				includesTitles = true;
			}
			contentWidth += measurer.aedf(column) * 72.0;
		}
		if (!includesTitles && titleColumnStart >= 0 && titleColumnEnd >= 0)
		{
			for (int column = titleColumnStart; column <= titleColumnEnd; column++)
			{
				contentWidth += measurer.aedf(column) * 72.0;
			}
		}
		contentWidth = contentWidth * scale[0] / 72.0 * 2.54;
		// For example, an 8 inch page (20.32 cm) with 360 points of content (12.7 cm) gives 3.81
		// on each side.
		if (pageSetup.tzt())
		{
			left = (pageWidth - contentWidth) / 2.0;
			left = Math.Round(left, 2);
		}
		else
		{
			left = pageSetup.uaf();
		}
		right = 0.0;
		if (pageSetup.tzt())
		{
			right = (pageWidth - contentWidth) / 2.0;
			right = Math.Round(right, 2);
		}
		else
		{
			right = pageSetup.uah();
		}
		if (left < 0.0)
		{
			left = 0.0;
		}
		if (right < 0.0)
		{
			right = 0.0;
		}
		result[0] = left;
		result[1] = right;
	}

	/// <summary>
	/// Vertical counterpart that reads aeco() heights, which this method treats as inches. When
	/// tzu() is true, the top is half the leftover height, rounded only when positive. The bottom
	/// mirrors the top only when the top is positive, and otherwise stays 0.
	/// </summary>
	private void ComputeVerticalMargins(int firstRow, int lastRow, double pageHeight, double[] result)
	{
		double top = 0.0;
		double bottom = 0.0;
		CellFormat pageSetup = sheet.jwt();
		double contentHeight = 0.0;
		pageHeight *= 2.54;
		bool includesTitles = false;
		for (int row = firstRow; row <= lastRow; row++)
		{
			if (row >= titleRowStart && row <= titleRowEnd)
			{
				includesTitles = true;
			}
			contentHeight += sheet.jvc().aeco(row);
		}
		if (!includesTitles && titleRowStart >= 0 && titleRowEnd >= 0)
		{
			for (int row = titleRowStart; row <= titleRowEnd; row++)
			{
				contentHeight += sheet.jvc().aeco(row);
			}
		}
		contentHeight = contentHeight * scale[1] * 2.54;
		if (pageSetup.tzu())
		{
			top = (pageHeight - contentHeight) / 2.0;
			if (top > 0.0)
			{
				top = Math.Round(top, 2);
			}
		}
		else
		{
			top = pageSetup.uak();
		}
		bottom = 0.0;
		if (pageSetup.tzu())
		{
			if (top > 0.0)
			{
				bottom = top;
			}
		}
		else
		{
			bottom = pageSetup.ual();
		}
		if (top < 0.0)
		{
			top = 0.0;
		}
		if (bottom < 0.0)
		{
			bottom = 0.0;
		}
		result[0] = top;
		result[1] = bottom;
	}

	/// <summary>
	/// Records one page. The range and scale are copied so later changes to the shared fields do
	/// not alter it. In fit-to-page mode the paper size is the page bounds in inches plus the
	/// margins converted from centimetres; otherwise it is the sheet's paper. Margins are left
	/// unset when IsRegionClip is true, and workbook.adby() runs after every page.
	/// </summary>
	private void AddPage(ValidationRule range, RectangleF bounds)
	{
		PageLayoutInfo info = new PageLayoutInfo();
		info.npz = sheetIndex;
		info.nqa = new ValidationRule(range.akxg, range.akxh, range.akxi, range.akxj);
		info.nqb = new double[2]
		{
			scale[0],
			scale[1]
		};
		info.nqc = StartCol;
		info.nqd = EndCol;
		info.nqe = StartRow;
		info.nqf = EndRow;
		if (Settings != null && Settings.SheetFitToPage)
		{
			info.nqg = bounds.Width / 72f + (leftMargin + rightMargin) / 2.54f;
			info.nqh = bounds.Height / 72f + (topMargin + bottomMargin) / 2.54f;
			info.nqi = bounds.Width;
			info.nqj = bounds.Height;
		}
		else
		{
			info.nqg = paperWidth;
			info.nqh = paperHeight;
			info.nqi = printableWidth;
			info.nqj = printableHeight;
		}
		info.nqk = headerMargin;
		info.nql = footerMargin;
		info.nqm = mergedRanges;
		info.nqn = titleRowStart;
		info.nqo = titleRowEnd;
		info.nqp = titleColumnStart;
		info.nqq = titleColumnEnd;
		info.nqr = (ArrayList)shapesBySheet[sheet];
		double[] margins = new double[2];
		if (!Settings.IsRegionClip)
		{
			ComputeHorizontalMargins(range.akxh, range.akxj, info.nqg, margins);
			info.nqt = margins[0];
			info.nqv = margins[1];
			ComputeVerticalMargins(range.akxg, range.akxi, info.nqh, margins);
			info.nqu = margins[0];
			info.nqw = margins[1];
		}
		info.nqs = bounds;
		PageLayouts.Add(info);
		workbook.adby();
	}

	/// <summary>
	/// Inclusive on both ends. With low and high both -1, as when there are no titles, only -1
	/// matches, so no real index does.
	/// </summary>
	private bool IsInRange(int value, int low, int high)
	{
		if (low > value)
		{
			return false;
		}
		if (high < value)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns break rows inside [firstRow, endRow) so each band fits the available height minus
	/// the scaled title height. Title rows are not counted.
	/// </summary>
	private ArrayList SplitRows(int firstRow, int endRow, CellFormat pageSetup, double available)
	{
		ArrayList breaks = new ArrayList();
		double titleHeight = 0.0;
		if (titleRowStart != -1)
		{
			for (int row = titleRowStart; row <= titleRowEnd; row++)
			{
				titleHeight += measurer.aeco(row) * 72.0;
			}
			titleHeight *= scale[1];
		}
		double used = 0.0;
		double limit = available - titleHeight;
		for (int row = firstRow; row < endRow; row++)
		{
			if (IsInRange(row, titleRowStart, titleRowEnd))
			{
				continue;
			}
			used += measurer.aeco(row) * 72.0 * scale[1];
			// A break starts the new band at the row that overflowed, counting that row's height.
			// With 300-point rows and a 700-point limit, the totals are 300, 600, 900, so the
			// break falls at the third row.
			if (used >= limit)
			{
				breaks.Add(row);
				used = measurer.aeco(row) * 72.0 * scale[1];
			}
		}
		if (breaks.Count <= 0)
		{
			return breaks;
		}
		// The last break is dropped when it lies beyond the last stored row, fewer than 5 rows
		// remain, and endRow does not exceed aeee().kca(). A short empty tail then joins the
		// previous page.
		int lastUsed = endRow - 1;
		for (int row = endRow - 1; row >= firstRow; row--)
		{
			if (measurer.aeco().FindBlockIndex(row) == -1)
			{
				continue;
			}
			lastUsed = row;
			break;
		}
		int lastBreak = (int)breaks[breaks.Count - 1];
		int maxRow = measurer.aeee().kca();
		if (lastBreak <= lastUsed)
		{
			return breaks;
		}
		if (endRow - lastBreak >= 5)
		{
			return breaks;
		}
		if (endRow > maxRow)
		{
			return breaks;
		}
		breaks.RemoveAt(breaks.Count - 1);
		return breaks;
	}

	/// <summary>
	/// Fills breaks along Y, the axis from StartCol/EndCol, always starting with the band's first
	/// and one-past-last index. Three modes exist: fit-to-page with a fixed limit, fitting to a
	/// page count when tzx() is false and uao() is nonzero, and manual breaks subdivided by
	/// SplitRows.
	/// </summary>
	private void AddRowBreaks(double available, ArrayList breaks, Rectangle area)
	{
		CellFormat pageSetup = sheet.jwt();
		breaks.Add(area.Y);
		breaks.Add(area.Y + area.Height);
		double titleHeight = 0.0;
		// titleHeight is still 0 at this point, so the fixed 14000-point limit is never reduced in
		// this mode.
		if (Settings != null && Settings.SheetFitToPage)
		{
			double used = 0.0;
			double limit = 14000.0;
			for (int row = area.Y; row < area.Y + area.Height; row++)
			{
				used += measurer.aeco(row) * 72.0;
				if (titleRowStart >= 0 && !IsInRange(titleRowStart, GetBandStart(breaks, row), row))
				{
					limit -= titleHeight;
				}
				if (used * scale[1] - 0.001f > limit)
				{
					if (!breaks.Contains(row))
					{
						breaks.Add(row);
					}
					used = measurer.aeco(row) * 72.0;
				}
			}
			breaks.Sort();
			return;
		}
		if (titleRowStart != -1)
		{
			for (int row = titleRowStart; row <= titleRowEnd; row++)
			{
				titleHeight += measurer.aeco(row) * 72.0;
			}
			titleHeight *= scale[1];
		}
		// A greedy pass against the available height. Title height is reserved only while the
		// title start lies outside the current band, and 0.001 absorbs rounding.
		if (!pageSetup.tzx() && pageSetup.uao() != 0)
		{
			double used = 0.0;
			for (int row = area.Y; row < area.Y + area.Height; row++)
			{
				used += measurer.aeco(row) * 72.0;
				double limit = available;
				if (titleRowStart >= 0 && !IsInRange(titleRowStart, GetBandStart(breaks, row), row))
				{
					limit -= titleHeight;
				}
				if (used * scale[1] - 0.001f > limit)
				{
					if (!breaks.Contains(row))
					{
						breaks.Add(row);
					}
					used = measurer.aeco(row) * 72.0;
				}
			}
			breaks.Sort();
			return;
		}
		// Manual breaks come from jwk(). A break with xvo() and xvp() both 0 gets a span of 1.
		int span = 0;
		ArrayList manualBreaks = new ArrayList();
		for (int index = 0; index < sheet.jwk().Count; index++)
		{
			ColumnSpan pageBreak = sheet.jwk().oub(index);
			span = pageBreak.xvp() - pageBreak.xvo();
			if (pageBreak.xvo() == 0 && span == 0)
			{
				span = 1;
			}
			// The line has zero height, so IntersectsWith accepts only positions strictly inside
			// the area. In an area starting at 0 with height 50, a break at 20 is added and one at
			// 0 is not.
			Rectangle breakLine = new Rectangle(pageBreak.xvo(), pageBreak.xvq(), span, 0);
			if (!area.IntersectsWith(breakLine))
			{
				continue;
			}
			if (breaks.Contains(pageBreak.xvq()))
			{
				continue;
			}
			breaks.Add(pageBreak.xvq());
			manualBreaks.Add(pageBreak.xvq());
		}
		breaks.Sort();
		ArrayList extraBreaks = new ArrayList();
		// Each band is split further. A band ending at a manual break keeps its automatic splits
		// only if it still needs them with uam() inches (times 72) of extra space.
		for (int index = 0; index < breaks.Count - 1; index++)
		{
			int start = (int)breaks[index];
			int end = (int)breaks[index + 1];
			if (manualBreaks.Contains(end))
			{
				ArrayList split = SplitRows(start, end, pageSetup, available);
				if (split.Count <= 0)
				{
					continue;
				}
				ArrayList check = SplitRows(start, end, pageSetup, available + pageSetup.uam() * 72.0);
				if (check.Count <= 0)
				{
					continue;
				}
				extraBreaks.AddRange(split);
			}
			else
			{
				extraBreaks.AddRange(SplitRows(start, end, pageSetup, available));
			}
		}
		foreach (int row in extraBreaks)
		{
			if (!breaks.Contains(row))
			{
				breaks.Add(row);
			}
		}
		breaks.Sort();
	}

	/// <summary>
	/// position is not read. With only the two initial entries this returns the first one;
	/// otherwise it returns the most recently appended entry, because breaks are unsorted while
	/// being built.
	/// </summary>
	private int GetBandStart(ArrayList breaks, int position)
	{
		if (breaks.Count == 2)
		{
			return (int)breaks[0];
		}
		return (int)breaks[breaks.Count - 1];
	}

	/// <summary>
	/// Produces one offset per break, in scaled points. The first offset covers the rows before
	/// breaks[0]; each next offset adds the rows up to the next break. Breaks [2,5] with rows 0.25
	/// inch high at scale 1 give [36, 90].
	/// </summary>
	private void ComputeRowOffsets(ArrayList breaks, ArrayList offsets)
	{
		sheet.jwt();
		float offset = 0f;
		int row = (int)breaks[0];
		for (int index = 0; index < (int)breaks[0]; index++)
		{
			offset += (float)sheet.jvc().aeco(index) * (float)scale[1] * 72f;
		}
		offsets.Add(offset);
		for (int breakIndex = 1; breakIndex < breaks.Count; breakIndex++)
		{
			int end = (int)breaks[breakIndex];
			while (row < end)
			{
				offset += (float)sheet.jvc().aeco(row) * (float)scale[1] * 72f;
				row++;
			}
			offsets.Add(offset);
		}
	}

	/// <summary>
	/// Fills breaks along X, the axis from StartRow/EndRow. Paginate calls this after AddRowBreaks,
	/// so a scale chosen here changes the offsets and pages but not the row breaks already made.
	/// </summary>
	private void AddColumnBreaks(double available, ArrayList breaks, Rectangle area)
	{
		breaks.Add(area.X);
		breaks.Add(area.X + area.Width);
		CellFormat pageSetup = sheet.jwt();
		Measurer measure = sheet.jvc();
		double used = 0.0;
		double titleWidth = 0.0;
		// In fit-to-page mode, bands up to 10000 wide are not split at all.
		if (Settings != null && Settings.SheetFitToPage && area.Width <= 10000)
		{
			breaks.Sort();
			return;
		}
		if (titleColumnStart != -1)
		{
			for (int column = titleColumnStart; column <= titleColumnEnd; column++)
			{
				titleWidth += measurer.aedf(column) * 72.0;
			}
			titleWidth *= scale[0];
		}
		// Greedy mode walks up to EndRow. Manual breaks from jwm() apply only when tzx() is true
		// and are matched in list order, since breakIndex advances only on a match. A new band
		// starts with that column's width plus the title width when titles lie to its left.
		if (pageSetup.tzx() || pageSetup.uap() == 0)
		{
			int breakIndex = 0;
			for (int column = area.X; column < area.X + area.Width && column <= EndRow; column++)
			{
				if (breakIndex < sheet.jwm().Count && sheet.jwm().ajog(breakIndex).ajoo() == column && pageSetup.tzx())
				{
					breaks.Add(column);
					used = titleWidth;
					breakIndex++;
					continue;
				}
				double width = measure.aedf(column) * 72.0 * scale[0];
				used += width;
				// 0.01 absorbs rounding, and column 0 never becomes a break.
				if (used - 0.01f > available && column > 0)
				{
					if (column < area.X + area.Width)
					{
						breaks.Add(column);
					}
					used = width;
					if (titleColumnStart != -1 && titleColumnStart < column)
					{
						used += titleWidth;
					}
				}
			}
		}
		int pagesWide = pageSetup.uap();
		if (pageSetup.tzx() || pagesWide == 0)
		{
			breaks.Sort();
			return;
		}
		// Fit-to-N-wide mode: breaks are recomputed on a copy at the trial scale, and both factors
		// shrink by 5% while the band count exceeds pagesWide. For 1000 points into one 700-point
		// page, seven shrinks (about 0.698) are needed.
		double[] trial = (double[])scale.Clone();
		while (true)
		{
			ArrayList candidate = (ArrayList)breaks.Clone();
			double width = 0.0;
			for (int column = area.X; column < area.X + area.Width; column++)
			{
				width += measurer.aedf(column) * 72.0;
				double limit = available;
				if (titleColumnStart >= 0 && !IsInRange(titleColumnStart, GetBandStart(candidate, column), column))
				{
					// When the title columns alone exceed the available width, both scale factors
					// are set so titles plus area fit in one width, and breaks are left as they
					// were.
					if (limit < titleWidth)
					{
						width = 0.0;
						for (int titleColumn = titleColumnStart; titleColumn <= titleColumnEnd; titleColumn++)
						{
							width += measurer.aedf(titleColumn) * 72.0;
						}
						for (int areaColumn = area.X; areaColumn < area.X + area.Width; areaColumn++)
						{
							width += measurer.aedf(areaColumn) * 72.0;
						}
						scale[0] = available / width;
						scale[1] = scale[0];
						return;
					}
					limit -= titleWidth;
				}
				if (width * trial[0] > limit)
				{
					if (!candidate.Contains(column))
					{
						candidate.Add(column);
					}
					width = measurer.aedf(column) * 72.0;
				}
			}
			if (candidate.Count - 1 > pagesWide)
			{
				trial[0] *= 0.95;
				trial[1] *= 0.95;
				continue;
			}
			// A trial below 0.1 outside fit-to-page mode restarts from the original scale with one
			// more page allowed.
			if (trial[0] < 0.1 && (Settings == null || !Settings.SheetFitToPage))
			{
				trial = (double[])scale.Clone();
				pagesWide++;
				continue;
			}
			scale = trial;
			breaks.Clear();
			breaks.AddRange(candidate);
			breaks.Sort();
			return;
		}
	}

	/// <summary>
	/// Column counterpart of ComputeRowOffsets, using aedf() widths and scale[0]; it yields one
	/// offset per break.
	/// </summary>
	private void ComputeColumnOffsets(ArrayList breaks, ArrayList offsets)
	{
		sheet.jwt();
		float offset = 0f;
		for (int index = 0; index < (int)breaks[0]; index++)
		{
			offset += (float)sheet.jvc().aedf(index) * (float)scale[0] * 72f;
		}
		offsets.Add(offset);
		int column = (int)breaks[0];
		for (int breakIndex = 1; breakIndex < breaks.Count; breakIndex++)
		{
			int end = (int)breaks[breakIndex];
			while (column < end)
			{
				offset += (float)sheet.jvc().aedf(column) * (float)scale[0] * 72f;
				column++;
			}
			offsets.Add(offset);
		}
	}
}
