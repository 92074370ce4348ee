/*
 * Draws one element from static geometry tables in a 21600 by 21600 space, shaped by four adjust
 * values. DrawShape reads the element's bounds as integers, sets anti-aliasing, and replaces
 * defaults with parameters whose ids are 327 to 330. It builds a CustomGeometry from the static
 * tables and those values, then uses a ShapeRenderer2 with TokenKind2.Value111 to apply rotation
 * and draw. The base class's vmethod_4 finishes the call.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using static System.Convert;

internal class ShapeWithFourAdjustments : ShapeBase2
{
	internal ShapeWithFourAdjustments(IGraphicsCanvas canvas, float offsetX, float offsetY, DiagramElement element) : base(canvas, offsetX, offsetY, element)
	{
	}

	internal override void DrawShape()
	{
		// (int) truncates toward zero, so X 12.9 gives 12; bounds is made from these integers.
		int x = (int)this.class1240_0.X();
		int y = (int)this.class1240_0.Y();
		int width = (int)this.class1240_0.Width();
		int height = (int)this.class1240_0.Height();
		RectangleF bounds = new RectangleF((float)x, (float)y, (float)width, (float)height);
		this.interface83_0.GetSmoothingMode();
		this.interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList parameters = this.class1240_0.Controller.arrayList_0;
		// The defaults may lie outside 0 to 21600: -1800 is negative and 24300 is larger than the
		// square's side.
		int adjust1 = -1800;
		int adjust2 = 24300;
		int adjust3 = -1800;
		int adjust4 = 4050;
		// No parameters means adjustValues is left as is, which may still hold values from an
		// earlier call. Otherwise all four slots are rewritten, using the default for any id not
		// present, and the last parameter with a repeated id wins. Convert.ToInt32 throws on a
		// value it can't convert.
		if (this.class1240_0.Controller.arrayList_0.Count > 0)
		{
			foreach (ShapeParameter parameter in parameters)
			{
				if (parameter.method_2() == 327)
				{
					adjust1 = ToInt32(parameter.method_0());
				}
				if (parameter.method_2() == 328)
				{
					adjust2 = ToInt32(parameter.method_0());
				}
				if (parameter.method_2() == 329)
				{
					adjust3 = ToInt32(parameter.method_0());
				}
				if (parameter.method_2() == 330)
				{
					adjust4 = ToInt32(parameter.method_0());
				}
			}
			this.adjustValues = new int[]
			{
				adjust1,
				adjust2,
				adjust3,
				adjust4
			};
		}
		// The 21600 pair equals the side of the square in vertices and the pathGuides extent; all
		// tables but adjustValues are shared statics.
		CustomGeometry geometry = new CustomGeometry(ShapeWithFourAdjustments.vertices, ShapeWithFourAdjustments.segmentInfo, ShapeWithFourAdjustments.pathCommands, this.adjustValues, ShapeWithFourAdjustments.pathGuides, 21600, 21600, ShapeWithFourAdjustments.UnsetValue, ShapeWithFourAdjustments.UnsetValue, ShapeWithFourAdjustments.connectionSites);
		// The Color.White call happens before Sizer().method_2() is read for the renderer, so
		// their order is kept.
		if (this.class1240_0.Sizer().method_6())
		{
			this.class1240_0.Sizer().method_3(Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value111, x, y, width, height, this.class1240_0.Spacer().method_4(), this.class1240_0.Spacer().method_12(), this.class1240_0.Sizer().method_2(), geometry);
		renderer.method_23(this.class1240_0.Rotation());
		renderer.method_10(this.interface83_0, this.class1240_0, bounds);
		base.vmethod_4();
	}

	internal const int UnsetValue = -2147483648;

	private int[] adjustValues = new int[]
	{
		-1800,
		24300,
		-1800,
		4050
	};

	/// <summary>
	/// Five points trace and close the 21600 square; the last two count up from int.MinValue.
	/// </summary>
	private static readonly Point[] vertices = new Point[]
	{
		new Point(0, 0),
		new Point(21600, 0),
		new Point(21600, 21600),
		new Point(0, 21600),
		new Point(0, 0),
		new Point(-2147483648, -2147483647),
		new Point(-2147483646, -2147483645)
	};

	/// <summary>
	/// The fourth entry is 1, one less than the two points after the closed square.
	/// </summary>
	private static readonly ushort[] segmentInfo = new ushort[]
	{
		4,
		24576,
		32784,
		1,
		43520,
		32768
	};

	private static readonly Point[] connectionSites = new Point[]
	{
		new Point(10800, 0),
		new Point(0, 10800),
		new Point(10800, 21600),
		new Point(21600, 10800),
		new Point(-2147483648, -2147483647)
	};

	/// <summary>
	/// Lists ids 327 to 334, while DrawShape reads only 327 to 330 and adjustValues has four slots.
	/// </summary>
	private static readonly PathCommand2[] pathCommands = new PathCommand2[]
	{
		new PathCommand2(8192, 327, 0, 0),
		new PathCommand2(8192, 328, 0, 0),
		new PathCommand2(8192, 329, 0, 0),
		new PathCommand2(8192, 330, 0, 0),
		new PathCommand2(8192, 331, 0, 0),
		new PathCommand2(8192, 332, 0, 0),
		new PathCommand2(8192, 333, 0, 0),
		new PathCommand2(8192, 334, 0, 0)
	};

	private static readonly PathGuide[] pathGuides = new PathGuide[]
	{
		new PathGuide(0, 0, 21600, 21600)
	};
}
