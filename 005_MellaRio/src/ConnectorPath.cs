/*
 * Builds a connector as one straight GraphicsPath segment placed inside a shape's bounds, and
 * paints it with anti-aliasing. The path builder reads everything from ShapeState: which ends
 * carry a PortSide marker, the value aswk().vgu(), and the direction code asva. It then picks one
 * of three layouts: vertical, horizontal or diagonal. Each endpoint may be pulled in or shifted by
 * a multiple of aswk().vgu() that depends on the marker kind, so the segment leaves room for it.
 * The paint method only switches the canvas to anti-aliasing around a call on the base, then puts
 * the caller's smoothing mode back.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Shape whose geometry is a single line segment; all positions come from the ShapeState exposed by
/// ShapeBase2, not from fields of its own.
/// </summary>
internal class ConnectorPath : ShapeBase2
{
	internal ConnectorPath(RenderContext context, float x, float y, ShapeStyle style) : base(context, x, y, style)
	{
	}

	/// <summary>
	/// Returns a path holding at most one line, or none. Every point is aswe()/aswf() plus an
	/// offset taken from bounds, aswc() or aswk().vgu(). asva sets the direction: 1 runs top-left
	/// to bottom-right, 2 bottom-left to top-right, 3 bottom-right to top-left, 4 top-right to
	/// bottom-left. The vertical and horizontal branches keep that direction. The vertical branch
	/// runs downward for 1 and 4, and the horizontal branch runs rightward for 1 and 2.
	/// </summary>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		// Neither offset is reassigned in this method, so each x sum reduces to aswe() plus its
		// bounds-based term, and each y sum to aswf() plus its term.
		float offsetX = 0f;
		float offsetY = 0f;
		// Only one marker kind drives the geometry. If both ends have a marker, the end check
		// below runs second and overwrites arrowType, so the end marker's kind wins. The two flags
		// still record that both ends are present.
		PortSide arrowType = PortSide.None;
		bool hasStart = false;
		bool hasEnd = false;
		if (ShapeState.aswk().vgv() != PortSide.None)
		{
			arrowType = ShapeState.aswk().vgv();
			hasStart = true;
		}
		if (ShapeState.aswk().vgx() != PortSide.None)
		{
			arrowType = ShapeState.aswk().vgx();
			hasEnd = true;
		}
		GraphicsPath path = new GraphicsPath();
		// When aswk().vgn() is true, the path comes back empty, with no figures. This happens
		// before any bounds arithmetic, so the rest of the method can assume there is a line to
		// lay out.
		if (ShapeState.aswk().vgn())
		{
			return path;
		}
		// Defaults are (0,0); each switch below assigns both points before AddLine uses them.
		PointF start = default(PointF);
		PointF end = default(PointF);

		// A line too narrow to have a body: drawn vertically through the middle.
		if (ShapeState.aswb() <= ShapeState.aswk().vgu())
		{
			// Only Diamond, Oval and Arrow change the vertical segment. Stealth, Triangle and None
			// fall to default and span the full aswc() from aswf() downward at the horizontal
			// middle of bounds.
			switch (arrowType)
			{
			case PortSide.Diamond:
			case PortSide.Oval:
				// Both points move down by the same amount, so the segment keeps length aswc() and
				// is translated rather than shortened. For vgu() = 1 with a start marker, both
				// move by 5. With no start marker, the segment is not moved.
				if (ShapeState.aswk().vgu() <= 1f)
				{
					if (hasStart)
					{
						start = new PointF(ShapeState.aswe() + offsetX + bounds.Width / 2f, ShapeState.aswf() + offsetY + ShapeState.aswk().vgu() * 5f);
						end = new PointF(ShapeState.aswe() + offsetX + bounds.Width / 2f, ShapeState.aswf() + offsetY + ShapeState.aswc() + ShapeState.aswk().vgu() * 5f);
					}
					else
					{
						start = new PointF(ShapeState.aswe() + offsetX + bounds.Width / 2f, ShapeState.aswf() + offsetY);
						end = new PointF(ShapeState.aswe() + offsetX + bounds.Width / 2f, ShapeState.aswf() + offsetY + ShapeState.aswc());
					}
				}
				else if (hasStart)
				{
					// Thick case: the shift is 1.5 × vgu() + 1. For example, vgu() = 2 moves both
					// points down by 4. With no start marker, the next branch leaves the segment
					// in place.
					start = new PointF(ShapeState.aswe() + offsetX + bounds.Width / 2f, ShapeState.aswf() + offsetY + 1.5f * ShapeState.aswk().vgu() + 1f);
					end = new PointF(ShapeState.aswe() + offsetX + bounds.Width / 2f, ShapeState.aswf() + offsetY + ShapeState.aswc() + 1.5f * ShapeState.aswk().vgu() + 1f);
				}
				else
				{
					start = new PointF(ShapeState.aswe() + offsetX + bounds.Width / 2f, ShapeState.aswf() + offsetY);
					end = new PointF(ShapeState.aswe() + offsetX + bounds.Width / 2f, ShapeState.aswf() + offsetY + ShapeState.aswc());
				}
				break;
			// Arrow shifts only when vgu() > 1, and by half of it. With aswe() = 10, aswf() = 20,
			// bounds.Width = 3, aswc() = 50 and vgu() = 4, start is (11.5, 22) and end is (11.5,
			// 72).
			case PortSide.Arrow:
				if (ShapeState.aswk().vgu() <= 1f)
				{
					start = new PointF(ShapeState.aswe() + offsetX + bounds.Width / 2f, ShapeState.aswf() + offsetY);
					end = new PointF(ShapeState.aswe() + offsetX + bounds.Width / 2f, ShapeState.aswf() + offsetY + ShapeState.aswc());
				}
				else
				{
					start = new PointF(ShapeState.aswe() + offsetX + bounds.Width / 2f, ShapeState.aswf() + offsetY + ShapeState.aswk().vgu() / 2f);
					end = new PointF(ShapeState.aswe() + offsetX + bounds.Width / 2f, ShapeState.aswf() + offsetY + ShapeState.aswc() + ShapeState.aswk().vgu() / 2f);
				}
				break;
			default:
				start = new PointF(ShapeState.aswe() + offsetX + bounds.Width / 2f, ShapeState.aswf() + offsetY);
				end = new PointF(ShapeState.aswe() + offsetX + bounds.Width / 2f, ShapeState.aswf() + offsetY + ShapeState.aswc());
				break;
			}
			// Codes 1 and 4 run downward, so the path starts at the top point. Every other value,
			// including codes outside 1–4, draws bottom to top.
			if (ShapeState.asva == 1 || ShapeState.asva == 4)
			{
				path.AddLine(start, end);
			}
			else
			{
				path.AddLine(end, start);
			}
			return path;
		}

		// A line too flat to have a body: drawn horizontally through the middle.
		if (ShapeState.aswc() <= ShapeState.aswk().vgu())
		{
			// The horizontal segment lies at bounds.Height / 2. Unlike the vertical branch, these
			// cases shorten the segment at the ends that carry markers, keyed on hasStart and
			// hasEnd.
			switch (arrowType)
			{
			case PortSide.Diamond:
				// Thin case for a diamond marker: 5 × vgu() is taken off each marked end. With
				// vgu() = 1 and markers at both ends, a segment of width 100 runs from x = aswe()
				// + 5 to x = aswe() + 95.
				if (ShapeState.aswk().vgu() <= 1f)
				{
					if (hasStart && hasEnd)
					{
						start = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() * 5f, ShapeState.aswf() + offsetY + bounds.Height / 2f);
						end = new PointF(ShapeState.aswe() + offsetX + bounds.Width - ShapeState.aswk().vgu() * 5f, ShapeState.aswf() + offsetY + bounds.Height / 2f);
					}
					else if (hasStart)
					{
						start = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() * 5f, ShapeState.aswf() + offsetY + bounds.Height / 2f);
						end = new PointF(ShapeState.aswe() + offsetX + bounds.Width + ShapeState.aswk().vgu() * 5f, ShapeState.aswf() + offsetY + bounds.Height / 2f);
					}
					else
					{
						start = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height / 2f);
						end = new PointF(ShapeState.aswe() + offsetX + bounds.Width - 5f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY + bounds.Height / 2f);
					}
				}
				else if (hasStart && hasEnd)
				{
					// Thick case with both markers: each end loses 1.5 × vgu() + 1. With vgu() = 3
					// that is 5.5, so a width of 100 leaves 89.
					start = new PointF(ShapeState.aswe() + offsetX + 1.5f * ShapeState.aswk().vgu() + 1f, ShapeState.aswf() + offsetY + bounds.Height / 2f);
					end = new PointF(ShapeState.aswe() + offsetX + bounds.Width - (1.5f * ShapeState.aswk().vgu() + 1f), ShapeState.aswf() + offsetY + bounds.Height / 2f);
				}
				else if (hasStart)
				{
					start = new PointF(ShapeState.aswe() + offsetX + 1.5f * ShapeState.aswk().vgu() + 1f, ShapeState.aswf() + offsetY + bounds.Height / 2f);
					end = new PointF(ShapeState.aswe() + offsetX + bounds.Width + 1.5f * ShapeState.aswk().vgu() + 1f, ShapeState.aswf() + offsetY + bounds.Height / 2f);
				}
				else
				{
					start = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height / 2f);
					end = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + bounds.Height / 2f);
				}
				break;
			case PortSide.Oval:
				// Oval uses the same thin and thick amounts as Diamond: 5 × vgu(), or 1.5 × vgu()
				// + 1.
				if (ShapeState.aswk().vgu() <= 1f)
				{
					if (hasStart && hasEnd)
					{
						start = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() * 5f, ShapeState.aswf() + offsetY + bounds.Height / 2f);
						end = new PointF(ShapeState.aswe() + offsetX + bounds.Width - ShapeState.aswk().vgu() * 5f, ShapeState.aswf() + offsetY + bounds.Height / 2f);
					}
					else if (hasStart)
					{
						start = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() * 5f, ShapeState.aswf() + offsetY + bounds.Height / 2f);
						end = new PointF(ShapeState.aswe() + offsetX + bounds.Width + ShapeState.aswk().vgu() * 5f, ShapeState.aswf() + offsetY + bounds.Height / 2f);
					}
					else
					{
						start = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height / 2f);
						end = new PointF(ShapeState.aswe() + offsetX + bounds.Width - 5f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY + bounds.Height / 2f);
					}
				}
				else if (hasStart && hasEnd)
				{
					start = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() * 1.5f + 1f, ShapeState.aswf() + offsetY + bounds.Height / 2f);
					end = new PointF(ShapeState.aswe() + offsetX + bounds.Width - (ShapeState.aswk().vgu() * 1.5f + 1f), ShapeState.aswf() + offsetY + bounds.Height / 2f);
				}
				else if (hasStart)
				{
					start = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() * 1.5f + 1f, ShapeState.aswf() + offsetY + bounds.Height / 2f);
					end = new PointF(ShapeState.aswe() + offsetX + bounds.Width + ShapeState.aswk().vgu() * 1.5f + 1f, ShapeState.aswf() + offsetY + bounds.Height / 2f);
				}
				else
				{
					start = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height / 2f);
					end = new PointF(ShapeState.aswe() + offsetX + bounds.Width - (ShapeState.aswk().vgu() * 1.5f + 1f), ShapeState.aswf() + offsetY + bounds.Height / 2f);
				}
				break;
			// Arrow never moves the left point. When vgu() > 1, the right point comes in by vgu()
			// / 2. For example, vgu() = 6 ends the line at aswe() + Width − 3.
			case PortSide.Arrow:
				if (ShapeState.aswk().vgu() <= 1f)
				{
					start = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height / 2f);
					end = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + bounds.Height / 2f);
				}
				else
				{
					start = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height / 2f);
					end = new PointF(ShapeState.aswe() + offsetX + bounds.Width - ShapeState.aswk().vgu() / 2f, ShapeState.aswf() + offsetY + bounds.Height / 2f);
				}
				break;
			default:
				start = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height / 2f);
				end = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + bounds.Height / 2f);
				break;
			}
			// Codes 1 and 2 run rightward, so the path starts at the left point. Any other value
			// draws right to left.
			if (ShapeState.asva == 1 || ShapeState.asva == 2)
			{
				path.AddLine(start, end);
			}
			else
			{
				path.AddLine(end, start);
			}
			return path;
		}

		// A diagonal line across the bounds.
		PointF[] trianglePoints = new PointF[4];
		// Each marker case uses its own four-slot array. Slots 0 and 3 hold the top-left to
		// bottom-right pair for asva 1 and 3. Slots 1 and 2 hold the bottom-left to top-right pair
		// for asva 2 and 4. Unused slots stay at (0,0) and are never read.
		PointF[] diamondPoints = new PointF[4];
		PointF[] arrowPoints = new PointF[4];
		PointF[] ovalPoints = new PointF[4];
		PointF[] stealthPoints = new PointF[4];
		// In every inner switch, an asva outside 1–4 matches no case, so nothing is added and the
		// empty path is returned.
		switch (arrowType)
		{
		case PortSide.Stealth:
			// Stealth treats directions 1 and 3 alike and 2 and 4 alike. Each pair gets the same
			// points, and only the order passed to AddLine differs.
			switch (ShapeState.asva)
			{
			case 1:
			case 3:
				// When vgu() > 1, only the top-left start moves: it goes in by vgu() / 2 on both
				// axes, and the far corner stays exact. Otherwise both ends are inset by 4 ×
				// vgu().
				if (ShapeState.aswk().vgu() > 1f)
				{
					stealthPoints[0] = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() / 2f, ShapeState.aswf() + offsetY + ShapeState.aswk().vgu() / 2f);
					stealthPoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + bounds.Height);
				}
				else if (ShapeState.aswb() > ShapeState.aswc())
				{
					// Thin case: when aswb() is greater than aswc(), the 4 × vgu() inset goes on
					// y. Otherwise it goes on x. With vgu() = 1 and a wider-than-tall box, the
					// line runs from (aswe(), aswf() + 4) to (aswe() + Width, aswf() + Height −
					// 4).
					stealthPoints[0] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + ShapeState.aswk().vgu() * 4f);
					stealthPoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + bounds.Height - 4f * ShapeState.aswk().vgu());
				}
				else
				{
					stealthPoints[0] = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() * 4f, ShapeState.aswf() + offsetY);
					stealthPoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - ShapeState.aswk().vgu() * 4f, ShapeState.aswf() + offsetY + bounds.Height);
				}
				// Codes 1 and 3 share the points; 1 starts at the top-left and 3 starts at the
				// bottom-right.
				if (ShapeState.asva == 1)
				{
					path.AddLine(stealthPoints[0], stealthPoints[3]);
				}
				else
				{
					path.AddLine(stealthPoints[3], stealthPoints[0]);
				}
				break;
			case 2:
			case 4:
				if (ShapeState.aswk().vgu() > 1f)
				{
					stealthPoints[1] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height);
					stealthPoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY);
				}
				else if (ShapeState.aswb() > ShapeState.aswc())
				{
					stealthPoints[1] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height - ShapeState.aswk().vgu() * 4f);
					stealthPoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + 4f * ShapeState.aswk().vgu());
				}
				else
				{
					stealthPoints[1] = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() * 4f, ShapeState.aswf() + offsetY + bounds.Height);
					stealthPoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - ShapeState.aswk().vgu() * 4f, ShapeState.aswf() + offsetY);
				}
				if (ShapeState.asva == 2)
				{
					path.AddLine(stealthPoints[1], stealthPoints[2]);
				}
				else
				{
					path.AddLine(stealthPoints[2], stealthPoints[1]);
				}
				break;
			}
			break;
		// Diamond: unlike Stealth and Arrow, the thin case insets both axes at once and does not
		// depend on aswb() compared with aswc().
		case PortSide.Diamond:
			switch (ShapeState.asva)
			{
			case 1:
			case 3:
				if (ShapeState.aswk().vgu() > 1f)
				{
					diamondPoints[0] = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() / 2f, ShapeState.aswf() + offsetY + ShapeState.aswk().vgu() / 2f);
					diamondPoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + ShapeState.aswc());
				}
				else
				{
					diamondPoints[0] = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() * 4f, ShapeState.aswf() + offsetY + ShapeState.aswk().vgu() * 4f);
					// Thin diamond lines move the end by 4 × vgu() on both axes. The x and y values
					// both go inward.
					diamondPoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - 4f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY + ShapeState.aswc() - 4f * ShapeState.aswk().vgu());
				}
				if (ShapeState.asva == 1)
				{
					path.AddLine(diamondPoints[0], diamondPoints[3]);
				}
				else
				{
					path.AddLine(diamondPoints[3], diamondPoints[0]);
				}
				break;
			case 2:
			case 4:
				if (ShapeState.aswk().vgu() > 1f)
				{
					diamondPoints[1] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height);
					diamondPoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY);
				}
				else
				{
					diamondPoints[1] = new PointF(ShapeState.aswe() + offsetX + 4f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY + bounds.Height - 4f * ShapeState.aswk().vgu());
					diamondPoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - 4f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY + 4f * ShapeState.aswk().vgu());
				}
				if (ShapeState.asva == 2)
				{
					path.AddLine(diamondPoints[1], diamondPoints[2]);
				}
				else
				{
					path.AddLine(diamondPoints[2], diamondPoints[1]);
				}
				break;
			}
			break;
		// Oval: the thin case insets both ends by 5 × vgu() on both axes. With vgu() = 1 in a 100
		// × 60 box, the line runs from (aswe() + 5, aswf() + 5) to (aswe() + 95, aswf() + 55).
		case PortSide.Oval:
			switch (ShapeState.asva)
			{
			case 1:
			case 3:
				if (ShapeState.aswk().vgu() > 1f)
				{
					ovalPoints[0] = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() / 2f, ShapeState.aswf() + offsetY + ShapeState.aswk().vgu() / 2f);
					// Thick case: the bottom-right end comes in by 1.5 × vgu() + 1 on each axis.
					// For vgu() = 2 that is 4, while the start moves by only 1.
					ovalPoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - 1.5f * ShapeState.aswk().vgu() - 1f, ShapeState.aswf() + offsetY + bounds.Height - 1.5f * ShapeState.aswk().vgu() - 1f);
				}
				else
				{
					ovalPoints[0] = new PointF(ShapeState.aswe() + offsetX + 5f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY + 5f * ShapeState.aswk().vgu());
					ovalPoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - 5f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY + bounds.Height - 5f * ShapeState.aswk().vgu());
				}
				if (ShapeState.asva == 1)
				{
					path.AddLine(ovalPoints[0], ovalPoints[3]);
				}
				else
				{
					path.AddLine(ovalPoints[3], ovalPoints[0]);
				}
				break;
			case 2:
			case 4:
				if (ShapeState.aswk().vgu() > 1f)
				{
					ovalPoints[1] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height);
					ovalPoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY);
				}
				else
				{
					ovalPoints[1] = new PointF(ShapeState.aswe() + offsetX + 5f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY + bounds.Height - 5f * ShapeState.aswk().vgu());
					ovalPoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - 5f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY + 5f * ShapeState.aswk().vgu());
				}
				if (ShapeState.asva == 2)
				{
					path.AddLine(ovalPoints[1], ovalPoints[2]);
				}
				else
				{
					path.AddLine(ovalPoints[2], ovalPoints[1]);
				}
				break;
			}
			break;
		// Arrow splits directions 2 and 4 into separate cases because their thick insets differ.
		// Directions 1 and 3 still share points.
		case PortSide.Arrow:
			switch (ShapeState.asva)
			{
			case 1:
			case 3:
				if (ShapeState.aswk().vgu() > 1f)
				{
					// Thick case: both ends come in by vgu() / 2 on each axis. For vgu() = 4 that
					// is 2 at each corner.
					arrowPoints[0] = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() / 2f, ShapeState.aswf() + offsetY + ShapeState.aswk().vgu() / 2f);
					arrowPoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - ShapeState.aswk().vgu() / 2f, ShapeState.aswf() + offsetY + bounds.Height - ShapeState.aswk().vgu() / 2f);
				}
				else if (ShapeState.aswb() > ShapeState.aswc())
				{
					arrowPoints[0] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + ShapeState.aswk().vgu() * 4f);
					arrowPoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + bounds.Height - ShapeState.aswk().vgu() * 4f);
				}
				else
				{
					arrowPoints[0] = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() * 4f, ShapeState.aswf() + offsetY);
					arrowPoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - ShapeState.aswk().vgu() * 4f, ShapeState.aswf() + offsetY + bounds.Height);
				}
				if (ShapeState.asva == 1)
				{
					path.AddLine(arrowPoints[0], arrowPoints[3]);
				}
				else
				{
					path.AddLine(arrowPoints[3], arrowPoints[0]);
				}
				break;
			case 2:
				if (ShapeState.aswk().vgu() > 1f)
				{
					arrowPoints[1] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height);
					arrowPoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY);
				}
				else if (ShapeState.aswb() > ShapeState.aswc())
				{
					arrowPoints[1] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height - ShapeState.aswk().vgu() * 4f);
					arrowPoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + 4f * ShapeState.aswk().vgu());
				}
				else
				{
					arrowPoints[1] = new PointF(ShapeState.aswe() + offsetX + 4f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY + bounds.Height);
					arrowPoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - 4f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY);
				}
				// Direction 2 always runs bottom-left to top-right.
				path.AddLine(arrowPoints[1], arrowPoints[2]);
				break;
			case 4:
				if (ShapeState.aswk().vgu() > 1f)
				{
					// In this thick case, a box where aswb() is greater than aswc() lifts the
					// bottom-left point by 4 × vgu(). A box that isn't keeps both corners exact.
					if (ShapeState.aswb() > ShapeState.aswc())
					{
						arrowPoints[1] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height - ShapeState.aswk().vgu() * 4f);
						arrowPoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY);
					}
					else
					{
						arrowPoints[1] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height);
						arrowPoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY);
					}
				}
				else if (ShapeState.aswb() > ShapeState.aswc())
				{
					arrowPoints[1] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height - ShapeState.aswk().vgu() * 4f);
					arrowPoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + ShapeState.aswk().vgu() * 4f);
				}
				else
				{
					arrowPoints[1] = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() * 4f, ShapeState.aswf() + offsetY + bounds.Height);
					arrowPoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - ShapeState.aswk().vgu() * 4f, ShapeState.aswf() + offsetY);
				}
				// Direction 4 runs from the top-right point to the bottom-left point.
				path.AddLine(arrowPoints[2], arrowPoints[1]);
				break;
			}
			break;
		// This section also handles PortSide.None, so a connector with no markers is laid out
		// here, using the branches where hasStart is false.
		case PortSide.Triangle:
		default:
			switch (ShapeState.asva)
			{
			case 1:
				// Thick case for direction 1: a box where aswb() is greater than aswc() keeps both
				// exact corners. Otherwise the start moves right by vgu() / 2 and the end moves up
				// by vgu().
				if (ShapeState.aswk().vgu() > 1f)
				{
					if (ShapeState.aswb() > ShapeState.aswc())
					{
						trianglePoints[0] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY);
						trianglePoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + bounds.Height);
					}
					else
					{
						trianglePoints[0] = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() / 2f, ShapeState.aswf() + offsetY);
						trianglePoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + bounds.Height - ShapeState.aswk().vgu());
					}
				}
				else if (ShapeState.aswb() > ShapeState.aswc())
				{
					// Thin insets follow the path's direction. The point the path starts at moves
					// in by 4 × vgu() when hasStart is true. The point it ends at moves in by 4 ×
					// vgu() when hasEnd is true, or in the final branch where hasStart is false.
					// When only the start is marked, the far end moves by 1 × vgu() in the tall
					// case and in two of the wide cases.
					if (hasStart && hasEnd)
					{
						trianglePoints[0] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + ShapeState.aswk().vgu() * 4f);
						trianglePoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + bounds.Height - 4f * ShapeState.aswk().vgu());
					}
					else if (hasStart)
					{
						trianglePoints[0] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + ShapeState.aswk().vgu() * 4f);
						trianglePoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + bounds.Height - ShapeState.aswk().vgu());
					}
					else
					{
						trianglePoints[0] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY);
						trianglePoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + bounds.Height - 4f * ShapeState.aswk().vgu());
					}
				}
				else if (hasStart && hasEnd)
				{
					trianglePoints[0] = new PointF(ShapeState.aswe() + offsetX + 4f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY);
					trianglePoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - 4f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY + bounds.Height);
				}
				else if (hasStart)
				{
					trianglePoints[0] = new PointF(ShapeState.aswe() + offsetX + 4f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY);
					trianglePoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY + bounds.Height);
				}
				else
				{
					trianglePoints[0] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY);
					trianglePoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - 4f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY + bounds.Height);
				}
				// Direction 1 draws slot 0 to slot 3, top-left to bottom-right.
				path.AddLine(trianglePoints[0], trianglePoints[3]);
				break;
			case 2:
				if (ShapeState.aswk().vgu() > 1f)
				{
					trianglePoints[1] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height);
					trianglePoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY);
				}
				else if (ShapeState.aswb() > ShapeState.aswc())
				{
					if (hasStart && hasEnd)
					{
						trianglePoints[1] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height - 4f * ShapeState.aswk().vgu());
						trianglePoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + 4f * ShapeState.aswk().vgu());
					}
					else if (hasStart)
					{
						trianglePoints[1] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height - 4f * ShapeState.aswk().vgu());
						trianglePoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY);
					}
					else
					{
						// With no start marker, the bottom-left point moves right by a fixed 1
						// unit, whatever vgu() is.
						trianglePoints[1] = new PointF(ShapeState.aswe() + offsetX + 1f, ShapeState.aswf() + offsetY + bounds.Height);
						trianglePoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + 4f * ShapeState.aswk().vgu());
					}
				}
				else if (hasStart && hasEnd)
				{
					trianglePoints[1] = new PointF(ShapeState.aswe() + offsetX + 4f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY + bounds.Height);
					trianglePoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - 4f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY);
				}
				else if (hasStart)
				{
					trianglePoints[1] = new PointF(ShapeState.aswe() + offsetX + 4f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY + bounds.Height);
					trianglePoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY);
				}
				else
				{
					trianglePoints[1] = new PointF(ShapeState.aswe() + offsetX + 1f, ShapeState.aswf() + offsetY + bounds.Height);
					trianglePoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - 4f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY);
				}
				// Direction 2 draws slot 1 to slot 2, bottom-left to top-right.
				path.AddLine(trianglePoints[1], trianglePoints[2]);
				break;
			// Direction 3 draws from slot 3, so here the bottom-right point takes the start-marker
			// inset. For example, with hasStart only, vgu() = 1 and a wider-than-tall box, slot 3
			// is raised by 4 and slot 0 sits at the exact corner.
			case 3:
				if (ShapeState.aswk().vgu() > 1f)
				{
					trianglePoints[0] = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() / 2f, ShapeState.aswf() + offsetY);
					trianglePoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + bounds.Height - ShapeState.aswk().vgu());
				}
				else if (ShapeState.aswb() > ShapeState.aswc())
				{
					if (hasStart && hasEnd)
					{
						trianglePoints[0] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + 4f * ShapeState.aswk().vgu());
						trianglePoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + bounds.Height - 4f * ShapeState.aswk().vgu());
					}
					else if (hasStart)
					{
						trianglePoints[0] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY);
						trianglePoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + bounds.Height - 4f * ShapeState.aswk().vgu());
					}
					else
					{
						trianglePoints[0] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + 4f * ShapeState.aswk().vgu());
						trianglePoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + bounds.Height - 1f);
					}
				}
				else if (hasStart && hasEnd)
				{
					trianglePoints[0] = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() * 4f, ShapeState.aswf() + offsetY);
					trianglePoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - ShapeState.aswk().vgu() * 4f, ShapeState.aswf() + offsetY + bounds.Height);
				}
				else if (hasStart)
				{
					trianglePoints[0] = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY);
					trianglePoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - ShapeState.aswk().vgu() * 4f, ShapeState.aswf() + offsetY + bounds.Height);
				}
				else
				{
					trianglePoints[0] = new PointF(ShapeState.aswe() + offsetX + ShapeState.aswk().vgu() * 4f, ShapeState.aswf() + offsetY);
					trianglePoints[3] = new PointF(ShapeState.aswe() + offsetX + bounds.Width - ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY + bounds.Height);
				}
				// The reversed order makes the bottom-right point the start of the figure.
				path.AddLine(trianglePoints[3], trianglePoints[0]);
				break;
			// Direction 4 draws from slot 2, so the top-right point takes the start-marker inset
			// in the thin branches.
			case 4:
				if (ShapeState.aswk().vgu() > 1f)
				{
					trianglePoints[1] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height);
					trianglePoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY);
				}
				else if (ShapeState.aswb() > ShapeState.aswc())
				{
					if (hasStart && hasEnd)
					{
						trianglePoints[1] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height - 4f * ShapeState.aswk().vgu());
						trianglePoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + 4f * ShapeState.aswk().vgu());
					}
					else if (hasStart)
					{
						trianglePoints[1] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height);
						trianglePoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY + 4f * ShapeState.aswk().vgu());
					}
					else
					{
						trianglePoints[1] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height - 4f * ShapeState.aswk().vgu());
						trianglePoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY);
					}
				}
				else if (hasStart && hasEnd)
				{
					trianglePoints[1] = new PointF(ShapeState.aswe() + offsetX + 4f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY + bounds.Height);
					// The terms are in a different order but give the same sum as the other
					// points: the right edge minus 4 × vgu().
					trianglePoints[2] = new PointF(bounds.Width - 4f * ShapeState.aswk().vgu() + ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY);
				}
				else if (hasStart)
				{
					trianglePoints[1] = new PointF(ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY + bounds.Height);
					trianglePoints[2] = new PointF(bounds.Width - 4f * ShapeState.aswk().vgu() + ShapeState.aswe() + offsetX, ShapeState.aswf() + offsetY);
				}
				else
				{
					trianglePoints[1] = new PointF(ShapeState.aswe() + offsetX + 4f * ShapeState.aswk().vgu(), ShapeState.aswf() + offsetY + bounds.Height);
					trianglePoints[2] = new PointF(ShapeState.aswe() + offsetX + bounds.Width, ShapeState.aswf() + offsetY);
				}
				// The reversed order makes the top-right point the start of the figure.
				path.AddLine(trianglePoints[2], trianglePoints[1]);
				break;
			}
			break;
		}
		// Every layout leaves at most one line in the returned path.
		return path;
	}

	/// <summary>
	/// Paints the connector. The body is bracketed by a save and restore of the canvas smoothing
	/// mode, so the anti-aliasing set here applies only to this shape's drawing.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c()
	{
		// Read before changing the mode, so it can be restored on the way out.
		SmoothingMode smoothingMode = GraphicsCanvas.__n4ec9599fc203d176a301536c();
		GraphicsCanvas.__n5feceb66ffc86f38d952786c(SmoothingMode.AntiAlias);
		// Same aswk().vgn() test as the path builder. When it is true nothing is drawn, but the
		// smoothing mode is still restored.
		if (!ShapeState.aswk().vgn())
		{
			// Width and height of asxg() are passed on with the canvas and gec and ged. asxg() is
			// read a second time for the height.
			RectangleF rectangleF = ShapeState.asxg();
			this.__n6b86b273ff34fce19d6b804e(GraphicsCanvas, gec, ged, rectangleF.Width, ShapeState.asxg().Height);
		}
		// Puts back the mode read at entry, so shapes drawn next on the same canvas see the
		// caller's setting. If the call above throws, this line does not run.
		GraphicsCanvas.__n5feceb66ffc86f38d952786c(smoothingMode);
	}
}
