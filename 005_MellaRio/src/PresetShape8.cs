/*
 * Draws an arc-style preset shape. It reads up to two adjustment entries from the shape's canvas
 * and turns them into a pair of adjust values. It then builds a ShapeGeometry3 from static vertex,
 * segment, guide and handle tables plus that pair, and hands it to a PresetShape5 along with the
 * shape's bounds, rotation and canvas. The static tables are built once and shared by every
 * instance, while the adjust pair is per instance and replaced on each draw.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetShape8 : ShapeRenderer3
{
	internal const int FormulaReference = int.MinValue;

	private static readonly Point[] vertices;
	private static readonly ushort[] segments;
	private static readonly Point[] handles;
	private static readonly ShapeGuide[] guides;
	/// <summary>
	/// Starting adjust pair, overwritten on every draw; 17694720 is also the first value used
	/// whenever no id 327 adjustment supplies one.
	/// </summary>
	private int[] adjustValues = new int[] { 17694720, 0 };

	internal PresetShape8(RenderContext2 context, float offsetX, float offsetY, ShapeStyle style) : base(context, offsetX, offsetY, style)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		// Bounds are truncated to whole units before the rectangle is built.
		int x = (int)this.Shape.X;
		int y = (int)this.Shape.Y;
		int width = (int)this.Shape.Width;
		int height = (int)this.Shape.Height;
		RectangleF rectangleF = new RectangleF((float)x, (float)y, (float)width, (float)height);
		this.Canvas.__n8527a891e224136950ff32ca();
		this.Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		int firstAdjust = 0;
		int secondAdjust = 0;
		ArrayList adjustments = this.Shape.canvas.ShapeAdjustments;
		int count = adjustments.Count;
		// Any count other than one or two falls back to the default pair. With two entries, ids
		// 327 then 329 take only the first value, 327 then 328 take both, and 328 then 329 use the
		// first entry as the second value with the default first; any other pairing leaves both at
		// zero.
		if (count != 1)
		{
			if (count != 2)
			{
				firstAdjust = 17694720;
				secondAdjust = 0;
			}
			else
			{
				if (((ShapeAdjustment)adjustments[0]).yaa() == 327)
				{
					if (((ShapeAdjustment)adjustments[1]).yaa() == 329)
					{
						firstAdjust = Convert.ToInt32(((ShapeAdjustment)adjustments[0]).xzz());
						secondAdjust = 0;
					}
					else if (((ShapeAdjustment)adjustments[1]).yaa() == 328)
					{
						firstAdjust = Convert.ToInt32(((ShapeAdjustment)adjustments[0]).xzz());
						secondAdjust = Convert.ToInt32(((ShapeAdjustment)adjustments[1]).xzz());
					}
				}
				else if (((ShapeAdjustment)adjustments[0]).yaa() == 328 && ((ShapeAdjustment)adjustments[1]).yaa() == 329)
				{
					firstAdjust = 17694720;
					secondAdjust = Convert.ToInt32(((ShapeAdjustment)adjustments[0]).xzz());
				}
			}
		}
		else
		{
			// With one entry, id 327 sets the first value and 328 the second; any other id leaves
			// both at zero.
			if (((ShapeAdjustment)adjustments[0]).yaa() == 327)
			{
				firstAdjust = Convert.ToInt32(((ShapeAdjustment)adjustments[0]).xzz());
				secondAdjust = 0;
			}
			else if (((ShapeAdjustment)adjustments[0]).yaa() == 328)
			{
				firstAdjust = 17694720;
				secondAdjust = Convert.ToInt32(((ShapeAdjustment)adjustments[0]).xzz());
			}
		}
		int[] values = new int[2];
		values[0] = firstAdjust;
		values[1] = secondAdjust;
		this.adjustValues = values;
		// Combines the shared static tables with this draw's adjust values.
		ShapeGeometry3 geometry = new ShapeGeometry3(PresetShape8.vertices, PresetShape8.segments, PresetShape8.guides, this.adjustValues, null, 21600, 21600, int.MinValue, int.MinValue, PresetShape8.handles);
		PresetShape5 preset = new PresetShape5(ShapeKind3.Arc, x, y, width, height, this.Shape.Metrics.ayfd(), this.Shape.Metrics.ayfh(), this.Shape.Controller.xzv(), geometry);
		// Rotation is set on the preset before it draws.
		preset.Rotation((float)this.Shape.Rotation);
		preset.Draw(this.Canvas, this.Shape, rectangleF);
	}

	static PresetShape8()
	{
		vertices = new Point[]
		{
			new Point(0, 0),
			new Point(21600, 21600),
			new Point(int.MinValue, -2147483647),
			new Point(-2147483646, -2147483645),
			new Point(10800, 10800),
			new Point(int.MinValue, -2147483647),
			new Point(0, 0),
			new Point(21600, 21600),
			new Point(int.MinValue, -2147483647),
			new Point(-2147483646, -2147483645)
		};
		segments = new ushort[] { 42244, 2, 24576, 32788, 42244, 32768 };
		handles = new Point[]
		{
			new Point(int.MinValue, -2147483647),
			new Point(-2147483646, -2147483645),
			new Point(10800, 10800)
		};
		// The guides refer to adjustment ids 327 and 328, the same ids the draw method matches.
		guides = new ShapeGuide[]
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
	}
}
