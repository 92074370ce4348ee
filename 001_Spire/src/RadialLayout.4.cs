/*
 * Lays out and draws line-type chart series in pixel space, along with their drop lines, error
 * bars, high-low lines and up/down bars, and places data labels. BuildSeriesPoints is the entry
 * point: it maps each category value to a point, draws only the series equal to the chart
 * argument, then draws the per-category decorations across all selected series. It returns label
 * requests holding series index, point index, position and category axis, which PlaceLabel can use
 * to position and render each label.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct RadialLayout
{
	/// <summary>
	/// Computes the bounding box of the points and shrinks barWidth when the larger extent's
	/// magnitude exceeds 4. For example, a magnitude of 6 multiplies barWidth by 10^-2. An empty
	/// array leaves all bounds at zero.
	/// </summary>
	private static void DrawScaledPolyline(RenderContext graphics, Pen pen, PointF[] points, float barWidth)
	{
		float minX = 0f;
		float maxX = 0f;
		float minY = 0f;
		float maxY = 0f;

		for (int i = 0; i < points.Length; i++)
		{
			if (i == 0)
			{
				minX = points[i].X;
				maxX = minX;
				minY = points[i].Y;
				maxY = minY;
				continue;
			}
			if (points[i].X < minX)
				minX = points[i].X;
			if (points[i].X > maxX)
				maxX = points[i].X;
			if (points[i].Y < minY)
				minY = points[i].Y;
			if (points[i].Y > maxY)
				maxY = points[i].Y;
		}

		int widthMagnitude = ShapeLayoutHelper.OrderOfMagnitude((double)(maxX - minX));
		int heightMagnitude = ShapeLayoutHelper.OrderOfMagnitude((double)(maxY - minY));
		int magnitude = widthMagnitude > heightMagnitude ? widthMagnitude : heightMagnitude;

		if (magnitude > 4)
		{
			barWidth *= (float)Math.Pow(10.0, 4 - magnitude);
		}

		graphics.DrawLines(pen, points, barWidth);
	}

	/// <summary>
	/// Copies an inclusive index range, so startIndex 2 and stopIndex 4 yield three points. Each
	/// entry is unboxed to PointF, so a null entry throws.
	/// </summary>
	private static PointF[] ToPointArray(IList list, int startIndex, int stopIndex)
	{
		PointF[] result = new PointF[stopIndex - startIndex + 1];

		for (int i = startIndex; i <= stopIndex; i++)
		{
			result[i - startIndex] = (PointF)list[i];
		}

		return result;
	}

	private static bool IsPointWithin(PointF point, Rectangle rctngl)
	{
		RectangleF rectangleF;

		rectangleF = new RectangleF(rctngl.X, rctngl.Y, rctngl.Width, rctngl.Height);

		return IsPointWithinF(point, rectangleF);
	}

	/// <summary>
	/// Returns true when the point lies left, right, above or below the rectangle; a point exactly
	/// on an edge returns false.
	/// </summary>
	private static bool IsPointWithinF(PointF point, RectangleF rctngl)
	{
		if (point.X < rctngl.X || point.X > rctngl.Right)
			return true;
		if (point.Y < rctngl.Y)
			return true;
		return point.Y > rctngl.Bottom;
	}

	/// <summary>
	/// The kind flag chooses which pair of layout views acts as the category and value axes. A date
	/// category axis hands the whole job to BuildRowLayout, which skips the rest of this method.
	/// </summary>
	internal static ArrayList BuildSeriesPoints(
		RenderContext graphics,
		ChartSeries2 chart,
		Rectangle rectangle,
		float barWidth,
		double maxValue,
		int maxCountOfCategories)
	{
		PrintLayout layout = chart.GetLayout();
		SymbolSet[] tags = new SymbolSet[2] { SymbolSet.Line, SymbolSet.LineWithMarkers };
		ArrowType2 kind = chart.GetKind();

		AnimationEffect6 categoryAxis;
		AnimationEffect6 valueAxis;
		if (kind == ArrowType2.Primary)
		{
			categoryAxis = layout.GetPageOneView();
			valueAxis = layout.GetPageThreeView();
		}
		else
		{
			categoryAxis = layout.GetPageTwoView();
			valueAxis = layout.GetPageFourView();
		}

		if (categoryAxis.GetAxisKind() == AxisKind.Date)
		{
			return BuildRowLayout(graphics, chart, rectangle, barWidth, (double)(float)maxValue);
		}

		EntryCollection2 seriesList = layout.GetPageList();
		float gapRatio = chart.GetGapWidth() / 100f;

		// On a running value axis, both bounds and maxValue pass through ComputeLog so they share
		// one scale.
		double axisMax = valueAxis.IsRunning()
			? valueAxis.ComputeLog(valueAxis.StartOffset())
			: valueAxis.StartOffset();
		double axisMin = valueAxis.IsRunning()
			? valueAxis.ComputeLog(valueAxis.MoveDistance())
			: valueAxis.MoveDistance();
		if (valueAxis.IsRunning())
		{
			maxValue = valueAxis.ComputeLog(maxValue);
		}

		bool hasDropLines = chart.HasDropLines();
		LineFormat dropLines = chart.GetDropLines();
		LineFormat highLowLines = chart.GetHighLowLines();
		TextAutoFit upBars = chart.GetUpBars();
		TextAutoFit downBars = chart.GetDownBars();
		ArrayList dataPoints = new ArrayList();

		// When the category axis is not cross-between, points sit on slot boundaries, so 5
		// categories need 4 slots. A single category is clamped to 1 slot so the division below
		// stays finite.
		int slotCount;
		if (categoryAxis.IsCrossBetween() || layout.IsModified())
		{
			slotCount = maxCountOfCategories;
		}
		else
		{
			slotCount = maxCountOfCategories - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		// With width 400 and 4 slots, each slot is 100 px wide, and point 2 lands at rectangle.X +
		// 201. In cross-between mode there are 5 slots of 80 px, and each point is shifted by an
		// extra 40 px to the slot centre.
		double categoryWidth = (double)rectangle.Width / (double)slotCount;
		ArrayList seriesPoints = new ArrayList();
		IList selected = seriesList.SelectByKindAndTags(kind, tags);

		for (int s = 0; s < selected.Count; s++)
		{
			ChartSeries2 series = (ChartSeries2)selected[s];
			seriesList.IndexOfSelected(series, kind, tags);
			int seriesIndex = series.GetIndex();
			ArrayList points = new ArrayList();
			PointCollection values = series.GetPoints();

			for (int p = 0; p < maxCountOfCategories; p++)
			{
				AnimationSequence2 dataPoint = values.GetEntry(p);
				// A null entry keeps list indices aligned with category indices, which the
				// per-category pass below relies on.
				if (dataPoint == null || dataPoint.IsBlank())
				{
					points.Add(null);
					continue;
				}

				double xPos = (float)categoryWidth * p + 1f;
				if (categoryAxis.IsCrossBetween() || layout.IsModified())
				{
					xPos += (float)(categoryWidth / 2d);
				}
				// A looping category axis mirrors x from the right edge of the rectangle.
				if (categoryAxis.IsLooping())
				{
					xPos = rectangle.X + rectangle.Width - xPos;
				}
				else
				{
					xPos = rectangle.X + xPos;
				}

				// The vertical position starts at barWidth and moves by the scaled offset. For
				// value 30, maxValue 10 and axis bounds 50 and 0 on a 200 px rectangle, the offset
				// is 80, so y = barWidth - 80 unless the value axis loops.
				double yPos = barWidth;
				double value = dataPoint.Offset();
				double offset = (value - maxValue) / (axisMax - axisMin) * rectangle.Height;
				ShapeNode errorBars = chart.GetErrorBars();
				PointF vertex = new PointF((float)xPos, barWidth);
				double plusError = 0d;
				double minusError = 0d;
				float plusLength = 0f;
				float minusLength = 0f;

				if (errorBars != null)
				{
					switch (errorBars.GetStyleMode())
					{
						// Custom error amounts are read per point index from the primary (plus)
						// and secondary (minus) lists. An index past a list's end yields 0, and a
						// conversion failure is logged rather than thrown.
						case LabelMode.Custom:
						{
							double errorValue = 0d;
							try
							{
								errorValue = errorBars.GetPrimaryItems().Count <= p
									? 0d
									: Convert.ToDouble(errorBars.GetPrimaryItems()[p]);
							}
							catch (Exception ex)
							{
								GraphicsUtils.LogException(ex);
							}
							plusError = errorValue;
							try
							{
								errorValue = errorBars.GetSecondaryItems().Count <= p
									? 0d
									: Convert.ToDouble(errorBars.GetSecondaryItems()[p]);
							}
							catch (Exception ex)
							{
								GraphicsUtils.LogException(ex);
							}
							minusError = errorValue;
							break;
						}
						case LabelMode.Fixed:
							plusError = errorBars.GetScale();
							minusError = plusError;
							break;
						// For scale 5 and value -40, both error amounts are 5 * 40 / 100 = 2.
						case LabelMode.Percentage:
							plusError = errorBars.GetScale() * Math.Abs(value) / 100d;
							minusError = plusError;
							break;
					}

					// Error amounts are converted to pixels with the same axis-span ratio as the
					// point offset.
					plusLength = (float)plusError / (float)(axisMax - axisMin) * rectangle.Height;
					minusLength = (float)minusError / (float)(axisMax - axisMin) * rectangle.Height;

					if (valueAxis.IsLooping())
					{
						vertex.Y += (float)offset;
					}
					else
					{
						vertex.Y -= (float)offset;
					}

					if (series.Equals(chart))
					{
						errorBars.AddVertex(vertex, plusLength, minusLength);
					}
				}

				if (valueAxis.IsLooping())
				{
					yPos += offset;
				}
				else
				{
					yPos -= offset;
				}

				PointF point = new PointF((float)xPos, (float)yPos);
				points.Add(point);

				// Only the series equal to chart gets drop lines, label entries and a drawn line.
				// The other series contribute points solely to the high-low and up/down
				// calculations below.
				if (!series.Equals(chart))
				{
					continue;
				}

				if (hasDropLines)
				{
					dropLines.DrawLine((float)xPos, (float)yPos, (float)xPos, barWidth);
				}

				object[] panelDataLabel = new object[4]
				{
					seriesIndex,
					p,
					point,
					categoryAxis
				};
				dataPoints.Add(panelDataLabel);
			}

			// At least two slots, blank ones included, are needed before the series line is drawn.
			if (series.Equals(chart) && points.Count > 1)
			{
				DrawSeriesLine(graphics, chart, points, rectangle);
			}

			seriesPoints.Add(points);
		}

		// For each category, the loop tracks the highest and lowest screen Y across series. minY
		// is set only once a second point is seen, so high-low lines need at least two non-blank
		// series.
		for (int category = 0; category < maxCountOfCategories; category++)
		{
			bool hasMaxY = false;
			bool hasMinY = false;
			float maxY = 0f;
			float minY = 0f;
			float centerX = 0f;
			bool hasOpen = false;
			bool hasClose = false;
			float open = 0f;
			float close = 0f;

			for (int s = 0; s < seriesPoints.Count; s++)
			{
				ArrayList points = (ArrayList)seriesPoints[s];
				if (points.Count <= category || points[category] == null)
				{
					continue;
				}

				PointF point = (PointF)points[category];
				centerX = point.X;

				if (!hasMaxY)
				{
					maxY = point.Y;
					hasMaxY = true;
				}
				else if (!hasMinY)
				{
					if (maxY < point.Y)
					{
						minY = maxY;
						maxY = point.Y;
					}
					else
					{
						minY = point.Y;
					}
					hasMinY = true;
				}
				else
				{
					if (maxY < point.Y)
						maxY = point.Y;
					if (minY > point.Y)
						minY = point.Y;
				}

				// Open comes from the first series and close from the last. With a single series
				// the else-if never sets close, so no up/down bar is drawn.
				if (s == 0)
				{
					open = point.Y;
					hasOpen = true;
				}
				else if (s == seriesPoints.Count - 1)
				{
					close = point.Y;
					hasClose = true;
				}
			}

			if (chart.HasHighLowLines() && hasMaxY && hasMinY)
			{
				highLowLines.DrawLine(centerX, maxY, centerX, minY);
			}

			if (chart.HasUpDownBars() && hasOpen && hasClose)
			{
				// Bar width is the slot width divided by 1 plus the gap ratio. A 100 px slot with
				// a 150% gap gives 100 / 2.5 = 40 px.
				int barPixels = (int)(categoryWidth / (1f + gapRatio));
				RectangleF bar = default(RectangleF);
				// In screen coordinates, open <= close means the open point is higher on screen,
				// and that case is drawn with the down-bar format.
				if (open <= close)
				{
					bar.Width = barPixels;
					bar.Height = close - open;
					bar.X = centerX - bar.Width / 2f;
					bar.Y = open;
					TrimCellBounds(graphics, downBars, bar);
				}
				else
				{
					bar.Width = barPixels;
					bar.Height = open - close;
					bar.X = centerX - bar.Width / 2f;
					bar.Y = close;
					TrimCellBounds(graphics, upBars, bar);
				}
			}
		}

		// Writes each label entry's position back onto its data point's sequencer, looked up by
		// series and point index.
		for (int i = 0; i < dataPoints.Count; i++)
		{
			object[] entry = (object[])dataPoints[i];
			int seriesIndex = (int)entry[0];
			int pointIndex = (int)entry[1];
			PointF location = (PointF)entry[2];
			seriesList.GetSegment(seriesIndex).GetPoints().GetEntry(pointIndex).Sequencer().SetPosition(location.X, location.Y);
		}

		return dataPoints;
	}

	/// <summary>
	/// Measures the label text and offsets it from the anchor by the chosen placement, using a 4 px
	/// gap. That gap is widened by half the marker size when a marker is set; for example, size 7
	/// adds (int)3.5 = 3, for 7 px in total.
	/// </summary>
	internal static void PlaceLabel(RenderContext graphics, AnimationEffect6 effect, int seriesIndex, int pointIndex, PointF anchor, int maxWidth)
	{
		EntryCollection2 seriesList = effect.Slide().GetPageList();
		ChartSeries2 series = seriesList.GetSegment(seriesIndex);
		AnimationSequence2 dataPoint = series.GetPoints().GetEntry(pointIndex);
		SliceLabel2 label = dataPoint.Trigger();
		SizeF size = TextBlockRenderer.MeasureTextBlock(graphics, effect, seriesList, seriesIndex, pointIndex, maxWidth);
		float left = 0f;
		float top = 0f;
		float distance = 4f;

		if (dataPoint.Sequencer().GetKind() != ActionKind.None)
		{
			distance += (int)(dataPoint.Sequencer().GetSize() / 2f);
		}

		switch (label.GetPlacement())
		{
			case LabelPlacement.Center:
				left = anchor.X - size.Width / 2f;
				top = anchor.Y - size.Height / 2f;
				break;
			case LabelPlacement.Top:
				left = anchor.X - size.Width / 2f;
				top = anchor.Y - size.Height - distance;
				top -= TextBlockRenderer.PaddingPixels;
				break;
			case LabelPlacement.Bottom:
				left = anchor.X - size.Width / 2f;
				top = anchor.Y + distance;
				top += TextBlockRenderer.PaddingPixels;
				break;
			case LabelPlacement.Left:
				left = anchor.X - size.Width - distance;
				top = anchor.Y - size.Height / 2f;
				if (label.IsPadded())
				{
					left -= TextBlockRenderer.PaddingPixels;
				}
				break;
			case LabelPlacement.Right:
			case LabelPlacement.InsideEnd:
			case LabelPlacement.InsideBase:
			// Right, inside-end, inside-base and any unlisted placement all place the label to the
			// right of the anchor.
			default:
				left = anchor.X + distance;
				top = anchor.Y - size.Height / 2f;
				if (label.IsPadded())
				{
					left += TextBlockRenderer.PaddingPixels;
				}
				break;
		}

		// Left and top are rounded half-up while width and height are rounded up, so the frame
		// does not clip the measured text. Relayout runs before rendering because rendering uses
		// Bounds2 rather than the assigned OriginalBounds.
		label.GetTextFrame().OriginalBounds = new Rectangle(
			ShapeLayoutHelper.RoundHalfUp((double)left),
			ShapeLayoutHelper.RoundHalfUp((double)top),
			ShapeLayoutHelper.RoundUp(size.Width),
			ShapeLayoutHelper.RoundUp(size.Height));
		label.GetTextFrame().Relayout();
		TextBlockRenderer.RenderTextBlockInRectangle(graphics, effect, seriesList, seriesIndex, pointIndex, label.GetTextFrame().Bounds2);
	}
}
