/*
 * Paints a rectangle with a leader line whose end points come from four adjustment values. The
 * constructor mirrors the inherited `Graphics` according to the flip mode. When the line reaches
 * past the box, `CreatePath` and `DrawContent` shift the box right or down by the overhang, so the
 * line stays at non-negative offsets. `DrawContent` repeats that offset calculation so the text
 * box lines up with the path, then draws the shape's text.
 */
using System;

internal class MirroredShape : ShapePainter2
{
	internal MirroredShape(RenderContext2 renderContext, float offsetX, float offsetY, ShapeStyle5 shapeStyle) : base(renderContext, offsetX, offsetY, shapeStyle)
	{
		// Mode 2 mirrors vertically (y becomes height - y), mode 1 mirrors both axes, mode 3
		// mirrors horizontally, and mode 4 or any other value leaves the transform unchanged.
		switch (ShapeData.FlipMode)
		{
		case 2:
		{
			System.Drawing.Drawing2D.Matrix matrix3 = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, -1f, 0f, ShapeData.Bounds().Height);
			Graphics.MultiplyTransform(matrix3);
			break;
		}
		case 1:
		{
			System.Drawing.Drawing2D.Matrix matrix2 = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, -1f, ShapeData.Bounds().Width, ShapeData.Bounds().Height);
			Graphics.MultiplyTransform(matrix2);
			break;
		}
		case 3:
		{
			System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(-1f, 0f, 0f, 1f, ShapeData.Bounds().Width, 0f);
			Graphics.MultiplyTransform(matrix);
			break;
		}
		case 4:
			break;
		}
	}

	private void GetCalloutPoints(out float x1, out float y1, out float x2, out float y2)
	{
		// Values are in 1/100000 of the shape size, so 50000 on a height of 200 gives 100. With
		// fewer than four values the defaults apply; for example, a width of 120 gives x1 = -10
		// and x2 = -46.
		if (ShapeData.Adjustments != null && ShapeData.Adjustments.Values.Count > 3)
		{
			y1 = System.Convert.ToSingle(ShapeData.Adjustments.Values[0]) / 100000f * ShapeData.Height();
			x1 = System.Convert.ToSingle(ShapeData.Adjustments.Values[1]) / 100000f * ShapeData.Width();
			y2 = System.Convert.ToSingle(ShapeData.Adjustments.Values[2]) / 100000f * ShapeData.Height();
			x2 = System.Convert.ToSingle(ShapeData.Adjustments.Values[3]) / 100000f * ShapeData.Width();
		}
		else
		{
			y1 = 0.1875f * ShapeData.Height();
			x1 = -0.08333f * ShapeData.Width();
			y2 = 1.125f * ShapeData.Height();
			x2 = -0.38333f * ShapeData.Width();
		}
	}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
		float x = bounds.X;
		float y = bounds.Y;
		float width = bounds.Width;
		float height = bounds.Height;
		float x1;
		float y1;
		float x2;
		float y2;
		GetCalloutPoints(out x1, out y1, out x2, out y2);
		float minX = Math.Min(x1, x2);
		float maxX = Math.Max(x1, x2);
		float minY = Math.Min(y1, y2);
		float maxY = Math.Max(y1, y2);
		float offsetLeft = 0f;
		float offsetRight = 0f;
		float offsetTop = 0f;
		float offsetBottom = 0f;
		// Each offset is how far the line's points reach past that side of the box, or zero when
		// they stay inside.
		if (minX < 0f)
		{
			offsetLeft = -minX;
		}
		if (maxX > width)
		{
			offsetRight = maxX - width;
		}
		if (maxY > height)
		{
			offsetBottom = maxY - height;
		}
		if (minY < 0f)
		{
			offsetTop = -minY;
		}
		// Mirroring moves the points to the other side, so the right overhang becomes the shift
		// applied on the left. For example, x values -10 and -46 on width 120 become 130 and 166,
		// and the left shift drops from 46 to 0.
		if (ShapeData.FlipHorizontal())
		{
			x1 = width - x1;
			x2 = width - x2;
			offsetLeft = offsetRight;
		}
		if (ShapeData.FlipVertical())
		{
			y1 = height - y1;
			y2 = height - y2;
			offsetTop = offsetBottom;
		}
		// The box keeps its size and only moves by the overhang offsets.
		System.Drawing.RectangleF rect = new System.Drawing.RectangleF(x + offsetLeft, y + offsetTop, width, height);
		graphicsPath.AddRectangle(rect);
		// The line uses the same offsets as the box, so both stay in the same relative position.
		graphicsPath.AddLine(x + x1 + offsetLeft, y + y1 + offsetTop, x + x2 + offsetLeft, y + y2 + offsetTop);
		return graphicsPath;
	}

	internal override void DrawContent()
	{
		// The overhang is recomputed here without mirroring the points, because only the box
		// position is needed.
		float left = ShapeData.Left();
		float top = ShapeData.Top();
		float width = ShapeData.Width();
		float height = ShapeData.Height();
		float x1;
		float y1;
		float x2;
		float y2;
		GetCalloutPoints(out x1, out y1, out x2, out y2);
		float minX = Math.Min(x1, x2);
		float maxX = Math.Max(x1, x2);
		float minY = Math.Min(y1, y2);
		float maxY = Math.Max(y1, y2);
		float offsetLeft = 0f;
		float offsetRight = 0f;
		float offsetTop = 0f;
		float offsetBottom = 0f;
		if (minX < 0f)
		{
			offsetLeft = -minX;
		}
		if (maxX > width)
		{
			offsetRight = maxX - width;
		}
		if (maxY > height)
		{
			offsetBottom = maxY - height;
		}
		if (minY < 0f)
		{
			offsetTop = -minY;
		}
		if (ShapeData.FlipHorizontal())
		{
			offsetLeft = offsetRight;
		}
		if (ShapeData.FlipVertical())
		{
			offsetTop = offsetBottom;
		}
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left + offsetLeft, top + offsetTop, width, height);
		if (!ShapeData.Border().IsNone())
		{
			// Shrinks the text area by half the border weight on each side, so text stays inside
			// the stroke.
			float halfWeight = ShapeData.Border().Weight() / 2f;
			bounds.Inflate(-halfWeight, -halfWeight);
		}
		float lineSpacing = LabelLayout3.LineSpacing(ShapeData.Font());
		ShapeKind2 alignment = ShapeData.HorizontalAlignment();
		// Left alignments move the text in by one line spacing, and right alignments narrow the
		// box by the same amount.
		if (alignment == ShapeKind2.Left || alignment == ShapeKind2.LeftIndent)
		{
			bounds.X += lineSpacing;
		}
		else if (alignment == ShapeKind2.Right || alignment == ShapeKind2.RightIndent)
		{
			bounds.Width -= lineSpacing;
		}
		float offsetX = 0f;
		float offsetY = 0f;
		// Only a group of kind 0 supplies an offset, which is subtracted from the text position.
		if (ShapeData.Group != null && ShapeData.Group.Kind() == 0)
		{
			ShapePainter2.ComputeOffset(ShapeData, out offsetX, out offsetY);
		}
		bounds.X -= offsetX;
		bounds.Y -= offsetY;
		LabelLayout3.DrawRotatedText(Graphics, ShapeData, bounds, ShapeData.Text(), ShapeData.TextFormat(), ShapeData.Font(), ShapeData.FontColor(), ShapeData.HorizontalAlignment(), ShapeData.VerticalAlignment());
	}
}
