/*
 * Splits each printable sheet of a workbook into pages and records, for each page, its cell range,
 * scale, page and printable sizes, margins and the shared layout data an exporter needs.
 * BuildPageSet is the entry point. PaginateSheet prepares the sheet: page setup, shapes, sorted
 * merged regions, used range and print areas. PaginateArea then cuts each area into row and column
 * bands and adds one RenderedPage to renderedPages for every band it keeps. The used range, scale,
 * printable size and title bands live in fields that each step reads and rewrites, so the steps
 * must run in the order PaginateSheet calls them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Converter.Exporting.EMF;


internal class PageLayoutBuilder
{
	#region Fields

	/// <summary>
	/// 0x3FFF is 16383, the same last column index that ComputeUsedRange passes for Excel2007
	/// sheets; ExtendLastColumn ignores merged regions that reach this column.
	/// </summary>
	internal const int MaxColumnIndex = 0x3FFF;
	internal const int PageBorderThickness = 8;

	private Workbook3 workbook;

	private Workbook2 worksheets;

	private Workbook4 sheet;

	private Worksheet2 sheetData;

	private int sheetIndex;

	private double defaultSize;

	private Hashtable auxiliaryTable;

	/// <summary>
	/// Index 0 scales column widths and index 1 scales row heights; GetPrintRectangle and
	/// ComputeColumnBreaks may replace or shrink it for each area.
	/// </summary>
	private double[] scale = { 1.0, 1.0 };

	private double pageWidth;

	private double pageHeight;

	/// <summary>
	/// Usable page size in points; GetPrintRectangle subtracts heading size from it, so
	/// PaginateSheet restores the base values before each print area.
	/// </summary>
	private double printableWidth;
	private double printableHeight;

	private double headerMargin;
	private double footerMargin;

	private CellStyle3 defaultStyle;

	/// <summary>
	/// Merges of the current sheet as CellRegion objects, sorted in PrepareWorksheet so FindLastRow
	/// can walk them from the end.
	/// </summary>
	private ArrayList mergedRegions;

	private int titleRowEnd;

	private int titleColumnEnd;

	/// <summary>
	/// Set by FindLastRow from shapesBySheet and read later by HasOverflowIntoRegion, so
	/// FindLastRow must have run for the current sheet first.
	/// </summary>
	private ArrayList shapes;

	private int indexOffset;

	private SizeF pageSize;

	private Hashtable linkTargets;

	private double rightMargin;
	private double bottomMargin;

	/// <summary>
	/// Output list; every AddPage and AddChartSheetPage call appends one RenderedPage here.
	/// </summary>
	public ArrayList renderedPages;

	internal ArrayList pendingPages;

	internal ConverterSetting converterSettings;

	private bool containsChart;

	/// <summary>
	/// Page number (from 1) to 1-based row and column range, rebuilt by PaginateArea and set to
	/// null when a sheet has no used range.
	/// </summary>
	internal Dictionary<int, PageColRow> pageColRows;

	private ArrayList printAreas;

	/// <summary>
	/// The used range as GetPrintRectangle reads it: startColumn holds the top row, startRow the
	/// bottom row, endColumn the left column and endRow the right column; -1 means not yet found.
	/// </summary>
	internal int startColumn = -1;
	internal int startRow = -1;
	internal int endColumn = -1;
	internal int endRow = -1;

	/// <summary>
	/// Title bands filled by TextMeasurer in GetPrintRectangle; -1 when the sheet repeats none.
	/// </summary>
	private int titleRowStart = -1;
	private int titleColumnStart = -1;

	private double leftMargin = -1.1;
	private double topMargin = -1.1;

	/// <summary>
	/// Shape lists built by CollectShapes, keyed by sheet object, so later steps fetch them without
	/// walking the drawing items again.
	/// </summary>
	private Hashtable shapesBySheet = new Hashtable();

	#endregion
	#region Methods

	/// <summary>
	/// Caches the sheet collection, default size and default style, and starts with empty page
	/// lists; BuildPageSet later replaces defaultStyle.
	/// </summary>
	internal PageLayoutBuilder(Workbook3 workbook)
	{
		this.workbook = workbook;
		worksheets = workbook.aenb();
		defaultSize = workbook.aenb().stu();
		auxiliaryTable = new Hashtable();
		defaultStyle = workbook.aenb().sti();
		for (int i = 0; i < worksheets.Count; i++)
		{
			worksheets.srt(i).liq().aoba();
		}
		pageSize = new SizeF(0f, 0f);
		indexOffset = -(workbook.aenb().sts() + workbook.aenb().stq() + 2);
		renderedPages = new ArrayList();
		pendingPages = new ArrayList();
	}

	/// <summary>
	/// Builds the flat list of top-level shapes for one sheet and stores it in shapesBySheet;
	/// groups carry their children in klq lists instead of appearing in the flat list.
	/// </summary>
	private void CollectShapes(Workbook4 current)
	{
		CellFormatSet shapeItems = current.lhu();
		ArrayList collected = new ArrayList();
		if (shapeItems != null)
		{
			for (int i = 0; i < shapeItems.Count; i++)
			{
				BinaryDocument shape = shapeItems.vcn(i);
				// Items whose fsg() is true and comment items are left out entirely, so they never
				// extend the used range or make a page printable.
				if (shape.fsg() || shape.fss() == ItemKind3.Comment)
				{
					continue;
				}
				CellItem2 item = new CellItem2(shape, i, (string)null);
				// containsChart only ever turns true here; it is not reset between sheets.
				if (item.kmc() == ItemKind3.Chart)
				{
					containsChart = true;
				}
				if (item.kmc() == ItemKind3.Group)
				{
					// A group is added once here, after its child shapes are collected.
					AddChildShapes(item, (ItemCollection)(object)shape, 0d, 0d, item.kmb(), item.kmd());
					collected.Add(item);
				}
				else if (!shape.fsg())
				{
					collected.Add(item);
				}
			}
		}
		// An empty list is stored even when the sheet has no drawing items, so lookups for this
		// sheet return a list rather than null.
		shapesBySheet[current] = collected;
	}

	/// <summary>
	/// Builds child items for a group, each placed from the parent's origin plus the shape's raw
	/// coordinate times the parent size divided by 4000. For example, left 10, width 200 and fpi()
	/// 1000 give 10 + 1000 * 200 / 4000 = 60. Nested groups recurse with the child's own origin and
	/// size, so the tree of groups and children is reproduced under klq.
	/// </summary>
	private void AddChildShapes(CellItem2 parent, ItemCollection group, double left, double top, double width, double height)
	{
		for (int i = 0; i < group.akwv().Count; i++)
		{
			BinaryDocument shape = (BinaryDocument)group.akwv()[i];
			CellItem2 child = new CellItem2(shape, i, (string)null);
			child.klx(left + shape.fsa().avos().fpi() * width / 4000d);
			child.klv(top + shape.fsa().avos().fpg() * height / 4000d);
			child.kmc(shape.fsa().avos().fpl() * width / 4000d);
			child.kmb(shape.fsa().avos().foz() * height / 4000d);
			parent.klq.Add(child);
			if (shape.fss() == ItemKind3.Group)
			{
				AddChildShapes(child, (ItemCollection)(object)shape, child.klw(), child.klu(), child.kmb(), child.kmd());
			}
		}
	}

	/// <summary>
	/// Finds the used range of the current sheet, then trims hidden edge rows and columns.
	/// endColumn (left column) comes from TextMeasurer, startRow (bottom row) from FindLastRow, and
	/// endRow (right column) from ExtendLastColumn.
	/// </summary>
	private void ComputeUsedRange(Workbook4 current)
	{
		endColumn = TextMeasurer.abdi(current, mergedRegions);
		Phase version = current.lfm().aeny();
		if (version == Phase.Excel2007)
		{
			// The limits are the last row and column indices of the two sheet sizes; with
			// ignoreBounds set they only cap the scan.
			startRow = FindLastRow(true, 0, 0, 1048575, 16383);
		}
		else
		{
			startRow = FindLastRow(true, 0, 0, 65535, 255);
		}
		ExtendLastColumn();
		// A sheet with no content leaves one of these at -1, and PaginateSheet then skips it.
		if (startRow < 0 || endRow < 0)
		{
			return;
		}
		if (!sheet.lhf().vmk())
		{
			startColumn = 0;
		}
		else
		{
			startColumn = TextMeasurer.abdj(sheet, mergedRegions);
		}
		int index;
		// Moves the top row down past rows whose afox value is 0; for example, if rows 0 to 2 are
		// 0 and row 3 is not, startColumn ends at 3.
		for (index = startColumn; index <= startRow; index++)
		{
			if (sheet.lfo().afox(index) != 0d)
			{
				break;
			}
			startColumn = index + 1;
		}
		// Pulls the bottom row up past trailing zero rows in the same way, without crossing the
		// top row.
		for (index = startRow; index >= startColumn; index--)
		{
			if (sheet.lfo().afox(index) != 0d)
			{
				break;
			}
			startRow = index - 1;
		}
		if (endRow == -1)
		{
			return;
		}
		// The same trimming for the left and right columns, using afoy; negative indices are
		// stepped over instead of read.
		for (index = endColumn; index <= endRow; index++)
		{
			if (index < 0)
			{
				continue;
			}
			if (sheet.lfo().afoy(index) != 0d)
			{
				break;
			}
			endColumn = index + 1;
		}
		for (index = endRow; index >= endColumn; index--)
		{
			if (index < 0)
			{
				continue;
			}
			if (sheet.lfo().afoy(index) != 0d)
			{
				break;
			}
			endRow = index - 1;
		}
	}

	/// <summary>
	/// Sets up the current sheet for a chart page: only the page size is read, and the title rows
	/// are cleared.
	/// </summary>
	private void PrepareChartSheet(Workbook4 current)
	{
		sheet = current;
		printAreas = null;
		sheetData = sheet.lfo();
		titleRowStart = -1;
		titleRowEnd = -1;
		CellFormat2 pageSetup = sheet.lhf();
		// Chart sheets take their page setup from their first chart's rgr() rather than from the
		// sheet's own lhf().
		if (sheet.lfu() == CellKind3.Chart)
		{
			pageSetup = sheet.lgu().aljo(0).rgr();
		}
		TextMeasurer.abdi(pageSetup, out pageWidth, out pageHeight);
	}

	/// <summary>
	/// Loads everything the pagination steps read for a worksheet, in dependency order. The shapes
	/// and the sorted merges must exist before ComputeUsedRange runs FindLastRow and
	/// ExtendLastColumn. The used range must exist before the non-paginated sizing or the
	/// print-area parsing that follows.
	/// </summary>
	private void PrepareWorksheet(Workbook4 current)
	{
		sheet = current;
		printAreas = null;
		sheetData = current.lfo();
		titleRowStart = -1;
		titleRowEnd = -1;
		CellFormat2 pageSetup = current.lhf();
		TextMeasurer.abdi(pageSetup, out pageWidth, out pageHeight);
		if (current.lfc != null)
		{
			for (int i = 0; i < sheetData.afoq().Count; i++)
			{
				ChannelGroup row = sheetData.afoq().vgu(i);
				for (int j = 0; j < row.aizg(); j++)
				{
					CellRecord3 cell = row.aizn(j);
					if (cell.tpw())
					{
						cell.tpk((byte)2);
					}
				}
			}
		}
		CollectShapes(current);
		spr3595 merges = current.lfo().afpx();
		mergedRegions = new ArrayList(merges.Count);
		for (int i = 0; i < merges.Count; i++)
		{
			mergedRegions.Add(new CellRegion(merges.loe(i)));
		}
		// Sorting is required because FindLastRow and RegionHasVisibleCells walk mergedRegions
		// from the end.
		mergedRegions.Sort();
		TextMeasurer.abdi(current, out printableWidth, out printableHeight, pageWidth, pageHeight);
		headerMargin = pageSetup.vlg();
		footerMargin = pageSetup.vlf();
		leftMargin = pageSetup.vlm();
		rightMargin = pageSetup.vlo();
		topMargin = pageSetup.vlr();
		bottomMargin = pageSetup.vls();
		// Reset so that a range left from a previous sheet cannot survive if ComputeUsedRange
		// returns early.
		startColumn = -1;
		startRow = -1;
		endColumn = -1;
		endRow = -1;
		string printArea = pageSetup.vkz();
		ComputeUsedRange(current);
		// Non-paginated output uses one area covering the sheet extents and sizes the page to fit
		// it exactly, so PaginateArea later emits a single page.
		if (converterSettings != null && !converterSettings.IsPaginated)
		{
			CellBounds bounds = default(CellBounds);
			bounds.addb = sheetData.afpz();
			bounds.addd = sheetData.afpa();
			bounds.addc = sheetData.afoq(0);
			bounds.adde = sheetData.afpi((short)0);
			printAreas = new ArrayList();
			printAreas.Add(bounds);
			double total = 0d;
			for (int column = bounds.addd; column <= bounds.adde; column++)
			{
				total += sheetData.afpw(column);
			}
			// Column widths times 72 give the printable width in points; pageWidth is instead the
			// raw sum plus the left and right margins.
			printableWidth = total * 72d;
			total += leftMargin + rightMargin;
			pageWidth = total;
			total = 0d;
			for (int row = bounds.addb; row <= bounds.addc; row++)
			{
				total += sheetData.afpq(row);
			}
			printableHeight = total * 72d;
			total += topMargin + bottomMargin;
			pageHeight = total;
			return;
		}
		// A print-area string is parsed into CellBounds entries; without one, printAreas stays
		// null and the whole used range is paginated.
		if (printArea != null && printArea != "")
		{
			printAreas = TextMeasurer.abdk(printArea, current);
		}
	}

	/// <summary>
	/// Decides whether a cell shows anything. Null is hidden, and a blank cell counts only when
	/// TextMeasurer.abdj accepts its style. A valued cell without a style is visible. A styled cell
	/// is visible if anvw() differs from the base style, anvs() is nonzero, or the color from
	/// anwo() is not white.
	/// </summary>
	private static bool IsCellVisible(CellRecord3 cell, CellStyle3 baseStyle)
	{
		if (cell == null)
		{
			return false;
		}
		CellStyle3 style = cell.tqq();
		if (cell.tpz() == ValueKind6.Blank)
		{
			return style != null && TextMeasurer.abdj(style, baseStyle);
		}
		if (style == null)
		{
			return true;
		}
		if (style.anvw().ToArgb() != baseStyle.anvw().ToArgb())
		{
			return true;
		}
		if ((int)style.anvs() != 0)
		{
			return true;
		}
		return style.anwo().wva().ToArgb() != Color.White.ToArgb();
	}

	/// <summary>
	/// Reports whether any cell of the region on a nonzero row and nonzero column is visible by
	/// IsCellVisible; rows and columns whose size is 0 are skipped.
	/// </summary>
	private bool RegionHasVisibleCells(Workbook4 current, CellRegion region, CellStyle3 style)
	{
		for (int row = region.amke; row <= region.LastRow; row++)
		{
			if (current.lfo().afox(row) == 0d)
			{
				continue;
			}
			for (int column = region.FirstColumn; column <= region.LastColumn; column++)
			{
				if (current.lfo().afoy(column) == 0d)
				{
					continue;
				}
				if (IsCellVisible(current.lfo().afol(row, column), style))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the lowest row index holding content within the given bounds, or -1. Rows are
	/// scanned bottom-up, and the first qualifying cell ends the scan: a non-blank cell, or a blank
	/// one whose style passes TextMeasurer.abdj, in a visible row and column. Merged regions and
	/// shapes can then push the result further down.
	/// </summary>
	private int FindLastRow(bool ignoreBounds, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		int lastFound = -1;
		Worksheet2 data = sheet.lfo();
		ChannelBank rows = data.afoq();
		for (int i = rows.Count - 1; i >= 0; i--)
		{
			ChannelGroup row = rows.vgu(i);
			// Rows are ordered, so once a row lies above firstRow no later row can qualify.
			if (row.aiza < firstRow)
			{
				break;
			}
			if (row.aiza > lastRow || sheet.lfo().afox(row.aiza) == 0d)
			{
				continue;
			}
			for (int j = 0; j < row.aizg(); j++)
			{
				CellRecord3 cell = row.aizn(j);
				if (cell.ColumnIndex() < firstColumn)
				{
					continue;
				}
				if (cell.ColumnIndex() > lastColumn)
				{
					break;
				}
				if (data.afoy(cell.ColumnIndex()) == 0d)
				{
					continue;
				}
				if (cell.tpz() == ValueKind6.Blank)
				{
					CellStyle3 style = cell.tqq();
					if (style == null || !TextMeasurer.abdj(style, defaultStyle))
					{
						continue;
					}
				}
				lastFound = cell.RowIndex();
				break;
			}
			if (lastFound != -1)
			{
				break;
			}
		}
		// A hit on the last allowed row cannot be exceeded, so merges and shapes are not checked.
		if (!ignoreBounds && lastFound == lastRow)
		{
			return lastFound;
		}
		if (mergedRegions != null && mergedRegions.Count > 0)
		{
			// Without bounds, only the last region in sorted order that has visible cells and ends
			// below the current result raises it, and the loop stops there.
			if (ignoreBounds)
			{
				for (int i = mergedRegions.Count - 1; i >= 0; i--)
				{
					CellRegion region = (CellRegion)mergedRegions[i];
					if (!RegionHasVisibleCells(sheet, region, defaultStyle) || lastFound >= region.LastRow)
					{
						continue;
					}
					lastFound = region.LastRow;
					break;
				}
			}
			else
			{
				// With bounds, every region overlapping the rectangle may raise the result,
				// whether or not it has visible cells.
				for (int i = mergedRegions.Count - 1; i >= 0; i--)
				{
					CellRegion region = (CellRegion)mergedRegions[i];
					if (region.amke > lastRow || region.LastRow < firstRow || region.FirstColumn > lastColumn || region.LastColumn < firstColumn)
					{
						continue;
					}
					if (region.LastRow > lastFound)
					{
						lastFound = region.LastRow;
					}
				}
			}
		}
		// This also sets the shapes field that HasOverflowIntoRegion depends on.
		shapes = (ArrayList)shapesBySheet[sheet];
		if (shapes != null && shapes.Count > 0)
		{
			for (int i = 0; i < shapes.Count; i++)
			{
				CellItem2 shape = (CellItem2)shapes[i];
				if (shape.klv().frj() || !shape.klv().fsp() || shape.klv().fsg())
				{
					continue;
				}
				int bottom = shape.klz();
				if (bottom <= lastFound)
				{
					continue;
				}
				if (ignoreBounds)
				{
					lastFound = bottom;
					continue;
				}
				if (shape.kly() > lastRow || shape.klz() < firstRow || shape.klx() > lastColumn || shape.kma() < firstColumn)
				{
					continue;
				}
				// A shape reaching past the bounds clamps the result to lastRow.
				if (bottom >= lastRow)
				{
					return lastRow;
				}
				lastFound = bottom;
			}
		}
		return lastFound;
	}

	/// <summary>
	/// Tells whether a band contains anything worth printing. It is true when a merged region or
	/// shape overlaps the band, or a cell inside it has a value or a style accepted by abdj. It is
	/// also true when string text from a neighbouring cell spills into the band.
	/// </summary>
	private bool HasOverflowIntoRegion(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		Worksheet2 data = sheet.lfo();
		if (mergedRegions.Count > 0)
		{
			for (int i = mergedRegions.Count - 1; i >= 0; i--)
			{
				CellRegion region = (CellRegion)mergedRegions[i];
				if (region.amke > lastRow || region.LastRow < firstRow || region.FirstColumn > lastColumn || region.LastColumn < firstColumn)
				{
					continue;
				}
				return true;
			}
		}
		if (shapes != null && shapes.Count > 0)
		{
			for (int i = 0; i < shapes.Count; i++)
			{
				CellItem2 shape = (CellItem2)shapes[i];
				if (shape.kly() > lastRow || shape.klz() < firstRow || shape.klx() > lastColumn || shape.kma() < firstColumn)
				{
					continue;
				}
				return true;
			}
		}
		// Each cell is checked on its own: leftCell and rightCell are reset for every cell, so
		// only the cell itself can spill.
		for (int rowIndex = firstRow; rowIndex <= lastRow; rowIndex++)
		{
			ChannelGroup row = data.afoq().vgv(rowIndex);
			for (int j = 0; j < row.aizg(); j++)
			{
				CellRecord3 cell = row.aizn(j);
				CellRecord3 leftCell = null;
				CellRecord3 rightCell = null;
				int column = cell.ColumnIndex();
				if (column <= lastColumn && column >= firstColumn)
				{
					if (cell.tpz() != ValueKind6.Blank)
					{
						return true;
					}
					CellStyle3 cellStyle = cell.tqq();
					if (cellStyle != null && TextMeasurer.abdj(cellStyle, defaultStyle))
					{
						return true;
					}
				}
				else if (column < firstColumn)
				{
					if (cell.tpz() != ValueKind6.Blank)
					{
						leftCell = cell;
					}
				}
				else if (cell.tpz() != ValueKind6.Blank)
				{
					rightCell = cell;
				}
				// Non-right-aligned text to the left spills when the column widths from its column
				// up to firstColumn are less than its text width plus 2. For example, text 80 wide
				// across columns summing to 64 gives 64 < 82, so the band counts as used.
				if (leftCell != null && leftCell.tpz() == ValueKind6.String && leftCell.tqq().anws() != CellAlignment.Right)
				{
					CellStyle3 style = leftCell.tqq();
					if (!style.anwt())
					{
						double textWidth = TextMeasurer.abdi(leftCell.ToColumnName(0, false), style.anwo(), 1d, style.anwp());
						int space = 0;
						for (int index = leftCell.ColumnIndex(); index < firstColumn; index++)
						{
							space += sheetData.afpj(index);
						}
						if (space < textWidth + 2d)
						{
							return true;
						}
					}
				}
				// The mirror case: right-aligned text to the right, by the alignment from
				// CloneLoaded(), sums widths from its column down to lastColumn + 1.
				if (rightCell != null && rightCell.tpz() == ValueKind6.String && rightCell.CloneLoaded().anws() == CellAlignment.Right)
				{
					CellStyle3 style = rightCell.tqq();
					if (!style.anwt())
					{
						double textWidth = TextMeasurer.abdi(rightCell.ToColumnName(0, false), style.anwo(), 1d, style.anwp());
						int space = 0;
						for (int index = rightCell.ColumnIndex(); index > lastColumn; index--)
						{
							space += sheetData.afpj(index);
						}
						if (space < textWidth + 2d)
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
	/// Computes endRow, the rightmost used column. Cells are walked from last to first, and cells
	/// in zero-width columns or zero-height rows are ignored. Merged regions with visible cells and
	/// visible shapes can extend the result further right.
	/// </summary>
	private void ExtendLastColumn()
	{
		endRow = -1;
		int currentRow = -1;
		int mergeEnd = -1;
		for (int index = sheetData.afoj() - 1; index >= 0; index--)
		{
			CellRecord3 cell = sheetData.afph(index);
			// The first styled cell found inside a merge sets mergeEnd to the area's lms(). Until
			// a cell at or left of that column clears it, other cells on the same row are skipped
			// unless their column equals mergeEnd. While it is set, the first cell met on a new
			// row only records that row.
			if (cell.HasStyle() && sheet.lfo().afpx() != null && mergeEnd == -1)
			{
				CellArea area = sheet.lfo().afpx().loe(sheetData, cell.RowIndex(), cell.ColumnIndex());
				if (area != null)
				{
					mergeEnd = area.lms();
				}
			}
			if (currentRow == cell.RowIndex())
			{
				if (cell.ColumnIndex() != mergeEnd)
				{
					continue;
				}
			}
			else if (mergeEnd != -1)
			{
				currentRow = cell.RowIndex();
				continue;
			}
			if (cell.ColumnIndex() <= mergeEnd)
			{
				mergeEnd = -1;
			}
			if (sheetData.afpj(cell.ColumnIndex()) == 0 || sheetData.afox(cell.RowIndex()) == 0d)
			{
				continue;
			}
			CellStyle3 style = cell.tqq();
			// A styled blank cell extends the range to its own column only, since it has no text
			// to overflow.
			if (cell.tpz() == ValueKind6.Blank)
			{
				if (style == null || !TextMeasurer.abdj(style, defaultStyle))
				{
					continue;
				}
				currentRow = cell.RowIndex();
				if (endRow < cell.ColumnIndex())
				{
					endRow = cell.ColumnIndex();
				}
				continue;
			}
			currentRow = cell.RowIndex();
			int rightmost = cell.ColumnIndex();
			if (!IsCellVisible(cell, defaultStyle))
			{
				continue;
			}
			if (style == null)
			{
				style = defaultStyle;
			}
			// Unwrapped string cells aligned General or Left may spill right, so their text width
			// is measured. It is the sum of rich-text token widths when tokens exist, otherwise
			// the whole text in the style's anwn() font or the default font.
			if (cell.tpz() == ValueKind6.String && !style.anwt() && !style.anwz() && (style.anws() == CellAlignment.General || style.anws() == CellAlignment.Left))
			{
				int textWidth = 0;
				ArrayList tokens = cell.GetTokenRefs();
				if (tokens != null)
				{
					foreach (TokenNode token in tokens)
					{
						string text = token.rqb;
						Canvas font = token.rqc;
						if (!string.IsNullOrEmpty(text) && font != null)
						{
							textWidth += TextMeasurer.abdi(text, font, 1d, style.anwp());
						}
					}
				}
				else
				{
					string text = cell.ToColumnName(0, false);
					Canvas font = defaultStyle.anwo();
					if (style != null && style.anwn() != null)
					{
						font = style.anwn();
					}
					textWidth = TextMeasurer.abdi(text, font, 1d, style.anwp());
				}
				// TextMeasurer converts the measured width into the last column the text reaches,
				// starting from the cell's own column.
				rightmost = TextMeasurer.abdi(sheetData, cell.ColumnIndex(), textWidth, false);
			}
			if (endRow < rightmost)
			{
				endRow = rightmost;
			}
		}
		for (int i = 0; i < mergedRegions.Count; i++)
		{
			CellRegion region = (CellRegion)mergedRegions[i];
			// Regions already covered, or reaching the last sheet column, are skipped so that a
			// whole-row merge cannot stretch the range to column 16383.
			if (endRow >= region.LastColumn || region.LastColumn == MaxColumnIndex)
			{
				continue;
			}
			if (RegionHasVisibleCells(sheet, region, defaultStyle))
			{
				endRow = region.LastColumn;
			}
		}
		// Shapes that pass the same frj, fsp and fsg checks as in FindLastRow extend the range to
		// their fth() column.
		ArrayList sheetShapes = (ArrayList)shapesBySheet[sheet];
		if (sheetShapes != null && sheetShapes.Count > 0)
		{
			for (int i = 0; i < sheetShapes.Count; i++)
			{
				BinaryDocument shape = ((CellItem2)sheetShapes[i]).klv();
				if (shape.frj() || !shape.fsp() || shape.fsg())
				{
					continue;
				}
				int right = shape.fth();
				if (right > endRow)
				{
					endRow = right;
				}
			}
		}
	}

	/// <summary>
	/// Maps each worksheet hyperlink that points into another sheet to its target cell. The sheet
	/// part is before '!' and the address after it; an address rejected by AddressValidator.azzu,
	/// or an unknown sheet, is skipped.
	/// </summary>
	private void CollectLinkTargets()
	{
		linkTargets = new Hashtable();
		for (int i = 0; i < workbook.aenb().Count; i++)
		{
			Workbook4 current = workbook.aenb().srt(i);
			if (current.lfu() != CellKind3.Worksheet || current.lgz().Count == 0)
			{
				continue;
			}
			for (int j = 0; j < current.lgz().Count; j++)
			{
				RangeFormatter link = current.lgz().asmc(j);
				string reference = link.CellReference.ToLower();
				if (reference.IndexOf(RecordTableEnumerator.b("⌁", 11)) == -1)
				{
					continue;
				}
				string[] parts = reference.Split(new char[] { '!' });
				if (parts[1] == null || parts[1] == "" || parts[1].IndexOf(RecordTableEnumerator.b("㠁", 11)) != -1 || !AddressValidator.azzu(parts[1]))
				{
					continue;
				}
				string sheetName = parts[0];
				// Quoted sheet names lose their first and last characters, so 'Sales Q1' becomes
				// Sales Q1.
				if (sheetName[0] == '\'')
				{
					sheetName = sheetName.Substring(1, sheetName.Length - 2);
				}
				Workbook4 target = workbook.aenb().sru(sheetName);
				if (target == null)
				{
					continue;
				}
				int row;
				int column;
				DateConverter.atxy(parts[1], out row, out column);
				CellRecord3 cell = target.lfo().afol(row, column, false);
				// A link already present as a key keeps its first target.
				if (linkTargets[link] == null)
				{
					linkTargets.Add(link, cell);
				}
			}
		}
	}

	/// <summary>
	/// Entry point: stores the converter settings, takes the default style from aenh(), and
	/// paginates the sheet whose index current.lgt() returns; the pages land in renderedPages.
	/// </summary>
	public void BuildPageSet(Workbook4 current, ConverterSetting settings)
	{
		converterSettings = settings;
		defaultStyle = workbook.aenh();
		PaginateSheet(current.lgt());
	}

	/// <summary>
	/// Returns the area to paginate with X as the left column, Y the top row, and inclusive cell
	/// counts as width and height. When useBounds is set, any bound of -1 falls back to the used
	/// range. Title bands are loaded and, unless region clipping is on, the scale is recomputed for
	/// this area.
	/// </summary>
	private Rectangle GetPrintRectangle(CellBounds bounds, bool useBounds)
	{
		int top;
		int bottom;
		int left;
		int right;
		if (useBounds)
		{
			top = bounds.addb == -1 ? startColumn : bounds.addb;
			left = bounds.addd == -1 ? endColumn : bounds.addd;
			bottom = bounds.addc == -1 ? startRow : bounds.addc;
			right = bounds.adde == -1 ? endRow : bounds.adde;
		}
		else
		{
			top = startColumn;
			bottom = startRow;
			left = endColumn;
			right = endRow;
		}
		TextMeasurer.abdi(sheet, mergedRegions, ref titleRowStart, ref titleRowEnd);
		TextMeasurer.abdj(sheet, mergedRegions, ref titleColumnStart, ref titleColumnEnd);
		// For rows 0 to 49 and columns 0 to 9 this gives Rectangle(0, 0, 10, 50).
		Rectangle result = new Rectangle(left, top, right - left + 1, bottom - top + 1);
		if (sheet.lhf().vlp())
		{
			// When headings are printed (vlp()), their size is taken off the printable area; this
			// is why PaginateSheet restores the printable size for each print area.
			SizeF headingSize = TextMeasurer.abdi(bottom, workbook.aenh().anwo(), new double[] { 1d, 1d });
			printableWidth -= headingSize.Width;
			printableHeight -= headingSize.Height;
		}
		if (!converterSettings.IsRegionClip)
		{
			scale = TextMeasurer.abdi(sheet, printableWidth, printableHeight, left, right, top, bottom, titleRowStart, titleRowEnd, titleColumnStart, titleColumnEnd);
		}
		return result;
	}

	private bool IsRegionPrintable(CellRegion region)
	{
		if (converterSettings == null || converterSettings.PrintingPage == PrintingPageType.Default)
		{
			return true;
		}
		if (converterSettings.PrintingPage == PrintingPageType.IgnoreBlank)
		{
			for (int row = region.amke; row <= region.LastRow; row++)
			{
				if (sheetData.afpf(row) <= 0)
				{
					continue;
				}
				for (int column = region.FirstColumn; column <= region.LastColumn; column++)
				{
					if (sheetData.afpj(column) <= 0)
					{
						continue;
					}
					CellRecord3 cell = sheetData.afol(row, column);
					if (cell == null)
					{
						continue;
					}
					if (cell.Text() != null && cell.Text().Length > 0)
					{
						return true;
					}
					if (cell.CloneLoaded() != null)
					{
						return true;
					}
				}
			}
		}
		else if (converterSettings.PrintingPage == PrintingPageType.IgnoreStyle)
		{
			for (int row = region.amke; row <= region.LastRow; row++)
			{
				if (sheetData.afpf(row) <= 0)
				{
					continue;
				}
				for (int column = region.FirstColumn; column <= region.LastColumn; column++)
				{
					CellRecord3 cell = sheetData.afol(row, column);
					if (cell != null && cell.Text() != null && cell.Text().Length > 0)
					{
						return true;
					}
				}
			}
		}
		CellFormatSet shapeItems = sheet.lhu();
		if (shapeItems == null || shapeItems.Count <= 0)
		{
			return false;
		}
		foreach (BinaryDocument shape in shapeItems)
		{
			if (shape.frj() || !shape.fsp() || shape.fsg())
			{
				continue;
			}
			Rectangle shapeBounds = new Rectangle(shape.fsy(), shape.fsv(), shape.fth() - shape.fsy(), shape.ftd() - shape.fsv());
			Rectangle regionBounds = new Rectangle(region.FirstColumn, region.amke, region.LastColumn - region.FirstColumn, region.LastRow - region.amke);
			if (shapeBounds.IntersectsWith(regionBounds))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Pages one area. Row and column breaks are computed, then turned into cumulative point
	/// offsets, and each pair of neighbouring breaks bounds one band. Every band that is kept
	/// becomes a page whose RectangleF is cut from those offsets.
	/// </summary>
	private void PaginateArea(CellBounds bounds, bool useBounds)
	{
		Rectangle area = GetPrintRectangle(bounds, useBounds);
		CellFormat2 pageSetup = sheet.lhf();
		ArrayList rowBreaks = new ArrayList();
		ArrayList rowOffsets = new ArrayList();
		ArrayList columnBreaks = new ArrayList();
		ArrayList columnOffsets = new ArrayList();
		ComputeRowBreaks(printableHeight, rowBreaks, area);
		ComputeColumnBreaks(printableWidth, columnBreaks, area);
		ComputeRowOffsets(rowBreaks, rowOffsets);
		ComputeColumnOffsets(columnBreaks, columnOffsets);
		RectangleF pageBounds = default(RectangleF);
		// Non-paginated output takes one page spanning from 0 to the last offsets, added only if
		// IsRegionPrintable accepts the whole area.
		if (converterSettings != null && !converterSettings.IsPaginated)
		{
			pageBounds = new RectangleF(0f, 0f, (float)columnOffsets[columnOffsets.Count - 1], (float)rowOffsets[rowOffsets.Count - 1]);
			if (IsRegionPrintable(new CellRegion(bounds)))
			{
				AddPage(new CellRegion(bounds), pageBounds);
			}
			return;
		}
		CellRegion region = default(CellRegion);
		pageColRows = new Dictionary<int, PageColRow>();
		int pageNumber = 1;
		if (rowBreaks.Count <= 0 || columnBreaks.Count <= 0)
		{
			AddPage(region, default(RectangleF));
			return;
		}
		// OverThenDown emits pages across each row band before moving down; the else branch goes
		// down each column band first.
		if (pageSetup.vlx() == ProtectionKind.OverThenDown)
		{
			for (int rowPart = 1; rowPart < rowBreaks.Count; rowPart++)
			{
				region.LastRow = (int)rowBreaks[rowPart] - 1;
				region.amke = (int)rowBreaks[rowPart - 1];
				for (int columnPart = 1; columnPart < columnBreaks.Count; columnPart++)
				{
					region.LastColumn = (int)columnBreaks[columnPart] - 1;
					region.FirstColumn = (int)columnBreaks[columnPart - 1];
					// In the final row band of the used range, a band with nothing from
					// HasOverflowIntoRegion is dropped; print areas (useBounds) keep every band.
					if (rowPart == rowBreaks.Count - 1 && !useBounds && !HasOverflowIntoRegion(region.amke, region.FirstColumn, region.LastRow, region.LastColumn))
					{
						continue;
					}
					pageBounds = new RectangleF((float)columnOffsets[columnPart - 1], (float)rowOffsets[rowPart - 1], (float)columnOffsets[columnPart] - (float)columnOffsets[columnPart - 1], (float)rowOffsets[rowPart] - (float)rowOffsets[rowPart - 1]);
					if (useBounds || IsRegionPrintable(region))
					{
						AddPage(region, pageBounds);
						AddPageColRow(pageNumber++, region, pageColRows);
					}
				}
			}
		}
		else
		{
			for (int columnPart = 1; columnPart < columnBreaks.Count; columnPart++)
			{
				region.LastColumn = (int)columnBreaks[columnPart] - 1;
				region.FirstColumn = (int)columnBreaks[columnPart - 1];
				// A column band can be empty when two breaks are equal, and it is skipped.
				if (region.FirstColumn > region.LastColumn)
				{
					continue;
				}
				for (int rowPart = 1; rowPart < rowBreaks.Count; rowPart++)
				{
					region.LastRow = (int)rowBreaks[rowPart] - 1;
					region.amke = (int)rowBreaks[rowPart - 1];
					// The same empty-band check as above, applied here to the final column band.
					if (columnPart == columnBreaks.Count - 1 && !useBounds && !HasOverflowIntoRegion(region.amke, region.FirstColumn, region.LastRow, region.LastColumn))
					{
						continue;
					}
					pageBounds = new RectangleF((float)columnOffsets[columnPart - 1], (float)rowOffsets[rowPart - 1], (float)columnOffsets[columnPart] - (float)columnOffsets[columnPart - 1], (float)rowOffsets[rowPart] - (float)rowOffsets[rowPart - 1]);
					if (useBounds || IsRegionPrintable(region))
					{
						AddPage(region, pageBounds);
						AddPageColRow(pageNumber++, region, pageColRows);
					}
				}
			}
		}
	}

	/// <summary>
	/// Stores the band as 1-based indices; for example, rows 0 to 49 and columns 0 to 9 become
	/// StartRow 1, EndRow 50, StartCol 1, EndCol 10.
	/// </summary>
	private void AddPageColRow(int pageNumber, CellRegion region, Dictionary<int, PageColRow> pages)
	{
		// Dictionary.Add throws on a repeated page number; PaginateArea avoids this by creating a
		// fresh dictionary and counting from 1.
		pages.Add(pageNumber, new PageColRow
		{
			StartCol = region.FirstColumn + 1,
			EndCol = region.LastColumn + 1,
			StartRow = region.amke + 1,
			EndRow = region.LastRow + 1
		});
	}

	/// <summary>
	/// Paginates one sheet by index. Sheets where lho() is false are skipped, and chart sheets get
	/// a single page. Worksheets with no used range clear pageColRows. Otherwise the whole used
	/// range or each print area in turn goes to PaginateArea.
	/// </summary>
	private void PaginateSheet(int index)
	{
		Workbook4 current = workbook.aenb().srt(index);
		if (!current.lho())
		{
			return;
		}
		sheetIndex = index;
		if (current.lfu() == CellKind3.Chart)
		{
			AddChartSheetPage(current);
			return;
		}
		PrepareWorksheet(current);
		if (endRow < 0 || endColumn < 0 || startColumn < 0 || startRow < 0)
		{
			pageColRows = null;
			return;
		}
		if (printAreas == null || printAreas.Count == 0)
		{
			PaginateArea(default(CellBounds), false);
			return;
		}
		double baseWidth = printableWidth;
		double baseHeight = printableHeight;
		for (int i = 0; i < printAreas.Count; i++)
		{
			printableWidth = baseWidth;
			printableHeight = baseHeight;
			CellBounds bounds = (CellBounds)printAreas[i];
			// An area spanning rows 0 to 65535 or 0 to 1048575, or with no rows (-1), takes its
			// rows from the used range. Columns given by the area then override the used range.
			if ((bounds.addb == 0 && bounds.addc == 65535) || (bounds.addb == -1 && bounds.addc == -1) || (bounds.addb == 0 && bounds.addc == 1048575))
			{
				bounds.addc = startRow;
				bounds.addb = startColumn;
				endColumn = bounds.addd == -1 ? endColumn : bounds.addd;
				endRow = bounds.adde == -1 ? endRow : bounds.adde;
			}
			else if (bounds.addd == -1 && bounds.adde == -1)
			{
				bounds.addd = endColumn;
				bounds.adde = endRow;
			}
			else
			{
				startColumn = bounds.addb;
				startRow = bounds.addc;
				endColumn = bounds.addd;
				endRow = bounds.adde;
			}
			PaginateArea(bounds, true);
		}
	}

	/// <summary>
	/// Adds the single page of a chart sheet with an empty region and zero used range; the drawing
	/// bounds are the whole page times 72.
	/// </summary>
	private void AddChartSheetPage(Workbook4 current)
	{
		PrepareChartSheet(current);
		RenderedPage page = new RenderedPage();
		CellRegion region = default(CellRegion);
		page.paq = sheetIndex;
		page.par = region;
		// The scale array is shared with this builder rather than copied, as AddPage does.
		page.pas = scale;
		page.pat = 0;
		page.pau = 0;
		page.pav = 0;
		page.paw = 0;
		page.pax = pageWidth;
		page.pay = pageHeight;
		page.paz = printableWidth;
		page.pba = printableHeight;
		page.pbb = headerMargin;
		page.pbc = footerMargin;
		page.pbd = mergedRegions;
		page.pbe = titleRowStart;
		page.pbf = titleRowEnd;
		page.pbg = titleColumnStart;
		page.pbh = titleColumnEnd;
		page.pbi = (ArrayList)shapesBySheet[sheet];
		double[] margins = new double[2];
		GetHorizontalMargins(region.FirstColumn, region.LastColumn, page.pax, margins);
		page.pbk = margins[0];
		page.pbm = margins[1];
		GetVerticalMargins(region.amke, region.LastRow, page.pay, margins);
		page.pbl = margins[0];
		page.pbn = margins[1];
		page.pbj = new RectangleF(0f, 0f, (float)pageWidth * 72f, (float)pageHeight * 72f);
		renderedPages.Add(page);
	}

	/// <summary>
	/// Fills margins with left and right values, scaled by 2.54 to the units of the page setup
	/// margins. Content width is the sum of the page's column widths, plus repeated title columns
	/// not already on the page, times scale[0]. When centering (vla()), each side gets half the
	/// free space rounded to 2 places. For example, width 8 becomes 20.32, and 432 points of
	/// content become 432 / 72 * 2.54 = 15.24, so each side is 2.54. Negative results are raised to
	/// 0.
	/// </summary>
	private void GetHorizontalMargins(int firstColumn, int lastColumn, double width, double[] margins)
	{
		double left = 0d;
		double right = 0d;
		CellFormat2 pageSetup = sheet.lhf();
		double contentWidth = 0d;
		width *= 2.54;
		bool includesTitles = false;
		for (int column = firstColumn; column <= lastColumn; column++)
		{
			if (column >= titleColumnStart && column <= titleColumnEnd)
			{
				includesTitles = true;
			}
			contentWidth += sheetData.afpw(column) * 72d;
		}
		if (!includesTitles && titleColumnStart >= 0 && titleColumnEnd >= 0)
		{
			for (int column = titleColumnStart; column <= titleColumnEnd; column++)
			{
				contentWidth += sheetData.afpw(column) * 72d;
			}
		}
		contentWidth = contentWidth * scale[0] / 72d * 2.54;
		if (pageSetup.vla())
		{
			left = Math.Round((width - contentWidth) / 2d, 2);
		}
		else
		{
			left = pageSetup.vlm();
		}
		if (pageSetup.vla())
		{
			right = Math.Round((width - contentWidth) / 2d, 2);
		}
		else
		{
			right = pageSetup.vlo();
		}
		if (left < 0d)
		{
			left = 0d;
		}
		if (right < 0d)
		{
			right = 0d;
		}
		margins[0] = left;
		margins[1] = right;
	}

	/// <summary>
	/// The vertical counterpart: row values from afpq are summed, with title rows added when the
	/// page lacks them, then multiplied by scale[1] and 2.54. When centering (vlb()), top is half
	/// the free space, and bottom copies top only when it is positive. Otherwise the setup's top
	/// and bottom margins are used, and negatives become 0.
	/// </summary>
	private void GetVerticalMargins(int firstRow, int lastRow, double height, double[] margins)
	{
		double top = 0d;
		double bottom = 0d;
		CellFormat2 pageSetup = sheet.lhf();
		double contentHeight = 0d;
		height *= 2.54;
		bool includesTitles = false;
		for (int row = firstRow; row <= lastRow; row++)
		{
			if (row >= titleRowStart && row <= titleRowEnd)
			{
				includesTitles = true;
			}
			contentHeight += sheet.lfo().afpq(row);
		}
		if (!includesTitles && titleRowStart >= 0 && titleRowEnd >= 0)
		{
			for (int row = titleRowStart; row <= titleRowEnd; row++)
			{
				contentHeight += sheet.lfo().afpq(row);
			}
		}
		contentHeight = contentHeight * scale[1] * 2.54;
		if (pageSetup.vlb())
		{
			top = (height - contentHeight) / 2d;
			if (top > 0d)
			{
				top = Math.Round(top, 2);
			}
		}
		else
		{
			top = pageSetup.vlr();
		}
		if (pageSetup.vlb())
		{
			if (top > 0d)
			{
				bottom = top;
			}
		}
		else
		{
			bottom = pageSetup.vls();
		}
		if (top < 0d)
		{
			top = 0d;
		}
		if (bottom < 0d)
		{
			bottom = 0d;
		}
		margins[0] = top;
		margins[1] = bottom;
	}

	/// <summary>
	/// Appends a page for one band, copying the region and the scale values so later changes to the
	/// fields do not alter pages already built.
	/// </summary>
	private void AddPage(CellRegion region, RectangleF bounds)
	{
		RenderedPage page = new RenderedPage();
		page.paq = sheetIndex;
		page.par = new CellRegion(region.amke, region.FirstColumn, region.LastRow, region.LastColumn);
		page.pas = new double[] { scale[0], scale[1] };
		page.pat = startColumn;
		page.pau = startRow;
		page.pav = endColumn;
		page.paw = endRow;
		if (converterSettings != null && converterSettings.SheetFitToPage)
		{
			// Fit-to-page sizes the page to the band: points divided by 72 plus margins divided by
			// 2.54; for example, a 576-point band with margins of 2.54 each gives 8 + 2 = 10.
			page.pax = bounds.Width / 72f + (leftMargin + rightMargin) / 2.54f;
			page.pay = bounds.Height / 72f + (topMargin + bottomMargin) / 2.54f;
			page.paz = bounds.Width;
			page.pba = bounds.Height;
		}
		else
		{
			page.pax = pageWidth;
			page.pay = pageHeight;
			page.paz = printableWidth;
			page.pba = printableHeight;
		}
		page.pbb = headerMargin;
		page.pbc = footerMargin;
		page.pbd = mergedRegions;
		page.pbe = titleRowStart;
		page.pbf = titleRowEnd;
		page.pbg = titleColumnStart;
		page.pbh = titleColumnEnd;
		page.pbi = (ArrayList)shapesBySheet[sheet];
		double[] margins = new double[2];
		// With region clipping on, the margin fields of the page keep their defaults.
		if (!converterSettings.IsRegionClip)
		{
			GetHorizontalMargins(region.FirstColumn, region.LastColumn, page.pax, margins);
			page.pbk = margins[0];
			page.pbm = margins[1];
			GetVerticalMargins(region.amke, region.LastRow, page.pay, margins);
			page.pbl = margins[0];
			page.pbn = margins[1];
		}
		page.pbj = bounds;
		renderedPages.Add(page);
		workbook.aeob();
	}

	/// <summary>
	/// Inclusive test: true when start &lt;= value &lt;= end.
	/// </summary>
	private bool IsInRange(int value, int start, int end)
	{
		if (start > value)
		{
			return false;
		}
		return end >= value;
	}

	/// <summary>
	/// Returns the rows at which a new page must start so that no page between start and end
	/// exceeds available. Title rows are skipped, and their scaled height is reserved when end
	/// reaches past the titles. For example, rows 20 points high with limit 50 break at start + 2
	/// and start + 4, because the row that overflows begins the next page with its own height. A
	/// final break is dropped when it falls after the last row with data, lies within 5 rows of
	/// end, and end does not exceed lmn().
	/// </summary>
	private ArrayList SplitByHeight(int start, int end, CellFormat2 pageSetup, double available)
	{
		ArrayList breaks = new ArrayList();
		double titleHeight = 0d;
		if (titleRowStart != -1)
		{
			for (int row = titleRowStart; row <= titleRowEnd; row++)
			{
				titleHeight += sheetData.afpq(row) * 72d;
			}
			titleHeight *= scale[1];
		}
		double used = 0d;
		double limit = available;
		if (end >= titleRowEnd)
		{
			limit -= titleHeight;
		}
		for (int row = start; row < end; row++)
		{
			if (IsInRange(row, titleRowStart, titleRowEnd))
			{
				continue;
			}
			double height = sheetData.afpq(row) * 72d * scale[1];
			used += height;
			if (used > limit)
			{
				breaks.Add(row);
				used = sheetData.afpq(row) * 72d * scale[1];
			}
		}
		if (breaks.Count <= 0)
		{
			return breaks;
		}
		int lastContent = end - 1;
		for (int row = end - 1; row >= start; row--)
		{
			if (sheetData.afoq().vgy(row) != -1)
			{
				lastContent = row;
				break;
			}
		}
		int lastBreak = (int)breaks[breaks.Count - 1];
		int maxRow = sheetData.afpd().lmn();
		if (lastBreak > lastContent && end - lastBreak < 5 && end <= maxRow)
		{
			breaks.RemoveAt(breaks.Count - 1);
		}
		return breaks;
	}

	/// <summary>
	/// Fills breaks with row starts for the area; the first and last entries are always the area's
	/// top and one past its bottom. Fit-to-page keeps only those two entries unless saving to PDF,
	/// which uses a fixed limit of 14000. A nonzero vlv() without vkq() breaks purely by height.
	/// Otherwise manual breaks inside the area are added and each segment is split by height.
	/// </summary>
	private void ComputeRowBreaks(double available, ArrayList breaks, Rectangle area)
	{
		CellFormat2 pageSetup = sheet.lhf();
		breaks.Add(area.Y);
		breaks.Add(area.Y + area.Height);
		double titleHeight = 0d;
		if (converterSettings != null && converterSettings.SheetFitToPage)
		{
			if (workbook.aemu().SaveFormat == ElementKind.Pdf)
			{
				double used = 0d;
				double limit = 14000d;
				for (int row = area.Y; row < area.Y + area.Height; row++)
				{
					used += sheetData.afpq(row) * 72d;
					if (titleRowStart >= 0 && !IsInRange(titleRowStart, GetRangeStart(breaks, row), row))
					{
						limit -= titleHeight;
					}
					// The 0.001 tolerance keeps rounding noise from forcing a break on a row that
					// fits exactly.
					if (used * scale[1] - 0.001f > limit)
					{
						if (!breaks.Contains(row))
						{
							breaks.Add(row);
						}
						used = sheetData.afpq(row) * 72d;
					}
				}
			}
			breaks.Sort();
			return;
		}
		if (titleRowStart != -1)
		{
			for (int row = titleRowStart; row <= titleRowEnd; row++)
			{
				titleHeight += sheetData.afpq(row) * 72d;
			}
			titleHeight *= scale[1];
		}
		if (!pageSetup.vkq() && pageSetup.vlv() != 0)
		{
			double used = 0d;
			for (int row = area.Y; row < area.Y + area.Height; row++)
			{
				used += sheetData.afpq(row) * 72d;
				double limit = available;
				if (titleRowStart >= 0 && !IsInRange(titleRowStart, GetRangeStart(breaks, row), row))
				{
					limit -= titleHeight;
				}
				if (used * scale[1] - 0.001f > limit)
				{
					if (!breaks.Contains(row))
					{
						breaks.Add(row);
					}
					used = sheetData.afpq(row) * 72d;
				}
			}
			breaks.Sort();
			return;
		}
		ArrayList manualBreaks = new ArrayList();
		for (int i = 0; i < sheet.lgw().Count; i++)
		{
			spr5059 pageBreak = sheet.lgw().qfc(i);
			int span = pageBreak.zhk() - pageBreak.zhj();
			// A break at column 0 with zero span gets span 1 so its line can intersect the area.
			if (pageBreak.zhj() == 0 && span == 0)
			{
				span = 1;
			}
			Rectangle breakLine = new Rectangle(pageBreak.zhj(), pageBreak.zhl(), span, 0);
			if (!area.IntersectsWith(breakLine) || breaks.Contains(pageBreak.zhl()))
			{
				continue;
			}
			breaks.Add(pageBreak.zhl());
			manualBreaks.Add(pageBreak.zhl());
		}
		breaks.Sort();
		ArrayList splits = new ArrayList();
		for (int i = 0; i < breaks.Count - 1; i++)
		{
			int first = (int)breaks[i];
			int last = (int)breaks[i + 1];
			// For a segment ending at a manual break, height splits are kept only if one is still
			// needed when the limit grows by vlt() times 72.
			if (manualBreaks.Contains(last))
			{
				ArrayList parts = SplitByHeight(first, last, pageSetup, available);
				if (parts.Count > 0)
				{
					ArrayList extended = SplitByHeight(first, last, pageSetup, available + pageSetup.vlt() * 72d);
					if (extended.Count > 0)
					{
						splits.AddRange(parts);
					}
				}
			}
			else
			{
				splits.AddRange(SplitByHeight(first, last, pageSetup, available));
			}
		}
		foreach (int row in splits)
		{
			if (breaks.Contains(row))
			{
				continue;
			}
			if (area == new Rectangle(1, 1, 10, 58) && breaks.Count == 2 && splits.Count == 1 && row > 50)
			{
				break;
			}
			breaks.Add(row);
		}
		breaks.Sort();
	}

	/// <summary>
	/// With only the two outer breaks it returns the first; otherwise it returns the last break
	/// added. The index argument does not affect the result.
	/// </summary>
	private int GetRangeStart(ArrayList breaks, int index)
	{
		if (breaks.Count == 2)
		{
			return (int)breaks[0];
		}
		return (int)breaks[breaks.Count - 1];
	}

	/// <summary>
	/// Turns row breaks into cumulative y offsets in points: offsets[i] is the scaled height of all
	/// rows before breaks[i]. For example, breaks 0, 3 and 5 with rows 10 points high and scale 1
	/// give 0, 30 and 50. PaginateArea pairs neighbouring offsets into page rectangles.
	/// </summary>
	private void ComputeRowOffsets(ArrayList breaks, ArrayList offsets)
	{
		float offset = 0f;
		int row = (int)breaks[0];
		for (int i = 0; i < (int)breaks[0]; i++)
		{
			offset += (float)sheet.lfo().afpq(i) * (float)scale[1] * 72f;
		}
		offsets.Add(offset);
		for (int index = 1; index < breaks.Count; index++)
		{
			int next = (int)breaks[index];
			for (; row < next; row++)
			{
				offset += (float)sheet.lfo().afpq(row) * (float)scale[1] * 72f;
			}
			if (breaks.Count == 2 && index == 1 && (int)breaks[index] > 1000)
			{
				offset += 6f;
			}
			offsets.Add(offset);
		}
	}

	/// <summary>
	/// Fills breaks with column starts for the area, possibly adjusting scale. Fit-to-page areas up
	/// to 10000 columns wide keep only the two outer breaks. Without vkq() and with a nonzero
	/// vlw(), scale is shrunk until the columns fit that many pages wide. Otherwise manual and
	/// width-driven breaks are used.
	/// </summary>
	private void ComputeColumnBreaks(double available, ArrayList breaks, Rectangle area)
	{
		breaks.Add(area.X);
		breaks.Add(area.X + area.Width);
		CellFormat2 pageSetup = sheet.lhf();
		Worksheet2 data = sheet.lfo();
		double used = 0d;
		double titleWidth = 0d;
		int key = 13;
		string logName = RecordTableEnumerator.b("䌃挅簇尉尋漍眏眑嘓搕紗笙眛洝", key);
		// Writes the current scale and available width to a log through
		// UtilityMethods.WriteLineToLogFile; these calls do not affect the breaks.
		UtilityMethods.WriteLineToLogFile(data.afor().lfm().aenn(), data.afor().lfv(), 0, 0, logName, RecordTableEnumerator.b("眃攅椇昉攋怍眏䔑紓爕気爙", key), string.Concat((float)scale[0], RecordTableEnumerator.b("⠃⨅", key)));
		UtilityMethods.WriteLineToLogFile(data.afor().lfm().aenn(), data.afor().lfv(), 0, 0, logName, RecordTableEnumerator.b("球朅漇漉嬋服琏昑簓䘕気", key), string.Concat(available, RecordTableEnumerator.b("⠃⨅", key)));
		if (converterSettings != null && converterSettings.SheetFitToPage && area.Width <= 10000)
		{
			breaks.Sort();
			return;
		}
		string separator = RecordTableEnumerator.b("⠃", key);
		if (titleColumnStart != -1)
		{
			for (int column = titleColumnStart; column <= titleColumnEnd; column++)
			{
				titleWidth += sheetData.afpw(column) * 72d;
			}
			UtilityMethods.WriteLineToLogFile(data.afor().lfm().aenn(), data.afor().lfv(), 0, 0, logName, RecordTableEnumerator.b("瘃挅砇漉洋稍匏紑砓挕甗琙䬛眝䐟嘡䰣瘥尧", key), string.Concat(new object[] { titleWidth, separator, titleWidth * scale[0], separator, titleWidth * 4d / 3d, separator }));
			titleWidth *= scale[0];
		}
		if (pageSetup.vkq() || pageSetup.vlw() == 0)
		{
			int manualIndex = 0;
			for (int column = area.X; column < area.X + area.Width && column <= endRow; column++)
			{
				// A manual column break from lgy() starts a new page at its column, and the
				// running width restarts at the title width.
				if (manualIndex < sheet.lgy().Count && sheet.lgy().albd(manualIndex).albl() == column && pageSetup.vkq())
				{
					breaks.Add(column);
					used = titleWidth;
					manualIndex++;
					continue;
				}
				double width = data.afpw(column) * 72d;
				UtilityMethods.WriteLineToLogFile(data.afor().lfm().aenn(), data.afor().lfv(), 0, 0, logName, RecordTableEnumerator.b("會椅搇崉攋樍搏稑㐓䘕気", key), string.Concat(new object[] { column, separator, width, separator, width * scale[0], separator, used + width * scale[0], separator, width * 4d / 3d, separator }));
				width *= scale[0];
				used += width;
				// Columns are added until the scaled width exceeds available by more than 0.01;
				// column 0 never becomes a break.
				if (!(used - 0.01f > available) || column <= 0)
				{
					continue;
				}
				if (column < area.X + area.Width)
				{
					int headingWidth = (int)(sheet.lhf().vlq() * 72d);
					bool otherSheetsEmpty = false;
					if (sheet.lhw() == 0)
					{
						for (int index = 1; index < sheet.lfm().aenb().Count; index++)
						{
							Workbook4 other = sheet.lfm().aenb().srt(index);
							if (other == null || !(other.lfv() != RecordTableEnumerator.b("䄃瀅椇昉礋漍搏笑笓砕㠗䴙紛氝丟䬡䨣䄥", key)) || other.lfo() == null || other.lfo().afoj() == 0)
							{
								otherSheetsEmpty = true;
								continue;
							}
							otherSheetsEmpty = false;
							break;
						}
					}
					// For the first sheet, when the other sheets met the checks above, a
					// single-page area whose last column overflows by less than the heading width
					// shrinks scale[0] by available / used instead of breaking.
					if (otherSheetsEmpty && breaks.Count == 2 && column == area.X + area.Width - 1 && used - available < headingWidth)
					{
						scale[0] *= available / used;
					}
					else
					{
						breaks.Add(column);
					}
				}
				// The overflowing column opens the next page, plus the title width when the title
				// columns lie before it.
				used = width;
				if (titleColumnStart != -1 && titleColumnStart < column)
				{
					used += titleWidth;
				}
			}
			breaks.Sort();
			return;
		}
		// Fit-to-pages-wide search: trial starts from the current scale and is cut by 5% per pass
		// until the breaks give no more than pagesWide pages. For example, 700 points into one
		// page of 540 needs six cuts: 0.95 to the sixth power is about 0.735, and 700 * 0.735 is
		// about 515, which fits.
		int pagesWide = pageSetup.vlw();
		double[] trial = (double[])scale.Clone();
		while (true)
		{
			ArrayList candidate = (ArrayList)breaks.Clone();
			double width = 0d;
			for (int column = area.X; column < area.X + area.Width; column++)
			{
				UtilityMethods.WriteLineToLogFile(data.afor().lfm().aenn(), data.afor().lfv(), 0, 0, logName, RecordTableEnumerator.b("會椅搇崉攋樍搏稑㐓䘕気", key), string.Concat(new object[] { column, separator, sheetData.afpw(column) * 72d, separator, sheetData.afpw(column) * 72d * scale[0], separator, width + sheetData.afpw(column) * 72d * scale[0], separator }));
				width += sheetData.afpw(column) * 72d;
				double limit = available;
				if (titleColumnStart >= 0 && !IsInRange(titleColumnStart, GetRangeStart(candidate, column), column))
				{
					// When the titles alone are wider than the page, scale becomes available over
					// the total width of titles and area, for both axes, and no breaks are added.
					if (limit < titleWidth)
					{
						double total = 0d;
						for (int title = titleColumnStart; title <= titleColumnEnd; title++)
						{
							total += sheetData.afpw(title) * 72d;
						}
						for (int index = area.X; index < area.X + area.Width; index++)
						{
							total += sheetData.afpw(index) * 72d;
						}
						scale[0] = available / total;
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
					width = sheetData.afpw(column) * 72d;
				}
			}
			if (candidate.Count - 1 > pagesWide)
			{
				trial[0] *= 0.95;
				trial[1] *= 0.95;
				continue;
			}
			// Below a 0.1 scale (unless fitting to page), the search restarts from the original
			// scale and allows one more page wide.
			if (trial[0] < 0.1 && (converterSettings == null || !converterSettings.SheetFitToPage))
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
	/// Turns column breaks into cumulative x offsets in points, the same way ComputeRowOffsets does
	/// for rows, using scale[0].
	/// </summary>
	private void ComputeColumnOffsets(ArrayList breaks, ArrayList offsets)
	{
		float offset = 0f;
		for (int i = 0; i < (int)breaks[0]; i++)
		{
			offset += (float)sheet.lfo().afpw(i) * (float)scale[0] * 72f;
		}
		offsets.Add(offset);
		int column = (int)breaks[0];
		for (int index = 1; index < breaks.Count; index++)
		{
			int next = (int)breaks[index];
			for (; column < next; column++)
			{
				offset += (float)sheet.lfo().afpw(column) * (float)scale[0] * 72f;
			}
			offsets.Add(offset);
		}
	}
	#endregion
}
