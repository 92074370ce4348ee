/*
 * Builds the outline of a rectangle with a triangular pointer running out to a tip point, and
 * draws the shape's text inside the rectangular body. The constructor first multiplies a
 * reflection into the canvas for the flip mode. CreatePath and ComputeRenderBounds each derive a
 * tip offset and a direction angle from the first two adjustment values, or from built-in
 * defaults, and sort the angle into one of eight sectors bounded by the box diagonal. CreatePath
 * turns the sector into a seven-point polygon. ComputeRenderBounds moves the text rectangle by the
 * same offsets as the body, then pads, insets and draws the label.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RotatedShapeOutline : ShapeBase
{
	/// <summary>
	/// Runs the base setup, then multiplies a reflection into the canvas transform, so everything
	/// drawn later is mirrored within the canvas bounds.
	/// </summary>
	internal RotatedShapeOutline(RenderContext context, float left, float top, ShapeStyle style)
		: base(context, left, top, style)
	{
		switch (DrawingState.FlipMode)
		{
		// Mode 1 leaves the canvas as it is, and so does any value not listed below.
		case 1:
			break;
		// Mode 3 negates both axes and translates by the full width and height, so (x, y) lands at
		// (W - x, H - y), a half turn about the canvas centre.
		case 3:
		{
			Matrix matrix3 = new Matrix(-1f, 0f, 0f, -1f, DrawingState.GetCanvasBounds().Width, DrawingState.GetCanvasBounds().Height);
			Canvas.MultiplyTransform(matrix3);
			break;
		}
		// Mode 2 mirrors top to bottom: (x, y) goes to (x, H - y).
		case 2:
		{
			Matrix matrix2 = new Matrix(1f, 0f, 0f, -1f, 0f, DrawingState.GetCanvasBounds().Height);
			Canvas.MultiplyTransform(matrix2);
			break;
		}
		// Mode 4 mirrors left to right: (x, y) goes to (W - x, y).
		case 4:
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, 1f, DrawingState.GetCanvasBounds().Width, 0f);
			Canvas.MultiplyTransform(matrix);
			break;
		}
		}
	}

	/// <summary>
	/// Returns the closed outline for the given box. Each tip offset is half the side plus the
	/// absolute adjustment times the side over 100000, so it is never below half the side. The
	/// signs of the raw adjustments only choose the direction, through the angle below.
	/// </summary>
	internal override GraphicsPath CreatePath(RectangleF bounds)
	{
		GraphicsPath result = new GraphicsPath();
		float tipX = 0f;
		float tipY = 0f;
		float adjustX = 0f;
		float adjustY = 0f;
		PointF[] array = new PointF[7];
		// With no adjustments, or with only one value, the defaults are used. Otherwise the first
		// value drives X and the second drives Y.
		if (DrawingState.Adjustments == null || DrawingState.Adjustments.Values.Count <= 1)
		{
			adjustX = -20473f;
			adjustY = 61957f;
			// Default trace for a 100 x 100 box: tipX = 50 + 20.473 = 70.473 and tipY = 50 +
			// 61.957 = 111.957, so the tip lies below the box.
			tipX = bounds.Width / 2f + bounds.Width * Math.Abs(-0.20473f);
			tipY = bounds.Height / 2f + bounds.Height * Math.Abs(0.61957f);
		}
		else
		{
			adjustX = Convert.ToSingle(DrawingState.Adjustments.Values[0]);
			adjustY = Convert.ToSingle(DrawingState.Adjustments.Values[1]);
			tipX = bounds.Width / 2f + bounds.Width * Math.Abs(Convert.ToSingle(DrawingState.Adjustments.Values[0]) / 100000f);
			tipY = bounds.Height / 2f + bounds.Height * Math.Abs(Convert.ToSingle(DrawingState.Adjustments.Values[1]) / 100000f);
			// A tip inside the box gives no pointer, and the outline is the box itself. This test
			// is made only for supplied adjustments.
			if (tipX <= bounds.Width && tipY <= bounds.Height)
			{
				result.AddRectangle(bounds);
				return result;
			}
		}
		// Angle in degrees between the vertical and the box diagonal, 45 for a square, where the
		// tip direction passes a corner.
		float diagonal = (float)(Math.Atan(bounds.Width / bounds.Height) * 180.0 / Math.PI);
		float angle = 0f;
		// The arctangent lies between 0 and 90 because both tip offsets are positive, and the
		// signs of the raw adjustments pick the quadrant. A zero in either value falls to the last
		// branch. With the defaults and a square box, atan(111.957 / 70.473) is about 57.8, giving
		// 122.2.
		if (adjustX > 0f && adjustY > 0f)
		{
			angle = (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI);
		}
		else if (adjustX < 0f && adjustY > 0f)
		{
			angle = 180f - (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI);
		}
		else if (adjustX < 0f && adjustY < 0f)
		{
			angle = 180f + (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI);
		}
		else
		{
			angle = 360f - (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI);
		}
		// Eight sectors split at the diagonal around 90 and 270 degrees. Each writes the tip, one
		// side of the pointer base, the box corners, then the other side, with the base at 17%–42%
		// or 58%–83% of an edge. An angle exactly on a sector edge matches no branch, and the
		// points stay at (0, 0).
		if (angle > 0f && angle < 90f - diagonal)
		{
			// Shallow lower-right direction: the pointer leaves the right edge between 58% and 83%
			// of the height.
			array[0] = new PointF(bounds.X + tipX, bounds.Y + tipY);
			array[1] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83f);
			array[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			array[3] = new PointF(bounds.X, bounds.Y + bounds.Height);
			array[4] = new PointF(bounds.X, bounds.Y);
			array[5] = new PointF(bounds.X + bounds.Width, bounds.Y);
			array[6] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58f);
		}
		else if (angle > 90f - diagonal && angle < 90f)
		{
			// Steeper lower-right direction: the pointer leaves the bottom edge between 58% and
			// 83% of the width.
			array[0] = new PointF(bounds.X + tipX, bounds.Y + tipY);
			array[1] = new PointF(bounds.X + bounds.Width * 0.58f, bounds.Y + bounds.Height);
			array[2] = new PointF(bounds.X, bounds.Y + bounds.Height);
			array[3] = new PointF(bounds.X, bounds.Y);
			array[4] = new PointF(bounds.X + bounds.Width, bounds.Y);
			array[5] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			array[6] = new PointF(bounds.X + bounds.Width * 0.83f, bounds.Y + bounds.Height);
		}
		else if (angle > 90f && angle < 90f + diagonal)
		{
			// Lower-left direction, with the pointer on the bottom edge. When the tip offset
			// exceeds the width, the body moves right by the overflow and the tip sits at the
			// box's left side, so the figure spans X to X + tipX.
			if (tipX > bounds.Width)
			{
				float overflowX = tipX - bounds.Width;
				array[0] = new PointF(bounds.X, tipY + bounds.Y);
				array[1] = new PointF(overflowX + 0.17f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				array[2] = new PointF(overflowX + bounds.X, bounds.Height + bounds.Y);
				array[3] = new PointF(overflowX + bounds.X, bounds.Y);
				array[4] = new PointF(tipX + bounds.X, bounds.Y);
				array[5] = new PointF(tipX + bounds.X, bounds.Height + bounds.Y);
				array[6] = new PointF(overflowX + 0.42f * bounds.Width + bounds.X, bounds.Height + bounds.Y);
			}
			else
			{
				// The tip is mirrored across the box. For the default square it lands at X +
				// 29.527, Y + 111.957, with the base between 17 and 42 on the bottom edge.
				array[0] = new PointF(bounds.X + bounds.Width - tipX, tipY + bounds.Y);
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
			// Shallow lower-left direction: the pointer is on the left edge of a body moved right
			// by tipX - W, and the tip sits on the box's left side.
			float overflowX = tipX - bounds.Width;
			array[0] = new PointF(bounds.X, tipY + bounds.Y);
			array[1] = new PointF(overflowX + bounds.X, bounds.Height * 0.58f + bounds.Y);
			array[2] = new PointF(overflowX + bounds.X, bounds.Y);
			array[3] = new PointF(tipX + bounds.X, bounds.Y);
			array[4] = new PointF(tipX + bounds.X, bounds.Y + bounds.Height);
			array[5] = new PointF(overflowX + bounds.X, bounds.Height + bounds.Y);
			array[6] = new PointF(overflowX + bounds.X, bounds.Height * 0.83f + bounds.Y);
		}
		else if (angle > 180f && angle < 180f + (90f - diagonal))
		{
			// Upper-left direction, with the pointer on the left edge. When the tip offset also
			// exceeds the height, the body moves down as well and the tip sits at the box's
			// top-left corner.
			if (tipY > bounds.Height)
			{
				float overflowX = tipX - bounds.Width;
				float overflowY = tipY - bounds.Height;
				array[0] = new PointF(bounds.X, bounds.Y);
				array[1] = new PointF(overflowX + bounds.X, bounds.Height * 0.17f + overflowY + bounds.Y);
				array[2] = new PointF(overflowX + bounds.X, overflowY + bounds.Y);
				array[3] = new PointF(tipX + bounds.X, overflowY + bounds.Y);
				array[4] = new PointF(tipX + bounds.X, bounds.Y + tipY);
				array[5] = new PointF(overflowX + bounds.X, tipY + bounds.Y);
				array[6] = new PointF(overflowX + bounds.X, bounds.Height * 0.42f + overflowY + bounds.Y);
			}
			else
			{
				float overflowX = tipX - bounds.Width;
				// Without vertical overflow the tip is mirrored up to Y + H - tipY.
				array[0] = new PointF(bounds.X, bounds.Height - tipY + bounds.Y);
				array[1] = new PointF(overflowX + bounds.X, bounds.Height * 0.17f + bounds.Y);
				array[2] = new PointF(overflowX + bounds.X, bounds.Y);
				array[3] = new PointF(tipX + bounds.X, bounds.Y);
				array[4] = new PointF(tipX + bounds.X, bounds.Y + bounds.Height);
				array[5] = new PointF(overflowX + bounds.X, bounds.Height + bounds.Y);
				array[6] = new PointF(overflowX + bounds.X, bounds.Height * 0.42f + bounds.Y);
			}
		}
		else if (angle > 180f + (90f - diagonal) && angle < 270f)
		{
			// Steep upper-left direction, with the pointer on the top edge. Horizontal overflow
			// moves the body right and down, with the tip at the top-left corner.
			if (tipX > bounds.Width)
			{
				float overflowX = tipX - bounds.Width;
				float overflowY = tipY - bounds.Height;
				array[0] = new PointF(bounds.X, bounds.Y);
				array[1] = new PointF(overflowX + 0.42f * bounds.Width + bounds.X, overflowY + bounds.Y);
				array[2] = new PointF(tipX + bounds.X, overflowY + bounds.Y);
				array[3] = new PointF(tipX + bounds.X, tipY + bounds.Y);
				array[4] = new PointF(overflowX + bounds.X, bounds.Y + tipY);
				array[5] = new PointF(overflowX + bounds.X, overflowY + bounds.Y);
				array[6] = new PointF(overflowX + 0.17f * bounds.Width + bounds.X, overflowY + bounds.Y);
			}
			else
			{
				float overflowY = tipY - bounds.Height;
				// The tip is mirrored left to X + W - tipX on the top line, and the body moves
				// down by tipY - H.
				array[0] = new PointF(bounds.X + bounds.Width - tipX, bounds.Y);
				array[1] = new PointF(0.42f * bounds.Width + bounds.X, overflowY + bounds.Y);
				array[2] = new PointF(bounds.Width + bounds.X, overflowY + bounds.Y);
				array[3] = new PointF(bounds.Width + bounds.X, tipY + bounds.Y);
				array[4] = new PointF(bounds.X, bounds.Y + tipY);
				array[5] = new PointF(bounds.X, overflowY + bounds.Y);
				array[6] = new PointF(bounds.Width * 0.17f + bounds.X, overflowY + bounds.Y);
			}
		}
		else if (angle > 270f && angle < 270f + diagonal)
		{
			float overflowY = tipY - bounds.Height;
			// Steep upper-right direction: the pointer is on the top edge of a body moved down by
			// tipY - H, with the tip on the top line.
			array[0] = new PointF(bounds.X + tipX, bounds.Y);
			array[1] = new PointF(0.83f * bounds.Width + bounds.X, overflowY + bounds.Y);
			array[2] = new PointF(bounds.Width + bounds.X, overflowY + bounds.Y);
			array[3] = new PointF(bounds.Width + bounds.X, tipY + bounds.Y);
			array[4] = new PointF(bounds.X, bounds.Y + tipY);
			array[5] = new PointF(bounds.X, overflowY + bounds.Y);
			array[6] = new PointF(0.58f * bounds.Width + bounds.X, overflowY + bounds.Y);
		}
		else if (angle > 270f + diagonal && angle < 360f)
		{
			// Shallow upper-right direction, with the pointer on the right edge. Vertical overflow
			// moves the body down, and the tip stays on the top line at X + tipX.
			if (tipY > bounds.Height)
			{
				float overflowY = tipY - bounds.Height;
				array[0] = new PointF(bounds.X + tipX, bounds.Y);
				array[1] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + overflowY + bounds.Y);
				array[2] = new PointF(bounds.Width + bounds.X, tipY + bounds.Y);
				array[3] = new PointF(bounds.X, tipY + bounds.Y);
				array[4] = new PointF(bounds.X, bounds.Y + overflowY);
				array[5] = new PointF(bounds.Width + bounds.X, overflowY + bounds.Y);
				array[6] = new PointF(bounds.Width + bounds.X, overflowY + bounds.Height * 0.17f + bounds.Y);
			}
			else
			{
				// The tip is mirrored up to Y + H - tipY, and the base sits between 17% and 42% of
				// the right edge.
				array[0] = new PointF(bounds.X + tipX, bounds.Y + bounds.Height - tipY);
				array[1] = new PointF(bounds.Width + bounds.X, 0.42f * bounds.Height + bounds.Y);
				array[2] = new PointF(bounds.Width + bounds.X, bounds.Height + bounds.Y);
				array[3] = new PointF(bounds.X, bounds.Height + bounds.Y);
				array[4] = new PointF(bounds.X, bounds.Y);
				array[5] = new PointF(bounds.Width + bounds.X, bounds.Y);
				array[6] = new PointF(bounds.Width + bounds.X, bounds.Height * 0.17f + bounds.Y);
			}
		}
		// The seven points form a single closed figure.
		result.AddPolygon(array);
		result.CloseFigure();
		return result;
	}

	/// <summary>
	/// Works out where the text goes and draws it on the canvas. The tip and angle are found as in
	/// CreatePath but from the state's own width and height, and here the in-box test also covers
	/// the defaults.
	/// </summary>
	internal override void ComputeRenderBounds()
	{
		float tipX = 0f;
		float tipY = 0f;
		float adjustX = 0f;
		float adjustY = 0f;
		if (DrawingState.Adjustments == null || DrawingState.Adjustments.Values.Count <= 1)
		{
			adjustX = -20473f;
			adjustY = 61957f;
			tipX = DrawingState.GetWidth() / 2f + DrawingState.GetWidth() * Math.Abs(-0.20473f);
			tipY = DrawingState.GetHeight() / 2f + DrawingState.GetHeight() * Math.Abs(0.61957f);
		}
		else
		{
			adjustX = Convert.ToSingle(DrawingState.Adjustments.Values[0]);
			adjustY = Convert.ToSingle(DrawingState.Adjustments.Values[1]);
			tipX = DrawingState.GetWidth() / 2f + DrawingState.GetWidth() * Math.Abs(Convert.ToSingle(DrawingState.Adjustments.Values[0]) / 100000f);
			tipY = DrawingState.GetHeight() / 2f + DrawingState.GetHeight() * Math.Abs(Convert.ToSingle(DrawingState.Adjustments.Values[1]) / 100000f);
		}
		float diagonal = (float)(Math.Atan(DrawingState.GetWidth() / DrawingState.GetHeight()) * 180.0 / Math.PI);
		float angle = 0f;
		if (adjustX > 0f && adjustY > 0f)
		{
			angle = (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI);
		}
		else if (adjustX < 0f && adjustY > 0f)
		{
			angle = 180f - (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI);
		}
		else if (adjustX < 0f && adjustY < 0f)
		{
			angle = 180f + (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI);
		}
		else
		{
			angle = 360f - (float)(Math.Atan(tipY / tipX) * 180.0 / Math.PI);
		}
		RectangleF textBounds = default(RectangleF);
		// The text rectangle moves by the same offsets CreatePath gives the body, so the text
		// follows it. Sectors whose body stays in place keep the state's text bounds.
		if (tipX <= DrawingState.GetWidth() && tipY <= DrawingState.GetHeight())
		{
			textBounds = DrawingState.GetTextBounds();
		}
		else if (angle > 0f && angle < 90f - diagonal)
		{
			textBounds = DrawingState.GetTextBounds();
		}
		else if (angle > 90f - diagonal && angle < 90f)
		{
			textBounds = DrawingState.GetTextBounds();
		}
		else if (angle > 90f && angle < 90f + diagonal)
		{
			if (tipX > DrawingState.GetWidth())
			{
				float overflowX = tipX - DrawingState.GetWidth();
				textBounds = new RectangleF(DrawingState.GetX() + overflowX, DrawingState.GetY(), DrawingState.GetTextBounds().Width, DrawingState.GetTextBounds().Height);
			}
			else
			{
				textBounds = DrawingState.GetTextBounds();
			}
		}
		else if (angle > 90f + diagonal && angle < 180f)
		{
			float overflowX = tipX - DrawingState.GetWidth();
			textBounds = new RectangleF(DrawingState.GetX() + overflowX, DrawingState.GetY(), DrawingState.GetTextBounds().Width, DrawingState.GetTextBounds().Height);
		}
		else if (angle > 180f && angle < 180f + (90f - diagonal))
		{
			if (tipY > DrawingState.GetHeight())
			{
				float overflowX = tipX - DrawingState.GetWidth();
				float overflowY = tipY - DrawingState.GetHeight();
				textBounds = new RectangleF(DrawingState.GetX() + overflowX, DrawingState.GetY() + overflowY, DrawingState.GetTextBounds().Width, DrawingState.GetTextBounds().Height);
			}
			else
			{
				float overflowX = tipX - DrawingState.GetWidth();
				textBounds = new RectangleF(DrawingState.GetX() + overflowX, DrawingState.GetY(), DrawingState.GetTextBounds().Width, DrawingState.GetTextBounds().Height);
			}
		}
		else if (angle > 180f + (90f - diagonal) && angle < 270f)
		{
			if (tipX > DrawingState.GetWidth())
			{
				float overflowX = tipX - DrawingState.GetWidth();
				float overflowY = tipY - DrawingState.GetHeight();
				textBounds = new RectangleF(DrawingState.GetX() + overflowX, DrawingState.GetY() + overflowY, DrawingState.GetTextBounds().Width, DrawingState.GetTextBounds().Height);
			}
			else
			{
				float overflowY = tipY - DrawingState.GetHeight();
				textBounds = new RectangleF(DrawingState.GetX(), DrawingState.GetY() + overflowY, DrawingState.GetTextBounds().Width, DrawingState.GetTextBounds().Height);
			}
		}
		else if (angle > 270f && angle < 270f + diagonal)
		{
			float overflowY = tipY - DrawingState.GetHeight();
			textBounds = new RectangleF(DrawingState.GetX(), DrawingState.GetY() + overflowY, DrawingState.GetTextBounds().Width, DrawingState.GetTextBounds().Height);
		}
		else if (angle > 270f + diagonal && angle < 360f)
		{
			if (tipY > DrawingState.GetHeight())
			{
				float overflowY = tipY - DrawingState.GetHeight();
				textBounds = new RectangleF(DrawingState.GetX(), DrawingState.GetY() + overflowY, DrawingState.GetTextBounds().Width, DrawingState.GetTextBounds().Height);
			}
			else
			{
				textBounds = DrawingState.GetTextBounds();
			}
		}
		// textBounds stays unchanged for the flip offsets below, and the label adjustments go to
		// this copy.
		RectangleF labelBounds = textBounds;
		// A visible line takes half its width on each side, so the label shrinks inward by that
		// much.
		if (!DrawingState.GetLine().IsNone())
		{
			labelBounds.Inflate(-(DrawingState.GetLine().GetWidth() / 2f), -(DrawingState.GetLine().GetWidth() / 2f));
		}
		float padding = BoundsCalculator.GetFontPadding(DrawingState.GetFont());
		// Right-aligned text is pushed right by the font padding, and left-aligned text loses that
		// much width. Other alignments are left untouched.
		if (DrawingState.GetHorizontalAlign() == ShapeKind3.TopRight || DrawingState.GetHorizontalAlign() == ShapeKind3.BottomRight || DrawingState.GetHorizontalAlign() == ShapeKind3.Right)
		{
			labelBounds.X += padding;
		}
		else if (DrawingState.GetHorizontalAlign() == ShapeKind3.Left || DrawingState.GetHorizontalAlign() == ShapeKind3.TopLeft)
		{
			labelBounds.Width -= padding;
		}
		if (DrawingState.GetText() != null && DrawingState.GetText().Length > 0)
		{
			string s = DrawingState.GetText().Substring(0, 1);
			StringFormat format = new StringFormat(StringFormat.GenericTypographic);
			// Width of the first character, measured with a typographic format and an effectively
			// unbounded layout size.
			float charWidth = Canvas.MeasureString(s, DrawingState.GetFont(), new SizeF(2.1474836E+09f, 2.1474836E+09f), format).Width;
			// One character width is trimmed only when the label is wider than two of them. A
			// 30-wide label with a 10-wide character becomes 20, while a 20-wide label stays as it
			// is.
			if (labelBounds.Width > 2f * charWidth)
			{
				labelBounds.Width -= charWidth;
			}
		}
		float insetX = 0f;
		float insetY = 0f;
		// Insets are read only when a text frame exists with anchor mode 0. Otherwise both stay
		// zero and the two shifts below change nothing.
		if (DrawingState.TextFrame != null && DrawingState.TextFrame.GetAnchorMode() == 0)
		{
			ShapeBase.GetTextInsets(DrawingState, out insetX, out insetY);
		}
		labelBounds.X -= insetX;
		labelBounds.Y -= insetY;
		// These transforms are multiplied onto the reflection from the constructor. Their offsets
		// use textBounds.X - GetX(), the horizontal shift given to the text above.
		if (DrawingState.FlipMode == 2)
		{
			Matrix matrix = new Matrix(-1f, 0f, 0f, -1f, DrawingState.GetCanvasBounds().Width + textBounds.X - DrawingState.GetX(), DrawingState.GetCanvasBounds().Height);
			Canvas.MultiplyTransform(matrix);
		}
		if (DrawingState.FlipMode == 4)
		{
			// Mode 4 adds a pure translation by GetX() - textBounds.X, for example -15 when the
			// text was moved right by 15.
			Matrix matrix2 = new Matrix(1f, 0f, 0f, 1f, -textBounds.X + DrawingState.GetX(), 0f);
			Canvas.MultiplyTransform(matrix2);
		}
		// Draws the label in the adjusted rectangle with the state's text, style, font, colour and
		// alignments, under whatever transform the canvas now holds.
		BoundsCalculator.DrawRotatedLabel(Canvas, DrawingState, labelBounds, DrawingState.GetText(), DrawingState.GetTextStyle(), DrawingState.GetFont(), DrawingState.GetTextColor(), DrawingState.GetHorizontalAlign(), DrawingState.GetVerticalAlign());
	}
}
