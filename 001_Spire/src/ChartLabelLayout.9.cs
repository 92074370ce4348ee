/*
 * Places value labels around a radial chart area. LayOutRadialItems writes one label beside each
 * spoke at equal angular steps. DrawRadialLabels hands each spoke end point to the scale, then
 * writes scale labels up the vertical spoke at major-unit spacing. MeasureRadialBlock finds the
 * widest and tallest label and stores that size in ahwv and ahww, which LayOutRadialItems then
 * uses as each label's measuring area. All three methods share the same scale object and stop
 * early when its enabled check fails.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct ChartLabelLayout
{
	/// <summary>
	/// Angles start at π/2 (the top) and fall by 2π/count, so labels run clockwise on screen; with
	/// count 4 they sit at 90°, 0°, -90° and -180°.
	/// </summary>
	internal static void LayOutRadialItems(RenderContext3 context, ChartBuilder builder,
				  AxisScale2 scale, Rectangle bounds)
	{
		if(MathHelper3.rce(bounds)) return;
		if(!scale.__n19581e27de7ced00ff1ce50b()) return;
		if(scale.__n6f4b6612125fb3a0daecd279() == ChartKind.Series) return;
		var model = scale.ahxq();
		var style = scale.ahxw();
		builder.avlr(0);
		ArrayList formats;
		// The format list is chosen by whether ahxr() is zero, and each branch also makes a second
		// call on the same aggy() object.
		if(scale.ahxr() == 0)
		{
			formats = model.aggy().avlq();
			model.aggy().avlu();
		}
		else
		{
			formats = model.aggy().avls();
			model.aggy().avlv();
		}
		var gap = scale.ahxw().tcl();
		var count = AxisLabelLayout.GetMaxWidth(builder.avly());
		var step = 6.283185307179586d / count;
		var centerX = bounds.X + bounds.Width / 2d;
		var centerY = bounds.Y + bounds.Height / 2d;
		var angle = 1.5707963267948966d + step;
		// Integer division happens before the conversion, so a width of 101 gives a radius of 50;
		// the height is not used.
		double radius = bounds.Width / 2;
		for(var index = 0; index < count; ++index)
		{
			// Looping stops when ahxb holds fewer values than there are spokes.
			if(index >= scale.ahxb.Count) return;
			angle -= step;
			var text = "";
			var color = style.__n6b86b273ff34fce19d6b804e();
			var area = new SizeF(scale.ahwv, scale.ahww);
			if(style.__n4e07408562bedb8b60ce05c1() && formats.Count > 0)
			{
				// Indexes past the end of the format list get an empty format and are treated as
				// not linked.
				var format = index < formats.Count ? ((ListItem)formats[index]).__nd4735e3a265e16eee03f5971() : "";
				var linked = index < formats.Count && ((ListItem)formats[index]).__n6b86b273ff34fce19d6b804e();
				text = TextLayoutHelper.FormatValue(scale.ahxb[index], format, linked);
				color = TextLayoutHelper.ResolveColor(scale.ahxb[index], format, color);
			}
			else
			{
				text = FormatLabelValue(scale, scale.ahxb[index]);
				color = TextLayoutHelper.ResolveColor(scale.ahxb[index], style.__nd4735e3a265e16eee03f5971(), color);
			}
			var font = style.__n5feceb66ffc86f38d952786c();
			var fontStyle = style.__nef2d127de37b942baad06145();
			var size = TextMeasurer2.aemq(scale.ahxq().__n0b918943df0962bc7a1824c0(), text, fontStyle, font, area,
										  TextAlignment.Center, TextAlignment.Center);
			double offsetX = (radius + gap) * Math.Cos(angle);
			double offsetY = (radius + gap) * Math.Sin(angle);
			// Angles run from 90° down to just above -270°, which are the ranges the tests below
			// expect.
			var degrees = angle / 3.141592653589793 * 180d;
			// Labels on the left half are shifted left by their full width so that they end at the
			// spoke. At exactly 90° the shift is (90-45)·w/90 = w/2, and at -90° it is -w/2, so
			// top and bottom labels are centred.
			if(degrees < -90.001 && degrees > -269.999)
			{
				offsetX -= size.Width;
			}
			else if(Math.Abs(degrees - 90d) <= 0.001)
			{
				offsetX = (float)(offsetX - (degrees - 45d) * size.Width / 90d);
			}
			else if(Math.Abs(degrees + 90d) <= 0.001)
			{
				offsetX = (float)(offsetX + (degrees + 45d) * size.Width / 90d);
			}
			// offsetY is measured upward and later subtracted from centerY to give the top edge.
			// At -180° the label is lifted by h/2 and so is centred on the spoke; at 0° the same
			// happens through the (deg+45)·h/90 term. Upper angles add a full height so the label
			// sits above the spoke end.
			if(degrees >= -225d && degrees <= -135d)
			{
				offsetY = (float)(offsetY - (degrees + 135d) * size.Height / 90d);
			}
			else if(degrees >= -45d && degrees <= 45d)
			{
				offsetY = (float)(offsetY + (degrees + 45d) * size.Height / 90d);
			}
			else if((degrees <= -225d && degrees >= -270d) || (degrees >= 45d && degrees <= 90d))
			{
				offsetY += size.Height;
			}
			offsetX = centerX + offsetX;
			offsetY = centerY - offsetY;
			// Truncating to int can move labels by up to a pixel.
			var labelBounds = new Rectangle((int)offsetX, (int)offsetY, size.Width, size.Height);
			DrawText(context, labelBounds, text, fontStyle, font, color, TextAlignment.Center, TextAlignment.Center);
		}
	}

	/// <summary>
	/// Spokes are computed as in LayOutRadialItems, and each end point is passed together with the
	/// centre to ahxs(). Values are then labelled along the upward spoke at a distance proportional
	/// to (value - minimum) / (maximum - minimum).
	/// </summary>
	internal static void DrawRadialLabels(RenderContext3 context, ChartBuilder builder,
				  AxisScale2 scale, Rectangle bounds)
	{
		if(MathHelper3.rce(bounds)) return;
		if(!scale.__n19581e27de7ced00ff1ce50b()) return;
		var series = builder.avlr(0);
		var style = scale.ahxw();
		// The source format is used only when the style flag is set and a first point exists.
		var firstPoint = series.avkj().aeoa(0);
		var useSourceFormat = false;
		if(style.__n4e07408562bedb8b60ce05c1() && firstPoint != null)
		{
			useSourceFormat = true;
		}
		var count = AxisLabelLayout.GetMaxWidth(builder.avly());
		var step = 6.283185307179586d / count;
		var centerX = bounds.X + bounds.Width / 2d;
		var centerY = bounds.Y + bounds.Height / 2d;
		var center = new PointF((float)centerX, (float)centerY);
		var angle = 1.5707963267948966d + step;
		double radius = bounds.Width / 2;
		for(var index = 0; index < count; ++index)
		{
			angle -= step;
			var x = centerX + radius * Math.Cos(angle);
			var y = centerY - radius * Math.Sin(angle);
			var point = new PointF((float)x, (float)y);
			scale.ahxs().__n5feceb66ffc86f38d952786c(point, center);
		}
		// Sorting the values lets the neighbour differences below compare adjacent values.
		scale.ahxb.Sort();
		var maximum = scale.__n4a44dc15364204a80fe80e90();
		var minimum = scale.ahxy();
		var majorUnit = scale.ahxz();
		scale.ahya();
		var values = scale.ahxb;
		// These checks come after the spoke loop, so spoke points are handed over even when the
		// labels are skipped.
		if(!scale.__n19581e27de7ced00ff1ce50b()) return;
		if(scale.__n6f4b6612125fb3a0daecd279() == ChartKind.Series) return;
		for(var index = 0; index < scale.ahxb.Count; ++index)
		{
			var value = (double)values[index];
			var labelValue = scale.__ne7f6c011776e8db7cd330b54() ? scale.ahxl(value) : value;
			bool draw;
			// From index 2 on, each value is compared with the previous one; indexes 0 and 1 use
			// the next one, and a value with no successor is always drawn. The difference must
			// equal majorUnit exactly: for the values 0, 20, 40 with a major unit of 20, all three
			// are drawn.
			if(index - 1 > 0)
			{
				draw = Math.Abs(MathHelper3.rcf(value, (double)values[index - 1])) == majorUnit;
			}
			else
			{
				draw = index + 1 >= values.Count
					|| Math.Abs(MathHelper3.rcf(value, (double)values[index + 1])) == majorUnit;
			}
			if(!draw) continue;
			var distance = Math.Abs(value - minimum);
			// With a minimum of 0, a maximum of 100 and a radius of 50, the value 40 lands 20
			// pixels above the centre.
			var length = radius * distance / (maximum - minimum);
			var left = centerX + length * Math.Cos(1.5707963267948966);
			var top = centerY - length * Math.Sin(1.5707963267948966);
			var text = FormatLabelValue(scale, labelValue);
			var color = scale.ahxw().__n6b86b273ff34fce19d6b804e();
			color = TextLayoutHelper.ResolveColor(labelValue, scale.ahxw().__nd4735e3a265e16eee03f5971(), color);
			if(useSourceFormat)
			{
				text = TextLayoutHelper.FormatValue(labelValue, firstPoint.__ne629fa6598d732768f7c726b(),
													firstPoint.__nb17ef6d19c7a5b1ee83b907c());
				color = TextLayoutHelper.ResolveColor(labelValue, firstPoint.__ne629fa6598d732768f7c726b(), color);
			}
			var font = scale.ahxw().__n5feceb66ffc86f38d952786c();
			var fontStyle = scale.ahxw().__nef2d127de37b942baad06145();
			var size = TextMeasurer2.aemp(scale.ahxq().__n0b918943df0962bc7a1824c0(), text, fontStyle, font, bounds.Size,
										  TextAlignment.Center, TextAlignment.Center);
			// The label ends left of the spoke by its own width plus 0.011 times the value taken
			// from ahxq(). It is then centred vertically on its tick.
			left = left - size.Width - scale.ahxq().__n5feceb66ffc86f38d952786c() * 0.011;
			top -= size.Height / 2;
			var labelBounds = new Rectangle((int)left, (int)top, size.Width, size.Height);
			DrawText(context, labelBounds, text, fontStyle, font, color, TextAlignment.Center, TextAlignment.Center);
		}
	}

	/// <summary>
	/// Returns the largest label size plus padding, or zero when the scale is disabled, of kind
	/// Series, or when atii() is true. The result is also written to ahwv and ahww.
	/// </summary>
	internal static Size MeasureRadialBlock(RenderContext3 context,
								AxisScale2 scale, ChartSeries2 series,
								bool vertical)
	{
		if(!scale.__n19581e27de7ced00ff1ce50b()) return new Size(0, 0);
		if(scale.__n6f4b6612125fb3a0daecd279() == ChartKind.Series) return new Size(0, 0);
		if(scale.ahxq().aggz().atii()) return new Size(0, 0);
		var firstPoint = series.avkj().aeoa(0);
		var chartType = series.__n7902699be42c8a8e46fbbb45();
		var style = scale.ahxw();
		string format = firstPoint != null ? firstPoint.__ne629fa6598d732768f7c726b() : null;
		var linked = firstPoint != null && firstPoint.__nb17ef6d19c7a5b1ee83b907c();
		var useSourceFormat = false;
		if(style.__n4e07408562bedb8b60ce05c1() && firstPoint != null)
		{
			useSourceFormat = true;
		}
		var width = 0;
		var height = 0;
		var values = scale.ahxb;
		// When __ne7f… is true, the maximum and the major unit pass through ahxp, and each raw
		// value passes through ahxl.
		var maximum = scale.__ne7f6c011776e8db7cd330b54()
			? scale.ahxp(scale.__nb17ef6d19c7a5b1ee83b907c())
			: scale.__nb17ef6d19c7a5b1ee83b907c();
		if(scale.__ne7f6c011776e8db7cd330b54())
		{
			scale.ahxp(scale.__nf5ca38f748a1d6eaf726b8a4());
		}
		else
		{
			scale.__nf5ca38f748a1d6eaf726b8a4();
		}
		var majorUnit = scale.__ne7f6c011776e8db7cd330b54()
			? scale.ahxp(scale.__n8527a891e224136950ff32ca())
			: scale.__n8527a891e224136950ff32ca();
		var tolerance = 1E-10;
		for(var index = 0; index < scale.ahxb.Count; ++index)
		{
			var raw = (double)values[index];
			var value = scale.__ne7f6c011776e8db7cd330b54() ? scale.ahxl(raw) : raw;
			// For indexes 0 and 1, a value is skipped when it lies within a millionth of majorUnit
			// of the next value, which drops duplicates.
			if(index - 1 > 0)
			{
				if(Math.Abs(MathHelper3.rcf(majorUnit, Math.Abs(MathHelper3.rcf(raw, (double)values[index - 1])))) / majorUnit > 1E+10)
				{
					continue;
				}
			}
			else if(index + 1 < values.Count)
			{
				if(Math.Abs(raw - (double)values[index + 1]) / majorUnit < 1E-06)
				{
					continue;
				}
				if(Math.Abs(MathHelper3.rcf(majorUnit, Math.Abs(MathHelper3.rcf(raw, (double)values[index + 1])))) / tolerance > 1E+10)
				{
					continue;
				}
			}
			// For percent-stacked types, a maximum above 1.1 is taken to mean the values are in
			// percent, so 50 becomes 0.5. The format is also replaced.
			if(AxisLabelLayout.IsPercentStacked(chartType))
			{
				if(maximum > 1.1)
				{
					value /= 100d;
				}
				format = Spire.Presentation.Collections.TextLineFormatCollection.b("", 3);
			}
			var text = "";
			if(!scale.__ne7f6c011776e8db7cd330b54())
			{
				// The value is multiplied by ten to the integer from ahxl(); 3 multiplies it by
				// 1000.
				value = value * Math.Pow(10d, (int)scale.ahxl().__n6b86b273ff34fce19d6b804e());
			}
			var color = style.__n6b86b273ff34fce19d6b804e();
			if(useSourceFormat)
			{
				text = TextLayoutHelper.FormatValue(value, format, linked);
				color = TextLayoutHelper.ResolveColor(value, format, color);
			}
			else
			{
				text = FormatLabelValue(scale, value);
				color = TextLayoutHelper.ResolveColor(value, style.__nd4735e3a265e16eee03f5971(), color);
			}
			var size = TextMeasurer2.aemp(scale.ahxq().__n0b918943df0962bc7a1824c0(), text,
										  style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(),
										  scale.ahxq().aggz().athj.Size, TextAlignment.Center, TextAlignment.Center);
			if(size.Width > width)
			{
				width = size.Width;
			}
			if(size.Height > height)
			{
				height = size.Height;
			}
		}
		// Padding goes on both sides of the stacking dimension: a padding of 3.2 gives (int)(6.4 +
		// 0.5) = 6.
		var padding = GetLabelPadding(scale.ahxw().__n5feceb66ffc86f38d952786c().Size);
		if(vertical)
		{
			height += (int)(2f * padding + 0.5);
		}
		else
		{
			width += (int)(2f * padding + 0.5);
		}
		scale.ahwv = width;
		scale.ahww = height;
		return new Size(width, height);
	}
}
