/*
 * Draws a face on the canvas: the face rect is filled and outlined, two small eye boxes are filled
 * and outlined in its upper part, and a mouth is drawn near the bottom as an arc or a straight
 * line. The mouth's bend comes from the element's first parameter, measured against a neutral
 * value. Its arc is part of a circle fitted to the mouth box's width. Anti-aliasing is on for the
 * whole draw, and the previous smoothing mode is restored at the end.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal partial class SmileyFaceShape : ShapeBase2
{
	internal SmileyFaceShape(IGraphicsCanvas canvas, float x, float y, DiagramElement element)
	    : base(canvas, x, y, element)
    {
	}

	internal override void Draw()
	{
		SmoothingMode previousMode = interface83_0.GetSmoothingMode();
		interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
		// The face rect starts at float_0, float_1, while the eyes and mouth are placed from the
		// element's X and Y plus float_3.
		RectangleF rect = new RectangleF(float_0, float_1, class1240_0.Bounds().Width, class1240_0.Bounds().Height);
		GraphicsPath graphicsPath = new GraphicsPath();
		graphicsPath.AddEllipse(rect);
		// The face brush is built from an elliptical path over the face rect, and the same rect is
		// then filled and outlined.
		Brush brush = DrawingHelper.smethod_0(class1240_0.Sizer(), graphicsPath);
		Pen pen = DrawingHelper.smethod_4(class1240_0.Spacer());
		interface83_0.FillRectF(brush, rect);
		interface83_0.DrawRectangleOutlineF(DrawingHelper.smethod_4(class1240_0.Spacer()), rect);
		class1240_0.Sizer().method_2();
		GraphicsPath graphicsPath2 = new GraphicsPath();
		// Left eye box: 30% across and 30% down, a tenth of the width and height in size.
		graphicsPath2.AddEllipse(class1240_0.X() + class1240_0.Bounds().Width * 0.3f + float_3, class1240_0.Y() + class1240_0.Bounds().Height * 0.3f + float_3, class1240_0.Bounds().Width * 0.1f, class1240_0.Bounds().Height * 0.1f);
        Brush brush2 = null;
        // When Sizer().method_6() is true, the eye brush comes from the eye's own path; otherwise
        // it comes from the whole face rect.
        if (class1240_0.Sizer().method_6())
        {
            brush2 = DrawingHelper.smethod_1(class1240_0.Sizer(), graphicsPath2, 0.8f, 0f);
        }
        else
        {
            brush2 = DrawingHelper.smethod_3(class1240_0.Sizer(), rect, 0.8f, 0f);
        }
		interface83_0.FillRectFloats(brush2, class1240_0.X() + class1240_0.Bounds().Width * 0.3f + float_3, class1240_0.Y() + class1240_0.Bounds().Height * 0.3f + float_3, class1240_0.Bounds().Width * 0.1f, class1240_0.Bounds().Height * 0.1f);
		interface83_0.DrawRectFloats(pen, class1240_0.X() + class1240_0.Bounds().Width * 0.3f + float_3, class1240_0.Y() + class1240_0.Bounds().Height * 0.3f + float_3, class1240_0.Bounds().Width * 0.1f, class1240_0.Bounds().Height * 0.1f);
		GraphicsPath graphicsPath3 = new GraphicsPath();
		// Right eye box: the same size, 60% across.
		graphicsPath3.AddEllipse(class1240_0.X() + class1240_0.Bounds().Width * 0.6f + float_3, class1240_0.Y() + class1240_0.Bounds().Height * 0.3f + float_3, class1240_0.Bounds().Width * 0.1f, class1240_0.Bounds().Height * 0.1f);
        Brush brush3 = null;
        if (class1240_0.Sizer().method_6())
        {
            brush3 = DrawingHelper.smethod_1(class1240_0.Sizer(), graphicsPath3, 0.8f, 0f);
        }
        else
        {
            brush3 = DrawingHelper.smethod_3(class1240_0.Sizer(), rect, 0.8f, 0f);
        }
		interface83_0.FillRectFloats(brush3, class1240_0.X() + class1240_0.Bounds().Width * 0.6f + float_3, class1240_0.Y() + class1240_0.Bounds().Height * 0.3f + float_3, class1240_0.Bounds().Width * 0.1f, class1240_0.Bounds().Height * 0.1f);
		interface83_0.DrawRectFloats(pen, class1240_0.X() + class1240_0.Bounds().Width * 0.6f + float_3, class1240_0.Y() + class1240_0.Bounds().Height * 0.3f + float_3, class1240_0.Bounds().Width * 0.1f, class1240_0.Bounds().Height * 0.1f);
		// The mouth box runs from 2/9 to 7/9 of the width and from 70% to 80% of the height.
		float mouthLeft = 2f * class1240_0.Bounds().Width / 9f;
		float mouthTop = 7f * class1240_0.Bounds().Height / 10f;
		float mouthWidth = 5f * class1240_0.Bounds().Width / 9f;
		float mouthHeight = 1f * class1240_0.Bounds().Height / 10f;
		float curve = 0f;
		float radius = 0f;
		float halfAngle = 0f;
	    if (class1240_0.Controller.arrayList_0.Count > 0)
	    {
	        float adjustValue = Convert.ToSingle(((ShapeParameter) class1240_0.Controller.arrayList_0[0]).method_0());
	        // 16473 gives a straight mouth; each 1888 units away bends it by one mouth height,
	        // negative below and positive above, so 18361 gives curve = mouthHeight.
	        if (adjustValue < 16473f)
	        {
	            curve = -((16473 - adjustValue)/1888f)*mouthHeight;
	        }
            else if(adjustValue == 16473)
	        {
	            curve = 0;
	        }
	        else
	        {
	            curve = (adjustValue - 16473)/1888*mouthHeight;
	        }
	    }
        else
	    {
	        // With no parameter, the mouth bends by half the mouth height.
	        curve = 0.5f*mouthHeight;
	    }
		float curveDepth = System.Math.Abs(curve);
		if (0f != curveDepth)
		{
			// This is the radius of a circle whose arc over a chord of mouthWidth rises 2 ×
			// curveDepth, that is r = d + w² / 16d; for w = 90 and d = 5, r = 106.25 and halfAngle
			// is about 25.1 degrees.
			radius = (16f * curveDepth * curveDepth + mouthWidth * mouthWidth) / 16f / curveDepth;
			halfAngle = Convert.ToSingle(180d * System.Math.Asin((double)(mouthWidth / 2f / radius)) / 3.1415926535897931d);
		}
		// Negative curve: the arc is the top of the circle around 270 degrees, peaking at the
		// mouth's middle line minus curveDepth, with its ends at the middle line plus curveDepth,
		// so the mouth frowns.
		if (0f > curve)
		{
			interface83_0.DrawArcFloats(pen, mouthLeft + mouthWidth / 2f - radius + float_3 + class1240_0.X(), mouthTop + mouthHeight / 2f - curveDepth + float_3 + class1240_0.Y(), 2f * radius, 2f * radius, 270f - halfAngle, 2f * halfAngle);
		}
		else if (0f < curve)
		{
			// Positive curve: the arc is the bottom of the circle around 90 degrees, bulging
			// downward, so the mouth smiles.
			interface83_0.DrawArcFloats(pen, mouthLeft + mouthWidth / 2f - radius + float_3 + class1240_0.X(), mouthTop + mouthHeight / 2f + curveDepth - 2f * radius + float_3 + class1240_0.Y(), 2f * radius, 2f * radius, 90f - halfAngle, 2f * halfAngle);
		}
		else
		{
			// Zero curve: a straight line across the middle of the mouth box.
			interface83_0.DrawLineFloats(pen, mouthLeft + float_3 + class1240_0.X(), mouthTop + mouthHeight / 2f + float_3 + class1240_0.Y(), mouthLeft + mouthWidth + float_3 + class1240_0.X(), mouthTop + mouthHeight / 2f + float_3 + class1240_0.Y(), -1, -1);
		}
		// The smoothing mode is restored after the base step, so that step also runs with
		// anti-aliasing.
		base.vmethod_4();
		interface83_0.SetSmoothingMode(previousMode);
	}
}
