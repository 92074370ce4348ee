/*
 * Walks the populated cells of a rectangular row/column range over a grid kept as blocks sorted by
 * row, each holding cells sorted by column. The constructor binary-searches the blocks once and
 * records the first and last usable blocks, plus the row and column offsets of the populated area.
 * MoveNextCell, MoveTo, Reset and the private helpers share mutable state: block index, cell
 * index, current block, cell and value. InitBlock trims each block to the requested columns and to
 * cells that have a DataSource. The constructor leaves blockIndex past endBlock, so iteration
 * starts with Reset.
 */
using System;

internal partial class GridCursor : BindResult
{
	public GridCursor(CellContext2 context, CellGrid grid, int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		this.context = context;
		this.blocks = grid.agpo();
		this.firstRow = firstRow;
		this.firstColumn = firstColumn;
		this.lastRow = lastRow;
		this.lastColumn = lastColumn;
		this.blockIndex = 0;
		int first = 0;
		int last = -1;
		int firstMatch = -1;
		int lastMatch = -1;
		int minColumn = -1;
		int maxColumn = -1;
		int count = this.blocks.Count;
		if (count > 0)
		{
			// A miss returns the negated insertion point minus one, so -1 means every block lies
			// after lastRow and the range is empty.
			last = this.blocks.BinarySearchBlock(lastRow, 0, count - 1);
			if (last != -1)
			{
				if (last < 0)
				{
					// Turns the insertion point into the index of the nearest block below lastRow;
					// for example, a return of -4 (insertion 3) becomes block 2.
					last = -last - 2;
				}
				first = this.blocks.BinarySearchBlock(firstRow, 0, last);
				if (first < 0)
				{
					// A miss here becomes the insertion point, the first block after firstRow.
					first = -first - 1;
				}
				// Scans downward for the last block with a populated cell in range; if none has
				// one, last ends below first and the range is empty.
				while (last >= first)
				{
					this.currentBlock = this.blocks.GetBlock(last);
					if (this.InitBlock())
					{
						lastMatch = this.currentBlock.akce - firstRow;
						minColumn = this.currentCell.Column();
						if (this.startCell >= this.endCell)
						{
							maxColumn = minColumn;
						}
						else
						{
							maxColumn = this.currentBlock.akco(this.endCell).Column();
						}
						// Scans forward for the first populated block and widens the column
						// bounds, stopping early once they reach both range edges.
						for (this.blockIndex = first; this.blockIndex < last; this.blockIndex++)
						{
							this.currentBlock = this.blocks.GetBlock(this.blockIndex);
							if (!this.InitBlock())
							{
								continue;
							}
							if (firstMatch < 0)
							{
								firstMatch = this.currentBlock.akce - firstRow;
								first = this.blockIndex;
							}
							// Once minColumn equals firstColumn it cannot shrink further, so the
							// comparison is skipped.
							if (minColumn > firstColumn)
							{
								minColumn = Math.Min(this.currentCell.Column(), minColumn);
							}
							if (maxColumn < lastColumn)
							{
								if (this.startCell >= this.endCell)
								{
									maxColumn = Math.Max(this.currentCell.Column(), maxColumn);
								}
								else
								{
									maxColumn = Math.Max(this.currentBlock.akco(this.endCell).Column(), maxColumn);
								}
							}
							if (minColumn == firstColumn && maxColumn == lastColumn)
							{
								break;
							}
						}
						if (firstMatch < 0)
						{
							firstMatch = lastMatch;
						}
						break;
					}
					last--;
				}
			}
		}
		this.startBlock = first;
		this.endBlock = last;
		// Marks the cursor as exhausted until Reset or MoveTo repositions it.
		this.blockIndex = this.endBlock + 1;
		if (first <= last)
		{
			this.matchStart = firstMatch;
			this.matchEnd = lastMatch;
			this.rowMinOffset = minColumn - firstColumn;
			this.rowMaxOffset = maxColumn - firstColumn;
			return;
		}
		this.matchStart = -1;
		this.matchEnd = -1;
		this.rowMinOffset = -1;
		this.rowMaxOffset = -1;
	}

	/// <summary>
	/// Counts rows in the range, despite the name.
	/// </summary>
	public int Width()
	{
		return this.lastRow - this.firstRow + 1;
	}

	/// <summary>
	/// Counts columns in the range.
	/// </summary>
	public int Height()
	{
		return this.lastColumn - this.firstColumn + 1;
	}

	public int Area()
	{
		return this.Width() * this.Height();
	}

