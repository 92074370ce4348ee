/*
 * Builds and draws one element's outline from static tables laid out in a 21600 by 21600
 * coordinate space. DrawShape reads the element's position and size and turns on anti-aliasing. It
 * then overlays eight adjust values from the controller's parameter list (ids 327 to 334) onto
 * built-in defaults and passes the tables and values to CustomGeometry. A ShapeRenderer2 applies
 * the element's rotation and draws onto the canvas, and the base class's vmethod_4 runs last.
 * adjustValues is the one field this class writes, and it keeps its contents between calls.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using static System.Convert;

internal class ShapeWithEightAdjustments : ShapeBase2
{
	internal ShapeWithEightAdjustments(IGraphicsCanvas canvas, float offsetX, float offsetY, DiagramElement element) : base(canvas, offsetX, offsetY, element)
	{
	}

	internal override void DrawShape()
	{
		// The casts truncate toward zero, so an X of 10.7 gives 10 and a Width of 99.9 gives 99;
		// bounds below is built from these truncated values, not the originals.
		int x = (int)this.class1240_0.X();
		int y = (int)this.class1240_0.Y();
		int width = (int)this.class1240_0.Width();
		int height = (int)this.class1240_0.Height();
		RectangleF bounds = new RectangleF((float)x, (float)y, (float)width, (float)height);
		this.interface83_0.GetSmoothingMode();
		this.interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList parameters = this.class1240_0.Controller.arrayList_0;
		int adjust1 = 23400;
		int adjust2 = 24400;
		int adjust3 = 25200;
		int adjust4 = 21600;
		int adjust5 = 25200;
		int adjust6 = 4050;
		int adjust7 = 23400;
		int adjust8 = 4050;
		// With an empty list this block is skipped and adjustValues keeps what it held: the field
		// defaults, or whatever an earlier call wrote. With a non-empty list, any id that is
		// absent falls back to the local default rather than to an earlier call's value. Each if
		// is tested on its own, so for a repeated id the last matching parameter wins.
		// Convert.ToInt32 throws if method_0's result can't be converted.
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
				if (parameter.method_2() == 333)
				{
					adjust7 = ToInt32(parameter.method_0());
				}
				if (parameter.method_2() == 334)
				{
					adjust8 = ToInt32(parameter.method_0());
				}
			}
			// Index 0 holds id 327 and index 7 holds id 334, the same order in which pathCommands
			// lists those ids.
			this.adjustValues = new int[]
			{
				adjust1,
				adjust2,
				adjust3,
				adjust4,
				adjust5,
				adjust6,
				adjust7,
				adjust8
			};
		}
		// The tables are static and shared by every instance; only adjustValues is per instance.
		// The two 21600 arguments equal the side of the square traced by vertices and the
		// pathGuides extent.
		CustomGeometry geometry = new CustomGeometry(ShapeWithEightAdjustments.vertices, ShapeWithEightAdjustments.segmentInfo, ShapeWithEightAdjustments.pathCommands, this.adjustValues, ShapeWithEightAdjustments.pathGuides, 21600, 21600, ShapeWithEightAdjustments.UnsetValue, ShapeWithEightAdjustments.UnsetValue, ShapeWithEightAdjustments.connectionSites);
		// This runs before the renderer is built, so the Sizer().method_2() read below happens
		// after any Color.White call.
		if (this.class1240_0.Sizer().method_6())
		{
			this.class1240_0.Sizer().method_3(Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value118, x, y, width, height, this.class1240_0.Spacer().method_4(), this.class1240_0.Spacer().method_12(), this.class1240_0.Sizer().method_2(), geometry);
		renderer.method_23(this.class1240_0.Rotation());
		renderer.method_10(this.interface83_0, this.class1240_0, bounds);
		base.vmethod_4();
	}

	internal const int UnsetValue = -2147483648;

	private int[] adjustValues = new int[]
	{
		23400,
		24400,
		25200,
		21600,
		25200,
		4050,
		23400,
		4050
	};

	/// <summary>
	/// The first five points trace the corners of the 21600 square and return to the origin. The
	/// last four use pairs counting up from int.MinValue, the same value as UnsetValue.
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
		new Point(-2147483644, -2147483643),
		new Point(-2147483642, -2147483641)
	};

	/// <summary>
	/// The fourth entry, 3, is one less than the four points that follow the closed square in
	/// vertices.
	/// </summary>
	private static readonly ushort[] segmentInfo = new ushort[]
	{
		4,
		24576,
		32784,
		3,
		43520,
		32768
	};

	/// <summary>
	/// The first four sites sit at the midpoints of the square's edges, because 10800 is half of
	/// 21600.
	/// </summary>
	private static readonly Point[] connectionSites = new Point[]
	{
		new Point(10800, 0),
		new Point(0, 10800),
		new Point(10800, 21600),
		new Point(21600, 10800),
		new Point(-2147483648, -2147483647)
	};

	/// <summary>
	/// Lists ids 327 to 334 in order, the same ids DrawShape matches against each parameter's
	/// method_2().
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
