/*
 * Draws an element as an outline built from static vertex, segment and formula tables and shaped
 * by two adjust values. ComputeGeometry reads the element's bounds and parameter list, stores the
 * two values in a field, and passes them with the tables to a CustomGeometry. A new ShapeRenderer2
 * then draws that geometry on the canvas with the element's rotation, hidden and locked flags.
 */
using System;
using System.Collections;
using System.Drawing;

internal class DualAdjustCurvePolygon : ShapeBase2
{
	internal const int UnsetValue = int.MinValue;

	/// <summary>
	/// Holds the adjust values between calls. It starts as two zeros and is replaced only when the
	/// parameter list is non-empty, so an element with an empty list reuses whatever the previous
	/// call stored.
	/// </summary>
	private int[] adjustValues = new int[2];

	/// <summary>
	/// Most coordinates here sit at or just above int.MinValue instead of inside 0..21600, and they
	/// reach CustomGeometry unchanged.
	/// </summary>
	private static readonly Point[] vertices = new Point[10]
	{
		new Point(0, 0),
		new Point(-2147483648, 0),
		new Point(-2147483647, -2147483646),
		new Point(-2147483647, -2147483645),
		new Point(-2147483647, -2147483644),
		new Point(-2147483643, -2147483642),
		new Point(-2147483641, -2147483642),
		new Point(-2147483640, -2147483642),
		new Point(21600, -2147483639),
		new Point(21600, 21600)
	};

	private static readonly ushort[] segments = new ushort[2] { 8195, 32768 };

	private static readonly PathCommand2[] formulas = new PathCommand2[10]
	{
		new PathCommand2(8193, 327, 1, 2),
		new PathCommand2(8192, 327, 0, 0),
		new PathCommand2(8193, 328, 1, 4),
		new PathCommand2(8193, 328, 1, 2),
		new PathCommand2(8193, 328, 3, 4),
		new PathCommand2(24578, 327, 1031, 0),
		new PathCommand2(8192, 328, 0, 0),
		new PathCommand2(8194, 327, 21600, 0),
		new PathCommand2(8194, 1031, 21600, 0),
		new PathCommand2(8194, 328, 21600, 0)
	};

	private static readonly Point[] handles = new Point[0];

	internal DualAdjustCurvePolygon(IGraphicsCanvas canvas, float offsetX, float offsetY, DiagramElement element)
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
		int adjust1 = 0;
		int adjust2 = 0;
		CustomGeometry geometry;
		if (parameters.Count > 0)
		{
			foreach (ShapeParameter parameter in parameters)
			{
				// Each id is checked separately, so a later duplicate overwrites an earlier one,
				// and an id absent from a non-empty list leaves its slot at 0.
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
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value144, x, y, width, height, element.Spacer().Color(), element.Spacer().Alpha(), element.Sizer().Size(), geometry);
		renderer.SetRotation(element.Rotation());
		renderer.SetHidden(element.Hidden());
		renderer.SetLocked(element.Locked());
		renderer.Render(canvas, element, rct);
	}
}
