/*
 * Lays out a chart axis against the axis it crosses. InterpolateValue turns the crossing value
 * into a pixel offset along a span, and stores the clamped value back with SetCrossPosition.
 * ResolveTiming chooses the axis's CrossMode from its visibility state and from the crossing axis.
 * ApplyMargins reads that CrossMode to take label and title space either from the plot rectangle
 * or from the bounds. ClipToBounds then pulls a plot area that has spread past the chart edges
 * back inside, keeping the bounds' gaps to the plot edges.
 */
using System.Drawing;

internal partial struct AxisLayout
{
	/// <summary>
	/// Returns the pixel where the axis crosses, on the span start..start+length, or 0 when there
	/// are no series; flipping measures from the far end instead of from start. There are three
	/// cases: date axes counted in base units, category index positions when the first series has
	/// crossing off, and numeric or log values otherwise.
	/// </summary>
	internal static float InterpolateValue(ChartAxisInfo axis, int start, int length, bool invert, SeriesList series)
	{
		if (series.Count == 0)
		{
			return 0f;
		}
		float position = 0f;
		bool flipped = invert ? !axis.IsReversed() : axis.IsReversed();
		LayoutContext context = axis.GetContext();

		if (axis.GetNodeKind() == NodeKind.Date)
		{
			AxisKind2 unit = axis.GetBaseUnit();
			int maximum = (int)axis.GetMaximum();
			int minimum = (int)axis.GetMinimum();
			int total;
			// Between-category and bar layouts add one extra unit past the maximum, so the last
			// date gets a full slot.
			if (axis.IsBetweenCategories() || context.IsBarChart())
			{
				maximum = IndexMath.AddUnits(unit, unit, 1, maximum, context.GetDateBase());
				total = IndexMath.CountUnits(unit, maximum, minimum, axis.GetContext().GetDateBase());
			}
			else
			{
				total = IndexMath.CountUnits(unit, maximum, minimum, axis.GetContext().GetDateBase());
				// Only this branch guards the divisor; a zero count in the other branch reaches
				// the division below unchanged.
				if (total == 0)
				{
					total = 1;
				}
			}

			int cross = IndexMath.Truncate(unit, (int)axis.GetCrossValue(), context.GetDateBase());
			// Category content pins the cross to the maximum, before the clamp to
			// minimum..maximum.
			if (axis.GetContentKind() == ContentKind2.Category)
			{
				cross = maximum;
			}
			if (cross > maximum)
			{
				cross = maximum;
			}
			else if (cross < minimum)
			{
				cross = minimum;
			}
			axis.SetCrossPosition((double)cross);

			if (flipped)
			{
				// With total 10 and cross 4 units past the minimum, the point is
				// start+length-0.4*length when flipped and start+0.4*length when not.
				position = start + length - (float)IndexMath.CountUnits(unit, cross, minimum, axis.GetContext().GetDateBase()) / (float)total * length;
			}
			else
			{
				position = start + (float)IndexMath.CountUnits(unit, cross, minimum, axis.GetContext().GetDateBase()) / (float)total * length;
			}
			return position;
		}

		// Category positions run 1..count, with at least two slots so the divisor count-first
		// stays above zero.
		int count = MaxChildCount(series.GetItems());
		if (axis.IsBetweenCategories() || context.IsBarChart())
		{
			count++;
		}
		int first = 1;
		if (count <= first)
		{
			count = 2;
		}

		double value = axis.GetCrossValue();
		if (axis.GetContentKind() == ContentKind2.Category)
		{
			value = count;
		}
		if (value > count)
		{
			value = count;
		}
		else if (value < first)
		{
			value = first;
		}

		if (!series.GetSeries(0).IsCrossEnabled())
		{
			axis.SetCrossPosition(value);
			if (flipped)
			{
				// value is a double, so the division is floating point; with count 6 and value 3,
				// the point sits 0.4 of the length from the chosen end.
				position = (float)(start + (count - value) / (count - first) * length);
			}
			else
			{
				position = (float)(start + (value - first) / (count - first) * length);
			}
			return position;
		}

		// Log axes clamp and interpolate in log space; the stored cross value is converted back
		// with FromLogScale.
		value = axis.IsLogScale() ? axis.ToLogScale(axis.GetCrossValue()) : axis.GetCrossValue();
		double maxValue = axis.IsLogScale() ? axis.ToLogScale(axis.GetMaximum()) : axis.GetMaximum();
		double minValue = axis.IsLogScale() ? axis.ToLogScale(axis.GetMinimum()) : axis.GetMinimum();
		if (axis.GetContentKind() == ContentKind2.Category)
		{
			value = maxValue;
		}
		if (value > maxValue)
		{
			value = maxValue;
		}
		if (value < minValue)
		{
			value = minValue;
		}

		axis.SetCrossPosition(axis.IsLogScale() ? axis.FromLogScale(value) : value);
		if (flipped)
		{
			position = (float)(start + (maxValue - value) / (maxValue - minValue) * length);
		}
		else
		{
			position = (float)(start + (value - minValue) / (maxValue - minValue) * length);
		}
		return position;
	}

