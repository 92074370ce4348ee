/*
 * Shows a cell range, possibly over several sheets, as one grid in which each sheet's rows follow
 * the previous sheet's rows. Cell lookup maps a stacked row to a sheet and a local row. The
 * slicing methods return narrower GridSlice objects over the same context.
 */
using System;

internal partial class GridSlice : GridViewBase
{
	public GridSlice(EvalContext3 context, CellRange6 range)
	{
		aowe = context;
		aowb = range.adsk();
		aowc = range.adsn();
		aowd = range.adsq() - aowb + 1;
		gvf = range.adst() - aowc + 1;
		aowf = range.adsi();
		// Example: rows 3..7 on sheets 2..4 give aowd 5 and gve 15 stacked rows. A single sheet
		// keeps gve equal to aowd.
		if (aowf.kcd < aowf.kce)
		{
			gve = aowd * (aowf.kce - aowf.kcd + 1);
		}
		else
		{
			gve = aowd;
		}
	}

	public override ValueKind __n5feceb66ffc86f38d952786c()
	{
		return ValueKind.Range;
	}

	public override Cell __n5feceb66ffc86f38d952786c(int row, int column)
	{
		// A single row or column is broadcast: every index reads position 0.
		if (gve == 1)
		{
			row = 0;
		}
		if (gvf == 1)
		{
			column = 0;
		}
		int sheet;
		// Example: with aowd 5, stacked row 12 reads sheet kcd+2, local row 2.
		if (row >= aowd)
		{
			sheet = aowf.kcd + row / aowd;
			row %= aowd;
		}
		else
		{
			sheet = aowf.kcd;
		}
		return CellValueConverter.ResolveCore(CellSelector.kbr(aowe.gxj(), (int)aowf.kcc, sheet, aowb + row, aowc + column), aowe);
	}

	public override Binding GetColumn(int index)
	{
		if (gve == 1)
		{
			return this;
		}
		CellAddress address;
		// If the range has no extra stacked sheets, the slice keeps the full sheet range.
		// Otherwise it is narrowed to the one sheet that holds the index.
		if (gve <= aowd)
		{
			address = aowf;
		}
		else
		{
			ushort sheet = (ushort)(aowf.kcd + index / aowd);
			address = new CellAddress(aowf.kcc, sheet, sheet);
			index %= aowd;
		}
		int row = aowb + index;
		return new GridSlice(aowe, new CellRange6(address, row, aowc, row, aowc + gvf - 1));
	}

	public override Binding __n5feceb66ffc86f38d952786c(int index)
	{
		if (gvf == 1)
		{
			return this;
		}
		int column = aowc + index;
		// Returns one column across every row of the range, keeping the original sheet span.
		return new GridSlice(aowe, new CellRange6(aowf, aowb, column, aowb + aowd - 1, column));
	}
}
