/*
 * Computes horizontal bar rectangles for one series' points inside a plot rectangle, or hands date
 * category axes to LayoutSegments. Each surviving bar becomes an object[4] entry of format index,
 * point index, clipped RectangleF and a direction flag. DrawBarLabels later reads that same entry
 * shape to place each point's label. ApplyPointBounds writes each bar's rectangle back onto its
 * point, along with any error bars.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ChartLayout
{
	internal static ArrayList LayoutHorizontalBars(RenderContext context, ChartArea area, CellFormat3 format, Rectangle bounds, float baseline, double crossValue, int categoryCount)
	{
		Orientation2 axisGroup = format.afwg();
		Calendar series = area.akbe();
		CellContext2 categoryAxis;
		CellContext2 valueAxis;
		int groupCount;
		if (axisGroup != Orientation2.Primary)
		{
			categoryAxis = area.akba();
			valueAxis = area.akbh();
			groupCount = series.omn(Orientation2.Secondary, CellKind4.Bar);
		}
		else
		{
			categoryAxis = area.akaz();
			valueAxis = area.akbg();
			groupCount = series.omn(Orientation2.Primary, CellKind4.Bar);
		}
		if (categoryAxis.__n4e07408562bedb8b60ce05c1() == Orientation3.Date)
		{
			return LayoutSegments(context, area, format, bounds, baseline, crossValue);
		}
		// When the value axis flag holds, the max, min and cross values all pass through aqnl, so
		// the length ratio below compares values on the same scale.
		double maxValue = valueAxis.__n3fdba35f04dc8c462986c992()
			? valueAxis.aqnl(valueAxis.__nb17ef6d19c7a5b1ee83b907c())
			: valueAxis.__nb17ef6d19c7a5b1ee83b907c();
		double minValue = valueAxis.__n3fdba35f04dc8c462986c992()
			? valueAxis.aqnl(valueAxis.__nf5ca38f748a1d6eaf726b8a4())
			: valueAxis.__nf5ca38f748a1d6eaf726b8a4();
		if (valueAxis.__n3fdba35f04dc8c462986c992())
		{
			crossValue = valueAxis.aqnl(crossValue);
		}
		float overlap = format.__n4ec9599fc203d176a301536c() / 100f;
		float gapWidth = format.__n4523540f1504cd17100c4835() / 100f;
		ArrayList result = new ArrayList();
		int rowCount;
		// When neither flag holds, there is one row fewer than categories, because bars are
		// centred on category boundaries (see the half-row shift below). For example, 5 categories
		// give 4 rows, and 1 category gives 0, which is raised to 1 so rowHeight never divides by
		// zero.
		if (categoryAxis.__n5feceb66ffc86f38d952786c() || area.__ne29c9c180c6279b0b02abd6a())
		{
			rowCount = categoryCount;
		}
		else
		{
			rowCount = categoryCount - 1;
			if (rowCount == 0)
			{
				rowCount = 1;
			}
		}
		double rowHeight = (double)bounds.Height / (double)rowCount;
		int seriesIndex = series.oml(format, axisGroup, new CellKind4[] { CellKind4.Bar });
		// A format that oml does not place among the bar series yields an empty list.
		if (seriesIndex == -1)
		{
			return new ArrayList();
		}
		int formatIndex = format.afwj();
		ItemGroup points = format.afvv();
		for (int index = 0; index < points.Count; index++)
		{
			DataPoint point = points.hhe(index);
			// Each row holds groupCount bars, minus the overlapped parts, plus one gap. For
			// example, rowHeight 100, 2 series, overlap 0 and gap 1.5 give 100 / 3.5 ≈ 28.57 per
			// bar and a gap of ≈ 42.86. Series 1 then starts at 100 * index + 21.43 + 28.57.
			float barHeight = (float)rowHeight / (groupCount - overlap * (groupCount - 1) + gapWidth);
			float overlapHeight = barHeight * overlap;
			float gapHeight = barHeight * gapWidth;
			float shift = seriesIndex * (barHeight - overlapHeight);
			float top = (float)rowHeight * index + gapHeight / 2f + shift;
			if (!categoryAxis.__n5feceb66ffc86f38d952786c() && !area.__ne29c9c180c6279b0b02abd6a())
			{
				top -= (float)(rowHeight / 2d);
			}
			// The axis flag decides whether rows run downward from bounds.Y or upward from the
			// bottom edge, where the bar's own height is subtracted.
			if (categoryAxis.__n2c624232cdd221771294dfbb())
			{
				top = bounds.Y + top;
			}
			else
			{
				top = bounds.Y + bounds.Height - top - barHeight;
			}
			if (point == null || point.__n5feceb66ffc86f38d952786c())
			{
				continue;
			}
			double value = point.__n8527a891e224136950ff32ca();
			// Length is measured from the cross value against the axis range, so a value past
			// the cross point gives a negative length whose sign tells the bar's direction.
			float length = (float)(crossValue - value) / (float)(maxValue - minValue) * bounds.Width;
			bool zeroLength = false;
			// Bars of zero length still get an entry, but their point bounds are not updated.
			if (length == 0f)
			{
				zeroLength = true;
			}
			DataSeries2 errorBars = format.afvp();
			PointF origin = new PointF(baseline, top + barHeight / 2f);
			double plus = 0d;
			double minus = 0d;
			float plusLength = 0f;
			float minusLength = 0f;
			if (errorBars != null)
			{
				// Custom takes per-point plus and minus values and uses 0 when a list is shorter
				// than the index. FixedValue is symmetric. Percentage scales by |value|. Any other
				// type leaves both at 0.
				switch (errorBars.__ne7f6c011776e8db7cd330b54())
				{
				case LabelAlignment.Custom:
					plus = errorBars.__n4b227777d4dd1fc61c6f884f().Count > index
						? errorBars.xgk(errorBars.__n4b227777d4dd1fc61c6f884f()[index])
						: 0d;
					minus = errorBars.__nef2d127de37b942baad06145().Count > index
						? errorBars.xgk(errorBars.__nef2d127de37b942baad06145()[index])
						: 0d;
					break;
				case LabelAlignment.FixedValue:
					plus = errorBars.__nd4735e3a265e16eee03f5971();
					minus = plus;
					break;
				case LabelAlignment.Percentage:
					plus = errorBars.__nd4735e3a265e16eee03f5971() * Math.Abs(value) / 100d;
					minus = plus;
					break;
				}
				// Error bar extents scale by the possibly log-transformed range, as the bar
				// length above does.
				plusLength = (float)plus / (float)(maxValue - minValue) * bounds.Width;
				minusLength = (float)minus / (float)(maxValue - minValue) * bounds.Width;
				if (valueAxis.__n2c624232cdd221771294dfbb())
				{
					origin.X += length;
				}
				else
				{
					origin.X -= length;
				}
				// The error bar origin sits at the bar's far end along its centre line.
				errorBars.xgk(origin, plusLength, minusLength);
			}
			float left = baseline;
			// Continuing the example of -200: with the axis flag set, the bar runs 200 to the left
			// of baseline; without it, it runs 200 to the right. The extra 1 in the width below
			// lets adjacent edges meet.
			if (valueAxis.__n2c624232cdd221771294dfbb())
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
			// The bar is clipped horizontally to bounds. A bar wholly above or below bounds is
			// dropped, and a partly outside one is trimmed vertically.
			if (bar.X < bounds.X)
			{
				bar.Width -= bounds.X - bar.X;
				bar.X = bounds.X;
			}
			if (bar.Right > bounds.Right + 1)
			{
				bar.Width -= bar.Right - bounds.Right;
			}
			if (!(bar.Bottom >= bounds.Y) || !(bar.Y <= bounds.Bottom))
			{
				continue;
			}
			if (bar.Y < bounds.Y)
			{
				bar.Height -= bounds.Y - bar.Y;
				bar.Y = bounds.Y;
			}
			else if (bar.Bottom > bounds.Bottom)
			{
				bar.Height -= bar.Bottom - bounds.Bottom;
			}
			// A bar trimmed to under about a third of its full height is dropped.
			if (!(bar.Height + 1f >= (barHeight - 1f) / 3f))
			{
				continue;
			}
			if (!zeroLength)
			{
				ApplyPointBounds(context, point, bar, baseline, valueAxis);
			}
			object[] entry = new object[4];
			bool extendsRight;
			// A bar starting left of the baseline is marked as extending left. A zero value takes
			// its direction from the value axis flag.
			if (bar.X < baseline)
			{
				extendsRight = false;
			}
			else if (value == 0d)
			{
				extendsRight = !valueAxis.__n2c624232cdd221771294dfbb();
			}
			else
			{
				extendsRight = true;
			}
			entry[0] = formatIndex;
			entry[1] = index;
			entry[2] = bar;
			entry[3] = extendsRight;
			result.Add(entry);
		}
		return result;
	}

	private static void ApplyPointBounds(RenderContext context, DataPoint point, RectangleF bounds, float baseline, CellContext2 axis)
	{
		// Sizes are copied onto the point only when one of the two conditions holds. The rectangle
		// handed to afxi is shrunk by half of aqkp()'s value in both width and height.
		if ((int)point.aqko().__n4b227777d4dd1fc61c6f884f() != 0 || point.aqkp().afxj())
		{
			point.__n5feceb66ffc86f38d952786c(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height));
		}
		ArcPointCalculator.aofc(point);
		if ((int)point.aqko().__n4b227777d4dd1fc61c6f884f() != 0)
		{
			point.aqko().__n5feceb66ffc86f38d952786c(bounds);
		}
		bounds.Width -= point.aqkp().__n6b86b273ff34fce19d6b804e() / 2f;
		bounds.Height -= point.aqkp().__n6b86b273ff34fce19d6b804e() / 2f;
		point.aqkp().afxi(bounds);
	}

	internal static void DrawBarLabels(RenderContext context, ChartArea area, Rectangle bounds, ArrayList bars)
	{
		// The early return on adux leaves every label untouched. Each entry's format is looked up
		// by index again to choose the primary or secondary category axis.
		if (MathHelper.adux(bounds))
		{
			return;
		}
		Calendar series = area.akbe();
		for (int index = 0; index < bars.Count; index++)
		{
			object[] entry = (object[])bars[index];
			int formatIndex = (int)entry[0];
			int pointIndex = (int)entry[1];
			RectangleF bar = (RectangleF)entry[2];
			bool extendsRight = (bool)entry[3];
			CellFormat3 format = series.omn(formatIndex);
			Orientation2 axisGroup = format.afwg();
			CellContext2 axis;
			if (axisGroup != Orientation2.Primary)
			{
				axis = area.akba();
			}
			else
			{
				axis = area.akaz();
			}
			DrawBarLabel(context, axis, series, formatIndex, pointIndex, bar, extendsRight, bounds.Width);
		}
	}

	private static void DrawBarLabel(RenderContext context, CellContext2 axis, Calendar series, int formatIndex, int pointIndex, RectangleF bar, bool extendsRight, int areaWidth)
	{
		LabelBox label = series.omn(formatIndex).afvv().hhe(pointIndex).aqkq();
		SizeF size = TextFormatter3.xfy(context, axis, series, formatIndex, pointIndex, areaWidth);
		float x = 0f;
		// The label is centred vertically on the bar. BestFit is resolved from the series before
		// placement.
		float y = bar.Y + (bar.Height - size.Height) / 2f;
		Anchor position = label.__n7902699be42c8a8e46fbbb45();
		if (position == Anchor.BestFit)
		{
			position = TextFormatter3.xfy(series.omn(formatIndex).__n8527a891e224136950ff32ca());
		}
		switch (position)
		{
		// InsideEnd and InsideBase mirror each other according to bar direction. Any other anchor
		// places the label outside, past the bar's free end.
		case Anchor.Center:
			x = bar.X + bar.Width / 2f - size.Width / 2f;
			break;
		case Anchor.InsideEnd:
			if (extendsRight)
			{
				x = bar.X + 5;
			}
			else
			{
				x = bar.X + bar.Width - size.Width;
			}
			break;
		case Anchor.InsideBase:
			if (extendsRight)
			{
				x = bar.X + bar.Width - size.Width - 1;
			}
			else
			{
				x = bar.X + 6;
			}
			break;
		default:
			if (extendsRight)
			{
				x = bar.X + bar.Width + 5;
			}
			else
			{
				x = bar.X - size.Width;
			}
			break;
		}
		// The label is pushed back so that, with the xfx margin, it stays on the bar side of its
		// edge. A left-extending bar keeps the label's right edge plus xfx at or before bar.Right.
		// A right-extending bar keeps x minus xfx at or after bar.X.
		if (!extendsRight)
		{
			if (x + TextFormatter3.xfx + size.Width > bar.Right)
			{
				x -= x + TextFormatter3.xfx + size.Width - bar.Right;
			}
		}
		else if (x - TextFormatter3.xfx < bar.X)
		{
			x += bar.X - (x - TextFormatter3.xfx);
		}
		// The float position and size are converted to integer pixels through MathHelper before
		// the label is stored and drawn.
		label.atsj().hhr = new Rectangle(MathHelper.aduw(x), MathHelper.aduw(y), MathHelper.aduu(size.Width), MathHelper.aduu(size.Height));
		label.atsj().hii(extendsRight);
		label.atsj().hin();
		TextFormatter3.xfy(context, axis, series, formatIndex, pointIndex, label.atsj().hhq);
	}
}
