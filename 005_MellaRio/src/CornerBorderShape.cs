/*
 * Draws a shape whose fill is a rounded rectangle while its outline is only the two rounded sides,
 * like a pair of parentheses. The corner radius is 0.24 of the frame height, or the height scaled
 * by entry 0 over float_2. A radius of zero or less gives plain vertical lines at the left and
 * right edges instead. Fill and outline each compute the radius and build their own path, both
 * offset by float_4 and float_5. Smoothing stays antialiased until after the caption.
 */
using System;

internal class CornerBorderShape : ShapeBase
{
	internal CornerBorderShape(IGraphicsCanvas canvas, float x, float y, DrawingShape shape)
		: base(canvas, x, y, shape)
	{
	}

	internal override void Draw()
	{
		System.Drawing.Drawing2D.SmoothingMode previousMode = interface83_0.GetSmoothingMode();
		interface83_0.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		System.Drawing.Pen pen = GraphicsHelper.CreateLinePen(class1065_0.Outline());
		if (!class1065_0.TextBody().method_1())
		{
			System.Drawing.Drawing2D.GraphicsPath fillPath = new System.Drawing.Drawing2D.GraphicsPath();
			System.Drawing.PointF[] points = new System.Drawing.PointF[4];
			float radius = 0f;
			// Uses the same radius rule as the outline below; e.g. a height of 100 with no entries
			// gives radius 24 and diameter 48.
			radius = ((class1065_0.hyperlink != null) ? ((class1065_0.hyperlink.arrayList_0.Count <= 0) ? (class1065_0.Frame().Height * 0.24f) : (class1065_0.Frame().Height * Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2)) : (class1065_0.Frame().Height * 0.24f));
			System.Drawing.Brush brush;
			if (radius <= 0f)
			{
				// Fallback path: the left edge from top to bottom, then a new figure for the right
				// edge.
				points[0] = new System.Drawing.PointF(float_4, float_5);
				points[1] = new System.Drawing.PointF(float_4, class1065_0.Frame().Height + float_5);
				points[2] = new System.Drawing.PointF(class1065_0.Frame().Width + float_4, float_5);
				points[3] = new System.Drawing.PointF(class1065_0.Frame().Width + float_4, class1065_0.Frame().Height + float_5);
				fillPath.AddLine(points[0], points[1]);
				fillPath.StartFigure();
				fillPath.AddLine(points[2], points[3]);
			}
			else
			{
				float diameter = radius * 2f;
				System.Drawing.SizeF arcSize = new System.Drawing.SizeF(diameter, diameter);
				System.Drawing.PointF arcLocation = new System.Drawing.PointF(float_4, float_5);
				System.Drawing.RectangleF arcBounds = new System.Drawing.RectangleF(arcLocation, arcSize);
				// The arc box starts at the top-right corner, and each later step moves one
				// coordinate so the box walks clockwise to bottom-right, bottom-left and top-left.
				// AddArc joins consecutive arcs with straight edges, which gives a closed rounded
				// rectangle.
				arcBounds.X = (float)class1065_0.Frame().Width - diameter + float_4;
				fillPath.AddArc(arcBounds, 270f, 90f);
				arcBounds.Y = (float)class1065_0.Frame().Height - diameter + float_5;
				fillPath.AddArc(arcBounds, 0f, 90f);
				arcBounds.X = float_4;
				fillPath.AddArc(arcBounds, 90f, 90f);
				arcBounds.Y = float_5;
				fillPath.AddArc(arcBounds, 180f, 90f);
				fillPath.CloseFigure();
			}
			// The brush is built over the shape's own path, so any gradient spans the rounded
			// rectangle.
			brush = GraphicsHelper.CreatePathFillBrush(class1065_0.TextBody(), fillPath);
			interface83_0.FillPath(brush, fillPath);
		}
		if (!class1065_0.Outline().method_3())
		{
			System.Drawing.Drawing2D.GraphicsPath outlinePath = new System.Drawing.Drawing2D.GraphicsPath();
			System.Drawing.PointF[] outlinePoints = new System.Drawing.PointF[4];
			float outlineRadius = 0f;
			outlineRadius = ((class1065_0.hyperlink == null || class1065_0.hyperlink.arrayList_0.Count <= 0) ? (class1065_0.Frame().Height * 0.24f) : (class1065_0.Frame().Height * Convert.ToSingle(class1065_0.hyperlink.arrayList_0[0]) / float_2));
			if (outlineRadius <= 0f)
			{
				outlinePoints[0] = new System.Drawing.PointF(float_4, float_5);
				outlinePoints[1] = new System.Drawing.PointF(float_4, class1065_0.Frame().Height + float_5);
				outlinePoints[2] = new System.Drawing.PointF(class1065_0.Frame().Width + float_4, float_5);
				outlinePoints[3] = new System.Drawing.PointF(class1065_0.Frame().Width + float_4, class1065_0.Frame().Height + float_5);
				outlinePath.AddLine(outlinePoints[0], outlinePoints[1]);
				outlinePath.StartFigure();
				outlinePath.AddLine(outlinePoints[2], outlinePoints[3]);
			}
			else
			{
				float outlineDiameter = outlineRadius * 2f;
				System.Drawing.SizeF outlineArcSize = new System.Drawing.SizeF(outlineDiameter, outlineDiameter);
				System.Drawing.PointF outlineArcLocation = new System.Drawing.PointF(float_4, float_5);
				System.Drawing.RectangleF outlineArcBounds = new System.Drawing.RectangleF(outlineArcLocation, outlineArcSize);
				outlineArcBounds.X = (float)class1065_0.Frame().Width - outlineDiameter + float_4;
				outlinePath.AddArc(outlineArcBounds, 270f, 90f);
				outlineArcBounds.Y = (float)class1065_0.Frame().Height - outlineDiameter + float_5;
				outlinePath.AddArc(outlineArcBounds, 0f, 90f);
				// StartFigure after the right-hand arcs, and again after the left-hand arcs, drops
				// the bottom and top connecting edges, leaving two open bracket strokes.
				outlinePath.StartFigure();
				outlineArcBounds.X = float_4;
				outlinePath.AddArc(outlineArcBounds, 90f, 90f);
				outlineArcBounds.Y = float_5;
				outlinePath.AddArc(outlineArcBounds, 180f, 90f);
				outlinePath.StartFigure();
			}
			interface83_0.DrawPathSimple(pen, outlinePath);
		}
		base.DrawCaption();
		interface83_0.SetSmoothingMode(previousMode);
	}
}
