/*
 * Lays out and draws one group of percent-stacked line series inside a rectangle. For each series
 * on the group's axis that uses one of the two percent-stacked line templates, every category's
 * point gets an x position from date differences on the category axis. Its height is its running
 * stacked share of that category's total absolute value. All series build rows of points, but only
 * the series equal to the group draws drop lines, markers, its path and error-bar positions. A
 * second pass over categories uses every row to draw high-low lines and up/down bars, and the
 * method returns {series index, category index, location, category axis} arrays for the group's
 * non-empty points.
 */
using System;
using System.Web.UI;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;
using LanvoDex;
using LanvoDex.Tables;
using System.Collections.Generic;


internal partial struct LabelLayout3
{
	private static ArrayList LayoutRows(RenderContext context, ChartSeries2 group, Rectangle bounds, float baseline)
	{
		ChartModel2 chartData = group.Presentation();
		// Only series built from these two templates are stacked together and counted in each
		// category's total.
		SymbolSet[] templates = new SymbolSet[]
		{
			SymbolSet.PercentStackedLine,
			SymbolSet.PercentStackedLineWithMarkers
		};
		ArrowType2 axisGroup = group.Mode();
		NodeList nodes = chartData.GetNodeList();
		int nodeCount = nodes.Count;
		float gapRatio = (float)group.Duration() / 100f;

		AxisRange categoryAxis;
		AxisRange valueAxis;
		ArrayList categories;
		// The primary axis takes its category values from GetNodes, the secondary from GetLinks.
		if (axisGroup == ArrowType2.Primary)
		{
			categoryAxis = chartData.PrimaryCategoryAxis();
			valueAxis = chartData.PrimaryValueAxis();
			categories = ListHelper.ToValueList(chartData.GetNodeList().GetNodes(), group.Presentation().IsDate1904());
		}
		else
		{
			categoryAxis = chartData.SecondaryCategoryAxis();
			valueAxis = chartData.SecondaryValueAxis();
			categories = ListHelper.ToValueList(chartData.GetNodeList().GetLinks(), group.Presentation().IsDate1904());
		}

		float zeroY;
		// The zero line sits at Max/(Max-Min) of the height, measured from the top or from the
		// bottom when reversed; e.g. Min -50, Max 50, height 200 puts it 100 below bounds.Y.
		if (valueAxis.IsReversed())
		{
			zeroY = bounds.Bottom - (float)valueAxis.Max() / (float)(valueAxis.Max() - valueAxis.Min()) * bounds.Height;
		}
		else
		{
			zeroY = bounds.Y + (float)valueAxis.Max() / (float)(valueAxis.Max() - valueAxis.Min()) * bounds.Height;
		}

		bool hasDropLines = group.Loop();
		ShapeFormat2 dropLineFormat = group.Start();
		ShapeFormat2 highLowFormat = group.End2();
		BorderStyle3 upBarStyle = group.Fill();
		BorderStyle3 downBarStyle = group.Background();
		int categoryCount = categories.Count;
		CropMode baseUnit = categoryAxis.BaseUnit();
		int minCategory = (int)categoryAxis.Min();
		int maxCategory = (int)categoryAxis.Max();

		int slotCount;
		// Between-category placement adds one slot so points can sit at slot centres; otherwise a
		// zero span is raised to 1 so the division below never divides by zero.
		if (categoryAxis.IsBetweenCategories() || chartData.IsCategoryCentered())
		{
			slotCount = LayoutEngine.GetDateDifference(baseUnit, maxCategory, minCategory, group.Presentation().IsDate1904()) + 1;
		}
		else
		{
			slotCount = LayoutEngine.GetDateDifference(baseUnit, maxCategory, minCategory, group.Presentation().IsDate1904());
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}

		// For example, width 400 over 4 slots gives 100 per slot.
		double slotWidth = (double)bounds.Width / (double)slotCount;
		float categoryWidth = 0f;
		ArrayList result = new ArrayList();
		ArrayList rows = new ArrayList();
		IList series = nodes.GetNodesByKindAndTemplates(axisGroup, templates);

		for (int seriesPosition = 0; seriesPosition < series.Count; seriesPosition++)
		{
			ChartSeries2 current = (ChartSeries2)series[seriesPosition];
			// stackIndex is the position among the filtered series, and bounds which earlier
			// series this one stacks onto.
			int stackIndex = nodes.IndexOfNodeByKindAndTemplates(current, axisGroup, templates);
			int seriesIndex = current.IndexInParent();
			// The pen is replaced by each non-null point's line format, so the path below is
			// stroked with the last such point's format.
			Pen pen = StrokeDrawing.CreatePen(current.Trigger());
			ArrayList row = new ArrayList();

			for (int index = 0; index < categoryCount; index++)
			{
				DataPoint point = current.Values2().GetPoint(index);
				if (point == null)
				{
					row.Add(null);
					continue;
				}

				pen = StrokeDrawing.CreatePen(point.LineFormat());
				// Category values are parsed as integer serials and snapped to the start of their
				// base-unit period before offsets are measured.
				int category = int.Parse(categories[index].ToString());
				category = LayoutEngine.GetPeriodStart(baseUnit, category, group.Presentation().IsDate1904());
				int offset = LayoutEngine.GetDateDifference(baseUnit, category, minCategory, group.Presentation().IsDate1904());
				float position = (float)(slotWidth * offset);
				int nextCategory = LayoutEngine.AddDateInterval(categoryAxis.BaseUnit(), categoryAxis.MajorUnitType(), (int)categoryAxis.MajorUnit(), category, group.Presentation().IsDate1904());
				// categoryWidth spans one major unit; its last value is reused for the up/down bar
				// width in the second pass.
				categoryWidth = (float)(slotWidth * LayoutEngine.GetDateDifference(baseUnit, nextCategory, category, group.Presentation().IsDate1904()));
				if (categoryAxis.IsBetweenCategories() || chartData.IsCategoryCentered())
				{
					position += (float)(slotWidth / 2d);
				}

				float xPosition;
				if (categoryAxis.IsReversed())
				{
					xPosition = bounds.X + bounds.Width - position;
				}
				else
				{
					xPosition = bounds.X + position;
				}

				double value = point.Value();
				double stacked = value;
				double total = 0d;
				// Positive values stack only onto earlier positive values, and negative values
				// only onto earlier non-positive ones; e.g. earlier values 10 and -5 with current
				// 20 give stacked 30.
				if (value >= 0d)
				{
					for (int k = 0; k < stackIndex; k++)
					{
						DataPoint other = ((ChartSeries2)series[k]).Values2().GetPoint(index);
						if (other != null)
						{
							double otherValue = other.Value();
							if (otherValue > 0d)
							{
								stacked += otherValue;
							}
						}
					}
				}
				else
				{
					for (int k = 0; k < stackIndex; k++)
					{
						DataPoint other = ((ChartSeries2)series[k]).Values2().GetPoint(index);
						if (other != null)
						{
							double otherValue = other.Value();
							if (otherValue <= 0d)
							{
								stacked += otherValue;
							}
						}
					}
				}

				// The total covers every series, not just earlier ones, so each category's shares
				// are taken against the whole column.
				for (int k = 0; k < series.Count; k++)
				{
					DataPoint other = ((ChartSeries2)series[k]).Values2().GetPoint(index);
					if (other != null)
					{
						total += Math.Abs(other.Value());
					}
				}

				// A category whose values are all zero or missing gets a null entry and no marker.
				if (total == 0d)
				{
					row.Add(null);
					continue;
				}

				// Example: stacked 30 of total 60 is 50%; on an axis spanning 100 drawn 200 high
				// that is 100 pixels.
				float height = (float)Math.Abs(stacked) * 100f / (float)total / (float)(valueAxis.Max() - valueAxis.Min()) * bounds.Height;
				ValueSeries errorBars = group.Path();
				PointF anchor = new PointF(xPosition, zeroY);
				double plus = 0d;
				double minus = 0d;
				float plusHeight = 0f;
				float minusHeight = 0f;

				if (errorBars != null && !point.IsEmpty())
				{
					switch (errorBars.ValueType())
					{
					case LabelMode.Custom:
					{
						double custom = 0d;
						// If a conversion throws, the exception is logged and custom keeps its
						// prior value: 0 for plus, and the plus value for minus.
						try
						{
							custom = errorBars.PlusValues().Count > index ? Convert.ToDouble(errorBars.PlusValues()[index]) : 0d;
						}
						catch (Exception ex)
						{
							GraphicsUtils.LogException(ex);
						}
						plus = custom;
						try
						{
							custom = errorBars.MinusValues().Count > index ? Convert.ToDouble(errorBars.MinusValues()[index]) : 0d;
						}
						catch (Exception ex)
						{
							GraphicsUtils.LogException(ex);
						}
						minus = custom;
						break;
					}
					case LabelMode.FixedValue:
						plus = errorBars.Amount();
						minus = plus;
						break;
					case LabelMode.Percentage:
						// Example: Amount 10 and value -40 give plus and minus of 4.
						plus = errorBars.Amount() * Math.Abs(value) / 100d;
						minus = plus;
						break;
					}

					// Error amounts are rescaled to percent of the total so they share the point
					// height's scale.
					minus = total != 0d ? minus * 100d / total : 0d;
					plus = total != 0d ? plus * 100d / total : 0d;
					plusHeight = (float)plus / (float)(valueAxis.Max() - valueAxis.Min()) * bounds.Height;
					minusHeight = (float)minus / (float)(valueAxis.Max() - valueAxis.Min()) * bounds.Height;

					// The anchor moves from the zero line to the point's end, mirroring the
					// yPosition choice below.
					if (valueAxis.IsReversed())
					{
						if (value < 0d)
						{
							anchor.Y -= height;
						}
						else
						{
							anchor.Y += height;
						}
					}
					else if (value < 0d)
					{
						anchor.Y += height;
					}
					else
					{
						anchor.Y -= height;
					}
				}

				if (errorBars != null && current.Equals(group) && !point.IsEmpty())
				{
					errorBars.AddPosition(anchor, plusHeight, minusHeight);
				}

				float yPosition;
				if (valueAxis.IsReversed())
				{
					yPosition = value < 0d ? zeroY - height : zeroY + height;
				}
				else
				{
					yPosition = value < 0d ? zeroY + height : zeroY - height;
				}

				PointF location = new PointF(xPosition, yPosition);
				// Points are kept in ascending X order: each is inserted before the first non-null
				// point to its right, skipping nulls, or appended.
				if (row.Count == 0)
				{
					row.Add(location);
				}
				else
				{
					int insertAt = 0;
					for (; insertAt < row.Count; insertAt++)
					{
						if (row[insertAt] != null && location.X < ((PointF)row[insertAt]).X)
						{
							row.Insert(insertAt, location);
							break;
						}
					}
					if (insertAt == row.Count)
					{
						row.Add(location);
					}
				}

				// Other series only supply rows for the high-low and up/down bar pass.
				if (!current.Equals(group))
				{
					continue;
				}

				if (hasDropLines)
				{
					StrokeDrawing.DrawSegment(context, xPosition, yPosition, xPosition, baseline, dropLineFormat);
				}
				ParagraphLayout.DrawBulletGlyph(context, xPosition, yPosition, point.Marker(), (float)point.Marker().Size());
				if (!point.IsEmpty())
				{
					result.Add(new object[]
					{
						seriesIndex,
						index,
						location,
						categoryAxis
					});
				}
			}

			if (current.Equals(group))
			{
				RenderPathSegments(context, current, row, pen, bounds);
			}
			rows.Add(row);
		}

		// For each category, the scan collects the largest and smallest screen Y across rows plus
		// the first and last rows' Y.
		for (int index = 0; index < categoryCount; index++)
		{
			bool hasMax = false;
			bool hasMin = false;
			float maxY = 0f;
			float minY = 0f;
			float lineX = 0f;
			bool hasFirst = false;
			bool hasLast = false;
			float firstY = 0f;
			float lastY = 0f;

			for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
			{
				ArrayList row = (ArrayList)rows[rowIndex];
				if (row.Count <= index || row[index] == null)
				{
					continue;
				}

				PointF location = (PointF)row[index];
				lineX = location.X;
				// The first point fills maxY; the second decides which of the two becomes minY;
				// later points only widen the range.
				if (!hasMax)
				{
					maxY = location.Y;
					hasMax = true;
				}
				else if (hasMin)
				{
					if (maxY < location.Y)
					{
						maxY = location.Y;
					}
					if (minY > location.Y)
					{
						minY = location.Y;
					}
				}
				else if (maxY < location.Y)
				{
					minY = maxY;
					maxY = location.Y;
					hasMin = true;
				}
				else
				{
					minY = location.Y;
					hasMin = true;
				}

				// The first and the last row supply the open and close values for the up/down bar.
				if (rowIndex == 0)
				{
					firstY = location.Y;
					hasFirst = true;
				}
				else if (rowIndex == rows.Count - 1)
				{
					lastY = location.Y;
					hasLast = true;
				}
			}

			// High-low lines need Reversed() to be true, two distinct points, and FitWithin to
			// succeed on the clipped segment.
			if (group.Reversed() && hasMax && hasMin && FitWithin(bounds, ref lineX, ref maxY, ref lineX, ref minY))
			{
				StrokeDrawing.DrawSegment(context, lineX, maxY, lineX, minY, highLowFormat);
			}

			if (group.MinDelay() && hasFirst && hasLast)
			{
				// Example: categoryWidth 100 with gap 150% gives 100 / 2.5 = 40 pixels.
				int barWidth = (int)(categoryWidth / (1f + gapRatio));
				RectangleF bar = default(RectangleF);
				// A first-row Y at or above the last-row Y on screen draws with the down-bar
				// style, otherwise the up-bar style; the bar spans between the two Ys.
				if (firstY <= lastY)
				{
					bar.Width = (float)barWidth;
					bar.Height = lastY - firstY;
					bar.X = lineX - bar.Width / 2f;
					bar.Y = firstY;
					DrawCellBackground(context, downBarStyle, bar);
				}
				else
				{
					bar.Width = (float)barWidth;
					bar.Height = firstY - lastY;
					bar.X = lineX - bar.Width / 2f;
					bar.Y = lastY;
					DrawCellBackground(context, upBarStyle, bar);
				}
			}
		}

		return result;
	}
}
