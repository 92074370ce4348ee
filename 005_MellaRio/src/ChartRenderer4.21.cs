/*
 * Draws a category axis line and its labels for one chart. The value axis's crossing value is
 * converted into a pixel offset, and the axis line is drawn at that crossing and, for a
 * non-negative chart direction, at its base position. The slope of the axis picks where each label
 * box goes: below or above a flat or nearly flat line, or beside a steeper one. Each item gets an
 * equal slice of the axis, and only items on the label interval are drawn. The styled path is
 * drawn last with the same offset and item count.
 */
using System;
using System.Drawing;

internal partial struct ChartRenderer4
{
	internal static void DrawLabelTree(RenderContext2 context, ChartSeries2 axis)
	{
		if (axis.GetChart().GetArea().IsHidden())
		{
			return;
		}
		ChartModel4 chart = axis.GetChart();
		chart.GetPlotArea();
		PointF[] points = GeometryHelper.GetAxisPoints(chart);
		ChartSeries2 valueAxis = chart.GetValueAxis();
		double maximum = valueAxis.GetMaximum();
		double minimum = valueAxis.GetMinimum();
		double crossesAt = valueAxis.GetCrossesAt();
		bool sameCross = false;
		if (valueAxis.CrossMode() == valueAxis.DefaultCrossMode())
		{
			sameCross = true;
		}
		// Reversed measures the crossing from the maximum, otherwise from the minimum; for
		// example, min 0, max 100, crossesAt 25 and a plot height of 200 give an offset of 50, or
		// 150 when reversed.
		if (valueAxis.IsReversed())
		{
			crossesAt = maximum - crossesAt;
		}
		else
		{
			crossesAt -= minimum;
		}
		// Equal maximum and minimum would divide by zero, so the offset falls back to 0.
		int offset = (maximum == minimum) ? 0 : (int)(crossesAt / (maximum - minimum) * chart.GetPlotArea().GetHeight());
		if (offset != 0)
		{
			LineRenderer.DrawLine(context, points[0].X, points[0].Y - offset, points[1].X, points[1].Y - offset, axis.GetLineOptions());
		}
		if (chart.GetDirection() >= 0)
		{
			LineRenderer.DrawLine(context, points[0].X, points[0].Y, points[1].X, points[1].Y, axis.GetLineOptions());
		}
		// Moving both end points makes every label below follow the shifted line instead of the
		// base line.
		if (axis.GetPosition() == ValueKind8.NextToAxis)
		{
			points[0].Y -= offset;
			points[1].Y -= offset;
		}
		chart.GetDataLabels();
		TextStyle style = axis.GetTextStyle();
		chart.GetDataLabels().IsVisible();
		float distance = axis.GetTextStyle().GetOffset();
		double angle;
		// A vertical axis would divide by zero, so it is set straight to 90 degrees; the absolute
		// slope keeps the angle between 0 and 90 degrees.
		if (points[1].X == points[0].X)
		{
			angle = Math.PI / 2.0;
		}
		else
		{
			angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
		}
		int degrees = MathHelper.RoundToInt(180d * angle / Math.PI);
		bool nearlyHorizontal = false;
		if (degrees <= MathHelper.HorizontalAngleLimit)
		{
			nearlyHorizontal = true;
		}
		// Each item gets an equal slice; from X 100 to 300 with 4 items stepX is 50, so item 1 is
		// centred at 100 + 50 + 25 = 175.
		float stepX = (float)(points[1].X - points[0].X) / axis.Items.Count;
		float stepY = (float)(points[1].Y - points[0].Y) / axis.Items.Count;
		for (int index = 0; index < axis.Items.Count; index++)
		{
			int itemIndex = index;
			if (axis.IsReversed())
			{
				// Reversing only swaps which item's text goes into a slot; slot positions still
				// walk from points[0].
				itemIndex = axis.Items.Count - 1 - index;
			}
			string text = "";
			text = FormatCellValue(axis, axis.Items[itemIndex]);
			// The interval test uses the item index, so an interval of 2 labels items 0, 2, 4 and
			// so on.
			if (axis.GetPosition() == ValueKind8.None || itemIndex % axis.GetLabelInterval() != 0)
			{
				continue;
			}
			RectangleF bounds = RectangleF.Empty;
			TextAlignment horizontal = TextAlignment.Center;
			TextAlignment vertical = TextAlignment.Center;
			float center = points[0].X + index * stepX + stepX / 2f;
			if (chart.GetDirection() >= 0)
			{
				if (points[0].Y == points[1].Y)
				{
					bounds.X = center - axis.LabelWidth / 2f;
					bounds.Y = points[0].Y + distance;
					vertical = TextAlignment.Top;
					bounds.Width = axis.LabelWidth;
					bounds.Height = axis.LabelHeight;
				}
				else if (nearlyHorizontal)
				{
					bounds.X = center - axis.LabelWidth / 2f;
					bounds.Y = points[0].Y + index * stepY + stepY / 2f;
					bounds.Y += distance;
					vertical = TextAlignment.Top;
					bounds.Width = axis.LabelWidth;
					bounds.Height = axis.LabelHeight;
				}
				else
				{
					// This is the horizontal distance that keeps a box, vertically centred on the
					// slot, the given distance clear of the sloped line; at 90 degrees the first
					// term is near zero and the shift equals distance.
					float shift = (float)(axis.LabelHeight / 2f / Math.Tan(angle) + distance / Math.Sin(angle));
					// The box goes left of the line and is right-aligned when stepX and stepY
					// share a sign, and right of the line and left-aligned otherwise.
					if (stepX > 0f && stepY > 0f)
					{
						bounds.X = center - shift - axis.LabelWidth;
						horizontal = TextAlignment.Right;
					}
					else if (stepX < 0f && stepY > 0f)
					{
						bounds.X = center + shift;
						horizontal = TextAlignment.Left;
					}
					else if (stepX < 0f && stepY < 0f)
					{
						bounds.X = center - shift - axis.LabelWidth;
						horizontal = TextAlignment.Right;
					}
					else
					{
						bounds.X = center + shift;
						horizontal = TextAlignment.Left;
					}
					bounds.Y = points[0].Y + index * stepY + stepY / 2f - axis.LabelHeight / 2f;
					bounds.Width = axis.LabelWidth;
					bounds.Height = axis.LabelHeight;
				}
			}
			else if (!sameCross && axis.GetPosition() == ValueKind8.NextToAxis)
			{
				if (points[0].Y == points[1].Y)
				{
					bounds.X = center - axis.LabelWidth / 2f;
					bounds.Y = points[0].Y - axis.LabelHeight - distance;
					bounds.Width = axis.LabelWidth;
					bounds.Height = axis.LabelHeight;
				}
				else if (nearlyHorizontal)
				{
					bounds.X = center - axis.LabelWidth / 2f;
					bounds.Y = points[0].Y + index * stepY + stepY / 2f;
					bounds.Y -= distance;
					bounds.Y -= axis.LabelHeight;
					vertical = TextAlignment.Bottom;
					bounds.Width = axis.LabelWidth;
					bounds.Height = axis.LabelHeight;
				}
				else
				{
					float shift = (float)(axis.LabelHeight / 2f / Math.Tan(angle) + distance / Math.Sin(angle));
					if (stepX > 0f && stepY < 0f)
					{
						bounds.X = center - shift - axis.LabelWidth;
						horizontal = TextAlignment.Right;
					}
					else if (stepX < 0f && stepY < 0f)
					{
						bounds.X = center + shift;
						horizontal = TextAlignment.Left;
					}
					else if (stepX < 0f && stepY > 0f)
					{
						bounds.X = center - axis.LabelWidth - shift;
						horizontal = TextAlignment.Right;
					}
					else
					{
						bounds.X = center + shift;
						horizontal = TextAlignment.Left;
					}
					bounds.Y = points[0].Y + index * stepY + stepY / 2f - axis.LabelHeight / 2f;
					bounds.Width = axis.LabelWidth;
					bounds.Height = axis.LabelHeight;
				}
			}
			// A box left empty by the branches above, for example with a negative direction and no
			// axis-side placement, or one with zero label size, draws nothing.
			if (!bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f)
			{
				// Rectangle.Round rounds the floating box to whole pixels before drawing.
				DrawRotatedText(context, Rectangle.Round(bounds), text, style.GetRotation(), style.GetFont(), style.GetColor(), horizontal, vertical);
			}
		}
		DrawStyledPath(context, axis, offset, axis.Items.Count);
	}
}
