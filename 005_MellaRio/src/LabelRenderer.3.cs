internal partial struct LabelRenderer
{
	/// <summary>
	/// Picks which side of (x, y) gets a horizontal segment from the node's edge kind, the mirrored
	/// flag and the resolved target's oph flag. Kind 0 draws both sides, kinds 1 and 3 draw one
	/// side, and any other kind draws nothing.
	/// </summary>
	private static void DrawDecoration(RenderContext context, LayoutNode node, bool mirrored, float x, float y)
	{
		LayoutNode target = ResolveTarget(node);
		bool drawAfter = false;
		bool drawBefore = false;
		switch (node.__n3fdba35f04dc8c462986c992())
		{
		case (EdgeKind)0:
			drawAfter = true;
			drawBefore = true;
			break;
		case (EdgeKind)1:
			drawAfter = true;
			if (mirrored)
			{
				drawAfter = false;
				drawBefore = true;
			}
			// A set oph reverses the side chosen above. For example, kind 1 unmirrored ends up
			// drawing before instead of after.
			if (target.oph)
			{
				if (mirrored)
				{
					drawAfter = true;
					drawBefore = false;
				}
				else
				{
					drawAfter = false;
					drawBefore = true;
				}
			}
			break;
		case (EdgeKind)3:
			drawBefore = true;
			if (mirrored)
			{
				drawBefore = false;
				drawAfter = true;
			}
			if (target.oph)
			{
				if (mirrored)
				{
					drawAfter = false;
					drawBefore = true;
				}
				else
				{
					drawAfter = true;
					drawBefore = false;
				}
			}
			break;
		}
		// The after segment runs rightward from x; the before segment is the same length but ends
		// at x.
		if (drawAfter)
		{
			LineRenderer.xgn(context, x, y, x + node.__nef2d127de37b942baad06145(), y, node.oqc());
		}
		if (drawBefore)
		{
			LineRenderer.xgn(context, x - node.__nef2d127de37b942baad06145(), y, x, y, node.oqc());
		}
	}

	/// <summary>
	/// Uses the same side selection as DrawDecoration, but draws repeated ticks spaced along the
	/// vertical span from start to end.
	/// </summary>
	private static void DrawDecorationWithThickness(RenderContext context, LayoutNode node, bool mirrored, float x, float start, float end)
	{
		if (node.__n4523540f1504cd17100c4835() == (EdgeKind)2)
		{
			return;
		}
		LayoutNode target = ResolveTarget(node);
		bool drawAfter = false;
		bool drawBefore = false;
		switch (node.__n4523540f1504cd17100c4835())
		{
		case (EdgeKind)0:
			drawAfter = true;
			drawBefore = true;
			break;
		case (EdgeKind)1:
			drawAfter = true;
			if (mirrored)
			{
				drawAfter = false;
				drawBefore = true;
			}
			if (target.oph)
			{
				if (mirrored)
				{
					drawAfter = true;
					drawBefore = false;
				}
				else
				{
					drawAfter = false;
					drawBefore = true;
				}
			}
			break;
		case (EdgeKind)3:
			drawBefore = true;
			if (mirrored)
			{
				drawBefore = false;
				drawAfter = true;
			}
			if (target.oph)
			{
				if (mirrored)
				{
					drawAfter = false;
					drawBefore = true;
				}
				else
				{
					drawAfter = true;
					drawBefore = false;
				}
			}
			break;
		}
		// Scales the node's value ratio to the pixel span. For example, 10 / (100 - 0) * 200 gives
		// a step of 20.
		float step = (float)(node.__n4ec9599fc203d176a301536c() / (node.__nb17ef6d19c7a5b1ee83b907c() - node.__nf5ca38f748a1d6eaf726b8a4()) * (end - start));
		float first;
		// When this is true, ticks start at start and climb; otherwise they start at end and
		// descend with a negated step.
		if (node.__n2c624232cdd221771294dfbb())
		{
			first = start;
		}
		else
		{
			first = end;
			step = -step;
		}
		float position = first;
		// A do-while always draws at least one tick. A zero step, a non-finite step or leaving
		// [start, end] stops the loop.
		do
		{
			if (drawAfter)
			{
				LineRenderer.xgn(context, x, position, x + node.oqj(), position, node.oqc());
			}
			if (drawBefore)
			{
				LineRenderer.xgn(context, x - node.oqj(), position, x, position, node.oqc());
			}
			position += step;
		}
		while (step != 0 && start <= position && position <= end);
	}
}
