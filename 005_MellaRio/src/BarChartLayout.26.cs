/*
 * Lays out and draws one series as horizontal bars stacked down the plot height, then places their
 * data labels. BuildColumns hands off to BuildBarLayout when the category axis direction is
 * Vertical. Otherwise it sizes each point's bar from the series' overlap and gap percentages,
 * clips it to the plot area, draws it through DrawCell, and returns an ArrayList of object[4]
 * records. RenderColumns takes that list and unpacks each record by fixed index order (series
 * index, point index, RectangleF, bool). It then passes each one to DrawLabel, which positions the
 * label against the stored bar rectangle.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct BarChartLayout
{
	internal static ArrayList BuildColumns(RenderContext3 context, ChartData2 chartData, ChartSeries2 series, Rectangle plotArea, float originX, double originValue, int categoryCount)
	{
		Orientation3 axisGroup = series.mcf();
		TokenKind3 kind = TokenKind3.Bar;
		SeriesCollection seriesCollection = chartData.afnh();
		AxisScale categoryAxis;
		AxisScale valueAxis;
		int groupCount;
		// The secondary group reads the other pair of axes, and groupCount counts only Bar series
		// on the same group, so bar widths are shared only within one axis group.
		if (axisGroup == Orientation3.Secondary)
		{
			categoryAxis = chartData.__n4a44dc15364204a80fe80e90();
			valueAxis = chartData.afnj();
			groupCount = seriesCollection.aqbs(Orientation3.Secondary, TokenKind3.Bar);
		}
		else
		{
			categoryAxis = chartData.afnd();
			valueAxis = chartData.afnk();
			groupCount = seriesCollection.aqbs(Orientation3.Primary, TokenKind3.Bar);
		}
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Direction.Vertical)
		{
			return BuildBarLayout(context, chartData, series, plotArea, originX, originValue);
		}
		// When the value axis flag is set, the maximum, the minimum and the origin all go through
		// MathUtil2.awkm. This keeps the later (origin - value) / (maximum - minimum) ratio in one
		// consistent scale.
		double maximum = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil2.awkm(valueAxis.__nb17ef6d19c7a5b1ee83b907c()) : valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		double minimum = valueAxis.__ne7f6c011776e8db7cd330b54() ? MathUtil2.awkm(valueAxis.__nf5ca38f748a1d6eaf726b8a4()) : valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		if (valueAxis.__ne7f6c011776e8db7cd330b54())
		{
			originValue = MathUtil2.awkm(originValue);
		}
		float overlap = series.__n4ec9599fc203d176a301536c() / 100f;
		float gapWidth = series.__n4523540f1504cd17100c4835() / 100f;
		ArrayList result = new ArrayList();
		int slotCount;
		// With either flag set, each category gets its own slot. Otherwise there are categoryCount
		// - 1 slots and bars sit on slot boundaries. For example, 5 categories give 4 slots, and
		// each top is shifted up by half a slot further down. A single category is forced to 1
		// slot to avoid dividing by zero.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || chartData.__ne29c9c180c6279b0b02abd6a())
		{
			slotCount = categoryCount;
		}
		else
		{
			slotCount = categoryCount - 1;
			if (slotCount == 0)
			{
				slotCount = 1;
			}
		}
		double slotHeight = (double)plotArea.Height / (double)slotCount;
		int seriesPosition = seriesCollection.aqbq(series, axisGroup, new TokenKind3[] { kind });
		int seriesIndex = series.mch();
		SeriesCollection2 points = series.mbw();
		for (int i = 0; i < points.Count; i++)
		{
			DataPoint point = points.GetSeries(i);
			// A slot holds groupCount bars, less the overlapped parts, plus one gap. For example,
			// slotHeight 100, groupCount 2, overlap 0 and gap 150% give 100 / 3.5 ≈ 28.57. That
			// makes a gap of 42.86 and, for position 1, top = 100·i + 21.43 + 28.57.
			float barHeight = (float)slotHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			float offset = seriesPosition * (barHeight - overlapHeight);
			float top = (float)slotHeight * i + gapHeight / 2f + offset;
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !chartData.__ne29c9c180c6279b0b02abd6a())
			{
				top -= (float)(slotHeight / 2.0);
			}
			if (categoryAxis.__n44cb730c420480a0477b505a())
			{
				top = plotArea.Y + top;
			}
			else
			{
				top = plotArea.Y + plotArea.Height - top - barHeight;
			}
			// The test comes after the slot position is computed, so a null or flagged point
			// leaves an empty slot instead of shifting later bars.
			if (point == null || point.__n5feceb66ffc86f38d952786c())
			{
				continue;
			}
			double pointValue = point.__n8527a891e224136950ff32ca();
			// The length is signed: it is negative when the value lies beyond the origin. Its sign
			// decides which side of originX the bar goes on, and the extent marker also uses it
			// before it is made positive.
			float length = (float)(originValue - pointValue) / (float)(maximum - minimum) * plotArea.Width;
			bool isEmpty = false;
			if (length == 0f)
			{
				isEmpty = true;
			}
			Accumulator accumulator = series.mbq();
			PointF center = new PointF(originX, top + barHeight / 2f);
			double plus = 0.0;
			double minus = 0.0;
			float plusLength = 0f;
			float minusLength = 0f;
			// Plus and minus extents come from per-point lists (0 past the list end), from one
			// fixed value, or from a percentage of |value|. They are scaled to pixels like the bar
			// length, and are anchored at the bar's far end, not at originX.
			if (accumulator != null)
			{
				switch (accumulator.__ne7f6c011776e8db7cd330b54())
				{
				case LabelPosition.Custom:
					plus = accumulator.__n4b227777d4dd1fc61c6f884f().Count > i ? accumulator.awme(accumulator.__n4b227777d4dd1fc61c6f884f()[i]) : 0.0;
					minus = accumulator.__nef2d127de37b942baad06145().Count > i ? accumulator.awme(accumulator.__nef2d127de37b942baad06145()[i]) : 0.0;
					break;
				case LabelPosition.FixedValue:
					plus = accumulator.__nd4735e3a265e16eee03f5971();
					minus = plus;
					break;
				case LabelPosition.Percentage:
					plus = accumulator.__nd4735e3a265e16eee03f5971() * Math.Abs(pointValue) / 100.0;
					minus = plus;
					break;
				}
				plusLength = (float)plus / (float)(maximum - minimum) * plotArea.Width;
				minusLength = (float)minus / (float)(maximum - minimum) * plotArea.Width;
				if (valueAxis.__n44cb730c420480a0477b505a())
				{
					center.X += length;
				}
				else
				{
					center.X -= length;
				}
				accumulator.awme(center, plusLength, minusLength);
			}
			// When the value axis flag is set, a negative length is flipped and the bar is moved
			// left of originX; otherwise the directions are mirrored. The extra pixel on the width
			// makes adjacent edges meet.
			float left = originX;
			if (valueAxis.__n44cb730c420480a0477b505a())
			{
				if (length < 0f)
				{
					length = -length;
					left -= length;
				}
			}
			else if (length < 0f)
			{
				length = -length;
			}
			else
			{
				left -= length;
			}
			RectangleF bar = new RectangleF(left, top, length + 1f, barHeight);
			if (bar.X < plotArea.X)
			{
				bar.Width -= plotArea.X - bar.X;
				bar.X = plotArea.X;
			}
			// The right edge gets one pixel of tolerance, which matches the +1 added to the width.
			if (bar.Right > plotArea.Right + 1)
			{
				bar.Width -= bar.Right - plotArea.Right;
			}
			if (!(bar.Bottom >= plotArea.Y) || !(bar.Y <= plotArea.Bottom))
			{
				continue;
			}
			if (bar.Y < plotArea.Y)
			{
				bar.Height -= plotArea.Y - bar.Y;
				bar.Y = plotArea.Y;
			}
			else if (bar.Bottom > plotArea.Bottom)
			{
				bar.Height -= bar.Bottom - plotArea.Bottom;
			}
			// A bar clipped to under about a third of its height is dropped. With barHeight 28,
			// the kept height must reach 8.
			if (!(bar.Height + 1f >= (barHeight - 1f) / 3f))
			{
				continue;
			}
			// A zero-length bar is not drawn but is still recorded, so its label is still placed.
			if (!isEmpty)
			{
				DrawCell(context, point, bar, chartData.__n7902699be42c8a8e46fbbb45(series.__n0b918943df0962bc7a1824c0()).tqn(seriesIndex), originX, valueAxis);
			}
			object[] item = new object[4];
			bool extendsRight;
			// A zero value has no direction of its own, so the side is taken from the value axis
			// flag.
			if (bar.X < originX)
			{
				extendsRight = false;
			}
			else if (pointValue != 0.0)
			{
				extendsRight = true;
			}
			else
			{
				extendsRight = !valueAxis.__n44cb730c420480a0477b505a();
			}
			item[0] = seriesIndex;
			item[1] = i;
			item[2] = bar;
			item[3] = extendsRight;
			result.Add(item);
		}
		return result;
	}

	private static void DrawCell(RenderContext3 context, DataPoint point, RectangleF rect, Color color, float originX, AxisScale valueAxis)
	{
		// A copy of the rectangle is stored on the point only if it has a fill or the line check
		// passes, before any rounding or shrinking.
		if (point.__nd4735e3a265e16eee03f5971().__n4b227777d4dd1fc61c6f884f() != 0 || point.wvo().awls())
		{
			point.wvm(new RectangleF(rect.X, rect.Y, rect.Width, rect.Height));
		}
		// Short bars get an integer top to keep their edges on whole pixels.
		if (rect.Height < 10f)
		{
			rect.Y = (int)rect.Y;
		}
		bool hasBorder = point.wvl().obw().mbt().__n5feceb66ffc86f38d952786c();
		if (!point.__nd4735e3a265e16eee03f5971().hdg)
		{
			hasBorder = point.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c();
		}
		bool towardsOrigin = false;
		// The flag passed to the brush factory is set only when the bar extends more than 2 pixels
		// past originX on the side that matches the value axis flag.
		if (rect.X + 2f < originX && hasBorder && !valueAxis.__n44cb730c420480a0477b505a())
		{
			towardsOrigin = true;
		}
		else if (rect.Right - 2f > originX && hasBorder && valueAxis.__n44cb730c420480a0477b505a())
		{
			towardsOrigin = true;
		}
		if (point.__nd4735e3a265e16eee03f5971().__n4b227777d4dd1fc61c6f884f() != 0)
		{
			Brush brush = BrushFactory.tql(point.__nd4735e3a265e16eee03f5971(), rect, towardsOrigin);
			try
			{
				context.__n6b86b273ff34fce19d6b804e(brush, rect);
			}
			finally
			{
				brush?.Dispose();
			}
		}
		// Shrinking by half the line width keeps the outline inside the filled area, but only when
		// the rectangle is larger than that amount.
		if (rect.Width > point.wvo().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c() / 2.0)
		{
			rect.Width -= (float)point.wvo().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c() / 2f;
		}
		if (rect.Height > point.wvo().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c() / 2.0)
		{
			rect.Height -= (float)point.wvo().__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c() / 2f;
		}
		LineDrawer.wtw(context, rect, point.wvo());
		bool pastOrigin = false;
		if (rect.Right - 2f < originX)
		{
			pastOrigin = true;
		}
		// The black 2-pixel line runs 1 pixel below the bottom edge and, unless the bar ends more
		// than 2 pixels left of originX, 1 pixel right of the right edge. It needs the point flag
		// plus a fill or line setting.
		if (!point.__n535fa30d7e25dd8a49f15367())
		{
			return;
		}
		if (point.__nd4735e3a265e16eee03f5971().__n4b227777d4dd1fc61c6f884f() == 0 && point.wvo().__nd4735e3a265e16eee03f5971() == 0)
		{
			return;
		}
		Pen pen = new Pen(Color.Black, 2f);
		try
		{
			int inset = 2;
			int offset = 1;
			GraphicsPath path = new GraphicsPath();
			path.AddLine(rect.X + inset, rect.Bottom + offset, rect.Right + offset, rect.Bottom + offset);
			if (!pastOrigin)
			{
				path.AddLine(rect.Right + offset, rect.Bottom + offset, rect.Right + offset, rect.Y + inset);
			}
			context.__n5feceb66ffc86f38d952786c(pen, path);
		}
		finally
		{
			pen?.Dispose();
		}
	}

	internal static void RenderColumns(RenderContext3 context, ChartData2 chartData, Rectangle plotArea, ArrayList items)
	{
		// Nothing is drawn when MathUtil2.awkn rejects the plot area.
		if (MathUtil2.awkn(plotArea))
		{
			return;
		}
		SeriesCollection seriesCollection = chartData.afnh();
		for (int i = 0; i < items.Count; i++)
		{
			object[] item = (object[])items[i];
			int seriesIndex = (int)item[0];
			int pointIndex = (int)item[1];
			RectangleF bar = (RectangleF)item[2];
			bool extendsRight = (bool)item[3];
			// The category axis is chosen by the series' axis group, matching BuildColumns, so
			// labels use the same axis as the bars.
			ChartSeries2 series = seriesCollection.aqbq(seriesIndex);
			AxisScale categoryAxis;
			if (series.mcf() == Orientation3.Secondary)
			{
				categoryAxis = chartData.__n4a44dc15364204a80fe80e90();
			}
			else
			{
				categoryAxis = chartData.afnd();
			}
			DrawLabel(context, categoryAxis, seriesCollection, seriesIndex, pointIndex, bar, extendsRight, plotArea.Width);
		}
	}

	private static void DrawLabel(RenderContext3 context, AxisScale axis, SeriesCollection seriesCollection, int seriesIndex, int pointIndex, RectangleF bar, bool extendsRight, int width)
	{
		ChartSeries label = seriesCollection.aqbq(seriesIndex).mbw().GetSeries(pointIndex).wvp();
		SizeF size = TextFormatter.ApplyFormat(context, axis, seriesCollection, seriesIndex, pointIndex, width);
		float x = 0f;
		// The label is centred vertically on the bar; only x depends on alignment and direction.
		float y = bar.Y + (bar.Height - size.Height) / 2f;
		int offset = 0;
		Alignment alignment = label.__n7902699be42c8a8e46fbbb45();
		// Auto alignment is resolved from the series-level setting before the switch.
		if (alignment == Alignment.Auto)
		{
			alignment = TextFormatter.ApplyFormat(seriesCollection.__n5feceb66ffc86f38d952786c(seriesIndex).__n8527a891e224136950ff32ca());
		}
		switch (alignment)
		{
		case Alignment.Center:
			x = bar.X + bar.Width / 2f - size.Width / 2f;
			break;
		case Alignment.InsideBase:
			if (extendsRight)
			{
				x = bar.X;
				offset = 5;
				x += offset;
			}
			else
			{
				x = bar.X + bar.Width - size.Width;
			}
			break;
		case Alignment.InsideEnd:
			if (extendsRight)
			{
				x = bar.X + bar.Width - size.Width;
				offset = -1;
				x += offset;
			}
			else
			{
				x = bar.X;
				offset = 6;
				x += offset;
			}
			break;
		default:
			if (extendsRight)
			{
				x = bar.X + bar.Width;
				offset = 5;
				x += offset;
			}
			else
			{
				x = bar.X - size.Width;
			}
			break;
		}
		// For Bar series, the label is pushed back so it keeps TextFormatter.aziq of room from the
		// bar's start edge, or from its right edge when the bar extends left. With Auto alignment,
		// a bar 3 pixels wide or narrower puts the label at its right edge.
		if (seriesCollection.aqbq(seriesIndex).__n5feceb66ffc86f38d952786c(new TokenKind3[] { TokenKind3.Bar }))
		{
			if (extendsRight)
			{
				if (x - TextFormatter.aziq < bar.X)
				{
					x += bar.X - (x - TextFormatter.aziq);
				}
			}
			else
			{
				if (x + TextFormatter.aziq + size.Width > bar.Right)
				{
					x -= x + TextFormatter.aziq + size.Width - bar.Right;
				}
				if (label.__n7902699be42c8a8e46fbbb45() == Alignment.Auto && bar.Width <= 3f)
				{
					x = bar.Right;
				}
			}
		}
		// The rounded rectangle must be stored and afkv called before the final ApplyFormat call,
		// which reads afka from the same object.
		label.aade().afkb = new Rectangle(MathUtil2.awkl(x), MathUtil2.awkl(y), MathUtil2.awkj(size.Width), MathUtil2.awkj(size.Height));
		label.aade().afkv();
		TextFormatter.ApplyFormat(context, axis, seriesCollection, seriesIndex, pointIndex, label.aade().afka);
	}
}
