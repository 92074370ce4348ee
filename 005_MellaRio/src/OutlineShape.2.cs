/*
 * Builds and draws a single straight line segment inside a shape's bounds. The path method reads
 * the cap settings and the line width from hcc.aqfm(). It then compares hcc.aqfd() and hcc.aqff()
 * against that width to pick a vertical, horizontal or diagonal builder. Each builder shifts the
 * end points to make room for the cap and adds one line whose point order follows hcc.aqec. The
 * drawing override switches hby to anti-aliasing around the call to hcg and restores the previous
 * smoothing mode afterwards.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class OutlineShape : ShapeBase
{
	internal OutlineShape(RenderContext context, float x, float y, ShapeStyle style)
		: base(context, x, y, style)
	{
	}

	/// <summary>
	/// Returns a new GraphicsPath holding at most one line segment; the caller receives it and,
	/// since GraphicsPath is disposable, is the one to release it.
	/// </summary>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		CapType capType = CapType.None;
		bool hasStartCap = false;
		bool hasEndCap = false;
		if (hcc.aqfm().ajuc() != CapType.None)
		{
			capType = hcc.aqfm().ajuc();
			hasStartCap = true;
		}
		// When both ends carry a cap, this second check overwrites capType, so every builder uses
		// the end cap's type while both flags stay true.
		if (hcc.aqfm().ajuf() != CapType.None)
		{
			capType = hcc.aqfm().ajuf();
			hasEndCap = true;
		}
		// The path is created before this check so the caller gets an empty path, not null, when
		// hcc.aqfm().ajtv() is true.
		GraphicsPath graphicsPath = new GraphicsPath();
		if (hcc.aqfm().ajtv())
		{
			return graphicsPath;
		}
		// Vertical is tested first, so if both hcc.aqfd() and hcc.aqff() are within the line width
		// the vertical builder wins; the diagonal builder runs only when neither is.
		if (hcc.aqfd() <= hcc.aqfm().ajub())
		{
			AddVerticalLine(graphicsPath, bounds, capType, hasStartCap, hasEndCap);
		}
		else if (hcc.aqff() <= hcc.aqfm().ajub())
		{
			AddHorizontalLine(graphicsPath, bounds, capType, hasStartCap, hasEndCap);
		}
		else
		{
			AddDiagonalLine(graphicsPath, bounds, capType, hasStartCap, hasEndCap);
		}
		return graphicsPath;
	}

	private void AddVerticalLine(GraphicsPath path, RectangleF bounds, CapType capType, bool hasStartCap, bool hasEndCap)
	{
		float left = hcc.aqfh();
		float top = hcc.aqfi();
		float lineWidth = hcc.aqfm().ajub();
		// The line runs down the horizontal middle of bounds, from top to top plus hcc.aqff().
		float centerX = left + bounds.Width / 2f;
		PointF start = new PointF(centerX, top);
		PointF end = new PointF(centerX, top + hcc.aqff());
		// Cap types with no case here, such as Stealth, leave the end points unshifted.
		switch (capType)
		{
		case CapType.Diamond:
		case CapType.Oval:
			if (lineWidth <= 1f)
			{
				if (hasStartCap)
				{
					// Both points move by the same amount, so the segment keeps its length and
					// only slides down; for lineWidth 0.5 the shift is 2.5.
					start = new PointF(centerX, top + lineWidth * 5f);
					end = new PointF(centerX, top + hcc.aqff() + lineWidth * 5f);
				}
			}
			else if (hasStartCap || (capType == CapType.Diamond && !hasEndCap))
			{
				// For lineWidth 2 the shift is 1.5 * 2 + 1 = 4, applied to both ends.
				start = new PointF(centerX, top + 1.5f * lineWidth + 1f);
				end = new PointF(centerX, top + hcc.aqff() + 1.5f * lineWidth + 1f);
			}
			break;
		case CapType.Open:
			if (lineWidth <= 1f)
			{
				break;
			}
			start = new PointF(centerX, top + lineWidth / 2f);
			end = new PointF(centerX, top + hcc.aqff() + lineWidth / 2f);
			break;
		}
		int direction = hcc.aqec;
		// Directions 1 and 4 run top to bottom; every other value, including ones outside 1 to 4,
		// reverses the segment.
		if (direction == 1 || direction == 4)
		{
			path.AddLine(start, end);
		}
		else
		{
			path.AddLine(end, start);
		}
	}

	private void AddHorizontalLine(GraphicsPath path, RectangleF bounds, CapType capType, bool hasStartCap, bool hasEndCap)
	{
		float left = hcc.aqfh();
		float top = hcc.aqfi();
		float lineWidth = hcc.aqfm().ajub();
		float centerY = top + bounds.Height / 2f;
		float right = left + bounds.Width;
		PointF start = new PointF(left, centerY);
		PointF end = new PointF(right, centerY);
		switch (capType)
		{
		case CapType.Diamond:
		case CapType.Oval:
			if (lineWidth <= 1f)
			{
				if (hasStartCap)
				{
					start = new PointF(left + lineWidth * 5f, centerY);
				}
				// Unlike the vertical case, the two ends move independently. With lineWidth 0.5
				// and only a start cap, start becomes left + 2.5 and end becomes right + 2.5;
				// otherwise end is pulled in to right - 2.5.
				end = new PointF((hasStartCap && !hasEndCap) ? (right + lineWidth * 5f) : (right - lineWidth * 5f), centerY);
			}
			else if (hasStartCap)
			{
				start = new PointF(left + lineWidth * 1.5f + 1f, centerY);
				// For lineWidth 2 the offset is 4: start moves to left + 4, and end goes to right
				// - 4 with both caps or to right + 4 with only a start cap.
				end = new PointF(hasEndCap ? (right - (lineWidth * 1.5f + 1f)) : (right + lineWidth * 1.5f + 1f), centerY);
			}
			else if (capType == CapType.Oval)
			{
				// An Oval end cap alone trims only the right end; a Diamond end cap alone leaves
				// both points unchanged.
				end = new PointF(right - (lineWidth * 1.5f + 1f), centerY);
			}
			break;
		case CapType.Open:
			if (lineWidth <= 1f)
			{
				break;
			}
			// An Open cap on a thick line trims only the right end, by half the width.
			end = new PointF(right - lineWidth / 2f, centerY);
			break;
		}
		int direction = hcc.aqec;
		// Here directions 1 and 2 go left to right, unlike the vertical pairing of 1 and 4.
		if (direction == 1 || direction == 2)
		{
			path.AddLine(start, end);
		}
		else
		{
			path.AddLine(end, start);
		}
	}

	private void AddDiagonalLine(GraphicsPath path, RectangleF bounds, CapType capType, bool hasStartCap, bool hasEndCap)
	{
		int direction = hcc.aqec;
		// Any direction outside 1 to 4 adds nothing, leaving the path empty.
		if (direction < 1 || direction > 4)
		{
			return;
		}
		float left = hcc.aqfh();
		float top = hcc.aqfi();
		float right = left + bounds.Width;
		float bottom = top + bounds.Height;
		float lineWidth = hcc.aqfm().ajub();
		bool thick = lineWidth > 1f;
		bool wide = hcc.aqfd() > hcc.aqff();
		bool mainDiagonal = direction == 1 || direction == 3;
		bool startOnly = hasStartCap && !hasEndCap;
		// Slots 0 and 3 hold the ends of the top-left to bottom-right line used by directions 1
		// and 3. Slots 1 and 2 hold the bottom-left to top-right line used by 2 and 4. Only the
		// pair the direction selects is filled, and the final switch reads only that pair.
		PointF[] points = new PointF[4];
		switch (capType)
		{
		case CapType.Stealth:
			if (mainDiagonal)
			{
				if (thick)
				{
					points[0] = new PointF(left + lineWidth / 2f, top + lineWidth / 2f);
					points[3] = new PointF(right, bottom);
				}
				else if (wide)
				{
					// Thin Stealth lines are inset by four widths. When wide is true the y values
					// move; otherwise the x values move.
					points[0] = new PointF(left, top + lineWidth * 4f);
					points[3] = new PointF(right, bottom - 4f * lineWidth);
				}
				else
				{
					points[0] = new PointF(left + lineWidth * 4f, top);
					points[3] = new PointF(right - lineWidth * 4f, bottom);
				}
			}
			else if (thick)
			{
				points[1] = new PointF(left, bottom);
				points[2] = new PointF(right, top);
			}
			else if (wide)
			{
				points[1] = new PointF(left, bottom - lineWidth * 4f);
				points[2] = new PointF(right, top + 4f * lineWidth);
			}
			else
			{
				points[1] = new PointF(left + lineWidth * 4f, bottom);
				points[2] = new PointF(right - lineWidth * 4f, top);
			}
			break;
		case CapType.Diamond:
			if (mainDiagonal)
			{
				if (thick)
				{
					points[0] = new PointF(left + lineWidth / 2f, top + lineWidth / 2f);
					// The end y is top plus hcc.aqff(), not bottom, so it does not depend on
					// bounds.Height.
					points[3] = new PointF(right, top + hcc.aqff());
				}
				else
				{
					points[0] = new PointF(left + lineWidth * 4f, top + lineWidth * 4f);
					points[3] = new PointF(right - 4f * lineWidth, top + hcc.aqff() + 4f * lineWidth);
				}
			}
			else if (thick)
			{
				points[1] = new PointF(left, bottom);
				points[2] = new PointF(right, top);
			}
			else
			{
				points[1] = new PointF(left + 4f * lineWidth, bottom - 4f * lineWidth);
				points[2] = new PointF(right - 4f * lineWidth, top + 4f * lineWidth);
			}
			break;
		case CapType.Oval:
			if (mainDiagonal)
			{
				if (thick)
				{
					points[0] = new PointF(left + lineWidth / 2f, top + lineWidth / 2f);
					// For lineWidth 2 the end sits at right - 4, bottom - 4, while the start is
					// inset by only 1.
					points[3] = new PointF(right - 1.5f * lineWidth - 1f, bottom - 1.5f * lineWidth - 1f);
				}
				else
				{
					points[0] = new PointF(left + 5f * lineWidth, top + 5f * lineWidth);
					points[3] = new PointF(right - 5f * lineWidth, bottom - 5f * lineWidth);
				}
			}
			else if (thick)
			{
				points[1] = new PointF(left, bottom);
				points[2] = new PointF(right, top);
			}
			else
			{
				points[1] = new PointF(left + 5f * lineWidth, bottom - 5f * lineWidth);
				points[2] = new PointF(right - 5f * lineWidth, top + 5f * lineWidth);
			}
			break;
		case CapType.Open:
			if (mainDiagonal)
			{
				if (thick)
				{
					points[0] = new PointF(left + lineWidth / 2f, top + lineWidth / 2f);
					points[3] = new PointF(right - lineWidth / 2f, bottom - lineWidth / 2f);
				}
				else if (wide)
				{
					points[0] = new PointF(left, top + lineWidth * 4f);
					points[3] = new PointF(right, bottom - lineWidth * 4f);
				}
				else
				{
					points[0] = new PointF(left + lineWidth * 4f, top);
					points[3] = new PointF(right - lineWidth * 4f, bottom);
				}
			}
			else if (thick)
			{
				// Only direction 4 on a wide thick line lifts the bottom-left end by four widths.
				points[1] = new PointF(left, (direction == 4 && wide) ? (bottom - lineWidth * 4f) : bottom);
				points[2] = new PointF(right, top);
			}
			else if (wide)
			{
				points[1] = new PointF(left, bottom - lineWidth * 4f);
				points[2] = new PointF(right, top + 4f * lineWidth);
			}
			else
			{
				points[1] = new PointF(left + 4f * lineWidth, bottom);
				points[2] = new PointF(right - lineWidth * 4f, top);
			}
			break;
		// Any other cap type, including None, adjusts each end separately according to which caps
		// are present.
		default:
			switch (direction)
			{
			case 1:
				if (thick)
				{
					if (wide)
					{
						points[0] = new PointF(left, top);
						points[3] = new PointF(right, bottom);
					}
					else
					{
						points[0] = new PointF(left + lineWidth / 2f, top);
						points[3] = new PointF(right, bottom - lineWidth);
					}
				}
				else if (wide)
				{
					points[0] = new PointF(left, hasStartCap ? (top + lineWidth * 4f) : top);
					// With lineWidth 1, wide true and only a start cap, the line runs from (left,
					// top + 4) to (right, bottom - 1); with no caps it runs from (left, top) to
					// (right, bottom - 4).
					points[3] = new PointF(right, startOnly ? (bottom - lineWidth) : (bottom - 4f * lineWidth));
				}
				else
				{
					points[0] = new PointF(hasStartCap ? (left + 4f * lineWidth) : left, top);
					points[3] = new PointF(startOnly ? (right - lineWidth) : (right - 4f * lineWidth), bottom);
				}
				break;
			case 3:
				if (thick)
				{
					points[0] = new PointF(left + lineWidth / 2f, top);
					points[3] = new PointF(right, bottom - lineWidth);
				}
				else if (wide)
				{
					points[0] = new PointF(left, startOnly ? top : (top + 4f * lineWidth));
					points[3] = new PointF(right, hasStartCap ? (bottom - 4f * lineWidth) : (bottom - 1f));
				}
				else
				{
					points[0] = new PointF(startOnly ? (left + lineWidth) : (left + lineWidth * 4f), top);
					points[3] = new PointF(hasStartCap ? (right - lineWidth * 4f) : (right - lineWidth), bottom);
				}
				break;
			case 2:
				if (thick)
				{
					points[1] = new PointF(left, bottom);
					points[2] = new PointF(right, top);
				}
				else if (wide)
				{
					// Without a start cap the x value is left + 1 rather than left.
					points[1] = new PointF(hasStartCap ? left : (left + 1f), hasStartCap ? (bottom - 4f * lineWidth) : bottom);
					points[2] = new PointF(right, startOnly ? top : (top + 4f * lineWidth));
				}
				else
				{
					points[1] = new PointF(hasStartCap ? (left + 4f * lineWidth) : (left + 1f), bottom);
					points[2] = new PointF(startOnly ? right : (right - 4f * lineWidth), top);
				}
				break;
			default:
				if (thick)
				{
					points[1] = new PointF(left, bottom);
					points[2] = new PointF(right, top);
				}
				else if (wide)
				{
					points[1] = new PointF(left, startOnly ? bottom : (bottom - 4f * lineWidth));
					points[2] = new PointF(right, hasStartCap ? (top + 4f * lineWidth) : top);
				}
				else
				{
					points[1] = new PointF(startOnly ? left : (left + 4f * lineWidth), bottom);
					// bounds.Width - 4 * lineWidth + left equals right - 4 * lineWidth.
					points[2] = new PointF(hasStartCap ? (bounds.Width - 4f * lineWidth + left) : right, top);
				}
				break;
			}
			break;
		}
		// Directions 3 and 4 add the same points as 1 and 2 in reverse order, so only the path's
		// direction differs.
		switch (direction)
		{
		case 1:
			path.AddLine(points[0], points[3]);
			break;
		case 2:
			path.AddLine(points[1], points[2]);
			break;
		case 3:
			path.AddLine(points[3], points[0]);
			break;
		default:
			path.AddLine(points[2], points[1]);
			break;
		}
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		// The current smoothing mode is kept so it can be restored; without the restore, later
		// drawing through hby would stay anti-aliased.
		SmoothingMode smoothingMode = hby.__n4ec9599fc203d176a301536c();
		hby.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		// When hcc.aqfm().ajtv() is true nothing is drawn, matching the empty path above, but the
		// smoothing mode is still restored.
		if (!hcc.aqfm().ajtv())
		{
			// Width and height both come from hcc.aqgh(), which is read twice.
			RectangleF rectangleF = hcc.aqgh();
			float width = rectangleF.Width;
			RectangleF rectangleF2 = hcc.aqgh();
			hcg(hby, hca, hcb, width, rectangleF2.Height);
		}
		hby.__n5feceb66ffc86f38d952786c(smoothingMode);
	}
}
