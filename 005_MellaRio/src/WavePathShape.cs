/*
 * Builds a closed wavy band from two cubic Bézier curves along the top and two along the bottom,
 * joined into one figure. CreatePath ignores its bounds argument and builds from the shape's own
 * position and size. Adjust value 0 sets the wave amplitude as a fraction of the height, and value
 * 1 sets a horizontal shift as a fraction of the width. The shift pulls one edge in from one side
 * and the other edge in from the opposite side. Whether IsRotated() matches IsFlipped() decides
 * the direction of travel and which edge is shifted.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

internal class WavePathShape : ShapeBase
{
	internal WavePathShape(IGraphicsCanvas graphics, float left, float top, DrawingShape drawingShape) : base(graphics, left, top, drawingShape)
	{
	}

	/// <summary>
	/// The bounds argument is not used, so a caller that passes a different rectangle still gets
	/// the shape's own extent.
	/// </summary>
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		float left = shape.Left();
		float top = shape.Top();
		float width = shape.Width();
		float height = shape.Height();
		return this.BuildWavePath(left, top, width, height);
	}

	public GraphicsPath BuildWavePath(float left, float top, float width, float height)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		float amplitude = 0f;
		float shift = 0f;
		if (shape.hyperlink != null)
		{
			if (shape.hyperlink.adjustValues.Count > 0)
			{
				amplitude = Convert.ToSingle(shape.hyperlink.adjustValues[0]) * height / adjustmentScale;
				// With a single adjust value the shift defaults to 0, which gives top and bottom
				// edges of full width.
				shift = (shape.hyperlink.adjustValues.Count > 1 ? Convert.ToSingle(shape.hyperlink.adjustValues[1]) : 0f) * width / adjustmentScale;
			}
			else
			{
				amplitude = 6520f * height / adjustmentScale;
				shift = 0f * width / adjustmentScale;
			}
		}
		else
		{
			amplitude = 6520f * height / adjustmentScale;
			shift = 0f * width / adjustmentScale;
		}
		// span is the width that each wavy edge covers. For example, width 200 with a shift of 20
		// gives a span of 160. A shift of −20 gives the same span; its sign only chooses which
		// edge is offset.
		float span = width - 2f * Math.Abs(shift);
		if (shape.IsRotated() == shape.IsFlipped())
		{
			// When shift is 0 or more, the top edge covers left..left + span and the bottom edge
			// covers left + 2·|shift|..left + width. In the example above, that is 0 to 160 for
			// the top and 40 to 200 for the bottom, measured from left.
			if (shift >= 0f)
			{
				// Each top curve starts and ends at top + amplitude, with control points at top −
				// 2·amplitude and top + 4·amplitude, giving one S-shaped swing per half. When a
				// curve starts away from where the previous one ended, GraphicsPath joins the two
				// with a straight line. The third curve here starts at left + width after the top
				// edge ends at left + span, and that joining line forms the shifted side edge.
				graphicsPath.AddBezier(left, top + amplitude, left + span / 4f, top - 2f * amplitude, left + 1f * span / 4f, top + 4f * amplitude, left + span / 2f, top + amplitude);
				graphicsPath.AddBezier(left + 1f * span / 2f, top + amplitude, left + 1f * span / 2f + span / 4f, top - 2f * amplitude, left + 1f * span / 2f + 1f * span / 4f, top + 4f * amplitude, left + span, top + amplitude);
				graphicsPath.AddBezier(left + width, top + height - amplitude, left + 2f * Math.Abs(shift) + 3f * span / 4f, top + height + 2f * amplitude, left + 2f * Math.Abs(shift) + 3f * span / 4f, top + height - 4f * amplitude, left + 2f * Math.Abs(shift) + span / 2f, top + height - amplitude);
				graphicsPath.AddBezier(left + 2f * Math.Abs(shift) + span / 2f, top + height - amplitude, left + 2f * Math.Abs(shift) + 1f * span / 4f, top + height + 2f * amplitude, left + 2f * Math.Abs(shift) + 1f * span / 4f, top + height - 4f * amplitude, left + 2f * Math.Abs(shift), top + height - amplitude);
				// CloseFigure adds the straight side from the last bottom point back to the first
				// top point.
				graphicsPath.CloseFigure();
			}
			else
			{
				graphicsPath.AddBezier(left + 2f * Math.Abs(shift), top + amplitude, left + 2f * Math.Abs(shift) + span / 4f, top - 2f * amplitude, left + 2f * Math.Abs(shift) + 1f * span / 4f, top + 4f * amplitude, left + 2f * Math.Abs(shift) + span / 2f, top + amplitude);
				graphicsPath.AddBezier(left + 2f * Math.Abs(shift) + 1f * span / 2f, top + amplitude, left + 2f * Math.Abs(shift) + 1f * span / 2f + span / 4f, top - 2f * amplitude, left + 2f * Math.Abs(shift) + 1f * span / 2f + 1f * span / 4f, top + 4f * amplitude, left + width, top + amplitude);
				graphicsPath.AddBezier(left + span, top + height - amplitude, left + 3f * span / 4f, top + height + 2f * amplitude, left + 3f * span / 4f, top + height - 4f * amplitude, left + span / 2f, top + height - amplitude);
				graphicsPath.AddBezier(left + span / 2f, top + height - amplitude, left + 1f * span / 4f, top + height + 2f * amplitude, left + 1f * span / 4f, top + height - 4f * amplitude, left, top + height - amplitude);
				graphicsPath.CloseFigure();
			}
		}
		else if (shift >= 0f)
		{
			// When rotation and flip do not match, the direction reverses and the top edge becomes
			// the shifted one: it runs right to left from left + width to left + 2·|shift|. The
			// bottom edge runs left to right over left..left + span, mirroring the first branch.
			graphicsPath.AddBezier(left + width, top + amplitude, left + 2f * Math.Abs(shift) + 3f * span / 4f, top - 2f * amplitude, left + 2f * Math.Abs(shift) + 3f * span / 4f, top + 4f * amplitude, left + 2f * Math.Abs(shift) + span / 2f, top + amplitude);
			graphicsPath.AddBezier(left + 2f * Math.Abs(shift) + 1f * span / 2f, top + amplitude, left + 2f * Math.Abs(shift) + span / 4f, top - 2f * amplitude, left + 2f * Math.Abs(shift) + span / 4f, top + 4f * amplitude, left + 2f * Math.Abs(shift), top + amplitude);
			graphicsPath.AddBezier(left, top + height - amplitude, left + span / 4f, top + height + 2f * amplitude, left + span / 4f, top + height - 4f * amplitude, left + span / 2f, top + height - amplitude);
			graphicsPath.AddBezier(left + span / 2f, top + height - amplitude, left + 3f * span / 4f, top + height + 2f * amplitude, left + 3f * span / 4f, top + height - 4f * amplitude, left + span, top + height - amplitude);
			graphicsPath.CloseFigure();
		}
		else
		{
			graphicsPath.AddBezier(left + span, top + amplitude, left + 3f * span / 4f, top - 2f * amplitude, left + 3f * span / 4f, top + 4f * amplitude, left + span / 2f, top + amplitude);
			graphicsPath.AddBezier(left + span / 2f, top + amplitude, left + span / 4f, top - 2f * amplitude, left + span / 4f, top + 4f * amplitude, left, top + amplitude);
			graphicsPath.AddBezier(left + 2f * Math.Abs(shift), top + height - amplitude, left + 2f * Math.Abs(shift) + span / 4f, top + height + 2f * amplitude, left + 2f * Math.Abs(shift) + span / 4f, top + height - 4f * amplitude, left + 2f * Math.Abs(shift) + span / 2f, top + height - amplitude);
			graphicsPath.AddBezier(left + 2f * Math.Abs(shift) + span / 2f, top + height - amplitude, left + 2f * Math.Abs(shift) + 3f * span / 4f, top + height + 2f * amplitude, left + 2f * Math.Abs(shift) + 3f * span / 4f, top + height - 4f * amplitude, left + width, top + height - amplitude);
			graphicsPath.CloseFigure();
		}
		return graphicsPath;
	}
}
