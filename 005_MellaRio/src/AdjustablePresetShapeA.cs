/*
 * Draws an adjustable preset shape. DrawPreset turns the element's adjustment parameters into a
 * three-slot integer array and combines it with static vertex, segment, formula, text-rectangle
 * and handle tables into a CustomGeometry. It passes that geometry to a ShapeRenderer2 along with
 * the element's truncated bounds, Spacer colour and width, Sizer colour and rotation, then calls
 * the base DrawWithTextInset. The adjustments field is replaced only when the element has at least
 * one parameter, so a draw without parameters reuses the previous array, which starts as the
 * defaults.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class AdjustablePresetShapeA : ShapeBase2
{
	/// <summary>
	/// Equal to int.MinValue; it is passed for both arguments that follow the 21600 pair in the
	/// CustomGeometry call.
	/// </summary>
	internal const int UnsetAdjustment = -2147483648;

	/// <summary>
	/// DrawPreset also uses these three numbers as per-slot fallbacks. Once a draw with parameters
	/// replaces this array, later draws with no parameters keep the replaced values rather than
	/// returning to these.
	/// </summary>
	private int[] adjustments = new int[] { 11796480, 0, 5500 };

	internal AdjustablePresetShapeA(IGraphicsCanvas canvas, float x, float y, DiagramElement element) : base(canvas, x, y, element)
	{
	}

	internal override void DrawPreset()
	{
		// The casts truncate the float bounds toward zero, so 10.9 becomes 10; rectangleF and the
		// renderer both get these whole-number values.
		int num = (int)element.X();
		int num2 = (int)element.Y();
		int num3 = (int)element.Width();
		int num4 = (int)element.Height();
		RectangleF rectangleF = new RectangleF(num, num2, num3, num4);
		// The returned mode is discarded, and nothing in this method sets it back after
		// antialiasing is switched on below.
		canvas.GetSmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		int num5 = 0;
		int num6 = 0;
		int num7 = 0;
		// An empty parameter list skips the whole block and leaves the adjustments field
		// untouched.
		if (element.Controller.Adjustments.Count > 0)
		{
			switch (element.Controller.Adjustments.Count)
			{
				// With more than three parameters, all of them are ignored and the three defaults
				// are used.
				default:
					num5 = 11796480;
					num6 = 0;
					num7 = 5500;
					break;
				// A single parameter fills the slot its id names: 327 the first, 328 the second,
				// any other id the third, with defaults in the rest. For example, id 329 with
				// value 4000 yields {11796480, 0, 4000}.
				case 1:
					if (((ShapeParameter)element.Controller.Adjustments[0]).GetId() == 327)
					{
						// Convert.ToInt32 throws for values it cannot convert and rounds
						// fractional numbers to the nearest integer, with ties going to even.
						num5 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[0]).GetValue());
						num6 = 0;
						num7 = 5500;
					}
					else if (((ShapeParameter)element.Controller.Adjustments[0]).GetId() == 328)
					{
						num5 = 11796480;
						num6 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[0]).GetValue());
						num7 = 5500;
					}
					else
					{
						num5 = 11796480;
						num6 = 0;
						num7 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[0]).GetValue());
					}
					break;
				// Two parameters are recognised only as the ordered id pairs 327/328, 327/329 and
				// 328/329. Any other pair, including a reversed order such as 328 then 327,
				// matches no branch and leaves all three slots at 0 rather than the defaults.
				case 2:
					if (((ShapeParameter)element.Controller.Adjustments[0]).GetId() == 327 && ((ShapeParameter)element.Controller.Adjustments[1]).GetId() == 328)
					{
						num5 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[0]).GetValue());
						num6 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[1]).GetValue());
						num7 = 5500;
					}
					else if (((ShapeParameter)element.Controller.Adjustments[0]).GetId() == 327 && ((ShapeParameter)element.Controller.Adjustments[1]).GetId() == 329)
					{
						num5 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[0]).GetValue());
						num6 = 0;
						num7 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[1]).GetValue());
					}
					else if (((ShapeParameter)element.Controller.Adjustments[0]).GetId() == 328 && ((ShapeParameter)element.Controller.Adjustments[1]).GetId() == 329)
					{
						num5 = 11796480;
						num6 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[0]).GetValue());
						num7 = Convert.ToInt32(((ShapeParameter)element.Controller.Adjustments[1]).GetValue());
					}
					break;
				// Three parameters are taken by position and their ids are not checked.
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
		// The two 21600 arguments match the largest literal vertex, (21600, 21600).
		CustomGeometry refPr = new CustomGeometry(vertices, segments, formulas, adjustments, textRects, 21600, 21600, UnsetAdjustment, UnsetAdjustment, handles);
		// An empty Sizer is set to white on the element itself, so the change outlasts this draw
		// and the colour read below is never the empty state's.
		if (element.Sizer().IsEmpty())
		{
			element.Sizer().SetColor(Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value58, num, num2, num3, num4, element.Spacer().GetColor(), element.Spacer().GetWidth(), element.Sizer().GetColor(), refPr);
		// Rotation is set before Render so that it applies to this drawing.
		renderer.SetRotation(element.Rotation());
		renderer.Render(canvas, element, rectangleF);
		// Runs after the shape has been rendered, on the same canvas.
		base.DrawWithTextInset();
	}

	/// <summary>
	/// The static tables are shared by every instance and handed to CustomGeometry unchanged, so an
	/// edit here changes every drawing of this preset.
	/// </summary>
	private static readonly Point[] vertices = new Point[]
	{
		new Point(-2147483645, -2147483645),
		new Point(-2147483628, -2147483628),
		new Point(-2147483629, -2147483630),
		new Point(-2147483631, -2147483632),
		new Point(0, 0),
		new Point(21600, 21600),
		new Point(-2147483639, -2147483640),
		new Point(-2147483637, -2147483638),
		new Point(-2147483624, -2147483625),
		new Point(-2147483617, -2147483618),
		new Point(-2147483619, -2147483620)
	};

	private static readonly ushort[] segments = new ushort[]
	{
		41988,
		42244,
		3,
		24576,
		32768
	};

	private static readonly Point[] handles = new Point[]
	{
		new Point(-2147483598, -2147483599),
		new Point(-2147483606, -2147483605),
		new Point(-2147483596, -2147483597),
		new Point(-2147483624, -2147483625),
		new Point(-2147483617, -2147483618),
		new Point(-2147483619, -2147483620)
	};

	/// <summary>
	/// The first three entries reference ids 327, 328 and 329, the same ids DrawPreset uses to
	/// route parameters into the three adjustment slots.
	/// </summary>
	private static readonly PathCommand2[] formulas = new PathCommand2[]
	{
		new PathCommand2(8192, 327, 0, 0),
		new PathCommand2(8192, 328, 0, 0),
		new PathCommand2(8192, 329, 0, 0),
		new PathCommand2(32768, 10800, 0, 329),
		new PathCommand2(16393, 10800, 327, 0),
		new PathCommand2(16394, 10800, 327, 0),
		new PathCommand2(16393, 10800, 328, 0),
		new PathCommand2(16394, 10800, 328, 0),
		new PathCommand2(8192, 1028, 10800, 0),
		new PathCommand2(8192, 1029, 10800, 0),
		new PathCommand2(8192, 1030, 10800, 0),
		new PathCommand2(8192, 1031, 10800, 0),
		new PathCommand2(24585, 1026, 327, 0),
		new PathCommand2(24586, 1026, 327, 0),
		new PathCommand2(24585, 1026, 328, 0),
		new PathCommand2(24586, 1026, 328, 0),
		new PathCommand2(8192, 1036, 10800, 0),
		new PathCommand2(8192, 1037, 10800, 0),
		new PathCommand2(8192, 1038, 10800, 0),
		new PathCommand2(8192, 1039, 10800, 0),
		new PathCommand2(32768, 21600, 0, 1027),
		new PathCommand2(16393, 13500, 328, 0),
		new PathCommand2(16394, 13500, 328, 0),
		new PathCommand2(8192, 1045, 10800, 0),
		new PathCommand2(8192, 1046, 10800, 0),
		new PathCommand2(8192, 329, 0, 2700),
		new PathCommand2(24585, 1049, 328, 0),
		new PathCommand2(24586, 1049, 328, 0),
		new PathCommand2(8192, 1050, 10800, 0),
		new PathCommand2(8192, 1051, 10800, 0),
		new PathCommand2(24576, 1058, 1060, 0),
		new PathCommand2(24576, 1059, 1061, 0),
		new PathCommand2(24585, 1063, 328, 0),
		new PathCommand2(24586, 1063, 328, 0),
		new PathCommand2(8192, 1056, 10800, 0),
		new PathCommand2(8192, 1057, 10800, 0),
		new PathCommand2(24585, 1065, 1062, 0),
		new PathCommand2(24586, 1065, 1062, 0),
		new PathCommand2(8206, 328, 90, 0),
		new PathCommand2(32768, 10800, 0, 1064),
		new PathCommand2(8193, 1027, 1, 2),
		new PathCommand2(8192, 1064, 2700, 0),
		new PathCommand2(24578, 1041, 1033, 0),
		new PathCommand2(24578, 1040, 1032, 0),
		new PathCommand2(24578, 1024, 1080, 0),
		new PathCommand2(16393, 10800, 1068, 0),
		new PathCommand2(16394, 10800, 1068, 0),
		new PathCommand2(24585, 1026, 1068, 0),
		new PathCommand2(24586, 1026, 1068, 0),
		new PathCommand2(8192, 1069, 10800, 0),
		new PathCommand2(8192, 1070, 10800, 0),
		new PathCommand2(8192, 1071, 10800, 0),
		new PathCommand2(8192, 1072, 10800, 0),
		new PathCommand2(40960, 1025, 0, 1024),
		new PathCommand2(8206, 0, 360, 0),
		new PathCommand2(40966, 1077, 0, 1078),
		new PathCommand2(24576, 1025, 1079, 0)
	};

	/// <summary>
	/// A single text rectangle, inset 3200 from each side of the 21600 space (21600 - 18400 =
	/// 3200).
	/// </summary>
	private static readonly PathGuide[] textRects = new PathGuide[]
	{
		new PathGuide(3200, 3200, 18400, 18400)
	};
}
