/*
 * Draws an element as a custom-geometry shape. DrawShape reads up to eight adjust values from the
 * element's parameters, using ids 327 to 334, which are the same ids the Formulas table refers to.
 * It combines them with the static vertex, segment, formula, text-rectangle and connection tables
 * into a CustomGeometry. It then passes that geometry to a ShapeRenderer2 together with the
 * element's line and fill settings, and the base class draws the label afterwards. The adjust
 * values live in an instance field, so they carry over from one draw to the next.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class AdjustableShape : ShapeBase2
{
	/// <summary>
	/// Equal to int.MinValue; DrawShape passes it as two of the CustomGeometry arguments.
	/// </summary>
	internal const int NoValue = -2147483648;

	/// <summary>
	/// The first five points trace the corners of a square from 0 to 21600, which is the same
	/// extent DrawShape passes to CustomGeometry.
	/// </summary>
	private static readonly Point[] Vertices = new Point[]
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

	private static readonly ushort[] Segments = new ushort[] { 4, 24576, 32768, 3, 43520, 32768 };

	private static readonly Point[] ConnectionPoints = new Point[]
	{
		new Point(10800, 0),
		new Point(0, 10800),
		new Point(10800, 21600),
		new Point(21600, 10800),
		new Point(-2147483648, -2147483647)
	};

	private static readonly PathCommand2[] Formulas = new PathCommand2[]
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

	private static readonly PathGuide[] TextRects = new PathGuide[]
	{
		new PathGuide(0, 0, 21600, 21600)
	};

	/// <summary>
	/// Starts out equal to the local defaults in DrawShape. It is replaced only when the element
	/// has parameters, so a draw with an empty parameter list reuses whatever the previous draw
	/// stored.
	/// </summary>
	private int[] adjustValues = new int[] { 23400, 24400, 25200, 21600, 25200, 4050, 23400, 4050 };

	internal AdjustableShape(IGraphicsCanvas canvas, float geometryWidth, float geometryHeight, DiagramElement element)
		: base(canvas, geometryWidth, geometryHeight, element)
	{
	}

	internal override void DrawShape()
	{
		// The cast truncates position and size toward zero before they reach the renderer and the
		// bounds rectangle, so 10.9 becomes 10.
		int x = (int)Element.X();
		int y = (int)Element.Y();
		int width = (int)Element.Width();
		int height = (int)Element.Height();
		RectangleF bounds = new RectangleF(x, y, width, height);
		Canvas.GetSmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		ArrayList parameters = Element.Controller.Parameters;
		int adjust1 = 23400;
		int adjust2 = 24400;
		int adjust3 = 25200;
		int adjust4 = 21600;
		int adjust5 = 25200;
		int adjust6 = 4050;
		int adjust7 = 23400;
		int adjust8 = 4050;
		if (Element.Controller.Parameters.Count > 0)
		{
			// Each matching id overwrites its local. If an id appears twice, the later parameter
			// wins, and ids outside 327 to 334 are ignored.
			foreach (ShapeParameter parameter in parameters)
			{
				if (parameter.Id() == 327)
				{
					adjust1 = Convert.ToInt32(parameter.Value());
				}
				if (parameter.Id() == 328)
				{
					adjust2 = Convert.ToInt32(parameter.Value());
				}
				if (parameter.Id() == 329)
				{
					adjust3 = Convert.ToInt32(parameter.Value());
				}
				if (parameter.Id() == 330)
				{
					adjust4 = Convert.ToInt32(parameter.Value());
				}
				if (parameter.Id() == 331)
				{
					adjust5 = Convert.ToInt32(parameter.Value());
				}
				if (parameter.Id() == 332)
				{
					adjust6 = Convert.ToInt32(parameter.Value());
				}
				if (parameter.Id() == 333)
				{
					adjust7 = Convert.ToInt32(parameter.Value());
				}
				if (parameter.Id() == 334)
				{
					adjust8 = Convert.ToInt32(parameter.Value());
				}
			}
			// The array is rebuilt in full, so any id missing from the list falls back to its
			// default rather than keeping an earlier value. For example, a list holding only id
			// 332 = 5000 gives {23400, 24400, 25200, 21600, 25200, 5000, 23400, 4050}.
			adjustValues = new int[] { adjust1, adjust2, adjust3, adjust4, adjust5, adjust6, adjust7, adjust8 };
		}
		CustomGeometry geometry = new CustomGeometry(Vertices, Segments, Formulas, adjustValues, TextRects, 21600, 21600, NoValue, NoValue, ConnectionPoints);
		// An empty fill is set to white on the element itself before it is read, so the white
		// stays on the element for later draws as well.
		if (Element.Sizer().IsEmpty())
		{
			Element.Sizer().SetColor(Color.White);
		}
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value110, x, y, width, height, Element.Spacer().LineColor(), Element.Spacer().LineWidth(), Element.Sizer().GetColor(), geometry);
		renderer.SetRotation(Element.Rotation());
		renderer.Render(Canvas, Element, bounds);
		// Called after Render so the label is drawn over the filled shape.
		base.DrawText();
	}
}