	/// <summary>
	/// Only the Custom state falls past the switch; Visible and Mirrored take fixed modes, swapped
	/// when the crossing axis is reversed, and Hidden clears the mode to 0.
	/// </summary>
	private static void ResolveTiming(ChartAxisInfo axis, ChartAxisInfo crossAxis, SeriesList series, LayoutContext context)
	{
		ChartKind kind = series.GetSeries(0).GetChartKind();
		switch (axis.GetVisibility())
		{
			case VisibilityState.Visible:
				axis.CrossMode = 2;
				if (crossAxis.IsReversed())
				{
					axis.CrossMode = 1;
				}
				return;
			case VisibilityState.Mirrored:
				axis.CrossMode = 1;
				if (crossAxis.IsReversed())
				{
					axis.CrossMode = 2;
				}
				return;
			case VisibilityState.Custom:
				axis.CrossMode = 3;
				break;
			case VisibilityState.Hidden:
				axis.CrossMode = 0;
				return;
			default:
				return;
		}

		// For Auto content this writes the crossing axis's own cross value, not this axis's mode;
		// the minimum test further down reads that value back.
		if (crossAxis.GetContentKind() == ContentKind2.Category)
		{
			axis.CrossMode = crossAxis.IsReversed() ? 1 : 2;
		}
		else if (crossAxis.GetContentKind() == ContentKind2.Auto)
		{
			Direction direction = crossAxis.GetDirection();
			if (direction == Direction.Inside || direction == Direction.Outside)
			{
				crossAxis.SetCrossPosition(0d);
			}
			else if (direction == Direction.None || direction == Direction.Cross)
			{
				if (kind == ChartKind.Bar || kind == ChartKind.Column)
				{
					crossAxis.SetCrossPosition(0d);
				}
				else
				{
					crossAxis.SetCrossPosition(crossAxis.GetMinimum());
				}
			}
		}

		// Category and Auto content stop here, so a mode set for Category stays and Auto keeps
		// mode 3.
		if (crossAxis.GetContentKind() != ContentKind2.Value)
		{
			return;
		}

		// Date axes, and Column or Bar series on None or Cross directions, compare against the
		// axis minimum; all other value axes compare against the first category slot.
		bool useMinimum = true;
		if (crossAxis.GetNodeKind() != NodeKind.Date)
		{
			Direction crossDirection = crossAxis.GetDirection();
			if (crossDirection == Direction.None || crossDirection == Direction.Cross)
			{
				ChartKind firstKind = series.GetSeries(0).GetChartKind();
				useMinimum = firstKind == ChartKind.Column || firstKind == ChartKind.Bar;
			}
		}

		if (useMinimum)
		{
			double minimum = crossAxis.GetMinimum();
			if (crossAxis.GetCrossValue() <= minimum)
			{
				axis.CrossMode = crossAxis.IsReversed() ? 2 : 1;
			}
			return;
		}

		int count = MaxChildCount(series.GetItems());
		if (crossAxis.IsBetweenCategories() || context.IsBarChart())
		{
			count++;
		}
		int first = 1;
		if (count <= first)
		{
			count = 2;
		}

		double value = crossAxis.GetCrossValue();
		if (crossAxis.GetContentKind() == ContentKind2.Category)
		{
			value = count;
		}
		if (value > count)
		{
			value = count;
		}
		else if (value < first)
		{
			value = first;
		}

		// A cross value clamped onto the first slot moves the axis to the same side as a cross at
		// the minimum.
		if (value == first)
		{
			axis.CrossMode = crossAxis.IsReversed() ? 2 : 1;
		}
	}

