/*
 * Draws a framed box whose outer rectangle is split into four trapezoid faces around an inner
 * rectangle. The inner rectangle is inset from each side by a fraction of the shape's size. The
 * fill is applied first, with separately created brushes for the faces and the centre, and the
 * outline is drawn next. Text is drawn last, on top of both. Either the fill or the outline pass
 * is skipped when the host reports that style as none.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SegmentedShape : ShapeBase
{
    internal SegmentedShape(RenderContext d, float X, float Y, ShapeStyle s) : base(d, X, Y, s) { }

	internal override void Draw()
	{
	    Canvas.Reset();
	    Canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		float X = (float)X_pos;
		float Y = (float)Y_pos;
		float len_x = ShapeHost.GetBounds().Width;
		float len_y = ShapeHost.GetBounds().Height;

		float ratio = 0;
		System.Drawing.Pen lien = BrushFactory.CreatePen(ShapeHost.GetLine());
		ArrayList list = ShapeHost.AutoShape.Calculate;

		if (list.Count > 0)
		{
		    // The first adjustment value is divided by 21600 to give the inset fraction, so a
		    // value of 3024 yields 0.14.
		    ratio = Convert.ToSingle(((ShapeParameter)list[0]).GetValue()) / 21600f;
		}
		else
		{
		    // With no adjustment values, the inset fraction is fixed at 0.14.
		    ratio = 0.14f;
		}

		System.Drawing.PointF point1_top = new System.Drawing.PointF(X, (float)Y);
		System.Drawing.PointF point2_top = new System.Drawing.PointF((float)X + len_x, (float)Y);
		// Each face lists two outer corners and then the two matching inner corners, so the
		// polygon traces the trapezoid without crossing itself.
		System.Drawing.PointF point3_top = new System.Drawing.PointF((float)X + len_x * (1f - ratio), (float)Y + len_y * ratio);
		System.Drawing.PointF point4_top = new System.Drawing.PointF((float)X + len_x * ratio, (float)Y + len_y * ratio);

		System.Drawing.PointF point1_right = new System.Drawing.PointF((float)X + len_x, (float)Y);
		System.Drawing.PointF point2_right = new System.Drawing.PointF((float)X + len_x, (float)Y + len_y);
		System.Drawing.PointF point3_right = new System.Drawing.PointF((float)X + len_x * (1f - ratio), (float)Y + len_y * (1f - ratio));
		// This is the inner top-right corner, the same point as point3_top, so adjacent faces
		// share their edges.
		System.Drawing.PointF point4_right = new System.Drawing.PointF((float)X + len_x * (1 - ratio), ((float)Y + len_y * ratio));

		System.Drawing.PointF point1_buttom = new System.Drawing.PointF((float)X + len_x, (float)Y + len_y);
		System.Drawing.PointF point2_buttom = new System.Drawing.PointF((float)X, (float)Y + len_y);
		System.Drawing.PointF point3_buttom = new System.Drawing.PointF((float)X + len_x * ratio, (float)Y + len_y * (1f - ratio));
		System.Drawing.PointF point4_buttom = new System.Drawing.PointF((float)X + len_x * (1f - ratio), (float)Y + len_y * (1f - ratio));

		System.Drawing.PointF point1_left = new System.Drawing.PointF((float)X, (float)Y + len_y);
		System.Drawing.PointF point2_left = new System.Drawing.PointF((float)X, (float)Y);
		System.Drawing.PointF point3_left = new System.Drawing.PointF((float)X + len_x * ratio, (float)Y + len_y * ratio);
		System.Drawing.PointF point4_left = new System.Drawing.PointF((float)X + len_x * ratio, (float)Y + len_y * (1f - ratio));

		// Inner rectangle: for a 200 by 100 shape and ratio 0.14, it spans from (X+28, Y+14) to
		// (X+172, Y+86). A ratio of 0.5 collapses it to the centre point.
		System.Drawing.PointF point1_mid = new System.Drawing.PointF((float)X + len_x * ratio, (float)Y + len_y * ratio);
		System.Drawing.PointF point2_mid = new System.Drawing.PointF((float)X + len_x * (1f - ratio), (float)Y + len_y * ratio);
		System.Drawing.PointF point3_mid = new System.Drawing.PointF((float)X + len_x * (1f - ratio), (float)Y + len_y * (1f - ratio));
		System.Drawing.PointF point4_mid = new System.Drawing.PointF((float)X + len_x * ratio, (float)Y + len_y * (1f - ratio));

		System.Drawing.PointF[] arr_top = new System.Drawing.PointF[] { 
           point1_top,point2_top,point3_top,point4_top
         };
		System.Drawing.PointF[] arr_right = new System.Drawing.PointF[] { 
           point1_right,point2_right,point3_right,point4_right
         };
		System.Drawing.PointF[] arr_bottom = new System.Drawing.PointF[] { 
           point1_buttom,point2_buttom,point3_buttom,point4_buttom 
         };
		System.Drawing.PointF[] arr_left = new System.Drawing.PointF[]
         { 
           point1_left,point2_left,point3_left,point4_left 
         };
		System.Drawing.PointF[] arr_mid = new System.Drawing.PointF[]
         { 
           point1_mid,point2_mid,point3_mid,point4_mid 
         };

		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		// The inner rectangle's path is handed to every brush, so all faces are shaded relative to
		// the centre area.
		path.AddPolygon(arr_mid);

		// The three faces get brushes built with different numeric factors, 0.6, 0.8 and 1, while
		// the centre uses the factory's default brush.
		System.Drawing.Brush bFront_Max = BrushFactory.CreateBrush(ShapeHost.GetFill(), path, 0.6f, 0f);
		System.Drawing.Brush bAngle_Max = BrushFactory.CreateBrush(ShapeHost.GetFill(), path, 0.8f, 0f);
		System.Drawing.Brush bTop_Max = BrushFactory.CreateBrush(ShapeHost.GetFill(), path, 1f, 0f);
		System.Drawing.Brush bCenter = BrushFactory.CreateBrush(ShapeHost.GetFill(), path);

		if (!ShapeHost.GetFill().IsNone())
		{
		    // The top and left faces share one brush, so they are filled with the same shading.
		    Canvas.FillPolygon(bTop_Max, arr_top);
		    Canvas.FillPolygon(bFront_Max, arr_right);
		    Canvas.FillPolygon(bAngle_Max, arr_bottom);
		    Canvas.FillPolygon(bTop_Max, arr_left);
		    Canvas.FillPolygon(bCenter, arr_mid);
		}

		if (!ShapeHost.GetLine().IsNone())
		{
		    // Outlines come after all fills, so no fill can cover a border drawn earlier.
		    Canvas.DrawPolygon(lien, arr_top);
		    Canvas.DrawPolygon(lien, arr_right);
		    Canvas.DrawPolygon(lien, arr_bottom);
		    Canvas.DrawPolygon(lien, arr_left);
		    Canvas.DrawPolygon(lien, arr_mid);
		}

		// Text is drawn after the shape so it stays visible over the faces.
		base.DrawText();
	}
}
