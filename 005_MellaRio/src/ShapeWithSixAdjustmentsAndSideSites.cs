/*
 * Draws one element from static tables in a 21600 by 21600 space with six adjust values and two
 * added points. It uses the same defaults and parameter handling as ShapeWithSixAdjustments.
 * DrawShape truncates the element's bounds, enables anti-aliasing, and overlays parameters with
 * ids 327 to 332. It builds a CustomGeometry and renders it through a ShapeRenderer2 with
 * TokenKind2.Value113 after setting rotation. The base class's vmethod_4 is called once drawing is
 * done.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using static System.Convert;

internal class ShapeWithSixAdjustmentsAndSideSites : ShapeBase2
{
	internal ShapeWithSixAdjustmentsAndSideSites(IGraphicsCanvas canvas, float offsetX, float offsetY, DiagramElement element) : base(canvas, offsetX, offsetY, element)
	{
	}

	internal override void DrawShape()
	{
		// Integer casts truncate, so X 3.9 gives 3, and bounds is built from these values.
		int x = (int)this.class1240_0.X();
		int y = (int)this.class1240_0.Y();
		int width = (int)this.class1240_0.Width();
		int height = (int)this.class1240_0.Height();
		RectangleF bounds = new RectangleF((float)x, (float)y, (float)width, (float)height);
		this.interface83_0.GetSmoothingMode();
		this.interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList parameters = this.class1240_0.Controller.arrayList_0;
		int adjust1 = -10080;
		int adjust2 = 24300;
		int adjust3 = -3600;
		int adjust4 = 4050;
		int adjust5 = -1800;
		int adjust6 = 4050;
		// An empty list leaves adjustValues as it was, possibly holding a previous call's values.
		// A non-empty list rebuilds all six slots, taking the default for any missing id and the
		// last value for any repeated one. Convert.ToInt32 throws on a value it can't convert.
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
			// Id 327 fills index 0 and id 332 fills index 5.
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
		// Everything but adjustValues is static; 21600 matches the vertex square and the single
		// path guide.
		CustomGeometry geometry = new CustomGeometry(ShapeWithSixAdjustmentsAndSideSites.vertices, ShapeWithSixAdjustmentsAndSideSites.segmentInfo, ShapeWithSixAdjustmentsAndSideSites.pathCommands, this.adjustValues, ShapeWithSixAdjustmentsAndSideSites.pathGuides, 21600, 21600, ShapeWithSixAdjustmentsAndSideSites.UnsetValue, ShapeWithSixAdjustmentsAndSideSites.UnsetValue, ShapeWithSixAdjustmentsAndSideSites.connectionSites);
		// Ordered before the renderer's construction, which reads Sizer().method_2().
		if (this.class1240_0.Sizer().method_6())
		{
			this.class1240_0.Sizer().method_3(Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value113, x, y, width, height, this.class1240_0.Spacer().method_4(), this.class1240_0.Spacer().method_12(), this.class1240_0.Sizer().method_2(), geometry);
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
	/// After the closed square and three points counting up from int.MinValue, the last two reuse
	/// the eighth point's x with y at 0 and at 21600.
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
		new Point(-2147483644, 0),
		new Point(-2147483644, 21600)
	};

	/// <summary>
	/// The first six entries match ShapeWithSixAdjustments; the trailing 1, 43520, 32803 pair with
	/// the two extra points.
	/// </summary>
	private static readonly ushort[] segmentInfo = new ushort[]
	{
		4,
		24576,
		32784,
		2,
		43520,
		32768,
		1,
		43520,
		32803
	};

	/// <summary>
	/// The first four sites are the edge midpoints, 10800 being half of 21600.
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
	/// Lists ids 327 to 334, of which DrawShape reads 327 to 332.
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
