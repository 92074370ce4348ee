/*
 * Paints a shape as a filled rectangle with an optional outline, then works out the rectangle its
 * text goes into. That rectangle is shrunk in order: by half the outline width, by an em-height
 * indent chosen by the fill mode, and by the geometry's four margins. It is then grown to at least
 * one font height before being passed to one of two text helpers.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FilledShapeRenderer : ShapeBase
{
	internal FilledShapeRenderer(IGraphicsCanvas graphics, float left, float top, DrawingShape drawingShape) : base(graphics, left, top, drawingShape)
	{
	}

	private static void DrawBackground(IGraphicsCanvas graphics, DrawingShape drawingShape)
	{
		if (!drawingShape.TextBody().IsNone())
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(drawingShape.Frame());
			Brush brush = GraphicsHelper.CreatePathFillBrush(drawingShape.TextBody(), graphicsPath);
			graphics.FillRectangleFSpan(brush, drawingShape.Frame(), -1f);
		}
		if (!drawingShape.Outline().IsNone())
		{
			// The head and tail arrow settings are cleared while the rectangle outline is drawn
			// and put back afterwards. This way the pen gets no arrowheads and the shape's outline
			// keeps its own settings.
			FilterKind @enum = drawingShape.Outline().HeadArrow();
			FilterKind enum2 = drawingShape.Outline().TailArrow();
			drawingShape.Outline().HeadArrow(FilterKind.Option0);
			drawingShape.Outline().TailArrow(FilterKind.Option0);
			Pen pen = GraphicsHelper.CreateLinePen(drawingShape.Outline());
			// Outlines one unit wide or thinner use the layout bounds' origin; thicker ones use
			// the shape's left and top.
			if (drawingShape.Outline().LineWidth() <= 1f)
			{
				graphics.DrawRectOutlineFloats(pen, drawingShape.LayoutBounds().X, drawingShape.LayoutBounds().Y, drawingShape.Width(), drawingShape.Height());
			}
			else
			{
				graphics.DrawRectOutlineFloats(pen, drawingShape.Left(), drawingShape.Top(), drawingShape.Width(), drawingShape.Height());
			}
			drawingShape.Outline().HeadArrow(@enum);
			drawingShape.Outline().TailArrow(enum2);
		}
	}

	internal override void Paint()
	{
		DrawBackground(canvas, shape);
		if (shape.ZOrder() == 1)
		{
			canvas.ResetClip();
		}
		RectangleF rectangleF = shape.Frame();
		if (!shape.Outline().IsNone())
		{
			// Insetting by half the line width keeps the text inside the stroke, so a 4-unit
			// outline trims 2 from each side.
			rectangleF.Inflate(-(shape.Outline().LineWidth() / 2f), -(shape.Outline().LineWidth() / 2f));
		}
		float num = GraphicsHelper.GetFontEmHeight(shape.Font());
		switch (shape.FillMode())
		{
		// These modes push the left edge right by the em height without narrowing the width.
		// Value0 and Value8 instead narrow the width from the right.
		case TextAlignment2.Value7:
		case TextAlignment2.Value9:
			rectangleF.X += num;
			break;
		case TextAlignment2.Value0:
		case TextAlignment2.Value8:
			rectangleF.Width -= num;
			break;
		}
		rectangleF.X += (float)shape.Geometry().LeftMargin();
		rectangleF.Y += (float)shape.Geometry().TopMargin();
		rectangleF.Width -= (float)shape.Geometry().RightMargin();
		rectangleF.Height -= (float)shape.Geometry().BottomMargin();
		// A rectangle shorter than one font line is grown to the font height around its old
		// centre. For example, height 10 with font height 16 moves Y up by 3 and sets the height
		// to 16.
		if (rectangleF.Height < shape.Font().Height)
		{
			float num2 = ((float)shape.Font().Height - rectangleF.Height) / 2f;
			rectangleF = new RectangleF(rectangleF.X, rectangleF.Y - num2, rectangleF.Width, shape.Font().Height);
		}
		if (shape.Group() != null)
		{
			GraphicsHelper.DrawShapeText(canvas, shape, rectangleF, shape.Align(), shape.Font(), shape.Color(), shape.FillMode(), shape.LineMode());
		}
		else
		{
			GraphicsHelper.DrawTextBody(canvas, shape, rectangleF, shape.Caption(), shape.Align(), shape.Font(), shape.Color(), shape.FillMode(), shape.LineMode());
		}
	}
}
