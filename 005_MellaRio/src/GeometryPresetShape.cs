/*
 * Builds the outline of a horizontal double-headed arrow with a rectangular box across its middle,
 * as one 18-point closed polygon in a GraphicsPath. CreatePath reads up to four adjustment entries
 * from the shape's Shape.ᜮ.ᜀ list. It matches each entry by its ᜀ() id (327 to 330) to one of four
 * sizes and scales its ᜁ() value from a 21600-unit space onto the bounds. Sizes that no entry sets
 * take defaults derived from the bounds, and the four sizes then fix every vertex.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;


internal class GeometryPresetShape : ShapeRenderer6
{
	internal GeometryPresetShape(RenderContext2 context, Single x, Single y, ShapeStyle style) : base(context, x, y, style)
	{
	}

	
	
	/// <summary>
	/// Returns a new path on each call. Only the number of entries in Shape.ᜮ.ᜀ picks the branch
	/// below, so ids are compared at fixed positions rather than searched for.
	/// </summary>
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath path = new GraphicsPath();
		Single shaftHeight = 0f;
		float headHalfHeight = 0f;
		float headWidth = 0f;
		float boxWidth = 0f;
		float boxInset = 0f;
		float headInset = 0f;
		float headLength = 0f;
		float shaftInset = 0f;
		PointF[] points = new PointF[18];
		// A list with zero entries or more than four falls to the default branch, which ignores
		// every entry.
		Int32 count = Shape.ᜮ.ᜀ.Count;

		// Defaults for 216 x 216 bounds: box inset 55, head inset 216*5200/21600 = 52, head length
		// 26.3, shaft inset 81.93.
		float defaultBoxInset = bounds.Width * 0.25462964f;
		float defaultHeadInset = bounds.Height * 5200f / 21600f;
		float defaultHeadLength = bounds.Width * 2630f / 21600f;
		float defaultShaftInset = bounds.Height * 8193f / 21600f;

		switch (count)
		{
		case 1:
			{
				PathCommand2 first = (PathCommand2)Shape.ᜮ.ᜀ[0];
				boxInset = defaultBoxInset;
				headInset = defaultHeadInset;
				headLength = defaultHeadLength;
				shaftInset = defaultShaftInset;
				// With a single entry, ids 327, 328 and 329 each replace their own size. Any other
				// id, not only 330, replaces the shaft inset.
				if (first.ᜀ() == 327)
				{
					boxInset = bounds.Width * (Convert.ToSingle(first.ᜁ()) / 21600f);
				}
				else if (first.ᜀ() == 328)
				{
					headInset = bounds.Height * Convert.ToSingle(first.ᜁ()) / 21600f;
				}
				else if (first.ᜀ() == 329)
				{
					headLength = bounds.Width * Convert.ToSingle(first.ᜁ()) / 21600f;
				}
				else
				{
					shaftInset = bounds.Height * Convert.ToSingle(first.ᜁ()) / 21600f;
				}
				break;
			}
		case 2:
			{
				PathCommand2 first = (PathCommand2)Shape.ᜮ.ᜀ[0];
				PathCommand2 second = (PathCommand2)Shape.ᜮ.ᜀ[1];
				int firstId = first.ᜀ();
				int secondId = second.ᜀ();
				// Pairs are matched only in ascending id order. An unlisted or reversed pair
				// leaves all four sizes at their initial zero.
				if (firstId == 327 && secondId == 328)
				{
					boxInset = bounds.Width * (Convert.ToSingle(first.ᜁ()) / 21600f);
					headInset = bounds.Height * Convert.ToSingle(second.ᜁ()) / 21600f;
					headLength = defaultHeadLength;
					shaftInset = defaultShaftInset;
				}
				else if (firstId == 327 && secondId == 329)
				{
					boxInset = bounds.Width * (Convert.ToSingle(first.ᜁ()) / 21600f);
					headInset = defaultHeadInset;
					headLength = bounds.Width * Convert.ToSingle(second.ᜁ()) / 21600f;
					shaftInset = defaultShaftInset;
				}
				else if (firstId == 327 && secondId == 330)
				{
					boxInset = bounds.Width * (Convert.ToSingle(first.ᜁ()) / 21600f);
					headInset = defaultHeadInset;
					headLength = defaultHeadLength;
					shaftInset = bounds.Height * Convert.ToSingle(second.ᜁ()) / 21600f;
				}
				else if (firstId == 328 && secondId == 329)
				{
					boxInset = defaultBoxInset;
					headInset = bounds.Height * Convert.ToSingle(first.ᜁ()) / 21600f;
					headLength = bounds.Width * Convert.ToSingle(second.ᜁ()) / 21600f;
					shaftInset = defaultShaftInset;
				}
				else if (firstId == 328 && secondId == 330)
				{
					boxInset = defaultBoxInset;
					headInset = bounds.Height * Convert.ToSingle(first.ᜁ()) / 21600f;
					headLength = defaultHeadLength;
					shaftInset = bounds.Height * Convert.ToSingle(second.ᜁ()) / 21600f;
				}
				else if (firstId == 329 && secondId == 330)
				{
					boxInset = defaultBoxInset;
					headInset = defaultHeadInset;
					headLength = bounds.Width * Convert.ToSingle(first.ᜁ()) / 21600f;
					shaftInset = bounds.Height * Convert.ToSingle(second.ᜁ()) / 21600f;
				}
				break;
			}
		case 3:
			{
				PathCommand2 first = (PathCommand2)Shape.ᜮ.ᜀ[0];
				PathCommand2 second = (PathCommand2)Shape.ᜮ.ᜀ[1];
				PathCommand2 third = (PathCommand2)Shape.ᜮ.ᜀ[2];
				int firstId = first.ᜀ();
				int secondId = second.ᜀ();
				int thirdId = third.ᜀ();
				// The same ascending-order rule applies here. Any triple other than these four
				// leaves the sizes at zero.
				if (firstId == 327 && secondId == 328 && thirdId == 329)
				{
					boxInset = bounds.Width * (Convert.ToSingle(first.ᜁ()) / 21600f);
					headInset = bounds.Height * Convert.ToSingle(second.ᜁ()) / 21600f;
					headLength = bounds.Width * Convert.ToSingle(third.ᜁ()) / 21600f;
					shaftInset = defaultShaftInset;
				}
				else if (firstId == 327 && secondId == 329 && thirdId == 330)
				{
					boxInset = bounds.Width * (Convert.ToSingle(first.ᜁ()) / 21600f);
					headInset = defaultHeadInset;
					headLength = bounds.Width * Convert.ToSingle(second.ᜁ()) / 21600f;
					shaftInset = bounds.Height * Convert.ToSingle(third.ᜁ()) / 21600f;
				}
				else if (firstId == 328 && secondId == 329 && thirdId == 330)
				{
					boxInset = defaultBoxInset;
					headInset = bounds.Height * Convert.ToSingle(first.ᜁ()) / 21600f;
					headLength = bounds.Width * Convert.ToSingle(second.ᜁ()) / 21600f;
					shaftInset = bounds.Height * Convert.ToSingle(third.ᜁ()) / 21600f;
				}
				else if (firstId == 327 && secondId == 328 && thirdId == 330)
				{
					boxInset = bounds.Width * (Convert.ToSingle(first.ᜁ()) / 21600f);
					headInset = bounds.Height * Convert.ToSingle(second.ᜁ()) / 21600f;
					headLength = defaultHeadLength;
					shaftInset = bounds.Height * Convert.ToSingle(third.ᜁ()) / 21600f;
				}
				break;
			}
		case 4:
			// With four entries, ids are not checked. Positions 0 to 3 are taken as box inset,
			// head inset, head length and shaft inset, in that order.
			boxInset = bounds.Width * (Convert.ToSingle(((PathCommand2)Shape.ᜮ.ᜀ[0]).ᜁ()) / 21600f);
			headInset = bounds.Height * Convert.ToSingle(((PathCommand2)Shape.ᜮ.ᜀ[1]).ᜁ()) / 21600f;
			headLength = bounds.Width * Convert.ToSingle(((PathCommand2)Shape.ᜮ.ᜀ[2]).ᜁ()) / 21600f;
			shaftInset = bounds.Height * Convert.ToSingle(((PathCommand2)Shape.ᜮ.ᜀ[3]).ᜁ()) / 21600f;
			break;
		default:
			boxInset = defaultBoxInset;
			headInset = defaultHeadInset;
			headLength = defaultHeadLength;
			shaftInset = defaultShaftInset;
			break;
		}

		// Shaft height and box width shrink by their inset on both sides, and headHalfHeight is
		// measured from the vertical centre. With the 216 x 216 defaults: shaft 216 - 2*81.93 =
		// 52.14, head half-height 108 - 52 = 56, box width 216 - 2*55 = 106.
		shaftHeight = (float)bounds.Height - shaftInset * 2f;
		headHalfHeight = (float)bounds.Height / 2f - headInset;
		headWidth = headLength;
		boxWidth = (float)bounds.Width - boxInset * 2f;
		// Vertices 0 to 9 run from the left tip over the top of the left head, along the shaft
		// top, over the box top and on to the right tip. Vertices 10 to 17 come back along the
		// bottom in mirror order.
		points[0] = new PointF(bounds.X, bounds.Y + (float)bounds.Height / 2f);
		points[1] = new PointF(bounds.X + headWidth, bounds.Y + (float)bounds.Height / 2f - headHalfHeight);
		points[2] = new PointF(bounds.X + headWidth, bounds.Y + (float)bounds.Height / 2f - shaftHeight / 2f);
		// The box's left edge sits at X + boxInset, because (Width - boxWidth)/2 equals boxInset.
		// Its right edge adds boxWidth to that.
		points[3] = new PointF(bounds.X + ((Single)bounds.Width - boxWidth) / 2f, bounds.Y + (float)bounds.Height / 2f - shaftHeight / 2f);
		points[4] = new PointF(bounds.X + ((Single)bounds.Width - boxWidth) / 2f, bounds.Y);
		points[5] = new PointF(bounds.X + ((Single)bounds.Width - boxWidth) / 2f + boxWidth, bounds.Y);
		points[6] = new PointF(bounds.X + ((Single)bounds.Width - boxWidth) / 2f + boxWidth, bounds.Y + (float)bounds.Height / 2f - shaftHeight / 2f);
		points[7] = new PointF(bounds.X + bounds.Width - headWidth, bounds.Y + bounds.Height / 2f - shaftHeight / 2f);
		points[8] = new PointF(bounds.X + bounds.Width - headWidth, bounds.Y + bounds.Height / 2f - headHalfHeight);
		points[9] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
		points[10] = new PointF(bounds.X + bounds.Width - headWidth, bounds.Y + bounds.Height / 2f + headHalfHeight);
		points[11] = new PointF(bounds.X + bounds.Width - headWidth, bounds.Y + bounds.Height / 2f - shaftHeight / 2f + shaftHeight);
		points[12] = new PointF(bounds.X + ((Single)bounds.Width - boxWidth) / 2f + boxWidth, bounds.Y + bounds.Height / 2f - shaftHeight / 2f + shaftHeight);
		points[13] = new PointF(bounds.X + ((Single)bounds.Width - boxWidth) / 2f + boxWidth, bounds.Y + bounds.Height);
		points[14] = new PointF(bounds.X + ((float)bounds.Width - boxWidth) / 2f, bounds.Y + bounds.Height);
		points[15] = new PointF(bounds.X + ((float)bounds.Width - boxWidth) / 2f, bounds.Y + bounds.Height / 2f - shaftHeight / 2f + shaftHeight);
		points[16] = new PointF(bounds.X + headWidth, bounds.Y + bounds.Height / 2f - shaftHeight / 2f + shaftHeight);
		points[17] = new PointF(bounds.X + headWidth, bounds.Y + bounds.Height / 2f + headHalfHeight);
		// AddPolygon closes the figure from vertex 17 back to the left tip at vertex 0.
		path.AddPolygon(points);
		return path;
	}
}
