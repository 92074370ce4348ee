/*
 * Builds per-cell style grids for table rendering. TryReadCell turns one style source into an
 * optional fill, an optional text style and eight optional border brushes. FillRowCells and
 * FillColumnCells apply that result to every second row or column in a range, and pick outer or
 * inside border brushes by looking at neighbouring cells. FillMergedCells applies it to the
 * outline of a single merged cell. Every write skips null values, so successive calls into the
 * same caller-owned arrays layer over what earlier calls left. The last index of borders selects
 * the vertical edge (0), horizontal edge (1), diagonal down (2) or diagonal up (3).
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal sealed partial class DefaultTable : ChartElementBase, ITable
{
	/// <summary>
	/// Visits rows firstRow, firstRow+2 and so on below endRow, so one call covers one band of
	/// alternating rows; with firstRow 1 and endRow 6 it visits rows 1, 3 and 5. Within a row it
	/// advances by column span, so each cell is styled once, at its top-left slot.
	/// </summary>
	private void FillRowCells(int firstRow, int endRow, CellBody[,] bodies, CellTextStyle[,] textStyles, BrushStyle[,,] borders, CellBody body, CellTextStyle textStyle, BrushStyle left, BrushStyle top, BrushStyle right, BrushStyle bottom, BrushStyle insideHorizontal, BrushStyle insideVertical, BrushStyle diagonalDown, BrushStyle diagonalUp)
	{
		int count = ((ITable)this).ColumnsList.Count;
		int count2 = ((ITable)this).TableRows.Count;
		// Compared with the FirstRowIndex of cells in neighbouring columns, to tell whether a
		// neighbour starts on a row of the same parity as this band.
		int parity = firstRow & 1;
		// Holds the last visited row, which is two rows up; it is null on the first pass, so the
		// first visited row always gets the top brush.
		TableRow previousRow = null;
		int rowIndex = firstRow;
		while (rowIndex < endRow)
		{
			TableRow tableRow = Rows.bfit(rowIndex);
			int columnIndex = 0;
			while (columnIndex < count)
			{
				Cell cell = tableRow.bxi(columnIndex);
				// Skips cells covered by another cell's merge, and cells whose row span would
				// cross endRow. For covered cells the step is the origin's ColSpan, which jumps
				// past the rest of the merged block.
				if (cell.MergedTo != null || rowIndex + cell.RowSpan > endRow)
				{
					columnIndex += (cell.MergedTo != null) ? cell.MergedTo.ColSpan : cell.ColSpan;
					continue;
				}
				int rowSpan = cell.RowSpan;
				int colSpan = cell.ColSpan;
				for (int offset = 0; offset < colSpan; offset++)
				{
					// The inside brush is used when the previous visited row's cell in this column
					// has an even RowSpan; otherwise the top brush is used.
					if (previousRow != null && (previousRow[columnIndex + offset].RowSpan & 1) != 1)
					{
						if (insideHorizontal != null)
						{
							borders[rowIndex, columnIndex + offset, 1] = insideHorizontal;
						}
					}
					else if (top != null)
					{
						borders[rowIndex, columnIndex + offset, 1] = top;
					}
					// A bottom edge is written only for odd row spans, at horizontal slot
					// rowIndex+rowSpan. That slot can equal the row count, so the array needs one
					// row more than the table.
					if (bottom != null && (rowSpan & 1) == 1)
					{
						borders[rowIndex + rowSpan, columnIndex + offset, 1] = bottom;
					}
				}
				// These are the columns just outside the cell's span, or null at the table's left
				// or right edge.
				TableColumn previousColumn = (columnIndex > 0) ? aesy.bfds(columnIndex - 1) : null;
				TableColumn nextColumn = (columnIndex + colSpan < count) ? aesy.bfds(columnIndex + colSpan) : null;
				for (int offset = 0; offset < rowSpan; offset++)
				{
					// The left edge takes the inside brush when the previous column's cell at that
					// row starts on a row of the band's parity; otherwise it takes the left brush.
					if (previousColumn != null && (previousColumn[rowIndex + offset].FirstRowIndex & 1) == parity)
					{
						if (insideVertical != null)
						{
							borders[rowIndex + offset, columnIndex, 0] = insideVertical;
						}
					}
					else if (left != null)
					{
						borders[rowIndex + offset, columnIndex, 0] = left;
					}
					// The right edge is written at the table's last column, or where the next
					// column's cell starts on a row of the other parity. For a cell over columns
					// 0–1 of a 3-column table, the slot written is vertical edge 2.
					if (right != null && (nextColumn == null || (nextColumn[rowIndex + offset].FirstRowIndex & 1) != parity))
					{
						borders[rowIndex + offset, columnIndex + colSpan, 0] = right;
					}
				}
				// The body and text style live only at the cell's top-left slot; the other
				// positions a merged cell covers stay untouched.
				if (body != null)
				{
					bodies[rowIndex, columnIndex] = body;
				}
				if (textStyle != null)
				{
					textStyles[rowIndex, columnIndex] = textStyle;
				}
				if (diagonalDown != null)
				{
					borders[rowIndex, columnIndex, 2] = diagonalDown;
				}
				if (diagonalUp != null)
				{
					borders[rowIndex, columnIndex, 3] = diagonalUp;
				}
				columnIndex += colSpan;
			}
			previousRow = tableRow;
			// Steps by two so that the rows in between are left for a call with the other parity.
			rowIndex += 2;
		}
	}

	/// <summary>
	/// Mirrors FillRowCells with rows and columns swapped. It visits every second column from
	/// firstColumn and steps down by RowSpan. The inside-vertical brush depends on the previous
	/// visited column's ColSpan, and the inside-horizontal and bottom brushes depend on the
	/// FirstColumnIndex parity of the cells above and below.
	/// </summary>
	private void FillColumnCells(int firstColumn, int endColumn, CellBody[,] bodies, CellTextStyle[,] textStyles, BrushStyle[,,] borders, CellBody body, CellTextStyle textStyle, BrushStyle left, BrushStyle top, BrushStyle right, BrushStyle bottom, BrushStyle insideHorizontal, BrushStyle insideVertical, BrushStyle diagonalDown, BrushStyle diagonalUp)
	{
		int count = ((ITable)this).TableRows.Count;
		int count2 = ((ITable)this).ColumnsList.Count;
		int parity = firstColumn & 1;
		TableColumn previousColumn = null;
		int columnIndex = firstColumn;
		while (columnIndex < endColumn)
		{
			TableColumn tableColumn = aesy.bfds(columnIndex);
			int rowIndex = 0;
			while (rowIndex < count)
			{
				Cell cell = tableColumn.bxi(rowIndex);
				// Skips covered cells by the origin's RowSpan, and skips cells whose column span
				// would cross endColumn.
				if (cell.MergedTo != null || columnIndex + cell.ColSpan > endColumn)
				{
					rowIndex += (cell.MergedTo != null) ? cell.MergedTo.RowSpan : cell.RowSpan;
					continue;
				}
				int colSpan = cell.ColSpan;
				int rowSpan = cell.RowSpan;
				for (int offset = 0; offset < rowSpan; offset++)
				{
					if (previousColumn != null && (previousColumn[rowIndex + offset].ColSpan & 1) != 1)
					{
						if (insideVertical != null)
						{
							borders[rowIndex + offset, columnIndex, 0] = insideVertical;
						}
					}
					else if (left != null)
					{
						borders[rowIndex + offset, columnIndex, 0] = left;
					}
					// A right edge is written only for odd column spans, at vertical slot
					// columnIndex+colSpan, which can equal the column count.
					if (right != null && (colSpan & 1) == 1)
					{
						borders[rowIndex + offset, columnIndex + colSpan, 0] = right;
					}
				}
				TableRow previousRow = (rowIndex > 0) ? Rows.bfit(rowIndex - 1) : null;
				TableRow nextRow = (rowIndex + rowSpan < count) ? Rows.bfit(rowIndex + rowSpan) : null;
				for (int offset = 0; offset < colSpan; offset++)
				{
					if (previousRow != null && (previousRow[columnIndex + offset].FirstColumnIndex & 1) == parity)
					{
						if (insideHorizontal != null)
						{
							borders[rowIndex, columnIndex + offset, 1] = insideHorizontal;
						}
					}
					else if (top != null)
					{
						borders[rowIndex, columnIndex + offset, 1] = top;
					}
					if (bottom != null && (nextRow == null || (nextRow[columnIndex + offset].FirstColumnIndex & 1) != parity))
					{
						borders[rowIndex + rowSpan, columnIndex + offset, 1] = bottom;
					}
				}
				if (body != null)
				{
					bodies[rowIndex, columnIndex] = body;
				}
				if (textStyle != null)
				{
					textStyles[rowIndex, columnIndex] = textStyle;
				}
				if (diagonalDown != null)
				{
					borders[rowIndex, columnIndex, 2] = diagonalDown;
				}
				if (diagonalUp != null)
				{
					borders[rowIndex, columnIndex, 3] = diagonalUp;
				}
				rowIndex += rowSpan;
			}
			previousColumn = tableColumn;
			columnIndex += 2;
		}
	}

	/// <summary>
	/// Does nothing when TryReadCell produces nothing. Only the outer and diagonal brushes are
	/// applied; the inside brushes it reads are ignored here.
	/// </summary>
	private void FillMergedCells(int rowIndex, int columnIndex, CellBody[,] bodies, CellTextStyle[,] textStyles, BrushStyle[,,] borders, TableStyleSource source, CellTextStyle textStyle, ActiveSlide slide, RenderContext4 context, Theme theme, GraphicFrame frame)
	{
		CellBody body;
		CellTextStyle cellTextStyle;
		BrushStyle left;
		BrushStyle top;
		BrushStyle right;
		BrushStyle bottom;
		BrushStyle insideHorizontal;
		BrushStyle insideVertical;
		BrushStyle diagonalDown;
		BrushStyle diagonalUp;
		if (!TryReadCell(source, textStyle, slide, context, theme, frame, out body, out cellTextStyle, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp))
		{
			return;
		}
		// The indexer takes the column first. Moving to the origin lets any position inside a
		// merge style the whole cell. Example: a position at row 2, column 3, inside a 2×2 cell
		// that starts at row 1, column 2, gets top edges at row 1, bottom edges at row 3, left
		// edges at column 2 and right edges at column 4.
		Cell cell = ((ITable)this)[columnIndex, rowIndex];
		columnIndex = cell.FirstColumnIndex;
		rowIndex = cell.FirstRowIndex;
		for (int offset = 0; offset < cell.ColSpan; offset++)
		{
			if (top != null)
			{
				borders[rowIndex, columnIndex + offset, 1] = top;
			}
			if (bottom != null)
			{
				borders[rowIndex + cell.RowSpan, columnIndex + offset, 1] = bottom;
			}
		}
		for (int offset = 0; offset < cell.RowSpan; offset++)
		{
			if (left != null)
			{
				borders[rowIndex + offset, columnIndex, 0] = left;
			}
			if (right != null)
			{
				borders[rowIndex + offset, columnIndex + cell.ColSpan, 0] = right;
			}
		}
		if (body != null)
		{
			bodies[rowIndex, columnIndex] = body;
		}
		if (cellTextStyle != null)
		{
			textStyles[rowIndex, columnIndex] = cellTextStyle;
		}
		if (diagonalDown != null)
		{
			borders[rowIndex, columnIndex, 2] = diagonalDown;
		}
		if (diagonalUp != null)
		{
			borders[rowIndex, columnIndex, 3] = diagonalUp;
		}
	}

	/// <summary>
	/// Returns every output as null unless its entry in source is active. Each brush is built with
	/// its own BorderContext and a single-element array.
	/// </summary>
	internal static bool TryReadCell(TableStyleSource source, CellTextStyle textStyle, ActiveSlide slide, RenderContext4 context, Theme theme, GraphicFrame frame, out CellBody body, out CellTextStyle cellTextStyle, out BrushStyle left, out BrushStyle top, out BrushStyle right, out BrushStyle bottom, out BrushStyle insideHorizontal, out BrushStyle insideVertical, out BrushStyle diagonalDown, out BrushStyle diagonalUp)
	{
		bool result = false;
		body = null;
		cellTextStyle = null;
		left = null;
		top = null;
		right = null;
		bottom = null;
		insideHorizontal = null;
		insideVertical = null;
		diagonalDown = null;
		diagonalUp = null;
		// A fill is produced only when fqp is nonzero.
		if (source.aqaq.fqp != 0)
		{
			BorderContext bodyContext = new BorderContext(frame, null, null, slide, context);
			FillBinding[] fills = new FillBinding[1];
			fills[0] = source.aqaq.fqu(slide, theme);
			body = new CellBody(bodyContext, fills);
			result = true;
		}
		// Each border is gated on its own arzi being nonzero. aqah maps to left, aqaj to top, aqai
		// to right, aqak to bottom, aqal to inside horizontal, aqam to inside vertical, and aqan
		// and aqao to the two diagonals.
		if (source.aqah.arzi != 0)
		{
			BorderContext leftContext = new BorderContext(frame, null, null, slide, context);
			BorderLine[] lines = new BorderLine[1];
			lines[0] = source.aqah.arzn(slide, theme);
			left = new BrushStyle(leftContext, lines);
			result = true;
		}
		if (source.aqaj.arzi != 0)
		{
			BorderContext topContext = new BorderContext(frame, null, null, slide, context);
			BorderLine[] lines2 = new BorderLine[1];
			lines2[0] = source.aqaj.arzn(slide, theme);
			top = new BrushStyle(topContext, lines2);
			result = true;
		}
		if (source.aqai.arzi != 0)
		{
			BorderContext rightContext = new BorderContext(frame, null, null, slide, context);
			BorderLine[] lines3 = new BorderLine[1];
			lines3[0] = source.aqai.arzn(slide, theme);
			right = new BrushStyle(rightContext, lines3);
			result = true;
		}
		if (source.aqak.arzi != 0)
		{
			BorderContext bottomContext = new BorderContext(frame, null, null, slide, context);
			BorderLine[] lines4 = new BorderLine[1];
			lines4[0] = source.aqak.arzn(slide, theme);
			bottom = new BrushStyle(bottomContext, lines4);
			result = true;
		}
		if (source.aqal.arzi != 0)
		{
			BorderContext insideHorizontalContext = new BorderContext(frame, null, null, slide, context);
			BorderLine[] lines5 = new BorderLine[1];
			lines5[0] = source.aqal.arzn(slide, theme);
			insideHorizontal = new BrushStyle(insideHorizontalContext, lines5);
			result = true;
		}
		if (source.aqam.arzi != 0)
		{
			BorderContext insideVerticalContext = new BorderContext(frame, null, null, slide, context);
			BorderLine[] lines6 = new BorderLine[1];
			lines6[0] = source.aqam.arzn(slide, theme);
			insideVertical = new BrushStyle(insideVerticalContext, lines6);
			result = true;
		}
		if (source.aqan.arzi != 0)
		{
			BorderContext diagonalDownContext = new BorderContext(frame, null, null, slide, context);
			BorderLine[] lines7 = new BorderLine[1];
			lines7[0] = source.aqan.arzn(slide, theme);
			diagonalDown = new BrushStyle(diagonalDownContext, lines7);
			result = true;
		}
		if (source.aqao.arzi != 0)
		{
			BorderContext diagonalUpContext = new BorderContext(frame, null, null, slide, context);
			BorderLine[] lines8 = new BorderLine[1];
			lines8[0] = source.aqao.arzn(slide, theme);
			diagonalUp = new BrushStyle(diagonalUpContext, lines8);
			result = true;
		}
		// textStyle is dereferenced here, so it must not be null. When active, the same object is
		// passed out unchanged.
		if (textStyle.pns != 0)
		{
			cellTextStyle = textStyle;
			result = true;
		}
		// Is true if at least one output was set; a false result means all outputs are null.
		return result;
	}
}
