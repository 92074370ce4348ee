/*
 * Draws a value axis line and one text label per axis value along a possibly slanted edge of the
 * plot area. DrawLabels gets the edge's end points from PageLayout2, shifts the line to where the
 * axis crosses, and splits the edge into equal slots counted by CalculateDateDifference. It then
 * computes one label rectangle per value, placed on a side chosen by the edge's slope and
 * direction, and passes it to DrawRotatedText. StrokeSegment runs last. Label text comes from
 * FormatCellValue, and a matching source-linked entry in the chart's label formats can replace it.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct DashPainter
{
	private static void DrawLabels(RenderContext context, ValueAxis axis)
	{
		ChartModel chart = axis.GetChart();
		chart.GetPlotArea();
		PointF[] corners = PageLayout2.GetRotatedCorners(chart);
		bool crossesOffMinimum = false;
		// Set when the crossing point differs from the minimum; it is only read again to allow
		// labels above the line when the label offset is negative.
		if (chart.GetValueAxis().GetMinimum() != chart.GetValueAxis().GetCrossesAt())
		{
			crossesOffMinimum = true;
		}
		double distance;
		if (chart.GetValueAxis().IsReversed())
		{
			distance = chart.GetValueAxis().GetMaximum() - chart.GetValueAxis().GetCrossesAt();
		}
		else
		{
			distance = chart.GetValueAxis().GetCrossesAt() - chart.GetValueAxis().GetMinimum();
		}
		// The share of the value range up to the crossing point, scaled to the plot height and
		// truncated. Example: minimum 0, maximum 100, crosses at 25, height 200 gives 25/100*200 =
		// 50.
		int crossOffset = (int)(distance / (chart.GetValueAxis().GetMaximum() - chart.GetValueAxis().GetMinimum()) * chart.GetPlotArea().GetHeight());
		if (crossOffset != 0)
		{
			StrokeDrawer.DrawLineSegment(context, corners[0].X, corners[0].Y - crossOffset, corners[1].X, corners[1].Y - crossOffset, axis.GetLineFormat());
		}
		if (chart.GetLabelOffset() >= 0)
		{
			StrokeDrawer.DrawLineSegment(context, corners[0].X, corners[0].Y, corners[1].X, corners[1].Y, axis.GetLineFormat());
		}
		// The corners are moved only after both lines are drawn, so Low labels are placed along
		// the shifted line.
		if (axis.GetLabelKind() == ItemKind.Low)
		{
			corners[0].Y -= crossOffset;
			corners[1].Y -= crossOffset;
		}
		chart.GetLabelFormats();
		CellStyle5 style = axis.GetLabelStyle();
		ArrayList formats = chart.GetLabelFormats().GetItems();
		float margin = axis.GetLabelStyle().GetMargin();

		double angle;
		// A vertical edge would divide by zero, so its angle is set directly; otherwise the angle
		// lies between 0 and π/2 whatever the edge's direction.
		if (corners[1].X == corners[0].X)
		{
			angle = Math.PI / 2.0;
		}
		else
		{
			angle = Math.Atan((double)Math.Abs((corners[0].Y - corners[1].Y) / (corners[1].X - corners[0].X)));
		}
		// Edges at or below MathUtil.MaxLabelAngle get labels centred on each slot; steeper edges
		// get labels set beside the line.
		int degrees = MathUtil.RoundToInt(180d * angle / Math.PI);
		bool shallow = false;
		if (degrees <= MathUtil.MaxLabelAngle)
		{
			shallow = true;
		}

		int maximum = (int)axis.GetMaximum();
		int minimum = (int)axis.GetMinimum();
		AxisScale baseUnit = axis.GetBaseUnit();
		bool crossBetween;
		if (axis.IsCrossBetween())
		{
			crossBetween = true;
		}
		else
		{
			crossBetween = chart.IsDefaultCrossBetween();
		}

		// In cross-between mode there is one more slot than the difference, so if
		// CalculateDateDifference returns 4 the edge gets 5 slots. Otherwise the count is kept at
		// least 1 so the step division below is safe.
		int count;
		if (crossBetween)
		{
			count = CalculateDateDifference(baseUnit, maximum, minimum, axis.GetChart().IsDate1904()) + 1;
		}
		else
		{
			count = CalculateDateDifference(baseUnit, maximum, minimum, axis.GetChart().IsDate1904());
			if (count == 0)
			{
				count = 1;
			}
		}

		// Per-slot steps along the edge; either can be negative, and their signs choose the
		// branches below.
		float stepX = (float)(corners[1].X - corners[0].X) / count;
		float stepY = (float)(corners[1].Y - corners[0].Y) / count;
		ArrayList values = axis.Values;

		for (int i = 0; i < values.Count; i++)
		{
			int index = i;
			// A reversed axis reads values from the end, but the position still uses i, so the
			// first slot shows the last value.
			if (axis.IsReversed())
			{
				index = values.Count - 1 - i;
			}
			object value = values[index];
			string text = FormatCellValue(axis, value);
			Color color = style.GetFontColor();
			color = TextFormatter.ApplyFormatColor(value, style.GetNumberFormat(), color);

			if (style.IsSourceLinked() && chart.GetLabelFormats().Enabled)
			{
				foreach (LabelItem2 item in formats)
				{
					// The first item whose key, converted with the 1904 flag, equals the value's
					// integer sets both the text and the colour.
					if (LayoutEngine2.ConvertToInt(item.GetKey(), chart.IsDate1904()) == Convert.ToInt32(value))
					{
						string format = item.GetNumberFormat();
						bool linked = item.IsLinked();
						text = TextFormatter.FormatValue(axis.GetChart().GetWorkbook(), value, format, linked);
						color = TextFormatter.ApplyFormatColor(value, format, color);
						break;
					}
				}
			}

			// The text is still formatted for ItemKind.None, but no label is placed.
			if (axis.GetLabelKind() == ItemKind.None)
			{
				continue;
			}

			RectangleF bounds = RectangleF.Empty;
			TextAlignment horizontalAlignment = TextAlignment.Center;
			TextAlignment verticalAlignment = TextAlignment.Center;

			if (chart.GetLabelOffset() >= 0)
			{
				if (corners[0].Y == corners[1].Y)
				{
					// Centre of slot i minus half the label width. Example: X 100, stepX 40, i 2,
					// width 30 gives 100+80+20-15 = 185. Without cross-between, half a step is
					// removed so labels sit on the slot boundaries.
					bounds.X = corners[0].X + i * stepX + stepX / 2f - axis.LabelWidth / 2f;
					bounds.Y = corners[0].Y + margin;
					verticalAlignment = TextAlignment.Top;
					if (!crossBetween)
					{
						bounds.X -= stepX / 2f;
					}
					bounds.Width = axis.LabelWidth;
					bounds.Height = axis.LabelHeight;
				}
				else if (shallow)
				{
					bounds.X = corners[0].X + i * stepX + stepX / 2f - axis.LabelWidth / 2f;
					bounds.Y = corners[0].Y + i * stepY + stepY / 2f;
					bounds.Y += margin;
					verticalAlignment = TextAlignment.Top;
					bounds.Width = axis.LabelWidth;
					bounds.Height = axis.LabelHeight;
					if (!crossBetween)
					{
						bounds.X -= stepX / 2f;
						bounds.Y -= stepY / 2f;
					}
				}
				else
				{
					// Horizontal gap that keeps the label's near corner clear of the slanted line:
					// half the label height over tan(angle), plus the margin over sin(angle).
					float offset = (float)(axis.LabelHeight / 2f / Math.Tan(angle) + margin / Math.Sin(angle));
					// The sign of each step tells which way the edge runs, and that picks the side
					// of the line and the text alignment.
					if (stepX > 0f && stepY > 0f)
					{
						bounds.X = corners[0].X + i * stepX + stepX / 2f - offset - axis.LabelWidth;
						horizontalAlignment = TextAlignment.Right;
					}
					else if (stepX < 0f && stepY > 0f)
					{
						bounds.X = corners[0].X + i * stepX + stepX / 2f + offset;
						horizontalAlignment = TextAlignment.Left;
					}
					else if (stepX < 0f && stepY < 0f)
					{
						bounds.X = corners[0].X + i * stepX + stepX / 2f - offset - axis.LabelWidth;
						horizontalAlignment = TextAlignment.Right;
					}
					else
					{
						bounds.X = corners[0].X + i * stepX + stepX / 2f + offset;
						horizontalAlignment = TextAlignment.Left;
					}
					bounds.Y = corners[0].Y + i * stepY + stepY / 2f - axis.LabelHeight / 2f;
					bounds.Width = axis.LabelWidth;
					bounds.Height = axis.LabelHeight;
					if (!crossBetween)
					{
						bounds.X -= stepX / 2f;
						bounds.Y -= stepY / 2f;
					}
				}
			}
			else if (chart.GetLabelOffset() < 0 && !crossesOffMinimum && axis.GetLabelKind() == ItemKind.Low)
			{
				if (corners[0].Y == corners[1].Y)
				{
					bounds.X = corners[0].X + i * stepX + stepX / 2f - axis.LabelWidth / 2f;
					bounds.Y = corners[0].Y - axis.LabelHeight - margin;
					if (!crossBetween)
					{
						bounds.X -= stepX / 2f;
					}
					bounds.Width = axis.LabelWidth;
					bounds.Height = axis.LabelHeight;
				}
				else if (shallow)
				{
					bounds.X = corners[0].X + i * stepX + stepX / 2f - axis.LabelWidth / 2f;
					bounds.Y = corners[0].Y + i * stepY + stepY / 2f;
					bounds.Y -= margin;
					bounds.Y -= axis.LabelHeight;
					verticalAlignment = TextAlignment.Bottom;
					bounds.Width = axis.LabelWidth;
					bounds.Height = axis.LabelHeight;
					if (!crossBetween)
					{
						bounds.X -= stepX / 2f;
						bounds.Y -= stepY / 2f;
					}
				}
				else
				{
					float offset = (float)(axis.LabelHeight / 2f / Math.Tan(angle) + margin / Math.Sin(angle));
					if (stepX > 0f && stepY < 0f)
					{
						bounds.X = corners[0].X + i * stepX + stepX / 2f - offset - axis.LabelWidth;
						horizontalAlignment = TextAlignment.Right;
					}
					else if (stepX < 0f && stepY < 0f)
					{
						bounds.X = corners[0].X + i * stepX + stepX / 2f + offset;
						horizontalAlignment = TextAlignment.Left;
					}
					else if (stepX < 0f && stepY > 0f)
					{
						bounds.X = corners[0].X + i * stepX + stepX / 2f - offset - axis.LabelWidth;
						horizontalAlignment = TextAlignment.Right;
					}
					else
					{
						bounds.X = corners[0].X + i * stepX + stepX / 2f + offset;
						horizontalAlignment = TextAlignment.Left;
					}
					bounds.Y = corners[0].Y + i * stepY + stepY / 2f - axis.LabelHeight / 2f;
					bounds.Width = axis.LabelWidth;
					bounds.Height = axis.LabelHeight;
					if (!crossBetween)
					{
						bounds.X -= stepX / 2f;
						bounds.Y -= stepY / 2f;
					}
				}
			}

			// Empty bounds from unmatched branches are skipped here.
			if (!bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f)
			{
				DrawRotatedText(context, Rectangle.Round(bounds), text, style.GetRotation(), style.GetFont(), color, horizontalAlignment, verticalAlignment);
			}
		}

		// Called after all labels, with the same crossing offset.
		StrokeSegment(context, axis, crossOffset);
	}
}
