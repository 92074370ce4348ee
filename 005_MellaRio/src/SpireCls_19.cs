/*
 * Builds GDI+ paths for two shapes from the adjust values in ᜅ.tna.ᜀ, which are read as
 * hundred-thousandths, and for the first shape also works out the rectangle it draws.
 * MirroredShape turns four adjust points into a rectangle, a chain of three line segments and a
 * vertical line. It shifts everything so that points lying outside the box stay on the positive
 * side, and mirrors the points when ᜅ.ᜩ() or ᜅ.tnm() is set. Its constructor hands ffx.ᜁ a flip
 * matrix chosen by ᜅ.tmo, and TwelvePointShape picks one of four mirrored point layouts by the
 * same tmo codes: 2 flips vertically, 3 flips both ways and 4 flips horizontally. Draw repeats
 * CreatePath's point and offset arithmetic instead of calling it, so a change to one needs the
 * same change in the other.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class MirroredShape : ShapeBase
{
	internal MirroredShape(IPainter painter, float left, float top, spr៑ shapeData)
		: base(painter, left, top, shapeData)
	{
		// Each matrix works against the size of ᜅ.ᜣ(). With a width of 100, case 4 sends x 10 to
		// 90, case 2 sends y to height minus y, and case 3 does both, which is a half turn. Any
		// other tmo value passes no matrix.
		switch (ᜅ.tmo)
		{
		case 3:
		{
			Matrix matrix3 = new Matrix(-1f, 0f, 0f, -1f, ᜅ.ᜣ().Width, ᜅ.ᜣ().Height);
			ffx.ᜁ(matrix3);
			break;
		}
		case 2:
		{
			float scaleX = 1f;
			float shearY = 0f;
			float shearX = 0f;
			float scaleY = -1f;
			float offsetX = 0f;
			RectangleF rectangleF = ᜅ.ᜣ();
			Matrix matrix = new Matrix(scaleX, shearY, shearX, scaleY, offsetX, rectangleF.Height);
			ffx.ᜁ(matrix);
			break;
		}
		case 4:
		{
			Matrix matrix2 = new Matrix(-1f, 0f, 0f, 1f, ᜅ.ᜣ().Width, 0f);
			ffx.ᜁ(matrix2);
			break;
		}
		}
	}

	/// <summary>
	/// Adjust values are in hundred-thousandths of the shape size and come in (y, x) pairs, and fewer
	/// than eight entries take the defaults.
	/// </summary>
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float x1 = 0f;
		float y1 = 0f;
		float x2 = 0f;
		float y2 = 0f;
		float x3 = 0f;
		float y3 = 0f;
		float x4 = 0f;
		float y4 = 0f;
		if (ᜅ.tna != null && ᜅ.tna.ᜀ.Count > 7)
		{
			// X values scale by ᜅ.tnd() and y values by ᜅ.ᜡ(), not by bounds, yet the overflow
			// below is measured against the bounds' width and height. For example, 50000 with a
			// ᜅ.tnd() of 120 gives 60.
			x1 = global::System.Convert.ToSingle(ᜅ.tna.ᜀ[1]) / 100000f * ᜅ.tnd();
			y1 = global::System.Convert.ToSingle(ᜅ.tna.ᜀ[0]) / 100000f * ᜅ.ᜡ();
			x2 = global::System.Convert.ToSingle(ᜅ.tna.ᜀ[3]) / 100000f * ᜅ.tnd();
			y2 = global::System.Convert.ToSingle(ᜅ.tna.ᜀ[2]) / 100000f * ᜅ.ᜡ();
			x3 = global::System.Convert.ToSingle(ᜅ.tna.ᜀ[5]) / 100000f * ᜅ.tnd();
			y3 = global::System.Convert.ToSingle(ᜅ.tna.ᜀ[4]) / 100000f * ᜅ.ᜡ();
			x4 = global::System.Convert.ToSingle(ᜅ.tna.ᜀ[7]) / 100000f * ᜅ.tnd();
			y4 = global::System.Convert.ToSingle(ᜅ.tna.ᜀ[6]) / 100000f * ᜅ.ᜡ();
		}
		else
		{
			// Default trace: with ᜅ.tnd() 120 and ᜅ.ᜡ() 80 the points are (-10, 15), (-20, 15),
			// (-20, 80) and about (-10.7, 90.37). The chain therefore sits left of the box and
			// runs past its bottom.
			x1 = -0.08333f * ᜅ.tnd();
			y1 = 0.1875f * ᜅ.ᜡ();
			x2 = -0.16667f * ᜅ.tnd();
			y2 = 0.1875f * ᜅ.ᜡ();
			x3 = -0.16667f * ᜅ.tnd();
			y3 = 1f * ᜅ.ᜡ();
			x4 = -0.08918f * ᜅ.tnd();
			y4 = 1.12963f * ᜅ.ᜡ();
		}
		// The nested ternaries take the minimum and maximum of the four coordinates on each axis.
		// In the default trace minX is -20, maxX is -10, minY is 15 and maxY is about 90.37.
		float minX = (x3 > ((x1 > x2) ? x2 : x1)) ? ((x1 > x2) ? x2 : x1) : x3;
		minX = (x4 > minX) ? minX : x4;
		float maxX = (x3 < ((x1 < x2) ? x2 : x1)) ? ((x1 < x2) ? x2 : x1) : x3;
		maxX = (x4 < maxX) ? maxX : x4;
		float minY = (y3 > ((y1 > y2) ? y2 : y1)) ? ((y1 > y2) ? y2 : y1) : y3;
		minY = (y4 > minY) ? minY : y4;
		float maxY = (y3 < ((y1 < y2) ? y2 : y1)) ? ((y1 < y2) ? y2 : y1) : y3;
		maxY = (y4 < maxY) ? maxY : y4;
		// Each offset shifts the whole drawing so the lowest coordinate lands on the box edge, and
		// each overflow records how far the highest coordinate passes the width or height. With
		// bounds of 120 by 80 the trace gives offsetX 20, overflowX 0, offsetY 0 and overflowY
		// about 10.37.
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		if (minX < 0f)
		{
			offsetX = -minX;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		if (minY < 0f)
		{
			offsetY = -minY;
		}
		// Mapping x to width minus x sends a point that overflowed by overflowX to minus
		// overflowX, so the shift becomes overflowX instead of the left offset. In the trace, x2
		// of -20 becomes 140, the new minimum is 130, and offsetX drops to 0.
		if (ᜅ.ᜩ())
		{
			x1 = 0f - x1 + width;
			x2 = 0f - x2 + width;
			x3 = 0f - x3 + width;
			x4 = 0f - x4 + width;
			offsetX = overflowX;
		}
		// The same holds for y against the height. The trace's y4 of about 90.37 becomes about
		// -10.37, and offsetY becomes overflowY, about 10.37, which brings it back to the top
		// edge.
		if (ᜅ.tnm())
		{
			y1 = 0f - y1 + height;
			y2 = 0f - y2 + height;
			y3 = 0f - y3 + height;
			y4 = 0f - y4 + height;
			offsetY = overflowY;
		}
		// The rectangle moves by the same offsets as the line points, so the box and the chain
		// keep their relative positions.
		RectangleF rect = new RectangleF(x + offsetX, y + offsetY, width, height);
		graphicsPath.AddRectangle(rect);
		graphicsPath.AddLine(x + x1 + offsetX, y + y1 + offsetY, x + x2 + offsetX, y + y2 + offsetY);
		// StartFigure keeps each segment as its own open figure. Without it, the last line, which
		// starts at (x1, top) rather than at the chain's end, would be joined to (x4, y4) by an
		// extra segment.
		graphicsPath.StartFigure();
		graphicsPath.AddLine(x + x2 + offsetX, y + y2 + offsetY, x + x3 + offsetX, y + y3 + offsetY);
		graphicsPath.StartFigure();
		graphicsPath.AddLine(x + x3 + offsetX, y + y3 + offsetY, x + x4 + offsetX, y + y4 + offsetY);
		graphicsPath.StartFigure();
		// The vertical line at x1 spans the full box height and is shifted by the same offsets.
		graphicsPath.AddLine(x + x1 + offsetX, y + offsetY, x + x1 + offsetX, y + height + offsetY);
		return graphicsPath;
	}

	internal override void Draw()
	{
		float left = ᜅ.ᜈ();
		float top = ᜅ.ᜭ();
		float width = ᜅ.tnd();
		float height = ᜅ.ᜡ();
		float x1 = 0f;
		float y1 = 0f;
		float x2 = 0f;
		float y2 = 0f;
		float x3 = 0f;
		float y3 = 0f;
		float x4 = 0f;
		float y4 = 0f;
		// As in CreatePath, a list of fewer than eight entries takes the defaults.
		if (ᜅ.tna != null && ᜅ.tna.ᜀ.Count > 7)
		{
			x1 = global::System.Convert.ToSingle(ᜅ.tna.ᜀ[1]) / 100000f * ᜅ.tnd();
			y1 = global::System.Convert.ToSingle(ᜅ.tna.ᜀ[0]) / 100000f * ᜅ.ᜡ();
			x2 = global::System.Convert.ToSingle(ᜅ.tna.ᜀ[3]) / 100000f * ᜅ.tnd();
			y2 = global::System.Convert.ToSingle(ᜅ.tna.ᜀ[2]) / 100000f * ᜅ.ᜡ();
			x3 = global::System.Convert.ToSingle(ᜅ.tna.ᜀ[5]) / 100000f * ᜅ.tnd();
			y3 = global::System.Convert.ToSingle(ᜅ.tna.ᜀ[4]) / 100000f * ᜅ.ᜡ();
			x4 = global::System.Convert.ToSingle(ᜅ.tna.ᜀ[7]) / 100000f * ᜅ.tnd();
			y4 = global::System.Convert.ToSingle(ᜅ.tna.ᜀ[6]) / 100000f * ᜅ.ᜡ();
		}
		else
		{
			x1 = -0.08333f * ᜅ.tnd();
			y1 = 0.1875f * ᜅ.ᜡ();
			x2 = -0.16667f * ᜅ.tnd();
			y2 = 0.1875f * ᜅ.ᜡ();
			x3 = -0.16667f * ᜅ.tnd();
			y3 = 1f * ᜅ.ᜡ();
			x4 = -0.08918f * ᜅ.tnd();
			y4 = 1.12963f * ᜅ.ᜡ();
		}
		float minX = (x3 > ((x1 > x2) ? x2 : x1)) ? ((x1 > x2) ? x2 : x1) : x3;
		minX = (x4 > minX) ? minX : x4;
		float maxX = (x3 < ((x1 < x2) ? x2 : x1)) ? ((x1 < x2) ? x2 : x1) : x3;
		maxX = (x4 < maxX) ? maxX : x4;
		float minY = (y3 > ((y1 > y2) ? y2 : y1)) ? ((y1 > y2) ? y2 : y1) : y3;
		minY = (y4 > minY) ? minY : y4;
		float maxY = (y3 < ((y1 < y2) ? y2 : y1)) ? ((y1 < y2) ? y2 : y1) : y3;
		maxY = (y4 < maxY) ? maxY : y4;
		float offsetX = 0f;
		float overflowX = 0f;
		float offsetY = 0f;
		float overflowY = 0f;
		if (minX < 0f)
		{
			offsetX = -minX;
		}
		if (maxX > width)
		{
			overflowX = maxX - width;
		}
		if (maxY > height)
		{
			overflowY = maxY - height;
		}
		if (minY < 0f)
		{
			offsetY = -minY;
		}
		if (ᜅ.ᜩ())
		{
			x1 = 0f - x1 + width;
			x2 = 0f - x2 + width;
			x3 = 0f - x3 + width;
			x4 = 0f - x4 + width;
			offsetX = overflowX;
		}
		if (ᜅ.tnm())
		{
			y1 = 0f - y1 + height;
			y2 = 0f - y2 + height;
			y3 = 0f - y3 + height;
			y4 = 0f - y4 + height;
			offsetY = overflowY;
		}
		RectangleF rect = new RectangleF(left + offsetX, top + offsetY, width, height);
		// When ᜅ.ᜊ().ᜊ() is false, the rectangle shrinks by half of ᜅ.ᜊ().ᜃ() on every side. A
		// value of 4 moves each edge in by 2 and cuts the width and height by 4.
		if (!ᜅ.ᜊ().ᜊ())
		{
			rect.Inflate((0f - ᜅ.ᜊ().ᜃ()) / 2f, (0f - ᜅ.ᜊ().ᜃ()) / 2f);
		}
		// The amount from ShapeRenderer.ᜀ(ᜅ.ᜨ()) moves the left edge right for OutlineMode ᜇ and ᜉ
		// while keeping the width. For the default mode and ᜈ it trims the right side instead, and
		// other modes leave the rectangle as it is.
		float lineOffset = ShapeRenderer.ᜀ(ᜅ.ᜨ());
		if (ᜅ.tne() == OutlineMode.ᜇ || ᜅ.tne() == OutlineMode.ᜉ)
		{
			rect.X += lineOffset;
		}
		else if (ᜅ.tne() == default(OutlineMode) || ᜅ.tne() == OutlineMode.ᜈ)
		{
			rect.Width -= lineOffset;
		}
		// The adjusted rectangle goes to ShapeRenderer.ᜀ together with ffx and values read from ᜅ.
		ShapeRenderer.ᜀ(ffx, ᜅ, rect, ᜅ.tni(), ᜅ.tng(), ᜅ.ᜨ(), ᜅ.ᜐ(), ᜅ.tne(), ᜅ.ᜢ());
	}
}
internal class TwelvePointShape : ShapeBase
{
	internal TwelvePointShape(IPainter painter, float left, float top, spr៑ shapeData)
		: base(painter, left, top, shapeData)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float adjust1 = 0f;
		float adjust2 = 0f;
		float adjust3 = 0f;
		float minSide = global::System.Math.Min(width, height);
		// A list with at least one entry supplies adjust1 and uses 0.25 of the shorter side for
		// any later entry it lacks. A missing or empty list uses 0.25 for all three, so bounds of
		// 200 by 100 give 25 each.
		if (ᜅ.tna != null && ᜅ.tna.ᜀ.Count > 0)
		{
			adjust1 = minSide * (global::System.Convert.ToSingle(ᜅ.tna.ᜀ[0]) / 100000f);
			adjust2 = ᜅ.tna.ᜀ.Count > 1 ? minSide * global::System.Convert.ToSingle(ᜅ.tna.ᜀ[1]) / 100000f : minSide * 0.25f;
			adjust3 = ᜅ.tna.ᜀ.Count > 2 ? minSide * global::System.Convert.ToSingle(ᜅ.tna.ᜀ[2]) / 100000f : minSide * 0.25f;
		}
		else
		{
			adjust1 = minSide * 0.25f;
			adjust2 = minSide * 0.25f;
			adjust3 = minSide * 0.25f;
		}
		GraphicsPath graphicsPath = new GraphicsPath();
		// The offset is adjust2 minus half of adjust1, the gap from a head's outer edge to the
		// shaft. The defaults give 25 minus 12.5, which is 12.5, and the shaft then spans adjust1,
		// 25, across.
		float offset = adjust2 - adjust1 / 2f;
		PointF[] points = new PointF[12];
		// Case 1 traced with 200 by 100 and the defaults, relative to the bounds' corner: a head
		// with its tip at (175, 0) and its base at y 25, a shaft down to y 87.5, a run left to x
		// 25, and a second head with its tip at (0, 75) spanning y 50 to 100. Cases 2, 3 and 4
		// give the same outline flipped vertically, both ways and horizontally. Any other tmo
		// value leaves all twelve points at (0, 0).
		switch (ᜅ.tmo)
		{
		case 2:
			points[0] = new PointF(x + (width - 2f * adjust2), y + height - adjust3);
			points[1] = new PointF(x + (width - adjust2), y + height);
			points[2] = new PointF(x + width, y + height - adjust3);
			points[3] = new PointF(x + (width - offset), y + height - adjust3);
			points[4] = new PointF(x + (width - offset), y + offset);
			points[5] = new PointF(x + adjust3, y + offset);
			points[6] = new PointF(x + adjust3, y);
			points[7] = new PointF(x, y + adjust2);
			points[8] = new PointF(x + adjust3, y + 2f * adjust2);
			points[9] = new PointF(x + adjust3, y + 2f * adjust2 - offset);
			points[10] = new PointF(x + (width - 2f * adjust2 + offset), y + 2f * adjust2 - offset);
			points[11] = new PointF(x + (width - 2f * adjust2 + offset), y + height - adjust3);
			break;
		case 3:
			points[0] = new PointF(x + 2f * adjust2, y + height - adjust3);
			points[1] = new PointF(x + adjust2, y + height);
			points[2] = new PointF(x, y + height - adjust3);
			points[3] = new PointF(x + offset, y + height - adjust3);
			points[4] = new PointF(x + offset, y + offset);
			points[5] = new PointF(x + width - adjust3, y + offset);
			points[6] = new PointF(x + width - adjust3, y);
			points[7] = new PointF(x + width, y + adjust2);
			points[8] = new PointF(x + width - adjust3, y + 2f * adjust2);
			points[9] = new PointF(x + width - adjust3, y + 2f * adjust2 - offset);
			points[10] = new PointF(x + 2f * adjust2 - offset, y + 2f * adjust2 - offset);
			points[11] = new PointF(x + 2f * adjust2 - offset, y + height - adjust3);
			break;
		case 4:
			points[0] = new PointF(x + 2f * adjust2, y + adjust3);
			points[1] = new PointF(x + adjust2, y);
			points[2] = new PointF(x, y + adjust3);
			points[3] = new PointF(x + offset, y + adjust3);
			points[4] = new PointF(x + offset, y + height - offset);
			points[5] = new PointF(x + width - adjust3, y + height - offset);
			points[6] = new PointF(x + width - adjust3, y + height);
			points[7] = new PointF(x + width, y + height - adjust2);
			points[8] = new PointF(x + width - adjust3, y + height - 2f * adjust2);
			points[9] = new PointF(x + width - adjust3, y + height - 2f * adjust2 + offset);
			points[10] = new PointF(x + 2f * adjust2 - offset, y + height - 2f * adjust2 + offset);
			points[11] = new PointF(x + 2f * adjust2 - offset, y + adjust3);
			break;
		case 1:
			points[0] = new PointF(x + (width - 2f * adjust2), y + adjust3);
			points[1] = new PointF(x + (width - adjust2), y);
			points[2] = new PointF(x + width, y + adjust3);
			points[3] = new PointF(x + (width - offset), y + adjust3);
			points[4] = new PointF(x + (width - offset), y + (height - offset));
			points[5] = new PointF(x + adjust3, y + (height - offset));
			points[6] = new PointF(x + adjust3, y + height);
			points[7] = new PointF(x, y + (height - adjust2));
			points[8] = new PointF(x + adjust3, y + (height - 2f * adjust2));
			points[9] = new PointF(x + adjust3, y + (height - 2f * adjust2 + offset));
			points[10] = new PointF(x + (width - 2f * adjust2 + offset), y + (height - 2f * adjust2 + offset));
			points[11] = new PointF(x + (width - 2f * adjust2 + offset), y + adjust3);
			break;
		}
		graphicsPath.AddPolygon(points);
		return graphicsPath;
	}
}
