/*
 * Renders a third adjustable preset. Its DrawPreset is the same parameter-to-slot routine as the
 * other two preset classes, here with defaults 13000, 19400 and 7200 and TokenKind2.Value44. The
 * slots, the static tables and the 21600 extents form a CustomGeometry, which ShapeRenderer2 draws
 * with the element's truncated bounds, colours and rotation before the base text pass runs. Its
 * formula table equals AdjustablePresetShapeB's except for the fifth entry, and its text rectangle
 * swaps which axis carries the fixed 2900 margins.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class AdjustablePresetShapeC : ShapeBase2
{
	internal const int UnsetAdjustment = -2147483648;

	/// <summary>
	/// Only the third default differs from AdjustablePresetShapeB: 7200 instead of 14400. It
	/// persists until a draw with parameters replaces it.
	/// </summary>
	private int[] adjustments = new int[] { 13000, 19400, 7200 };

	internal AdjustablePresetShapeC(IGraphicsCanvas canvas, float x, float y, DiagramElement element) : base(canvas, x, y, element)
	{
	}

	internal override void DrawPreset()
	{
		int num = (int)element.X();
		int num2 = (int)element.Y();
		int num3 = (int)element.Width();
		int num4 = (int)element.Height();
		RectangleF rectangleF = new RectangleF(num, num2, num3, num4);
		canvas.GetSmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		int num5 = 0;
		int num6 = 0;
		int num7 = 0;
		// An empty list leaves the adjustments field as it was after the last draw.
		if (element.Controller.Adjustments.Count > 0)
		{
			switch (element.Controller.Adjustments.Count)
			{
				// More than three parameters fall back to all three defaults.
				default:
					num5 = 13000;
					num6 = 19400;
					num7 = 7200;
					break;
				// The id picks the slot: 327 first, 328 second, any other third. For example, id
				// 328 with value 20000 yields {13000, 20000, 7200}.
				case 1:
					if (((ShapeParameter)element.Controller.Adjustments[0]).GetId() == 327)
					{
						num5 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[0]).GetValue());
						num6 = 19400;
						num7 = 7200;
					}
					else if (((ShapeParameter)element.Controller.Adjustments[0]).GetId() == 328)
					{
						num5 = 13000;
						num6 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[0]).GetValue());
						num7 = 7200;
					}
					else
					{
						num5 = 13000;
						num6 = 19400;
						num7 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[0]).GetValue());
					}
					break;
				// Only the ordered pairs 327/328, 327/329 and 328/329 match. Any other pair, such
				// as 329 then 327, leaves every slot at 0.
				case 2:
					if (((ShapeParameter)element.Controller.Adjustments[0]).GetId() == 327 && ((ShapeParameter)element.Controller.Adjustments[1]).GetId() == 328)
					{
						num5 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[0]).GetValue());
						num6 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[1]).GetValue());
						num7 = 7200;
					}
					else if (((ShapeParameter)element.Controller.Adjustments[0]).GetId() == 327 && ((ShapeParameter)element.Controller.Adjustments[1]).GetId() == 329)
					{
						num5 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[0]).GetValue());
						num6 = 19400;
						num7 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[1]).GetValue());
					}
					else if (((ShapeParameter)element.Controller.Adjustments[0]).GetId() == 328 && ((ShapeParameter)element.Controller.Adjustments[1]).GetId() == 329)
					{
						num5 = 13000;
						num6 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[0]).GetValue());
						num7 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[1]).GetValue());
					}
					break;
				// Three parameters fill the slots in list order, whatever their ids.
				case 3:
					num5 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[0]).GetValue());
					num6 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[1]).GetValue());
					num7 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[2]).GetValue());
					break;
			}
			adjustments = new int[]
			{
				num5,
				num6,
				num7
			};
		}
		CustomGeometry refPr = new CustomGeometry(vertices, segments, formulas, adjustments, textRects, 21600, 21600, UnsetAdjustment, UnsetAdjustment, handles);
		// White is written onto the element when Sizer is empty, so later draws see it as set.
		if (element.Sizer().IsEmpty())
		{
			element.Sizer().SetColor(Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value44, num, num2, num3, num4, element.Spacer().GetColor(), element.Spacer().GetWidth(), element.Sizer().GetColor(), refPr);
		renderer.SetRotation(element.Rotation());
		renderer.Render(canvas, element, rectangleF);
		base.DrawWithTextInset();
	}

	/// <summary>
	/// These static fields come after DrawPreset and in a different order from the sibling classes.
	/// No initializer reads another field, so their textual initialization order has no effect.
	/// </summary>
	private static readonly Point[] handles = new Point[]
	{
		new Point(0, -2147483626),
		new Point(-2147483646, -2147483631),
		new Point(0, -2147483629),
		new Point(-2147483646, -2147483630),
		new Point(21600, -2147483633)
	};

	/// <summary>
	/// The horizontal bounds are 2900 and 18700, each 2900 from an edge of the 21600 space. The
	/// vertical bounds are the large negative table values, the transpose of
	/// AdjustablePresetShapeB's layout.
	/// </summary>
	private static readonly PathGuide[] textRects = new PathGuide[]
	{
		new PathGuide(2900, -2147483628, 18700, -2147483627)
	};

	/// <summary>
	/// The fifth entry repeats the third, (8192, 329, 0, 0), where AdjustablePresetShapeB has
	/// (32768, 21600, 0, 329); all other entries are identical.
	/// </summary>
	private static readonly PathCommand2[] formulas = new PathCommand2[]
	{
		new PathCommand2(8192, 327, 0, 0),
		new PathCommand2(8192, 328, 0, 0),
		new PathCommand2(8192, 329, 0, 0),
		new PathCommand2(32768, 21600, 0, 328),
		new PathCommand2(8192, 329, 0, 0),
		new PathCommand2(24576, 327, 1027, 0),
		new PathCommand2(57344, 328, 328, 1031),
		new PathCommand2(8192, 327, 21600, 0),
		new PathCommand2(24576, 1033, 1030, 0),
		new PathCommand2(8193, 1029, 1, 2),
		new PathCommand2(40975, 1028, 21600, 1033),
		new PathCommand2(24576, 1034, 1033, 0),
		new PathCommand2(24591, 1030, 1029, 21600),
		new PathCommand2(32768, 21600, 0, 1036),
		new PathCommand2(24576, 1029, 1030, 0),
		new PathCommand2(8193, 1038, 1, 2),
		new PathCommand2(24576, 1035, 1030, 0),
		new PathCommand2(40960, 1035, 0, 1027),
		new PathCommand2(24576, 1040, 1027, 0),
		new PathCommand2(24576, 1039, 1033, 0),
		new PathCommand2(8193, 327, 2, 7),
		new PathCommand2(40960, 328, 0, 1044),
		new PathCommand2(8193, 1030, 1, 2)
	};

	private static readonly ushort[] segments = new ushort[]
	{
		42244,
		1,
		41732,
		1,
		24576,
		32770,
		42244,
		4,
		41732,
		24576,
		32768
	};

	/// <summary>
	/// Unlike the sibling tables, this one contains -21600 coordinates, which lie outside the 0 to
	/// 21600 range.
	/// </summary>
	private static readonly Point[] vertices = new Point[]
	{
		new Point(-21600, 0),
		new Point(21600, -2147483643),
		new Point(0, 0),
		new Point(21600, -2147483639),
		new Point(21600, -2147483640),
		new Point(-21600, -2147483642),
		new Point(21600, -2147483634),
		new Point(21600, -2147483640),
		new Point(0, -2147483642),
		new Point(0, 0),
		new Point(-21600, 0),
		new Point(21600, -2147483643),
		new Point(-2147483636, -2147483633),
		new Point(-2147483646, -2147483637),
		new Point(-2147483646, -2147483631),
		new Point(0, -2147483629),
		new Point(-2147483646, -2147483630),
		new Point(-2147483646, -2147483632),
		new Point(-21600, -2147483642),
		new Point(21600, -2147483634),
		new Point(-2147483646, -2147483632),
		new Point(-2147483636, -2147483633)
	};
}
