/*
 * Measures how much room an axis's labels need and writes the results back onto the axis.
 * MeasureContentSize returns an empty size for hidden, empty or excluded axes. Otherwise it splits
 * a two-point outline into equal steps, gives each label a slot and measures every label, with
 * ResolveLabelText choosing the text. For automatic, zero or ±90 rotation it retries: it raises
 * the label interval, may switch to 90° rotation and shrinks the slot ratio. Other angles get
 * per-label overhangs instead. Calling it changes axis interval, rotation and label-size fields as
 * side effects.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout3
{
	internal static Size MeasureContentSize(RenderContext3 context, ValueAxis axis, Rectangle bounds, int categoryCount, bool vertical, ChartSeries2 series)
	{
		ArrayList labels = (ArrayList)axis.Labels.Clone();
		TextStyle2 textStyle = axis.GetTextStyle();
		// None of these early exits has changed any axis or text-style setting yet.
		if (!axis.IsVisible())
		{
			return new Size(0, 0);
		}
		if (axis.GetChartKind() == ChartKind.Series)
		{
			return new Size(0, 0);
		}
		if (labels.Count == 0)
		{
			return new Size(0, 0);
		}
		if (MathUtil.IsEmpty(bounds))
		{
			return new Size(0, 0);
		}

		ChartModel2 chart = axis.GetChart();
		ValueAxis valueAxis = chart.GetValueAxis();
		// Exact equality of the two doubles; a cross value that is only close to the maximum does
		// not count.
		bool crossesAtMaximum = valueAxis.GetMaximum() == valueAxis.GetCrossValue();
		// A negative plot index excludes the axis, unless it does not cross at the maximum and its
		// kind is Date.
		if (chart.GetPlotIndex() < 0 && (crossesAtMaximum || axis.GetChartKind() != ChartKind.Date))
		{
			return new Size(0, 0);
		}

		// View mode 0 selects the flat path. That path picks the outline source and the division
		// count, and it alone allows date labels and custom text.
		bool isFlat = axis.GetViewMode() == 0;
		PointF[] outline;
		if (isFlat)
		{
			outline = ChartLayout3.GetPieSliceOutline(chart);
		}
		else
		{
			outline = ChartLayout3.GetPie3DSliceOutline(chart);
		}

		bool isDateAxis = false;
		// Date labels on a flat axis fix the interval at one, so every date gets its own label.
		if (isFlat && axis.GetLabelPosition() == LabelPosition.Date)
		{
			isDateAxis = true;
			axis.SetAutoInterval(false);
			axis.SetLabelInterval(1);
		}
		bool isHorizontal = outline[0].Y == outline[1].Y;

		// Example on a flat non-date axis: 5 categories give 5 divisions between tick marks and 4
		// on them. A single category on tick marks gives 0, which is raised to 1 so the step
		// division below stays finite.
		int divisions;
		if (isFlat)
		{
			bool betweenCategories = axis.IsBetweenTickMarks() || chart.HasBarSeries();
			if (isDateAxis)
			{
				int minimum = (int)chart.GetCategoryAxis().GetMinimum();
				int maximum = (int)chart.GetCategoryAxis().GetMaximum();
				PairedIndex baseUnit = axis.GetBaseTimeUnit();
				if (betweenCategories)
				{
					divisions = CalculateDateDifference(baseUnit, minimum, maximum, axis.GetChart().UseDate1904()) + 1;
				}
				else
				{
					divisions = CalculateDateDifference(baseUnit, minimum, maximum, axis.GetChart().UseDate1904());
					if (divisions == 0)
					{
						divisions = 1;
					}
				}
			}
			else if (betweenCategories)
			{
				divisions = categoryCount;
			}
			else
			{
				divisions = categoryCount - 1;
				if (divisions == 0)
				{
					divisions = 1;
				}
			}
		}
		else
		{
			divisions = labels.Count;
		}

		// The step is the outline length per division. An outline from x=100 to x=500 with 4
		// divisions gives stepX 100.
		float stepX = Math.Abs((outline[1].X - outline[0].X) / divisions);
		float stepY = Math.Abs((outline[1].Y - outline[0].Y) / divisions);
		if (isFlat && vertical)
		{
			stepX = 0f;
			stepY = chart.GetPlotArea().GetHeight() / divisions;
		}

		double radians;
		// A vertical outline would divide by zero in the slope, so it is treated as exactly 90°.
		if (outline[1].X == outline[0].X)
		{
			radians = Math.PI / 2;
		}
		else
		{
			radians = Math.Atan(Math.Abs((outline[0].Y - outline[1].Y) / (outline[1].X - outline[0].X)));
		}
		int angle = MathUtil.RoundToInt(radians * 180d / Math.PI);
		bool isShallow = angle <= MathUtil.MaxLabelAngle;

		// The reset is written to the axis's text style, so it persists after this call.
		if (textStyle.IsAutoRotation() && ((isFlat && isHorizontal) || !isShallow))
		{
			textStyle.SetAutoRotation(false);
			textStyle.SetRotation(0);
		}

		int spacing = CalculateLabelSpacing(axis);
		ArrayList customLabels = chart.GetDataLabels().GetCustomLabels();
		ArrayList[] labelLevels = chart.GetDataLabels().GetLabelLevels();
		bool showCustomText = chart.GetDataLabels().ShowCustomText;
		// Label levels need the flat path, at least one level and at least one custom label.
		bool hasLevels = isFlat && labelLevels != null && labelLevels.Length > 0 && customLabels.Count > 0;
		float scale = MathUtil.GetScaleFactor(chart, vertical);
		bool useCustomText = false;
		if (isFlat)
		{
			if (textStyle.HasCustomText() && customLabels.Count > 0)
			{
				useCustomText = true;
			}
			if (hasLevels)
			{
				useCustomText = true;
			}
		}

		SizeF slot = new SizeF(0f, 0f);
		int maxWidth = 0;
		int maxHeight = 0;
		int startOverhang = 0;
		int endOverhang = 0;

		bool autoRotate = textStyle.IsAutoRotation();
		// Free angles such as 45° skip the fitting loop and go to the per-label overhang branch
		// below.
		if (autoRotate || textStyle.GetRotation() == 0 || Math.Abs(textStyle.GetRotation()) == 90)
		{
			// The slot takes this fraction of the bounds and is cut by a factor of 4/5 per retry
			// while the ratio is above 0.2. The sequence is 0.55, 0.44, 0.352, 0.2816, 0.22528,
			// 0.180, so at most five cuts.
			float slotRatio = 0.55f;
			Size sampleSize = TextMeasurer.MeasureText(context, Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", 8), textStyle.GetFont());
			float childSpan = MeasureChildSpan(context, axis, series);
			while (true)
			{
				// This loop exits only by break. With an automatic interval, each pass rebuilds
				// the slot and raises the interval by one until the slot fits the sample text or
				// the child span.
				while (true)
				{
					maxWidth = 0;
					maxHeight = 0;
					startOverhang = 0;
					endOverhang = 0;
					if (vertical)
					{
						slot.Height = stepY * axis.GetLabelInterval();
						slot.Width = bounds.Width * slotRatio;
					}
					else
					{
						// The slot covers whichever is larger, the label spacing or the current
						// interval, in steps.
						int count = spacing > axis.GetLabelInterval() ? spacing : axis.GetLabelInterval();
						if (isHorizontal || isShallow)
						{
							slot.Width = stepX * count;
							slot.Height = bounds.Height * slotRatio;
						}
						else
						{
							slot.Width = bounds.Width * 0.5f;
							slot.Height = stepY * count;
						}
					}

					if (!axis.IsIntervalAuto())
					{
						break;
					}
					int rotation = Math.Abs(textStyle.GetRotation());
					if (vertical)
					{
						if (rotation == 0)
						{
							if (!(slot.Height < sampleSize.Height))
							{
								break;
							}
						}
						else if (rotation != 90 || !(slot.Height < childSpan))
						{
							break;
						}
						axis.SetLabelInterval(axis.GetLabelInterval() + 1);
					}
					else if (rotation == 0)
					{
						if (isHorizontal || isShallow)
						{
							if (!(slot.Width < childSpan))
							{
								break;
							}
							// With auto rotation, the first overflow switches to 90°. The interval
							// grows only if the slot is also narrower than the sample height. The
							// next pass then takes the 90° branch.
							if (autoRotate && !(isHorizontal && isFlat))
							{
								textStyle.SetRotation(90);
								if (slot.Width < sampleSize.Height)
								{
									axis.SetLabelInterval(axis.GetLabelInterval() + 1);
								}
							}
							else
							{
								axis.SetLabelInterval(axis.GetLabelInterval() + 1);
							}
						}
						else
						{
							if (!(slot.Height < sampleSize.Height))
							{
								break;
							}
							axis.SetLabelInterval(axis.GetLabelInterval() + 1);
						}
					}
					else
					{
						if (rotation != 90 || !(slot.Width < sampleSize.Height))
						{
							break;
						}
						axis.SetLabelInterval(axis.GetLabelInterval() + 1);
					}
				}

				// Each label is measured in the current slot. The overhangs are half the first and
				// last label's extent along the axis.
				for (int index = 0; index < labels.Count; index++)
				{
					if (index == 0)
					{
						axis.GetTextStyle().SetCharacterOffset(MathUtil.Round(sampleSize.Width * axis.GetTextStyle().GetFontSize() / scale));
					}
					string label = ResolveLabelText(axis, chart, labels, index, customLabels, useCustomText, isDateAxis, showCustomText);
					// With levels on an unrotated horizontal axis, the slot widens by one and only
					// the first label is measured, because of the break below.
					if (hasLevels && textStyle.GetRotation() == 0 && !vertical)
					{
						slot.Width += 1f;
					}
					Size labelSize = TextMeasurer.MeasureRotatedText(context, label, textStyle.GetRotation(), textStyle.GetFont(), slot, TextAlignment.Center, TextAlignment.Center);
					if (labelSize.Width > maxWidth)
					{
						maxWidth = labelSize.Width;
					}
					if (labelSize.Height > maxHeight)
					{
						maxHeight = labelSize.Height;
					}
					if (index == 0)
					{
						startOverhang = vertical ? labelSize.Height / 2 : labelSize.Width / 2;
					}
					if (index == labels.Count - 1)
					{
						endOverhang = vertical ? labelSize.Height / 2 : labelSize.Width / 2;
					}
					if (hasLevels && index == 0 && textStyle.GetRotation() == 0 && !vertical)
					{
						break;
					}
				}

				// Written on every pass, so the axis keeps the sizes from the final slot ratio.
				axis.LabelHeight = maxHeight;
				axis.LabelWidth = maxWidth;

				// Shrinking applies when the slot is more than twice the largest label. Horizontal
				// outlines never shrink. Vertical ones also need 4/5 of the slot width to exceed
				// the child span.
				bool shrink;
				if (vertical)
				{
					shrink = slot.Height / maxHeight > 2f && slotRatio > 0.2 && slot.Width * 4f / 5f > childSpan;
				}
				else if (isHorizontal)
				{
					shrink = false;
				}
				else if (isShallow)
				{
					shrink = slot.Width / maxWidth > 2f && slotRatio > 0.2;
				}
				else
				{
					shrink = slot.Height / maxHeight > 2f && slotRatio > 0.2;
				}
				if (!shrink)
				{
					break;
				}
				slotRatio = slotRatio * 4f / 5f;
			}

			// A reversed axis puts the first label at the far end, so the overhangs trade places.
			if (axis.IsReversed())
			{
				int temp = startOverhang;
				startOverhang = endOverhang;
				endOverhang = temp;
			}
		}
		else
		{
			// Each slot runs from the label's own position to the end of the plot area, but never
			// less than half the bounds.
			float halfRatio = 0.5f;
			float step = vertical ? stepY : stepX;
			for (int index = 0; index < labels.Count; index++)
			{
				int reverseIndex = labels.Count - 1 - index;
				// The slot counts from the start when reversal matches positive rotation,
				// otherwise from the end.
				int slotIndex = axis.IsReversed() == (textStyle.GetRotation() > 0) ? index : reverseIndex;
				if (vertical)
				{
					slot.Width = bounds.Width * halfRatio;
					// Example: plot height 400, step 100 and slotIndex 1 give 400 − 100 − 50 =
					// 250.
					slot.Height = chart.GetPlotArea().GetHeight() - slotIndex * step - step / 2f;
				}
				else
				{
					slot.Width = chart.GetPlotArea().GetWidth() - slotIndex * step - step / 2f;
					slot.Height = bounds.Height * halfRatio;
				}
				if (slot.Width < bounds.Width * halfRatio)
				{
					slot.Width = bounds.Width * halfRatio;
				}
				if (slot.Height < bounds.Height * halfRatio)
				{
					slot.Height = bounds.Height * halfRatio;
				}
				if (index == 0)
				{
					Size sampleSize = TextMeasurer.MeasureText(context, Spire.Presentation.Collections.TextLineFormatCollection.DecryptString("", 8), textStyle.GetFont());
					axis.GetTextStyle().SetCharacterOffset(MathUtil.Round(sampleSize.Width * axis.GetTextStyle().GetFontSize() / scale));
				}
				string label = ResolveLabelText(axis, chart, labels, index, customLabels, useCustomText, isDateAxis, showCustomText);
				Size labelSize = TextMeasurer.MeasureRotatedText(context, label, textStyle.GetRotation(), textStyle.GetFont(), slot, TextAlignment.Center, TextAlignment.Center);
				if (labelSize.Width > maxWidth)
				{
					maxWidth = labelSize.Width;
				}
				if (labelSize.Height > maxHeight)
				{
					maxHeight = labelSize.Height;
				}
				// Uses the running maximum, not just this label's size.
				float labelExtent = vertical ? maxHeight : maxWidth;

				int rotation = textStyle.GetRotation();
				bool toStart;
				int offsetIndex;
				// Position picks the end the rotated text leans toward. Other positions skip
				// overhang handling for this label, but the sizes above still count.
				switch (axis.GetPosition())
				{
					case LineJoin.Miter:
					case LineJoin.Bevel:
						toStart = rotation > 0;
						offsetIndex = axis.IsReversed() == toStart ? reverseIndex : index;
						break;
					case LineJoin.Round:
					case LineJoin.MiterClipped:
						toStart = rotation < 0;
						offsetIndex = axis.IsReversed() == (rotation >= 0) ? index : reverseIndex;
						break;
					default:
						continue;
				}
				// The offset is the center of the label's division. With offsetIndex 0, step 100
				// and an extent of 80, it is 50, so the overflow is 30.
				float offset = offsetIndex * step + step / 2f;
				if (labelExtent > offset)
				{
					float overflow = labelExtent - offset;
					if (toStart)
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
			axis.LabelWidth = maxWidth;
			axis.LabelHeight = maxHeight;
		}

		// Label levels reset the interval to one and stack outward. Vertical axes add each level's
		// width and measure it at 90°; horizontal axes add each level's height.
		if (hasLevels)
		{
			axis.SetLabelInterval(1);
			int levelRotation = 0;
			if (vertical)
			{
				levelRotation = 90;
			}
			for (int level = 0; level < labelLevels.Length; level++)
			{
				IList levelItems = labelLevels[level];
				if (vertical)
				{
					// A level's items share the bounds equally along the axis.
					slot.Height = bounds.Height / levelItems.Count;
					slot.Width = bounds.Width * 0.5f;
				}
				else
				{
					slot.Width = bounds.Width / levelItems.Count;
					slot.Height = bounds.Height * 0.5f;
				}
				Size levelSize = MeasureTextBlock(context, levelItems, levelRotation, textStyle, slot);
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

		// These totals include the label levels, while LabelWidth and LabelHeight hold only the
		// first row.
		axis.TotalLabelWidth = maxWidth;
		axis.TotalLabelHeight = maxHeight;
		// Suppressed labels get equal overhangs of half the total extent. If neither check holds,
		// the axis's existing overhang values stay unchanged.
		if (IsLabelSuppressed(axis, series))
		{
			if (vertical)
			{
				axis.LabelOverhangStart = maxHeight / 2f;
			}
			else
			{
				axis.LabelOverhangStart = maxWidth / 2f;
			}
			axis.LabelOverhangEnd = axis.LabelOverhangStart;
		}
		else if (IsDataLabelVisible(axis, series))
		{
			axis.LabelOverhangStart = startOverhang;
			axis.LabelOverhangEnd = endOverhang;
		}
		return new Size(maxWidth, maxHeight);
	}

	/// <summary>
	/// Returns the formatted axis value unless custom text applies. Date axes that show custom text
	/// use the first custom label whose converted index equals the label as an integer, or the
	/// plain value if none matches. Otherwise the custom label at the same position is used, and an
	/// index past the list gives empty text with the value hidden.
	/// </summary>
	private static string ResolveLabelText(ValueAxis axis, ChartModel2 chart, ArrayList labels, int index, ArrayList customLabels, bool useCustomText, bool isDateAxis, bool showCustomText)
	{
		string label = FormatAxisValue(axis, labels[index]);
		if (!useCustomText)
		{
			return label;
		}
		if (isDateAxis && showCustomText)
		{
			foreach (ChartDataPoint2 point in customLabels)
			{
				if (ChartLayoutHelper.ConvertToInt32(point.GetIndex(), chart.UseDate1904()) == Convert.ToInt32(labels[index]))
				{
					return TableCellPainter.FormatValue(labels[index], point.GetText(), point.ShowValue());
				}
			}
			return label;
		}
		string text = index < customLabels.Count ? ((ChartDataPoint2)customLabels[index]).GetText() : "";
		bool showValue = index < customLabels.Count && ((ChartDataPoint2)customLabels[index]).ShowValue();
		return TableCellPainter.FormatValue(labels[index], text, showValue);
	}
}
