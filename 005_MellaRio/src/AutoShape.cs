/*
 * Draws an arc-type auto shape for a gauge. The overridden drawing method reads the bounds from
 * GaugeMetrics and switches GaugeInitializer to anti-aliased smoothing. It then picks two
 * adjustment values from the metrics' adjust list. These are combined with the static vertex,
 * segment, guide and text-box tables into a ShapeGeometry that a ShapeRenderer3 draws. The
 * Adjustments field is replaced on each call, so the geometry carries the values chosen in that
 * call.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class AutoShape : ShapeBase2
{
	internal const int FormulaBase = int.MinValue;
	private static readonly Point[] Vertices = new Point[10]
	{
		new Point(0, 0), 
		new Point(21600, 21600), 
		new Point(FormulaBase, FormulaBase + 1), 
		new Point(FormulaBase + 2, FormulaBase + 3), 
		new Point(10800, 10800), 
		new Point(FormulaBase, FormulaBase + 1), 
		new Point(0, 0), 
		new Point(21600, 21600), 
		new Point(FormulaBase, FormulaBase + 1), 
		new Point(FormulaBase + 2, FormulaBase + 3)
	};
	private static readonly ushort[] Segments = new ushort[6]
	{
		42244,
		2, 
		24576, 
		32788, 
		42244, 
		32768
	};
	private static readonly Point[] TextBoxes = new Point[3]
	{
		new Point(FormulaBase, FormulaBase + 1), 
		new Point(FormulaBase + 2, FormulaBase + 3), 
		new Point(10800, 10800)
	};
	private static readonly ShapeGuide[] Guides = new ShapeGuide[8]
	{
		new ShapeGuide(16384, 10800, 1028, 0), 
		new ShapeGuide(16384, 10800, 1029, 0), 
		new ShapeGuide(16384, 10800, 1030, 0), 
		new ShapeGuide(16384, 10800, 1031, 0), 
		new ShapeGuide(16394, 10800, 327, 0), 
		new ShapeGuide(16393, 10800, 327, 0), 
		new ShapeGuide(16394, 10800, 328, 0), 
		new ShapeGuide(16393, 10800, 328, 0)
	};
	private int[] Adjustments = new int[2]{17694720, 0};

	internal AutoShape(RenderContext context, float width, float height, ShapeStyle2 style)
		: base(context, width, height, style)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		// Bounds are truncated to whole numbers, and the same integers feed both the rectangle and
		// the renderer.
		int left = (int)GaugeMetrics.atna();
		int top = (int)GaugeMetrics.atnc();
		int width = (int)GaugeMetrics.atmx();
		int height = (int)GaugeMetrics.atmz();
		RectangleF rectangleF = new RectangleF(left, top, width, height);
		GaugeInitializer.__n4ec9599fc203d176a301536c();
		GaugeInitializer.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		int adjust1 = 0;
		int adjust2 = 0;
		ArrayList values = GaugeMetrics.atmn.aftx;
		// A count other than one or two keeps the defaults of 17694720 and 0, while a count of one
		// or two whose range ends match none of the tested pairs leaves both values at 0.
		int count = values.Count;
		if (count == 1)
		{
			if (((AdjustValue)values[0]).RangeEnd() == 327)
			{
				// Convert.ToInt32 throws if the range start cannot be converted or lies outside
				// the int range.
				adjust1 = Convert.ToInt32(((AdjustValue)values[0]).RangeStart());
				adjust2 = 0;
			}
			else if (((AdjustValue)values[0]).RangeEnd() == 328)
			{
				adjust1 = 17694720;
				// For example, a single value ending at 328 that starts at 5000 gives adjustments
				// of 17694720 and 5000.
				adjust2 = Convert.ToInt32(((AdjustValue)values[0]).RangeStart());
			}
		}
		else if (count == 2)
		{
			if (((AdjustValue)values[0]).RangeEnd() == 327 && ((AdjustValue)values[1]).RangeEnd() == 328)
			{
				adjust1 = Convert.ToInt32(((AdjustValue)values[0]).RangeStart());
				adjust2 = Convert.ToInt32(((AdjustValue)values[1]).RangeStart());
			}
			else if (((AdjustValue)values[0]).RangeEnd() == 327 && ((AdjustValue)values[1]).RangeEnd() == 329)
			{
				adjust1 = Convert.ToInt32(((AdjustValue)values[0]).RangeStart());
				adjust2 = 0;
			}
			else if (((AdjustValue)values[0]).RangeEnd() == 328 && ((AdjustValue)values[1]).RangeEnd() == 329)
			{
				adjust1 = 17694720;
				adjust2 = Convert.ToInt32(((AdjustValue)values[0]).RangeStart());
			}
		}
		else
		{
			adjust1 = 17694720;
			adjust2 = 0;
		}
		Adjustments = new[]
		{
			adjust1, 
			adjust2
		};
		// Both size arguments are 21600, the largest coordinate in the vertex table.
		ShapeGeometry geometry = new ShapeGeometry(Vertices, Segments, Guides, Adjustments, (ShapeHandles[])null, 21600, 21600, int.MinValue, int.MinValue, TextBoxes);
		ShapeRenderer3 renderer = new ShapeRenderer3(ShapeType.Arc, left, top, width, height, GaugeMetrics.atmy().awxt(), GaugeMetrics.atmy().awxx(), GaugeMetrics.atnf().xfo(), geometry);
		renderer.alxe((float)GaugeMetrics.atnd());
		renderer.alxe(GaugeInitializer, GaugeMetrics, rectangleF);
	}
}
