/*
 * Draws a shape from fixed geometry tables in the same way as CustomPathShape, but with its own
 * tables, TokenKind2.Value28 and a default adjust value of 1800. Each Draw builds a fresh
 * CustomGeometry from the static tables and the current adjust array, and a ShapeRenderer2 draws
 * it with the element's rotation before the base step runs.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System;

internal class PieWedgeShape : ShapeBase2
{
	internal const int UnsetValue = -2147483648;

	/// <summary>
	/// One adjust value, replaced on each Draw; the constructor's 1800 only holds until the first
	/// draw.
	/// </summary>
	private int[] adjustValues;

	private static readonly System.Drawing.Point[] vertices;

	private static readonly ushort[] segments;

	private static readonly System.Drawing.Point[] connectionPoints;

	private static readonly PathCommand2[] formulas;

	private static readonly PathGuide[] textRectangles;

	static PieWedgeShape()
	{
		// Seventeen points: the eight from (0, 0) through (0, 21600) appear twice, with an extra
		// (0, 0) between the two runs.
		vertices = new System.Drawing.Point[]
		{
			new System.Drawing.Point(0, 0),
			new System.Drawing.Point(10800, 0),
			new System.Drawing.Point(21600, -2147483645),
			new System.Drawing.Point(21600, -2147483647),
			new System.Drawing.Point(21600, -2147483646),
			new System.Drawing.Point(21600, -2147483644),
			new System.Drawing.Point(10800, 21600),
			new System.Drawing.Point(0, 21600),
			new System.Drawing.Point(0, 0),
			new System.Drawing.Point(0, 0),
			new System.Drawing.Point(10800, 0),
			new System.Drawing.Point(21600, -2147483645),
			new System.Drawing.Point(21600, -2147483647),
			new System.Drawing.Point(21600, -2147483646),
			new System.Drawing.Point(21600, -2147483644),
			new System.Drawing.Point(10800, 21600),
			new System.Drawing.Point(0, 21600)
		};
		// Ten segment codes, shared by all instances.
		segments = new ushort[]
		{
			8193,
			1,
			8193,
			1,
			24576,
			32788,
			8193,
			1,
			8193,
			32768
		};
		// The top-left corner, the bottom-left corner and the middle of the right side of the 0 to
		// 21600 square.
		connectionPoints = new System.Drawing.Point[]
		{
			new System.Drawing.Point(0, 0),
			new System.Drawing.Point(0, 21600),
			new System.Drawing.Point(21600, 10800)
		};
		formulas = new PathCommand2[]
		{
			new PathCommand2(8193, 327, 1, 2),
			new PathCommand2(8192, 327, 0, 0),
			new PathCommand2(32768, 21600, 0, 327),
			new PathCommand2(8192, 1024, 0, 0),
			new PathCommand2(32768, 21600, 0, 1024)
		};
		// The single text rectangle spans x from 0 to 15150.
		textRectangles = new PathGuide[]
		{
			new PathGuide(new System.Drawing.Point(0, -2147483645), new System.Drawing.Point(15150, -2147483644))
		};
	}

	internal PieWedgeShape(IGraphicsCanvas canvas, float x, float y, DiagramElement element)
	    : base(canvas, x, y, element)
	{
		adjustValues = new int[]
		{
			1800
		};
	}

	internal override void Draw()
	{
		// Truncating casts: a width of 99.9 becomes 99.
		int left = (int)class1240_0.X();
		int top = (int)class1240_0.Y();
		int width = (int)class1240_0.Width();
		int height = (int)class1240_0.Height();
		RectangleF shapeBounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
		interface83_0.GetSmoothingMode();
		interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
		int adjustValue = 0;
	    if (class1240_0.Controller.arrayList_0.Count > 0)
	    {
            // The first parameter overrides the default; with none, 1800 is restored so a value
            // from an earlier draw does not carry over.
            adjustValue = Convert.ToInt32(((ShapeParameter) class1240_0.Controller.arrayList_0[0]).method_0());
            adjustValues = new int[]
			{
				adjustValue
			};
	    }
        else
	    {
	        adjustValues = new int[]
			{
				1800
			};
	    }
		CustomGeometry geometry = new CustomGeometry(vertices, segments, formulas, adjustValues, textRectangles, 21600, 21600, UnsetValue, UnsetValue, connectionPoints);
		// Applied before the renderer's constructor call reads Sizer().method_2().
		if (class1240_0.Sizer().method_6())
		{
		    class1240_0.Sizer().method_3(Color.White);
        }
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value28, left, top, width, height, class1240_0.Spacer().method_4(), class1240_0.Spacer().method_12(), class1240_0.Sizer().method_2(), geometry);
		// Rotation must be set before method_10 renders.
		renderer.method_23(class1240_0.Rotation());
		renderer.method_10(interface83_0, class1240_0, shapeBounds);
		base.vmethod_4();
	}
}
