/*
 * Draws a table in layers: the table background first, then each cell's fill and diagonals, then
 * joined horizontal and vertical border lines, and each cell's text last so it sits on top.
 * BuildCellGrid fills three grids (borders, fills and text styles), and every later pass reads
 * them. The borders grid is indexed up to rowCount and columnCount, which holds the bottom and
 * right edges. Each border pass joins neighbouring edges that share the same BrushStyle reference
 * into one line, and a shared spans array lets it step over merged cells.
 */
using System;
using System.Drawing;

internal sealed partial class DefaultTable : ChartElementBase, Spire.Presentation.ITable
{
	internal override void Draw(RenderContext2 renderer, RenderContext4 context)
	{
		// Hidden tables draw nothing.
		if (IsHidden)
			return;
		Spire.Presentation.Drawing.GraphicFrame graphicFrame = this.bql();
		float left = graphicFrame.Left;
		float top = graphicFrame.Top;
		float width = graphicFrame.Width;
		float height = graphicFrame.Height;
		// A frame with any NaN position or size cannot be placed, so drawing stops before any
		// camera is set.
		if (float.IsNaN(left) || float.IsNaN(top) || float.IsNaN(width) || float.IsNaN(height))
		{
			return;
		}
		// The frame camera, moved by left and top, makes every later coordinate relative to the
		// table's corner. It is set again after each cell's text camera.
		Camera frameCamera = Spire.Presentation.Shape.bqb(graphicFrame);
		frameCamera.__n2c624232cdd221771294dfbb(left, top);
		renderer.fzh(frameCamera);
		int rowCount = this.Rows.Count;
		int columnCount = this.aesy.Count;
		Spire.Presentation.ActiveSlide slide = this.Slide;
		Spire.Presentation.Theme theme = slide.Theme;
		new Spire.Presentation.Drawing.ColorFormat.ColorAdjuster(1f, 1f, 1f);
		new Spire.Presentation.Drawing.ColorFormat.ColorAdjuster(0f, 0f, 0f);
		TableStyleSet tableStyle = this.style;
		CellBody background = null;
		// A background exists only when a style is present and its fqp flag is nonzero. Otherwise
		// it stays null, and cells without their own fill get no fill.
		if (tableStyle != null && (sbyte)tableStyle.agru.arzp.fqp != 0)
		{
			// The frame is placed at the origin because the camera already carries the table's
			// offset.
			BorderContext border = new BorderContext(new Spire.Presentation.Drawing.GraphicFrame(0f, 0f, graphicFrame.Width, graphicFrame.Height, graphicFrame.IsFlipX, graphicFrame.IsFlipY, graphicFrame.Rotation), null, null, slide, context);
			background = new CellBody(border, new FillBinding[] { tableStyle.agru.arzp.fqu(slide, theme) });
		}
		// Fills the whole table rectangle once, with a null BrushStyle.
		renderer.__n5feceb66ffc86f38d952786c(new RectangleF(0f, 0f, graphicFrame.Width, graphicFrame.Height), (BrushStyle)null, background);
		BrushStyle[,,] borders;
		CellBody[,] fills;
		CellTextStyle[,] textStyles;
		// In borders[r, c, k], k 0 is read for vertical lines, k 1 for horizontal lines, and k 2
		// and k 3 for the two diagonals.
		this.BuildCellGrid(renderer.fzg(), context, out borders, out fills, out textStyles);
		int stringKey = 7;

		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			Spire.Presentation.TableRow tableRow = this.Rows.bfit(rowIndex);
			for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				Spire.Presentation.Cell cell = tableRow.bxi(columnIndex);
				// Only cells whose first paragraph is right-aligned and whose text starts with the
				// looked-up marker are adjusted. All other cells keep their text.
				if (cell.TextFrame.Paragraphs.Count <= 0
					|| cell.TextFrame.Paragraphs[0].Alignment != Spire.Presentation.TextAlignmentType.Right
					|| !cell.TextFrame.Text.StartsWith(Spire.Presentation.Collections.TextLineFormatCollection.b("⌂", stringKey)))
				{
					continue;
				}
				// The width is measured before the leading spaces are trimmed. The text is then
				// laid out again in the cell width minus both margins and measured a second time.
				float originalWidth = (cell.TextFrame as ActiveSlideWriter).atnm.akmn();
				cell.TextFrame.Text = cell.TextFrame.Text.TrimStart(' ');
				(cell.TextFrame as ActiveSlideWriter).atoe((float)(cell.Width - cell.MarginLeft - cell.MarginRight), 0f, textStyles[rowIndex, columnIndex], context);
				float trimmedWidth = (cell.TextFrame as ActiveSlideWriter).atnm.akmn();
				// An unchanged width means the spaces made no difference, so no padding is added.
				if (trimmedWidth == originalWidth)
				{
					continue;
				}
				// Prepends the marker once for each step of the shrink ratio above one, rounded
				// up. For example, 30 over 20 gives 0.5, so one copy is added; 70 over 20 gives
				// 2.5, so three copies are added.
				for (int padding = 0; padding < originalWidth / trimmedWidth - 1f; padding++)
				{
					cell.TextFrame.Text = string.Concat(Spire.Presentation.Collections.TextLineFormatCollection.b("ं", stringKey), cell.TextFrame.Text);
				}
			}
		}
		// Runs only after all padded texts are set, with the same text styles.
		this.aeti(textStyles, context);

		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			Spire.Presentation.TableRow tableRow = this.Rows.bfit(rowIndex);
			for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				Spire.Presentation.Cell cell = tableRow.bxi(columnIndex);
				// Cells with MergedTo set get no fill, diagonals or text of their own.
				if (cell.MergedTo != null)
				{
					continue;
				}
				Spire.Presentation.Drawing.GraphicFrame cellFrame = new Spire.Presentation.Drawing.GraphicFrame(cell.OffsetX, cell.OffsetY, cell.Width, cell.Height, false, false, 0f);
				RectangleF cellRect = cellFrame.Rectangle;
				CellBody fill = fills[rowIndex, columnIndex];
				// A cell with no fill of its own falls back to the table background, which may be
				// null. A cell's own fill is rebound to the cell's frame through dxd.
				if (fill == null)
				{
					fill = background;
				}
				else
				{
					fill = fill.dxd(cellFrame);
				}
				renderer.__n5feceb66ffc86f38d952786c(cellRect, (BrushStyle)null, fill);
				// Index 2 runs from top-left to bottom-right, and index 3 from top-right to
				// bottom-left.
				BrushStyle diagonal = borders[rowIndex, columnIndex, 2];
				if (diagonal != null)
				{
					renderer.__n5feceb66ffc86f38d952786c(diagonal, new PointF[]
					{
						new PointF(cellRect.Left, cellRect.Top),
						new PointF(cellRect.Right, cellRect.Bottom)
					});
				}
				diagonal = borders[rowIndex, columnIndex, 3];
				if (diagonal != null)
				{
					renderer.__n5feceb66ffc86f38d952786c(diagonal, new PointF[]
					{
						new PointF(cellRect.Right, cellRect.Top),
						new PointF(cellRect.Left, cellRect.Bottom)
					});
				}
			}
		}

		// spans[i] holds the span of the cell that began at position i in the previous row, or the
		// previous column in the vertical passes. The inner loops therefore visit only positions
		// where an edge can change. The array is sized for both directions.
		int[] spans = new int[Math.Max(rowCount, columnCount) + 1];
		// Starting at columnCount makes row 0 treat the row before it as one span, so only its own
		// cell ends are checked.
		spans[0] = columnCount;
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			Spire.Presentation.TableRow tableRow = this.Rows.bfit(rowIndex);
			int column = 0;
			int next = spans[0];
			int start = 0;
			Spire.Presentation.Cell cell = tableRow.bxi(column);
			BrushStyle current = cell.MergedTo == null ? borders[rowIndex, 0, 1] : null;
			while (column < columnCount)
			{
				cell = tableRow.bxi(column);
				int first = column;
				// A merged cell records its span and jumps past it. The open run is dropped
				// without being drawn, which leaves a gap in the line.
				if (cell.MergedTo != null)
				{
					spans[column] = tableRow[column].ColSpan;
					column += spans[column];
					current = null;
					next = column;
					continue;
				}
				int end = column + cell.ColSpan;
				BrushStyle candidate;
				// Visits the previous row's boundaries that fall inside this cell, before the
				// cell's own end boundary is checked.
				while (next < end)
				{
					column = next;
					candidate = borders[rowIndex, column, 1];
					// Runs are joined by reference equality. A change draws the finished run along
					// the row's bxc, from the start column's bxc to this column's bxc, and then
					// opens a new run.
					if (!object.ReferenceEquals(candidate, current))
					{
						if (current != null)
						{
							renderer.__n5feceb66ffc86f38d952786c(current, new PointF[]
							{
								new PointF((float)this.aesy.bfds(start).bxc, (float)tableRow.bxc),
								new PointF((float)this.aesy.bfds(column).bxc, (float)tableRow.bxc)
							});
						}
						start = column;
						current = candidate;
					}
					next += spans[next];
				}
				column = end;
				spans[first] = cell.ColSpan;
				// At columnCount this check closes the row's last run. The run it opens there is
				// never drawn.
				candidate = borders[rowIndex, column, 1];
				if (!object.ReferenceEquals(candidate, current))
				{
					if (current != null)
					{
						renderer.__n5feceb66ffc86f38d952786c(current, new PointF[]
						{
							new PointF((float)this.aesy.bfds(start).bxc, (float)tableRow.bxc),
							new PointF((float)this.aesy.bfds(column).bxc, (float)tableRow.bxc)
						});
					}
					start = column;
					current = candidate;
				}
			}
		}

		// A step of 1 at columnCount lets the bottom walk reach the last boundary and then pass
		// it.
		spans[columnCount] = 1;
		// The bottom line uses the row at index rowCount and steps by the spans left by the last
		// row.
		Spire.Presentation.TableRow bottomRow = this.Rows.bfit(rowCount);
		int bottomColumn = 0;
		int bottomStart = 0;
		BrushStyle bottomBorder = borders[rowCount, 0, 1];
		while (bottomColumn <= columnCount)
		{
			BrushStyle candidate = borders[rowCount, bottomColumn, 1];
			if (!object.ReferenceEquals(candidate, bottomBorder))
			{
				if (bottomBorder != null)
				{
					renderer.__n5feceb66ffc86f38d952786c(bottomBorder, new PointF[]
					{
						new PointF((float)this.aesy.bfds(bottomStart).bxc, (float)bottomRow.bxc),
						new PointF((float)this.aesy.bfds(bottomColumn).bxc, (float)bottomRow.bxc)
					});
				}
				bottomStart = bottomColumn;
				bottomBorder = candidate;
			}
			bottomColumn += spans[bottomColumn];
		}

		// The vertical pass repeats the same scheme turned by ninety degrees, so spans now counts
		// rows.
		spans[0] = rowCount;
		for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
		{
			Spire.Presentation.TableColumn tableColumn = this.aesy.bfds(columnIndex);
			int row = 0;
			int next = spans[0];
			int start = 0;
			Spire.Presentation.Cell cell = tableColumn.bxi(row);
			BrushStyle current = cell.MergedTo == null ? borders[0, columnIndex, 0] : null;
			while (row < rowCount)
			{
				cell = tableColumn.bxi(row);
				int first = row;
				if (cell.MergedTo != null)
				{
					spans[row] = tableColumn[row].RowSpan;
					row += spans[row];
					current = null;
					next = row;
					continue;
				}
				int end = row + cell.RowSpan;
				BrushStyle candidate;
				while (next < end)
				{
					row = next;
					candidate = borders[row, columnIndex, 0];
					if (!object.ReferenceEquals(candidate, current))
					{
						if (current != null)
						{
							renderer.__n5feceb66ffc86f38d952786c(current, new PointF[]
							{
								new PointF((float)tableColumn.bxc, (float)this.Rows.bfit(start).bxc),
								new PointF((float)tableColumn.bxc, (float)this.Rows.bfit(row).bxc)
							});
						}
						start = row;
						current = candidate;
					}
					next += spans[next];
				}
				row = end;
				spans[first] = cell.RowSpan;
				candidate = borders[row, columnIndex, 0];
				Spire.Presentation.Cell following = cell;
				if (row < rowCount)
				{
					following = tableColumn.bxi(row);
				}
				// A merged cell below also ends the run, so the line stops before reaching it.
				if (!object.ReferenceEquals(candidate, current) || following.MergedTo != null)
				{
					if (current != null)
					{
						renderer.__n5feceb66ffc86f38d952786c(current, new PointF[]
						{
							new PointF((float)tableColumn.bxc, (float)this.Rows.bfit(start).bxc),
							new PointF((float)tableColumn.bxc, (float)this.Rows.bfit(row).bxc)
						});
					}
					start = row;
					current = candidate;
				}
			}
		}

		spans[rowCount] = 1;
		Spire.Presentation.TableColumn rightColumn = this.aesy.bfds(columnCount);
		int rightRow = 0;
		int rightStart = 0;
		BrushStyle rightBorder = borders[0, columnCount, 0];
		while (rightRow <= rowCount)
		{
			BrushStyle candidate = borders[rightRow, columnCount, 0];
			// White right-edge borders are stepped over: they neither draw anything nor break the
			// current run.
			if (candidate != null && candidate.askw() == Color.FromArgb(255, 255, 255))
			{
				rightRow += spans[rightRow];
				continue;
			}
			if (!object.ReferenceEquals(candidate, rightBorder))
			{
				if (rightBorder != null)
				{
					renderer.__n5feceb66ffc86f38d952786c(rightBorder, new PointF[]
					{
						new PointF((float)rightColumn.bxc, (float)this.Rows.bfit(rightStart).bxc),
						new PointF((float)rightColumn.bxc, (float)this.Rows.bfit(rightRow).bxc)
					});
				}
				rightStart = rightRow;
				rightBorder = candidate;
			}
			rightRow += spans[rightRow];
		}

		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			Spire.Presentation.TableRow tableRow = this.Rows.bfit(rowIndex);
			for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				Spire.Presentation.Cell cell = tableRow.bxi(columnIndex);
				if (cell.MergedTo != null)
				{
					continue;
				}
				Spire.Presentation.Drawing.GraphicFrame textFrame = new Spire.Presentation.Drawing.GraphicFrame(cell.OffsetX, cell.OffsetY, cell.Width, cell.Height, false, false, 0f);
				RectangleF textRect = textFrame.Rectangle;
				// Each cell's text gets its own camera, built from the cell frame, the left and
				// top margins and the vertical text type. The frame camera is restored afterwards
				// so the next cell's offsets are again relative to the table.
				Camera cellCamera = this.aeti(textFrame, textRect, (float)cell.MarginLeft, (float)cell.MarginTop, 0f, 0f, cell.VerticalTextType, (cell.TextFrame as ActiveSlideWriter).atmt, renderer.fzg());
				renderer.fzh(cellCamera);
				(cell.TextFrame as ActiveSlideWriter).atoe(renderer, context);
				renderer.fzh(frameCamera);
			}
		}
	}
}
