/*
 * Draws an element from static path tables through CustomGeometry and ShapeRenderer2. Render takes
 * one adjust value from the element's first shape parameter, or uses 1800 when there is none. It
 * combines that value with the vertex, segment, formula, text-rectangle and connection-site tables
 * in a 21600 by 21600 space. The result is drawn with the element's Spacer() colour and width, its
 * Sizer() colour and its rotation. No angle table is passed, and no text layout step follows.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core;

internal class FoldedCornerShape : ShapeBase2
{
	internal const int UnsetValue = -2147483648;

	private static readonly Point[] vertices = new Point[17]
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

	private static readonly ushort[] segments = new ushort[10] { 8193, 1, 8193, 1, 24576, 32788, 8193, 1, 8193, 32768 };

	/// <summary>
	/// Replaced on every Render call; 1800 is the value used when the element has no shape
	/// parameters.
	/// </summary>
	private int[] adjustValues = new int[1] { 1800 };

	private static readonly Point[] connectionSites = new Point[3]
	{
		new Point(21600, 0),
		new Point(0, 10800),
		new Point(21600, 21600)
	};

	private static readonly PathCommand2[] formulas = new PathCommand2[5]
	{
		new PathCommand2(8193, 327, 1, 2),
		new PathCommand2(8192, 327, 0, 0),
		new PathCommand2(32768, 21600, 0, 327),
		new PathCommand2(8192, 1024, 0, 0),
		new PathCommand2(32768, 21600, 0, 1024)
	};

	private static readonly PathGuide[] textRectangles = new PathGuide[1]
	{
		new PathGuide(new Point(6350, -2147483645), new Point(21600, -2147483644))
	};

	internal FoldedCornerShape(IGraphicsCanvas canvas, float left, float top, DiagramElement element)
		: base(canvas, left, top, element)
	{
	}

	internal override void Render()
	{
		int x = (int)element.X();
		int y = (int)element.Y();
		int width = (int)element.Width();
		int height = (int)element.Height();
		RectangleF rect = new RectangleF(x, y, width, height);
		canvas.GetSmoothingMode();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		int adjustValue = 0;
		// Only the first parameter is read, and any further ones are ignored.
		if (element.Controller.Parameters.Count > 0)
		{
			adjustValue = Convert.ToInt32(((ShapeParameter)element.Controller.Parameters[0]).GetValue());
			adjustValues = new int[1] { adjustValue };
		}
		else
		{
			adjustValues = new int[1] { 1800 };
		}
		CustomGeometry shapePathHelper = new CustomGeometry(vertices, segments, formulas, adjustValues, textRectangles, 21600, 21600, -2147483648, -2147483648, connectionSites);
		// A fill still at its default colour is set to white before its colour is handed to
		// ShapeRenderer2.
		if (element.Sizer().HasDefaultColor())
		{
			element.Sizer().SetColor(Color.White);
		}
		ShapeRenderer2 stdGeom = new ShapeRenderer2(TokenKind2.Value27, x, y, width, height, element.Spacer().GetColor(), element.Spacer().GetWidth(), element.Sizer().GetColor(), shapePathHelper);
		stdGeom.SetRotation(element.Rotation());
		stdGeom.Draw(canvas, element, rect);
	}
}
