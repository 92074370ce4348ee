/*
 * Renders a preset shape of kind EllipseRibbon2 from a stored shape's size, position, rotation and
 * adjustment list. The render override reads four dimensions from Shape and sets Canvas up for
 * anti-aliased drawing. It folds the shape's adjustment entries into a three-slot Adjustments
 * array, then passes that array with the static vertex, path, guide, text-rectangle and
 * connection-point tables to a ShapeGeometry3. A PresetShape5 built on that geometry does the
 * drawing, after which the base class renders content. The static tables are shared by all
 * instances, while Adjustments belongs to each instance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArcShape : ShapeRenderer3
{
	internal ArcShape(RenderContext2 A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
	{
	}

	/// <summary>
	/// Adjustments must be settled before ShapeGeometry3 is built, because the geometry receives
	/// the array at that point.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c()
	{
		// Each value is cast to int, dropping any fraction, before being widened back to float.
		// num3 and num4 become the rectangle's origin, and num and num2 its width and height.
		int num = (int)this.Shape.auth();
		int num2 = (int)this.Shape.autj();
		int num3 = (int)this.Shape.autk();
		int num4 = (int)this.Shape.autm();
		RectangleF rectangleF = new RectangleF((float)num3, (float)num4, (float)num, (float)num2);
		// The unnamed Canvas call runs first, then smoothing is set to AntiAlias for everything
		// drawn below.
		this.Canvas.__n8527a891e224136950ff32ca();
		this.Canvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		// The slots start at 0 and each branch below overwrites all three. The exception is a
		// two-entry list whose ids match none of the three recognised pairs, which leaves all
		// three at 0.
		int num5 = 0;
		int num6 = 0;
		int num7 = 0;
		// With an empty list the Adjustments field is left untouched, so it keeps 5400, 16200,
		// 2700 unless an earlier call replaced it.
		bool flag = this.Shape.ausx.agtn.Count > 0;
		if (flag)
		{
			int count = this.Shape.ausx.agtn.Count;
			switch (count)
			{
			// A single entry replaces only the slot chosen by its yaa() value: 327 picks the
			// first, 328 the second, anything else the third. The other two slots take their
			// defaults, so yaa() 328 with xzz() 4000 gives 5400, 4000, 2700.
			case 1:
			{
				ShapeAdjustment adjustment = (ShapeAdjustment)this.Shape.ausx.agtn[0];
				bool flag2 = adjustment.yaa() == 327;
				if (flag2)
				{
					num5 = Convert.ToInt32(adjustment.xzz());
					num6 = 16200;
					num7 = 2700;
				}
				else
				{
					bool flag3 = adjustment.yaa() == 328;
					if (flag3)
					{
						num5 = 5400;
						num6 = Convert.ToInt32(adjustment.xzz());
						num7 = 2700;
					}
					else
					{
						num5 = 5400;
						num6 = 16200;
						num7 = Convert.ToInt32(adjustment.xzz());
					}
				}
				break;
			}
			// Two entries must form one of three ordered id pairs, and the slot not covered takes
			// its default. For example, ids 327 and 329 with values 3000 and 5000 give 3000,
			// 16200, 5000.
			case 2:
			{
				ShapeAdjustment adjustment = (ShapeAdjustment)this.Shape.ausx.agtn[0];
				ShapeAdjustment adjustment2 = (ShapeAdjustment)this.Shape.ausx.agtn[1];
				if (adjustment.yaa() == 327 && adjustment2.yaa() == 328)
				{
					num5 = Convert.ToInt32(adjustment.xzz());
					num6 = Convert.ToInt32(adjustment2.xzz());
					num7 = 2700;
				}
				else if (adjustment.yaa() == 327 && adjustment2.yaa() == 329)
				{
					num5 = Convert.ToInt32(adjustment.xzz());
					num6 = 16200;
					num7 = Convert.ToInt32(adjustment2.xzz());
				}
				else if (adjustment.yaa() == 328 && adjustment2.yaa() == 329)
				{
					num5 = 5400;
					num6 = Convert.ToInt32(adjustment.xzz());
					num7 = Convert.ToInt32(adjustment2.xzz());
				}
				break;
			}
			// With three entries the values are taken by position, and their yaa() ids are not
			// checked.
			case 3:
				num5 = Convert.ToInt32(((ShapeAdjustment)this.Shape.ausx.agtn[0]).xzz());
				num6 = Convert.ToInt32(((ShapeAdjustment)this.Shape.ausx.agtn[1]).xzz());
				num7 = Convert.ToInt32(((ShapeAdjustment)this.Shape.ausx.agtn[2]).xzz());
				break;
			// Four or more entries are ignored and the three defaults are used.
			default:
				num5 = 5400;
				num6 = 16200;
				num7 = 2700;
				break;
			}
			this.Adjustments = new int[]
			{
				num5,
				num6,
				num7
			};
		}
		// The geometry combines the shared static tables with this instance's Adjustments, plus
		// the fixed values 21600 and 10800.
		ShapeGeometry3 spr = new ShapeGeometry3(ArcShape.Vertices, ArcShape.PathCommands, ArcShape.Guides, this.Adjustments, ArcShape.TextRects, 21600, 21600, 10800, 10800, ArcShape.ConnectionPoints);
		// When xzw() is true, xzu receives Color.White. This step runs before auts().xzv() is read
		// for the PresetShape5 below.
		bool flag4 = this.Shape.auts().xzw();
		if (flag4)
		{
			this.Shape.auts().xzu(Color.White);
		}
		// The same four integer dimensions are passed here, and the earlier rectangle is handed to
		// Draw as well.
		PresetShape5 spr2 = new PresetShape5(ShapeKind3.EllipseRibbon2, num3, num4, num, num2, this.Shape.autt().ayfd(), this.Shape.autt().ayfh(), this.Shape.auts().xzv(), spr);
		// Rotation is applied before Draw, and base.RenderContent runs only after the shape is
		// drawn.
		spr2.Rotation((float)this.Shape.autp());
		spr2.Draw(this.Canvas, this.Shape, rectangleF);
		base.RenderContent();
	}

	/// <summary>
	/// Equals int.MinValue. Many vertex, connection-point and text-rectangle coordinates are this
	/// value plus a small offset rather than a plain number.
	/// </summary>
	internal const int MinimumValue = -2147483648;

	/// <summary>
	/// Holds four connection points. The x values are plain numbers, while three of the y values
	/// are offset from MinimumValue.
	/// </summary>
	private static readonly Point[] ConnectionPoints = new Point[]
	{
		new Point(10800, 0),
		new Point(2700, -2147483635),
		new Point(10800, -2147483612),
		new Point(18900, -2147483635)
	};

	/// <summary>
	/// Holds one text rectangle, with all four values offset from MinimumValue.
	/// </summary>
	private static TextRect[] TextRects = new TextRect[]
	{
		new TextRect(-2147483643, -2147483619, -2147483632, -2147483641)
	};

	/// <summary>
	/// Holds the per-instance adjustment values given to ShapeGeometry3. The initializer supplies
	/// the same defaults the render method falls back on.
	/// </summary>
	private int[] Adjustments = new int[]
	{
		5400,
		16200,
		2700
	};

	/// <summary>
	/// Guide entries are passed as they are to ShapeGeometry3. Each holds four integers, and
	/// several use the adjustment ids 327, 328 and 329 that the render method matches.
	/// </summary>
	private static readonly ShapeGuide[] Guides = new ShapeGuide[]
	{
		new ShapeGuide(24576, 329, 1061, 0),
		new ShapeGuide(8193, 327, 1, 3),
		new ShapeGuide(24576, 1024, 1063, 0),
		new ShapeGuide(8193, 327, 2, 3),
		new ShapeGuide(40960, 1030, 0, 1072),
		new ShapeGuide(8192, 327, 0, 0),
		new ShapeGuide(24576, 1053, 1061, 0),
		new ShapeGuide(24576, 1053, 328, 0),
		new ShapeGuide(8192, 327, 2700, 0),
		new ShapeGuide(24576, 1081, 328, 0),
		new ShapeGuide(40960, 1033, 0, 1082),
		new ShapeGuide(8192, 1063, 21600, 0),
		new ShapeGuide(57345, 1086, 1086, 1071),
		new ShapeGuide(24576, 1042, 1088, 0),
		new ShapeGuide(32768, 21600, 0, 1025),
		new ShapeGuide(32768, 21600, 0, 1027),
		new ShapeGuide(32768, 21600, 0, 327),
		new ShapeGuide(32768, 21600, 0, 1032),
		new ShapeGuide(24576, 1036, 1061, 0),
		new ShapeGuide(8192, 327, 900, 0),
		new ShapeGuide(24576, 1031, 1093, 0),
		new ShapeGuide(8192, 327, 1800, 0),
		new ShapeGuide(24576, 1048, 1100, 0),
		new ShapeGuide(8192, 327, 2700, 0),
		new ShapeGuide(24576, 1097, 328, 0),
		new ShapeGuide(24576, 1048, 1061, 0),
		new ShapeGuide(32768, 21600, 0, 1043),
		new ShapeGuide(32768, 21600, 0, 1045),
		new ShapeGuide(32768, 21600, 0, 1047),
		new ShapeGuide(57345, 1069, 1069, 1071),
		new ShapeGuide(8193, 1091, 2, 3),
		new ShapeGuide(24576, 1053, 1094, 0),
		new ShapeGuide(8193, 1092, 1, 3),
		new ShapeGuide(32768, 21600, 0, 1056),
		new ShapeGuide(32768, 21600, 0, 1054),
		new ShapeGuide(24576, 328, 1055, 0),
		new ShapeGuide(8192, 328, 0, 0),
		new ShapeGuide(32768, 21600, 0, 1062),
		new ShapeGuide(24576, 328, 329, 0),
		new ShapeGuide(24577, 1064, 1065, 1),
		new ShapeGuide(16385, 10800, 1066, 1),
		new ShapeGuide(8192, 1067, 0, 1),
		new ShapeGuide(24577, 329, 1, 5400),
		new ShapeGuide(32768, 1, 0, 1068),
		new ShapeGuide(8193, 1025, 1, 10800),
		new ShapeGuide(32768, 1, 0, 1070),
		new ShapeGuide(8193, 327, 1, 10800),
		new ShapeGuide(32769, 1, 1, 329),
		new ShapeGuide(24577, 1073, 1074, 1),
		new ShapeGuide(24577, 1075, 1066, 1),
		new ShapeGuide(40960, 1069, 0, 1076),
		new ShapeGuide(32768, 10800, 0, 327),
		new ShapeGuide(32768, 1, 0, 1077),
		new ShapeGuide(8193, 1027, 1, 10800),
		new ShapeGuide(57345, 1079, 1079, 1071),
		new ShapeGuide(32768, 1, 0, 1080),
		new ShapeGuide(8193, 1032, 1, 10800),
		new ShapeGuide(24576, 1078, 1061, 0),
		new ShapeGuide(24577, 1083, 1084, 1),
		new ShapeGuide(24577, 1085, 1066, 1),
		new ShapeGuide(40960, 1079, 0, 1069),
		new ShapeGuide(32768, 10800, 0, 1032),
		new ShapeGuide(32768, 1, 0, 1087),
		new ShapeGuide(1, 2700, 1, 10800),
		new ShapeGuide(8193, 328, 1, 2),
		new ShapeGuide(32768, 1, 0, 1090),
		new ShapeGuide(8193, 1054, 1, 10800),
		new ShapeGuide(8192, 327, 5400, 0),
		new ShapeGuide(8192, 327, 21600, 0),
		new ShapeGuide(24577, 1073, 1, -12),
		new ShapeGuide(24577, 1073, 1095, 1),
		new ShapeGuide(40960, 1089, 0, 1069),
		new ShapeGuide(8193, 1043, 1, 10800),
		new ShapeGuide(57345, 1098, 1098, 1071),
		new ShapeGuide(32768, 1, 0, 1099),
		new ShapeGuide(8193, 1047, 1, 10800),
		new ShapeGuide(24577, 1101, 1066, -12),
		new ShapeGuide(32768, 10800, 0, 1047)
	};

	/// <summary>
	/// Path command values are read by ShapeGeometry3 together with Vertices and are passed on
	/// unchanged.
	/// </summary>
	private static readonly ushort[] PathCommands = new ushort[]
	{
		8193,
		2,
		8193,
		2,
		24576,
		32768,
		8193,
		2,
		8193,
		2,
		24576,
		32768,
		8193,
		2,
		24576,
		32770,
		8193,
		2,
		24576,
		32770,
		8194,
		1,
		8194,
		1,
		24576,
		32768
	};

	/// <summary>
	/// Outline points mix plain values such as 0, 2700, 10800, 18900 and 21600 with coordinates
	/// offset from MinimumValue.
	/// </summary>
	private static readonly Point[] Vertices = new Point[]
	{
		new Point(0, -2147483648),
		new Point(-2147483647, -2147483646),
		new Point(-2147483645, -2147483644),
		new Point(-2147483643, -2147483642),
		new Point(-2147483643, -2147483641),
		new Point(-2147483640, -2147483639),
		new Point(-2147483643, -2147483638),
		new Point(-2147483647, -2147483637),
		new Point(0, 21600),
		new Point(2700, -2147483635),
		new Point(0, -2147483648),
		new Point(21600, -2147483648),
		new Point(-2147483634, -2147483646),
		new Point(-2147483633, -2147483644),
		new Point(-2147483632, -2147483642),
		new Point(-2147483632, -2147483641),
		new Point(-2147483631, -2147483639),
		new Point(-2147483632, -2147483638),
		new Point(-2147483634, -2147483637),
		new Point(21600, 21600),
		new Point(18900, -2147483635),
		new Point(21600, -2147483648),
		new Point(-2147483643, -2147483641),
		new Point(-2147483629, -2147483628),
		new Point(-2147483627, -2147483626),
		new Point(-2147483625, -2147483624),
		new Point(-2147483625, -2147483623),
		new Point(-2147483643, -2147483641),
		new Point(-2147483632, -2147483641),
		new Point(-2147483622, -2147483628),
		new Point(-2147483621, -2147483626),
		new Point(-2147483620, -2147483624),
		new Point(-2147483620, -2147483623),
		new Point(-2147483632, -2147483641),
		new Point(-2147483643, -2147483619),
		new Point(-2147483618, -2147483617),
		new Point(-2147483616, 0),
		new Point(10800, 0),
		new Point(-2147483615, 0),
		new Point(-2147483614, -2147483617),
		new Point(-2147483632, -2147483619),
		new Point(-2147483632, -2147483641),
		new Point(-2147483614, -2147483613),
		new Point(-2147483615, -2147483612),
		new Point(10800, -2147483612),
		new Point(-2147483616, -2147483612),
		new Point(-2147483618, -2147483613),
		new Point(-2147483643, -2147483641),
		new Point(-2147483643, -2147483619)
	};
}
