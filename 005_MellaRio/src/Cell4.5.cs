/*
 * Builds and registers border-aware styles for a cell. The creation methods start from a style
 * bound to this cell's position. Rebalance fills each empty border side from the facing side of
 * the adjacent cell, which keeps shared edges consistent when a style is read. InsertEntry adds a
 * style to the workbook's style table, and when the workbook option allows, pushes each set border
 * onto the neighbouring cell. Attach only registers a style, so that push does not cascade to
 * further cells.
 */
using System;

internal partial class Cell4
{
	internal void Populate()
	{
		// Cells tagged as strings are left alone; any other cell has its own text passed back
		// through TrySetValue.
		if (GetTypeTag() != CellKind5.String)
		{
			TrySetValue(Text());
		}
	}

	/// <summary>
	/// Returns a style that is bound to this cell's position but is neither stored in the style
	/// table nor checked against neighbours.
	/// </summary>
	internal CellStyle2 NewEmptyNode()
	{
		CellStyle2 style = new CellStyle2(Book.Book());
		style.Bind(Book.Book(), ComputePosition());
		return style;
	}

	/// <summary>
	/// The four edge arguments name the row and column limits of a range; a side that lies on one
	/// of these limits is not borrowed from outside the range.
	/// </summary>
	internal CellStyle2 CreateSubtree(int topEdge, int leftEdge, int bottomEdge, int rightEdge)
	{
		CellStyle2 style = new CellStyle2(Book.Book());
		style.Bind(Book.Book(), ComputePosition());
		style = Rebalance(style, topEdge, leftEdge, bottomEdge, rightEdge, false);
		return style;
	}

