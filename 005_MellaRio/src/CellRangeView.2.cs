internal partial class CellRangeView : RangeViewBase
{
	public CellRangeView(EvalContext A_0, CellRange3 A_1)
	{
		alzu = A_0;
		alzr = A_1.abbn();
		alzs = A_1.abbq();
		alzt = A_1.abbt() - alzr + 1;
		fjs = A_1.abbv() - alzs + 1;
		alzv = A_1.abbm();
		// When alzv.ihy is below alzv.ihz, fjr counts rows across every index from ihy through
		// ihz, so 4 rows with ihy 1 and ihz 3 give fjr 12; otherwise fjr equals the row count
		// alzt.
		if (alzv.ihy < alzv.ihz)
		{
			fjr = alzt * (alzv.ihz - alzv.ihy + 1);
		}
		else
		{
			fjr = alzt;
		}
	}

	public override TokenKind __n5feceb66ffc86f38d952786c()
	{
		return TokenKind.Area;
	}

	public override CellValue3 __n5feceb66ffc86f38d952786c(int A_0, int A_1)
	{
		int num;
		// A view with a single row or column returns that same row or column for any requested
		// index.
		if (fjr == 1)
		{
			A_0 = 0;
		}
		if (fjs == 1)
		{
			A_1 = 0;
		}
		// An index past alzt picks a later ihy index. With alzt 4 and A_0 9, num is ihy + 2 and
		// the row offset becomes 1.
		if (A_0 >= alzt)
		{
			num = alzv.ihy + A_0 / alzt;
			A_0 %= alzt;
		}
		else
		{
			num = alzv.ihy;
		}
		return CellFactory.arcw(AreaSlicer.ihm(alzu.flw(), alzv.ihx, num, alzr + A_0, alzs + A_1), alzu);
	}

	public override Operand __n5feceb66ffc86f38d952786c(int A_0)
	{
		if (fjr == 1)
		{
			return this;
		}
		AreaRef areaRef;
		// A row slice of a stacked range is confined to the one ihy index that the row falls in.
		if (fjr > alzt)
		{
			ushort num = (ushort)(alzv.ihy + A_0 / alzt);
			areaRef = new AreaRef(alzv.ihx, num, num);
			A_0 %= alzt;
		}
		else
		{
			areaRef = alzv;
		}
		int num2 = alzr + A_0;
		return new CellRangeView(alzu, new CellRange3(areaRef, num2, alzs, num2, alzs + fjs - 1));
	}

	public override Operand GetColumn(int A_0)
	{
		if (fjs == 1)
		{
			return this;
		}
		int num = alzs + A_0;
		return new CellRangeView(alzu, new CellRange3(alzv, alzr, num, alzr + alzt - 1, num));
	}
}
