/*
 * Draws a chart's category axis line and lays out and draws one text label per scale value along
 * it. The value axis crossing point is turned into a pixel shift, which can move both the axis
 * line and the labels away from the plot edge. The axis line is split into equal steps from the
 * date or category span. Each label's rectangle is then placed per step, depending on whether
 * labels fill whole intervals or sit centred on ticks, and on the slope of the axis. Segments are
 * drawn last, using the same shift.
 */
using System;
using LanvoDex;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.Tables;
using LanvoDex.Graphics.Fonts;
using MellaRio.Core.Spreadsheet.Charts;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

internal partial struct LabelLayout2
{
	private static void PlaceSegmentLabels(RenderContext2 context, AxisScale scale)
	{
		int index;
		int valueIndex;
		double offset;
		int shift;
		LabelStyle labelStyle;
		string text;
		bool sourceLinked;
		Color color;
		System.Collections.ArrayList items;
		float labelGap;
		ChartModel model;
		PointF[] points;
		string formatCode;
		double angle;
		int maximum;
		int minimum;
		int tickValue;
		bool crossBetween;
		int intervalCount;
		AxisScale2 baseScale;
		int value;
		float stepX;
		float stepY;
		ArrayList values;
		RectangleF bounds;
		model = scale.GetModel();
		model.GetLayout();
		points = Geometry.GetAxisLine(model);
		// Offset is the distance, in value units, from the end the axis starts at to the crossing
		// value; a reversed axis measures it from the maximum.
		if (model.GetValueAxis().IsReversed())
		{
			offset = model.GetValueAxis().GetMaximum() - model.GetValueAxis().GetCrossesAt();
		}
		else
		{
			offset = model.GetValueAxis().GetCrossesAt() - model.GetValueAxis().GetMinimum();
		}
		// Converts the offset into pixels of plot height, e.g. min 0, max 100, crosses at 25 and
		// height 200 give offset 25 and shift 50.
		shift = (int)(offset / (model.GetValueAxis().GetMaximum() - model.GetValueAxis().GetMinimum()) * model.GetLayout().GetHeight());
		if (shift != 0)
		{
			scale.GetLineRenderer().DrawLine(points[0].X, points[0].Y - shift, points[1].X, points[1].Y - shift);
		}
		if (model.GetAxisPosition() >= 0)
		{
			scale.GetLineRenderer().DrawLine(points[0].X, points[0].Y, points[1].X, points[1].Y);
		}
		// Only labels placed next to the axis follow the shifted line; other positions keep the
		// unshifted points.
		if (scale.GetTickLabelPosition() == ValueKind8.NextToAxis)
		{
			points[0].Y -= shift;
			points[1].Y -= shift;
		}
		model.GetCategoryAxis();
		labelStyle = scale.GetLabelStyle();
		items = model.GetCategoryAxis().GetLabelItems();
		labelGap = scale.GetLabelStyle().GetOffset();
		// When tick labels are shown, the gap also clears both tick lengths so text does not
		// overlap the tick marks.
		if (scale.GetTickLabelPosition() != ValueKind8.None)
		{
			labelGap += scale.GetMajorTickSize() + scale.GetMinorTickSize();
		}
		// A vertical line would divide by zero in the slope, so it takes pi/2 directly; otherwise
		// angle is the unsigned slope angle in 0..pi/2.
		if (points[1].X == points[0].X)
		{
			angle = 1.5707963267948966;
		}
		else
		{
			angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
		}
		maximum = (int)scale.GetMaximum();
		minimum = (int)scale.GetMinimum();
		baseScale = scale.GetBaseScale();
		if (scale.IsCategoryMode())
		{
			crossBetween = true;
		}
		else
		{
			crossBetween = model.IsCrossBetween();
		}
		// Interval labels need one more slot than the span, so each value gets its own cell.
		// Tick-centred labels divide the line by the span itself, with a floor of 1 to avoid
		// dividing by zero when min equals max.
		if (crossBetween)
		{
			intervalCount = DateDifference(baseScale, maximum, minimum, scale.GetModel().IsDate1904()) + 1;
		}
		else
		{
			intervalCount = DateDifference(baseScale, maximum, minimum, scale.GetModel().IsDate1904());
			if (intervalCount == 0)
			{
				intervalCount = 1;
			}
		}
		// Signed step per slot; a negative step means the line runs right-to-left or
		// bottom-to-top, and the branches below pick the slot's near edge from that sign.
		stepX = (float)(points[1].X - points[0].X) / intervalCount;
		stepY = (float)(points[1].Y - points[0].Y) / intervalCount;
		values = scale.Values;
		for (index = 0; index < values.Count; index++)
		{
			// On a reversed scale the text and format for slot index come from the mirrored value,
			// while the position still uses index.
			if (scale.IsReversed())
			{
				valueIndex = values.Count - 1 - index;
			}
			else
			{
				valueIndex = index;
			}
			value = Convert.ToInt32(scale.Values[index]);
			tickValue = DateDifference(baseScale, value, minimum, scale.GetModel().IsDate1904());
			text = "";
			color = labelStyle.GetColor();
			if (valueIndex < scale.Values.Count)
			{
				text = FormatCellValue(scale, scale.Values[valueIndex]);
				color = CellRenderer3.ResolveColor(scale.Values[valueIndex], labelStyle.GetNumberFormat(), color);
				// Per-item formats override the scale format. An index beyond the item list gets
				// an empty format code that is not source linked.
				if (labelStyle.UsesItemFormats() && items.Count > 0)
				{
					formatCode = valueIndex < items.Count ? ((LabelItem)items[valueIndex]).GetNumberFormat() : "";
					sourceLinked = valueIndex < items.Count && ((LabelItem)items[valueIndex]).IsSourceLinked();
					text = CellRenderer3.FormatValue(model.GetFormatSettings(), scale.Values[valueIndex], formatCode, sourceLinked);
					color = CellRenderer3.ResolveColor(scale.Values[valueIndex], formatCode, color);
				}
			}
			// Text and colour are resolved even when labels are hidden; only the placement and
			// drawing are skipped.
			if (scale.GetTickLabelPosition() == ValueKind8.None)
			{
				continue;
			}
			// If neither placement branch below applies, the label is drawn into this empty
			// rectangle.
			bounds = new RectangleF(0f, 0f, 0f, 0f);
			// Interval mode spans slot index to index+1, e.g. start X 100 and step 100 put label 1
			// at X 200 with width 100.
			if (crossBetween)
			{
				// A non-negative axis position puts labels below or beside the line, offset by the
				// gap; the next branch places them above it instead.
				if (model.GetAxisPosition() >= 0)
				{
					if (points[0].Y == points[1].Y)
					{
						bounds.X = stepX < 0f ? points[0].X + (index + 1) * stepX : points[0].X + index * stepX;
						bounds.Y = points[0].Y + labelGap;
						bounds.Width = Math.Abs(stepX);
						bounds.Height = scale.LabelHeight;
					}
					else if (angle <= 0.7853981633974483)
					{
						bounds.X = stepX < 0f ? points[0].X + (index + 1) * stepX : points[0].X + index * stepX;
						bounds.Y = stepY > 0f ? points[0].Y + (index + 1) * stepY : points[0].Y + index * stepY;
						bounds.Width = scale.LabelWidth;
						bounds.Height = scale.LabelHeight;
					}
					else
					{
						bounds.X = stepY > 0f ? points[0].X + index * stepX : points[0].X + (index + 1) * stepX;
						// For steep lines the gap is projected horizontally with sin(angle); the
						// sign of stepX*stepY picks the side, and on the left the label width is
						// subtracted so its right edge clears the line.
						bounds.X = stepX * stepY <= 0f ? bounds.X + labelGap * (float)Math.Sin(angle) : bounds.X - labelGap * (float)Math.Sin(angle) - scale.LabelWidth;
						bounds.Y = stepY > 0f ? points[0].Y + index * stepY : points[0].Y + (index + 1) * stepY;
						bounds.Y += (Math.Abs(stepY) - scale.LabelHeight) * (float)Math.Sin(angle) / 2f;
						bounds.Width = scale.LabelWidth;
						bounds.Height = scale.LabelHeight;
					}
				}
				else if (offset != 0.0 && scale.GetTickLabelPosition() == ValueKind8.NextToAxis)
				{
					// Mirror of the branch above for labels on a shifted crossing line: each
					// rectangle sits above the line by its height plus the gap.
					if (points[0].Y == points[1].Y)
					{
						bounds.X = stepX > 0f ? points[0].X + index * stepX : points[0].X + (index + 1) * stepX;
						bounds.Y = points[0].Y - scale.LabelHeight - labelGap;
						bounds.Width = Math.Abs(stepX);
						bounds.Height = scale.LabelHeight;
					}
					else if (angle <= 0.7853981633974483)
					{
						bounds.X = stepX < 0f ? points[0].X + (index + 1) * stepX : points[0].X + index * stepX;
						bounds.Y = stepY < 0f ? points[0].Y + (index + 1) * stepY : points[0].Y + index * stepY;
						bounds.Y -= scale.LabelHeight;
						bounds.Width = scale.LabelWidth;
						bounds.Height = scale.LabelHeight;
					}
					else
					{
						bounds.X = stepY < 0f ? points[0].X + index * stepX : points[0].X + (index + 1) * stepX;
						bounds.X = stepX * stepY >= 0f ? bounds.X + labelGap * (float)Math.Sin(angle) : bounds.X - labelGap * (float)Math.Sin(angle) - scale.LabelWidth;
						bounds.Y = stepY < 0f ? points[0].Y + index * stepY : points[0].Y + (index + 1) * stepY;
						bounds.Y -= (Math.Abs(stepY) - scale.LabelHeight) * (float)Math.Sin(angle) / 2f;
						bounds.Y -= scale.LabelHeight;
						bounds.Width = scale.LabelWidth;
						bounds.Height = scale.LabelHeight;
					}
				}
			}
			else
			{
				if (model.GetAxisPosition() >= 0)
				{
					if (points[0].Y == points[1].Y)
					{
						// Tick-centred labels start half a step before the tick, e.g. start X 100
						// and step 133.3 put label 0 at X 33.3 with width 133.3, centred on 100.
						bounds.X = stepX < 0f ? points[0].X + index * stepX + stepX / 2f : points[0].X + index * stepX - stepX / 2f;
						bounds.Y = points[0].Y + labelGap;
						bounds.Width = Math.Abs(stepX);
						bounds.Height = scale.LabelHeight;
					}
					else if (angle <= 0.7853981633974483)
					{
						bounds.X = points[0].X + index * stepX - Math.Abs(stepX) / 2f;
						bounds.Y = points[0].Y + index * stepY + labelGap;
						bounds.Width = Math.Abs(stepX);
						bounds.Height = scale.LabelHeight;
					}
					else
					{
						bounds.X = points[0].X + index * stepX;
						bounds.X = stepX * stepY <= 0f ? bounds.X + labelGap * (float)Math.Sin(angle) : bounds.X - labelGap * (float)Math.Sin(angle) - scale.LabelWidth;
						// Steep lines centre the label vertically on its tick.
						bounds.Y = points[0].Y + index * stepY - scale.LabelHeight / 2f;
						bounds.Width = scale.LabelWidth;
						bounds.Height = scale.LabelHeight;
					}
				}
				else if (offset != 0.0 && scale.GetTickLabelPosition() == ValueKind8.NextToAxis)
				{
					if (points[0].Y == points[1].Y)
					{
						bounds.X = stepX > 0f ? points[0].X + index * stepX - stepX / 2f : points[0].X + index * stepX + stepX / 2f;
						bounds.Y = points[0].Y - scale.LabelHeight - labelGap;
						bounds.Width = Math.Abs(stepX);
						bounds.Height = scale.LabelHeight;
					}
					else if (angle <= 0.7853981633974483)
					{
						bounds.X = points[0].X + index * stepX - Math.Abs(stepX) / 2f;
						bounds.Y = points[0].Y + index * stepY;
						bounds.Y -= scale.LabelHeight + labelGap;
						bounds.Width = Math.Abs(stepX);
						bounds.Height = scale.LabelHeight;
					}
					else
					{
						bounds.X = stepY < 0f ? points[0].X + index * stepX : points[0].X + index * stepX;
						bounds.X = stepX * stepY >= 0f ? bounds.X + labelGap * (float)Math.Sin(angle) : bounds.X - labelGap * (float)Math.Sin(angle) - scale.LabelWidth;
						bounds.Y = points[0].Y + index * stepY - scale.LabelHeight / 2f;
						bounds.Width = scale.LabelWidth;
						bounds.Height = scale.LabelHeight;
					}
				}
			}
			// Bounds are rounded to whole pixels, and text is centred both ways at the style's
			// rotation.
			DrawRotatedText(context, Rectangle.Round(bounds), text, labelStyle.GetRotation(), labelStyle.GetFont(), color, TextAlignment.Center, TextAlignment.Center);
		}
		// Segments are drawn after the labels, with the same pixel shift as the axis line.
		RenderSegments(context, scale, shift);
	}
}
