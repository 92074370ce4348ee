/*
 * Draws an element as an outline built from static tables and shaped by three adjust values.
 * ComputeGeometry reads ids 327, 328 and 329 from the element's parameters into a field, then
 * passes that field with the vertex, segment and formula tables to CustomGeometry. A new
 * ShapeRenderer2 draws the result with the element's color, size, rotation, hidden and locked
 * settings.
 */
using System;
using System.Collections;
using System.Drawing;

internal class TripleAdjustCurvePolygon : ShapeBase2
{
	internal const int UnsetValue = int.MinValue;

	/// <summary>
	/// Holds three zeros until a call sees a non-empty parameter list. After that, the last stored
	/// values are reused whenever the list is empty.
	/// </summary>
	private int[] adjustValues = new int[3];

	private static readonly Point[] vertices = new Point[13]
	{
		new Point(0, 0),
		new Point(-2147483648, 0),
		new Point(-2147483647, -2147483646),
		new Point(-2147483647, -2147483645),
		new Point(-2147483647, -2147483644),
		new Point(-2147483643, -2147483642),
		new Point(-2147483641, -2147483642),
		new Point(-2147483640, -2147483642),
		new Point(-2147483639, -2147483638),
		new Point(-2147483639, -2147483637),
		new Point(-2147483639, -2147483636),
		new Point(-2147483635, 21600),
		new Point(21600, 21600)
	};

	private static readonly ushort[] segments = new ushort[2] { 8196, 32768 };

	/// <summary>
	/// Holds fourteen entries against thirteen vertices. The ids 327, 328 and 329 read in
	/// ComputeGeometry reappear here, so changing an id means changing both places.
	/// </summary>
	private static readonly PathCommand2[] formulas = new PathCommand2[14]
	{
		new PathCommand2(8193, 327, 1, 2),
		new PathCommand2(8192, 327, 0, 0),
		new PathCommand2(8193, 328, 1, 4),
		new PathCommand2(8193, 328, 1, 2),
		new PathCommand2(8193, 328, 3, 4),
		new PathCommand2(24578, 1031, 327, 0),
		new PathCommand2(8192, 328, 0, 0),
		new PathCommand2(24578, 327, 329, 0),
		new PathCommand2(24578, 1031, 329, 0),
		new PathCommand2(8192, 329, 0, 0),
		new PathCommand2(24578, 328, 1035, 0),
		new PathCommand2(8194, 328, 21600, 0),
		new PathCommand2(8194, 1035, 21600, 0),
		new PathCommand2(8194, 329, 21600, 0)
	};

	private static readonly Point[] handles = new Point[0];

	internal TripleAdjustCurvePolygon(IGraphicsCanvas canvas, float offsetX, float offsetY, DiagramElement element)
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
		int adjust3 = 0;
		CustomGeometry geometry;
		if (parameters.Count > 0)
		{
			// foreach casts each element to ShapeParameter, so any other object in the list throws
			// InvalidCastException.
			foreach (ShapeParameter parameter in parameters)
			{
				if (parameter.Id() == 327)
				{
					// For a numeric value, Convert.ToInt32 rounds a fraction to the nearest even
					// integer, so 2.5 becomes 2 and 3.5 becomes 4. It throws OverflowException
					// outside the int range.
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
		ShapeRenderer2 renderer = new ShapeRenderer2(TokenKind2.Value145, x, y, width, height, element.Spacer().Color(), element.Spacer().Alpha(), element.Sizer().Size(), geometry);
		renderer.SetRotation(element.Rotation());
		renderer.SetHidden(element.Hidden());
		renderer.SetLocked(element.Locked());
		renderer.Render(canvas, element, rct);
	}
}
