/*
 * Lays out and draws value labels around a circular chart area and measures how much room those
 * labels need. DrawPieLabels puts one label per spoke, stepping clockwise from the top, just
 * outside the circle. DrawSortedLabels passes each spoke's rim point to the axis, sorts the axis
 * values in place, then draws selected values along the vertical radius above the center.
 * MeasureLabelArea writes its largest label width and height into axis.ahxb and axis.ahxc, and
 * DrawPieLabels reads those fields as its measuring area, so measuring should run first. All three
 * read the same value list, axis.ahxh.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AxisLabelLayout
{
	internal static void DrawPieLabels(RenderContext2 context, ChartBuilder builder, AxisScale axis, Rectangle bounds)
	{
		if (MathHelper.rch(bounds))
		{
			return;
		}
		if (!axis.__n19581e27de7ced00ff1ce50b())
		{
			return;
		}
		if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.None)
		{
			return;
		}
		ChartModel2 model = axis.ahxw();
		TextStyle2 style = axis.ahyc();
		builder.avlw(0);
		ArrayList items;
		// A nonzero ahxx selects the alternate item list; each branch also makes a matching
		// follow-up call on the same collection.
		if (axis.ahxx() != 0)
		{
			items = model.aghe().avlx();
			model.aghe().avma();
		}
		else
		{
			items = model.aghe().avlv();
			model.aghe().avlz();
		}
		float offset = axis.ahyc().tcr();
		int count = ChartLayoutHelper2.MaxItemWidth(builder.avmd());
		// With count 4 the step is π/2, so labels sit at 90°, 0°, −90° and −180°.
		double step = 2 * Math.PI / count;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		// The angle starts one step past the top because the loop subtracts the step before use,
		// which puts the first label at π/2.
		double angle = Math.PI / 2 + step;
		double radius = bounds.Width / 2;
		for (int index = 0; index < count; index++)
		{
			// Drawing stops early when there are fewer values than spokes.
			if (index >= axis.ahxh.Count)
			{
				return;
			}
			angle -= step;
			string text;
			Color color = style.__n6b86b273ff34fce19d6b804e();
			SizeF area = new SizeF(axis.ahxb, axis.ahxc);
			if (style.__n4e07408562bedb8b60ce05c1() && items.Count > 0)
			{
				// Items past the end of the list give an empty format and a false flag.
				string format = index < items.Count ? ((Item)items[index]).__nd4735e3a265e16eee03f5971() : "";
				bool formatFlag = index < items.Count && ((Item)items[index]).__n6b86b273ff34fce19d6b804e();
				text = TextFormatter.cud(axis.ahxh[index], format, formatFlag);
				color = TextFormatter.cud(axis.ahxh[index], format, color);
			}
			else
			{
				text = FormatLabel(axis, axis.ahxh[index]);
				color = TextFormatter.cud(axis.ahxh[index], style.__nd4735e3a265e16eee03f5971(), color);
			}
			Font font = style.__n5feceb66ffc86f38d952786c();
			int textAngle = style.__nef2d127de37b942baad06145();
			Size size = TextMeasurer2.aemw(axis.ahxw().__n0b918943df0962bc7a1824c0(), text, textAngle, font, area, Alignment.Center, Alignment.Center);
			// The offset is relative to the center at radius plus offset; Y is still upward here
			// and is flipped at the end.
			double dx = (radius + offset) * Math.Cos(angle);
			double dy = (radius + offset) * Math.Sin(angle);
			double degrees = angle / Math.PI * 180d;
			// Labels on the left half are shifted left by their full width so the text ends at the
			// anchor, for example at −180°.
			if (degrees < -90.001 && degrees > -269.999)
			{
				dx -= size.Width;
			}
			else if (Math.Abs(degrees - 90d) <= 0.001)
			{
				// At exactly 90° this subtracts 45·w/90 = w/2, centering the label over the top
				// spoke; at −90° the next branch adds (−45)·w/90, which centers it the same way.
				dx = (float)(dx - (degrees - 45d) * size.Width / 90d);
			}
			else if (Math.Abs(degrees + 90d) <= 0.001)
			{
				dx = (float)(dx + (degrees + 45d) * size.Width / 90d);
			}
			// The vertical shift grows linearly across each band. At −180°, (−180+135)·h/90 =
			// −h/2, so dy gains h/2 and the label is centered on the anchor. At 0° it gains h/2,
			// at 45° it gains h, and at −45° nothing.
			if (degrees >= -225d && degrees <= -135d)
			{
				dy = (float)(dy - (degrees + 135d) * size.Height / 90d);
			}
			else if (degrees >= -45d && degrees <= 45d)
			{
				dy = (float)(dy + (degrees + 45d) * size.Height / 90d);
			}
			else if ((degrees <= -225d && degrees >= -270d) || (degrees <= 90d && degrees >= 45d))
			{
				dy += size.Height;
			}
			// Screen Y grows downward, so dy is subtracted from the center.
			dx = centerX + dx;
			dy = centerY - dy;
			DrawRotatedText(context, new Rectangle((int)dx, (int)dy, size.Width, size.Height), text, textAngle, font, color, Alignment.Center, Alignment.Center);
		}
	}

	internal static void DrawSortedLabels(RenderContext2 context, ChartBuilder builder, AxisScale axis, Rectangle bounds)
	{
		if (MathHelper.rch(bounds))
		{
			return;
		}
		if (!axis.__n19581e27de7ced00ff1ce50b())
		{
			return;
		}
		ChartSeries3 series = builder.avlw(0);
		TextStyle2 style = axis.ahyc();
		DataPoint3 point = series.avko().aeog(0);
		bool usePointFormat = style.__n4e07408562bedb8b60ce05c1() && point != null;
		int count = ChartLayoutHelper2.MaxItemWidth(builder.avmd());
		double step = 2 * Math.PI / count;
		double centerX = bounds.X + bounds.Width / 2d;
		double centerY = bounds.Y + bounds.Height / 2d;
		PointF center = new PointF((float)centerX, (float)centerY);
		double angle = Math.PI / 2 + step;
		double radius = bounds.Width / 2;
		for (int spoke = 0; spoke < count; spoke++)
		{
			angle -= step;
			double spokeX = centerX + radius * Math.Cos(angle);
			double spokeY = centerY - radius * Math.Sin(angle);
			// Each spoke's rim point goes to axis.ahxy() together with the center.
			axis.ahxy().__n5feceb66ffc86f38d952786c(new PointF((float)spokeX, (float)spokeY), center);
		}
		// Sorting changes axis.ahxh in place, and values below is the same list, so later readers
		// see the sorted order.
		axis.ahxh.Sort();
		double maximum = axis.__n4a44dc15364204a80fe80e90();
		double minimum = axis.ahye();
		double majorUnit = axis.ahyf();
		axis.ahyg();
		ArrayList values = axis.ahxh;
		if (!axis.__n19581e27de7ced00ff1ce50b())
		{
			return;
		}
		if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.None)
		{
			return;
		}
		for (int index = 0; index < axis.ahxh.Count; index++)
		{
			double value = (double)values[index];
			object label = axis.__ne7f6c011776e8db7cd330b54() ? axis.ahxr(value) : value;
			bool draw;
			// Indices 0 and 1 compare against the next value and later ones against the previous.
			// A label is drawn only when rci's result for the pair equals majorUnit exactly, or
			// when an early index has no next value.
			if (index - 1 > 0)
			{
				draw = Math.Abs(MathHelper.rci(value, (double)values[index - 1])) == majorUnit;
			}
			else
			{
				draw = index + 1 >= values.Count || Math.Abs(MathHelper.rci(value, (double)values[index + 1])) == majorUnit;
			}
			if (!draw)
			{
				continue;
			}
			// With minimum 0, maximum 100 and radius 50, a value of 25 lands 12.5 units above the
			// center; Cos(π/2) leaves X at the center.
			double distance = radius * Math.Abs(value - minimum) / (maximum - minimum);
			double labelX = centerX + distance * Math.Cos(Math.PI / 2);
			double labelY = centerY - distance * Math.Sin(Math.PI / 2);
			string text = FormatLabel(axis, label);
			Color color = axis.ahyc().__n6b86b273ff34fce19d6b804e();
			color = TextFormatter.cud(label, axis.ahyc().__nd4735e3a265e16eee03f5971(), color);
			if (usePointFormat)
			{
				// When the first data point's format applies, it replaces both the axis-formatted
				// text and the color.
				text = TextFormatter.cud(label, point.__ne629fa6598d732768f7c726b(), point.__nb17ef6d19c7a5b1ee83b907c());
				color = TextFormatter.cud(label, point.__ne629fa6598d732768f7c726b(), color);
			}
			Font font = axis.ahyc().__n5feceb66ffc86f38d952786c();
			int textAngle = axis.ahyc().__nef2d127de37b942baad06145();
			Size size = TextMeasurer2.aemv(axis.ahxw().__n0b918943df0962bc7a1824c0(), text, textAngle, font, bounds.Size, Alignment.Center, Alignment.Center);
			// The label ends left of the vertical axis by its width plus 0.011 times a value read
			// from the chart model.
			labelX = labelX - size.Width - axis.ahxw().__n5feceb66ffc86f38d952786c() * 0.011;
			labelY -= size.Height / 2;
			DrawRotatedText(context, new Rectangle((int)labelX, (int)labelY, size.Width, size.Height), text, textAngle, font, color, Alignment.Center, Alignment.Center);
		}
	}

	internal static Size MeasureLabelArea(RenderContext2 context, AxisScale axis, ChartSeries3 series, bool addToHeight)
	{
		// Any of the three guards yields a zero size without touching ahxb or ahxc.
		if (!axis.__n19581e27de7ced00ff1ce50b())
		{
			return new Size(0, 0);
		}
		if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.None)
		{
			return new Size(0, 0);
		}
		if (axis.ahxw().aghf().atin())
		{
			return new Size(0, 0);
		}
		DataPoint3 point = series.avko().aeog(0);
		ChartType_Chart chartType = series.__n7902699be42c8a8e46fbbb45();
		TextStyle2 style = axis.ahyc();
		string format = null;
		bool formatFlag = false;
		bool usePointFormat = false;
		if (style.__n4e07408562bedb8b60ce05c1() && point != null)
		{
			format = point.__ne629fa6598d732768f7c726b();
			formatFlag = point.__nb17ef6d19c7a5b1ee83b907c();
			usePointFormat = true;
		}
		int width = 0;
		int height = 0;
		ArrayList values = axis.ahxh;
		double scaleMaximum = axis.__ne7f6c011776e8db7cd330b54() ? axis.ahxv(axis.__nb17ef6d19c7a5b1ee83b907c()) : axis.__nb17ef6d19c7a5b1ee83b907c();
		if (axis.__ne7f6c011776e8db7cd330b54())
		{
			axis.ahxv(axis.__nf5ca38f748a1d6eaf726b8a4());
		}
		else
		{
			// In this branch the call's result is not used.
			axis.__nf5ca38f748a1d6eaf726b8a4();
		}
		double range = axis.__ne7f6c011776e8db7cd330b54() ? axis.ahxv(axis.__n8527a891e224136950ff32ca()) : axis.__n8527a891e224136950ff32ca();
		double epsilon = 1e-10;
		for (int index = 0; index < axis.ahxh.Count; index++)
		{
			double value = (double)values[index];
			double labelValue = axis.__ne7f6c011776e8db7cd330b54() ? axis.ahxr(value) : value;
			if (index - 1 > 0)
			{
				if (Math.Abs(MathHelper.rci(range, Math.Abs(MathHelper.rci(value, (double)values[index - 1])))) / range > 1e+10)
				{
					continue;
				}
			}
			else if (index + 1 < values.Count)
			{
				// Values closer to their neighbor than a millionth of the range are skipped; with
				// range 100, values 10 and 10.00001 differ by 1e-7 of the range.
				if (Math.Abs(value - (double)values[index + 1]) / range < 1e-06)
				{
					continue;
				}
				if (Math.Abs(MathHelper.rci(range, Math.Abs(MathHelper.rci(value, (double)values[index + 1])))) / epsilon > 1e+10)
				{
					continue;
				}
			}
			if (ChartLayoutHelper2.IsPercentStacked(chartType))
			{
				// A scale maximum above 1.1 means the values run 0 to 100, so 50 becomes 0.5
				// before the fixed format is applied.
				if (scaleMaximum > 1.1)
				{
					labelValue /= 100d;
				}
				format = TextLineFormatCollection.b("", 9);
			}
			if (!axis.__ne7f6c011776e8db7cd330b54())
			{
				// Unless ahxr applies, the value is scaled by ten to the integer part of ahxr():
				// with 3, 2.5 becomes 2500.
				labelValue = labelValue * Math.Pow(10d, (int)axis.ahxr().__n6b86b273ff34fce19d6b804e());
			}
			object label = labelValue;
			Color color = style.__n6b86b273ff34fce19d6b804e();
			string text;
			if (usePointFormat)
			{
				text = TextFormatter.cud(label, format, formatFlag);
				color = TextFormatter.cud(label, format, color);
			}
			else
			{
				text = FormatLabel(axis, label);
				color = TextFormatter.cud(label, style.__nd4735e3a265e16eee03f5971(), color);
			}
			Size size = TextMeasurer2.aemv(axis.ahxw().__n0b918943df0962bc7a1824c0(), text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), axis.ahxw().aghf().atho.Size, Alignment.Center, Alignment.Center);
			if (size.Width > width)
			{
				width = size.Width;
			}
			if (size.Height > height)
			{
				height = size.Height;
			}
		}
		// Padding is added on both sides and rounded: 4.4 gives (int)(8.8 + 0.5) = 9.
		float padding = ScaleByPointFour(axis.ahyc().__n5feceb66ffc86f38d952786c().Size);
		if (!addToHeight)
		{
			width += (int)(2f * padding + 0.5);
		}
		else
		{
			height += (int)(2f * padding + 0.5);
		}
		// Stored so that DrawPieLabels can use them as its measuring area.
		axis.ahxb = width;
		axis.ahxc = height;
		return new Size(width, height);
	}
}
