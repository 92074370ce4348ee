/*
 * Lays out one row of a TableLayout. vmethod_2 measures each cell and registers it with the table
 * under its column index. vmethod_1 then places the cells using the table's column widths, so
 * every row must be measured first. Each cell's horizontal offset comes from GetCellOffset, or
 * from centring in the widest column when bool_3 is set from a const_20 flag element. float_4
 * accumulates the running x position and, when the row is not centred, becomes the row width.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class MatrixRowLayout : LayoutBox
{
	internal MatrixRowLayout(TableLayout table, EquationNode node) : base(node)
	{
		this.class635_0 = table;
		if (node.Context().Kind() == ElementKind.const_20)
		{
			this.bool_3 = ((FlagElement)node.Context()).Enabled();
		}
	}

	internal override void vmethod_2()
	{
		for (int i = 0; i < this.method_15().Count; i++)
		{
			LayoutBox cell = (LayoutBox)this.method_15()[i];
			cell.method_0();
			this.class635_0.method_29(cell, i);
			this.method_4(cell);
		}
	}

	protected override void vmethod_1()
	{
		float maxWidth = 0f;
		if (this.IsCentered())
		{
			for (int i = 0; i < this.method_15().Count; i++)
			{
				// When centred, the widest column sets both the centring width and the row width.
				maxWidth = Math.Max(maxWidth, this.class635_0.method_30(i));
			}
		}
		for (int j = 0; j < this.method_15().Count; j++)
		{
			LayoutBox cell = (LayoutBox)this.method_15()[j];
			this.method_14().ᜀ(cell.method_14());
			float columnWidth = this.class635_0.method_30(j);
			float offsetX = this.IsCentered() ? ((maxWidth - columnWidth) / 2f) : this.GetCellOffset(j, cell);
			// The vertical offset aligns each cell's reference with the row's reference.
			float offsetY = this.method_9() - cell.method_9();
			if (spr䎮.ᜁ(cell.method_14().ᜄ(), null))
			{
				cell.method_14().ᜀ(new spr䎮());
			}
			cell.method_14().ᜄ().ᜁ(offsetX, offsetY, MatrixOrder.Append);
			this.float_4 += columnWidth;
			// Spacing is added only between columns, so widths 10 and 20 with spacing 3 give 33.
			if (j < this.method_15().Count - 1)
			{
				this.float_4 += this.class635_0.method_32();
			}
		}
		this.method_27(new RectangleF(this.method_26().X, this.method_26().Y, this.IsCentered() ? maxWidth : this.float_4, this.method_26().Height));
		this.method_1();
	}

	private float GetCellOffset(int column, LayoutBox cell)
	{
		float columnWidth = this.class635_0.method_30(column);
		ColumnAlignment alignment = this.enum302_0;
		switch (alignment)
		{
		case ColumnAlignment.const_0:
		default:
		{
			// The default case aligns the cell's method_12 point, or its horizontal centre when
			// that value is NaN, with the column's method_31 anchor.
			float anchorX = this.float_4 + this.class635_0.method_31(column);
			float cellAnchor = float.IsNaN(cell.method_12()) ? (cell.method_26().Width / 2f) : cell.method_12();
			return anchorX - cellAnchor;
		}
		case ColumnAlignment.const_1:
			// A const_1 cell 8 wide in a column 20 wide at x 30 starts at 36. const_2 starts at
			// the column's left edge, and const_3 sets the cell flush with the column's right
			// edge.
			return this.float_4 + columnWidth / 2f - cell.method_26().Width / 2f;
		case ColumnAlignment.const_2:
			return this.float_4;
		case ColumnAlignment.const_3:
			return this.float_4 + columnWidth - cell.method_26().Width;
		}
	}

	internal override void vmethod_0(LayoutBox cell)
	{
		// int_0 counts the cells added so far. A row refuses any cell beyond the table's
		// method_36() count.
		if (this.int_0 >= this.class635_0.method_36())
		{
			throw new IndexOutOfRangeException("Index out of bound.");
		}
		base.vmethod_0(cell);
		this.int_0++;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal TableLayout GetTable()
	{
		return this.class635_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ColumnAlignment GetAlignment()
	{
		return this.enum302_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetAlignment(ColumnAlignment alignment)
	{
		this.enum302_0 = alignment;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsCentered()
	{
		return this.bool_3;
	}
}
