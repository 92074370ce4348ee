/*
 * Estimates the rectangle a drawn line shape covers, including its end decorations, by collecting
 * candidate points and passing them to ComputeBoundingBox. It starts from the four corners of the
 * shape's rectangle. Unless line.ajfp() is true, it then adds outline points for the begin cap and
 * the end cap. Cap length and width scale with the line width, and ComputeIntersectionPoints
 * supplies the cap outline points. shape.appj picks which corner the line begins at: values 1 to 4
 * are handled, and any other value is treated like 1. The end-cap half mirrors the begin-cap half,
 * using the opposite corner.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct DrawingHelper
{
	internal static RectangleF ComputeBounds(ShapeStyle shape)
	{
		// The line style supplies the line width and the kind and size of both caps.
		LineStyle6 line = shape.apqt();
		// The corners go in first, so the collected points cover the rectangle whether or not the
		// caps add more.
		ArrayList points = new ArrayList();
		points.Add(new PointF(shape.apqn(), shape.apqo()));
		points.Add(new PointF(shape.apqn(), shape.apqr().Bottom));
		points.Add(new PointF(shape.apqr().Right, shape.apqo()));
		points.Add(new PointF(shape.apqr().Right, shape.apqr().Bottom));
		// When ajfp() is true the caps are ignored and the bounds come from the corners alone.
		if (line.ajfp())
		{
			return ComputeBoundingBox(ToPointArray(points));
		}

		float lineWidth = (float)line.ajfw();
		float beginWidth = 0f;
		float beginLength = 0f;
		// Any size other than Small, Medium or Large leaves the begin length at zero.
		switch (line.ajfy())
		{
		case Alignment4.Small:
			beginLength = 3f * lineWidth;
			break;
		case Alignment4.Medium:
			beginLength = 4f * lineWidth;
			break;
		case Alignment4.Large:
			beginLength = 6f * lineWidth;
			break;
		}
		switch (line.ajfq())
		{
		case CapSide.Small:
			beginWidth = 5f * lineWidth;
			break;
		case CapSide.Medium:
			beginWidth = 4f * lineWidth;
			break;
		case CapSide.Large:
			beginWidth = 6f * lineWidth;
			break;
		}
		// Arrow caps grow by 2 line widths in both directions; with lineWidth 2 and Medium sizes,
		// the length goes from 8 to 12 and the width from 8 to 12.
		if (line.ajfx() == AnchorSide.Arrow)
		{
			beginWidth += 2f * lineWidth;
			beginLength += 2f * lineWidth;
		}

		// The cap is pushed along the rectangle's diagonal. With apqk() 30 and apql() 40 the
		// diagonal is 50, so a length of 12 gives offsets of 7.2 and 9.6. When both are zero, the
		// double division yields NaN rather than throwing.
		double diagonal = Math.Sqrt(Math.Pow((double)shape.apqk(), 2.0) + Math.Pow((double)shape.apql(), 2.0));
		double beginOffsetX = 0.0;
		double beginOffsetY = 0.0;
		// Only these three kinds move the tip inward; every other kind leaves the offsets at zero,
		// so the tip sits on the corner.
		switch (line.ajfx())
		{
		case AnchorSide.Triangle:
		case AnchorSide.Stealth:
		case AnchorSide.Arrow:
			beginOffsetX = shape.apqk() * beginLength / diagonal;
			beginOffsetY = shape.apql() * beginLength / diagonal;
			break;
		}

		double beginTipX;
		// For appj 1 or 2 the begin tip is measured from the apqn() edge, otherwise back from
		// Right; Y likewise uses apqo() for 1 or 4, otherwise Bottom.
		if (shape.appj == 1 || shape.appj == 2)
		{
			beginTipX = shape.apqn() + beginOffsetX;
		}
		else
		{
			beginTipX = shape.apqr().Right - beginOffsetX;
		}
		double beginTipY;
		if (shape.appj == 1 || shape.appj == 4)
		{
			beginTipY = shape.apqo() + beginOffsetY;
		}
		else
		{
			beginTipY = shape.apqr().Bottom - beginOffsetY;
		}

		double beginStartX;
		double beginStartY;
		double beginEndX;
		double beginEndY;
		// Picks the begin corner and the diagonally opposite corner that sets the line's
		// direction.
		switch (shape.appj)
		{
		case 1:
			beginStartX = shape.apqr().X;
			beginStartY = shape.apqr().Y;
			beginEndX = shape.apqr().Right;
			beginEndY = shape.apqr().Bottom;
			break;
		case 2:
			beginStartX = shape.apqr().X;
			beginStartY = shape.apqr().Bottom;
			beginEndX = shape.apqr().Right;
			beginEndY = shape.apqr().Y;
			break;
		case 3:
			beginStartX = shape.apqr().Right;
			beginStartY = shape.apqr().Bottom;
			beginEndX = shape.apqr().X;
			beginEndY = shape.apqr().Y;
			break;
		case 4:
			beginStartX = shape.apqr().Right;
			beginStartY = shape.apqr().Y;
			beginEndX = shape.apqr().X;
			beginEndY = shape.apqr().Bottom;
			break;
		default:
			beginStartX = shape.apqr().X;
			beginStartY = shape.apqr().Y;
			beginEndX = shape.apqr().Right;
			beginEndY = shape.apqr().Bottom;
			break;
		}

		double beginArrowWidth = beginWidth;
		PointF[] beginPoints;
		// With no begin cap, the tip collapses onto the start corner and the line width replaces
		// the cap width, so only the stroke's own thickness is covered.
		if (line.ajfx() != AnchorSide.None)
		{
			beginPoints = ComputeIntersectionPoints(beginStartX, beginStartY, beginTipX, beginTipY, beginArrowWidth, beginEndX, beginEndY);
		}
		else
		{
			beginPoints = ComputeIntersectionPoints(beginStartX, beginStartY, beginStartX, beginStartY, (double)lineWidth, beginEndX, beginEndY);
		}
		points.AddRange(beginPoints);

		// The diamond reaches back past the start corner by half the cap length along the
		// diagonal, outside the rectangle, so its outermost point is added.
		if (line.ajfx() == AnchorSide.Diamond)
		{
			double halfLength = beginLength / 2f;
			beginOffsetX = shape.apqk() * halfLength / diagonal;
			beginOffsetY = shape.apql() * halfLength / diagonal;
			double diamondX;
			if (shape.appj == 1 || shape.appj == 2)
			{
				diamondX = shape.apqn() - beginOffsetX;
			}
			else
			{
				diamondX = shape.apqr().Right + beginOffsetX;
			}
			double diamondY;
			if (shape.appj == 1 || shape.appj == 4)
			{
				diamondY = shape.apqo() - beginOffsetY;
			}
			else
			{
				diamondY = shape.apqr().Bottom + beginOffsetY;
			}
			points.Add(new PointF((float)diamondX, (float)diamondY));
		}
		else if (line.ajfx() == AnchorSide.Oval)
		{
			double halfLength = beginLength / 2f;
			beginOffsetX = shape.apqk() * halfLength / diagonal;
			beginOffsetY = shape.apql() * halfLength / diagonal;
			double ovalX;
			if (shape.appj == 1 || shape.appj == 2)
			{
				ovalX = shape.apqn() - beginOffsetX;
			}
			else
			{
				ovalX = shape.apqr().Right + beginOffsetX;
			}
			double ovalY;
			if (shape.appj == 1 || shape.appj == 4)
			{
				ovalY = shape.apqo() - beginOffsetY;
			}
			else
			{
				ovalY = shape.apqr().Bottom + beginOffsetY;
			}
			points.Add(new PointF((float)ovalX, (float)ovalY));
		}

		// The end cap reads its sizes from ajgb and ajga, and its kind from ajfz.
		float endWidth = 0f;
		float endLength = 0f;
		switch (line.ajgb())
		{
		case Alignment4.Small:
			endLength = 3f * lineWidth;
			break;
		case Alignment4.Medium:
			endLength = 4f * lineWidth;
			break;
		case Alignment4.Large:
			endLength = 6f * lineWidth;
			break;
		}
		switch (line.ajga())
		{
		case CapSide.Small:
			endWidth = 3f * lineWidth;
			break;
		case CapSide.Medium:
			endWidth = 4f * lineWidth;
			break;
		case CapSide.Large:
			endWidth = 6f * lineWidth;
			break;
		}
		if (line.ajfz() == AnchorSide.Arrow)
		{
			endWidth += 2f * lineWidth;
			endLength += 2f * lineWidth;
		}

		double endDiagonal = Math.Sqrt(Math.Pow((double)shape.apqk(), 2.0) + Math.Pow((double)shape.apql(), 2.0));
		double endOffsetX = 0.0;
		double endOffsetY = 0.0;
		switch (line.ajfz())
		{
		case AnchorSide.Triangle:
		case AnchorSide.Stealth:
		case AnchorSide.Arrow:
			endOffsetX = shape.apqk() * endLength / endDiagonal;
			endOffsetY = shape.apql() * endLength / endDiagonal;
			break;
		}

		double endTipX;
		// These conditions mirror the begin side: the end tip is measured from apqn() for appj 3
		// or 4, and from apqo() for 3 or 2.
		if (shape.appj == 3 || shape.appj == 4)
		{
			endTipX = shape.apqn() + endOffsetX;
		}
		else
		{
			endTipX = shape.apqr().Right - endOffsetX;
		}
		double endTipY;
		if (shape.appj == 3 || shape.appj == 2)
		{
			endTipY = shape.apqo() + endOffsetY;
		}
		else
		{
			endTipY = shape.apqr().Bottom - endOffsetY;
		}

		double endStartX;
		double endStartY;
		double endFromX;
		double endFromY;
		// The end corner is always the begin corner's diagonal opposite, with the begin corner as
		// the direction reference.
		switch (shape.appj)
		{
		case 1:
			endStartX = shape.apqr().Right;
			endStartY = shape.apqr().Bottom;
			endFromX = shape.apqn();
			endFromY = shape.apqo();
			break;
		case 2:
			endStartX = shape.apqr().Right;
			endStartY = shape.apqo();
			endFromX = shape.apqn();
			endFromY = shape.apqr().Bottom;
			break;
		case 3:
			endStartX = shape.apqn();
			endStartY = shape.apqo();
			endFromX = shape.apqr().Right;
			endFromY = shape.apqr().Bottom;
			break;
		case 4:
			endStartX = shape.apqn();
			endStartY = shape.apqr().Bottom;
			endFromX = shape.apqr().Right;
			endFromY = shape.apqo();
			break;
		default:
			endStartX = shape.apqn();
			endStartY = shape.apqo();
			endFromX = shape.apqr().Right;
			endFromY = shape.apqr().Bottom;
			break;
		}

		double endArrowWidth = endWidth;
		PointF[] endPoints = ComputeIntersectionPoints(endStartX, endStartY, endTipX, endTipY, endArrowWidth, endFromX, endFromY);
		// With no end cap, the stroke width at the end corner is used instead of a cap outline.
		if (line.ajfz() != AnchorSide.None)
		{
			endPoints = ComputeIntersectionPoints(endStartX, endStartY, endTipX, endTipY, endArrowWidth, endFromX, endFromY);
		}
		else
		{
			endPoints = ComputeIntersectionPoints(endStartX, endStartY, endStartX, endStartY, (double)lineWidth, endFromX, endFromY);
		}
		points.AddRange(endPoints);

		// The end diamond's outermost point lies past the end corner by half the end length.
		if (line.ajfz() == AnchorSide.Diamond)
		{
			double halfLength = endLength / 2f;
			endOffsetX = shape.apqk() * halfLength / endDiagonal;
			endOffsetY = shape.apql() * halfLength / endDiagonal;
			double diamondX;
			if (shape.appj == 3 || shape.appj == 4)
			{
				diamondX = shape.apqn() - endOffsetX;
			}
			else
			{
				diamondX = shape.apqr().Right + endOffsetX;
			}
			double diamondY;
			if (shape.appj == 3 || shape.appj == 2)
			{
				diamondY = shape.apqo() - endOffsetY;
			}
			else
			{
				diamondY = shape.apqr().Bottom + endOffsetY;
			}
			points.Add(new PointF((float)diamondX, (float)diamondY));
		}
		else if (line.ajfz() == AnchorSide.Oval)
		{
			double halfLength = endLength / 2f;
			endOffsetX = shape.apqk() * halfLength / endDiagonal;
			endOffsetY = shape.apql() * halfLength / endDiagonal;
			double ovalX;
			if (shape.appj == 3 || shape.appj == 4)
			{
				ovalX = shape.apqn() - endOffsetX;
			}
			else
			{
				ovalX = shape.apqr().Right + endOffsetX;
			}
			double ovalY;
			if (shape.appj == 3 || shape.appj == 2)
			{
				ovalY = shape.apqo() - endOffsetY;
			}
			else
			{
				ovalY = shape.apqr().Bottom + endOffsetY;
			}
			points.Add(new PointF((float)ovalX, (float)ovalY));
			// The oval end also adds axis-aligned extremes around the end corner: half the length
			// left and right, and half the width up and down.
			points.Add(new PointF((float)(endStartX - endLength / 2f), (float)endStartY));
			points.Add(new PointF((float)(endStartX + endLength / 2f), (float)endStartY));
			points.Add(new PointF((float)endStartX, (float)(endStartY - endWidth / 2f)));
			points.Add(new PointF((float)endStartX, (float)(endStartY + endWidth / 2f)));
		}

		// Every collected point (corners, cap outlines, and the extra diamond or oval points)
		// feeds the final box.
		return ComputeBoundingBox(ToPointArray(points));
	}
}
