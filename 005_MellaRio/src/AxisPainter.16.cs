internal partial struct AxisPainter
{
	/// <summary>
	/// Draws the category axis line(s), then one label per category, then, for a horizontal axis,
	/// the grouped labels below it. It returns early when the owner is hidden and hands depth axes
	/// to DrawLabels2. count is the number of categories, and indexes beyond axis.Values still get
	/// a label with empty text.
	/// </summary>
	internal static void DrawCategoryLabels(RenderContext3 context, AxisRange axis, int count, System.Drawing.Rectangle bounds, bool wrapGroups)
	{
		if (axis.GetMetrics().GetOwner().IsHidden())
		{
			return;
		}
		if (axis.GetDirection() == Direction.Depth)
		{
			DrawLabels2(context, axis);
			return;
		}
		TextMetrics metrics = axis.GetMetrics();
		metrics.GetPlotArea();
		System.Drawing.PointF[] line = CurveGeometry.GetAxisLine(metrics);
		AxisRange valueAxis = metrics.GetValueAxis();
		double maximum = valueAxis.GetMaximum();
		double minimum = valueAxis.GetMinimum();
		double crossesAt = valueAxis.GetCrossesAt();
		bool crossesAtEdge = false;
		// crossesAtEdge is true only when the value axis keeps its default cross position, and it
		// later blocks placing labels above the line.
		if (valueAxis.GetCrossPosition() == valueAxis.GetDefaultCrossPosition())
		{
			crossesAtEdge = true;
		}
		// Turns crossesAt into a distance from the plot bottom in value units: measured from the
		// maximum when the value axis is reversed, from the minimum otherwise. Example: min 10,
		// max 110, crosses at 30 gives 20 unreversed and 80 reversed.
		if (valueAxis.IsReversed())
		{
			crossesAt = maximum - crossesAt;
		}
		else
		{
			crossesAt -= minimum;
		}
		// Pixel distance of the crossing point above the plot bottom. Example: min 0, max 100,
		// crosses at 25, plot height 200 gives 25/100*200 = 50. A zero-width value range (maximum
		// == minimum) gives an offset of zero.
		int offset = (maximum == minimum) ? 0 : (int)(crossesAt / (maximum - minimum) * metrics.GetPlotArea().GetHeight());
		// A nonzero offset draws a second copy of the axis line, moved up by offset pixels to
		// where the value axis crosses.
		if (offset != 0)
		{
			axis.GetLineRenderer().DrawLine(line[0].X, line[0].Y - offset, line[1].X, line[1].Y - offset);
		}
		if (metrics.GetCrossOffset() >= 0)
		{
			axis.GetLineRenderer().DrawLine(line[0].X, line[0].Y, line[1].X, line[1].Y);
		}
		// With LayoutMode2.High, labels are laid out against the shifted line instead of the
		// original one.
		if (axis.GetLayoutMode() == LayoutMode2.High)
		{
			line[0].Y -= offset;
			line[1].Y -= offset;
		}
		metrics.GetCategoryData();
		LabelStyle style = axis.GetLabelStyle();
		System.Collections.ArrayList items = metrics.GetCategoryData().GetItems();
		// gap is the distance from the line to the labels, and tick length plus padding are added
		// whenever the layout mode is not None.
		float gap = axis.GetLabelStyle().GetOffset();
		if (axis.GetLayoutMode() != LayoutMode2.None)
		{
			gap += axis.GetTickLength() + axis.GetLabelPadding();
		}
		bool between = axis.IsBetweenCategories() || metrics.IsCategoryBetween();
		int intervals;
		if (between)
		{
			intervals = count;
		}
		else
		{
			intervals = count - 1;
			if (intervals == 0)
			{
				intervals = 1;
			}
		}
		double angle;
		// angle is the slope of the axis line in radians, from 0 for horizontal to PI/2 for
		// vertical; the vertical case is set directly so the slope never divides by zero.
		if (line[1].X == line[0].X)
		{
			angle = System.Math.PI / 2;
		}
		else
		{
			angle = System.Math.Atan(System.Math.Abs((line[0].Y - line[1].Y) / (line[1].X - line[0].X)));
		}
		// stepX and stepY are the displacement per interval along the line, and they are negative
		// when the line runs leftward or upward.
		float stepX = (line[1].X - line[0].X) / intervals;
		float stepY = (line[1].Y - line[0].Y) / intervals;
		System.Drawing.PointF anchor = System.Drawing.PointF.Empty;
		for (int index = 0; index < count; index++)
		{
			int valueIndex = index;
			// A reversed category axis reads values from the end while positions still use index,
			// so the last value is placed at line[0].
			if (axis.IsReversed())
			{
				valueIndex = count - 1 - index;
			}
			string text = "";
			System.Drawing.Color color = style.GetColor();
			if (valueIndex < axis.Values.Count)
			{
				text = FormatCellText(axis, axis.Values[valueIndex]);
				color = TextFormatter2.ResolveColor(axis.Values[valueIndex], style.GetNumberFormat(), color);
				// When linked to source, each item's format and linked flag replace the axis
				// number format; items shorter than the value list fall back to an empty format
				// and unlinked.
				if (style.IsLinkedToSource() && items.Count > 0)
				{
					string format = valueIndex < items.Count ? ((LabelItem2)items[valueIndex]).GetFormat() : "";
					bool linked = valueIndex < items.Count ? ((LabelItem2)items[valueIndex]).IsLinked() : false;
					text = TextFormatter2.FormatValue(metrics.GetFormatContext(), axis.Values[valueIndex], format, linked);
					color = TextFormatter2.ResolveColor(axis.Values[valueIndex], format, color);
				}
			}
			// Skips every label when the layout mode is None, and otherwise keeps only value
			// indexes divisible by the label interval; with interval 2 this draws indexes 0, 2, 4.
			if (axis.GetLayoutMode() == LayoutMode2.None || valueIndex % axis.GetLabelInterval() != 0)
			{
				continue;
			}
			System.Drawing.RectangleF area = new System.Drawing.RectangleF(0, 0, 0, 0);
			bool useAnchor = false;
			// Placement splits into between or on-tick, then below the line (cross offset >= 0) or
			// above it (negative offset, non-default crossing, High layout), then horizontal,
			// shallow (up to 45 degrees) or steep. If no outer case matches, area stays a zero
			// rectangle at the origin.
			if (between)
			{
				if (metrics.GetCrossOffset() >= 0)
				{
					if (line[0].Y == line[1].Y)
					{
						// Each label fills one interval cell, and for a leftward step the cell
						// starts at index + 1 so X stays its left edge. Example: line X 0, stepX
						// 100, index 2 gives a cell from 200 to 300 and an anchor at 250. This is
						// the only branch that sets useAnchor.
						area.X = stepX < 0 ? line[0].X + (index + 1) * stepX : line[0].X + index * stepX;
						area.Y = line[0].Y + gap;
						area.Width = System.Math.Abs(stepX);
						area.Height = axis.LabelHeight;
						useAnchor = true;
						anchor.X = stepX < 0 ? area.X - stepX / 2 : area.X + stepX / 2;
						anchor.Y = area.Y;
					}
					else if (angle <= System.Math.PI / 4)
					{
						area.X = stepX < 0 ? line[0].X + (index + 1) * stepX : line[0].X + index * stepX;
						area.Y = stepY > 0 ? line[0].Y + (index + 1) * stepY : line[0].Y + index * stepY;
						area.Width = System.Math.Abs(stepX);
						area.Height = axis.LabelHeight;
					}
					else
					{
						area.X = stepY > 0 ? line[0].X + index * stepX : line[0].X + (index + 1) * stepX;
						// On steep lines the label moves sideways by gap * sin(angle): to the
						// right when stepX * stepY <= 0, otherwise to the left by that amount plus
						// the label width. It is then centred vertically in its cell.
						area.X = stepX * stepY <= 0 ? area.X + gap * (float)System.Math.Sin(angle) : area.X - gap * (float)System.Math.Sin(angle) - axis.LabelWidth;
						area.Y = stepY > 0 ? line[0].Y + index * stepY : line[0].Y + (index + 1) * stepY;
						area.Y += (System.Math.Abs(stepY) - axis.LabelHeight) * (float)System.Math.Sin(angle) / 2;
						area.Width = axis.LabelWidth;
						area.Height = axis.LabelHeight;
					}
				}
				else if (metrics.GetCrossOffset() < 0 && !crossesAtEdge && axis.GetLayoutMode() == LayoutMode2.High)
				{
					if (line[0].Y == line[1].Y)
					{
						area.X = stepX > 0 ? line[0].X + index * stepX : line[0].X + (index + 1) * stepX;
						// Above the line, the bottom edge of the label sits gap pixels over the
						// line.
						area.Y = line[0].Y - axis.LabelHeight - gap;
						area.Width = System.Math.Abs(stepX);
						area.Height = axis.LabelHeight;
					}
					else if (angle <= System.Math.PI / 4)
					{
						area.X = stepX < 0 ? line[0].X + (index + 1) * stepX : line[0].X + index * stepX;
						area.Y = stepY < 0 ? line[0].Y + (index + 1) * stepY : line[0].Y + index * stepY;
						area.Y -= axis.LabelHeight;
						area.Width = System.Math.Abs(stepX);
						area.Height = axis.LabelHeight;
					}
					else
					{
						area.X = stepY < 0 ? line[0].X + index * stepX : line[0].X + (index + 1) * stepX;
						area.X = stepX * stepY >= 0 ? area.X + gap * (float)System.Math.Sin(angle) : area.X - gap * (float)System.Math.Sin(angle) - axis.LabelWidth;
						area.Y = stepY < 0 ? line[0].Y + index * stepY : line[0].Y + (index + 1) * stepY;
						area.Y -= (System.Math.Abs(stepY) - axis.LabelHeight) * (float)System.Math.Sin(angle) / 2;
						area.Y -= axis.LabelHeight;
						area.Width = axis.LabelWidth;
						area.Height = axis.LabelHeight;
					}
				}
			}
			else
			{
				if (metrics.GetCrossOffset() >= 0)
				{
					if (line[0].Y == line[1].Y)
					{
						// On-tick labels are centred on their tick, so the cell starts half a step
						// before it. Example: line X 0, stepX 100, index 1 gives a cell from 50 to
						// 150.
						area.X = stepX < 0 ? line[0].X + index * stepX + stepX / 2 : line[0].X + index * stepX - stepX / 2;
						area.Y = line[0].Y + gap;
						area.Width = System.Math.Abs(stepX);
						area.Height = axis.LabelHeight;
					}
					else if (angle <= System.Math.PI / 4)
					{
						area.X = line[0].X + index * stepX - System.Math.Abs(stepX) / 2;
						area.Y = line[0].Y + index * stepY + gap;
						area.Width = System.Math.Abs(stepX);
						area.Height = axis.LabelHeight;
					}
					else
					{
						area.X = line[0].X + index * stepX;
						area.X = stepX * stepY <= 0 ? area.X + gap * (float)System.Math.Sin(angle) : area.X - gap * (float)System.Math.Sin(angle) - axis.LabelWidth;
						area.Y = line[0].Y + index * stepY - axis.LabelHeight / 2;
						area.Width = axis.LabelWidth;
						area.Height = axis.LabelHeight;
					}
				}
				else if (metrics.GetCrossOffset() < 0 && !crossesAtEdge && axis.GetLayoutMode() == LayoutMode2.High)
				{
					if (line[0].Y == line[1].Y)
					{
						area.X = stepX > 0 ? line[0].X + index * stepX - stepX / 2 : line[0].X + index * stepX + stepX / 2;
						area.Y = line[0].Y - axis.LabelHeight - gap;
						area.Width = System.Math.Abs(stepX);
						area.Height = axis.LabelHeight;
					}
					else if (angle <= System.Math.PI / 4)
					{
						area.X = line[0].X + index * stepX - System.Math.Abs(stepX) / 2;
						area.Y = line[0].Y + index * stepY;
						area.Y -= axis.LabelHeight + gap;
						area.Width = System.Math.Abs(stepX);
						area.Height = axis.LabelHeight;
					}
					else
					{
						area.X = stepY < 0 ? line[0].X + index * stepX : line[0].X + index * stepX;
						area.X = stepX * stepY >= 0 ? area.X + gap * (float)System.Math.Sin(angle) : area.X - gap * (float)System.Math.Sin(angle) - axis.LabelWidth;
						area.Y = line[0].Y + index * stepY - axis.LabelHeight / 2;
						area.Width = axis.LabelWidth;
						area.Height = axis.LabelHeight;
					}
				}
			}
			// Labels at 0 or ±90 degrees, or without an anchor, are drawn centred in their cell,
			// with the height replaced by the measured text height. Other angles are drawn around
			// the anchor point, which only horizontal between-mode labels set.
			if (style.GetRotation() == 0 || style.GetRotation() == 90 || style.GetRotation() == -90 || !useAnchor)
			{
				System.Drawing.Size textSize = TextLayoutHelper.MeasureRotatedText(context, text, style.GetRotation(), style.GetFont(), area.Size, TextAlignment.Center, TextAlignment.Center);
				TextLayoutHelper.MeasureTextInBox(context, text, style.GetFont(), new System.Drawing.SizeF(area.Height, area.Width));
				area.Height = textSize.Height;
				DrawRotatedText(context, System.Drawing.Rectangle.Round(area), text, style.GetRotation(), style.GetFont(), color, TextAlignment.Center, TextAlignment.Center);
			}
			else
			{
				DrawAngledText(context, text, anchor, new System.Drawing.SizeF(axis.LabelWidth, axis.LabelHeight), style.GetRotation(), style.GetFont(), color, axis.GetTextAnchor());
			}
		}
		// The axis stroke is rendered after all labels, using the same offset and count.
		RenderStroke(context, axis, offset, count);
		System.Collections.ArrayList[] groups = metrics.GetCategoryData().GetItemGroups();
		metrics.GetValueAxis().IsReversed();
		float baseline = line[0].Y;
		TextAlignment alignment = TextAlignment.Auto;
		// Group labels need groups, at least one item and a layout mode other than None.
		if (groups == null || groups.Length <= 0 || items.Count <= 0 || axis.GetLayoutMode() == LayoutMode2.None)
		{
			return;
		}
		System.Collections.IList firstGroup = groups[0];
		LabelItem2 firstItem = (LabelItem2)firstGroup[0];
		string firstText = TextFormatter2.FormatValue(metrics.GetFormatContext(), firstItem.GetValue(), firstItem.GetFormat(), firstItem.IsLinked());
		TextLayoutHelper.MeasureRotatedText(axis.GetMetrics().GetContext(), firstText, 0, style.GetFont(), new System.Drawing.SizeF(bounds.Width, bounds.Height), TextAlignment.Center, TextAlignment.Center);
		float startX;
		// Group layout starts at the line end that holds category index 0, which is line[1] when
		// the axis is reversed.
		if (axis.IsReversed())
		{
			startX = line[1].X;
		}
		else
		{
			startX = line[0].X;
		}
		// groupTop lies below the baseline by one gap per group level plus one more, and by the
		// label margin. Example: baseline 400, gap 10, 2 groups, margin 5 gives 435.
		float groupTop = baseline + gap * (groups.Length + 1) + axis.LabelMargin;
		float groupBottom = baseline;
		bool centered = false;
		// Group cells are laid out only for a horizontal line, so sloped axes get no group labels.
		if (line[0].Y == line[1].Y)
		{
			LayoutCellColumns(context, groups, startX, groupTop, gap, centered, axis, stepX, style, alignment, groupBottom, bounds, wrapGroups);
		}
	}
}
