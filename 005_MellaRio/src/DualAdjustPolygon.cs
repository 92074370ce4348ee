/*
 * Draws an element as an outline built from static vertex, segment and formula tables and shaped
 * by two adjust values. ComputeGeometry reads the values from the element's parameters and passes
 * them with the tables to CustomGeometry, and a new ShapeRenderer2 then draws the result.
 */
using System;
using System.Collections;
using System.Drawing;

internal class DualAdjustPolygon : ShapeBase2
{
	internal const int UnsetValue = int.MinValue;

	/// <summary>
	/// Both values default to 10800, which is half of the 21600 extent used by the literal
	/// coordinates. The field keeps the last values read, and those are reused whenever the
	/// parameter list is empty.
	/// </summary>
	private int[] adjustValues = new int[2] { 10800, 10800 };

	private static readonly Point[] vertices = new Point[5]
	{
		new Point(0, 0),
		new Point(-2147483648, 0),
		new Point(-2147483648, -2147483647),
		new Point(21600, -2147483647),
		new Point(21600, 21600)
	};

	private static readonly ushort[] segments = new ushort[2] { 4, 32768 };

	private static readonly Point[] handles = new Point[0];

	/// <summary>
	/// Each entry contains one of the ids 327 and 328 that ComputeGeometry matches against the
	/// parameters, so the two places must agree.
	/// </summary>
	private static readonly PathCommand2[] formulas = new PathCommand2[2]
	{
		new PathCommand2(8192, 327, 0, 0),
		new PathCommand2(8192, 328, 0, 0)
	};

	internal DualAdjustPolygon(IGraphicsCanvas canvas, float offsetX, float offsetY, DiagramElement element)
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
		CustomGeometry geometry;
		// When parameters are present, an id missing from the list falls back to 10800 rather than
		// to the previously stored value.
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
			}
			adjustValues = new int[2] { adjust1, adjust2 };
		}
		geometry = new CustomGeometry(vertices, segments, formulas, adjustValues, null, 21600, 21600, UnsetValue, UnsetValue, handles);
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value140, x, y, width, height, element.Spacer().Color(), element.Spacer().Alpha(), element.Sizer().Size(), geometry);
		renderer.SetRotation(element.Rotation());
		renderer.SetHidden(element.Hidden());
		renderer.SetLocked(element.Locked());
		renderer.Render(canvas, element, rct);
	}
}
