internal partial class SubRangeView : CellRangeBase
{
	public SubRangeView(EvaluationContext2 evaluationContext, CellArea cellArea)
	{
		this.context = evaluationContext;
		this.firstRow = cellArea.ᜄ();
		this.firstColumn = cellArea.ᜃ();
		// columnCount comes from ᜎ() and firstRow, and rowCount comes from ᜅ() and firstColumn.
		// For example, with firstRow 2 and ᜎ() 4, columnCount is 3.
		this.columnCount = cellArea.ᜎ() - this.firstRow + 1;
		this.rowCount = cellArea.ᜅ() - this.firstColumn + 1;
		this.area = cellArea.ᜍ();
		// When area.ᜁ is below area.ᜂ, the block repeats once per value from ᜁ to ᜂ. With
		// columnCount 3, ᜁ 1 and ᜂ 3, cellCount is 3 × 3 = 9.
		if (this.area.ᜁ < this.area.ᜂ)
		{
			this.cellCount = this.columnCount * (this.area.ᜂ - this.area.ᜁ + 1);
			return;
		}
		this.cellCount = this.columnCount;
	}

	public override OperandKind Kind
	{
		get
		{
			return OperandKind.ᜉ;
		}
	}

	public override ArrayElement GetCell(int row, int column)
	{
		// A view holding a single cell, or a single row in the second dimension, ignores the
		// requested index and returns its one position for any value.
		if (this.cellCount == 1)
		{
			row = 0;
		}
		if (this.rowCount == 1)
		{
			column = 0;
		}
		int sheet;
		// An index past columnCount carries into the following block. With columnCount 3 and row
		// 7, sheet becomes ᜁ + 2 and row becomes 1.
		if (row >= this.columnCount)
		{
			sheet = this.area.ᜁ + row / this.columnCount;
			row %= this.columnCount;
		}
		else
		{
			sheet = this.area.ᜁ;
		}
		return ExpressionHelper.FromObject(RangeEvaluator.FetchRangeElement(this.context.ᜅ(), (int)this.area.ghc, sheet, this.firstRow + row, this.firstColumn + column), this.context);
	}

	public override sprᾨ GetColumn(int index)
	{
		if (this.cellCount == 1)
		{
			return this;
		}
		CellRange4 range;
		// When the view spans several blocks, the new view is narrowed to the one block that holds
		// index, and index is made relative to that block.
		if (this.cellCount > this.columnCount)
		{
			ushort sheet = (ushort)(this.area.ᜁ + index / this.columnCount);
			range = new CellRange4(this.area.ghc, sheet, sheet);
			index %= this.columnCount;
		}
		else
		{
			range = this.area;
		}
		int row = this.firstRow + index;
		// Builds a one-row view at the selected row that covers every column from firstColumn to
		// firstColumn + rowCount - 1.
		return new SubRangeView(this.context, new CellArea(range, row, this.firstColumn, row, this.firstColumn + this.rowCount - 1));
	}

	public override sprᾨ GetRow(int index)
	{
		if (this.rowCount == 1)
		{
			return this;
		}
		int column = this.firstColumn + index;
		// Builds a one-column view at the selected column that spans columnCount rows starting at
		// firstRow.
		return new SubRangeView(this.context, new CellArea(this.area, this.firstRow, column, this.firstRow + this.columnCount - 1, column));
	}
}
