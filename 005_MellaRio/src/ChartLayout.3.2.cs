/*
 * Lays out horizontal bars for one data series. It picks the primary or secondary axis ranges,
 * finds the pixel column of value zero and splits the plot height into category slots. For each
 * sample it builds a bar rectangle stacked on the same-sign values of earlier series, draws it and
 * returns it as a label entry. When series lines are on, consecutive bars are joined by
 * AppendRectangleCorners, which keeps the last drawn bar in the previous list across loop
 * iterations. Time-scaled categories are handed to LayoutBars instead.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
	/// <summary>
	/// Calculates the coordinates.
	/// </summary>
	/// <param name="graph">The graph.</param>
	/// <param name="parentSerie">The chart model.</param>
	/// <param name="iCol">The series.</param>
	/// <param name="rect">The rect.</param>
	/// <param name="colCount">The category count.</param>
	internal static ArrayList BuildBarLayout(RenderContext graph, ChartModel2 parentSerie, DataSeries iCol, Rectangle rect, int colCount)
	{
		AxisKind tick = iCol.GetAxisKind();
		TokenKind iAxis = TokenKind.Y;
		SeriesCollection calculationEngine = parentSerie.GetSeriesCollection();
		ValueRange border;
		ValueRange borders;
		int clusterCount;
		// The secondary axis uses its own category and value ranges and counts only clustered
		// series on that axis, so bars there get their own heights.
		if (tick == AxisKind.Secondary)
		{
			border = parentSerie.GetSecondaryCategoryRange();
			borders = parentSerie.GetSecondaryValueRange();
			clusterCount = calculationEngine.CountClusteredSeries(AxisKind.Secondary, iAxis);
		}
		else
		{
			border = parentSerie.GetCategoryRange();
			borders = parentSerie.GetValueRange();
			clusterCount = calculationEngine.CountClusteredSeries(AxisKind.Primary, iAxis);
		}

		float xOfZero;
		// xOfZero is where value zero falls: for min -10, max 30 and width 400 it is Right - 300
		// when unreversed, or X + 300 when the axis is reversed.
		if (borders.IsReversed())
		{
			xOfZero = rect.X + (float)borders.GetMaximum() / (float)(borders.GetMaximum() - borders.GetMinimum()) * rect.Width;
		}
		else
		{
			xOfZero = rect.Right - (float)borders.GetMaximum() / (float)(borders.GetMaximum() - borders.GetMinimum()) * rect.Width;
		}

		if (border.GetScaleKind() == ScaleKind2.Time)
		{
			return LayoutBars(graph, parentSerie, iCol, rect, xOfZero);
		}

		float overlap = iCol.GetOverlap() / 100f;
		float gapWidth = iCol.GetGapWidth() / 100f;
		ArrayList array = new ArrayList();
		int slotCount;
		// Bars centred on tick marks need one slot fewer than there are categories; a single
		// category still gets one slot, so slotHeight never divides by zero.
		if (border.IsBetweenCategories() || parentSerie.IsThreeDimensional())
		{
			slotCount = colCount;
		}
		else
		{
			slotCount = colCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		double slotHeight = (double)rect.Height / (double)slotCount;
		IList seriesList = calculationEngine.GetSeriesList(tick, new TokenKind[] { iAxis });
		int seriesIndex = calculationEngine.IndexOfSeries(iCol, tick, new TokenKind[] { iAxis });
		// A series not found in this axis list gets no bars and an empty label list.
		if (seriesIndex == -1)
		{
			return array;
		}

		int position = iCol.GetOrder();
		SampleCollection datas = iCol.GetSamples();
		ArrayList previous = new ArrayList();
		for (int i = 0; i < datas.Count; i++)
		{
			DataPoint3 point = datas.GetSample(i);
			// Each slot holds clusterCount bars, less their overlaps, plus one gap. With a slot of
			// 100, two series, overlap 0 and gap 150, the bar is 100 / 3.5 ≈ 28.6, the gap is
			// 42.9, and series index 1 is offset by 28.6.
			float barHeight = (float)slotHeight / (clusterCount - overlap * (clusterCount - 1) + gapWidth);
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			float offset = seriesIndex * (barHeight - overlapHeight);
			float y = (float)slotHeight * i + gapHeight / 2f + offset;
			// The on-tick layout moves the bar back by half a slot so the slot is centred on the
			// category tick.
			if (!border.IsBetweenCategories() && !parentSerie.IsThreeDimensional())
			{
				y -= (float)(slotHeight / 2d);
			}
			// Unreversed categories run from the bottom, so y is flipped and barHeight is
			// subtracted to get the top edge.
			if (border.IsReversed())
			{
				y = rect.Y + y;
			}
			else
			{
				y = rect.Y + rect.Height - y - barHeight;
			}

			ArrayList collection = new ArrayList();
			if (point != null)
			{
				double num6 = point.GetValue();
				double stacked = num6;
				// Stacking adds the values of earlier series for this category when they have the
				// same sign. Positive bars add positive values, negative bars add zero or negative
				// ones, and null samples are skipped.
				if (num6 >= 0d)
				{
					for (int j = 0; j < seriesIndex; j++)
					{
						DataPoint3 below = ((DataSeries)seriesList[j]).GetSamples().GetSample(i);
						if (below != null)
						{
							double belowValue = below.GetValue();
							if (belowValue > 0d)
							{
								stacked += belowValue;
							}
						}
					}
				}
				else
				{
					for (int j = 0; j < seriesIndex; j++)
					{
						DataPoint3 below = ((DataSeries)seriesList[j]).GetSamples().GetSample(i);
						if (below != null)
						{
							double belowValue = below.GetValue();
							if (belowValue <= 0d)
							{
								stacked += belowValue;
							}
						}
					}
				}

				// width is the bar's own length and x is the length to its stacked end, both
				// scaled from the value range onto rect.Width.
				float width = (float)Math.Abs(num6) / (float)(borders.GetMaximum() - borders.GetMinimum()) * rect.Width;
				float x = (float)Math.Abs(stacked) / (float)(borders.GetMaximum() - borders.GetMinimum()) * rect.Width;
				bool zeroWidth = width == 0f;

				// The error bar anchor sits at the stacked end of the bar, at mid-height; a zero
				// value takes the else branch here because the test is > 0, unlike the >= 0 used
				// for the bar itself.
				Axis errorBars = iCol.GetErrorBars();
				if (errorBars != null)
				{
					PointF point4 = new PointF(xOfZero, y + barHeight / 2f);
					double plus = 0d;
					double minus = 0d;
					switch (errorBars.GetKind())
					{
						case LabelPosition.Custom:
							// Custom amounts are read by category index and fall back to 0 when
							// the list is shorter; Percentage scales by the absolute value, so 10
							// on a value of -40 gives 4 each way.
							plus = errorBars.GetPlusValues().Count > i ? errorBars.ToDouble(errorBars.GetPlusValues()[i]) : 0d;
							minus = errorBars.GetMinusValues().Count > i ? errorBars.ToDouble(errorBars.GetMinusValues()[i]) : 0d;
							break;
						case LabelPosition.Fixed:
							plus = errorBars.GetAmount();
							minus = plus;
							break;
						case LabelPosition.Percentage:
							plus = errorBars.GetAmount() * Math.Abs(num6) / 100d;
							minus = plus;
							break;
					}
					float plusWidth = (float)plus / (float)(borders.GetMaximum() - borders.GetMinimum()) * rect.Width;
					float minusWidth = (float)minus / (float)(borders.GetMaximum() - borders.GetMinimum()) * rect.Width;
					if (borders.IsReversed())
					{
						if (num6 > 0d)
						{
							point4.X -= x;
						}
						else
						{
							point4.X += x;
						}
					}
					else
					{
						if (num6 > 0d)
						{
							point4.X += x;
						}
						else
						{
							point4.X -= x;
						}
					}
					errorBars.AddPoint(point4, plusWidth, minusWidth);
				}

				// The outer end of the bar is xOfZero plus the stacked length, and the inner edge
				// is that end minus width; both are mirrored when the value axis is reversed.
				if (borders.IsReversed())
				{
					x = num6 >= 0d ? xOfZero - x : xOfZero + x - width;
				}
				else
				{
					x = num6 >= 0d ? xOfZero + x - width : xOfZero - x;
				}

				RectangleF rectangle = new RectangleF(x, y, width, barHeight);
				// Horizontal overflow is trimmed to the plot, with one pixel of slack allowed on
				// the right before trimming.
				if (rectangle.X < rect.X)
				{
					rectangle.Width -= rect.X - rectangle.X;
					rectangle.X = (float)rect.X;
				}
				if (rectangle.Right > rect.Right + 1)
				{
					rectangle.Width -= rectangle.Right - rect.Right;
				}
				// Bars wholly above or below the plot are dropped; bars partly outside are clipped
				// on one side only.
				if (rectangle.Bottom >= rect.Y && rectangle.Y <= rect.Bottom)
				{
					if (rectangle.Y < rect.Y)
					{
						rectangle.Height -= rect.Y - rectangle.Y;
						rectangle.Y = (float)rect.Y;
					}
					else if (rectangle.Bottom > rect.Bottom)
					{
						rectangle.Height -= rectangle.Bottom - rect.Bottom;
					}

					// A clipped bar stays only if roughly a third of its height remains.
					// Zero-width bars are not drawn but still get a label entry and a series-line
					// point.
					if (rectangle.Height + 1f >= (barHeight - 1f) / 3f)
					{
						if (!zeroWidth)
						{
							DrawBarFrame(graph, point, rectangle, parentSerie.GetColorScheme(iCol.GetColorSchemeIndex()).GetColor(position), xOfZero, borders);
						}

						object[] values = new object[4];
						bool rightSide;
						// rightSide tells the label and series-line code which end is the outer
						// one: bars centred left of zero use the left end, and a zero value picks
						// by axis direction.
						if (rectangle.X + rectangle.Width / 2f < xOfZero)
						{
							rightSide = false;
						}
						else if (num6 != 0d)
						{
							rightSide = true;
						}
						else
						{
							rightSide = !borders.IsReversed();
						}
						values[0] = position;
						values[1] = i;
						values[2] = rectangle;
						values[3] = rightSide;
						// Entries are {order, sample index, rectangle, rightSide}; a hidden label
						// drops the entry, but the bar is still drawn.
						if (!point.IsLabelHidden())
						{
							array.Add(values);
						}
						if (iCol.HasSeriesLines())
						{
							collection.Add(rectangle);
							collection.Add(rightSide);
						}
					}
				}
			}
			// Called for every sample, even empty ones; an empty collection leaves previous
			// unchanged, so series lines bridge over missing bars.
			AppendRectangleCorners(graph, iCol, ref previous, collection);
		}
		return array;
	}

	/// <summary>
	/// Joins the previous bar to the current one; previous and collection each hold a rectangle
	/// followed by a bool for the outer side.
	/// </summary>
	private static void AppendRectangleCorners(RenderContext graph, DataSeries iCol, ref ArrayList previous, ArrayList collection)
	{
		if (previous.Count > 0 && collection.Count > 0 && iCol.HasSeriesLines())
		{
			RectangleF rect1 = (RectangleF)previous[0];
			bool flag = (bool)previous[1];
			RectangleF rect2 = (RectangleF)collection[0];
			bool flag2 = (bool)collection[1];
			PointF pTo;
			PointF pFro;
			// When the previous bar is higher on screen, its bottom corner joins the current bar's
			// top corner; otherwise its top joins the current bottom, each on its outer side.
			if (rect1.Y < rect2.Y)
			{
				if (flag)
				{
					pTo = new PointF(rect1.Right, rect1.Bottom);
				}
				else
				{
					pTo = new PointF(rect1.Left, rect1.Bottom);
				}
				if (flag2)
				{
					pFro = new PointF(rect2.Right, rect2.Top);
				}
				else
				{
					pFro = new PointF(rect2.Left, rect2.Top);
				}
			}
			else
			{
				if (flag)
				{
					pTo = new PointF(rect1.Right, rect1.Top);
				}
				else
				{
					pTo = new PointF(rect1.Left, rect1.Top);
				}
				if (flag2)
				{
					pFro = new PointF(rect2.Right, rect2.Bottom);
				}
				else
				{
					pFro = new PointF(rect2.Left, rect2.Bottom);
				}
			}
			PenFactory.DrawLine(graph, pTo, pFro, iCol.GetSeriesLinePen());
		}
		// previous is replaced by reference, which is why it is passed with ref.
		if (collection.Count > 0)
		{
			previous = collection;
		}
	}
}