	public bool IsSingleCell()
	{
		return this.firstRow == this.lastRow && this.firstColumn == this.lastColumn;
	}

	public Expression GetElement(int row, int column)
	{
		// A single-row or single-column range ignores that index, so every position maps to its
		// one row or column.
		if (this.firstRow == this.lastRow)
		{
			row = 0;
		}
		if (this.firstColumn == this.lastColumn)
		{
			column = 0;
		}
		int index = this.blocks.BinarySearchBlock(this.firstRow + row, this.startBlock, this.endBlock);
		if (index < 0)
		{
			// Returns null for a missing row block or missing cell, not an empty value.
			return null;
		}
		CellInfo4 block = this.blocks.GetBlock(index);
		index = block.akcn(this.firstColumn + column, 0, block.akck() - 1);
		if (index < 0)
		{
			return null;
		}
		return CellFactory.auct(block.akco(index), this.context);
	}

	public ValueKind GetKind()
	{
		return ValueKind.const_10;
	}

	public void Reset()
	{
		if (this.startBlock > this.endBlock)
		{
			return;
		}
		// A cursor already on startBlock keeps its block state; otherwise the first block is
		// reloaded.
		if (this.blockIndex != this.startBlock)
		{
			this.blockIndex = this.startBlock;
			this.currentBlock = this.blocks.GetBlock(this.blockIndex);
			this.InitBlock();
		}
		// Sits one before startCell, so the next MoveNextCell lands on it.
		this.cellIndex = this.startCell - 1;
	}

	public bool MoveTo(int row, int column)
	{
		// row and column are offsets from firstRow and firstColumn; positions before the populated
		// area jump to its first row, and positions after a row's last populated column move on to
		// the next row.
		if (row > this.matchEnd)
		{
			return false;
		}
		if (row < this.matchStart)
		{
			row = this.matchStart;
			column = 0;
		}
		else if (column > this.rowMaxOffset)
		{
			row++;
			if (row > this.matchEnd)
			{
				return false;
			}
			column = 0;
		}
		row += this.firstRow;
		if (this.currentBlock.akce != row)
		{
			this.blockIndex = this.blocks.BinarySearchBlock(row, this.startBlock, this.endBlock);
			if (this.blockIndex < 0)
			{
				// A missing row falls back to the next block, starting at its first column.
				this.blockIndex = -this.blockIndex - 1;
				column = 0;
			}
			this.currentBlock = this.blocks.GetBlock(this.blockIndex);
			if (!this.InitBlock())
			{
				return this.AdvanceBlock();
			}
		}
		column += this.firstColumn;
		if (this.currentCell != null)
		{
			// Re-reads the current cell when the target is that cell, or lies before it while the
			// cursor is at the block's first usable cell.
			if (column == this.currentCell.Column() || (column < this.currentCell.Column() && this.cellIndex == this.startCell))
			{
				this.cellIndex--;
				return this.MoveNextCell();
			}
		}
		this.cellIndex = this.currentBlock.akcn(column, this.startCell, this.endCell);
		if (this.cellIndex >= 0)
		{
			this.cellIndex--;
		}
		else
		{
			// Places the cursor just before the first cell after the column: with cells at columns
			// 2, 5, 9 and a target of 6, the search returns -3 and this gives 1, so MoveNextCell
			// lands on index 2 (column 9).
			this.cellIndex = -this.cellIndex - 2;
		}
		return this.MoveNextCell();
	}

	public bool MoveNextCell()
	{
		// blockIndex past endBlock means iteration is finished.
		if (this.blockIndex > this.endBlock)
		{
			return false;
		}
		this.cellIndex++;
		if (this.cellIndex <= this.endCell)
		{
			this.currentCell = this.currentBlock.akco(this.cellIndex);
			if (this.TryReadCurrent() || this.AdvanceCell())
			{
				return true;
			}
		}
		return this.AdvanceBlock();
	}

	private bool AdvanceBlock()
	{
		for (;;)
		{
			this.blockIndex++;
			if (this.blockIndex > this.endBlock)
			{
				return false;
			}
			this.currentBlock = this.blocks.GetBlock(this.blockIndex);
			if (this.InitBlock() && (this.TryReadCurrent() || this.AdvanceCell()))
			{
				return true;
			}
		}
	}

	private bool AdvanceCell()
	{
		for (;;)
		{
			this.cellIndex++;
			if (this.cellIndex > this.endCell)
			{
				return false;
			}
			this.currentCell = this.currentBlock.akco(this.cellIndex);
			if (this.TryReadCurrent())
			{
				return true;
			}
		}
	}

