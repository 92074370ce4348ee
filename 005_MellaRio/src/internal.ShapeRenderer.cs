/*
 * Draws a shape's rectangular frame and then lays out and draws its text label on the base class's
 * RenderContext. Arrange calls DrawFrame first, so the fill and outline are painted beneath the
 * label. It then derives the text rectangle from the same DrawingState bounds and passes it to
 * BoundsCalculator.DrawRotatedLabel. When a rotation is set and ApplyRotation is true, both
 * rectangles are replaced by the axis-aligned box that encloses their rotated corners.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShapeRenderer : ShapeBase
{
	internal ShapeRenderer(RenderContext A_0, float A_1, float A_2, ShapeStyle A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	private void DrawFrame(RenderContext A_0, ShapeStyle A_1)
	{
		RectangleF A_2 = DrawingState.GetBounds();
		bool flag = false;
		// Each corner is rotated about the centre, and the minimum and maximum of the results span
		// the enclosing box; flag records that A_2 now holds that box, so the outline draws it in
		// place of the style's own rectangle.
		if (DrawingState.GetRotation() != 0 && DrawingState.ApplyRotation)
		{
			float num = (float)DrawingState.GetRotation();
			PointF A_3 = new PointF(A_2.X, A_2.Y);
			PointF pointF = new PointF(A_2.X + A_2.Width / 2f, A_2.Y + A_2.Height / 2f);
			PointF A_4 = new PointF(A_2.X + A_2.Width, A_2.Y);
			PointF A_5 = new PointF(A_2.X, A_2.Y + A_2.Height);
			PointF A_6 = new PointF(A_2.X + A_2.Width, A_2.Y + A_2.Height);
			PointF[] array = new PointF[4]
			{
				PointMath.RotatePoint(num, A_3, pointF),
				PointMath.RotatePoint(num, A_4, pointF),
				PointMath.RotatePoint(num, A_5, pointF),
				PointMath.RotatePoint(num, A_6, pointF)
			};
			PointF pointF2 = PointMath.GetMinPoint(array);
			PointF pointF3 = PointMath.GetMaxPoint(array);
			A_2 = new RectangleF(pointF2.X, pointF2.Y, pointF3.X - pointF2.X, pointF3.Y - pointF2.Y);
			flag = true;
		}
		if (!A_1.GetFill().IsEmpty())
		{
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(A_1.GetBounds());
			A_0.FillRectangle(BoundsCalculator.CreatePathBrush(A_1.GetFill(), graphicsPath), A_2);
		}
		if (!A_1.GetLine().IsEmpty())
		{
			// The caps are cleared before CreatePen so the pen carries none, then restored after
			// drawing so the line style is left as it was found.
			CapType num2 = A_1.GetLine().GetStartCap();
			CapType value = A_1.GetLine().GetEndCap();
			A_1.GetLine().SetStartCap(CapType.None);
			A_1.GetLine().SetEndCap(CapType.None);
			Pen pen = BoundsCalculator.CreatePen(A_1.GetLine());
			// Lines of width 1 or less take their origin from the aligned bounds, thicker ones
			// from plain X and Y; both use the style's width and height.
			if (A_1.GetLine().GetWidth() <= 1f)
			{
				if (flag)
				{
					A_0.DrawRectangle(pen, A_2.X, A_2.Y, A_2.Width, A_2.Height);
				}
				else
				{
					A_0.DrawRectangle(pen, A_1.GetAlignedBounds().X, A_1.GetAlignedBounds().Y, A_1.GetWidth(), A_1.GetHeight());
				}
			}
			else if (flag)
			{
				A_0.DrawRectangle(pen, A_2.X, A_2.Y, A_2.Width, A_2.Height);
			}
			else
			{
				A_0.DrawRectangle(pen, A_1.GetX(), A_1.GetY(), A_1.GetWidth(), A_1.GetHeight());
			}
			A_1.GetLine().SetStartCap(num2);
			A_1.GetLine().SetEndCap(value);
		}
	}

	internal override void Arrange()
	{
		DrawFrame(Canvas, DrawingState);
		RectangleF bounds = DrawingState.GetBounds();
		if (!DrawingState.GetLine().IsEmpty())
		{
			// Shrinking by half the line width on each side keeps text inside the outline: a
			// 4-unit line reduces width and height by 4.
			bounds.Inflate(0f - DrawingState.GetLine().GetWidth() / 2f, 0f - DrawingState.GetLine().GetWidth() / 2f);
		}
		// A box shorter than the font grows to font height about its centre: height 10 and font
		// height 16 give num 3, so Y moves up 3 and the height becomes 16.
		if (bounds.Height < (float)DrawingState.GetFont().Height)
		{
			float num = (DrawingState.GetFont().Height - bounds.Height) / 2f;
			bounds = new RectangleF(bounds.X, bounds.Y - num, bounds.Width, DrawingState.GetFont().Height);
		}
		float padding = BoundsCalculator.GetFontPadding(DrawingState.GetFont());
		// Right and Distributed shift the start by the padding; Left and Justify shorten the width
		// instead; other alignments get no padding.
		if (DrawingState.GetHorizontalAlignment() == ShapeKind3.Right || DrawingState.GetHorizontalAlignment() == ShapeKind3.Distributed)
		{
			bounds.X += padding;
		}
		else if (DrawingState.GetHorizontalAlignment() == ShapeKind3.Left || DrawingState.GetHorizontalAlignment() == ShapeKind3.Justify)
		{
			bounds.Width -= padding;
		}
		// The offset is added before rotation, so the rotation centre includes it.
		bounds.X += (float)DrawingState.GetTextOffset().GetX();
		bounds.Y += (float)DrawingState.GetTextOffset().GetY();
		if (DrawingState.GetRotation() != 0 && DrawingState.ApplyRotation)
		{
			float num2 = (float)DrawingState.GetRotation();
			PointF A_ = new PointF(bounds.X, bounds.Y);
			PointF pointF = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
			PointF A_2 = new PointF(bounds.X + bounds.Width, bounds.Y);
			PointF A_3 = new PointF(bounds.X, bounds.Y + bounds.Height);
			PointF A_4 = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height);
			PointF[] array = new PointF[4]
			{
				PointMath.RotatePoint(num2, A_, pointF),
				PointMath.RotatePoint(num2, A_2, pointF),
				PointMath.RotatePoint(num2, A_3, pointF),
				PointMath.RotatePoint(num2, A_4, pointF)
			};
			PointF pointF2 = PointMath.GetMinPoint(array);
			PointF pointF3 = PointMath.GetMaxPoint(array);
			bounds = new RectangleF(pointF2.X, pointF2.Y, pointF3.X - pointF2.X, pointF3.Y - pointF2.Y);
		}
		BoundsCalculator.DrawRotatedLabel(Canvas, DrawingState, bounds, DrawingState.GetText(), DrawingState.GetTextFormat(), DrawingState.GetFont(), DrawingState.GetFontColor(), DrawingState.GetHorizontalAlignment(), DrawingState.GetVerticalAlignment());
	}
}
