/*
 * Builds the closed outline of a bent arrow inside a bounding rectangle. The arrow has a leg along
 * one side, a turn along the top or bottom edge with optionally rounded outer and inner corners,
 * and a triangular head pointing back along the opposite side. CreateShapePath first derives five
 * sizes from the shorter side of the bounds, either from the first five entries of
 * hyperlink.values scaled by adjustScale or from fixed fractions. It then picks one of four
 * mirrored layouts by orientation and, within each, one of three corner styles by the two radii.
 * Every point is measured from the bounds passed in, and each call returns a new GraphicsPath
 * holding at most one figure.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CornerRoundedShape : ShapeBase
{
	internal CornerRoundedShape(IGraphicsCanvas targetCanvas, float left, float top, DrawingShape drawingShape) : base(targetCanvas, left, top, drawingShape)
	{
	}

	/// <summary>
	/// shaftWidth is the leg thickness, headHalfWidth is half the width of the arrowhead's base,
	/// and headLength is the head's depth. outerRadius rounds the outer corners of the turn, and
	/// turnHeight is the distance from the turn edge to the arrow tip.
	/// </summary>
	internal override GraphicsPath CreateShapePath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float shaftWidth = 0f;
		float headHalfWidth = 0f;
		float headLength = 0f;
		float outerRadius = 0f;
		float turnHeight = 0f;
		// All five sizes scale from the shorter side, so in a 200 x 100 frame they scale from 100.
		float shortSide = Math.Min(width, height);
		if (shape.hyperlink != null)
		{
			if (shape.hyperlink.values.Count > 4)
			{
				// Indexes 0 to 4 are all read, so a list with fewer than five entries falls back
				// to the defaults.
				shaftWidth = shortSide * (Convert.ToSingle(shape.hyperlink.values[0]) / adjustScale);
				headHalfWidth = shortSide * Convert.ToSingle(shape.hyperlink.values[1]) / adjustScale;
				headLength = shortSide * Convert.ToSingle(shape.hyperlink.values[2]) / adjustScale;
				outerRadius = shortSide * Convert.ToSingle(shape.hyperlink.values[3]) / adjustScale;
				// When the frame is taller than wide, shortSide is the width, and dividing by
				// adjustScale * width / height turns the fifth value into a share of the height:
				// shortSide * v / (adjustScale * width / height) = v * height / adjustScale.
				if (height > width)
				{
					turnHeight = shortSide * Convert.ToSingle(shape.hyperlink.values[4]) / (adjustScale * width / height);
				}
				else
				{
					turnHeight = shortSide * Convert.ToSingle(shape.hyperlink.values[4]) / adjustScale;
				}
			}
			else
			{
				// With these defaults, a 200 x 100 frame gives shaftWidth, headHalfWidth and
				// headLength of 25, outerRadius 42.665 and turnHeight 75.
				shaftWidth = shortSide * 0.25f;
				headHalfWidth = shortSide * 0.25f;
				headLength = shortSide * 0.25f;
				outerRadius = shortSide * 0.42665f;
				if (height > width)
				{
					// This equals the stored-value formula above with the fifth entry taken as
					// 75000, so the tip position follows the height of a tall frame.
					turnHeight = shortSide * (75000f / (adjustScale * (width / height)));
				}
				else
				{
					turnHeight = shortSide * 0.75f;
				}
			}
		}
		else
		{
			// These are the same defaults as in the list-too-short branch, used when there is no
			// hyperlink at all.
			shaftWidth = shortSide * 0.25f;
			headHalfWidth = shortSide * 0.25f;
			headLength = shortSide * 0.25f;
			outerRadius = shortSide * 0.42665f;
			if (height > width)
			{
				turnHeight = shortSide * (75000f / (adjustScale * (width / height)));
			}
			else
			{
				turnHeight = shortSide * 0.75f;
			}
		}
		// A zero head half-width flattens the head: the shaft becomes a quarter of the outline pen
		// width, and headLength is zeroed so the head's base and tip share the turn height.
		if (headHalfWidth == 0f)
		{
			shaftWidth = shape.Outline().GetWidth() / 4f;
			headLength = 0f;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		// overhang is how far the head reaches past each side of the shaft; with the defaults it
		// is 25 - 25 / 2 = 12.5. The outer shaft edge sits at width - overhang and the inner edge
		// at width - 2 * headHalfWidth + overhang, exactly shaftWidth apart.
		float overhang = headHalfWidth - shaftWidth / 2f;
		// bendX is where the straight turn edge meets the far outer arc: with the defaults it is
		// 200 - 42.665 - 12.5 = 144.835 from x. The arc's box starts outerRadius before it, so the
		// arc ends on the outer shaft edge.
		float bendX = x + (width - outerRadius - overhang);
		// With the defaults, innerRadius is 42.665 - 25 = 17.665. A shaft wider than outerRadius
		// makes it negative, which selects the square-inside style below.
		float innerRadius = outerRadius - shaftWidth;
		if (turnHeight == 0f)
		{
			innerRadius = 0f;
		}
		// In orientation 1 the leg is on the left, the turn runs along the top and the head is on
		// the right pointing down. Orientation 2 mirrors that top to bottom, 3 mirrors 2 left to
		// right, and 4 mirrors 1 left to right. Any other value adds no figure.
		switch (shape.orientation)
		{
		case 1:
		{
			// There are three corner styles: both radii positive, outerRadius zero, or outerRadius
			// positive with innerRadius not positive. A negative outerRadius matches none of the
			// tests and adds nothing.
			if (outerRadius > 0f && innerRadius > 0f)
			{
				// The outer top-left corner is a quarter arc from the left side at 180 degrees,
				// clockwise to the top edge.
				graphicsPath.AddArc(x, y, outerRadius * 2f, outerRadius * 2f, 180f, 90f);
				graphicsPath.AddLine(x + outerRadius, y, bendX, y);
				graphicsPath.AddArc(bendX - outerRadius, y, 2f * outerRadius, 2f * outerRadius, 270f, 90f);
				// The outline runs down the outer shaft edge to the head base at turnHeight -
				// headLength, out to the right edge, in to the tip at (width - headHalfWidth,
				// turnHeight), back to the base's left end, then in to the inner shaft edge.
				graphicsPath.AddLine(x + (width - overhang), y + outerRadius, x + (width - overhang), y + (turnHeight - headLength));
				graphicsPath.AddLine(x + (width - overhang), y + (turnHeight - headLength), x + width, y + (turnHeight - headLength));
				graphicsPath.AddLine(x + width, y + (turnHeight - headLength), x + (width - headHalfWidth), y + turnHeight);
				graphicsPath.AddLine(x + (width - headHalfWidth), y + turnHeight, x + width - 2f * headHalfWidth, y + (turnHeight - headLength));
				graphicsPath.AddLine(x + width - 2f * headHalfWidth, y + (turnHeight - headLength), x + (width - 2f * headHalfWidth) + overhang, y + (turnHeight - headLength));
				// The inner shaft edge stops shaftWidth + innerRadius below the top, where the
				// inner arc takes over.
				graphicsPath.AddLine(x + (width - 2f * headHalfWidth) + overhang, y + (turnHeight - headLength), x + (width - 2f * headHalfWidth) + overhang, y + (shaftWidth + innerRadius));
				// The negative sweeps trace the inner corners counterclockwise, right corner
				// first, because the outline is heading back toward the leg. AddArc joins each arc
				// to the previous point with a straight line, and that line forms the inner top
				// edge.
				graphicsPath.AddArc(bendX - innerRadius, y + shaftWidth, 2f * innerRadius, 2f * innerRadius, 0f, -90f);
				graphicsPath.AddArc(x + shaftWidth, y + shaftWidth, 2f * innerRadius, 2f * innerRadius, 270f, -90f);
				// The outline goes down the inner leg edge, across the leg's foot and up the left
				// side, ending at the point where the first arc began.
				graphicsPath.AddLine(x + shaftWidth, y + outerRadius, x + shaftWidth, y + height);
				graphicsPath.AddLine(x + shaftWidth, y + height, x, y + height);
				graphicsPath.AddLine(x, y + height, x, y + outerRadius);
			}
			else if (outerRadius == 0f)
			{
				// Square corners give the same outline with each arc replaced by its corner point.
				// The tip at width - (shaftWidth / 2 + overhang) equals width - headHalfWidth,
				// because overhang = headHalfWidth - shaftWidth / 2.
				graphicsPath.AddLine(x, y, x + width - overhang, y);
				graphicsPath.AddLine(x + width - overhang, y, x + width - overhang, y + turnHeight - headLength);
				graphicsPath.AddLine(x + width - overhang, y + turnHeight - headLength, x + width, y + turnHeight - headLength);
				graphicsPath.AddLine(x + width, y + turnHeight - headLength, x + width - (shaftWidth / 2f + overhang), y + turnHeight);
				graphicsPath.AddLine(x + width - (shaftWidth / 2f + overhang), y + turnHeight, x + width - 2f * headHalfWidth, y + turnHeight - headLength);
				graphicsPath.AddLine(x + width - 2f * headHalfWidth, y + turnHeight - headLength, x + width - 2f * headHalfWidth + overhang, y + turnHeight - headLength);
				graphicsPath.AddLine(x + width - 2f * headHalfWidth + overhang, y + turnHeight - headLength, x + width - 2f * headHalfWidth + overhang, y + shaftWidth);
				graphicsPath.AddLine(x + width - 2f * headHalfWidth + overhang, y + shaftWidth, x + shaftWidth, y + shaftWidth);
				graphicsPath.AddLine(x + shaftWidth, y + shaftWidth, x + shaftWidth, y + height);
				graphicsPath.AddLine(x + shaftWidth, y + height, x, y + height);
				graphicsPath.AddLine(x, y + height, x, y);
			}
			else if (outerRadius > 0f && innerRadius <= 0f)
			{
				// This branch is reached when shaftWidth is at least outerRadius or turnHeight is
				// zero. The outer corners stay rounded, and the inner edges meet at a right angle
				// at y + shaftWidth.
				graphicsPath.AddArc(x, y, outerRadius * 2f, outerRadius * 2f, 180f, 90f);
				graphicsPath.AddLine(x + outerRadius, y, bendX, y);
				graphicsPath.AddArc(bendX - outerRadius, y, 2f * outerRadius, 2f * outerRadius, 270f, 90f);
				graphicsPath.AddLine(x + (width - overhang), y + outerRadius, x + (width - overhang), y + (turnHeight - headLength));
				graphicsPath.AddLine(x + (width - overhang), y + (turnHeight - headLength), x + width, y + (turnHeight - headLength));
				graphicsPath.AddLine(x + width, y + (turnHeight - headLength), x + (width - headHalfWidth), y + turnHeight);
				graphicsPath.AddLine(x + (width - headHalfWidth), y + turnHeight, x + width - 2f * headHalfWidth, y + (turnHeight - headLength));
				graphicsPath.AddLine(x + width - 2f * headHalfWidth, y + (turnHeight - headLength), x + (width - 2f * headHalfWidth) + overhang, y + (turnHeight - headLength));
				graphicsPath.AddLine(x + width - 2f * headHalfWidth + overhang, y + (turnHeight - headLength), x + width - 2f * headHalfWidth + overhang, y + shaftWidth);
				graphicsPath.AddLine(x + width - 2f * headHalfWidth + overhang, y + shaftWidth, x + shaftWidth, y + shaftWidth);
				graphicsPath.AddLine(x + shaftWidth, y + shaftWidth, x + shaftWidth, y + height);
				graphicsPath.AddLine(x + shaftWidth, y + height, x, y + height);
				graphicsPath.AddLine(x, y + height, x, y + outerRadius);
			}
			break;
		}
		case 2:
		{
			// This follows the same sequence as orientation 1, with each y measured up from the
			// bottom, so the arc sweeps change sign: the outer left corner runs from 180 back to
			// 90 degrees.
			if (outerRadius > 0f && innerRadius > 0f)
			{
				graphicsPath.AddArc(x, y + height - 2f * outerRadius, outerRadius * 2f, outerRadius * 2f, 180f, -90f);
				graphicsPath.AddLine(x + outerRadius, y + height, bendX, y + height);
				graphicsPath.AddArc(bendX - outerRadius, y + height - 2f * outerRadius, 2f * outerRadius, 2f * outerRadius, 90f, -90f);
				graphicsPath.AddLine(x + (width - overhang), y + height - outerRadius, x + (width - overhang), y + height - (turnHeight - headLength));
				graphicsPath.AddLine(x + (width - overhang), y + height - (turnHeight - headLength), x + width, y + height - (turnHeight - headLength));
				graphicsPath.AddLine(x + width, y + height - (turnHeight - headLength), x + (width - headHalfWidth), y + height - turnHeight);
				graphicsPath.AddLine(x + (width - headHalfWidth), y + height - turnHeight, x + width - 2f * headHalfWidth, y + height - (turnHeight - headLength));
				graphicsPath.AddLine(x + width - 2f * headHalfWidth, y + height - (turnHeight - headLength), x + (width - 2f * headHalfWidth) + overhang, y + height - (turnHeight - headLength));
				graphicsPath.AddLine(x + (width - 2f * headHalfWidth) + overhang, y + height - (turnHeight - headLength), x + (width - 2f * headHalfWidth) + overhang, y + height - (shaftWidth + innerRadius));
				// Here the inner arcs sweep positively, right corner first, because the vertical
				// mirror reverses their direction.
				graphicsPath.AddArc(bendX - innerRadius, y + height - shaftWidth - 2f * innerRadius, 2f * innerRadius, 2f * innerRadius, 0f, 90f);
				graphicsPath.AddArc(x + shaftWidth, y + height - shaftWidth - 2f * innerRadius, 2f * innerRadius, 2f * innerRadius, 90f, 90f);
				graphicsPath.AddLine(x + shaftWidth, y + height - outerRadius, x + shaftWidth, y);
				graphicsPath.AddLine(x + shaftWidth, y, x, y);
				graphicsPath.AddLine(x, y, x, y + height - outerRadius);
			}
			else if (outerRadius == 0f)
			{
				// This is the square-cornered bottom turn; the tip is at y + height - turnHeight,
				// pointing up.
				graphicsPath.AddLine(x, y + height, x + width - overhang, y + height);
				graphicsPath.AddLine(x + width - overhang, y + height, x + width - overhang, y + height - turnHeight + headLength);
				graphicsPath.AddLine(x + width - overhang, y + height - turnHeight + headLength, x + width, y + height - turnHeight + headLength);
				graphicsPath.AddLine(x + width, y + height - turnHeight + headLength, x + width - (shaftWidth / 2f + overhang), y + height - turnHeight);
				graphicsPath.AddLine(x + width - (shaftWidth / 2f + overhang), y + height - turnHeight, x + width - 2f * headHalfWidth, y + height - turnHeight + headLength);
				graphicsPath.AddLine(x + width - 2f * headHalfWidth, y + height - turnHeight + headLength, x + width - 2f * headHalfWidth + overhang, y + height - turnHeight + headLength);
				graphicsPath.AddLine(x + width - 2f * headHalfWidth + overhang, y + height - turnHeight + headLength, x + width - 2f * headHalfWidth + overhang, y + height - shaftWidth);
				graphicsPath.AddLine(x + width - 2f * headHalfWidth + overhang, y + height - shaftWidth, x + shaftWidth, y + height - shaftWidth);
				graphicsPath.AddLine(x + shaftWidth, y + height - shaftWidth, x + shaftWidth, y);
				graphicsPath.AddLine(x + shaftWidth, y, x, y);
				graphicsPath.AddLine(x, y, x, y + height);
			}
			else if (outerRadius > 0f && innerRadius <= 0f)
			{
				// The bottom corners are rounded and the inner corner is square, with the inner
				// turn edge at y + height - shaftWidth.
				graphicsPath.AddArc(x, y + height - 2f * outerRadius, outerRadius * 2f, outerRadius * 2f, 180f, -90f);
				graphicsPath.AddLine(x + outerRadius, y + height, bendX, y + height);
				graphicsPath.AddArc(bendX - outerRadius, y + height - 2f * outerRadius, 2f * outerRadius, 2f * outerRadius, 90f, -90f);
				graphicsPath.AddLine(x + (width - overhang), y + height - outerRadius, x + (width - overhang), y + height - (turnHeight - headLength));
				graphicsPath.AddLine(x + (width - overhang), y + height - (turnHeight - headLength), x + width, y + height - (turnHeight - headLength));
				graphicsPath.AddLine(x + width, y + height - (turnHeight - headLength), x + (width - headHalfWidth), y + height - turnHeight);
				graphicsPath.AddLine(x + (width - headHalfWidth), y + height - turnHeight, x + width - 2f * headHalfWidth, y + height - (turnHeight - headLength));
				graphicsPath.AddLine(x + width - 2f * headHalfWidth, y + height - (turnHeight - headLength), x + (width - 2f * headHalfWidth) + overhang, y + height - (turnHeight - headLength));
				graphicsPath.AddLine(x + width - 2f * headHalfWidth + overhang, y + height - (turnHeight - headLength), x + width - 2f * headHalfWidth + overhang, y + height - shaftWidth);
				graphicsPath.AddLine(x + width - 2f * headHalfWidth + overhang, y + height - shaftWidth, x + shaftWidth, y + height - shaftWidth);
				graphicsPath.AddLine(x + shaftWidth, y + height - shaftWidth, x + shaftWidth, y);
				graphicsPath.AddLine(x + shaftWidth, y, x, y);
				graphicsPath.AddLine(x, y, x, y + height - outerRadius);
			}
			break;
		}
		case 3:
		{
			// This mirrors orientation 2 about the vertical centre: the outline starts at the
			// outer bottom-right corner, and the head sits on the left with its tip at x +
			// headHalfWidth.
			if (outerRadius > 0f && innerRadius > 0f)
			{
				graphicsPath.AddArc(x + width - 2f * outerRadius, y + height - 2f * outerRadius, outerRadius * 2f, outerRadius * 2f, 0f, 90f);
				// This edge ends where the left-hand arc begins, overhang + outerRadius in from
				// the left edge of the bounds.
				graphicsPath.AddLine(x + width - outerRadius, y + height, x + overhang + outerRadius, y + height);
				graphicsPath.AddArc(x + overhang, y + height - 2f * outerRadius, 2f * outerRadius, 2f * outerRadius, 90f, 90f);
				// x + width - (width - overhang) reduces to x + overhang, the outer shaft edge.
				// The same pattern in the next lines gives x + headHalfWidth, x + 2 *
				// headHalfWidth and x + 2 * headHalfWidth - overhang.
				graphicsPath.AddLine(x + width - (width - overhang), y + height - outerRadius, x + width - (width - overhang), y + height - (turnHeight - headLength));
				graphicsPath.AddLine(x + width - (width - overhang), y + height - (turnHeight - headLength), x, y + height - (turnHeight - headLength));
				graphicsPath.AddLine(x, y + height - (turnHeight - headLength), x + width - (width - headHalfWidth), y + height - turnHeight);
				graphicsPath.AddLine(x + width - (width - headHalfWidth), y + height - turnHeight, x + width - (width - 2f * headHalfWidth), y + height - (turnHeight - headLength));
				graphicsPath.AddLine(x + width - (width - 2f * headHalfWidth), y + height - (turnHeight - headLength), x + width - (width - 2f * headHalfWidth + overhang), y + height - (turnHeight - headLength));
				graphicsPath.AddLine(x + width - (width - 2f * headHalfWidth + overhang), y + height - (turnHeight - headLength), x + width - (width - 2f * headHalfWidth + overhang), y + height - (shaftWidth + innerRadius));
				// x + shaftWidth + overhang equals the inner shaft edge x + 2 * headHalfWidth -
				// overhang, so the left inner arc starts on that edge.
				graphicsPath.AddArc(x + shaftWidth + overhang, y + height - shaftWidth - 2f * innerRadius, 2f * innerRadius, 2f * innerRadius, 180f, -90f);
				// This is x + width - shaftWidth - 2 * innerRadius, since innerRadius is positive
				// in this branch and still equals outerRadius - shaftWidth.
				graphicsPath.AddArc(x + width - shaftWidth - 2f * (outerRadius - shaftWidth), y + height - shaftWidth - 2f * innerRadius, 2f * innerRadius, 2f * innerRadius, 90f, -90f);
				graphicsPath.AddLine(x + width - shaftWidth, y + height - outerRadius, x + width - shaftWidth, y);
				graphicsPath.AddLine(x + width - shaftWidth, y, x + width, y);
				graphicsPath.AddLine(x + width, y, x + width, y + height - outerRadius);
			}
			else if (outerRadius == 0f)
			{
				// With square corners, the leg runs up the right side and the head points up on
				// the left.
				graphicsPath.AddLine(x + width, y + height, x + overhang, y + height);
				graphicsPath.AddLine(x + overhang, y + height, x + overhang, y + height - turnHeight + headLength);
				graphicsPath.AddLine(x + overhang, y + height - turnHeight + headLength, x, y + height - turnHeight + headLength);
				graphicsPath.AddLine(x, y + height - turnHeight + headLength, x + (shaftWidth / 2f + overhang), y + height - turnHeight);
				graphicsPath.AddLine(x + (shaftWidth / 2f + overhang), y + height - turnHeight, x + 2f * headHalfWidth, y + height - turnHeight + headLength);
				graphicsPath.AddLine(x + 2f * headHalfWidth, y + height - turnHeight + headLength, x + 2f * headHalfWidth - overhang, y + height - turnHeight + headLength);
				graphicsPath.AddLine(x + 2f * headHalfWidth - overhang, y + height - turnHeight + headLength, x + 2f * headHalfWidth - overhang, y + height - shaftWidth);
				graphicsPath.AddLine(x + 2f * headHalfWidth - overhang, y + height - shaftWidth, x + width - shaftWidth, y + height - shaftWidth);
				graphicsPath.AddLine(x + width - shaftWidth, y + height - shaftWidth, x + width - shaftWidth, y);
				graphicsPath.AddLine(x + width - shaftWidth, y, x + width, y);
				graphicsPath.AddLine(x + width, y, x + width, y + height);
			}
			else if (outerRadius > 0f && innerRadius <= 0f)
			{
				// The bottom outer corners are rounded and the inner corner is square, with the
				// points already reduced to x + overhang and x + headHalfWidth.
				graphicsPath.AddArc(x + width - 2f * outerRadius, y + height - 2f * outerRadius, outerRadius * 2f, outerRadius * 2f, 0f, 90f);
				graphicsPath.AddLine(x + width - outerRadius, y + height, x + overhang + outerRadius, y + height);
				graphicsPath.AddArc(x + overhang, y + height - 2f * outerRadius, 2f * outerRadius, 2f * outerRadius, 90f, 90f);
				graphicsPath.AddLine(x + overhang, y + height - outerRadius, x + overhang, y + height - (turnHeight - headLength));
				graphicsPath.AddLine(x + overhang, y + height - (turnHeight - headLength), x, y + height - (turnHeight - headLength));
				graphicsPath.AddLine(x, y + height - (turnHeight - headLength), x + headHalfWidth, y + height - turnHeight);
				graphicsPath.AddLine(x + headHalfWidth, y + height - turnHeight, x + 2f * headHalfWidth, y + height - (turnHeight - headLength));
				graphicsPath.AddLine(x + 2f * headHalfWidth, y + height - (turnHeight - headLength), x + 2f * headHalfWidth - overhang, y + height - (turnHeight - headLength));
				graphicsPath.AddLine(x + 2f * headHalfWidth - overhang, y + height - (turnHeight - headLength), x + 2f * headHalfWidth - overhang, y + height - shaftWidth);
				graphicsPath.AddLine(x + 2f * headHalfWidth - overhang, y + height - shaftWidth, x + width - shaftWidth, y + height - shaftWidth);
				graphicsPath.AddLine(x + width - shaftWidth, y + height - shaftWidth, x + width - shaftWidth, y);
				graphicsPath.AddLine(x + width - shaftWidth, y, x + width, y);
				graphicsPath.AddLine(x + width, y, x + width, y + height - outerRadius);
			}
			break;
		}
		case 4:
		{
			// This mirrors orientation 1 about the vertical centre: the outline starts at the
			// outer top-right corner, with the head on the left pointing down.
			if (outerRadius > 0f && innerRadius > 0f)
			{
				graphicsPath.AddArc(x + width - 2f * outerRadius, y, outerRadius * 2f, outerRadius * 2f, 0f, -90f);
				graphicsPath.AddLine(x + width - outerRadius, y, x + overhang + outerRadius, y);
				graphicsPath.AddArc(x + overhang, y, 2f * outerRadius, 2f * outerRadius, 270f, -90f);
				graphicsPath.AddLine(x + width - (width - overhang), y + outerRadius, x + width - (width - overhang), y + (turnHeight - headLength));
				graphicsPath.AddLine(x + width - (width - overhang), y + (turnHeight - headLength), x, y + (turnHeight - headLength));
				graphicsPath.AddLine(x, y + (turnHeight - headLength), x + width - (width - headHalfWidth), y + turnHeight);
				graphicsPath.AddLine(x + width - (width - headHalfWidth), y + turnHeight, x + width - (width - 2f * headHalfWidth), y + (turnHeight - headLength));
				graphicsPath.AddLine(x + width - (width - 2f * headHalfWidth), y + (turnHeight - headLength), x + width - (width - 2f * headHalfWidth + overhang), y + (turnHeight - headLength));
				graphicsPath.AddLine(x + width - (width - 2f * headHalfWidth + overhang), y + (turnHeight - headLength), x + width - (width - 2f * headHalfWidth + overhang), y + (shaftWidth + innerRadius));
				// The inner arcs sweep clockwise here, left corner first, because the path runs
				// toward the right-hand leg.
				graphicsPath.AddArc(x + shaftWidth + overhang, y + shaftWidth, 2f * innerRadius, 2f * innerRadius, 180f, 90f);
				graphicsPath.AddArc(x + width - shaftWidth - 2f * innerRadius, y + shaftWidth, 2f * innerRadius, 2f * innerRadius, 270f, 90f);
				graphicsPath.AddLine(x + width - shaftWidth, y + outerRadius, x + width - shaftWidth, y + height);
				graphicsPath.AddLine(x + width - shaftWidth, y + height, x + width, y + height);
				graphicsPath.AddLine(x + width, y + height, x + width, y + outerRadius);
			}
			else if (outerRadius == 0f)
			{
				// With square corners, the top turn leads to a leg on the right that runs down to
				// the bottom.
				graphicsPath.AddLine(x + width, y, x + overhang, y);
				graphicsPath.AddLine(x + overhang, y, x + overhang, y + turnHeight - headLength);
				graphicsPath.AddLine(x + overhang, y + turnHeight - headLength, x, y + turnHeight - headLength);
				graphicsPath.AddLine(x, y + turnHeight - headLength, x + (shaftWidth / 2f + overhang), y + turnHeight);
				graphicsPath.AddLine(x + (shaftWidth / 2f + overhang), y + turnHeight, x + 2f * headHalfWidth, y + turnHeight - headLength);
				graphicsPath.AddLine(x + 2f * headHalfWidth, y + turnHeight - headLength, x + 2f * headHalfWidth - overhang, y + turnHeight - headLength);
				graphicsPath.AddLine(x + 2f * headHalfWidth - overhang, y + turnHeight - headLength, x + 2f * headHalfWidth - overhang, y + shaftWidth);
				graphicsPath.AddLine(x + 2f * headHalfWidth - overhang, y + shaftWidth, x + width - shaftWidth, y + shaftWidth);
				graphicsPath.AddLine(x + width - shaftWidth, y + shaftWidth, x + width - shaftWidth, y + height);
				graphicsPath.AddLine(x + width - shaftWidth, y + height, x + width, y + height);
				graphicsPath.AddLine(x + width, y + height, x + width, y);
			}
			else if (outerRadius > 0f && innerRadius <= 0f)
			{
				// The top outer corners are rounded and the inner corner is square, with the inner
				// turn edge at y + shaftWidth.
				graphicsPath.AddArc(x + width - 2f * outerRadius, y, outerRadius * 2f, outerRadius * 2f, 0f, -90f);
				graphicsPath.AddLine(x + width - outerRadius, y, x + overhang + outerRadius, y);
				graphicsPath.AddArc(x + overhang, y, 2f * outerRadius, 2f * outerRadius, 270f, -90f);
				graphicsPath.AddLine(x + overhang, y + outerRadius, x + overhang, y + (turnHeight - headLength));
				graphicsPath.AddLine(x + overhang, y + (turnHeight - headLength), x, y + (turnHeight - headLength));
				graphicsPath.AddLine(x, y + (turnHeight - headLength), x + headHalfWidth, y + turnHeight);
				graphicsPath.AddLine(x + headHalfWidth, y + turnHeight, x + 2f * headHalfWidth, y + (turnHeight - headLength));
				graphicsPath.AddLine(x + 2f * headHalfWidth, y + (turnHeight - headLength), x + 2f * headHalfWidth - overhang, y + (turnHeight - headLength));
				graphicsPath.AddLine(x + 2f * headHalfWidth - overhang, y + (turnHeight - headLength), x + 2f * headHalfWidth - overhang, y + shaftWidth);
				graphicsPath.AddLine(x + 2f * headHalfWidth - overhang, y + shaftWidth, x + width - shaftWidth, y + shaftWidth);
				graphicsPath.AddLine(x + width - shaftWidth, y + shaftWidth, x + width - shaftWidth, y + height);
				graphicsPath.AddLine(x + width - shaftWidth, y + height, x + width, y + height);
				graphicsPath.AddLine(x + width, y + height, x + width, y + outerRadius);
			}
			break;
		}
		}
		// CloseFigure adds the last edge back to the figure's starting point.
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