	/// <summary>
	/// With movesPlot the plot rectangle grows to hold the label and title; otherwise the bounds
	/// shrink by the same amounts.
	/// </summary>
	private static void ApplyMargins(LayoutContext context, RenderContext renderContext, ChartAxisInfo axis, Size labelSize, Size titleSize, ref Rectangle bounds, bool horizontalAxis)
	{
		bool movesPlot = !context.GetPlotArea().IsAutoSized()
			&& (context.GetChartFrame().HasManualLayout() || context.HasFixedPlotArea());

		if (horizontalAxis)
		{
			// On a horizontal axis, mode 1 takes the space from the bottom of the bounds and mode
			// 2 from the top.
			switch (axis.CrossMode)
			{
				case 1:
					if (movesPlot)
					{
						context.PlotHeight += labelSize.Height;
						context.PlotHeight += titleSize.Height;
						context.GetPlotShape().Location.Y += labelSize.Height + titleSize.Height;
					}
					else
					{
						bounds.Height -= labelSize.Height;
						bounds.Height -= titleSize.Height;
					}
					break;
				case 2:
					if (movesPlot)
					{
						context.PlotTop -= labelSize.Height;
						context.PlotHeight += labelSize.Height;
						context.PlotTop -= titleSize.Height;
						context.PlotHeight += titleSize.Height;
					}
					else
					{
						bounds.Y += labelSize.Height;
						bounds.Height -= labelSize.Height;
						bounds.Y += titleSize.Height;
						bounds.Height -= titleSize.Height;
					}
					break;
				case 3:
					// Mode 3 only trims a fixed 5 pixels, and only on auto-sized bar plots.
					if (context.GetPlotArea().IsAutoSized() && context.IsBarChart())
					{
						bounds.Height -= 5;
					}
					break;
			}
			return;
		}

		switch (axis.CrossMode)
		{
			case 1:
				if (movesPlot)
				{
					if (context.IsBarChart())
					{
						// Bar charts reserve just the part of label plus title wider than the plot
						// shape's label width; for example 40+20 against 50 reserves 10.
						Size plotSize = context.GetPlotShape().GetLabelSize();
						if (labelSize.Width + titleSize.Width > plotSize.Width)
						{
							context.PlotLeft -= labelSize.Width + titleSize.Width - plotSize.Width;
							context.PlotWidth += labelSize.Width + titleSize.Width - plotSize.Width;
						}
					}
					else
					{
						context.PlotLeft -= labelSize.Width;
						context.PlotWidth += labelSize.Width;
						context.PlotLeft -= titleSize.Width;
						context.PlotWidth += titleSize.Width;
					}
				}
				else
				{
					if (context.IsBarChart())
					{
						Size plotSize = context.GetPlotShape().GetLabelSize();
						if (labelSize.Width + titleSize.Width > plotSize.Width)
						{
							bounds.X += labelSize.Width + titleSize.Width - plotSize.Width;
							bounds.Width -= labelSize.Width + titleSize.Width - plotSize.Width;
						}
					}
					else
					{
						bounds.X += labelSize.Width;
						bounds.Width -= labelSize.Width;
						bounds.X += titleSize.Width;
						bounds.Width -= titleSize.Width;
					}
				}
				break;
			// On a vertical axis, mode 2 takes width from the right, so no left edge moves.
			case 2:
				if (movesPlot)
				{
					context.PlotWidth += labelSize.Width;
					context.PlotWidth += titleSize.Width;
				}
				else
				{
					bounds.Width -= labelSize.Width;
					bounds.Width -= titleSize.Width;
				}
				break;
		}
	}

	private static void ClipToBounds(LayoutContext context, ref Rectangle bounds)
	{
		// The gaps are measured before any clamping, so the bounds keep the same insets inside the
		// clamped plot.
		int leftGap = bounds.X - context.PlotLeft;
		int rightGap = context.PlotLeft + context.PlotWidth - bounds.Right;
		int topGap = bounds.Y - context.PlotTop;
		int bottomGap = context.PlotTop + context.PlotHeight - bounds.Bottom;

		if (context.PlotLeft < 0)
		{
			// The left edge moves to 0 and the bounds start leftGap in from it, while their right
			// edge stays where it was.
			context.PlotLeft = 0;
			int right = bounds.Right;
			bounds.X = leftGap;
			bounds.Width = right - bounds.X;
		}
		if (context.PlotWidth > context.GetChartWidth())
		{
			context.PlotWidth = context.GetChartWidth();
		}
		// The right edge of the bounds may reach the chart width less the original right gap.
		int rightLimit = context.GetChartWidth() - rightGap;
		if (bounds.Right > rightLimit)
		{
			bounds.Width = rightLimit - bounds.X;
		}

		// The vertical pass repeats the horizontal one, with top for left and height for width.
		if (context.PlotTop < 0)
		{
			context.PlotTop = 0;
			int bottom = bounds.Bottom;
			bounds.Y = topGap;
			bounds.Height = bottom - bounds.Y;
		}
		if (context.PlotHeight > context.GetChartHeight())
		{
			context.PlotHeight = context.GetChartHeight();
		}
		int bottomLimit = context.GetChartHeight() - bottomGap;
		if (bounds.Bottom > bottomLimit)
		{
			bounds.Height = bottomLimit - bounds.Y;
		}
	}
}
