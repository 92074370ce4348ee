/*
 * Draws a rounded-rectangle shape with a three-point wedge whose tip position comes from two
 * adjustment values in hex.armr.mmn, scaled by 100000, or from built-in defaults. The constructor
 * may pass Graphics a mirroring matrix chosen by hex.arme. CreatePath turns the adjustments into a
 * tip point and an angle, then picks one of eight sectors bounded by the rectangle's diagonal
 * angle. It splices the wedge into the rounded outline, moving the box when the tip lies left of
 * or above it. DrawContent repeats the same tip and sector math on hex measurements so the text
 * rectangle moves with the box, then trims, offsets and draws the label.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Keeps no fields of its own; both overrides read everything from hex and recompute the tip on
/// each call.
/// </summary>
internal class FlippedShape : ShapePainter2
{
	internal FlippedShape(RenderContext2 context, float x, float y, ShapeStyle5 style) : base(context, x, y, style)
	{
		// Each matrix maps a point through x' = a·x + c·y + dx, y' = b·x + d·y + dy, using the
		// hex.arok() size so results stay inside the same width-by-height area. If hex.arme
		// matches none of the three values, no matrix is passed.
		if (hex.arme == spr10779.spr11223)
		{
			// (-1,0,0,-1,W,H) sends (x,y) to (W−x, H−y), a half turn; in a 100×50 area, (10,5)
			// lands at (90,45).
			Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, hex.arok().Width, hex.arok().Height);
			Graphics.__n6b86b273ff34fce19d6b804e(matrix);
		}
		else if (hex.arme == spr10779.spr11200)
		{
			// (1,0,0,-1,0,H) sends (x,y) to (x, H−y), mirroring top to bottom.
			Matrix matrix2 = new Matrix(1f, 0f, 0f, -1f, 0f, hex.arok().Height);
			Graphics.__n6b86b273ff34fce19d6b804e(matrix2);
		}
		else if (hex.arme == spr10779.spr11221)
		{
			// (-1,0,0,1,W,0) sends (x,y) to (W−x, y), mirroring left to right.
			Matrix matrix3 = new Matrix(-1f, 0f, 0f, 1f, hex.arok().Width, 0f);
			Graphics.__n6b86b273ff34fce19d6b804e(matrix3);
		}
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float pointerX = 0f;
		float pointerY = 0f;
		float adjustX = 0f;
		float adjustY = 0f;
		PointF[] points = new PointF[7];
		// cornerSize is the diameter of each corner arc, 30% of the shorter side; for 200×100
		// bounds it is 30, so each quarter arc fits a 30×30 box.
		float cornerSize = 2f * Math.Min(bounds.Width, bounds.Height) * 0.15f;
		if (hex.armr != null)
		{
			// Both list entries are needed; with one or none the defaults below are used.
			if (hex.armr.mmn.Count > 1)
			{
				adjustX = Convert.ToSingle(hex.armr.mmn[0]);
				adjustY = Convert.ToSingle(hex.armr.mmn[1]);
				// Only the magnitude of each adjustment sets the tip's offset from the box's
				// top-left, so pointerX is at least half the width; the signs stay in adjustX and
				// adjustY and pick the angle's quadrant later. An adjustment of 10000 adds 10% of
				// the width.
				pointerX = bounds.Width / 2f + bounds.Width * Math.Abs(Convert.ToSingle(hex.armr.mmn[0]) / 100000f);
				pointerY = bounds.Height / 2f + bounds.Height * Math.Abs(Convert.ToSingle(hex.armr.mmn[1]) / 100000f);
			}
			else
			{
				// For 200×100 bounds these defaults put the tip at about (140.9, 112.0), below the
				// bottom edge.
				adjustX = -20473f;
				adjustY = 61957f;
				pointerX = bounds.Width / 2f + bounds.Width * Math.Abs(-0.20473f);
				pointerY = bounds.Height / 2f + bounds.Height * Math.Abs(0.61957f);
			}
			// A tip inside the box needs no wedge, so a plain rounded rectangle is returned. For a
			// box of positive height the defaults always give pointerY above the height, so only
			// stored adjustments reach this exit.
			if (pointerX <= bounds.Width && pointerY <= bounds.Height)
			{
				RectangleF plain = new RectangleF(bounds.Location, new SizeF(cornerSize, cornerSize));
				// Arcs run clockwise from the top-left: 180–270 top-left, 270–360 top-right, 0–90
				// bottom-right, 90–180 bottom-left; GraphicsPath joins consecutive arcs in one
				// figure with straight edges.
				graphicsPath.AddArc(plain, 180f, 90f);
				plain.X = bounds.Right - cornerSize;
				graphicsPath.AddArc(plain, 270f, 90f);
				plain.Y = bounds.Bottom - cornerSize;
				graphicsPath.AddArc(plain, 0f, 90f);
				plain.X = bounds.Left;
				graphicsPath.AddArc(plain, 90f, 90f);
				graphicsPath.CloseFigure();
				return graphicsPath;
			}
		}
		else
		{
			// With no adjustment list the defaults are used and the inside check is skipped.
			adjustX = -20473f;
			adjustY = 61957f;
			pointerX = bounds.Width / 2f + bounds.Width * Math.Abs(-0.20473f);
			pointerY = bounds.Height / 2f + bounds.Height * Math.Abs(0.61957f);
		}
		// diagonalAngle is the diagonal's angle from the vertical, atan(W/H); for 200×100 it is
		// about 63.4°. It splits each quadrant into the part where the wedge belongs on a side
		// edge and the part where it belongs on the top or bottom edge.
		float diagonalAngle = (float)(Math.Atan(bounds.Width / bounds.Height) * 180.0 / Math.PI);
		float pointerAngle;
		// The adjustment signs pick the quadrant and atan(pointerY/pointerX), between 0° and 90°,
		// places the angle within it. Both positive keep it, negative x alone gives 180 minus it,
		// both negative add 180, and any other combination, zeros included, gives 360 minus it.
		// Defaults on 200×100: atan(112.0/140.9) ≈ 38.5°, so 180 − 38.5 = 141.5°.
		if (adjustX > 0f && adjustY > 0f)
		{
			pointerAngle = (float)(Math.Atan(pointerY / pointerX) * 180.0 / Math.PI);
		}
		else if (adjustX < 0f && adjustY > 0f)
		{
			pointerAngle = 180f - (float)(Math.Atan(pointerY / pointerX) * 180.0 / Math.PI);
		}
		else if (adjustX < 0f && adjustY < 0f)
		{
			pointerAngle = 180f + (float)(Math.Atan(pointerY / pointerX) * 180.0 / Math.PI);
		}
		else
		{
			pointerAngle = 360f - (float)(Math.Atan(pointerY / pointerX) * 180.0 / Math.PI);
		}
		// corner starts at the top-left; each branch moves it to the other corners, adding shiftX
		// or shiftY wherever the box is moved.
		RectangleF corner = new RectangleF(bounds.Location, new SizeF(cornerSize, cornerSize));
		// Right edge, lower part: the wedge leaves the edge at 58% of the height, goes to the tip
		// and returns at 83%, between the top-right and bottom-right arcs.
		if (pointerAngle > 0f && pointerAngle < 90f - diagonalAngle)
		{
			points[0] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
			points[1] = new PointF(bounds.X + pointerX, bounds.Y + pointerY);
			points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
			graphicsPath.AddArc(corner, 180f, 90f);
			corner.X = bounds.Right - cornerSize;
			graphicsPath.AddArc(corner, 270f, 90f);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			corner.Y = bounds.Bottom - cornerSize;
			graphicsPath.AddArc(corner, 0f, 90f);
			corner.X = bounds.Left;
			graphicsPath.AddArc(corner, 90f, 90f);
		}
		else if (pointerAngle > 90f - diagonalAngle && pointerAngle < 90f)
		{
			// Bottom edge near the right: the outline runs right to left along the bottom, so the
			// wedge goes from 83% of the width to the tip and back at 58%, after the bottom-right
			// arc.
			points[0] = new PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
			points[1] = new PointF(bounds.X + pointerX, bounds.Y + pointerY);
			points[2] = new PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
			graphicsPath.AddArc(corner, 180f, 90f);
			corner.X = bounds.Right - cornerSize;
			graphicsPath.AddArc(corner, 270f, 90f);
			corner.Y = bounds.Bottom - cornerSize;
			graphicsPath.AddArc(corner, 0f, 90f);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			corner.X = bounds.Left;
			graphicsPath.AddArc(corner, 90f, 90f);
		}
		else if (pointerAngle > 90f && pointerAngle < 90f + diagonalAngle)
		{
			// Tip left of the box: the box moves right by pointerX − W so the tip lands on
			// bounds.X, and the wedge base sits at 42% and 17% of the width along the moved bottom
			// edge.
			if (pointerX > bounds.Width)
			{
				float shiftX = pointerX - bounds.Width;
				points[0] = new PointF(shiftX + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[1] = new PointF(bounds.X, pointerY + bounds.Y);
				points[2] = new PointF(shiftX + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				corner.X += shiftX;
				graphicsPath.AddArc(corner, 180f, 90f);
				corner.X = bounds.Right - cornerSize + shiftX;
				graphicsPath.AddArc(corner, 270f, 90f);
				corner.Y = bounds.Bottom - cornerSize;
				graphicsPath.AddArc(corner, 0f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				corner.X = bounds.Left + shiftX;
				graphicsPath.AddArc(corner, 90f, 90f);
			}
			else
			{
				// Otherwise the tip is mirrored across the box to x = W − pointerX. Defaults on
				// 200×100 give base points at x 84 and 34 on the bottom edge and the tip at (59.1,
				// 112.0) from the bounds origin.
				points[0] = new PointF(0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[1] = new PointF(bounds.X + bounds.Width - pointerX, pointerY + bounds.Y);
				points[2] = new PointF(0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				graphicsPath.AddArc(corner, 180f, 90f);
				corner.X = bounds.Right - cornerSize;
				graphicsPath.AddArc(corner, 270f, 90f);
				corner.Y = bounds.Bottom - cornerSize;
				graphicsPath.AddArc(corner, 0f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				corner.X = bounds.Left;
				graphicsPath.AddArc(corner, 90f, 90f);
			}
		}
		else if (pointerAngle > 90f + diagonalAngle && pointerAngle < 180f)
		{
			// Left edge: the box moves by pointerX − W and the tip sits on bounds.X at pointerY.
			// The wedge is added after the last arc, rising from 83% to 58% of the height, and
			// CloseFigure finishes the left edge back to the first arc.
			float shiftX = pointerX - bounds.Width;
			points[0] = new PointF(shiftX + bounds.X, bounds.Height * 0.83f + bounds.Y);
			points[1] = new PointF(bounds.X, pointerY + bounds.Y);
			points[2] = new PointF(shiftX + bounds.X, bounds.Height * 0.58f + bounds.Y);
			corner.X += shiftX;
			graphicsPath.AddArc(corner, 180f, 90f);
			corner.X = bounds.Right - cornerSize + shiftX;
			graphicsPath.AddArc(corner, 270f, 90f);
			corner.Y = bounds.Bottom - cornerSize;
			graphicsPath.AddArc(corner, 0f, 90f);
			corner.X = bounds.Left + shiftX;
			graphicsPath.AddArc(corner, 90f, 90f);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
		}
		else if (pointerAngle > 180f && pointerAngle < 180f + (90f - diagonalAngle))
		{
			// When pointerY exceeds the height the box moves right and down so the tip lands on
			// the bounds origin; otherwise only the horizontal move is made and the tip is
			// mirrored to H − pointerY.
			if (pointerY > bounds.Height)
			{
				float shiftX = pointerX - bounds.Width;
				float shiftY = pointerY - bounds.Height;
				// Base points at 42% and 17% of the height on the moved left edge, joined after
				// the bottom-left arc.
				points[0] = new PointF(shiftX + bounds.X, bounds.Height * 0.42f + shiftY + bounds.Y);
				points[1] = new PointF(bounds.X, bounds.Y);
				points[2] = new PointF(shiftX + bounds.X, bounds.Height * 0.17f + shiftY + bounds.Y);
				corner.X += shiftX;
				corner.Y += shiftY;
				graphicsPath.AddArc(corner, 180f, 90f);
				corner.X = bounds.Right - cornerSize + shiftX;
				graphicsPath.AddArc(corner, 270f, 90f);
				corner.Y = bounds.Bottom - cornerSize + shiftY;
				graphicsPath.AddArc(corner, 0f, 90f);
				corner.X = bounds.Left + shiftX;
				graphicsPath.AddArc(corner, 90f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
			}
			else
			{
				float shiftX = pointerX - bounds.Width;
				points[0] = new PointF(shiftX + bounds.X, bounds.Height * 0.42f + bounds.Y);
				points[1] = new PointF(bounds.X, bounds.Height - pointerY + bounds.Y);
				points[2] = new PointF(shiftX + bounds.X, bounds.Height * 0.17f + bounds.Y);
				corner.X += shiftX;
				graphicsPath.AddArc(corner, 180f, 90f);
				corner.X = bounds.Right - cornerSize + shiftX;
				graphicsPath.AddArc(corner, 270f, 90f);
				corner.Y = bounds.Bottom - cornerSize;
				graphicsPath.AddArc(corner, 0f, 90f);
				corner.X = bounds.Left + shiftX;
				graphicsPath.AddArc(corner, 90f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
			}
		}
		else if (pointerAngle > 180f + (90f - diagonalAngle) && pointerAngle < 270f)
		{
			// Top edge near the left: the wedge goes right after the top-left arc, so its base
			// runs left to right from 17% to 42% of the width.
			if (pointerX > bounds.Width)
			{
				// Box moves right and down so the tip lands on the bounds origin.
				float shiftX = pointerX - bounds.Width;
				float shiftY = pointerY - bounds.Height;
				points[0] = new PointF(shiftX + 0.17f * bounds.Width + bounds.X, shiftY + bounds.Y);
				points[1] = new PointF(bounds.X, bounds.Y);
				points[2] = new PointF(shiftX + 0.42f * bounds.Width + bounds.X, shiftY + bounds.Y);
				corner.X += shiftX;
				corner.Y += shiftY;
				graphicsPath.AddArc(corner, 180f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				corner.X = bounds.Right - cornerSize + shiftX;
				graphicsPath.AddArc(corner, 270f, 90f);
				corner.Y = bounds.Bottom - cornerSize + shiftY;
				graphicsPath.AddArc(corner, 0f, 90f);
				corner.X = bounds.Left + shiftX;
				graphicsPath.AddArc(corner, 90f, 90f);
			}
			else
			{
				// Only a vertical move; the tip is mirrored to W − pointerX on bounds.Y.
				float shiftY = pointerY - bounds.Height;
				points[0] = new PointF(bounds.Width * 0.17f + bounds.X, shiftY + bounds.Y);
				points[1] = new PointF(bounds.X + bounds.Width - pointerX, bounds.Y);
				points[2] = new PointF(0.42f * bounds.Width + bounds.X, shiftY + bounds.Y);
				corner.Y += shiftY;
				graphicsPath.AddArc(corner, 180f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				corner.X = bounds.Right - cornerSize;
				graphicsPath.AddArc(corner, 270f, 90f);
				corner.Y = bounds.Bottom - cornerSize + shiftY;
				graphicsPath.AddArc(corner, 0f, 90f);
				corner.X = bounds.Left;
				graphicsPath.AddArc(corner, 90f, 90f);
			}
		}
		else if (pointerAngle > 270f && pointerAngle < 270f + diagonalAngle)
		{
			// Top edge near the right: the box moves down by pointerY − H, the tip sits at
			// pointerX on bounds.Y and the base at 58% and 83% of the width.
			float shiftY = pointerY - bounds.Height;
			points[0] = new PointF(0.58f * bounds.Width + bounds.X, shiftY + bounds.Y);
			points[1] = new PointF(bounds.X + pointerX, bounds.Y);
			points[2] = new PointF(0.83f * bounds.Width + bounds.X, shiftY + bounds.Y);
			corner.Y += shiftY;
			graphicsPath.AddArc(corner, 180f, 90f);
			graphicsPath.AddLine(points[0], points[1]);
			graphicsPath.AddLine(points[1], points[2]);
			corner.X = bounds.Right - cornerSize;
			graphicsPath.AddArc(corner, 270f, 90f);
			corner.Y = bounds.Bottom - cornerSize + shiftY;
			graphicsPath.AddArc(corner, 0f, 90f);
			corner.X = bounds.Left;
			graphicsPath.AddArc(corner, 90f, 90f);
		}
		else if (pointerAngle > 270f + diagonalAngle && pointerAngle < 360f)
		{
			// Right edge, upper part: the wedge sits between the top-right and bottom-right arcs
			// at 17% and 42% of the height; the box moves down only when pointerY exceeds the
			// height, else the tip is mirrored to H − pointerY.
			if (pointerY > bounds.Height)
			{
				float shiftY = pointerY - bounds.Height;
				points[0] = new PointF(bounds.Width + bounds.X, shiftY + bounds.Height * 0.17f + bounds.Y);
				points[1] = new PointF(bounds.X + pointerX, bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + shiftY + bounds.Y);
				corner.Y += shiftY;
				graphicsPath.AddArc(corner, 180f, 90f);
				corner.X = bounds.Right - cornerSize;
				graphicsPath.AddArc(corner, 270f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				corner.Y = bounds.Bottom - cornerSize + shiftY;
				graphicsPath.AddArc(corner, 0f, 90f);
				corner.X = bounds.Left;
				graphicsPath.AddArc(corner, 90f, 90f);
			}
			else
			{
				points[0] = new PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
				points[1] = new PointF(bounds.X + pointerX, bounds.Y + bounds.Height - pointerY);
				points[2] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
				graphicsPath.AddArc(corner, 180f, 90f);
				corner.X = bounds.Right - cornerSize;
				graphicsPath.AddArc(corner, 270f, 90f);
				graphicsPath.AddLine(points[0], points[1]);
				graphicsPath.AddLine(points[1], points[2]);
				corner.Y = bounds.Bottom - cornerSize;
				graphicsPath.AddArc(corner, 0f, 90f);
				corner.X = bounds.Left;
				graphicsPath.AddArc(corner, 90f, 90f);
			}
		}
		// CloseFigure joins the last point to the first arc's start, which also completes any edge
		// left open by a wedge added last.
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	internal override void DrawContent()
	{
		float pointerX = 0f;
		float pointerY = 0f;
		float adjustX = 0f;
		float adjustY = 0f;
		// Same tip math as CreatePath, with hex.arnf() and hex.arng() in place of the bounds width
		// and height.
		if (hex.armr != null && hex.armr.mmn.Count > 1)
		{
			adjustX = Convert.ToSingle(hex.armr.mmn[0]);
			adjustY = Convert.ToSingle(hex.armr.mmn[1]);
			pointerX = hex.arnf() / 2f + hex.arnf() * Math.Abs(Convert.ToSingle(hex.armr.mmn[0]) / 100000f);
			pointerY = hex.arng() / 2f + hex.arng() * Math.Abs(Convert.ToSingle(hex.armr.mmn[1]) / 100000f);
		}
		else
		{
			adjustX = -20473f;
			adjustY = 61957f;
			pointerX = hex.arnf() / 2f + hex.arnf() * Math.Abs(-0.20473f);
			pointerY = hex.arng() / 2f + hex.arng() * Math.Abs(0.61957f);
		}
		// The angle and quadrant steps match CreatePath, so both choose the same sector for the
		// same adjustments.
		float diagonalAngle = (float)(Math.Atan(hex.arnf() / hex.arng()) * 180.0 / Math.PI);
		float pointerAngle;
		if (adjustX > 0f && adjustY > 0f)
		{
			pointerAngle = (float)(Math.Atan(pointerY / pointerX) * 180.0 / Math.PI);
		}
		else if (adjustX < 0f && adjustY > 0f)
		{
			pointerAngle = 180f - (float)(Math.Atan(pointerY / pointerX) * 180.0 / Math.PI);
		}
		else if (adjustX < 0f && adjustY < 0f)
		{
			pointerAngle = 180f + (float)(Math.Atan(pointerY / pointerX) * 180.0 / Math.PI);
		}
		else
		{
			pointerAngle = 360f - (float)(Math.Atan(pointerY / pointerX) * 180.0 / Math.PI);
		}
		// value is the rectangle the text is laid out in; if no condition below matches it stays
		// an all-zero RectangleF.
		RectangleF value = default(RectangleF);
		// A tip inside the measured area, or in either lower-right sector, leaves the box in
		// place, so the text uses hex.arnm() unchanged.
		if (pointerX <= hex.arnf() && pointerY <= hex.arng())
		{
			value = hex.arnm();
		}
		else if (pointerAngle > 0f && pointerAngle < 90f - diagonalAngle)
		{
			value = hex.arnm();
		}
		else if (pointerAngle > 90f - diagonalAngle && pointerAngle < 90f)
		{
			value = hex.arnm();
		}
		else if (pointerAngle > 90f && pointerAngle < 90f + diagonalAngle)
		{
			// When the tip is left of the box, the text rectangle moves right by the same shift as
			// the outline, starting from hex.arni() and hex.arnj() with hex.arnm()'s size.
			if (pointerX > hex.arnf())
			{
				float shiftX = pointerX - hex.arnf();
				value = new RectangleF(hex.arni() + shiftX, hex.arnj(), hex.arnm().Width, hex.arnm().Height);
			}
			else
			{
				value = hex.arnm();
			}
		}
		else if (pointerAngle > 90f + diagonalAngle && pointerAngle < 180f)
		{
			float shiftX = pointerX - hex.arnf();
			// A negative shift is clamped to zero, so in this sector the text never moves left of
			// hex.arni().
			if (shiftX < 0f)
			{
				shiftX = 0f;
			}
			value = new RectangleF(hex.arni() + shiftX, hex.arnj(), hex.arnm().Width, hex.arnm().Height);
		}
		else if (pointerAngle > 180f && pointerAngle < 180f + (90f - diagonalAngle))
		{
			// Upper-left sector: the text always moves right, and down by pointerY − arng() only
			// when pointerY exceeds arng().
			if (pointerY > hex.arng())
			{
				float shiftX = pointerX - hex.arnf();
				float shiftY = pointerY - hex.arng();
				value = new RectangleF(hex.arni() + shiftX, hex.arnj() + shiftY, hex.arnm().Width, hex.arnm().Height);
			}
			else
			{
				float shiftX = pointerX - hex.arnf();
				value = new RectangleF(hex.arni() + shiftX, hex.arnj(), hex.arnm().Width, hex.arnm().Height);
			}
		}
		else if (pointerAngle > 180f + (90f - diagonalAngle) && pointerAngle < 270f)
		{
			// Top edge near the left: the text moves both ways when pointerX exceeds arnf(), else
			// only down.
			if (pointerX > hex.arnf())
			{
				float shiftX = pointerX - hex.arnf();
				float shiftY = pointerY - hex.arng();
				value = new RectangleF(hex.arni() + shiftX, hex.arnj() + shiftY, hex.arnm().Width, hex.arnm().Height);
			}
			else
			{
				float shiftY = pointerY - hex.arng();
				value = new RectangleF(hex.arni(), hex.arnj() + shiftY, hex.arnm().Width, hex.arnm().Height);
			}
		}
		else if (pointerAngle > 270f && pointerAngle < 270f + diagonalAngle)
		{
			// Top edge near the right: the text moves down only.
			float shiftY = pointerY - hex.arng();
			value = new RectangleF(hex.arni(), hex.arnj() + shiftY, hex.arnm().Width, hex.arnm().Height);
		}
		else if (pointerAngle > 270f + diagonalAngle && pointerAngle < 360f)
		{
			if (pointerY > hex.arng())
			{
				float shiftY = pointerY - hex.arng();
				value = new RectangleF(hex.arni(), hex.arnj() + shiftY, hex.arnm().Width, hex.arnm().Height);
			}
			else
			{
				value = hex.arnm();
			}
		}
		RectangleF layout = value;
		// Unless hex.arno().akxz() is true, the rectangle shrinks by half of akyf() on every side;
		// akyf() = 4 takes 2 off each side and 4 off width and height.
		if (!hex.arno().akxz())
		{
			layout.Inflate(-(hex.arno().akyf() / 2f), -(hex.arno().akyf() / 2f));
		}
		// Left and Justify push the start right by the spacing; value 0 and Right take it off the
		// width instead; any other kind leaves layout as it is.
		float spacing = LabelLayout3.LineSpacing(hex.arnp());
		if (hex.arnr() == ShapeKind2.Left || hex.arnr() == ShapeKind2.Justify)
		{
			layout.X += spacing;
		}
		else if (hex.arnr() == 0 || hex.arnr() == ShapeKind2.Right)
		{
			layout.Width -= spacing;
		}
		float offsetX = 0f;
		float offsetY = 0f;
		// An extra offset is taken only when hex.armg exists and its arnd() is 0; ComputeOffset
		// fills both values, which are then subtracted from the layout position.
		if (hex.armg != null && hex.armg.arnd() == 0)
		{
			ShapePainter2.ComputeOffset(hex, out offsetX, out offsetY);
		}
		layout.X -= offsetX;
		layout.Y -= offsetY;
		// Draws with the same Graphics the constructor may have passed a matrix to, the final
		// layout, and hex's text settings.
		LabelLayout3.DrawRotatedText(Graphics, hex, layout, hex.arob(), hex.arnv(), hex.arnp(), hex.arnq(), hex.arnr(), hex.arnt());
	}
}
