/*
 * Renders a table shape and sizes it to fit its content. Draw first calls CollectTableCells to get
 * per-cell borders, fills and fonts. It then calls DrawCellText, which lays out the text and
 * stores each row's top offset in acac, including an extra row entry at index Count that marks the
 * bottom edge. The border passes read those row offsets as y and the column offsets as x. Painting
 * order is table background, cell fills and diagonals, horizontal border runs, vertical border
 * runs, then cell text on top. ProcessFitShapeToText reuses the same layout to resize the frame.
 */
using System;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal sealed partial class CellGrid : ShapeBase, ITable
{
	private enum Stage
	{
		Initial,
		Measuring,
		Arranging,
		Rendering,
		Complete
	}

	static CellGrid()
	{
		int key = 18;
		defaultNames = new string[2]
		{
			AnimationEffectCollection.b("", key),
			AnimationEffectCollection.b("", key)
		};
	}

	internal override void Draw(ShapeRenderer3 renderer, SlideTransitionState state)
	{
		// Hidden tables, and frames with any NaN coordinate, return before the renderer's
		// transform is changed.
		if (IsHidden)
		{
			return;
		}
		GraphicFrame graphicFrame = blc();
		float left = graphicFrame.Left;
		float top = graphicFrame.Top;
		float width = graphicFrame.Width;
		float height = graphicFrame.Height;
		if (float.IsNaN(left) || float.IsNaN(top) || float.IsNaN(width) || float.IsNaN(height))
		{
			return;
		}
		// The same transform object is passed to ggx again after each cell's text, so every cell's
		// offset starts from this table transform rather than from the previous cell's.
		TransformMatrix transform = Shape.bkr(graphicFrame);
		transform.__n2c624232cdd221771294dfbb(left, top);
		renderer.ggx(transform);
		int rowCount = rows.Count;
		int columnCount = columns.Count;
		ActiveSlide slide = Slide;
		Theme theme = slide.Theme;
		SlideWrapper document = Document;
		ShapeFill background = null;
		// background stays null unless nlf is nonzero. That null is then what the whole-table
		// rectangle and every cell without its own fill receive.
		if (document != null && document.NodeTracker.uby.nlf != 0)
		{
			ShapeContext context = new ShapeContext(new GraphicFrame(0f, 0f, width, height, graphicFrame.IsFlipX, graphicFrame.IsFlipY, graphicFrame.Rotation), null, null, slide, state);
			CellFillFormat[] fillFormats = new CellFillFormat[1];
			fillFormats[0] = document.NodeTracker.uby.nlk(slide, theme);
			background = new ShapeFill(context, fillFormats);
		}
		renderer.__n5feceb66ffc86f38d952786c(new RectangleF(0f, 0f, width, height), (LineFormat2)null, background);
		LineFormat2[,,] borders;
		ShapeFill[,] fills;
		FontSettings[,] fonts;
		// The order matters: fonts from CollectTableCells feed the text layout, and DrawCellText
		// must set the row offsets before any border is placed.
		CollectTableCells(renderer.ggw(), state, out borders, out fills, out fonts);
		DrawCellText(fonts, state);

		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			TableRow row = rows.afn(rowIndex);
			for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				Cell cell = row.acak(columnIndex);
				// A cell with MergedTo set is covered by a spanning cell, whose own bounds already
				// include it.
				if (cell.MergedTo != null)
				{
					continue;
				}
				GraphicFrame cellFrame = new GraphicFrame(cell.OffsetX, cell.OffsetY, cell.Width, cell.Height, false, false, 0f);
				RectangleF bounds = cellFrame.Rectangle;
				ShapeFill fill = fills[rowIndex, columnIndex];
				if (fill == null)
				{
					fill = background;
				}
				else
				{
					// A cell's fill is rebound to the cell's frame, while the background keeps the
					// whole-table frame.
					fill = fill.WithFrame(cellFrame);
				}
				renderer.__n5feceb66ffc86f38d952786c(bounds, (LineFormat2)null, fill);
				// Border slot 2 runs from top-left to bottom-right and slot 3 from top-right to
				// bottom-left. Slot 1 holds horizontal edges and slot 0 vertical edges.
				LineFormat2 diagonal = borders[rowIndex, columnIndex, 2];
				if (diagonal != null)
				{
					renderer.__n5feceb66ffc86f38d952786c(diagonal, new PointF[2]
					{
						new PointF(bounds.Left, bounds.Top),
						new PointF(bounds.Right, bounds.Bottom)
					});
				}
				diagonal = borders[rowIndex, columnIndex, 3];
				if (diagonal != null)
				{
					renderer.__n5feceb66ffc86f38d952786c(diagonal, new PointF[2]
					{
						new PointF(bounds.Right, bounds.Top),
						new PointF(bounds.Left, bounds.Bottom)
					});
				}
			}
		}

		// spans[i] holds the span of the cell starting at index i in the previous row, or later
		// the previous column. The walk along a line therefore also stops at the neighbour's
		// boundaries. Setting spans[0] to columnCount makes the first row's walk one step to the
		// end.
		int[] spans = new int[Math.Max(rowCount, columnCount) + 1];
		spans[0] = columnCount;
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			TableRow row = rows.afn(rowIndex);
			int columnIndex = 0;
			int next = spans[0];
			int segmentStart = 0;
			// Runs are drawn only when the slot's LineFormat2 reference changes. If slots 0, 1 and
			// 2 hold A and slot 3 holds B, one line in A is drawn from column 0's x to column 3's
			// x.
			LineFormat2 current = row.acak(columnIndex).MergedTo == null ? borders[rowIndex, 0, 1] : null;
			while (columnIndex < columnCount)
			{
				Cell cell = row.acak(columnIndex);
				int cellStart = columnIndex;
				// Setting current to null keeps any run from continuing across a covered cell.
				if (cell.MergedTo != null)
				{
					spans[columnIndex] = row[columnIndex].ColSpan;
					columnIndex += spans[columnIndex];
					current = null;
					next = columnIndex;
					continue;
				}
				int cellEnd = columnIndex + cell.ColSpan;
				LineFormat2 border;
				// This visits the previous row's boundaries inside this cell. If that row had
				// cells at columns 0 (span 2) and 2, a cell spanning 0 to 3 checks slot 2 as well.
				while (next < cellEnd)
				{
					columnIndex = next;
					border = borders[rowIndex, columnIndex, 1];
					if (!ReferenceEquals(border, current))
					{
						if (current != null)
						{
							renderer.__n5feceb66ffc86f38d952786c(current, new PointF[2]
							{
								new PointF((float)columns.aet(segmentStart).acac, (float)row.acac),
								new PointF((float)columns.aet(columnIndex).acac, (float)row.acac)
							});
						}
						segmentStart = columnIndex;
						current = border;
					}
					next += spans[next];
				}
				columnIndex = cellEnd;
				// The span is recorded at the cell's start so the next row's walk can step across
				// it.
				spans[cellStart] = cell.ColSpan;
				border = borders[rowIndex, columnIndex, 1];
				if (!ReferenceEquals(border, current))
				{
					if (current != null)
					{
						renderer.__n5feceb66ffc86f38d952786c(current, new PointF[2]
						{
							new PointF((float)columns.aet(segmentStart).acac, (float)row.acac),
							new PointF((float)columns.aet(columnIndex).acac, (float)row.acac)
						});
					}
					segmentStart = columnIndex;
					current = border;
				}
			}
		}

		// The bottom walk follows the last row's boundaries. spans[columnCount] = 1 ends the loop
		// after the slot at columnCount. Its y comes from the extra row entry.
		spans[columnCount] = 1;
		TableRow bottomRow = rows.afn(rowCount);
		int bottomStart = 0;
		LineFormat2 bottomBorder = borders[rowCount, 0, 1];
		for (int columnIndex = 0; columnIndex <= columnCount; columnIndex += spans[columnIndex])
		{
			LineFormat2 border = borders[rowCount, columnIndex, 1];
			if (ReferenceEquals(border, bottomBorder))
			{
				continue;
			}
			if (bottomBorder != null)
			{
				renderer.__n5feceb66ffc86f38d952786c(bottomBorder, new PointF[2]
				{
					new PointF((float)columns.aet(bottomStart).acac, (float)bottomRow.acac),
					new PointF((float)columns.aet(columnIndex).acac, (float)bottomRow.acac)
				});
			}
			bottomStart = columnIndex;
			bottomBorder = border;
		}

		// This is the same walk transposed: spans is keyed by row and holds row spans, slot 0
		// holds vertical edges, and x is the column's own offset.
		spans[0] = rowCount;
		for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
		{
			TableColumn tableColumn = columns.aet(columnIndex);
			int rowIndex = 0;
			int next = spans[0];
			int segmentStart = 0;
			LineFormat2 current = tableColumn.acak(rowIndex).MergedTo == null ? borders[0, columnIndex, 0] : null;
			while (rowIndex < rowCount)
			{
				Cell cell = tableColumn.acak(rowIndex);
				int cellStart = rowIndex;
				if (cell.MergedTo != null)
				{
					spans[rowIndex] = tableColumn[rowIndex].RowSpan;
					rowIndex += spans[rowIndex];
					current = null;
					next = rowIndex;
					continue;
				}
				int cellEnd = rowIndex + cell.RowSpan;
				LineFormat2 border;
				while (next < cellEnd)
				{
					rowIndex = next;
					border = borders[rowIndex, columnIndex, 0];
					if (!ReferenceEquals(border, current))
					{
						if (current != null)
						{
							renderer.__n5feceb66ffc86f38d952786c(current, new PointF[2]
							{
								new PointF((float)tableColumn.acac, (float)rows.afn(segmentStart).acac),
								new PointF((float)tableColumn.acac, (float)rows.afn(rowIndex).acac)
							});
						}
						segmentStart = rowIndex;
						current = border;
					}
					next += spans[next];
				}
				rowIndex = cellEnd;
				spans[cellStart] = cell.RowSpan;
				border = borders[rowIndex, columnIndex, 0];
				if (!ReferenceEquals(border, current))
				{
					if (current != null)
					{
						renderer.__n5feceb66ffc86f38d952786c(current, new PointF[2]
						{
							new PointF((float)tableColumn.acac, (float)rows.afn(segmentStart).acac),
							new PointF((float)tableColumn.acac, (float)rows.afn(rowIndex).acac)
						});
					}
					segmentStart = rowIndex;
					current = border;
				}
			}
		}

		// The right edge uses the extra column entry at index columnCount, walking the last
		// column's row boundaries.
		spans[rowCount] = 1;
		TableColumn rightColumn = columns.aet(columnCount);
		int rightStart = 0;
		LineFormat2 rightBorder = borders[0, columnCount, 0];
		for (int rowIndex = 0; rowIndex <= rowCount; rowIndex += spans[rowIndex])
		{
			LineFormat2 border = borders[rowIndex, columnCount, 0];
			if (ReferenceEquals(border, rightBorder))
			{
				continue;
			}
			if (rightBorder != null)
			{
				renderer.__n5feceb66ffc86f38d952786c(rightBorder, new PointF[2]
				{
					new PointF((float)rightColumn.acac, (float)rows.afn(rightStart).acac),
					new PointF((float)rightColumn.acac, (float)rows.afn(rowIndex).acac)
				});
			}
			rightStart = rowIndex;
			rightBorder = border;
		}

		// Text is painted last, over fills and borders. Each cell's origin is the table transform
		// plus the cell offset and its left and top margins.
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			TableRow row = rows.afn(rowIndex);
			for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				Cell cell = row.acak(columnIndex);
				if (cell.MergedTo != null)
				{
					continue;
				}
				GraphicFrame cellFrame = new GraphicFrame(cell.OffsetX, cell.OffsetY, cell.Width, cell.Height, false, false, 0f);
				RectangleF bounds = cellFrame.Rectangle;
				TransformMatrix cellTransform = renderer.ggw();
				cellTransform.__n2c624232cdd221771294dfbb(bounds.X + (float)cell.MarginLeft, bounds.Y + (float)cell.MarginTop);
				renderer.ggx(cellTransform);
				(cell.TextFrame as TextFrame2).Render(renderer, state);
				renderer.ggx(transform);
			}
		}
	}

	/// <summary>
	/// Lays out text and fixes row positions rather than painting.
	/// </summary>
	internal void DrawCellText(FontSettings[,] fonts, SlideTransitionState state)
	{
		int rowCount = rows.Count;
		int columnCount = columns.Count;
		// offset is the running top of the next row.
		double offset = 0.0;
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			TableRow row = rows.afn(rowIndex);
			row.acac = offset;
			// Each row takes at least MinimalHeight and never less than 1.0, even when
			// MinimalHeight is zero.
			offset += Math.Max(row.MinimalHeight, 1.0);
			for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
			{
				Cell cell = row.acak(columnIndex);
				if (cell.MergedTo != null)
				{
					// A covered cell is replaced by its spanning cell, so that cell's height is
					// tested in each row it covers. The check below passes only in its last row.
					cell = cell.MergedTo;
				}
				else
				{
					(cell.TextFrame as TextFrame2).LayoutTable((float)(cell.Width - cell.MarginLeft - cell.MarginRight), 0f, fonts[rowIndex, columnIndex], state);
				}
				// For a cell starting in row 2 with RowSpan 3, this check passes only at row 4,
				// where firstRow is 2.
				int firstRow = rowIndex - cell.RowSpan + 1;
				if (firstRow < 0 || !ReferenceEquals(cell.FirstTableRow, rows.afn(firstRow)))
				{
					continue;
				}
				// With a first-row top of 0, text height 25 and margins of 3.6 each, bottom is
				// 32.2. If the running offset was 20, the next row then starts at 32.2.
				double bottom = cell.FirstTableRow.acac + (cell.TextFrame as TextFrame2).LineLayout.nny() + cell.MarginTop + cell.MarginBottom;
				if (bottom > offset)
				{
					offset = bottom;
				}
			}
		}
		// The extra row entry records the total height.
		rows.afn(rowCount).acac = offset;
		// Each spanning cell gets the height of the rows it covers minus its vertical margins. For
		// tops of 20 and 80 around its span, that height is 60 minus the margins.
		for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
		{
			TableRow row = rows.afn(rowIndex);
			int columnIndex = 0;
			while (columnIndex < columnCount)
			{
				Cell cell = row.acak(columnIndex);
				if (cell.MergedTo != null)
				{
					columnIndex += cell.MergedTo.ColSpan;
					continue;
				}
				(cell.TextFrame as TextFrame2).LineLayout.nnt((float)(rows.afn(rowIndex + cell.RowSpan).acac - row.acac - cell.MarginTop - cell.MarginBottom), 0f);
				columnIndex += cell.ColSpan;
			}
		}
	}

	internal override void ProcessFitShapeToText()
	{
		// frameDirty stops later calls once a resize has been made. isLoaded is true only during
		// this call, so a nested call returns at once.
		if (frameDirty)
		{
			return;
		}
		if (isLoaded)
		{
			return;
		}
		isLoaded = true;
		// There is no transition state when fitting, so null is passed.
		DrawCellText(GetCells(), null);
		GraphicFrame frame = blc();
		// Position, flip and rotation are kept. Width is the offset of the extra column entry and
		// height is the bottom offset from the layout.
		ble(new GraphicFrame((double)frame.Left, (double)frame.Top, columns.aet(columns.Count).acac, rows.afn(rows.Count).acac, frame.IsFlipX, frame.IsFlipY, frame.Rotation));
		frameDirty = true;
		isLoaded = false;
	}
}
