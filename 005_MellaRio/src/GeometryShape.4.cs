/*
 * Draws a shape from fixed vertex, segment, handle, guide and text-rectangle tables whose
 * coordinates lie in a 21600-unit square. DrawGeometry reads the shape's bounds and up to four
 * adjustment values from its guide list, then bundles the tables and adjustments into a
 * ShapeGeometry. It hands that geometry to a ShapeRenderer with the line and fill settings and
 * rotation, and ends with FinishBuilder.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GeometryShape : ShapeBase2
{
	internal const int UnsetValue = int.MinValue;

	private static readonly Point[] Vertices = new Point[]
	{
		new Point (0, 0),
		new Point (21600, 0),
		new Point (21600, 21600),
		new Point (0, 21600),
		new Point (0, 0),
		new Point (int.MinValue, -2147483647),
		new Point (-2147483646, -2147483645),
		new Point (-2147483646, 0),
		new Point (-2147483646, 21600),
	};

	private static readonly ushort[] Segments = new ushort[] { 4, 24576, 32784, 1, 43520, 32768, 1, 43520, 32803 };

	private static readonly Point[] Handles = new Point[5]
	{
		new Point (10800, 0),
		new Point (0, 10800),
		new Point (10800, 21600),
		new Point (21600, 10800),
		new Point (int.MinValue, -2147483647),
	};

	private static readonly GeometryGuide[] Guides = new GeometryGuide[]
	{
		new GeometryGuide (8192, 327, 0, 0),
		new GeometryGuide (8192, 328, 0, 0),
		new GeometryGuide (8192, 329, 0, 0),
		new GeometryGuide (8192, 330, 0, 0),
		new GeometryGuide (8192, 331, 0, 0),
		new GeometryGuide (8192, 332, 0, 0),
		new GeometryGuide (8192, 333, 0, 0),
		new GeometryGuide (8192, 334, 0, 0),
	};

	private static readonly PointPair[] TextRects = new PointPair[] { new PointPair (0, 0, 21600, 21600) };

	/// <summary>
	/// Per-instance adjustments that start equal to the local defaults in DrawGeometry and persist
	/// between draws; a draw with an empty guide list reuses whatever a previous draw stored here.
	/// </summary>
	private int [] adjValues = new int[]{-8280, 24300, -1800, 4050};

	internal GeometryShape (RenderContext context, float x, float y, ShapeProperties properties):base (context, x, y, properties)
	{
	}

	internal override void DrawGeometry ()
	{
		// Casting truncates fractional bounds, so a Left of 10.7 becomes 10.
		int x = (int)Shape.Left;
		int y = (int)Shape.Top;
		int width = (int)Shape.Width;
		int height = (int)Shape.Height;
		RectangleF rgn = new RectangleF(x, y, width, height);
		emfGraph.SmoothingMode = SmoothingMode.AntiAlias;

		ArrayList guides = Shape.Geometry.Guides;
		int adj1 = -8280;
		int adj2 = 24300;
		int adj3 = -1800;
		int adj4 = 4050;

		// Only ids 327 to 330 are read and other ids are ignored; a repeated id ends with its last
		// value. For example, a single guide 328 with value 12000 yields {-8280, 12000, -1800,
		// 4050}.
		if (guides.Count > 0)
		{
			foreach (PathCommand command in guides)
			{
				if (command.Id == 327)
					adj1 = Convert.ToInt32(command.Value);
				else if (command.Id == 328)
					adj2 = Convert.ToInt32(command.Value);
				else if (command.Id == 329)
					adj3 = Convert.ToInt32(command.Value);
				else if (command.Id == 330)
					adj4 = Convert.ToInt32(command.Value);
			}

			adjValues = new int[] { adj1, adj2, adj3, adj4 };
		}

		// The 21600 pair matches the table coordinate extent, and the two int.MinValue arguments
		// equal UnsetValue.
		ShapeGeometry geometries = new ShapeGeometry(Vertices, Segments, Guides, adjValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, Handles);

		// This writes white into the shape's own fill, so the change remains after drawing.
		if (Shape.Fill.IsAutomatic)
			Shape.Fill.Color = Color.White;

		ShapeRenderer tshape = new ShapeRenderer(ShapeType.Callout1, x, y, width, height, Shape.Line.Width, Shape.Line.Color, Shape.Fill.Color, geometries);
		tshape.Angle = (float)Shape.Rotation;
		tshape.Init(emfGraph, Shape, rgn);
		FinishBuilder();
	}
}
