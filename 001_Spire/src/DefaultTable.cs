internal sealed partial class DefaultTable : ChartElementBase, Spire.Presentation.ITable
{
	/// <summary>
	/// Fills three grids in a fixed order of layers: the whole-table style, the row and column
	/// bands, the last and first column, the last and first row, the four corners, then each cell's
	/// own fill and borders, and finally the bottom edges. A later write replaces an earlier one,
	/// so this order sets which source wins. If style is null, only the per-cell formatting from
	/// the loop at 432 onward and the bottom-edge loop are applied.
	/// </summary>
	internal void BuildCellGrid(Camera camera, RenderContext4 context, out BrushStyle[,,] borders, out CellBody[,] bodies, out CellTextStyle[,] textStyles)
	{
		CellBody body;
		CellTextStyle textStyle;
		// These locals are shared by every TryReadCell call below. Each call reassigns all of
		// them, so a layer only ever sees the values of its own read.
		BrushStyle left, top, right, bottom, insideHorizontal, insideVertical, diagonalDown, diagonalUp;
		bool found;

		// The row count comes from Rows and the column count from aesy. Every grid below is sized
		// from these two values.
		int rowCount = Rows.Count;
		int columnCount = aesy.Count;
		// The border grid has one extra row and one extra column for the outer edges. For 3 rows
		// and 2 columns it is 4 by 3 by 4: borders[3, c, 1] is the bottom line under column c, and
		// borders[r, 2, 0] is the right line of row r. Slot 0 is a cell's left line, 1 its top
		// line, and 2 and 3 are its down and up diagonals.
		borders = new BrushStyle[rowCount + 1, columnCount + 1, 4];
		bodies = new CellBody[rowCount, columnCount];
		textStyles = new CellTextStyle[rowCount, columnCount];
		Spire.Presentation.ActiveSlide slide = Slide;
		Spire.Presentation.Theme theme = slide.Theme;
		// A single fixed-size frame is created once and passed to every style read and every
		// BorderContext built below.
		Spire.Presentation.Drawing.GraphicFrame frame = new Spire.Presentation.Drawing.GraphicFrame(0f, 0f, 72f, 72f, false, false, 0f);

		if (style != null)
		{
			// The first layer reads the agrv/agsi pair and covers the whole table. Unlike the
			// later layers, it writes its values, nulls included, into every cell without checking
			// them. If nothing is found, the grids stay null here.
			found = TryReadCell(style.agrv, style.agsi, slide, context, theme, frame, out body, out textStyle, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp);
			if (found)
			{
				// The top line is used for row 0 and the left line for column 0; after that the
				// inside lines take over. With 2 columns, column 0 gets left, column 1 gets
				// insideVertical, and borders[row, 2, 0] gets right.
				BrushStyle horizontal = top;
				for (int row = 0; row < rowCount; row++)
				{
					BrushStyle vertical = left;
					for (int column = 0; column < columnCount; column++)
					{
						bodies[row, column] = body;
						textStyles[row, column] = textStyle;
						borders[row, column, 2] = diagonalDown;
						borders[row, column, 3] = diagonalUp;
						borders[row, column, 0] = vertical;
						borders[row, column, 1] = horizontal;
						vertical = insideVertical;
					}

					borders[row, columnCount, 0] = right;
					horizontal = insideHorizontal;
				}

				// The extra grid row rowCount holds the bottom line of every column.
				for (int column = 0; column < columnCount; column++)
				{
					borders[rowCount, column, 1] = bottom;
				}
			}

			// When header or total rows and columns are turned on, they are excluded from the band
			// range. With 5 rows and both FirstRow and LastRow on, the bounds passed are 1 and 4;
			// with both off, they are 0 and 5.
			int firstBandRow = ((Spire.Presentation.ITable)this).FirstRow ? 1 : 0;
			int lastBandRow = ((Spire.Presentation.ITable)this).LastRow ? rowCount - 1 : rowCount;
			int firstBandColumn = ((Spire.Presentation.ITable)this).FirstCol ? 1 : 0;
			int lastBandColumn = ((Spire.Presentation.ITable)this).LastCol ? columnCount - 1 : columnCount;

			if (((Spire.Presentation.ITable)this).HorizontalBanding)
			{
				// The first band layer starts at firstBandRow. The second pair, read at 63, is
				// applied from one row later, so where both are found, the second overwrites
				// whatever the first wrote in the rows they share.
				found = TryReadCell(style.agrw, style.agsj, slide, context, theme, frame, out body, out textStyle, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp);
				if (found)
				{
					FillRowCells(firstBandRow, lastBandRow, bodies, textStyles, borders, body, textStyle, left, top, right, bottom, insideHorizontal, insideVertical, diagonalDown, diagonalUp);
				}

				found = TryReadCell(style.agrx, style.agsk, slide, context, theme, frame, out body, out textStyle, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp);
				if (found)
				{
					FillRowCells(firstBandRow + 1, lastBandRow, bodies, textStyles, borders, body, textStyle, left, top, right, bottom, insideHorizontal, insideVertical, diagonalDown, diagonalUp);
				}
			}

			if (((Spire.Presentation.ITable)this).VerticalBanding)
			{
				found = TryReadCell(style.agry, style.agsl, slide, context, theme, frame, out body, out textStyle, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp);
				if (found)
				{
					FillColumnCells(firstBandColumn, lastBandColumn, bodies, textStyles, borders, body, textStyle, left, top, right, bottom, insideHorizontal, insideVertical, diagonalDown, diagonalUp);
				}

				found = TryReadCell(style.agrz, style.agsm, slide, context, theme, frame, out body, out textStyle, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp);
				if (found)
				{
					FillColumnCells(firstBandColumn + 1, lastBandColumn, bodies, textStyles, borders, body, textStyle, left, top, right, bottom, insideHorizontal, insideVertical, diagonalDown, diagonalUp);
				}
			}

			// The edge layers run after banding, so they replace band values. The order LastCol,
			// FirstCol, LastRow, FirstRow means the rows win over the columns where they overlap.
			if (((Spire.Presentation.ITable)this).LastCol)
			{
				found = TryReadCell(style.agsa, style.agsn, slide, context, theme, frame, out body, out textStyle, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp);
				if (found)
				{
					// The walk goes down the last column by RowSpan, so a cell merged over several
					// rows is visited once, at its first row.
					Spire.Presentation.TableColumn lastColumn = aesy.bfds(columnCount - 1);
					// Seeding previousSpan from row 0 makes minSpan equal maxSpan on the first
					// pass, so the range at 137 is empty for the top cell.
					int previousSpan = lastColumn[0].ColSpan;
					BrushStyle horizontal = top;
					int row = 0;
					while (row < rowCount)
					{
						Spire.Presentation.Cell cell = lastColumn[row];
						int span = cell.ColSpan;
						// A cell that spans several columns is styled at its FirstColumnIndex.
						// With 5 columns and a cell of ColSpan 2 starting at column 3, its left
						// line goes to borders[r, 3, 0].
						int firstColumn = cell.FirstColumnIndex;
						for (int offset = 0; offset < cell.RowSpan; offset++)
						{
							if (left != null)
							{
								borders[row + offset, firstColumn, 0] = left;
							}

							if (bottom != null)
							{
								borders[row + offset, columnCount, 0] = right;
							}
						}

						if (body != null)
						{
							bodies[row, firstColumn] = body;
						}

						if (textStyle != null)
						{
							textStyles[row, firstColumn] = textStyle;
						}

						if (diagonalDown != null)
						{
							borders[row, firstColumn, 2] = diagonalDown;
						}

						if (diagonalUp != null)
						{
							borders[row, firstColumn, 3] = diagonalUp;
						}

						int nextRow = row + cell.RowSpan;
						// The spans of this cell and of the cell above decide how the horizontal
						// line between them is split. With 5 columns, previousSpan 1 and span 3,
						// columns 2 and 3 get top, because only one of the two cells covers them.
						// Column 4 gets horizontal.
						int minSpan = System.Math.Min(previousSpan, span);
						int maxSpan = System.Math.Max(previousSpan, span);
						if (left != null)
						{
							for (int column = columnCount - maxSpan; column < columnCount - minSpan; column++)
							{
								borders[row, column, 1] = top;
							}
						}

						if (horizontal != null)
						{
							for (int column = columnCount - minSpan; column < columnCount; column++)
							{
								borders[row, column, 1] = horizontal;
							}
						}

						// After the first cell, the lines between cells use insideHorizontal
						// instead of top.
						horizontal = insideHorizontal;
						previousSpan = span;
						row = nextRow;
					}

					// The bottom line is placed under every column the last cell covers. With 5
					// columns and a ColSpan of 2, grid row rowCount at columns 3 and 4 gets
					// bottom.
					if (bottom != null)
					{
						Spire.Presentation.Cell lastCell = lastColumn[rowCount - 1];
						for (int column = columnCount - lastCell.ColSpan; column < columnCount; column++)
						{
							borders[rowCount, column, 1] = bottom;
						}
					}
				}
			}

			if (((Spire.Presentation.ITable)this).FirstCol)
			{
				found = TryReadCell(style.agsb, style.agso, slide, context, theme, frame, out body, out textStyle, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp);
				if (found)
				{
					// This mirrors the last-column pass, anchored at column 0. A cell's right line
					// goes to the column index equal to its ColSpan; for example, a span of 2
					// writes borders[r, 2, 0].
					Spire.Presentation.TableColumn firstColumn = aesy.bfds(0);
					int previousSpan = firstColumn.bxi(0).ColSpan;
					BrushStyle horizontal = top;
					int row = 0;
					while (row < rowCount)
					{
						Spire.Presentation.Cell cell = firstColumn.bxi(row);
						int span = cell.ColSpan;
						for (int offset = 0; offset < cell.RowSpan; offset++)
						{
							if (left != null)
							{
								borders[row + offset, 0, 0] = left;
							}

							if (right != null)
							{
								borders[row + offset, span, 0] = right;
							}
						}

						if (body != null)
						{
							bodies[row, 0] = body;
						}

						if (textStyle != null)
						{
							textStyles[row, 0] = textStyle;
						}

						if (diagonalDown != null)
						{
							borders[row, 0, 2] = diagonalDown;
						}

						if (diagonalUp != null)
						{
							borders[row, 0, 3] = diagonalUp;
						}

						int nextRow = row + cell.RowSpan;
						int minSpan = System.Math.Min(previousSpan, span);
						int maxSpan = System.Math.Max(previousSpan, span);
						// Columns 0 to minSpan lie under both cells and get horizontal. Columns
						// minSpan to maxSpan lie beside only the wider cell and get right. With
						// previousSpan 1 and span 3, column 0 gets horizontal and columns 1 and 2
						// get right.
						if (horizontal != null)
						{
							for (int column = 0; column < minSpan; column++)
							{
								borders[row, column, 1] = horizontal;
							}
						}

						if (right != null)
						{
							for (int column = minSpan; column < maxSpan; column++)
							{
								borders[row, column, 1] = right;
							}
						}

						horizontal = insideHorizontal;
						previousSpan = span;
						row = nextRow;
					}

					if (bottom != null)
					{
						// The bottom line covers the ColSpan of the last cell in the first column,
						// starting at column 0.
						Spire.Presentation.Cell lastCell = firstColumn[rowCount - 1];
						for (int column = 0; column < lastCell.ColSpan; column++)
						{
							borders[rowCount, column, 1] = bottom;
						}
					}
				}
			}

			// This pass is the row form of the column passes. It walks the last row by ColSpan,
			// uses RowSpan as the span, and anchors each cell at its FirstRowIndex. The vertical
			// slot 0 takes the role that slot 1 has in the column passes.
			if (((Spire.Presentation.ITable)this).LastRow)
			{
				found = TryReadCell(style.agsc, style.agsp, slide, context, theme, frame, out body, out textStyle, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp);
				if (found)
				{
					Spire.Presentation.TableRow lastRow = Rows.bfit(rowCount - 1);
					int previousSpan = lastRow[0].RowSpan;
					BrushStyle vertical = left;
					int column = 0;
					while (column < columnCount)
					{
						Spire.Presentation.Cell cell = lastRow[column];
						int span = cell.RowSpan;
						int firstRow = cell.FirstRowIndex;
						for (int offset = 0; offset < cell.ColSpan; offset++)
						{
							if (top != null)
							{
								borders[firstRow, column + offset, 1] = top;
							}

							if (bottom != null)
							{
								borders[rowCount, column + offset, 1] = bottom;
							}
						}

						if (body != null)
						{
							bodies[firstRow, column] = body;
						}

						if (textStyle != null)
						{
							textStyles[firstRow, column] = textStyle;
						}

						if (diagonalDown != null)
						{
							borders[firstRow, column, 2] = diagonalDown;
						}

						if (diagonalUp != null)
						{
							borders[firstRow, column, 3] = diagonalUp;
						}

						int nextColumn = column + cell.ColSpan;
						int minSpan = System.Math.Min(previousSpan, span);
						int maxSpan = System.Math.Max(previousSpan, span);
						// Rows from rowCount - maxSpan to rowCount - minSpan are covered by only
						// one of the two neighbouring cells and get top in their left slot. The
						// last minSpan rows get vertical. With 6 rows, previousSpan 1 and span 3,
						// rows 3 and 4 get top and row 5 gets vertical.
						if (top != null)
						{
							for (int row = rowCount - maxSpan; row < rowCount - minSpan; row++)
							{
								borders[row, column, 0] = top;
							}
						}

						if (vertical != null)
						{
							for (int row = rowCount - minSpan; row < rowCount; row++)
							{
								borders[row, column, 0] = vertical;
							}
						}

						vertical = insideVertical;
						previousSpan = span;
						column = nextColumn;
					}

					// The right line runs down the rows of the last cell. For a RowSpan of 2 in 6
					// rows, that is rows 4 and 5.
					if (right != null)
					{
						Spire.Presentation.Cell lastCell = lastRow[columnCount - 1];
						for (int row = rowCount - lastCell.RowSpan; row < rowCount; row++)
						{
							borders[row, columnCount, 0] = right;
						}
					}
				}
			}

			// This mirrors the last-row pass, anchored at row 0. A cell's bottom line goes to the
			// grid row equal to its RowSpan; for example, a span of 2 writes borders[2, c, 1].
			if (((Spire.Presentation.ITable)this).FirstRow)
			{
				found = TryReadCell(style.agsf, style.agss, slide, context, theme, frame, out body, out textStyle, out left, out top, out right, out bottom, out insideHorizontal, out insideVertical, out diagonalDown, out diagonalUp);
				if (found)
				{
					Spire.Presentation.TableRow firstRow = Rows.bfit(0);
					int previousSpan = firstRow.bxi(0).RowSpan;
					BrushStyle vertical = left;
					int column = 0;
					while (column < columnCount)
					{
						Spire.Presentation.Cell cell = firstRow.bxi(column);
						int span = cell.RowSpan;
						for (int offset = 0; offset < cell.ColSpan; offset++)
						{
							if (top != null)
							{
								borders[0, column + offset, 1] = top;
							}

							if (bottom != null)
							{
								borders[span, column + offset, 1] = bottom;
							}
						}

						if (body != null)
						{
							bodies[0, column] = body;
						}

						if (textStyle != null)
						{
							textStyles[0, column] = textStyle;
						}

						if (diagonalDown != null)
						{
							borders[0, column, 2] = diagonalDown;
						}

						if (diagonalUp != null)
						{
							borders[0, column, 3] = diagonalUp;
						}

						int nextColumn = column + cell.ColSpan;
						int minSpan = System.Math.Min(previousSpan, span);
						int maxSpan = System.Math.Max(previousSpan, span);
						// Rows 0 to minSpan sit beside both neighbours and get vertical. Rows
						// minSpan to maxSpan sit beside only the taller cell and get bottom.
						if (vertical != null)
						{
							for (int row = 0; row < minSpan; row++)
							{
								borders[row, column, 0] = vertical;
							}
						}

						if (bottom != null)
						{
							for (int row = minSpan; row < maxSpan; row++)
							{
								borders[row, column, 0] = bottom;
							}
						}

						vertical = insideVertical;
						previousSpan = span;
						column = nextColumn;
					}

					if (right != null)
					{
						Spire.Presentation.Cell lastCell = firstRow[columnCount - 1];
						for (int row = 0; row < lastCell.RowSpan; row++)
						{
							borders[row, columnCount, 0] = right;
						}
					}
				}
			}

			// The corners run last among the style layers, so a corner's pair replaces both the
			// row and the column values where they meet.
			if (((Spire.Presentation.ITable)this).FirstRow && ((Spire.Presentation.ITable)this).FirstCol)
			{
				FillMergedCells(0, 0, bodies, textStyles, borders, style.agsh, style.agsu, slide, context, theme, frame);
			}

			if (((Spire.Presentation.ITable)this).FirstRow && ((Spire.Presentation.ITable)this).LastCol)
			{
				FillMergedCells(0, columnCount - 1, bodies, textStyles, borders, style.agsg, style.agst, slide, context, theme, frame);
			}

			if (((Spire.Presentation.ITable)this).LastRow && ((Spire.Presentation.ITable)this).FirstCol)
			{
				FillMergedCells(rowCount - 1, 0, bodies, textStyles, borders, style.agse, style.agsr, slide, context, theme, frame);
			}

			if (((Spire.Presentation.ITable)this).LastRow && ((Spire.Presentation.ITable)this).LastCol)
			{
				FillMergedCells(rowCount - 1, columnCount - 1, bodies, textStyles, borders, style.agsd, style.agsq, slide, context, theme, frame);
			}
		}

		// The cell's own formatting replaces the style layers, and it runs even when style is
		// null. A property whose fill type is UnDefined leaves the earlier value in place.
		Spire.Presentation.TableRow previousRow = null;
		for (int row = 0; row < rowCount; row++)
		{
			Spire.Presentation.TableRow currentRow = Rows.bfit(row);
			Spire.Presentation.TableColumn previousColumn = null;
			int column = 0;
			while (column < columnCount)
			{
				Spire.Presentation.Cell cell = currentRow.bxi(column);
				// A cell covered by a merge is skipped. The walk jumps past the merged block, so a
				// merge starting at column 1 with ColSpan 3 moves column to 4. previousColumn
				// becomes the block's first column.
				if (cell.MergedTo != null)
				{
					column = cell.MergedTo.FirstColumnIndex + cell.MergedTo.ColSpan;
					previousColumn = cell.MergedTo.FirstTableColumn;
					continue;
				}

				if (cell.FillFormat.beuj != Spire.Presentation.Drawing.FillFormatType.UnDefined)
				{
					// Only a defined fill replaces the body. Otherwise the style layer's body,
					// which may be null, stays.
					bodies[row, column] = new CellBody(new BorderContext(frame, camera, null, slide, context), new FillBinding[] { cell.FillFormat });
				}

				if (cell.BorderDiagonalDown.FillFormat.FillType != Spire.Presentation.Drawing.FillFormatType.UnDefined)
				{
					borders[row, column, 2] = new BrushStyle(new BorderContext(frame, camera, null, slide, context), new BorderLine[] { cell.BorderDiagonalDown });
				}

				if (cell.BorderDiagonalUp.FillFormat.FillType != Spire.Presentation.Drawing.FillFormatType.UnDefined)
				{
					borders[row, column, 3] = new BrushStyle(new BorderContext(frame, camera, null, slide, context), new BorderLine[] { cell.BorderDiagonalUp });
				}

				if (cell.BorderTop.FillFormat.FillType != Spire.Presentation.Drawing.FillFormatType.UnDefined)
				{
					borders[row, column, 1] = new BrushStyle(new BorderContext(frame, camera, null, slide, context), new BorderLine[] { cell.BorderTop });
				}

				// For a cell spanning columns below another row, the top line is written in
				// segments that line up with the cells above. segmentEnd is the nearer of this
				// cell's end and the above cell's end. For a cell at column 0 with ColSpan 4, and
				// above cells covering columns 0–1 and 2–3, the segments are columns 0–1 and 2–3.
				// The second segment takes its line from currentRow.bxi(2).
				if (previousRow != null && cell.ColSpan > 1)
				{
					Spire.Presentation.Cell segment = cell;
					int offset = 0;
					while (offset < cell.ColSpan)
					{
						Spire.Presentation.Cell above = previousRow[column + offset];
						int aboveEnd = above.FirstColumnIndex + above.ColSpan;
						int segmentEnd = System.Math.Min(column + cell.ColSpan, aboveEnd);
						// The check is made on the spanning cell's own top line, while the line
						// drawn comes from the current segment's cell.
						if (cell.BorderTop.FillFormat.FillType != Spire.Presentation.Drawing.FillFormatType.UnDefined)
						{
							BrushStyle topLine = new BrushStyle(new BorderContext(frame, camera, null, slide, context), new BorderLine[] { segment.BorderTop });
							for (int index = column + offset; index < segmentEnd; index++)
							{
								borders[row, index, 1] = topLine;
							}
						}

						// offset moves to the end of the segment, so the loop stops once
						// segmentEnd reaches column + ColSpan.
						offset = segmentEnd - column;
						segment = currentRow.bxi(segmentEnd);
					}
				}
				else if (cell.BorderTop.FillFormat.FillType != Spire.Presentation.Drawing.FillFormatType.UnDefined)
				{
					BrushStyle topLine = new BrushStyle(new BorderContext(frame, camera, null, slide, context), new BorderLine[] { cell.BorderTop });
					for (int offset = 0; offset < cell.ColSpan; offset++)
					{
						borders[row, column + offset, 1] = topLine;
					}
				}

				// The same segmenting applies to the left line of a cell spanning rows. The
				// segments follow the row spans of the cells in previousColumn, and each segment's
				// line is read from the cell's own column at segmentEnd.
				if (previousColumn != null && cell.RowSpan > 1)
				{
					Spire.Presentation.Cell segment = cell;
					int offset = 0;
					while (offset < cell.RowSpan)
					{
						Spire.Presentation.Cell before = previousColumn[row + offset];
						int beforeEnd = before.FirstRowIndex + before.RowSpan;
						int segmentEnd = System.Math.Min(row + cell.RowSpan, beforeEnd);
						if (cell.BorderLeft.FillFormat.FillType != Spire.Presentation.Drawing.FillFormatType.UnDefined)
						{
							BrushStyle leftLine = new BrushStyle(new BorderContext(frame, camera, null, slide, context), new BorderLine[] { segment.BorderLeft });
							for (int index = row + offset; index < segmentEnd; index++)
							{
								borders[index, column, 0] = leftLine;
							}
						}

						offset = segmentEnd - row;
						segment = cell.FirstTableColumn.bxi(segmentEnd);
					}
				}
				else if (cell.BorderLeft.FillFormat.FillType != Spire.Presentation.Drawing.FillFormatType.UnDefined)
				{
					BrushStyle leftLine = new BrushStyle(new BorderContext(frame, camera, null, slide, context), new BorderLine[] { cell.BorderLeft });
					for (int offset = 0; offset < cell.RowSpan; offset++)
					{
						borders[row + offset, column, 0] = leftLine;
					}
				}

				// The walk steps over the whole span, so a cell wider than one column is handled
				// once. previousColumn becomes the column where this cell starts.
				column += cell.ColSpan;
				previousColumn = cell.FirstTableColumn;
			}

			// After each row, the entry at index columnCount fills the extra grid column. Its
			// BorderLeft goes into the right-edge slot and its BorderTop into the top slot.
			Spire.Presentation.Cell edge = currentRow.bxi(columnCount);
			if (edge.BorderLeft.FillFormat.FillType != Spire.Presentation.Drawing.FillFormatType.UnDefined)
			{
				borders[row, columnCount, 0] = new BrushStyle(new BorderContext(frame, camera, null, slide, context), new BorderLine[] { edge.BorderLeft });
			}

			if (edge.BorderTop.FillFormat.FillType != Spire.Presentation.Drawing.FillFormatType.UnDefined)
			{
				borders[row, columnCount, 1] = new BrushStyle(new BorderContext(frame, camera, null, slide, context), new BorderLine[] { edge.BorderTop });
			}

			previousRow = currentRow;
		}

		// Bottom lines come from the last row's cells, stepping by ColSpan. Only a cell's first
		// column is written: a cell at column 0 with ColSpan 3 writes borders[rowCount, 0, 1], and
		// the walk moves on to column 3.
		Spire.Presentation.TableRow bottomRow = ((Spire.Presentation.ITable)this).TableRows.bfit(rowCount - 1);
		int bottomColumn = 0;
		while (bottomColumn < columnCount)
		{
			Spire.Presentation.Cell cell = bottomRow[bottomColumn];
			if (cell.BorderBottom.FillFormat.FillType != Spire.Presentation.Drawing.FillFormatType.UnDefined)
			{
				borders[rowCount, bottomColumn, 1] = new BrushStyle(new BorderContext(frame, camera, null, slide, context), new BorderLine[] { cell.BorderBottom });
			}

			bottomColumn += cell.ColSpan;
		}
	}
}
