/*
 * Reserves room for an axis's labels during chart layout. ArrangeDockedChild uses the scale's ahxc
 * value and the orientation to decide where the room goes. It either shrinks the ref bounds
 * rectangle or shifts the chart's aggn, aggp, aggo and aggq values. DistributeSpace handles labels
 * tied to a point along the axis, reserving only the part of the label that does not fit before
 * that point. Results come back through bounds and the mutated models.
 */
using System.Drawing;

internal partial struct AxisLabelLayout
{
	/// <summary>
	/// Extra gap reserved in the vertical NextTo cases when chart.__n624b60c58c9d8bfb6ff1886c()
	/// holds.
	/// </summary>
	public static int ItemSpacing;

	/// <summary>
	/// In each case, labelSize plus spacing is taken either from bounds or, when the chart
	/// condition at the head of the case holds, from the chart's agg values. An ahxc outside 1 to 3
	/// changes nothing.
	/// </summary>
	private static void ArrangeDockedChild(ChartModel chart, RenderContext3 context, AxisScale2 scale, Size labelSize, int spacing, ref Rectangle bounds, bool horizontal, bool reserved)
	{
		if (horizontal)
		{
			switch (scale.ahxc)
			{
				case 1:
					// Width 50 plus spacing 5 takes 55. When __n624b60c58c9d8bfb6ff1886c() holds,
					// only the part beyond the aggv().bavd() frame width is taken, so a 40-wide
					// frame gives 15.
					if (!chart.aggz().__n4fc82b26aecb47d2868c4efb() && (chart.__nb17ef6d19c7a5b1ee83b907c().__n4fc82b26aecb47d2868c4efb() || chart.__n6f4b6612125fb3a0daecd279()))
					{
						if (chart.__n624b60c58c9d8bfb6ff1886c())
						{
							Size frame = chart.aggv().bavd();
							if (labelSize.Width + spacing > frame.Width)
							{
								// aggn and aggp move by equal amounts in opposite directions,
								// mirroring the X shift and width cut on bounds below.
								chart.aggn -= labelSize.Width + spacing - frame.Width;
								chart.aggp += labelSize.Width + spacing - frame.Width;
							}
						}
						else
						{
							chart.aggn -= labelSize.Width + spacing;
							chart.aggp += labelSize.Width + spacing;
						}
					}
					else if (chart.__n624b60c58c9d8bfb6ff1886c())
					{
						Size outerFrame = chart.aggv().bavd();
						if (labelSize.Width + spacing > outerFrame.Width)
						{
							bounds.X += labelSize.Width + spacing - outerFrame.Width;
							bounds.Width -= labelSize.Width + spacing - outerFrame.Width;
						}
					}
					else
					{
						bounds.X += labelSize.Width + spacing;
						bounds.Width -= labelSize.Width + spacing;
					}
					return;
				// Only the width shrinks, so the room comes off the right edge.
				case 2:
					if (!chart.aggz().__n4fc82b26aecb47d2868c4efb() && (chart.__nb17ef6d19c7a5b1ee83b907c().__n4fc82b26aecb47d2868c4efb() || chart.__n6f4b6612125fb3a0daecd279()))
					{
						chart.aggp += labelSize.Width + spacing;
					}
					else
					{
						bounds.Width -= labelSize.Width + spacing;
					}
					return;
				case 3:
					// Sized against the root owner of the scale rather than this scale.
					DistributeSpace(ChartLabelLayout.GetRootOwner(scale), ref bounds, horizontal, labelSize, spacing);
					return;
			}
			return;
		}

		// Resetting ahxc to 0 makes the switch below match no case, so no room is reserved.
		if (chart.__n624b60c58c9d8bfb6ff1886c() && scale.__n4e07408562bedb8b60ce05c1() != LabelPosition.NextTo)
		{
			scale.ahxc = 0;
			scale.ahxl(FillKind3.None);
			scale.__n6b86b273ff34fce19d6b804e(FillKind3.None);
			spacing = 0;
		}

		switch (scale.ahxc)
		{
			case 1:
				if (!chart.aggz().__n4fc82b26aecb47d2868c4efb() && (chart.__nb17ef6d19c7a5b1ee83b907c().__n4fc82b26aecb47d2868c4efb() || chart.__n6f4b6612125fb3a0daecd279()))
				{
					chart.aggq += labelSize.Height + spacing;
				}
				else
				{
					bounds.Height -= labelSize.Height + spacing;
				}
				return;
			// Moves Y down and cuts the height; the NextTo variant also takes ItemSpacing from the
			// height only.
			case 2:
				if (!chart.aggz().__n4fc82b26aecb47d2868c4efb() && (chart.__nb17ef6d19c7a5b1ee83b907c().__n4fc82b26aecb47d2868c4efb() || chart.__n6f4b6612125fb3a0daecd279()))
				{
					if (chart.__n624b60c58c9d8bfb6ff1886c() && scale.__n4e07408562bedb8b60ce05c1() == LabelPosition.NextTo)
					{
						chart.aggo -= labelSize.Height + spacing;
						chart.aggq += labelSize.Height + spacing + ItemSpacing;
					}
					else
					{
						chart.aggo -= labelSize.Height + spacing;
						chart.aggq += labelSize.Height + spacing;
					}
				}
				else if (chart.__n624b60c58c9d8bfb6ff1886c() && scale.__n4e07408562bedb8b60ce05c1() == LabelPosition.NextTo)
				{
					bounds.Y += labelSize.Height + spacing;
					bounds.Height -= labelSize.Height + spacing + ItemSpacing;
				}
				else
				{
					bounds.Y += labelSize.Height + spacing;
					bounds.Height -= labelSize.Height + spacing;
				}
				return;
			case 3:
				if (!chart.aggz().__n4fc82b26aecb47d2868c4efb() && (chart.__nb17ef6d19c7a5b1ee83b907c().__n4fc82b26aecb47d2868c4efb() || chart.__n6f4b6612125fb3a0daecd279()))
				{
					// With NextTo, only ItemSpacing is reserved and DistributeSpace is skipped.
					if (chart.__n624b60c58c9d8bfb6ff1886c() && scale.__n4e07408562bedb8b60ce05c1() == LabelPosition.NextTo)
					{
						chart.aggq += ItemSpacing;
					}
					else
					{
						DistributeSpace(ChartLabelLayout.GetRootOwner(scale), ref bounds, horizontal, labelSize, spacing);
					}
				}
				else if (chart.__n624b60c58c9d8bfb6ff1886c() && scale.__n4e07408562bedb8b60ce05c1() == LabelPosition.NextTo)
				{
					bounds.Height -= ItemSpacing;
				}
				else
				{
					DistributeSpace(ChartLabelLayout.GetRootOwner(scale), ref bounds, horizontal, labelSize, spacing);
				}
				return;
		}
	}

