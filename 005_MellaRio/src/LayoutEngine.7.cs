internal partial struct LayoutEngine
{
	/// <summary>
	/// Maps the crossing point onto the pixel range start..start+length, as a ratio of how far the
	/// cross value lies between the axis ends. It clamps the cross value and writes it back to the
	/// axis. Date scales, category axes and value axes each get their own branch.
	/// </summary>
	internal static float InterpolatePosition(Canvas2 axis, int start, int length, bool reverse, SeriesCollection2 series)
	{
		// With no series there is nothing to cross, so the position is the fixed origin 0.
		if (series.Count == 0)
		{
			return 0f;
		}
		// The reverse argument inverts the axis's own reversal, so passing true on a reversed axis
		// yields unreversed placement.
		bool flip = reverse ? !axis.IsReversed() : axis.IsReversed();
		PlotArea2 plotArea = axis.GetPlotArea();
		if (axis.GetScaleKind() == ScaleKind2.Date)
		{
			ScaleInfo scale = axis.GetScaleInfo();
			int maxDate = (int)axis.GetMaximum();
			int minDate = (int)axis.GetMinimum();
			int span;
			// Between-category or bar layouts add one date interval past the maximum, so the last
			// date gets a full slot of its own.
			if (axis.IsBetweenCategories() || plotArea.IsBarLayout())
			{
				maxDate = LabelLayout.AddDateInterval(scale, scale, 1, maxDate, plotArea.Uses1904DateSystem());
				span = LabelLayout.CalculateDateDifference(scale, maxDate, minDate, axis.GetPlotArea().Uses1904DateSystem());
			}
			else
			{
				span = LabelLayout.CalculateDateDifference(scale, maxDate, minDate, axis.GetPlotArea().Uses1904DateSystem());
				// A single-date axis gives a span of zero; forcing it to 1 keeps the division
				// below finite.
				if (span == 0)
				{
					span = 1;
				}
			}
			// The cross value is cut down to the scale's date unit before clamping. Maximum mode
			// then replaces it outright.
			int crossDate = LabelLayout.TruncateDateToUnit(scale, (int)axis.GetCrossValue(), plotArea.Uses1904DateSystem());
			if (axis.GetCrossMode() == Alignment3.Maximum)
			{
				crossDate = maxDate;
			}
			if (crossDate > maxDate)
			{
				crossDate = maxDate;
			}
			else if (crossDate < minDate)
			{
				crossDate = minDate;
			}
			axis.SetCrossValue((double)crossDate);
			if (!flip)
			{
				// For example, with a span of 10 units, a cross 5 units past the minimum and a
				// length of 200, the result is start + 100.
				return start + (float)LabelLayout.CalculateDateDifference(scale, crossDate, minDate, axis.GetPlotArea().Uses1904DateSystem()) / (float)span * length;
			}
			return start + length - (float)LabelLayout.CalculateDateDifference(scale, crossDate, minDate, axis.GetPlotArea().Uses1904DateSystem()) / (float)span * length;
		}
		// Categories are numbered from 1 up to the largest column count among the series.
		// Between-category or bar layouts add one more slot.
		int lastCategory = MaxColumnCount(series.GetValues());
		if (axis.IsBetweenCategories() || plotArea.IsBarLayout())
		{
			lastCategory++;
		}
		int firstCategory = 1;
		// A single category would make the denominator zero, so the upper end is raised to 2.
		if (lastCategory <= firstCategory)
		{
			lastCategory = 2;
		}
		double value = axis.GetCrossValue();
		if (axis.GetCrossMode() == Alignment3.Maximum)
		{
			value = lastCategory;
		}
		if (value > lastCategory)
		{
			value = lastCategory;
		}
		else if (value < firstCategory)
		{
			value = firstCategory;
		}
		if (!series.GetSeries(0).IsValueBased())
		{
			axis.SetCrossValue(value);
			if (!flip)
			{
				// For example, with lastCategory 5, value 3 and length 400, this gives start + (3
				// - 1) / 4 * 400 = start + 200.
				return (float)(start + (value - firstCategory) / (lastCategory - firstCategory) * length);
			}
			return (float)(start + (lastCategory - value) / (lastCategory - firstCategory) * length);
		}
		// Value-based series work in log space when the axis is logarithmic, so clamping and the
		// ratio use transformed values.
		value = axis.IsLogScale() ? axis.ToLogValue(axis.GetCrossValue()) : axis.GetCrossValue();
		double maximum = axis.IsLogScale() ? axis.ToLogValue(axis.GetMaximum()) : axis.GetMaximum();
		double minimum = axis.IsLogScale() ? axis.ToLogValue(axis.GetMinimum()) : axis.GetMinimum();
		if (axis.GetCrossMode() == Alignment3.Maximum)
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
		// The clamped value is converted back out of log space, so the stored cross value stays in
		// data units.
		axis.SetCrossValue(axis.IsLogScale() ? axis.FromLogValue(value) : value);
		if (!flip)
		{
			return (float)(start + (value - minimum) / (maximum - minimum) * length);
		}
		return (float)(start + (maximum - value) / (maximum - minimum) * length);
	}

	/// <summary>
	/// Sets axis.Placement from the axis layout mode and the crossing axis's state. High and Low
	/// map to 2 and 1, swapped when the cross axis is reversed. None maps to 0. NextToAxis starts
	/// at 3 and may later snap to an edge.
	/// </summary>
	internal static void ResolveEntries(Canvas2 axis, Canvas2 crossAxis, SeriesCollection2 series, PlotArea2 plotArea)
	{
		TokenKind kind = series.GetSeries(0).GetKind();
		switch (axis.GetLayoutMode())
		{
		case LayoutMode2.High:
			axis.Placement = 2;
			if (crossAxis.IsReversed())
			{
				axis.Placement = 1;
			}
			return;
		case LayoutMode2.Low:
			axis.Placement = 1;
			if (crossAxis.IsReversed())
			{
				axis.Placement = 2;
			}
			return;
		case LayoutMode2.NextToAxis:
			axis.Placement = 3;
			break;
		case LayoutMode2.None:
			axis.Placement = 0;
			return;
		default:
			return;
		}
		// Crossing at the maximum moves the axis to an edge: 2 normally, 1 when the cross axis is
		// reversed.
		if (crossAxis.GetCrossMode() == Alignment3.Maximum)
		{
			axis.Placement = crossAxis.IsReversed() ? 1 : 2;
		}
		else if (crossAxis.GetCrossMode() == Alignment3.Automatic)
		{
			// In automatic mode, only the cross value is reset: stacked modes, scatter and bubble
			// cross at 0, and other charts cross at the axis minimum. Placement stays 3.
			DisplayMode displayMode = crossAxis.GetDisplayMode();
			if (displayMode == DisplayMode.Stacked || displayMode == DisplayMode.PercentStacked)
			{
				crossAxis.SetCrossValue(0.0);
			}
			else if (displayMode == DisplayMode.Standard || displayMode == DisplayMode.Clustered)
			{
				if (kind == TokenKind.Bubble || kind == TokenKind.Scatter)
				{
					crossAxis.SetCrossValue(0.0);
				}
				else
				{
					crossAxis.SetCrossValue(crossAxis.GetMinimum());
				}
			}
		}
		// Only a custom cross value can still snap a NextToAxis axis to an edge.
		if (crossAxis.GetCrossMode() != Alignment3.Custom)
		{
			return;
		}
		// For a category cross axis, the cross value is clamped to the category range the same way
		// InterpolatePosition does. Only a crossing at the first category moves the axis to an
		// edge.
		if (crossAxis.GetScaleKind() != ScaleKind2.Date
			&& (crossAxis.GetDisplayMode() == DisplayMode.Standard || crossAxis.GetDisplayMode() == DisplayMode.Clustered)
			&& series.GetSeries(0).GetKind() != TokenKind.Scatter
			&& series.GetSeries(0).GetKind() != TokenKind.Bubble)
		{
			int lastCategory = MaxColumnCount(series.GetValues());
			if (crossAxis.IsBetweenCategories() || plotArea.IsBarLayout())
			{
				lastCategory++;
			}
			int firstCategory = 1;
			if (lastCategory <= firstCategory)
			{
				lastCategory = 2;
			}
			double crossAt = crossAxis.GetCrossValue();
			if (crossAxis.GetCrossMode() == Alignment3.Maximum)
			{
				crossAt = lastCategory;
			}
			if (crossAt > lastCategory)
			{
				crossAt = lastCategory;
			}
			else if (crossAt < firstCategory)
			{
				crossAt = firstCategory;
			}
			bool reversed = crossAxis.IsReversed();
			if (crossAt == firstCategory)
			{
				axis.Placement = reversed ? 2 : 1;
			}
			return;
		}
		// For value or date cross axes, a crossing at or below the minimum sits at the low edge,
		// or at the high edge when reversed.
		double minimum = crossAxis.GetMinimum();
		if (crossAxis.GetCrossValue() <= minimum)
		{
			axis.Placement = crossAxis.IsReversed() ? 2 : 1;
		}
	}

	/// <summary>
	/// Reserves room for the axis labels and title: heights when horizontal, widths otherwise. When
	/// the secondary element is hidden and the primary is visible or overlaid, the plot area grows
	/// outward; otherwise the inner bounds shrink.
	/// </summary>
	private static void AdjustBounds(PlotArea2 plotArea, RenderContext context, Canvas2 axis, System.Drawing.Size labelSize, System.Drawing.Size titleSize, ref System.Drawing.Rectangle bounds, bool horizontal)
	{
		if (horizontal)
		{
			switch (axis.Placement)
			{
			case 1:
				if (!plotArea.GetSecondaryElement().IsVisible() && (plotArea.GetPrimaryElement().IsVisible() || plotArea.IsOverlay()))
				{
					plotArea.Height += labelSize.Height;
					plotArea.Height += titleSize.Height;
					// Growing the height downward also pushes the layout offset down by the same
					// amount, so the content keeps its place relative to the added band.
					plotArea.GetLayout().Offset.Y += labelSize.Height + titleSize.Height;
				}
				else
				{
					bounds.Height -= labelSize.Height;
					bounds.Height -= titleSize.Height;
				}
				break;
			case 2:
				if (!plotArea.GetSecondaryElement().IsVisible() && (plotArea.GetPrimaryElement().IsVisible() || plotArea.IsOverlay()))
				{
					plotArea.Y -= labelSize.Height;
					plotArea.Height += labelSize.Height;
					plotArea.Y -= titleSize.Height;
					plotArea.Height += titleSize.Height;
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
				if (plotArea.GetSecondaryElement().IsVisible() && plotArea.IsBarLayout())
				{
					// The next-to-axis case reserves a fixed 5 pixels, and only for a bar layout
					// with a visible secondary element.
					bounds.Height -= 5;
				}
				break;
			}
			return;
		}
		switch (axis.Placement)
		{
		case 1:
			if (!plotArea.GetSecondaryElement().IsVisible() && (plotArea.GetPrimaryElement().IsVisible() || plotArea.IsOverlay()))
			{
				if (plotArea.IsBarLayout())
				{
					System.Drawing.Size size = plotArea.GetLayout().GetSize();
					// Bar layouts take only the excess over the existing layout width. For
					// example, label 30 plus title 10 against width 25 takes 15.
					if (labelSize.Width + titleSize.Width > size.Width)
					{
						plotArea.X -= labelSize.Width + titleSize.Width - size.Width;
						plotArea.Width += labelSize.Width + titleSize.Width - size.Width;
					}
				}
				else
				{
					plotArea.X -= labelSize.Width;
					plotArea.Width += labelSize.Width;
					plotArea.X -= titleSize.Width;
					plotArea.Width += titleSize.Width;
				}
			}
			else if (plotArea.IsBarLayout())
			{
				System.Drawing.Size size2 = plotArea.GetLayout().GetSize();
				if (labelSize.Width + titleSize.Width > size2.Width)
				{
					bounds.X += labelSize.Width + titleSize.Width - size2.Width;
					bounds.Width -= labelSize.Width + titleSize.Width - size2.Width;
				}
			}
			else
			{
				bounds.X += labelSize.Width;
				bounds.Width -= labelSize.Width;
				bounds.X += titleSize.Width;
				bounds.Width -= titleSize.Width;
			}
			break;
		case 2:
			if (!plotArea.GetSecondaryElement().IsVisible() && (plotArea.GetPrimaryElement().IsVisible() || plotArea.IsOverlay()))
			{
				// Placement 2 takes space on the right, so X is left unchanged and only the width
				// changes.
				plotArea.Width += labelSize.Width;
				plotArea.Width += titleSize.Width;
			}
			else
			{
				bounds.Width -= labelSize.Width;
				bounds.Width -= titleSize.Width;
			}
			break;
		}
	}

	private static void ClampToBounds(PlotArea2 plotArea, ref System.Drawing.Rectangle bounds)
	{
		// The gaps are measured before anything moves, so the bounds can keep their offsets from
		// the plot area's edges.
		int leftGap = bounds.X - plotArea.X;
		int rightGap = plotArea.X + plotArea.Width - bounds.Right;
		int topGap = bounds.Y - plotArea.Y;
		int bottomGap = plotArea.Y + plotArea.Height - bounds.Bottom;
		// A negative origin is pulled to 0, and the bounds' left edge is set to its old offset
		// while its right edge stays put. For example, plot X -20 and bounds X 10, width 100 give
		// bounds X 30, width 80.
		if (plotArea.X < 0)
		{
			plotArea.X = 0;
			int right = bounds.Right;
			bounds.X = leftGap;
			bounds.Width = right - bounds.X;
		}
		if (plotArea.Width > plotArea.GetMaxWidth())
		{
			plotArea.Width = plotArea.GetMaxWidth();
		}
		// The right edge may reach no further than the maximum width minus the original right gap.
		// For example, max 500 and gap 10 cap the right edge at 490.
		int rightLimit = plotArea.GetMaxWidth() - rightGap;
		if (bounds.Right > rightLimit)
		{
			bounds.Width = rightLimit - bounds.X;
		}
		if (plotArea.Y < 0)
		{
			plotArea.Y = 0;
			int bottom = bounds.Bottom;
			bounds.Y = topGap;
			bounds.Height = bottom - bounds.Y;
		}
		if (plotArea.Height > plotArea.GetMaxHeight())
		{
			plotArea.Height = plotArea.GetMaxHeight();
		}
		// Vertical clamping mirrors the horizontal steps, using the maximum height and the
		// original bottom gap.
		int bottomLimit = plotArea.GetMaxHeight() - bottomGap;
		if (bounds.Bottom > bottomLimit)
		{
			bounds.Height = bottomLimit - bounds.Y;
		}
	}
}
