/*
 * Measures how much room an axis's tick labels need, returns the largest label width and height,
 * and stores those sizes and the overhang of the first and last labels on the AxisRange.
 * MeasureNodeSize splits the axis line, taken from its screen end points, into equal slots. For
 * unrotated or right-angle text it measures every label, widening the label interval until labels
 * fit when the interval is automatic. For other rotations it measures each label against the room
 * between it and the far end of the plot to find how far labels spill past the axis ends.
 * Multi-level category axes then add the size of each extra level. FormatNodeLabel supplies each
 * label's text, and the method changes the range and its text format as it runs.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LayoutEngine
{
	internal static Size MeasureNodeSize(RenderContext context, AxisRange range, Rectangle bounds, int count, bool vertical, ChartSeries2 series)
	{
		ArrayList items = (ArrayList)range.Items.Clone();
		TextFormat format = range.GetTextFormat();
		// Hidden axes, axes with no label position, empty item lists and bounds that fail the size
		// check all return an empty size and leave the range's measured fields as they were.
		if (!range.IsVisible() || range.GetLabelPosition() == QuadKind.None || items.Count == 0 || GeometryHelper.CheckRectangleSize(bounds))
		{
			return new Size(0, 0);
		}

		ChartModel2 chart = range.GetChartData();
		AxisRange valueRange = chart.GetValueRange();
		bool sameRange = valueRange.GetMaximum() == valueRange.GetMinimum();
		// A negative cross value suppresses labels unless they sit next to the axis and the value
		// range has a nonzero span.
		if (chart.GetCrossValue() < 0 && (sameRange || range.GetLabelPosition() != QuadKind.NextTo))
		{
			return new Size(0, 0);
		}

		bool isHorizontal = range.GetOrientation() == 0;
		PointF[] axisPoints = isHorizontal ? PathBuilder2.GetHorizontalAxisPoints(chart) : PathBuilder2.GetVerticalAxisPoints(chart);

		bool isDateAxis = false;
		// Horizontal date axes get a fixed interval of 1 before measuring.
		if (isHorizontal && range.GetAxisKind() == AxisKind.Date)
		{
			isDateAxis = true;
			range.SetLabelIntervalAuto(false);
			range.SetLabelInterval(1);
		}

		// True when both axis end points share a Y, so the axis runs flat on screen.
		bool isLevel = axisPoints[0].Y == axisPoints[1].Y;

		// When the axis crosses between categories, each category gets its own slot. Otherwise
		// labels sit on ticks, so n categories span n-1 gaps: a count of 5 gives 4, and a count of
		// 1 gives 0, which is clamped to 1 so the step divisions below never divide by zero.
		int divisions;
		if (isHorizontal)
		{
			bool isBetween = range.IsCrossBetween() || chart.IsCrossBetween();
			if (isDateAxis)
			{
				int minDate = (int)chart.GetDateRange().GetMinimum();
				int maxDate = (int)chart.GetDateRange().GetMaximum();
				CropMode baseUnit = range.GetBaseUnit();
				if (isBetween)
				{
					divisions = GetDateDifference(baseUnit, minDate, maxDate, range.GetChartData().IsDate1904()) + 1;
				}
				else
				{
					divisions = GetDateDifference(baseUnit, minDate, maxDate, range.GetChartData().IsDate1904());
					if (divisions == 0)
					{
						divisions = 1;
					}
				}
			}
			else if (isBetween)
			{
				divisions = count;
			}
			else
			{
				divisions = count - 1;
				if (divisions == 0)
				{
					divisions = 1;
				}
			}
		}
		else
		{
			divisions = items.Count;
		}

		float stepX = Math.Abs((axisPoints[1].X - axisPoints[0].X) / divisions);
		float stepY = Math.Abs((axisPoints[1].Y - axisPoints[0].Y) / divisions);
		// When a horizontal axis is laid out vertically, the step comes from the plot-area height
		// instead of the axis line.
		if (isHorizontal && vertical)
		{
			stepX = 0f;
			stepY = (float)(chart.GetPlotArea().GetHeight() / divisions);
		}

		// Angle of the axis from horizontal. It is pi/2 when the line is vertical, which avoids
		// dividing by zero. For example, points (0,0) and (100,100) give atan(1), which is 45
		// degrees.
		double slope;
		if (axisPoints[1].X == axisPoints[0].X)
		{
			slope = Math.PI / 2;
		}
		else
		{
			slope = Math.Atan(Math.Abs((axisPoints[0].Y - axisPoints[1].Y) / (axisPoints[1].X - axisPoints[0].X)));
		}
		int angle = GeometryHelper.RoundToInt(slope * 180d / Math.PI);
		bool isFlat = angle <= GeometryHelper.PixelMargin;

		// Default spacing is turned off and the size is reset to 0 for a level horizontal axis or
		// for any axis tilted past the flat threshold.
		if (format.GetDefaultSpacing() && (isHorizontal ? (isLevel || !isFlat) : !isFlat))
		{
			format.SetDefaultSpacing(false);
			format.SetSize(0);
		}

		// Later used as a floor on how many slots one horizontal label may span.
		int minInterval = ComputeMaxFontSize(range);
		ArrayList entries = chart.GetCategoryData().GetFormatEntries();
		ArrayList[] levels = chart.GetCategoryData().GetLevels();
		bool matchByDate = chart.GetCategoryData().HasDateKeys;
		bool isMultiLevel = isHorizontal && levels != null && levels.Length > 0 && entries.Count > 0;

		float scalePercent = GeometryHelper.ComputeScalePercent(chart, vertical);
		bool useEntryFormats = isHorizontal && ((format.UsesSourceFormat() && entries.Count > 0) || isMultiLevel);

		SizeF available = new SizeF(0f, 0f);
		int maxWidth = 0;
		int maxHeight = 0;
		int startOverhang = 0;
		int endOverhang = 0;
		string sampleText = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 16);

		// Read once here, so the SetSize(90) call in the loop does not change this flag.
		bool autoRotate = format.GetDefaultSpacing();
		int textRotation = format.GetRotation();
		// This fitting branch handles automatic, zero or ±90 rotation. Any other angle goes to the
		// overhang branch in the else block.
		if (autoRotate || textRotation == 0 || Math.Abs(textRotation) == 90)
		{
			float heightRatio = 0.55f;
			Size sampleSize = TextMeasurer.MeasureTextSize(context, sampleText, format.GetFont());
			float itemsExtent = MeasureItems(context, range, series);
			// The outer loop re-measures with a cross-axis share of the bounds that shrinks by 4/5
			// while labels leave plenty of room. The share runs 0.55, 0.44, 0.352, 0.2816, 0.225,
			// then 0.18, where the heightRatio > 0.2 test stops further shrinking.
			while (true)
			{
				maxWidth = 0;
				maxHeight = 0;
				startOverhang = 0;
				endOverhang = 0;

				// Sets the available box from the current interval. A fixed interval exits at
				// once. An automatic interval grows by 1 until the label test passes.
				while (true)
				{
					int interval = range.GetLabelInterval();
					if (vertical)
					{
						available.Height = stepY * interval;
						available.Width = bounds.Width * heightRatio;
					}
					else
					{
						// For example, a minInterval of 3 and an interval of 1 give a
						// three-slot-wide box.
						int labelCount = minInterval > interval ? minInterval : interval;
						if (isLevel || isFlat)
						{
							available.Width = stepX * labelCount;
							available.Height = bounds.Height * heightRatio;
						}
						else
						{
							available.Width = bounds.Width * 0.5f;
							available.Height = stepY * labelCount;
						}
					}

					if (!range.IsLabelIntervalAuto())
					{
						break;
					}

					int absRotation = Math.Abs(format.GetRotation());
					bool tooSmall;
					if (absRotation == 0)
					{
						if (vertical)
						{
							tooSmall = available.Height < sampleSize.Height;
						}
						else if (isLevel || isFlat)
						{
							tooSmall = available.Width < itemsExtent;
							// When unrotated text is too wide and automatic rotation applies,
							// SetSize(90) is called and the test runs again. The interval also
							// grows when the width is less than the sample text height.
							if (tooSmall && autoRotate && !(isLevel && isHorizontal))
							{
								format.SetSize(90);
								if (available.Width < sampleSize.Height)
								{
									range.SetLabelInterval(range.GetLabelInterval() + 1);
								}
								continue;
							}
						}
						else
						{
							tooSmall = available.Height < sampleSize.Height;
						}
					}
					else if (absRotation == 90)
					{
						tooSmall = vertical ? available.Height < itemsExtent : available.Width < sampleSize.Height;
					}
					else
					{
						// Other rotations never count as too small, so the loop ends.
						tooSmall = false;
					}

					if (!tooSmall)
					{
						break;
					}
					range.SetLabelInterval(range.GetLabelInterval() + 1);
				}

				for (int index = 0; index < items.Count; index++)
				{
					if (index == 0)
					{
						// The font scale is set once per pass: sample width times Index divided by
						// scalePercent, rounded up.
						range.GetTextFormat().SetFontScale(GeometryHelper.CeilToInt(sampleSize.Width * range.GetTextFormat().Index() / scalePercent));
					}

					string text = FormatNodeLabel(range, items, index, entries, chart, isHorizontal && useEntryFormats, isDateAxis && matchByDate);

					if (isMultiLevel && format.GetRotation() == 0 && !vertical)
					{
						// The added unit accumulates with each item in this pass.
						available.Width += 1f;
					}

					Size size = TextMeasurer.MeasureRotatedText(context, text, format.GetRotation(), format.GetFont(), available, TextAlignment.Center, TextAlignment.Center);
					if (size.Width > maxWidth)
					{
						maxWidth = size.Width;
					}
					if (size.Height > maxHeight)
					{
						maxHeight = size.Height;
					}
					if (index == 0)
					{
						// Overhang is half the first or last label's extent along the axis.
						startOverhang = vertical ? size.Height / 2 : size.Width / 2;
					}
					if (index == items.Count - 1)
					{
						endOverhang = vertical ? size.Height / 2 : size.Width / 2;
					}

					// In this case only the first label is measured.
					if (autoRotate && isMultiLevel && index == 0 && format.GetRotation() == 0 && !vertical)
					{
						break;
					}
				}

				range.MaxLabelHeight = maxHeight;
				range.MaxLabelWidth = maxWidth;

				bool shrink;
				if (vertical)
				{
					// Vertical layouts shrink only when the box is over twice the tallest label
					// and 4/5 of its width still exceeds the items' extent. Level axes never
					// shrink.
					shrink = available.Height / maxHeight > 2f && heightRatio > 0.2 && available.Width * 4f / 5f > itemsExtent;
				}
				else if (isLevel)
				{
					shrink = false;
				}
				else if (isFlat)
				{
					shrink = available.Width / maxWidth > 2f && heightRatio > 0.2;
				}
				else
				{
					shrink = available.Height / maxHeight > 2f && heightRatio > 0.2;
				}

				if (!shrink)
				{
					break;
				}
				heightRatio = heightRatio * 4f / 5f;
			}

			// On a reversed axis the first label sits at the other end, so the two overhangs swap.
			if (range.IsReversed())
			{
				int swap = startOverhang;
				startOverhang = endOverhang;
				endOverhang = swap;
			}
		}
		else
		{
			float ratio = 0.5f;
			float step = vertical ? stepY : stepX;
			for (int index = 0; index < items.Count; index++)
			{
				int reverseIndex = items.Count - 1 - index;
				int rotation = format.GetRotation();
				// The slot counts a label's position from the end it leans away from. The room is
				// the plot size minus that slot's center: a width of 400, a step of 50 and slot 2
				// give 400-100-25 = 275.
				int slot = (range.IsReversed() == (rotation > 0)) ? index : reverseIndex;
				if (vertical)
				{
					available.Width = bounds.Width * ratio;
					available.Height = chart.GetPlotArea().GetHeight() - slot * step - step / 2f;
				}
				else
				{
					available.Width = chart.GetPlotArea().GetWidth() - slot * step - step / 2f;
					available.Height = bounds.Height * ratio;
				}
				// The room never drops below ratio times the bounds.
				if (available.Width < bounds.Width * ratio)
				{
					available.Width = bounds.Width * ratio;
				}
				if (available.Height < bounds.Height * ratio)
				{
					available.Height = bounds.Height * ratio;
				}

				if (index == 0)
				{
					Size sampleSize = TextMeasurer.MeasureTextSize(context, sampleText, format.GetFont());
					range.GetTextFormat().SetFontScale(GeometryHelper.CeilToInt(sampleSize.Width * range.GetTextFormat().Index() / scalePercent));
				}

				string text = FormatNodeLabel(range, items, index, entries, chart, isHorizontal && useEntryFormats, isDateAxis && matchByDate);

				Size size = TextMeasurer.MeasureRotatedText(context, text, format.GetRotation(), format.GetFont(), available, TextAlignment.Center, TextAlignment.Center);
				if (size.Width > maxWidth)
				{
					maxWidth = size.Width;
				}
				if (size.Height > maxHeight)
				{
					maxHeight = size.Height;
				}

				int labelExtent = vertical ? maxHeight : maxWidth;

				bool startSide;
				// The axis position and the sign of the rotation decide which end a label leans
				// toward. Other positions skip the overhang step, but the maximum sizes are
				// already updated.
				switch (range.GetPosition())
				{
					case SaveOption.Bottom:
					case SaveOption.Left:
						startSide = rotation > 0;
						break;
					case SaveOption.Right:
					case SaveOption.Top:
						startSide = rotation < 0;
						break;
					default:
						continue;
				}

				int edgeIndex = (startSide == range.IsReversed()) ? reverseIndex : index;
				// Distance from the axis end to this label's center. labelExtent is the running
				// maximum, not this label's own size. With edgeIndex 0, a step of 40 and an extent
				// of 50, the offset is 20 and the overflow is 30.
				float offset = edgeIndex * step + step / 2f;
				if (labelExtent > offset)
				{
					float overflow = labelExtent - offset;
					if (startSide)
					{
						if (overflow > startOverhang)
						{
							startOverhang = (int)overflow;
						}
					}
					else if (overflow > endOverhang)
					{
						endOverhang = (int)overflow;
					}
				}
			}

			range.MaxLabelWidth = maxWidth;
			range.MaxLabelHeight = maxHeight;
		}

		// Each level is measured in an equal share of the bounds. Integer division applies, so
		// 301/3 gives 100. Its height, or its width when vertical, is added to the total.
		if (isMultiLevel)
		{
			range.SetLabelInterval(1);
			int levelRotation = vertical ? 90 : 0;
			for (int level = 0; level < levels.Length; level++)
			{
				IList levelItems = levels[level];
				if (vertical)
				{
					available.Height = (float)(bounds.Height / levelItems.Count);
					available.Width = bounds.Width * 0.5f;
				}
				else
				{
					available.Width = (float)(bounds.Width / levelItems.Count);
					available.Height = bounds.Height * 0.5f;
				}
				Size levelSize = MeasureItemSize(context, levelItems, levelRotation, format, available);
				if (vertical)
				{
					maxWidth += levelSize.Width;
				}
				else
				{
					maxHeight += levelSize.Height;
				}
			}
		}

		range.MeasuredWidth = maxWidth;
		range.MeasuredHeight = maxHeight;
		// Supported shapes get symmetric half-size overhangs and rotatable ones get the computed
		// values. Otherwise the overhang fields keep their previous values.
		if (IsShapeSupported(range, series))
		{
			range.FirstLabelOverhang = vertical ? maxHeight / 2f : maxWidth / 2f;
			range.LastLabelOverhang = range.FirstLabelOverhang;
		}
		else if (IsShapeRotatable(range, series))
		{
			range.FirstLabelOverhang = startOverhang;
			range.LastLabelOverhang = endOverhang;
		}
		return new Size(maxWidth, maxHeight);
	}

	/// <summary>
	/// Without entry formats the text comes from FormatCellValue. Date matching uses the first
	/// entry whose day serial equals the item. If none matches, the plain text is returned. Index
	/// matching uses the entry at the same index, and items past the end of the entries get an
	/// empty format code that is not source-linked.
	/// </summary>
	private static string FormatNodeLabel(AxisRange range, ArrayList items, int index, ArrayList entries, ChartModel2 chart, bool useEntryFormats, bool matchByDate)
	{
		string text = FormatCellValue(range, items[index]);
		if (!useEntryFormats)
		{
			return text;
		}
		if (matchByDate)
		{
			foreach (LabelEntry entry in entries)
			{
				if (ListHelper.ToDaySerial(entry.GetValue(), chart.IsDate1904()) == Convert.ToInt32(items[index]))
				{
					return TextLayoutHelper.FormatValue(items[index], entry.GetFormatCode(), entry.IsSourceLinked());
				}
			}
			return text;
		}
		string formatCode = index < entries.Count ? ((LabelEntry)entries[index]).GetFormatCode() : "";
		bool sourceLinked = index < entries.Count && ((LabelEntry)entries[index]).IsSourceLinked();
		return TextLayoutHelper.FormatValue(items[index], formatCode, sourceLinked);
	}
}
