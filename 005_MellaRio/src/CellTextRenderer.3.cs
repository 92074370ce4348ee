internal partial struct CellTextRenderer
{
	private static void LayoutLine(RenderContext context, CellContext2 cell, bool vertical, float x, float y)
	{
		CellContext2 spr = ResolveCellStyle(cell);
		bool flag = false;
		bool flag2 = false;
		EdgeKind left = cell.__n3fdba35f04dc8c462986c992();
		// Cross marks both sides. Inside and Outside each mark one side, chosen by vertical, and
		// spr.aqmq swaps that side.
		switch (left)
		{
		case EdgeKind.Cross:
			flag = true;
			flag2 = true;
			break;
		case EdgeKind.Inside:
			flag = !vertical;
			flag2 = vertical;
			if (spr.aqmq)
			{
				flag = !flag;
				flag2 = !flag2;
			}
			break;
		case EdgeKind.Outside:
			flag = vertical;
			flag2 = !vertical;
			if (spr.aqmq)
			{
				flag = !flag;
				flag2 = !flag2;
			}
			break;
		}
		// flag draws from x forward by aqnl and flag2 from x−aqnl back to x. Any other edge kind
		// leaves both false, so nothing is drawn.
		if (flag)
		{
			cell.aqnk().afxi(x, y, x + cell.aqnl(), y);
		}
		if (flag2)
		{
			cell.aqnk().afxi(x - cell.aqnl(), y, x, y);
		}
	}

	private static void LayoutLine(RenderContext context, CellContext2 cell, bool vertical, float position, float start, float end)
	{
		// None returns before ResolveCellStyle runs.
		if (cell.__n4523540f1504cd17100c4835() == EdgeKind.None)
		{
			return;
		}
		CellContext2 spr = ResolveCellStyle(cell);
		bool flag = false;
		bool flag2 = false;
		EdgeKind left = cell.__n4523540f1504cd17100c4835();
		switch (left)
		{
		case EdgeKind.Cross:
			flag = true;
			flag2 = true;
			break;
		case EdgeKind.Inside:
			flag = !vertical;
			flag2 = vertical;
			if (spr.aqmq)
			{
				flag = !flag;
				flag2 = !flag2;
			}
			break;
		case EdgeKind.Outside:
			flag = vertical;
			flag2 = !vertical;
			if (spr.aqmq)
			{
				flag = !flag;
				flag2 = !flag2;
			}
			break;
		}
		// The step is the ratio of the cell values times the span; for example 2/(10−0) with start
		// 0 and end 100 gives 20.
		float num3 = (float)(cell.__n4ec9599fc203d176a301536c() / (cell.__nb17ef6d19c7a5b1ee83b907c() - cell.__nf5ca38f748a1d6eaf726b8a4()) * (end - start));
		float num2;
		// When true, ticks run upward from start; otherwise they run down from end with the step
		// negated.
		if (cell.__n2c624232cdd221771294dfbb())
		{
			num2 = start;
		}
		else
		{
			num2 = end;
			num3 = 0f - num3;
		}
		float num = num2;
		// The do-while always draws at least one tick, even with a zero step. With step 20 the
		// ticks fall at 0, 20, …, 100, and 120 leaves the range, so six are drawn.
		do
		{
			if (flag)
			{
				cell.aqnk().afxi(position, num, position + cell.aqns(), num);
			}
			if (flag2)
			{
				cell.aqnk().afxi(position - cell.aqns(), num, position, num);
			}
			num += num3;
		}
		while (num3 != 0f && start <= num && num <= end);
	}
}
