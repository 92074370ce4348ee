/*
 * Draws a rectangle with one corner folded over. The body is the frame rectangle with that corner
 * cut by a diagonal spanning fold along each edge. A small triangle from the two cut points to a
 * point 0.8 fold inside marks the flap. int_3 picks the corner: 1 bottom-right, 2 top-right, 3
 * top-left, 4 bottom-left. Both polygons share one brush and pen, and in each pass the body is
 * drawn before the flap so the flap sits on top.
 */
using System;

internal class TriangleTabShape : ShapeBase
{
	internal TriangleTabShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
		: base(canvas, x, y, shape)
	{
	}

	internal override void Draw()
	{
		float left = float_4;
		float top = float_5;
		float width = class1065_0.Frame().Width;
		float height = class1065_0.Frame().Height;
		float ratio = 0f;
		ratio = ((class1065_0.hyperlink == null) ? 0.17f : ((class1065_0.hyperlink.arrayList_0.Count <= 0) ? 0.17f : (Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2)));
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(left, top, width, height);
		System.Drawing.Pen pen = GraphicsHelper.CreateLinePen(class1065_0.Outline());
		// fold is ratio times the shorter side. E.g. a 200 by 100 frame with no entries gives fold
		// 17; case 1 then cuts from (left+200, top+83) to (left+183, top+100), with the flap tip
		// at (left+186.4, top+86.4).
		float fold = ratio * ((!(width > height)) ? width : height);
		// Smoothing is saved here and restored only after the caption, so the caption is
		// antialiased too.
		System.Drawing.Drawing2D.SmoothingMode previousMode = interface83_0.GetSmoothingMode();
		interface83_0.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		System.Drawing.PointF point1 = default(System.Drawing.PointF);
		System.Drawing.PointF point2 = default(System.Drawing.PointF);
		System.Drawing.PointF point3 = default(System.Drawing.PointF);
		System.Drawing.PointF point4 = default(System.Drawing.PointF);
		System.Drawing.PointF point5 = default(System.Drawing.PointF);
		System.Drawing.PointF foldPoint = default(System.Drawing.PointF);
		System.Drawing.PointF[] body = new System.Drawing.PointF[5];
		System.Drawing.PointF[] corner = new System.Drawing.PointF[3];
		// For an int_3 outside 1 to 4, both arrays keep default (0,0) points, so each polygon
		// collapses to the origin.
		switch (class1065_0.int_3)
		{
		case 1:
			point1 = new System.Drawing.PointF(left, top);
			point2 = new System.Drawing.PointF(left + width, top);
			point3 = new System.Drawing.PointF(left + width, top + height - fold);
			point4 = new System.Drawing.PointF(left + width - fold, top + height);
			point5 = new System.Drawing.PointF(left, top + height);
			foldPoint = new System.Drawing.PointF(left + width - 0.8f * fold, top + height - 0.8f * fold);
			body[0] = point1;
			body[1] = point2;
			body[2] = point3;
			body[3] = point4;
			body[4] = point5;
			corner[0] = point3;
			corner[1] = point4;
			corner[2] = foldPoint;
			break;
		case 2:
			point1 = new System.Drawing.PointF(left, top);
			point2 = new System.Drawing.PointF(left + width - fold, top);
			point3 = new System.Drawing.PointF(left + width, top + fold);
			point4 = new System.Drawing.PointF(left + width, top + height);
			point5 = new System.Drawing.PointF(left, top + height);
			foldPoint = new System.Drawing.PointF(left + width - 0.8f * fold, top + 0.8f * fold);
			body[0] = point1;
			body[1] = point2;
			body[2] = point3;
			body[3] = point4;
			body[4] = point5;
			corner[0] = point2;
			corner[1] = point3;
			corner[2] = foldPoint;
			break;
		case 3:
			point1 = new System.Drawing.PointF(left + fold, top);
			point2 = new System.Drawing.PointF(left + width, top);
			point3 = new System.Drawing.PointF(left + width, top + height);
			point4 = new System.Drawing.PointF(left, top + height);
			point5 = new System.Drawing.PointF(left, top + fold);
			foldPoint = new System.Drawing.PointF(left + 0.8f * fold, top + 0.8f * fold);
			body[0] = point1;
			body[1] = point2;
			body[2] = point3;
			body[3] = point4;
			body[4] = point5;
			corner[0] = point1;
			corner[1] = point5;
			corner[2] = foldPoint;
			break;
		case 4:
			point1 = new System.Drawing.PointF(left, top);
			point2 = new System.Drawing.PointF(left + width, top);
			point3 = new System.Drawing.PointF(left + width, top + height);
			point4 = new System.Drawing.PointF(left + fold, top + height);
			point5 = new System.Drawing.PointF(left, top + height - fold);
			foldPoint = new System.Drawing.PointF(left + 0.8f * fold, top + height - 0.8f * fold);
			body[0] = point1;
			body[1] = point2;
			body[2] = point3;
			body[3] = point4;
			body[4] = point5;
			corner[0] = point4;
			corner[1] = point5;
			corner[2] = foldPoint;
			break;
		}
		if (!class1065_0.TextBody().method_1())
		{
			// The brush is sized to the whole frame rectangle rather than the cut polygon, so any
			// gradient covers the same area for body and flap.
			System.Drawing.Drawing2D.GraphicsPath boundsPath = new System.Drawing.Drawing2D.GraphicsPath();
			boundsPath.AddRectangle(bounds);
			System.Drawing.Brush brush = GraphicsHelper.CreatePathFillBrush(class1065_0.TextBody(), boundsPath);
			interface83_0.FillPolygonF(brush, body);
			interface83_0.FillPolygonF(brush, corner);
		}
		if (!class1065_0.Outline().method_3())
		{
			// Stroking the flap after the body puts its edges over the body's cut edge.
			interface83_0.DrawPolygonF(pen, body);
			interface83_0.DrawPolygonF(pen, corner);
		}
		base.DrawCaption();
		interface83_0.SetSmoothingMode(previousMode);
	}
}
