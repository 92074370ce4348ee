/*
 * Draws one element from static tables in a 21600 by 21600 space, using six adjust values.
 * DrawShape reads the element's bounds as integers and sets anti-aliasing. It replaces defaults
 * with parameters whose ids are 327 to 332 and builds a CustomGeometry from the shared tables plus
 * those values. A ShapeRenderer2 with TokenKind2.Value117 then applies rotation and draws, and the
 * base class's vmethod_4 runs at the end.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using static System.Convert;

internal class ShapeWithSixAdjustments : ShapeBase2
{
	internal ShapeWithSixAdjustments(IGraphicsCanvas canvas, float offsetX, float offsetY, DiagramElement element) : base(canvas, offsetX, offsetY, element)
	{
	}

	internal override void DrawShape()
	{
		// The casts truncate, so 20.5 becomes 20, and bounds reuses the truncated integers.
		int x = (int)this.class1240_0.X();
		int y = (int)this.class1240_0.Y();
		int width = (int)this.class1240_0.Width();
		int height = (int)this.class1240_0.Height();
		RectangleF bounds = new RectangleF((float)x, (float)y, (float)width, (float)height);
		this.interface83_0.GetSmoothingMode();
		this.interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList parameters = this.class1240_0.Controller.arrayList_0;
		// Three defaults are negative: -10080, -3600 and -1800 fall left of the square's 0 edge,
		// and 24300 is past its 21600 side.
		int adjust1 = -10080;
		int adjust2 = 24300;
		int adjust3 = -3600;
		int adjust4 = 4050;
		int adjust5 = -1800;
		int adjust6 = 4050;
		// With no parameters, adjustValues is not rebuilt and may keep an earlier call's values.
		// With any parameters, all six slots are rebuilt, defaults fill missing ids, and the last
		// parameter with a given id wins. Convert.ToInt32 throws on a value it can't convert.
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
				if (parameter.method_2() == 331)
				{
					adjust5 = ToInt32(parameter.method_0());
				}
				if (parameter.method_2() == 332)
				{
					adjust6 = ToInt32(parameter.method_0());
				}
			}
			// Slot order follows id order, 327 at index 0 through 332 at index 5.
			this.adjustValues = new int[]
			{
				adjust1,
				adjust2,
				adjust3,
				adjust4,
				adjust5,
				adjust6
			};
		}
		// Static tables are shared across instances; 21600 equals the vertex square's side and the
		// guide extent.
		CustomGeometry geometry = new CustomGeometry(ShapeWithSixAdjustments.vertices, ShapeWithSixAdjustments.segmentInfo, ShapeWithSixAdjustments.pathCommands, this.adjustValues, ShapeWithSixAdjustments.pathGuides, 21600, 21600, ShapeWithSixAdjustments.UnsetValue, ShapeWithSixAdjustments.UnsetValue, ShapeWithSixAdjustments.connectionSites);
		// Stays ahead of the renderer so Sizer().method_2() is read after any Color.White call.
		if (this.class1240_0.Sizer().method_6())
		{
			this.class1240_0.Sizer().method_3(Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value117, x, y, width, height, this.class1240_0.Spacer().method_4(), this.class1240_0.Spacer().method_12(), this.class1240_0.Sizer().method_2(), geometry);
		renderer.method_23(this.class1240_0.Rotation());
		renderer.method_10(this.interface83_0, this.class1240_0, bounds);
		base.vmethod_4();
	}

	internal const int UnsetValue = -2147483648;

	private int[] adjustValues = new int[]
	{
		-10080,
		24300,
		-3600,
		4050,
		-1800,
		4050
	};

	/// <summary>
	/// The closed 21600 square is followed by three points counting up from int.MinValue.
	/// </summary>
	private static readonly Point[] vertices = new Point[]
	{
		new Point(0, 0),
		new Point(21600, 0),
		new Point(21600, 21600),
		new Point(0, 21600),
		new Point(0, 0),
		new Point(-2147483648, -2147483647),
		new Point(-2147483646, -2147483645),
		new Point(-2147483644, -2147483643)
	};

	/// <summary>
	/// The fourth entry, 2, is one less than the three points after the closed square.
	/// </summary>
	private static readonly ushort[] segmentInfo = new ushort[]
	{
		4,
		24576,
		32784,
		2,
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
	/// Ids 327 to 334 are listed, while DrawShape reads 327 to 332.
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
