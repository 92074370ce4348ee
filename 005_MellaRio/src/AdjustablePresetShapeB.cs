/*
 * Renders a second adjustable preset along the same route as AdjustablePresetShapeA. DrawPreset
 * maps up to three element parameters onto slots whose defaults are 13000, 19400 and 14400, and
 * stores the result in the adjustments field. It then builds a CustomGeometry from that field and
 * the static tables, draws it through ShapeRenderer2 with TokenKind2.Value46, and calls the base
 * DrawWithTextInset. When the element has no parameters, the field keeps its value from the
 * previous call.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class AdjustablePresetShapeB : ShapeBase2
{
	internal const int UnsetAdjustment = -2147483648;

	/// <summary>
	/// These values are also the per-slot fallbacks below; the array is replaced only by a draw
	/// that finds parameters.
	/// </summary>
	private int[] adjustments = new int[] { 13000, 19400, 14400 };

	internal AdjustablePresetShapeB(IGraphicsCanvas canvas, float x, float y, DiagramElement element) : base(canvas, x, y, element)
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
		// The list is read once into a local, and all indexing below uses this same list.
		ArrayList parameters = element.Controller.Adjustments;
		if (parameters.Count > 0)
		{
			switch (parameters.Count)
			{
				// Counts above three ignore every parameter and use the defaults.
				default:
					num5 = 13000;
					num6 = 19400;
					num7 = 14400;
					break;
				// The slot is chosen by id: 327 first, 328 second, anything else third. Id 327
				// with value 10000 gives {10000, 19400, 14400}.
				case 1:
					if (((ShapeParameter)parameters[0]).GetId() == 327)
					{
						num5 = Convert.ToInt32(((ShapeParameter)parameters[0]).GetValue());
						num6 = 19400;
						num7 = 14400;
					}
					else if (((ShapeParameter)parameters[0]).GetId() == 328)
					{
						num5 = 13000;
						num6 = Convert.ToInt32(((ShapeParameter)parameters[0]).GetValue());
						num7 = 14400;
					}
					else
					{
						num5 = 13000;
						num6 = 19400;
						num7 = Convert.ToInt32(((ShapeParameter)parameters[0]).GetValue());
					}
					break;
				// Only the ordered pairs 327/328, 327/329 and 328/329 are matched; any other pair
				// leaves all slots at 0, not at the defaults.
				case 2:
					if (((ShapeParameter)parameters[0]).GetId() == 327 && ((ShapeParameter)parameters[1]).GetId() == 328)
					{
						num5 = Convert.ToInt32(((ShapeParameter)parameters[0]).GetValue());
						num6 = Convert.ToInt32(((ShapeParameter)parameters[1]).GetValue());
						num7 = 14400;
					}
					else if (((ShapeParameter)parameters[0]).GetId() == 327 && ((ShapeParameter)parameters[1]).GetId() == 329)
					{
						num5 = Convert.ToInt32(((ShapeParameter)parameters[0]).GetValue());
						num6 = 19400;
						num7 = Convert.ToInt32(((ShapeParameter)parameters[1]).GetValue());
					}
					else if (((ShapeParameter)parameters[0]).GetId() == 328 && ((ShapeParameter)parameters[1]).GetId() == 329)
					{
						num5 = 13000;
						num6 = Convert.ToInt32(((ShapeParameter)parameters[0]).GetValue());
						num7 = Convert.ToInt32(((ShapeParameter)parameters[1]).GetValue());
					}
					break;
				case 3:
					// With three parameters the ids are ignored and values are taken by position.
					num5 = Convert.ToInt32(((ShapeParameter)parameters[0]).GetValue());
					num6 = Convert.ToInt32(((ShapeParameter)parameters[1]).GetValue());
					num7 = Convert.ToInt32(((ShapeParameter)parameters[2]).GetValue());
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
		// When Sizer is empty, white is written back to the element before its colour is read for
		// the renderer.
		if (element.Sizer().IsEmpty())
		{
			element.Sizer().SetColor(Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value46, num, num2, num3, num4, element.Spacer().GetColor(), element.Spacer().GetWidth(), element.Sizer().GetColor(), refPr);
		// Must come before Render for the rotation to take effect in this drawing.
		renderer.SetRotation(element.Rotation());
		renderer.Render(canvas, element, rectangleF);
		base.DrawWithTextInset();
	}

	/// <summary>
	/// Shared static table, passed unchanged into every CustomGeometry this class builds.
	/// </summary>
	private static readonly Point[] vertices = new Point[]
	{
		new Point(0, 0),
		new Point(-2147483643, 43200),
		new Point(0, 21600),
		new Point(-2147483633, -2147483635),
		new Point(-2147483642, 0),
		new Point(-2147483634, 43200),
		new Point(-2147483633, -2147483635),
		new Point(-2147483642, 21600),
		new Point(0, 21600),
		new Point(0, 0),
		new Point(-2147483643, 43200),
		new Point(-2147483639, 0),
		new Point(-2147483637, -2147483646),
		new Point(-2147483631, -2147483646),
		new Point(-2147483629, 21600),
		new Point(-2147483630, -2147483646),
		new Point(-2147483632, -2147483646),
		new Point(-2147483642, 0),
		new Point(-2147483634, 43200),
		new Point(-2147483632, -2147483646),
		new Point(-2147483640, 0),
		new Point(-2147483639, 0)
	};

	private static readonly ushort[] segments = new ushort[]
	{
		42244,
		41732,
		1,
		24576,
		32770,
		42244,
		4,
		41732,
		1,
		24576,
		32768
	};

	private static readonly Point[] handles = new Point[]
	{
		new Point(-2147483633, 0),
		new Point(-2147483626, 21600),
		new Point(-2147483631, -2147483646),
		new Point(-2147483629, 21600),
		new Point(-2147483630, -2147483646)
	};

	/// <summary>
	/// Entries 0 to 2 reference ids 327 to 329, matching the ids DrawPreset routes into slots.
	/// </summary>
	private static readonly PathCommand2[] formulas = new PathCommand2[]
	{
		new PathCommand2(8192, 327, 0, 0),
		new PathCommand2(8192, 328, 0, 0),
		new PathCommand2(8192, 329, 0, 0),
		new PathCommand2(32768, 21600, 0, 328),
		new PathCommand2(32768, 21600, 0, 329),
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

	/// <summary>
	/// The vertical bounds sit 2900 in from each edge of the 21600 space (21600 - 18700 = 2900).
	/// The horizontal bounds are the large negative values in the first and third positions.
	/// </summary>
	private static readonly PathGuide[] textRects = new PathGuide[]
	{
		new PathGuide(-2147483628, 2900, -2147483627, 18700)
	};
}
