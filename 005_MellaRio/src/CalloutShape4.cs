/*
 * Draws an element from fixed path tables. Render reads one adjust value from the element's first
 * shape parameter, or uses 10800 when there is none. It combines that value with the static
 * vertex, segment, formula, text-rectangle, connection-site and angle tables in a CustomGeometry
 * over a 21600 by 21600 space. ShapeRenderer2 then draws the result with the element's Spacer()
 * colour and width, its Sizer() colour and its rotation, and the base class LayoutText places the
 * text last.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core;

internal class CalloutShape4 : ShapeBase2
{
	internal const int UnsetValue = -2147483648;

	private static readonly Point[] vertices = new Point[13]
	{
		new Point(21600, 0),
		new Point(-2147483645, -2147483644),
		new Point(int.MinValue, 5080),
		new Point(int.MinValue, 10800),
		new Point(int.MinValue, 16520),
		new Point(-2147483645, -2147483643),
		new Point(21600, 21600),
		new Point(9740, 21600),
		new Point(0, 16730),
		new Point(0, 10800),
		new Point(0, 4870),
		new Point(9740, 0),
		new Point(21600, 0)
	};

	private static readonly ushort[] segments = new ushort[3] { 8196, 24576, 32768 };

	/// <summary>
	/// Rewritten on every Render call, so it holds only the value used by the latest draw.
	/// </summary>
	private int[] adjustValues = new int[1] { 10800 };

	private static readonly Point[] connectionSites = new Point[4]
	{
		new Point(21600, 0),
		new Point(0, 10800),
		new Point(21600, 21600),
		new Point(int.MinValue, 10800)
	};

	private static readonly PathCommand2[] formulas = new PathCommand2[11]
	{
		new PathCommand2(8192, 327, 0, 0),
		new PathCommand2(32768, 21600, 0, 327),
		new PathCommand2(8193, 1025, 1, 2),
		new PathCommand2(24576, 1026, 327, 0),
		new PathCommand2(8193, 327, 1794, 10000),
		new PathCommand2(32768, 21600, 0, 1028),
		new PathCommand2(8193, 327, 4000, 18900),
		new PathCommand2(32897, 0, 10800, 1030),
		new PathCommand2(32898, 0, 10800, 1030),
		new PathCommand2(24576, 1031, 1031, 0),
		new PathCommand2(32768, 21600, 0, 1032)
	};

	private static readonly PathGuide[] textRectangles = new PathGuide[1]
	{
		new PathGuide(new Point(-2147483639, -2147483640), new Point(int.MinValue, -2147483638))
	};

	private static readonly JobStatus[] connectionAngles = new JobStatus[4]
	{
		JobStatus.Value2,
		JobStatus.Value3,
		JobStatus.Value4,
		JobStatus.Value1
	};

	internal CalloutShape4(IGraphicsCanvas canvas, float left, float top, DiagramElement element)
		: base(canvas, left, top, element)
	{
	}

	internal override void Render()
	{
		// Position and size are cast to int, which truncates toward zero, so an X of 10.7 becomes
		// 10.
		int x = (int)element.X();
		int y = (int)element.Y();
		int width = (int)element.Width();
		int height = (int)element.Height();
		RectangleF rect = new RectangleF(x, y, width, height);
		canvas.GetSmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		int adjustValue = 0;
		if (element.Controller.Parameters.Count > 0)
		{
			// Convert.ToInt32 rounds a fractional value to the nearest integer, with ties going to
			// even, and throws if the value cannot be converted.
			adjustValue = System.Convert.ToInt32(((ShapeParameter)element.Controller.Parameters[0]).GetValue());
			adjustValues = new int[1] { adjustValue };
		}
		else
		{
			adjustValues = new int[1] { 10800 };
		}
		CustomGeometry shapePathHelper = new CustomGeometry(vertices, segments, formulas, adjustValues, textRectangles, 21600, 21600, -2147483648, -2147483648, connectionSites, connectionAngles);
		// A fill still at its default colour is set to white before its colour is read for the
		// renderer below.
		if (element.Sizer().HasDefaultColor())
		{
			element.Sizer().SetColor(Color.White);
		}
		ShapeRenderer2 stdGeom = new ShapeRenderer2(TokenKind2.Value22, x, y, width, height, element.Spacer().GetColor(), element.Spacer().GetWidth(), element.Sizer().GetColor(), shapePathHelper);
		stdGeom.SetRotation(element.Rotation());
		stdGeom.Draw(canvas, element, rect);
		base.LayoutText();
	}
}
