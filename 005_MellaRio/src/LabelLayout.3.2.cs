internal partial struct LabelLayout
{
	private static void DrawBorderedLine(RenderContext3 context, AxisScale scale, bool isVertical, float x, float y)
	{
		AxisScale childNode = GetChildNode(scale);
		bool flag = false;
		bool flag2 = false;
		// Only Cross, Outside and Inside set a flag; any other mark leaves both false and nothing
		// is drawn. The tick is a horizontal segment at y, drawn right of x, left of x, or both.
		switch (scale.GetMajorTickMark())
		{
		case EdgeKind.Cross:
			flag = true;
			flag2 = true;
			break;
		case EdgeKind.Outside:
			// For example, isVertical true with IsOpposite true puts an outside tick on the right;
			// Inside inverts that choice.
			flag = isVertical == childNode.IsOpposite;
			flag2 = !flag;
			break;
		case EdgeKind.Inside:
			flag = isVertical != childNode.IsOpposite;
			flag2 = !flag;
			break;
		}
		if (flag)
		{
			LineDrawer.DrawLine(context, x, y, x + scale.MajorTickLength(), y, scale.TickLineFormat());
		}
		if (flag2)
		{
			LineDrawer.DrawLine(context, x - scale.MajorTickLength(), y, x, y, scale.TickLineFormat());
		}
	}

	private static void DrawBorderedLine(RenderContext3 context, AxisScale scale, bool isVertical, float x, float start, float end)
	{
		if (scale.GetMinorTickMark() == EdgeKind.None)
		{
			return;
		}
		AxisScale childNode = GetChildNode(scale);
		bool flag = false;
		bool flag2 = false;
		switch (scale.GetMinorTickMark())
		{
		case EdgeKind.Cross:
			flag = true;
			flag2 = true;
			break;
		case EdgeKind.Outside:
			flag = isVertical == childNode.IsOpposite;
			flag2 = !flag;
			break;
		case EdgeKind.Inside:
			flag = isVertical != childNode.IsOpposite;
			flag2 = !flag;
			break;
		}
		// The step scales the minor unit from value range to pixels: unit 1 over range 0–10 across
		// 200 pixels gives 20 pixels per tick.
		float num3 = (float)(scale.GetMinorUnit() / (scale.GetMaximum() - scale.GetMinimum()) * (end - start));
		float num;
		if (scale.IsAscending())
		{
			num = start;
		}
		else
		{
			// A descending scale walks from end back toward start with a negative step.
			num = end;
			num3 = -num3;
		}
		// At least one tick is always drawn; the loop stops once the step is zero or the position
		// leaves start–end.
		do
		{
			if (flag)
			{
				LineDrawer.DrawLine(context, x, num, x + scale.MinorTickLength(), num, scale.TickLineFormat());
			}
			if (flag2)
			{
				LineDrawer.DrawLine(context, x - scale.MinorTickLength(), num, x, num, scale.TickLineFormat());
			}
			num += num3;
		}
		while (num3 != 0f && start <= num && num <= end);
	}
}
