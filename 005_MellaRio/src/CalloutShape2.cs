/*
 * Draws a callout: a box with a triangular pointer whose tip is set by two adjust parameters, ids
 * 327 and 328, which default to 1111 and 26041. BuildOutline scales the adjust values into offsets
 * and turns the tip position into an angle in degrees. It then uses sectors bounded by the box's
 * diagonal angle to choose which edge, and which half of that edge, carries the pointer base. In
 * the sectors where the tip lies left of or above the box, the box is shifted right or down by the
 * offset so the tip sits on the rectangle's left or top edge. DrawText repeats the offset and
 * angle steps so the label box moves with the shifted box, then insets and indents it before
 * drawing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class CalloutShape2 : ShapeBase2
{
	internal CalloutShape2(IGraphicsCanvas canvas, float geometryWidth, float geometryHeight, DiagramElement element)
		: base(canvas, geometryWidth, geometryHeight, element)
	{
	}

	/// <summary>
	/// Returns a new path. The result is either the plain rectangle or a closed seven-point polygon
	/// in which points[0] is the tip, points[1] and points[6] are the ends of the pointer base on a
	/// box edge, and points[2] to points[5] are the box corners.
	/// </summary>
	internal override GraphicsPath BuildOutline(RectangleF rect)
	{
		GraphicsPath path = new GraphicsPath();
		float offsetX = 0f;
		float offsetY = 0f;
		PointF[] points = new PointF[7];
		// These defaults apply whenever the matching id is absent from a non-empty parameter list.
		float adjustX = 1111f;
		float adjustY = 26041f;
		ArrayList parameters = Element.Controller.Parameters;
		if (parameters.Count > 0)
		{
			foreach (ShapeParameter parameter in parameters)
			{
				if (parameter.Id() == 327)
				{
					adjustX = Convert.ToSingle(parameter.Value());
				}
				if (parameter.Id() == 328)
				{
					adjustY = Convert.ToSingle(parameter.Value());
				}
			}
			// Both offsets are scaled by GeometryWidth and made non-negative, so the sign survives
			// only in adjustX and adjustY, which later choose the branch. For example, with
			// GeometryWidth 21600 and adjustX = -2160 on a 100-wide rect, offsetX is 10.
			offsetX = Math.Abs(rect.Width * (adjustX / GeometryWidth));
			offsetY = Math.Abs(rect.Height * (adjustY / GeometryWidth));
			// When the tip falls inside or on the box, no pointer is drawn and the method returns
			// just the rectangle. For example, adjust values of 10800 and 10800 on a 100 by 50
			// rect give offsets of 50 and 25.
			if (adjustX > 0f && adjustY > 0f && offsetX <= rect.Width && offsetY <= rect.Height)
			{
				path.AddRectangle(rect);
				return path;
			}
		}
		else
		{
			// Without parameters the divisor is 21600 and there is no inside check. On a 100 by 50
			// rect this gives offsetX ≈ 5.14 and offsetY ≈ 60.28, a tip below the box.
			adjustX = 1111f;
			adjustY = 26041f;
			offsetX = rect.Width * Math.Abs(1111f / 21600f);
			offsetY = rect.Height * Math.Abs(26041f / 21600f);
		}
		// This is the angle between the box diagonal and the vertical, about 63.43 for 100 by 50.
		// The sector bounds below are built from it. If Height is 0, the float division gives
		// infinity and this becomes 90.
		float diagonalAngle = (float)(Math.Atan(rect.Width / rect.Height) * 180.0 / Math.PI);
		float angle = 0f;
		if (adjustX > 0f && adjustY > 0f)
		{
			// For a tip below the box and left of its centre, the angle is 90 plus the tip's angle
			// from the downward vertical through the centre. With the defaults on 100 by 50 this
			// is 90 + atan(44.86 / 35.28) ≈ 141.8.
			if (offsetX < rect.Width / 2f && offsetY > rect.Height)
			{
				angle = 90f + (float)(Math.Atan((rect.Width / 2f - offsetX) / (offsetY - rect.Height / 2f)) * 180.0 / Math.PI);
			}
			else if (offsetX > rect.Width && offsetY < rect.Height / 2f)
			{
				// For a tip right of the box and above its middle, the angle counts down from 360,
				// which lands it in the upper-right sectors.
				angle = 360f - (float)(Math.Atan((rect.Height / 2f - offsetY) / (offsetX - rect.Width / 2f)) * 180.0 / Math.PI);
			}
			else
			{
				// In every other case with both values positive, the angle is taken from the
				// rectangle's top-left corner rather than its centre.
				angle = (float)(Math.Atan(offsetY / offsetX) * 180.0 / Math.PI);
			}
		}
		else if (adjustX < 0f && adjustY > 0f)
		{
			// With the tip left of the box, a tip below the middle gives 90 plus an angle and one
			// above gives 180 plus one, landing in the left-side sectors.
			if (offsetY > rect.Height / 2f)
			{
				angle = 90f + (float)(Math.Atan((rect.Width / 2f + offsetX) / (offsetY - rect.Height / 2f)) * 180.0 / Math.PI);
			}
			else
			{
				angle = 180f + (float)(Math.Atan((rect.Height / 2f - offsetY) / (offsetX + rect.Width / 2f)) * 180.0 / Math.PI);
			}
		}
		else if (adjustX < 0f && adjustY < 0f)
		{
			// When both values are negative the tip is above and to the left, so the angle starts
			// at 180.
			angle = 180f + (float)(Math.Atan((rect.Height / 2f + offsetY) / (offsetX + rect.Width / 2f)) * 180.0 / Math.PI);
		}
		else if (offsetX > rect.Width / 2f)
		{
			// Reached when adjustX is positive and adjustY negative, or when either value is zero.
			// A tip right of centre counts down from 360, and one left of centre counts up from
			// 180.
			angle = 360f - (float)(Math.Atan((rect.Height / 2f + offsetY) / (offsetX - rect.Width / 2f)) * 180.0 / Math.PI);
		}
		else
		{
			angle = 180f + (float)(Math.Atan((rect.Height / 2f + offsetY) / (rect.Width / 2f - offsetX)) * 180.0 / Math.PI);
		}
		// Bounds are strict except at 270, which the upper-left branch takes, so an angle exactly
		// on another sector border, or left at 0, matches no branch, and all seven points stay at
		// (0,0).
		if (angle > 0f && angle < 90f - diagonalAngle)
		{
			// This is the right edge, lower part. The pointer base spans 58% to 83% down the right
			// edge, and the tip sits at its full offset from the top-left corner.
			points[0] = new PointF(rect.X + offsetX, rect.Y + offsetY);
			points[1] = new PointF(rect.X + rect.Width, rect.Y + 0.83f * rect.Height);
			points[2] = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
			points[3] = new PointF(rect.X, rect.Y + rect.Height);
			points[4] = new PointF(rect.X, rect.Y);
			points[5] = new PointF(rect.X + rect.Width, rect.Y);
			points[6] = new PointF(rect.X + rect.Width, rect.Y + 0.58f * rect.Height);
		}
		else if (angle > 90f - diagonalAngle && angle < 90f)
		{
			// This is the bottom edge, right half. The base runs from 58% to 83% across.
			points[0] = new PointF(rect.X + offsetX, rect.Y + offsetY);
			points[1] = new PointF(rect.X + 0.58f * rect.Width, rect.Y + rect.Height);
			points[2] = new PointF(rect.X, rect.Y + rect.Height);
			points[3] = new PointF(rect.X, rect.Y);
			points[4] = new PointF(rect.X + rect.Width, rect.Y);
			points[5] = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
			points[6] = new PointF(rect.X + 0.83f * rect.Width, rect.Y + rect.Height);
		}
		else if (angle > 90f && angle < 90f + diagonalAngle)
		{
			if (adjustX < 0f)
			{
				// The tip is left of the box, so it moves to rect.X at its offset height, and the
				// whole box moves right by offsetX to stay clear of it.
				float shiftX = offsetX;
				points[0] = new PointF(rect.X, offsetY + rect.Y);
				points[1] = new PointF(shiftX + 0.17f * rect.Width + rect.X, rect.Height + rect.Y);
				points[2] = new PointF(shiftX + rect.X, rect.Height + rect.Y);
				points[3] = new PointF(shiftX + rect.X, rect.Y);
				points[4] = new PointF(shiftX + rect.Width + rect.X, rect.Y);
				points[5] = new PointF(shiftX + rect.Width + rect.X, rect.Height + rect.Y);
				points[6] = new PointF(shiftX + 0.42f * rect.Width + rect.X, rect.Height + rect.Y);
			}
			else
			{
				// The defaults land here, since 141.8 < 90 + 63.43. On 100 by 50 at the origin the
				// tip is (5.14, 60.28) and the base runs from (17, 50) to (42, 50) along the
				// bottom.
				points[0] = new PointF(rect.X + offsetX, offsetY + rect.Y);
				points[1] = new PointF(0.17f * rect.Width + rect.X, rect.Height + rect.Y);
				points[2] = new PointF(rect.X, rect.Height + rect.Y);
				points[3] = new PointF(rect.X, rect.Y);
				points[4] = new PointF(rect.Width + rect.X, rect.Y);
				points[5] = new PointF(rect.Width + rect.X, rect.Height + rect.Y);
				points[6] = new PointF(0.42f * rect.Width + rect.X, rect.Height + rect.Y);
			}
		}
		else if (angle > 90f + diagonalAngle && angle < 180f)
		{
			// In this left-edge sector the box is always shifted right by offsetX, the tip sits on
			// rect.X, and the base spans 58% to 83% down the shifted left edge.
			float shiftX = offsetX;
			points[0] = new PointF(rect.X, offsetY + rect.Y);
			points[1] = new PointF(shiftX + rect.X, 0.58f * rect.Height + rect.Y);
			points[2] = new PointF(shiftX + rect.X, rect.Y);
			points[3] = new PointF(shiftX + rect.Width + rect.X, rect.Y);
			points[4] = new PointF(shiftX + rect.Width + rect.X, rect.Y + rect.Height);
			points[5] = new PointF(shiftX + rect.X, rect.Height + rect.Y);
			points[6] = new PointF(shiftX + rect.X, 0.83f * rect.Height + rect.Y);
		}
		else if (angle > 180f && angle < 180f + (90f - diagonalAngle))
		{
			if (adjustY < 0f)
			{
				// The tip is also above the box, so the box moves right and down by both offsets
				// and the tip sits at the rectangle's top-left corner.
				float shiftX = offsetX;
				float shiftY = offsetY;
				points[0] = new PointF(rect.X, rect.Y);
				points[1] = new PointF(shiftX + rect.X, 0.17f * rect.Height + shiftY + rect.Y);
				points[2] = new PointF(shiftX + rect.X, shiftY + rect.Y);
				points[3] = new PointF(shiftX + rect.Width + rect.X, shiftY + rect.Y);
				points[4] = new PointF(shiftX + rect.Width + rect.X, rect.Y + rect.Height + offsetY);
				points[5] = new PointF(shiftX + rect.X, offsetY + rect.Height + rect.Y);
				points[6] = new PointF(shiftX + rect.X, 0.42f * rect.Height + shiftY + rect.Y);
			}
			else
			{
				// The left edge carries the base from 17% to 42% down. The box moves right by
				// offsetX, and the tip keeps its offset height on rect.X.
				float shiftX = offsetX;
				points[0] = new PointF(rect.X, offsetY + rect.Y);
				points[1] = new PointF(shiftX + rect.X, 0.17f * rect.Height + rect.Y);
				points[2] = new PointF(shiftX + rect.X, rect.Y);
				points[3] = new PointF(shiftX + rect.Width + rect.X, rect.Y);
				points[4] = new PointF(shiftX + rect.Width + rect.X, rect.Y + rect.Height);
				points[5] = new PointF(shiftX + rect.X, rect.Height + rect.Y);
				points[6] = new PointF(shiftX + rect.X, 0.42f * rect.Height + rect.Y);
			}
		}
		else if (angle > 180f + (90f - diagonalAngle) && angle <= 270f)
		{
			if (adjustX < 0f)
			{
				// This is the top edge, left half, with the base from 42% back to 17% across. The
				// box moves down by offsetY, and also right by offsetX when adjustX is negative.
				float shiftX = offsetX;
				float shiftY = offsetY;
				points[0] = new PointF(rect.X, rect.Y);
				points[1] = new PointF(shiftX + 0.42f * rect.Width + rect.X, shiftY + rect.Y);
				points[2] = new PointF(shiftX + rect.Width + rect.X, shiftY + rect.Y);
				points[3] = new PointF(shiftX + rect.Width + rect.X, shiftY + rect.Height + rect.Y);
				points[4] = new PointF(shiftX + rect.X, rect.Y + rect.Height + shiftY);
				points[5] = new PointF(shiftX + rect.X, shiftY + rect.Y);
				points[6] = new PointF(shiftX + 0.17f * rect.Width + rect.X, shiftY + rect.Y);
			}
			else
			{
				float shiftY = offsetY;
				points[0] = new PointF(rect.X + offsetX, rect.Y);
				points[1] = new PointF(0.42f * rect.Width + rect.X, shiftY + rect.Y);
				points[2] = new PointF(rect.Width + rect.X, shiftY + rect.Y);
				points[3] = new PointF(rect.Width + rect.X, shiftY + rect.Height + rect.Y);
				points[4] = new PointF(rect.X, rect.Y + shiftY + rect.Height);
				points[5] = new PointF(rect.X, shiftY + rect.Y);
				points[6] = new PointF(rect.Width * 0.17f + rect.X, shiftY + rect.Y);
			}
		}
		else if (angle > 270f && angle < 270f + diagonalAngle)
		{
			if (offsetX > rect.Width)
			{
				// This is the top edge, right half. The tip stays on rect.Y at offsetX across, the
				// box moves down by offsetY, and the base runs from 83% to 58% across.
				float shiftY = offsetY;
				points[0] = new PointF(rect.X + offsetX, rect.Y);
				points[1] = new PointF(0.83f * rect.Width + rect.X, shiftY + rect.Y);
				points[2] = new PointF(rect.Width + rect.X, shiftY + rect.Y);
				points[3] = new PointF(rect.Width + rect.X, shiftY + rect.Height + rect.Y);
				points[4] = new PointF(rect.X, rect.Y + shiftY + rect.Height);
				points[5] = new PointF(rect.X, shiftY + rect.Y);
				points[6] = new PointF(0.58f * rect.Width + rect.X, shiftY + rect.Y);
			}
			else
			{
				float shiftY = offsetY;
				points[0] = new PointF(rect.X + offsetX, rect.Y);
				points[1] = new PointF(0.83f * rect.Width + rect.X, shiftY + rect.Y);
				points[2] = new PointF(rect.Width + rect.X, shiftY + rect.Y);
				points[3] = new PointF(rect.Width + rect.X, shiftY + rect.Height + rect.Y);
				points[4] = new PointF(rect.X, rect.Y + shiftY + rect.Height);
				points[5] = new PointF(rect.X, shiftY + rect.Y);
				points[6] = new PointF(0.58f * rect.Width + rect.X, shiftY + rect.Y);
			}
		}
		else if (angle > 270f + diagonalAngle && angle < 360f)
		{
			if (adjustY < 0f)
			{
				// This is the right edge, upper part, with the base from 42% to 17% down. When
				// adjustY is negative the box moves down by offsetY and the tip stays on rect.Y.
				float width = rect.Width;
				float shiftY = offsetY;
				points[0] = new PointF(rect.X + offsetX, rect.Y);
				points[1] = new PointF(width + rect.X, 0.42f * rect.Height + shiftY + rect.Y);
				points[2] = new PointF(width + rect.X, shiftY + rect.Height + rect.Y);
				points[3] = new PointF(rect.X, shiftY + rect.Height + rect.Y);
				points[4] = new PointF(rect.X, rect.Y + shiftY);
				points[5] = new PointF(width + rect.X, shiftY + rect.Y);
				points[6] = new PointF(width + rect.X, shiftY + 0.17f * rect.Height + rect.Y);
			}
			else
			{
				float width = rect.Width;
				// The tip keeps its full offset and the box is unshifted.
				points[0] = new PointF(rect.X + offsetX, rect.Y + offsetY);
				points[1] = new PointF(width + rect.X, 0.42f * rect.Height + rect.Y);
				points[2] = new PointF(width + rect.X, rect.Height + rect.Y);
				points[3] = new PointF(rect.X, rect.Height + rect.Y);
				points[4] = new PointF(rect.X, rect.Y);
				points[5] = new PointF(width + rect.X, rect.Y);
				points[6] = new PointF(width + rect.X, 0.17f * rect.Height + rect.Y);
			}
		}
		// Seven segments link the points in order and return to the tip, and CloseFigure marks the
		// figure closed for fill and stroke.
		path.AddLine(points[0], points[1]);
		path.AddLine(points[1], points[2]);
		path.AddLine(points[2], points[3]);
		path.AddLine(points[3], points[4]);
		path.AddLine(points[4], points[5]);
		path.AddLine(points[5], points[6]);
		path.AddLine(points[6], points[0]);
		path.CloseFigure();
		return path;
	}

	/// <summary>
	/// This repeats BuildOutline's offset and angle steps using Element.Width() and
	/// Element.Height() instead of a passed rectangle. The text therefore tracks the outline's box
	/// shift only when that outline was built from the element's own size.
	/// </summary>
	internal override void DrawText()
	{
		// Clears any clip region left on the canvas so it cannot cut off the label.
		Canvas.ResetClip();
		float offsetX = 0f;
		float offsetY = 0f;
		float adjustX = 1111f;
		float adjustY = 26041f;
		ArrayList parameters = Element.Controller.Parameters;
		if (parameters.Count > 0)
		{
			foreach (ShapeParameter parameter in parameters)
			{
				if (parameter.Id() == 327)
				{
					adjustX = Convert.ToSingle(parameter.Value());
				}
				if (parameter.Id() == 328)
				{
					adjustY = Convert.ToSingle(parameter.Value());
				}
			}
			// Unlike BuildOutline there is no inside-the-box return here, so a tip inside the box
			// still picks a text rectangle from whichever sector its angle falls in.
			offsetX = Math.Abs(Element.Width() * (adjustX / GeometryWidth));
			offsetY = Math.Abs(Element.Height() * (adjustY / GeometryWidth));
		}
		else
		{
			adjustX = 1111f;
			adjustY = 26041f;
			offsetX = Element.Width() * Math.Abs(1111f / 21600f);
			offsetY = Element.Height() * Math.Abs(26041f / 21600f);
		}
		float diagonalAngle = (float)(Math.Atan(Element.Width() / Element.Height()) * 180.0 / Math.PI);
		float angle = 0f;
		if (adjustX > 0f && adjustY > 0f)
		{
			if (offsetX < Element.Width() / 2f && offsetY > Element.Height())
			{
				angle = 90f + (float)(Math.Atan((Element.Width() / 2f - offsetX) / (offsetY - Element.Height() / 2f)) * 180.0 / Math.PI);
			}
			else if (offsetX > Element.Width() && offsetY < Element.Height() / 2f)
			{
				angle = 360f - (float)(Math.Atan((Element.Height() / 2f - offsetY) / (offsetX - Element.Width() / 2f)) * 180.0 / Math.PI);
			}
			else
			{
				angle = (float)(Math.Atan(offsetY / offsetX) * 180.0 / Math.PI);
			}
		}
		else if (adjustX < 0f && adjustY > 0f)
		{
			if (offsetY > Element.Height() / 2f)
			{
				angle = 90f + (float)(Math.Atan((Element.Width() / 2f + offsetX) / (offsetY - Element.Height() / 2f)) * 180.0 / Math.PI);
			}
			else
			{
				angle = 180f + (float)(Math.Atan((Element.Height() / 2f - offsetY) / (offsetX + Element.Width() / 2f)) * 180.0 / Math.PI);
			}
		}
		else if (adjustX < 0f && adjustY < 0f)
		{
			angle = 180f + (float)(Math.Atan((Element.Height() / 2f + offsetY) / (offsetX + Element.Width() / 2f)) * 180.0 / Math.PI);
		}
		else if (offsetX > Element.Width() / 2f)
		{
			angle = 360f - (float)(Math.Atan((Element.Height() / 2f + offsetY) / (offsetX - Element.Width() / 2f)) * 180.0 / Math.PI);
		}
		else
		{
			angle = 180f + (float)(Math.Atan((Element.Height() / 2f + offsetY) / (Element.Width() / 2f - offsetX)) * 180.0 / Math.PI);
		}
		// Stays an empty rectangle at the origin in the same border or zero-angle cases where the
		// outline's points stay at (0,0).
		RectangleF textBounds = default(RectangleF);
		if (angle > 0f && angle < 90f - diagonalAngle)
		{
			// The box is not shifted in this sector, so the label uses the element bounds
			// unchanged.
			textBounds = Element.Bounds();
		}
		else if (angle > 90f - diagonalAngle && angle < 90f)
		{
			textBounds = Element.Bounds();
		}
		else if (angle > 90f && angle < 90f + diagonalAngle)
		{
			if (adjustX < 0f)
			{
				float shiftX = offsetX;
				// The rectangle moves right by offsetX, matching the shift the outline gives the
				// box when the tip is left of it.
				textBounds = new RectangleF(Element.X() + shiftX, Element.Y(), Element.Bounds().Width, Element.Bounds().Height);
			}
			else
			{
				textBounds = Element.Bounds();
			}
		}
		else if (angle > 90f + diagonalAngle && angle < 180f)
		{
			float shiftX = offsetX;
			textBounds = new RectangleF(Element.X() + shiftX, Element.Y(), Element.Bounds().Width, Element.Bounds().Height);
		}
		else if (angle > 180f && angle < 180f + (90f - diagonalAngle))
		{
			if (adjustY < 0f)
			{
				float shiftX = offsetX;
				float shiftY = offsetY;
				// The rectangle moves right and down by both offsets, as the box does in the
				// outline's matching branch.
				textBounds = new RectangleF(Element.X() + shiftX, Element.Y() + shiftY, Element.Bounds().Width, Element.Bounds().Height);
			}
			else
			{
				float shiftX = offsetX;
				textBounds = new RectangleF(Element.X() + shiftX, Element.Y(), Element.Bounds().Width, Element.Bounds().Height);
			}
		}
		else if (angle > 180f + (90f - diagonalAngle) && angle <= 270f)
		{
			if (adjustX < 0f)
			{
				float shiftX = offsetX;
				float shiftY = offsetY;
				textBounds = new RectangleF(Element.X() + shiftX, Element.Y() + shiftY, Element.Bounds().Width, Element.Bounds().Height);
			}
			else
			{
				float shiftY = offsetY;
				// The rectangle moves down by offsetY only, matching the outline's top-edge-left
				// sector with a non-negative adjustX.
				textBounds = new RectangleF(Element.X(), Element.Y() + shiftY, Element.Bounds().Width, Element.Bounds().Height);
			}
		}
		else if (angle > 270f && angle < 270f + diagonalAngle)
		{
			float shiftY = offsetY;
			// The rectangle is always moved down here, just as the outline shifts the box in both
			// of its top-edge-right cases.
			textBounds = new RectangleF(Element.X(), Element.Y() + shiftY, Element.Bounds().Width, Element.Bounds().Height);
		}
		else if (angle > 270f + diagonalAngle && angle < 360f)
		{
			if (adjustY < 0f)
			{
				float shiftY = offsetY;
				textBounds = new RectangleF(Element.X(), Element.Y() + shiftY, Element.Bounds().Width, Element.Bounds().Height);
			}
			else
			{
				textBounds = Element.Bounds();
			}
		}
		// RectangleF is a struct, so this copy lets Inflate and the indent change the local
		// rectangle without touching textBounds.
		RectangleF textRect = textBounds;
		if (!Element.Spacer().IsHidden())
		{
			// A negative inflate shrinks every side by half the stroke width, so the text stays
			// inside the line. A 4-wide line takes 2 from each side, narrowing the rectangle by 4.
			textRect.Inflate(-(Element.Spacer().LineWidth() / 2f), -(Element.Spacer().LineWidth() / 2f));
		}
		// For Value7 or Value9 the indent moves the left edge in, and for the default value or
		// Value8 it trims the width. Other alignments leave the rectangle as it is.
		float indent = DrawingHelper.GetIndent(Element.TextFont());
		if (Element.PrimaryAlignment() == TextAlignment2.Value7 || Element.PrimaryAlignment() == TextAlignment2.Value9)
		{
			textRect.X += indent;
		}
		else if (Element.PrimaryAlignment() == default(TextAlignment2) || Element.PrimaryAlignment() == TextAlignment2.Value8)
		{
			textRect.Width -= indent;
		}
		// Draws the element's title with its mode, font, colour and both alignments into the
		// adjusted rectangle.
		DrawingHelper.DrawText(Canvas, Element, textRect, Element.Title(), Element.Mode(), Element.TextFont(), Element.TextColor(), Element.PrimaryAlignment(), Element.SecondaryAlignment());
	}
}
