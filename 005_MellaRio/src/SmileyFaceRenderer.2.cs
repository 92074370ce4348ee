/*
 * Draws a smiley as a filled and outlined face ellipse with two small eye ellipses and a mouth.
 * The mouth is a circular arc or a straight line, and its curvature comes from the first geometry
 * adjustment. The face uses Left/Top, but the eyes and mouth are placed from Shape.GetX/GetY with
 * Angle added to every coordinate. The canvas smoothing mode is saved on entry and restored after
 * the content is rendered.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SmileyFaceRenderer : ShapeRenderer3
{
	internal SmileyFaceRenderer(RenderContext2 A_0, float A_1, float A_2, ShapeStyle A_3) : base(A_0, A_1, A_2, A_3)
	{
	}

	internal override void Draw()
	{
		SmoothingMode smoothingMode = Canvas.GetSmoothingMode();
		Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		float width = Shape.GetFrame().Width;
		float height = Shape.GetFrame().Height;
		RectangleF rectangleF = new RectangleF(Left, Top, width, height);
		GraphicsPath facePath = new GraphicsPath();
		facePath.AddEllipse(rectangleF);
		Brush brush = DrawingStyles.CreatePathBrush(Shape.GetFill(), facePath);
		Pen pen = DrawingStyles.CreatePen(Shape.GetLine());
		Canvas.FillEllipse(brush, rectangleF);
		Canvas.DrawEllipse(DrawingStyles.CreatePen(Shape.GetLine()), rectangleF);
		Shape.GetFill().Refresh();

		// Each eye is 10% of the width and height. The left eye starts at 30% of the width, the
		// right at 60%, and both sit at 30% of the height.
		float leftEyeX = Shape.GetX() + width * 0.3f + Angle;
		float eyeY = Shape.GetY() + height * 0.3f + Angle;
		float eyeWidth = width * 0.1f;
		float eyeHeight = height * 0.1f;
		GraphicsPath leftEyePath = new GraphicsPath();
		leftEyePath.AddEllipse(leftEyeX, eyeY, eyeWidth, eyeHeight);
		Brush leftEyeBrush = null;
		// Gradient fills get a brush shaped to the eye path; any other fill uses a brush sized to
		// the whole face rectangle.
		if (Shape.GetFill().HasGradient())
		{
			leftEyeBrush = DrawingStyles.CreatePathBrushSized(Shape.GetFill(), leftEyePath, 0.8f, 0f);
		}
		else
		{
			leftEyeBrush = DrawingStyles.CreateRectBrushSized(Shape.GetFill(), rectangleF, 0.8f, 0f);
		}
		Canvas.FillEllipse(leftEyeBrush, leftEyeX, eyeY, eyeWidth, eyeHeight);
		Canvas.DrawEllipse(pen, leftEyeX, eyeY, eyeWidth, eyeHeight);

		float rightEyeX = Shape.GetX() + width * 0.6f + Angle;
		GraphicsPath rightEyePath = new GraphicsPath();
		rightEyePath.AddEllipse(rightEyeX, eyeY, eyeWidth, eyeHeight);
		Brush rightEyeBrush = null;
		if (Shape.GetFill().HasGradient())
		{
			rightEyeBrush = DrawingStyles.CreatePathBrushSized(Shape.GetFill(), rightEyePath, 0.8f, 0f);
		}
		else
		{
			rightEyeBrush = DrawingStyles.CreateRectBrushSized(Shape.GetFill(), rectangleF, 0.8f, 0f);
		}
		Canvas.FillEllipse(rightEyeBrush, rightEyeX, eyeY, eyeWidth, eyeHeight);
		Canvas.DrawEllipse(pen, rightEyeX, eyeY, eyeWidth, eyeHeight);

		// The mouth box spans 2/9 to 7/9 of the width and 70% to 80% of the height.
		float mouthLeft = 2f * width / 9f;
		float mouthTop = 7f * height / 10f;
		float mouthWidth = 5f * width / 9f;
		float mouthHeight = 1f * height / 10f;
		float curve;
		if (Shape.Geometry.Adjustments.Count > 0)
		{
			float adjust = Convert.ToSingle(((ShapeAdjustment)Shape.Geometry.Adjustments[0]).GetValue());
			// 16473 is the flat point, and every 1888 units change the curve by one mouth height.
			// For example, 18361 gives +mouthHeight and 14585 gives -mouthHeight.
			if (adjust < 16473f)
			{
				curve = -((16473f - adjust) / 1888f) * mouthHeight;
			}
			else if (adjust != 16473f)
			{
				curve = (adjust - 16473f) / 1888f * mouthHeight;
			}
			else
			{
				curve = 0f;
			}
		}
		else
		{
			curve = 0.5f * mouthHeight;
		}
		float depth = Math.Abs(curve);
		float radius = 0f;
		float halfAngle = 0f;
		if (depth != 0f)
		{
			// This is the circle whose arc spans mouthWidth with a sagitta of twice depth. For
			// example, width 50 and depth 5 give radius 36.25 and halfAngle of about 43.6 degrees.
			radius = (16f * depth * depth + mouthWidth * mouthWidth) / 16f / depth;
			halfAngle = Convert.ToSingle(180.0 * Math.Asin(mouthWidth / 2f / radius) / Math.PI);
		}
		// A negative curve draws the top of the circle (centred on 270 degrees), bulging up. A
		// positive curve draws the bottom (90 degrees), bulging down. Either arc spans the mouth
		// box's middle line plus or minus depth.
		if (curve < 0f)
		{
			Canvas.DrawArc(pen, mouthLeft + mouthWidth / 2f - radius + Angle + Shape.GetX(), mouthTop + mouthHeight / 2f - depth + Angle + Shape.GetY(), 2f * radius, 2f * radius, 270f - halfAngle, 2f * halfAngle);
		}
		else if (curve > 0f)
		{
			Canvas.DrawArc(pen, mouthLeft + mouthWidth / 2f - radius + Angle + Shape.GetX(), mouthTop + mouthHeight / 2f + depth - 2f * radius + Angle + Shape.GetY(), 2f * radius, 2f * radius, 90f - halfAngle, 2f * halfAngle);
		}
		else
		{
			// A zero curve draws a straight line across the middle of the mouth box.
			Canvas.DrawLine(pen, mouthLeft + Angle + Shape.GetX(), mouthTop + mouthHeight / 2f + Angle + Shape.GetY(), mouthLeft + mouthWidth + Angle + Shape.GetX(), mouthTop + mouthHeight / 2f + Angle + Shape.GetY());
		}
		RenderContent();
		Canvas.SetSmoothingMode(smoothingMode);
	}
}
