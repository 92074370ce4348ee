/*
 * Draws the labels along an axis line: it gets the line's two end points, shifts the line by the
 * distance between where the scale crosses and its low end, splits the line into equal steps, and
 * places one text box for each label next to its step. Label text and color come from the axis
 * text format, or from the first matching custom label item when custom labels are on. Where each
 * box goes depends on whether the line is flat, nearly flat or steep, and on the signs of the step
 * vector. The outline is drawn last, after every label.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct LabelLayout3
{
	//this method is called when rendering the labels of a value axis
	private static void RenderLabels(RenderContext2 context, ValueAxis axis)
	{
		ChartModel2 source = axis.GetDataSource();
		source.GetPlotArea();
		PointF[] points = GeometryHelper2.GetAxisPoints(source);
		bool atMinimum = false;
		// Kept for the branch that places labels above the line, which is skipped when the scale
		// crosses at its minimum.
		if (source.GetValueScale().Minimum() == source.GetValueScale().CrossesAt())
			atMinimum = true;

		// Distance from the crossing value to the scale's low end, measured from Maximum when the
		// scale is reversed; for example min 0, max 100 and crosses at 25 gives 25.
		double distance;
		if (source.GetValueScale().IsReversed())
			distance = source.GetValueScale().Maximum() - source.GetValueScale().CrossesAt();
		else
			distance = source.GetValueScale().CrossesAt() - source.GetValueScale().Minimum();
		// Turns that distance into pixels of plot height, truncated to int: 25 of 100 on a
		// 200-pixel plot gives 50.
		int offset = (int)(distance / (source.GetValueScale().Maximum() - source.GetValueScale().Minimum()) * source.GetPlotArea().GetHeight());
		if (offset != 0)
			LineDrawer.DrawLine(context, points[0].X, points[0].Y - offset, points[1].X, points[1].Y - offset, axis.GetLineFormat());
		if (source.GetCrossIndex() >= 0)
			LineDrawer.DrawLine(context, points[0].X, points[0].Y, points[1].X, points[1].Y, axis.GetLineFormat());
		// With NextTo orientation the label points follow the shifted line, not the unshifted one.
		if (axis.GetOrientation() == Orientation.NextTo)
		{
			points[0].Y -= offset;
			points[1].Y -= offset;
		}

		source.GetLabelSettings();
		TextFormat textFormat = axis.GetTextFormat();
		ArrayList customLabels = source.GetLabelSettings().GetCustomLabels();
		float gap = axis.GetTextFormat().GetOffset();

		double angle;
		// A vertical line is set to pi/2 so Atan never divides by zero; otherwise Abs keeps the
		// angle between 0 and pi/2.
		if (points[1].X == points[0].X)
			angle = Math.PI / 2;
		else
			angle = Math.Atan(Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
		int degrees = MathUtil.Round(180d * angle / Math.PI);
		bool nearHorizontal = false;
		if (degrees <= MathUtil.AngleThreshold)
			nearHorizontal = true;

		int maximum = (int)axis.Maximum();
		int minimum = (int)axis.Minimum();
		SeriesRange range = axis.GetRange();
		bool crossBetween = axis.IsCrossBetween() || source.IsCrossBetween();

		int intervals;
		// Cross-between uses one interval more than the category count; the other path forces at
		// least one, so the step division below never divides by zero.
		if (crossBetween)
		{
			intervals = CountCategories(range, maximum, minimum, axis.GetDataSource().GetCategoryMode()) + 1;
		}
		else
		{
			intervals = CountCategories(range, maximum, minimum, axis.GetDataSource().GetCategoryMode());
			if (intervals == 0)
				intervals = 1;
		}

		// Step vector per interval: a line from x 0 to 300 with 3 intervals gives stepX 100.
		float stepX = (points[1].X - points[0].X) / intervals;
		float stepY = (points[1].Y - points[0].Y) / intervals;
		ArrayList labels = axis.Labels;
		for (int index = 0; index < labels.Count; index++)
		{
			int labelIndex = index;
			// On a reversed axis the text is taken from the end of the list, but positions still
			// use index, so the first slot shows the last label.
			if (axis.IsReversed())
				labelIndex = labels.Count - 1 - index;
			object value = axis.Labels[labelIndex];
			Color color = textFormat.GetColor();
			string text = FormatLabel(axis, value);
			color = TextFormatter2.Format(value, textFormat.GetNumberFormat(), color);

			if (textFormat.HasCustomLabels() && source.GetLabelSettings().UseCustomLabels)
			{
				foreach (LabelItem item in customLabels)
				{
					if (ListHelper.ToIndex(item.GetIndex(), source.GetCategoryMode()) == Convert.ToInt32(value))
					{
						string numberFormat = item.GetNumberFormat();
						bool sourceLinked = item.IsSourceLinked();
						text = TextFormatter2.Format(value, numberFormat, sourceLinked);
						color = TextFormatter2.Format(value, numberFormat, color);
						break;
					}
				}
			}

			// With no orientation the text and color are still worked out, but no box is placed or
			// drawn.
			if (axis.GetOrientation() == Orientation.None)
				continue;

			RectangleF bounds = RectangleF.Empty;
			Alignment horizontalAlignment = Alignment.Center;
			Alignment verticalAlignment = Alignment.Center;

			if (source.GetCrossIndex() >= 0)
			{
				if (points[0].Y == points[1].Y)
				{
					// Centers the box on the step midpoint and puts it gap below the line: index
					// 1, stepX 100, width 40 gives X = x0 + 130.
					bounds.X = points[0].X + index * stepX + stepX / 2f - axis.LabelWidth / 2f;
					bounds.Y = points[0].Y + gap;
					verticalAlignment = Alignment.Top;
					// Without cross-between, labels move back half a step, from step midpoints
					// onto step boundaries.
					if (!crossBetween)
						bounds.X -= stepX / 2f;
					bounds.Width = axis.LabelWidth;
					bounds.Height = axis.LabelHeight;
				}
				else
				{
					if (nearHorizontal)
					{
						bounds.X = points[0].X + index * stepX + stepX / 2f - axis.LabelWidth / 2f;
						bounds.Y = points[0].Y + index * stepY + stepY / 2f;
						bounds.Y += gap;
						verticalAlignment = Alignment.Top;
						bounds.Width = axis.LabelWidth;
						bounds.Height = axis.LabelHeight;
					}
					else
					{
						// Horizontal clearance from a slanted line: half the label height over
						// tan(angle) plus gap over sin(angle); at 45 degrees, height 20 and gap 5
						// it is about 17.1.
						float shift = (float)(axis.LabelHeight / 2f / Math.Tan(angle) + gap / Math.Sin(angle));
						// The signs of the step pick the side of the line: right-aligned boxes end
						// shift pixels left of the midpoint, left-aligned ones start shift pixels
						// right of it.
						if (stepX > 0f && stepY > 0f)
						{
							bounds.X = points[0].X + index * stepX + stepX / 2f - shift - axis.LabelWidth;
							horizontalAlignment = Alignment.Right;
						}
						else if (stepX < 0f && stepY > 0f)
						{
							bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
							horizontalAlignment = Alignment.Left;
						}
						else if (stepX < 0f && stepY < 0f)
						{
							bounds.X = points[0].X + index * stepX + stepX / 2f - shift - axis.LabelWidth;
							horizontalAlignment = Alignment.Right;
						}
						else
						{
							bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
							horizontalAlignment = Alignment.Left;
						}
						bounds.Y = points[0].Y + index * stepY + stepY / 2f - axis.LabelHeight / 2f;
						bounds.Width = axis.LabelWidth;
						bounds.Height = axis.LabelHeight;
					}
					if (!crossBetween)
					{
						bounds.X -= stepX / 2f;
						bounds.Y -= stepY / 2f;
					}
				}
			}
			else if (source.GetCrossIndex() < 0 && !atMinimum && axis.GetOrientation() == Orientation.NextTo)
			{
				if (points[0].Y == points[1].Y)
				{
					bounds.X = points[0].X + index * stepX + stepX / 2f - axis.LabelWidth / 2f;
					bounds.Y = points[0].Y - axis.LabelHeight - gap;
					if (!crossBetween)
						bounds.X -= stepX / 2f;
					bounds.Width = axis.LabelWidth;
					bounds.Height = axis.LabelHeight;
				}
				else
				{
					if (nearHorizontal)
					{
						bounds.X = points[0].X + index * stepX + stepX / 2f - axis.LabelWidth / 2f;
						bounds.Y = points[0].Y + index * stepY + stepY / 2f;
						bounds.Y -= gap;
						bounds.Y -= axis.LabelHeight;
						verticalAlignment = Alignment.Bottom;
						bounds.Width = axis.LabelWidth;
						bounds.Height = axis.LabelHeight;
					}
					else
					{
						float shift = (float)(axis.LabelHeight / 2f / Math.Tan(angle) + gap / Math.Sin(angle));
						if (stepX > 0f && stepY < 0f)
						{
							bounds.X = points[0].X + index * stepX + stepX / 2f - shift - axis.LabelWidth;
							horizontalAlignment = Alignment.Right;
						}
						else if (stepX < 0f && stepY < 0f)
						{
							bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
							horizontalAlignment = Alignment.Left;
						}
						else if (stepX < 0f && stepY > 0f)
						{
							bounds.X = points[0].X + index * stepX + stepX / 2f - shift - axis.LabelWidth;
							horizontalAlignment = Alignment.Right;
						}
						else
						{
							bounds.X = points[0].X + index * stepX + stepX / 2f + shift;
							horizontalAlignment = Alignment.Left;
						}
						bounds.Y = points[0].Y + index * stepY + stepY / 2f - axis.LabelHeight / 2f;
						bounds.Width = axis.LabelWidth;
						bounds.Height = axis.LabelHeight;
					}
					if (!crossBetween)
					{
						bounds.X -= stepX / 2f;
						bounds.Y -= stepY / 2f;
					}
				}
			}

			// A box that neither branch filled stays empty and is skipped, as is any box with zero
			// or negative size.
			if (!bounds.IsEmpty && bounds.Width > 0f && bounds.Height > 0f)
				DrawRotatedText(context, Rectangle.Round(bounds), text, textFormat.GetRotation(), textFormat.GetFont(), color, horizontalAlignment, verticalAlignment);
		}
		// Uses the same offset as the shifted line drawn at the start.
		DrawOutline(context, axis, offset);
	}
}
