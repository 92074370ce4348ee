/*
 * Builds the outline of a rectangle with a triangular wedge reaching out to an adjustable tip, and
 * works out where that rectangle's body sits for layout. Both methods read the same two
 * adjustments from the host's parameter list (ids 327 and 328, defaulting to 1111 and 26041) and
 * scale them so that 21600 spans the full width or height. Each then turns the tip position into
 * an angle in degrees and picks one of eight sectors bounded by 90, 180, 270 and the box diagonal.
 * The path method emits seven points (tip, wedge base, four corners, other wedge base) and closes
 * them. LayoutSweep instead picks the body rectangle, shifted by the offsets where the path shifts
 * its body, trims it for line width and hands it to BrushFactory.hfk. The methods share no state
 * and each repeats the angle and sector logic, so a change to one must be mirrored in the other.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RadialSweepPath : ShapeBase
{
	internal RadialSweepPath(RenderContext context, float width, float height, ShapeStyle style) : base(context, width, height, style)
	{
	}

	/// <summary>
	/// Returns a plain rectangle when the tip lies inside the box. Otherwise it returns one closed
	/// seven-point figure whose wedge sits on the edge facing the tip.
	/// </summary>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		ShapeParameter parameter = null;
		GraphicsPath result = new GraphicsPath();
		float offsetX = 0f;
		float offsetY = 0f;
		PointF[] array = new PointF[7];
		// The defaults apply when no matching parameter is found. With them, the tip lands about
		// 5% across and 121% down, below the box.
		float adjustX = 1111f;
		float adjustY = 26041f;
		ArrayList parameters = ShapeHost.ausc.agss;
		if (parameters.Count > 0)
		{
			IEnumerator enumerator = parameters.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					parameter = (ShapeParameter)enumerator.Current;
					// Every parameter is scanned with no break, so when an id appears more than
					// once, the last value wins. Convert.ToSingle throws if the value cannot be
					// converted.
					if (parameter.xzf() == 327)
					{
						adjustX = Convert.ToSingle(parameter.xze());
					}
					if (parameter.xzf() == 328)
					{
						adjustY = Convert.ToSingle(parameter.xze());
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			// Offsets are always non-negative, so the sign of a negative adjustment survives only
			// in adjustX and adjustY. For example, adjustX = -10800 on a width of 200 gives
			// offsetX = 100.
			offsetX = Math.Abs(bounds.Width * (adjustX / 21600f));
			offsetY = Math.Abs(bounds.Height * (adjustY / 21600f));
			// Both adjustments must be strictly positive and both offsets must be within the box.
			// A zero adjustment, or any offset beyond the edge, falls through to the wedge.
			if (adjustX > 0f && adjustY > 0f && offsetX <= bounds.Width && offsetY <= bounds.Height)
			{
				result.AddRectangle(bounds);
				return result;
			}
		}
		else
		{
			// No early return is needed here, because the default offsetY (26041/21600 of the
			// height) always exceeds the height.
			adjustX = 1111f;
			adjustY = 26041f;
			offsetX = bounds.Width * Math.Abs(adjustX / 21600f);
			offsetY = bounds.Height * Math.Abs(adjustY / 21600f);
		}
		// This is the half-angle of the box diagonal measured from the vertical. A square gives
		// 45, and a box twice as wide as tall gives about 63.4.
		float diagonal = (float)(Math.Atan(bounds.Width / bounds.Height) * 180.0 / 3.1415926535897931);
		float angle = 0f;
		// The sign pair of the adjustments picks the formula. A zero adjustment matches neither >
		// 0 nor < 0, so it falls to the last two branches.
		if (adjustX > 0f && adjustY > 0f)
		{
			if (offsetX < bounds.Width / 2f && offsetY > bounds.Height)
			{
				// With the defaults on a 100 by 100 box: atan((50 - 5.14) / (120.56 - 50)) is
				// about 32.4, so the angle is about 122.4. That falls in the 90 to 135 sector,
				// which puts the wedge on the bottom edge.
				angle = 90f + (float)(Math.Atan((bounds.Width / 2f - offsetX) / (offsetY - bounds.Height / 2f)) * 180.0 / 3.1415926535897931);
			}
			else if (offsetX > bounds.Width && offsetY < bounds.Height / 2f)
			{
				angle = 360f - (float)(Math.Atan((bounds.Height / 2f - offsetY) / (offsetX - bounds.Width / 2f)) * 180.0 / 3.1415926535897931);
			}
			else
			{
				// Unlike the other formulas, this one measures from the box origin rather than
				// from the centre.
				angle = (float)(Math.Atan(offsetY / offsetX) * 180.0 / 3.1415926535897931);
			}
		}
		else if (adjustX < 0f && adjustY > 0f)
		{
			if (offsetY > bounds.Height / 2f)
			{
				// For a negative adjustX, the tip sits left of the box, so the horizontal distance
				// adds the half-width instead of subtracting it.
				angle = 90f + (float)(Math.Atan((bounds.Width / 2f + offsetX) / (offsetY - bounds.Height / 2f)) * 180.0 / 3.1415926535897931);
			}
			else
			{
				angle = 180f + (float)(Math.Atan((bounds.Height / 2f - offsetY) / (offsetX + bounds.Width / 2f)) * 180.0 / 3.1415926535897931);
			}
		}
		else if (adjustX < 0f && adjustY < 0f)
		{
			// When both adjustments are negative, the tip is above and to the left, and the result
			// always lies between 180 and 270.
			angle = 180f + (float)(Math.Atan((bounds.Height / 2f + offsetY) / (offsetX + bounds.Width / 2f)) * 180.0 / 3.1415926535897931);
		}
		else if (offsetX > bounds.Width / 2f)
		{
			// This branch covers adjustY ≤ 0 with the tip to the right of centre, giving an angle
			// below 360.
			angle = 360f - (float)(Math.Atan((bounds.Height / 2f + offsetY) / (offsetX - bounds.Width / 2f)) * 180.0 / 3.1415926535897931);
		}
		else
		{
			angle = 180f + (float)(Math.Atan((bounds.Height / 2f + offsetY) / (bounds.Width / 2f - offsetX)) * 180.0 / 3.1415926535897931);
		}
		// Every test is strict except at 270, which the top-left sector takes, so an angle that
		// lands exactly on 90, 180, a diagonal boundary, or is NaN, matches no sector. The points
		// then stay at (0,0) and the path closes into a single point.
		if (angle > 0f && angle < 90f - diagonal)
		{
			// In this sector the wedge sits on the right edge between 58% and 83% of the height.
			// The points run tip, wedge base, corners clockwise from bottom-right, then the other
			// base, so the outline passes through the tip once.
			array[0] = new PointF(bounds.X + offsetX, bounds.Y + offsetY);
			array[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
			array[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			array[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
			array[4] = new PointF(bounds.X, bounds.Y);
			array[5] = new PointF(bounds.X + bounds.Width, bounds.Y);
			array[6] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
		}
		else if (angle > 90f - diagonal && angle < 90f)
		{
			// In this sector the wedge sits on the bottom edge between 58% and 83% of the width.
			array[0] = new PointF(bounds.X + offsetX, bounds.Y + offsetY);
			array[1] = new PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
			array[2] = new PointF(bounds.X, bounds.Y + bounds.Height);
			array[3] = new PointF(bounds.X, bounds.Y);
			array[4] = new PointF(bounds.X + bounds.Width, bounds.Y);
			array[5] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			array[6] = new PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
		}
		else if (angle > 90f && angle < 90f + diagonal)
		{
			// Here the wedge sits on the bottom edge between 17% and 42% of the width. With a
			// negative adjustX, the tip is pinned to bounds.X and the whole body is moved right by
			// offsetX, so the figure starts at the left of bounds.
			if (adjustX < 0f)
			{
				array[0] = new PointF(bounds.X, offsetY + bounds.Y);
				array[1] = new PointF(offsetX + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				array[2] = new PointF(offsetX + bounds.X, bounds.Height + bounds.Y);
				array[3] = new PointF(offsetX + bounds.X, bounds.Y);
				array[4] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y);
				array[5] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Height + bounds.Y);
				array[6] = new PointF(offsetX + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
			}
			else
			{
				array[0] = new PointF(bounds.X + offsetX, offsetY + bounds.Y);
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
			// Here the wedge sits on the left edge between 58% and 83% of the height, with the tip
			// at bounds.X and the body moved right by offsetX.
			array[0] = new PointF(bounds.X, offsetY + bounds.Y);
			array[1] = new PointF(offsetX + bounds.X, bounds.Height * 0.58f + bounds.Y);
			array[2] = new PointF(offsetX + bounds.X, bounds.Y);
			array[3] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y);
			array[4] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y + bounds.Height);
			array[5] = new PointF(offsetX + bounds.X, bounds.Height + bounds.Y);
			array[6] = new PointF(offsetX + bounds.X, bounds.Height * 0.83f + bounds.Y);
		}
		else if (angle > 180f && angle < 180f + (90f - diagonal))
		{
			// Here the wedge sits on the left edge between 17% and 42% of the height. A negative
			// adjustY also moves the body down by offsetY and pins the tip to the top-left corner
			// of bounds.
			if (adjustY < 0f)
			{
				array[0] = new PointF(bounds.X, bounds.Y);
				array[1] = new PointF(offsetX + bounds.X, bounds.Height * 0.17f + offsetY + bounds.Y);
				array[2] = new PointF(offsetX + bounds.X, offsetY + bounds.Y);
				array[3] = new PointF(offsetX + bounds.Width + bounds.X, offsetY + bounds.Y);
				array[4] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y + bounds.Height + offsetY);
				array[5] = new PointF(offsetX + bounds.X, offsetY + bounds.Height + bounds.Y);
				array[6] = new PointF(offsetX + bounds.X, bounds.Height * 0.42f + offsetY + bounds.Y);
			}
			else
			{
				array[0] = new PointF(bounds.X, offsetY + bounds.Y);
				array[1] = new PointF(offsetX + bounds.X, bounds.Height * 0.17f + bounds.Y);
				array[2] = new PointF(offsetX + bounds.X, bounds.Y);
				array[3] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y);
				array[4] = new PointF(offsetX + bounds.Width + bounds.X, bounds.Y + bounds.Height);
				array[5] = new PointF(offsetX + bounds.X, bounds.Height + bounds.Y);
				array[6] = new PointF(offsetX + bounds.X, bounds.Height * 0.42f + bounds.Y);
			}
		}
		else if (angle > 180f + (90f - diagonal) && angle <= 270f)
		{
			// The upper bound here is inclusive, so an angle of exactly 270 lands in this sector.
			// The wedge sits on the top edge between 17% and 42% of the width, with the body moved
			// down by offsetY, and also right by offsetX when adjustX is negative.
			if (adjustX < 0f)
			{
				array[0] = new PointF(bounds.X, bounds.Y);
				array[1] = new PointF(offsetX + 0.42f * bounds.Width + bounds.X, offsetY + bounds.Y);
				array[2] = new PointF(offsetX + bounds.Width + bounds.X, offsetY + bounds.Y);
				array[3] = new PointF(offsetX + bounds.Width + bounds.X, offsetY + bounds.Height + bounds.Y);
				array[4] = new PointF(offsetX + bounds.X, bounds.Y + bounds.Height + offsetY);
				array[5] = new PointF(offsetX + bounds.X, offsetY + bounds.Y);
				array[6] = new PointF(offsetX + 0.17f * bounds.Width + bounds.X, offsetY + bounds.Y);
			}
			else
			{
				array[0] = new PointF(bounds.X + offsetX, bounds.Y);
				array[1] = new PointF(0.42f * bounds.Width + bounds.X, offsetY + bounds.Y);
				array[2] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Y);
				array[3] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height + bounds.Y);
				array[4] = new PointF(bounds.X, bounds.Y + offsetY + bounds.Height);
				array[5] = new PointF(bounds.X, offsetY + bounds.Y);
				array[6] = new PointF(bounds.Width * 0.17f + bounds.X, offsetY + bounds.Y);
			}
		}
		else if (angle > 270f && angle < 270f + diagonal)
		{
			// Here the wedge sits on the top edge between 58% and 83% of the width, with the tip
			// at bounds.Y and the body moved down by offsetY.
			if (offsetX > bounds.Width)
			{
				array[0] = new PointF(bounds.X + offsetX, bounds.Y);
				array[1] = new PointF(0.83f * bounds.Width + bounds.X, offsetY + bounds.Y);
				array[2] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Y);
				array[3] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height + bounds.Y);
				array[4] = new PointF(bounds.X, bounds.Y + offsetY + bounds.Height);
				array[5] = new PointF(bounds.X, offsetY + bounds.Y);
				array[6] = new PointF(0.58f * bounds.Width + bounds.X, offsetY + bounds.Y);
			}
			else
			{
				array[0] = new PointF(bounds.X + offsetX, bounds.Y);
				array[1] = new PointF(0.83f * bounds.Width + bounds.X, offsetY + bounds.Y);
				array[2] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Y);
				array[3] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height + bounds.Y);
				array[4] = new PointF(bounds.X, bounds.Y + offsetY + bounds.Height);
				array[5] = new PointF(bounds.X, offsetY + bounds.Y);
				array[6] = new PointF(0.58f * bounds.Width + bounds.X, offsetY + bounds.Y);
			}
		}
		else if (angle > 270f + diagonal && angle < 360f)
		{
			// Here the wedge sits on the right edge between 17% and 42% of the height. A negative
			// adjustY pins the tip to bounds.Y and moves the body down by offsetY.
			if (adjustY < 0f)
			{
				array[0] = new PointF(bounds.X + offsetX, bounds.Y);
				array[1] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + offsetY + bounds.Y);
				array[2] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height + bounds.Y);
				array[3] = new PointF(bounds.X, offsetY + bounds.Height + bounds.Y);
				array[4] = new PointF(bounds.X, bounds.Y + offsetY);
				array[5] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Y);
				array[6] = new PointF(bounds.Width + bounds.X, offsetY + bounds.Height * 0.17f + bounds.Y);
			}
			else
			{
				array[0] = new PointF(bounds.X + offsetX, bounds.Y + offsetY);
				array[1] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
				array[2] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
				array[3] = new PointF(bounds.X, bounds.Height + bounds.Y);
				array[4] = new PointF(bounds.X, bounds.Y);
				array[5] = new PointF(bounds.Width + bounds.X, bounds.Y);
				array[6] = new PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
			}
		}
		// These seven lines chain each point to the next and the last back to the first, so the
		// point order set above fixes the outline's winding.
		result.AddLine(array[0], array[1]);
		result.AddLine(array[1], array[2]);
		result.AddLine(array[2], array[3]);
		result.AddLine(array[3], array[4]);
		result.AddLine(array[4], array[5]);
		result.AddLine(array[5], array[6]);
		result.AddLine(array[6], array[0]);
		result.CloseFigure();
		return result;
	}

	/// <summary>
	/// Repeats the angle and sector logic of the path method, with ausm() and auso() in the roles
	/// of the bounds width and height. The result is a body rectangle rather than a path, and there
	/// is no early return for a tip inside the box.
	/// </summary>
	internal override void LayoutSweep()
	{
		ShapeParameter parameter = null;
		Canvas.__n4e07408562bedb8b60ce05c1();
		float offsetX = 0f;
		float offsetY = 0f;
		float adjustX = 1111f;
		float adjustY = 26041f;
		ArrayList parameters = ShapeHost.ausc.agss;
		if (parameters.Count > 0)
		{
			IEnumerator enumerator = parameters.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					parameter = (ShapeParameter)enumerator.Current;
					if (parameter.xzf() == 327)
					{
						adjustX = Convert.ToSingle(parameter.xze());
					}
					if (parameter.xzf() == 328)
					{
						adjustY = Convert.ToSingle(parameter.xze());
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			// The scaling is the same as in the path method: 21600 adjustment units span the full
			// ausm() or auso() extent.
			offsetX = Math.Abs(ShapeHost.ausm() * (adjustX / 21600f));
			offsetY = Math.Abs(ShapeHost.auso() * (adjustY / 21600f));
		}
		else
		{
			adjustX = 1111f;
			adjustY = 26041f;
			offsetX = ShapeHost.ausm() * Math.Abs(adjustX / 21600f);
			offsetY = ShapeHost.auso() * Math.Abs(adjustY / 21600f);
		}
		// With zero auso() the division gives infinity, and the diagonal becomes 90.
		float diagonal = (float)(Math.Atan(ShapeHost.ausm() / ShapeHost.auso()) * 180.0 / 3.1415926535897931);
		float angle = 0f;
		if (adjustX > 0f && adjustY > 0f)
		{
			if (offsetX < ShapeHost.ausm() / 2f && offsetY > ShapeHost.auso())
			{
				angle = 90f + (float)(Math.Atan((ShapeHost.ausm() / 2f - offsetX) / (offsetY - ShapeHost.auso() / 2f)) * 180.0 / 3.1415926535897931);
			}
			else if (offsetX > ShapeHost.ausm() && offsetY < ShapeHost.auso() / 2f)
			{
				angle = 360f - (float)(Math.Atan((ShapeHost.auso() / 2f - offsetY) / (offsetX - ShapeHost.ausm() / 2f)) * 180.0 / 3.1415926535897931);
			}
			else
			{
				angle = (float)(Math.Atan(offsetY / offsetX) * 180.0 / 3.1415926535897931);
			}
		}
		else if (adjustX < 0f && adjustY > 0f)
		{
			if (offsetY > ShapeHost.auso() / 2f)
			{
				angle = 90f + (float)(Math.Atan((ShapeHost.ausm() / 2f + offsetX) / (offsetY - ShapeHost.auso() / 2f)) * 180.0 / 3.1415926535897931);
			}
			else
			{
				angle = 180f + (float)(Math.Atan((ShapeHost.auso() / 2f - offsetY) / (offsetX + ShapeHost.ausm() / 2f)) * 180.0 / 3.1415926535897931);
			}
		}
		else if (adjustX < 0f && adjustY < 0f)
		{
			angle = 180f + (float)(Math.Atan((ShapeHost.auso() / 2f + offsetY) / (offsetX + ShapeHost.ausm() / 2f)) * 180.0 / 3.1415926535897931);
		}
		else if (offsetX > ShapeHost.ausm() / 2f)
		{
			angle = 360f - (float)(Math.Atan((ShapeHost.auso() / 2f + offsetY) / (offsetX - ShapeHost.ausm() / 2f)) * 180.0 / 3.1415926535897931);
		}
		else
		{
			angle = 180f + (float)(Math.Atan((ShapeHost.auso() / 2f + offsetY) / (ShapeHost.ausm() / 2f - offsetX)) * 180.0 / 3.1415926535897931);
		}
		// If the angle matches no sector, this zero-size rectangle at the origin is what gets
		// passed on.
		RectangleF rect = default(RectangleF);
		if (angle > 0f && angle < 90f - diagonal)
		{
			// In this sector and the next, the path leaves the body unshifted, so the host
			// rectangle from ausv() is used as is.
			rect = ShapeHost.ausv();
		}
		else if (angle > 90f - diagonal && angle < 90f)
		{
			rect = ShapeHost.ausv();
		}
		else if (angle > 90f && angle < 90f + diagonal)
		{
			if (adjustX < 0f)
			{
				// This moves right by offsetX exactly where the path method pins the tip to
				// bounds.X and moves the body right.
				rect = new RectangleF(ShapeHost.ausp() + offsetX, ShapeHost.ausr(), ShapeHost.ausv().Width, ShapeHost.ausv().Height);
			}
			else
			{
				rect = ShapeHost.ausv();
			}
		}
		else if (angle > 90f + diagonal && angle < 180f)
		{
			// This matches the path's left-edge sector, where the body is always moved right by
			// offsetX.
			rect = new RectangleF(ShapeHost.ausp() + offsetX, ShapeHost.ausr(), ShapeHost.ausv().Width, ShapeHost.ausv().Height);
		}
		else if (angle > 180f && angle < 180f + (90f - diagonal))
		{
			if (adjustY < 0f)
			{
				// This moves in both directions, matching the path branch that pins the tip to the
				// top-left corner.
				rect = new RectangleF(ShapeHost.ausp() + offsetX, ShapeHost.ausr() + offsetY, ShapeHost.ausv().Width, ShapeHost.ausv().Height);
			}
			else
			{
				rect = new RectangleF(ShapeHost.ausp() + offsetX, ShapeHost.ausr(), ShapeHost.ausv().Width, ShapeHost.ausv().Height);
			}
		}
		else if (angle > 180f + (90f - diagonal) && angle <= 270f)
		{
			if (adjustX < 0f)
			{
				rect = new RectangleF(ShapeHost.ausp() + offsetX, ShapeHost.ausr() + offsetY, ShapeHost.ausv().Width, ShapeHost.ausv().Height);
			}
			else
			{
				// For these top-edge sectors, the body is moved down by offsetY, just as in the
				// path method.
				rect = new RectangleF(ShapeHost.ausp(), ShapeHost.ausr() + offsetY, ShapeHost.ausv().Width, ShapeHost.ausv().Height);
			}
		}
		else if (angle > 270f && angle < 270f + diagonal)
		{
			rect = new RectangleF(ShapeHost.ausp(), ShapeHost.ausr() + offsetY, ShapeHost.ausv().Width, ShapeHost.ausv().Height);
		}
		else if (angle > 270f + diagonal && angle < 360f)
		{
			if (adjustY < 0f)
			{
				rect = new RectangleF(ShapeHost.ausp(), ShapeHost.ausr() + offsetY, ShapeHost.ausv().Width, ShapeHost.ausv().Height);
			}
			else
			{
				// With adjustY ≤ 0 the body stays in place, as in the path's matching branch.
				rect = ShapeHost.ausv();
			}
		}
		// RectangleF is a struct, so changing drawRect leaves rect untouched.
		RectangleF drawRect = rect;
		if (!ShapeHost.ausx().ayef())
		{
			// A negative Inflate shrinks every side by half of ayem(), so the whole width and
			// height each drop by ayem(). For example, 4 takes a 100-wide box to 96.
			drawRect.Inflate(-(ShapeHost.ausx().ayem() / 2f), -(ShapeHost.ausx().ayem() / 2f));
		}
		float lineWidth = BrushFactory.hfk(ShapeHost.ausy());
		// For the two offset kinds, the box moves right by lineWidth and keeps its width. For None
		// and Narrow it keeps its X and loses lineWidth from its width. Any other kind leaves it
		// unchanged.
		if (ShapeHost.auta() == ShapeKind2.OffsetLeft || ShapeHost.auta() == ShapeKind2.OffsetRight)
		{
			drawRect.X += lineWidth;
		}
		else if (ShapeHost.auta() == ShapeKind2.None || ShapeHost.auta() == ShapeKind2.Narrow)
		{
			drawRect.Width -= lineWidth;
		}
		// This passes the trimmed rectangle, not rect, so the inset and line-width adjustments
		// above reach this call.
		BrushFactory.hfk(Canvas, ShapeHost, drawRect, ShapeHost.ausn(), ShapeHost.autd(), ShapeHost.ausy(), ShapeHost.ausz(), ShapeHost.auta(), ShapeHost.autb());
	}
}
