internal partial struct ChartLayout
{
	/// <summary>
	/// Lays out one series as 100%-stacked horizontal bars on a date category axis: categories run
	/// up the height of bounds and values run across from origin. Draws error bars, data labels and
	/// series-line segments as it goes. Returns one object[4] per non-zero bar: {series index,
	/// point index, clipped RectangleF, bool label-to-right}.
	/// </summary>
	private static global::System.Collections.ArrayList LayoutSeries(RenderContext context, ChartArea area, CellFormat3 series, global::System.Drawing.Rectangle bounds, float origin)
	{
		Orientation2 orientation = series.GetOrientation();
		CellKind4 kind = CellKind4.Bar;
		Calendar allSeries = area.GetSeries();
		CellContext2 categoryAxis;
		CellContext2 valueAxis;
		int clusterCount;
		global::System.Collections.ArrayList categories;
		// Any orientation other than Primary takes the secondary axes, series count and category
		// list.
		if (orientation != Orientation2.Primary)
		{
			categoryAxis = area.GetSecondaryCategoryAxis();
			valueAxis = area.GetSecondaryValueAxis();
			clusterCount = allSeries.CountSeries(Orientation2.Secondary, kind);
			categories = SeriesFactory.GetCategoryDates(area.GetSeries().GetSecondaryCategories(), area.UsesDate1904());
		}
		else
		{
			categoryAxis = area.GetCategoryAxis();
			valueAxis = area.GetValueAxis();
			clusterCount = allSeries.CountSeries(Orientation2.Primary, kind);
			categories = SeriesFactory.GetCategoryDates(area.GetSeries().GetPrimaryCategories(), area.UsesDate1904());
		}
		// Overlap and gap width are stored as percentages; dividing by 100 gives fractions of one
		// bar height.
		float overlap = series.GetOverlap() / 100f;
		float gapWidth = series.GetGapWidth() / 100f;
		global::System.Collections.ArrayList labels = new global::System.Collections.ArrayList();
		int categoryCount = categories.Count;
		DateUnit baseUnit = categoryAxis.GetBaseUnit();
		int minimum = (int)categoryAxis.GetMinimum();
		int maximum = (int)categoryAxis.GetMaximum();
		int slotCount;
		// Between-tick axes need one extra slot so the last date gets a full band (min 0, max 4
		// days gives 5 slots, against 4 on-tick). The on-tick count is raised to 1 so the division
		// below never divides by zero.
		if (categoryAxis.IsBetweenTicks() || area.IsAxisBetweenCategories())
		{
			slotCount = CellTextRenderer.GetDateDifference(baseUnit, maximum, minimum, area.UsesDate1904()) + 1;
		}
		else
		{
			slotCount = CellTextRenderer.GetDateDifference(baseUnit, maximum, minimum, area.UsesDate1904());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotHeight = (double)bounds.Height / (double)slotCount;
		global::System.Collections.ArrayList segments = new global::System.Collections.ArrayList();
		for (int pointIndex = 0; pointIndex < categoryCount; pointIndex++)
		{
			DataPoint point = series.GetPoints().GetPoint(pointIndex);
			// A cluster spans clusterCount bars, less the overlap shared by each adjacent pair,
			// plus one gap, all in bar units. For example, slotHeight 60, 2 series, overlap 0 and
			// gap 100% give 60 / (2 + 1) = 20 px bars with a 20 px gap.
			float barHeight = (float)(slotHeight / (clusterCount - overlap * (clusterCount - 1) + gapWidth));
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			// Category values must print as an integer date serial; any other text makes int.Parse
			// throw.
			int period = int.Parse(categories[pointIndex].ToString());
			period = CellTextRenderer.GetPeriodStart(baseUnit, period, area.UsesDate1904());
			int slot = CellTextRenderer.GetDateDifference(baseUnit, period, minimum, area.UsesDate1904());
			float slotOffset = (float)(slotHeight * slot);
			// On-tick axes centre the band on the tick, so it is pulled back half a slot.
			if (!categoryAxis.IsBetweenTicks() && !area.IsAxisBetweenCategories())
			{
				slotOffset -= (float)(slotHeight / 2d);
			}
			float top;
			// A reversed axis counts down from the top edge; otherwise top is measured up from the
			// bottom, so barHeight is subtracted to reach the bar's upper edge.
			if (categoryAxis.IsReversed())
			{
				top = (float)(bounds.Y + slotOffset + gapHeight / 2f);
			}
			else
			{
				top = bounds.Y + bounds.Height - barHeight - slotOffset - gapHeight / 2f;
			}
			global::System.Collections.IList stacked = allSeries.GetStackedSeries(orientation, new CellKind4[] { kind });
			int stackIndex = allSeries.GetStackIndex(series, orientation, new CellKind4[] { kind });
			// A series missing from the stack returns a new empty list, so labels already gathered
			// for earlier points are not returned.
			if (stackIndex == -1)
			{
				return new global::System.Collections.ArrayList();
			}
			int seriesIndex = series.GetIndex();
			if (categoryAxis.IsReversed())
			{
				top += stackIndex * (barHeight - overlapHeight);
			}
			else
			{
				top -= stackIndex * (barHeight - overlapHeight);
			}
			global::System.Collections.ArrayList segmentBounds = new global::System.Collections.ArrayList();
			if (point != null)
			{
				double value = point.GetValue();
				double stackedValue = value;
				double total = 0d;
				// The offset sums only earlier stacked values with the same sign: positives above
				// zero, or zero and negatives. For values 3, -2, 5 with the current point at index
				// 2, stackedValue is 5 + 3 = 8.
				if (value >= 0d)
				{
					for (int i = 0; i < stackIndex; i++)
					{
						DataPoint previous = ((CellFormat3)stacked[i]).GetPoints().GetPoint(pointIndex);
						if (previous != null)
						{
							double previousValue = previous.GetValue();
							if (previousValue > 0d)
							{
								stackedValue += previousValue;
							}
						}
					}
				}
				else
				{
					for (int i = 0; i < stackIndex; i++)
					{
						DataPoint previous = ((CellFormat3)stacked[i]).GetPoints().GetPoint(pointIndex);
						if (previous != null)
						{
							double previousValue = previous.GetValue();
							if (previousValue <= 0d)
							{
								stackedValue += previousValue;
							}
						}
					}
				}
				// The absolute sum over the whole stack makes each bar a share of 100. A zero
				// total skips the point, including its DrawSegment call.
				for (int i = 0; i < stacked.Count; i++)
				{
					DataPoint other = ((CellFormat3)stacked[i]).GetPoints().GetPoint(pointIndex);
					if (other != null)
					{
						total += global::System.Math.Abs(other.GetValue());
					}
				}
				if (total == 0d)
				{
					continue;
				}
				// barWidth and left are percentages scaled to pixels by the value-axis range. For
				// value 25, total 100, axis 0–100 and width 400, the bar is 100 px; a stackedValue
				// of 60 puts its outer end 240 px from origin.
				float barWidth = (float)global::System.Math.Abs(value) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
				float left = (float)global::System.Math.Abs(stackedValue) * 100f / (float)total / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
				// Zero-width bars still get clipped and can feed series lines, but they get no
				// data label and no label entry.
				bool isEmpty = barWidth == 0f;
				DataSeries2 errorBars = series.GetErrorBars();
				global::System.Drawing.PointF anchor = new global::System.Drawing.PointF(origin, top + barHeight / 2f);
				double plusValue = 0d;
				double minusValue = 0d;
				float plusLength = 0f;
				float minusLength = 0f;
				if (errorBars != null)
				{
					switch (errorBars.GetValueType())
					{
					// Custom amounts fall back to 0 when the per-point list is too short; Fixed
					// uses one amount both ways; Percentage takes a share of |value|. Any other
					// type leaves both at 0.
					case LabelAlignment.Custom:
						if (errorBars.GetPlusValues().Count > pointIndex)
						{
							plusValue = errorBars.ToValue(errorBars.GetPlusValues()[pointIndex]);
						}
						else
						{
							plusValue = 0d;
						}
						if (errorBars.GetMinusValues().Count > pointIndex)
						{
							minusValue = errorBars.ToValue(errorBars.GetMinusValues()[pointIndex]);
						}
						else
						{
							minusValue = 0d;
						}
						break;
					case LabelAlignment.Fixed:
						plusValue = errorBars.GetAmount();
						minusValue = plusValue;
						break;
					case LabelAlignment.Percentage:
						plusValue = errorBars.GetAmount() * global::System.Math.Abs(value) / 100d;
						minusValue = plusValue;
						break;
					}
					// Error amounts are converted to the same percent-of-total scale as the bars,
					// so they line up with them in pixels.
					minusValue = total != 0d ? minusValue * 100d / total : 0d;
					plusValue = total != 0d ? plusValue * 100d / total : 0d;
					plusLength = (float)plusValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
					minusLength = (float)minusValue / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * bounds.Width;
					// Moves the error-bar anchor to the bar's outer end, on the side given by its
					// sign and by axis reversal.
					if (valueAxis.IsReversed())
					{
						if (value < 0d)
						{
							anchor.X += left;
						}
						else
						{
							anchor.X -= left;
						}
					}
					else if (value < 0d)
					{
						anchor.X -= left;
					}
					else
					{
						anchor.X += left;
					}
					errorBars.Draw(anchor, plusLength, minusLength);
				}
				// Turns left from a distance into the bar's left x. A positive bar on a normal
				// axis ends at origin + left, so it starts barWidth earlier. A negative bar's
				// outer end, origin − left, is already its left edge.
				if (valueAxis.IsReversed())
				{
					if (value >= 0d)
					{
						left = origin - left;
					}
					else
					{
						left = origin + left - barWidth;
					}
				}
				else if (value >= 0d)
				{
					left = origin + left - barWidth;
				}
				else
				{
					left = origin - left;
				}
				global::System.Drawing.RectangleF rect = new global::System.Drawing.RectangleF(left, top, barWidth, barHeight);
				// Clips the rectangle vertically to bounds, allowing 1 px of overhang at the
				// bottom.
				if (rect.Y < bounds.Y)
				{
					rect.Height -= bounds.Y - rect.Y;
					rect.Y = (float)bounds.Y;
				}
				if (rect.Bottom > bounds.Bottom + 1)
				{
					rect.Height -= rect.Bottom - bounds.Bottom;
				}
				// Bars wholly outside bounds horizontally are dropped. Otherwise only one side is
				// clipped: the left if it overhangs, else the right.
				if (rect.Right >= bounds.X && rect.Left <= bounds.Right)
				{
					if (rect.X < bounds.X)
					{
						rect.Width -= bounds.X - rect.X;
						rect.X = (float)bounds.X;
					}
					else if (rect.Right > bounds.Right)
					{
						rect.Width -= rect.Right - bounds.Right;
					}
					// Keeps a bar only if at least about a third of its height survives clipping.
					// For a 20 px bar the clipped height must reach about 5.3 px.
					if (rect.Height + 1f >= (barHeight - 1f) / 3f)
					{
						if (!isEmpty)
						{
							DrawPointLabel(context, point, rect, origin, valueAxis);
						}
						object[] label = new object[4];
						bool toRight;
						// The label goes left when the bar's centre lies left of origin. A zero
						// value follows axis reversal, and everything else goes right.
						if (rect.X + rect.Width / 2f < origin)
						{
							toRight = false;
						}
						else if (value == 0d)
						{
							toRight = !valueAxis.IsReversed();
						}
						else
						{
							toRight = true;
						}
						label[0] = seriesIndex;
						label[1] = pointIndex;
						label[2] = rect;
						label[3] = toRight;
						if (!isEmpty)
						{
							labels.Add(label);
						}
						// Series lines take the rectangle and its direction as consecutive pairs.
						if (series.ShowsSeriesLines())
						{
							segmentBounds.Add(rect);
							segmentBounds.Add(toRight);
						}
					}
				}
			}
			// segments is shared across all categories through ref, so each call can join this
			// category's bars to earlier ones.
			DrawSegment(context, series, ref segments, segmentBounds);
		}
		return labels;
	}

	/// <summary>
	/// Draws a black leader from a data label to its element's bounds. A label with zero width and
	/// height gets no line.
	/// </summary>
	internal static void DrawLeaderLine(DataPoint point, global::System.Drawing.Rectangle bounds, RenderContext context)
	{
		global::System.Drawing.RectangleF label = point.GetLabelBounds();
		// Starts from the label's top centre. If the label is not at least 3 px left of bounds, it
		// draws a straight line to the bottom centre of bounds. Otherwise it draws a diagonal to a
		// point 3 px left of bounds' left midpoint, then a short horizontal stub.
		if (label.X + label.Width < bounds.X || label.Y - label.Height > bounds.Y)
		{
			if (label.Width > 0f || label.Height > 0f)
			{
				global::System.Drawing.Pen pen = new global::System.Drawing.Pen(global::System.Drawing.Color.Black);
				global::System.Drawing.PointF start = new global::System.Drawing.PointF(label.X + label.Width / 2f, label.Y);
				global::System.Drawing.PointF end = new global::System.Drawing.PointF((float)bounds.X, (float)(bounds.Y + bounds.Height / 2));
				if (end.X - 3f < start.X)
				{
					end = new global::System.Drawing.PointF((float)(bounds.X + bounds.Width / 2), (float)(bounds.Y + bounds.Height));
					context.DrawLine(pen, start, end);
					return;
				}
				global::System.Drawing.PointF elbow = new global::System.Drawing.PointF(end.X - 3f, end.Y);
				context.DrawLine(pen, elbow, end);
				context.DrawLine(pen, start, elbow);
				return;
			}
		}
		// Same as above, but from the label's bottom centre, with the top centre of bounds as the
		// straight-line target.
		if (label.X + label.Width < bounds.X || label.Y + label.Height < bounds.Y)
		{
			if (label.Width > 0f || label.Height > 0f)
			{
				global::System.Drawing.Pen pen = new global::System.Drawing.Pen(global::System.Drawing.Color.Black);
				global::System.Drawing.PointF start = new global::System.Drawing.PointF(label.X + label.Width / 2f, label.Y + label.Height);
				global::System.Drawing.PointF end = new global::System.Drawing.PointF((float)bounds.X, (float)(bounds.Y + bounds.Height / 2));
				if (end.X - 3f < start.X)
				{
					end = new global::System.Drawing.PointF((float)(bounds.X + bounds.Width / 2), (float)bounds.Y);
					context.DrawLine(pen, start, end);
					return;
				}
				global::System.Drawing.PointF elbow = new global::System.Drawing.PointF(end.X - 3f, end.Y);
				context.DrawLine(pen, elbow, end);
				context.DrawLine(pen, start, elbow);
			}
		}
	}

	/// <summary>
	/// Lays out horizontal clustered bars for each category and series. Draws the bars and collects
	/// {series index, point index, anchor PointF} labels, which PlaceLabels then positions
	/// together.
	/// </summary>
	internal static void DrawSeriesLabels(RenderContext context, ChartArea area, float origin, double baseValue, int categoryCount)
	{
		Calendar allSeries = area.GetSeries();
		int seriesCount = allSeries.Count;
		CellContext2 valueAxis = area.GetValueAxis();
		CellContext2 categoryAxis = area.GetCategoryAxis();
		// Date-scaled category axes go entirely to the LayoutSeries overload that takes origin and
		// baseValue.
		if (categoryAxis.GetScaleType() == Orientation3.Date)
		{
			LayoutSeries(context, area, origin, baseValue);
			return;
		}
		global::System.Collections.ArrayList labels = new global::System.Collections.ArrayList();
		float categoryWidth = area.GetPlotLayout().GetLength() / categoryCount;
		float barWidth = area.GetPlotLayout().GetWidth(true, categoryCount, seriesCount);
		float offset = area.GetPlotLayout().GetOffset();
		float gap = barWidth * area.GetGapWidth() / 100f;
		for (int category = 0; category < categoryCount; category++)
		{
			// The ordered series list is fetched for every category and reversed when the category
			// axis is reversed.
			global::System.Collections.ArrayList ordered = allSeries.GetOrderedSeries();
			if (categoryAxis.IsReversed())
			{
				ordered.Reverse();
			}
			for (int i = 0; i < ordered.Count; i++)
			{
				CellFormat3 series = (CellFormat3)ordered[i];
				int seriesIndex = series.GetIndex();
				// Position is the category start plus half a gap plus i bar widths, measured up
				// from the plot bottom. With categoryWidth 50, gap 10, barWidth 20, category 1 and
				// i = 1, that is 75, so a bottom of 300 gives 225.
				float position = categoryWidth * category + gap / 2f + i * barWidth;
				position = area.GetPlotLayout().GetBottom() - position;
				ItemGroup points = series.GetPoints();
				int pointIndex = category;
				// A reversed axis reads points from the end: with 4 categories, category 0 uses
				// point 3.
				if (categoryAxis.IsReversed())
				{
					pointIndex = categoryCount - 1 - pointIndex;
				}
				DataPoint point = points.GetPoint(pointIndex);
				// Missing or blank points get neither a bar nor a label.
				if (point == null || point.IsBlank())
				{
					continue;
				}
				// Length is the transformed value's distance from baseValue as a share of the axis
				// range, scaled to the plot width. It is negated on a reversed axis so the bar
				// grows the other way.
				double scaled = valueAxis.Transform(point.GetValue());
				float length = (float)(scaled - baseValue) / (float)(valueAxis.GetMaximum() - valueAxis.GetMinimum()) * area.GetPlotLayout().GetWidth();
				if (valueAxis.IsReversed())
				{
					length = -length;
				}
				RenderRibbonSegments(context, point, area, position, barWidth, offset, origin, length, double.NaN);
				global::System.Drawing.PointF anchor = ComputeLabelAnchor(area, position, barWidth, offset, origin, length);
				object[] label = new object[3];
				label[0] = seriesIndex;
				label[1] = pointIndex;
				label[2] = anchor;
				labels.Add(label);
			}
		}
		PlaceLabels(context, area, labels);
	}
}
