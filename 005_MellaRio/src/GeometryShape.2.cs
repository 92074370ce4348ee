/*
 * Draws a bent-arrow shape (ShapeKind3.BentArrow) from fixed path tables on a 21600-by-21600 grid.
 * Each render reads the element's bounds and merges up to two of the element's adjust values into
 * the adjustments array. It then builds a PathGeometry from the static tables plus those
 * adjustments and hands it to a ShapePainter, which draws into the shared graphics object before
 * the base class adds its decoration.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GeometryShape : ShapePainter2
{
	internal const int MinimumValue = -2147483648;

	private static readonly Point[] vertices = new Point[]
	{
		new Point(0, 21600),
		new Point(0, 12160),
		new Point(12427, -2147483647),
		new Point(-2147483648, -2147483647),
		new Point(-2147483648, 0),
		new Point(21600, 6079),
		new Point(-2147483648, 12158),
		new Point(-2147483648, -2147483646),
		new Point(12427, -2147483646),
		new Point(-2147483644, 12160),
		new Point(-2147483644, 21600)
	};

	private static readonly ushort[] segments = new ushort[]
	{
		1, 43009, 6, 42753, 1, 24576, 32768
	};

	private static readonly Point[] connectorPoints = new Point[]
	{
		new Point(-2147483648, 0),
		new Point(-2147483648, 12158),
		new Point(-2147483645, 21600),
		new Point(21600, 6079)
	};

	private static readonly Handle[] formulas = new Handle[]
	{
		new Handle(8192, 327, 0, 0),
		new Handle(8192, 328, 0, 0),
		new Handle(32768, 12158, 0, 328),
		new Handle(32768, 6079, 0, 328),
		new Handle(8193, 1027, 2, 1),
		new Handle(32768, 21600, 0, 1030),
		new Handle(24576, 1032, 1031, 6079),
		new Handle(32768, 6079, 0, 328),
		new Handle(32768, 21600, 0, 327)
	};

	private static readonly ArcGuide[] textRectangles = new ArcGuide[]
	{
		new ArcGuide(12427, -2147483647, -2147483643, -2147483646)
	};

	private static readonly PathSegmentType[] connectorDirections = new PathSegmentType[]
	{
		PathSegmentType.MoveTo,
		PathSegmentType.LineTo,
		PathSegmentType.LineTo,
		PathSegmentType.Close
	};

	/// <summary>
	/// Defaults used when the element has no adjust values. A render call replaces them only when
	/// the element has any, and the replacement stays on this instance.
	/// </summary>
	private int[] adjustments = new int[]
	{
		15100,
		2900
	};

	internal GeometryShape(RenderContext context, float width, float height, ShapeStyle2 style) : base(context, width, height, style)
	{
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		int left = (int)element.atkx();
		int top = (int)element.atkz();
		int width = (int)element.atku();
		int height = (int)element.atkw();
		RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
		graphics.__n4ec9599fc203d176a301536c();
		graphics.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		int item = 0;
		int item2 = 0;
		// Adjust values are matched by their xdr() id: 327 fills the first slot and 328 the
		// second. When 329 is paired with either id, the other slot takes its default. If no
		// pattern matches, both slots stay 0. Three or more entries ignore the values and use
		// 15100 and 2900.
		if (element.atkk.afru.Count > 0)
		{
			switch (element.atkk.afru.Count)
			{
			case 1:
			{
				AdjustValue value = (AdjustValue)element.atkk.afru[0];
				if (value.xdr() == 327)
				{
					item = Convert.ToInt32(value.xdq());
					item2 = 2900;
				}
				else if (value.xdr() == 328)
				{
					item = 15100;
					item2 = Convert.ToInt32(value.xdq());
				}
				break;
			}
			case 2:
			{
				AdjustValue value = (AdjustValue)element.atkk.afru[0];
				AdjustValue value2 = (AdjustValue)element.atkk.afru[1];
				if (value.xdr() == 327 && value2.xdr() == 328)
				{
					item = Convert.ToInt32(value.xdq());
					item2 = Convert.ToInt32(value2.xdq());
				}
				else if (value.xdr() == 327 && value2.xdr() == 329)
				{
					item = Convert.ToInt32(value.xdq());
					item2 = 2900;
				}
				else if (value.xdr() == 328 && value2.xdr() == 329)
				{
					item = 15100;
					// In this branch the first entry carries id 328, so its value fills the second
					// slot.
					item2 = Convert.ToInt32(value.xdq());
				}
				break;
			}
			default:
				item = 15100;
				item2 = 2900;
				break;
			}
			// For example, a single entry with id 328 and value 4000 gives {15100, 4000}.
			adjustments = new int[]
			{
				item,
				item2
			};
		}
		// The static tables are shared by every instance; only adjustments differs between
		// renders.
		PathGeometry geometry = new PathGeometry(vertices, segments, formulas, adjustments, textRectangles, 21600, 21600, -2147483648, -2147483648, connectorPoints, connectorDirections);
		if (element.atlc().xdn())
		{
			element.atlc().xdl(Color.White);
		}
		ShapePainter painter = new ShapePainter(ShapeKind3.BentArrow, left, top, width, height, element.atkv().awvq(), element.atkv().awvu(), element.atlc().xdl(), geometry);
		// Called before the overload that draws with the graphics, element and bounds.
		painter.alvb((float)element.atla());
		painter.alvb(graphics, element, bounds);
		// Runs after the painter has drawn the arrow.
		base.RenderDecoration();
	}
}
