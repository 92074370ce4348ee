/*
 * Builds the outline of a vertical double-headed arrow that crosses a full-width box, as one
 * 18-point polygon. CreatePath reads up to four adjustment guides from the shared
 * PresetCatalog.Guides list, divides each value by 21600 to get a fraction of the bounds, and uses
 * fixed fractions for any measurement not supplied. The four measurements (box top offset,
 * arrowhead side inset, arrowhead depth, shaft side inset) then place every vertex, with the lower
 * half mirroring the upper. The guides come from shared state rather than from parameters, so they
 * must be loaded before CreatePath runs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ArrowCalloutShape : ShapeBase
{
	internal ArrowCalloutShape(ShapeContext context, float width, float height, DiagramNode node) : base(context, width, height, node)
	{
	}

	/// <summary>
	/// Turns the four measurements into absolute vertices inside bounds. With 100x200 bounds and no
	/// guides, boxTop is about 50.93, headInset about 24.07, headHeight about 24.35 and shaftInset
	/// about 37.93.
	/// </summary>
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float shaftWidth = 0f;
		float headSpan = 0f;
		float headDepth = 0f;
		float boxHeight = 0f;
		float boxTop = 0f;
		float headInset = 0f;
		float headHeight = 0f;
		float shaftInset = 0f;
		// Eighteen vertices: nine for the right half of the outline and nine for the left.
		PointF[] points = new PointF[18];
		// The number of guides picks the branch; each branch then maps guide property ids to the
		// measurements they override.
		switch (PresetCatalog.Guides.Items.Count)
		{
		case 1:
		{
			// A single guide replaces one measurement. Ids 327, 328 and 329 map to boxTop,
			// headInset and headHeight, and any other id falls to shaftInset.
			int firstCode = ((ShapeGuide)PresetCatalog.Guides.Items[0]).GetPropertyId();
			if (firstCode == 327)
			{
				boxTop = bounds.Height * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).GetValue()) / 21600f);
				headInset = bounds.Width * 5200f / 21600f;
				headHeight = bounds.Height * 2630f / 21600f;
				shaftInset = bounds.Width * 8193f / 21600f;
			}
			else if (firstCode == 328)
			{
				boxTop = bounds.Height * 0.25462964f;
				headInset = bounds.Width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).GetValue()) / 21600f;
				headHeight = bounds.Height * 2630f / 21600f;
				shaftInset = bounds.Width * 8193f / 21600f;
			}
			else if (firstCode == 329)
			{
				boxTop = bounds.Height * 0.25462964f;
				headInset = bounds.Width * 5200f / 21600f;
				headHeight = bounds.Height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).GetValue()) / 21600f;
				shaftInset = bounds.Width * 8193f / 21600f;
			}
			else
			{
				boxTop = bounds.Height * 0.25462964f;
				headInset = bounds.Width * 5200f / 21600f;
				headHeight = bounds.Height * 2630f / 21600f;
				shaftInset = bounds.Width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).GetValue()) / 21600f;
			}
			break;
		}
		case 2:
		{
			int firstCode = ((ShapeGuide)PresetCatalog.Guides.Items[0]).GetPropertyId();
			int secondCode = ((ShapeGuide)PresetCatalog.Guides.Items[1]).GetPropertyId();
			// Pairs are matched only in ascending id order. An unmatched pair sets nothing, which
			// leaves all four measurements at zero.
			if (firstCode == 327 && secondCode == 328)
			{
				boxTop = bounds.Height * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).GetValue()) / 21600f);
				headInset = bounds.Width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).GetValue()) / 21600f;
				headHeight = bounds.Height * 2630f / 21600f;
				shaftInset = bounds.Width * 8193f / 21600f;
			}
			else if (firstCode == 327 && secondCode == 329)
			{
				boxTop = bounds.Height * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).GetValue()) / 21600f);
				headInset = bounds.Width * 5200f / 21600f;
				headHeight = bounds.Height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).GetValue()) / 21600f;
				shaftInset = bounds.Width * 8193f / 21600f;
			}
			else if (firstCode == 327 && secondCode == 330)
			{
				boxTop = bounds.Height * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).GetValue()) / 21600f);
				headInset = bounds.Width * 5200f / 21600f;
				headHeight = bounds.Height * 2630f / 21600f;
				shaftInset = bounds.Width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).GetValue()) / 21600f;
			}
			else if (firstCode == 328 && secondCode == 329)
			{
				boxTop = bounds.Height * 0.25462964f;
				headInset = bounds.Width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).GetValue()) / 21600f;
				headHeight = bounds.Height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).GetValue()) / 21600f;
				shaftInset = bounds.Width * 8193f / 21600f;
			}
			else if (firstCode == 328 && secondCode == 330)
			{
				boxTop = bounds.Height * 0.25462964f;
				headInset = bounds.Width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).GetValue()) / 21600f;
				headHeight = bounds.Height * 2630f / 21600f;
				shaftInset = bounds.Width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).GetValue()) / 21600f;
			}
			else if (firstCode == 329 && secondCode == 330)
			{
				boxTop = bounds.Height * 0.25462964f;
				headInset = bounds.Width * 5200f / 21600f;
				headHeight = bounds.Height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).GetValue()) / 21600f;
				shaftInset = bounds.Width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).GetValue()) / 21600f;
			}
			break;
		}
		case 3:
		{
			// As with pairs, only the four ascending triples are recognised; any other triple
			// leaves the measurements at zero.
			int firstCode = ((ShapeGuide)PresetCatalog.Guides.Items[0]).GetPropertyId();
			int secondCode = ((ShapeGuide)PresetCatalog.Guides.Items[1]).GetPropertyId();
			int thirdCode = ((ShapeGuide)PresetCatalog.Guides.Items[2]).GetPropertyId();
			if (firstCode == 327 && secondCode == 328 && thirdCode == 329)
			{
				boxTop = bounds.Height * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).GetValue()) / 21600f);
				headInset = bounds.Width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).GetValue()) / 21600f;
				headHeight = bounds.Height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[2]).GetValue()) / 21600f;
				shaftInset = bounds.Width * 8193f / 21600f;
			}
			else if (firstCode == 327 && secondCode == 329 && thirdCode == 330)
			{
				boxTop = bounds.Height * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).GetValue()) / 21600f);
				headInset = bounds.Width * 5200f / 21600f;
				headHeight = bounds.Height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).GetValue()) / 21600f;
				shaftInset = bounds.Width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[2]).GetValue()) / 21600f;
			}
			else if (firstCode == 328 && secondCode == 329 && thirdCode == 330)
			{
				boxTop = bounds.Height * 0.25462964f;
				headInset = bounds.Width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).GetValue()) / 21600f;
				headHeight = bounds.Height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).GetValue()) / 21600f;
				shaftInset = bounds.Width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[2]).GetValue()) / 21600f;
			}
			else if (firstCode == 327 && secondCode == 328 && thirdCode == 330)
			{
				boxTop = bounds.Height * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).GetValue()) / 21600f);
				headInset = bounds.Width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).GetValue()) / 21600f;
				headHeight = bounds.Height * 2630f / 21600f;
				shaftInset = bounds.Width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[2]).GetValue()) / 21600f;
			}
			break;
		}
		case 4:
			// With four guides the values are taken by position, and their ids are not checked.
			boxTop = bounds.Height * (Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[0]).GetValue()) / 21600f);
			headInset = bounds.Width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[1]).GetValue()) / 21600f;
			headHeight = bounds.Height * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[2]).GetValue()) / 21600f;
			shaftInset = bounds.Width * Convert.ToSingle(((ShapeGuide)PresetCatalog.Guides.Items[3]).GetValue()) / 21600f;
			break;
		default:
			// Zero guides, or more than four, give the fixed default shape.
			boxTop = bounds.Height * 0.25462964f;
			headInset = bounds.Width * 5200f / 21600f;
			headHeight = bounds.Height * 2630f / 21600f;
			shaftInset = bounds.Width * 8193f / 21600f;
			break;
		}
		// The shaft is centred, so both of its sides are shaftInset from the edges. With width
		// 21600 and the default inset 8193, shaftWidth is 5214, and the right shaft edge lands at
		// 10800 + 2607 = 13407.
		shaftWidth = bounds.Width - shaftInset * 2f;
		// headInset + headSpan equals the horizontal centre. The left shaft edge at 170 relies on
		// this.
		headSpan = bounds.Width / 2f - headInset;
		headDepth = headHeight;
		// The box is symmetric: it begins boxTop below the top and ends boxTop above the bottom. A
		// boxTop above half the height makes boxHeight negative.
		boxHeight = bounds.Height - boxTop * 2f;
		// The walk starts at the top tip, goes down the right side through the head, shaft and box
		// to the bottom tip, then back up the left side.
		points[0] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
		points[1] = new PointF(bounds.X + bounds.Width - headInset, bounds.Y + headDepth);
		points[2] = new PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + headDepth);
		points[3] = new PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + boxTop);
		points[4] = new PointF(bounds.X + bounds.Width, bounds.Y + boxTop);
		points[5] = new PointF(bounds.X + bounds.Width, bounds.Y + boxTop + boxHeight);
		points[6] = new PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + boxTop + boxHeight);
		// boxTop + boxHeight + boxTop equals bounds.Height, so the base of the lower head sits
		// headDepth above the bottom and mirrors the upper head.
		points[7] = new PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + boxTop + boxHeight + boxTop - headDepth);
		points[8] = new PointF(bounds.X + bounds.Width - headInset, bounds.Y + boxTop + boxHeight + boxTop - headDepth);
		points[9] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height);
		points[10] = new PointF(bounds.X + headInset, bounds.Y + boxTop + boxHeight + boxTop - headDepth);
		// This x works out to bounds.X + shaftInset, matching the left shaft edge used at 174.
		points[11] = new PointF(bounds.X + headInset + headSpan - shaftWidth / 2f, bounds.Y + boxTop + boxHeight + boxTop - headDepth);
		points[12] = new PointF(bounds.X + headInset + headSpan - shaftWidth / 2f, bounds.Y + boxTop + boxHeight);
		points[13] = new PointF(bounds.X, bounds.Y + boxTop + boxHeight);
		points[14] = new PointF(bounds.X, bounds.Y + boxTop);
		points[15] = new PointF(bounds.X + shaftInset, bounds.Y + boxTop);
		points[16] = new PointF(bounds.X + shaftInset, bounds.Y + headDepth);
		points[17] = new PointF(bounds.X + headInset, bounds.Y + headDepth);
		// AddPolygon closes the figure from points[17] back to the top tip.
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
