/*
 * Draws a horizontal category axis inside `bounds`: the axis line at `axisPosition`, one label per
 * category, major and minor tick marks, and then the multi-level category labels. `DrawTree` works
 * out where labels go from `axis.pcj` and `flipped`, then walks the categories once, drawing text
 * and ticks as it goes. `DrawLeftBranch` and `DrawRightBranch` draw one vertical tick at an x
 * position. They choose which side of the axis line it runs to from a `FillKind3`, `flipped` and
 * `ResolveLabelStyle(axis).pcl`. The methods share no state; each call works only from its
 * arguments.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLabelLayout3
{
	internal static void DrawTree(RenderContext3 context, ValueAxis axis, bool flipped, float axisPosition, Rectangle bounds, int count, bool layoutFlag)
	{
		if (MathUtil.avmu(bounds))
		{
			return;
		}
		// A Custom label position hands the whole job to `LayoutLabels`, so no axis line, ticks or
		// level labels are drawn here.
		if (axis.__n4e07408562bedb8b60ce05c1() == LabelPosition.Custom)
		{
			LayoutLabels(context, axis, flipped, axisPosition, bounds);
			return;
		}
		PenFactory.amif(context, bounds.X, axisPosition, bounds.Right, axisPosition, axis.pcz());
		float labelTop = 0f;
		TextAlignment alignment = TextAlignment.Default;
		// The label gap starts from the text style value. When labels are shown it grows by both
		// tick lengths, so the text clears ticks on either side of the line.
		float offset = axis.pdc().rdl();
		if (axis.pcj != 0)
		{
			float fontSize = axis.pdc().__n5feceb66ffc86f38d952786c().Size;
			offset += ffs(fontSize) + fft(fontSize);
		}
		float textTop = 0f;
		// `pcj` 1 puts labels below `bounds`, 2 above `bounds`, and 3 against the axis line
		// itself. Any other nonzero value leaves both tops at 0.
		if (axis.pcj == 1)
		{
			labelTop = bounds.Bottom + offset;
			textTop = bounds.Bottom + offset;
		}
		else if (axis.pcj == 2)
		{
			alignment = TextAlignment.Near;
			// Above the plot, `labelTop` is raised by one label height (`pce`) so the box ends at
			// the gap. `textTop` keeps the gap edge, and Near alignment is used.
			labelTop = bounds.Y - offset - axis.pce;
			textTop = bounds.Y - offset;
		}
		else if (axis.pcj == 3)
		{
			// At the axis line, a flipped axis puts labels above the line, mirroring case 2;
			// otherwise they go below it.
			if (flipped)
			{
				labelTop = axisPosition - offset - axis.pce;
				textTop = axisPosition - offset;
				alignment = TextAlignment.Near;
			}
			else
			{
				labelTop = axisPosition + offset;
				textTop = axisPosition + offset;
			}
		}
		ChartModel2 model = axis.pcx();
		model.cxl();
		TextStyle2 style = axis.pdc();
		ArrayList labels;
		ArrayList[] levels;
		// A nonzero `pcy()` selects the `atje`/`atjh` label and level lists; zero selects
		// `atjc`/`atjg`.
		if ((int)axis.pcy() != 0)
		{
			labels = model.cxl().atje();
			levels = model.cxl().atjh();
		}
		else
		{
			labels = model.cxl().atjc();
			levels = model.cxl().atjg();
		}
		// Category text formatting is used when the style flag is set and labels exist, or when
		// there are level groups to go with the labels.
		bool useCategoryText = false;
		if (style.__n4e07408562bedb8b60ce05c1() && labels.Count > 0)
		{
			useCategoryText = true;
		}
		if (levels != null && levels.Length > 0 && labels.Count > 0)
		{
			useCategoryText = true;
		}
		int divisions;
		// With either flag set, each category gets its own slot of width `step`. Otherwise the
		// categories sit on the `count - 1` gaps between them, with at least 1 gap to avoid
		// dividing by zero.
		if (axis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
		{
			divisions = count;
		}
		else
		{
			divisions = count - 1;
			if (divisions == 0)
			{
				divisions = 1;
			}
		}
		double step = (double)bounds.Width / (double)divisions;
		SizeF labelSize = new SizeF(axis.pcf, axis.pce);
		float lastMajor = -1f;
		float lastMinor = -1f;
		for (int index = 0; index < count; index++)
		{
			// Example with Width 400 and count 4. With a flag set, `step` is 100 and label centres
			// fall at X+50, X+150 and so on, between ticks. Without one, `step` is 133.3 and `end`
			// is pulled back half a step, which centres labels on X, X+133.3 and so on.
			double end = (index + 1) * step;
			if (!axis.__n5feceb66ffc86f38d952786c() && !axis.pcx().__n624b60c58c9d8bfb6ff1886c())
			{
				end -= step / 2d;
			}
			float tickPosition;
			float labelLeft;
			float textCenter;
			// A reversed axis measures every position from the right edge, so category 0 sits at
			// the right.
			if (axis.__n2c624232cdd221771294dfbb())
			{
				tickPosition = (float)(bounds.X + bounds.Width - (index + 1) * step);
				labelLeft = (float)(bounds.X + bounds.Width - end);
				textCenter = (float)(bounds.X + bounds.Width - end + step / 2d);
			}
			else
			{
				tickPosition = (float)(bounds.X + (index + 1) * step);
				labelLeft = (float)(bounds.X + end - step);
				textCenter = (float)(bounds.X + end - step / 2d);
			}
			// A label is drawn only when labels are enabled, `index` falls on the label interval,
			// and a value exists in `pci` for it.
			if (axis.pcj != 0 && index % axis.__n535fa30d7e25dd8a49f15367() == 0 && index < axis.pci.Count)
			{
				string text = "";
				Color color = style.__n6b86b273ff34fce19d6b804e();
				if (useCategoryText)
				{
					// The format and linked flag come from the matching data point. They fall back
					// to empty and false when there are fewer points than categories.
					string format = index < labels.Count ? ((ChartDataPoint2)labels[index]).__nd4735e3a265e16eee03f5971() : "";
					bool linked = index < labels.Count ? ((ChartDataPoint2)labels[index]).__n6b86b273ff34fce19d6b804e() : false;
					text = TableCellPainter.FormatValue(axis.pci[index], format, linked);
					color = TableCellPainter.ParseColorValue(axis.pci[index], format, color);
				}
				else
				{
					text = FormatAxisValue(axis, axis.pci[index]);
					color = TableCellPainter.ParseColorValue(axis.pci[index], style.__nd4735e3a265e16eee03f5971(), color);
				}
				float textHeight = axis.pce;
				Size measured = TextMeasurer.vcw(context, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), labelSize, TextAlignment.Center, TextAlignment.Center);
				// The box keeps the full label height `pce` unless the measured text is shorter.
				if (measured.Height < axis.pce)
				{
					textHeight = measured.Height;
				}
				RectangleF labelRect = new RectangleF((float)(labelLeft + step / 2d - axis.pcf / 2f), labelTop, axis.pcf, textHeight);
				int rotation = style.__nef2d127de37b942baad06145();
				Font font = style.__n5feceb66ffc86f38d952786c();
				// Only 0 and ±90 degrees use a box layout. Any other angle is drawn around
				// (`textCenter`, `textTop`) by `DrawTrimmedText`.
				if (rotation == 0 || rotation == 90 || rotation == -90)
				{
					TextAlignment horizontal = TextAlignment.Center;
					TextAlignment vertical = TextAlignment.Center;
					if (rotation == 90 || rotation == -90)
					{
						Size rotatedSize = TextMeasurer.vcw(context, text, rotation, font, labelRect.Size, horizontal, vertical);
						SizeF textSize = TextMeasurer.vcx(context, text, font, new SizeF(labelRect.Height, labelRect.Width));
						RectangleF rotatedRect = new RectangleF((float)(labelLeft + step / 2d - rotatedSize.Width / 2), labelTop, (float)rotatedSize.Width, (float)rotatedSize.Height);
						// The rotated box is moved up by half the difference between its height
						// and the text length, so the text starts at the same top as unrotated
						// labels.
						rotatedRect.Y -= (rotatedSize.Height - textSize.Width) / 2f;
						DrawLabel(context, Rectangle.Round(rotatedRect), text, rotation, font, color, horizontal, vertical);
					}
					else
					{
						DrawLabel(context, Rectangle.Round(labelRect), text, rotation, font, color, horizontal, vertical);
					}
				}
				else
				{
					DrawTrimmedText(context, text, new PointF(textCenter, textTop), new SizeF(axis.pcf, textHeight), rotation, font, color, axis.pcr());
				}
			}
			// Loop ticks sit at `(index + 1) * step`, so the tick at the starting edge is drawn
			// separately on the first pass.
			if (index == 0)
			{
				float edge = axis.__n2c624232cdd221771294dfbb() ? bounds.Right : bounds.X;
				if (edge >= bounds.X && edge <= bounds.X + bounds.Width)
				{
					DrawLeftBranch(context, axis, flipped, edge, axisPosition, bounds);
				}
				float edgeMinor = edge;
				if (axis.__n2c624232cdd221771294dfbb())
				{
					// The minor tick sits half a major interval from the edge, on the side away
					// from the categories. The strict bounds test below drops it when it lands
					// outside or exactly on a border.
					edgeMinor += (float)(step * axis.__nb7a56873cd771f2c446d369b() / 2d);
				}
				else
				{
					edgeMinor -= (float)(step * axis.__nb7a56873cd771f2c446d369b() / 2d);
				}
				if (edgeMinor > bounds.X && edgeMinor < bounds.X + bounds.Width)
				{
					DrawRightBranch(context, axis, flipped, edgeMinor, axisPosition, bounds);
				}
			}
			// Major ticks fall after every `__nb7a56873cd771f2c446d369b()` categories. A tick
			// closer to the previous one than half the value read through `pcz()` is skipped, so
			// near-duplicates are not drawn twice.
			if ((index + 1) % axis.__nb7a56873cd771f2c446d369b() == 0)
			{
				if (tickPosition >= bounds.X && tickPosition <= bounds.X + bounds.Width && Math.Abs(lastMajor - tickPosition) > (float)axis.pcz().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c() / 2f)
				{
					DrawLeftBranch(context, axis, flipped, tickPosition, axisPosition, bounds);
					lastMajor = tickPosition;
				}
				// Each minor tick lies half a major interval back from its major tick, toward the
				// start of the axis.
				float minorPosition = tickPosition;
				if (axis.__n2c624232cdd221771294dfbb())
				{
					minorPosition += (float)(step * axis.__nb7a56873cd771f2c446d369b() / 2d);
				}
				else
				{
					minorPosition -= (float)(step * axis.__nb7a56873cd771f2c446d369b() / 2d);
				}
				if (minorPosition > bounds.X && minorPosition < bounds.X + bounds.Width && Math.Abs(lastMinor - minorPosition) > (float)axis.pcz().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c() / 2f)
				{
					DrawRightBranch(context, axis, flipped, minorPosition, axisPosition, bounds);
					lastMinor = minorPosition;
				}
			}
		}
		// The level labels need level groups, category labels, and label drawing turned on.
		if (levels == null || levels.Length <= 0 || labels.Count <= 0 || axis.pcj == 0)
		{
			return;
		}
		// The levels are pushed beyond the first row of labels by one gap per level plus one. For
		// example, 2 levels with a gap of 5 give 15.
		float levelOffset = (levels.Length + 1) * offset;
		IList firstLevel = levels[0];
		ChartDataPoint2 firstPoint = (ChartDataPoint2)firstLevel[0];
		string firstText = TableCellPainter.FormatValue(firstPoint.__n5feceb66ffc86f38d952786c(), firstPoint.__nd4735e3a265e16eee03f5971(), firstPoint.__n6b86b273ff34fce19d6b804e());
		Size firstSize = TextMeasurer.vcw(axis.pcx().__n0b918943df0962bc7a1824c0(), firstText, 0, style.__n5feceb66ffc86f38d952786c(), new SizeF(bounds.Width, bounds.Height), TextAlignment.Center, TextAlignment.Center);
		float levelPosition = 0f;
		bool upward = true;
		if (axis.pcj == 1)
		{
			labelTop = bounds.Bottom + levelOffset + axis.pcd;
			levelPosition = bounds.Bottom;
			upward = false;
		}
		else if (axis.pcj == 2)
		{
			labelTop = bounds.Y - levelOffset - axis.pcd;
			levelPosition = bounds.Y;
			upward = true;
		}
		else if (axis.pcj == 3)
		{
			if (flipped)
			{
				// At the axis line, `labelTop` is corrected by the height of the first level's
				// first label. This keeps that row on the correct side of the line.
				labelTop = axisPosition - levelOffset - axis.pcd + firstSize.Height;
				upward = true;
			}
			else
			{
				labelTop = axisPosition + levelOffset + axis.pcd - firstSize.Height;
				upward = false;
			}
			levelPosition = axisPosition;
		}
		float levelStart = axis.__n2c624232cdd221771294dfbb() ? bounds.Right : bounds.X;
		LayoutItems(context, levels, levelStart, labelTop, offset, upward, axis, step, style, alignment, levelPosition, bounds, layoutFlag);
	}

	/// <summary>
	/// Draws a major tick at x = `position`, with length from `ffs` of the label font size.
	/// "Before" runs from `axisPosition - length` up to the line and "after" runs down from it.
	/// Cross draws both halves. Outside draws before unless flipped, and Inside is its mirror. When
	/// `pcl` is set on the resolved style, the Outside and Inside choices swap. Any other kind
	/// draws nothing.
	/// </summary>
	private static void DrawLeftBranch(RenderContext3 context, ValueAxis axis, bool flipped, float position, float axisPosition, Rectangle bounds)
	{
		ValueAxis labelStyle = ResolveLabelStyle(axis);
		bool drawBefore = false;
		bool drawAfter = false;
		switch (axis.__n3fdba35f04dc8c462986c992())
		{
		case FillKind3.Cross:
			drawBefore = true;
			drawAfter = true;
			break;
		case FillKind3.Outside:
			drawBefore = true;
			if (flipped)
			{
				drawBefore = false;
				drawAfter = true;
			}
			if (labelStyle.pcl)
			{
				if (flipped)
				{
					drawBefore = true;
					drawAfter = false;
				}
				else
				{
					drawBefore = false;
					drawAfter = true;
				}
			}
			break;
		case FillKind3.Inside:
			drawAfter = true;
			if (flipped)
			{
				drawAfter = false;
				drawBefore = true;
			}
			if (labelStyle.pcl)
			{
				if (flipped)
				{
					drawBefore = false;
					drawAfter = true;
				}
				else
				{
					drawBefore = true;
					drawAfter = false;
				}
			}
			break;
		}
		float length = ffs(axis.pdc().__n5feceb66ffc86f38d952786c().Size);
		if (drawBefore)
		{
			PenFactory.amif(context, position, axisPosition - length, position, axisPosition, axis.pcz());
		}
		if (drawAfter)
		{
			PenFactory.amif(context, position, axisPosition, position, axisPosition + length, axis.pcz());
		}
	}

	/// <summary>
	/// Draws a minor tick using the same side rules as `DrawLeftBranch`, but reads the kind from
	/// `__n4523540f1504cd17100c4835()` and takes its length from `fft` of the font size.
	/// </summary>
	private static void DrawRightBranch(RenderContext3 context, ValueAxis axis, bool flipped, float position, float axisPosition, Rectangle bounds)
	{
		ValueAxis labelStyle = ResolveLabelStyle(axis);
		bool drawBefore = false;
		bool drawAfter = false;
		switch (axis.__n4523540f1504cd17100c4835())
		{
		case FillKind3.Cross:
			drawBefore = true;
			drawAfter = true;
			break;
		case FillKind3.Outside:
			drawBefore = true;
			if (flipped)
			{
				drawBefore = false;
				drawAfter = true;
			}
			if (labelStyle.pcl)
			{
				if (flipped)
				{
					drawBefore = true;
					drawAfter = false;
				}
				else
				{
					drawBefore = false;
					drawAfter = true;
				}
			}
			break;
		case FillKind3.Inside:
			drawAfter = true;
			if (flipped)
			{
				drawAfter = false;
				drawBefore = true;
			}
			if (labelStyle.pcl)
			{
				if (flipped)
				{
					drawBefore = false;
					drawAfter = true;
				}
				else
				{
					drawBefore = true;
					drawAfter = false;
				}
			}
			break;
		}
		float length = fft(axis.pdc().__n5feceb66ffc86f38d952786c().Size);
		if (drawBefore)
		{
			PenFactory.amif(context, position, axisPosition - length, position, axisPosition, axis.pcz());
		}
		if (drawAfter)
		{
			PenFactory.amif(context, position, axisPosition, position, axisPosition + length, axis.pcz());
		}
	}
}
