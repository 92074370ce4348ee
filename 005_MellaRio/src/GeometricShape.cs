/*
 * Draws a rectangular box with a triangular pointer reaching out to a tip point, and lays out the
 * box's text to match. The tip comes from the adjustment entries keyed 327 and 328. Each is read
 * as a fraction of 21600 of the box width or height, and 1111 and 26041 are used when no entry
 * sets them. Both methods turn the tip into the same angle and compare it with bands bounded by
 * the corner angle. That way the text rectangle chosen in RenderContent moves by the same offsets
 * that the path method applies to the body in that band.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;

internal class GeometricShape : ShapeRenderer3
{
	internal GeometricShape( RenderContext2 context,float offsetX, float offsetY, ShapeStyle style ) : base(context, offsetX, offsetY, style)
	{
	  
	}
	/// <summary>
	/// Returns a closed seven-point outline. array[0] is the tip, array[1] and array[6] are where
	/// the pointer meets one edge, and array[2] to array[5] are the four body corners in order.
	/// When the tip falls inside the box, the pointer is dropped and the plain bounds rectangle is
	/// returned instead.
	/// </summary>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float width = 0f;
		float height = 0f;
		PointF[] array = new PointF[7];
		// Fallbacks used when no adjustment entry carries key 327 or 328. When the list is empty,
		// they are what the else branch below scales.
		float adjustX = 1111f;
		float adjustY = 26041f;
		ArrayList lstGdList = this.Shape.ausx.ShapeAdjustments;
		if (lstGdList.Count > 0)
		{
			// Every entry is scanned, so if a key repeats, the last matching entry wins; entries
			// with any other key are ignored.
			foreach (object obj in lstGdList)
			{
				ShapeAdjustment adjustment = (ShapeAdjustment)obj;
				if (adjustment.yaa() == 327)
				{
					adjustX = Convert.ToSingle(adjustment.xzz());
				}
				if (adjustment.yaa() == 328)
				{
					adjustY = Convert.ToSingle(adjustment.xzz());
				}
			}
			// width and height become the tip's distances from the left and top edges, made
			// non-negative by Math.Abs. The sign survives only in adjustX and adjustY, which
			// choose the quadrant below.
			width = Math.Abs(bounds.Width * (adjustX / 21600f));
			height = Math.Abs(bounds.Height * (adjustY / 21600f));
			// A tip with both adjustments positive and lying inside the box needs no pointer. This
			// test runs only when the list has entries, so the default values never reach it.
			if (adjustX > 0f && adjustY > 0f && width <= bounds.Width && height <= bounds.Height)
			{
				graphicsPath.AddRectangle(bounds);
				return graphicsPath;
			}
		}
		else
		{
			// With the defaults and a 100 by 100 box, width = 100 * 1111/21600 ≈ 5.14 and height =
			// 100 * 26041/21600 ≈ 120.56. That puts the tip just right of the left edge and below
			// the bottom.
			width = bounds.Width * Math.Abs(adjustX / 21600f);
			height = bounds.Height * Math.Abs(adjustY / 21600f);
		}
		// Corner angle in degrees: the band border 90 - diagonal equals atan(H/W), the direction
		// from the centre to the bottom-right corner. For a square it is 45. A zero height gives
		// an infinite float ratio and 90, not an exception.
		float diagonal = (float)(Math.Atan((double)(bounds.Width / bounds.Height)) * 180.0 / 3.1415926535897931);
		// angle grows clockwise on screen from the rightward direction, since y grows downward. So
		// 0 to 90 points right-and-down and 180 to 270 points left-and-up; each branch adds an
		// atan of distance ratios to a quadrant base.
		float angle = 0f;
		if (adjustX > 0f && adjustY > 0f)
		{
			if (width < bounds.Width / 2f && height > bounds.Height)
			{
				// Continuing the example: 90 + atan((50 - 5.14) / (120.56 - 50)) = 90 +
				// atan(0.636) ≈ 122.4, which lands in the 90 to 135 band.
				angle = 90f + (float)(Math.Atan((double)((bounds.Width / 2f - width) / (height - bounds.Height / 2f))) * 180.0 / 3.1415926535897931);
			}
			else if (width > bounds.Width && height < bounds.Height / 2f)
			{
				angle = 360f - (float)(Math.Atan((double)((bounds.Height / 2f - height) / (width - bounds.Width / 2f))) * 180.0 / 3.1415926535897931);
			}
			else
			{
				// This branch measures from the top-left corner rather than the centre. With a
				// zero-width box, height/width is infinite and gives 90, or NaN when height is
				// also 0; NaN matches no band.
				angle = (float)(Math.Atan((double)(height / width)) * 180.0 / 3.1415926535897931);
			}
		}
		else if (adjustX < 0f && adjustY > 0f)
		{
			if (height > bounds.Height / 2f)
			{
				angle = 90f + (float)(Math.Atan((double)((bounds.Width / 2f + width) / (height - bounds.Height / 2f))) * 180.0 / 3.1415926535897931);
			}
			else
			{
				angle = 180f + (float)(Math.Atan((double)((bounds.Height / 2f - height) / (width + bounds.Width / 2f))) * 180.0 / 3.1415926535897931);
			}
		}
		else if (adjustX < 0f && adjustY < 0f)
		{
			// With both adjustments negative the tip is above-left, giving an angle between 180
			// and 270.
			angle = 180f + (float)(Math.Atan((double)((bounds.Height / 2f + height) / (width + bounds.Width / 2f))) * 180.0 / 3.1415926535897931);
		}
		else if (width > bounds.Width / 2f)
		{
			angle = 360f - (float)(Math.Atan((double)((bounds.Height / 2f + height) / (width - bounds.Width / 2f))) * 180.0 / 3.1415926535897931);
		}
		else
		{
			angle = 180f + (float)(Math.Atan((double)((bounds.Height / 2f + height) / (bounds.Width / 2f - width))) * 180.0 / 3.1415926535897931);
		}
		// The comparisons are strict except at 270, which the upper-left band takes. An angle that
		// lands exactly on another band border matches no branch, and all seven points stay at
		// (0,0).
		if (angle > 0f && angle < 90f - diagonal)
		{
			// Pointer leaves the right edge between 58% and 83% of the height.
			array[0] = new PointF(bounds.X + width, bounds.Y + height);
			array[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
			array[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			array[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
			array[4] = new PointF(bounds.X, bounds.Y);
			array[5] = new PointF(bounds.X + bounds.Width, bounds.Y);
			array[6] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
		}
		else if (angle > 90f - diagonal && angle < 90f)
		{
			// Pointer leaves the bottom edge between 58% and 83% of the width.
			array[0] = new PointF(bounds.X + width, bounds.Y + height);
			array[1] = new PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
			array[2] = new PointF(bounds.X, bounds.Y + bounds.Height);
			array[3] = new PointF(bounds.X, bounds.Y);
			array[4] = new PointF(bounds.X + bounds.Width, bounds.Y);
			array[5] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			array[6] = new PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
		}
		else if (angle > 90f && angle < 90f + diagonal)
		{
			// Pointer leaves the bottom edge between 17% and 42% of the width. With a negative
			// adjustX, the tip sits on bounds.X and the body is shifted right by width, so the
			// outline reaches width past the right edge of bounds. In the example adjustX is
			// positive, so the tip lands at (X + 5.14, Y + 120.56).
			if (adjustX < 0f)
			{
				array[0] = new PointF(bounds.X, height + bounds.Y);
				array[1] = new PointF(width + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				array[2] = new PointF(width + bounds.X, bounds.Height + bounds.Y);
				array[3] = new PointF(width + bounds.X, bounds.Y);
				array[4] = new PointF(width + bounds.Width + bounds.X, bounds.Y);
				array[5] = new PointF(width + bounds.Width + bounds.X, bounds.Height + bounds.Y);
				array[6] = new PointF(width + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
			}
			else
			{
				array[0] = new PointF(bounds.X + width, height + bounds.Y);
				array[1] = new PointF(0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				array[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
				array[3] = new PointF(bounds.X, bounds.Y);
				array[4] = new PointF(bounds.Width + bounds.X, bounds.Y);
				array[5] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
				array[6] = new PointF(0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
			}
		}
		else if (angle > 90f + diagonal && angle < 180f)
		{
			// Pointer leaves the left edge between 58% and 83% of the height. This band shifts the
			// body right by width and puts the tip on bounds.X whatever the sign of adjustX.
			array[0] = new PointF(bounds.X, height + bounds.Y);
			array[1] = new PointF(width + bounds.X, bounds.Height * 0.58f + bounds.Y);
			array[2] = new PointF(width + bounds.X, bounds.Y);
			array[3] = new PointF(width + bounds.Width + bounds.X, bounds.Y);
			array[4] = new PointF(width + bounds.Width + bounds.X, bounds.Y + bounds.Height);
			array[5] = new PointF(width + bounds.X, bounds.Height + bounds.Y);
			array[6] = new PointF(width + bounds.X, bounds.Height * 0.83f + bounds.Y);
		}
		else if (angle > 180f && angle < 180f + (90f - diagonal))
		{
			// Pointer leaves the left edge between 17% and 42% of the height, with the body
			// shifted right by width. A negative adjustY also shifts the body down by height and
			// moves the tip to the top-left corner.
			if (adjustY < 0f)
			{
				array[0] = new PointF(bounds.X, bounds.Y);
				array[1] = new PointF(width + bounds.X, bounds.Height * 0.17f + height + bounds.Y);
				array[2] = new PointF(width + bounds.X, height + bounds.Y);
				array[3] = new PointF(width + bounds.Width + bounds.X, height + bounds.Y);
				array[4] = new PointF(width + bounds.Width + bounds.X, bounds.Y + bounds.Height + height);
				array[5] = new PointF(width + bounds.X, height + bounds.Height + bounds.Y);
				array[6] = new PointF(width + bounds.X, bounds.Height * 0.42f + height + bounds.Y);
			}
			else
			{
				array[0] = new PointF(bounds.X, height + bounds.Y);
				array[1] = new PointF(width + bounds.X, bounds.Height * 0.17f + bounds.Y);
				array[2] = new PointF(width + bounds.X, bounds.Y);
				array[3] = new PointF(width + bounds.Width + bounds.X, bounds.Y);
				array[4] = new PointF(width + bounds.Width + bounds.X, bounds.Y + bounds.Height);
				array[5] = new PointF(width + bounds.X, bounds.Height + bounds.Y);
				array[6] = new PointF(width + bounds.X, bounds.Height * 0.42f + bounds.Y);
			}
		}
		else if (angle > 180f + (90f - diagonal) && angle <= 270f)
		{
			// Pointer leaves the top edge between 17% and 42% of the width, with the body shifted
			// down by height. A negative adjustX also shifts it right by width and moves the tip
			// to the top-left corner.
			if (adjustX < 0f)
			{
				array[0] = new PointF(bounds.X, bounds.Y);
				array[1] = new PointF(width + 0.42f * bounds.Width + bounds.X, height + bounds.Y);
				array[2] = new PointF(width + bounds.Width + bounds.X, height + bounds.Y);
				array[3] = new PointF(width + bounds.Width + bounds.X, height + bounds.Height + bounds.Y);
				array[4] = new PointF(width + bounds.X, bounds.Y + bounds.Height + height);
				array[5] = new PointF(width + bounds.X, height + bounds.Y);
				array[6] = new PointF(width + 0.17f * bounds.Width + bounds.X, height + bounds.Y);
			}
			else
			{
				array[0] = new PointF(bounds.X + width, bounds.Y);
				array[1] = new PointF(0.42f * bounds.Width + bounds.X, height + bounds.Y);
				array[2] = new PointF(bounds.Width + bounds.X, height + bounds.Y);
				array[3] = new PointF(bounds.Width + bounds.X, height + bounds.Height + bounds.Y);
				array[4] = new PointF(bounds.X, bounds.Y + height + bounds.Height);
				array[5] = new PointF(bounds.X, height + bounds.Y);
				array[6] = new PointF(bounds.Width * 0.17f + bounds.X, height + bounds.Y);
			}
		}
		else if (angle > 270f && angle < 270f + diagonal)
		{
			// Pointer leaves the top edge between 58% and 83% of the width, with the body shifted
			// down by height and the tip on bounds.Y.
			array[0] = new PointF(bounds.X + width, bounds.Y);
			array[1] = new PointF(0.83f * bounds.Width + bounds.X, height + bounds.Y);
			array[2] = new PointF(bounds.Width + bounds.X, height + bounds.Y);
			array[3] = new PointF(bounds.Width + bounds.X, height + bounds.Height + bounds.Y);
			array[4] = new PointF(bounds.X, bounds.Y + height + bounds.Height);
			array[5] = new PointF(bounds.X, height + bounds.Y);
			array[6] = new PointF(0.58f * bounds.Width + bounds.X, height + bounds.Y);
		}
		else if (angle > 270f + diagonal && angle < 360f)
		{
			// Pointer leaves the right edge between 17% and 42% of the height. A negative adjustY
			// shifts the body down by height and puts the tip on bounds.Y; otherwise nothing is
			// shifted.
			if (adjustY < 0f)
			{
				array[0] = new PointF(bounds.X + width, bounds.Y);
				array[1] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + height + bounds.Y);
				array[2] = new PointF(bounds.Width + bounds.X, height + bounds.Height + bounds.Y);
				array[3] = new PointF(bounds.X, height + bounds.Height + bounds.Y);
				array[4] = new PointF(bounds.X, bounds.Y + height);
				array[5] = new PointF(bounds.Width + bounds.X, height + bounds.Y);
				array[6] = new PointF(bounds.Width + bounds.X, height + bounds.Height * 0.17f + bounds.Y);
			}
			else
			{
				array[0] = new PointF(bounds.X + width, bounds.Y + height);
				array[1] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
				array[2] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
				array[3] = new PointF(bounds.X, bounds.Height + bounds.Y);
				array[4] = new PointF(bounds.X, bounds.Y);
				array[5] = new PointF(bounds.Width + bounds.X, bounds.Y);
				array[6] = new PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
			}
		}
		// The seven edges join the points in array order and close back at the tip, so the pointer
		// is the triangle array[6], array[0], array[1]. If no band matched, every point is (0,0)
		// and the figure has no area.
		graphicsPath.AddLine(array[0], array[1]);
		graphicsPath.AddLine(array[1], array[2]);
		graphicsPath.AddLine(array[2], array[3]);
		graphicsPath.AddLine(array[3], array[4]);
		graphicsPath.AddLine(array[4], array[5]);
		graphicsPath.AddLine(array[5], array[6]);
		graphicsPath.AddLine(array[6], array[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
	/// <summary>
	/// Repeats the tip and angle math of the path method, with auth() and autj() standing where
	/// that method uses the bounds width and height. There is no inside-the-box shortcut here, so a
	/// tip inside still runs the band choice.
	/// </summary>
	internal override void RenderContent()
	{
		this.Canvas.__n4e07408562bedb8b60ce05c1();
		// Remains an empty rectangle at (0,0) when the angle lands on a band border and no branch
		// assigns it.
		RectangleF textRect = new RectangleF(0f, 0f, 0f, 0f);
		float offsetX = 0f;
		float offsetY = 0f;
		float adjustX = 1111f;
		float adjustY = 26041f;
		ArrayList lstGdList = this.Shape.ausx.ShapeAdjustments;
		if (lstGdList.Count > 0)
		{
			foreach (object obj in lstGdList)
			{
				ShapeAdjustment adjustment = (ShapeAdjustment)obj;
				if (adjustment.yaa() == 327)
				{
				   adjustX = Convert.ToSingle(adjustment.xzz());
				}
				if (adjustment.yaa() == 328)
				{
				   adjustY = Convert.ToSingle(adjustment.xzz());
				}
			}
			// As in the path method, the offsets are non-negative and the signs stay in adjustX
			// and adjustY.
			offsetX = Math.Abs(this.Shape.auth() * (adjustX / 21600f));
			offsetY = Math.Abs(this.Shape.autj() * (adjustY / 21600f));
		}
		else
		{
			// With no entries, the defaults give offsets of about 5.14% of auth() and 120.56% of
			// autj().
			offsetX = this.Shape.auth() * Math.Abs(adjustX / 21600f);
			offsetY = this.Shape.autj() * Math.Abs(adjustY / 21600f);
		}
		float diagonal = (float)(Math.Atan((double)(this.Shape.auth() / this.Shape.autj())) * 180.0 / 3.1415926535897931);
		float angle = 0f;
		if (adjustX > 0f && adjustY > 0f)
		{
			if (offsetX < this.Shape.auth() / 2f && offsetY > this.Shape.autj())
			{
				angle = 90f + (float)(Math.Atan((double)((this.Shape.auth() / 2f - offsetX) / (offsetY - this.Shape.autj() / 2f))) * 180.0 / 3.1415926535897931);
			}
			else if (offsetX > this.Shape.auth() && offsetY < this.Shape.autj() / 2f)
			{
				angle = 360f - (float)(Math.Atan((double)((this.Shape.autj() / 2f - offsetY) / (offsetX - this.Shape.auth() / 2f))) * 180.0 / 3.1415926535897931);
			}
			else
			{
				angle = (float)(Math.Atan((double)(offsetY / offsetX)) * 180.0 / 3.1415926535897931);
			}
		}
		else if (adjustX < 0f && adjustY > 0f)
		{
			if (offsetY > this.Shape.autj() / 2f)
			{
				angle = 90f + (float)(Math.Atan((double)((this.Shape.auth() / 2f + offsetX) / (offsetY - this.Shape.autj() / 2f))) * 180.0 / 3.1415926535897931);
			}
			else
			{
				angle = 180f + (float)(Math.Atan((double)((this.Shape.autj() / 2f - offsetY) / (offsetX + this.Shape.auth() / 2f))) * 180.0 / 3.1415926535897931);
			}
		}
		else if (adjustX < 0f && adjustY < 0f)
		{
			angle = 180f + (float)(Math.Atan((double)((this.Shape.autj() / 2f + offsetY) / (offsetX + this.Shape.auth() / 2f))) * 180.0 / 3.1415926535897931);
		}
		else if (offsetX > this.Shape.auth() / 2f)
		{
			angle = 360f - (float)(Math.Atan((double)((this.Shape.autj() / 2f + offsetY) / (offsetX - this.Shape.auth() / 2f))) * 180.0 / 3.1415926535897931);
		}
		else
		{
			angle = 180f + (float)(Math.Atan((double)((this.Shape.autj() / 2f + offsetY) / (this.Shape.auth() / 2f - offsetX))) * 180.0 / 3.1415926535897931);
		}
		// Each band moves the text by the same offsets that the path method shifts the body by in
		// that band, keeping the size of autr(). Bands that have no shift use autr() as it is.
		if (angle > 0f && angle < 90f - diagonal)
		{
			textRect = this.Shape.autr();
		}
		else if (angle > 90f - diagonal && angle < 90f)
		{
			textRect = this.Shape.autr();
		}
		else if (angle > 90f && angle < 90f + diagonal)
		{
			if (adjustX < 0f)
			{
				textRect = new RectangleF(this.Shape.autk() + offsetX, this.Shape.autm(), this.Shape.autr().Width, this.Shape.autr().Height);
			}
			else
			{
				textRect = this.Shape.autr();
			}
		}
		else if (angle > 90f + diagonal && angle < 180f)
		{
			textRect = new RectangleF(this.Shape.autk() + offsetX, this.Shape.autm(), this.Shape.autr().Width, this.Shape.autr().Height);
		}
		else if (angle > 180f && angle < 180f + (90f - diagonal))
		{
			if (adjustY < 0f)
			{
				textRect = new RectangleF(this.Shape.autk() + offsetX, this.Shape.autm() + offsetY, this.Shape.autr().Width, this.Shape.autr().Height);
			}
			else
			{
				textRect = new RectangleF(this.Shape.autk() + offsetX, this.Shape.autm(), this.Shape.autr().Width, this.Shape.autr().Height);
			}
		}
		else if (angle > 180f + (90f - diagonal) && angle <= 270f)
		{
			if (adjustX < 0f)
			{
				textRect = new RectangleF(this.Shape.autk() + offsetX, this.Shape.autm() + offsetY, this.Shape.autr().Width, this.Shape.autr().Height);
			}
			else
			{
				textRect = new RectangleF(this.Shape.autk(), this.Shape.autm() + offsetY, this.Shape.autr().Width, this.Shape.autr().Height);
			}
		}
		else if (angle > 270f && angle < 270f + diagonal)
		{
			textRect = new RectangleF(this.Shape.autk(), this.Shape.autm() + offsetY, this.Shape.autr().Width, this.Shape.autr().Height);
		}
		else if (angle > 270f + diagonal && angle < 360f)
		{
			if (adjustY < 0f)
			{
				textRect = new RectangleF(this.Shape.autk(), this.Shape.autm() + offsetY, this.Shape.autr().Width, this.Shape.autr().Height);
			}
			else
			{
				textRect = this.Shape.autr();
			}
		}
		// When ayfa() is false, the rectangle shrinks by half of ayfh() on every side; a value of
		// 4 takes 2 off each edge and 4 off both width and height.
		if (!this.Shape.autt().ayfa())
		{
			textRect.Inflate(-(this.Shape.autt().ayfh() / 2f), -(this.Shape.autt().ayfh() / 2f));
		}
		// autw() chooses which side loses the spacing. The two left kinds move X right without
		// narrowing, so the right edge moves too, while the two right kinds only narrow the
		// rectangle; other kinds leave it unchanged.
		float spacing = DrawingStyles.GetFontSpacing(this.Shape.autu());
		if (this.Shape.autw() == ShapeKind2.TopLeft || this.Shape.autw() == ShapeKind2.BottomLeft)
		{
			textRect.X += spacing;
		}
		else if (this.Shape.autw() == ShapeKind2.TopRight || this.Shape.autw() == ShapeKind2.BottomRight)
		{
			textRect.Width -= spacing;
		}
	   DrawingStyles.DrawTextInRect(this.Canvas, this.Shape, textRect, this.Shape.auti(), this.Shape.autz(), this.Shape.autu(), this.Shape.autv(), this.Shape.autw(), this.Shape.autx());
	}
}
