/*
 * Produces a solid color fill for a cell whose color is interpolated from the cell's value between
 * thresholds taken from a BorderSetting. The override picks a two-color or three-color scheme from
 * gradientDefinition.ayao(). Each threshold comes from the static ItemValue method, using
 * valueSource, transformContext and scaleContext. The value's position between the thresholds
 * becomes a ratio in 0 to 1, which blends each RGB channel linearly. The result is an opaque color
 * painted over a BitmapSurface of the given bounds and wrapped in a DrawingGroup. Any exception
 * gives null instead of a drawing.
 */
using System;
using System.Drawing;

internal class GradientPaintFactory : ItemValue
{
	/// <summary>
	/// Source of the thresholds (ayap, ayam, ayan) and colors (ayaq, ayar, ayas) that the fill
	/// methods read.
	/// </summary>
	internal BorderSetting gradientDefinition;
	internal ArrayFormulaBuilder scaleContext;
	internal Cell4 valueSource;
	internal CellBounds transformContext;

	public GradientPaintFactory(BorderSetting definition, ArrayFormulaBuilder builder, Cell4 source, CellBounds bounds)
	{
		this.gradientDefinition = definition;
		this.scaleContext = builder;
		this.valueSource = source;
		this.transformContext = bounds;
	}

	private DrawingGroup CreateTwoColorFill(RectangleF bounds, double[] values, LineStyle3 lineStyle)
	{
		DrawingGroup result;
		// These calls sit outside the local try, so a failure here is caught by the try in the
		// override.
		double maximum = (double)ItemValue.__n5feceb66ffc86f38d952786c(this.valueSource, this.gradientDefinition.ayap(), this.transformContext, this.scaleContext);
		double minimum = (double)ItemValue.__n5feceb66ffc86f38d952786c(this.valueSource, this.gradientDefinition.ayam(), this.transformContext, this.scaleContext);
		double ratio = 0.0;
		try
		{
			// With equal thresholds, a value at or above them takes the ayas color (ratio 1) and a
			// value below takes ayaq (ratio 0).
			if (maximum == minimum)
			{
				if (this.valueSource.ToDouble() >= maximum)
				{
					ratio = 1.0;
				}
				else
				{
					ratio = 0.0;
				}
			}
			else
			{
				// The cast to float rounds the ratio to single precision. It is clamped to 0-1, so
				// values outside the range take the end colors.
				ratio = Math.Min(1.0, Math.Max(0.0, (double)((float)((this.valueSource.ToDouble() - minimum) / (maximum - minimum)))));
			}
			// Worked example: ayaq R 0, ayas R 255, ratio 0.5 gives 127.5, truncated to 127.
			double r = (double)(this.gradientDefinition.ayas().R - this.gradientDefinition.ayaq().R) * ratio + (double)this.gradientDefinition.ayaq().R;
			int red = (int)r;
			double g = (double)(this.gradientDefinition.ayas().G - this.gradientDefinition.ayaq().G) * ratio + (double)this.gradientDefinition.ayaq().G;
			int green = (int)g;
			double b = (double)(this.gradientDefinition.ayas().B - this.gradientDefinition.ayaq().B) * ratio + (double)this.gradientDefinition.ayaq().B;
			int blue = (int)b;
			// Alpha is fixed at 255, so any alpha in the gradient colors is dropped.
			Color color = Color.FromArgb(255, red, green, blue);
			DrawingGroup group = new DrawingGroup();
			BitmapSurface surface = BitmapSurface.__n1253e9373e781b7500266caa(bounds);
			surface.__n454f63ac30c8322997ef025e(new SolidFillOperation(ColorConverter2.__ne7f6c011776e8db7cd330b54(color)));
			group.__n454f63ac30c8322997ef025e(surface);
			result = group;
		}
		catch
		{
			// Any failure while building the color or surface returns null.
			result = null;
		}
		return result;
	}

	private DrawingGroup CreateThreeColorFill(RectangleF bounds, double[] values, LineStyle3 lineStyle)
	{
		DrawingGroup result;
		double maximum = (double)ItemValue.__n5feceb66ffc86f38d952786c(this.valueSource, this.gradientDefinition.ayap(), this.transformContext, this.scaleContext);
		double minimum = (double)ItemValue.__n5feceb66ffc86f38d952786c(this.valueSource, this.gradientDefinition.ayam(), this.transformContext, this.scaleContext);
		double middle = (double)ItemValue.__n5feceb66ffc86f38d952786c(this.valueSource, this.gradientDefinition.ayan(), this.transformContext, this.scaleContext);
		double ratio = 0.0;
		try
		{
			Color upperColor = this.gradientDefinition.ayas();
			Color lowerColor = this.gradientDefinition.ayaq();
			// At or above the middle value the blend runs from ayar at middle to ayas at maximum;
			// below it, from ayaq at minimum to ayar at middle. Example: min 0, middle 50, max
			// 100, value 75 gives ratio (75 - 50) / 50 = 0.5, halfway between ayar and ayas.
			if (this.valueSource.ToDouble() >= middle)
			{
				minimum = middle;
				lowerColor = this.gradientDefinition.ayar();
			}
			else
			{
				maximum = middle;
				upperColor = this.gradientDefinition.ayar();
			}
			if (maximum != minimum)
			{
				ratio = Math.Min(1.0, Math.Max(0.0, (double)((float)((this.valueSource.ToDouble() - minimum) / (maximum - minimum)))));
			}
			else if (this.valueSource.ToDouble() == maximum)
			{
				ratio = 0.5;
			}
			else if (this.valueSource.ToDouble() > maximum)
			{
				ratio = 1.0;
			}
			else
			{
				ratio = 0.0;
			}
			// The channel values are truncated toward zero, the same way as in the two-color fill.
			int red = (int)(((double)upperColor.R - (double)lowerColor.R) * ratio + (double)lowerColor.R);
			int green = (int)(((double)upperColor.G - (double)lowerColor.G) * ratio + (double)lowerColor.G);
			int blue = (int)(((double)upperColor.B - (double)lowerColor.B) * ratio + (double)lowerColor.B);
			Color color = Color.FromArgb(255, red, green, blue);
			DrawingGroup group = new DrawingGroup();
			BitmapSurface surface = BitmapSurface.__n1253e9373e781b7500266caa(bounds);
			surface.__n454f63ac30c8322997ef025e(new SolidFillOperation(ColorConverter2.__ne7f6c011776e8db7cd330b54(color)));
			group.__n454f63ac30c8322997ef025e(surface);
			result = group;
		}
		catch
		{
			result = null;
		}
		return result;
	}

	public override DrawingGroup __n5feceb66ffc86f38d952786c(RectangleF bounds, double[] values, LineStyle3 lineStyle)
	{
		DrawingGroup result;
		try
		{
			// ayao() false selects the two-color scheme; true selects the three-color scheme with
			// a middle threshold.
			if (!this.gradientDefinition.ayao())
			{
				result = this.CreateTwoColorFill(bounds, values, lineStyle);
			}
			else
			{
				result = this.CreateThreeColorFill(bounds, values, lineStyle);
			}
		}
		catch
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Always reports true.
	/// </summary>
	public override bool __n5feceb66ffc86f38d952786c()
	{
		return true;
	}
}