	private bool TryReadCurrent()
	{
		// Cells without a DataSource, or whose conversion gives null, are skipped by the advance
		// loops.
		if (this.currentCell.DataSource == null)
		{
			return false;
		}
		this.currentValue = CellFactory.auct(this.currentCell, this.context);
		return this.currentValue != null;
	}

	private bool InitBlock()
	{
		int count = this.currentBlock.akck();
		if (count < 1)
		{
			return false;
		}
		// -1 means every cell lies after lastColumn.
		this.endCell = this.currentBlock.akcn(this.lastColumn, 0, count - 1);
		if (this.endCell == -1)
		{
			return false;
		}
		// A single column needs an exact match; a range keeps cells from the first at or after
		// firstColumn to the last at or before lastColumn.
		if (this.firstColumn >= this.lastColumn)
		{
			if (this.endCell < 0)
			{
				return false;
			}
			this.startCell = this.endCell;
		}
		else
		{
			if (this.endCell < 0)
			{
				this.endCell = -this.endCell - 2;
			}
			this.startCell = this.currentBlock.akcn(this.firstColumn, 0, this.endCell);
			if (this.startCell < 0)
			{
				this.startCell = -this.startCell - 1;
			}
			if (this.startCell > this.endCell)
			{
				return false;
			}
		}
		// Trims empty cells from the end, then from the start, leaving currentCell on the first
		// populated cell; the constructor reads minColumn from it.
		while (this.endCell >= this.startCell)
		{
			this.currentCell = this.currentBlock.akco(this.endCell);
			if (this.currentCell.DataSource != null)
			{
				while (this.startCell <= this.endCell)
				{
					this.currentCell = this.currentBlock.akco(this.startCell);
					if (this.currentCell.DataSource != null)
					{
						break;
					}
					this.startCell++;
				}
				this.cellIndex = this.startCell;
				return true;
			}
			this.endCell--;
		}
		return false;
	}

	public Expression CurrentValue()
	{
		return this.currentValue;
	}

	/// <summary>
	/// Row offset of the current block within the range.
	/// </summary>
	public int LeftOffset()
	{
		return this.currentBlock.akce - this.firstRow;
	}

	public int TopOffset()
	{
		return this.currentCell.Column() - this.firstColumn;
	}

	public BindResult GetRow(int row)
	{
		if (this.firstRow == this.lastRow)
		{
			return this;
		}
		row += this.firstRow;
		int index = this.blocks.BinarySearchBlock(row, this.startBlock, this.endBlock);
		if (index >= 0)
		{
			return new ColumnSlice(this.context, this.blocks.GetBlock(index), this.firstColumn, this.lastColumn);
		}
		// A row with no block gives an empty result spanning the range's column count.
		return new EmptyExpression((Expression[])null, false, 0, this.Height(), 0, 1, ValueKind.const_10);
	}

	public BindResult OffsetBy(int column)
	{
		if (this.firstColumn == this.lastColumn)
		{
			return this;
		}
		column += this.firstColumn;
		// Builds a cursor over the single column at that offset across all rows of the range.
		return new GridCursor(this.context, this.blocks.Sheet, this.firstRow, column, this.lastRow, column);
	}

	public int MatchStart()
	{
		return this.matchStart;
	}

	public int MatchEnd()
	{
		return this.matchEnd;
	}

	public int RowMinOffset()
	{
		return this.rowMinOffset;
	}

	public int RowMaxOffset()
	{
		return this.rowMaxOffset;
	}

	private readonly int firstRow;

	private readonly int lastRow;

	private readonly int firstColumn;

	private readonly int lastColumn;

	/// <summary>
	/// Row offsets of the first and last populated blocks, or -1 when the range is empty.
	/// </summary>
	private readonly int matchStart;

	private readonly int matchEnd;

	/// <summary>
	/// Column offsets of the lowest and highest populated cells over all usable blocks, or -1 when
	/// empty.
	/// </summary>
	private readonly int rowMinOffset;

	private readonly int rowMaxOffset;

	private readonly CellContext2 context;

	private readonly CellBlockCollection blocks;

	private readonly int startBlock;

	private readonly int endBlock;

	/// <summary>
	/// Cell index bounds in currentBlock after InitBlock trimmed them to populated cells in range.
	/// </summary>
	private int startCell;

	private int endCell;

	private int blockIndex;

	private int cellIndex;

	private CellInfo4 currentBlock;

	private CellValue8 currentCell;

	private Expression currentValue;
}
