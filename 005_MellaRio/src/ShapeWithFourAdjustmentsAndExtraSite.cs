/*
 * Draws one element from static tables in a 21600 by 21600 space with four adjust values and two
 * added points. The shape is built like ShapeWithFourAdjustments but uses different first defaults
 * and extra vertex and segment entries. DrawShape takes integer bounds, enables anti-aliasing, and
 * overlays parameters with ids 327 to 330 on the defaults. It feeds everything to CustomGeometry
 * and draws through a ShapeRenderer2 with TokenKind2.Value112 after setting rotation. The base
 * class's vmethod_4 runs afterward.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using static System.Convert;

internal class ShapeWithFourAdjustmentsAndExtraSite : ShapeBase2
{
	internal ShapeWithFourAdjustmentsAndExtraSite(IGraphicsCanvas canvas, float offsetX, float offsetY, DiagramElement element) : base(canvas, offsetX, offsetY, element)
	{
	}

	internal override void DrawShape()
	{
		// Values are truncated by the casts, for example 7.99 becomes 7, before bounds is built
		// from them.
		int x = (int)this.class1240_0.X();
		int y = (int)this.class1240_0.Y();
		int width = (int)this.class1240_0.Width();
		int height = (int)this.class1240_0.Height();
		RectangleF bounds = new RectangleF((float)x, (float)y, (float)width, (float)height);
		this.interface83_0.GetSmoothingMode();
		this.interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList parameters = this.class1240_0.Controller.arrayList_0;
		// The first default, -8280, lies left of the square's 0 edge. The others match
		// ShapeWithFourAdjustments.
		int adjust1 = -8280;
		int adjust2 = 24300;
		int adjust3 = -1800;
		int adjust4 = 4050;
		// An empty list leaves adjustValues untouched, so it may still hold values from a previous
		// call. A non-empty list rewrites all four slots, with defaults for missing ids and the
		// last duplicate winning. Convert.ToInt32 throws on a value it can't convert.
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
		// Every table except adjustValues is static; 21600 is the side of the vertex square and
		// the guide extent.
		CustomGeometry geometry = new CustomGeometry(ShapeWithFourAdjustmentsAndExtraSite.vertices, ShapeWithFourAdjustmentsAndExtraSite.segmentInfo, ShapeWithFourAdjustmentsAndExtraSite.pathCommands, this.adjustValues, ShapeWithFourAdjustmentsAndExtraSite.pathGuides, 21600, 21600, ShapeWithFourAdjustmentsAndExtraSite.UnsetValue, ShapeWithFourAdjustmentsAndExtraSite.UnsetValue, ShapeWithFourAdjustmentsAndExtraSite.connectionSites);
		// Kept before the renderer is built so Sizer().method_2() is read after any Color.White
		// call.
		if (this.class1240_0.Sizer().method_6())
		{
			this.class1240_0.Sizer().method_3(Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value112, x, y, width, height, this.class1240_0.Spacer().method_4(), this.class1240_0.Spacer().method_12(), this.class1240_0.Sizer().method_2(), geometry);
		renderer.method_23(this.class1240_0.Rotation());
		renderer.method_10(this.interface83_0, this.class1240_0, bounds);
		base.vmethod_4();
	}

	internal const int UnsetValue = -2147483648;

	private int[] adjustValues = new int[]
	{
		-8280,
		24300,
		-1800,
		4050
	};

	/// <summary>
	/// After the closed square and two points counting up from int.MinValue, the last two reuse the
	/// seventh point's x with y at 0 and at 21600.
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
		new Point(-2147483646, 0),
		new Point(-2147483646, 21600)
	};

	/// <summary>
	/// The trailing 1, 43520, 32803 go with the two added points at the end of vertices.
	/// </summary>
	private static readonly ushort[] segmentInfo = new ushort[]
	{
		4,
		24576,
		32784,
		1,
		43520,
		32768,
		1,
		43520,
		32803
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
	/// Holds ids 327 to 334, although DrawShape matches only 327 to 330.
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
