/*
 * Builds the outline of a rounded rectangle with a triangular callout pointer, and lays out its
 * text to match. Two adjustment entries, ids 327 and 328, place the pointer tip in units of
 * 1/21600 of the box width and height, with defaults when none is found. BuildOutline turns the
 * tip into an angle, picks one of eight sectors, and inserts a two-edge pointer between the corner
 * arcs on the matching side. When the tip lies left of or above the box, it shifts the body
 * instead. ComputeTextBounds repeats the same angle and sector tests so the text rectangle gets
 * the same shift, then trims it for line width and arrow margin before drawing.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RoundedCornerShape : ShapeBase2
{
	internal RoundedCornerShape(RenderContext A_0, float A_1, float A_2, ShapeProperties A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	/// <summary>
	/// Returns a new path in A_0's coordinates on each call. Consecutive AddArc and AddLine calls
	/// within one figure are joined by straight segments, so the order in which arcs and pointer
	/// lines are added decides which edge carries the pointer.
	/// </summary>
	internal override GraphicsPath BuildOutline(RectangleF A_0)
	{
		GraphicsPath path = new GraphicsPath();
		float tipX = 0f;
		float tipY = 0f;
		PointF[] points = new PointF[7];
		// Arc rectangles are cornerSize square, so each corner radius is 0.15 of the shorter side:
		// a 100 by 60 box gives cornerSize 18 and radius 9.
		float cornerSize = 2f * Math.Min(A_0.Width, A_0.Height) * 0.15f;
		// Defaults used when no entry with id 327 or 328 is present. Scaled by 21600 they put the
		// tip about 0.05 of the width from the left and about 1.21 of the height down, below the
		// box.
		float adjustX = 1111f;
		float adjustY = 26041f;
		ArrayList adjustments = GuideValues.Adjustments.Items;
		SizeF size = new SizeF(cornerSize, cornerSize);
		// The corner rectangle starts at the top-left, and each later step moves only X or Y, so
		// the arcs run top-left, top-right, bottom-right, bottom-left.
		RectangleF corner = new RectangleF(A_0.Location, size);
		if (adjustments.Count > 0)
		{
			// Later entries with the same id overwrite earlier ones, and other ids are ignored.
			// The foreach cast throws InvalidCastException for an item that is not a PathCommand.
			foreach (PathCommand item in adjustments)
			{
				if (item.GetId() == 327)
				{
					adjustX = Convert.ToSingle(item.GetValue());
				}
				if (item.GetId() == 328)
				{
					adjustY = Convert.ToSingle(item.GetValue());
				}
			}
			// Tip offsets are kept positive. The signs stay in adjustX and adjustY, which later
			// choose the side and whether the body is shifted.
			tipX = Math.Abs(A_0.Width * (adjustX / 21600f));
			tipY = Math.Abs(A_0.Height * (adjustY / 21600f));
			// A tip with both adjustments positive that lies within the box gets only the rounded
			// body. A zero adjustment fails this test and falls through to the pointer code.
			if (adjustX > 0f && adjustY > 0f && tipX <= A_0.Width && tipY <= A_0.Height)
			{
				path.AddArc(corner, 180f, 90f);
				corner.X = A_0.Right - cornerSize;
				path.AddArc(corner, 270f, 90f);
				corner.Y = A_0.Bottom - cornerSize;
				path.AddArc(corner, 0f, 90f);
				corner.X = A_0.Left;
				path.AddArc(corner, 90f, 90f);
				path.CloseFigure();
				return path;
			}
		}
		else
		{
			// An empty list skips the inside-box test. The default tip lies below the box in any
			// case, so a pointer is attempted.
			adjustX = 1111f;
			adjustY = 26041f;
			tipX = A_0.Width * Math.Abs(adjustX / 21600f);
			tipY = A_0.Height * Math.Abs(adjustY / 21600f);
		}
		// Angle of the box diagonal from the vertical, in degrees: 59.04 for a 100 by 60 box. A
		// zero height makes the ratio infinite and the angle 90.
		float cornerAngle = (float)(Math.Atan((double)(A_0.Width / A_0.Height)) * 180.0 / Math.PI);
		float tipAngle = 0f;
		// Several branches measure from the box centre (half width, half height) rather than the
		// corner, and the added 90, 180 or 360 moves the result into the range the sector tests
		// expect. With the defaults on a 100 by 60 box, tipX is 5.14 and tipY 72.34, so the first
		// sub-branch gives 90 + atan(44.86 / 42.34), about 136.7.
		if (adjustX > 0f && adjustY > 0f)
		{
			if (tipX < A_0.Width / 2f && tipY > A_0.Height)
			{
				tipAngle = 90f + (float)(Math.Atan((double)((A_0.Width / 2f - tipX) / (tipY - A_0.Height / 2f))) * 180.0 / Math.PI);
			}
			else if (tipX > A_0.Width && tipY < A_0.Height / 2f)
			{
				tipAngle = 360f - (float)(Math.Atan((double)((A_0.Height / 2f - tipY) / (tipX - A_0.Width / 2f))) * 180.0 / Math.PI);
			}
			else
			{
				tipAngle = (float)(Math.Atan((double)(tipY / tipX)) * 180.0 / Math.PI);
			}
		}
		else if (adjustX < 0f && adjustY > 0f)
		{
			if (tipY > A_0.Height / 2f)
			{
				tipAngle = 90f + (float)(Math.Atan((double)((A_0.Width / 2f + tipX) / (tipY - A_0.Height / 2f))) * 180.0 / Math.PI);
			}
			else
			{
				tipAngle = 180f + (float)(Math.Atan((double)((A_0.Height / 2f - tipY) / (tipX + A_0.Width / 2f))) * 180.0 / Math.PI);
			}
		}
		else if (adjustX < 0f && adjustY < 0f)
		{
			tipAngle = 180f + (float)(Math.Atan((double)((A_0.Height / 2f + tipY) / (tipX + A_0.Width / 2f))) * 180.0 / Math.PI);
		}
		else if (tipX > A_0.Width / 2f)
		{
			tipAngle = 360f - (float)(Math.Atan((double)((A_0.Height / 2f + tipY) / (tipX - A_0.Width / 2f))) * 180.0 / Math.PI);
		}
		else
		{
			tipAngle = 180f + (float)(Math.Atan((double)((A_0.Height / 2f + tipY) / (A_0.Width / 2f - tipX))) * 180.0 / Math.PI);
		}
		// Sectors are measured from the top-left corner of the box and split at the corner
		// diagonals: 90 minus cornerAngle divides the right side from the bottom, 90 plus
		// cornerAngle the bottom from the left, and so on. An angle landing exactly on a boundary
		// other than 270, which the top-left sector takes, matches no sector, so no pointer is drawn.
		if (tipAngle > 0f && tipAngle < 90f - cornerAngle)
		{
			// Tip to the right: the pointer base sits on the right edge at 0.58 and 0.83 of the
			// height, between the top-right and bottom-right arcs.
			points[0] = new PointF(A_0.X + A_0.Width, A_0.Y + A_0.Height * 0.58f);
			points[1] = new PointF(A_0.X + tipX, A_0.Y + tipY);
			points[2] = new PointF(A_0.X + A_0.Width, A_0.Y + A_0.Height * 0.83f);
			path.AddArc(corner, 180f, 90f);
			corner.X = A_0.Right - cornerSize;
			path.AddArc(corner, 270f, 90f);
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
			corner.Y = A_0.Bottom - cornerSize;
			path.AddArc(corner, 0f, 90f);
			corner.X = A_0.Left;
			path.AddArc(corner, 90f, 90f);
		}
		else if (tipAngle > 90f - cornerAngle && tipAngle < 90f)
		{
			// Tip below and to the right: the base sits on the bottom edge at 0.83 and 0.58 of the
			// width, between the bottom-right and bottom-left arcs.
			points[0] = new PointF(A_0.X + A_0.Width * 0.83f, A_0.Y + A_0.Height);
			points[1] = new PointF(A_0.X + tipX, A_0.Y + tipY);
			points[2] = new PointF(A_0.X + A_0.Width * 0.58f, A_0.Y + A_0.Height);
			path.AddArc(corner, 180f, 90f);
			corner.X = A_0.Right - cornerSize;
			path.AddArc(corner, 270f, 90f);
			corner.Y = A_0.Bottom - cornerSize;
			path.AddArc(corner, 0f, 90f);
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
			corner.X = A_0.Left;
			path.AddArc(corner, 90f, 90f);
		}
		else if (tipAngle > 90f && tipAngle < 90f + cornerAngle)
		{
			// A negative adjustX shifts every arc right by tipX and puts the tip at A_0.X, so the
			// body spans from A_0.Left + tipX to A_0.Right + tipX.
			if (adjustX < 0f)
			{
				points[0] = new PointF(tipX + 0.42f * A_0.Width + A_0.X, A_0.Height + A_0.Y);
				points[1] = new PointF(A_0.X, tipY + A_0.Y);
				points[2] = new PointF(tipX + 0.17f * A_0.Width + A_0.X, A_0.Height + A_0.Y);
				corner.X += tipX;
				path.AddArc(corner, 180f, 90f);
				corner.X = A_0.Right - cornerSize + tipX;
				path.AddArc(corner, 270f, 90f);
				corner.Y = A_0.Bottom - cornerSize;
				path.AddArc(corner, 0f, 90f);
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
				corner.X = A_0.Left + tipX;
				path.AddArc(corner, 90f, 90f);
			}
			else
			{
				// The default tip lands here: on a 100 by 60 box the base is at x 42 and 17 on the
				// bottom edge, and the tip is at (5.14, 72.34) from the corner.
				points[0] = new PointF(0.42f * A_0.Width + A_0.X, A_0.Height + A_0.Y);
				points[1] = new PointF(A_0.X + tipX, tipY + A_0.Y);
				points[2] = new PointF(0.17f * A_0.Width + A_0.X, A_0.Height + A_0.Y);
				path.AddArc(corner, 180f, 90f);
				corner.X = A_0.Right - cornerSize;
				path.AddArc(corner, 270f, 90f);
				corner.Y = A_0.Bottom - cornerSize;
				path.AddArc(corner, 0f, 90f);
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
				corner.X = A_0.Left;
				path.AddArc(corner, 90f, 90f);
			}
		}
		else if (tipAngle > 90f + cornerAngle && tipAngle < 180f)
		{
			// The pointer lines come after the last arc, so the tip sits on the left edge. The
			// closing segment then runs from points[2] up to the start of the top-left arc.
			points[0] = new PointF(tipX + A_0.X, A_0.Height * 0.83f + A_0.Y);
			points[1] = new PointF(A_0.X, tipY + A_0.Y);
			points[2] = new PointF(tipX + A_0.X, A_0.Height * 0.58f + A_0.Y);
			corner.X += tipX;
			path.AddArc(corner, 180f, 90f);
			corner.X = A_0.Right - cornerSize + tipX;
			path.AddArc(corner, 270f, 90f);
			corner.Y = A_0.Bottom - cornerSize;
			path.AddArc(corner, 0f, 90f);
			corner.X = A_0.Left + tipX;
			path.AddArc(corner, 90f, 90f);
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
		}
		else if (tipAngle > 180f && tipAngle < 180f + (90f - cornerAngle))
		{
			// A negative adjustY also shifts the body down by tipY, leaving the tip at A_0's
			// top-left corner.
			if (adjustY < 0f)
			{
				points[0] = new PointF(tipX + A_0.X, A_0.Height * 0.42f + tipY + A_0.Y);
				points[1] = new PointF(A_0.X, A_0.Y);
				points[2] = new PointF(tipX + A_0.X, A_0.Height * 0.17f + tipY + A_0.Y);
				corner.X += tipX;
				corner.Y += tipY;
				path.AddArc(corner, 180f, 90f);
				corner.X = A_0.Right - cornerSize + tipX;
				path.AddArc(corner, 270f, 90f);
				corner.Y = A_0.Bottom - cornerSize + tipY;
				path.AddArc(corner, 0f, 90f);
				corner.X = A_0.Left + tipX;
				path.AddArc(corner, 90f, 90f);
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
			}
			else
			{
				points[0] = new PointF(tipX + A_0.X, A_0.Height * 0.42f + A_0.Y);
				points[1] = new PointF(A_0.X, tipY + A_0.Y);
				points[2] = new PointF(tipX + A_0.X, A_0.Height * 0.17f + A_0.Y);
				corner.X += tipX;
				path.AddArc(corner, 180f, 90f);
				corner.X = A_0.Right - cornerSize + tipX;
				path.AddArc(corner, 270f, 90f);
				corner.Y = A_0.Bottom - cornerSize;
				path.AddArc(corner, 0f, 90f);
				corner.X = A_0.Left + tipX;
				path.AddArc(corner, 90f, 90f);
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
			}
		}
		else if (tipAngle > 180f + (90f - cornerAngle) && tipAngle <= 270f)
		{
			if (adjustX < 0f)
			{
				// Pointer lines go between the top-left and top-right arcs, so the base sits on
				// the top edge of the shifted body.
				points[0] = new PointF(tipX + 0.17f * A_0.Width + A_0.X, tipY + A_0.Y);
				points[1] = new PointF(A_0.X, A_0.Y);
				points[2] = new PointF(tipX + 0.42f * A_0.Width + A_0.X, tipY + A_0.Y);
				corner.X += tipX;
				corner.Y += tipY;
				path.AddArc(corner, 180f, 90f);
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
				corner.X = A_0.Right - cornerSize + tipX;
				path.AddArc(corner, 270f, 90f);
				corner.Y = A_0.Bottom - cornerSize + tipY;
				path.AddArc(corner, 0f, 90f);
				corner.X = A_0.Left + tipX;
				path.AddArc(corner, 90f, 90f);
			}
			else
			{
				// Only the body is shifted down by tipY here. The tip keeps A_0.X + tipX at A_0's
				// top.
				points[0] = new PointF(A_0.Width * 0.17f + A_0.X, tipY + A_0.Y);
				points[1] = new PointF(A_0.X + tipX, A_0.Y);
				points[2] = new PointF(0.42f * A_0.Width + A_0.X, tipY + A_0.Y);
				corner.Y += tipY;
				path.AddArc(corner, 180f, 90f);
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
				corner.X = A_0.Right - cornerSize;
				path.AddArc(corner, 270f, 90f);
				corner.Y = A_0.Bottom - cornerSize + tipY;
				path.AddArc(corner, 0f, 90f);
				corner.X = A_0.Left;
				path.AddArc(corner, 90f, 90f);
			}
		}
		else if (tipAngle > 270f && tipAngle < 270f + cornerAngle)
		{
			// Base on the top edge at 0.58 and 0.83 of the width, with the body shifted down by
			// tipY.
			points[0] = new PointF(0.58f * A_0.Width + A_0.X, tipY + A_0.Y);
			points[1] = new PointF(A_0.X + tipX, A_0.Y);
			points[2] = new PointF(0.83f * A_0.Width + A_0.X, tipY + A_0.Y);
			corner.Y += tipY;
			path.AddArc(corner, 180f, 90f);
			path.AddLine(points[0], points[1]);
			path.AddLine(points[1], points[2]);
			corner.X = A_0.Right - cornerSize;
			path.AddArc(corner, 270f, 90f);
			corner.Y = A_0.Bottom - cornerSize + tipY;
			path.AddArc(corner, 0f, 90f);
			corner.X = A_0.Left;
			path.AddArc(corner, 90f, 90f);
		}
		else if (tipAngle > 270f + cornerAngle && tipAngle < 360f)
		{
			if (adjustY < 0f)
			{
				// Pointer on the right edge between 0.17 and 0.42 of the height, measured from the
				// body's shifted top.
				points[0] = new PointF(A_0.Width + A_0.X, tipY + A_0.Height * 0.17f + A_0.Y);
				points[1] = new PointF(A_0.X + tipX, A_0.Y);
				points[2] = new PointF(A_0.Width + A_0.X, 0.42f * A_0.Height + tipY + A_0.Y);
				corner.Y += tipY;
				path.AddArc(corner, 180f, 90f);
				corner.X = A_0.Right - cornerSize;
				path.AddArc(corner, 270f, 90f);
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
				corner.Y = A_0.Bottom - cornerSize + tipY;
				path.AddArc(corner, 0f, 90f);
				corner.X = A_0.Left;
				path.AddArc(corner, 90f, 90f);
			}
			else
			{
				// The body is not shifted here, and the tip keeps both offsets from A_0's corner.
				points[0] = new PointF(A_0.Width + A_0.X, A_0.Height * 0.17f + A_0.Y);
				points[1] = new PointF(A_0.X + tipX, A_0.Y + tipY);
				points[2] = new PointF(A_0.Width + A_0.X, 0.42f * A_0.Height + A_0.Y);
				path.AddArc(corner, 180f, 90f);
				corner.X = A_0.Right - cornerSize;
				path.AddArc(corner, 270f, 90f);
				path.AddLine(points[0], points[1]);
				path.AddLine(points[1], points[2]);
				corner.Y = A_0.Bottom - cornerSize;
				path.AddArc(corner, 0f, 90f);
				corner.X = A_0.Left;
				path.AddArc(corner, 90f, 90f);
			}
		}
		// Closing joins the last added point back to the start of the top-left arc.
		path.CloseFigure();
		return path;
	}

	/// <summary>
	/// Draws the shape's text. It uses the same tip angle and sector rules as BuildOutline, but
	/// takes width, height and bounds from GuideValues instead of a passed rectangle.
	/// </summary>
	internal override void ComputeTextBounds()
	{
		Canvas.Prepare();
		float tipX = 0f;
		float tipY = 0f;
		float adjustX = 1111f;
		float adjustY = 26041f;
		ArrayList adjustments = GuideValues.Adjustments.Items;
		// This method has no inside-box shortcut. A tip inside the box gives atan(tipY/tipX) below
		// 90, which lands in one of the first two sectors and leaves the bounds unshifted,
		// matching the plain outline.
		if (adjustments.Count > 0)
		{
			foreach (PathCommand item in adjustments)
			{
				if (item.GetId() == 327)
				{
					adjustX = Convert.ToSingle(item.GetValue());
				}
				if (item.GetId() == 328)
				{
					adjustY = Convert.ToSingle(item.GetValue());
				}
			}
			tipX = Math.Abs(GuideValues.GetWidth() * (adjustX / 21600f));
			tipY = Math.Abs(GuideValues.GetHeight() * (adjustY / 21600f));
		}
		else
		{
			adjustX = 1111f;
			adjustY = 26041f;
			tipX = GuideValues.GetWidth() * Math.Abs(adjustX / 21600f);
			tipY = GuideValues.GetHeight() * Math.Abs(adjustY / 21600f);
		}
		float width = GuideValues.GetWidth();
		float height = GuideValues.GetHeight();
		float cornerAngle = (float)(Math.Atan((double)(width / height)) * 180.0 / Math.PI);
		float tipAngle = 0f;
		if (adjustX > 0f && adjustY > 0f)
		{
			if (tipX < width / 2f && tipY > height)
			{
				tipAngle = 90f + (float)(Math.Atan((double)((width / 2f - tipX) / (tipY - height / 2f))) * 180.0 / Math.PI);
			}
			else if (tipX > width && tipY < height / 2f)
			{
				tipAngle = 360f - (float)(Math.Atan((double)((height / 2f - tipY) / (tipX - width / 2f))) * 180.0 / Math.PI);
			}
			else
			{
				tipAngle = (float)(Math.Atan((double)(tipY / tipX)) * 180.0 / Math.PI);
			}
		}
		else if (adjustX < 0f && adjustY > 0f)
		{
			if (tipY > height / 2f)
			{
				tipAngle = 90f + (float)(Math.Atan((double)((width / 2f + tipX) / (tipY - height / 2f))) * 180.0 / Math.PI);
			}
			else
			{
				tipAngle = 180f + (float)(Math.Atan((double)((height / 2f - tipY) / (tipX + width / 2f))) * 180.0 / Math.PI);
			}
		}
		else if (adjustX < 0f && adjustY < 0f)
		{
			tipAngle = 180f + (float)(Math.Atan((double)((height / 2f + tipY) / (tipX + width / 2f))) * 180.0 / Math.PI);
		}
		else if (tipX > width / 2f)
		{
			tipAngle = 360f - (float)(Math.Atan((double)((height / 2f + tipY) / (tipX - width / 2f))) * 180.0 / Math.PI);
		}
		else
		{
			tipAngle = 180f + (float)(Math.Atan((double)((height / 2f + tipY) / (width / 2f - tipX))) * 180.0 / Math.PI);
		}
		// Stays an empty rectangle at the origin when the angle matches no sector. Each branch
		// offsets by tipX or tipY exactly where BuildOutline shifts the body, so the text follows
		// the body rather than the pointer.
		RectangleF textBounds = default(RectangleF);
		if (tipAngle > 0f && tipAngle < 90f - cornerAngle)
		{
			textBounds = GuideValues.GetBounds();
		}
		else if (tipAngle > 90f - cornerAngle && tipAngle < 90f)
		{
			textBounds = GuideValues.GetBounds();
		}
		else if (tipAngle > 90f && tipAngle < 90f + cornerAngle)
		{
			if (adjustX < 0f)
			{
				textBounds = new RectangleF(GuideValues.GetLeft() + tipX, GuideValues.GetTop(), GuideValues.GetBounds().Width, GuideValues.GetBounds().Height);
			}
			else
			{
				textBounds = GuideValues.GetBounds();
			}
		}
		else if (tipAngle > 90f + cornerAngle && tipAngle < 180f)
		{
			textBounds = new RectangleF(GuideValues.GetLeft() + tipX, GuideValues.GetTop(), GuideValues.GetBounds().Width, GuideValues.GetBounds().Height);
		}
		else if (tipAngle > 180f && tipAngle < 180f + (90f - cornerAngle))
		{
			if (adjustY < 0f)
			{
				textBounds = new RectangleF(GuideValues.GetLeft() + tipX, GuideValues.GetTop() + tipY, GuideValues.GetBounds().Width, GuideValues.GetBounds().Height);
			}
			else
			{
				textBounds = new RectangleF(GuideValues.GetLeft() + tipX, GuideValues.GetTop(), GuideValues.GetBounds().Width, GuideValues.GetBounds().Height);
			}
		}
		else if (tipAngle > 180f + (90f - cornerAngle) && tipAngle <= 270f)
		{
			if (adjustX < 0f)
			{
				textBounds = new RectangleF(GuideValues.GetLeft() + tipX, GuideValues.GetTop() + tipY, GuideValues.GetBounds().Width, GuideValues.GetBounds().Height);
			}
			else
			{
				textBounds = new RectangleF(GuideValues.GetLeft(), GuideValues.GetTop() + tipY, GuideValues.GetBounds().Width, GuideValues.GetBounds().Height);
			}
		}
		else if (tipAngle > 270f && tipAngle < 270f + cornerAngle)
		{
			textBounds = new RectangleF(GuideValues.GetLeft(), GuideValues.GetTop() + tipY, GuideValues.GetBounds().Width, GuideValues.GetBounds().Height);
		}
		else if (tipAngle > 270f + cornerAngle && tipAngle < 360f)
		{
			if (adjustY < 0f)
			{
				textBounds = new RectangleF(GuideValues.GetLeft(), GuideValues.GetTop() + tipY, GuideValues.GetBounds().Width, GuideValues.GetBounds().Height);
			}
			else
			{
				textBounds = GuideValues.GetBounds();
			}
		}
		RectangleF bounds = textBounds;
		// A negative inflate moves each edge inward by half the line width. A line width of 4
		// shrinks the width and height by 4 in total.
		if (!GuideValues.GetLine().IsEmpty())
		{
			bounds.Inflate(-(GuideValues.GetLine().GetWidth() / 2f), -(GuideValues.GetLine().GetWidth() / 2f));
		}
		// Start or Both moves the left edge right by the margin and keeps the width. None or End
		// shrinks the width from the right. Any other arrow kind leaves the bounds as they are.
		float margin = BrushFactory.GetMargin(GuideValues.GetTextFrame());
		if (GuideValues.GetArrowKind() == ArrowKind.Start || GuideValues.GetArrowKind() == ArrowKind.Both)
		{
			bounds.X += margin;
		}
		else if (GuideValues.GetArrowKind() == ArrowKind.None || GuideValues.GetArrowKind() == ArrowKind.End)
		{
			bounds.Width -= margin;
		}
		BrushFactory.DrawText(Canvas, GuideValues, bounds, GuideValues.GetText(), GuideValues.GetFont(), GuideValues.GetTextFrame(), GuideValues.GetTextFormat(), GuideValues.GetArrowKind(), GuideValues.GetTextOptions());
	}
}
