/*
 * Measures how much room the tick labels of a chart axis need, and writes the result back onto the
 * axis. ComputeLayoutSize first rejects hidden axes, series-kind axes and empty bounds. It then
 * takes the category points and level lists for the axis group, decides whether labels use source
 * number formats, and counts label slots. One of three measuring paths follows: a loop for auto
 * rotation that may widen the label interval, shrink the cell ratio or turn text to 45 or 90
 * degrees; a loop for text fixed at 0 or ±90 degrees; or a single pass for other angles that
 * tracks how far slanted labels overhang the ends. Multi-level rows are then added and sizes and
 * overhangs are stored on the axis, whose interval, text offset and possibly rotation are changed
 * in place.
 */
using System;
using System.Collections;
using System.Drawing;

using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout3
{
	/// <summary>
	/// Returns the label box along both dimensions, including any multi-level rows. pointCount is
	/// the number of category points, and isVertical means labels are stacked along the bounds
	/// height. Callers read LabelWidth, LabelHeight, LayoutWidth, LayoutHeight and the overhangs
	/// from the axis after the call.
	/// </summary>
	internal static Size ComputeLayoutSize(RenderContext3 context, ValueAxis axis, Rectangle bounds, int pointCount, bool isVertical, ChartSeries2 series)
	{
		// Each of these three cases leaves nothing to lay out, so a zero size is returned before
		// any axis state is touched.
		if (!axis.IsVisible())
		{
			return new Size(0, 0);
		}
		if (axis.GetKind() == ChartKind.Series)
		{
			return new Size(0, 0);
		}
		if (MathUtil.IsEmpty(bounds))
		{
			return new Size(0, 0);
		}

		// With labels at the Low position every value is labelled. Rounding is switched off and
		// the interval is forced to 1. fixedInterval later makes slotCount equal the value count
		// and selects index-based text lookup.
		bool fixedInterval = false;
		if (axis.GetLabelPosition() == LabelPosition.Low)
		{
			fixedInterval = true;
			axis.SetRoundValues(false);
			axis.SetLabelInterval(1);
		}

		ArrayList values = (ArrayList)axis.Values.Clone();
		if (axis.GetRoundValues())
		{
			for (int c = 0; c < values.Count; c++)
			{
				values[c] = MathUtil.RoundValue(Convert.ToDouble(values[c]));
			}
		}

		ChartModel2 model = axis.GetModel();
		ArrayList points;
		ArrayList[] levels;
		bool indexedPoints;
		// Any group other than Primary reads the secondary category data. indexedPoints later
		// decides both the index-based format lookup and whether text is measured inside its cell.
		if (axis.GetAxisGroup() != AxisGroup.Primary)
		{
			points = model.GetCategoryData().GetSecondaryPoints();
			levels = model.GetCategoryData().GetSecondaryLevels();
			indexedPoints = model.GetCategoryData().SecondaryHasFormats;
		}
		else
		{
			points = model.GetCategoryData().GetPrimaryPoints();
			levels = model.GetCategoryData().GetPrimaryLevels();
			indexedPoints = model.GetCategoryData().PrimaryHasFormats;
		}

		// Multi-level handling in the measuring loops needs level lists, at least one point and a
		// non-zero MultiLevelMode.
		bool hasLevels = levels != null && levels.Length > 0 && points.Count > 0 && axis.MultiLevelMode != 0;

		TextStyle2 textStyle = axis.GetTextStyle();
		float scale = MathUtil.GetScale(model, isVertical);
		// The scatter and bubble label format is taken from item 0 of the series values.
		string seriesFormat = series.GetValues().GetItem(0).GetFormatCode();
		bool seriesFormatLinked = series.GetValues().GetItem(0).IsFormatLinked();
		string formatCode = "";
		bool formatLinked = false;
		bool useSourceFormat = false;
		// Scatter and bubble series use source formatting only when the text style is linked to
		// source. Other types use it when linked and points exist, or whenever level lists and
		// points exist, even if not linked.
		if (series.GetChartType() == ChartType_Chart.Scatter || series.GetChartType() == ChartType_Chart.Bubble)
		{
			if (textStyle.IsLinkedToSource())
			{
				useSourceFormat = true;
			}
		}
		else
		{
			if (textStyle.IsLinkedToSource() && points.Count > 0)
			{
				useSourceFormat = true;
			}
			if (levels != null && levels.Length > 0 && points.Count > 0)
			{
				useSourceFormat = true;
			}
		}

		SizeF cellSize = new SizeF(0f, 0f);
		int slotCount;
		// Example: 5 points on an axis that neither crosses between categories nor is set between
		// categories gives 4 slots, the gaps between points. A single point would give 0, so it is
		// raised to 1 to keep the later divisions by slotCount from dividing by zero.
		if (fixedInterval)
		{
			slotCount = values.Count;
		}
		else if (axis.HasCrossBetween() || model.IsBetweenCategories())
		{
			slotCount = pointCount;
		}
		else
		{
			slotCount = pointCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		// In the horizontal paths a label cell spans at least this many slots, even when the label
		// interval is smaller.
		int spacing = CalculateLabelSpacing(axis);
		// When one slot is under a pixel, the interval grows in steps of 10 instead of 1, and in
		// steps of 100 when ten slots are still under a pixel. Example: Height 50 over 200 slots
		// is 0.25, times 10 is 2.5, so step becomes 10.
		int step = 1;
		if (!series.IsScatter())
		{
			if (isVertical)
			{
				if ((float)bounds.Height / (float)slotCount < 1f)
				{
					float slotCheck = (float)bounds.Height / (float)slotCount * 10f;
					step *= 10;
					if (slotCheck < 1f)
					{
						slotCheck = (float)bounds.Width / (float)slotCount * 10f;
						step *= 10;
					}
				}
			}
			else
			{
				if ((float)bounds.Width / (float)slotCount < 1f)
				{
					float slotCheck = (float)bounds.Width / (float)slotCount * 10f;
					step *= 10;
					if (slotCheck < 1f)
					{
						slotCheck = (float)bounds.Width / (float)slotCount * 10f;
						step *= 10;
					}
				}
			}
		}

		// These hold the largest label box and half the size of the first and last labels along
		// the axis. The loops reset them on every pass.
		int maxWidth = 0;
		int maxHeight = 0;
		int startOverhang = 0;
		int endOverhang = 0;

		// Each pass of this loop measures the labels with the current interval, ratio and
		// rotation. A continue retries after one of these has changed, and the final break accepts
		// the pass. Texts, widths and sizes are cached by value index on the first pass so later
		// passes need not format or measure again.
		if (textStyle.IsAutoRotation())
		{
			// Share of the cross-axis bounds a label cell may use. It starts at 0.55 and shrinks
			// by 4/5 while labels stay much smaller than their cell.
			float sizeRatio = 0.55f;
			int lastWidth = 0;
			int lastHeight = 0;
			float lastExtent = 0f;
			bool intervalSettled = false;
			// The two-character sample sets the smallest cell that counts as readable. Smaller
			// cells make the interval grow.
			Size sampleSize = TextMeasurer.Measure(context, "OO", textStyle.GetFont());
			int passCount = 0;
			float[,] textWidths = new float[values.Count, 2];
			Size[] textSizes = new Size[values.Count];
			string[] texts = new string[values.Count];
			while (true)
			{
				maxWidth = 0;
				maxHeight = 0;
				startOverhang = 0;
				endOverhang = 0;
				float cellExtent;
				// Scatter cells give each value an equal share of the bounds plus one sample size.
				// Example: Height 300 over 6 values gives 50 plus the rounded sample height.
				if (series.IsScatter())
				{
					SizeF sampleSizeF = TextMeasurer.MeasureF(context, "OO", textStyle.GetFont());
					if (isVertical)
					{
						cellSize.Height = (float)bounds.Height / (float)values.Count;
						cellSize.Width = bounds.Width * sizeRatio;
						cellSize.Height += MathUtil.Round(sampleSizeF.Height);
						cellExtent = cellSize.Height;
					}
					else
					{
						cellSize.Width = (float)bounds.Width / (float)values.Count;
						cellSize.Height = bounds.Height * sizeRatio;
						cellSize.Width += MathUtil.Round(sampleSizeF.Width);
						cellExtent = cellSize.Width;
					}
				}
				else if (isVertical)
				{
					// A cell spans interval slots, e.g. Height 400 over 20 slots at interval 2
					// gives 40.
					cellSize.Height = (float)bounds.Height / (float)slotCount * axis.GetLabelInterval();
					cellSize.Width = bounds.Width * sizeRatio;
					if (axis.IsIntervalAuto())
					{
						// Unrotated vertical labels are checked against the sample height, while
						// text at 90 degrees runs along the axis and is checked against the sample
						// width. The interval grows only while it stays below slotCount.
						if (Math.Abs(textStyle.GetRotation()) == 0)
						{
							if (axis.GetLabelInterval() < slotCount && cellSize.Height < sampleSize.Height)
							{
								axis.SetLabelInterval(axis.GetLabelInterval() + step);
								continue;
							}
						}
						else if (Math.Abs(textStyle.GetRotation()) == 90)
						{
							if (cellSize.Height < sampleSize.Width && axis.GetLabelInterval() < slotCount)
							{
								axis.SetLabelInterval(axis.GetLabelInterval() + step);
								continue;
							}
						}
					}
					cellExtent = cellSize.Height;
				}
				else
				{
					// The horizontal cell covers the larger of interval and spacing slots.
					if (spacing <= axis.GetLabelInterval())
					{
						cellSize.Width = (float)bounds.Width / (float)slotCount * axis.GetLabelInterval();
					}
					else
					{
						cellSize.Width = (float)bounds.Width / (float)slotCount * spacing;
					}
					cellSize.Height = bounds.Height * sizeRatio;
					if (axis.IsIntervalAuto())
					{
						if (Math.Abs(textStyle.GetRotation()) == 0)
						{
							if (cellSize.Width < sampleSize.Width)
							{
								axis.SetLabelInterval(axis.GetLabelInterval() + step);
								continue;
							}
						}
						else if (Math.Abs(textStyle.GetRotation()) == 90)
						{
							if (cellSize.Width < sampleSize.Height)
							{
								axis.SetLabelInterval(axis.GetLabelInterval() + step);
								continue;
							}
						}
					}
					cellExtent = cellSize.Width;
				}

				float slotSize = 0f;
				// The slot size used at 45 degrees is computed with integer division, so Width 410
				// over 4 slots gives 102.
				if (textStyle.GetRotation() == 45)
				{
					if (series.IsScatter())
					{
						if (isVertical)
						{
							slotSize = bounds.Height / values.Count;
						}
						else
						{
							slotSize = bounds.Width / values.Count;
						}
					}
					else if (isVertical)
					{
						slotSize = bounds.Height / slotCount;
					}
					else
					{
						slotSize = bounds.Width / slotCount;
					}
				}

				float maxWordWidth = 0f;
				float maxTextWidth = 0f;
				for (int index = 0; index < values.Count; index++)
				{
					// At 45 degrees each label gets a cell from its slot centre to the far edge of
					// the bounds, never less than sizeRatio of the bounds. Example: Width 400,
					// slotSize 40 and position 2 give 400 − 80 − 20 = 300. Unless the axis is
					// reversed, the first value uses the mirrored position.
					if (textStyle.GetRotation() == 45)
					{
						int mirrorIndex = values.Count - 1 - index;
						int position = axis.IsReversed() ? index : mirrorIndex;
						if (isVertical)
						{
							cellSize.Width = bounds.Width * sizeRatio;
							cellSize.Height = bounds.Height - position * slotSize - slotSize / 2f;
						}
						else
						{
							cellSize.Width = bounds.Width - position * slotSize - slotSize / 2f;
							cellSize.Height = bounds.Height * sizeRatio;
						}
						if (cellSize.Width < bounds.Width * sizeRatio)
						{
							cellSize.Width = bounds.Width * sizeRatio;
						}
						if (cellSize.Height < bounds.Height * sizeRatio)
						{
							cellSize.Height = bounds.Height * sizeRatio;
						}
					}

					// The stored offset is turned into pixels from the sample width and model
					// scale only on the first pass. Repeating this would scale the already
					// converted value again.
					if (index == 0 && passCount <= 0)
					{
						axis.GetTextStyle().SetOffset(MathUtil.Round(sampleSize.Width * axis.GetTextStyle().GetOffset() / scale));
					}

					string text;
					if (passCount > 0)
					{
						text = texts[index];
					}
					else
					{
						// Here each value is read as a point index. The point whose index,
						// adjusted for zero-based models, equals the value supplies the format.
						// Without a match the axis formatting from FormatAxisValue stays.
						if (fixedInterval)
						{
							if (useSourceFormat && indexedPoints)
							{
								text = FormatAxisValue(axis, values[index]);
								foreach (ChartDataPoint2 point in points)
								{
									if (ChartLayoutHelper.ConvertToInt32(point.GetIndex(), model.IsZeroBased()) == Convert.ToInt32(values[index]))
									{
										formatCode = point.GetFormatCode();
										formatLinked = point.IsFormatLinked();
										text = TableCellPainter.FormatValue(values[index], formatCode, formatLinked);
										break;
									}
								}
							}
							else
							{
								text = FormatAxisValue(axis, values[index]);
							}
						}
						else if (useSourceFormat)
						{
							formatCode = index < points.Count ? ((ChartDataPoint2)points[index]).GetFormatCode() : "";
							formatLinked = index < points.Count && ((ChartDataPoint2)points[index]).IsFormatLinked();
							if (series.GetChartType() == ChartType_Chart.Scatter || series.GetChartType() == ChartType_Chart.Bubble)
							{
								text = TableCellPainter.FormatValue((double)values[index] * Math.Pow(10d, (int)axis.GetDisplayUnit().GetExponent()), seriesFormat, seriesFormatLinked);
							}
							else
							{
								text = TableCellPainter.FormatValue(values[index], formatCode, formatLinked);
							}
						}
						else
						{
							text = FormatAxisValue(axis, values[index]);
						}
						texts[index] = text;
					}

					float wordWidth;
					float textWidth;
					// The longest single word and the full text width are cached. The rotation
					// checks further down rely on them.
					if (passCount > 0)
					{
						wordWidth = textWidths[index, 0];
						textWidth = textWidths[index, 1];
					}
					else
					{
						wordWidth = TextMeasurer.MeasureLongestWord(context, text, textStyle.GetFont());
						textWidth = TextMeasurer.MeasureText(context, text, textStyle.GetFont()).Width;
						textWidths[index, 0] = wordWidth;
						textWidths[index, 1] = textWidth;
					}
					if (wordWidth > maxWordWidth)
					{
						maxWordWidth = wordWidth;
					}
					if (textWidth > maxTextWidth)
					{
						maxTextWidth = textWidth;
					}
					// With levels on an unrotated horizontal axis each measured label widens the
					// cell by one pixel.
					if (hasLevels && textStyle.GetRotation() == 0 && !isVertical)
					{
						cellSize.Width += 1f;
					}

					Size textSize;
					// Labels from formatted points are measured rotated inside the cell, so
					// wrapping can change their size on every pass. Other labels get a plain
					// measurement that is cached.
					if (indexedPoints)
					{
						textSize = TextMeasurer.MeasureRotated(context, text, textStyle.GetRotation(), textStyle.GetFont(), cellSize, TextAlignment.Center, TextAlignment.Center);
					}
					else if (passCount > 0)
					{
						textSize = textSizes[index];
					}
					else
					{
						textSize = TextMeasurer.Measure(context, text, textStyle.GetFont());
						textSizes[index] = textSize;
					}
					if (textSize.Width > maxWidth)
					{
						maxWidth = textSize.Width;
					}
					if (textSize.Height > maxHeight)
					{
						maxHeight = textSize.Height;
					}
					// Half of the first and last label extends past the axis ends. These halves
					// become the default overhangs.
					if (index == 0)
					{
						startOverhang = isVertical ? textSize.Height / 2 : textSize.Width / 2;
					}
					if (index == values.Count - 1)
					{
						endOverhang = isVertical ? textSize.Height / 2 : textSize.Width / 2;
					}
					// Here only the first label is measured. passCount is lowered so that the
					// increment below leaves it unchanged, and the next pass still formats and
					// measures instead of reading the caches.
					if (hasLevels && index == 0 && textStyle.GetRotation() == 0 && !isVertical)
					{
						passCount--;
						break;
					}
				}

				passCount++;
				// Stored on every pass, so the values of the accepted pass are the ones that
				// remain.
				axis.LabelHeight = maxHeight;
				axis.LabelWidth = maxWidth;

				// When the cell is narrower than the longest word, text turns from 0 to 45 degrees
				// once wrapping has made it taller than 1.5 sample heights. It turns from 45 to 90
				// degrees when the projected 45 degree extent is too large, e.g. 100·cos45 +
				// 20·sin45 ≈ 84.9 against the measured box.
				if (indexedPoints && cellExtent < maxWordWidth)
				{
					if (textStyle.GetRotation() == 0 && maxHeight > sampleSize.Height * 1.5f)
					{
						textStyle.SetRotation(45);
						continue;
					}
					if (textStyle.GetRotation() == 45)
					{
						double angle = Math.Abs(textStyle.GetRotation()) / 180d * Math.PI;
						double rotatedExtent = maxTextWidth * Math.Cos(angle) + sampleSize.Height * Math.Sin(angle);
						if (isVertical ? rotatedExtent > maxWidth : rotatedExtent > maxHeight)
						{
							textStyle.SetRotation(90);
							continue;
						}
					}
				}
				else if (isVertical)
				{
					// A cell more than twice the label size gets a ratio cut by 4/5, while the
					// ratio is above 0.2 (vertical) or 0.3 (horizontal). Vertical axes also
					// require the word to fit in 4/5 of the width. From 0.55 a vertical axis goes
					// 0.44, 0.352, 0.2816, 0.2253, 0.18 and stops.
					if (cellSize.Height / maxHeight > 2f && sizeRatio > 0.2 && cellSize.Width * 4f / 5f > maxWordWidth)
					{
						sizeRatio = sizeRatio * 4f / 5f;
						continue;
					}
				}
				else
				{
					if (cellSize.Width / maxWidth > 2f && sizeRatio > 0.3)
					{
						sizeRatio = sizeRatio * 4f / 5f;
						continue;
					}
				}

				// The interval grows while the labels reach within 5 px of the cell, stay below
				// slotCount and differ from the previous pass; an unchanged result ends the
				// growth. Then an interval above 1 is lowered by one step, but not below 1, and
				// one final pass runs with intervalSettled set so that this block is skipped.
				if (axis.IsIntervalAuto() && !intervalSettled)
				{
					if (isVertical)
					{
						if (!(maxWidth == lastWidth && maxHeight == lastHeight && lastExtent == cellSize.Height) && maxHeight > cellSize.Height - 5f && axis.GetLabelInterval() < slotCount)
						{
							lastWidth = maxWidth;
							lastHeight = maxHeight;
							lastExtent = cellSize.Height;
							axis.SetLabelInterval(axis.GetLabelInterval() + step);
							continue;
						}
					}
					else
					{
						if (!(maxWidth == lastWidth && maxHeight == lastHeight && lastExtent == cellSize.Width) && maxWidth > cellSize.Width - 5f && axis.GetLabelInterval() < slotCount)
						{
							lastWidth = maxWidth;
							lastHeight = maxHeight;
							lastExtent = cellSize.Width;
							axis.SetLabelInterval(axis.GetLabelInterval() + step);
							continue;
						}
					}
					if (axis.GetLabelInterval() > 1)
					{
						axis.SetLabelInterval(axis.GetLabelInterval() - step);
						if (axis.GetLabelInterval() < 1)
						{
							axis.SetLabelInterval(1);
						}
						intervalSettled = true;
						continue;
					}
				}
				break;
			}
			// On a reversed axis the first value is drawn at the far end, so the two overhangs
			// trade places.
			if (axis.IsReversed())
			{
				int swap = startOverhang;
				startOverhang = endOverhang;
				endOverhang = swap;
			}
		}
		else if (textStyle.GetRotation() == 0 || textStyle.GetRotation() == 90 || textStyle.GetRotation() == -90)
		{
			float ratio = 0.5f;
			int previousWidth = 0;
			int previousHeight = 0;
			bool settled = false;
			Size sampleSize = TextMeasurer.Measure(context, "OO", textStyle.GetFont());
			int pass = 0;
			string[] cachedTexts = new string[values.Count];
			while (true)
			{
				maxWidth = 0;
				maxHeight = 0;
				startOverhang = 0;
				endOverhang = 0;
				if (series.IsScatter())
				{
					SizeF sampleSizeF = TextMeasurer.MeasureF(context, "OO", textStyle.GetFont());
					if (isVertical)
					{
						cellSize.Height = (float)bounds.Height / (float)values.Count;
						cellSize.Width = bounds.Width * ratio;
						cellSize.Height += MathUtil.Round(sampleSizeF.Height);
					}
					else
					{
						cellSize.Width = (float)bounds.Width / (float)values.Count;
						cellSize.Height = bounds.Height * ratio;
						cellSize.Width += MathUtil.Round(sampleSizeF.Width);
					}
				}
				else if (isVertical)
				{
					cellSize.Height = (float)bounds.Height / (float)slotCount * axis.GetLabelInterval();
					cellSize.Width = bounds.Width * ratio;
					if (axis.IsIntervalAuto())
					{
						if (Math.Abs(textStyle.GetRotation()) == 0)
						{
							if (axis.GetLabelInterval() < slotCount && cellSize.Height < sampleSize.Height)
							{
								axis.SetLabelInterval(axis.GetLabelInterval() + step);
								continue;
							}
						}
						else if (Math.Abs(textStyle.GetRotation()) == 90)
						{
							if (cellSize.Height < sampleSize.Width && axis.GetLabelInterval() < slotCount)
							{
								axis.SetLabelInterval(axis.GetLabelInterval() + step);
								continue;
							}
						}
					}
				}
				else
				{
					if (spacing <= axis.GetLabelInterval())
					{
						cellSize.Width = (float)bounds.Width / (float)slotCount * axis.GetLabelInterval();
					}
					else
					{
						cellSize.Width = (float)bounds.Width / (float)slotCount * spacing;
					}
					cellSize.Height = bounds.Height * ratio;
					if (axis.IsIntervalAuto())
					{
						if (Math.Abs(textStyle.GetRotation()) == 0)
						{
							if (cellSize.Width < sampleSize.Width)
							{
								axis.SetLabelInterval(axis.GetLabelInterval() + 1);
								continue;
							}
						}
						else if (Math.Abs(textStyle.GetRotation()) == 90)
						{
							if (cellSize.Width < sampleSize.Height)
							{
								axis.SetLabelInterval(axis.GetLabelInterval() + step);
								continue;
							}
						}
					}
				}

				// Only every interval-th value is measured, e.g. 10 values at interval 4 visit 0,
				// 4 and 8. Index 9 is never reached, so endOverhang stays 0 in that case.
				for (int index = 0; index < values.Count; index += axis.GetLabelInterval())
				{
					if (index == 0 && pass <= 0)
					{
						axis.GetTextStyle().SetOffset(MathUtil.Floor(sampleSize.Width * axis.GetTextStyle().GetOffset() / scale));
					}

					string text;
					// The indices visited change with the interval, so a null entry means that
					// value has not been formatted yet.
					if (pass > 0 && cachedTexts[index] != null)
					{
						text = cachedTexts[index];
					}
					else
					{
						if (fixedInterval)
						{
							if (useSourceFormat && indexedPoints)
							{
								text = FormatAxisValue(axis, values[index]);
								foreach (ChartDataPoint2 point in points)
								{
									if (ChartLayoutHelper.ConvertToInt32(point.GetIndex(), model.IsZeroBased()) == Convert.ToInt32(values[index]))
									{
										formatCode = point.GetFormatCode();
										formatLinked = point.IsFormatLinked();
										text = TableCellPainter.FormatValue(values[index], formatCode, formatLinked);
										break;
									}
								}
							}
							else
							{
								text = FormatAxisValue(axis, values[index]);
							}
						}
						else if (useSourceFormat)
						{
							formatCode = index < points.Count ? ((ChartDataPoint2)points[index]).GetFormatCode() : "";
							formatLinked = index < points.Count && ((ChartDataPoint2)points[index]).IsFormatLinked();
							if (series.IsScatter())
							{
								text = TableCellPainter.FormatValue((double)values[index] * Math.Pow(10d, (int)axis.GetDisplayUnit().GetExponent()), seriesFormat, seriesFormatLinked);
							}
							else
							{
								text = TableCellPainter.FormatValue(values[index], formatCode, formatLinked);
							}
						}
						else
						{
							text = FormatAxisValue(axis, values[index]);
						}
						cachedTexts[index] = text;
					}

					Size textSize = TextMeasurer.MeasureRotated(context, text, textStyle.GetRotation(), textStyle.GetFont(), cellSize, TextAlignment.Center, TextAlignment.Center);
					if (textSize.Width > maxWidth)
					{
						maxWidth = textSize.Width;
					}
					if (textSize.Height > maxHeight)
					{
						maxHeight = textSize.Height;
					}
					if (index == 0)
					{
						startOverhang = isVertical ? textSize.Height / 2 : textSize.Width / 2;
					}
					if (index == values.Count - 1)
					{
						endOverhang = isVertical ? textSize.Height / 2 : textSize.Width / 2;
					}
				}

				pass++;
				axis.LabelHeight = maxHeight;
				axis.LabelWidth = maxWidth;

				// The ratio shrinks by 4/5 while above 0.3 on both orientations: 0.5, 0.4, 0.32,
				// 0.256.
				if (isVertical)
				{
					if (cellSize.Height / maxHeight > 2f && ratio > 0.3)
					{
						ratio = ratio * 4f / 5f;
						continue;
					}
				}
				else
				{
					if (cellSize.Width / maxWidth > 2f && ratio > 0.3)
					{
						ratio = ratio * 4f / 5f;
						continue;
					}
				}

				// Same interval growth and final single-step decrease as in the auto-rotation
				// loop. Here a pass counts as unchanged when the label sizes alone match.
				if (axis.IsIntervalAuto() && !settled)
				{
					if (isVertical)
					{
						if (!(maxWidth == previousWidth && maxHeight == previousHeight) && maxHeight > cellSize.Height - 5f && axis.GetLabelInterval() < slotCount)
						{
							previousWidth = maxWidth;
							previousHeight = maxHeight;
							axis.SetLabelInterval(axis.GetLabelInterval() + step);
							continue;
						}
					}
					else
					{
						if (!(maxWidth == previousWidth && maxHeight == previousHeight) && maxWidth > cellSize.Width - 5f && axis.GetLabelInterval() < slotCount)
						{
							previousWidth = maxWidth;
							previousHeight = maxHeight;
							axis.SetLabelInterval(axis.GetLabelInterval() + step);
							continue;
						}
					}
					if (axis.GetLabelInterval() > 1)
					{
						axis.SetLabelInterval(axis.GetLabelInterval() - step);
						if (axis.GetLabelInterval() < 1)
						{
							axis.SetLabelInterval(1);
						}
						settled = true;
						continue;
					}
				}
				break;
			}
			if (axis.IsReversed())
			{
				int swap = startOverhang;
				startOverhang = endOverhang;
				endOverhang = swap;
			}
		}
		else
		{
			// Any other angle is measured in a single pass with the current interval and no
			// interval or ratio changes.
			float ratio = 0.5f;
			float slotSize;
			if (series.IsScatter())
			{
				SizeF sampleSizeF = TextMeasurer.MeasureF(context, "OO", textStyle.GetFont());
				if (isVertical)
				{
					slotSize = bounds.Height / values.Count;
					slotSize += sampleSizeF.Height;
				}
				else
				{
					slotSize = bounds.Width / values.Count;
					slotSize += sampleSizeF.Width;
				}
			}
			else if (isVertical)
			{
				slotSize = bounds.Height / slotCount * axis.GetLabelInterval();
			}
			else
			{
				slotSize = bounds.Width / slotCount * axis.GetLabelInterval();
			}

			for (int index = 0; index < values.Count; index++)
			{
				int mirrorIndex = values.Count - 1 - index;
				// Selects the end from which a label's cell is measured. The index is used when
				// axis reversal and a positive rotation are both true or both false; otherwise the
				// mirrored index is used.
				int position = axis.IsReversed() == (textStyle.GetRotation() > 0) ? index : mirrorIndex;
				if (isVertical)
				{
					cellSize.Width = bounds.Width * ratio;
					cellSize.Height = bounds.Height - position * slotSize - slotSize / 2f;
				}
				else
				{
					cellSize.Width = bounds.Width - position * slotSize - slotSize / 2f;
					cellSize.Height = bounds.Height * ratio;
				}
				if (cellSize.Width < bounds.Width * ratio)
				{
					cellSize.Width = bounds.Width * ratio;
				}
				if (cellSize.Height < bounds.Height * ratio)
				{
					cellSize.Height = bounds.Height * ratio;
				}

				// Only one pass runs here, so the offset is converted exactly once.
				if (index == 0)
				{
					Size sampleSize = TextMeasurer.Measure(context, "OO", textStyle.GetFont());
					axis.GetTextStyle().SetOffset(MathUtil.Round(sampleSize.Width * axis.GetTextStyle().GetOffset() / scale));
				}

				string text;
				if (fixedInterval)
				{
					if (useSourceFormat && indexedPoints)
					{
						text = FormatAxisValue(axis, values[index]);
						foreach (ChartDataPoint2 point in points)
						{
							if (ChartLayoutHelper.ConvertToInt32(point.GetIndex(), model.IsZeroBased()) == Convert.ToInt32(values[index]))
							{
								formatCode = point.GetFormatCode();
								formatLinked = point.IsFormatLinked();
								text = TableCellPainter.FormatValue(values[index], formatCode, formatLinked);
								break;
							}
						}
					}
					else
					{
						text = FormatAxisValue(axis, values[index]);
					}
				}
				else if (useSourceFormat)
				{
					formatCode = index < points.Count ? ((ChartDataPoint2)points[index]).GetFormatCode() : "";
					formatLinked = index < points.Count && ((ChartDataPoint2)points[index]).IsFormatLinked();
					if (series.GetChartType() == ChartType_Chart.Scatter || series.GetChartType() == ChartType_Chart.Bubble)
					{
						text = TableCellPainter.FormatValue((double)values[index] * Math.Pow(10d, (int)axis.GetDisplayUnit().GetExponent()), seriesFormat, seriesFormatLinked);
					}
					else
					{
						text = TableCellPainter.FormatValue(values[index], formatCode, formatLinked);
					}
				}
				else
				{
					text = FormatAxisValue(axis, values[index]);
				}

				Size textSize = TextMeasurer.MeasureRotated(context, text, textStyle.GetRotation(), textStyle.GetFont(), cellSize, TextAlignment.Center, TextAlignment.Center);
				if (textSize.Width > maxWidth)
				{
					maxWidth = textSize.Width;
				}
				if (textSize.Height > maxHeight)
				{
					maxHeight = textSize.Height;
				}

				// Size along the axis of the largest label measured so far. It is compared with
				// the label's distance from an axis end.
				float extent = maxWidth;
				if (isVertical)
				{
					extent = maxHeight;
				}

				bool towardStart;
				// The alignment and the sign of the rotation decide which end a slanted label
				// leans toward. Any other alignment skips the overhang update for that label,
				// although its size has already been counted.
				switch (axis.GetLabelAlignment())
				{
					case LineJoin.Miter:
					case LineJoin.Bevel:
						towardStart = textStyle.GetRotation() > 0;
						break;
					case LineJoin.Round:
					case LineJoin.MiterClipped:
						towardStart = textStyle.GetRotation() < 0;
						break;
					default:
						continue;
				}

				// offset is the distance of the label centre from the end it leans toward. Any
				// excess of extent over that distance becomes the overhang if it is larger than
				// the current one. Example: slotSize 40 and offsetIndex 0 give offset 20; with
				// extent 65 the overhang becomes 45.
				if (towardStart)
				{
					int offsetIndex = axis.IsReversed() ? mirrorIndex : index;
					float offset = offsetIndex * slotSize + slotSize / 2f;
					if (extent > offset && extent - offset > startOverhang)
					{
						startOverhang = (int)(extent - offset);
					}
				}
				else
				{
					int offsetIndex = axis.IsReversed() ? index : mirrorIndex;
					float offset = offsetIndex * slotSize + slotSize / 2f;
					if (extent > offset && extent - offset > endOverhang)
					{
						endOverhang = (int)(extent - offset);
					}
				}
			}
			axis.LabelWidth = maxWidth;
			axis.LabelHeight = maxHeight;
		}

		// Level rows reset the interval to 1. Each level's items share the bounds evenly and are
		// measured as one block, rotated 90 degrees on vertical axes. The rows add to the width
		// (vertical) or height (horizontal).
		if (levels != null && levels.Length > 0 && points.Count > 0)
		{
			axis.SetLabelInterval(1);
			int levelRotation = 0;
			if (isVertical)
			{
				levelRotation = 90;
			}
			for (int level = 0; level < levels.Length; level++)
			{
				IList levelItems = levels[level];
				if (isVertical)
				{
					cellSize.Height = bounds.Height / levelItems.Count;
					cellSize.Width = bounds.Width * 0.5f;
				}
				else
				{
					cellSize.Width = bounds.Width / levelItems.Count;
					cellSize.Height = bounds.Height * 0.5f;
				}
				Size levelSize = MeasureTextBlock(context, levelItems, levelRotation, textStyle, cellSize);
				if (isVertical)
				{
					maxWidth += levelSize.Width;
				}
				else
				{
					maxHeight += levelSize.Height;
				}
			}
		}

		// Unlike LabelWidth and LabelHeight, the layout size includes the level rows.
		axis.LayoutWidth = maxWidth;
		axis.LayoutHeight = maxHeight;
		// When IsLabelSuppressed holds, both overhangs are half the full layout size along the
		// axis. Otherwise, when IsDataLabelVisible holds, the measured overhangs are used. In all
		// other cases the axis overhangs are not assigned.
		if (IsLabelSuppressed(axis, series))
		{
			if (isVertical)
			{
				axis.StartOverhang = maxHeight / 2f;
			}
			else
			{
				axis.StartOverhang = maxWidth / 2f;
			}
			axis.EndOverhang = axis.StartOverhang;
		}
		else if (IsDataLabelVisible(axis, series))
		{
			axis.StartOverhang = startOverhang;
			axis.EndOverhang = endOverhang;
		}
		return new Size(maxWidth, maxHeight);
	}
}
