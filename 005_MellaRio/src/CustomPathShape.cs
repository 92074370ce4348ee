/*
 * Draws a shape described by fixed geometry tables handed to a renderer. The static constructor
 * builds the vertex, segment, formula, connection point and text rectangle tables once. Each Draw
 * combines them with a one-element adjust array, taken from the element's first parameter or 5400,
 * into a new CustomGeometry. That geometry goes to a ShapeRenderer2 together with the element's
 * truncated integer bounds, Spacer and Sizer data, and rotation, and the renderer draws it before
 * the base step runs.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System;

internal class CustomPathShape : ShapeBase2
{
	/// <summary>
	/// Passed twice to the CustomGeometry constructor; its value is int.MinValue.
	/// </summary>
	internal const int UnsetValue = -2147483648;

	/// <summary>
	/// Holds one adjust value; Draw replaces the array on every call, so it keeps the value from
	/// the last draw.
	/// </summary>
	private int[] adjustValues;

	/// <summary>
	/// The static tables are built once and the same array objects are handed to every
	/// CustomGeometry this class creates, so changing one in place affects every instance.
	/// </summary>
	private static readonly System.Drawing.Point[] vertices;

	private static readonly ushort[] segments;

	private static readonly System.Drawing.Point[] connectionPoints;

	private static readonly PathCommand2[] formulas;

	private static readonly PathGuide[] textRectangles;

	static CustomPathShape()
	{
		// Twenty-six vertices; only the first has plain coordinates, and the rest hold large
		// negative values that are passed through unchanged.
		vertices = new System.Drawing.Point[]
		{
			new System.Drawing.Point(0, 10800),
			new System.Drawing.Point(-2147483644, -2147483640),
			new System.Drawing.Point(-2147483644, -2147483639),
			new System.Drawing.Point(-2147483638, -2147483637),
			new System.Drawing.Point(-2147483636, -2147483635),
			new System.Drawing.Point(-2147483634, -2147483633),
			new System.Drawing.Point(-2147483632, -2147483631),
			new System.Drawing.Point(-2147483630, -2147483629),
			new System.Drawing.Point(-2147483628, -2147483627),
			new System.Drawing.Point(-2147483626, -2147483625),
			new System.Drawing.Point(-2147483624, -2147483623),
			new System.Drawing.Point(-2147483622, -2147483621),
			new System.Drawing.Point(-2147483620, -2147483619),
			new System.Drawing.Point(-2147483618, -2147483617),
			new System.Drawing.Point(-2147483616, -2147483615),
			new System.Drawing.Point(-2147483614, -2147483613),
			new System.Drawing.Point(-2147483612, -2147483611),
			new System.Drawing.Point(-2147483610, -2147483609),
			new System.Drawing.Point(-2147483608, -2147483607),
			new System.Drawing.Point(-2147483606, -2147483605),
			new System.Drawing.Point(-2147483604, -2147483603),
			new System.Drawing.Point(-2147483602, -2147483601),
			new System.Drawing.Point(-2147483600, -2147483599),
			new System.Drawing.Point(-2147483598, -2147483597),
			new System.Drawing.Point(-2147483648, -2147483648),
			new System.Drawing.Point(-2147483647, -2147483647)
		};
		// Twenty-seven codes: the triplet 2, 24576, 32768 eight times, then a triplet that starts
		// with 41730.
		segments = new ushort[]
		{
			2,
			24576,
			32768,
			2,
			24576,
			32768,
			2,
			24576,
			32768,
			2,
			24576,
			32768,
			2,
			24576,
			32768,
			2,
			24576,
			32768,
			2,
			24576,
			32768,
			2,
			24576,
			32768,
			41730,
			24576,
			32768
		};
		// Four points, one midway along each side of the 0 to 21600 square: top, left, bottom,
		// right.
		connectionPoints = new System.Drawing.Point[]
		{
			new System.Drawing.Point(10800, 0),
			new System.Drawing.Point(0, 10800),
			new System.Drawing.Point(10800, 21600),
			new System.Drawing.Point(21600, 10800)
		};
		// Ten leading entries are followed by seven groups of six that differ only in their last
		// value, 450 to 3150 in steps of 450, and then two final entries.
		formulas = new PathCommand2[]
		{
			new PathCommand2(8192, 327, 0, 0),
			new PathCommand2(32768, 21600, 0, 327),
			new PathCommand2(8192, 327, 0, 2700),
			new PathCommand2(8193, 1026, 5080, 7425),
			new PathCommand2(8192, 1027, 2540, 0),
			new PathCommand2(32768, 10125, 0, 327),
			new PathCommand2(8193, 1029, 2120, 7425),
			new PathCommand2(8192, 1030, 210, 0),
			new PathCommand2(16384, 10800, 1031, 0),
			new PathCommand2(32768, 10800, 0, 1031),
			new PathCommand2(129, 0, 10800, 450),
			new PathCommand2(130, 0, 10800, 450),
			new PathCommand2(24705, 1028, 1032, 450),
			new PathCommand2(24706, 1028, 1032, 450),
			new PathCommand2(24705, 1028, 1033, 450),
			new PathCommand2(24706, 1028, 1033, 450),
			new PathCommand2(129, 0, 10800, 900),
			new PathCommand2(130, 0, 10800, 900),
			new PathCommand2(24705, 1028, 1032, 900),
			new PathCommand2(24706, 1028, 1032, 900),
			new PathCommand2(24705, 1028, 1033, 900),
			new PathCommand2(24706, 1028, 1033, 900),
			new PathCommand2(129, 0, 10800, 1350),
			new PathCommand2(130, 0, 10800, 1350),
			new PathCommand2(24705, 1028, 1032, 1350),
			new PathCommand2(24706, 1028, 1032, 1350),
			new PathCommand2(24705, 1028, 1033, 1350),
			new PathCommand2(24706, 1028, 1033, 1350),
			new PathCommand2(129, 0, 10800, 1800),
			new PathCommand2(130, 0, 10800, 1800),
			new PathCommand2(24705, 1028, 1032, 1800),
			new PathCommand2(24706, 1028, 1032, 1800),
			new PathCommand2(24705, 1028, 1033, 1800),
			new PathCommand2(24706, 1028, 1033, 1800),
			new PathCommand2(129, 0, 10800, 2250),
			new PathCommand2(130, 0, 10800, 2250),
			new PathCommand2(24705, 1028, 1032, 2250),
			new PathCommand2(24706, 1028, 1032, 2250),
			new PathCommand2(24705, 1028, 1033, 2250),
			new PathCommand2(24706, 1028, 1033, 2250),
			new PathCommand2(129, 0, 10800, 2700),
			new PathCommand2(130, 0, 10800, 2700),
			new PathCommand2(24705, 1028, 1032, 2700),
			new PathCommand2(24706, 1028, 1032, 2700),
			new PathCommand2(24705, 1028, 1033, 2700),
			new PathCommand2(24706, 1028, 1033, 2700),
			new PathCommand2(129, 0, 10800, 3150),
			new PathCommand2(130, 0, 10800, 3150),
			new PathCommand2(24705, 1028, 1032, 3150),
			new PathCommand2(24706, 1028, 1032, 3150),
			new PathCommand2(24705, 1028, 1033, 3150),
			new PathCommand2(24706, 1028, 1033, 3150),
			new PathCommand2(8321, 327, 10800, 450),
			new PathCommand2(8321, 327, 10800, 2250)
		};
		textRectangles = new PathGuide[]
		{
			new PathGuide(new System.Drawing.Point(-2147483596, -2147483596), new System.Drawing.Point(-2147483595, -2147483595))
		};
	}

	internal CustomPathShape(IGraphicsCanvas canvas, float x, float y, DiagramElement element)
	    : base(canvas, x, y, element)
	{
		// This is the same 5400 that Draw falls back to when the element has no parameters.
		adjustValues = new int[]
		{
			5400
		};
	}

	internal override void Draw()
	{
		// Casting to int truncates, so an X of 10.7 becomes 10; both the renderer and shapeBounds
		// use these truncated values.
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
            // Only the first parameter is used; Convert.ToInt32 throws if its value cannot be
            // converted.
            adjustValue = Convert.ToInt32(((ShapeParameter) class1240_0.Controller.arrayList_0[0]).method_0());
            adjustValues = new int[]
			{
				adjustValue
			};
	    }
        else
	    {
	        // Resetting to 5400 keeps a value from an earlier draw from lingering after the
	        // element's parameters are cleared.
	        adjustValues = new int[]
			{
				5400
			};
	    }
		// A new geometry is built on every draw from the shared static tables and the current
		// adjust array.
		CustomGeometry geometry = new CustomGeometry(vertices, segments, formulas, adjustValues, textRectangles, 21600, 21600, UnsetValue, UnsetValue, connectionPoints);
		// This runs before the renderer is constructed, so the Sizer().method_2() value passed to
		// it is read after method_3 has been applied.
		if (class1240_0.Sizer().method_6())
		{
            class1240_0.Sizer().method_3(Color.White);
        }
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value21, left, top, width, height, class1240_0.Spacer().method_4(), class1240_0.Spacer().method_12(), class1240_0.Sizer().method_2(), geometry);
		// Rotation is set on the renderer before method_10 draws onto the canvas within
		// shapeBounds.
		renderer.method_23(class1240_0.Rotation());
		renderer.method_10(interface83_0, class1240_0, shapeBounds);
		base.vmethod_4();
	}
}
