/*
 * Draws one element from static tables in a 21600 by 21600 space, shaped by four adjust values.
 * Its defaults and vertices match ShapeWithFourAdjustmentsAndExtraSite without the two added
 * points. DrawShape truncates the element's bounds to integers, turns on anti-aliasing, and
 * overlays parameters with ids 327 to 330. It builds a CustomGeometry and draws through a
 * ShapeRenderer2 created with TokenKind2.Value108 after applying rotation. The base class's
 * vmethod_4 is called last.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using static System.Convert;

internal class ShapeWithFourAdjustmentsPlain : ShapeBase2
{
	internal ShapeWithFourAdjustmentsPlain(IGraphicsCanvas canvas, float offsetX, float offsetY, DiagramElement element) : base(canvas, offsetX, offsetY, element)
	{
	}

	internal override void DrawShape()
	{
		// Truncating casts, e.g. 5.6 becomes 5, and bounds is built from the truncated results.
		int x = (int)this.class1240_0.X();
		int y = (int)this.class1240_0.Y();
		int width = (int)this.class1240_0.Width();
		int height = (int)this.class1240_0.Height();
		RectangleF bounds = new RectangleF((float)x, (float)y, (float)width, (float)height);
		this.interface83_0.GetSmoothingMode();
		this.interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList parameters = this.class1240_0.Controller.arrayList_0;
		int adjust1 = -8280;
		int adjust2 = 24300;
		int adjust3 = -1800;
		int adjust4 = 4050;
		// Skipped on an empty list, so adjustValues keeps its earlier contents, possibly values
		// from a previous call. Otherwise all four slots are rewritten, any missing id takes the
		// local default, and a repeated id keeps its last value. Convert.ToInt32 throws on a value
		// it can't convert.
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
			// Index order follows the ids: 327 to index 0 through 330 to index 3.
			this.adjustValues = new int[]
			{
				adjust1,
				adjust2,
				adjust3,
				adjust4
			};
		}
		// Only adjustValues is per instance; 21600 matches the vertex square and the single guide.
		CustomGeometry geometry = new CustomGeometry(ShapeWithFourAdjustmentsPlain.vertices, ShapeWithFourAdjustmentsPlain.segmentInfo, ShapeWithFourAdjustmentsPlain.pathCommands, this.adjustValues, ShapeWithFourAdjustmentsPlain.pathGuides, 21600, 21600, ShapeWithFourAdjustmentsPlain.UnsetValue, ShapeWithFourAdjustmentsPlain.UnsetValue, ShapeWithFourAdjustmentsPlain.connectionSites);
		// Must come before the renderer's construction, which reads Sizer().method_2().
		if (this.class1240_0.Sizer().method_6())
		{
			this.class1240_0.Sizer().method_3(Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value108, x, y, width, height, this.class1240_0.Spacer().method_4(), this.class1240_0.Spacer().method_12(), this.class1240_0.Sizer().method_2(), geometry);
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
	/// Five points close the 21600 square; the final two count up from int.MinValue.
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
	/// The third entry is 32768, where the other four-adjust tables have 32784; the rest of the
	/// table matches ShapeWithFourAdjustments.
	/// </summary>
	private static readonly ushort[] segmentInfo = new ushort[]
	{
		4,
		24576,
		32768,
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
	/// Eight ids, 327 to 334, though only 327 to 330 are read by DrawShape.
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
