/*
 * Builds outlines for two preset shapes drawn through ShapeRenderer6. ComplexPolygonShape turns up
 * to two adjustment values, given as fractions of 21600, into a shaft width and a head offset. It
 * returns a closed ten-point, double-headed vertical arrow path, or one of two reduced outlines
 * when the shaft collapses. LeftBracketShape renders itself instead: it reads the shape's
 * whole-unit bounds and first adjustment, packs static vertex, segment, formula and text data into
 * a PresetTextShape, and hands that to a ShapeDrawer along with colors and rotation.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;






internal class ComplexPolygonShape : ShapeRenderer6
{
	internal ComplexPolygonShape(RenderContext2 context, float left, float top, ShapeStyle style) : base(context, left, top, style)
	{
	}

	/// <summary>
	/// Returns a new path. Bounds supplies only the width and height, while the position comes from
	/// OriginX and OriginY.
	/// </summary>
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		// These are placeholders, because every branch of the switch below overwrites both values.
		float shaftWidth = 1f;
		float headOffset = 1f;
		PointF[] points = new PointF[10];

        GraphicsPath graphicsPath = new GraphicsPath();
        // With one value, id 327 marks it as the shaft setting, and any other id makes it the head
        // setting. A missing setting falls back to a fixed fraction. For example, the defaults on
        // a 100x200 box give shaftWidth = 100 - 2*23.685 = 52.63 and headOffset = 200 - 40.20 =
        // 159.80.
        switch (Shape.Adjustments.Values.Count)
        {
        case 1:
            if (((PathCommand2)Shape.Adjustments.Values[0]).GetId() == 327)
            {
                shaftWidth = bounds.Width - 2f * (Convert.ToSingle(((PathCommand2)Shape.Adjustments.Values[0]).GetValue()) / 21600f) * bounds.Width;
                headOffset = bounds.Height - bounds.Height * 0.20101851f;
            }
            else
            {
                shaftWidth = bounds.Width - 2f * (bounds.Width * 0.23685186f);
                headOffset = bounds.Height - Convert.ToSingle(((PathCommand2)Shape.Adjustments.Values[0]).GetValue()) / 21600f * bounds.Height;
            }
            break;
        case 2:
            // A first value of 5400 on width 100 gives 5400/21600 = 0.25, so shaftWidth = 100 -
            // 2*25 = 50.
            shaftWidth = bounds.Width - 2f * (Convert.ToSingle(((PathCommand2)Shape.Adjustments.Values[0]).GetValue()) / 21600f) * bounds.Width;
            headOffset = bounds.Height - Convert.ToSingle(((PathCommand2)Shape.Adjustments.Values[1]).GetValue()) / 21600f * bounds.Height;
            break;
        default:
            headOffset = bounds.Height - bounds.Height * 0.20101851f;
            shaftWidth = bounds.Width - 2f * (bounds.Width * 0.23685186f);
            break;
        }

        // When the shaft has collapsed and headOffset equals the width, this draws three open
        // lines meeting at the middle of the right edge instead of a closed outline.
        if (shaftWidth <= 0f && headOffset == bounds.Width)
        {
			points[0] = new PointF(OriginX, bounds.Height / 2f + OriginY);
            points[1] = new PointF(bounds.Width + OriginX, OriginY);
            points[2] = new PointF(bounds.Width + OriginX, bounds.Height / 2f + OriginY);
            points[3] = new PointF(bounds.Width + OriginX, bounds.Height + OriginY);
			graphicsPath.AddLine(points[0], points[2]);
        	graphicsPath.AddLine(points[1], points[2]);
        	graphicsPath.AddLine(points[2], points[3]);
        	return graphicsPath;
        }
        // When both values have collapsed, this draws a closed triangle from the two left corners
        // to the middle of the right edge.
        if (shaftWidth <= 0f && headOffset <= 0f)
        {
			points[0] = new PointF(OriginX,  OriginY);
            points[1] = new PointF(bounds.Width + OriginX, bounds.Height / 2f + OriginY);
            points[2] = new PointF(OriginX, bounds.Height + OriginY);
			graphicsPath.AddLine(points[0], points[1]);
        	graphicsPath.AddLine(points[1], points[2]);
        	graphicsPath.AddLine(points[2], points[0]);
        	return graphicsPath;
        }

        // Points are assigned only for orientation values 1 to 4.
        switch (Shape.Orientation)
		{
		case 1:
		case 2:
		case 3:
		case 4:
			// The top head spans the full width at y = h - headOffset and rises to an apex at top
			// centre. The shaft edges sit at x = (w - shaftWidth)/2 and at that value plus
			// shaftWidth. In the 100x200 example, the shaft runs from x 23.685 to 76.315, and the
			// heads meet it at y 40.20 and 159.80.
			points[0] = new PointF(OriginX, bounds.Height - headOffset + OriginY);
			points[1] = new PointF(bounds.Width / 2f + OriginX, OriginY);
			points[2] = new PointF(bounds.Width + OriginX, bounds.Height - headOffset + OriginY);
			points[3] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + OriginX, bounds.Height - headOffset + OriginY);
			points[4] = new PointF((bounds.Width - shaftWidth) / 2f + shaftWidth + OriginX, headOffset + OriginY);
			points[5] = new PointF(bounds.Width + OriginX, headOffset + OriginY);
			points[6] = new PointF(bounds.Width / 2f + OriginX, bounds.Height + OriginY);
			points[7] = new PointF(OriginX, headOffset + OriginY);
			points[8] = new PointF((bounds.Width - shaftWidth) / 2f + OriginX, headOffset + OriginY);
			points[9] = new PointF((bounds.Width - shaftWidth) / 2f + OriginX, bounds.Height - headOffset + OriginY);
			break;
		default:
			break;
		}
		// The points are joined in array order and the figure is then closed, so the order above
		// is also the outline order.
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[7]);
		graphicsPath.AddLine(points[7], points[8]);
		graphicsPath.AddLine(points[8], points[9]);
		graphicsPath.AddLine(points[9], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}

internal class LeftBracketShape : ShapeRenderer6
{

	internal LeftBracketShape(RenderContext2 context, float left, float top, ShapeStyle style) : base(context, left, top, style)
	{
	}

	internal override void Render()
	{
		// The shape's bounds are truncated to whole units before both the drawer and the bounds
		// rectangle use them.
		int left = (int)base.Shape.GetLeft();
		int top = (int)base.Shape.GetTop();
		int width = (int)base.Shape.GetWidth();
		int height = (int)base.Shape.GetHeight();
		RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
		base.Context.Prepare();
		base.Context.SetSmoothingMode(SmoothingMode.AntiAlias);
        // Only the first adjustment is read, and 1800 is used when there is none. This replaces
        // the instance field on every call.
        if (Shape.Adjustments.Values.Count > 0)
		{
            this.ConstraintsInKnotUnits = new int[]  
			{
                Convert.ToInt32(((PathCommand2)Shape.Adjustments.Values[0]).GetValue())
			};
		}
		else
		{
			this.ConstraintsInKnotUnits = new int[]
			{
				1800
			};
		}
		// The geometry is expressed in a 21600 by 21600 coordinate space, which the drawer maps
		// onto the width and height given to it.
		PresetTextShape geometry = new PresetTextShape(Vertices, SegmentInfo, Formulas, ConstraintsInKnotUnits, TextRectangles, 21600, 21600, int.MinValue, int.MinValue, ConnectionPoints);
		// A default fill is replaced with white on the shape itself, so the change remains after
		// this call returns.
		if (base.Shape.GetFill().IsDefault())
		{
			base.Shape.GetFill().SetColor(Color.White);
		}
        ShapeDrawer drawer = new ShapeDrawer(AutoShapeType.LeftBracket, left, top, width, height, base.Shape.GetLine().GetColor(), base.Shape.GetLine().GetWidth(), base.Shape.GetFill().GetColor(), geometry);
		drawer.SetRotation((float)base.Shape.GetRotation());
		drawer.Draw(Context, Shape, bounds);
	}

	static LeftBracketShape()
	{
		// The vertices use the same 21600 space. The list runs from the top-right corner to the
		// bottom-right corner, and its second half repeats that outline.
		Vertices = new Point[]
		{
			new Point(21600, 0),
			new Point(10800, 0),
			new Point(0, -2147483645),
			new Point(0, -2147483647),
			new Point(0, -2147483646),
			new Point(0, -2147483644),
			new Point(10800, 21600),
			new Point(21600, 21600),
			new Point(21600, 0),
			new Point(21600, 0),
			new Point(10800, 0),
			new Point(0, -2147483645),
			new Point(0, -2147483647),
			new Point(0, -2147483646),
			new Point(0, -2147483644),
			new Point(10800, 21600),
			new Point(21600, 21600)
		};
		SegmentInfo = new ushort[]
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
		// The three attachment points are the top-right corner, the middle of the left edge and
		// the bottom-right corner.
		ConnectionPoints = new Point[]
		{
			new Point(21600, 0),
			new Point(0, 10800),
			new Point(21600, 21600)
		};
		Formulas = new ShapeFormula[]
		{
			new ShapeFormula(8193, 327, 1, 2),
			new ShapeFormula(8192, 327, 0, 0),
			new ShapeFormula(32768, 21600, 0, 327),
			new ShapeFormula(8192, 1024, 0, 0),
			new ShapeFormula(32768, 21600, 0, 1024)
		};
		TextRectangles = new TextRectangle[]
		{
			new TextRectangle(new Point(6350, -2147483645), new Point(21600, -2147483644))
		};
	}

	internal const int FormulaReference = -2147483648;

	/// <summary>
	/// This starts at 1800 and is overwritten at the start of each Render call.
	/// </summary>
	private int[] ConstraintsInKnotUnits = new int[]
	{
		1800
	};

	/// <summary>
	/// These static tables are shared by every instance and are filled once by the static
	/// constructor.
	/// </summary>
	private static readonly Point[] Vertices;

	private static readonly ushort[] SegmentInfo;

	private static readonly Point[] ConnectionPoints;

	private static readonly ShapeFormula[] Formulas;

	private static readonly TextRectangle[] TextRectangles;
}