	/// <summary>
	/// Column is the row number passed to GetRow and is compared with 1048575; columnIndex is the
	/// column and is compared with 16383. A side is filled only when it is not on a range edge or a
	/// sheet boundary and the style has no format or no line on that side.
	/// </summary>
	private CellStyle2 Rebalance(CellStyle2 style, int topEdge, int leftEdge, int bottomEdge, int rightEdge, bool copyOnWrite)
	{
		if (Column != topEdge && Column != 0 && (style.GetFormat() == null || style.Borders().GetLine(BorderSide.Top).LineStyle() == 0))
		{
			CellRow previousRow = Book.Rows().GetRow(Column - 1, true, false);
			if (previousRow != null && !previousRow.IsEmpty())
			{
				Cell4 above = previousRow.GetCell(columnIndex);
				if (above != null)
				{
					CellStyle2 aboveStyle = above.ResolveRoot();
					if (aboveStyle.GetFormat() != null && aboveStyle.Borders().GetLine(BorderSide.Bottom).LineStyle() != 0)
					{
						// When copyOnWrite is set, the first borrowed line goes into a new
						// CellStyle2 on the same workbook, and the flag is cleared so later sides
						// write into that same object.
						if (copyOnWrite)
						{
							style = new CellStyle2(style.Workbook());
							copyOnWrite = false;
						}
						style.Borders().GetLine(BorderSide.Top).SetLineStyle(aboveStyle.Borders().GetLine(BorderSide.Bottom).LineStyle());
						style.Borders().GetLine(BorderSide.Top).Color.CopyFrom(aboveStyle.Borders().GetLine(BorderSide.Bottom).Color);
					}
				}
			}
		}

		if (Column != bottomEdge && Column != 1048575 && (style.GetFormat() == null || style.Borders().GetLine(BorderSide.Bottom).LineStyle() == 0))
		{
			CellRow nextRow = Book.Rows().GetRow(Column + 1, true, false);
			if (nextRow != null && !nextRow.IsEmpty())
			{
				Cell4 below = nextRow.GetCell(columnIndex);
				if (below != null)
				{
					CellStyle2 belowStyle = below.ResolveRoot();
					if (belowStyle.GetFormat() != null && belowStyle.Borders().GetLine(BorderSide.Top).LineStyle() != 0)
					{
						if (copyOnWrite)
						{
							style = new CellStyle2(style.Workbook());
							copyOnWrite = false;
						}
						style.Borders().GetLine(BorderSide.Bottom).SetLineStyle(belowStyle.Borders().GetLine(BorderSide.Top).LineStyle());
						style.Borders().GetLine(BorderSide.Bottom).Color.CopyFrom(belowStyle.Borders().GetLine(BorderSide.Top).Color);
					}
				}
			}
		}

		CellRow row = null;
		int index = -1;
		// For the left side, a border is copied only when the neighbour's stored style is not the
		// default, or when this style already has a line on any side.
		if (columnIndex != leftEdge && columnIndex != 0 && (style.GetFormat() == null || style.Borders().GetLine(BorderSide.Left).LineStyle() == 0))
		{
			row = Book.Rows().GetRow(Column, true, false);
			if (row == null)
			{
				// A missing row sets index to 0 rather than -1, so the right-side search below
				// sees that the row was already looked up and skips it.
				index = 0;
			}
			else
			{
				// Rows are sparse, so the entry before this cell is used only if its column is
				// exactly one less. Example: for cells at columns 3, 4 and 7 with columnIndex 4,
				// index is 1, the entry at 0 (column 3) is the left neighbour, and the entry at 2
				// (column 7) is not a right neighbour.
				index = row.IndexOf(columnIndex, 0, row.Count() - 1);
				if (index > 0)
				{
					Cell4 left = row.GetAt(index - 1);
					if (left.columnIndex == columnIndex - 1)
					{
						CellStyle2 leftStyle = left.ResolveRoot();
						if (leftStyle.GetFormat() != null && leftStyle.Borders().GetLine(BorderSide.Right).LineStyle() != 0)
						{
							if (copyOnWrite)
							{
								style = new CellStyle2(style.Workbook());
								copyOnWrite = false;
							}
							if (!left.Owner().Table().Styles().GetStyle(left.StyleIndex()).IsDefault()
								|| (style.GetFormat() != null
									&& (style.Borders().GetLine(BorderSide.Right).LineStyle() != 0
										|| style.Borders().GetLine(BorderSide.Left).LineStyle() != 0
										|| style.Borders().GetLine(BorderSide.Top).LineStyle() != 0
										|| style.Borders().GetLine(BorderSide.Bottom).LineStyle() != 0)))
							{
								style.Borders().GetLine(BorderSide.Left).SetLineStyle(leftStyle.Borders().GetLine(BorderSide.Right).LineStyle());
								style.Borders().GetLine(BorderSide.Left).Color.CopyFrom(leftStyle.Borders().GetLine(BorderSide.Right).Color);
							}
						}
					}
				}
			}
		}

		if (columnIndex != rightEdge && columnIndex != 16383 && (style.GetFormat() == null || style.Borders().GetLine(BorderSide.Right).LineStyle() == 0))
		{
			Cell4 right = null;
			if (row != null)
			{
				// This reuses the position found by the left-side search, so the right neighbour
				// is simply the next entry, provided its column is columnIndex + 1.
				if (index >= 0)
				{
					index++;
					if (index < row.Count())
					{
						right = row.GetAt(index);
						if (right.columnIndex != columnIndex + 1)
						{
							right = null;
						}
					}
				}
				else
				{
					// The left search ran but returned a negative index, so the right neighbour is
					// looked up by its own column instead.
					index = row.IndexOf(columnIndex + 1, 0, row.Count() - 1);
					if (index >= 0)
					{
						right = row.GetAt(index);
					}
				}
			}
			else if (index < 0)
			{
				row = Book.Rows().GetRow(Column, true, false);
				if (row != null)
				{
					index = row.IndexOf(columnIndex + 1, 0, row.Count() - 1);
					if (index >= 0)
					{
						right = row.GetAt(index);
					}
				}
			}

			if (right != null)
			{
				CellStyle2 rightStyle = right.ResolveRoot();
				if (rightStyle.GetFormat() != null && rightStyle.Borders().GetLine(BorderSide.Left).LineStyle() != 0)
				{
					if (copyOnWrite)
					{
						style = new CellStyle2(style.Workbook());
						copyOnWrite = false;
					}
					if (!right.Owner().Table().Styles().GetStyle(right.StyleIndex()).IsDefault()
						|| (style.GetFormat() != null
							&& (style.Borders().GetLine(BorderSide.Right).LineStyle() != 0
								|| style.Borders().GetLine(BorderSide.Left).LineStyle() != 0
								|| style.Borders().GetLine(BorderSide.Top).LineStyle() != 0
								|| style.Borders().GetLine(BorderSide.Bottom).LineStyle() != 0)))
					{
						style.Borders().GetLine(BorderSide.Right).SetLineStyle(rightStyle.Borders().GetLine(BorderSide.Left).LineStyle());
						style.Borders().GetLine(BorderSide.Right).Color.CopyFrom(rightStyle.Borders().GetLine(BorderSide.Left).Color);
					}
				}
			}
		}
		return style;
	}

	public virtual CellStyle2 CreateMergedStyle()
	{
		// Builds a position-bound style and passes it to MergeRange with copyOnWrite false.
		CellStyle2 style = new CellStyle2(Book.Book());
		style.Bind(Book.Book(), ComputePosition());
		style = MergeRange(style, false);
		return style;
	}

	/// <summary>
	/// Same as CreateMergedStyle when merge is true. Otherwise the bound style is returned as is.
	/// </summary>
	public CellStyle2 CreateNode(bool merge)
	{
		CellStyle2 style = new CellStyle2(Book.Book());
		style.Bind(Book.Book(), ComputePosition());
		if (merge)
		{
			style = MergeRange(style, false);
		}
		return style;
	}

