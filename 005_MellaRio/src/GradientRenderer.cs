/*
 * Draws a horizontal bar inside a cell rectangle, with its width showing where the cell's number
 * falls between a maximum and a minimum that ItemValue derives from the settings. The position is
 * mapped into a percentage band taken from the settings and turned into a fraction of the
 * rectangle's width. The bar's shapes from ShapeBorderBuilder are then gathered, after a base
 * surface, into a DrawingGroup. Any exception produces null instead of a group.
 */
using System;
using System.Collections;
using System.Drawing;

internal class GradientRenderer : ItemValue
{
	internal ArrayCell settings;

	internal ArrayFormulaBuilder scale;

	internal Cell4 cell;

	internal CellBounds bounds;

	public GradientRenderer(ArrayCell settings, ArrayFormulaBuilder scale, Cell4 cell, CellBounds bounds)
	{
		this.settings = settings;
		this.scale = scale;
		this.cell = cell;
		this.bounds = bounds;
	}

	public override DrawingGroup __n5feceb66ffc86f38d952786c(RectangleF rectangle, double[] values, LineStyle3 lineStyle)
	{
		DrawingGroup result;
		try
		{
			double maximum = (double)ItemValue.__n5feceb66ffc86f38d952786c(cell, settings.rgw(), bounds, scale);
			double minimum = (double)ItemValue.__n5feceb66ffc86f38d952786c(cell, settings.rgp(), bounds, scale);
			float ratio = 0.0f;
			if (maximum != minimum)
			{
				// Linear position, e.g. a value of 30 between 10 and 50 gives 0.5; values outside
				// the range give ratios below 0 or above 1, which are clamped further down.
				ratio = (float)((cell.ToDouble() - minimum) / (maximum - minimum));
			}
			else if (cell.ToDouble() == maximum)
			{
				ratio = 0.5f;
			}
			else if (cell.ToDouble() > maximum)
			{
				ratio = 1f;
			}
			else
			{
				ratio = 0.0f;
			}
			// Rescales into the band from rgz to rha percent; e.g. 0.5 with 10 and 90 gives
			// (0.5·80+10)/100 = 0.5.
			ratio = (ratio * (settings.rha() - settings.rgz()) + settings.rgz()) / 100f;
			if (ratio > settings.rha() / 100f)
			{
				ratio = settings.rha() / 100f;
			}
			if (ratio < settings.rgz() / 100f)
			{
				ratio = settings.rgz() / 100f;
			}
			Color startColor = Color.FromArgb(255, settings.rgx());
			Color endColor;
			// Unless the fill mode is auer, both colours match and give a flat fill; auer fades to
			// opaque white.
			if (settings.rgr() != FillMode3.auer)
			{
				endColor = Color.FromArgb(255, settings.rgx());
			}
			else
			{
				endColor = Color.FromArgb(255, 255, 255, 255);
			}
			// A zero ratio becomes 0.01, so the bar keeps a visible width of 1% of the rectangle.
			if (ratio == 0.0f)
			{
				ratio = 0.01f;
			}
			PointF location = rectangle.Location;
			PointF location2 = rectangle.Location;
			// The bar is inset by one unit at top and bottom, so its height is two less than the
			// rectangle's.
			RectangleF layoutRectangle = new RectangleF(new PointF(location.X, location2.Y + 1f), new SizeF(rectangle.Width * ratio, rectangle.Height - 2f));
			ArrayList shapes = ShapeBorderBuilder.BuildShapes(startColor, endColor, layoutRectangle, PrintMode.aufu, 1);
			DrawingGroup drawingGroup = new DrawingGroup();
			drawingGroup.__n454f63ac30c8322997ef025e(BitmapSurface.__n1253e9373e781b7500266caa(layoutRectangle));
			IEnumerator enumerator = shapes.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					BitmapSurface surface = (BitmapSurface)enumerator.Current;
					drawingGroup.__n454f63ac30c8322997ef025e(surface);
				}
			}
			finally
			{
				if (enumerator is IDisposable)
				{
					(enumerator as IDisposable).Dispose();
				}
			}
			result = drawingGroup;
		}
		catch
		{
			result = null;
		}
		return result;
	}

	public override bool __n5feceb66ffc86f38d952786c()
	{
		return settings.rhb();
	}
}
