/*
 * Colors a cell area with one solid color picked from a color scale, using the value from
 * node.uba(). The public override takes the three-color path when gradientStops.axzt() is true and
 * the two-color path otherwise. Each path resolves its threshold values through the base class
 * helper with node, renderContext and valueMapper, maps the cell value to a 0..1 ratio, blends the
 * stop colors channel by channel and puts a SolidFill brush sized to bounds onto a new Canvas3.
 * Any failure yields null instead of a canvas.
 */
using System;
using System.Drawing;

internal class GradientRenderer : BasePainter
{
	internal ArrayNode gradientStops;
	internal CalcEngine2 valueMapper;
	internal CellValue8 node;
	internal CellRange4 renderContext;

	public GradientRenderer(ArrayNode gradientStops, CalcEngine2 valueMapper, CellValue8 node, CellRange4 renderContext)
	{
		this.gradientStops = gradientStops;
		this.valueMapper = valueMapper;
		this.node = node;
		this.renderContext = renderContext;
	}

	private Canvas3 RenderTwoColorScale(RectangleF bounds, double[] values, TextAlignment3 alignment)
	{
		Canvas3 result = null;
		// These threshold lookups sit outside the try, so an exception here is turned into null
		// only by the catch in the public override.
		double maxValue = (double)BasePainter.__n5feceb66ffc86f38d952786c(node, gradientStops.axzu(), renderContext, valueMapper);
		double minValue = (double)BasePainter.__n5feceb66ffc86f38d952786c(node, gradientStops.axzr(), renderContext, valueMapper);
		double ratio = 0.0;
		try
		{
			if (maxValue != minValue)
			{
				// The quotient is cast to float before the clamp, so the ratio carries single
				// precision.
				ratio = Math.Min(1.0, Math.Max(0.0, (float)((node.uba() - minValue) / (maxValue - minValue))));
			}
			else if (node.uba() >= maxValue)
			{
				ratio = 1.0;
			}
			else
			{
				ratio = 0.0;
			}
			Color maxColor = gradientStops.axzx();
			Color minColor = gradientStops.axzv();
			// Each channel blends from the min color by the ratio, e.g. R 0 to 200 at 0.25 gives
			// 50. A value outside the range has its ratio held within 0..1, so it takes the
			// nearest end color.
			int red = (int)((maxColor.R - minColor.R) * ratio + minColor.R);
			int green = (int)((maxColor.G - minColor.G) * ratio + minColor.G);
			int blue = (int)((maxColor.B - minColor.B) * ratio + minColor.B);
			// Alpha is fixed at 255, so the fill is always opaque.
			Color color = Color.FromArgb(255, red, green, blue);
			Canvas3 canvas = new Canvas3();
			GradientBrush brush = GradientBrush.__n1253e9373e781b7500266caa(bounds);
			FillStyle3 fill = new SolidFill(ColorEncoder.__ne7f6c011776e8db7cd330b54(color));
			brush.__n454f63ac30c8322997ef025e(fill);
			ElementContainer container = canvas;
			ContentElement content = brush;
			container.__n454f63ac30c8322997ef025e(content);
			result = canvas;
		}
		catch
		{
			result = null;
		}
		return result;
	}

	private Canvas3 RenderThreeColorScale(RectangleF bounds, double[] values, TextAlignment3 alignment)
	{
		Canvas3 result = null;
		double upperValue = (double)BasePainter.__n5feceb66ffc86f38d952786c(node, gradientStops.axzu(), renderContext, valueMapper);
		double lowerValue = (double)BasePainter.__n5feceb66ffc86f38d952786c(node, gradientStops.axzr(), renderContext, valueMapper);
		double midValue = (double)BasePainter.__n5feceb66ffc86f38d952786c(node, gradientStops.axzs(), renderContext, valueMapper);
		double ratio = 0.0;
		try
		{
			Color upperColor = gradientStops.axzx();
			Color lowerColor = gradientStops.axzv();
			// The midpoint splits the scale into two segments, and the mid color becomes the low
			// or high end. For example, with thresholds 0, 50 and 100 and value 75, the blend runs
			// from the mid color to the upper color at ratio 0.5.
			if (node.uba() >= midValue)
			{
				lowerValue = midValue;
				lowerColor = gradientStops.axzw();
			}
			else
			{
				upperValue = midValue;
				upperColor = gradientStops.axzw();
			}
			if (upperValue != lowerValue)
			{
				ratio = Math.Min(1.0, Math.Max(0.0, (float)((node.uba() - lowerValue) / (upperValue - lowerValue))));
			}
			else if (node.uba() == upperValue)
			{
				ratio = 0.5;
			}
			else if (node.uba() > upperValue)
			{
				ratio = 1.0;
			}
			else
			{
				ratio = 0.0;
			}
			// This is the same per-channel blend as the two-color path, applied to the chosen
			// segment's end colors.
			int red = (int)((upperColor.R - lowerColor.R) * ratio + lowerColor.R);
			int green = (int)((upperColor.G - lowerColor.G) * ratio + lowerColor.G);
			int blue = (int)((upperColor.B - lowerColor.B) * ratio + lowerColor.B);
			Color color = Color.FromArgb(255, red, green, blue);
			Canvas3 canvas = new Canvas3();
			GradientBrush brush = GradientBrush.__n1253e9373e781b7500266caa(bounds);
			FillStyle3 fill = new SolidFill(ColorEncoder.__ne7f6c011776e8db7cd330b54(color));
			brush.__n454f63ac30c8322997ef025e(fill);
			ElementContainer container = canvas;
			ContentElement content = brush;
			container.__n454f63ac30c8322997ef025e(content);
			result = canvas;
		}
		catch
		{
			result = null;
		}
		return result;
	}

	public override Canvas3 __n5feceb66ffc86f38d952786c(RectangleF bounds, double[] values, TextAlignment3 alignment)
	{
		Canvas3 result;
		try
		{
			// The stop set decides between the three-color and two-color scale.
			if (gradientStops.axzt())
			{
				result = RenderThreeColorScale(bounds, values, alignment);
			}
			else
			{
				result = RenderTwoColorScale(bounds, values, alignment);
			}
		}
		catch
		{
			result = null;
		}
		return result;
	}

	public override bool __n5feceb66ffc86f38d952786c()
	{
		return true;
	}
}