	/// <summary>
	/// A null style clears the cell's style (Ordinal becomes -1). The default style is built first
	/// so each border side can be compared against it.
	/// </summary>
	public virtual void InsertEntry(CellStyle2 style)
	{
		if (style == null)
		{
			Ordinal = -1;
			return;
		}
		CellStyle2 defaultStyle = NewEmptyNode();
		Workbook2 workbook = Book.Book();
		if (style.Workbook() == null)
		{
			style.Bind(workbook);
		}
		// Ordinal is the index that the workbook style table returns for the added style.
		Ordinal = workbook.StyleTable().Add(style);
		// Neighbour updates happen only when the workbook option allows them and the style carries
		// the border flag.
		if (!workbook.Settings().Options().AdjustNeighbourBorders())
		{
			return;
		}
		if (!style.HasFlag(CellFlag.HasBorder))
		{
			return;
		}

		Cell4 neighbour;
		CellStyle2 neighbourStyle;
		BorderLine line;

		// Only a side that has its flag set, differs from the default, and is not on the sheet
		// edge is mirrored onto a neighbour whose position is set.
		if (columnIndex > 0
			&& style.HasFlag(CellFlag.HasLeftBorder)
			&& !style.Borders().GetLine(BorderSide.Left).IsSameAs(defaultStyle.Borders().GetLine(BorderSide.Left)))
		{
			neighbour = Book.GetCell(Column, columnIndex - 1);
			if (neighbour != null && neighbour.IsPositionSet())
			{
				neighbourStyle = neighbour.NewEmptyNode();
				line = style.Borders().GetLine(BorderSide.Left);
				neighbourStyle.Borders().GetLine(BorderSide.Right).SetLineStyle(line.LineStyle());
				// The line style is always copied, but the colour only for a non-zero style, so
				// clearing a line leaves the neighbour's colour untouched.
				if (line.LineStyle() != 0)
				{
					neighbourStyle.Borders().GetLine(BorderSide.Right).Color.CopyFrom(line.Color);
				}
				// Attach is used instead of InsertEntry so the neighbour's new style does not
				// trigger another round of neighbour updates.
				neighbour.Attach(neighbourStyle);
			}
		}

		if (Column > 0
			&& style.HasFlag(CellFlag.HasTopBorder)
			&& !style.Borders().GetLine(BorderSide.Top).IsSameAs(defaultStyle.Borders().GetLine(BorderSide.Top)))
		{
			neighbour = Book.GetCell(Column - 1, columnIndex);
			if (neighbour != null && neighbour.IsPositionSet())
			{
				neighbourStyle = neighbour.NewEmptyNode();
				line = style.Borders().GetLine(BorderSide.Top);
				neighbourStyle.Borders().GetLine(BorderSide.Bottom).SetLineStyle(line.LineStyle());
				if (line.LineStyle() != 0)
				{
					neighbourStyle.Borders().GetLine(BorderSide.Bottom).Color.CopyFrom(line.Color);
				}
				neighbour.Attach(neighbourStyle);
			}
		}

		if (columnIndex < 16383
			&& style.HasFlag(CellFlag.HasRightBorder)
			&& !style.Borders().GetLine(BorderSide.Right).IsSameAs(defaultStyle.Borders().GetLine(BorderSide.Right)))
		{
			neighbour = Book.GetCell(Column, columnIndex + 1);
			if (neighbour != null && neighbour.IsPositionSet())
			{
				neighbourStyle = neighbour.NewEmptyNode();
				line = style.Borders().GetLine(BorderSide.Right);
				neighbourStyle.Borders().GetLine(BorderSide.Left).SetLineStyle(line.LineStyle());
				if (line.LineStyle() != 0)
				{
					neighbourStyle.Borders().GetLine(BorderSide.Left).Color.CopyFrom(line.Color);
				}
				neighbour.Attach(neighbourStyle);
			}
		}

		if (Column < 1048575
			&& style.HasFlag(CellFlag.HasBottomBorder)
			&& !style.Borders().GetLine(BorderSide.Bottom).IsSameAs(defaultStyle.Borders().GetLine(BorderSide.Bottom)))
		{
			neighbour = Book.GetCell(Column + 1, columnIndex);
			if (neighbour != null && neighbour.IsPositionSet())
			{
				neighbourStyle = neighbour.NewEmptyNode();
				line = style.Borders().GetLine(BorderSide.Bottom);
				neighbourStyle.Borders().GetLine(BorderSide.Top).SetLineStyle(line.LineStyle());
				if (line.LineStyle() != 0)
				{
					neighbourStyle.Borders().GetLine(BorderSide.Top).Color.CopyFrom(line.Color);
				}
				neighbour.Attach(neighbourStyle);
			}
		}
	}

	/// <summary>
	/// Binds an unbound style to this cell's workbook and stores its table index in Ordinal. A null
	/// style sets Ordinal to -1. No neighbouring cells are touched.
	/// </summary>
	internal void Attach(CellStyle2 style)
	{
		if (style == null)
		{
			Ordinal = -1;
			return;
		}
		if (style.Workbook() == null)
		{
			style.Bind(Book.Book());
		}
		Ordinal = Book.Book().StyleTable().Add(style);
	}
}
