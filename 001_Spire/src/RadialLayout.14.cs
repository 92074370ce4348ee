/*
 * Lays out and draws bar-like shapes and their labels for charts with a value axis and a category
 * axis, in a stacked form (LayoutNodes, with LayoutBranch for date category axes) and a
 * side-by-side form with depth (LayoutRadial). Each path first turns axis ranges and plot size
 * into pixel positions, then walks categories and series, skipping missing or empty points. The
 * stacked paths collect segments per category through InsertEntry and render them afterwards with
 * RenderSegment, sharing a ratio reset to 1 per category. LayoutRadial instead renders each point
 * with RenderBranch at once and draws its label right after it.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct RadialLayout
{
	/// <summary>
	/// Stacked layout: each category's bar is split into series segments sized by each point's
	/// share of that category's absolute total, so heights are percentages of the value axis range.
	/// Date category axes are handed to LayoutBranch, with the axis line position computed here
	/// passed along.
	/// </summary>
	internal static void LayoutNodes(RenderContext context, PrintLayout layout, double baseline, int groupCount)
	{
		EntryCollection2 seriesList = layout.GetPageList();
		AnimationEffect6 valueAxis = layout.GetPageThreeView();
		AnimationEffect6 categoryAxis = layout.GetPageOneView();
		float axisPosition;
		// The axis line sits above the plot bottom by the fraction of the value range lying below
		// it. Example: StartOffset 100 and MoveDistance -50 give |-50 / 150| = 1/3, so the line is
		// a third of the plot height up; a looping axis measures that fraction from StartOffset
		// instead.
		if (!valueAxis.IsLooping())
		{
			axisPosition = layout.GetPageOneHost().PlotBottom() - (float)Math.Abs(valueAxis.MoveDistance() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance())) * layout.GetPageOneHost().PlotHeight();
		}
		else
		{
			axisPosition = layout.GetPageOneHost().PlotBottom() - (float)Math.Abs(valueAxis.StartOffset() / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance())) * layout.GetPageOneHost().PlotHeight();
		}

		if (categoryAxis.AxisType() == AxisKind.Date)
		{
			LayoutBranch(context, layout, axisPosition, baseline);
			return;
		}

		ArrayList labels = new ArrayList();
		float groupWidth = layout.GetPageOneHost().PlotWidth() / groupCount;
		float barWidth = layout.GetPageOneHost().GetBarWidth(false, groupCount, 1);
		float depth = layout.GetPageOneHost().Depth();
		// The gap is PageSpacingValue as a percent of the bar width, and half of it is added
		// before each bar's left edge.
		float gap = barWidth * layout.PageSpacingValue() / 100f;

		for (int group = 0; group < groupCount; group++)
		{
			int position = group;
			// Above 180 the categories are placed right to left, so the first category gets the
			// last slot.
			if (layout.SpacingValue() > 180)
			{
				position = groupCount - 1 - group;
			}

			float left = layout.GetPageOneHost().PlotLeft() + groupWidth * position + gap / 2f;
			ArrayList segments = new ArrayList();
			// A fresh sorted copy is taken for each category; seriesPos indexes this copy and is
			// what ResolveOverlapByRatio receives.
			IList series = seriesList.SortedCopy();

			for (int seriesPos = 0; seriesPos < series.Count; seriesPos++)
			{
				ChartSeries2 current = (ChartSeries2)series[seriesPos];
				int seriesIndex = current.SeriesIndex();
				PointCollection points = current.DataPoints();
				int pointIndex = position;
				// When the category axis loops, the point read is mirrored while the slot position
				// stays the same.
				if (categoryAxis.IsLooping())
				{
					pointIndex = groupCount - 1 - position;
				}

				AnimationSequence2 point = points.GetEntry(pointIndex);
				if (point == null || point.IsEmpty())
				{
					continue;
				}

				// A category whose absolute values sum to zero has no bar, which also keeps the
				// division by total below from running on zero.
				double total = ShapeLayoutHelper.SumAbsoluteValues(series, pointIndex);
				if (total == 0d)
				{
					continue;
				}

				double start = point.Offset();
				double end;
				// ResolveOverlapByRatio may shift start and supplies end; when it returns false
				// this series has no segment in this category.
				if (!ShapeLayoutHelper.ResolveOverlapByRatio(ref start, out end, series, seriesPos, pointIndex, valueAxis, total))
				{
					continue;
				}

				// Value times 100 over total is the percent share, divided by the axis range and
				// scaled to plot height. Example: 30 of total 120 is 25 percent; with range 100
				// and plot height 400 that is 100 pixels.
				float startHeight = (float)start * 100f / (float)total / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * layout.GetPageOneHost().PlotHeight();
				float endHeight = (float)end * 100f / (float)total / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * layout.GetPageOneHost().PlotHeight();
				float top;
				// On a looping value axis segments grow downward from the axis line; otherwise
				// they grow upward and startHeight is negated so it is measured in the upward
				// direction.
				if (valueAxis.IsLooping())
				{
					top = axisPosition + (endHeight - startHeight);
				}
				else
				{
					top = axisPosition - (endHeight - startHeight);
					startHeight = -startHeight;
				}

				// Segment layout is fixed by position: point, left, top, startHeight, end; the
				// render loop below casts each slot back with these exact types.
				object[] segment = new object[5];
				segment[0] = point;
				segment[1] = left;
				segment[2] = top;
				segment[3] = startHeight;
				segment[4] = end;
				// Segments are stored through InsertEntry keyed on start, so the render loop
				// follows the order that InsertEntry builds rather than series order.
				InsertEntry(start, segment, segments, valueAxis);

				PointF labelPoint = PlaceLabel(layout, left, barWidth, depth, top, startHeight);
				object[] label = new object[3];
				label[0] = seriesIndex;
				label[1] = pointIndex;
				label[2] = labelPoint;
				labels.Add(label);
			}

			// The ratio starts at 1 for every category and is carried by reference through all of
			// that category's RenderSegment calls.
			double ratio = 1d;
			for (int index = 0; index < segments.Count; index++)
			{
				object[] segment = (object[])segments[index];
				AnimationSequence2 item = (AnimationSequence2)segment[0];
				RenderSegment(context, item, layout, (float)segment[1], barWidth, depth, (float)segment[2], (float)segment[3], (double)segment[4], ref ratio);
			}

			segments.Clear();
			// Labels are drawn after all segments of the category, then both lists are emptied for
			// the next category.
			DrawEntries(context, layout, labels);
			labels.Clear();
		}
	}

	/// <summary>
	/// Date category version of the stacked layout: slots are time periods between the axis bounds,
	/// and each category value is placed in the slot for its period rather than by its index.
	/// </summary>
	private static void LayoutBranch(RenderContext context, PrintLayout layout, float axisPosition, double baseline)
	{
		EntryCollection2 seriesList = layout.GetPageList();
		AnimationEffect6 valueAxis = layout.GetPageThreeView();
		AnimationEffect6 categoryAxis = layout.GetPageOneView();
		ArrayList labels = new ArrayList();
		int minimum = (int)categoryAxis.StartOffset();
		int maximum = (int)categoryAxis.MoveDistance();
		CropMode periodMode = categoryAxis.Easing();
		// DiffInPeriodUnits counts the periods between the bounds, and one is added so both ends
		// get a slot. Example: a difference of 4 gives 5 slots, each a fifth of the plot width.
		int periodCount = AutoFitLayout.DiffInPeriodUnits(periodMode, minimum, maximum, layout.IsModifiedFlag()) + 1;
		float periodWidth = layout.GetPageOneHost().PlotWidth() / periodCount;
		float barWidth = layout.GetPageOneHost().GetBarWidth(false, periodCount, 1);
		float depth = layout.GetPageOneHost().Depth();
		float gap = barWidth * layout.PageSpacingValue() / 100f;
		// Category values come from the primary items; the index of a category is also the point
		// index read from every series.
		ArrayList categories = LabelFormatter.GetCategoryValues(layout.GetPageList().PrimaryItems(), layout.IsModifiedFlag());
		int categoryCount = categories.Count;

		for (int category = 0; category < categoryCount; category++)
		{
			int position = category;
			if (layout.SpacingValue() > 180)
			{
				position = categoryCount - 1 - category;
			}

			// The category text must parse as an integer, or int.Parse throws; it is then snapped
			// to the start of its period before its slot offset is computed.
			int periodStart = int.Parse(categories[position].ToString());
			periodStart = AutoFitLayout.NormalizeToPeriodStart(periodMode, periodStart, layout.IsModifiedFlag());
			// The slot offset is the number of periods from the normalized category start to the
			// category axis MoveDistance, times the period width.
			int periodOffset = AutoFitLayout.DiffInPeriodUnits(periodMode, periodStart, (int)categoryAxis.MoveDistance(), layout.IsModifiedFlag());
			float offset = (float)(periodWidth * periodOffset);
			float left = layout.GetPageOneHost().PlotLeft() + gap / 2f + offset;
			ArrayList segments = new ArrayList();
			IList series = seriesList.SortedCopy();

			for (int seriesPos = 0; seriesPos < series.Count; seriesPos++)
			{
				ChartSeries2 current = (ChartSeries2)series[seriesPos];
				int seriesIndex = current.SeriesIndex();
				PointCollection points = current.DataPoints();
				int pointIndex = position;
				if (categoryAxis.IsLooping())
				{
					pointIndex = categoryCount - 1 - position;
				}

				AnimationSequence2 point = points.GetEntry(pointIndex);
				if (point == null || point.IsEmpty())
				{
					continue;
				}

				double total = ShapeLayoutHelper.SumAbsoluteValues(series, pointIndex);
				if (total == 0d)
				{
					continue;
				}

				double start = point.Offset();
				double end;
				if (!ShapeLayoutHelper.ResolveOverlapByRatio(ref start, out end, series, seriesPos, pointIndex, valueAxis, total))
				{
					continue;
				}

				float startHeight = (float)start * 100f / (float)total / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * layout.GetPageOneHost().PlotHeight();
				float endHeight = (float)end * 100f / (float)total / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * layout.GetPageOneHost().PlotHeight();
				float top;
				if (valueAxis.IsLooping())
				{
					top = axisPosition + (endHeight - startHeight);
				}
				else
				{
					top = axisPosition - (endHeight - startHeight);
					startHeight = -startHeight;
				}

				object[] segment = new object[5];
				segment[0] = point;
				segment[1] = left;
				segment[2] = top;
				segment[3] = startHeight;
				segment[4] = end;
				InsertEntry(start, segment, segments, valueAxis);

				PointF labelPoint = PlaceLabel(layout, left, barWidth, depth, top, startHeight);
				object[] label = new object[3];
				label[0] = seriesIndex;
				label[1] = pointIndex;
				label[2] = labelPoint;
				labels.Add(label);
			}

			double ratio = 1d;
			for (int index = 0; index < segments.Count; index++)
			{
				object[] segment = (object[])segments[index];
				AnimationSequence2 item = (AnimationSequence2)segment[0];
				RenderSegment(context, item, layout, (float)segment[1], barWidth, depth, (float)segment[2], (float)segment[3], (double)segment[4], ref ratio);
			}

			segments.Clear();
			DrawEntries(context, layout, labels);
			labels.Clear();
		}
	}

	/// <summary>
	/// Side-by-side layout with depth: every point becomes its own shape whose height is its
	/// value's distance from the baseline, and its label is drawn at once. Date category axes go to
	/// LayoutRadialNodes.
	/// </summary>
	internal static void LayoutRadial(RenderContext context, PrintLayout layout, float axisPosition, double baseline, int groupCount)
	{
		EntryCollection2 seriesList = layout.GetPageList();
		AnimationEffect6 valueAxis = layout.GetPageThreeView();
		AnimationEffect6 categoryAxis = layout.GetPageOneView();
		if (categoryAxis.AxisType() == AxisKind.Date)
		{
			LayoutRadialNodes(context, layout, axisPosition, baseline);
			return;
		}

		float widthRatio = layout.MinimumWidth() / 100f;
		float depthGapRatio = layout.MaximumWidth() / 100f;
		float spacingRatio = layout.PageSpacingValue() / 100f;
		ArrayList labels = new ArrayList();
		// Each category slot is split into a bar and a gap in the ratio 1 to spacingRatio.
		// Example: slot 100 and spacing 50 percent give bar 66.67 and gap 33.33, with 16.67 before
		// the bar.
		float groupWidth = layout.GetPageOneHost().PlotWidth() / groupCount;
		float barWidth = groupWidth / (1f + spacingRatio);
		float gap = barWidth * spacingRatio;
		// Depth is the slot width scaled by MinimumWidth percent, then divided by one plus
		// MaximumWidth percent.
		float depth = groupWidth * widthRatio / (1f + depthGapRatio);
		IList series = seriesList.SortedCopy();

		// SpacingValue picks the loop nesting by quadrant: in [0,90) and [180,270) series are the
		// outer loop, in [90,180) and [270,360) categories are; any other value draws nothing. The
		// loop order sets the order shapes are drawn in.
		if ((layout.SpacingValue() >= 0 && layout.SpacingValue() < 90) || (layout.SpacingValue() >= 180 && layout.SpacingValue() < 270))
		{
			for (int seriesPos = 0; seriesPos < series.Count; seriesPos++)
			{
				// Series start in reverse order; the [180,270) quadrant flips them back, and a
				// looping GetPageFiveView flips them once more.
				int listIndex = series.Count - 1 - seriesPos;
				if (layout.SpacingValue() >= 180 && layout.SpacingValue() < 270)
				{
					listIndex = series.Count - 1 - listIndex;
				}

				if (layout.GetPageFiveView().IsLooping())
				{
					listIndex = series.Count - 1 - listIndex;
				}

				ChartSeries2 current = (ChartSeries2)series[listIndex];
				int seriesIndex = current.SeriesIndex();
				PointCollection points = current.DataPoints();

				for (int group = 0; group < groupCount; group++)
				{
					int position = group;
					if (layout.SpacingValue() >= 180 && layout.SpacingValue() < 270)
					{
						position = groupCount - 1 - position;
					}

					float left = groupWidth * position + gap / 2f;
					left = layout.GetPageOneHost().PlotLeft() + left;
					int pointIndex = position;
					if (categoryAxis.IsLooping())
					{
						pointIndex = groupCount - 1 - position;
					}

					AnimationSequence2 point = points.GetEntry(pointIndex);
					if (point == null || point.IsEmpty())
					{
						continue;
					}

					double value = valueAxis.TransformValue(point.Offset());
					// RoundDifference of baseline and transformed value gives the height in axis
					// units, scaled by axis range to pixels and negated on a looping value axis.
					float height = (float)ShapeLayoutHelper.RoundDifference(baseline, value) / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * layout.GetPageOneHost().PlotHeight();
					if (valueAxis.IsLooping())
					{
						height = -height;
					}

					// Series numbers are passed one-based along with the series count.
					RenderBranch(context, point, layout, axisPosition, height, left, barWidth, depth, seriesIndex + 1, series.Count);
					// The sign of the pixel height, after rounding, decides isNegative, which both
					// the label position and the label entry carry.
					bool isNegative = ShapeLayoutHelper.RoundDifference((double)height, 0d) < 0d;

					PointF labelPoint = ComputeOffsetPoint(layout, axisPosition, height, left, barWidth, depth, seriesIndex + 1, series.Count, isNegative);
					// The list is cleared before each add, so DrawEntries draws just this point's
					// label right after its shape; here each label entry has a fourth slot for
					// isNegative.
					labels.Clear();
					object[] label = new object[4];
					label[0] = seriesIndex;
					label[1] = pointIndex;
					label[2] = labelPoint;
					label[3] = isNegative;
					labels.Add(label);
					DrawEntries(context, layout, labels);
				}
			}
		}
		else if ((layout.SpacingValue() >= 90 && layout.SpacingValue() < 180) || (layout.SpacingValue() >= 270 && layout.SpacingValue() < 360))
		{
			for (int group = 0; group < groupCount; group++)
			{
				int position = group;
				// In [270,360) categories run right to left and, below, series are also reversed
				// before the GetPageFiveView check.
				if (layout.SpacingValue() >= 270 && layout.SpacingValue() < 360)
				{
					position = groupCount - 1 - position;
				}

				for (int seriesPos = 0; seriesPos < series.Count; seriesPos++)
				{
					int listIndex = seriesPos;
					if (layout.SpacingValue() >= 270 && layout.SpacingValue() < 360)
					{
						listIndex = series.Count - 1 - listIndex;
					}

					if (layout.GetPageFiveView().IsLooping())
					{
						listIndex = series.Count - 1 - listIndex;
					}

					ChartSeries2 current = (ChartSeries2)series[listIndex];
					int seriesIndex = current.SeriesIndex();
					float left = groupWidth * position + gap / 2f;
					left = layout.GetPageOneHost().PlotLeft() + left;
					PointCollection points = current.DataPoints();
					int pointIndex = position;
					if (categoryAxis.IsLooping())
					{
						pointIndex = groupCount - 1 - position;
					}

					AnimationSequence2 point = points.GetEntry(pointIndex);
					if (point == null || point.IsEmpty())
					{
						continue;
					}

					double value = valueAxis.TransformValue(point.Offset());
					float height = (float)ShapeLayoutHelper.RoundDifference(baseline, value) / (float)(valueAxis.StartOffset() - valueAxis.MoveDistance()) * layout.GetPageOneHost().PlotHeight();
					if (valueAxis.IsLooping())
					{
						height = -height;
					}

					RenderBranch(context, point, layout, axisPosition, height, left, barWidth, depth, seriesIndex + 1, series.Count);
					bool isNegative = ShapeLayoutHelper.RoundDifference((double)height, 0d) < 0d;

					PointF labelPoint = ComputeOffsetPoint(layout, axisPosition, height, left, barWidth, depth, seriesIndex + 1, series.Count, isNegative);
					labels.Clear();
					object[] label = new object[4];
					label[0] = seriesIndex;
					label[1] = pointIndex;
					label[2] = labelPoint;
					label[3] = isNegative;
					labels.Add(label);
					DrawEntries(context, layout, labels);
				}
			}
		}
	}
}
