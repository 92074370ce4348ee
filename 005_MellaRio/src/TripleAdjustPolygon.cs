/*
 * Draws an element as an outline shaped by three adjust values. The values are read from parameter
 * ids 327, 328 and 329 and passed with static tables to CustomGeometry, and a new ShapeRenderer2
 * then draws the result with the element's settings.
 */
using System;
using System.Collections;
using System.Drawing;

internal class TripleAdjustPolygon : ShapeBase2
{
	internal const int UnsetValue = int.MinValue;

	/// <summary>
	/// The defaults of 10800 are half the 21600 extent. The field keeps the last values read, and
	/// those are reused when the element's parameter list is empty.
	/// </summary>
	private int[] adjustValues = new int[3] { 10800, 10800, 10800 };

	/// <summary>
	/// Six coordinates lie at or just above int.MinValue rather than within 0..21600, and they go
	/// unchanged to CustomGeometry.
	/// </summary>
	private static readonly Point[] vertices = new Point[6]
	{
		new Point(0, 0),
		new Point(-2147483648, 0),
		new Point(-2147483648, -2147483647),
		new Point(-2147483646, -2147483647),
		new Point(-2147483646, 21600),
		new Point(21600, 21600)
	};

	private static readonly ushort[] segments = new ushort[2] { 5, 32768 };

	private static readonly PathCommand2[] formulas = new PathCommand2[3]
	{
		new PathCommand2(8192, 327, 0, 0),
		new PathCommand2(8192, 328, 0, 0),
		new PathCommand2(8192, 329, 0, 0)
	};

	private static readonly Point[] handles = new Point[0];

	internal TripleAdjustPolygon(IGraphicsCanvas canvas, float offsetX, float offsetY, DiagramElement element)
		: base(canvas, offsetX, offsetY, element)
	{
	}

	internal override void ComputeGeometry()
	{
		int x = (int)element.X();
		int y = (int)element.Y();
		int width = (int)element.Width();
		int height = (int)element.Height();
		RectangleF rct = new RectangleF(x, y, width, height);
		ArrayList parameters = element.Controller.Parameters;
		int adjust1 = 10800;
		int adjust2 = 10800;
		int adjust3 = 10800;
		CustomGeometry geometry;
		// Each id is checked separately, so a later duplicate wins and an id absent from a
		// non-empty list keeps 10800.
		if (parameters.Count > 0)
		{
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
			}
			adjustValues = new int[3] { adjust1, adjust2, adjust3 };
		}
		geometry = new CustomGeometry(vertices, segments, formulas, adjustValues, null, 21600, 21600, UnsetValue, UnsetValue, handles);
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value141, x, y, width, height, element.Spacer().Color(), element.Spacer().Alpha(), element.Sizer().Size(), geometry);
		renderer.SetRotation(element.Rotation());
		renderer.SetHidden(element.Hidden());
		renderer.SetLocked(element.Locked());
		renderer.Render(canvas, element, rct);
	}
}
