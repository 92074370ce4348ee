	/*
	 * Lays out the bars of one 100%-stacked column series and returns one record per bar that is
	 * kept. The series' axis group picks the category and value axes, the category list and the
	 * number of series sharing that group. Each point's share of its category total is turned into
	 * a pixel height. The bar is stacked above the earlier series' bars, clipped to the plot
	 * bounds and drawn, and its data label is placed. Leader lines for the labels are drawn after
	 * each category, through a list that all categories share.
	 */
	using System;
	using System.Collections.Generic;
	using Spire.Presentation.Charts;
	using System.Drawing;
	using Spire.Presentation.Shapes;
	using Spire.Presentation.Converter.Cells.BaseShape;
	using Spire.Presentation.Converter.Cells.Charts;
	using Spire.Presentation.Converter.Cells.Charts.Interface;
	using Spire.Presentation.Converter.Cells.Charts.Label;
	using Spire.Presentation.Converter.Cells.Charts.Element;
	using System.Collections;
	using Spire.Presentation.Converter.Cells.Printing;
	using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
	using Spire.Presentation.Converter.Cells.Graphics;

	internal partial struct ChartLayoutEngine
	{
		/// <summary>
		/// Returns an ArrayList of object[5] records (color index, point index, bar rectangle,
		/// category axis, above-baseline flag), or an empty list if the series is not found among
		/// the group's series.
		/// </summary>
		private static ArrayList LayoutChartSeries(RenderContext3 context, ChartSeries2 series, Rectangle bounds)
		{
			ValueAxis xAxis, yAxis;
			int split;
			ArrayList byCount;

			ChartModel2 chartGroup = series.axun();
			AxisGroup ctype = series.axvd();
			// Fixed to the 100% stacked type, so both split and the stacking row list only count
			// series of this chart type.
			Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart chartType = Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart.Column100PercentStacked;
			ChartBuilder seriesList = chartGroup.cxl();
			// Overlap and gap are stored as percentages; dividing by 100 gives fractions of one
			// bar width.
			float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
			float childGap = series.__n4523540f1504cd17100c4835() / 100f;

			//by split
			if (ctype == AxisGroup.Primary)
			{
				xAxis = chartGroup.cxf();
				yAxis = chartGroup.cxn();
				split = seriesList.atjf(AxisGroup.Primary, chartType);
				byCount = ChartLayoutHelper.BuildNestedList((IList)chartGroup.cxl().atjc(), series.axun().__n9f14025af0065b30e47e23eb());
			}
			else
			{
				xAxis = chartGroup.cxg();
				yAxis = chartGroup.cxo();
				split = seriesList.atjf(AxisGroup.Secondary, chartType);
				byCount = ChartLayoutHelper.BuildNestedList((IList)chartGroup.cxl().atje(), series.axun().__n9f14025af0065b30e47e23eb());
			}

			// Pixel Y of the value zero, found by taking max/(max-min) of the height from the top,
			// or from the bottom when the value axis is reversed. For example, an axis of -50..150
			// on a 400 px plot puts the baseline 300 px from the top.
			float baseLine = 0f;
			if (yAxis.__n2c624232cdd221771294dfbb())
			{
				baseLine = bounds.Bottom - (float)yAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(yAxis.__nb17ef6d19c7a5b1ee83b907c() - yAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
			}
			else
			{
				baseLine = bounds.Y + (float)yAxis.__nb17ef6d19c7a5b1ee83b907c() / (float)(yAxis.__nb17ef6d19c7a5b1ee83b907c() - yAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
			}

			double axisMin = yAxis.__nf5ca38f748a1d6eaf726b8a4();
			double axisMax = yAxis.__nb17ef6d19c7a5b1ee83b907c();
			ArrayList bars = new ArrayList();
			int num = byCount.Count;
			PairedIndex footlist = xAxis.__n4523540f1504cd17100c4835();
			int left = (int)xAxis.__nf5ca38f748a1d6eaf726b8a4();
			int right = (int)xAxis.__nb17ef6d19c7a5b1ee83b907c();
			int cellCount;

			// With either flag set the range counts both end categories, so one extra cell is
			// added. Otherwise a zero-width range is raised to one cell so that cellWidth never
			// divides by zero.
			if (xAxis.__n5feceb66ffc86f38d952786c() || chartGroup.__n624b60c58c9d8bfb6ff1886c())
			{
				cellCount = ChartLabelLayout3.CalculateDateDifference(footlist, right, left, series.axun().__n9f14025af0065b30e47e23eb()) + 1;
			}
			else
			{
				cellCount = ChartLabelLayout3.CalculateDateDifference(footlist, right, left, series.axun().__n9f14025af0065b30e47e23eb());
				if (cellCount == 0)
				{
					cellCount = 1;
				}
			}

			double cellWidth = (double)bounds.Width / (double)cellCount;
			ArrayList leaderLines = new ArrayList();

			// Mean of the points that are present and not flagged; only the Stacked label mode
			// uses it.
			double average = 0d;
			int averagedCount = 0;
			for (int k = 0; k < num; k++)
			{
				DataPoint2 point = series.axuv().ahyk(k);
				if (point != null && !point.__n5feceb66ffc86f38d952786c())
				{
					average += point.__n3fdba35f04dc8c462986c992();
					averagedCount++;
				}
			}
			if (averagedCount > 0)
			{
				average /= averagedCount;
			}

			for (int index = 0; index < num; index++)
			{
				DataPoint2 aviPointBase = series.axuv().ahyk(index);
				// All split bars, less their overlaps, plus one gap fill a cell. For example, with
				// cellWidth 100, 3 series, no overlap and a 150% gap, the result is 100/(3+1.5) ≈
				// 22.2 px.
				float barWidth = (float)(cellWidth / (split - overlap * (split - 1) + childGap));
				float overlapWidth = barWidth * overlap;
				float gapWidth = barWidth * childGap;

				int category = int.Parse(byCount[index].ToString());
				category = ChartLabelLayout3.TruncateDateToUnit(footlist, category, series.axun().__n9f14025af0065b30e47e23eb());
				int offset = ChartLabelLayout3.CalculateDateDifference(footlist, category, left, series.axun().__n9f14025af0065b30e47e23eb());
				float cellOffset = (float)(cellWidth * offset);
				// Without either flag the categories sit on tick marks, so the cell is moved back
				// half a width to center the bar group on its tick.
				if (!xAxis.__n5feceb66ffc86f38d952786c() && !chartGroup.__n624b60c58c9d8bfb6ff1886c())
				{
					cellOffset -= (float)(cellWidth / 2d);
				}

				float barX = 0f;
				// A reversed category axis mirrors the position from the right edge. The extra 1
				// px keeps the bar off the plot border.
				if (xAxis.__n2c624232cdd221771294dfbb())
				{
					barX = bounds.X + bounds.Width - cellOffset - gapWidth / 2f - barWidth - 1f;
				}
				else
				{
					barX = bounds.X + cellOffset + gapWidth / 2f + 1f;
				}

				IList rowlist = seriesList.atjd(ctype, new Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] { chartType });
				int seriesIndex = seriesList.atjd(series, ctype, new Spire.Presentation.Converter.Cells.Charts.Interface.Enums.ChartType_Chart[] { chartType });
				// If the series is missing from the group, the bars already collected are dropped
				// and an empty list is returned.
				if (seriesIndex == -1)
				{
					return new ArrayList();
				}

				int colorIndex = series.axvf();
				// Each earlier series moves this bar one bar width, less the overlap, along the
				// category axis.
				if (xAxis.__n2c624232cdd221771294dfbb())
				{
					barX -= seriesIndex * (barWidth - overlapWidth);
				}
				else
				{
					barX += seriesIndex * (barWidth - overlapWidth);
				}

				ArrayList lablist = new ArrayList();
				if (aviPointBase != null)
				{
					double value = aviPointBase.__n3fdba35f04dc8c462986c992();
					double stackedValue = value;
					double cellValue = 0d;

					// Positive values stack only on earlier positive values, and negative values
					// only on earlier non-positive ones. This keeps the two directions in separate
					// stacks from the baseline.
					if (value >= 0d)
					{
						for (int j = 0; j < seriesIndex; j++)
						{
							DataPoint2 rowon = ((ChartSeries2)rowlist[j]).axuv().ahyk(index);
							if (rowon != null)
							{
								double rowValue = rowon.__n3fdba35f04dc8c462986c992();
								if (rowValue > 0d)
								{
									stackedValue += rowValue;
								}
							}
						}
					}
					else
					{
						for (int j = 0; j < seriesIndex; j++)
						{
							DataPoint2 rowon = ((ChartSeries2)rowlist[j]).axuv().ahyk(index);
							if (rowon != null)
							{
								double rowValue = rowon.__n3fdba35f04dc8c462986c992();
								if (rowValue <= 0d)
								{
									stackedValue += rowValue;
								}
							}
						}
					}

					// The category total is the sum of absolute values over every series in the
					// group. It is the 100% reference for each share.
					for (int j = 0; j < rowlist.Count; j++)
					{
						DataPoint2 rowon = ((ChartSeries2)rowlist[j]).axuv().ahyk(index);
						if (rowon != null)
						{
							cellValue += Math.Abs(rowon.__n3fdba35f04dc8c462986c992());
						}
					}

					// A category whose points are all zero or missing has no shares. It is
					// skipped, which also skips DrawLeaderLines for this index.
					if (cellValue == 0d)
					{
						continue;
					}

					// Turns the share into percent, then into pixels over the axis span. For
					// example, a value of 20 in a total of 80 is 25%; on a 0..100 axis that is 400
					// px tall, this gives 100 px. high is the same for the running stacked sum.
					float height = (float)Math.Abs(value) * 100f / (float)cellValue / (float)(yAxis.__nb17ef6d19c7a5b1ee83b907c() - yAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
					float high = (float)Math.Abs(stackedValue) * 100f / (float)cellValue / (float)(yAxis.__nb17ef6d19c7a5b1ee83b907c() - yAxis.__nf5ca38f748a1d6eaf726b8a4()) * bounds.Height;
					bool isEmpty = false;
					if (height == 0f)
					{
						isEmpty = true;
					}

					if (!aviPointBase.__n5feceb66ffc86f38d952786c())
					{
						DataLabel2 dataLabel = series.axup();
						PointF labelPoint = new PointF(barX + barWidth / 2f, baseLine);
						float datalbwidth = 0f;
						float datalbheight = 0f;
						if (dataLabel != null)
						{
							double size;
							// Pixel distance between adjacent value-axis ticks, or 0 if there are
							// fewer than two ticks.
							double tickInterval = yAxis.pci.Count > 1 ? (double)bounds.Height / (yAxis.pci.Count - 1) : 0d;
							switch (dataLabel.__n7902699be42c8a8e46fbbb45())
							{
								case TabStop.Custom:
									double customValue = 0d;
									// A missing entry counts as 0. If the conversion throws, the
									// error is logged and customValue keeps the value it already
									// had.
									try
									{
										customValue = dataLabel.__nef2d127de37b942baad06145().Count <= index ? 0d : Convert.ToDouble(dataLabel.__nef2d127de37b942baad06145()[index]);
									}
									catch (Exception ex)
									{
										ErrorLogger.aepy(ex);
									}
									size = tickInterval * (customValue / yAxis.__n8527a891e224136950ff32ca());
									float.TryParse(size.ToString(), out datalbwidth);
									try
									{
										customValue = dataLabel.__ne7f6c011776e8db7cd330b54().Count <= index ? 0d : Convert.ToDouble(dataLabel.__ne7f6c011776e8db7cd330b54()[index]);
									}
									catch (Exception ex)
									{
										ErrorLogger.aepy(ex);
									}
									size = tickInterval * (customValue / yAxis.__n8527a891e224136950ff32ca());
									float.TryParse(size.ToString(), out datalbheight);
									break;
								case TabStop.Fixed:
									size = tickInterval * (dataLabel.__n4e07408562bedb8b60ce05c1() / yAxis.__n8527a891e224136950ff32ca());
									float.TryParse(size.ToString(), out datalbwidth);
									datalbheight = datalbwidth;
									break;
								case TabStop.Proportional:
									size = tickInterval * (aviPointBase.__n3fdba35f04dc8c462986c992() / yAxis.__n8527a891e224136950ff32ca() * (dataLabel.__n4e07408562bedb8b60ce05c1() / 100d));
									float.TryParse(size.ToString(), out datalbwidth);
									datalbheight = datalbwidth;
									break;
								case TabStop.Stacked:
									// Stacked mode sizes the label from the series average and
									// places it itself, so it is left out of the positioning
									// below.
									size = tickInterval * average * dataLabel.__n4e07408562bedb8b60ce05c1();
									float.TryParse(size.ToString(), out datalbwidth);
									datalbheight = datalbwidth;
									float stackY = (float)(average / (axisMax - axisMin) * bounds.Height) - bounds.Y / num;
									dataLabel.aeov(new PointF(labelPoint.X, stackY), datalbwidth, datalbheight);
									break;
								case TabStop.Auto:
									// Landscape plots get labels 1.2 tick intervals wide, and
									// portrait plots 0.8.
									if (bounds.Height <= bounds.Width)
									{
										datalbwidth = (float)(tickInterval * 1.2);
									}
									else
									{
										datalbwidth = (float)(tickInterval * 0.8);
									}
									datalbheight = datalbwidth;
									break;
							}

							// The label starts at the baseline in the bar's center and is moved by
							// the stacked height toward the far end of the bar, with the direction
							// set by the value's sign and the axis orientation.
							if (dataLabel.__n7902699be42c8a8e46fbbb45() != TabStop.Stacked)
							{
								if (yAxis.__n2c624232cdd221771294dfbb())
								{
									if (value < 0d)
									{
										labelPoint.Y -= high;
									}
									else
									{
										labelPoint.Y += high;
									}
								}
								else
								{
									if (value < 0d)
									{
										labelPoint.Y += high;
									}
									else
									{
										labelPoint.Y -= high;
									}
								}
								dataLabel.aeov(labelPoint, datalbwidth, datalbheight);
							}
						}
					}

					// Turns high from a distance into the top Y of the rectangle. On a normal axis
					// a positive bar's top is baseline minus the stacked height, and a negative
					// bar starts that far below the baseline minus its own height.
					if (yAxis.__n2c624232cdd221771294dfbb())
					{
						if (value < 0d)
						{
							high = baseLine - high;
						}
						else
						{
							high = baseLine + high - height;
						}
					}
					else
					{
						if (value < 0d)
						{
							high = baseLine + high - height;
						}
						else
						{
							high = baseLine - high;
						}
					}

					if (aviPointBase.ajue().avpg())
					{
						height--;
					}

					// One pixel is added to the height so that bars stacked next to each other
					// meet without a gap.
					RectangleF barRect = new RectangleF(barX, high, barWidth, height + 1f);
					if (barRect.Y < bounds.Y)
					{
						barRect.Height -= bounds.Y - barRect.Y;
						barRect.Y = (float)bounds.Y;
					}
					// Overflow at the bottom is trimmed only when it is more than one pixel, which
					// allows for the pixel added above.
					if (barRect.Bottom > bounds.Bottom + 1)
					{
						barRect.Height -= barRect.Bottom - bounds.Bottom;
					}

					// Bars entirely outside the plot horizontally are dropped. Otherwise they are
					// clipped to the left or right edge.
					if (barRect.Right >= bounds.X && barRect.Left <= bounds.Right)
					{
						if (barRect.X < bounds.X)
						{
							barRect.Width -= bounds.X - barRect.X;
							barRect.X = (float)bounds.X;
						}
						else if (barRect.Right > bounds.Right)
						{
							barRect.Width -= barRect.Right - bounds.Right;
						}

						// Bars clipped to less than about a third of their full width are neither
						// drawn nor recorded.
						if (barRect.Width + 1f >= (barWidth - 1f) / 3f)
						{
							if (!isEmpty && !aviPointBase.__n5feceb66ffc86f38d952786c())
							{
								DrawBarSegment(context, aviPointBase, barRect, chartGroup.__ne7f6c011776e8db7cd330b54(series.__n7a61b53701befdae0eeeffae()).pao(colorIndex), baseLine, yAxis);
							}

							object[] arrtx = new object[5];
							bool above;
							// A bar whose center lies above the baseline counts as above. A
							// zero-value bar falls back on the value axis orientation.
							if (barRect.Y + barRect.Height / 2f < baseLine)
							{
								above = true;
							}
							else if (value != 0d)
							{
								above = false;
							}
							else
							{
								above = !yAxis.__n2c624232cdd221771294dfbb();
							}

							arrtx[0] = colorIndex;
							arrtx[1] = index;
							arrtx[2] = barRect;
							arrtx[3] = xAxis;
							arrtx[4] = above;
							if (!aviPointBase.__n5feceb66ffc86f38d952786c())
							{
								bars.Add(arrtx);
							}

							// When the series flag is set, the rectangle and above flag are added
							// as a pair for the leader-line pass.
							if (series.__neb1e33e8a81b697b75855af6())
							{
								lablist.Add(barRect);
								lablist.Add(above);
							}
						}
					}
				}

				// Called once per category, with this category's label pairs and the leaderLines
				// list that carries state across categories.
				DrawLeaderLines(context, series, ref leaderLines, lablist);
			}

			return bars;
		}
	}
