/*
 * Builds the outline of a rectangular callout whose wedge points at a spot set by two adjustment
 * values, and places its text frame to match. Both the outline method and LayoutSegments read
 * adjustments 327 and 328 from GaugeMetrics.atmn.aftx and scale them, as 21600ths of the width and
 * height, into a pointer offset. PointerAngle turns that offset into a direction in degrees.
 * Comparing the direction with the corner angle atan(width/height) picks one of eight sectors,
 * which decides the edge that carries the wedge base and whether the body is shifted by the
 * offset. LayoutSegments repeats the same sector choice, so the text rectangle follows the body
 * wherever the outline moved it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// The outline method and LayoutSegments must keep their sector tests and offsets in step, or the
/// text will be placed away from the drawn body.
/// </summary>
internal class GaugeShape : ShapeBase2
{
	internal GaugeShape(RenderContext context, float x, float y, ShapeStyle2 style)
		: base(context, x, y, style)
	{
	}

	/// <summary>
	/// Returns a closed seven-point figure made of the tip, two wedge base points on one edge and
	/// the four body corners, or only the rectangle when adjustments exist and the tip lies inside
	/// the bounds.
	/// </summary>
	internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float pointerX = 0f;
		float pointerY = 0f;
		PointF[] points = new PointF[7];
		// These defaults apply when no entry has id 327 or 328. Being 21600ths, 1111 and 26041 put
		// the tip at about 5% of the width and 121% of the height, below the body.
		float adjustX = 1111f;
		float adjustY = 26041f;
		ArrayList adjustValues = GaugeMetrics.atmn.aftx;
		if (adjustValues.Count > 0)
		{
			// A later entry with the same id overwrites an earlier one, and entries with other ids
			// are ignored.
			foreach (AdjustValue adjustValue in adjustValues)
			{
				if (adjustValue.xfu() == 327)
				{
					adjustX = Convert.ToSingle(adjustValue.xft());
				}
				if (adjustValue.xfu() == 328)
				{
					adjustY = Convert.ToSingle(adjustValue.xft());
				}
			}
			// Abs turns the offset into a distance. The sign stays in adjustX and adjustY, which
			// the sector branches test. For example, width 200 and adjustX -5400 give pointerX 50.
			pointerX = Math.Abs(bounds.Width * (adjustX / 21600f));
			pointerY = Math.Abs(bounds.Height * (adjustY / 21600f));
			// The tip lies within the body, so no wedge is drawn. This shortcut is reached only
			// when the list has entries.
			if (adjustX > 0f && adjustY > 0f && pointerX <= bounds.Width && pointerY <= bounds.Height)
			{
				graphicsPath.AddRectangle(bounds);
				return graphicsPath;
			}
		}
		else
		{
			// The defaults are positive, so this matches the scaling in the branch above.
			pointerX = bounds.Width * Math.Abs(adjustX / 21600f);
			pointerY = bounds.Height * Math.Abs(adjustY / 21600f);
		}
		// Angle from the vertical to the body diagonal: 45 for a square and about 63.4 for width
		// 200 and height 100. The sector bounds are built from it.
		float cornerAngle = AtanDegrees(bounds.Width / bounds.Height);
		// With the defaults on a 216 by 216 box, pointerX is 11.11 and pointerY is 260.41, and
		// PointerAngle gives about 122.4. That falls between 90 and 135, so the wedge base sits on
		// the bottom edge.
		float angle = PointerAngle(adjustX, adjustY, pointerX, pointerY, bounds.Width, bounds.Height);
		if (angle > 0f && angle < 90f - cornerAngle)
		{
			// Tip toward the right: the wedge base lies on the right edge between 58% and 83% of
			// the height.
			points[0] = new PointF(bounds.X + pointerX, bounds.Y + pointerY);
			points[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
			points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			points[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
			points[4] = new PointF(bounds.X, bounds.Y);
			points[5] = new PointF(bounds.X + bounds.Width, bounds.Y);
			points[6] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
		}
		else if (angle > 90f - cornerAngle && angle < 90f)
		{
			// Tip below and right: the wedge base lies on the bottom edge between 58% and 83% of
			// the width.
			points[0] = new PointF(bounds.X + pointerX, bounds.Y + pointerY);
			points[1] = new PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
			points[2] = new PointF(bounds.X, bounds.Y + bounds.Height);
			points[3] = new PointF(bounds.X, bounds.Y);
			points[4] = new PointF(bounds.X + bounds.Width, bounds.Y);
			points[5] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			points[6] = new PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
		}
		else if (angle > 90f && angle < 90f + cornerAngle)
		{
			// A negative adjustX puts the tip left of the body. The tip is pinned to bounds.X, and
			// the body is drawn shifted right by pointerX, which LayoutSegments mirrors with
			// OffsetFrame(pointerX, 0).
			if (adjustX < 0f)
			{
				points[0] = new PointF(bounds.X, pointerY + bounds.Y);
				points[1] = new PointF(pointerX + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[2] = new PointF(pointerX + bounds.X, bounds.Height + bounds.Y);
				points[3] = new PointF(pointerX + bounds.X, bounds.Y);
				points[4] = new PointF(pointerX + bounds.Width + bounds.X, bounds.Y);
				points[5] = new PointF(pointerX + bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[6] = new PointF(pointerX + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
			}
			else
			{
				// The body stays at the bounds origin, and the wedge base lies on the bottom edge
				// between 17% and 42% of the width.
				points[0] = new PointF(bounds.X + pointerX, pointerY + bounds.Y);
				points[1] = new PointF(0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[2] = new PointF(bounds.X, bounds.Height + bounds.Y);
				points[3] = new PointF(bounds.X, bounds.Y);
				points[4] = new PointF(bounds.Width + bounds.X, bounds.Y);
				points[5] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[6] = new PointF(0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
			}
		}
		else if (angle > 90f + cornerAngle && angle < 180f)
		{
			// Tip to the left: the body is always shifted right by pointerX, and the base lies on
			// its left edge between 58% and 83% of the height.
			points[0] = new PointF(bounds.X, pointerY + bounds.Y);
			points[1] = new PointF(pointerX + bounds.X, bounds.Height * 0.58f + bounds.Y);
			points[2] = new PointF(pointerX + bounds.X, bounds.Y);
			points[3] = new PointF(pointerX + bounds.Width + bounds.X, bounds.Y);
			points[4] = new PointF(pointerX + bounds.Width + bounds.X, bounds.Y + bounds.Height);
			points[5] = new PointF(pointerX + bounds.X, bounds.Height + bounds.Y);
			points[6] = new PointF(pointerX + bounds.X, bounds.Height * 0.83f + bounds.Y);
		}
		else if (angle > 180f && angle < 180f + (90f - cornerAngle))
		{
			// A negative adjustY puts the tip above the body as well. The body moves down by
			// pointerY and right by pointerX, and the tip sits at the bounds' top-left corner.
			if (adjustY < 0f)
			{
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(pointerX + bounds.X, bounds.Height * 0.17f + pointerY + bounds.Y);
				points[2] = new PointF(pointerX + bounds.X, pointerY + bounds.Y);
				points[3] = new PointF(pointerX + bounds.Width + bounds.X, pointerY + bounds.Y);
				points[4] = new PointF(pointerX + bounds.Width + bounds.X, bounds.Y + bounds.Height + pointerY);
				points[5] = new PointF(pointerX + bounds.X, pointerY + bounds.Height + bounds.Y);
				points[6] = new PointF(pointerX + bounds.X, bounds.Height * 0.42f + pointerY + bounds.Y);
			}
			else
			{
				// Only the horizontal shift applies here. The base lies on the left edge between
				// 17% and 42% of the height.
				points[0] = new PointF(bounds.X, pointerY + bounds.Y);
				points[1] = new PointF(pointerX + bounds.X, bounds.Height * 0.17f + bounds.Y);
				points[2] = new PointF(pointerX + bounds.X, bounds.Y);
				points[3] = new PointF(pointerX + bounds.Width + bounds.X, bounds.Y);
				points[4] = new PointF(pointerX + bounds.Width + bounds.X, bounds.Y + bounds.Height);
				points[5] = new PointF(pointerX + bounds.X, bounds.Height + bounds.Y);
				points[6] = new PointF(pointerX + bounds.X, bounds.Height * 0.42f + bounds.Y);
			}
		}
		else if (angle > 180f + (90f - cornerAngle) && angle <= 270f)
		{
			// Tip above and left: the base lies on the top edge of the body between 17% and 42% of
			// the width.
			if (adjustX < 0f)
			{
				points[0] = new PointF(bounds.X, bounds.Y);
				points[1] = new PointF(pointerX + 0.42f * bounds.Width + bounds.X, pointerY + bounds.Y);
				points[2] = new PointF(pointerX + bounds.Width + bounds.X, pointerY + bounds.Y);
				points[3] = new PointF(pointerX + bounds.Width + bounds.X, pointerY + bounds.Height + bounds.Y);
				points[4] = new PointF(pointerX + bounds.X, bounds.Y + bounds.Height + pointerY);
				points[5] = new PointF(pointerX + bounds.X, pointerY + bounds.Y);
				points[6] = new PointF(pointerX + 0.17f * bounds.Width + bounds.X, pointerY + bounds.Y);
			}
			else
			{
				// The body moves down by pointerY only, while the tip keeps its x offset on the
				// top edge of the bounds.
				points[0] = new PointF(bounds.X + pointerX, bounds.Y);
				points[1] = new PointF(0.42f * bounds.Width + bounds.X, pointerY + bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, pointerY + bounds.Y);
				points[3] = new PointF(bounds.Width + bounds.X, pointerY + bounds.Height + bounds.Y);
				points[4] = new PointF(bounds.X, bounds.Y + pointerY + bounds.Height);
				points[5] = new PointF(bounds.X, pointerY + bounds.Y);
				points[6] = new PointF(bounds.Width * 0.17f + bounds.X, pointerY + bounds.Y);
			}
		}
		else if (angle > 270f && angle < 270f + cornerAngle)
		{
			// Tip above and right: the body is shifted down, and the base lies on its top edge
			// between 58% and 83% of the width.
			points[0] = new PointF(bounds.X + pointerX, bounds.Y);
			points[1] = new PointF(0.83f * bounds.Width + bounds.X, pointerY + bounds.Y);
			points[2] = new PointF(bounds.Width + bounds.X, pointerY + bounds.Y);
			points[3] = new PointF(bounds.Width + bounds.X, pointerY + bounds.Height + bounds.Y);
			points[4] = new PointF(bounds.X, bounds.Y + pointerY + bounds.Height);
			points[5] = new PointF(bounds.X, pointerY + bounds.Y);
			points[6] = new PointF(0.58f * bounds.Width + bounds.X, pointerY + bounds.Y);
		}
		else if (angle > 270f + cornerAngle && angle < 360f)
		{
			if (adjustY < 0f)
			{
				// With a negative adjustY the body moves down by pointerY, and the base lies on
				// the right edge between 17% and 42% of the height.
				points[0] = new PointF(bounds.X + pointerX, bounds.Y);
				points[1] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + pointerY + bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, pointerY + bounds.Height + bounds.Y);
				points[3] = new PointF(bounds.X, pointerY + bounds.Height + bounds.Y);
				points[4] = new PointF(bounds.X, bounds.Y + pointerY);
				points[5] = new PointF(bounds.Width + bounds.X, pointerY + bounds.Y);
				points[6] = new PointF(bounds.Width + bounds.X, pointerY + bounds.Height * 0.17f + bounds.Y);
			}
			else
			{
				points[0] = new PointF(bounds.X + pointerX, bounds.Y + pointerY);
				points[1] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
				points[2] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
				points[3] = new PointF(bounds.X, bounds.Height + bounds.Y);
				points[4] = new PointF(bounds.X, bounds.Y);
				points[5] = new PointF(bounds.Width + bounds.X, bounds.Y);
				points[6] = new PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
			}
		}
		// The lines join in array order from the tip to points[1], around the body corners, and
		// back from points[6] to the tip, so the wedge and the body form one figure.
		graphicsPath.AddLine(points[0], points[1]);
		graphicsPath.AddLine(points[1], points[2]);
		graphicsPath.AddLine(points[2], points[3]);
		graphicsPath.AddLine(points[3], points[4]);
		graphicsPath.AddLine(points[4], points[5]);
		graphicsPath.AddLine(points[5], points[6]);
		graphicsPath.AddLine(points[6], points[0]);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}

	/// <summary>
	/// Uses the same adjustments and sector tests as the outline, but takes the width and height
	/// from GaugeMetrics.atmx() and atmz() instead of a bounds argument.
	/// </summary>
	internal override void LayoutSegments()
	{
		GaugeInitializer.__n4e07408562bedb8b60ce05c1();
		float pointerX = 0f;
		float pointerY = 0f;
		float adjustX = 1111f;
		float adjustY = 26041f;
		ArrayList adjustValues = GaugeMetrics.atmn.aftx;
		if (adjustValues.Count > 0)
		{
			foreach (AdjustValue adjustValue in adjustValues)
			{
				if (adjustValue.xfu() == 327)
				{
					adjustX = Convert.ToSingle(adjustValue.xft());
				}
				if (adjustValue.xfu() == 328)
				{
					adjustY = Convert.ToSingle(adjustValue.xft());
				}
			}
			pointerX = Math.Abs(GaugeMetrics.atmx() * (adjustX / 21600f));
			pointerY = Math.Abs(GaugeMetrics.atmz() * (adjustY / 21600f));
		}
		else
		{
			pointerX = GaugeMetrics.atmx() * Math.Abs(adjustX / 21600f);
			pointerY = GaugeMetrics.atmz() * Math.Abs(adjustY / 21600f);
		}
		float width = GaugeMetrics.atmx();
		float height = GaugeMetrics.atmz();
		float cornerAngle = AtanDegrees(width / height);
		float angle = PointerAngle(adjustX, adjustY, pointerX, pointerY, width, height);
		RectangleF textRect = default(RectangleF);
		// A sector uses the atne() frame when the outline leaves the body at its origin, and
		// otherwise calls OffsetFrame with the same shifts the outline applied.
		if (angle > 0f && angle < 90f - cornerAngle)
		{
			textRect = GaugeMetrics.atne();
		}
		else if (angle > 90f - cornerAngle && angle < 90f)
		{
			textRect = GaugeMetrics.atne();
		}
		else if (angle > 90f && angle < 90f + cornerAngle)
		{
			textRect = ((adjustX < 0f) ? OffsetFrame(pointerX, 0f) : GaugeMetrics.atne());
		}
		else if (angle > 90f + cornerAngle && angle < 180f)
		{
			textRect = OffsetFrame(pointerX, 0f);
		}
		else if (angle > 180f && angle < 180f + (90f - cornerAngle))
		{
			textRect = ((adjustY < 0f) ? OffsetFrame(pointerX, pointerY) : OffsetFrame(pointerX, 0f));
		}
		else if (angle > 180f + (90f - cornerAngle) && angle <= 270f)
		{
			textRect = ((adjustX < 0f) ? OffsetFrame(pointerX, pointerY) : OffsetFrame(0f, pointerY));
		}
		else if (angle > 270f && angle < 270f + cornerAngle)
		{
			textRect = OffsetFrame(0f, pointerY);
		}
		else if (angle > 270f + cornerAngle && angle < 360f)
		{
			textRect = ((adjustY < 0f) ? OffsetFrame(0f, pointerY) : GaugeMetrics.atne());
		}
		// When awxq() is false, every side moves in by half of awxx(). With awxx() of 4, a frame
		// 100 wide becomes 96 wide and starts 2 further in.
		if (!GaugeMetrics.atmy().awxq())
		{
			textRect.Inflate(-(GaugeMetrics.atmy().awxx() / 2f), -(GaugeMetrics.atmy().awxx() / 2f));
		}
		float indent = GaugeHelper.hfs(GaugeMetrics.atng());
		// The left kinds move X without changing Width, so the right edge shifts too. None and
		// Right trim the right side instead, and any other kind leaves the rectangle as it is.
		if (GaugeMetrics.atni() == ShapeKind2.Left || GaugeMetrics.atni() == ShapeKind2.LeftJustify)
		{
			textRect.X += indent;
		}
		else if (GaugeMetrics.atni() == ShapeKind2.None || GaugeMetrics.atni() == ShapeKind2.Right)
		{
			textRect.Width -= indent;
		}
		GaugeHelper.hfs(GaugeInitializer, GaugeMetrics, textRect, GaugeMetrics.atnr(), GaugeMetrics.atnm(), GaugeMetrics.atng(), GaugeMetrics.atnh(), GaugeMetrics.atni(), GaugeMetrics.atnj());
	}

	/// <summary>
	/// Keeps the size of the atne() frame and moves its origin to atna() and atnc() plus the
	/// offsets the outline gave the body.
	/// </summary>
	private RectangleF OffsetFrame(float offsetX, float offsetY)
	{
		RectangleF frame = GaugeMetrics.atne();
		return new RectangleF(GaugeMetrics.atna() + offsetX, GaugeMetrics.atnc() + offsetY, frame.Width, frame.Height);
	}

	/// <summary>
	/// Returns the pointer direction in degrees within 0 to 360, growing clockwise on screen
	/// because y points down. The adjustment signs choose the quadrant, and pointerX and pointerY
	/// arrive as non-negative distances.
	/// </summary>
	private static float PointerAngle(float adjustX, float adjustY, float pointerX, float pointerY, float width, float height)
	{
		// With both adjustments positive, the angle is usually atan(pointerY / pointerX), measured
		// from the body origin. A tip below the body and left of its center, or right of the body
		// and above its middle, is measured from the center instead, which gives more than 90 or
		// close to 360.
		if (adjustX > 0f && adjustY > 0f)
		{
			if (pointerX < width / 2f && pointerY > height)
			{
				return 90f + AtanDegrees((width / 2f - pointerX) / (pointerY - height / 2f));
			}
			if (pointerX > width && pointerY < height / 2f)
			{
				return 360f - AtanDegrees((height / 2f - pointerY) / (pointerX - width / 2f));
			}
			return AtanDegrees(pointerY / pointerX);
		}
		if (adjustX < 0f && adjustY > 0f)
		{
			if (pointerY > height / 2f)
			{
				return 90f + AtanDegrees((width / 2f + pointerX) / (pointerY - height / 2f));
			}
			return 180f + AtanDegrees((height / 2f - pointerY) / (pointerX + width / 2f));
		}
		if (adjustX < 0f && adjustY < 0f)
		{
			return 180f + AtanDegrees((height / 2f + pointerY) / (pointerX + width / 2f));
		}
		// Any other sign mix ends here, including a zero adjustment. It is measured from the
		// center and gives just under 360 when the tip is right of center, otherwise a value above
		// 180.
		if (pointerX > width / 2f)
		{
			return 360f - AtanDegrees((height / 2f + pointerY) / (pointerX - width / 2f));
		}
		return 180f + AtanDegrees((height / 2f + pointerY) / (width / 2f - pointerX));
	}

	/// <summary>
	/// Math.Atan returns radians, so the result is converted to degrees. For the non-negative
	/// ratios passed here, the result falls in 0 to 90.
	/// </summary>
	private static float AtanDegrees(float value)
	{
		return (float)(Math.Atan(value) * 180.0 / Math.PI);
	}
}
