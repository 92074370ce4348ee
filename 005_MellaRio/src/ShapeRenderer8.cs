/*
 * Renders a connector shape from fixed vertex, segment and adjustment tables shared by all
 * instances, plus up to two adjustment values read from the host. The tables are built once in the
 * static constructor. CreateTools is the per-call entry: it gathers bounds, colors, rotation,
 * flip, line style and adjustments, wraps the tables and values in a ShapeGeometry, and has
 * ShapeRenderer6 draw the result onto Canvas.
 */
using System;
using System.Drawing;
using System.Collections;

internal class ShapeRenderer8 : ShapeBase
{
	#region const
	/// <summary>
	/// Equal to int.MinValue; used as an X coordinate in _vertices.
	/// </summary>
	internal const int XW_Const_Dvalue = -2147483648;
	#endregion

	#region field
	private static readonly Point[] _vertices;

	private static readonly ushort[] _segments;

	private static readonly Point[] _connectionSites;

	private static readonly PathCommand2[] _customProperties;

	/// <summary>
	/// Persists between calls. CreateTools replaces it only when the host has parameters, so an
	/// empty list reuses the last values set.
	/// </summary>
	private int[] _adjustValues = new int[] { 10800, 10800 };
	#endregion

	#region construction
	static ShapeRenderer8()
	{
		#region Raw vertices
		_vertices = new Point[]
			{
				new Point(0, 0),
				new Point(XW_Const_Dvalue, 0),
				new Point(XW_Const_Dvalue, -2147483647),
				new Point(21600, -2147483647),
				new Point(21600, 21600)
			};
		#endregion

		#region Raw segments
		_segments = new ushort[] { 4, 0x8000 };
		#endregion

		#region Raw connection sites
		_connectionSites = new Point[] { };
		#endregion

		#region Raw adjustments
		_customProperties = new PathCommand2[]
			{
				new PathCommand2(0x2000, 0x147, 0, 0),
				new PathCommand2(0x2000, 0x148, 0, 0)
			};
		#endregion
	}
	#endregion

	#region ShapeRenderer8
	internal ShapeRenderer8(RenderContext parentGroup, float x, float y, ShapeStyle chartShape)
		: base(parentGroup, x, y, chartShape)
	{

	}
	#endregion

	#region CreateTools
	internal override void CreateTools()
	{
		// The bounds are cast to int before drawing, which drops any fraction; for example, 10.9
		// becomes 10.
		int x = (int)ShapeHost.GetX();
		int y = (int)ShapeHost.GetY();
		int width = (int)ShapeHost.GetWidth();
		int height = (int)ShapeHost.GetHeight();
		RectangleF bounds = new RectangleF(x, y, width, height);
		ArrayList adjustments = ShapeHost.Parameters.Items;
		int adjust1 = 10800;
		int adjust2 = 10800;

		#region AdjustHanlde
		// IDs that are missing fall back to 10800. When an ID repeats, the last matching item wins
		// because the loop does not stop early.
		if (adjustments.Count > 0)
		{
			foreach (ShapeParameter handle in adjustments)
			{
				if (handle.GetId() == 0x147)
				{
					adjust1 = Convert.ToInt32(handle.GetValue());
				}
				if (handle.GetId() == 0x148)
				{
					adjust2 = Convert.ToInt32(handle.GetValue());
				}
			}
			_adjustValues = new int[] { adjust1, adjust2 };
		}
		#endregion

		ShapeGeometry vertices = new ShapeGeometry(_vertices, _segments, _customProperties, _adjustValues, null, 21600, 21600, int.MinValue, int.MinValue, _connectionSites);
		ShapeRenderer6 shape = new ShapeRenderer6(ShapeKind3.BentConnector4, x, y, width, height, ShapeHost.GetFormat().GetFillColor(), ShapeHost.GetFormat().GetLineColor(), ShapeHost.GetParent().GetShapeType(), vertices);

		// Rotation, flip and line style are set on the renderer before Draw so that they apply to
		// this drawing.
		shape.SetRotation((float)ShapeHost.GetRotation());
		shape.SetFlip(ShapeHost.GetFlip());
		shape.SetLineStyle(ShapeHost.GetLineStyle());
		shape.Draw(Canvas, ShapeHost, bounds);
	}
	#endregion
}
