/*
 * Draws a curly brace inside the element's bounds on the canvas, first filling a closed path and
 * then stroking the same curve as separate arcs and lines. The height of the end curves and the
 * position of the middle tip come from up to two element parameters, each scaled as height times
 * value over float_2; otherwise they are fixed fractions of the height. The zoom value picks one
 * of two mirrored orientations. Smoothing is switched to anti-aliasing for the whole draw and the
 * previous mode is restored at the end.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class BraceShape : ShapeBase2
{
	internal BraceShape(IGraphicsCanvas canvas, float x, float y, DiagramElement element)
	    : base(canvas, x, y, element)
    {
	}

	internal override void Draw()
	{
        // Drawing starts at float_0, float_1 rather than at the element's X and Y; width and
        // height come from the element's Bounds size.
        float left = float_0;
        float top = float_1;
		SizeF sizeF = class1240_0.Bounds().Size;
		float width = sizeF.Width;
		sizeF = class1240_0.Bounds().Size;
		float height = sizeF.Height;
		SmoothingMode previousMode = interface83_0.GetSmoothingMode();
		interface83_0.SetSmoothingMode(SmoothingMode.AntiAlias);
		RectangleF bounds = new RectangleF(left, top, width, height);
		Brush brush = DrawingHelper.smethod_2(class1240_0.Sizer(), bounds);
		Pen pen = DrawingHelper.smethod_4(class1240_0.Spacer());
		float curveHeight = 0f;
		float midPoint = 0f;
	    // With two parameters they are read by position: the first sets the end curve height and
	    // the second the middle point.
	    if (class1240_0.Controller.arrayList_0.Count == 2)
	    {
	        curveHeight = height*Convert.ToSingle(((ShapeParameter) class1240_0.Controller.arrayList_0[0]).method_0())/float_2;
	        midPoint = height*Convert.ToSingle(((ShapeParameter) class1240_0.Controller.arrayList_0[1]).method_0())/float_2;
	    }
	    else if (class1240_0.Controller.arrayList_0.Count == 1)
	    {
            // With one parameter, method_2 picks its role: 327 makes it the curve height and 328
            // the middle point, and the other value keeps its default.
            if (((ShapeParameter)class1240_0.Controller.arrayList_0[0]).method_2()==327)
            {
                curveHeight = height * Convert.ToSingle(((ShapeParameter)class1240_0.Controller.arrayList_0[0]).method_0()) / float_2;
            }
            else
            {
                curveHeight = height / 10;
            }
            if (((ShapeParameter)class1240_0.Controller.arrayList_0[0]).method_2() == 328)
            {
                midPoint = height * Convert.ToSingle(((ShapeParameter) class1240_0.Controller.arrayList_0[0]).method_0())/float_2;
            }
            else
            {
                midPoint = 3*height/6;
            }
	    }
        else
	    {
	        // The defaults are a tenth of the height for the curves and half the height for the
	        // middle point, so a brace 120 tall gets 12 and 60.
	        curveHeight = height/10;                
	        midPoint = 3*height/6;
	    }
	    // Any zoom value other than 1 to 4 draws neither fill nor outline, but the base step still
	    // runs.
	    switch (class1240_0.zoom)
		{
		case 3:
		case 4:
			if (!class1240_0.Sizer().method_0())
			{
				GraphicsPath graphicsPath = new GraphicsPath();
				// The brace opens to the right: the top hook starts at the right edge, the spine
				// runs at left + width / 2, the middle tip touches left, and the bottom hook ends
				// at the right edge.
				graphicsPath.AddArc(left + width / 2f, top, width, 2f * curveHeight, 270f, -90f);
				graphicsPath.AddLine(left + width / 2f, top + curveHeight, left + width / 2f, top + midPoint - curveHeight);
				graphicsPath.AddArc(left - width / 2f, top + midPoint - 2f * curveHeight, width, 2f * curveHeight, 0f, 90f);
				graphicsPath.AddArc(left - width / 2f, top + midPoint, width, 2f * curveHeight, 270f, 90f);
				graphicsPath.AddLine(left + width / 2f, top + midPoint + curveHeight, left + width / 2f, top + height - curveHeight);
				graphicsPath.AddArc(left + width / 2f, top + height - 2f * curveHeight, width, 2f * curveHeight, 180f, -90f);
				// Closing joins the bottom tip back to the top tip so the fill is bounded; the
				// outline below strokes only the arcs and spine lines, so that closing edge is not
				// drawn.
				graphicsPath.CloseFigure();
				interface83_0.FillPath(brush, graphicsPath);
			}
			// The outline uses the same four arcs and two spine lines as the fill path.
			if (!class1240_0.Spacer().method_0())
			{
				interface83_0.DrawArcFloats(pen, left + width / 2f, top, width, 2f * curveHeight, 270f, -90f);
				interface83_0.DrawArcFloats(pen, left - width / 2f, top + midPoint - 2f * curveHeight, width, 2f * curveHeight, 0f, 90f);
				interface83_0.DrawArcFloats(pen, left - width / 2f, top + midPoint, width, 2f * curveHeight, 270f, 90f);
				interface83_0.DrawArcFloats(pen, left + width / 2f, top + height - 2f * curveHeight, width, 2f * curveHeight, 180f, -90f);
				interface83_0.DrawLineFloats(pen, left + width / 2f, top + curveHeight, left + width / 2f, top + midPoint - curveHeight, -1, -1);
				interface83_0.DrawLineFloats(pen, left + width / 2f, top + midPoint + curveHeight, left + width / 2f, top + height - curveHeight, -1, -1);
			}
			break;
		case 1:
		case 2:
			if (!class1240_0.Sizer().method_0())
			{
				GraphicsPath graphicsPath2 = new GraphicsPath();
				// Mirrored: the end tips sit at left and the middle tip at left + width, while the
				// spine stays at left + width / 2.
				graphicsPath2.AddArc(left - width / 2f, top, width, 2f * curveHeight, 270f, 90f);
				graphicsPath2.AddLine(left + width / 2f, top + curveHeight, left + width / 2f, top + midPoint - curveHeight);
				graphicsPath2.AddArc(left + width / 2f, top + midPoint - 2f * curveHeight, width, 2f * curveHeight, 180f, -90f);
				graphicsPath2.AddArc(left + width / 2f, top + midPoint, width, 2f * curveHeight, 270f, -90f);
				graphicsPath2.AddLine(left + width / 2f, top + midPoint + curveHeight, left + width / 2f, top + height - curveHeight);
				graphicsPath2.AddArc(left - width / 2f, top + height - 2f * curveHeight, width, 2f * curveHeight, 0f, 90f);
				graphicsPath2.CloseFigure();
				interface83_0.FillPath(brush, graphicsPath2);
			}
			if (!class1240_0.Spacer().method_0())
			{
				interface83_0.DrawArcFloats(pen, left - width / 2f, top, width, 2f * curveHeight, 270f, 90f);
				interface83_0.DrawArcFloats(pen, left + width / 2f, top + midPoint - 2f * curveHeight, width, 2f * curveHeight, 180f, -90f);
				interface83_0.DrawArcFloats(pen, left + width / 2f, top + midPoint, width, 2f * curveHeight, 270f, -90f);
				interface83_0.DrawArcFloats(pen, left - width / 2f, top + height - 2f * curveHeight, width, 2f * curveHeight, 0f, 90f);
				interface83_0.DrawLineFloats(pen, left + width / 2f, top + curveHeight, left + width / 2f, top + midPoint - curveHeight, -1, -1);
				interface83_0.DrawLineFloats(pen, left + width / 2f, top + midPoint + curveHeight, left + width / 2f, top + height - curveHeight, -1, -1);
			}
			break;
		}
		// The base step runs before the smoothing mode is put back, so anything it draws on the
		// canvas still uses anti-aliasing.
		base.vmethod_4();
		interface83_0.SetSmoothingMode(previousMode);
	}
}
