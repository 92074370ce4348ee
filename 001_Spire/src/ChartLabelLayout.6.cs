/*
 * Lays out one horizontal value axis of a chart. It draws the axis line across the plot area and
 * places the title cell above or below it according to axis.ahxc. It then walks the values in
 * axis.ahxb and draws a centered label and a separator for each value it accepts. DrawLabelRow
 * then adds the tick marks. When __n2c624232cdd221771294dfbb is true, values are visited from last
 * to first and positioned from the opposite end of the range. The title cell's cum is called only
 * after all drawing is done.
 */
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;
internal partial struct ChartLabelLayout
{
	internal static void LayoutChartLabels(RenderContext3 context, AxisScale2 axis, bool reversed, float axisPosition, System.Drawing.Rectangle plotArea, ChartSeries2 series)
	{
		// When MathHelper3.rce rejects the plot area, the method returns before it draws anything
		// or moves the title.
		if (MathHelper3.rce(plotArea))
		{
			return;
		}
		ChartType_Chart chartType = series.__n7902699be42c8a8e46fbbb45();
		TextStyle3 style = axis.ahxw();
		DataPoint firstPoint = series.avkj().aeoa(0);
		// With no first data point the source format falls back to an empty string and the flag to
		// false.
		string format = firstPoint != null ? firstPoint.__ne629fa6598d732768f7c726b() : "";
		bool formatFlag = firstPoint != null && firstPoint.__nb17ef6d19c7a5b1ee83b907c();
		// Source formatting needs both the style's permission and a first data point, so the
		// format is never taken from a missing point.
		bool useSourceFormat = false;
		if (style.__n4e07408562bedb8b60ce05c1() && firstPoint != null)
		{
			useSourceFormat = true;
		}

		axis.ahxs().__n5feceb66ffc86f38d952786c((float)plotArea.X, axisPosition, (float)plotArea.Right, axisPosition);
		Cell4 titleCell = axis.ahxl();
		float top = 0f;
		// The label gap is twice the scaled font size; for example, a scaled size of 5 gives a gap
		// of 10.
		float margin = 2f * ScaleFontSize(axis.ahxw().__n5feceb66ffc86f38d952786c().Size);
		float halfWidth = axis.ahwv / 2f;

		// Case 1 places labels below the plot area and case 2 above it. Case 3 places them at
		// axisPosition, on the side chosen by reversed. Any other value leaves top at 0 and the
		// title's Y unchanged.
		switch (axis.ahxc)
		{
		case 1:
			top = plotArea.Bottom;
			top += margin;
			titleCell.cul().athj.Y = (int)(top + axis.ahww);
			break;
		case 2:
			top = plotArea.Y - axis.ahww;
			titleCell.cul().athj.Y = (int)top - titleCell.cul().__nef2d127de37b942baad06145();
			break;
		case 3:
			if (reversed)
			{
				top = axisPosition - axis.ahww;
				titleCell.cul().athj.Y = (int)top - titleCell.cul().__nef2d127de37b942baad06145();
			}
			else
			{
				top = axisPosition;
				top += margin;
				titleCell.cul().athj.Y = (int)(top + axis.ahww);
			}
			break;
		}
		// The title is always right-aligned to the plot area, whatever the placement.
		titleCell.cul().athj.X = plotArea.Right - titleCell.cul().athj.Width;

		if (axis.__n2c624232cdd221771294dfbb())
		{
			for (int index = axis.ahxb.Count - 1; index >= 0; index--)
			{
				double value = (double)axis.ahxb[index];
				bool draw;
				// Index 0 and index 1 are tested against the next value, and later indexes against
				// the previous one. A single value is always drawn.
				if (index - 1 <= 0)
				{
					if (index + 1 >= axis.ahxb.Count)
					{
						draw = true;
					}
					else
					{
						double[] pair = new double[2];
						pair[0] = value;
						pair[1] = (double)axis.ahxb[index + 1];
						int digits = MathHelper3.rcb(pair);
						// The step is rounded to the digit count rcb returns for the pair, and
						// only then compared exactly with the absolute rcf result.
						draw = System.Math.Abs(MathHelper3.rcf(value, (double)axis.ahxb[index + 1])) == System.Math.Round(axis.__n8527a891e224136950ff32ca(), digits);
					}
				}
				else
				{
					double[] pair = new double[2];
					pair[0] = value;
					pair[1] = (double)axis.ahxb[index - 1];
					int digits = MathHelper3.rcb(pair);
					draw = System.Math.Abs(MathHelper3.rcf(value, (double)axis.ahxb[index - 1])) == System.Math.Round(axis.__n8527a891e224136950ff32ca(), digits);
				}
				if (!draw)
				{
					continue;
				}

				// Worked example with bounds returning 100 and 0 and a width of 200: value 25 maps
				// to X+150 here and to X+50 in the forward loop.
				float position = (float)(plotArea.X + (axis.__nb17ef6d19c7a5b1ee83b907c() - value) / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width);
				// When ahxc is 0, label text is skipped, but the separator below is still drawn.
				if (axis.ahxc != 0)
				{
					if (AxisLabelLayout.IsPercentStacked(chartType))
					{
						// Percent-stacked values are divided by 100, so 50 becomes 0.5. Because
						// format is shared across iterations, the replaced format stays in use for
						// every later label.
						value /= 100d;
						format = Spire.Presentation.Collections.TextLineFormatCollection.b("", 14);
					}
					string text = "";
					System.Drawing.Color color = style.__n6b86b273ff34fce19d6b804e();
					// The value is scaled by ten to the power of the title cell's value, truncated
					// to an integer.
					value *= System.Math.Pow(10d, (int)axis.ahxl().__n6b86b273ff34fce19d6b804e());
					if (!useSourceFormat)
					{
						text = FormatAxisValue(axis, value);
						color = TextLayoutHelper.ResolveColor(value, style.__nd4735e3a265e16eee03f5971(), color);
					}
					else
					{
						text = TextLayoutHelper.FormatValue(value, format, formatFlag);
						color = TextLayoutHelper.ResolveColor(value, format, color);
					}
					// The label box has width ahwv and is centered on the position. Its height is
					// ahww minus the gap.
					System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(position - halfWidth, top, axis.ahwv, axis.ahww - margin);
					DrawText(context, System.Drawing.Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
				}
				DrawSeparator(context, axis, reversed, position, axisPosition, plotArea);
			}
		}
		else
		{
			for (int index = 0; index < axis.ahxb.Count; index++)
			{
				double value = (double)axis.ahxb[index];
				bool draw;
				if (index - 1 <= 0)
				{
					if (index + 1 >= axis.ahxb.Count)
					{
						draw = true;
					}
					else
					{
						double[] pair = new double[2];
						pair[0] = value;
						pair[1] = (double)axis.ahxb[index + 1];
						int digits = MathHelper3.rcb(pair);
						draw = System.Math.Abs(MathHelper3.rcf(value, (double)axis.ahxb[index + 1])) == System.Math.Round(axis.__n8527a891e224136950ff32ca(), digits);
					}
				}
				else
				{
					double[] pair = new double[2];
					pair[0] = value;
					pair[1] = (double)axis.ahxb[index - 1];
					int digits = MathHelper3.rcb(pair);
					draw = System.Math.Abs(MathHelper3.rcf(value, (double)axis.ahxb[index - 1])) == System.Math.Round(axis.__n8527a891e224136950ff32ca(), digits);
				}
				if (!draw)
				{
					continue;
				}

				float position = (float)(plotArea.X + (value - axis.__nf5ca38f748a1d6eaf726b8a4()) / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * plotArea.Width);
				if (axis.ahxc != 0)
				{
					if (AxisLabelLayout.IsPercentStacked(chartType))
					{
						value /= 100d;
						format = Spire.Presentation.Collections.TextLineFormatCollection.b("", 14);
					}
					string text = "";
					System.Drawing.Color color = style.__n6b86b273ff34fce19d6b804e();
					value *= System.Math.Pow(10d, (int)axis.ahxl().__n6b86b273ff34fce19d6b804e());
					if (!useSourceFormat)
					{
						text = FormatAxisValue(axis, value);
						color = TextLayoutHelper.ResolveColor(value, style.__nd4735e3a265e16eee03f5971(), color);
					}
					else
					{
						text = TextLayoutHelper.FormatValue(value, format, formatFlag);
						color = TextLayoutHelper.ResolveColor(value, format, color);
					}
					System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(position - halfWidth, top, axis.ahwv, axis.ahww - margin);
					DrawText(context, System.Drawing.Rectangle.Round(bounds), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), color, TextAlignment.Center, TextAlignment.Center);
				}
				DrawSeparator(context, axis, reversed, position, axisPosition, plotArea);
			}
		}

		// Tick marks are drawn after all labels, across the full plot width.
		DrawLabelRow(context, axis, reversed, axisPosition, (float)plotArea.X, (float)plotArea.Right, plotArea);
		titleCell.cum();
	}

