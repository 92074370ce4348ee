/*
 * Builds and draws a rounded-rectangle callout whose pointer reaches toward a tip point. The tip
 * comes from two adjustment values, or from a built-in pair when fewer than two are present. The
 * constructor mirrors the target's transform according to class1065_0.int_3. BuildCalloutPath
 * sorts the tip into one of eight angle sectors, and each sector fixes which edge the pointer
 * leaves from and whether the body is shifted. DrawCallout repeats the same tip and sector
 * arithmetic on the shape's own size, so the text frame lands in the same shifted body before the
 * caption is drawn; the two calculations must be changed together.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Uses base members class1065_0 for shape data, interface83_0 as the render target and float_2 as
/// the divisor applied to each adjustment value.
/// </summary>
internal class CalloutShape : ShapeBase
{
	internal CalloutShape(IGraphicsCanvas canvas, float left, float top, DrawingShape shape)
		: base(canvas, left, top, shape)
	{
		Matrix matrix = null;
		// Case 2 mirrors vertically, case 3 mirrors in both axes and case 4 mirrors horizontally,
		// each translating by the layout height or width so the content lands back in the same
		// box; for example, case 2 maps y to Height − y. Any other value leaves the transform
		// untouched.
		switch (class1065_0.int_3)
		{
		case 2:
			matrix = new Matrix(1f, 0f, 0f, -1f, 0f, class1065_0.LayoutBounds().Height);
			break;
		case 3:
			matrix = new Matrix(-1f, 0f, 0f, -1f, class1065_0.LayoutBounds().Width, class1065_0.LayoutBounds().Height);
			break;
		case 4:
			matrix = new Matrix(-1f, 0f, 0f, 1f, class1065_0.LayoutBounds().Width, 0f);
			break;
		}
		if (matrix != null)
		{
			// The mirror is combined with a transform already present, so earlier placement
			// survives; SetTransform is used only when there is none.
			if (interface83_0.GetTransform() != null)
			{
				interface83_0.MultiplyTransform(matrix);
			}
			else
			{
				interface83_0.SetTransform(matrix);
			}
		}
	}

	internal override GraphicsPath BuildCalloutPath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float tipX = 0f;
		float tipY = 0f;
		float adjustX = 0f;
		float adjustY = 0f;
		PointF[] points = new PointF[7];
		// Corner arc size: for bounds of 200×100 this is 2·100·0.15 = 30, so each corner is a
		// quarter of a 30×30 ellipse.
		float diameter = 2f * Math.Min(bounds.Width, bounds.Height) * 0.15f;
		if (class1065_0.hyperlink != null)
		{
			// The first two entries of hyperlink.arrayList_0 are divided by float_2 and their
			// absolute values scale the size on top of half the size, so the tip never lies left
			// of or above the centre. The signs are kept in adjustX/adjustY to choose the
			// quadrant.
			if (class1065_0.hyperlink.arrayList_0.Count > 1)
			{
				adjustX = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]);
				adjustY = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]);
				tipX = bounds.Width / 2f + bounds.Width * Math.Abs(Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2);
				tipY = bounds.Height / 2f + bounds.Height * Math.Abs(Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / float_2);
			}
			else
			{
				// In the fallback pair the large integers feed only the sign tests below, while
				// the tip uses the fractional forms. For 200×100, tipX = 100 + 200·0.20473 ≈
				// 140.95 and tipY = 50 + 100·0.61957 ≈ 111.96.
				adjustX = -20473f;
				adjustY = 61957f;
				tipX = bounds.Width / 2f + bounds.Width * Math.Abs(-0.20473f);
				tipY = bounds.Height / 2f + bounds.Height * Math.Abs(0.61957f);
			}
			// A tip inside the box needs no pointer, so only the four rounded corners are traced
			// and the path is returned at once.
			if (tipX <= bounds.Width && tipY <= bounds.Height)
			{
				SizeF arcSize = new SizeF(diameter, diameter);
				RectangleF arc = new RectangleF(bounds.Location, arcSize);
				// Corners are traced clockwise from the top-left. Each AddArc is joined to the
				// previous segment by a straight line, so the four quarter arcs also produce the
				// straight edges.
				graphicsPath.AddArc(arc, 180f, 90f);
				arc.X = bounds.Right - diameter;
				graphicsPath.AddArc(arc, 270f, 90f);
				arc.Y = bounds.Bottom - diameter;
				graphicsPath.AddArc(arc, 0f, 90f);
				arc.X = bounds.Left;
				graphicsPath.AddArc(arc, 90f, 90f);
				graphicsPath.CloseFigure();
				return graphicsPath;
			}
		}
		else
		{
			adjustX = -20473f;
			adjustY = 61957f;
			tipX = bounds.Width / 2f + bounds.Width * Math.Abs(-0.20473f);
			tipY = bounds.Height / 2f + bounds.Height * Math.Abs(0.61957f);
		}
		// This is the angle of the box diagonal from the vertical, in degrees. It splits each
		// quadrant into a part where the pointer leaves a side edge and a part where it leaves the
		// top or bottom edge. For 200×100, atan(2) ≈ 63.43°, so the first split falls at 26.57°.
		float diagonalAngle = (float)(Math.Atan((double)(bounds.Width / bounds.Height)) * 180.0 / Math.PI);
		float tipAngle = 0f;
		// The sign pair places the tip in 0–360°, using a = atan(tipY/tipX), which lies between 0
		// and 90 because both tip values are positive. Both positive gives a, negative X with
		// positive Y gives 180 − a, and both negative gives 180 + a. Any other case, including a
		// zero, gives 360 − a. With the fallback pair, a ≈ 38.46°, so tipAngle ≈ 141.54°.
		tipAngle = ((!(adjustX > 0f) || !(adjustY > 0f)) ? ((!(adjustX < 0f) || !(adjustY > 0f)) ? ((!(adjustX < 0f) || !(adjustY < 0f)) ? (360f - (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI)) : (180f + (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI))) : (180f - (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI))) : (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI));
		if (tipAngle > 0f && tipAngle < 90f - diagonalAngle)
		{
			SizeF arcSize = new SizeF(diameter, diameter);
			RectangleF arc = new RectangleF(bounds.Location, arcSize);
			// The pointer sits on the right edge, leaving at 58% of the height and returning at
			// 83%. Its lines go between the top-right and bottom-right arcs so the clockwise
			// outline stays in order.
			points[0] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
			points[1] = new PointF(bounds.X + tipX, bounds.Y + tipY);
			points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
			graphicsPath.AddArc(arc, 180f, 90f);
			arc.X = bounds.Right - diameter;
			graphicsPath.AddArc(arc, 270f, 90f);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			arc.Y = bounds.Bottom - diameter;
			graphicsPath.AddArc(arc, 0f, 90f);
			arc.X = bounds.Left;
			graphicsPath.AddArc(arc, 90f, 90f);
		}
		else if (tipAngle > 90f - diagonalAngle && tipAngle < 90f)
		{
			SizeF arcSize = new SizeF(diameter, diameter);
			RectangleF arc = new RectangleF(bounds.Location, arcSize);
			// The pointer sits on the bottom edge, traced right to left from 83% to 58% of the
			// width, between the bottom-right and bottom-left arcs.
			points[0] = new PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
			points[1] = new PointF(bounds.X + tipX, bounds.Y + tipY);
			points[2] = new PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
			graphicsPath.AddArc(arc, 180f, 90f);
			arc.X = bounds.Right - diameter;
			graphicsPath.AddArc(arc, 270f, 90f);
			arc.Y = bounds.Bottom - diameter;
			graphicsPath.AddArc(arc, 0f, 90f);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			arc.X = bounds.Left;
			graphicsPath.AddArc(arc, 90f, 90f);
		}
		else if (tipAngle > 90f && tipAngle < 90f + diagonalAngle)
		{
			// The pointer leaves the bottom edge toward the left. If tipX overshoots the width,
			// the whole body moves right by the overshoot and the tip is pinned at bounds.X.
			// Otherwise the tip is mirrored to width − tipX. The fallback case on 200×100 lands
			// here, with the tip at about (59.05, 111.96) and the pointer running from x 84 to 34.
			if (tipX > bounds.Width)
			{
				SizeF arcSize = new SizeF(diameter, diameter);
				// Example: width 200 and tipX 260 give a shift of 60, so the body spans x 60–260
				// and the tip stays at x 0.
				float shiftX = tipX - bounds.Width;
				RectangleF arc = new RectangleF(bounds.Location, arcSize);
				points[0] = new PointF(shiftX + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[1] = new PointF(bounds.X, tipY + bounds.Y);
				points[2] = new PointF(shiftX + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				arc.X += shiftX;
				graphicsPath.AddArc(arc, 180f, 90f);
				arc.X = bounds.Right - diameter + shiftX;
				graphicsPath.AddArc(arc, 270f, 90f);
				arc.Y = bounds.Bottom - diameter;
				graphicsPath.AddArc(arc, 0f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				arc.X = bounds.Left + shiftX;
				graphicsPath.AddArc(arc, 90f, 90f);
			}
			else
			{
				SizeF arcSize = new SizeF(diameter, diameter);
				RectangleF arc = new RectangleF(bounds.Location, arcSize);
				points[0] = new PointF(0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[1] = new PointF(bounds.X + bounds.Width - tipX, tipY + bounds.Y);
				points[2] = new PointF(0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				graphicsPath.AddArc(arc, 180f, 90f);
				arc.X = bounds.Right - diameter;
				graphicsPath.AddArc(arc, 270f, 90f);
				arc.Y = bounds.Bottom - diameter;
				graphicsPath.AddArc(arc, 0f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				arc.X = bounds.Left;
				graphicsPath.AddArc(arc, 90f, 90f);
			}
		}
		else if (tipAngle > 90f + diagonalAngle && tipAngle < 180f)
		{
			SizeF arcSize = new SizeF(diameter, diameter);
			RectangleF arc = new RectangleF(bounds.Location, arcSize);
			float shiftX = tipX - bounds.Width;
			// The pointer sits on the left edge from 83% to 58% of the height. Its lines come
			// after the last arc, running from the bottom-left arc to the tip, and CloseFigure
			// joins them back to the top-left arc.
			points[0] = new PointF(shiftX + bounds.X, bounds.Height * 0.83f + bounds.Y);
			points[1] = new PointF(bounds.X, tipY + bounds.Y);
			points[2] = new PointF(shiftX + bounds.X, bounds.Height * 0.58f + bounds.Y);
			arc.X += shiftX;
			graphicsPath.AddArc(arc, 180f, 90f);
			arc.X = bounds.Right - diameter + shiftX;
			graphicsPath.AddArc(arc, 270f, 90f);
			arc.Y = bounds.Bottom - diameter;
			graphicsPath.AddArc(arc, 0f, 90f);
			arc.X = bounds.Left + shiftX;
			graphicsPath.AddArc(arc, 90f, 90f);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
		}
		else if (tipAngle > 180f && tipAngle < 180f + (90f - diagonalAngle))
		{
			// The pointer sits on the left edge, traced upward from 42% to 17% of the height. The
			// body moves right by tipX − width, and also moves down when tipY exceeds the height,
			// which pins the tip to the bounds origin. Otherwise the tip is mirrored to height −
			// tipY.
			if (tipY > bounds.Height)
			{
				SizeF arcSize = new SizeF(diameter, diameter);
				RectangleF arc = new RectangleF(bounds.Location, arcSize);
				float shiftX = tipX - bounds.Width;
				float shiftY = tipY - bounds.Height;
				points[0] = new PointF(shiftX + bounds.X, bounds.Height * 0.42f + shiftY + bounds.Y);
				points[1] = new PointF(bounds.X, bounds.Y);
				points[2] = new PointF(shiftX + bounds.X, bounds.Height * 0.17f + shiftY + bounds.Y);
				arc.X += shiftX;
				arc.Y += shiftY;
				graphicsPath.AddArc(arc, 180f, 90f);
				arc.X = bounds.Right - diameter + shiftX;
				graphicsPath.AddArc(arc, 270f, 90f);
				arc.Y = bounds.Bottom - diameter + shiftY;
				graphicsPath.AddArc(arc, 0f, 90f);
				arc.X = bounds.Left + shiftX;
				graphicsPath.AddArc(arc, 90f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
			}
			else
			{
				SizeF arcSize = new SizeF(diameter, diameter);
				RectangleF arc = new RectangleF(bounds.Location, arcSize);
				float shiftX = tipX - bounds.Width;
				points[0] = new PointF(shiftX + bounds.X, bounds.Height * 0.42f + bounds.Y);
				points[1] = new PointF(bounds.X, bounds.Height - tipY + bounds.Y);
				points[2] = new PointF(shiftX + bounds.X, bounds.Height * 0.17f + bounds.Y);
				arc.X += shiftX;
				graphicsPath.AddArc(arc, 180f, 90f);
				arc.X = bounds.Right - diameter + shiftX;
				graphicsPath.AddArc(arc, 270f, 90f);
				arc.Y = bounds.Bottom - diameter;
				graphicsPath.AddArc(arc, 0f, 90f);
				arc.X = bounds.Left + shiftX;
				graphicsPath.AddArc(arc, 90f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
			}
		}
		else if (tipAngle > 180f + (90f - diagonalAngle) && tipAngle < 270f)
		{
			// The pointer sits on the top edge from 17% to 42% of the width, added straight after
			// the top-left arc. An X overshoot shifts the body both right and down, pinning the
			// tip to the origin. Without one, the tip is mirrored to width − tipX on the top line
			// and only the vertical shift applies.
			if (tipX > bounds.Width)
			{
				SizeF arcSize = new SizeF(diameter, diameter);
				RectangleF arc = new RectangleF(bounds.Location, arcSize);
				float shiftX = tipX - bounds.Width;
				float shiftY = tipY - bounds.Height;
				points[0] = new PointF(shiftX + 0.17f * bounds.Width + bounds.X, shiftY + bounds.Y);
				points[1] = new PointF(bounds.X, bounds.Y);
				points[2] = new PointF(shiftX + 0.42f * bounds.Width + bounds.X, shiftY + bounds.Y);
				arc.X += shiftX;
				arc.Y += shiftY;
				graphicsPath.AddArc(arc, 180f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				arc.X = bounds.Right - diameter + shiftX;
				graphicsPath.AddArc(arc, 270f, 90f);
				arc.Y = bounds.Bottom - diameter + shiftY;
				graphicsPath.AddArc(arc, 0f, 90f);
				arc.X = bounds.Left + shiftX;
				graphicsPath.AddArc(arc, 90f, 90f);
			}
			else
			{
				SizeF arcSize = new SizeF(diameter, diameter);
				RectangleF arc = new RectangleF(bounds.Location, arcSize);
				float shiftY = tipY - bounds.Height;
				points[0] = new PointF(bounds.Width * 0.17f + bounds.X, shiftY + bounds.Y);
				points[1] = new PointF(bounds.X + bounds.Width - tipX, bounds.Y);
				points[2] = new PointF(0.42f * bounds.Width + bounds.X, shiftY + bounds.Y);
				arc.Y += shiftY;
				graphicsPath.AddArc(arc, 180f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				arc.X = bounds.Right - diameter;
				graphicsPath.AddArc(arc, 270f, 90f);
				arc.Y = bounds.Bottom - diameter + shiftY;
				graphicsPath.AddArc(arc, 0f, 90f);
				arc.X = bounds.Left;
				graphicsPath.AddArc(arc, 90f, 90f);
			}
		}
		else if (tipAngle > 270f && tipAngle < 270f + diagonalAngle)
		{
			// The pointer sits on the top edge from 58% to 83% of the width, with the tip at
			// (tipX, 0) relative to bounds. The body moves vertically by tipY − height.
			SizeF arcSize = new SizeF(diameter, diameter);
			RectangleF arc = new RectangleF(bounds.Location, arcSize);
			float shiftY = tipY - bounds.Height;
			points[0] = new PointF(0.58f * bounds.Width + bounds.X, shiftY + bounds.Y);
			points[1] = new PointF(bounds.X + tipX, bounds.Y);
			points[2] = new PointF(0.83f * bounds.Width + bounds.X, shiftY + bounds.Y);
			arc.Y += shiftY;
			graphicsPath.AddArc(arc, 180f, 90f);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			arc.X = bounds.Right - diameter;
			graphicsPath.AddArc(arc, 270f, 90f);
			arc.Y = bounds.Bottom - diameter + shiftY;
			graphicsPath.AddArc(arc, 0f, 90f);
			arc.X = bounds.Left;
			graphicsPath.AddArc(arc, 90f, 90f);
		}
		else if (tipAngle > 270f + diagonalAngle && tipAngle < 360f)
		{
			// The pointer sits on the right edge from 17% to 42% of the height, between the
			// top-right and bottom-right arcs. A height overshoot moves the body down and pins the
			// tip to the top line. Otherwise the tip is mirrored to height − tipY.
			if (tipY > bounds.Height)
			{
				SizeF arcSize = new SizeF(diameter, diameter);
				RectangleF arc = new RectangleF(bounds.Location, arcSize);
				float shiftY = tipY - bounds.Height;
				points[0] = new PointF(bounds.Width + bounds.X, shiftY + bounds.Height * 0.17f + bounds.Y);
				points[1] = new PointF(bounds.X + tipX, bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + shiftY + bounds.Y);
				arc.Y += shiftY;
				graphicsPath.AddArc(arc, 180f, 90f);
				arc.X = bounds.Right - diameter;
				graphicsPath.AddArc(arc, 270f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				arc.Y = bounds.Bottom - diameter + shiftY;
				graphicsPath.AddArc(arc, 0f, 90f);
				arc.X = bounds.Left;
				graphicsPath.AddArc(arc, 90f, 90f);
			}
			else
			{
				SizeF arcSize = new SizeF(diameter, diameter);
				RectangleF arc = new RectangleF(bounds.Location, arcSize);
				points[0] = new PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
				points[1] = new PointF(bounds.X + tipX, bounds.Y + bounds.Height - tipY);
				points[2] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
				graphicsPath.AddArc(arc, 180f, 90f);
				arc.X = bounds.Right - diameter;
				graphicsPath.AddArc(arc, 270f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				arc.Y = bounds.Bottom - diameter;
				graphicsPath.AddArc(arc, 0f, 90f);
				arc.X = bounds.Left;
				graphicsPath.AddArc(arc, 90f, 90f);
			}
		}
		// Closes the outline from its last segment back to the start of the top-left arc.
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	internal override void DrawCallout()
	{
		float tipX = 0f;
		float tipY = 0f;
		float adjustX = 0f;
		float adjustY = 0f;
		// This is the same tip arithmetic as BuildCalloutPath, measured on Width() and Height() of
		// class1065_0 rather than on a passed rectangle.
		if (class1065_0.hyperlink != null && class1065_0.hyperlink.arrayList_0.Count > 1)
		{
			adjustX = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]);
			adjustY = Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]);
			tipX = class1065_0.Width() / 2f + class1065_0.Width() * Math.Abs(Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2);
			tipY = class1065_0.Height() / 2f + class1065_0.Height() * Math.Abs(Convert.ToSingle(class1065_0.hyperlink.arrayList_0[1]) / float_2);
		}
		else
		{
			adjustX = -20473f;
			adjustY = 61957f;
			tipX = class1065_0.Width() / 2f + class1065_0.Width() * Math.Abs(-0.20473f);
			tipY = class1065_0.Height() / 2f + class1065_0.Height() * Math.Abs(0.61957f);
		}
		float diagonalAngle = (float)(Math.Atan((double)(class1065_0.Width() / class1065_0.Height())) * 180.0 / Math.PI);
		float tipAngle = 0f;
		tipAngle = ((!(adjustX > 0f) || !(adjustY > 0f)) ? ((!(adjustX < 0f) || !(adjustY > 0f)) ? ((!(adjustX < 0f) || !(adjustY < 0f)) ? (360f - (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI)) : (180f + (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI))) : (180f - (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI))) : (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI));
		RectangleF frame = default(RectangleF);
		RectangleF textBounds = default(RectangleF);
		// A tip inside the shape keeps the unshifted Frame(). Each later branch moves the frame by
		// the same shiftX/shiftY that BuildCalloutPath applies to the body, keeping Frame()'s
		// size, so the text stays inside the moved rectangle.
		if (tipX <= class1065_0.Width() && tipY <= class1065_0.Height())
		{
			frame = class1065_0.Frame();
		}
		else if (tipAngle > 0f && tipAngle < 90f - diagonalAngle)
		{
			frame = class1065_0.Frame();
		}
		else if (tipAngle > 90f - diagonalAngle && tipAngle < 90f)
		{
			frame = class1065_0.Frame();
		}
		else if (tipAngle > 90f && tipAngle < 90f + diagonalAngle)
		{
			if (tipX > class1065_0.Width())
			{
				float shiftX = tipX - class1065_0.Width();
				frame = new RectangleF(class1065_0.Left() + shiftX, class1065_0.Top(), class1065_0.Frame().Width, class1065_0.Frame().Height);
			}
			else
			{
				frame = class1065_0.Frame();
			}
		}
		else if (tipAngle > 90f + diagonalAngle && tipAngle < 180f)
		{
			float shiftX = tipX - class1065_0.Width();
			// A negative overshoot is clamped to zero, so in this sector the frame never moves
			// left of Left().
			if (shiftX < 0f)
			{
				shiftX = 0f;
			}
			frame = new RectangleF(class1065_0.Left() + shiftX, class1065_0.Top(), class1065_0.Frame().Width, class1065_0.Frame().Height);
		}
		else if (tipAngle > 180f && tipAngle < 180f + (90f - diagonalAngle))
		{
			if (tipY > class1065_0.Height())
			{
				float shiftX = tipX - class1065_0.Width();
				float shiftY = tipY - class1065_0.Height();
				frame = new RectangleF(class1065_0.Left() + shiftX, class1065_0.Top() + shiftY, class1065_0.Frame().Width, class1065_0.Frame().Height);
			}
			else
			{
				float shiftX = tipX - class1065_0.Width();
				frame = new RectangleF(class1065_0.Left() + shiftX, class1065_0.Top(), class1065_0.Frame().Width, class1065_0.Frame().Height);
			}
		}
		else if (tipAngle > 180f + (90f - diagonalAngle) && tipAngle < 270f)
		{
			if (tipX > class1065_0.Width())
			{
				float shiftX = tipX - class1065_0.Width();
				float shiftY = tipY - class1065_0.Height();
				frame = new RectangleF(class1065_0.Left() + shiftX, class1065_0.Top() + shiftY, class1065_0.Frame().Width, class1065_0.Frame().Height);
			}
			else
			{
				float shiftY = tipY - class1065_0.Height();
				frame = new RectangleF(class1065_0.Left(), class1065_0.Top() + shiftY, class1065_0.Frame().Width, class1065_0.Frame().Height);
			}
		}
		else if (tipAngle > 270f && tipAngle < 270f + diagonalAngle)
		{
			float shiftY = tipY - class1065_0.Height();
			frame = new RectangleF(class1065_0.Left(), class1065_0.Top() + shiftY, class1065_0.Frame().Width, class1065_0.Frame().Height);
		}
		else if (tipAngle > 270f + diagonalAngle && tipAngle < 360f)
		{
			if (tipY > class1065_0.Height())
			{
				float shiftY = tipY - class1065_0.Height();
				frame = new RectangleF(class1065_0.Left(), class1065_0.Top() + shiftY, class1065_0.Frame().Width, class1065_0.Frame().Height);
			}
			else
			{
				frame = class1065_0.Frame();
			}
		}
		textBounds = frame;
		// Unless Outline().method_3() is true, each side moves inward by half of
		// Outline().method_15(). A value of 4 moves each side in by 2 and cuts the width and
		// height by 4.
		if (!class1065_0.Outline().method_3())
		{
			textBounds.Inflate(0f - class1065_0.Outline().method_15() / 2f, 0f - class1065_0.Outline().method_15() / 2f);
		}
		float emHeight = GraphicsHelper.GetFontEmHeight(class1065_0.Font());
		// For const_7 and const_9, the left edge moves right by one em height with the width
		// unchanged, which shifts the whole area. For const_0 and const_8, only the width shrinks
		// by that amount. Other modes leave the area alone.
		switch (class1065_0.FillMode())
		{
		case TextAlignment2.const_7:
		case TextAlignment2.const_9:
			textBounds.X += emHeight;
			break;
		case TextAlignment2.const_0:
		case TextAlignment2.const_8:
			textBounds.Width -= emHeight;
			break;
		}
		float offsetX = 0f;
		float offsetY = 0f;
		// When the parent's Kind() is 0, smethod_0 supplies an offset that is subtracted from the
		// text position.
		if (class1065_0.parent != null && (int)class1065_0.parent.Kind() == 0)
		{
			ShapeBase.smethod_0(class1065_0, out offsetX, out offsetY);
		}
		textBounds.X -= offsetX;
		textBounds.Y -= offsetY;
		// Only for a GraphicsRenderTarget, a second mirror is combined into the current transform,
		// including any set by the constructor. It translates by twice the layout size minus the
		// text size: with layout height 100 and text height 80, case 2 maps y to 120 − y.
		if (interface83_0 is GraphicsRenderTarget)
		{
			Matrix matrix = null;
			switch (class1065_0.int_3)
			{
			case 2:
				matrix = new Matrix(1f, 0f, 0f, -1f, 0f, class1065_0.LayoutBounds().Height + class1065_0.LayoutBounds().Height - textBounds.Height);
				break;
			case 3:
				matrix = new Matrix(-1f, 0f, 0f, -1f, class1065_0.LayoutBounds().Width + class1065_0.LayoutBounds().Width - textBounds.Width, class1065_0.LayoutBounds().Height + class1065_0.LayoutBounds().Height - textBounds.Height);
				break;
			case 4:
				matrix = new Matrix(-1f, 0f, 0f, 1f, class1065_0.LayoutBounds().Width + class1065_0.LayoutBounds().Width - textBounds.Width, 0f);
				break;
			}
			if (matrix != null)
			{
				if (interface83_0.GetTransform() != null)
				{
					interface83_0.MultiplyTransform(matrix);
				}
				else
				{
					interface83_0.SetTransform(matrix);
				}
			}
		}
		// Draws the caption into the adjusted text area under whatever transform is now on the
		// target.
		GraphicsHelper.DrawTextBody(interface83_0, class1065_0, textBounds, class1065_0.Caption(), class1065_0.Align(), class1065_0.Font(), class1065_0.Color(), class1065_0.FillMode(), class1065_0.LineMode());
	}
}
