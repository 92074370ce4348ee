/*
 * Builds the outline and the text area for a rectangle with a pointed tail. The tail tip comes
 * from the two adjust values keyed 327 and 328 in ShapeHost.atkf.afrr, scaled so that 21600 spans
 * the full width or height. CreatePath turns the tip offset into an angle and picks one of eight
 * angular sectors split at the box diagonal. It then emits seven points: the tip, two tail-base
 * points on one edge and the four box corners. ComputeTextBounds repeats the same angle logic on
 * ShapeHost's dimensions so the text rectangle moves exactly where the body moved, then trims it
 * for line width and indent before passing it to PaintFactory.hdl.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class AdjustedPolygonShape : ShapeBase2
{
	internal AdjustedPolygonShape(RenderContext context, float scaleX, float scaleY, ShapeStyle2 style) : base(context, scaleX, scaleY, style)
	{
	}

	/// <summary>
	/// Converts Math.Atan's radian result to degrees so the sector tests can compare against 90,
	/// 180, 270 and 360; a ratio of 1 gives 45.
	/// </summary>
	private static float AtanDegrees(float value)
	{
		return (float)(Math.Atan((double)value) * 180.0 / Math.PI);
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath path = new GraphicsPath();
		float offsetX = 0f;
		float offsetY = 0f;
		PointF[] points = new PointF[7];
		// Defaults used when no adjust value is given: 1111/21600 puts the tip about 5% across the
		// width, and 26041/21600 puts it about 121% down, below the box.
		float adjustX = 1111f;
		float adjustY = 26041f;
		ArrayList adjValList = ShapeHost.atkf.afrr;
		if (adjValList.Count > 0)
		{
			// A later entry with the same key overwrites an earlier one, and keys other than 327
			// and 328 are ignored.
			foreach (AdjustValue2 current in adjValList)
			{
				if (current.xdo() == 327)
				{
					adjustX = Convert.ToSingle(current.xdn());
				}
				else if (current.xdo() == 328)
				{
					adjustY = Convert.ToSingle(current.xdn());
				}
			}
			// Offsets are magnitudes, while the signs stay in adjustX/adjustY and choose the
			// branches below. Example: an adjustX of 10800 on a width of 200 gives an offsetX of
			// 100.
			offsetX = Math.Abs(bounds.Width * (adjustX / 21600f));
			offsetY = Math.Abs(bounds.Height * (adjustY / 21600f));
			// A tip with positive adjusts that lies inside the box needs no tail, so a plain
			// rectangle is returned. This shortcut only applies when adjust values were supplied.
			if (adjustX > 0f && adjustY > 0f && offsetX <= bounds.Width && offsetY <= bounds.Height)
			{
				path.AddRectangle(bounds);
				return path;
			}
		}
		else
		{
			// Same defaults as above. This path skips the inside-the-box shortcut, and with these
			// values the tip sits below the box anyway.
			adjustX = 1111f;
			adjustY = 26041f;
			offsetX = bounds.Width * Math.Abs(adjustX / 21600f);
			offsetY = bounds.Height * Math.Abs(adjustY / 21600f);
		}

		// Angle of the box diagonal from the vertical, so 90 - diagonal is its angle from the
		// horizontal. The sector bounds below are built from it; for a square box it is 45.
		float diagonal = AtanDegrees(bounds.Width / bounds.Height);
		float angle = 0f;
		// Angles grow clockwise on screen (y points down), and the sectors map to the right,
		// bottom, bottom, left, left, top, top and right edges in turn. Example with the defaults
		// on a 100 x 100 box: offsetX ≈ 5.14 and offsetY ≈ 120.56, so angle = 90 + atan(44.86 /
		// 70.56) ≈ 122.4, which falls in the 90 to 135 sector.
		if (adjustX > 0f && adjustY > 0f)
		{
			if (offsetX < bounds.Width / 2f && offsetY > bounds.Height)
			{
				angle = 90f + AtanDegrees((bounds.Width / 2f - offsetX) / (offsetY - bounds.Height / 2f));
			}
			else if (offsetX > bounds.Width && offsetY < bounds.Height / 2f)
			{
				angle = 360f - AtanDegrees((bounds.Height / 2f - offsetY) / (offsetX - bounds.Width / 2f));
			}
			else
			{
				angle = AtanDegrees(offsetY / offsetX);
			}
		}
		else if (adjustX < 0f && adjustY > 0f)
		{
			if (offsetY > bounds.Height / 2f)
			{
				angle = 90f + AtanDegrees((bounds.Width / 2f + offsetX) / (offsetY - bounds.Height / 2f));
			}
			else
			{
				angle = 180f + AtanDegrees((bounds.Height / 2f - offsetY) / (offsetX + bounds.Width / 2f));
			}
		}
		else if (adjustX < 0f && adjustY < 0f)
		{
			angle = 180f + AtanDegrees((bounds.Height / 2f + offsetY) / (offsetX + bounds.Width / 2f));
		}
		else if (offsetX > bounds.Width / 2f)
		{
			angle = 360f - AtanDegrees((bounds.Height / 2f + offsetY) / (offsetX - bounds.Width / 2f));
		}
		else
		{
			angle = 180f + AtanDegrees((bounds.Height / 2f + offsetY) / (bounds.Width / 2f - offsetX));
		}

		// Right edge, lower part: after the tip, the path goes round the corners and the tail base
		// spans 83% to 58% of the height on the right edge.
		if (angle > 0f && angle < 90f - diagonal)
		{
			points[0] = new PointF(bounds.X + offsetX, bounds.Y + offsetY);
			points[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
			points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			points[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
			points[4] = new PointF(bounds.X, bounds.Y);
			points[5] = new PointF(bounds.X + bounds.Width, bounds.Y);
			points[6] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
		}
		else if (angle > 90f - diagonal && angle < 90f)
		{
			points[0] = new PointF(bounds.X + offsetX, bounds.Y + offsetY);
			points[1] = new PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
			points[2] = new PointF(bounds.X, bounds.Y + bounds.Height);
			points[3] = new PointF(bounds.X, bounds.Y);
			points[4] = new PointF(bounds.X + bounds.Width, bounds.Y);
			points[5] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			points[6] = new PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
		}
		else if (angle > 90f && angle < 90f + diagonal)
		{
			// With a negative X adjust, the tip stays at bounds.X and the whole body shifts right
			// by offsetX, so bounds covers tip and body together. The tail base sits at 17% and
			// 42% of the body width along the bottom.
			if (adjustX < 0f)
			{
				points[0] = new PointF(bounds.X, offsetY + bounds.Y);
				points[1] = new PointF(offsetX + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[2] = new PointF(offsetX + bounds.X, bounds.Height + bounds.Y);
				points[3] = new PointF(offsetX + bounds.X, bounds.Y);
				points[4] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y);
				points[5] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[6] = new PointF(offsetX + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
			}
			else
			{
				points[0] = new PointF(bounds.X + offsetX, offsetY + bounds.Y);
				points[1] = new PointF(0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
				points[3] = new PointF(bounds.X, bounds.Y);
				points[4] = new PointF(bounds.Width + bounds.X, bounds.Y);
				points[5] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[6] = new PointF(0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
			}
		}
		else if (angle > 90f + diagonal && angle < 180f)
		{
			points[0] = new PointF(bounds.X, offsetY + bounds.Y);
			points[1] = new PointF(offsetX + bounds.X, bounds.Height * 0.58f + bounds.Y);
			points[2] = new PointF(offsetX + bounds.X, bounds.Y);
			points[3] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y);
			points[4] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y + bounds.Height);
			points[5] = new PointF(offsetX + bounds.X, bounds.Height + bounds.Y);
			points[6] = new PointF(offsetX + bounds.X, bounds.Height * 0.83f + bounds.Y);
		}
		else if (angle > 180f && angle < 180f + (90f - diagonal))
		{
			// With a negative Y adjust, the body is also shifted down by offsetY, and the tip sits
			// at the bounds origin.
			if (adjustY < 0f)
			{
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(offsetX + bounds.X, bounds.Height * 0.17f + offsetY + bounds.Y);
				points[2] = new PointF(offsetX + bounds.X, offsetY + bounds.Y);
				points[3] = new PointF(offsetX + bounds.Width + bounds.X, offsetY + bounds.Y);
				points[4] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y + bounds.Height + offsetY);
				points[5] = new PointF(offsetX + bounds.X, offsetY + bounds.Height + bounds.Y);
				points[6] = new PointF(offsetX + bounds.X, bounds.Height * 0.42f + offsetY + bounds.Y);
			}
			else
			{
				points[0] = new PointF(bounds.X, offsetY + bounds.Y);
				points[1] = new PointF(offsetX + bounds.X, bounds.Height * 0.17f + bounds.Y);
				points[2] = new PointF(offsetX + bounds.X, bounds.Y);
				points[3] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y);
				points[4] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y + bounds.Height);
				points[5] = new PointF(offsetX + bounds.X, bounds.Height + bounds.Y);
				points[6] = new PointF(offsetX + bounds.X, bounds.Height * 0.42f + bounds.Y);
			}
		}
		else if (angle > 180f + (90f - diagonal) && angle <= 270f)
		{
			// Top edge: the tail base is at 17% and 42% of the width, and the body starts offsetY
			// below the tip.
			if (adjustX < 0f)
			{
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(offsetX + 0.42f * bounds.Width + bounds.X, offsetY + bounds.Y);
				points[2] = new PointF(offsetX + bounds.Width + bounds.X, offsetY + bounds.Y);
				points[3] = new PointF(offsetX + bounds.Width + bounds.X, offsetY + bounds.Height + bounds.Y);
				points[4] = new PointF(offsetX + bounds.X, bounds.Y + bounds.Height + offsetY);
				points[5] = new PointF(offsetX + bounds.X, offsetY + bounds.Y);
				points[6] = new PointF(offsetX + 0.17f * bounds.Width + bounds.X, offsetY + bounds.Y);
			}
			else
			{
				points[0] = new PointF(bounds.X + offsetX, bounds.Y);
				points[1] = new PointF(0.42f * bounds.Width + bounds.X, offsetY + bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Y);
				points[3] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height + bounds.Y);
				points[4] = new PointF(bounds.X, bounds.Y + offsetY + bounds.Height);
				points[5] = new PointF(bounds.X, offsetY + bounds.Y);
				points[6] = new PointF(bounds.Width * 0.17f + bounds.X, offsetY + bounds.Y);
			}
		}
		else if (angle > 270f && angle < 270f + diagonal)
		{
			points[0] = new PointF(bounds.X + offsetX, bounds.Y);
			points[1] = new PointF(0.83f * bounds.Width + bounds.X, offsetY + bounds.Y);
			points[2] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Y);
			points[3] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height + bounds.Y);
			points[4] = new PointF(bounds.X, bounds.Y + offsetY + bounds.Height);
			points[5] = new PointF(bounds.X, offsetY + bounds.Y);
			points[6] = new PointF(0.58f * bounds.Width + bounds.X, offsetY + bounds.Y);
		}
		else if (angle > 270f + diagonal && angle < 360f)
		{
			if (adjustY < 0f)
			{
				points[0] = new PointF(bounds.X + offsetX, bounds.Y);
				points[1] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + offsetY + bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height + bounds.Y);
				points[3] = new PointF(bounds.X, offsetY + bounds.Height + bounds.Y);
				points[4] = new PointF(bounds.X, bounds.Y + offsetY);
				points[5] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Y);
				points[6] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height * 0.17f + bounds.Y);
			}
			else
			{
				points[0] = new PointF(bounds.X + offsetX, bounds.Y + offsetY);
				points[1] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[3] = new PointF(bounds.X, bounds.Height + bounds.Y);
				points[4] = new PointF(bounds.X, bounds.Y);
				points[5] = new PointF(bounds.Width + bounds.X, bounds.Y);
				points[6] = new PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
			}
		}

		// Seven segments joined in order and closed, so the tail and body form a single outline.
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

	internal override void ComputeTextBounds()
	{
		Canvas2.__n4e07408562bedb8b60ce05c1();
		float num = 0f;
		float num2 = 0f;
		float num3 = 1111f;
		float num4 = 26041f;
		ArrayList adjValList = ShapeHost.atkf.afrr;
		if (adjValList.Count > 0)
		{
			foreach (AdjustValue2 current in adjValList)
			{
				if (current.xdo() == 327)
				{
					num3 = Convert.ToSingle(current.xdn());
				}
				else
				{
					if (current.xdo() == 328)
					{
						num4 = Convert.ToSingle(current.xdn());
					}
				}
			}
			// Same parsing and scaling as CreatePath, with atkp() and atkr() in place of the
			// bounds width and height. The two copies must agree or the text will stop following
			// the shifted body.
			num = Math.Abs(ShapeHost.atkp() * (num3 / 21600f));
			num2 = Math.Abs(ShapeHost.atkr() * (num4 / 21600f));
		}
		else
		{
			num3 = 1111f;
			num4 = 26041f;
			num = ShapeHost.atkp() * Math.Abs(num3 / 21600f);
			num2 = ShapeHost.atkr() * Math.Abs(num4 / 21600f);
		}

		float diagonal = AtanDegrees(ShapeHost.atkp() / ShapeHost.atkr());
		float num10 = 0f;
		if (num3 > 0f && num4 > 0f)
		{
			if (num < ShapeHost.atkp() / 2f && num2 > ShapeHost.atkr())
			{
				num10 = 90f + AtanDegrees((ShapeHost.atkp() / 2f - num) / (num2 - ShapeHost.atkr() / 2f));
			}
			else if (num > ShapeHost.atkp() && num2 < ShapeHost.atkr() / 2f)
			{
				num10 = 360f - AtanDegrees((ShapeHost.atkr() / 2f - num2) / (num - ShapeHost.atkp() / 2f));
			}
			else
			{
				num10 = AtanDegrees(num2 / num);
			}
		}
		else if (num3 < 0f && num4 > 0f)
		{
			if (num2 > ShapeHost.atkr() / 2f)
			{
				num10 = 90f + AtanDegrees((ShapeHost.atkp() / 2f + num) / (num2 - ShapeHost.atkr() / 2f));
			}
			else
			{
				num10 = 180f + AtanDegrees((ShapeHost.atkr() / 2f - num2) / (num + ShapeHost.atkp() / 2f));
			}
		}
		else if (num3 < 0f && num4 < 0f)
		{
			num10 = 180f + AtanDegrees((ShapeHost.atkr() / 2f + num2) / (num + ShapeHost.atkp() / 2f));
		}
		else if (num > ShapeHost.atkp() / 2f)
		{
			num10 = 360f - AtanDegrees((ShapeHost.atkr() / 2f + num2) / (num - ShapeHost.atkp() / 2f));
		}
		else
		{
			num10 = 180f + AtanDegrees((ShapeHost.atkr() / 2f + num2) / (ShapeHost.atkp() / 2f - num));
		}

		// The text rectangle keeps atkw()'s size and is moved by num and/or num2 in exactly the
		// sectors where CreatePath shifts the body, so the text stays over the body and not the
		// tail. A supplied tip inside the box gives an angle of atan(num2/num), between 0 and 90,
		// so atkw() is used unchanged, matching CreatePath's plain rectangle.
		RectangleF rectangleF = default(RectangleF);
		if (num10 > 0f && num10 < 90f - diagonal)
		{
			rectangleF = ShapeHost.atkw();
		}
		else if (num10 > 90f - diagonal && num10 < 90f)
		{
			rectangleF = ShapeHost.atkw();
		}
		else if (num10 > 90f && num10 < 90f + diagonal)
		{
			if (num3 < 0f)
			{
				rectangleF = new RectangleF(ShapeHost.atks() + num, ShapeHost.atku(), ShapeHost.atkw().Width, ShapeHost.atkw().Height);
			}
			else
			{
				rectangleF = ShapeHost.atkw();
			}
		}
		else if (num10 > 90f + diagonal && num10 < 180f)
		{
			rectangleF = new RectangleF(ShapeHost.atks() + num, ShapeHost.atku(), ShapeHost.atkw().Width, ShapeHost.atkw().Height);
		}
		else if (num10 > 180f && num10 < 180f + (90f - diagonal))
		{
			if (num4 < 0f)
			{
				rectangleF = new RectangleF(ShapeHost.atks() + num, ShapeHost.atku() + num2, ShapeHost.atkw().Width, ShapeHost.atkw().Height);
			}
			else
			{
				rectangleF = new RectangleF(ShapeHost.atks() + num, ShapeHost.atku(), ShapeHost.atkw().Width, ShapeHost.atkw().Height);
			}
		}
		else if (num10 > 180f + (90f - diagonal) && num10 <= 270f)
		{
			if (num3 < 0f)
			{
				rectangleF = new RectangleF(ShapeHost.atks() + num, ShapeHost.atku() + num2, ShapeHost.atkw().Width, ShapeHost.atkw().Height);
			}
			else
			{
				rectangleF = new RectangleF(ShapeHost.atks(), ShapeHost.atku() + num2, ShapeHost.atkw().Width, ShapeHost.atkw().Height);
			}
		}
		else if (num10 > 270f && num10 < 270f + diagonal)
		{
			rectangleF = new RectangleF(ShapeHost.atks(), ShapeHost.atku() + num2, ShapeHost.atkw().Width, ShapeHost.atkw().Height);
		}
		else if (num10 > 270f + diagonal && num10 < 360f)
		{
			if (num4 < 0f)
			{
				rectangleF = new RectangleF(ShapeHost.atks(), ShapeHost.atku() + num2, ShapeHost.atkw().Width, ShapeHost.atkw().Height);
			}
			else
			{
				rectangleF = ShapeHost.atkw();
			}
		}

		// Unless awvf() is true, the rectangle shrinks by half of awvm() on every side; for
		// example, 4 moves each edge 2 inward and takes 4 off the width and height.
		if (!ShapeHost.atkq().awvf())
		{
			rectangleF.Inflate(-(ShapeHost.atkq().awvm() / 2f), -(ShapeHost.atkq().awvm() / 2f));
		}
		float indent = PaintFactory.hdl(ShapeHost.atky());
		// Left and Start alignments push the left edge right by the indent; Default and Right
		// narrow the width instead, and any other kind leaves the rectangle as is.
		if (ShapeHost.atla() == ShapeKind3.Left || ShapeHost.atla() == ShapeKind3.Start)
		{
			rectangleF.X += indent;
		}
		else if (ShapeHost.atla() == ShapeKind3.Default || ShapeHost.atla() == ShapeKind3.Right)
		{
			rectangleF.Width -= indent;
		}
		// The finished rectangle goes to the PaintFactory.hdl overload with the canvas and host;
		// the method itself returns nothing.
		PaintFactory.hdl(Canvas2, ShapeHost, rectangleF, ShapeHost.atlj(), ShapeHost.atle(), ShapeHost.atky(), ShapeHost.atkz(), ShapeHost.atla(), ShapeHost.atlb());
	}
}
