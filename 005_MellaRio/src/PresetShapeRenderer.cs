/*
 * Draws a preset block-arc shape by building a ShapeGeometry from static vertex, segment, formula
 * and text-rectangle tables in a 21600 by 21600 coordinate space. Render first maps the shape's
 * adjustments to two values, an angle and a thickness, and then feeds them to the geometry. After
 * that it gives the fill a white colour if it still has its default colour, and hands the geometry
 * to a ShapeRenderer together with the shape's bounds, line and fill, and rotation.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PresetShapeRenderer : ShapeRenderer6
{
	private static readonly Point[] vertices;

	private static readonly ushort[] segments;

	private static readonly Point[] textRectangles;

	internal const int UnsetValue = int.MinValue;

	private static readonly ShapeGuide2[] formulas;

	/// <summary>
	/// Holds the angle and thickness that the formulas read. These defaults stay in place when the
	/// shape has no adjustments.
	/// </summary>
	private int[] adjustValues = new int[2] { 11796480, 5400 };

	internal PresetShapeRenderer(RenderContext2 ownerSheetObject, float x, float y, ShapeStyle style)
		: base(ownerSheetObject, x, y, style)
	{
	}

	internal override void Render()
	{
		int left = (int)Shape.GetLeft();
		int top = (int)Shape.GetTop();
		int width = (int)Shape.GetWidth();
		int height = (int)Shape.GetHeight();
		RectangleF rect = new RectangleF(left, top, width, height);
		Canvas.Prepare();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		int angle = 0;
		int thickness = 0;
		int count = Shape.Adjustments.Items.Count;
		// Adjustments are identified by kind: 327 supplies the angle and 328 the thickness, and
		// whichever of the two is absent takes its default.
		if (count > 0)
		{
			if (count == 1)
			{
				if (GetAdjustKind(0) == 327)
				{
					angle = GetAdjustValue(0);
					thickness = 5400;
				}
				else if (GetAdjustKind(0) == 328)
				{
					angle = 11796480;
					thickness = GetAdjustValue(0);
				}
			}
			else if (count == 2)
			{
				if (GetAdjustKind(0) == 327 && GetAdjustKind(1) == 328)
				{
					angle = GetAdjustValue(0);
					thickness = GetAdjustValue(1);
				}
				else if (GetAdjustKind(0) == 327 && GetAdjustKind(1) == 329)
				{
					angle = GetAdjustValue(0);
					thickness = 5400;
				}
				else if (GetAdjustKind(0) == 328 && GetAdjustKind(1) == 329)
				{
					angle = 11796480;
					thickness = GetAdjustValue(0);
				}
			}
			else
			{
				angle = 11796480;
				thickness = 5400;
			}
			// The array is replaced on each render that has adjustments, so the values from a
			// previous render do not carry over.
			adjustValues = new int[2] { angle, thickness };
		}
		// Both UnsetValue arguments are int.MinValue, marking those geometry parameters as unset.
		ShapeGeometry geometry = new ShapeGeometry(vertices, segments, formulas, adjustValues, (ShapeGuide[])null, 21600, 21600, UnsetValue, UnsetValue, textRectangles);
		if (Shape.GetFill().HasDefaultColor())
		{
			Shape.GetFill().SetColor(Color.White);
		}
		ShapeRenderer renderer = new ShapeRenderer(ShapeKind.BlockArc, left, top, width, height, Shape.GetLine().GetColor(), Shape.GetLine().GetWidth(), Shape.GetFill().GetColor(), geometry);
		renderer.SetRotation((float)Shape.GetRotation());
		renderer.Draw(Canvas, Shape, rect);
	}

	private int GetAdjustKind(int index)
	{
		return ((PathCommand2)Shape.Adjustments.Items[index]).GetKind();
	}

	private int GetAdjustValue(int index)
	{
		// Convert.ToInt32 rounds a fractional value to the nearest integer, sending halves to the
		// even neighbour, and throws if the value is out of int range.
		return Convert.ToInt32(((PathCommand2)Shape.Adjustments.Items[index]).GetValue());
	}

	static PresetShapeRenderer()
	{
		vertices = new Point[]
		{
			new Point(0, 0),
			new Point(21600, 21600),
			new Point(-2147483644, -2147483645),
			new Point(-2147483646, -2147483645),
			new Point(-2147483643, -2147483643),
			new Point(-2147483642, -2147483642),
			new Point(-2147483646, -2147483645),
			new Point(-2147483644, -2147483645),
			new Point(0, 0),
			new Point(21600, 21600)
		};
		segments = new ushort[] { 41988, 42244, 24576, 32768 };
		textRectangles = new Point[]
		{
			new Point(10800, -2147483633),
			new Point(-2147483636, -2147483635),
			new Point(10800, -2147483632),
			new Point(-2147483634, -2147483635)
		};
		formulas = new ShapeGuide2[]
		{
			new ShapeGuide2(16394, 10800, 327, 0),
			new ShapeGuide2(16393, 10800, 327, 0),
			new ShapeGuide2(8192, 1024, 10800, 0),
			new ShapeGuide2(8192, 1025, 10800, 0),
			new ShapeGuide2(32768, 21600, 0, 1026),
			new ShapeGuide2(32768, 10800, 0, 328),
			new ShapeGuide2(16384, 10800, 328, 0),
			new ShapeGuide2(24586, 1029, 327, 0),
			new ShapeGuide2(24585, 1029, 327, 0),
			new ShapeGuide2(24586, 1035, 327, 0),
			new ShapeGuide2(24585, 1035, 327, 0),
			new ShapeGuide2(16386, 10800, 328, 0),
			new ShapeGuide2(8192, 1033, 10800, 0),
			new ShapeGuide2(8192, 1034, 10800, 0),
			new ShapeGuide2(32768, 21600, 0, 1036),
			new ShapeGuide2(8198, 1024, 21600, 0),
			new ShapeGuide2(57350, 1024, 1030, 1029)
		};
	}
}
