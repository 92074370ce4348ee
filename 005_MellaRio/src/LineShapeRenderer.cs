/*
 * Builds and draws a straight line shape. CreatePath picks two endpoints from the given bounds,
 * the shape's position, its line weight, its arrowhead kind and its flip mode, and returns them as
 * a one-segment GraphicsPath. It handles three cases: near-vertical, near-horizontal and diagonal
 * lines. Render switches the shared canvas to anti-aliasing around the base class's DrawOutline
 * call and then restores the previous mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class LineShapeRenderer : ShapeRenderer6
{
	internal LineShapeRenderer(RenderContext2 canvas, float left, float top, ShapeStyle shape)
		: base(canvas, left, top, shape)
	{
	}

	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		// Only one arrow kind is kept. When both ends have arrows, the begin arrow is read second
		// and wins, while the two flags still record which ends have one.
		Anchor arrow = Anchor.None;
		bool hasEndArrow = false;
		bool hasBeginArrow = false;
		if (Shape.GetLineFormat().GetEndArrow() != Anchor.None)
		{
			arrow = Shape.GetLineFormat().GetEndArrow();
			hasEndArrow = true;
		}
		if (Shape.GetLineFormat().GetBeginArrow() != Anchor.None)
		{
			arrow = Shape.GetLineFormat().GetBeginArrow();
			hasBeginArrow = true;
		}
		// A hidden line gets an empty path rather than null, so callers always receive a usable
		// object.
		GraphicsPath path = new GraphicsPath();
		if (Shape.GetLineFormat().IsHidden())
		{
			return path;
		}
		float weight = Shape.GetLineFormat().GetWeight();
		float left = Shape.GetLeft();
		float top = Shape.GetTop();
		PointF start;
		PointF end;

		// A line no wider than its weight is treated as vertical and drawn through the horizontal
		// centre of the bounds.
		if (Shape.GetWidth() <= weight)
		{
			float centerX = left + bounds.Width / 2f;
			float height = Shape.GetHeight();
			switch (arrow)
			{
			case Anchor.Open:
			case Anchor.Stealth:
				if (hasEndArrow)
				{
					// The whole segment moves down while keeping its length. For example, weight 2
					// gives 1.5*2+1 = 4, and weight 0.5 gives 0.5*5 = 2.5.
					float shift = weight > 1f ? 1.5f * weight + 1f : weight * 5f;
					start = new PointF(centerX, top + shift);
					end = new PointF(centerX, top + height + shift);
				}
				else
				{
					start = new PointF(centerX, top);
					end = new PointF(centerX, top + height);
				}
				break;
			case Anchor.Diamond:
				if (weight > 1f)
				{
					start = new PointF(centerX, top + weight / 2f);
					end = new PointF(centerX, top + height + weight / 2f);
				}
				else
				{
					// A thin diamond-ended vertical line sits on the left edge, not the centre.
					start = new PointF(left, top);
					end = new PointF(left, top + height);
				}
				break;
			default:
				start = new PointF(centerX, top);
				end = new PointF(centerX, top + height);
				break;
			}
			// Flip modes 1 and 4 run the path top to bottom. Every other value reverses it.
			if (Shape.FlipMode == 1 || Shape.FlipMode == 4)
			{
				path.AddLine(start, end);
			}
			else
			{
				path.AddLine(end, start);
			}
			return path;
		}

		// A line no taller than its weight is treated as horizontal and drawn through the vertical
		// centre of the bounds.
		if (Shape.GetHeight() <= weight)
		{
			float centerY = top + bounds.Height / 2f;
			float right = left + bounds.Width;
			switch (arrow)
			{
			case Anchor.Open:
			case Anchor.Stealth:
			{
				float inset = weight > 1f ? 1.5f * weight + 1f : weight * 5f;
				// With weight 2 the inset is 4. Arrows on both ends pull each end in by 4. An end
				// arrow alone shifts the whole segment right by 4.
				if (hasEndArrow && hasBeginArrow)
				{
					start = new PointF(left + inset, centerY);
					end = new PointF(right - inset, centerY);
				}
				else if (hasEndArrow)
				{
					start = new PointF(left + inset, centerY);
					end = new PointF(right + inset, centerY);
				}
				else if (arrow == Anchor.Open && weight > 1f)
				{
					start = new PointF(left, centerY);
					end = new PointF(right, centerY);
				}
				else
				{
					start = new PointF(left, centerY);
					end = new PointF(right - inset, centerY);
				}
				break;
			}
			case Anchor.Diamond:
				start = new PointF(left, centerY);
				end = weight > 1f ? new PointF(right - weight / 2f, centerY) : new PointF(right, centerY);
				break;
			default:
				start = new PointF(left, centerY);
				end = new PointF(right, centerY);
				break;
			}
			// Flip modes 1 and 2 run left to right. Every other value reverses the direction.
			if (Shape.FlipMode == 1 || Shape.FlipMode == 2)
			{
				path.AddLine(start, end);
			}
			else
			{
				path.AddLine(end, start);
			}
			return path;
		}

		float diagonalRight = left + bounds.Width;
		float bottom = top + bounds.Height;
		bool wide = Shape.GetWidth() > Shape.GetHeight();
		bool thick = weight > 1f;
		int flip = Shape.FlipMode;
		// A diagonal line whose flip mode is outside 1 to 4, such as 0, gets an empty path and
		// draws nothing.
		if (flip < 1 || flip > 4)
		{
			return path;
		}
		// Flips 1 and 3 use the top-left to bottom-right diagonal. Flips 2 and 4 use the
		// bottom-left to top-right one.
		bool mainDiagonal = flip == 1 || flip == 3;
		switch (arrow)
		{
		case Anchor.None:
			if (flip == 1)
			{
				if (thick)
				{
					start = wide ? new PointF(left, top) : new PointF(left + weight / 2f, top);
					end = wide ? new PointF(diagonalRight, bottom) : new PointF(diagonalRight, bottom - weight);
				}
				else
				{
					start = new PointF(left, top);
					// Thin lines pull one end in by 4*weight along the shorter side. For example,
					// weight 0.5 on a wide shape ends 2 above the bottom.
					end = wide ? new PointF(diagonalRight, bottom - 4f * weight) : new PointF(diagonalRight - 4f * weight, bottom);
				}
			}
			else if (flip == 3)
			{
				if (thick)
				{
					start = new PointF(left + weight / 2f, top);
					end = new PointF(diagonalRight, bottom - weight);
				}
				else if (wide)
				{
					start = new PointF(left, top + 4f * weight);
					end = new PointF(diagonalRight, bottom - 1f);
				}
				else
				{
					start = new PointF(left + 4f * weight, top);
					end = new PointF(diagonalRight - weight, bottom);
				}
			}
			else if (flip == 2)
			{
				if (thick)
				{
					start = new PointF(left, bottom);
					end = new PointF(diagonalRight, top);
				}
				else
				{
					start = new PointF(left + 1f, bottom);
					end = wide ? new PointF(diagonalRight, top + 4f * weight) : new PointF(diagonalRight - 4f * weight, top);
				}
			}
			else
			{
				if (thick)
				{
					start = new PointF(left, bottom);
					end = new PointF(diagonalRight, top);
				}
				else if (wide)
				{
					start = new PointF(left, bottom - 4f * weight);
					end = new PointF(diagonalRight, top);
				}
				else
				{
					start = new PointF(left + 4f * weight, bottom);
					end = new PointF(diagonalRight, top);
				}
			}
			break;
		case Anchor.Triangle:
		case Anchor.Diamond:
			if (mainDiagonal)
			{
				if (!thick)
				{
					// Thin triangle and diamond lines pull both ends in by 4*weight. For example,
					// weight 1 on a wide shape runs from top+4 to bottom-4.
					start = wide ? new PointF(left, top + 4f * weight) : new PointF(left + 4f * weight, top);
					end = wide ? new PointF(diagonalRight, bottom - 4f * weight) : new PointF(diagonalRight - 4f * weight, bottom);
				}
				else if (arrow == Anchor.Triangle)
				{
					start = new PointF(left + weight / 2f, top + weight / 2f);
					end = new PointF(diagonalRight, bottom);
				}
				else
				{
					start = new PointF(left + weight / 2f, top + weight / 2f);
					end = new PointF(diagonalRight - weight / 2f, bottom - weight / 2f);
				}
			}
			else if (!thick)
			{
				start = wide ? new PointF(left, bottom - 4f * weight) : new PointF(left + 4f * weight, bottom);
				end = wide ? new PointF(diagonalRight, top + 4f * weight) : new PointF(diagonalRight - 4f * weight, top);
			}
			else if (arrow == Anchor.Diamond && flip == 4 && wide)
			{
				start = new PointF(left, bottom - 4f * weight);
				end = new PointF(diagonalRight, top);
			}
			else
			{
				start = new PointF(left, bottom);
				end = new PointF(diagonalRight, top);
			}
			break;
		case Anchor.Open:
			if (mainDiagonal)
			{
				if (thick)
				{
					start = new PointF(left + weight / 2f, top + weight / 2f);
					// The end uses the shape's own height, not the bounds height, so it lands on
					// the bottom only when the two agree.
					end = new PointF(diagonalRight, top + Shape.GetHeight());
				}
				else
				{
					start = new PointF(left + 4f * weight, top + 4f * weight);
					end = new PointF(diagonalRight - 4f * weight, top + Shape.GetHeight() + 4f * weight);
				}
			}
			else if (thick)
			{
				start = new PointF(left, bottom);
				end = new PointF(diagonalRight, top);
			}
			else
			{
				start = new PointF(left + 4f * weight, bottom - 4f * weight);
				end = new PointF(diagonalRight - 4f * weight, top + 4f * weight);
			}
			break;
		case Anchor.Stealth:
			if (mainDiagonal)
			{
				if (thick)
				{
					start = new PointF(left + weight / 2f, top + weight / 2f);
					// The end pulls back by the same 1.5*weight+1 used in the straight cases. For
					// example, weight 2 pulls it back 4 on each axis.
					end = new PointF(diagonalRight - 1.5f * weight - 1f, bottom - 1.5f * weight - 1f);
				}
				else
				{
					start = new PointF(left + 5f * weight, top + 5f * weight);
					end = new PointF(diagonalRight - 5f * weight, bottom - 5f * weight);
				}
			}
			else if (thick)
			{
				start = new PointF(left, bottom);
				end = new PointF(diagonalRight, top);
			}
			else
			{
				start = new PointF(left + 5f * weight, bottom - 5f * weight);
				end = new PointF(diagonalRight - 5f * weight, top + 5f * weight);
			}
			break;
		default:
			// Any other arrow kind on a diagonal line yields an empty path.
			return path;
		}
		// Flips 3 and 4 reverse the point order, so the path runs from the computed end back to
		// the start.
		if (flip == 3 || flip == 4)
		{
			path.AddLine(end, start);
		}
		else
		{
			path.AddLine(start, end);
		}
		return path;
	}

	internal override void Render()
	{
		// The previous mode is saved so anti-aliasing does not carry over to later drawing on the
		// same canvas.
		SmoothingMode smoothingMode = Canvas.GetSmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		if (!Shape.GetLineFormat().IsHidden())
		{
			DrawOutline(Canvas, Left, Top, Shape.GetBounds().Width, Shape.GetBounds().Height);
		}
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
