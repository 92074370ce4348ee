/*
 * Draws the host shape by filling a PathDefinition with the static vertex, segment, text-rectangle
 * and guide tables plus two adjust values on a 21600 by 21600 grid. Render reads the two values
 * from the host's adjustments by matching their ids, stores them in adjustValues, defaults an
 * unset fill to white, and then passes everything with the line and fill colours to a PresetShape.
 * That PresetShape is rotated and drawn onto Canvas2 inside the host's truncated integer bounds.
 * The static constructor builds the tables once, and every instance shares them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeDrawer : ShapeBase2
{
	/// <summary>
	/// Holds int.MinValue, the same value Render passes twice to the PathDefinition constructor.
	/// </summary>
	internal const int UnsetValue = int.MinValue;

	private static readonly Point[] Vertices;

	private static readonly ushort[] Segments;

	private static readonly Point[] TextRectangles;

	private static readonly GuideDefinition[] Guides;

	/// <summary>
	/// Starts at the defaults {11796480, 5400}. Render replaces it only when the host has at least
	/// one adjustment, so with none it keeps whatever an earlier Render call stored.
	/// </summary>
	private int[] adjustValues = new int[] { 11796480, 5400 };

	internal ShapeDrawer(RenderContext context, float left, float top, ShapeStyle2 style) : base(context, left, top, style)
	{
	}

	internal override void Render()
	{
		// Each bound is cast to int, so 10.7 becomes 10, and both the bounds rectangle and the
		// PresetShape use the truncated values.
		int left = (int)ShapeHost.GetLeft();
		int top = (int)ShapeHost.GetTop();
		int width = (int)ShapeHost.GetWidth();
		int height = (int)ShapeHost.GetHeight();
		RectangleF bounds = new RectangleF(left, top, width, height);
		Canvas2.Reset();
		Canvas2.SetSmoothingMode(SmoothingMode.AntiAlias);
		// Both start at 0 and are overwritten only when an id pattern below matches. For example,
		// a single adjustment whose id is neither 327 nor 328 stores {0, 0}.
		int angle = 0;
		int thickness = 0;
		if (ShapeHost.Definition.Adjustments.Count > 0)
		{
			int count = ShapeHost.Definition.Adjustments.Count;
			// With one adjustment, id 327 gives the first value with 5400 as the second, and id
			// 328 gives the second value with 11796480 as the first.
			if (count == 1)
			{
				if (((AdjustValue2)ShapeHost.Definition.Adjustments[0]).GetId() == 327)
				{
					angle = Convert.ToInt32(((AdjustValue2)ShapeHost.Definition.Adjustments[0]).GetValue());
					thickness = 5400;
				}
				else if (((AdjustValue2)ShapeHost.Definition.Adjustments[0]).GetId() == 328)
				{
					angle = 11796480;
					thickness = Convert.ToInt32(((AdjustValue2)ShapeHost.Definition.Adjustments[0]).GetValue());
				}
			}
			else if (count == 2)
			{
				// With two adjustments the ordered id pair decides: (327, 328) takes both values,
				// (327, 329) takes index 0 with 5400, and (328, 329) takes index 0 as the second
				// value with 11796480 as the first. Any other pair stays {0, 0}.
				if (((AdjustValue2)ShapeHost.Definition.Adjustments[0]).GetId() == 327)
				{
					if (((AdjustValue2)ShapeHost.Definition.Adjustments[1]).GetId() == 328)
					{
						angle = Convert.ToInt32(((AdjustValue2)ShapeHost.Definition.Adjustments[0]).GetValue());
						thickness = Convert.ToInt32(((AdjustValue2)ShapeHost.Definition.Adjustments[1]).GetValue());
					}
					else if (((AdjustValue2)ShapeHost.Definition.Adjustments[1]).GetId() == 329)
					{
						angle = Convert.ToInt32(((AdjustValue2)ShapeHost.Definition.Adjustments[0]).GetValue());
						thickness = 5400;
					}
				}
				else if (((AdjustValue2)ShapeHost.Definition.Adjustments[0]).GetId() == 328)
				{
					if (((AdjustValue2)ShapeHost.Definition.Adjustments[1]).GetId() == 329)
					{
						angle = 11796480;
						thickness = Convert.ToInt32(((AdjustValue2)ShapeHost.Definition.Adjustments[0]).GetValue());
					}
				}
			}
			else
			{
				// With three or more adjustments their values are ignored and both defaults are
				// used.
				angle = 11796480;
				thickness = 5400;
			}
			this.adjustValues = new int[] { angle, thickness };
		}
		PathDefinition pathDefinition = new PathDefinition(Vertices, Segments, Guides, this.adjustValues, (ConnectionSite[])null, 21600, 21600, int.MinValue, int.MinValue, TextRectangles);
		// The fill colour is set before PresetShape is built, because its constructor reads
		// ForeColor, so an unset fill draws white.
		if (ShapeHost.GetFill().IsUnset())
		{
			ShapeHost.GetFill().ForeColor(Color.White);
		}
		PresetShape shape = new PresetShape(ShapeKind4.BlockArc, left, top, width, height, ShapeHost.GetLine().GetColor(), ShapeHost.GetLine().GetWidth(), ShapeHost.GetFill().ForeColor(), pathDefinition);
		// The rotation is set on the shape before Draw, so this draw uses it.
		shape.Rotation((float)ShapeHost.GetRotation());
		shape.Draw(Canvas2, ShapeHost, bounds);
	}

	static ShapeDrawer()
	{
		// These tables are built once and shared by all instances. Several Guides entries refer to
		// 327 and 328, the same ids Render matches.
		Vertices = new Point[]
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
		Segments = new ushort[]
		{
			41988,
			42244,
			24576,
			32768
		};
		TextRectangles = new Point[]
		{
			new Point(10800, -2147483633),
			new Point(-2147483636, -2147483635),
			new Point(10800, -2147483632),
			new Point(-2147483634, -2147483635)
		};
		Guides = new GuideDefinition[]
		{
			new GuideDefinition(16394, 10800, 327, 0),
			new GuideDefinition(16393, 10800, 327, 0),
			new GuideDefinition(8192, 1024, 10800, 0),
			new GuideDefinition(8192, 1025, 10800, 0),
			new GuideDefinition(32768, 21600, 0, 1026),
			new GuideDefinition(32768, 10800, 0, 328),
			new GuideDefinition(16384, 10800, 328, 0),
			new GuideDefinition(24586, 1029, 327, 0),
			new GuideDefinition(24585, 1029, 327, 0),
			new GuideDefinition(24586, 1035, 327, 0),
			new GuideDefinition(24585, 1035, 327, 0),
			new GuideDefinition(16386, 10800, 328, 0),
			new GuideDefinition(8192, 1033, 10800, 0),
			new GuideDefinition(8192, 1034, 10800, 0),
			new GuideDefinition(32768, 21600, 0, 1036),
			new GuideDefinition(8198, 1024, 21600, 0),
			new GuideDefinition(57350, 1024, 1030, 1029)
		};
	}
}