	internal static void DistributeSpace(AxisScale2 scale, ref Rectangle bounds, bool horizontal, Size labelSize, int spacing)
	{
		Size extent = PathConverter.amfb(labelSize);
		ChartModel owner = scale.ahxq();
		// The label extent is grown by spacing; only the component along the laid-out direction is
		// used.
		extent.Width += spacing;
		extent.Height += spacing;
		float available = horizontal ? bounds.Width : bounds.Height;

		// When __ne7f6c011776e8db7cd330b54() holds, all three values pass through ahxp, keeping
		// them in the same units.
		double value = scale.__ne7f6c011776e8db7cd330b54()
			? scale.ahxp(scale.__n4b227777d4dd1fc61c6f884f())
			: scale.__n4b227777d4dd1fc61c6f884f();
		double maximum = scale.__ne7f6c011776e8db7cd330b54()
			? scale.ahxp(scale.__nb17ef6d19c7a5b1ee83b907c())
			: scale.__nb17ef6d19c7a5b1ee83b907c();
		double minimum = scale.__ne7f6c011776e8db7cd330b54()
			? scale.ahxp(scale.__nf5ca38f748a1d6eaf726b8a4())
			: scale.__nf5ca38f748a1d6eaf726b8a4();

		// ValueKind.Max forces the maximum; clamping keeps position within 0 to available.
		if (scale.__nef2d127de37b942baad06145() == ValueKind.Max)
		{
			value = maximum;
		}
		if (value > maximum)
		{
			value = maximum;
		}
		if (value < minimum)
		{
			value = minimum;
		}

		// For example, minimum 0, maximum 100 and value 25 on a 400-wide bounds give position 100.
		float position = (float)((value - minimum) / (maximum - minimum) * available);

		if (horizontal)
		{
			int passes = 2;
			Rectangle original = PathConverter.amfb(bounds);
			var originalLeft = owner.aggn;
			var originalRight = owner.aggp;
			// Each pass restores bounds and aggn/aggp from the saved values, so the second pass
			// replaces the first instead of adding to it.
			while (passes > 0)
			{
				bounds = new Rectangle(original.X, original.Y, original.Width, original.Height);
				owner.aggn = originalLeft;
				owner.aggp = originalRight;
				int overflow = (int)(extent.Width - position);
				if (overflow > 0)
				{
					if (owner.aggz().__n4fc82b26aecb47d2868c4efb())
					{
						// When __n2c624232cdd221771294dfbb() holds, the room comes off the right
						// edge; otherwise X moves to take it from the left.
						if (scale.__n2c624232cdd221771294dfbb())
						{
							bounds.Width -= overflow;
						}
						else
						{
							bounds.X += overflow;
							bounds.Width -= overflow;
						}
					}
					else if (scale.__n2c624232cdd221771294dfbb())
					{
						owner.aggp += overflow;
					}
					else
					{
						owner.aggn -= overflow;
						owner.aggp += overflow;
					}
				}
				// Position is rescaled to the narrowed bounds. With extent 60 and position 40,
				// overflow is 20 and the width becomes 380. Position then becomes 38, and the
				// second pass reserves 22.
				position = bounds.Width * position / original.Width;
				passes--;
			}
			return;
		}

		int rounds = 2;
		Rectangle start = PathConverter.amfb(bounds);
		var originalTop = owner.aggo;
		var originalBottom = owner.aggq;
		while (rounds > 0)
		{
			bounds = new Rectangle(start.X, start.Y, start.Width, start.Height);
			owner.aggo = originalTop;
			owner.aggq = originalBottom;
			int excess = (int)(extent.Height - position);
			if (excess > 0)
			{
				if (owner.aggz().__n4fc82b26aecb47d2868c4efb())
				{
					// Here the same flag takes the room from the top by moving Y, the reverse of
					// the horizontal mapping.
					if (scale.__n2c624232cdd221771294dfbb())
					{
						bounds.Y += excess;
						bounds.Height -= excess;
					}
					else
					{
						bounds.Height -= excess;
					}
				}
				else if (scale.__n2c624232cdd221771294dfbb())
				{
					owner.aggo -= excess;
					owner.aggq += excess;
				}
				else
				{
					owner.aggq += excess;
				}
			}
			position = bounds.Height * position / start.Height;
			rounds--;
		}
	}
}