	private static void DrawLabelRow(RenderContext3 context, AxisScale2 axis, bool reversed, float axisPosition, float start, float end, System.Drawing.Rectangle plotArea)
	{
		// An axis with no tick kind gets no tick marks at all.
		if (axis.__n4523540f1504cd17100c4835() == FillKind3.None)
		{
			return;
		}
		AxisScale2 owner = GetRootOwner(axis);
		bool drawUp = false;
		bool drawDown = false;
		FillKind3 tickKind = axis.__n4523540f1504cd17100c4835();
		switch (tickKind)
		{
		case FillKind3.Cross:
			drawUp = true;
			drawDown = true;
			break;
		case FillKind3.Inside:
			drawUp = true;
			if (reversed)
			{
				drawUp = false;
				drawDown = true;
			}
			// When the root owner's ahxe is set, the inside direction flips again relative to
			// reversed.
			if (owner.ahxe)
			{
				if (reversed)
				{
					drawUp = true;
					drawDown = false;
				}
				else
				{
					drawUp = false;
					drawDown = true;
				}
			}
			break;
		case FillKind3.Outside:
			drawDown = true;
			if (reversed)
			{
				drawDown = false;
				drawUp = true;
			}
			// The same extra flip applies to outside ticks.
			if (owner.ahxe)
			{
				if (reversed)
				{
					drawUp = false;
					drawDown = true;
				}
				else
				{
					drawUp = true;
					drawDown = false;
				}
			}
			break;
		}

		// The axis interval is converted to pixels. For example, an interval of 20 over a range of
		// 100 and a width of 200 gives a step of 40.
		float step = (float)(axis.__n4ec9599fc203d176a301536c() / (axis.__nb17ef6d19c7a5b1ee83b907c() - axis.__nf5ca38f748a1d6eaf726b8a4()) * (end - start));
		float first;
		// In the reversed direction, ticks start at the right edge and step leftwards.
		if (axis.__n2c624232cdd221771294dfbb())
		{
			first = end;
			step = -step;
		}
		else
		{
			first = start;
		}
		float position = first;
		float tickLength = GetTickLength(axis.ahxw().__n5feceb66ffc86f38d952786c().Size);
		// The do-while draws at least one tick even when the step is zero. It stops once the step
		// is zero or the position leaves the range from start to end.
		do
		{
			if (drawUp)
			{
				axis.ahxs().__n5feceb66ffc86f38d952786c(position, axisPosition, position, axisPosition - tickLength);
			}
			if (drawDown)
			{
				axis.ahxs().__n5feceb66ffc86f38d952786c(position, axisPosition, position, axisPosition + tickLength);
			}
			position += step;
		}
		while (step != 0f && start <= position && position <= end);
	}
}
